/*
 * Draws three editor pages with Unity's immediate-mode GUI: unit-class basics, monthly weather
 * chances per zone, and weather modifiers. Each call both draws the page and handles its input.
 * Every control reads a value from the shared Game.M data and writes the returned value straight
 * back, so edits take effect at once with no separate apply step. Buttons on the unit page sweep
 * every map cell to make bulk changes to the units on it. The weather page bounds each month's
 * four precipitation chances so they can sum to at most 100, and it shows clear weather as the
 * remainder.
 */
using UnityEngine;
using System;

using UnityEngine.Events;

using UnityEngine.UI;
using EventType = UnityEngine.EventType;

public partial class EditorMenu : MonoBehaviour
{
    /// <summary>
    /// Shows one row per unit kind with three per-operation-point losses and a logistics cost, plus
    /// a size for some kinds. A side panel edits one construction unit at a time, and four buttons
    /// run bulk operations across the whole map.
    /// </summary>
    void UnitBasics()
    {
        // Rows are 20 pixels apart. Row i is drawn at dataBoxYIndent + (i + 1) * 20, so kind 0
        // sits one row below the header and kind 2 sits 60 pixels below it.
        int boxSpacing = 20;
        GUIBackgroundLarge("Unit Basics");
        GUI.Box( new Rect( dataBoxXIndent,                  dataBoxYIndent,                     600, 25 ), 	                        "Unit");
        // This caption sits 14 pixels above the header row so that it spans both the Movement and
        // Combat columns.
        GUI.Box( new Rect( dataBoxXIndent + 145,            dataBoxYIndent - 14,                 500, 14 ), 	                        "<size=12>Effectiveness loss per operation point</size>");
        GUI.Box( new Rect( dataBoxXIndent + 145,            dataBoxYIndent,                     600, 25 ), 	                        "<size=12>Movement</size>");
        GUI.Box( new Rect( dataBoxXIndent + 235,            dataBoxYIndent,                     600, 25 ), 	                        "<size=12>Combat</size>");
        GUI.Box( new Rect( dataBoxXIndent + 315,            dataBoxYIndent,                     600, 25 ), 	                        "Logis. Cost");
        GUI.Box( new Rect( dataBoxXIndent + 415,            dataBoxYIndent,                     600, 25 ), 	                        "Unit Size" );
  
        // The bound, Kind.Kinds, must match the length of every per-kind array used in the
        // loop.
        for (int i = 0; i < Kind.Kinds; i++) //NOTE!!! - If you change the number of unit classes, you must change this int as well.
        {
            // The string returned by the field replaces the stored name, which is how renaming a
            // unit kind takes effect.
            Game.M.kind.Name[i] = GUIX.TextFieldWithEnter(new Rect(dataBoxXIndent, dataBoxYIndent + (i + 1) * boxSpacing, 125, 20), Game.M.kind.Name[i], 25, SuperStyle.TextList);

            // Each value is shown read-only in a box, and the inc/dec control to its right returns
            // the adjusted value with bounds 0 and 100, which is written back into the array.
            GUI.Box( new Rect( dataBoxXIndent + 145,        dataBoxYIndent + (i + 1) * boxSpacing,  50, 20 ), 	Game.M.kind.SuppressionLossMovement[i].ToString() );
            Game.M.kind.SuppressionLossMovement[i] = GUIX.ButtonIncDec( Game.M.kind.SuppressionLossMovement[i],	dataBoxXIndent + 170, dataBoxYIndent + (i + 1) * boxSpacing, true, 0, 100);
            
            GUI.Box( new Rect( dataBoxXIndent + 235,        dataBoxYIndent + (i + 1) * boxSpacing,  50, 20 ),	Game.M.kind.SuppressionLossCombat[i].ToString() );
            Game.M.kind.SuppressionLossCombat[i] = GUIX.ButtonIncDec( Game.M.kind.SuppressionLossCombat[i],		dataBoxXIndent + 260, dataBoxYIndent + (i + 1) * boxSpacing, true, 0, 100);
            
            GUI.Box( new Rect( dataBoxXIndent + 315,        dataBoxYIndent + (i + 1) * boxSpacing,  50, 20 ),	Game.M.kind.LogisticsCost[i].ToString() );
            Game.M.kind.LogisticsCost[i] = GUIX.ButtonIncDec(Game.M.kind.LogisticsCost[i],					dataBoxXIndent + 340, dataBoxYIndent + (i + 1) * boxSpacing, true, 0, 100 );

            // Kind 0 has no size editor. A note pointing to country settings fills that cell
            // instead.
            if (i == 0)
            {
                GUI.Box(new Rect(dataBoxXIndent + 415, dataBoxYIndent + boxSpacing, 200, 20), "See country settings");
            }
            // Only kinds 1 through 14 get a size editor; kinds 15 and above show no size. Size[i]
            // is an index into SizeWordName with bounds 1 to the last index, so with five size
            // words a size runs from 1 to 4 and word 0 is never picked here.
            if (i < 15 && i > 0)
            {
                GUI.Box(new Rect(dataBoxXIndent + 415, dataBoxYIndent + (i + 1) * boxSpacing, 100, 20), Game.M.kind.SizeWordName[Game.M.kind.Size[i]]);
                Game.M.kind.Size[i] = GUIX.ButtonIncDec(Game.M.kind.Size[i], dataBoxXIndent + 500, dataBoxYIndent + (i + 1) * boxSpacing, true, 1, Game.M.kind.SizeWordName.Length - 1);
            }
		}

		// The footnote sits at row 23, which is 460 pixels below the header.
		GUI.Box( new Rect( dataBoxXIndent,  dataBoxYIndent + 23 * boxSpacing,	    300, 25),		
			"<i>Efficiencies losses are per each use of an operation point in movement or combat. The <b>white</b> text boxes allow you to rename the unit type.</i>");
        // The construction panel works apart from the per-kind loop. unitSelected picks the row of
        // constructionName and constructionSpecs being edited. The name field is drawn before the
        // selector, so a change of selection shows up on the next GUI pass.
        Game.M.kind.constructionName[unitSelected] = GUIX.TextFieldWithEnter(new Rect(dataBoxXIndent + 570, dataBoxYIndent + boxSpacing, 125, 20), Game.M.kind.constructionName[unitSelected], 25, SuperStyle.TextList);
        // The bounds 0 and constructionName.Length - 1 keep unitSelected a valid index into
        // constructionName.
        unitSelected = GUIX.ButtonIncDec(unitSelected, dataBoxXIndent + 710, dataBoxYIndent + boxSpacing, true, 0, Game.M.kind.constructionName.Length - 1);
        GUI.Box(new Rect(dataBoxXIndent + 570, dataBoxYIndent, 175, 60), "Edit Construction Unit");
        GUI.Box(new Rect(dataBoxXIndent + 570, dataBoxYIndent + 60, 125, 60), "Days:");
        // Column 0 of constructionSpecs holds days, column 1 PP cost and column 2 LSM manpower.
        // Days and PP have a lower bound of 1, while manpower can be 0.
        GUI.Box(new Rect(dataBoxXIndent + 650, dataBoxYIndent + 60, 50, 20), Game.M.kind.constructionSpecs[unitSelected, 0].ToString(), GUIX.StyleAlignBoxRight(0));
        Game.M.kind.constructionSpecs[unitSelected, 0] = GUIX.ButtonIncDec(Game.M.kind.constructionSpecs[unitSelected, 0], dataBoxXIndent + 710, dataBoxYIndent + 60, true, 1, 1000);
        GUI.Box(new Rect(dataBoxXIndent + 570, dataBoxYIndent + 80, 125, 60), "PP Cost");
        GUI.Box(new Rect(dataBoxXIndent + 650, dataBoxYIndent + 80, 50, 20), Game.M.kind.constructionSpecs[unitSelected, 1].ToString(), GUIX.StyleAlignBoxRight(0));
        Game.M.kind.constructionSpecs[unitSelected, 1] = GUIX.ButtonIncDec(Game.M.kind.constructionSpecs[unitSelected, 1], dataBoxXIndent + 710, dataBoxYIndent + 80, true, 1, 1000);
        GUI.Box(new Rect(dataBoxXIndent + 570, dataBoxYIndent + 100, 115, 80), "LSM cost");
        GUI.Box(new Rect(dataBoxXIndent + 570, dataBoxYIndent + 125, 100, 80), "Logistical\nShipyard\nManpower");
        GUI.Box(new Rect(dataBoxXIndent + 650, dataBoxYIndent + 100, 50, 20), Game.M.kind.constructionSpecs[unitSelected, 2].ToString(), GUIX.StyleAlignBoxRight(0));
        Game.M.kind.constructionSpecs[unitSelected, 2] = GUIX.ButtonIncDec(Game.M.kind.constructionSpecs[unitSelected, 2], dataBoxXIndent + 710, dataBoxYIndent + 100, true, 0, 1000);
        // The three lines match the "Logistical\nShipyard\nManpower" label beside them. Logistics
        // and shipyard costs are computed by the two Construction*Cost methods, and manpower is
        // the raw spec in column 2.
        GUI.Box(new Rect(dataBoxXIndent + 650, dataBoxYIndent + 125, 100, 80), Utility.String(Game.M.kind.ConstructionLogisticsCost(unitSelected).ToString(), "\n", Game.M.kind.ConstructionShipyardCost(unitSelected).ToString(), "\n", Game.M.kind.constructionSpecs[unitSelected, 2].ToString()));



        // On a click, scans every map cell and removes from the owner/kind name list any name
        // already carried by a land, air or naval unit on that cell.
        if (GUI.Button(new Rect(dataBoxXIndent + 415, dataBoxYIndent + 17*boxSpacing, 200, 25), new GUIContent("Clear Duplicate Unit Names", "Removes duplicate units names from all data") ) )
        {

			// Counts every removed entry across all cells so that the total can be reported at the
			// end.
			int totalRemoved = 0;
			for ( int X = 0; X < Game.M.mapWidth; X++ )
			{
				for ( int Y = 0; Y < Game.M.mapHeight; Y++ )
				{
					// Land
                    if( Game.M.map[X,Y].HasLand )
					{
						int owner = Game.M.map[X,Y].land.owner;
						int kind = Game.M.map[X,Y].land.kind;
						
						// The walk runs backwards so that RemoveAt does not shift entries still to
						// be checked, and every matching copy is removed. For the list [A, B, A]
						// and a unit named A, index 2 is removed, index 1 is kept and index 0 is
						// removed, leaving [B] and adding 2 to totalRemoved.
						for(int i = Game.M.unitNames[owner,kind].Count -1; i > -1; i--)
						{
                            if (Game.M.map[X, Y].land.name == Game.M.unitNames[owner, kind][i])
							{
                                Game.M.unitNames[owner, kind].RemoveAt(i);
								totalRemoved++;
							}
						}
					}
					// Air
                    if (Game.M.map[X, Y].HasAir )
					{
						// Air units follow the same pattern as land, looking up their own owner
						// and kind list.
						int owner = Game.M.map[X,Y].air.owner;
						int kind = Game.M.map[X,Y].air.kind;
						
						for(int i = Game.M.unitNames[owner,kind].Count -1; i > -1; i--)
						{
                            if (Game.M.map[X, Y].air.name == Game.M.unitNames[owner, kind][i])
							{
                                Game.M.unitNames[owner, kind].RemoveAt(i);
								totalRemoved++;
							}
						}
					}
					// Naval
                    if (Game.M.map[X, Y].naval.group.Count > 0)
					{
                        // A naval cell holds a group of units, and each may have its own owner and
                        // kind, so each unit is checked against its own name list.
                        for (int i = 0; i < Game.M.map[X, Y].naval.group.Count; i++)
                        {
                            int owner = Game.M.map[X, Y].naval.group[i].owner;
                            int kind = Game.M.map[X, Y].naval.group[i].kind;

                            for (int j = Game.M.unitNames[owner, kind].Count - 1; j > -1; j--)
                            {
                                if (Game.M.map[X, Y].naval.group[i].name == Game.M.unitNames[owner, kind][j])
                                {
                                    Game.M.unitNames[owner, kind].RemoveAt(j);
                                    totalRemoved++;
                                }
                            }
                        }
					}
				} 
			} // End For
			
			// One message reports the total for the whole sweep.
			MessageManager.SendGUIMessage(	"Total Duplicate Names Removed - "+totalRemoved);

		} // End if button

		// Sets every land unit on the map to the maxEntrech level. Units that are not HQs also
		// have generalID reset to 0, while HQs keep their general.
		if( GUI.Button(new Rect(dataBoxXIndent + 415, dataBoxYIndent + 21*boxSpacing, 200, 25), "Entrench all land") )
		{
			for ( int X = 0; X < Game.M.mapWidth; X++ )
			{
				for ( int Y = 0; Y < Game.M.mapHeight; Y++ )
				{
					// Land
                    if( Game.M.map[X,Y].land != null)
					{
						if(!Game.M.map[X,Y].land.IsHQ())
						{
                            Game.M.map[X, Y].land.generalID = 0;
						}
                        Game.M.map[X, Y].land.entrechLevel = Game.M.maxEntrech;
					}
				}
			}
			MessageManager.SendGUIMessage(	"All land units entrenched to maximum level.");
		}

		// Resets every unit on the map. Land units go to defend mode, air units take a mode chosen
		// by their type, and naval stacks go to fleet mode. Replacement is switched on and
		// priority switched off for all of them.
		if(GUI.Button(new Rect(dataBoxXIndent + 415, dataBoxYIndent + 23*boxSpacing, 200, 25), "Reset Mode/Reinforce/Priority"))
		{
			for ( int X = 0; X < Game.M.mapWidth; X++ )
			{
				for ( int Y = 0; Y < Game.M.mapHeight; Y++ )
				{
                    if (Game.M.map[X, Y].HasLand)
					{
                        Game.M.map[X, Y].land.DefendModeOn();
                        Game.M.map[X, Y].land.ReplacementOn();
                        Game.M.map[X, Y].land.PriorityOff();
					}
                    if (Game.M.map[X, Y].HasAir )
					{
                        // Air-superiority units are put in support mode and all other air units in
                        // mission mode.
                        if (Game.M.map[X, Y].air.IsAirSuperiority()) Game.M.map[X, Y].air.SupportModeOn();
                        else Game.M.map[X, Y].air.MissionModeOn();
                        Game.M.map[X, Y].air.ReplacementOn();
                        Game.M.map[X, Y].air.PriorityOff();
					}
                    if (Game.M.map[X, Y].naval.group.Count > 0)
					{
                        // The naval stack has its fleet mode and replacement set, and then each
                        // unit in the group gets mode false, replacement on and priority off.
                        Game.M.map[X, Y].naval.SetFleetMode();
                        Game.M.map[X, Y].naval.ReplacementOn();
                        foreach (Unit unit in Game.M.map[X, Y].naval.group)
                        {
                            unit.mode = false;
                            unit.ReplacementOn();
                            unit.PriorityOff();
                        }
					}
				}
			}
			MessageManager.SendGUIMessage(	"Land = Defend\nAir = Support\nNaval = Fleet\nALL UNIT set to reinforce");
		}

		if(GUI.Button(new Rect(dataBoxXIndent + 415, dataBoxYIndent + 19*boxSpacing, 200, 25), "Verify Generals"))
		{
			// Checking the generals is left entirely to CountryCreator.VerifyGenerals. This button
			// only reports that the call ran.
			CountryCreator.VerifyGenerals();
            MessageManager.SendGUIMessage("Generals Verified");
		}
	}


