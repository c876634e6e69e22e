/*
 * Static editor state plus the scenario editor's map and unit tools, all working directly on
 * Game.M. EditMapAndUnit draws immediate-mode GUI panels for the land unit, the air unit and one
 * chosen naval group on tile editX, editY, and writes every change straight back into Game.M.map
 * each time it is drawn. AddRailOrConvoy, AddRiver and AddBorders build a bitmask of hex sides,
 * look the mask up in Game.M.logisticsID, riverID or borderID to get the index stored on the tile,
 * and then call MapManager.ChangeSingle so that layer is redrawn. EraseMapInfo clears one tile and
 * marks every layer for redraw, and ResetUnitData refreshes units across the whole map. Because
 * the state fields are static, selections persist across calls and are shared by every EditorMenu
 * instance.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public partial class EditorMenu : MonoBehaviour {

	public static int moveOrderHolder = 0;
	/// <summary>
	/// Coordinates of the tile whose units EditMapAndUnit edits; every access uses them as
	/// Game.M.map[editX, editY], so they must index a valid cell.
	/// </summary>
	private static int editX = 0;
	private static int editY = 0;
	public static int playerSelected = 0;   // basic
	public static int resourceSelected = 0; // basic
	public static int terrainSelected = 0;  // basic
	public static int tileFillSelected = 0;  // basic
	public static int unitSelected = 0;     // basic
	public static int weatherSelected = 0;  // management
	public static int riverSelected = 0;  // management
	public static int tileSelected = 0;  // management
	public static int attachmentSelected = 0; // management
	/// <summary>
	/// GUIClose passes this field by reference to GUIX.CloseButton, so pressing a close button can
	/// change it.
	/// </summary>
	public static int menuController = -1;
	/// <summary>
	/// Index 8 in menuNames is "Country", so this value picks out that entry.
	/// </summary>
	public static int countryEditor = 8;
	/// <summary>
	/// Holds 17 names, and mapFlag holds 17 flags in the same order, so a menu added or moved here
	/// must also be added or moved there at the same position.
	/// </summary>
	public static string[] menuNames =
	{
		"Campaign",
		"Unit Basics",
		"Unit Edit",
		"Update",
		"A.I. Strat",
		"A.I. Units",
		"Data",
		"File/Quit",
		"Country",
		"Control",
		"Terrain",
		"Resource",
		"River",
		"Weather",
		"Tile",
		"Logistics",
		"TileFill"
	};
	private static bool [] mapFlag =
	{   // Select
		true,   // Campaign
		true,   // Unit Basics
		false,   // Unit Edit
		true,   // Update
		false,   // AI Strat
		true,   // AI Units
		true,   // Data
		true,   // File/Quit
		false,   // Country
		false,  // Control
		false,  // Terrain
		false,  // Resources
		false,  // Rivers
		false,  // Weather
		false,  // Tile
		false,  // Logistics
		false   // TileFill
	};

	public static bool changeOwnerMap = true;
	public static bool changeControlMap = true;
	public static bool changeBorders = true;
	/// <summary>
	/// SetTile and GetTile index this with mapNum - 1, so mapNum runs from 1 to 10; 0 or 11 would
	/// throw IndexOutOfRangeException.
	/// </summary>
	private static int[] tileNumForCreator = new int[10];

	/// <summary>
	/// Holds 32 labels. The empty strings keep their slots, so deleting one would shift every later
	/// label to a different index.
	/// </summary>
	public static string[] AITacticOptions =
	{
		"None", "D2", "D1", "", "FtrGar", "IntStr", "BmbGar", "AirAtt", "RdSup", "RdMer", "Invade", 
		"GarL", "GarA", "GarS", "Retreat", "", "SNPat", "MNPat", "LNPat", "GarHQ", "HldL", "HldA", "HldS", "", 
		"BG Prt", "CV Prt", "SS Prt",
		"OffL", "OffA", "", "", "Ignore"
	};

	delegate void MenuItem();

	/// <summary>
	/// Game.M.kind.Branch has one entry per unit kind, and its index is also the second index of
	/// unitNames. For example, if kinds 3 and 5 have this branch, only the name lists at [player,
	/// 3] and [player, 5] are sorted.
	/// </summary>
	public static void SortUnitNames(int player, int branch)
	{
		for (int i = 0; i < Game.M.kind.Branch.Length; i++)
			if (Game.M.kind.Branch[i] == branch)
				Game.M.unitNames[player, i].Sort();
	}

	/// <summary>
	/// mapNum is 1-based; see tileNumForCreator.
	/// </summary>
	public static void SetTile(int mapNum, int tileNum) { tileNumForCreator[mapNum - 1] = tileNum; }
	public static int GetTile(int mapNum) { return tileNumForCreator[mapNum - 1]; }
	/// <summary>
	/// Panels start at x = 150 and move 350 px right after each unit type that exists, so the land,
	/// air and naval panels sit side by side. If there is no land unit, the air panel takes the
	/// first slot. Each stat row draws a label and the current value, then passes the value through
	/// GUIX.ButtonIncDec, whose last two arguments bound it.
	/// </summary>
	void EditMapAndUnit()
	{
		Mouse.ChangeBorders(0, Screen.width, Screen.height - 90, 155);
		int x = 150;
		int y = Screen.height - 150;
		if (Game.M.map[editX, editY].HasLandUnit())
		{
			int i = 0;
			Game.M.map[editX, editY].land.name = GUIX.TextFieldWithEnter(new Rect(x + 25, y + 5, 145, 20), Game.M.map[editX, editY].land.name, 25, SuperStyle.TextList);
			Game.M.map[editX, editY].UpdateUnits();
			GUI.Box(new Rect(x + 185, y + 90, 200, 20), Game.M.map[editX, editY].land.KindName);
			Game.M.map[editX, editY].land.ReplacementLevel = GUI.Toggle(new Rect(x + 185, y + 30, 50, 20), Game.M.map[editX, editY].land.ReplacementLevel, "Repl.");
			GUIX.ToggleWithText(new Rect(x + 185, y + 55, 70, 20), ref Game.M.map[editX, editY].land.mode, "Delay", "Defend");
			// i counts rows, and each row sits 20 px below the previous one, starting at y + 30.
			GUI.Box(new Rect(x, y + 30 + i * 20, 90, 20), "Strength:", GUIX.StyleAlignBoxRight(0));
			GUI.Box(new Rect(x + 100, y + 30 + i * 20, 30, 20), Game.M.map[editX, editY].land.health.ToString());
			// Strength is kept between 1 and the unit's current maxHealth.
			Game.M.map[editX, editY].land.health = GUIX.ButtonIncDec(Game.M.map[editX, editY].land.health, x + 130, y + 30 + i * 20, true, 1, Game.M.map[editX, editY].land.maxHealth);
			i++;
			GUI.Box(new Rect(x, y + 30 + i * 20, 90, 20), "Max Str:", GUIX.StyleAlignBoxRight(0));
			GUI.Box(new Rect(x + 100, y + 30 + i * 20, 30, 20), Game.M.map[editX, editY].land.maxHealth.ToString());
			// The upper limit for max strength comes from Game.M.kind.Specs(owner, kind, 0).
			Game.M.map[editX, editY].land.maxHealth = GUIX.ButtonIncDec(Game.M.map[editX, editY].land.maxHealth, x + 130, y + 30 + i * 20, true, 1, Game.M.kind.Specs(Game.M.map[editX, editY].land.owner, Game.M.map[editX, editY].land.kind, 0));
			i++;
			GUI.Box(new Rect(x, y + 30 + i * 20, 90, 20), "Experience:", GUIX.StyleAlignBoxRight(0));
			GUI.Box(new Rect(x + 100, y + 30 + i * 20, 30, 20), Game.M.map[editX, editY].land.experience.ToString());
			Game.M.map[editX, editY].land.experience = GUIX.ButtonIncDec(Game.M.map[editX, editY].land.experience, x + 130, y + 30 + i * 20, true, 10, 95);
			i++;
			GUI.Box(new Rect(x, y + 30 + i * 20, 90, 20), "Effect. Loss:", GUIX.StyleAlignBoxRight(0));
			GUI.Box(new Rect(x + 100, y + 30 + i * 20, 30, 20), Game.M.map[editX, editY].land.suppression.ToString());
			// The lower limit can be negative. For example, with suppressionRecoveryBase 5 the
			// range is -10 to 90. Naval groups use 0 to 90 instead.
			Game.M.map[editX, editY].land.suppression = GUIX.ButtonIncDec(Game.M.map[editX, editY].land.suppression, x + 130, y + 30 + i * 20, true, -Game.M.suppressionRecoveryBase * 2, 90);
			i++;
			// techField indexes researchNames and is kept between 0 and 16, so researchNames needs
			// at least 17 entries.
			GUI.Box(new Rect(x, y + 30 + i * 20, 120, 20), Game.M.researchNames[Game.M.map[editX, editY].land.techField], GUIX.StyleAlignBoxRight(0));
			Game.M.map[editX, editY].land.techField = GUIX.ButtonIncDec(Game.M.map[editX, editY].land.techField, x + 130, y + 30 + i * 20, true, 0, 16);
			i++;
			// The box shows TechYear, while the buttons change techLevel between 0 and 7. This is
			// the last row, so i is not incremented after it.
			GUI.Box(new Rect(x - 5, y + 30 + i * 20, 90, 20), "Tech Year:", GUIX.StyleAlignBoxRight(0));
			GUI.Box(new Rect(x + 90, y + 30 + i * 20, 50, 20), Game.M.map[editX, editY].land.TechYear);
			Game.M.map[editX, editY].land.techLevel = GUIX.ButtonIncDec(Game.M.map[editX, editY].land.techLevel, x + 130, y + 30 + i * 20, true, 0, 7);
			if (Game.M.map[editX, editY].land.kind == 0) // General
			{
				GUI.Box(new Rect(10, y + 10, 150, 50), "Current:\n" + Game.M.general[Game.M.map[editX, editY].land.owner] [Game.M.map[editX, editY].land.generalID].name);
				// newGeneral is reset to 0 before it is used as an index, because the owner's
				// general list may be shorter than the stored selection.
				if (newGeneral > Game.M.general[Game.M.map[editX, editY].land.owner].Count - 1)
					newGeneral = 0;
				GUI.Box(new Rect(10, y + 110, 150, 50), Game.M.general[Game.M.map[editX, editY].land.owner][newGeneral].name);
				newGeneral = GUIX.ButtonIncDec(newGeneral, 10, y + 90, true, 0, Game.M.general[Game.M.map[editX, editY].land.owner].Count - 1);
				// The unit's current general is released before the new one is assigned, and the
				// ID returned by General.Assign is stored on the unit.
				if (GUI.Button(new Rect(60, y + 90, 60, 20), "Assign"))
				{
					General.Release(Game.M.map[editX, editY].land.owner, Game.M.map[editX, editY].land.generalID);
					Game.M.map[editX, editY].land.generalID = General.Assign(Game.M.map[editX, editY].land.owner, newGeneral);
				}
			}
			else
			{
				// Only kinds that can garrison get this pair of status buttons, and each button
				// switches the unit to the other state.
				if (Kind.CanGarrison(Game.M.map[editX, editY].land.kind))
				{
					bool inGarrison = Game.M.map[editX, editY].land.IsGarrisonStatus();
					if (inGarrison)
					{
						GUI.Box(new Rect(10, y + 30, 150, 20), "Garrison Status");
						if (GUI.Button(new Rect(10, y + 50, 100, 20), "Set Active"))
							Game.M.map[editX, editY].land.GarrisonOff();
					}
					else
					{
						GUI.Box(new Rect(10, y + 30, 150, 20), "Active Status");
						if (GUI.Button(new Rect(10, y + 50, 100, 20), "Set Garrison"))
							Game.M.map[editX, editY].land.GarrisonOn();
					}
				}
				// Entrenchment is kept between 0 and Game.M.maxEntrech.
				GUI.Box(new Rect(10, y + 90, 50, 20), "Entr.: " + Game.M.map[editX, editY].land.entrechLevel);
				Game.M.map[editX, editY].land.entrechLevel = GUIX.ButtonIncDec(Game.M.map[editX, editY].land.entrechLevel, 100, y + 90, true, 0, Game.M.maxEntrech);
				GUI.Box(new Rect(10, y + 90, 50, 20), "Entr.: " + Game.M.map[editX, editY].land.entrechLevel);
				Game.M.map[editX, editY].land.entrechLevel = GUIX.ButtonIncDec(Game.M.map[editX, editY].land.entrechLevel, 100, y + 90, true, 0, Game.M.maxEntrech);
				GUI.Box(new Rect(10, y + 110, 150, 40), "Spec.:\n " + Specialty.Name(Game.M.map[editX, editY].land.specialty));
				// Specialty runs from 0 to Specialty.Count, and Specialty.Name turns the value
				// into the text shown above.
				Game.M.map[editX, editY].land.specialty = GUIX.ButtonIncDec(Game.M.map[editX, editY].land.specialty, 100, y + 110, true, 0, Specialty.Count);
			}
			x += 350;
			// Runs after all land fields have been written.
			Game.M.map[editX, editY].UpdateLandOn();
		}
		if (Game.M.map[editX, editY].HasAirUnit())
		{
			int i = 0;
			Game.M.map[editX, editY].air.name = GUIX.TextFieldWithEnter(new Rect(x + 25, y + 5, 145, 20), Game.M.map[editX, editY].air.name, 25, SuperStyle.TextList);
			Game.M.map[editX, editY].air.ReplacementLevel = GUI.Toggle(new Rect(x + 185, y + 30, 50, 20), Game.M.map[editX, editY].air.ReplacementLevel, "Repl.");
			// For air units the two labels of the mode toggle are "Support" and "Mission".
			GUIX.ToggleWithText(new Rect(x + 185, y + 55, 70, 20), ref Game.M.map[editX, editY].air.mode, "Support", "Mission");
			GUI.Box(new Rect(x + 185, y + 80, 200, 20), Game.M.map[editX, editY].air.KindName);
			GUI.Box(new Rect(x, y + 30 + i * 20, 90, 20), "Strength:", GUIX.StyleAlignBoxRight(0));
			GUI.Box(new Rect(x + 100, y + 30 + i * 20, 30, 20), Game.M.map[editX, editY].air.health.ToString());
			Game.M.map[editX, editY].air.health = GUIX.ButtonIncDec(Game.M.map[editX, editY].air.health, x + 130, y + 30 + i * 20, true, 1, Game.M.map[editX, editY].air.maxHealth);
			i++;
			GUI.Box(new Rect(x, y + 30 + i * 20, 90, 20), "Max Str:", GUIX.StyleAlignBoxRight(0));
			GUI.Box(new Rect(x + 100, y + 30 + i * 20, 30, 20), Game.M.map[editX, editY].air.maxHealth.ToString());
			Game.M.map[editX, editY].air.maxHealth = GUIX.ButtonIncDec(Game.M.map[editX, editY].air.maxHealth, x + 130, y + 30 + i * 20, true, 1, Game.M.kind.Specs(Game.M.map[editX, editY].air.owner, Game.M.map[editX, editY].air.kind, 0) );
			i++;
			GUI.Box(new Rect(x, y + 30 + i * 20, 90, 20), "Experience:", GUIX.StyleAlignBoxRight(0));
			GUI.Box(new Rect(x + 100, y + 30 + i * 20, 30, 20), Game.M.map[editX, editY].air.experience.ToString());
			Game.M.map[editX, editY].air.experience = GUIX.ButtonIncDec(Game.M.map[editX, editY].air.experience, x + 130, y + 30 + i * 20, true, 10, 95);
			i++;
			GUI.Box(new Rect(x, y + 30 + i * 20, 90, 20), "Effect. Loss:", GUIX.StyleAlignBoxRight(0));
			GUI.Box(new Rect(x + 100, y + 30 + i * 20, 30, 20), Game.M.map[editX, editY].air.suppression.ToString());
			Game.M.map[editX, editY].air.suppression = GUIX.ButtonIncDec(Game.M.map[editX, editY].air.suppression, x + 130, y + 30 + i * 20, true, -Game.M.suppressionRecoveryBase * 2, 90);
			i++;
			GUI.Box(new Rect(x, y + 30 + i * 20, 120, 20), Game.M.researchNames[Game.M.map[editX, editY].air.techField], GUIX.StyleAlignBoxRight(0));
			Game.M.map[editX, editY].air.techField = GUIX.ButtonIncDec(Game.M.map[editX, editY].air.techField, x + 130, y + 30 + i * 20, true, 0, 16);
			i++;
			GUI.Box(new Rect(x - 5, y + 30 + i * 20, 90, 20), "Tech Year:", GUIX.StyleAlignBoxRight(0));
			GUI.Box(new Rect(x + 85, y + 30 + i * 20, 50, 20), Game.M.map[editX, editY].air.TechYear);
			Game.M.map[editX, editY].air.techLevel = GUIX.ButtonIncDec(Game.M.map[editX, editY].air.techLevel, x + 130, y + 30 + i * 20, true, 0, 7);
			x += 350;
			// Runs after all air fields have been written.
			Game.M.map[editX, editY].UpdateAirOn();
		}
		if (Game.M.map[editX, editY].naval.Count > 0)
		{
			int i = 0;
			// editMapSeaSelector picks one group from the tile's naval list. It is reset to 0
			// before indexing, because this tile may hold fewer groups than the previous selection
			// assumed.
			if (editMapSeaSelector > Game.M.map[editX, editY].naval.Count - 1)
				editMapSeaSelector = 0;
			Game.M.map[editX, editY].naval.group[editMapSeaSelector].name = GUIX.TextFieldWithEnter(new Rect(x + 25, y + 5, 145, 20), Game.M.map[editX, editY].naval.group[editMapSeaSelector].name, 25, SuperStyle.TextList);
			Game.M.map[editX, editY].naval.group[editMapSeaSelector].ReplacementLevel = GUI.Toggle(new Rect(x + 185, y + 30, 50, 20), Game.M.map[editX, editY].naval.group[editMapSeaSelector].ReplacementLevel, "Repl.");
			GUIX.ToggleWithText(new Rect(x + 185, y + 55, 70, 20), ref Game.M.map[editX, editY].naval.group[editMapSeaSelector].mode, "Raider", "Fleet");
			// The group's kind name is shown together with the owner country's nameInitials.
			GUI.Box(new Rect(x + 185, y + 80, 200, 20), Game.M.map[editX, editY].naval.group[editMapSeaSelector].KindName + ", " + Game.M.country[Game.M.map[editX, editY].naval.group[editMapSeaSelector].owner].nameInitials);
			// The selector is bounded to 0 through Count - 1 and checked again right after, before
			// it is used for the rows below.
			editMapSeaSelector = GUIX.ButtonIncDec(editMapSeaSelector, x + 170, y + 5, true, 0, Game.M.map[editX, editY].naval.Count - 1);
			if (editMapSeaSelector > Game.M.map[editX, editY].naval.Count - 1)
				editMapSeaSelector = 0;
			GUI.Box(new Rect(x + 10, y + 30 + i * 20, 90, 20), "Strength:", GUIX.StyleAlignBoxRight(0));
			GUI.Box(new Rect(x + 110, y + 30 + i * 20, 30, 20), Game.M.map[editX, editY].naval.group[editMapSeaSelector].health.ToString());
			Game.M.map[editX, editY].naval.group[editMapSeaSelector].health = GUIX.ButtonIncDec(Game.M.map[editX, editY].naval.group[editMapSeaSelector].health, x + 140, y + 30 + i * 20, true, 1, Game.M.map[editX, editY].naval.group[editMapSeaSelector].maxHealth);
			i++;
			GUI.Box(new Rect(x + 10, y + 30 + i * 20, 90, 20), "Max Str:", GUIX.StyleAlignBoxRight(0));
			GUI.Box(new Rect(x + 110, y + 30 + i * 20, 30, 20), Game.M.map[editX, editY].naval.group[editMapSeaSelector].maxHealth.ToString());
			// The lower limit here is 0, not 1 as for land and air units.
			Game.M.map[editX, editY].naval.group[editMapSeaSelector].maxHealth = GUIX.ButtonIncDec(Game.M.map[editX, editY].naval.group[editMapSeaSelector].maxHealth, x + 140, y + 30 + i * 20, true, 0, Game.M.kind.Specs(Game.M.map[editX, editY].naval.group[editMapSeaSelector].owner, Game.M.map[editX, editY].naval.group[editMapSeaSelector].kind, 0) );
			i++;
			GUI.Box(new Rect(x + 10, y + 30 + i * 20, 90, 20), "Experience:", GUIX.StyleAlignBoxRight(0));
			GUI.Box(new Rect(x + 110, y + 30 + i * 20, 30, 20), Game.M.map[editX, editY].naval.group[editMapSeaSelector].experience.ToString());
			Game.M.map[editX, editY].naval.group[editMapSeaSelector].experience = GUIX.ButtonIncDec(Game.M.map[editX, editY].naval.group[editMapSeaSelector].experience, x + 140, y + 30 + i * 20, true, 10, 95);
			i++;
			GUI.Box(new Rect(x + 10, y + 30 + i * 20, 90, 20), "Effect. Loss:", GUIX.StyleAlignBoxRight(0));
			GUI.Box(new Rect(x + 110, y + 30 + i * 20, 30, 20), Game.M.map[editX, editY].naval.group[editMapSeaSelector].suppression.ToString());
			Game.M.map[editX, editY].naval.group[editMapSeaSelector].suppression = GUIX.ButtonIncDec(Game.M.map[editX, editY].naval.group[editMapSeaSelector].suppression, x + 140, y + 30 + i * 20, true, 0, 90);
			i++;
			GUI.Box(new Rect(x, y + 30 + i * 20, 120, 20), Game.M.researchNames[Game.M.map[editX, editY].naval.group[editMapSeaSelector].techField], GUIX.StyleAlignBoxRight(0));
			Game.M.map[editX, editY].naval.group[editMapSeaSelector].techField = GUIX.ButtonIncDec(Game.M.map[editX, editY].naval.group[editMapSeaSelector].techField, x + 140, y + 30 + i * 20, true, 0, 16);
			i++;
			GUI.Box(new Rect(x - 10, y + 30 + i * 20, 90, 20), "Tech Year:", GUIX.StyleAlignBoxRight(0));
			GUI.Box(new Rect(x + 85, y + 30 + i * 20, 50, 20), Game.M.map[editX, editY].naval.group[editMapSeaSelector].TechYear);
			Game.M.map[editX, editY].naval.group[editMapSeaSelector].techLevel = GUIX.ButtonIncDec(Game.M.map[editX, editY].naval.group[editMapSeaSelector].techLevel, x + 140, y + 30 + i * 20, true, 0, 7);
			// Deletion only happens while more than one group remains. A group with a non-empty
			// name has that name added to unitNames[owner, kind], and the list is re-sorted,
			// before the group is removed.
			if (GUI.Button(new Rect(x + 300, y + 5, 50, 20), "Delete"))
			{
				if (Game.M.map[editX, editY].naval.Count > 1)
				{
					if (Game.M.map[editX, editY].naval.group[editMapSeaSelector].name != string.Empty)
					{
						Game.M.unitNames[Game.M.map[editX, editY].naval.group[editMapSeaSelector].owner, Game.M.map[editX, editY].naval.group[editMapSeaSelector].kind].Add(Game.M.map[editX, editY].naval.group[editMapSeaSelector].name);
						Game.M.unitNames[Game.M.map[editX, editY].naval.group[editMapSeaSelector].owner, Game.M.map[editX, editY].naval.group[editMapSeaSelector].kind].Sort();
					}
					Game.M.map[editX, editY].naval.group.RemoveAt(editMapSeaSelector);
					// If the last group in the list was deleted, the selector is wrapped to 0. For
					// example, with 3 groups and the selector at 2, deleting leaves Count 2, so 2
					// == 2 and the selector becomes 0.
					if (editMapSeaSelector == Game.M.map[editX, editY].naval.Count)
						editMapSeaSelector = 0;
					Game.M.map[editX, editY].UpdateUnits();
				}
				else
					MessageManager.SendGUIMessage("Can't Delete Last Unit Use DELETE click on fleet");
			}
			// Runs after all naval fields have been written.
			Game.M.map[editX, editY].UpdateNavalOn();
		}
	}
	/// <summary>
	/// Does nothing while the mouse is on the EditorCursor tile. For each linked neighbour it sets
	/// oppositeSide[side - 1] in that neighbour's side mask, so both tiles record the link.
	/// Mathf.Max turns a mask that IndexOf cannot find (-1) into index 0.
	/// </summary>
	void AddRailOrConvoy()
	{
		bool[] linkedSides = new bool[6];
		uint tempValue = 0;
		Hex.MapXY tempMapXY;
		if (Mouse.X != EditorCursor.X || Mouse.Y != EditorCursor.Y)
		{
			if (Game.M.map[Mouse.X, Mouse.Y].IsLand())
			{
				// side runs from 1 to 6, and linkedSides uses side - 1 as its index.
				for (int side = 1; side < 7; side++)
				{
					tempMapXY = Hex.AdjacentNodeFinder(side, Mouse.X, Mouse.Y);
					if (Game.M.map[tempMapXY.x, tempMapXY.y].IsRail())
					{
						linkedSides[side - 1] = true;
						tempValue = Game.M.logisticsID[Game.M.map[tempMapXY.x, tempMapXY.y].logistics];
						Utility.TurnBitOnUint(ref tempValue, oppositeSide[side - 1]);
						Game.M.map[tempMapXY.x, tempMapXY.y].logistics = Mathf.Max(0, System.Array.IndexOf<uint>(Game.M.logisticsID, tempValue));
						MapManager.ChangeSingle((int)MapChange.Logistics, tempMapXY.x, tempMapXY.y);
					}
				}
				// The tile's own index comes from the sides marked in linkedSides.
				Game.M.map[Mouse.X, Mouse.Y].logistics = Mathf.Max(System.Array.IndexOf<uint>(Game.M.logisticsID, Utility.BitsToUInt(linkedSides)), 0);
				MapManager.ChangeSingle((int)MapChange.Logistics, Mouse.X, Mouse.Y);
			}
			else
			{	// Must be water
				Game.M.map[Mouse.X, Mouse.Y].logistics = 0;
				for (int side = 1; side < 7; side++)
				{
					tempMapXY = Hex.AdjacentNodeFinder(side, Mouse.X, Mouse.Y);
					if (Game.M.map[tempMapXY.x, tempMapXY.y].IsConvoy())
					{
						linkedSides[side - 1] = true;
						tempValue = Game.M.logisticsID[Game.M.map[tempMapXY.x, tempMapXY.y].logistics];
						Utility.TurnBitOnUint(ref tempValue, oppositeSide[side - 1]);
						Game.M.map[tempMapXY.x, tempMapXY.y].logistics = Mathf.Max(0, System.Array.IndexOf<uint>(Game.M.logisticsID, tempValue));
						// Index 0 is left as it is, so the 48 offset is added only to a non-zero
						// pattern.
						if (Game.M.map[tempMapXY.x, tempMapXY.y].logistics > 0)
							Game.M.map[tempMapXY.x, tempMapXY.y].logistics += 48;    // 48 = 16 (Convoy Node Base) * 3 (LTypes) 
						MapManager.ChangeSingle((int)MapChange.Logistics, tempMapXY.x, tempMapXY.y);
					}
					if (Game.M.map[tempMapXY.x, tempMapXY.y].IsPort())
						linkedSides[side - 1] = true;
				}
				Game.M.map[Mouse.X, Mouse.Y].logistics = Mathf.Max(System.Array.IndexOf<uint>(Game.M.logisticsID, Utility.BitsToUInt(linkedSides)), 0);
				if (Game.M.map[Mouse.X, Mouse.Y].logistics > 0)
					Game.M.map[Mouse.X, Mouse.Y].logistics += 48;    // 48 = 16 (Convoy Node Base) * 3 (LTypes) 
				MapManager.ChangeSingle((int)MapChange.Logistics, Mouse.X, Mouse.Y);
			}
		}
	}
	/// <summary>
	/// The angle runs from the hex centre to the mouse's world position, in degrees from -180 to
	/// 180. Each 60-degree sector adds one side bit: 0 to 60 gives 2, 60 to 120 gives 1, 120 to 180
	/// gives 6, -60 to 0 gives 3, -120 to -60 gives 4, and -180 to -120 gives 5. For example, a
	/// point straight above the centre gives 90, which sets bit 1. Exactly 0 sets bit 3, and
	/// exactly 180 matches no sector, so no bit is added.
	/// </summary>
	void AddRiver()
	{
		int value = 0;
		// Mathf.Atan2 returns radians, and multiplying by 180 / PI converts the result to degrees.
		float angle = Mathf.Atan2(Mouse.WorldY - Game.M.hexMap[Mouse.X, Mouse.Y].yPosition, Mouse.WorldX - Game.M.hexMap[Mouse.X, Mouse.Y].xPosition) * 180 / Mathf.PI;
		uint tempValue = Game.M.riverID[Game.M.map[Mouse.X, Mouse.Y].river];
		if (angle > 0 && angle < 60)
			Utility.TurnBitOnUint(ref tempValue, 2);
		if (angle >= 60 && angle < 120)
			Utility.TurnBitOnUint(ref tempValue, 1);
		if (angle >= 120 && angle < 180)
			Utility.TurnBitOnUint(ref tempValue, 6);
		if (angle > -60 && angle <= 0)
			Utility.TurnBitOnUint(ref tempValue, 3);
		if (angle > -120 && angle <= -60)
			Utility.TurnBitOnUint(ref tempValue, 4);
		if (angle > -180 && angle <= -120)
			Utility.TurnBitOnUint(ref tempValue, 5);
		// If the combined mask is not in riverID, IndexOf returns -1 and the tile's river is left
		// unchanged.
		value = System.Array.IndexOf<uint>(Game.M.riverID, tempValue);
		if (value > -1)
		{
			Game.M.map[Mouse.X, Mouse.Y].river = value;
			MapManager.ChangeSingle((int)MapChange.River, Mouse.X, Mouse.Y);
		}
	}
	/// <summary>
	/// Each shared edge is stored on one tile only. Sides 1, 2 and 6 go into this tile's mask.
	/// Sides 3, 4 and 5 are written into the neighbour's mask as that neighbour's bits 6, 1 and 2.
	/// For example, a differently owned land neighbour on side 4 gets bit 1 set; if it has the same
	/// owner or is open sea, that bit is cleared. An open-sea tile keeps border 0.
	/// </summary>
	void AddBorders(int x, int y)
	{
		uint tempValue = 0;
		uint value = 0;
		Game.M.map[x, y].border = 0;
		Hex.MapXY mapXY;
		mapXY = new Hex.MapXY();
		if (!Game.M.map[x, y].IsOpenSea())
		{
			for (int side = 1; side < 7; side++)
			{
				mapXY = Hex.AdjacentNodeFinder(side, x, y);
				// value holds the neighbour's current mask, so that its other bits survive when
				// one bit is set or cleared.
				value = Game.M.borderID[Game.M.map[mapXY.x, mapXY.y].border];
				if (Game.M.map[mapXY.x, mapXY.y].owner != Game.M.map[x, y].owner && !Game.M.map[mapXY.x, mapXY.y].IsOpenSea())
				{
					if (side == 1 || side == 2 || side == 6)
						Utility.TurnBitOnUint(ref tempValue, side);
					if (side == 3)
					{
						Utility.TurnBitOnUint(ref value, 6);
						Game.M.map[mapXY.x, mapXY.y].border = System.Array.IndexOf<uint>(Game.M.borderID, value);
						MapManager.ChangeSingle((int)MapChange.Borders, mapXY.x, mapXY.y);
					}
					if (side == 4)
					{
						Utility.TurnBitOnUint(ref value, 1);
						Game.M.map[mapXY.x, mapXY.y].border = System.Array.IndexOf<uint>(Game.M.borderID, value);
						MapManager.ChangeSingle((int)MapChange.Borders, mapXY.x, mapXY.y);
					}
					if (side == 5)
					{
						Utility.TurnBitOnUint(ref value, 2);
						Game.M.map[mapXY.x, mapXY.y].border = System.Array.IndexOf<uint>(Game.M.borderID, value);
						MapManager.ChangeSingle((int)MapChange.Borders, mapXY.x, mapXY.y);
					}
				}
				else
				{   // same owner or open sea
					if (side == 3)
					{
						Utility.TurnBitOffUint(ref value, 6);
						Game.M.map[mapXY.x, mapXY.y].border = System.Array.IndexOf<uint>(Game.M.borderID, value);
						MapManager.ChangeSingle((int)MapChange.Borders, mapXY.x, mapXY.y);
					}
					if (side == 4)
					{
						Utility.TurnBitOffUint(ref value, 1);
						Game.M.map[mapXY.x, mapXY.y].border = System.Array.IndexOf<uint>(Game.M.borderID, value);
						MapManager.ChangeSingle((int)MapChange.Borders, mapXY.x, mapXY.y);
					}
					if (side == 5)
					{
						Utility.TurnBitOffUint(ref value, 2);
						Game.M.map[mapXY.x, mapXY.y].border = System.Array.IndexOf<uint>(Game.M.borderID, value);
						MapManager.ChangeSingle((int)MapChange.Borders, mapXY.x, mapXY.y);
					}
				}
			}
			Game.M.map[x, y].border = System.Array.IndexOf<uint>(Game.M.borderID, tempValue);
		}
		// This runs even for open sea, so the reset to 0 above is also redrawn.
		MapManager.ChangeSingle((int)MapChange.Borders, x, y);
	}
	/// <summary>
	/// GUIStyle's copy constructor creates a separate style, so setting the banner background
	/// leaves GUI.skin.box unchanged. The four spaces indent the title, and the close button is
	/// placed 34 px in from the right edge and 6 px down.
	/// </summary>
	void GUIBackgroundLarge(string textInput)
	{
		GUIStyle textStyle = new GUIStyle(GUI.skin.box);
		textStyle.normal.background = backgroundBanner;
		GUIX.BackgroundWithTitle(new Rect(dataBoxX, dataBoxY, dataBoxW, dataBoxH),
			"    " + textInput, 18, textStyle);
		GUIClose(dataBoxX + dataBoxW - 34, dataBoxY + 06);
	}
	/// <summary>
	/// The box uses w and h and is raised 15 px, but the close button is still positioned from
	/// dataBoxW and dataBoxY.
	/// </summary>
	void GUIBackgroundLargeWH(string textInput, float w, float h)
	{
		GUIStyle textStyle = new GUIStyle(GUI.skin.box);
		textStyle.normal.background = backgroundBanner;
		GUIX.BackgroundWithTitle(new Rect(dataBoxX, dataBoxY - 15, w, h), "    " + textInput, 18, textStyle);
		GUIClose(dataBoxX + dataBoxW - 34, dataBoxY + 06);
	}
	void GUIClose(float x, float y)
	{
		GUIX.CloseButton(x, y, ref menuController);
	}
	/// <summary>
	/// Units are not removed directly here. Their health is set to 0, and UpdateUnits then runs on
	/// the tile. The tile's owner is not reset, and all eight changed layers are marked for redraw.
	/// </summary>
	void EraseMapInfo(int x, int y)
	{
		Game.M.map[x, y].terrain = 0;
		Game.M.map[x, y].resource = 0;
		Game.M.map[x, y].control = 0;
		Game.M.map[x, y].river = 0;
		Game.M.map[x, y].weather.zoneID = 0;
		Game.M.map[x, y].logistics = 0;
		Game.M.map[x, y].oilDamaged = 0;
		Game.M.map[x, y].productionDamaged = 0;
		Game.M.map[x, y].aa = 0;
		Game.M.map[x, y].supply.level = 0;
		Game.M.map[x, y].border = 0;
		if (Game.M.map[x, y].HasLand)
			Game.M.map[x, y].land.health = 0;
		if (Game.M.map[x, y].HasAir)
			Game.M.map[x, y].air.health = 0;
		for (int i = 0; i < Game.M.map[x, y].naval.Count; i++)
			Game.M.map[x, y].naval.group[i].health = 0;
		Game.M.map[x, y].UpdateUnits();
		Game.M.map[x, y].UpdateTileOn();
		MapManager.ChangeSingle((int)MapChange.Terrain, x, y);
		MapManager.ChangeSingle((int)MapChange.Resources, x, y);
		MapManager.ChangeSingle((int)MapChange.Control, x, y);
		MapManager.ChangeSingle((int)MapChange.River, x, y);
		MapManager.ChangeSingle((int)MapChange.Weather, x, y);
		MapManager.ChangeSingle((int)MapChange.Logistics, x, y);
		MapManager.ChangeSingle((int)MapChange.Supply, x, y);
		MapManager.ChangeSingle((int)MapChange.Borders, x, y);
	}
	/// <summary>
	/// Calls UpdateUnitsWithDLReset once per cell. For example, a 100 by 80 map makes 8000 calls.
	/// </summary>
	void ResetUnitData()
	{
		for (int x = 0; x < Game.M.mapWidth; x++)
			for (int y = 0; y < Game.M.mapHeight; y++)
				Game.M.map[x, y].UpdateUnitsWithDLReset();
	}
}
