/*
 * Recomputes derived map and country state after editing, and draws the editor panels for AI
 * orders, objectives and per-kind AI settings. UpdateMap works in ordered passes: it resupplies
 * units and resets per-hex values, zeroes country totals and marks capitols, sums morale,
 * production, oil and logistics while labelling land masses, then handles minor controllers, build
 * queues and trade routes before redrawing. The AI panel methods share the per-hex movePath field
 * as the drawn overlay value, and the fields AISide, AIOption and assignObjectiveToBothSides
 * decide which values get written there.
 */
using UnityEngine;
using System.Collections.Generic;
using Ionic.Zlib;

public partial class EditorMenu : MonoBehaviour {

	/// <summary>
	/// The pass order matters: landMass is zeroed in the first loop so the later loop can relabel
	/// it, and country totals are zeroed before any hex adds to them.
	/// </summary>
	void UpdateMap(){

		Hex.MapXY mapHex = new Hex.MapXY();
		List<Hex.MapXY> landMassList;
		// Collects hexes whose control or owner was cleared, so the control map is redrawn once as
		// a batch at the end.
		mapDrawCoordinates.Clear ();
		// Numbering starts at 1 because 0 marks a land hex not yet labelled in the later loop.
		int landMassIndex = 1;

		//============================  Units
		for (int x = 0; x < Game.M.mapWidth; x++) {
			for (int y = 0; y < Game.M.mapHeight; y++) {

				if (Game.M.map [x, y].HasLand) {		//Supplies for land
					Game.M.map [x, y].land.GiveUnitSupplies ();
				}

				if (Game.M.map [x, y].HasAir) {	//and air
					Game.M.map [x, y].air.GiveUnitSupplies ();
				}

				foreach (Unit naval in Game.M.map [x, y].naval.group) {	//and naval
					naval.GiveUnitSupplies ();
				}

				// Open-sea hexes lose their owner and control here and are queued for redraw;
				// because this runs before the power loop, such hexes add nothing to any country
				// below.
				if (Game.M.map [x, y].IsOpenSea () && Game.M.map [x, y].control + Game.M.map [x, y].owner > 0) {
					mapHex = Hex.ConvertMapXY (x, y, 0);
					mapDrawCoordinates.Add (mapHex);
					Game.M.map [x, y].control = 0;
					Game.M.map [x, y].owner = 0;
				}

				Game.M.map [x, y].landMass = 0;
				Game.M.map [x, y].UpdateUnits ();
			}
		}

		//============================  Countries
		for (int i = 0; i < Game.M.maxCountries; i++) {
			Game.M.country [i].politics.command = 0;
			Game.M.country [i].politics.moral = 0;
			Game.M.country [i].politics.maxMoral = 0;
			Game.M.country [i].logisticsUsed = 0;
			Game.M.country [i].production = 0;
			Game.M.country [i].productionDamaged = 0;
			Game.M.country [i].shippedProd = 0;
			Game.M.country [i].strategicResource = 0;
			Game.M.country [i].oil = 0;
			Game.M.country [i].oilDamaged = 0;
			Game.M.country [i].shippedOil = 0;

            // Unlike the totals above, this is reset to 100 rather than 0.
            Game.M.country[i].productionToReinforce = 100;

            // The capitol is validated before it indexes the map, so inactive countries and
            // countries without a valid capitol get no capitol marker.
            if (Game.M.country[i].active && Hex.IsValidMapXY (Game.M.country [i].Capitol)) {
                if (Game.M.country [i].IsMajorPower ()) {
					Game.M.map [Game.M.country [i].Capitol.x, Game.M.country [i].Capitol.y].MajorCapitolOn ();
				} else {
					Game.M.map [Game.M.country [i].Capitol.x, Game.M.country [i].Capitol.y].MinorCapitolOn ();
				}
			}
		}


		//============================  Combined Loop Adjustments 
		for (int x = 0; x < Game.M.mapWidth; x++) {
			for (int y = 0; y < Game.M.mapHeight; y++) {

				//============================  Country Power Loop

				if (Game.M.map [x, y].owner > 0) {
					// Morale goes only to an owner that also controls the hex, but maxMoral counts
					// every owned hex. For example, a hex worth 5 held by an enemy adds 5 to the
					// owner's maxMoral and 0 to its moral.
					if (Game.M.map [x, y].OwnAndControl ()) {		//First change to Map Owner Specific Values
						Game.M.country [Game.M.map [x, y].owner].politics.moral += Game.M.resourceMoralValue [Game.M.map [x, y].resource];
					}
					Game.M.country [Game.M.map [x, y].owner].politics.maxMoral += Game.M.resourceMoralValue [Game.M.map [x, y].resource];
					// Production and oil go to the controlling country, which can differ from the
					// owner.
					Game.M.country [Game.M.map [x, y].control].production += Game.M.map [x, y].ProductionUseValue;
					Game.M.country [Game.M.map [x, y].control].oil += Game.M.map [x, y].OilValue;

					if (Game.M.map [x, y].HasLand) {
						// Logistics are charged to each unit's own owner, but only on hexes with
						// an owner above 0.
						Game.M.country [Game.M.map [x, y].land.owner].logisticsUsed += Game.M.map [x, y].land.LogisticsCost;
					}
					if (Game.M.map [x, y].HasAir) {
						Game.M.country [Game.M.map [x, y].air.owner].logisticsUsed += Game.M.map [x, y].air.LogisticsCost;
					}
					foreach (Unit naval in Game.M.map [x, y].naval.group) {
						Game.M.country [naval.owner].logisticsUsed += naval.LogisticsCost;
					}
				}

				Game.M.map [x, y].UpdateUnits ();

				//============================  Land Mass Loop

				if (Game.M.map [x, y].landMass == 0 && Game.M.map [x, y].IsLand ()) {
					landMassList = Hex.BreadthAreaLandMass (x, y);
					for (int i = 0; i < landMassList.Count; i++) {
						Game.M.map [landMassList [i].x, landMassList [i].y].landMass = landMassIndex;
					}
					landMassIndex++;
				}
			}
		}



		//============================  Minor Controllers; Buildqueue
		for (int i = 1; i < Game.M.maxCountries; i++) {
			Game.M.country [i].shipyardUsed = 0;

			if (!Game.M.country [i].IsMajorPower()) {
				if (Game.M.country [i].politics.alliance > 0) {
					// An existing majorControl is kept, and only an unset one is filled with the
					// closest major of the alliance.
					if (Game.M.country [i].politics.majorControl == Game.M.none) {
						Game.M.country [i].politics.majorControl = MapFind.ClosestAllianceMajor (i);
					}

					Politics.UpdateMapWithMinorControllerAndGetMM_ES (i);
				}
			}


			foreach (Unit buildQueue in Game.M.buildQueue[i]) {
				// Construction items charge the kind's construction costs. Other queued units
				// charge their LogisticsCost to logistics, and naval ones charge the same amount
				// to the shipyard as well.
				if (Game.M.kind.IsUnitConstruction (buildQueue)) {
					Game.M.country [i].logisticsUsed += Game.M.kind.ConstructionLogisticsCost (buildQueue.kind);
					Game.M.country [i].shipyardUsed += Game.M.kind.ConstructionShipyardCost (buildQueue.kind);
				} else { 
					if (buildQueue.IsNavalBranch ()) {		//Only add shipyard if a naval branch
						Game.M.country [i].shipyardUsed +=buildQueue.LogisticsCost;
					}
					Game.M.country [i].logisticsUsed += buildQueue.LogisticsCost;
				}
			}
		}

		//============================  Trade List Update
        string tradeErrorMessage = string.Empty;
		for (int i = 0; i < Game.M.trade.Count; i++) {
			// A route that fails verification is rebuilt capitol to capitol. If no path is found,
			// the old route stays and a line is added to one combined error message.
			if (!Game.M.trade [i].VerifyPath ()) {
				List<Hex.MapXY> tradePath = Hex.AStarProductionLandSea (Game.M.country [Game.M.trade [i].originOwner].Capitol.x, Game.M.country [Game.M.trade [i].originOwner].Capitol.y, Game.M.country [Game.M.trade [i].destinationOwner].Capitol.x, Game.M.country [Game.M.trade [i].destinationOwner].Capitol.y);
				if (tradePath.Count == 0) {
                    tradeErrorMessage = Utility.String(tradeErrorMessage, Game.M.country[Game.M.trade[i].originOwner].name, " -> ", Game.M.country[Game.M.trade[i].destinationOwner].name, " has no path after verifying and retesting\n");
                } else {
					Game.M.trade [i].route = tradePath;
				}
			}
		}
        if (tradeErrorMessage.Length > 0) {
            MessageManager.SendGUIMessage(tradeErrorMessage);
        }


        //============================  Redraw Map + User Message
        if (mapDrawCoordinates.Count > 0) {
			// Batch-redraws the open-sea hexes cleared in the first loop.
			MapManager.ChangeList (MapManager.ControlMap, mapDrawCoordinates); 
		}
		menuController = -1;
		MessageManager.SendGUIMessage ("Map Update Complete");
	}


