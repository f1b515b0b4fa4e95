using UnityEngine;

/// <summary>
/// Base of the game's own scripts.
/// </summary>
public class BelviriaMonoBehaviour : MonoBehaviour
{
}
