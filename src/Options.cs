/*
 * Keeps the game's settings as static fields, stores them in the binary file options.dat under
 * Game.MyGames, draws the options panel, and formats the stat text shown on unit counters. Load
 * reads the fields in the same fixed order that Save writes them. If the file is missing or a read
 * fails, Load writes the defaults to a new file. Display uses Unity's immediate-mode GUI calls, so
 * it runs inside a GUI pass and edits the statics in place. When the counter style or a stat
 * format changes, it refreshes the units on the map. LandStat, AirStat and NavalStat read the
 * chosen stat formats to build rich-text strings for counters.
 */
using UnityEngine;
using System;
using System.IO;

public class Options
{
	public const float ScalerMax = 2f;
	public const float ScalerMin = 0.75f;
	/// <summary>
	/// These initializers apply until Load or Default overwrites them; every other part of the game
	/// reads the fields directly.
	/// </summary>
	static public float VolumeSound = 0.3f;
	static public float VolumeMusic = 0.2f;
	static public float DisplayMoveTimeAI = 1.3f;
	static public float DisplayAttackTimeAI = 0.5f;
	static public float DisplayAttackTime = 1.5f;
	static public bool ToolTips = true;
	static public bool AutoSave = true;
	static public bool CameraFollow = true;
	static public bool MouseClick = true;
	static public bool MouseScreenScroll = true;
	static public bool Diplomacy = false;
	static public float ScrollSpeed = 0.32f;
	static public bool LockDetailsForLandAir = false;
	static public bool Centering = false;
	static public bool AltCounters = false;
	static public bool Minimap = true;
	static public bool ShowUnitSize = true;
	static public bool HoverUnit = true;
	static public bool CountryOrAlliance = true;
	static public float MatrixScaler = 1.0f;

	/// <summary>
	/// Row indices into landText, airText and navalText. They are chosen by the selection grids in
	/// Display and read by the stat methods. The grids offer 0 to 2, and any value other than 0 or
	/// 1 falls through to the last format in each stat method.
	/// </summary>
	static int landStat = 0;
	static int airStat = 2;
	static int navalStat = 2;

	public static bool unitDisplay = false;
	/// <summary>
	/// One caption per format, listed in the same order as the index values they describe.
	/// </summary>
	string[] landText = new string[]{
		"Average Combat Factors - Operation Points",
		"Attack - Defense",
		"Strength - Operation Points"};
	string[] airText = new string[]{
		"Air to Air - Tactical - Operation Points",
		"Operation Dots | Air to Air - Tactical - Naval Air",
		"Operation Dots | Air to Air | Tactical - Naval Air - Strategic"};
	string[] navalText = new string[]{
		"Size - Operation Points",
		"Operation Dots | Carrier Size - Surface Size",
		"Operation Dots | Carrier Size - Surface Size - Transport Size"};