    /// <summary>
    /// Edits the chance of each condition, month by month, for the one weather zone picked by
    /// weatherZoneNum. Two buttons apply clear or randomized conditions to all zones for the
    /// current game month.
    /// </summary>
    void WeatherData()
    {

        GUIBackgroundLarge("Change Weather Zones");
		// Each month column is 50 pixels wide, so month m sits at dataBoxXIndent + 120 + m * 50,
		// which puts December (m = 11) at an offset of 670.
		int moveNextMonthOver = 50;

		GUI.Box(new Rect(dataBoxXIndent + 50,		dataBoxYIndent + 2,  200, 50), 										Game.M.weatherZoneNames[weatherZoneNum] + "  Zone # "+weatherZoneNum );
		// The zone selector's lower bound is 1, so zone 0 cannot be picked on this page. The upper
		// bound is the last row of weatherZone.
		weatherZoneNum = GUIX.ButtonIncDec( weatherZoneNum, dataBoxXIndent, dataBoxYIndent, true, 1, Game.M.weatherZone.GetLength(0) - 1);
        GUI.Box(new Rect(dataBoxXIndent + 100, dataBoxYIndent + 75, 635, 395), string.Empty, GUIX.BackGroundImage(weatherBackground));

		GUI.Box(new Rect(dataBoxXIndent +320, dataBoxYIndent + 40, 700, 25), "<b>Month of the Year</b>");
		GUI.Box(new Rect(dataBoxXIndent + 120, dataBoxYIndent + 75, 700, 25), "Jan       Feb       Mar      Apr       May      Jun      Jul        Aug      Sep       Oct       Nov      Dec");
       
		GUI.Box(new Rect(dataBoxXIndent, dataBoxYIndent + 75, 100, 100), "<b>Conditions</b>");
        GUI.Box(new Rect(dataBoxXIndent, dataBoxYIndent + 125, 90, 100), "Clear", GUIX.StyleAlignBoxRight(0));
        GUI.Box(new Rect(dataBoxXIndent, dataBoxYIndent + 175, 90, 100), "Rain", GUIX.StyleAlignBoxRight(0));
        GUI.Box(new Rect(dataBoxXIndent, dataBoxYIndent + 250, 90, 100), "Heavy Rain", GUIX.StyleAlignBoxRight(0));
        GUI.Box(new Rect(dataBoxXIndent, dataBoxYIndent + 325, 90, 100), "Snow", GUIX.StyleAlignBoxRight(0));
        GUI.Box(new Rect(dataBoxXIndent, dataBoxYIndent + 400, 90, 100), "Blizzard", GUIX.StyleAlignBoxRight(0));
       
		// For each month
		for(int month = 0; month < Game.M.weatherZone.GetLength(1); month++)
        {
			// The month count comes from the second dimension of weatherZone. Clear is not stored:
			// it is 100 minus the four other chances, so rain 20, heavy rain 10, snow 5 and
			// blizzard 0 give clear 65%. totalOfChances and clear are fields, not locals.
			totalOfChances = Game.M.weatherZone[weatherZoneNum, month].rainChance + Game.M.weatherZone[weatherZoneNum, month].heavyRainChance + Game.M.weatherZone[weatherZoneNum, month].snowChance + Game.M.weatherZone[weatherZoneNum, month].blizzardChance;
			clear = 100 - totalOfChances;
			GUI.Box(new Rect(dataBoxXIndent + 120 + (month * moveNextMonthOver), dataBoxYIndent + 125, 50, 25),		clear+"%");
			GUI.Box(new Rect(dataBoxXIndent + 120 + (month * moveNextMonthOver), dataBoxYIndent + 175, 50, 25), 	Game.M.weatherZone[weatherZoneNum, month].rainChance + "%");
			GUI.Box(new Rect(dataBoxXIndent + 120 + (month * moveNextMonthOver), dataBoxYIndent + 250, 50, 25), 	Game.M.weatherZone[weatherZoneNum, month].heavyRainChance + "%");
			GUI.Box(new Rect(dataBoxXIndent + 120 + (month * moveNextMonthOver), dataBoxYIndent + 325, 50, 25), 	Game.M.weatherZone[weatherZoneNum, month].snowChance + "%");
			GUI.Box(new Rect(dataBoxXIndent + 120 + (month * moveNextMonthOver), dataBoxYIndent + 400, 50, 25), 	Game.M.weatherZone[weatherZoneNum, month].blizzardChance + "%");
			
			// Each chance's upper bound is 100 minus the other three, so these controls cannot
			// push the sum past 100 or clear below 0. With heavy rain 10, snow 5 and blizzard 0,
			// rain can go up to 85. The total is recomputed before each control because the one
			// above it may have just changed a value in the same pass.
			totalOfChances = Game.M.weatherZone[weatherZoneNum, month].heavyRainChance + Game.M.weatherZone[weatherZoneNum, month].snowChance + Game.M.weatherZone[weatherZoneNum, month].blizzardChance;
            Game.M.weatherZone[weatherZoneNum, month].rainChance = GUIX.ButtonIncDec(Game.M.weatherZone[weatherZoneNum, month].rainChance, dataBoxXIndent + 120 + (month * 50), dataBoxYIndent + 200, true, 0, 100 - totalOfChances);
			totalOfChances = Game.M.weatherZone[weatherZoneNum, month].rainChance + Game.M.weatherZone[weatherZoneNum, month].snowChance + Game.M.weatherZone[weatherZoneNum, month].blizzardChance;
            Game.M.weatherZone[weatherZoneNum, month].heavyRainChance = GUIX.ButtonIncDec(Game.M.weatherZone[weatherZoneNum, month].heavyRainChance, dataBoxXIndent + 120 + (month * moveNextMonthOver), dataBoxYIndent + 275, true, 0, 100 - totalOfChances);
			totalOfChances = Game.M.weatherZone[weatherZoneNum, month].rainChance + Game.M.weatherZone[weatherZoneNum, month].heavyRainChance + Game.M.weatherZone[weatherZoneNum, month].blizzardChance;
            Game.M.weatherZone[weatherZoneNum, month].snowChance = GUIX.ButtonIncDec(Game.M.weatherZone[weatherZoneNum, month].snowChance, dataBoxXIndent + 120 + (month * moveNextMonthOver), dataBoxYIndent + 350, true, 0, 100 - totalOfChances);
			totalOfChances = Game.M.weatherZone[weatherZoneNum, month].rainChance + Game.M.weatherZone[weatherZoneNum, month].heavyRainChance + Game.M.weatherZone[weatherZoneNum, month].snowChance;
            Game.M.weatherZone[weatherZoneNum, month].blizzardChance = GUIX.ButtonIncDec(Game.M.weatherZone[weatherZoneNum, month].blizzardChance, dataBoxXIndent + 120 + (month * moveNextMonthOver), dataBoxYIndent + 425, true, 0, 100 - totalOfChances);
		}

		if( GUI.Button(new Rect(dataBoxXIndent + 190, dataBoxYIndent + 475, 200 , 25), "Clear All Zone Conditions") )
		{
            // Both buttons pass the month of the current game date to Weather, which applies the
            // change to all zones, not only the one shown.
            Weather.ClearConditions(Game.M.gameNowDate.Month);
			MessageManager.SendGUIMessage("All Zones Set to Clear");
		} 

		if( GUI.Button(new Rect(dataBoxXIndent + 400, dataBoxYIndent + 475, 200 , 25), "Randomize All Zone Conditions") )
		{
            Weather.UpdateWeatherAndMap(Game.M.gameNowDate.Month);
			MessageManager.SendGUIMessage("All Zones Randomized");
		} 

	}

