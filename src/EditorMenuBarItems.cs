// Values of EditorMenu.menuController: index in menuNames ("File/Quit" is 7; the map row starts at
// 8, so Weather is 8 + its map number); -1 is Map Edit, no submenu open.
public enum EditorMenuBarItems
{
	MapEdit = -1,
	SAVE_LOAD = 7,
	WEATHER_MODS = 8 + MapManager.WeatherMap
}
