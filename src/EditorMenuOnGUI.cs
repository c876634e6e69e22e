/*
 * Draws the map editor's immediate-mode GUI on every OnGUI pass: banners, a readout of the tile
 * under Mouse, the top menu grid with map-layer toggles, and tool buttons for undo, supply runs
 * and map checks. Many controls write straight into shared Game.M state (layer toggle arrays, map
 * tiles, the campaign and gameEvent lists), so a click changes the map during the same pass that
 * draws it. The menuController index chosen in the grid selects a handler from menuItem, which
 * runs after the shared controls, and the weather-mods tab then adds its own toolbar. SupplyAxis
 * and SupplyAllies run the same reset-then-supply sequence for one alliance, and QuitDecision
 * keeps the quit prompt open across passes until an answer arrives.
 */
using UnityEngine;

public partial class EditorMenu : MonoBehaviour
{
    private void OnGUI()
    {
        // The skin is set before any control is drawn so that every control below uses the editor
        // skin.
        GUI.skin = mainEditorSkin;

        // Header Banner
        GUI.DrawTexture(new Rect(0, 0, Screen.width, 90f), backgroundDark);

        // Map Data Banner
        GUI.DrawTexture(new Rect(0, Screen.height - 160, Screen.width, 160f), backgroundDark);

        // Unity draws OnGUI scripts with a lower depth on top, so this menu sits behind any GUI
        // script with a depth below 7.
        GUI.depth = 7;

        string line1;
        string line2;
        string line3;
        string line4;
        string tempMapLabel;
        // A capitol's label is wrapped in a yellow color tag. Either way the label is padded with
        // spaces so it stays apart from the coordinates, e.g. hovering (12, 7) gives " X: 12 Y: 7
        // <label> " and a newline.
        if (Game.M.map[Mouse.X, Mouse.Y].IsCapitol())
            tempMapLabel = " <color=yellow>" + Game.M.map[Mouse.X, Mouse.Y].mapLabel.text + "</color> ";
        else
            tempMapLabel = " " + Game.M.map[Mouse.X, Mouse.Y].mapLabel.text + " ";
        line1 = " X: " + Mouse.X + " Y: " + Mouse.Y + tempMapLabel + "\n";
        line2 = " " + Game.M.map[Mouse.X, Mouse.Y].TilePropertyName() + " " + Game.M.map[Mouse.X, Mouse.Y].TerrainName() + " ";
        line3 = Game.M.map[Mouse.X, Mouse.Y].ResourceName() + "\n";
        // owner and control are both indices into Game.M.country and are shown as initials joined
        // by a hyphen, then the supply level, e.g. owner "GE", controller "FR" and level 3 give "
        // GE-FR  S3".
        line4 = " " + Game.M.country[Game.M.map[Mouse.X, Mouse.Y].owner].nameInitials + "-" + Game.M.country[Game.M.map[Mouse.X, Mouse.Y].control].nameInitials + "  S" + Game.M.map[Mouse.X, Mouse.Y].supply.level;
        GUI.DrawTexture(mapInfoRect, backgroundDark);
        GUI.Box(mapInfoRect, Utility.String(line1, line2, line3, line4));

        // The cursor state is decided afresh on each pass; the weather-mods tab further down can
        // switch it off again in the same pass.
        if (DisableMapFlag())
            EditorCursor.Off();
        else
            EditorCursor.On();

        // Nine columns across two button heights; the returned index is the active menu, and the
        // "Map Edit" button below can reset it to -1.
        menuController = GUI.SelectionGrid(new Rect(bSeperationTop, menuRow1, 660f, bHTop * 2), menuController, menuNames, 9);

        // Only element 0 of each layer toggle array is written here.
        Game.M.toggleControlMap[0] = GUI.Toggle(new Rect(bToggleXStart, menuRow1, toggleW, bHTop), Game.M.toggleControlMap[0], controlToggle);
        Game.M.toggleHexMap[0] = GUI.Toggle(new Rect(bToggleXStart + toggleW, menuRow1, toggleW, bHTop), Game.M.toggleHexMap[0], hexToggle);
        Game.M.toggleLogisticsMap[0] = GUI.Toggle(new Rect(bToggleXStart + toggleW * 2, menuRow1, toggleW, bHTop), Game.M.toggleLogisticsMap[0], logisticsToggle);
        Game.M.toggleSupplyMap[0] = GUI.Toggle(new Rect(bToggleXStart + toggleW * 3, menuRow1, toggleW, bHTop), Game.M.toggleSupplyMap[0], supplyToggle);
        Game.M.toggleWeatherMap[0] = GUI.Toggle(new Rect(bToggleXStart + toggleW * 4, menuRow1, toggleW, bHTop), Game.M.toggleWeatherMap[0], weatherToggle);

        // When ToggleButton reports true, unit display is rebuilt on every tile through
        // UpdateMapUnits.
        if (GUIX.ToggleButton(new Rect(bToggleXStart + toggleW * 5, menuRow1, toggleW, bHTop), ref Game.M.toggleUnits[0], unitToggleTrue, unitToggleFalse))
            UpdateMapUnits();

        GUIX.ToggleWithText(new Rect(bToggleXStart, menuRow3, 100f, bHTop), ref TileCreator.drawBigOrSmallTiles, "Draw 7", "Draw Single");

        if (GUI.Button(new Rect(bToggleXStart + 100f, menuRow3, 100f, bHTop), "Undo Single"))
        {
            // menuController2ndRow picks which layer's undo stack is popped; at 0 or below the
            // button does nothing.
            if (menuController2ndRow > 0)
            {
                // The popped entry carries the tile position plus, in g, the value that layer held
                // before the edit.
                Hex.MapXY p = undo.Pop(menuController2ndRow);
                // Only a valid map coordinate is restored, so the switch never indexes the map
                // with a bad position.
                if (Hex.IsValidMapXY(p))
                {
                    switch (menuController2ndRow)
                    {
                        // Restoring control also rebuilds the borders around that tile, because
                        // control decides where borders lie.
                        case (int)ResettableMaps.CONTROL:
                            Game.M.map[p.x, p.y].control = p.g;
                            AddBorders(p.x, p.y);
                            break;

                        case (int)ResettableMaps.TERRAIN:
                            Game.M.map[p.x, p.y].terrain = p.g;
                            break;

                        case (int)ResettableMaps.RESOURCE:
                            Game.M.map[p.x, p.y].resource = p.g;
                            break;

                        case (int)ResettableMaps.RIVER:
                            Game.M.map[p.x, p.y].river = p.g;
                            break;

                        case (int)ResettableMaps.WEATHER:
                            Game.M.map[p.x, p.y].weather.zoneID = p.g;
                            break;

                        case (int)ResettableMaps.TILE:
                            Game.M.map[p.x, p.y].tile = p.g;
                            break;

                        case (int)ResettableMaps.LOGISTICS:
                            Game.M.map[p.x, p.y].logistics = p.g;
                            break;

                        // The tile-fill layer is matched by a MapManager constant rather than a
                        // ResettableMaps member.
                        case MapManager.TileFillMap:
                            Game.M.map[p.x, p.y].tileFill = p.g;
                            break;
                    }
                    // The layer is refreshed at the tile only after the switch has written the old
                    // value back, so the display shows the restored data.
                    MapManager.ChangeSingle(menuController2ndRow, p.x, p.y);
                }
            }
        }

        // The three supply buttons are each two toggle widths wide and sit side by side on the
        // second row.
        if (GUI.Button(new Rect(bToggleXStart, menuRow2, toggleW * 2, bHTop), supplyAxis))
        {
            SupplyAxis();
        }

        if (GUI.Button(new Rect(bToggleXStart + toggleW * 2, menuRow2, toggleW * 2, bHTop), supplyAllies))
        {
            SupplyAllies();
        }

        if (GUI.Button(new Rect(bToggleXStart + toggleW * 4, menuRow2, toggleW * 2, bHTop), supplyClear))
        {
            // Only tiles with a supply level above 0 get a fresh Supply and a refresh, so tiles
            // already empty are not redrawn.
            for (int x = 0; x < Game.M.mapWidth; x++)
                for (int y = 0; y < Game.M.mapHeight; y++)
                    if (Game.M.map[x, y].supply.level > 0)
                    {
                        Game.M.map[x, y].supply = new Supply();
                        MapManager.ChangeSingle((int)ResettableMaps.SUPPLY, x, y);
                    }
        }

        // The "Map Supply" label sits after seven toggle widths, to the right of the three supply
        // buttons.
        GUI.Box(new Rect(bToggleXStart + toggleW * 5 + toggleW * 2, menuRow2, 75f, bHTop), "Map Supply");
        // The port check runs two tests: a port with size 0 is only reported, while a non-port
        // with a size above 0 is reported and its size reset to 0, so this button also changes map
        // data.
        if (GUI.Button(new Rect(590, menuRow3, 75f, bHTop), "Chk Ports"))
        {
            string e = string.Empty;
            for (int x = 0; x < Game.M.mapWidth; x++)
                for (int y = 0; y < Game.M.mapHeight; y++)
                {
                    if (Game.M.map[x, y].IsPort() && Game.M.map[x, y].portSize == 0)
                        e += Utility.String(x.ToString(), ", ", y.ToString(), " - 0 port size\n");

                    if (!Game.M.map[x, y].IsPort() && Game.M.map[x, y].portSize > 0)
                    {
                        e += Utility.String(x.ToString(), ", ", y.ToString(), " - port 1+ no resources... resetting to zero\n");
                        Game.M.map[x, y].portSize = 0;
                    }
                }

            // An empty report string means no tile failed either test.
            if (e.Length == 0)
                MessageManager.SendGUIMessage("Ports are correct");
            else
            {
                MessageManager.SendGUIMessage("Check Logs for errors");
                Debug.Log(e);
            }
        }
        // Only tiles whose tile value is above 0 are checked; an owner or control of 0 is reported
        // as missing.
        if (GUI.Button(new Rect(670, menuRow3, 75f, bHTop), "Chk Control"))
        {
            string e = string.Empty;
            for (int x = 0; x < Game.M.mapWidth; x++)
                for (int y = 0; y < Game.M.mapHeight; y++)
                {
                    if (Game.M.map[x, y].tile > 0)
                    {
                        if (Game.M.map[x, y].owner == 0)
                            e += Utility.String(x.ToString(), ", ", y.ToString(), " - no owner\n");

                        if (Game.M.map[x, y].control == 0)
                            e += Utility.String(x.ToString(), ", ", y.ToString(), " - no controller\n");
                    }
                }

            if (e.Length == 0)
                MessageManager.SendGUIMessage("All hexes have owners and control");
            else
            {
                MessageManager.SendGUIMessage("Check Logs for errors");
                Debug.Log(e);
            }
        }
        // An unlabeled 30 by 30 toggle in the bottom-right corner, 60 pixels up; the event toggle
        // sits directly below it at 30 pixels up.
        scriptAIEditToggle = GUI.Toggle(new Rect(Screen.width - 30, Screen.height - 60, 30f, 30f), scriptAIEditToggle, string.Empty);
        if (scriptAIEditToggle)
        {
            if (Game.M.campaign.Count > 0)
            {
                GUI.DrawTexture(new Rect(dataBoxX, dataBoxY, 800f, 600f), backgroundBanner);
                // The index stepper is given the bounds 0 and Count - 1, and the selected campaign
                // entry lists its script AI below it.
                scriptAIEditIndex = GUIX.ButtonIncDecSplit(scriptAIEditIndex, dataBoxX + 10f, dataBoxY + 10f, 0, Game.M.campaign.Count - 1);
                Game.M.campaign[scriptAIEditIndex].ListScriptAI(dataBoxX + 10f, dataBoxY + 40, scriptAIEditIndex);
            }
            // The Remove button is drawn even when the list is empty; the index check keeps
            // RemoveAt inside the list.
            if (GUI.Button(new Rect(dataBoxX + 100, dataBoxY + 10f, 50, 20), "Remove") && scriptAIEditIndex < Game.M.campaign.Count)
            {
                Game.M.campaign.RemoveAt(scriptAIEditIndex);
            }
        }
        scriptEventEditToggle = GUI.Toggle(new Rect(Screen.width - 30, Screen.height - 30, 30f, 30f), scriptEventEditToggle, string.Empty);
        if (scriptEventEditToggle)
        {
            if (Game.M.gameEvent.Count > 0)
            {
                GUI.DrawTexture(new Rect(dataBoxX, dataBoxY, 800f, 600f), backgroundBanner);
                scriptEventEditIndex = GUIX.ButtonIncDecSplit(scriptEventEditIndex, dataBoxX + 10f, dataBoxY + 10f, 0, Game.M.gameEvent.Count - 1);
                Game.M.gameEvent[scriptEventEditIndex].ListScriptAI(dataBoxX + 10f, dataBoxY + 40, scriptEventEditIndex);
            }
            // As with campaign entries, removal only happens while the index is below the event
            // count.
            if (GUI.Button(new Rect(dataBoxX + 100, dataBoxY + 10f, 50, 20), "Remove") && scriptEventEditIndex < Game.M.gameEvent.Count)
            {
                Game.M.gameEvent.RemoveAt(scriptEventEditIndex);
            }
        }
        // Setting menuController to -1 means the range check below runs no menu handler.
        if (GUI.Button(new Rect(0, 0, bWTop, bHTop * 2.2f), "Map Edit"))
            menuController = -1;

        // Only indices 0 to 7 have handlers called through menuItem.
        if (menuController > -1 && menuController < 8)
        {
            menuItem[menuController]();
        }

        if (menuController == (int)EditorMenuBarItems.WEATHER_MODS)
        {
            // Option 0 clears the map flag for the weather tab; options 1 and 2 set it and turn
            // the cursor off, overriding the cursor choice made earlier in this pass.
            weatherModToolbar = GUI.Toolbar(new Rect(450, 52f, 200f, 25), weatherModToolbar, weatherToolbarText);
            if (weatherModToolbar == 0) // Select
                mapFlag[menuController] = false;
            if (weatherModToolbar == 1) // Weather Data
            {
                mapFlag[menuController] = true;
                EditorCursor.Off();
                WeatherData();
            }
            if (weatherModToolbar == 2) // Mods
            {
                mapFlag[menuController] = true;
                EditorCursor.Off();
                WeatherModifiers();
            }
        }

        // The HotKeys toggle only shows a fixed help box listing the editor's key bindings.
        hotKeys = GUI.Toggle(new Rect(Screen.width - 150, menuRow3, 100f, bHTop), hotKeys, "HotKeys");

        if (hotKeys)
        {
            GUI.DrawTexture(new Rect(dataBoxX, dataBoxY, 800f, 600f), backgroundBanner);
            GUI.Box(new Rect(dataBoxX + 25, dataBoxY + 50, 600, 200), "CONTROL + RIGHT CLICK to move land\nSHIFT + RIGHT CLICK to move air\nALT + RIGHT CLICK to move naval\n\nF1 to remove land unit\nF2 to remove air unit\nF3 to delete a 1 ship navy\n\nCTRL + PLUS/MINUS + or - 10\nSHIFT + PLUS/MINUS + or - 100\nRIGHT CLICK selects tile on map");
        }

        // Quit only raises the flag; the prompt is drawn by QuitDecision on each pass until it is
        // answered.
        if (GUI.Button(new Rect(Screen.width - 150, menuRow1, 100, bHTop), "Quit"))
        {
            quitDecision = true;
        }

        if (quitDecision)
        {
            QuitDecision();
        }

        // The tooltip is drawn last so it lies over every other control, sized to the preferred
        // width and height of its text.
        if (GUI.tooltip.Length > 0)
            anyGC = GUIX.ToolTip(GUI.tooltip, SuperStyle.ToolTipGen.GetPreferredWidth(GUI.tooltip, SuperStyle.ToolTipSettings), SuperStyle.ToolTipGen.GetPreferredHeight(GUI.tooltip, SuperStyle.ToolTipSettings));
    }

