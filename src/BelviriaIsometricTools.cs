/*
 * Stateless static helpers that convert between cartesian and isometric coordinates, snap
 * positions to grid cells and turn directions into unit vectors.
 */
using UnityEngine;

public class BelviriaIsometricTools : MonoBehaviour 
{ 
	/// <summary>
	/// This inverts CartesianToIso when z is zero: iso (2,2) gives x=(4+2)/2=3 and y=(4-2)/2=1,
	/// which recovers cartesian (3,1).
	/// </summary>
	public static Vector3 IsoToCartesian(Vector3 pos)
	{
		Vector3 newPos = Vector3.zero;
		newPos.x = (2.0f * pos.y + pos.x)/2f;
		newPos.y = (2.0f * pos.y - pos.x)/2f;
		return newPos;
	}

	public static Vector3 CartesianToIso(Vector3 pos)
	{
		Vector3 newPos = Vector3.zero;

		newPos.x = pos.x - pos.y;
		newPos.y = (pos.x+pos.y) / 2f;

		// Height lifts the point on screen, and IsoToCartesian cannot separate it from y.
		newPos.y += pos.z;
		 
		return newPos;

	} 

	public static Vector3 GetTileCoords(Vector3 pos, float tileSize)
	{ 
		Vector3 tilePos = Vector3.zero;
	 
		// Floor keeps negatives in the lower cell: -0.5 with size 1 gives -1, not 0.
		tilePos.x = Mathf.Floor(pos.x / tileSize);
		tilePos.y = Mathf.Floor(pos.y / tileSize);

		return tilePos;
	}

	public static Vector3 GetPositionFromTileCoords(int row, int col, float tileSize)
	{	
		Vector3 pos = Vector3.zero;
		 
		pos.x = col*tileSize;
		pos.y = row*tileSize;	 

		return pos;
	}

	public static Vector3 VectorToIsoDirection(IsoDirection dir)
	{	
		if(dir == IsoDirection.North) return Vector3.right;
		else if(dir == IsoDirection.East) return Vector3.down;
		else if(dir == IsoDirection.South) return Vector3.left;
		else if(dir == IsoDirection.West) return Vector3.up;
		else if(dir == IsoDirection.Up) return Vector3.forward;
		else if(dir == IsoDirection.Down) return Vector3.back;

		return Vector3.zero;
	}

}
