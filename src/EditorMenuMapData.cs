/*
 * Draws an immediate-mode Unity GUI panel for map and data editing, rebuilt on each GUI pass, so
 * every button acts on the pass in which it is clicked. When activeMaps is set it adds terrain
 * randomizing, per-layer save and load of map grid fields as flat int lists, whole-map save and
 * load through ImageScanner, a country data export and several grid clean-up tools. The remaining
 * controls are drawn regardless of activeMaps: default and name-table loaders, a full map load
 * that tears down tagged scene objects and rebuilds them, and save, load or reset of the uint
 * side-ID tables. All of them read or write the shared Game.M state, and grid edits are followed
 * by MapManager redraw calls so the drawn layers match the data.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public partial class EditorMenu : MonoBehaviour {

		/// <summary>
		/// Called on each GUI pass; the layout uses dataBoxXIndent and dataBoxYIndent as the panel
		/// origin, with save buttons in one column and load buttons 100 pixels to the right on the
		/// same rows.
		/// </summary>
		private void MapData() {

		GUIBackgroundLargeWH("Read & Load Sata", 800f, 700f);

		// A new scanner is built on each pass and shared by the whole-map save and load buttons
		// and by every side-table save below.
		ImageScanner imgScan = new ImageScanner();

		// The randomizer, per-layer save and load, country export and grid clean-up tools are
		// drawn only while activeMaps is true; the full map load further down sets it.
		if (activeMaps) {

			GUI.Box(new Rect(dataBoxXIndent, dataBoxYIndent, 300, 25), "<b>Randomize Terrain</b>");

			GUI.Box(new Rect(dataBoxXIndent, dataBoxYIndent + 40, 300, 25), "<b>Left Tile</b>");
			GUI.Box(new Rect(dataBoxXIndent + 80, dataBoxYIndent + 40, 300, 25), "<b>Right Tile</b>");

			// The left tile bound is passed 1 and terrainType.Length - 1 as its limits, so it
			// always indexes an existing terrain type.
			trL = GUIX.ButtonIncDecSplit(trL, dataBoxXIndent, dataBoxYIndent + 60, 1, Game.M.terrainType.Length - 1);
			// trL is passed where the left control passes 1, which ties the right tile's lower
			// limit to the left tile so the range trL..trR stays ordered.
			trR = GUIX.ButtonIncDecSplit(trR, dataBoxXIndent + 80, dataBoxYIndent + 60, trL, Game.M.terrainType.Length - 1);

			// Every tile whose terrain lies in trL..trR gets a new random terrain from the same
			// range, so tiles outside the range are never touched.
			if (GUI.Button(new Rect(dataBoxXIndent + 160, dataBoxYIndent + 60, 100, 25), "Randomize")) {
				// cntr counts matched tiles, including any that are redrawn with the value they
				// already had.
				int cntr = 0;
				int rnd = 0;
				// lastrnd carries across tiles and columns in scan order, with y varying fastest,
				// so it compares against the previous matched tile, not a spatial neighbour.
				int lastrnd = 0;
				for (int xx = 0; xx < Game.M.mapWidth; xx++) {
					for (int yy = 0; yy < Game.M.mapHeight; yy++) {
						if (Game.M.map[xx, yy].terrain >= trL && Game.M.map[xx, yy].terrain <= trR) {
							// Random.Range with int arguments excludes its upper bound, hence trR
							// + 1; with trL = 2 and trR = 4 the result is 2, 3 or 4.
							rnd = UnityEngine.Random.Range(trL, trR + 1);
							// Redraws until the value differs from the previous matched tile, so
							// two consecutive matched tiles never share a terrain; the trR > trL
							// test stops an endless loop when the range has only one value, in
							// which case every matched tile gets that value.
							while (lastrnd == rnd && trR > trL) {
								rnd = UnityEngine.Random.Range(trL, trR + 1);
							}
							Game.M.map[xx, yy].terrain = rnd;
							lastrnd = rnd;
							// Each changed tile is redrawn one at a time here, unlike the load
							// buttons, which redraw a whole layer at once.
							MapManager.ChangeSingle(MapManager.TerrainMap, xx, yy);
							cntr++;
						}
					}
				}
				MessageManager.SendGUIMessage(cntr + " tiles changed");
			}

			GUI.Box(new Rect(dataBoxXIndent, dataBoxYIndent + 100, 300, 40), "Save and load map data to\nMy Games/WarPlan/UserSavedData");

			GUI.Box(new Rect(dataBoxXIndent + 35, dataBoxYIndent + 150, 275, 25), "Save");
			GUI.Box(new Rect(dataBoxXIndent + 135, dataBoxYIndent + 150, 275, 25), "Load");

			// Each save button flattens one grid field with x as the outer loop and y as the inner
			// one, so the list index is x * mapHeight + y; with mapHeight 100, tile (2,5) lands at
			// index 205, and the matching load button must walk the grid in this same order.
			if (GUI.Button(new Rect(dataBoxXIndent, dataBoxYIndent + 175, 100, 25), "Control")) {
				List<int> controlList = new List<int>();
				for (int vv = 0; vv < Game.M.mapWidth; vv++) {
					for (int bb = 0; bb < Game.M.mapHeight; bb++) {
						controlList.Add(Game.M.map[vv, bb].control);
					}
				}
				// The string passed to FileManager selects the stored file for this layer; the
				// load button for the same layer must use the identical string.
				FileManager Store = new FileManager();
				Store.SaveData_UserSavedData("_controlMap", controlList);
				MessageManager.SendGUIMessage("data saved under \\UserSavedData");
			}

			if (GUI.Button(new Rect(dataBoxXIndent, dataBoxYIndent + 200, 100, 25), "Terrain")) {
				List<int> terrainList = new List<int>();
				for (int vv = 0; vv < Game.M.mapWidth; vv++) {
					for (int bb = 0; bb < Game.M.mapHeight; bb++) {
						terrainList.Add(Game.M.map[vv, bb].terrain);
					}
				}
				FileManager Store = new FileManager();
				Store.SaveData_UserSavedData("_terrainMap", terrainList);
				MessageManager.SendGUIMessage("data saved under \\UserSavedData");
			}

			if (GUI.Button(new Rect(dataBoxXIndent, dataBoxYIndent + 225, 100, 25), "Resources")) {
				List<int> resList = new List<int>();
				for (int vv = 0; vv < Game.M.mapWidth; vv++) {
					for (int bb = 0; bb < Game.M.mapHeight; bb++) {
						resList.Add(Game.M.map[vv, bb].resource);
					}
				}
				FileManager Store = new FileManager();
				Store.SaveData_UserSavedData("_resourceMap", resList);
				MessageManager.SendGUIMessage("data saved under \\UserSavedData");
			}

			if (GUI.Button(new Rect(dataBoxXIndent, dataBoxYIndent + 250, 100, 25), "Rivers")) {
				List<int> riverList = new List<int>();
				for (int vv = 0; vv < Game.M.mapWidth; vv++) {
					for (int bb = 0; bb < Game.M.mapHeight; bb++) {
						riverList.Add(Game.M.map[vv, bb].river);
					}
				}
				FileManager Store = new FileManager();
				Store.SaveData_UserSavedData("_riverMap", riverList);
				MessageManager.SendGUIMessage("data saved under \\UserSavedData");
			}

			if (GUI.Button(new Rect(dataBoxXIndent, dataBoxYIndent + 275, 100, 25), "Weather")) {
				List<int> weatherList = new List<int>();
				for (int vv = 0; vv < Game.M.mapWidth; vv++) {
					for (int bb = 0; bb < Game.M.mapHeight; bb++) {
						// Only the weather zone ID is stored per tile; the other fields of the
						// weather object are not written.
						weatherList.Add(Game.M.map[vv, bb].weather.zoneID);
					}
				}
				FileManager Store = new FileManager();
				Store.SaveData_UserSavedData("_weatherMap", weatherList);
				MessageManager.SendGUIMessage("data saved under \\UserSavedData");
			}

			if (GUI.Button(new Rect(dataBoxXIndent, dataBoxYIndent + 300, 100, 25), "Tile")) {
				List<int> tileList = new List<int>();
				for (int vv = 0; vv < Game.M.mapWidth; vv++) {
					for (int bb = 0; bb < Game.M.mapHeight; bb++) {
						tileList.Add(Game.M.map[vv, bb].tile);
					}
				}
				FileManager Store = new FileManager();
				Store.SaveData_UserSavedData("_tileMap", tileList);
				MessageManager.SendGUIMessage("data saved under \\UserSavedData");
			}

			if (GUI.Button(new Rect(dataBoxXIndent, dataBoxYIndent + 325, 100, 25), "Logistics")) {
				List<int> logList = new List<int>();
				for (int vv = 0; vv < Game.M.mapWidth; vv++) {
					for (int bb = 0; bb < Game.M.mapHeight; bb++) {
						logList.Add(Game.M.map[vv, bb].logistics);
					}
				}
				FileManager Store = new FileManager();
				Store.SaveData_UserSavedData("_logisticsMap", logList);
				MessageManager.SendGUIMessage("data saved under \\UserSavedData");
			}

			if (GUI.Button(new Rect(dataBoxXIndent, dataBoxYIndent + 350, 100, 25), "Tile Fill")) {
				List<int> tileFillList = new List<int>();
				for (int vv = 0; vv < Game.M.mapWidth; vv++) {
					for (int bb = 0; bb < Game.M.mapHeight; bb++) {
						tileFillList.Add(Game.M.map[vv, bb].tileFill);
					}
				}
				FileManager Store = new FileManager();
				Store.SaveData_UserSavedData("_tileFillMap", tileFillList);
				MessageManager.SendGUIMessage("data saved under \\UserSavedData");
			}

			if (GUI.Button(new Rect(dataBoxXIndent, dataBoxYIndent + 375, 100, 25), "Map Labels")) {
				FileManager Store = new FileManager();
				// Labels are not flattened into a list here; FileManager gathers and writes them
				// itself under the given name.
				Store.SaveData_UserSavedLabelData("_mapLabels");
				MessageManager.SendGUIMessage("data saved under \\UserSavedData");
			}

			// The load buttons share their labels with the save buttons and differ only in the
			// +100 x offset.
			if (GUI.Button(new Rect(dataBoxXIndent + 100, dataBoxYIndent + 175, 100, 25), "Control")) {
				FileManager Store = new FileManager();
				List<int> controlList = Store.LoadData_UserSavedData("_controlMap");
				// A list shorter than mapWidth * mapHeight makes the indexer throw part-way
				// through; the catch reports the size problem, but tiles already assigned keep
				// their new values, and entries past the grid size are ignored without a message.
				try {
					int cnt = 0;
					for (int vv = 0; vv < Game.M.mapWidth; vv++) {
						for (int bb = 0; bb < Game.M.mapHeight; bb++) {
							Game.M.map[vv, bb].control = controlList[cnt];
							cnt++;
						}
					}
				} catch {
					MessageManager.SendGUIMessage("Incorrect data size");
				}
				// These lines run after the try block whether or not it threw, so a size error is
				// followed by the "loaded" message and a full redraw of the layer as it now
				// stands.
				MessageManager.SendGUIMessage("Data loaded and map updating");
				// ChangeFull redraws the whole control layer after the bulk change.
				MapManager.ChangeFull(MapManager.ControlMap);
			}

			if (GUI.Button(new Rect(dataBoxXIndent + 100, dataBoxYIndent + 200, 100, 25), "Terrain")) {
				FileManager Store = new FileManager();
				List<int> terrainList = Store.LoadData_UserSavedData("_terrainMap");
				try {
					int cnt = 0;
					for (int vv = 0; vv < Game.M.mapWidth; vv++) {
						for (int bb = 0; bb < Game.M.mapHeight; bb++) {
							Game.M.map[vv, bb].terrain = terrainList[cnt];
							cnt++;
						}
					}
				} catch {
					MessageManager.SendGUIMessage("Incorrect data size");
				}
				MessageManager.SendGUIMessage("Data loaded and map updating");
				MapManager.ChangeFull(MapManager.TerrainMap);
			}

			if (GUI.Button(new Rect(dataBoxXIndent + 100, dataBoxYIndent + 225, 100, 25), "Resources")) {
				FileManager Store = new FileManager();
				List<int> resList = Store.LoadData_UserSavedData("_resourceMap");
				try {
					int cnt = 0;
					for (int vv = 0; vv < Game.M.mapWidth; vv++) {
						for (int bb = 0; bb < Game.M.mapHeight; bb++) {
							Game.M.map[vv, bb].resource = resList[cnt];
							cnt++;
						}
					}
				} catch {
					MessageManager.SendGUIMessage("Incorrect data size");
				}
				MessageManager.SendGUIMessage("Data loaded and map updating");
				MapManager.ChangeFull(MapManager.ResourceMap);
			}

			if (GUI.Button(new Rect(dataBoxXIndent + 100, dataBoxYIndent + 250, 100, 25), "Rivers")) {
				FileManager Store = new FileManager();
				List<int> riverList = Store.LoadData_UserSavedData("_riverMap");
				try {
					int cnt = 0;
					for (int vv = 0; vv < Game.M.mapWidth; vv++) {
						for (int bb = 0; bb < Game.M.mapHeight; bb++) {
							Game.M.map[vv, bb].river = riverList[cnt];
							cnt++;
						}
					}
				} catch {
					MessageManager.SendGUIMessage("Incorrect data size");
				}
				MessageManager.SendGUIMessage("Data loaded and map updating");
				MapManager.ChangeFull(MapManager.RiverMap);
			}

			if (GUI.Button(new Rect(dataBoxXIndent + 100, dataBoxYIndent + 275, 100, 25), "Weather")) {
				FileManager Store = new FileManager();
				List<int> weatherList = Store.LoadData_UserSavedData("_weatherMap");
				try {
					int cnt = 0;
					for (int vv = 0; vv < Game.M.mapWidth; vv++) {
						for (int bb = 0; bb < Game.M.mapHeight; bb++) {
							// Only zoneID is written back, matching the weather save, which stores
							// nothing else per tile.
							Game.M.map[vv, bb].weather.zoneID = weatherList[cnt];
							cnt++;
						}
					}
				} catch {
					MessageManager.SendGUIMessage("Incorrect data size");
				}
				MessageManager.SendGUIMessage("Data loaded and map updating");
				MapManager.ChangeFull(MapManager.WeatherMap);
			}

			if (GUI.Button(new Rect(dataBoxXIndent + 100, dataBoxYIndent + 300, 100, 25), "Tile")) {
				FileManager Store = new FileManager();
				List<int> tileList = Store.LoadData_UserSavedData("_tileMap");
				try {
					int cnt = 0;
					for (int vv = 0; vv < Game.M.mapWidth; vv++) {
						for (int bb = 0; bb < Game.M.mapHeight; bb++) {
							Game.M.map[vv, bb].tile = tileList[cnt];
							cnt++;
						}
					}
				} catch {
					MessageManager.SendGUIMessage("Incorrect data size");
				}
				MessageManager.SendGUIMessage("Data loaded and map updating");
				MapManager.ChangeFull(MapManager.TileMap);
			}

			if (GUI.Button(new Rect(dataBoxXIndent + 100, dataBoxYIndent + 325, 100, 25), "Logistics")) {
				FileManager Store = new FileManager();
				List<int> logList = Store.LoadData_UserSavedData("_logisticsMap");
				try {
					int cnt = 0;
					for (int vv = 0; vv < Game.M.mapWidth; vv++) {
						for (int bb = 0; bb < Game.M.mapHeight; bb++) {
							Game.M.map[vv, bb].logistics = logList[cnt];
							cnt++;
						}
					}
				} catch {
					MessageManager.SendGUIMessage("Incorrect data size");
				}
				MessageManager.SendGUIMessage("Data loaded and map updating");
				MapManager.ChangeFull(MapManager.LogisticsMap);
			}

			if (GUI.Button(new Rect(dataBoxXIndent + 100, dataBoxYIndent + 350, 100, 25), "TileFill")) {
				FileManager Store = new FileManager();
				List<int> tileFillList = Store.LoadData_UserSavedData("_tileFillMap");
				try {
					int cnt = 0;
					for (int vv = 0; vv < Game.M.mapWidth; vv++) {
						for (int bb = 0; bb < Game.M.mapHeight; bb++) {
							Game.M.map[vv, bb].tileFill = tileFillList[cnt];
							cnt++;
						}
					}
				} catch {
					MessageManager.SendGUIMessage("Incorrect data size");
				}
				MessageManager.SendGUIMessage("Data loaded and map updating");
				MapManager.ChangeFull(MapManager.TileFillMap);
			}

			if (GUI.Button(new Rect(dataBoxXIndent + 100, dataBoxYIndent + 375, 100, 25), "Map Labels")) {
				FileManager Store = new FileManager();
				// The label loader reports success as a bool, so this button shows an explicit
				// error message instead of using a try/catch.
				if (Store.LoadData_UserSavedLabelData("_mapLabels")) {
					MessageManager.SendGUIMessage("Data loaded");
				} else {
					MessageManager.SendGUIMessage("Error loading data");
				}
			}

			GUI.Box(new Rect(dataBoxXIndent, dataBoxYIndent + 400, 200, 25), "Save and load whole map");

			if (GUI.Button(new Rect(dataBoxXIndent, dataBoxYIndent + 425, 100, 25), "Save Map")) {
				// Saves the whole map under the fixed name "mapSave", which both the features-only
				// load and the full load below read back.
				imgScan.SaveMapData("mapSave");
				MessageManager.SendGUIMessage("Map Tile Data Saved");
			}

			if (GUI.Button(new Rect(dataBoxXIndent + 100, dataBoxYIndent + 425, 100, 25), new GUIContent("Load Map", "Loads map without owners, control, borders or AA"))) {
				// The tooltip says this load leaves out owners, control, borders and anti-air, so
				// only the six feature layers are redrawn and the map labels are re-created
				// afterwards; the control and weather layers are not redrawn.
				if (imgScan.LoadMapDataFeaturesOnly("mapSave")) {
					MessageManager.SendGUIMessage("Map Updated");
					MapManager.ChangeFull(MapManager.TileMap);
					MapManager.ChangeFull(MapManager.TerrainMap);
					MapManager.ChangeFull(MapManager.RiverMap);
					MapManager.ChangeFull(MapManager.ResourceMap);
					MapManager.ChangeFull(MapManager.LogisticsMap);
					MapManager.ChangeFull(MapManager.TileFillMap);
					ObjectManager.CreateMapLabels();
				} else {
					MessageManager.SendGUIMessage("File Not Found");
				}
			}

			// Writes one line per country, starting at index 1 so country 0 is left out, with 16
			// comma-separated fields; Load Country Data below reads the same field order back by
			// position.
			if (GUI.Button(new Rect(dataBoxXIndent + 500, dataBoxYIndent + 325, 200, 25), new GUIContent("Save Country Data to File", "Saves main country page but not units"))) {
				// FileMode.Create overwrites any existing file, and the using block disposes the
				// writer, which flushes the lines to disk.
				using (StreamWriter sw = new StreamWriter(File.Open(Game.DefaultUserDataPath + "countryData.txt", FileMode.Create))) {
					for (int vv = 1; vv < Game.M.maxCountries; vv++) {
						sw.Write(Game.M.country[vv].name + ",");
						sw.Write(Game.M.country[vv].manpowerProduction + ",");
						sw.Write(Game.M.country[vv].logistics + ",");
						sw.Write(Game.M.country[vv].industrialModifier + ",");
						sw.Write(Game.M.country[vv].rail + ",");
						sw.Write(Game.M.country[vv].landTraining + ",");
						sw.Write(Game.M.country[vv].airTraining + ",");
						sw.Write(Game.M.country[vv].navalTraining + ",");
						sw.Write(Game.M.country[vv].Capitol.x + ",");
						sw.Write(Game.M.country[vv].Capitol.y + ",");
						sw.Write(Game.M.country[vv].politics.entryLevel + ",");
						sw.Write(Game.M.country[vv].politics.loyalty + ",");
						sw.Write(Game.M.country[vv].partisanChance + ",");
						sw.Write(Game.M.country[vv].partisanTries + ",");
						sw.Write(Game.M.country[vv].merchantMarine + ",");
						// The last field has no trailing comma, so splitting a line yields exactly
						// 16 values when no field contains a comma.
						sw.Write(Game.M.country[vv].escorts);
						sw.WriteLine();
					}
				}
				MessageManager.SendGUIMessage("Data saved to UserSavedData\\countryData.txt");
			}

			if (GUI.Button(new Rect(dataBoxXIndent + 300, dataBoxYIndent + 355, 200, 25), "Clear map text labels")) {
				// This loop uses the array's own dimensions instead of mapWidth and mapHeight, so
				// it reaches every cell the array holds.
				for (int aa = 0; aa < Game.M.map.GetLength(0); aa++) {
					for (int bb = 0; bb < Game.M.map.GetLength(1); bb++) {
						Game.M.map[aa, bb].mapLabel.Clear();
					}
				}
				MessageManager.SendGUIMessage("Labels Erased");
			}

			if (GUI.Button(new Rect(dataBoxXIndent + 300, dataBoxYIndent + 385, 200, 25), "Reset map anti-air to default")) {
				for (int xx = 0; xx < Game.M.mapWidth; xx++) {
					for (int yy = 0; yy < Game.M.mapHeight; yy++) {
						// Anti-air for each tile comes from resourceAntiAirValue indexed by that
						// tile's resource, so the resource value must be a valid index into that
						// table.
						Game.M.map[xx, yy].aa = Game.M.resourceAntiAirValue[Game.M.map[xx, yy].resource];
					}
				}
				MessageManager.SendGUIMessage("All AA reset.");
			}

			if (GUI.Button(new Rect(dataBoxXIndent + 300, dataBoxYIndent + 415, 200, 25), new GUIContent("Clear Ocean Hexes", "Clear oceans of erroneous data"))) {
				for (int xx = 0; xx < Game.M.mapWidth; xx++) {
					for (int yy = 0; yy < Game.M.mapHeight; yy++) {
						// A tile counts as ocean here only when both tile and logistics are 0;
						// such cells are replaced with a freshly constructed Map, which drops
						// every other value they held.
						if (Game.M.map[xx, yy].tile == 0 && Game.M.map[xx, yy].logistics == 0) {
							Game.M.map[xx, yy] = new Map();
						}
					}
				}
				MessageManager.SendGUIMessage("Oceans cleared of data");
			}

		}

		// Everything from here down is drawn even when activeMaps is false.
		GUI.Box(new Rect(dataBoxXIndent + 330, dataBoxYIndent + 325, 170, 25), "Default statistic loaders");

		if (GUI.Button(new Rect(dataBoxXIndent + 500, dataBoxYIndent + 355, 200, 25), new GUIContent("Load Default Unit Data", "Loads from file"))) {

			// The file must exist and every field must parse as an int; neither failure is caught
			// here, so it propagates out of this GUI pass.
			string[] stLines = System.IO.File.ReadAllLines(Game.DefaultUserDataPath + "kindDefaultData.txt");
			string[] stValues;
			int ct = 0;
			for (int ii = 0; ii < stLines.Length; ii++) {
				// Blank lines and lines starting with "/" are skipped as comments; the Length test
				// runs first, so Substring is never called on an empty line.
				if (stLines[ii].Length > 0 && stLines[ii].Substring(0, 1) != "/") {
					// Each data line fills the next row of defaultSpecs, with one column per
					// value; the line "3,5,7" sets columns 0, 1 and 2 of row ct to 3, 5 and 7.
					stValues = stLines[ii].Split(','); //Delimiter
					for (int jj = 0; jj < stValues.Length; jj++) {
						Game.M.kind.defaultSpecs[ct, jj] = System.Convert.ToInt32(stValues[jj]);
					}
					ct++;
				}
			}
			MessageManager.SendGUIMessage("Unit defaults loaded");
		}

		if (GUI.Button(new Rect(dataBoxXIndent + 500, dataBoxYIndent + 385, 200, 25), "Load Country Data")) {

			string[] stLines = System.IO.File.ReadAllLines(Game.DefaultUserDataPath + "countryData.txt");
			string[] stValues;
			// Rows start at 1 to match the export above, which skips country 0; the nth data line
			// therefore fills country n.
			int ct = 1;
			for (int ii = 0; ii < stLines.Length; ii++) {
				if (stLines[ii].Length > 0 && stLines[ii].Substring(0, 1) != "/") {
					stValues = stLines[ii].Split(','); //Delimiter
					Game.M.country[ct].name = stValues[0];
					Game.M.country[ct].manpowerProduction = System.Convert.ToInt32(stValues[1]);
					Game.M.country[ct].logistics = System.Convert.ToInt32(stValues[2]);
					Game.M.country[ct].industrialModifier = System.Convert.ToInt32(stValues[3]);
					Game.M.country[ct].rail = System.Convert.ToInt32(stValues[4]);
					Game.M.country[ct].landTraining = System.Convert.ToInt32(stValues[5]);
					Game.M.country[ct].airTraining = System.Convert.ToInt32(stValues[6]);
					Game.M.country[ct].navalTraining = System.Convert.ToInt32(stValues[7]);
					Game.M.country[ct].Capitol.x = System.Convert.ToInt32(stValues[8]);
					Game.M.country[ct].Capitol.y = System.Convert.ToInt32(stValues[9]);
					// A Capitol x above -1 marks the country as active; only active countries read
					// entryLevel and loyalty from fields 10 and 11, so an inactive country keeps
					// the politics values it already had.
					if (Game.M.country[ct].Capitol.x > -1) {
						Game.M.country[ct].active = true;
						Game.M.country[ct].politics.entryLevel = System.Convert.ToInt32(stValues[10]);
						Game.M.country[ct].politics.loyalty = System.Convert.ToInt32(stValues[11]);
						// An entryLevel of 100 or more copies loyalty into alliance; for
						// entryLevel 120 and loyalty 3, alliance becomes 3.
						if (Game.M.country[ct].politics.entryLevel > 99) { //Country is ally
							Game.M.country[ct].politics.alliance = Game.M.country[ct].politics.loyalty;
						}
					} else {
						Game.M.country[ct].active = false;
					}
					// Fields 12 to 15 are read for every country, active or not.
					Game.M.country[ct].partisanChance = System.Convert.ToInt32(stValues[12]);
					Game.M.country[ct].partisanTries = System.Convert.ToInt32(stValues[13]);
					Game.M.country[ct].merchantMarine = System.Convert.ToInt32(stValues[14]);
					Game.M.country[ct].escorts = System.Convert.ToInt32(stValues[15]);

					ct++;
				}
			}

			MessageManager.SendGUIMessage("Country defaults loaded");
		}

		if (GUI.Button(new Rect(dataBoxXIndent + 500, dataBoxYIndent + 415, 200, 25), "Load Advancement Data")) {
			// Each Game loader in this group returns a status string, which is shown directly as
			// the GUI message.
			MessageManager.SendGUIMessage(Game.LoadAdvancementData());
		}

		GUI.Box(new Rect(dataBoxXIndent + 330, dataBoxYIndent + 475, 170, 25), "Loads data from files");

		if (GUI.Button(new Rect(dataBoxXIndent + 300, dataBoxYIndent + 505, 200, 25), "Load Logistics Names")) {
			MessageManager.SendGUIMessage(Game.LoadLogisticsName());
		}

		if (GUI.Button(new Rect(dataBoxXIndent + 300, dataBoxYIndent + 535, 200, 25), "Load Terrain Names")) {
			MessageManager.SendGUIMessage(Game.LoadTerrainName());
		}

		if (GUI.Button(new Rect(dataBoxXIndent + 300, dataBoxYIndent + 565, 200, 25), "Load Research Names")) {
			MessageManager.SendGUIMessage(Game.LoadAdvancementNames());
		}

		if (GUI.Button(new Rect(dataBoxXIndent + 300, dataBoxYIndent + 595, 200, 25), "Load Unit Stat Names")) {
			MessageManager.SendGUIMessage(Game.LoadUnitStatName());
		}

		if (GUI.Button(new Rect(dataBoxXIndent + 500, dataBoxYIndent + 480, 200, 25), "Load Alliances")) {
			MessageManager.SendGUIMessage(Game.LoadAllianceName());
		}

		if (GUI.Button(new Rect(dataBoxXIndent + 500, dataBoxYIndent + 505, 200, 25), "Load Resource Names")) {
			MessageManager.SendGUIMessage(Game.LoadResourceName());
		}

		if (GUI.Button(new Rect(dataBoxXIndent + 500, dataBoxYIndent + 535, 200, 25), "Load Weather Names")) {
			MessageManager.SendGUIMessage(Game.LoadWeatherName());
		}

		if (GUI.Button(new Rect(dataBoxXIndent + 500, dataBoxYIndent + 565, 200, 25), "Save Unit Names")) {
			FileManager Store = new FileManager();
			// No message is sent after this save, unlike the other buttons.
			Store.SaveUnitNames_UserSavedData();
		}

		if (GUI.Button(new Rect(dataBoxXIndent + 500, dataBoxYIndent + 595, 200, 25), "Load Unit Names")) {
			MessageManager.SendGUIMessage(Game.LoadUnitNames());
		}

		// Rebuilds the scene from the saved map: tagged map, unit and label objects are destroyed,
		// the map data is loaded, and the map layers and objects are created again.
		if (GUI.Button(new Rect(dataBoxXIndent + 100, dataBoxYIndent + 460, 100, 25), new GUIContent("Load Map Full", "Loads all attributes of saved map"))) {

			GameObject[] go = GameObject.FindGameObjectsWithTag("Map");
			foreach (GameObject tempObj in go) {
				// Unity's Destroy is deferred to the end of the frame, so these objects still
				// exist while the rest of this handler runs.
				Destroy(tempObj);
			}
			go = GameObject.FindGameObjectsWithTag("Unit");
			foreach (GameObject tempObj in go) {
				Destroy(tempObj);
			}
			go = GameObject.FindGameObjectsWithTag("MapLabel");
			foreach (GameObject tempObj in go) {
				Destroy(tempObj);
			}
			// activeMaps is set before the load is attempted, so the map tools become visible even
			// when the file is not found.
			activeMaps = true;

			if (imgScan.LoadMapFull("mapSave")) {
				// Layers are created at the loaded map's width and height, and map objects are
				// instantiated after them.
				MapManager.CreateMaps(maps, Game.M.mapWidth, Game.M.mapHeight);
				MessageManager.SendGUIMessage("New Map Created");
				ObjectManager.InstantiateMapObjects();
				for (int xx = 0; xx < Game.M.mapWidth; xx++) {
					for (int yy = 0; yy < Game.M.mapHeight; yy++) {
						// Anti-air is recomputed from each tile's resource in the same way as the
						// reset button above, since it is derived from resource in both places.
						Game.M.map[xx, yy].aa = Game.M.resourceAntiAirValue[Game.M.map[xx, yy].resource];
					}
				}
				
			} else {
				MessageManager.SendGUIMessage("File Not Found");
			}
		}

			////// TILE SIDES //////

			GUI.Box(new Rect(dataBoxXIndent + 300, dataBoxYIndent, 400, 25), "<b>Tile Side ID, Terrain, and Resource Properties</b>");

			if (GUI.Button(new Rect(dataBoxXIndent + 300, dataBoxYIndent + 25, 100, 25), "Load")) {
				// The && short-circuits, so property data is loaded only when the side data loaded
				// successfully.
				if (Game.LoadTileSideData() && Game.LoadTilePropertyData()) {
					MessageManager.SendGUIMessage("Tiles and Properties Loaded");
				} else {
					MessageManager.SendGUIMessage("ERROR loading files");
				}
			}

			if (GUI.Button(new Rect(dataBoxXIndent + 400, dataBoxYIndent + 25, 100, 25), "Save")) {
				// The same list is reused for both tables: it is filled with tileID, saved,
				// cleared, then filled with tileProp and saved under a second file name.
				List<uint> storeTileData = new List<uint>();
				for (int aa = 0; aa < Game.M.tileID.Length; aa++) {
					storeTileData.Add(Game.M.tileID[aa]);
				}
				imgScan.SaveScanData(MapManager.TileMapFileName, storeTileData);
				storeTileData.Clear();
				for (int aa = 0; aa < Game.M.tileProp.Length; aa++) {
					storeTileData.Add(Game.M.tileProp[aa]);
				}
				imgScan.SaveScanData(MapManager.TilePropFileName, storeTileData);
				MessageManager.SendGUIMessage("Tile and Property Information Saved");

			}

			if (GUI.Button(new Rect(dataBoxXIndent + 500, dataBoxYIndent + 25, 100, 25), "Reset Sides")) {
				// Replaces the array with a fresh 256-entry one whose entries are all zero, and
				// the message reports that new length.
				Game.M.tileID = new uint[256];
				MessageManager.SendGUIMessage("Reset to " + Game.M.tileID.Length + " tiles");
			}

			if (GUI.Button(new Rect(dataBoxXIndent + 600, dataBoxYIndent + 25, 100, 25), "Reset Properties")) {
				Game.M.tileProp = new uint[256];
				MessageManager.SendGUIMessage("Reset to " + Game.M.tileProp.Length + " tiles");
			}

			////// RIVER SIDES //////

			GUI.Box(new Rect(dataBoxXIndent + 300, dataBoxYIndent + 50, 200, 25), "<b>River Side IDs File</b>");

			if (GUI.Button(new Rect(dataBoxXIndent + 300, dataBoxYIndent + 75, 100, 25), "Load")) {
				if (Game.LoadRiverPropertyData()) {
					MessageManager.SendGUIMessage("Rivers Loaded");
				} else {
					MessageManager.SendGUIMessage("ERROR loading file");
				}
			}

			if (GUI.Button(new Rect(dataBoxXIndent + 400, dataBoxYIndent + 75, 100, 25), "Save")) {
				// Copies each riverID entry into a list in index order before saving it under the
				// river file name.
				List<uint> storeTileData = new List<uint>();
				for (int aa = 0; aa < Game.M.riverID.Length; aa++) {
					storeTileData.Add(Game.M.riverID[aa]);
				}
				imgScan.SaveScanData(MapManager.RiverMapFileName, storeTileData);
				storeTileData.Clear();
				MessageManager.SendGUIMessage("River Data saved");
			}

			if (GUI.Button(new Rect(dataBoxXIndent + 500, dataBoxYIndent + 75, 100, 25), "Reset Sides")) {
				Game.M.riverID = new uint[256];
				MessageManager.SendGUIMessage("Reset to " + Game.M.riverID.Length + " tiles");
			}

			////// BORDER SIDES //////

			GUI.Box(new Rect(dataBoxXIndent + 300, dataBoxYIndent + 100, 200, 25), "<b>Border Side IDs File</b>");

			if (GUI.Button(new Rect(dataBoxXIndent + 300, dataBoxYIndent + 125, 100, 25), "Load")) {
				if (Game.LoadBorderPropertyData()) {
					MessageManager.SendGUIMessage("Borders Loaded");
				} else {
					MessageManager.SendGUIMessage("ERROR loading file");
				}
			}

			if (GUI.Button(new Rect(dataBoxXIndent + 400, dataBoxYIndent + 125, 100, 25), "Save")) {
				// Copies each borderID entry into a list in index order before saving it under the
				// border file name.
				List<uint> storeTileData = new List<uint>();
				for (int aa = 0; aa < Game.M.borderID.Length; aa++) {
					storeTileData.Add(Game.M.borderID[aa]);
				}
				imgScan.SaveScanData(MapManager.BorderMapFileName, storeTileData);
				storeTileData.Clear();
				MessageManager.SendGUIMessage("Border Data saved");
			}

			////// LOGISTIC SIDES //////

			GUI.Box(new Rect(dataBoxXIndent + 300, dataBoxYIndent + 150, 200, 25), "<b>Logistics Sides File</b>");

			if (GUI.Button(new Rect(dataBoxXIndent + 300, dataBoxYIndent + 175, 100, 25), "Load")) {
				// The loader's bool picks the message; the texts here call this layer railroad
				// although the data is logisticsID.
				if (Game.LoadLogisticsPropertyData()) {
					MessageManager.SendGUIMessage("Railroad Loaded");
				} else {
					MessageManager.SendGUIMessage("ERROR loading file");
				}
			}

			if (GUI.Button(new Rect(dataBoxXIndent + 400, dataBoxYIndent + 175, 100, 25), "Save")) {
				List<uint> storeTileData = new List<uint>();
				for (int aa = 0; aa < Game.M.logisticsID.Length; aa++) {
					storeTileData.Add(Game.M.logisticsID[aa]);
				}
				imgScan.SaveScanData(MapManager.LogisticsMapFileName, storeTileData);
				storeTileData.Clear();
				MessageManager.SendGUIMessage("Railroad Data saved");
			}

			if (GUI.Button(new Rect(dataBoxXIndent + 500, dataBoxYIndent + 175, 100, 25), "Reset Sides")) {
				// Replaces logisticsID with a fresh 256-entry array, as the other reset buttons do
				// for their tables.
				Game.M.logisticsID = new uint[256];
				MessageManager.SendGUIMessage("Reset to " + Game.M.logisticsID.Length + " tiles");
			}

			////// TERRAIN SIDES //////

			GUI.Box(new Rect(dataBoxXIndent + 300, dataBoxYIndent + 200, 200, 25), "<b>Terrain Side IDs File</b>");

			if (GUI.Button(new Rect(dataBoxXIndent + 300, dataBoxYIndent + 225, 100, 25), "Load")) {
				if (Game.LoadTerrainSideData()) {
					MessageManager.SendGUIMessage("Terrain Loaded");
				} else {
					MessageManager.SendGUIMessage("ERROR loading file");
				}
			}

			if (GUI.Button(new Rect(dataBoxXIndent + 400, dataBoxYIndent + 225, 100, 25), "Save")) {
				List<uint> storeTileData = new List<uint>();
				for (int aa = 0; aa < Game.M.terrainID.Length; aa++) {
					storeTileData.Add(Game.M.terrainID[aa]);
				}
				imgScan.SaveScanData(MapManager.TerrainMapFileName, storeTileData);
				storeTileData.Clear();
				MessageManager.SendGUIMessage("Terrain Data saved");
			}

			if (GUI.Button(new Rect(dataBoxXIndent + 500, dataBoxYIndent + 225, 100, 25), "Reset Sides")) {
				// Replaces terrainID with a fresh 256-entry array; terrain loads and saves then
				// work from this table.
				Game.M.terrainID = new uint[256];
				MessageManager.SendGUIMessage("Reset to " + Game.M.terrainID.Length + " tiles");
			}

			////// TERRAIN FILL SIDES //////

			GUI.Box(new Rect(dataBoxXIndent + 300, dataBoxYIndent + 250, 200, 25), "<b>Fill Tile Side IDs File</b>");

			if (GUI.Button(new Rect(dataBoxXIndent + 300, dataBoxYIndent + 275, 100, 25), "Load")) {
				if (Game.LoadTileFillSideData()) {
					MessageManager.SendGUIMessage("Tile Fill Loaded");
				} else {
					MessageManager.SendGUIMessage("ERROR loading file");
				}
			}

			if (GUI.Button(new Rect(dataBoxXIndent + 400, dataBoxYIndent + 275, 100, 25), "Save")) {
				List<uint> storeTileData = new List<uint>();
				// Copies each tileFillID entry into a list in index order before saving it under
				// the tile-fill file name.
				for (int aa = 0; aa < Game.M.tileFillID.Length; aa++) {
					storeTileData.Add(Game.M.tileFillID[aa]);
				}
				imgScan.SaveScanData(MapManager.TileFillMapFileName, storeTileData);
				storeTileData.Clear();
				MessageManager.SendGUIMessage("Tile File Data saved");
			}

			if (GUI.Button(new Rect(dataBoxXIndent + 500, dataBoxYIndent + 275, 100, 25), "Reset Sides")) {
				Game.M.tileFillID = new uint[256];
				MessageManager.SendGUIMessage("Reset to " + Game.M.tileFillID.Length + " tiles");
			}

			///// A.I. Thinking Range ///////////

			GUI.Box(new Rect(dataBoxXIndent, dataBoxYIndent + 505, 300, 25), "<b>A.I. Thinking Range</b>");
			GUI.Box(new Rect(dataBoxXIndent, dataBoxYIndent + 535, 110, 25), "Strategic Range: ");
			// The strategic range is passed 1 and 25 as its limits; the value box drawn after it
			// shows the range as updated on this pass.
			Game.M.AI_StrategicRange = GUIX.ButtonIncDec(Game.M.AI_StrategicRange, dataBoxXIndent + 200, dataBoxYIndent + 535, true, 1, 25);
			GUI.Box(new Rect(dataBoxXIndent + 150, dataBoxYIndent + 535, 110, 25), Game.M.AI_StrategicRange.ToString());
			GUI.Box(new Rect(dataBoxXIndent, dataBoxYIndent + 560, 110, 25), "Tactical (A.I., HQ, Interdict) Range: ");
			// The tactical range is passed the same 1 to 25 limits, and its value box shows the
			// updated number beside the control.
			Game.M.AI_TacticalRange = GUIX.ButtonIncDec(Game.M.AI_TacticalRange, dataBoxXIndent + 200, dataBoxYIndent + 560, true, 1, 25);
			GUI.Box(new Rect(dataBoxXIndent + 150, dataBoxYIndent + 560, 110, 25), Game.M.AI_TacticalRange.ToString());
		}
				

	}