    /// <summary>
    /// Draws the bottom AI panel with Unity's immediate-mode GUI. When assignObjectiveToBothSides
    /// is 0 it edits per-side orders; any other value edits shared objectives.
    /// </summary>
    void AIStrategy() {
        Mouse.ChangeBorders(0, Screen.width, Screen.height - 90, 155);
        float panelYAdjust = Screen.height - 120;

        if (assignObjectiveToBothSides == 0) {
            // AISide 0 or 1 maps to alliance name index 1 or 2, which is why 1 is added.
            GUI.Box(new Rect(10, panelYAdjust + 3, 200, 25), "<b>" + Game.M.allianceNames[AISide + 1] + " Strategic Locations</b>");


            // Each side button sets AISide first, because AIMapSwap reads it to choose which
            // stored orders to show.
            if (GUI.Button(new Rect(550, panelYAdjust + 25, 125, 25), "<size=12>Input " + Game.M.allianceNames[1] + " Orders</size>")) {
                AISide = 0;
                AIMapSwap();
            }

            if (GUI.Button(new Rect(550, panelYAdjust + 50, 125, 25), "<size=12>Input " + Game.M.allianceNames[2] + " Orders</size>")) {
                AISide = 1;
                AIMapSwap();
            }

            if (GUI.Button(new Rect(550, panelYAdjust + 75, 125, 25), "Hide Images")) {
                AIMapClear();
            }


            // The chosen grid cell, 8 per row, is the order ID written to movePath when orders are
            // placed.
            AIOption = GUI.SelectionGrid(new Rect(10, panelYAdjust + 30, 500, 85), AIOption, AITacticOptions, 8);
            GUI.Box(new Rect(10, panelYAdjust - 25, 100, 25), Utility.String("<b>Order ID# ", AIOption.ToString(), "</b>"));

            AIOrderHelp = GUI.Toggle(new Rect(700, panelYAdjust + 30, 50, 50), AIOrderHelp, "Order Definitions");
            if (AIOrderHelp) {
                GUIBackgroundLarge("AI Orders Column Definitions");
                GUI.Box(new Rect(dataBoxXIndent, dataBoxYIndent, 400, 600), AITacticText1);
                GUI.Box(new Rect(dataBoxXIndent + 350, dataBoxYIndent, 400, 600), AITacticText2);
            }
        }

        if (assignObjectiveToBothSides > 0) {
            if (GUI.Button(new Rect(10, panelYAdjust + 25, 200, 25), new GUIContent("Show Objectives", "Shows on map the objectives"))) {
                AIObjectives();
            }
            if (GUI.Button(new Rect(210, panelYAdjust + 25, 200, 25), new GUIContent("Hide Objectives", "Hides map objective images"))) {
               AIMapClear();
            }

            if (GUI.Button(new Rect(10, panelYAdjust + 50, 200, 25), new GUIContent("Set PP/Morale as Objectiives", "Sets all hexes with production or morale as an objective"))) {
                SetAllResourcesToObjectiveBothSides();
                MessageManager.SendGUIMessage("All resources are set to objectives");
            }

            if (GUI.Button(new Rect(210, panelYAdjust + 50, 200, 25), "Remove All Objectives")) {
                ClearAllResourcesToObjectiveBothSides();
                MessageManager.SendGUIMessage("All resources are clear of objectives");
            }
        }

        // The old toolbar value is kept to detect a change. Leaving mode 0 clears the order images
        // and shows objectives, and returning to 0 clears the map. Switching between two non-zero
        // modes redraws nothing.
        int tempOption = assignObjectiveToBothSides;
        assignObjectiveToBothSides = GUI.Toolbar(new Rect(210, panelYAdjust - 25, 500, 25), assignObjectiveToBothSides, assignObjectiveText);
        if (tempOption != assignObjectiveToBothSides) {
            if (tempOption == 0) {
                AIMapClear();
                AIObjectives();
            } else if (assignObjectiveToBothSides == 0) {
                AIMapClear();
            }
        }

        GUI.Box(new Rect(210, panelYAdjust, 500, 25), "<size=12>LEFT CLICK add order or objective\nMOUSE OVER + DELETE to remove objective or order</size>");




    }

