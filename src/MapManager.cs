/*
 * Splits the map into square panels of PanelSize hexes and creates one object per map layer for
 * each panel. It also keeps a per-panel, per-layer queue of hexes waiting to be redrawn. The
 * Change methods only enqueue coordinates into TilesToUpdate, keyed by panel column, row and
 * layer, for code elsewhere to drain. CreateMaps sizes those queues and spawns the panel objects,
 * and DestroyMaps removes them again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using static Hex;

public class MapManager : MonoBehaviour
{
	public Transform[] mapPrefab;

	public const int TileWidth = 90;		// 45 offset on grid
	public const int TileHeight = 76;		// 32 center axis, 45 offset on grid
	public const int CoastalDefenseID = 22;

	public const int SyntheticOilPlantTileID = 13;
	public const int AirfieldTileID = 8;
	public const int PortSupplyDamage = 24;

	/// <summary>
	/// Layer ids are 1-based; ImageManager and MapZ both subtract one to index their tables.
	/// </summary>
	public const int ControlMap = 1;
	public const int TerrainMap = 2;
	public const int ResourceMap = 3;
	public const int RiverMap = 4;
	public const int WeatherMap = 5;
	public const int TileMap = 6;
	public const int LogisticsMap = 7;
	public const int TileFillMap = 8;
	public const int SupplyMap = 9;
	public const int MovePathMap = 10;
	public const int BorderMap = 11;
	public const int MapCount = 8;
	public const float AAMapZ = -11f;

	// Used for updates, however can be a cap for a selectable size.
	private static int panelSize = 20;
	private static int maxPanels = 25;

	public static bool CreateMapFlag = false;

	/// <summary>
	/// Holds the number of panels (maxW × maxH) counted by CreateMaps, not the number of layer
	/// objects.
	/// </summary>
	public static int Count = 0;		// AKA RenderedObjects

	// Panel row and column count.
	public static int panelCol;
	/// <summary>
	/// Set just before each Instantiate, so code that runs inside Instantiate, such as the new
	/// object's Awake, can read which panel it belongs to.
	/// </summary>
	public static int panalRow;

	// Used for the Instantiate
	private static int[] mapZ = { -3, -4, -7, -5, -10, -1, -6, -17, -2, -11, 0, -8, -12 };

	// Used for Instatiate.
	private static string[] layerNames = { "MapControl ", "MapTerrain ", "MapResource ", "MapRiver ", "MapWeather ", "MapLand", "MapLogistics", "MapSupply", "MapTileFill", "MapMovePath", "Ocean", "MapBorder", "Hex" };

	// Panel support, a Matrix of tile sets.  MaxPanelPerSide ^ 2 (Based on 200 * 200 size.)
	public static Queue<MapXY>[,,] TilesToUpdate = Utility.Create3DArray<Queue<MapXY>>(1, MaxPanels, 13);

	public static int MaxMapSize
	{
		get { return panelSize * maxPanels; }
	}

	public static int PanelSize
	{
		get { return panelSize; }
	}

	public static int MaxPanels
	{
		get { return maxPanels; }
	}

	public static string ControlMapFileName
	{
		get { return "controlScanData"; }
	}

	public static string BorderMapFileName
	{
		get { return "borderScanData"; }
	}

	public static string TerrainMapFileName
	{
		get { return "terrainScanData"; }
	}

	public static string ResourceMapFileName
	{
		get { return "resourceScanData"; }
	}

	public static string RiverMapFileName
	{
		get { return "riverScanData"; }
	}

	public static string WeatherMapFileName
	{
		get { return "weatherScanData"; }
	}

	public static string TileMapFileName
	{
		get { return "tileScanData"; }
	}

	public static string LogisticsMapFileName
	{
		get { return "logisticsScanData"; }
	}

	public static string TileFillMapFileName
	{
		get { return "tileFillScanData"; }
	}

	public static string MovePathMapFileName
	{
		get { return "movePathScanData"; }
	}

	public static string TilePropFileName
	{
		get { return "tilePropData"; }
	}

	public static int MapTypeCount
	{
		get { return mapZ.Length; }
	}

	public static void SetPanelSize(int w, int h)
	{
		// Replaces the whole array, so any queued updates are dropped.
		TilesToUpdate = Utility.Create3DArray<Queue<MapXY>>(w, h, 13);
	}

	public static void ChangeSingle(int mapNum, int x, int y)
	{
		MapXY loc = new MapXY();
		// The panel is found by integer division; for example, hex (45, 7) goes to panel (2, 0).
		int colPanel = x / PanelSize;
		int rowPanel = y / PanelSize;
		loc.x = x;
		loc.y = y;
		loc.g = 0;
		TilesToUpdate[colPanel, rowPanel, mapNum].Enqueue(loc);
	}

    // This is used to update a neighboring ship move after loading when it's been updated by going a half move.
    //  move speed supersedes going a half move causing changes that aren't reloaded after loading a game.
    public static void ChangeSingle(int mapNum, int x, int y, int change)
    {
        MapXY loc = new MapXY();
        int colPanel = x / PanelSize;
        int rowPanel = y / PanelSize;
        loc.x = x;
        loc.y = y;
        // The extra value travels in the g field so that the consumer can tell this update apart
        // from a plain redraw, which uses g = 0.
        loc.g = change;
        TilesToUpdate[colPanel, rowPanel, mapNum].Enqueue(loc);
    }

    public static void ChangeList(int mapNum, List<MapXY> listToCopy)
	{
		// Every entry is enqueued with g reset to 0, dropping any path score the list carried.
		if (listToCopy.Count == 0)
		{
			return;
		}
		MapXY loc = new MapXY();
		for (int i = 0; i < listToCopy.Count; i++)
		{
			int colPanel = listToCopy[i].x / PanelSize;
			int rowPanel = listToCopy[i].y / PanelSize;
			loc = listToCopy[i];
			loc.g = 0;
			TilesToUpdate[colPanel, rowPanel, mapNum].Enqueue(loc);
		}
	}

	// This is used on the land move path.
	public static void ChangeListWithGScore(int mapNum, List<MapXY> listToCopy)
	{
		if (listToCopy.Count == 0)
		{
			return;
		}
		MapXY loc = new MapXY();
		for (int i = 0; i < listToCopy.Count; i++)
		{
			int colPanel = listToCopy[i].x / PanelSize;
			int rowPanel = listToCopy[i].y / PanelSize;
			loc = listToCopy[i];
			// Keeps each entry's g value, unlike ChangeList, so the move path layer can use the
			// path score.
			loc.g = listToCopy[i].g;
			TilesToUpdate[colPanel, rowPanel, mapNum].Enqueue(loc);
		}
	}

	/// <summary>
	/// Enqueues every hex of the map into the one layer; for example, a 100×80 map adds 8000
	/// entries.
	/// </summary>
	public static void ChangeFull(int mapNum)
	{
		MapXY loc = new MapXY();
		int colPanel, rowPanel;
		for (int x = 0; x < Game.M.mapWidth; x++)
		{
			for (int y = 0; y < Game.M.mapHeight; y++)
			{
				colPanel = x / PanelSize;
				rowPanel = y / PanelSize;
				loc.x = x;
				loc.y = y;
				loc.g = 0;
				TilesToUpdate[colPanel, rowPanel, mapNum].Enqueue(loc);
			}
		}
	}

	public static string GetMapValueName(int map, int value)
	{
		if (map == ControlMap)
		{
			// Control, resource and weather values index name tables directly, while terrain and
			// logistics first go through a type table; rivers and unlisted layers get an empty
			// name.
			return Game.M.country[value].name;
		}
		if (map == TerrainMap)
		{
			return Game.M.terrainNames[Game.M.terrainType[value]];
		}
		if (map == ResourceMap)
		{
			return Game.M.resourceNames[value];
		}
		if (map == RiverMap)
		{
			return string.Empty;
		}
		if (map == LogisticsMap)
		{
			return Game.M.logisticsNames[Game.M.logisticsType[value]];
		}
		if (map == WeatherMap)
		{
			return Game.M.weatherZoneNames[value];
		}
		return string.Empty;
	}

	//This function is called at the beginning of a scenario to create all the panels for the map.
	public static void CreateMaps(Transform[] mapPrefab, int mapWidth, int mapHeight)
	{
		// Set the Maximum Visible Hex size.
		SetPanelSize(mapWidth / PanelSize + 1, mapHeight / PanelSize + 1);
		string name;
		int maxW = mapWidth / PanelSize;
		int maxH = mapHeight / PanelSize;
		// Rounds up so a partial panel covers the remaining hexes; width 95 gives 4 + 1 = 5
		// columns.
		if (mapWidth % PanelSize > 0)
		{
			maxW++;
		}
		if (mapHeight % PanelSize > 0)
		{
			maxH++;
		}
		Count = maxW * maxH;
		for (int w = 0; w < maxW; w++)
		{
			for (int h = 0; h < maxH; h++)
			{
				// One object is created per prefab for each panel, and the prefab index picks both
				// the name and the depth, so mapPrefab must not exceed the 13 table entries.
				for (int m = 0; m < mapPrefab.Length; m++)
				{
					panelCol = w;
					panalRow = h;
					name = layerNames[m] + w + "-" + h;
					Transform newTransform = Instantiate(mapPrefab[m], new Vector3(0, 0, mapZ[m]), Quaternion.identity);
					newTransform.name = name;
				}
			}
		}
		// Cleared only after every panel exists, so anything checking the flag sees creation as
		// finished.
		CreateMapFlag = false;
	}

	public static void DestroyMaps()
	{
		string name;
		GameObject go;
		// Repeats the panel count from CreateMaps using the current map size, so it must run
		// before that size changes.
		int maxW = Game.M.mapWidth / PanelSize;
		int maxH = Game.M.mapHeight / PanelSize;
		if (Game.M.mapWidth % PanelSize > 0)
		{
			maxW++;
		}
		if (Game.M.mapHeight % PanelSize > 0)
		{
			maxH++;
		}
		for (int w = 0; w < maxW; w++)
		{
			for (int h = 0; h < maxH; h++)
			{
				for (int m = 0; m < 13; m++)
				{
					panelCol = w;
					panalRow = h;
					name = layerNames[m] + w + "-" + h;
					// The lookup is by tag, so a panel is only found if it carries a tag equal to
					// its generated name.
					go = GameObject.FindWithTag(name);
					UnityEngine.Object.Destroy(go);
				}
			}
		}
	}

	/// <summary>
	/// Takes a 1-based layer id; for example, MapZ(TerrainMap) reads mapZ[1], which is -4.
	/// </summary>
	public static int MapZ(int mapNum)
	{
		return mapZ[mapNum - 1];
	}
}