    private void SupplyAxis()
    {
        // Unit data, country abilities and both battle report lists are cleared before supply is
        // computed, and only Axis countries have their pools reset; the loop starts at 1, so
        // country 0 is skipped.
        ResetUnitData();
        GameCycle.ResetCountryAbilities();
        Game.M.battleReports.Clear();
        Game.M.battleReportsCurrent.Clear();
        for (int c = 1; c < Game.M.maxCountries; c++)
            if (Game.M.country[c].politics.alliance == Politics.Axis)
                Game.M.country[c].ResetPools();

        // Supply is computed for the Axis alliance before units draw on it.
        GameCycle.SupplyCalc(Politics.Axis);

        // Supply Only Your Units
        Game.M.moveOrderTurn = Politics.Axis;
        GameCycle.SupplyUnits();
        // moveOrderTurn is set to the Axis only around SupplyUnits, so just that side's units are
        // supplied, and is returned to 0 afterwards.
        Game.M.moveOrderTurn = 0;

        GameCycle.UpdateSupplySourceImage(Politics.Axis);

        MessageManager.SendGUIMessage("Supply Map Complete");
    }

    private void SupplyAllies()
    {
        // Same sequence as SupplyAxis, with every step run for the Allies instead.
        ResetUnitData();
        GameCycle.ResetCountryAbilities();
        Game.M.battleReports.Clear();
        Game.M.battleReportsCurrent.Clear();
        for (int c = 1; c < Game.M.maxCountries; c++)
            if (Game.M.country[c].politics.alliance == Politics.Allies)
                Game.M.country[c].ResetPools();

        GameCycle.SupplyCalc(Politics.Allies);

        // Supply Only Your Allies
        Game.M.moveOrderTurn = Politics.Allies;
        GameCycle.SupplyUnits();
        // moveOrderTurn goes back to 0 after the Allies' units are supplied.
        Game.M.moveOrderTurn = 0;

        GameCycle.UpdateSupplySourceImage(Politics.Allies);

        MessageManager.SendGUIMessage("Supply Map Complete");
    }

    void QuitDecision()
    {
        // The dialog result is 1 to quit, 2 to cancel and 3 to save first; any other value leaves
        // quitDecision set so the prompt is drawn again next pass.
        int decision = GUIX.ButtonDecisionYesNoSave(yesNoBackground, "Quit editor");

        if (decision == 1)
        {
            // The menu is reset to map edit and the mouse border cleared before the main menu
            // loads.
            menuController = (int)EditorMenuBarItems.MapEdit;
            Mouse.ResetBorder();
            MenuMain.Load();
        }
        if (decision == 2)
        {
            quitDecision = false;
        }
        if (decision == 3)
        {
            quitDecision = false;
            // Choosing save clears the prompt and switches the editor to the save/load screen
            // instead of quitting.
            menuController = (int)EditorMenuBarItems.SAVE_LOAD; // Save Load Screen
        }
    }

    void UpdateMapUnits()
    {
        // Every tile on the map refreshes its units, which applies a change to the unit display
        // toggle.
        for (int x = 0; x < Game.M.mapWidth; x++)
            for (int y = 0; y < Game.M.mapHeight; y++)
                Game.M.map[x, y].UpdateUnits();
    }
}
