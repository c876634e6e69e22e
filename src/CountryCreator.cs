/*
 * Drives the country page of the scenario editor through Unity's immediate-mode GUI. OnGUI draws a
 * row of seven tabs and, for the country in selectedCountry, edits the shared game state under
 * Game.M directly: country fields, politics, research, AI strategy, unit specs, build queues,
 * trade routes and generals. Update handles mouse input outside the GUI pass: a right click makes
 * the hovered tile's owner the selected country, and a left click on the Unit Build tab places a
 * unit. CreateUnits rebuilds the unit frame landAirSea on every GUI pass, and AddUnitToMap and the
 * queue buttons read it, so a placement uses the choices last drawn on that tab. For an inactive
 * country only the Information tab is drawn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CountryCreator : MonoBehaviour
{
	/// <summary>
	/// Label style built in Start: upper-left, no padding, rich text on and white text, so row
	/// labels can carry tags such as &lt;b&gt; and &lt;i&gt;.
	/// </summary>
	private GUIStyle style;

	/// <summary>
	/// Left edge of the Unit Build tab's left column; the name list and the build queue sit 300
	/// pixels to its right.
	/// </summary>
	private float xPosition = 20f;

	/// <summary>
	/// Used here only as a multiplier for horizontal offsets on the Unit Build tab, for example bW
	/// * 3.7 = 296 for the blank-name toggle.
	/// </summary>
	private float bW = 80f;

	/// <summary>
	/// Row height for the Unit Build lists; each list's content height is bH times its row count,
	/// for example 20 pixels per unit kind.
	/// </summary>
	private float bH = 20f;

	/// <summary>
	/// Most tabs place row n at yp1 + ySpacer * n, which is 100 + 20n pixels. The right-hand column
	/// adds xp1a to xp1 and xp3 and adds xp2a to xp2, which puts its labels at 245, its step
	/// controls at 380 and its values at 425.
	/// </summary>
	private float xp1 = 5f;

	private float yp1 = 100f;

	private float xp2 = 135f;

	private float xp3 = 185f;

	private float xp1a = 240f;

	private float xp2a = 245f;

	/// <summary>
	/// Row pitch shared by most tabs; CreateUnits sets it back to 20 on every pass.
	/// </summary>
	private float ySpacer = 20f;

	public Texture backgroundLeft;

	public GUISkin mainEditorSkin;

	/// <summary>
	/// Scroll offsets for the kind list, the name list and the build queue; CountryHeader zeroes
	/// them whenever the selected country changes.
	/// </summary>
	private Vector2 scrollPositionUnit;

	/// <summary>
	/// Also reused by EditGeneral for the general list, so switching between those two tabs carries
	/// the offset across.
	/// </summary>
	private Vector2 scrollPositionName;

	private Vector2 scrollPositionQueue;

	private int unitKindSelected;

	private int nameSelected;

	/// <summary>
	/// Set when the surrendered toggle is switched on; EditCountry shows one message for it and
	/// clears it in the same pass.
	/// </summary>
	private bool surrenderControlChange;

	/// <summary>
	/// Unit kind whose specs the Unit Stats tab edits; it is separate from unitKindSelected on the
	/// Unit Build tab.
	/// </summary>
	private int unitTypeSelected;

	/// <summary>
	/// Index into toolbarHealthString and toolbarPortionRatio; the default 3 selects "100%".
	/// </summary>
	private int healthBar = 3;

	private string[] toolbarHealthString = new string[4]
	{
		"25%",
		"50%",
		"75%",
		"100%"
	};

	/// <summary>
	/// Percent applied to the frame's health when a unit is queued or placed: health 10 with index
	/// 1 gives 10 * 50 / 100 = 5.
	/// </summary>
	private int[] toolbarPortionRatio = new int[4]
	{
		25,
		50,
		75,
		100
	};

	/// <summary>
	/// Copied into the frame's supplies by every queue and placement path; nothing in this class
	/// changes it from 3.
	/// </summary>
	private int supplyBar = 3;

	/// <summary>
	/// Default 6 selects "100%", which maps to suppression 0.
	/// </summary>
	private int effectivenessBar = 6;

	/// <summary>
	/// Default 5 selects "50%", which maps to experience 50.
	/// </summary>
	private int experienceBar = 5;

	private string[] toolbarEffectivenessString = new string[7]
	{
		"20%",
		"35%",
		"50%",
		"65%",
		"80%",
		"95%",
		"100%"
	};

	/// <summary>
	/// Stored as the frame's suppression, which is 100 minus the label shown at the same index:
	/// "80%" (index 4) gives 20, and "100%" (index 6) gives 0.
	/// </summary>
	private int[] toolbarEffectivenessRatio = new int[7]
	{
		80,
		65,
		50,
		35,
		20,
		5,
		0
	};

	private string[] toolbarExperienceString = new string[14]
	{
		"20%",
		"30%",
		"35%",
		"40%",
		"45%",
		"50%",
		"55%",
		"60%",
		"65%",
		"70%",
		"75%",
		"80%",
		"85%",
		"90%"
	};

	/// <summary>
	/// Experience values copied one to one from the labels at the same index; index 0 gives 20.
	/// </summary>
	private int[] toolbarExperienceRatio = new int[14]
	{
		20,
		30,
		35,
		40,
		45,
		50,
		55,
		60,
		65,
		70,
		75,
		80,
		85,
		90
	};

	/// <summary>
	/// Index into Game.M.researchNames for the unit's advancement; CreateUnits replaces it with the
	/// kind's first valid advancement when the kind lacks the chosen one.
	/// </summary>
	private int technology;

	private string[] techlevelText = new string[7] { "0", "1", "2", "3", "4", "5", "6" };

	/// <summary>
	/// Toolbar index 0 to 6 from techlevelText; the Year label shows researchStartYear plus this
	/// value.
	/// </summary>
	private int technologyLevel;

	/// <summary>
	/// Index into the selected country's general list, shown and chosen only for unit kind 0 and
	/// copied into the frame's general field.
	/// </summary>
	private int general;

	/// <summary>
	/// Row of the Generals list that the edit fields act on; it is reset to 0 once it runs past the
	/// end of the list.
	/// </summary>
	private int selectedGeneralEdit;

	/// <summary>
	/// Index into diplomacyMajorPowers that "Set New Control" writes to tile control; index 0 is
	/// the "None" entry.
	/// </summary>
	private int controlChange;

	/// <summary>
	/// When set, GetUnitName returns an empty name and takes nothing from the typed text or the
	/// name pool.
	/// </summary>
	private bool addEmptyNameToMap;

	/// <summary>
	/// Unit template built by UnitFactory.Info on each Unit Build pass and reset to default after a
	/// map placement.
	/// </summary>
	private UnitFactory.Frame landAirSea;

	/// <summary>
	/// Holds the naval unit just produced so carrier air can be added before the unit goes into the
	/// tile's naval group.
	/// </summary>
	private Unit finalUnit;

	/// <summary>
	/// Index into Game.M.buildQueue[selectedCountry] that Delete removes; the queue grid writes it.
	/// </summary>
	private int queueSelect;

	/// <summary>
	/// Starts at the current game date; the Add button turns it into a day count for build time.
	/// </summary>
	private DateTime queueDateTime;

	/// <summary>
	/// Tab index into layerNames; Update also reads it, and value 4 (Unit Build) enables map
	/// placement.
	/// </summary>
	private int groupSelected;

	/// <summary>
	/// Route being assembled on the Trade tab; once it is added to Game.M.trade, a fresh Trade
	/// replaces it.
	/// </summary>
	private Trade newTrade;

	private Vector2 scrollPosition;

	/// <summary>
	/// Index into Game.M.trade for the delete button; it is reset to 0 after a delete or when it
	/// runs past the list.
	/// </summary>
	private int tradeSelectionGrid;

	/// <summary>
	/// Labels for the major-power grids: entries 1 to 8 are country names and entry 0 reads "None".
	/// </summary>
	private string[] diplomacyMajorPowers;

	private bool showScrollBar;

	private int selectionTab;

	/// <summary>
	/// Tooltip-bearing labels for the three A.I. sub-tabs, filled in Start.
	/// </summary>
	private GUIContent[] selectionTabText;

	public Texture[] images;

	/// <summary>
	/// Country being edited; the header step control ranges from 1, and Update also sets it from
	/// the owner of a right-clicked tile.
	/// </summary>
	private int selectedCountry = 1;

	/// <summary>
	/// Starting stats for the Create General form; they keep their values after a general is added.
	/// </summary>
	private int combat = 5;

	private int mobility = 5;

	private int tenacity = 5;

	private string generalName = string.Empty;

	/// <summary>
	/// Unit name being typed on Unit Build; Add Name and a typed return push it into the name pool,
	/// and GetUnitName consumes it on placement.
	/// </summary>
	private string enteredName = string.Empty;

	/// <summary>
	/// Scrollbar flag and grid height shared by the unit name list and the general list;
	/// ScrollViewAutoSize rewrites them.
	/// </summary>
	private bool enteredNameScrollBar = true;

	private float enteredNameScrollHeight = 100f;

	/// <summary>
	/// Order must match the groupSelected checks in OnGUI: index 4 is Unit Build and 6 is Generals.
	/// </summary>
	private string[] layerNames = new string[7] { "Information", "A.I.", "Diplomacy", "Unit Stats", "Unit Build", "Trade", "Generals" };

	/// <summary>
	/// Toolbar index 0 or 1, stored directly as unit spec 18 on the Unit Stats tab.
	/// </summary>
	private string[] noYes = new string[2] { "No", "Yes" };

	/// <summary>
	/// Builds the objects that OnGUI and Update read: unit images, the unit frame, the queue date,
	/// the trade draft, the label style and the grid labels.
	/// </summary>
	private void Start()
	{
		images[0] = ImageManager.UpdateUnitsImage(images[0]);
		images[1] = ImageManager.UpdateUnitsImageAlt(images[1]);
		landAirSea = default(UnitFactory.Frame);
		finalUnit = new Unit();
		// Starting from the game date means Add with the date untouched gives a build time of 0
		// days.
		queueDateTime = Game.M.gameNowDate;
		newTrade = new Trade();
		style = new GUIStyle();
		style.alignment = TextAnchor.UpperLeft;
		style.padding = new RectOffset(0, 0, 0, 0);
		style.richText = true;
		style.normal.textColor = Color.white;
		// Takes the names of countries 0 to 8 and then overwrites slot 0 with "None", so a grid
		// choice of 0 stands for no major power.
		diplomacyMajorPowers = new string[9];
		for (int i = 0; i < 9; i++)
		{
			diplomacyMajorPowers[i] = Game.M.country[i].name;
		}
		diplomacyMajorPowers[0] = "None";
		selectionTabText = new GUIContent[3];
		selectionTabText[0] = new GUIContent("Investment", "Where to place research points");
		selectionTabText[1] = new GUIContent("Unit Advancements", "What advancement the A.I. picks for the unit type");
		selectionTabText[2] = new GUIContent("Build Priority", "What unit types the A.I. builds");
	}

	/// <summary>
	/// Reads the mouse outside the GUI pass, so it runs even while another editor page is open;
	/// only the left-click branch checks the menu.
	/// </summary>
	private void Update()
	{
		// Placement needs all of these: the Unit Build tab, the country editor open, a left button
		// release inside the editor map area, and no key pressed this frame.
		if (groupSelected == 4 && EditorMenu.menuController == EditorMenu.countryEditor && Input.GetMouseButtonUp(0) && Mouse.WithinBorderEditor() && !Input.anyKeyDown)
		{
			AddUnitToMap();
		}
		// Right-click selection takes whatever owner value the tile under the mouse holds.
		if (Input.GetMouseButtonUp(1))
		{
			selectedCountry = Game.M.map[Mouse.X, Mouse.Y].owner;
		}
	}

	/// <summary>
	/// Immediate-mode entry point: each call redraws the page and writes any edits straight into
	/// Game.M.
	/// </summary>
	private void OnGUI()
	{
		GUI.skin = mainEditorSkin;
		GUI.depth = 3;
		// The skin and depth are set before this test, so they apply even when the page is hidden.
		if (EditorMenu.menuController != EditorMenu.countryEditor || EditorMenu.DisableMapFlag())
		{
			return;
		}
		GUI.DrawTexture(new Rect(0f, 90f, 600f, Screen.height - 220), backgroundLeft, ScaleMode.StretchToFill);
		// The toolbar is 70 pixels per tab, 490 pixels wide for the seven tabs.
		groupSelected = GUI.Toolbar(new Rect(75f, 54f, 70 * layerNames.Length, 25f), groupSelected, layerNames);
		CountryHeader(layerNames[groupSelected]);
		if (groupSelected == 0)
		{
			EditCountry();
		}
		// The remaining tabs are shown only for an active country, so switching to an inactive
		// country leaves a blank page below the header on those tabs.
		if (Game.M.country[selectedCountry].active)
		{
			if (groupSelected == 1)
			{
				AIModifiers();
			}
			if (groupSelected == 2)
			{
				Diplomacy();
			}
			if (groupSelected == 3)
			{
				EditUnitStats();
			}
			if (groupSelected == 4)
			{
				CreateUnits();
			}
			if (groupSelected == 5)
			{
				EditTrade();
			}
			if (groupSelected == 6)
			{
				EditGeneral();
			}
		}
	}

	/// <summary>
	/// Edits the selected country's own values in two columns. The left column holds status,
	/// capital, production, manpower, resources, HQ size and defensive experience. The right column
	/// holds politics, technology and partisans. Everything after the activity toggle and surrender
	/// block needs the country to be active.
	/// </summary>
	private void EditCountry()
	{
		GUI.Box(new Rect(xp1, yp1 + ySpacer * 3f, 120f, ySpacer), "Active Country?:", style);
		// Switching a country off drops every trade route where it is origin or destination.
		if (GUIX.ToggleWithText(new Rect(xp2, yp1 + ySpacer * 3f, 40f, ySpacer), ref Game.M.country[selectedCountry].active, "Yes", "Unused") && !Game.M.country[selectedCountry].active)
		{
			// Walks backwards so RemoveAt does not shift entries that have not been checked yet.
			for (int num = Game.M.trade.Count - 1; num > -1; num--)
			{
				if (Game.M.trade[num].originOwner == selectedCountry || Game.M.trade[num].destinationOwner == selectedCountry)
				{
					Game.M.trade.RemoveAt(num);
				}
			}
		}
		if (GUI.Button(new Rect(xp2 + 40f, yp1 + ySpacer * 3f, 40f, ySpacer), "Reset"))
		{
		}
		// Surrender can be toggled only for a country that belongs to an alliance (alliance above
		// 0).
		if (Game.M.country[selectedCountry].politics.alliance > 0)
		{
			GUI.Box(new Rect(xp1, yp1 + ySpacer * 4f, 120f, ySpacer), "Surrendered:", style);
			if (GUIX.ToggleWithText(new Rect(xp2, yp1 + ySpacer * 4f, 40f, ySpacer), ref Game.M.country[selectedCountry].politics.surrendered, "Yes", "No") && Game.M.country[selectedCountry].politics.surrendered)
			{
				surrenderControlChange = true;
			}
		}
		// The flag is set and tested in the same pass, so the message appears once per switch-on.
		if (surrenderControlChange && Game.M.country[selectedCountry].politics.surrendered)
		{
			surrenderControlChange = false;
			MessageManager.SendGUIMessage("Change control of surrendered country's area to conquerer");
		}
		if (!Game.M.country[selectedCountry].active)
		{
			return;
		}
		GUI.Box(new Rect(xp1, yp1 + ySpacer * 5f, 120f, ySpacer), "Capital:", style);
		if (Game.M.country[selectedCountry].CapitalExists())
		{
			GUI.Box(new Rect(xp2 + 5f, yp1 + ySpacer * 5f, 150f, ySpacer), string.Empty + Game.M.country[selectedCountry].Capitol.x + ", " + Game.M.country[selectedCountry].Capitol.y);
		}
		else
		{
			GUI.Box(new Rect(xp2 + 5f, yp1 + ySpacer * 5f, 50f, ySpacer), "None");
		}
		// Set refuses while a valid capital exists, so a capital must be cleared first. Otherwise
		// it sets the capital at the editor cursor, even on a tile the country does not own, after
		// a warning.
		if (GUI.Button(new Rect(xp1 + 45f, yp1 + ySpacer * 5f, 40f, ySpacer), "Set"))
		{
			if (Hex.IsValidMapXY(Game.M.country[selectedCountry].Capitol))
			{
				MessageManager.SendGUIMessage("Clear capitol before assinging new one");
			}
			else if (Game.M.map[EditorCursor.X, EditorCursor.Y].owner == selectedCountry)
			{
				Game.M.country[selectedCountry].AddCapitol(EditorCursor.X, EditorCursor.Y);
			}
			else
			{
				MessageManager.SendGUIMessage("Tile is NOT controlled by country but capital is set");
				Game.M.country[selectedCountry].AddCapitol(EditorCursor.X, EditorCursor.Y);
			}
		}
		// Clear turns off the capital marker on the map tile, using the major or minor form
		// depending on the country's rank, and then stores Hex.Null.
		if (GUI.Button(new Rect(xp1 + 85f, yp1 + ySpacer * 5f, 40f, ySpacer), "Clear"))
		{
			if (Hex.IsValidMapXY(Game.M.country[selectedCountry].Capitol))
			{
				if (Game.M.country[selectedCountry].IsMajorPower())
				{
					Game.M.map[Game.M.country[selectedCountry].Capitol.x, Game.M.country[selectedCountry].Capitol.y].MajorCapitolOff();
				}
				else
				{
					Game.M.map[Game.M.country[selectedCountry].Capitol.x, Game.M.country[selectedCountry].Capitol.y].MinorCapitolOff();
				}
				Game.M.country[selectedCountry].Capitol = Hex.Null;
				MessageManager.SendGUIMessage("Capitol is cleared");
			}
			else
			{
				MessageManager.SendGUIMessage("Country already has no capital");
			}
		}
		// Goto is drawn only when a capital exists, and it moves the camera onto the capital tile.
		if (Game.M.country[selectedCountry].CapitalExists() && GUI.Button(new Rect(xp2 + 60f, yp1 + ySpacer * 5f, 40f, ySpacer), "Goto"))
		{
			Mouse.MoveCameraTo(Game.M.country[selectedCountry].Capitol.x, Game.M.country[selectedCountry].Capitol.y);
		}
		GUI.Box(new Rect(xp1, yp1 + ySpacer * 6f, 120f, ySpacer), "Prod. (PP/OP):", style);
		GUI.Box(new Rect(xp2 + 5f, yp1 + ySpacer * 6f, 200f, ySpacer), string.Concat(Game.M.country[selectedCountry].production, "/", Game.M.country[selectedCountry].oil));
		GUI.Box(new Rect(xp1, yp1 + ySpacer * 7f, 120f, ySpacer), "Logistics Capacity:", style);
		GUI.Box(new Rect(xp3, yp1 + ySpacer * 7f, 50f, ySpacer), Game.M.country[selectedCountry].logistics.ToString());
		// Each step control returns the new value, and the last two arguments are the bounds it is
		// given, here 0 to 100000.
		Game.M.country[selectedCountry].logistics = GUIX.ButtonIncDec(Game.M.country[selectedCountry].logistics, xp2, yp1 + ySpacer * 7f, true, 0, 100000);
		GUI.Box(new Rect(xp1, yp1 + ySpacer * 8f, 120f, ySpacer), "Logistics Used:", style);
		GUI.Box(new Rect(xp2 + 5f, yp1 + ySpacer * 8f, 50f, ySpacer), Game.M.country[selectedCountry].logisticsUsed.ToString());
		GUI.Box(new Rect(xp1, yp1 + ySpacer * 9f, 120f, ySpacer), "Manpower Prod.:", style);
		GUI.Box(new Rect(xp3, yp1 + ySpacer * 9f, 50f, ySpacer), Game.M.country[selectedCountry].manpowerProduction.ToString());
		Game.M.country[selectedCountry].manpowerProduction = GUIX.ButtonIncDec(Game.M.country[selectedCountry].manpowerProduction, xp2, yp1 + ySpacer * 9f, true, 0, 1000);
		GUI.Box(new Rect(xp1, yp1 + ySpacer * 10f, 120f, ySpacer), "Manpower Avail.:", style);
		GUI.Box(new Rect(xp3, yp1 + ySpacer * 10f, 50f, ySpacer), Game.M.country[selectedCountry].manpower.ToString());
		// Available manpower is bounded above by the country's maxManpower.
		Game.M.country[selectedCountry].manpower = GUIX.ButtonIncDec(Game.M.country[selectedCountry].manpower, xp2, yp1 + ySpacer * 10f, true, 0, Game.M.country[selectedCountry].maxManpower);
		GUI.Box(new Rect(xp1, yp1 + ySpacer * 11f, 120f, ySpacer), "Max:", style);
		GUI.Box(new Rect(xp3, yp1 + ySpacer * 11f, 120f, ySpacer), Game.M.country[selectedCountry].maxManpower.ToString(), style);
		if (GUI.Button(new Rect(xp2, yp1 + ySpacer * 11f, 50f, ySpacer), "Max it"))
		{
			Game.M.country[selectedCountry].manpower = Game.M.country[selectedCountry].maxManpower;
		}
		// "Min it" sets manpower to a percentage of the maximum: max 200 with
		// lowManpowerExperienceModifier 25 gives 200 * 25 / 100 = 50.
		if (GUI.Button(new Rect(xp2 - 50f, yp1 + ySpacer * 11f, 50f, ySpacer), "Min it"))
		{
			Game.M.country[selectedCountry].manpower = Game.M.country[selectedCountry].maxManpower * Game.M.lowManpowerExperienceModifier / 100;
		}
		GUI.Box(new Rect(xp1, yp1 + ySpacer * 12f, 120f, ySpacer), "Escorts Avail.:", style);
		GUI.Box(new Rect(xp3, yp1 + ySpacer * 12f, 50f, ySpacer), Game.M.country[selectedCountry].escorts.ToString());
		Game.M.country[selectedCountry].escorts = GUIX.ButtonIncDec(Game.M.country[selectedCountry].escorts, xp2, yp1 + ySpacer * 12f, true, 0, 1000);
		GUI.Box(new Rect(xp1 + xp1a, yp1 + ySpacer * 3f, 120f, ySpacer), "<b>Political:</b>", style);
		// Gives back control of every tile the country owns and clears surrender. The alliance is
		// held at 0 while each tile's control map is redrawn and is then put back, so the stored
		// alliance is the same after the button.
		if (GUI.Button(new Rect(xp2 + xp2a, yp1 + ySpacer * 3f, 100f, ySpacer), "Reset Control"))
		{
			Game.M.country[selectedCountry].politics.surrendered = false;
			int alliance = Game.M.country[selectedCountry].politics.alliance;
			Game.M.country[selectedCountry].politics.alliance = 0;
			for (int i = 0; i < Game.M.mapWidth; i++)
			{
				for (int j = 0; j < Game.M.mapHeight; j++)
				{
					if (Game.M.map[i, j].owner == selectedCountry)
					{
						Game.M.map[i, j].control = selectedCountry;
						MapManager.ChangeSingle(MapManager.ControlMap, i, j);
					}
				}
			}
			Game.M.country[selectedCountry].politics.alliance = alliance;
		}
		GUI.Box(new Rect(xp1 + xp1a, yp1 + ySpacer * 4f, 120f, ySpacer), "Entry Level:", style);
		GUI.Box(new Rect(xp3 + xp1a, yp1 + ySpacer * 4f, 100f, ySpacer), string.Empty + Game.M.country[selectedCountry].politics.entryLevel);
		// Entry level steps from 0 to 100, but a country with no alliance is held at 95. The value
		// is checked before the alliance control runs, so dropping the alliance to 0 leaves 100
		// for one pass and gives 95 on the next.
		Game.M.country[selectedCountry].politics.entryLevel = GUIX.ButtonIncDec(Game.M.country[selectedCountry].politics.entryLevel, xp2 + xp2a, yp1 + ySpacer * 4f, true, 0, 100);
		if (Game.M.country[selectedCountry].politics.entryLevel == 100 && Game.M.country[selectedCountry].politics.alliance == 0)
		{
			Game.M.country[selectedCountry].politics.entryLevel = 95;
		}
		GUI.Box(new Rect(xp1 + xp1a, yp1 + ySpacer * 5f, 120f, ySpacer), "Loyalty:", style);
		GUI.Box(new Rect(xp3 + xp1a, yp1 + ySpacer * 5f, 100f, ySpacer), Game.M.allianceNames[Game.M.country[selectedCountry].politics.loyalty]);
		// Loyalty starts at 1 while alliance may be 0, and both index Game.M.allianceNames.
		Game.M.country[selectedCountry].politics.loyalty = GUIX.ButtonIncDec(Game.M.country[selectedCountry].politics.loyalty, xp2 + xp2a, yp1 + ySpacer * 5f, true, 1, Game.M.allianceNames.Length - 1);
		GUI.Box(new Rect(xp1 + xp1a, yp1 + ySpacer * 6f, 120f, ySpacer), "Alliance:", style);
		GUI.Box(new Rect(xp3 + xp1a, yp1 + ySpacer * 6f, 100f, ySpacer), string.Empty + Game.M.allianceNames[Game.M.country[selectedCountry].politics.alliance]);
		Game.M.country[selectedCountry].politics.alliance = GUIX.ButtonIncDec(Game.M.country[selectedCountry].politics.alliance, xp2 + xp2a, yp1 + ySpacer * 6f, true, 0, Game.M.allianceNames.Length - 1);
		// Joining an alliance forces entry level 100 and makes loyalty equal to the alliance.
		if (Game.M.country[selectedCountry].politics.alliance != 0)
		{
			Game.M.country[selectedCountry].politics.entryLevel = 100;
			Game.M.country[selectedCountry].politics.loyalty = Game.M.country[selectedCountry].politics.alliance;
		}
		GUI.Box(new Rect(xp1 + xp1a, yp1 + ySpacer * 7f, 120f, ySpacer), "Moral | Max:", style);
		GUI.Box(new Rect(xp2 + xp2a, yp1 + ySpacer * 7f, 200f, ySpacer), string.Concat(Game.M.country[selectedCountry].politics.moral, " | ", Game.M.country[selectedCountry].politics.maxMoral));
		GUI.Box(new Rect(xp1 + xp1a, yp1 + ySpacer * 8f, 120f, ySpacer), "Break Point:", style);
		// A break point of -1 is shown as "Never", and the step control allows -1 to 10000.
		if (Game.M.country[selectedCountry].politics.moralBreak == -1)
		{
			GUI.Box(new Rect(xp3 + xp1a, yp1 + ySpacer * 8f, 50f, ySpacer), "Never");
		}
		else
		{
			GUI.Box(new Rect(xp3 + xp1a, yp1 + ySpacer * 8f, 50f, ySpacer), Game.M.country[selectedCountry].politics.moralBreak.ToString());
		}
		Game.M.country[selectedCountry].politics.moralBreak = GUIX.ButtonIncDec(Game.M.country[selectedCountry].politics.moralBreak, xp2 + xp2a, yp1 + ySpacer * 8f, true, -1, 10000);
		GUI.Box(new Rect(xp1 + xp1a, yp1 + ySpacer * 9f, 120f, ySpacer), "Influence pts:", style);
		GUI.Box(new Rect(xp3 + xp1a, yp1 + ySpacer * 9f, 50f, ySpacer), Game.M.country[selectedCountry].politics.diplomats.ToString());
		// Influence points are bounded by the global Game.M.maxDiplomats.
		Game.M.country[selectedCountry].politics.diplomats = GUIX.ButtonIncDec(Game.M.country[selectedCountry].politics.diplomats, xp2 + xp2a, yp1 + ySpacer * 9f, true, 0, Game.M.maxDiplomats);
		GUI.Box(new Rect(xp1 + xp1a, yp1 + ySpacer * 10f, 120f, ySpacer), "Influence:", style);
		GUI.Box(new Rect(xp3 + xp1a, yp1 + ySpacer * 10f, 100f, ySpacer), Game.M.country[selectedCountry].politics.diplomacyPower.ToString());
		Game.M.country[selectedCountry].politics.diplomacyPower = GUIX.ButtonIncDec(Game.M.country[selectedCountry].politics.diplomacyPower, xp2 + xp2a, yp1 + ySpacer * 10f, true, 0, 9);
		GUI.Box(new Rect(xp1 + xp1a, yp1 + ySpacer * 11f, 120f, ySpacer), "Change Name:", style);
		Game.M.country[selectedCountry].name = GUIX.TextFieldWithEnter(new Rect(xp2 + xp2a + 5f, yp1 + ySpacer * 11f, 100f, ySpacer), Game.M.country[selectedCountry].name, 25, SuperStyle.TextList);
		Game.M.country[selectedCountry].winterized = GUI.Toggle(new Rect(xp1 + xp1a, yp1 + ySpacer * 12f, 75f, 40f), Game.M.country[selectedCountry].winterized, "Winterized");
		Game.M.country[selectedCountry].cooperate = GUI.Toggle(new Rect(xp1 + xp1a + 80f, yp1 + ySpacer * 12f, 75f, 40f), Game.M.country[selectedCountry].cooperate, "Cooperate");
		// The button's label comes from MayTradeText, and each click moves the setting on through
		// MayTradeNext.
		if (GUI.Button(new Rect(xp1 + xp1a + 160f, yp1 + ySpacer * 12f, 75f, 20f), Game.M.country[selectedCountry].MayTradeText))
		{
			Game.M.country[selectedCountry].MayTradeNext();
		}
		// Only minor countries get the controller grids, which index diplomacyMajorPowers, so 0 is
		// "None".
		if (!Game.M.country[selectedCountry].IsMajorPower())
		{
			GUI.Box(new Rect(xp1 + xp1a, yp1 + ySpacer * 18f, 100f, ySpacer), "<b>Major Power ALLIED Controller:</b>", style);
			Game.M.country[selectedCountry].politics.majorControl = GUI.SelectionGrid(new Rect(xp1 + xp1a, yp1 + ySpacer * 19f, 350f, ySpacer * 3f), Game.M.country[selectedCountry].politics.majorControl, diplomacyMajorPowers, 4);
			GUI.Box(new Rect(xp1 + xp1a, yp1 + ySpacer * 23f, 100f, ySpacer), "<b>Change Control Of CONQUERED Minor To:</b>", style);
			controlChange = GUI.SelectionGrid(new Rect(xp1 + xp1a, yp1 + ySpacer * 24f, 350f, ySpacer * 3f), controlChange, diplomacyMajorPowers, 4);
			// Writes controlChange as the control of every tile the country owns and redraws each
			// tile's control map with that value.
			if (GUI.Button(new Rect(xp1 + xp1a, yp1 + ySpacer * 28f, 150f, ySpacer), "Set New Control"))
			{
				for (int k = 0; k < Game.M.mapWidth; k++)
				{
					for (int l = 0; l < Game.M.mapHeight; l++)
					{
						if (Game.M.map[k, l].owner == selectedCountry)
						{
							Game.M.map[k, l].control = controlChange;
							MapManager.ChangeSingle(MapManager.ControlMap, k, l, controlChange);
						}
					}
				}
			}
		}
		GUI.Box(new Rect(xp1, yp1 + ySpacer * 14f, 120f, ySpacer), "<b>Resources</b>:", style);
		GUI.Box(new Rect(xp1, yp1 + ySpacer * 15f, 120f, ySpacer), "Production Saved:", style);
		GUI.Box(new Rect(xp3, yp1 + ySpacer * 15f, 50f, ySpacer), string.Empty + Game.M.country[selectedCountry].PPSaved);
		Game.M.country[selectedCountry].PPSaved = GUIX.ButtonIncDec(Game.M.country[selectedCountry].PPSaved, xp2, yp1 + ySpacer * 15f, true, 0, 1000);
		GUI.Box(new Rect(xp1, yp1 + ySpacer * 16f, 120f, ySpacer), "Oil Saved:", style);
		GUI.Box(new Rect(xp3, yp1 + ySpacer * 16f, 50f, ySpacer), string.Empty + Game.M.country[selectedCountry].OPSaved);
		// Saved oil is bounded by the country's OilSilos value.
		Game.M.country[selectedCountry].OPSaved = GUIX.ButtonIncDec(Game.M.country[selectedCountry].OPSaved, xp2, yp1 + ySpacer * 16f, true, 0, Game.M.country[selectedCountry].OilSilos);
		GUI.Box(new Rect(xp1, yp1 + ySpacer * 17f, 120f, ySpacer), "Industrial Growth:", style);
		// Shown as "0." followed by the stored number: 5 displays "0.5%" and 25 displays "0.25%".
		// Steps run from 1 to 99.
		GUI.Box(new Rect(xp3, yp1 + ySpacer * 17f, 50f, ySpacer), "0." + Game.M.country[selectedCountry].industrialModifier + "%");
		Game.M.country[selectedCountry].industrialModifier = GUIX.ButtonIncDec(Game.M.country[selectedCountry].industrialModifier, xp2, yp1 + ySpacer * 17f, true, 1, 99);
		// Research centres exist only for major powers, and they are stored in Game.M.research
		// under the country index.
		if (Game.M.country[selectedCountry].IsMajorPower())
		{
			GUI.Box(new Rect(xp1, yp1 + ySpacer * 18f, 120f, ySpacer), "<i>Research Centers</i>", style);
			GUI.Box(new Rect(xp3, yp1 + ySpacer * 18f, 50f, ySpacer), string.Empty + Game.M.research[selectedCountry].centers);
			Game.M.research[selectedCountry].centers = GUIX.ButtonIncDec(Game.M.research[selectedCountry].centers, xp2, yp1 + ySpacer * 18f, true, 0, 100);
		}
		GUI.Box(new Rect(xp1, yp1 + ySpacer * 19f, 120f, ySpacer), "Shipyards:", style);
		// Shows total and used shipyards as "total/used", with the used count in red; transports
		// below use the same format.
		GUI.Box(new Rect(xp3, yp1 + ySpacer * 19f, 50f, ySpacer), string.Concat(string.Empty, Game.M.country[selectedCountry].shipyard, "/<color=red>", Game.M.country[selectedCountry].shipyardUsed, "</color>"));
		Game.M.country[selectedCountry].shipyard = GUIX.ButtonIncDec(Game.M.country[selectedCountry].shipyard, xp2, yp1 + ySpacer * 19f, true, 0, 1000);
		GUI.Box(new Rect(xp1, yp1 + ySpacer * 20f, 120f, ySpacer), "Depot Supply:", style);
		GUI.Box(new Rect(xp3, yp1 + ySpacer * 20f, 50f, ySpacer), string.Empty + Game.M.country[selectedCountry].lorries);
		Game.M.country[selectedCountry].lorries = GUIX.ButtonIncDec(Game.M.country[selectedCountry].lorries, xp2, yp1 + ySpacer * 20f, true, 0, 1000);
		GUI.Box(new Rect(xp1, yp1 + ySpacer * 21f, 120f, ySpacer), "Naval Supply:", style);
		GUI.Box(new Rect(xp3, yp1 + ySpacer * 21f, 50f, ySpacer), string.Empty + Game.M.country[selectedCountry].tankers);
		Game.M.country[selectedCountry].tankers = GUIX.ButtonIncDec(Game.M.country[selectedCountry].tankers, xp2, yp1 + ySpacer * 21f, true, 0, 1000);
		GUI.Box(new Rect(xp1, yp1 + ySpacer * 22f, 120f, ySpacer), "Transports:", style);
		GUI.Box(new Rect(xp3, yp1 + ySpacer * 22f, 50f, ySpacer), string.Concat(string.Empty, Game.M.country[selectedCountry].transports, "/<color=red>", Game.M.country[selectedCountry].transportsUsed, "</color>"));
		Game.M.country[selectedCountry].transports = GUIX.ButtonIncDec(Game.M.country[selectedCountry].transports, xp2, yp1 + ySpacer * 22f, true, 0, 1000);
		GUI.Box(new Rect(xp1, yp1 + ySpacer * 23f, 120f, ySpacer), "Landing Craft:", style);
		GUI.Box(new Rect(xp3, yp1 + ySpacer * 23f, 50f, ySpacer), string.Empty + Game.M.country[selectedCountry].amphibs);
		Game.M.country[selectedCountry].amphibs = GUIX.ButtonIncDec(Game.M.country[selectedCountry].amphibs, xp2, yp1 + ySpacer * 23f, true, 0, 1000);
		GUI.Box(new Rect(xp1, yp1 + ySpacer * 24f, 120f, ySpacer), "Air Transports:", style);
		GUI.Box(new Rect(xp3, yp1 + ySpacer * 24f, 50f, ySpacer), string.Empty + Game.M.country[selectedCountry].airTransports);
		Game.M.country[selectedCountry].airTransports = GUIX.ButtonIncDec(Game.M.country[selectedCountry].airTransports, xp2, yp1 + ySpacer * 24f, true, 0, 1000);
		GUI.Box(new Rect(xp1, yp1 + ySpacer * 25f, 120f, ySpacer), "Strategic Rail:", style);
		GUI.Box(new Rect(xp3, yp1 + ySpacer * 25f, 50f, ySpacer), string.Empty + Game.M.country[selectedCountry].rail);
		Game.M.country[selectedCountry].rail = GUIX.ButtonIncDec(Game.M.country[selectedCountry].rail, xp2, yp1 + ySpacer * 25f, true, 0, 1000);
		GUI.Box(new Rect(xp1, yp1 + ySpacer * 26f, 120f, ySpacer), "Merchant Marine:", style);
		GUI.Box(new Rect(xp3, yp1 + ySpacer * 26f, 50f, ySpacer), string.Empty + Game.M.country[selectedCountry].merchantMarine);
		Game.M.country[selectedCountry].merchantMarine = GUIX.ButtonIncDec(Game.M.country[selectedCountry].merchantMarine, xp2, yp1 + ySpacer * 26f, true, 0, 1000);
		GUI.Box(new Rect(xp1, yp1 + ySpacer * 27f, 120f, ySpacer), "Scortched Earth:", style);
		GUIX.ToggleWithText(new Rect(xp2, yp1 + ySpacer * 27f, 40f, ySpacer), ref Game.M.country[selectedCountry].scortchedEarth, "Yes", "No");
		// HQ size indexes SizeWordName and steps from 1 to 8.
		GUI.Box(new Rect(xp1, yp1 + ySpacer * 29f, 120f, ySpacer), "HQ Size:" + Game.M.kind.SizeWordName[Game.M.country[selectedCountry].hqSize], style);
		Game.M.country[selectedCountry].hqSize = GUIX.ButtonIncDec(Game.M.country[selectedCountry].hqSize, xp2, yp1 + ySpacer * 29f, true, 1, 8);
		GUI.Box(new Rect(xp1, yp1 + ySpacer * 30f, 120f, ySpacer), "Land Def. Exp", style);
		GUI.Box(new Rect(xp3, yp1 + ySpacer * 30f, 50f, ySpacer), Game.M.country[selectedCountry].landTraining + "%");
		// Each defensive experience value is a percent from 10 to 100.
		Game.M.country[selectedCountry].landTraining = GUIX.ButtonIncDec(Game.M.country[selectedCountry].landTraining, xp2, yp1 + ySpacer * 30f, true, 10, 100);
		GUI.Box(new Rect(xp1, yp1 + ySpacer * 31f, 120f, ySpacer), "Air Def. Exp", style);
		GUI.Box(new Rect(xp3, yp1 + ySpacer * 31f, 50f, ySpacer), Game.M.country[selectedCountry].airTraining + "%");
		Game.M.country[selectedCountry].airTraining = GUIX.ButtonIncDec(Game.M.country[selectedCountry].airTraining, xp2, yp1 + ySpacer * 31f, true, 10, 100);
		GUI.Box(new Rect(xp1, yp1 + ySpacer * 32f, 120f, ySpacer), "Naval Def. Exp", style);
		GUI.Box(new Rect(xp3, yp1 + ySpacer * 32f, 50f, ySpacer), Game.M.country[selectedCountry].navalTraining + "%");
		Game.M.country[selectedCountry].navalTraining = GUIX.ButtonIncDec(Game.M.country[selectedCountry].navalTraining, xp2, yp1 + ySpacer * 32f, true, 10, 100);
		// Victory thresholds, strategy mode and technology are edited only for major powers.
		if (Game.M.country[selectedCountry].IsMajorPower())
		{
			GUI.Box(new Rect(xp1, yp1 + ySpacer * 34f, 120f, ySpacer), "<b>Victory Conditions</b>:", style);
			GUI.Box(new Rect(xp1, yp1 + ySpacer * 35f, 120f, ySpacer), "Major Victory", style);
			GUI.Box(new Rect(xp3, yp1 + ySpacer * 35f, 50f, ySpacer), Game.M.victory[selectedCountry].major.ToString());
			Game.M.victory[selectedCountry].major = GUIX.ButtonIncDec(Game.M.victory[selectedCountry].major, xp2, yp1 + ySpacer * 35f, true, 0, 10000);
			GUI.Box(new Rect(xp1, yp1 + ySpacer * 36f, 120f, ySpacer), "Minor Victory", style);
			GUI.Box(new Rect(xp3, yp1 + ySpacer * 36f, 50f, ySpacer), Game.M.victory[selectedCountry].minor.ToString());
			Game.M.victory[selectedCountry].minor = GUIX.ButtonIncDec(Game.M.victory[selectedCountry].minor, xp2, yp1 + ySpacer * 36f, true, 0, 10000);
			GUI.Box(new Rect(xp1, yp1 + ySpacer * 37f, 120f, ySpacer), "Current Victory Pts", style);
			GUI.Box(new Rect(xp3, yp1 + ySpacer * 37f, 50f, ySpacer), Game.M.victory[selectedCountry].victoryPoints.ToString());
			Game.M.victory[selectedCountry].victoryPoints = GUIX.ButtonIncDec(Game.M.victory[selectedCountry].victoryPoints, xp2, yp1 + ySpacer * 37f, true, 0, 10000);
			GUI.Box(new Rect(xp1, yp1 + ySpacer * 38f, 120f, ySpacer), "Strategy", style);
			// WinMode 0 reads "Offensive" and 1 reads "Defensive".
			Game.M.strategy[selectedCountry].WinMode = GUIX.ButtonIncDec(Game.M.strategy[selectedCountry].WinMode, xp2, yp1 + ySpacer * 38f, true, 0, 1);
			if (Game.M.strategy[selectedCountry].WinMode == 0)
			{
				GUI.Box(new Rect(xp3, yp1 + ySpacer * 38f, 75f, ySpacer), "Offensive");
			}
			else
			{
				GUI.Box(new Rect(xp3, yp1 + ySpacer * 38f, 75f, ySpacer), "Defensive");
			}
			// The technology total is the research centres plus column 2 of every field: centres 3
			// with fields 2, 0 and 5 give 10.
			int num2 = Game.M.research[selectedCountry].centers;
			for (int m = 0; m < Game.M.research[selectedCountry].field.GetLength(0); m++)
			{
				num2 += Game.M.research[selectedCountry].field[m, 2];
			}
			GUI.Box(new Rect(xp1 + xp1a, yp1 + ySpacer * 14f, 120f, ySpacer), "<b>Technology:</b>  total: " + num2, style);
			for (int n = 0; n < Game.M.research[selectedCountry].field.GetLength(0); n++)
			{
				GUI.Box(new Rect(xp1 + xp1a, yp1 + ySpacer * (float)(n + 15), 120f, ySpacer), Game.M.researchNames[n], style);
				GUI.Box(new Rect(xp3 + xp1a, yp1 + ySpacer * (float)(n + 15), 50f, ySpacer), "'" + Game.M.research[selectedCountry].TextLevel2Digit(n) + "'");
				// Column 0 of each field is its level, 0 to 6, and column 2 is a second per-field
				// count, 0 to 100, that also goes into the total above.
				Game.M.research[selectedCountry].field[n, 0] = GUIX.ButtonIncDec(Game.M.research[selectedCountry].field[n, 0], xp2 + xp2a, yp1 + ySpacer * (float)(n + 15), true, 0, 6);
				GUI.Box(new Rect(xp3 + xp1a + 80f, yp1 + ySpacer * (float)(n + 15), 50f, ySpacer), Game.M.research[selectedCountry].field[n, 2].ToString());
				Game.M.research[selectedCountry].field[n, 2] = GUIX.ButtonIncDec(Game.M.research[selectedCountry].field[n, 2], xp2 + xp2a + 80f, yp1 + ySpacer * (float)(n + 15), true, 0, 100);
			}
		}
		else
		{
			// For minors a note replaces the technology block, since this page gives them no
			// research to edit.
			GUI.Box(new Rect(xp1 + xp1a, yp1 + ySpacer * 14f, 120f, ySpacer * 2f), "<b>Technology</b>:\nMinor's use their controllers", style);
		}
		// Partisan settings are drawn for every active country, major or minor.
		GUI.Box(new Rect(xp1 + xp1a, yp1 + ySpacer * 35f, 120f, ySpacer), "Partisan Chance", style);
		GUI.Box(new Rect(xp3 + xp1a, yp1 + ySpacer * 35f, 50f, ySpacer), Game.M.country[selectedCountry].partisanChance + "%");
		Game.M.country[selectedCountry].partisanChance = GUIX.ButtonIncDec(Game.M.country[selectedCountry].partisanChance, xp2 + xp2a, yp1 + ySpacer * 35f, true, 0, 100);
		GUI.Box(new Rect(xp1 + xp1a, yp1 + ySpacer * 36f, 120f, ySpacer), "Partisan Tries", style);
		GUI.Box(new Rect(xp3 + xp1a, yp1 + ySpacer * 36f, 50f, ySpacer), Game.M.country[selectedCountry].partisanTries.ToString());
		Game.M.country[selectedCountry].partisanTries = GUIX.ButtonIncDec(Game.M.country[selectedCountry].partisanTries, xp2 + xp2a, yp1 + ySpacer * 36f, true, 0, 100);
	}

	/// <summary>
	/// Edits the A.I. strategy data of a major power across three sub-tabs: research investment
	/// caps, the advancement chosen per unit kind, and build priorities. Minors draw nothing here.
	/// </summary>
	private void AIModifiers()
	{
		if (!Game.M.country[selectedCountry].IsMajorPower())
		{
			return;
		}
		selectionTab = GUI.Toolbar(new Rect(xp1, yp1 + ySpacer * 4f, 450f, ySpacer), selectionTab, selectionTabText);
		if (selectionTab == 0)
		{
			GUI.Box(new Rect(xp1, yp1 + ySpacer * 6f, 200f, ySpacer), "<b>Max Investment in Advancements</b>", style);
			for (int i = 0; i < Game.M.researchNames.Length; i++)
			{
				GUI.Box(new Rect(xp1, yp1 + ySpacer * (float)(i + 7), 120f, ySpacer), Game.M.researchNames[i], style);
				// Caps run from 0 to the global Game.M.researchMaxInvestment, one per research
				// name.
				Game.M.research[selectedCountry].AIMaxInvestment[i] = GUIX.ButtonIncDec(Game.M.research[selectedCountry].AIMaxInvestment[i], xp2, yp1 + ySpacer * (float)(i + 7), true, 0, Game.M.researchMaxInvestment);
				GUI.Box(new Rect(xp3, yp1 + ySpacer * (float)(i + 7), 120f, ySpacer), Game.M.research[selectedCountry].AIMaxInvestment[i].ToString(), style);
			}
		}
		if (selectionTab == 1)
		{
			GUI.Box(new Rect(xp1 + 140f, yp1 + ySpacer * 6f, 120f, ySpacer), "<b>Offensive</b>");
			GUI.Box(new Rect(xp1 + 330f, yp1 + ySpacer * 6f, 120f, ySpacer), "<b>Defensive</b>");
			for (int j = 0; j < Game.M.kind.Name.Length; j++)
			{
				GUI.Box(new Rect(xp1, yp1 + ySpacer * (float)(j + 7), 120f, ySpacer), Game.M.kind.Name[j], style);
				// The label is the research name returned by KindTechOffense(j); the step control
				// beside it edits the raw value kindTech[0, j], and row 1 holds the defensive
				// value.
				GUI.Box(new Rect(xp1 + 140f, yp1 + ySpacer * (float)(j + 7), 175f, ySpacer), Game.M.researchNames[Game.M.strategy[selectedCountry].KindTechOffense(j)]);
				Game.M.strategy[selectedCountry].kindTech[0, j] = GUIX.ButtonIncDec(Game.M.strategy[selectedCountry].kindTech[0, j], xp1 + 260f, yp1 + ySpacer * (float)(j + 7), true, 0, 1000);
				GUI.Box(new Rect(xp1 + 330f, yp1 + ySpacer * (float)(j + 7), 175f, ySpacer), Game.M.researchNames[Game.M.strategy[selectedCountry].KindTechDefense(j)]);
				Game.M.strategy[selectedCountry].kindTech[1, j] = GUIX.ButtonIncDec(Game.M.strategy[selectedCountry].kindTech[1, j], xp1 + 450f, yp1 + ySpacer * (float)(j + 7), true, 0, 1000);
			}
			// Copies this country's offensive and defensive choice for every unit kind to
			// countries 1 to maxCountries-1, the selected one included, through the two-argument
			// setters.
			if (GUI.Button(new Rect(xp1 + 120f, 700f, 250f, ySpacer), "Apply To All Powers"))
			{
				for (int k = 1; k < Game.M.maxCountries; k++)
				{
					for (int l = 0; l < Game.M.strategy[k].kindTech.GetLength(1); l++)
					{
						Game.M.strategy[k].KindTechOffense(l, Game.M.strategy[selectedCountry].KindTechOffense(l));
						Game.M.strategy[k].KindTechDefense(l, Game.M.strategy[selectedCountry].KindTechDefense(l));
					}
				}
			}
		}
		if (selectionTab == 2)
		{
			GUI.Box(new Rect(xp1, yp1 + ySpacer * 6f, 200f, ySpacer), "<b>Build Priority</b>", style);
			// One priority per unit kind up to PriorityCount, each 0 to 100 and labelled by
			// Game.M.kind.Name.
			for (int m = 0; m < Game.M.strategy[selectedCountry].PriorityCount; m++)
			{
				GUI.Box(new Rect(xp1, yp1 + ySpacer * (float)(m + 7), 120f, ySpacer), Game.M.kind.Name[m], style);
				Game.M.strategy[selectedCountry].priority[m] = GUIX.ButtonIncDec(Game.M.strategy[selectedCountry].priority[m], xp2, yp1 + ySpacer * (float)(m + 7), true, 0, 100);
				GUI.Box(new Rect(xp3, yp1 + ySpacer * (float)(m + 7), 120f, ySpacer), Game.M.strategy[selectedCountry].priority[m] + "%", style);
			}
			GUI.Box(new Rect(xp1 + 225f, yp1 + ySpacer * 6f, 200f, ySpacer), "<b>Support</b>", style);
			GUI.Box(new Rect(xp1 + 225f, yp1 + ySpacer * 7f, 120f, ySpacer), "Support Build Chance", style);
			// The overall chance of building support, followed by one weight per construction type
			// up to PrioritySupportCount.
			Game.M.strategy[selectedCountry].prioritySupportChance = GUIX.ButtonIncDec(Game.M.strategy[selectedCountry].prioritySupportChance, xp2 + 225f, yp1 + ySpacer * 7f, true, 0, 100);
			GUI.Box(new Rect(xp3 + 225f, yp1 + ySpacer * 7f, 120f, ySpacer), Game.M.strategy[selectedCountry].prioritySupportChance + "%", style);
			for (int n = 0; n < Game.M.strategy[selectedCountry].PrioritySupportCount; n++)
			{
				GUI.Box(new Rect(xp1 + 225f, yp1 + ySpacer * (float)(n + 9), 120f, ySpacer), Game.M.kind.constructionName[n], style);
				Game.M.strategy[selectedCountry].prioritySupport[n] = GUIX.ButtonIncDec(Game.M.strategy[selectedCountry].prioritySupport[n], xp2 + 225f, yp1 + ySpacer * (float)(n + 9), true, 0, 100);
				GUI.Box(new Rect(xp3 + 225f, yp1 + ySpacer * (float)(n + 9), 120f, ySpacer), Game.M.strategy[selectedCountry].prioritySupport[n] + "%", style);
			}
			GUI.Box(new Rect(xp1, yp1 + ySpacer * 30f, 200f, 60f), "<i>The A.I. automatically handles building of support units when needed.\nIt is recommended not to script in most support items for the A.I.</i>", style);
		}
	}

	/// <summary>
	/// Edits the per-country spec table Game.M.kind.specs for one unit kind. Index 0 is shown but
	/// not editable, 1 to 13 are small stats, 14 to 17 are larger values and 18 is the
	/// build-availability flag.
	/// </summary>
	private void EditUnitStats()
	{
		int num = 0;
		// Reset copies default specs 0 to 17 only, so availability (spec 18) keeps its value.
		if (GUI.Button(new Rect(xp3 + 50f, yp1 + ySpacer * 5f, 170f, 20f), "Reset Unit Default Stats"))
		{
			for (int i = 0; i < 18; i++)
			{
				Game.M.kind.specs[selectedCountry, unitTypeSelected, i] = Game.M.kind.defaultSpecs[unitTypeSelected, i];
			}
		}
		// Copies the whole third dimension of the spec table, availability included, to every
		// country from index 0 up.
		if (GUI.Button(new Rect(xp3 + 50f, yp1 + ySpacer * 6f, 170f, 20f), "Set Unit All Countries"))
		{
			for (int j = 0; j < Game.M.maxCountries; j++)
			{
				for (int k = 0; k < Game.M.kind.specs.GetLength(2); k++)
				{
					Game.M.kind.specs[j, unitTypeSelected, k] = Game.M.kind.specs[selectedCountry, unitTypeSelected, k];
				}
			}
		}
		GUI.Box(new Rect(xp1, yp1 + ySpacer * 5f, 120f, ySpacer), Game.M.kind.Name[unitTypeSelected] + ":", style);
		unitTypeSelected = GUIX.ButtonIncDec(unitTypeSelected, xp2, yp1 + ySpacer * 5f, true, 0, Game.M.kind.Name.Length - 1);
		// The step control and the grid both write the kind, and the grid runs second, so a click
		// on it decides the value for the pass.
		unitTypeSelected = GUI.SelectionGrid(new Rect(xp1, yp1 + ySpacer * 30f, 550f, 150f), unitTypeSelected, Game.M.kind.Name, 4);
		GUI.Box(new Rect(xp1, yp1 + ySpacer * 7f, 120f, ySpacer), "<b>Attribute</b>", style);
		// num rises in step with l, so row l sits at yp1 + ySpacer * (l + 8).
		for (int l = 0; l < 18; l++)
		{
			GUI.Box(new Rect(xp1, yp1 + ySpacer * (float)(num + 8), 120f, ySpacer), Game.M.kind.statName[l] + ":", style);
			GUI.Box(new Rect(xp3, yp1 + ySpacer * (float)(num + 8), 40f, ySpacer), string.Empty + Game.M.kind.Specs(selectedCountry, unitTypeSelected, l));
			// Kinds of branch 2 allow 0 to 10 for stats 1 to 13, and the others allow 0 to 2; stat
			// 0 has no control.
			if (Game.M.kind.Branch[unitTypeSelected] == 2)
			{
				if (l > 0 && l < 14)
				{
					Game.M.kind.specs[selectedCountry, unitTypeSelected, l] = GUIX.ButtonIncDec(Game.M.kind.Specs(selectedCountry, unitTypeSelected, l), xp2, yp1 + ySpacer * (float)(num + 8), true, 0, 10);
				}
			}
			else if (l > 0 && l < 14)
			{
				Game.M.kind.specs[selectedCountry, unitTypeSelected, l] = GUIX.ButtonIncDec(Game.M.kind.Specs(selectedCountry, unitTypeSelected, l), xp2, yp1 + ySpacer * (float)(num + 8), true, 0, 2);
			}
			// Stats 14 to 17 allow 0 to 1000 whatever the branch.
			if (l >= 14)
			{
				Game.M.kind.specs[selectedCountry, unitTypeSelected, l] = GUIX.ButtonIncDec(Game.M.kind.Specs(selectedCountry, unitTypeSelected, l), xp2, yp1 + ySpacer * (float)(num + 8), true, 0, 1000);
			}
			// Copies just this one stat of this kind to every country.
			if (GUI.Button(new Rect(xp3 + 50f, yp1 + ySpacer * (float)(num + 8), 120f, ySpacer), "Set All Countries"))
			{
				for (int m = 0; m < Game.M.maxCountries; m++)
				{
					Game.M.kind.specs[m, unitTypeSelected, l] = Game.M.kind.specs[selectedCountry, unitTypeSelected, l];
				}
			}
			num++;
		}
		GUI.Box(new Rect(xp1, yp1 + ySpacer * 26f, 50f, ySpacer), "Available for build:", style);
		Game.M.kind.specs[selectedCountry, unitTypeSelected, 18] = GUI.Toolbar(new Rect(xp2, yp1 + ySpacer * 26f, 80f, ySpacer), Game.M.kind.Specs(selectedCountry, unitTypeSelected, 18), noYes);
		GUI.Box(new Rect(xp1, yp1 + ySpacer * 27f, 125f, ySpacer), "A.I. Build Priority: ");
		// Also edits the A.I. build priority for this kind, the same array as the Build Priority
		// sub-tab.
		Game.M.strategy[selectedCountry].priority[unitTypeSelected] = GUIX.ButtonIncDec(Game.M.strategy[selectedCountry].priority[unitTypeSelected], xp2, yp1 + ySpacer * 27f, true, 0, 100);
		GUI.Box(new Rect(xp3, yp1 + ySpacer * 27f, 40f, ySpacer), Utility.String(Game.M.strategy[selectedCountry].priority[unitTypeSelected].ToString(), "%"));
	}

	/// <summary>
	/// Unit Build tab: picks a kind, manages that kind's name pool and the queue date, sets health,
	/// experience, effectiveness, advancement and general, and adds to or deletes from the
	/// country's build queue. The frame it builds each pass is also what Update's left click places
	/// on the map.
	/// </summary>
	private void CreateUnits()
	{
		ySpacer = 20f;
		// Narrows the mouse area for map clicks, so clicks over this panel do not place units.
		Mouse.ChangeBorders(600f, Screen.width, Screen.height - 90, 155f);
		GUI.Box(new Rect(xPosition, yp1 + ySpacer * 2f, 100f, 25f), "Unit");
		GUI.Box(new Rect(xPosition + 300f, yp1 + ySpacer * 2f, 100f, 25f), "Unit");
		// Rebuilt every pass from the current kind and country, using the research level of the
		// country's controller in the kind's first tech category, plus the chosen technologyLevel.
		// Health scaling therefore always starts from a fresh frame.
		landAirSea = UnitFactory.Info(unitKindSelected, selectedCountry, Game.M.research[Game.M.country[selectedCountry].Controller].field[Game.M.kind.TechCategory(unitKindSelected, 0), 0], technologyLevel, 0);
		int num = unitKindSelected;
		scrollPositionUnit = GUIX.BeginScrollView(new Rect(xPosition, yp1 + ySpacer * 3f, 215f, 140f), scrollPositionUnit, new Rect(0f, 0f, 215f, bH * (float)Game.M.kind.Name.Length), false, true);
		unitKindSelected = GUI.SelectionGrid(new Rect(0f, 0f, 200f, bH * (float)Game.M.kind.Name.Length), unitKindSelected, Game.M.kind.Name, 1, SuperStyle.TextList);
		GUIX.EndScrollView();
		// A new kind has a different name pool, so the name list scrolls back to the top.
		if (unitKindSelected != num)
		{
			scrollPositionName = Vector2.zero;
		}
		// Names are copied to an array for the grid; the list itself is edited below.
		string[] array = Game.M.unitNames[selectedCountry, unitKindSelected].ToArray();
		enteredNameScrollBar = GUIX.ScrollViewAutoSize(ref enteredNameScrollHeight, 140f, bH, array.Length);
		scrollPositionName = GUIX.BeginScrollView(new Rect(xPosition + 300f, yp1 + ySpacer * 3f, 215f, 140f), scrollPositionName, new Rect(0f, 0f, 215f, bH * (float)array.Length), false, enteredNameScrollBar);
		nameSelected = GUI.SelectionGrid(new Rect(0f, 0f, 200f, enteredNameScrollHeight), nameSelected, array, 1, SuperStyle.TextList);
		// nameSelected returns to 0 when it runs past a shorter list, for example after a removal.
		if (nameSelected > array.Length - 1)
		{
			nameSelected = 0;
		}
		GUIX.EndScrollView();
		enteredName = GUI.TextArea(new Rect(320f, yp1 + ySpacer * 12f + 10f, 200f, bH), enteredName, 25, SuperStyle.TextList);
		// Pressing return inside the text area adds the name with the return stripped and clears
		// the field.
		if (Utility.ContainsReturn(enteredName) && enteredName.Length > 0)
		{
			Game.M.unitNames[selectedCountry, unitKindSelected].Add(Utility.RemoveReturn(enteredName));
			enteredName = string.Empty;
		}
		if (GUI.Button(new Rect(320f, yp1 + ySpacer * 13f + 10f, 100f, bH), "Add Name") && enteredName.Length > 0)
		{
			Game.M.unitNames[selectedCountry, unitKindSelected].Add(enteredName);
			enteredName = string.Empty;
		}
		// Removes the highlighted name from the pool; nothing happens when the pool is empty.
		if (GUI.Button(new Rect(420f, yp1 + ySpacer * 13f + 10f, 100f, bH), "Remove Name") && array.Length > 0)
		{
			Game.M.unitNames[selectedCountry, unitKindSelected].RemoveAt(nameSelected);
		}
		if (GUI.Button(new Rect(520f, yp1 + ySpacer * 12f + 10f, 25f, bH), "X"))
		{
			enteredName = string.Empty;
		}
		addEmptyNameToMap = GUI.Toggle(new Rect(xPosition + bW * 3.7f, yp1 + ySpacer * 10f + 10f, 150f, bH), addEmptyNameToMap, "Add Blank Name Unit to Map");
		// Day, month and year are stepped separately on copies and written back only if the
		// combination is a valid date. 31 with month 2 is rejected, and the previous date is kept.
		int year = queueDateTime.Year;
		int month = queueDateTime.Month;
		int day = queueDateTime.Day;
		GUI.Box(new Rect(xPosition, yp1 + ySpacer * 12f + 10f, 250f, 20f), "<b>Build Queue Date:</b> ");
		GUI.Box(new Rect(xPosition + bW * 1.85f, yp1 + ySpacer * 12f + 10f, 250f, 20f), queueDateTime.ToString("yyyy   MM    dd"));
		day = GUIX.ButtonIncDec(day, xPosition + 220f, yp1 + ySpacer * 13f + 10f, false, 1, 31);
		month = GUIX.ButtonIncDec(month, xPosition + 190f, yp1 + ySpacer * 13f + 10f, false, 1, 12);
		year = GUIX.ButtonIncDec(year, xPosition + 150f, yp1 + ySpacer * 13f + 10f, false, 1900, 2000);
		if (Utility.IsDateTime(month + "/" + day + "/" + year))
		{
			queueDateTime = new DateTime(year, month, day);
		}
		// Branch 4 kinds get no health, experience, effectiveness, advancement or general
		// controls.
		if (Game.M.kind.Branch[unitKindSelected] < 4)
		{
			GUI.Box(new Rect(xPosition, yp1 + ySpacer * 15f, 150f, bH), "<b>Health:</b>");
			healthBar = GUI.Toolbar(new Rect(xPosition, yp1 + ySpacer * 16f, 280f, 25f), healthBar, toolbarHealthString);
			GUI.Box(new Rect(xPosition, yp1 + ySpacer * 18f, 150f, bH), "<b>Experience:</b>");
			experienceBar = GUI.SelectionGrid(new Rect(xPosition, yp1 + ySpacer * 19f, 280f, 50f), experienceBar, toolbarExperienceString, 7);
			GUI.Box(new Rect(xPosition, yp1 + ySpacer * 22f, 150f, bH), "<b>Effectiveness:</b>");
			effectivenessBar = GUI.Toolbar(new Rect(xPosition, yp1 + ySpacer * 23f, 280f, 25f), effectivenessBar, toolbarEffectivenessString);
			// A kind that lacks the chosen advancement falls back to its first valid one before
			// the label is drawn.
			if (!Game.M.kind.HasTech(unitKindSelected, technology))
			{
				technology = Game.M.kind.Select1stTechIfChoiseInvalid(unitKindSelected);
			}
			GUI.Box(new Rect(xPosition, yp1 + ySpacer * 25f, 300f, bH), "<b>Advancement:</b> " + Game.M.researchNames[technology]);
			technology = GUIX.ButtonIncDec(technology, xPosition, yp1 + ySpacer * 26f, true, 0, Game.M.researchNames.Length - 1);
			GUI.Box(new Rect(xPosition, yp1 + ySpacer * 28f, 150f, bH), "<b>Year:</b> " + (Game.M.researchStartYear + technologyLevel));
			technologyLevel = GUI.Toolbar(new Rect(xPosition, yp1 + ySpacer * 29f, 280f, 25f), technologyLevel, techlevelText);
			// Only kind 0 offers a general. The index is first pulled back to the last general
			// when the list got shorter.
			if (unitKindSelected == 0)
			{
				if (general >= Game.M.general[selectedCountry].Count)
				{
					general = Game.M.general[selectedCountry].Count - 1;
				}
				string text = string.Empty;
				// Unavailable generals are marked in red as already on the map; the choice is
				// still allowed.
				if (!Game.M.general[selectedCountry][general].available)
				{
					text = " <color=red>**ON MAP ALREADY**</color>";
				}
				GUI.Box(new Rect(xPosition, yp1 + ySpacer * 31f, 400f, 100f), Utility.String("<b>General:</b> ", Game.M.general[selectedCountry][general].name, "  ", Game.M.general[selectedCountry][general].combat.ToString(), "-", Game.M.general[selectedCountry][general].mobility.ToString(), "-", Game.M.general[selectedCountry][general].tenacity.ToString(), text));
				general = GUIX.ButtonIncDec(general, xPosition, yp1 + ySpacer * 32f, true, 0, Game.M.general[selectedCountry].Count - 1);
			}
		}
		GUI.Box(new Rect(320f, yp1 + ySpacer * 15f, 90f, bH), "<b>Build Queue</b>:");
		// Reserve fills the frame from the toolbars and uses build time 99999, where Add uses the
		// day count to the queue date.
		if (GUI.Button(new Rect(320f, yp1 + ySpacer * 16f, 70f, bH), new GUIContent("Reserve", "Add unit to queue as a reserve unit")))
		{
			// Health is scaled on the frame built this pass: health 8 at 75% gives 8 * 75 / 100 =
			// 6.
			landAirSea.health = landAirSea.health * toolbarPortionRatio[healthBar] / 100;
			landAirSea.supplies = supplyBar;
			landAirSea.experience = toolbarExperienceRatio[experienceBar];
			landAirSea.suppression = toolbarEffectivenessRatio[effectivenessBar];
			landAirSea.techField = technology;
			landAirSea.techLevel = technologyLevel;
			landAirSea.general = general;
			landAirSea.buildTime = 99999;
			// With names in the pool, the selected one names the unit and leaves the pool.
			// Otherwise the kind's name is used.
			if (Game.M.unitNames[selectedCountry, unitKindSelected].Count > 0)
			{
				Game.M.buildQueue[selectedCountry].Add(UnitFactory.ProduceMilitaryUnit(selectedCountry, landAirSea, Game.M.unitNames[selectedCountry, unitKindSelected][nameSelected]));
				Game.M.unitNames[selectedCountry, unitKindSelected].RemoveAt(nameSelected);
			}
			else if (Game.M.kind.Branch[unitKindSelected] == 4)
			{
				Game.M.buildQueue[selectedCountry].Add(UnitFactory.ProduceMilitaryUnit(selectedCountry, landAirSea, Game.M.kind.Name[unitKindSelected]));
			}
			else
			{
				Game.M.buildQueue[selectedCountry].Add(UnitFactory.ProduceMilitaryUnit(selectedCountry, landAirSea, Game.M.kind.Name[unitKindSelected]));
			}
			// nameSelected goes back to 0 because the removal shortened the list.
			nameSelected = 0;
		}
		// Same steps as Reserve apart from build time.
		if (GUI.Button(new Rect(390f, yp1 + ySpacer * 16f, 70f, bH), new GUIContent("Add", "Add unit to queue at the queue date")))
		{
			landAirSea.health = landAirSea.health * toolbarPortionRatio[healthBar] / 100;
			landAirSea.supplies = supplyBar;
			landAirSea.experience = toolbarExperienceRatio[experienceBar];
			landAirSea.suppression = toolbarEffectivenessRatio[effectivenessBar];
			landAirSea.techField = technology;
			landAirSea.techLevel = technologyLevel;
			landAirSea.general = general;
			// Build time is the whole number of days from the current game date to the queue date.
			// A queue date in the past gives a negative value.
			// This is only the day count. The calendar date itself is not stored on the unit.
			landAirSea.buildTime = queueDateTime.Subtract(Game.M.gameNowDate).Days;
			if (Game.M.unitNames[selectedCountry, unitKindSelected].Count > 0)
			{
				Game.M.buildQueue[selectedCountry].Add(UnitFactory.ProduceMilitaryUnit(selectedCountry, landAirSea, Game.M.unitNames[selectedCountry, unitKindSelected][nameSelected]));
				Game.M.unitNames[selectedCountry, unitKindSelected].RemoveAt(nameSelected);
			}
			else if (Game.M.kind.Branch[unitKindSelected] == 4)
			{
				Game.M.buildQueue[selectedCountry].Add(UnitFactory.ProduceMilitaryUnit(selectedCountry, landAirSea, Game.M.kind.Name[unitKindSelected]));
			}
			else
			{
				Game.M.buildQueue[selectedCountry].Add(UnitFactory.ProduceMilitaryUnit(selectedCountry, landAirSea, Game.M.kind.Name[unitKindSelected]));
			}
			nameSelected = 0;
		}
		// Delete shows only for a non-empty queue. A named unit's name goes back to its kind's
		// pool, and the pool is re-sorted before the entry is removed.
		if (Game.M.buildQueue[selectedCountry].Count > 0 && GUI.Button(new Rect(460f, yp1 + ySpacer * 16f, 70f, bH), "Delete"))
		{
			if (Game.M.buildQueue[selectedCountry][queueSelect].name != string.Empty)
			{
				Game.M.unitNames[selectedCountry, Game.M.buildQueue[selectedCountry][queueSelect].kind].Add(Game.M.buildQueue[selectedCountry][queueSelect].name);
			}
			Game.M.unitNames[selectedCountry, Game.M.buildQueue[selectedCountry][queueSelect].kind].Sort();
			Game.M.buildQueue[selectedCountry].RemoveAt(queueSelect);
			queueSelect = 0;
		}
		// The queue view is 180 pixels high, 210 less 30, with 20 per row. An empty queue reserves
		// three rows (60), and content of 210 or more turns the scrollbar on: 12 entries give 240
		// and a scrollbar.
		float num2 = 20f;
		float num3 = 210f;
		float num4 = 210f;
		bool needScrollbar = true;
		string[] array2 = DeploymentQueue.OrderEditor(selectedCountry);
		float num5 = (float)array2.Length * num2;
		if (array2.Length == 0)
		{
			num5 = num2 * 3f;
		}
		if (num5 < num3)
		{
			needScrollbar = false;
		}
		else
		{
			num4 = num5;
		}
		scrollPositionQueue = GUIX.BeginScrollView(new Rect(320f, yp1 + ySpacer * 17f, 265f, num3 - 30f), scrollPositionQueue, new Rect(0f, 0f, 265f, num4), false, needScrollbar);
		queueSelect = GUI.SelectionGrid(new Rect(0f, 0f, 250f, num5), queueSelect, array2, 1, SuperStyle.TextList);
		GUIX.EndScrollView();
		// A selection past the end of the queue (after a Delete, or another country's shorter
		// queue) goes back to the first row.
		if (queueSelect >= Game.M.buildQueue[selectedCountry].Count)
		{
			queueSelect = 0;
		}
		// The grid is drawn even when empty, so the label sits on top of it.
		if (array2.Length == 0)
		{
			GUI.Label(new Rect(320f, yp1 + ySpacer * 17f, 170f, num2), "No Units in Queue", SuperStyle.TextList);
		}
	}

	/// <summary>
	/// Called from Update on a left click. It places the frame built on the last Unit Build pass at
	/// the mouse tile, branching on the kind's branch: 2 land, 1 naval, 3 air. Each branch checks
	/// Hex.CanPlaceUnitEditor first and resets the frame after a placement.
	/// </summary>
	private void AddUnitToMap()
	{
		// Nothing is placed while units are toggled off on the map.
		if (!Game.M.toggleUnits[0])
		{
			MessageManager.SendGUIMessage("Toggle units on before placing them on the map.");
		}
		else
		{
			// Land units take the same toolbar values as the queue buttons before they are
			// produced.
			if (Game.M.kind.Branch[landAirSea.kind] == 2 && Hex.CanPlaceUnitEditor(Mouse.X, Mouse.Y, 2, selectedCountry))
			{
				landAirSea.health = landAirSea.health * toolbarPortionRatio[healthBar] / 100;
				landAirSea.supplies = supplyBar;
				landAirSea.experience = toolbarExperienceRatio[experienceBar];
				landAirSea.suppression = toolbarEffectivenessRatio[effectivenessBar];
				landAirSea.techField = technology;
				landAirSea.techLevel = technologyLevel;
				landAirSea.general = general;
				// On open water, not coast, a land unit boards the naval group and only if
				// transports are free. Coast tiles go to the land slot below.
				if (Game.M.map[Mouse.X, Mouse.Y].IsWater() && !Game.M.map[Mouse.X, Mouse.Y].IsCoast())
				{
					if (Game.M.country[selectedCountry].HasAvailableTransports)
					{
						Game.M.map[Mouse.X, Mouse.Y].naval.group.Add(UnitFactory.ProduceMilitaryUnit(selectedCountry, landAirSea, GetUnitName()));
						// The naval object is created only for the first unit in the group; later
						// units join the existing stack.
						if (Game.M.map[Mouse.X, Mouse.Y].naval.Count == 1)
						{
							ObjectManager.InstantiateNavalUnit(Mouse.X, Mouse.Y);
						}
						// The transport cost of the unit just added, the last in the group, counts
						// against the country.
						Game.M.country[selectedCountry].transportsUsed += Game.M.map[Mouse.X, Mouse.Y].naval.group[Game.M.map[Mouse.X, Mouse.Y].naval.Count - 1].TransportCost;
					}
					else
					{
						MessageManager.SendGUIMessage("No available transports");
					}
				}
				if (Game.M.map[Mouse.X, Mouse.Y].IsLand() || Game.M.map[Mouse.X, Mouse.Y].IsCoast())
				{
					Game.M.map[Mouse.X, Mouse.Y].land = UnitFactory.ProduceMilitaryUnit(selectedCountry, landAirSea, GetUnitName());
					ObjectManager.InstantiateLandUnit(Mouse.X, Mouse.Y);
				}
				Game.M.map[Mouse.X, Mouse.Y].UpdateUnits();
				// Resetting the frame means another click places nothing until the next GUI pass
				// rebuilds it.
				landAirSea = default(UnitFactory.Frame);
			}
			// Naval placement sets no general, unlike the land branch.
			if (Game.M.kind.Branch[landAirSea.kind] == 1 && Hex.CanPlaceUnitEditor(Mouse.X, Mouse.Y, 1, selectedCountry))
			{
				landAirSea.health = landAirSea.health * toolbarPortionRatio[healthBar] / 100;
				landAirSea.supplies = supplyBar;
				landAirSea.experience = toolbarExperienceRatio[experienceBar];
				landAirSea.suppression = toolbarEffectivenessRatio[effectivenessBar];
				landAirSea.techField = technology;
				landAirSea.techLevel = technologyLevel;
				finalUnit = UnitFactory.ProduceMilitaryUnit(selectedCountry, landAirSea, GetUnitName());
				// Carriers are given their full air complement before they join the group.
				if (finalUnit.IsCarrier())
				{
					finalUnit.CreateMaxCVAir();
				}
				Game.M.map[Mouse.X, Mouse.Y].naval.group.Add(finalUnit);
				Game.M.map[Mouse.X, Mouse.Y].UpdateUnits();
				landAirSea = default(UnitFactory.Frame);
				// The first ship on a tile creates the naval object and resets the group's editor
				// state.
				if (Game.M.map[Mouse.X, Mouse.Y].naval.Count == 1)
				{
					ObjectManager.InstantiateNavalUnit(Mouse.X, Mouse.Y);
					Game.M.map[Mouse.X, Mouse.Y].naval.ResetEditor();
				}
			}
			// Air units replace the tile's air slot and then create the air object.
			if (Game.M.kind.Branch[landAirSea.kind] == 3 && Hex.CanPlaceUnitEditor(Mouse.X, Mouse.Y, 3, selectedCountry))
			{
				landAirSea.health = landAirSea.health * toolbarPortionRatio[healthBar] / 100;
				landAirSea.supplies = supplyBar;
				landAirSea.experience = toolbarExperienceRatio[experienceBar];
				landAirSea.suppression = toolbarEffectivenessRatio[effectivenessBar];
				landAirSea.techField = technology;
				landAirSea.techLevel = technologyLevel;
				Game.M.map[Mouse.X, Mouse.Y].air = UnitFactory.ProduceMilitaryUnit(selectedCountry, landAirSea, GetUnitName());
				Game.M.map[Mouse.X, Mouse.Y].UpdateUnits();
				landAirSea = default(UnitFactory.Frame);
				ObjectManager.InstantiateAirUnit(Mouse.X, Mouse.Y);
			}
			// Any name taken from the pool shortened the list, so the choice goes back to the
			// first entry.
			nameSelected = 0;
		}
	}

	/// <summary>
	/// Picks a name for a unit placed on the map. It uses the typed text if any, else the selected
	/// pool name; either is consumed. The result is empty when blank names are requested or both
	/// are empty.
	/// </summary>
	private string GetUnitName()
	{
		string result = string.Empty;
		if (!addEmptyNameToMap)
		{
			if (enteredName.Length > 0)
			{
				result = enteredName;
				enteredName = string.Empty;
			}
			else if (Game.M.unitNames[selectedCountry, unitKindSelected].Count > 0)
			{
				// The pool entry is removed so the same name is not used twice.
				result = Game.M.unitNames[selectedCountry, unitKindSelected][nameSelected];
				Game.M.unitNames[selectedCountry, unitKindSelected].RemoveAt(nameSelected);
			}
		}
		return result;
	}

	/// <summary>
	/// Lists every active country from index 1 with loyalty, alliance and its war state with the
	/// selected country. Each row but the selected country's own has a button that flips that
	/// state.
	/// </summary>
	private void Diplomacy()
	{
		// num counts drawn rows only, so inactive countries leave no gaps.
		int num = 0;
		GUI.Box(new Rect(5f, 150f, 150f, 25f), "<b>Country Name</b>");
		GUI.Box(new Rect(155f, 150f, 65f, 25f), "<b>Loyalty</b>");
		GUI.Box(new Rect(250f, 150f, 65f, 25f), "<b>Alliance</b>");
		GUI.Box(new Rect(325f, 150f, 65f, 25f), "<b>Status</b>");
		GUI.Box(new Rect(390f, 150f, 100f, 25f), "<b>Change</b>");
		for (int i = 1; i < Game.M.country.Length; i++)
		{
			if (Game.M.country[i].active)
			{
				GUI.Box(new Rect(5f, 175f + ySpacer * (float)num, 150f, ySpacer), Game.M.country[i].name);
				GUI.Box(new Rect(155f, 175f + ySpacer * (float)num, 100f, ySpacer), Game.M.country[i].politics.LoyaltyName());
				GUI.Box(new Rect(250f, 175f + ySpacer * (float)num, 100f, ySpacer), Game.M.country[i].politics.AllianceName());
				if (i != selectedCountry)
				{
					// Status reads the other country's atWar entry for the selected one;
					// DeclareWar sets both entries together.
					if (Game.M.country[i].politics.atWar[selectedCountry])
					{
						GUI.Box(new Rect(325f, 175f + ySpacer * (float)num, 100f, ySpacer), "War");
					}
					else
					{
						GUI.Box(new Rect(325f, 175f + ySpacer * (float)num, 100f, ySpacer), "Peace");
					}
					// The button asks for the opposite of the selected country's current state, so
					// one button serves for war and peace.
					if (GUI.Button(new Rect(390f, 175f + ySpacer * (float)num, 60f, ySpacer), "Status"))
					{
						DeclareWar(selectedCountry, i, !Game.M.country[selectedCountry].politics.atWar[i]);
					}
				}
				num++;
			}
		}
	}

	/// <summary>
	/// Builds a trade route into the selected country from a chosen origin and lists every route in
	/// Game.M.trade with a delete button. A new route needs no existing route with the same origin
	/// and destination, passing country checks, and a valid path.
	/// </summary>
	private void EditTrade()
	{
		// Local layout: rows 22 pixels apart and 20 high, starting 75 below yp1 at x 10, with
		// values 140 to the right.
		float num = 22f;
		float num2 = 20f;
		float num3 = yp1 + 75f;
		float num4 = 10f;
		float num5 = 140f;
		GUIStyle gUIStyle = new GUIStyle(GUIX.StyleAlignBoxRight());
		GUI.Box(new Rect(num4, num3, 259f, num2), "<b>Assign Trade Partners</b>");
		GUI.Box(new Rect(num4, num3 + num, 120f, num2), "From Capital:", gUIStyle);
		GUI.Box(new Rect(num4 + num5, num3 + num, 120f, num2), Game.M.country[newTrade.originOwner].name);
		newTrade.originOwner = GUIX.ButtonIncDec(newTrade.originOwner, num4 + 250f, num3 + num, true, 0, Game.M.maxCountries - 1);
		GUI.Box(new Rect(num4, num3 + num * 2f, 120f, num2), "To Capital:", gUIStyle);
		GUI.Box(new Rect(num4 + num5, num3 + num * 2f, 120f, num2), Game.M.country[newTrade.destinationOwner].name);
		// The destination is always the selected country, written each pass, so only the origin is
		// chosen here.
		newTrade.destinationOwner = selectedCountry;
		// Amounts are shown only once both ends are above 0.
		if (newTrade.originOwner > 0 && newTrade.destinationOwner > 0)
		{
			GUI.Box(new Rect(num4, num3 + num * 3f, 500f, num2), "<b>PP/OP Production Transfered</b> <i>max 50% PP, update map before trade</i>", gUIStyle);
			GUI.Box(new Rect(num4, num3 + num * 4f, 120f, num2), "Production:", gUIStyle);
			GUI.Box(new Rect(num4 + 300f, num3 + num * 4f, 120f, num2), newTrade.PP.ToString());
			// Production transferred is capped at half the origin's production: 30 gives a cap of
			// 15.
			newTrade.PP = GUIX.ButtonIncDec(newTrade.PP, num4 + 250f, num3 + num * 4f, true, 0, Game.M.country[newTrade.originOwner].production / 2);
			GUI.Box(new Rect(num4, num3 + num * 5f, 120f, num2), "Oil:", gUIStyle);
			GUI.Box(new Rect(num4 + 300f, num3 + num * 5f, 120f, num2), newTrade.OP.ToString());
			newTrade.OP = GUIX.ButtonIncDec(newTrade.OP, num4 + 250f, num3 + num * 5f, true, 0, 100);
		}
		else
		{
			GUI.Box(new Rect(num4 + 20f, num3 + num * 4f, 300f, 120f), "Select the origin country.  The destination country must always be a major power.");
		}
		newTrade.mayCancel = GUI.Toggle(new Rect(num4 + 250f, num3 + num * 10f + 10f, 100f, num2 * 2f), newTrade.mayCancel, "May Cancel");
		// The duplicate test matches origin and destination in that order, so a route in the other
		// direction is not counted.
		if (GUI.Button(new Rect(num4, num3 + num * 10f, 120f, num2 * 2f), new GUIContent("<b>Create New Route</b>", "Add new route to list")))
		{
			bool flag = false;
			foreach (Trade item in Game.M.trade)
			{
				if (item.originOwner == newTrade.originOwner && item.destinationOwner == newTrade.destinationOwner)
				{
					flag = true;
					break;
				}
			}
			if (!flag)
			{
				string text = string.Empty;
				// VerifyCountries fills text with the reason when it fails, and that text is shown
				// as the message.
				if (newTrade.VerifyCountries(ref text))
				{
					if (newTrade.VerifyPath())
					{
						// An accepted route is marked successful and its loyalty set before it
						// joins the list. A fresh Trade then takes its place, so later edits do
						// not touch the stored one.
						newTrade.success = true;
						newTrade.SetLoyalty();
						Game.M.trade.Add(newTrade);
						newTrade = new Trade();
					}
					else
					{
						MessageManager.SendGUIMessage("Trade failed: Path not valid");
					}
				}
				else
				{
					MessageManager.SendGUIMessage(text);
				}
			}
			else
			{
				MessageManager.SendGUIMessage("Trade already exists between both countries");
			}
		}
		// The reset draft starts with the selected country as its origin.
		if (GUI.Button(new Rect(num4 + 120f, num3 + num * 10f, 120f, num2 * 2f), new GUIContent("<b>Reset New Trade\nAbove</b>", "Clear Information Above")))
		{
			newTrade = new Trade();
			newTrade.originOwner = selectedCountry;
		}
		GUI.Box(new Rect(num4, num3 + num * 9f, 500f, num2 * 2f), "<b>Requirements:</b> Minor to Major via Rail, Convoy, Port");
		if (Game.M.trade.Count > 0)
		{
			if (GUI.Button(new Rect(num4 + 120f, num3 + num * 12f, 120f, num2 * 2f), new GUIContent("<b>Delete Trade\nFrom List Below</b>", "Delete selected route on list")))
			{
				// Removes the route highlighted in the list below; the selection returns to the
				// first row.
				Game.M.trade.RemoveAt(tradeSelectionGrid);
				tradeSelectionGrid = 0;
			}
			GUI.Box(new Rect(num4, num3 + num * 14f, 300f, num2), "<b>Current Trade Agreements For All Countries</b>");
			float height = 400f;
			string[] array = new string[Game.M.trade.Count];
			for (int i = 0; i < Game.M.trade.Count; i++)
			{
				array[i] = Game.M.trade[i].TextEditor();
			}
			// The list's height and scrollbar come from the route count at 20 pixels a row.
			showScrollBar = GUIX.ScrollViewAutoSize(ref height, 600f, num2, array.Length);
			scrollPosition = GUIX.BeginScrollView(new Rect(num4, num3 + num * 15f, 600f, 400f), scrollPosition, new Rect(0f, 0f, 470f, num2 * (float)array.Length), false, showScrollBar);
			tradeSelectionGrid = GUI.SelectionGrid(new Rect(0f, 0f, 450f, height), tradeSelectionGrid, array, 1, SuperStyle.TextList);
			if (tradeSelectionGrid > array.Length - 1)
			{
				tradeSelectionGrid = 0;
			}
			GUIX.EndScrollView();
		}
		else
		{
			GUI.Label(new Rect(num4, num3 + num * 15f, 300f, num2), "No trade agreements", SuperStyle.TextList);
		}
	}

	/// <summary>
	/// Lists the selected country's generals with their three stats and status, lets available ones
	/// (except the first) be deleted, and offers forms to create a general and edit the highlighted
	/// one. Deleting renumbers the generalID of HQs on the map.
	/// </summary>
	private void EditGeneral()
	{
		float height = 350f;
		GUI.Box(new Rect(5f, 150f, 250f, 25f), "<b>General Name</b>");
		GUI.Box(new Rect(255f, 150f, 40f, 25f), "<b>Com.</b>");
		GUI.Box(new Rect(295f, 150f, 40f, 25f), "<b>Mob.</b>");
		GUI.Box(new Rect(335f, 150f, 40f, 25f), "<b>Ten.</b>");
		GUI.Box(new Rect(375f, 150f, 100f, 25f), "<b>Status</b>");
		// Shares the name list's scroll state and scrollbar flag with the Unit Build tab.
		enteredNameScrollBar = GUIX.ScrollViewAutoSize(ref height, 350f, ySpacer, 1 + Game.M.general[selectedCountry].Count);
		scrollPositionName = GUIX.BeginScrollView(new Rect(0f, 175f, 480f, Screen.height - 530), scrollPositionName, new Rect(0f, 0f, 450f, 1f + (float)Game.M.general[selectedCountry].Count * ySpacer), false, enteredNameScrollBar);
		// A row marked for deletion is held in num and removed after the list is drawn, so the
		// loop does not index a list that changes during it.
		int num = -1;
		for (int i = 0; i < Game.M.general[selectedCountry].Count; i++)
		{
			// Every row is skipped for an inactive country.
			if (!Game.M.country[selectedCountry].active)
			{
				continue;
			}
			if (selectedGeneralEdit == i)
			{
				GUI.Box(new Rect(5f, ySpacer * (float)i, 20f, 20f), GUIX.GoldColor("►"));
			}
			else if (GUI.Button(new Rect(5f, ySpacer * (float)i, 20f, 20f), "►"))
			{
				selectedGeneralEdit = i;
			}
			GUI.Box(new Rect(30f, ySpacer * (float)i, 250f, ySpacer), Game.M.general[selectedCountry][i].name);
			GUI.Box(new Rect(255f, ySpacer * (float)i, 100f, ySpacer), Game.M.general[selectedCountry][i].combat.ToString());
			GUI.Box(new Rect(295f, ySpacer * (float)i, 100f, ySpacer), Game.M.general[selectedCountry][i].mobility.ToString());
			GUI.Box(new Rect(335f, ySpacer * (float)i, 100f, ySpacer), Game.M.general[selectedCountry][i].tenacity.ToString());
			if (Game.M.general[selectedCountry][i].available)
			{
				// Index 0 has no Delete button, and generals on the map cannot be deleted.
				if (i > 0 && GUI.Button(new Rect(375f, ySpacer * (float)i, 70f, ySpacer), "Delete"))
				{
					num = i;
				}
			}
			else
			{
				GUI.Box(new Rect(375f, ySpacer * (float)i, 100f, ySpacer), "On Map");
			}
		}
		GUIX.EndScrollView();
		if (num > -1)
		{
			Game.M.general[selectedCountry].RemoveAt(num);
			for (int j = 0; j < Game.M.mapWidth; j++)
			{
				for (int k = 0; k < Game.M.mapHeight; k++)
				{
					// After the removal, HQs of this country on the map are renumbered. An HQ that
					// had the deleted general gets 0, and later IDs move down one: deleting 2
					// turns 2 into 0 and 5 into 4.
					if (Game.M.map[j, k].land != null && Game.M.map[j, k].land.IsHQ() && Game.M.map[j, k].land.owner == selectedCountry)
					{
						if (Game.M.map[j, k].land.generalID == num)
						{
							Game.M.map[j, k].land.generalID = 0;
						}
						if (Game.M.map[j, k].land.generalID > num)
						{
							Game.M.map[j, k].land.generalID--;
						}
					}
				}
			}
		}
		GUI.Box(new Rect(50f, Screen.height - 345, 200f, 20f), "<b>Create General</b>");
		GUI.Box(new Rect(50f, Screen.height - 325, 100f, 20f), "Name");
		generalName = GUI.TextField(new Rect(50f, Screen.height - 300, 200f, 20f), generalName, SuperStyle.TextList);
		GUI.Box(new Rect(50f, Screen.height - 275, 100f, 20f), "Combat");
		// General stats step from 0 to 9.
		combat = GUIX.ButtonIncDecSplit(combat, 150f, Screen.height - 275, 0, 9);
		GUI.Box(new Rect(50f, Screen.height - 250, 100f, 20f), "Mobility");
		mobility = GUIX.ButtonIncDecSplit(mobility, 150f, Screen.height - 250, 0, 9);
		GUI.Box(new Rect(50f, Screen.height - 225, 100f, 20f), "Tenacity");
		tenacity = GUIX.ButtonIncDecSplit(tenacity, 150f, Screen.height - 225, 0, 9);
		if (GUI.Button(new Rect(50f, Screen.height - 200, 100f, 20f), "Add General"))
		{
			// The new general goes to the end of the list; only the name field is cleared.
			General item = General.New(generalName, combat, mobility, tenacity);
			Game.M.general[selectedCountry].Add(item);
			generalName = string.Empty;
		}
		// The edit index is checked after deletion and creation, so the fields below address an
		// existing general.
		if (selectedGeneralEdit >= Game.M.general[selectedCountry].Count)
		{
			selectedGeneralEdit = 0;
		}
		GUI.Box(new Rect(300f, Screen.height - 345, 250f, 20f), "<b>Edit Selected General</b>");
		GUI.Box(new Rect(300f, Screen.height - 325, 100f, 20f), "Name");
		// The edit fields write straight into the list entry, so changes take effect as they are
		// typed.
		Game.M.general[selectedCountry][selectedGeneralEdit].name = GUI.TextField(new Rect(300f, Screen.height - 300, 200f, 20f), Game.M.general[selectedCountry][selectedGeneralEdit].name, SuperStyle.TextList);
		GUI.Box(new Rect(300f, Screen.height - 275, 100f, 20f), "Combat");
		Game.M.general[selectedCountry][selectedGeneralEdit].combat = GUIX.ButtonIncDecSplit(Game.M.general[selectedCountry][selectedGeneralEdit].combat, 400f, Screen.height - 275, 0, 9);
		GUI.Box(new Rect(300f, Screen.height - 250, 100f, 20f), "Mobility");
		Game.M.general[selectedCountry][selectedGeneralEdit].mobility = GUIX.ButtonIncDecSplit(Game.M.general[selectedCountry][selectedGeneralEdit].mobility, 400f, Screen.height - 250, 0, 9);
		GUI.Box(new Rect(300f, Screen.height - 225, 100f, 20f), "Tenacity");
		Game.M.general[selectedCountry][selectedGeneralEdit].tenacity = GUIX.ButtonIncDecSplit(Game.M.general[selectedCountry][selectedGeneralEdit].tenacity, 400f, Screen.height - 225, 0, 9);
		// Rebuilds the available flag of every general from the map and build queues.
		if (GUI.Button(new Rect(250f, Screen.height - 150, 100f, 50f), "Verify Generals"))
		{
			VerifyGenerals();
		}
	}

	/// <summary>
	/// Recomputes every general's available flag for countries 1 to maxCountries-1. All are first
	/// set available, then each one named by an HQ on the map or in the build queue is marked
	/// unavailable. generalID 0 is never marked, so the first general stays available.
	/// </summary>
	public static void VerifyGenerals()
	{
		for (int i = 1; i < Game.M.maxCountries; i++)
		{
			foreach (General item in Game.M.general[i])
			{
				item.available = true;
			}
			for (int j = 0; j < Game.M.mapWidth; j++)
			{
				for (int k = 0; k < Game.M.mapHeight; k++)
				{
					// Only HQs owned by the country being checked are counted, and the ID is taken
					// as an index into that country's list.
					if (Game.M.map[j, k].HasLand && Game.M.map[j, k].land.IsHQ() && Game.M.map[j, k].land.owner == i && Game.M.map[j, k].land.generalID > 0)
					{
						Game.M.general[i][Game.M.map[j, k].land.generalID].available = false;
					}
				}
			}
			// Queued HQs hold their general as well, even before they are on the map.
			foreach (Unit item2 in Game.M.buildQueue[i])
			{
				if (item2.IsHQ() && item2.generalID > 0)
				{
					Game.M.general[i][item2.generalID].available = false;
				}
			}
		}
	}

	/// <summary>
	/// Sets war (true) or peace (false) between two countries on both sides and returns whether it
	/// did. The checks run in this order: the belligerent has surrendered, the target has no
	/// alliance, the belligerent has no alliance, both share an alliance. Each failure shows a
	/// message and changes nothing.
	/// </summary>
	private bool DeclareWar(int belligerent, int target, bool warOrPeace)
	{
		if (Game.M.country[belligerent].politics.surrendered)
		{
			MessageManager.SendGUIMessage(Game.M.country[belligerent].name + " is surrendered");
			return false;
		}
		if (Game.M.country[target].IsNeutral())
		{
			MessageManager.SendGUIMessage("Pick an alliance for " + Game.M.country[target].name);
			return false;
		}
		if (Game.M.country[belligerent].IsNeutral())
		{
			MessageManager.SendGUIMessage("Pick an alliance for " + Game.M.country[belligerent].name + "\nto declare war");
			return false;
		}
		// Neutral countries were rejected above, so this only stops allies at war with each other.
		if (Game.M.country[belligerent].politics.alliance == Game.M.country[target].politics.alliance)
		{
			MessageManager.SendGUIMessage("Can't declare war\non allies");
			return false;
		}
		// Both directions are written, which keeps the two countries' atWar entries equal.
		Game.M.country[belligerent].politics.atWar[target] = warOrPeace;
		Game.M.country[target].politics.atWar[belligerent] = warOrPeace;
		// For a minor target, the map is updated with its controller. If that leaves controller 0,
		// the major power of the belligerent's alliance with the closest capital, measured from
		// the target's capital, becomes its major controller.
		if (!Game.M.country[target].IsMajorPower())
		{
			Politics.UpdateMapWithMinorControllerAndGetMM_ES(target);
			if (Game.M.country[target].Controller == 0)
			{
				Game.M.country[target].politics.majorControl = MapFind.FindClosestMajorPowerCapitol(Game.M.country[target].Capitol.x, Game.M.country[target].Capitol.y, Game.M.country[belligerent].politics.alliance);
			}
			MessageManager.SendGUIMessage("Verify minor country's major controller");
		}
		return true;
	}

	/// <summary>
	/// Draws quick-select buttons for every active country, the current tab name, and the selected
	/// country's name, number, rank and activity, plus a step control for the country. On a change
	/// of country, all scroll offsets are zeroed.
	/// </summary>
	private void CountryHeader(string name)
	{
		int num = 0;
		int num2 = 0;
		string text = "INACTIVE</b>";
		string text2 = "<b>" + Game.M.country[selectedCountry].politics.MajorMinorName();
		// The selection before this pass, compared at the end to spot a change from either the
		// buttons or the step control.
		int num3 = selectedCountry;
		for (int i = 1; i < Game.M.maxCountries; i++)
		{
			if (Game.M.country[i].active)
			{
				// Buttons stack in columns of six from x 1025: rows go 0, 14 up to 70, and 84
				// starts the next column 105 pixels right.
				if (GUI.Button(new Rect(1025 + num, num2, 100f, 12f), "<size=12>" + Game.M.country[i].name + "</size>"))
				{
					selectedCountry = i;
				}
				num2 += 14;
				if (num2 == 84)
				{
					num += 105;
					num2 = 0;
				}
			}
		}
		GUI.Box(new Rect(xp1, yp1 + ySpacer, 120f, ySpacer), "<b>" + name + "</b>:", style);
		if (Game.M.country[selectedCountry].active)
		{
			text = "Active</b>";
		}
		GUI.Box(new Rect(xp3, yp1 + ySpacer, 250f, ySpacer), "<b>" + Game.M.country[selectedCountry].name + "  #" + selectedCountry + "</b>");
		GUI.Box(new Rect(xp2 + xp2a, yp1 + ySpacer, 120f, ySpacer), text2 + " " + text);
		// The step control runs from 1 to maxCountries-1 and does not skip inactive countries.
		selectedCountry = GUIX.ButtonIncDec(selectedCountry, xp2, yp1 + ySpacer, true, 1, Game.M.maxCountries - 1);
		// Offsets from one country's lists would not fit another's, so every scroll view goes back
		// to the top.
		if (num3 != selectedCountry)
		{
			scrollPositionUnit = Vector2.zero;
			scrollPositionName = Vector2.zero;
			scrollPositionQueue = Vector2.zero;
			scrollPosition = Vector2.zero;
		}
	}
}
