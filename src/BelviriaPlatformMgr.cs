/*
 * Places pooled tile and object instances on a rows-by-columns grid and turns the grid back into
 * id strings. GenerateLevel first despawns whatever is placed. It then decodes both strings, sizes
 * both arrays from the tile data and spawns one tile and one object per cell, where id 0 leaves
 * the cell empty. The pool and the tile pack are fetched together on the first GetPool call and
 * kept. Placeholder blocks are a separate list kept out of the tile arrays and removed only by
 * DestroyPlaceHolders.
 */
using System.Collections.Generic;
using UnityEngine;
using PathologicalGames;

/// <summary>
/// Lays out a level's tiles and objects on the isometric grid from pool "Game". A level is encoded
/// as rows joined by ';' of ids joined by ','; the same encoding serves the level file, the editor
/// and GenerateLevel.
/// </summary>
public class BelviriaPlatformMgr : BelviriaMonoBehaviour
{
	/// <summary>
	/// Set in Awake, so it stays null until an instance wakes, and a later instance's Awake
	/// replaces it.
	/// </summary>
	public static BelviriaPlatformMgr core;

	/// <summary>
	/// Object ids counted by GetLevelItemCount and GetLevelSpawnPointCount; TILE_PORTAL below is a
	/// tile id, counted by GetLevelWarpPortalCount.
	/// </summary>
	public const int OBJECT_ITEM = 1;
	public const int OBJECT_SPAWN_POINT = 2;
	public const int TILE_PORTAL = 8;

	public float tileSize = 1.0f;
	public string tilePackID = "Default";

	/// <summary>
	/// Set by GenerateLevel and by GenerateLevelPlaceHolderBlock; the encode methods read the
	/// arrays up to these sizes, so they rely on arrays built by GenerateLevel at the same size.
	/// </summary>
	public int totalRow;
	public int totalColumn;

	BelviriaPlatformTile[,] tiles = new BelviriaPlatformTile[0, 0];
	BelviriaTileObject[,] tileObjects = new BelviriaTileObject[0, 0];
	List<Transform> placeHolders = new List<Transform>();

	SpawnPool gamePool;
	SOTilePack tilePack;

	void Awake()
	{
		core = this;
	}

	SpawnPool GetPool()
	{
		// The tile pack is loaded in the same step, so it is null until GetPool first runs;
		// SpawnTileAt and SpawnObjectAt call GetPool before passing the pack on.
		if(gamePool == null)
		{
			gamePool = PoolManager.Pools["Game"];
			tilePack = BelviriaResource.instance.GetTilePack(tilePackID);
		}
		return gamePool;
	}

	/// <summary>
	/// The world position of a cell, with the grid centred on the origin.
	/// </summary>
	public Vector3 GetCellPosition(int row, int col)
	{
		Vector3 cell = BelviriaIsometricTools.GetPositionFromTileCoords(row, col, tileSize);
		// Half the last cell's position, subtracted from every cell, so the whole grid shifts by
		// one amount before the iso conversion.
		Vector3 centre = BelviriaIsometricTools.GetPositionFromTileCoords(totalRow - 1, totalColumn - 1, tileSize) / 2f;
		return BelviriaIsometricTools.CartesianToIso(cell - centre);
	}

	public void GenerateLevelPlaceHolderBlock(int rows, int cols, Transform prefab, System.Action callback)
	{
		totalRow = rows;
		totalColumn = cols;

		for(int r = 0; r < rows; r++)
		{
			for(int c = 0; c < cols; c++)
			{
				Transform holder = GetPool().Spawn(prefab);
				BelviriaPlatformTile tile = holder.GetComponent<BelviriaPlatformTile>();
				tile.tileRow = r;
				tile.tileCol = c;
				holder.position = GetCellPosition(r, c);
				tile.SetZOrder(holder.position.y);
				// Listed only here, not in tiles, so DestroyLevel leaves placeholders in place.
				placeHolders.Add(holder);
			}
		}

		if(callback != null)
		{
			callback();
		}
	}

	public void DestroyPlaceHolders()
	{
		for(int i = 0; i < placeHolders.Count; i++)
		{
			if(GetPool().IsSpawned(placeHolders[i]))
			{
				GetPool().Despawn(placeHolders[i]);
			}
		}
		placeHolders.Clear();
	}