	/// <summary>
	/// Each On/Off pair is passed to one GUIX.ToggleWithText call in Display, together with the
	/// bool it labels.
	/// </summary>
	private GUIContent resetDefault = new GUIContent("Default", "Reset all options to default settings");
	private GUIContent saveIt = new GUIContent("Save", "Save game options to settings file");
	private GUIContent displayUnitTextContent = new GUIContent("Unit Bars", "Display text or bars on units");
	private GUIContent displayUnitBarsContent = new GUIContent("Unit Text", "Display text or bars on units");
	private GUIContent TooltipsOnContent = new GUIContent("Tooltips On", "Tooltips On or off");
	private GUIContent TooltipsOffContent = new GUIContent("Tooltips Off", "Tooltips On or off");
	private GUIContent AutosaveOnContent = new GUIContent("Autosave On", "Saves each turn on or off");
	private GUIContent AutosaveOffContent = new GUIContent("Autosave Off", "Saves each turn on or off");
	private GUIContent ResetContent = new GUIContent("Reset Panel", "Place hex information panel back to the lower left");
	private GUIContent CameraContentOn = new GUIContent("Battlecam On", "Auto moves screen to battle location");
	private GUIContent CameraContentOff = new GUIContent("Battlecam Off", "Auto moves screen to battle location");
	private GUIContent MouseClickContentOn = new GUIContent("Click On", "Hear mouse clicks");
	private GUIContent MouseClickContentOff = new GUIContent("Click Off", "Silent mouse clicks");
	private GUIContent DiplomacyContentOn = new GUIContent("Diplomacy On", "Allow diplomacy actions influence and coup");
	private GUIContent DiplomacyContentOff = new GUIContent("Diplomacy Off", "Disable diplomacy actions influence and coup");
	private GUIContent MouseScreenScrollContentOff = new GUIContent("Scroll Off", "Keyboard scrolls map only");
	private GUIContent MouseScreenScrollContentOn = new GUIContent("Scroll On", "Keyboard and mouse scrolls map");
	private GUIContent LockDetailsForLandAirContentOn = new GUIContent("Details On", "Details panel always show for land/air");
	private GUIContent LockDetailsForLandAirContentOff = new GUIContent("Details Off", "Details panel off default for land/air");
	private GUIContent CenteringContentOn = new GUIContent("Centering On", "Centers camera on unit when on the edge of the screen");
	private GUIContent CenteringContentOff = new GUIContent("Centering Off", "Never center camera when selecting a unit");
	private GUIContent AltCountersContentOn = new GUIContent("Counterset 2", "Silhouette counterset");
	private GUIContent AltCountersContentOff = new GUIContent("Counterset 1", "Nato Size counterset");
	private GUIContent MiniMapContentOn = new GUIContent("Minimap On", "Minimap available in game");
	private GUIContent MiniMapContentOff = new GUIContent("Minimap Off", "Disables minimap");
	private GUIContent UnitHoverContentOn = new GUIContent("Unit Hover On", "Show strength and effectiveness over unit");
	private GUIContent UnitHoverContentOff = new GUIContent("Unit Hover Off", "No information shown");
	private GUIContent ShowUnitSizeContentOff = new GUIContent("Unit Size Off", "Hide unit size");
	private GUIContent ShowUnitSizeContentOn = new GUIContent("Unit Size On", "Show unit size");
	private GUIContent ShowCountryControl = new GUIContent("Country Map", "Control is shown as country color");
	private GUIContent ShowAllianceControl = new GUIContent("Alliance Map", "Control is shown as Axis or Allies");

	public Options() { }
	public void Load()
	{
		// When no file exists, the defaults are written to disk at once, so the next Load finds a
		// readable file.
		bool go = File.Exists(Game.MyGames + "options.dat");
		if (!go)
		{
			MessageManager.SendGUIMessage("No options file found, creating default file");
			Default();
			Save();
			return;
		}
		try
		{
			// Fields are read in exactly the order Save writes them. Adding or moving a field
			// means changing both methods together; otherwise existing files will read values into
			// the wrong fields or run past the end.
			using (BinaryReader reader = new BinaryReader(File.Open(Game.MyGames + "options.dat", FileMode.Open)))
			{
				VolumeSound = reader.ReadSingle();
				VolumeMusic = reader.ReadSingle();
				DisplayMoveTimeAI = reader.ReadSingle();
				DisplayAttackTime = reader.ReadSingle();
				DisplayAttackTimeAI = reader.ReadSingle();
				unitDisplay = reader.ReadBoolean();
				ToolTips = reader.ReadBoolean();
				landStat = reader.ReadInt32();
				airStat = reader.ReadInt32();
				navalStat = reader.ReadInt32();
				AutoSave = reader.ReadBoolean();
				CameraFollow = reader.ReadBoolean();
				MouseClick = reader.ReadBoolean();
				MouseScreenScroll = reader.ReadBoolean();
				Diplomacy = reader.ReadBoolean();
				ScrollSpeed = reader.ReadSingle();
				LockDetailsForLandAir = reader.ReadBoolean();
				AltCounters = reader.ReadBoolean();
				Minimap = reader.ReadBoolean();
				HoverUnit = reader.ReadBoolean();
				CountryOrAlliance = reader.ReadBoolean();
				ShowUnitSize = reader.ReadBoolean();
				MatrixScaler = reader.ReadSingle();
				// Centering is the last field and is read only if bytes remain. A file that ends
				// right after MatrixScaler still loads, and Centering keeps its current value.
				if (reader.BaseStream.Position < reader.BaseStream.Length)
					Centering = reader.ReadBoolean();
			}
		}
		catch
		{
			// Any exception lands here, for example a file that ends before MatrixScaler. The file
			// is deleted and rebuilt from defaults, so values read before the failure are
			// overwritten as well.
			MessageManager.SendGUIMessage("Options file corrupt or old version\nrecreating with defaults");
			if (File.Exists(Game.MyGames + "options.dat"))
				File.Delete(Game.MyGames + "options.dat");
			Default();
			Save();
		}
	}
	public void Save()
	{
		// FileMode.Create replaces any existing file. Nothing here catches exceptions, so a write
		// failure reaches the caller, including Load's own catch block.
		using (BinaryWriter writer = new BinaryWriter(File.Open(Game.MyGames + "options.dat", FileMode.Create)))
		{
			writer.Write(VolumeSound);
			writer.Write(VolumeMusic);
			writer.Write(DisplayMoveTimeAI);
			writer.Write(DisplayAttackTime);
			writer.Write(DisplayAttackTimeAI);
			writer.Write(unitDisplay);
			writer.Write(ToolTips);
			writer.Write(landStat);
			writer.Write(airStat);
			writer.Write(navalStat);
			writer.Write(AutoSave);
			writer.Write(CameraFollow);
			writer.Write(MouseClick);
			writer.Write(MouseScreenScroll);
			writer.Write(Diplomacy);
			writer.Write(ScrollSpeed);
			writer.Write(LockDetailsForLandAir);
			writer.Write(AltCounters);
			writer.Write(Minimap);
			writer.Write(HoverUnit);
			writer.Write(CountryOrAlliance);
			writer.Write(ShowUnitSize);
			writer.Write(MatrixScaler);
			writer.Write(Centering);

		}
	}

