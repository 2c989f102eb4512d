using UnityEngine;

/// <summary>
/// The bridge a BridgeHole finds on its parent; nothing in the game reads it.
/// </summary>
public class DestroyBridge : MonoBehaviour
{
}
