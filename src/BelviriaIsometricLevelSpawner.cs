/*
 * Holds grass and wall tile references plus default level and tile dimensions as
 * inspector-editable fields.
 */
using UnityEngine;

public class BelviriaIsometricLevelSpawner : MonoBehaviour 
{
	public BelviriaIsometricTile grassTile;
	public BelviriaIsometricTile wallTile;

	public Vector3 levelSize = new Vector3(10f, 10f, 15f);
	public Vector3 tileSize = new Vector3(1f, 1f, 0.68f);
	
	 
}
