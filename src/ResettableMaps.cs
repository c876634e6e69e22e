// Map numbers of MapManager; the editor's second menu row (menuController2ndRow) uses the same numbers.
public enum ResettableMaps
{
	CONTROL = MapManager.ControlMap,
	TERRAIN = MapManager.TerrainMap,
	RESOURCE = MapManager.ResourceMap,
	RIVER = MapManager.RiverMap,
	WEATHER = MapManager.WeatherMap,
	TILE = MapManager.TileMap,
	LOGISTICS = MapManager.LogisticsMap,
	SUPPLY = MapManager.SupplyMap
}