	/// <summary>
	/// Changes only the in-memory values. Display's Default button therefore leaves options.dat
	/// unchanged until Save is pressed.
	/// </summary>
	void Default()
	{
		landStat = 0;
		airStat = 2;
		navalStat = 2;
		VolumeSound = 0.3f;
		VolumeMusic = 0.2f;
		DisplayAttackTime = 1.3f;
		DisplayMoveTimeAI = 0.5f;
		DisplayAttackTimeAI = 1.3f;
		MouseClick = true;
		unitDisplay = false;
		ToolTips = true;
		Diplomacy = false;
		AutoSave = true;
		CameraFollow = true;
		MouseScreenScroll = true;
		ScrollSpeed = 0.32f;
		LockDetailsForLandAir = false;
		Centering = false;
		AltCounters = false;
		Minimap = true;
		HoverUnit = true;
		CountryOrAlliance = true;
		ShowUnitSize = true;
		MatrixScaler = 1.0f;
	}

	/// <summary>
	/// Lays out labels, sliders and step buttons on the left, toggles and action buttons in a
	/// column at x + 370, and the three stat-format grids below. Every control reads and writes the
	/// static fields directly.
	/// </summary>
	public void Display(float x, float y)
	{
		int z, z2, v;
		int saved1, saved2;
		bool unitSizeBefore, altCountersBefore;

		GUI.Box(new Rect(x, y, 100, 16), "Music Volume");
		GUI.Box(new Rect(x, y + 25, 100, 16), "Sound Volume");
		GUI.Box(new Rect(x, y + 50, 120, 16), "Map Scroll Speed");
		GUI.Box(new Rect(x, y + 75, 110, 16), "My Attack Delay");
		GUI.Box(new Rect(x, y + 100, 110, 16), "A.I. Move Delay");
		GUI.Box(new Rect(x, y + 125, 110, 16), "A.I. Attack Delay");
		// Volume is turned into whole steps of 0.2 by truncation. For example, 0.3 gives step 1,
		// and pressing the increment button moves it to 2, which writes back 0.4.
		z = (int)(VolumeMusic * 5);
		z2 = (int)(VolumeSound * 5);
		saved1 = z;
		saved2 = z2;

		VolumeMusic = GUI.HorizontalSlider(new Rect(x + 120, y + 5, 180, 16), VolumeMusic, 0, 1);
		VolumeSound = GUI.HorizontalSlider(new Rect(x + 120, y + 30, 180, 16), VolumeSound, 0, 1);

		z = GUIX.ButtonIncDec(z, x + 310, y + 5, true, 0, 6);
		z2 = GUIX.ButtonIncDec(z2, x + 310, y + 30, true, 0, 6);
		// The value is written back only when a button changed the step. Otherwise the finer value
		// set by the slider is kept; z was taken before the slider ran, so moving the slider alone
		// never triggers this.
		if (z != saved1)
		{
			VolumeMusic = (float)z / 5;
		}
		if (z2 != saved2)
		{
			VolumeSound = (float)z2 / 5;
		}
		// Only the sound volume is passed to a sound manager here; music volume is only stored.
		SoundManager.NoRepeat.Volume(VolumeSound);

		// Slider ranges: scroll speed runs from 0.05 to 3, and the three delays run from 0.2 to 3
		// seconds.
		ScrollSpeed = GUI.HorizontalSlider(new Rect(x + 120, y + 55, 180, 16), ScrollSpeed, 0.05f, 3f);
		DisplayAttackTime = GUI.HorizontalSlider(new Rect(x + 120, y + 80, 180, 16), DisplayAttackTime, 0.2f, 3f);
		DisplayMoveTimeAI = GUI.HorizontalSlider(new Rect(x + 120, y + 105, 180, 16), DisplayMoveTimeAI, 0.2f, 3f);
		DisplayAttackTimeAI = GUI.HorizontalSlider(new Rect(x + 120, y + 130, 180, 16), DisplayAttackTimeAI, 0.2f, 3f);

		GUI.Box(new Rect(x + 310, y + 50, 100, 16), string.Format("{0:F2}", ScrollSpeed));
		GUI.Box(new Rect(x + 310, y + 75, 100, 16), string.Format("{0:F2}s", DisplayAttackTime));
		GUI.Box(new Rect(x + 310, y + 100, 100, 16), string.Format("{0:F2}s", DisplayMoveTimeAI));
		GUI.Box(new Rect(x + 310, y + 125, 100, 16), string.Format("{0:F2}s", DisplayAttackTimeAI));
		GUIX.ToggleWithText(new Rect(x + 370, y, 110, 25), ref ToolTips, TooltipsOnContent, TooltipsOffContent, SuperStyle.Button100x25);
		GUIX.ToggleWithText(new Rect(x + 370, y + 25, 110, 25), ref AutoSave, AutosaveOnContent, AutosaveOffContent, SuperStyle.Button100x25);
		GUIX.ToggleWithText(new Rect(x + 370, y + 50, 110, 25), ref MouseScreenScroll, MouseScreenScrollContentOn, MouseScreenScrollContentOff, SuperStyle.Button100x25);
		GUIX.ToggleWithText(new Rect(x + 370, y + 75, 110, 25), ref LockDetailsForLandAir, LockDetailsForLandAirContentOn, LockDetailsForLandAirContentOff, SuperStyle.Button100x25);
		GUIX.ToggleWithText(new Rect(x + 370, y + 100, 110, 25), ref CameraFollow, CameraContentOn, CameraContentOff, SuperStyle.Button100x25);
		// The values before the toggles are kept so that a change to unit size or counter set can
		// be detected after the toggles are drawn.
		unitSizeBefore = ShowUnitSize;
		GUIX.ToggleWithText(new Rect(x + 370, y + 125, 110, 25), ref ShowUnitSize, ShowUnitSizeContentOn, ShowUnitSizeContentOff, SuperStyle.Button100x25);
		GUIX.ToggleWithText(new Rect(x + 370, y + 150, 110, 25), ref Centering, CenteringContentOn, CenteringContentOff, SuperStyle.Button100x25);
		GUIX.ToggleWithText(new Rect(x + 370, y + 175, 110, 25), ref Minimap, MiniMapContentOn, MiniMapContentOff, SuperStyle.Button100x25);
		GUIX.ToggleWithText(new Rect(x + 370, y + 200, 110, 25), ref MouseClick, MouseClickContentOn, MouseClickContentOff, SuperStyle.Button100x25);
		GUIX.ToggleWithText(new Rect(x + 370, y + 225, 110, 25), ref unitDisplay, displayUnitTextContent, displayUnitBarsContent, SuperStyle.Button100x25);
		altCountersBefore = AltCounters;
		GUIX.ToggleWithText(new Rect(x + 370, y + 250, 110, 25), ref AltCounters, AltCountersContentOn, AltCountersContentOff, SuperStyle.Button100x25);

		// During a game, a change to either setting redraws the land, air and naval units on every
		// hex that holds them, so the counters take the new look right away.
		if (Game.IsGameMode)
		{
			if (altCountersBefore != AltCounters || unitSizeBefore != ShowUnitSize)
			{
				for (int a = 0; a < Game.M.mapWidth; a++)
				{
					for (int b = 0; b < Game.M.mapHeight; b++)
					{
						if (Game.M.map[a, b].HasLand) Game.M.map[a, b].UpdateLandOn();
						if (Game.M.map[a, b].HasAir) Game.M.map[a, b].UpdateAirOn();
						if (Game.M.map[a, b].HasNaval) Game.M.map[a, b].UpdateNavalOn();
					}
				}
			}
		}
		GUIX.ToggleWithText(new Rect(x + 370, y + 275, 110, 25), ref HoverUnit, UnitHoverContentOn, UnitHoverContentOff, SuperStyle.Button100x25);
		GUIX.ToggleWithText(new Rect(x + 370, y + 300, 110, 25), ref Diplomacy, DiplomacyContentOn, DiplomacyContentOff, SuperStyle.Button100x25);
		GUI.Box(new Rect(x + 370, y + 325, 110, 25), "UI Scale x" + MatrixScaler.ToString("F2"));
		// The preview text size is 14 times the scaler, truncated. For example, a scaler of 1.25
		// gives size 17.
		MatrixScaler = GUIX.ButtonIncDecScaler(MatrixScaler, x + 370, y + 350);
		GUI.Box(new Rect(x + 420, y + 345, 300, 25), GUIX.Size( (int)(14 * MatrixScaler), GUIX.YellowColor("Text Size")));
		GUIX.ToggleWithText(new Rect(x + 370, y + 370, 110, 25), ref CountryOrAlliance, ShowCountryControl, ShowAllianceControl, SuperStyle.Button100x25);
		
		// Moves the hex information panel back to its default place through GUIInfoGame.Reset.
		if (GUI.Button(new Rect(x + 370, y + 395, 110, 25), ResetContent, SuperStyle.Button100x25)) GUIInfoGame.Reset();
		if (GUI.Button(new Rect(x + 370, y + 420, 110, 25), resetDefault, SuperStyle.Button100x25))
		{
			Default();
			MessageManager.SendGUIMessage("Options reset to default");
		}
		if (GUI.Button(new Rect(x + 370, y + 445, 110, 25), saveIt, SuperStyle.Button100x25))
		{
			Save();
			MessageManager.SendGUIMessage("Settings Saved");
		}
		GUI.Box(new Rect(x, y + 155, 200, 25), "Land Unit Statistics");
		GUI.Box(new Rect(x, y + 255, 200, 25), "Air Unit Statistics");
		GUI.Box(new Rect(x, y + 355, 200, 25), "Naval Unit Statistics");
		// The sum of the three selections is compared before and after the grids are drawn. A
		// different sum calls Map.UpdateAllUnits so that counters use the new format.
		v = landStat + airStat + navalStat;
		landStat = GUI.SelectionGrid(new Rect(x, y + 180, 360, 75), landStat, landText, 1, SuperStyle.TextList);
		airStat = GUI.SelectionGrid(new Rect(x, y + 280, 360, 75), airStat, airText, 1, SuperStyle.TextList);
		navalStat = GUI.SelectionGrid(new Rect(x, y + 380, 360, 75), navalStat, navalText, 1, SuperStyle.TextList);
		if (v != landStat + airStat + navalStat)
		{
			Map.UpdateAllUnits();
		}
	}