    /// <summary>
    /// Copies the selected side's AIOrder into movePath, redrawing only hexes whose value actually
    /// changes.
    /// </summary>
    void AIMapSwap() {
        for (int x = 0; x < Game.M.mapWidth; x++) {
            for (int y = 0; y < Game.M.mapHeight; y++) {
                if (Game.M.map[x, y].movePath != Game.M.map[x, y].AIOrder[AISide]) {
                    Game.M.map[x, y].movePath = Game.M.map[x, y].AIOrder[AISide];
                    MapManager.ChangeSingle(MapManager.MovePathMap, x, y);
                }
            }
        }
    }

    void AIObjectives() {
        for (int x = 0; x < Game.M.mapWidth; x++) {
            for (int y = 0; y < Game.M.mapHeight; y++) {
                // The three cases are exclusive, so each objective hex gets one overlay value:
                // axis only, allied only, or both. Hexes with neither objective keep their current
                // movePath.
                if (Game.M.map[x, y].IsAxisObjective() && !Game.M.map[x, y].IsAlliedObjective()) {
                    Game.M.map[x, y].movePath = 37;
                    MapManager.ChangeSingle(MapManager.MovePathMap, x, y);
                }
                if (Game.M.map[x, y].IsAlliedObjective() && !Game.M.map[x, y].IsAxisObjective()) {
                    Game.M.map[x, y].movePath = 38;
                    MapManager.ChangeSingle(MapManager.MovePathMap, x, y);
                }
                if (Game.M.map[x, y].IsAlliedObjective() && Game.M.map[x, y].IsAxisObjective()) {
                    Game.M.map[x, y].movePath = 39;
                    MapManager.ChangeSingle(MapManager.MovePathMap, x, y);
                }
            }
        }
    }

