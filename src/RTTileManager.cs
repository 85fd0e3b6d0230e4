/*
 * Builds a grid of RTTile objects, places and removes spawnable copies on tiles, and keeps each
 * tile's neighbour flags current. Start generates the grid first and then calls Load, which
 * replays saved occupancy through SpawnOn, so the grid must exist before loading. Every SpawnOn or
 * RemoveOn ends in Refresh, which rebuilds an RTTileSurrondings for every tile from the shared
 * tiles list. Save writes only whether each tile is occupied, column by column, to PlayerPrefs
 * under one key.
 */
using UnityEngine;
using System.Collections.Generic;
using Boomlagoon.JSON;
using System.Linq;

public class RTTileManager : Singleton<RTTileManager>
{
	public Vector2 startPos;
	public Vector2 tileSize;
	public Vector2 mapSize;
	public Sprite tileSprite;
	public Color tileDefaultColor;
	public Color tileHoverColor;
	public RTSpawnable spawnable;

	/// <summary>
	/// Indexed as tiles[x][y]: the outer list holds columns along mapSize.x, and each inner list
	/// holds tiles along mapSize.y.
	/// </summary>
	public List<List<RTTile>> tiles;

	private void Awake()
	{
		tiles = new List<List<RTTile>> ();
	}

	void Start ()
	{
		GenerateTiles ();

		Load ();
	}

	private void GenerateTiles()
	{
		for (int i = 0; i < mapSize.x; i++) {
			List<RTTile> column = new List<RTTile>();

			for (int j = 0; j < mapSize.y; j++) {
				RTTile tile = new GameObject("Tile").AddComponent<RTTile>();
				tile.gameObject.transform.parent = transform;
				tile.gameObject.transform.localScale = tileSize;
				tile.gameObject.transform.localRotation = Quaternion.identity;
				tile.sprite.sprite = tileSprite;
				tile.defaultColor = tileDefaultColor;
				tile.hoverColor = tileHoverColor;
				tile.indexX = i;
				tile.indexY = j;

				// Tiles sit edge to edge from startPos; with startPos (-2,-1) and tileSize
				// (0.5,0.5), tile (2,3) lands at (-1, 0.5).
				float posX = startPos.x + tileSize.x * i;
				float posY = startPos.y + tileSize.y * j;
				tile.gameObject.transform.localPosition = new Vector2(posX, posY);

				column.Add(tile);
			}

			tiles.Add(column);
		}
	}

	public void SpawnOn(RTTile tile)
	{
		// Clearing first keeps at most one spawnable per tile.
		RemoveOn (tile);

		GameObject spawn = Instantiate (spawnable.gameObject);
		spawn.transform.localPosition = tile.transform.localPosition;

		tile.spawnable = spawn.GetComponent<RTSpawnable> ();

		Refresh();
	}

	public void RemoveOn(RTTile tile)
	{
		tile.RemoveSpawnable ();

		Refresh();
	}

	public void Refresh()
	{
		tiles.ForEach ((column) => {
			column.ForEach ((tile) => {
				// Each tile gets a fresh neighbour snapshot, so the whole grid is rescanned after
				// every change.
				tile.Refresh(new RTTileSurrondings(tile, tiles));
			});
		});
	}

	public bool CanExist(RTTile tile)
	{
		bool rightx = tile.indexX > -1 && tile.indexX < mapSize.x;
		bool underTile = true;

		// Row 0 always passes the vertical check; a higher tile passes only when the tile directly
		// below it holds a spawnable.
		if (tile.indexY != 0)
			if (tiles[tile.indexX][tile.indexY - 1].spawnable != null)
				underTile = tile.indexY > 0 && tile.indexY < mapSize.y;
			else
				underTile = false;

		if (rightx && underTile)
			return true;

		return false;
	}

	public RTTileSurrondings GetTileSurroundings(RTTile tile)
	{
		return new RTTileSurrondings (tile, tiles);
	}

	public void Save()
	{
		Debug.Log ("Save");

		JSONArray columnArray = new JSONArray();
		tiles.ForEach((column) => {

			JSONArray columnJson = new JSONArray();
			column.ForEach((cell) => {

				JSONObject tileJson = new JSONObject();
				// Only occupancy is stored, so Load respawns copies of the current spawnable
				// prefab.
				tileJson.Add("Spawnable", cell.spawnable != null);

				columnJson.Add(tileJson);

			});

			columnArray.Add(columnJson);

		});

		Debug.Log (columnArray.ToString ());

		PlayerPrefs.SetString ("RTSystem", columnArray.ToString ());
	}

	/// <summary>
	/// Nothing saved leaves the grid empty; saved tiles outside the current grid are skipped.
	/// </summary>
	public void Load()
	{
		Debug.Log ("Load");

		string json = PlayerPrefs.GetString ("RTSystem", string.Empty);

		if (string.IsNullOrEmpty (json))
			return;

		List<JSONValue> columnList = JSONArray.Parse (json).ToList ();
		for (int i = 0; i < columnList.Count && i < tiles.Count; i++) {
			List<JSONValue> tileList = columnList [i].Array.ToList ();
			for (int j = 0; j < tileList.Count && j < tiles[i].Count; j++) {
				JSONObject tileJson = tileList [j].Obj;

				bool spawnable = tileJson.GetBoolean("Spawnable");
				if(spawnable)
				{
					// Each call refreshes the whole grid, once per saved occupied tile.
					SpawnOn(tiles[i][j]);
				}

			}
		}
	}
}

public class RTTileSurrondings
{
	public RTTile tile;

	public bool right;
	public bool left;
	public bool above;
	public bool below;

	public RTTileSurrondings(RTTile tile, List<List<RTTile>> tiles)
	{
		this.tile = tile;

		right = CheckDirection (1, 0, tiles);
		left = CheckDirection (-1, 0, tiles);
		above = CheckDirection (0, 1, tiles);
		below = CheckDirection (0, -1, tiles);
	}

	/// <summary>
	/// Out-of-range neighbours count as empty: for a tile at (0,0), CheckDirection(-1,0) fails
	/// insideX and returns false, and each check runs only after the earlier ones pass.
	/// </summary>
	public bool CheckDirection(int x, int y, List<List<RTTile>> tiles)
	{
		bool insideX = tile.indexX + x > -1 && tile.indexX + x < tiles.Count;
		bool insideY = insideX && tile.indexY + y > - 1 && tile.indexY + y < tiles[tile.indexX + x].Count;
		bool notNull = insideX && insideY && tiles [tile.indexX + x] [tile.indexY + y].spawnable != null;

		if (insideX && insideY && notNull)
			return true;

		return false;
	}
}
