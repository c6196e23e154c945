/*
 * Declares a global Debug class that inherits only empty static methods from DebugEmptyLogger.
 * Calls written as Debug.Log, LogWarning, LogError, DrawLine, Break, Write or Close in
 * global-namespace code resolve here rather than to UnityEngine.Debug, so they do nothing.
 */
using UnityEngine;

using System;
using System.Diagnostics;

#region Debug [master]
public class Debug : DebugEmptyLogger
{
}
#endregion

public class DebugEmptyLogger
{
	#region EmptyLogger
	public static void Init( string fname, bool is_enable_origin_logger )
	{
	}

	public static void Log( object message )
	{
	}

	public static void LogWarning( object message )
	{
	}

	public static void LogWarning( object message, UnityEngine.Object context )
	{
	}

	public static void LogError( object message )
	{
	}

	public static void LogError( object message, UnityEngine.Object context )
	{
	}

	public static void DrawLine(Vector3 v1, Vector3 v2, Color c)
	{
	}

	public static void Break()
	{
	}

	public static void Write( string content )
	{
	}

	public static void Close()
	{
	}
	#endregion


}
