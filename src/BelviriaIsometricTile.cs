/*
 * Empty component that only marks a game object as an isometric tile.
 */
using UnityEngine;

public class BelviriaIsometricTile : MonoBehaviour 
{

}
