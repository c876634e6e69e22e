/*
 * Draws the map editor's load/save panel with Unity's immediate-mode GUI. From it the user can
 * import an image as a hex map, create a blank map, resize or shift the current map, and check and
 * save the campaign. It can also reload the event, AI, transfer-loop and victory script files. All
 * map and country data lives in Game.M. The panel's own fields carry the size offsets, the new-map
 * dimensions, the held move order and the two file pickers. The resize, shift and save controls
 * only appear once activeMaps has been set by an import or a blank-map creation.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

public partial class EditorMenu : MonoBehaviour
{
    //////////////////////////
    // FileAndQuit
    /////////////////////////
    void FileAndQuit()
    {
        // These four flags start fresh on each call. Only the save check below changes them, and
        // its result decides whether the save goes ahead and which warning is shown.
        bool activeAllies = false;
        bool activeAxis = false;
        bool validMinorsAllegiance = true;
        bool allHaveCapitols = true;

        GUIBackgroundLarge("Load/Save");        
        
        // A size is only shown when either dimension is over 10. Otherwise the panel reports NONE.
        if (Game.M.mapWidth > 10 || Game.M.mapHeight > 10)
        {
            GUI.Box(new Rect(dataBoxXIndent, dataBoxY + 75, 225, 75), "Current Map Size: " + Game.M.mapWidth + " by " + Game.M.mapHeight);
        }
        else
        {
            GUI.Box(new Rect(dataBoxXIndent, dataBoxY + 75, 225, 75), "Current Map Size: NONE");
        }
        GUI.Box(new Rect(dataBoxXIndent, dataBoxY + 110, 25, 75), "X:");
        GUI.Box(new Rect(dataBoxXIndent + 85, dataBoxY + 110, 25, 75), "Y:");
        

        // toolbarMapSizeWidth and toolbarMapSizeHeight are shared offsets. Resize adds them to the
        // current size, and Shift adds them to each source index, so both controls act on the same
        // values.
        toolbarMapSizeWidth = GUIX.ButtonIncDec(toolbarMapSizeWidth, dataBoxXIndent + 20, dataBoxY + 108, true, -500, 500, 2);
        toolbarMapSizeHeight = GUIX.ButtonIncDec(toolbarMapSizeHeight, dataBoxXIndent + 110, dataBoxY + 108, true, -500, 500, 2);

        GUI.Box(new Rect(dataBoxX + 290, dataBoxY + 50, 300, 25), "max size 8192x8192 pixels");

        fm.SelectFromDirectoryEditor(dataBoxX + 290, dataBoxY + 75, ref selectionGridPick, "Import Image to Map", false, true, false);

        // The picker sets FileChosen. The import runs once and then clears the flag at the end, so
        // later GUI passes do not repeat it.
        if (fm.FileChosen == true)
        {
            // The game is reset before scanning, so the imported map replaces any state left from
            // the previous campaign.
            Game.ResetGame();
            
            activeMaps = true;

            ImageScanner iS = new ImageScanner();
            // The image is converted into the tile map file named by MapManager.TileMapFileName.
            // CreateMaps then builds the scene from Game.M's dimensions as they stand after the
            // scan.
            iS.ImageToHex(fm.fileName, MapManager.TileMapFileName, tileMask9x8, 6);

            MapManager.CreateMaps(maps, Game.M.mapWidth, Game.M.mapHeight);

            fm.FileChosen = false;
        }

        GUI.Box(new Rect(dataBoxXIndent + 20, dataBoxY + 375, 75, 75), "X: " + newMapWidth);
        GUI.Box(new Rect(dataBoxXIndent + 110, dataBoxY + 375, 75, 75), "Y: " + newMapHeight);

        // These values are only used when Create Blank Map is pressed.
        newMapWidth = GUIX.ButtonIncDec(newMapWidth, dataBoxXIndent + 20, dataBoxY + 400, true, 10, 500, 2);
        newMapHeight = GUIX.ButtonIncDec(newMapHeight, dataBoxXIndent + 110, dataBoxY + 400, true, 10, 500, 2);

        if (GUI.Button(new Rect(dataBoxXIndent, dataBoxY + 425, 175, 25), "Create Blank Map"))
        {
            // Map, unit and label objects are destroyed before the new data structure is made.
            // Otherwise the old scene objects would stay on top of the new empty grid.
            GameObject[] mapObjects = GameObject.FindGameObjectsWithTag("Map");
            foreach (GameObject go in mapObjects)
            {
                Destroy(go);
            }

            GameObject[] units = GameObject.FindGameObjectsWithTag("Unit");
            foreach (GameObject go in units)
            {
                Destroy(go);
            }

            GameObject[] labels = GameObject.FindGameObjectsWithTag("MapLabel");
            foreach (GameObject go in labels)
            {
                Destroy(go);
            }

            activeMaps = true;

            Game.CreateDataStructure(newMapWidth, newMapHeight);
            // The open campaign's move order stays held while editing and the new live value is
            // zeroed. At save time the held value picks which side's supply runs and is then restored.
            Game.M.moveOrderTurn = 0;

            // The scene map is rebuilt for the new dimensions created just above.
            MapManager.CreateMaps(maps, Game.M.mapWidth, Game.M.mapHeight);
        }

        if (activeMaps == true)
        {
            // The label shows the negated offsets because Shift copies from index plus offset. An
            // offset of 3 therefore moves content 3 cells toward 0, which reads as -3.
            GUI.Box(new Rect(dataBoxXIndent, dataBoxY + 160, 250, 75), "Change/Shift Map " + -toolbarMapSizeWidth + " X axis | " + -toolbarMapSizeHeight + " Y axis" + "\nLower Left of map is 0, 0");
            
            if (GUI.Button(new Rect(dataBoxXIndent, dataBoxY + 215, 200, 25), "Resize Map and Save to file"))
            {
                // The new size is the current size plus the offset, capped at
                // MapManager.MaxMapSize. For example, width 100 with offset 20 gives 120, and with
                // offset -30 gives 70.
                int x = Mathf.Min(MapManager.MaxMapSize, toolbarMapSizeWidth + Game.M.mapWidth);
                int y = Mathf.Min(MapManager.MaxMapSize, toolbarMapSizeHeight + Game.M.mapHeight);
                                
                // The copy bounds are the overlap of the old array and the new size. Shrinking 100
                // to 70 copies columns 0 to 69, and growing 100 to 120 copies 0 to 99.
                int qx = Mathf.Min(Game.M.map.GetLength(0), x);
                int qy = Mathf.Min(Game.M.map.GetLength(1), y);

                Map[,] tempMap = Utility.Create2DArray<Map>(x, y);
                for (int ix = 0; ix < qx; ix++)
                {
                    for (int iy = 0; iy < qy; iy++)
                    {
                        tempMap[ix, iy] = Game.M.map[ix, iy];
                    }
                }

                // The map array is replaced and initialised at the new size. The old cells held in
                // tempMap are then written back over the overlap, and cells outside the overlap
                // keep whatever InitMaps put there.
                Game.M.map = new Map[x,y];
                Game.InitMaps(x, y);

                // x and y are recomputed here only for the log and the on-screen message.
                x = System.Math.Min(Game.M.map.GetLength(0), tempMap.GetLength(0));
                y = System.Math.Min(Game.M.map.GetLength(1), tempMap.GetLength(1));
                
                for (int ix = 0; ix < qx; ix++)
                {
                    for (int iy = 0; iy < qy; iy++)
                    {
                        Game.M.map[ix, iy] = tempMap[ix, iy];
                    }
                }

                // The mouse is reset to 0,0 because its previous cell may no longer exist after a
                // shrink.
                Mouse.ResetMouseTo0x0();

                Debug.Log("map resized " + x + ", " + y);
                MessageManager.SendGUIMessage("Scenario set to " + x + " by " + y);

                // The held move order is restored before saving so the file keeps the campaign's
                // real turn order. The copy is saved under the original name plus "_resize", and
                // the editor then returns to the main menu.
                Game.M.moveOrderTurn = moveOrderHolder;
                Game.SaveCampaign(Game.M.originalCampaignName + "_resize");
                menuController = 0;

                Mouse.ResetBorder();
                MenuMain.Load();
            }

            if (GUI.Button(new Rect(dataBoxXIndent, dataBoxY + 240, 200, 25), "Shift Map Contents"))
            {
                // The old Map objects are destroyed here, and CreateMaps rebuilds them at the end
                // of this block.
                GameObject[] prevMaps = GameObject.FindGameObjectsWithTag("Map");
                foreach (GameObject go in prevMaps)
                {
                    Destroy(go);
                }

                Map[,] tempMap = Utility.Create2DArray<Map>(Game.M.mapWidth, Game.M.mapHeight);
                for (int ix = 0; ix < Game.M.mapWidth; ix++)
                {
                    for (int iy = 0; iy < Game.M.mapHeight; iy++)
                    {
                        // Each target cell takes the cell offset steps away. With a width offset
                        // of 3, target 0 reads source 3, and the last three columns have no
                        // source. Cells without a source keep whatever Create2DArray left in
                        // tempMap.
                        if (ix + toolbarMapSizeWidth > -1 && ix + toolbarMapSizeWidth < Game.M.mapWidth &&
                            iy + toolbarMapSizeHeight > -1 && iy + toolbarMapSizeHeight < Game.M.mapHeight)
                        {
                            tempMap[ix, iy] = Game.M.map[ix + toolbarMapSizeWidth, iy + toolbarMapSizeHeight];
                        }
                    }
                }

                // Every cell of tempMap is copied back after InitMaps, so the shifted contents
                // replace all the freshly initialised cells.
                Game.M.map = new Map[Game.M.mapWidth, Game.M.mapHeight];
                Game.InitMaps(Game.M.mapWidth, Game.M.mapHeight);

                for (int ix = 0; ix < Game.M.mapWidth; ix++)
                {
                    for (int iy = 0; iy < Game.M.mapHeight; iy++)
                    {
                        Game.M.map[ix, iy] = tempMap[ix, iy];
                    }
                }

                Mouse.ResetMouseTo0x0();

                MapManager.CreateMaps(maps, Game.M.mapWidth, Game.M.mapHeight);
            }

            if (Game.M.originalCampaignName.Length > 0)
            {
                GUI.Box(new Rect(dataBoxX + 500, dataBoxY + 50, 400, 20), "Current Campaign: " + Game.M.originalCampaignName);
            }
            else
            {
                GUI.Box(new Rect(dataBoxX + 500, dataBoxY + 50, 400, 20), "Campaign has not been saved");
            }
            // Choosing a file here starts the check-and-save sequence below. The chosen name
            // becomes both the save path and the new original campaign name.
            fmca.SelectFromDirectoryEditor(dataBoxX + 500, dataBoxY + 75, ref selectedCampaign, "Overwrite saved campaigns", false, false, false);

            //////////////////////////
            // save file
            /////////////////////////
            if (fmca.FileChosen == true)
            {
                // The side list is emptied before checking.
                Game.M.sideInfo = new List<Hex.MapXY>();
                // The scan starts just after the Dummy entry, so the placeholder country is never
                // checked.
                for (int ix = (int)CountryCode.Dummy + 1; ix < Game.M.maxCountries; ix++)
                {
                    if (Game.M.country[ix].active == true)
                    {
                        if (Game.M.country[ix].CapitalExists() == false)
                        {
                            // allHaveCapitols is cleared when a capital is missing; false means at
                            // least one active country has none.
                            allHaveCapitols = false;
                            Debug.Log(Game.M.country[ix].name + " - no capital city.");
                        }
                        else
                        {                            
                            // A country whose capital hex is owned by someone else is deactivated.
                            // It is then skipped, so it cannot count as an active major power or
                            // fail the minor-power checks.
                            if (Game.M.map[Game.M.country[ix].Capitol.x, Game.M.country[ix].Capitol.y].owner != ix && Game.M.country[ix].active == true)
                            {
                                Game.M.country[ix].active = false;
                                continue;
                            }
                        }

                        // Only major powers decide whether each alliance has a side. Active minors
                        // alone cannot satisfy the Axis/Allies requirement.
                        if (Game.M.country[ix].politics.alliance == (int)Alliance.Axis && Game.M.country[ix].IsMajorPower() == true)
                        {
                            activeAxis = true;
                        }

                        if (Game.M.country[ix].politics.alliance == (int)Alliance.Allies && Game.M.country[ix].IsMajorPower() == true)
                        {
                            activeAllies = true;
                        }

                        // A minor in an alliance must name a controlling major, and that major
                        // must be in the same alliance. Either failure blocks the save.
                        if (Game.M.country[ix].politics.alliance > 0 && Game.M.country[ix].IsMajorPower() == false)
                        {
                            if (Game.M.country[ix].politics.majorControl == 0)
                            {
                                validMinorsAllegiance = false;
                                Debug.Log(Game.M.country[ix].name + " - no major power controller.");
                            }
                            if (Game.M.country[ix].politics.alliance != Game.M.country[Game.M.country[ix].politics.majorControl].politics.alliance)
                            {
                                validMinorsAllegiance = false;
                                Debug.Log(Game.M.country[ix].name + " - major power controller not of same alliance.");
                            }
                        }
                    }
                }

                // Resource hexes without a controller are only logged. They do not stop the save.
                for (int ix = 0; ix < Game.M.mapWidth; ix++)
                {
                    for (int iy = 0; iy < Game.M.mapHeight; iy++)
                    {
                        if (Game.M.map[ix, iy].resource > 0 && Game.M.map[ix, iy].control == (int)CountryCode.Dummy)
                        {
                            Debug.Log(ix + "/" + iy + " - resource has no country controller.");
                        }
                    }
                }

                CountryCreator.VerifyGenerals();

                // Missing capitals do not block saving; they only add a warning to the message.
                // The save goes ahead only when both alliances have an active major and every
                // minor passes its checks.
                if (activeAllies == true && activeAxis == true && validMinorsAllegiance == true)
                {
                    // All 32 event flags are reset to false for the saved scenario.
                    Game.M.eventFlag = new bool[32];

                    UpdateMap();

                    // The held move order picks which alliance's supply is traced. It is then
                    // written to moveOrderTurn so the saved file carries it.
                    if (moveOrderHolder == (int)Alliance.Axis)
                    {
                        SupplyAxis();
                    }
                    else
                    {
                        SupplyAllies();
                    }

                    Game.M.moveOrderTurn = moveOrderHolder;

                    GameCycle.SupplyUnits();

                    // The total turn count is the campaign span in days divided by days per turn,
                    // and the turns passed are truncated to an integer. For example, a 365-day
                    // span at 7 days per turn gives about 52.1 turns, and 30 days elapsed gives 4.
                    Game.M.numOfGameTurns = (Game.M.gameEndDate - Game.M.gameStartDate).TotalDays / Game.M.daysPerTurn;
                    Game.M.numOfGameTurnsPassed = (int)((Game.M.gameNowDate - Game.M.gameStartDate).TotalDays / Game.M.daysPerTurn);

                    for (int ix = 0; ix < Game.M.mapWidth; ix++)
                    {
                        for (int iy = 0; iy < Game.M.mapHeight; iy++)
                        {
                            // Move-path marks are cleared from every hex so none are saved with
                            // the scenario.
                            Game.M.map[ix, iy].movePath = 0;
                        }
                    }

                    // Neutral countries get no reinforcement production. Every other active
                    // country gets a third of its production.
                    for (int ix = 0; ix < Game.M.maxCountries; ix++)
                    {
                        if (Game.M.country[ix].active == true)
                        {
                            if (Game.M.country[ix].IsNeutral() == true)
                            {
                                Game.M.country[ix].productionToReinforce = 0;
                            }
                            else
                            {
                                Game.M.country[ix].productionToReinforce = Game.M.country[ix].production / 3;

                            }
                        }
                    }

                    // Battle reports are cleared so they are not saved with the scenario.
                    Game.M.battleReportsCurrent.Clear();

                    Game.SaveCampaign(fmca.fileName);

                    Game.M.originalCampaignName = fmca.fileName;
                    // After the file is written, the live move order goes back to 0 for continued
                    // editing, as it was when the map was created.
                    Game.M.moveOrderTurn = 0;

                    if (allHaveCapitols == false)
                    {
                        MessageManager.SendGUIMessage(GUIX.GoldColor("WARNING") + " Not all countries have Capitols" + "\nGame Saved as " + fmca.fileName);
                    }
                    else
                    {
                        MessageManager.SendGUIMessage("Game Saved as " + fmca.fileName);
                    }

                    // The campaign directory is reloaded so the picker lists the file just
                    // written.
                    fmca.LoadDirectory(Game.DefaultCampaignPath, "*" + Game.CampaignExt);

                    Debug.Log("Scenario Saved.");
                }
                else
                {
                    // On a failed check, the picker flag is cleared and one or both reasons are
                    // shown.
                    fmca.FileChosen = false;

                    if (activeAllies == false || activeAxis == false)
                    {
                        MessageManager.SendGUIMessage("There is a missing active Axis and/or Allied major power");
                    }

                    if (validMinorsAllegiance == false)
                    {
                        MessageManager.SendGUIMessage("Check minors correct controlling power and alliance");
                    }
                }
            }
        }

        // test load script for errors
        if (GUI.Button(new Rect(dataBoxX + 500, dataBoxY + 500, 200, 50), "Load All Scripts"))
        {
            // Scripts are loaded only once the campaign has a file name, because the script files
            // are looked up relative to the campaign.
            if (Game.CampaignFileName.Length > 0)
            {
                string error = string.Empty;
                string mess = string.Empty;
                string mess02 = string.Empty;

                if (GameEvent.FileExists == true)
                {
                    // Event parsing reports problems through error, and AI script parsing reports
                    // them through mess. Both are added to the combined message below.
                    Game.M.gameEvent = GameEvent.PullEvents(ref error);
                    mess02 = "Events Scripts " + Game.M.gameEvent.Count + "     ";
                }
                else
                {
                    mess02 = "event file does not exist";
                }

                Game.M.campaign = Campaign.PullEvents(ref mess);
                mess02 += "AI Scripts " + Game.M.campaign.Count + "\nError logs: _eventErrors.txt, _aiScriptErrors.txt\n";

                if(error.Length > 0)
                {
                    mess02 += error + "   ";
                }

                if (mess.Length > 0)
                {
                    mess02 += mess;
                }

                if (System.IO.File.Exists(Game.DefaultCampaignPath + Game.CampaignFileDirectory + "loops.txt") == true)
                {
                    // The loop data is re-initialised before reading, so the file replaces any
                    // earlier loops instead of adding to them.
                    Game.M.loop.Initialize();                    

                    string[] lines = System.IO.File.ReadAllLines(Game.DefaultCampaignPath + Game.CampaignFileDirectory + "\\loops.txt");
                    foreach (string oneLine in lines)
                    {
                        // Empty lines and lines starting with "/" are skipped. Other lines must
                        // hold x1,y1,x2,y2,terrain, for example "3,4,5,6,1", which makes one loop
                        // between two converted hexes.
                        if (oneLine.Length > 0 && oneLine.Substring(0,1) != "/")
                        {
                            string[] coordinates = oneLine.Split(',');
                            try
                            {
                                Hex.MapXY coord01 = Hex.ConvertMapXY(System.Convert.ToInt32(coordinates[0]), System.Convert.ToInt32(coordinates[1]));
                                Hex.MapXY coord02 = Hex.ConvertMapXY(System.Convert.ToInt32(coordinates[2]), System.Convert.ToInt32(coordinates[3]));
                                int terrain = System.Convert.ToInt32(coordinates[4]);
                                Game.M.loop.Create(coord01, coord02, terrain);
                            }
                            catch
                            {
                                // A line with too few fields or a non-numeric value is reported
                                // and skipped. The remaining lines still load.
                                mess02 += "\nLoop line: " + oneLine + " is improperly formatted";
                            }
                        }
                    }

                    mess02 += "\nTransfer loops loaded";
                }
                else
                {
                    mess02 += "\n" + Game.DefaultCampaignPath + Game.CampaignFileDirectory + "loops.txt ... missing";
                }

                string victoryLineErrors = string.Empty;
                if (System.IO.File.Exists(Game.DefaultCampaignPath + Game.CampaignFileDirectory + "victory.txt") == true)
                {
                    // Victory hexes are cleared first, so the file fully replaces the current
                    // objectives.
                    Game.M.victoryObjective.Clear();

                    string[] lines = System.IO.File.ReadAllLines(Game.DefaultCampaignPath + Game.CampaignFileDirectory + "\\victory.txt");
                    for (int i = 0; i < lines.Length; i++)
                    {
                        string oneLine = lines[i];
                        if (oneLine.Length > 0 && oneLine.Substring(0, 1) != "/")
                        {
                            string[] coordinates = oneLine.Split(',');
                            try
                            {
                                // Each line holds x,y, which is converted through Hex.ConvertMapXY
                                // before being added.
                                Game.M.victoryObjective.Add(Hex.ConvertMapXY(System.Convert.ToInt32(coordinates[0]), System.Convert.ToInt32(coordinates[1])));
                            }
                            catch
                            {
                                victoryLineErrors = Utility.String(victoryLineErrors, "\nLine: ", i.ToString(), " is improperly formatted");
                            }                                                        
                        }
                    }

                    mess02 += "\nVictory hexes loaded";
                }
                else
                {
                    mess02 += "\n" + Game.DefaultCampaignPath + Game.CampaignFileDirectory + "\\victory.txt ... missing";
                }

                if (mess02.Length > 0)
                {
                    // A single combined message shows the script counts, the load results and any
                    // format errors.
                    MessageManager.SendGUIMessage(mess02);
                }
            }
            else
            {
                MessageManager.SendGUIMessage("Save scenario before loading scripts");
            }
        }
    }
}