	/// <summary>
	/// Dot rows indexed by moveLeft or OperationPoints. Index 0 is empty, and there are 16 entries,
	/// so those values must lie between 0 and 15.
	/// </summary>
	static string[] opts = new string[]{
		string.Empty,
		"  ●         ",
		"  ●●        ",
		"  ●●●       ",
		"   ●●●●     ",
		"   ○        ",
		"  ○●        ",
		"  ○●●       ",
		"  ○●●●      ",
		"  ○●●●●     ",
		"  ○○        ",
		"  ○○●       ",
		"  ○○●●      ",
		"  ○○●●●     ",
		"  ○○●●●●    ",
		"  ○○○       " };

	/// <summary>
	/// For friendly units, format 0 shows the average attack/defence followed by moves left. A
	/// garrisoned unit's value is rounded and tinted instead. Format 1 shows attack and rounded
	/// defence, and any other format shows health and moves left.
	/// </summary>
	public static string LandStat(Unit u, bool friendly)
	{
		string s;
		if (friendly)
		{
			s = u.MoveLeftString;
			// When no moves remain, the move text is wrapped in a dim colour.
			if (u.moveLeft == 0)
				s = Utility.String("<color=#434400FF>", u.MoveLeftString, "</Color>");
			if (landStat == 0)
			{
				if (u.IsGarrisonStatus())
				{
					return Utility.String("<color=#FBE5D4FF>", Mathf.Round(u.eAverageAD).ToString("0"), "</color>-", s);
				}
				return Utility.String(u.eAverageAD.ToString("0"), "-", s);

			}
			if (landStat == 1) return Utility.String(u.eGroundA.ToString("0"), "-", Mathf.Round(u.eGroundD).ToString("0"));
			return Utility.String(u.health.ToString(), "-", s);
		}
		// For non-friendly units, format 0 shows ground attack rather than the average unless the
		// unit is garrisoned. The move text is never dimmed.
		if (landStat == 0)
		{
			if (u.IsGarrisonStatus())
			{
				s=u.MoveLeftString;
				return Utility.String("<color=#FBE5D4FF>", Mathf.Round(u.eAverageAD).ToString("0"), "</color>-", s);
			}
			return Utility.String(u.eGroundA.ToString("0"), "-", u.MoveLeftString);
		}
		if (landStat == 1) return Utility.String(u.eGroundA.ToString("0"), "-", u.eGroundD.ToString("0"));
		return Utility.String(u.health.ToString(), "-", u.MoveLeftString);
	}