	public string GetEmptyLevelData()
	{
		// A fresh int array is all zeros, so 2 rows by 3 columns gives 0,0,0;0,0,0.
		return Encode(new int[totalRow, totalColumn]);
	}

	public string GetEmptyObjectData()
	{
		return GetEmptyLevelData();
	}

	public string GetEncodedLevelData()
	{
		int[,] ids = new int[totalRow, totalColumn];
		for(int r = 0; r < totalRow; r++)
		{
			for(int c = 0; c < totalColumn; c++)
			{
				// An empty cell encodes as 0, which SpawnTileAt reads back as no tile.
				ids[r, c] = tiles[r, c] != null ? tiles[r, c].tileID : 0;
			}
		}
		return Encode(ids);
	}

	public string GetEncodedObjectData()
	{
		int[,] ids = new int[totalRow, totalColumn];
		for(int r = 0; r < totalRow; r++)
		{
			for(int c = 0; c < totalColumn; c++)
			{
				ids[r, c] = tileObjects[r, c] != null ? tileObjects[r, c].tileID : 0;
			}
		}
		return Encode(ids);
	}

	/// <summary>
	/// Example: ids [[1,0],[2,8]] give 1,0;2,8, and a grid with no rows gives the empty string.
	/// </summary>
	string Encode(int[,] ids)
	{
		string[] rows = new string[ids.GetLength(0)];
		for(int r = 0; r < rows.Length; r++)
		{
			string[] cells = new string[ids.GetLength(1)];
			for(int c = 0; c < cells.Length; c++)
			{
				cells[c] = ids[r, c].ToString();
			}
			rows[r] = string.Join(",", cells);
		}
		return string.Join(";", rows);
	}

	int[,] Decode(string data)
	{
		string[] rows = data.Split(';');
		// The column count comes from the first row only: a longer later row throws
		// IndexOutOfRangeException, and a shorter one leaves its last cells 0.
		int[,] ids = new int[rows.Length, rows[0].Split(',').Length];
		for(int r = 0; r < rows.Length; r++)
		{
			string[] cells = rows[r].Split(',');
			for(int c = 0; c < cells.Length; c++)
			{
				// Spaces around an id are trimmed, so 1, 0;2,8 decodes like 1,0;2,8; a cell that
				// is not an integer throws FormatException.
				ids[r, c] = int.Parse(cells[c].Trim());
			}
		}
		return ids;
	}

	public void GenerateLevel(string levelData, string objectData, System.Action callback)
	{
		// Runs before the arrays are replaced, since it finds the old instances through them.
		DestroyLevel();

		int[,] tileIDs = Decode(levelData);
		int[,] objectIDs = Decode(objectData);

		// The size comes from the tile data, so objectData needs at least as many rows and columns
		// or the object lookup below throws.
		totalRow = tileIDs.GetLength(0);
		totalColumn = tileIDs.GetLength(1);
		tiles = new BelviriaPlatformTile[totalRow, totalColumn];
		tileObjects = new BelviriaTileObject[totalRow, totalColumn];

		for(int r = 0; r < totalRow; r++)
		{
			for(int c = 0; c < totalColumn; c++)
			{
				SpawnTileAt(tileIDs[r, c], r, c);
				SpawnObjectAt(objectIDs[r, c], r, c);
			}
		}

		if(callback != null)
		{
			callback();
		}
	}

	/// <summary>
	/// Puts a tile at a cell in place of the one there; id 0 leaves the cell without floor.
	/// </summary>
	public void SpawnTileAt(int id, int row, int col)
	{
		if(tiles[row, col] != null)
		{
			DespawnTile(tiles[row, col]);
		}

		if(id == 0)
		{
			return;
		}

		BelviriaPlatformTile tile = GetPool().Spawn(BelviriaResource.instance.GetPlatformTile(id).transform).GetComponent<BelviriaPlatformTile>();
		tile.Reset();
		tile.tileID = id;
		tile.tileRow = row;
		tile.tileCol = col;
		// Row-major index: row 2, column 3 in a 5-column grid gives 13.
		tile.tileIndex = row * totalColumn + col;
		tile.InitTile(tilePack);
		tile.transform.position = GetCellPosition(row, col);
		tile.SetZOrder(tile.transform.position.y);
		tiles[row, col] = tile;
	}