    void AIMapClear() {
        for (int x = 0; x < Game.M.mapWidth; x++) {
            for (int y = 0; y < Game.M.mapHeight; y++) {
                // Only positive values are reset and redrawn; zero or negative movePath values are
                // left unchanged.
                if (Game.M.map[x, y].movePath > 0) {
                    Game.M.map[x, y].movePath = 0;
                    MapManager.ChangeSingle(MapManager.MovePathMap, x, y);
                }
            }
        }
    }

    void SetAllResourcesToObjectiveBothSides() {
        for (int x = 0; x < Game.M.mapWidth; x++) {
            for (int y = 0; y < Game.M.mapHeight; y++) {
                // Only hexes with a resource above 0 are changed. They become objectives for both
                // sides, and their image is set to the current AIOption rather than the objective
                // values used by AIObjectives.
                if (Game.M.map[x, y].resource > 0) {
                    Game.M.map[x, y].AlliedObjectiveOn();
                    Game.M.map[x, y].AxisObjectiveOn();
                    Game.M.map[x, y].movePath = AIOption;
                    MapManager.ChangeSingle(MapManager.MovePathMap, x, y);
                }
            }
        }
    }

    void ClearAllResourcesToObjectiveBothSides() {
        for (int x = 0; x < Game.M.mapWidth; x++) {
            for (int y = 0; y < Game.M.mapHeight; y++) {
                // Every hex is cleared and redrawn, whether or not it was an objective.
                Game.M.map[x, y].AlliedObjectiveOff();
                Game.M.map[x, y].AxisObjectiveOff();
                Game.M.map[x, y].movePath = Game.M.none;
                MapManager.ChangeSingle(MapManager.MovePathMap, x, y);
            }
        }
    }



