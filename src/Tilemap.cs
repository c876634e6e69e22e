// Map numbers of MapManager, passed to MapManager.ChangeSingle/ChangeList by GameCycle.
public enum Tilemap
{
	Control = MapManager.ControlMap,
	Supply = MapManager.SupplyMap
}
