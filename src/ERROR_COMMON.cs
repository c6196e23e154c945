using UnityEngine;

namespace PacketRes
{
/// <summary>
/// The "res" code of a reply that went through; LemansProtocol.CheckError returns it as an int.
/// </summary>
public static class ERROR_COMMON
{
	public const int NONE = 0;
}
}