	/// <summary>
	/// Builds air counter text. The leading line breaks or the dot row push the numbers down so
	/// they line up with the counter art.
	/// </summary>
	public static string AirStat(Unit u, bool friendly)
	{
		if (friendly)
		{
			if (airStat == 0) return Utility.String(
				"\n\n",
				u.eAirToAir.ToString("0"), "-", u.eGroundBombing.ToString("0"), "-", u.moveLeft.ToString());

			// Format 1 puts a dot row for moves left on its own line above air-to-air, tactical
			// and naval-air values.
			if (airStat == 1) return Utility.String("\n<color=#393629>",
				opts[u.moveLeft], "</color>\n",
				u.eAirToAir.ToString("0"), "-", u.eGroundBombing.ToString("0"), "-", u.eNavalAir.ToString("0"));

			// Format 2 puts air-to-air on the first line, then the dot row, then tactical,
			// naval-air and strategic values.
			return Utility.String("        " + u.eAirToAir.ToString("0"), "\n<color=#393629>" + opts[u.moveLeft], "</color>\n",
				u.eGroundBombing.ToString("0"), "-",
				u.eNavalAir.ToString("0"), "-",
				u.eStrategic.ToString("0"));
		}
		// For non-friendly units, two blank lines replace the dot row, which keeps the numbers on
		// the same line. Format 0 shows the unit's full move instead of moves left.
		if (airStat == 0) return Utility.String(
			"\n\n",
			u.eAirToAir.ToString("0"), "-", u.eGroundBombing.ToString("0"), "-", u.move.ToString());

		if (airStat == 1) return Utility.String(
			"\n\n",
			u.eAirToAir.ToString("0"), "-", u.eGroundBombing.ToString("0"), "-", u.eNavalAir.ToString("0"));

		return Utility.String("        " + u.eAirToAir.ToString("0"), "\n\n",
			u.eGroundBombing.ToString("0"), "-",
			u.eNavalAir.ToString("0"), "-",
			u.eStrategic.ToString("0"));
	}

	/// <summary>
	/// Builds fleet counter text. Format 0 shows the group count and operation points. The other
	/// formats show a dot row for operation points, then the carrier count and surface count, with
	/// format 2 adding the land-and-air group count.
	/// </summary>
	public static string NavalStat(Fleet u)
	{
		u.CombatValue();
		if (navalStat == 0) return Utility.String("\n\n\n", u.group.Count.ToString(), "-", u.OperationPoints.ToString());
		u.CombatValue();
		// The carrier count is tinted light blue and shows as 0 when the fleet has no carrier
		// groups.
		string f = "<color=lightblue>0</color>-";
		if (u.CarrierGroupCount() > 0) f = "<color=lightblue>" + u.CarrierGroupCount().ToString() + "</color>-";
		if (navalStat == 1) return Utility.String(
			"\n\n<color=#393629>", 
			opts[u.OperationPoints], 
			"</color>\n",
			f,
			u.SurfaceGroupCount().ToString());
		return Utility.String("\n\n<color=#393629>", opts[u.OperationPoints], "</color>\n",
			f,
			u.SurfaceGroupCount().ToString(), "-",
			u.LandAndAirGroupCount().ToString());
	}
}