    /// <summary>
    /// Lists unit kinds in rows placed at index i + 2, so rows line up with kind indices, and
    /// skipped branches leave gaps.
    /// </summary>
    void AIUnits() {
        int unitYIndent = 19;
        GUIBackgroundLarge("A.I. Units");
        GUI.Box(new Rect(dataBoxXIndent, dataBoxYIndent + unitYIndent, 200, unitYIndent), "<b>Name</b>");
        GUI.Box(new Rect(dataBoxXIndent + 300, dataBoxYIndent, 200, unitYIndent), "<b>AI Unit Designation</b>");
        GUI.Box(new Rect(dataBoxXIndent + 290, dataBoxYIndent + unitYIndent, 100, unitYIndent), "<b>Garrison</b>");
        GUI.Box(new Rect(dataBoxXIndent + 400, dataBoxYIndent + unitYIndent, 150, unitYIndent), "<b>Attack</b>");
        GUI.Box(new Rect(dataBoxXIndent + 500, dataBoxYIndent + unitYIndent, 150, unitYIndent), "<b>Min Attack Health</b>");


        for (int i = 0; i < Game.M.kind.Name.Length; i++) {
            // Branches 1, 2 and 3 get a minimum attack health editor with a range of 1 to 100.
            if (Game.M.kind.Branch[i] == 2 || Game.M.kind.Branch[i] == 3 || Game.M.kind.Branch[i] == 1) {
                GUI.Box(new Rect(dataBoxXIndent, dataBoxYIndent + unitYIndent * (i + 2), 200, unitYIndent), Game.M.kind.Name[i]);
                GUI.Box(new Rect(dataBoxXIndent + 550, dataBoxYIndent + unitYIndent * (i + 2), 50, unitYIndent), Game.M.kind.MinHealthToAttack[i] + "%");
                Game.M.kind.MinHealthToAttack[i] = GUIX.ButtonIncDec(Game.M.kind.MinHealthToAttack[i], dataBoxXIndent + 500, dataBoxYIndent + unitYIndent * (i + 2), true, 1, 100);
            }

            // Only branch 2 gets garrison and attack type editors. Their upper limits come from
            // the lengths of the text arrays, so each stored index always has a label to show.
            if (Game.M.kind.Branch[i] == 2) {
                GUI.Box(new Rect(dataBoxXIndent + 340, dataBoxYIndent + unitYIndent * (i + 2), 60, unitYIndent), Kind.GarrisonTextLand[Game.M.kind.GarrisonType[i]]);
                Game.M.kind.GarrisonType[i] = GUIX.ButtonIncDec(Game.M.kind.GarrisonType[i], dataBoxXIndent + 290, dataBoxYIndent + unitYIndent * (i + 2), true, 0, Kind.GarrisonTextLand.Length - 1);
                GUI.Box(new Rect(dataBoxXIndent + 450, dataBoxYIndent + unitYIndent * (i + 2), 50, unitYIndent), Kind.AttackText[Game.M.kind.AttackType[i]]);
                Game.M.kind.AttackType[i] = GUIX.ButtonIncDec(Game.M.kind.AttackType[i], dataBoxXIndent + 400, dataBoxYIndent + unitYIndent * (i + 2), true, 0, Kind.AttackText.Length - 1);
            }
        }



    }



}