    /// <summary>
    /// Shows the move, combat and recon penalties for each weather condition. Each array is indexed
    /// 0 clear/cold, 1 rain, 2 heavy rain, 3 snow and 4 blizzard, matching the row labels.
    /// </summary>
    void WeatherModifiers()
    {
		// Columns are 100 pixels apart: move at +120, combat at +220 and recon at +320.
		int moveAcross = 100;

		GUIBackgroundLarge("Weather Modifiers");
        GUI.Box(new Rect(dataBoxXIndent + 100, dataBoxYIndent + 70, 280, 395), string.Empty, GUIX.BackGroundImage(weatherBackground));
		GUI.Box(new Rect(dataBoxXIndent +160, dataBoxYIndent + 40, 700, 25), "<b>Modifiers</b>");
		GUI.Box(new Rect(dataBoxXIndent + 120, dataBoxYIndent + 75, 700, 25), "Move             Combat          Recon Level");
       
		GUI.Box(new Rect(dataBoxXIndent, dataBoxYIndent + 75, 100, 100), "<b>Conditions</b>");
		GUI.Box(new Rect(dataBoxXIndent, dataBoxYIndent + 125, 100, 20), "Clear/Cold", GUIX.StyleAlignBoxRight(0));
		GUI.Box(new Rect(dataBoxXIndent, dataBoxYIndent + 175, 90, 20), "Rain", GUIX.StyleAlignBoxRight(0));
		GUI.Box(new Rect(dataBoxXIndent, dataBoxYIndent + 250, 90, 20), "Heavy Rain", GUIX.StyleAlignBoxRight(0));
		GUI.Box(new Rect(dataBoxXIndent, dataBoxYIndent + 325, 90, 20), "Snow", GUIX.StyleAlignBoxRight(0));
		GUI.Box(new Rect(dataBoxXIndent, dataBoxYIndent + 400, 90, 20), "Blizzard", GUIX.StyleAlignBoxRight(0));
            // Move Cost
			GUI.Box(new Rect(dataBoxXIndent + 120, dataBoxYIndent + 125,50, 25), 	"+"+Game.M.moveCost[0]);
			// The move cost is shown with a leading plus sign, since it is added to movement.
			GUI.Box(new Rect(dataBoxXIndent + 120, dataBoxYIndent + 175,50, 25), 	"+"+Game.M.moveCost[1]);
			GUI.Box(new Rect(dataBoxXIndent + 120, dataBoxYIndent + 250,50, 25), 	"+"+Game.M.moveCost[2]);
			GUI.Box(new Rect(dataBoxXIndent + 120, dataBoxYIndent + 325,50, 25), 	"+"+Game.M.moveCost[3]);
			GUI.Box(new Rect(dataBoxXIndent + 120, dataBoxYIndent + 400,50, 25), 	"+"+Game.M.moveCost[4]);
            // Only indices 1 to 4 get inc/dec controls, so the clear/cold entry at index 0 is
            // shown on every column but cannot be changed on this page. Each value has bounds 0
            // and 100.
            Game.M.moveCost[1] = GUIX.ButtonIncDec(Game.M.moveCost[1], dataBoxXIndent + 120, dataBoxYIndent + 200, true, 0, 100);
            Game.M.moveCost[2] = GUIX.ButtonIncDec(Game.M.moveCost[2], dataBoxXIndent + 120, dataBoxYIndent + 275, true, 0, 100);
            Game.M.moveCost[3] = GUIX.ButtonIncDec(Game.M.moveCost[3], dataBoxXIndent + 120, dataBoxYIndent + 350, true, 0, 100);
            Game.M.moveCost[4] = GUIX.ButtonIncDec(Game.M.moveCost[4], dataBoxXIndent + 120, dataBoxYIndent + 425, true, 0, 100);
			
			// Combat Cost
			GUI.Box(new Rect(dataBoxXIndent + 120 + moveAcross,	dataBoxYIndent + 125,50, 25), 	"-"+Game.M.combatLoss[0]+"%");
			GUI.Box(new Rect(dataBoxXIndent + 120 + moveAcross,	dataBoxYIndent + 175,50, 25), 	"-"+Game.M.combatLoss[1]+"%");
			GUI.Box(new Rect(dataBoxXIndent + 120 + moveAcross,	dataBoxYIndent + 250,50, 25), 	"-"+Game.M.combatLoss[2]+"%");
			GUI.Box(new Rect(dataBoxXIndent + 120 + moveAcross,	dataBoxYIndent + 325,50, 25), 	"-"+Game.M.combatLoss[3]+"%");
			GUI.Box(new Rect(dataBoxXIndent + 120 + moveAcross,	dataBoxYIndent + 400,50, 25), 	"-"+Game.M.combatLoss[4]+"%");
            // The combat loss is shown as a negative percentage and has the same bounds of 0 to
            // 100 as the move cost.
            Game.M.combatLoss[1] = GUIX.ButtonIncDec(Game.M.combatLoss[1], dataBoxXIndent + 120 + moveAcross, dataBoxYIndent + 200, true, 0, 100);
            Game.M.combatLoss[2] = GUIX.ButtonIncDec(Game.M.combatLoss[2], dataBoxXIndent + 120 + moveAcross, dataBoxYIndent + 275, true, 0, 100);
            Game.M.combatLoss[3] = GUIX.ButtonIncDec(Game.M.combatLoss[3], dataBoxXIndent + 120 + moveAcross, dataBoxYIndent + 350, true, 0, 100);
            Game.M.combatLoss[4] = GUIX.ButtonIncDec(Game.M.combatLoss[4], dataBoxXIndent + 120 + moveAcross, dataBoxYIndent + 425, true, 0, 100);

			// Rec Lost
			GUI.Box(new Rect(dataBoxXIndent + 120 + (moveAcross *2),	dataBoxYIndent + 125,50, 25), 	"-"+Game.M.detectionLevelLoss[0]);
			GUI.Box(new Rect(dataBoxXIndent + 120 + (moveAcross *2),	dataBoxYIndent + 175,50, 25), 	"-"+Game.M.detectionLevelLoss[1]);
			GUI.Box(new Rect(dataBoxXIndent + 120 + (moveAcross *2),	dataBoxYIndent + 250,50, 25), 	"-"+Game.M.detectionLevelLoss[2]);
			GUI.Box(new Rect(dataBoxXIndent + 120 + (moveAcross *2),	dataBoxYIndent + 325,50, 25), 	"-" + Game.M.detectionLevelLoss[3]);
			GUI.Box(new Rect(dataBoxXIndent + 120 + (moveAcross *2),	dataBoxYIndent + 400,50, 25), 	"-" + Game.M.detectionLevelLoss[4]);
            // The recon loss is shown as a plain negative number and is edited with the same 0 to
            // 100 bounds, again only for indices 1 to 4.
            Game.M.detectionLevelLoss[1] = GUIX.ButtonIncDec(Game.M.detectionLevelLoss[1], dataBoxXIndent + 120 + (moveAcross * 2), dataBoxYIndent + 200, true, 0, 100);
            Game.M.detectionLevelLoss[2] = GUIX.ButtonIncDec(Game.M.detectionLevelLoss[2], dataBoxXIndent + 120 + (moveAcross * 2), dataBoxYIndent + 275, true, 0, 100);
            Game.M.detectionLevelLoss[3] = GUIX.ButtonIncDec(Game.M.detectionLevelLoss[3], dataBoxXIndent + 120 + (moveAcross * 2), dataBoxYIndent + 350, true, 0, 100);
            Game.M.detectionLevelLoss[4] = GUIX.ButtonIncDec(Game.M.detectionLevelLoss[4], dataBoxXIndent + 120 + (moveAcross * 2), dataBoxYIndent + 425, true, 0, 100);
	}
}