	public void SpawnObjectAt(int id, int row, int col)
	{
		if(tileObjects[row, col] != null)
		{
			DespawnObject(tileObjects[row, col]);
		}

		if(id == 0)
		{
			return;
		}

		BelviriaTileObject tileObject = GetPool().Spawn(BelviriaResource.instance.GetPlatformTileObject(id).transform).GetComponent<BelviriaTileObject>();
		tileObject.Reset();
		tileObject.tileID = id;
		tileObject.tileRow = row;
		tileObject.tileCol = col;
		tileObject.tileIndex = row * totalColumn + col;
		tileObject.InitTileObject(tilePack);
		Vector3 pos = GetCellPosition(row, col);
		// Unlike a tile, the object's z is set from its y, half a unit below it.
		pos.z = pos.y - 0.5f;
		tileObject.transform.position = pos;
		// Sorting order comes from the rounded y: y 2.4 gives -2 + 1 = -1, so objects higher on
		// screen get lower orders and draw behind.
		tileObject.sprite.sortingOrder = -Mathf.RoundToInt(pos.y) + 1;
		tileObjects[row, col] = tileObject;
	}

	public BelviriaPlatformTile GetTile(int row, int col)
	{
		// Outside the grid gives null, the same as an empty cell.
		if(row < 0 || col < 0 || row >= totalRow || col >= totalColumn)
		{
			return null;
		}
		return tiles[row, col];
	}

	public BelviriaTileObject GetTileObject(int row, int col)
	{
		if(row < 0 || col < 0 || row >= totalRow || col >= totalColumn)
		{
			return null;
		}
		return tileObjects[row, col];
	}

	public List<BelviriaTileObject> GetTileObjects(int id)
	{
		List<BelviriaTileObject> found = new List<BelviriaTileObject>();
		foreach(BelviriaTileObject tileObject in tileObjects)
		{
			if(tileObject != null && tileObject.tileID == id)
			{
				found.Add(tileObject);
			}
		}
		return found;
	}

	public List<BelviriaPlatformTile> GetTiles(int id)
	{
		List<BelviriaPlatformTile> found = new List<BelviriaPlatformTile>();
		foreach(BelviriaPlatformTile tile in tiles)
		{
			if(tile != null && tile.tileID == id)
			{
				found.Add(tile);
			}
		}
		return found;
	}

	public int GetLevelSpawnPointCount()
	{
		return GetTileObjects(OBJECT_SPAWN_POINT).Count;
	}

	public int GetLevelItemCount()
	{
		return GetTileObjects(OBJECT_ITEM).Count;
	}

	public int GetLevelWarpPortalCount()
	{
		return GetTiles(TILE_PORTAL).Count;
	}

	public void DespawnTile(BelviriaPlatformTile tile)
	{
		// The slot is cleared only if it still holds this tile at its recorded row and column; the
		// tile is despawned either way.
		if(tile.tileRow >= 0 && tile.tileRow < totalRow && tile.tileCol >= 0 && tile.tileCol < totalColumn && tiles[tile.tileRow, tile.tileCol] == tile)
		{
			tiles[tile.tileRow, tile.tileCol] = null;
		}

		tile.Reset();
		if(GetPool().IsSpawned(tile.transform))
		{
			GetPool().Despawn(tile.transform);
		}
	}

	public void DespawnObject(BelviriaTileObject tileObject)
	{
		// Unlike DespawnTile, the slot is cleared without checks, so the object's row and column
		// must lie inside the current arrays.
		tileObjects[tileObject.tileRow, tileObject.tileCol] = null;

		tileObject.Reset();
		if(GetPool().IsSpawned(tileObject.transform))
		{
			GetPool().Despawn(tileObject.transform);
		}
	}

	public void DestroyLevel()
	{
		// Leaves the arrays at their size with every slot null, and totalRow and totalColumn
		// unchanged.
		foreach(BelviriaPlatformTile tile in tiles)
		{
			if(tile != null)
			{
				DespawnTile(tile);
			}
		}

		foreach(BelviriaTileObject tileObject in tileObjects)
		{
			if(tileObject != null)
			{
				DespawnObject(tileObject);
			}
		}
	}
}
