// Map numbers of MapManager, passed to MapManager.ChangeSingle by the editor.
public enum MapChange
{
	Control = MapManager.ControlMap,
	Terrain = MapManager.TerrainMap,
	Resources = MapManager.ResourceMap,
	River = MapManager.RiverMap,
	Weather = MapManager.WeatherMap,
	Logistics = MapManager.LogisticsMap,
	Supply = MapManager.SupplyMap,
	Borders = MapManager.BorderMap
}
