using UnityEngine;

/// <summary>
/// App.input. Nothing in the game reads input through it; touches arrive as NGUI events.
/// </summary>
public class NInput
{
}
