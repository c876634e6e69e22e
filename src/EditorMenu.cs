/*
 * Runs the map editor's per-frame input handling: while the left mouse button is held over the
 * editable area, it writes the selected value into the hovered hex of Game.M.map and redraws that
 * layer. Which hex field is written depends on the active second-row menu (menuController2ndRow).
 * Each mode edits either one hex or, in brush mode, the seven-hex area from Hex.Get7HexArea.
 * Single-hex edits push the previous value onto the undo stack. Awake builds the eight menu pages
 * and the undo stack, and Start lays out the GUI metrics and creates the display maps. When the AI
 * menu is open, Update also sets or clears AI orders and objectives on mouse release or the Delete
 * key.
 */
using System.Collections.Generic;
using Ionic.Zlib;
using UnityEngine;

public partial class EditorMenu : MonoBehaviour {

	public GUISkin mainEditorSkin;
	public Transform[] maps;
	public Transform worldMap;
	public Texture2D backgroundBanner;
  public Texture2D backgroundDark;
  public Texture2D tileMask90x76;
  public Texture2D tileMask9x8;
  public Texture2D yesNoBackground;

  bool hotKeys;
  bool AIOrderHelp;
  bool scriptAIEditToggle;
  bool scriptEventEditToggle;
  int scriptAIEditIndex;
  int scriptEventEditIndex;
  private GUIContent anyGC;

  protected float menuRow1 = 2;
  protected float menuRow2 = 29;
  protected float menuRow3 = 56;
  protected float bSeperationTop;  
  protected float bWTop = 75f;
  protected float bHTop = 25f;
  protected float bToggleXStart;
  protected float toggleW = 25;
  protected float dataBoxY = 120f;
  protected float dataBoxW = 800f;
  protected float dataBoxH = 600f;
  protected float dataBoxPadding =  30f;
  protected float dataBoxXIndent;
  protected float dataBoxYIndent;
  
  bool activeMaps;
  /// <summary>
  /// Index 0 is empty, so a month number 1–12 indexes its name directly.
  /// </summary>
  readonly string[] monthName = { "", "Jan.", "Feb.", "Mar.", "Apr.", "May", "June", "July", "Aug.", "Sep.", "Oct.", "Nov.", "Dec." };
  bool quitDecision;
  /// <summary>
  /// Toolbar index matching assignObjectiveText: 0 assigns AI orders, 1 sets both sides' objective,
  /// 2 the Axis objective, 3 the Allies objective; Update switches on it for both click and Delete.
  /// </summary>
  int assignObjectiveToBothSides = 0;
  int selectionGridPick;
  int toolbarMapSizeWidth;
  int toolbarMapSizeHeight;
  int newMapWidth;
  int newMapHeight;
  int editMapSeaSelector;
  int weatherModToolbar;
  public Texture2D weatherBackground;
  int totalOfChances;
  
  int AISide;
  int AIOption;
  int trL;
  int trR;
  /// <summary>
  /// Centres the 800-wide data box on screen; with a 1920-pixel screen this gives 960 - 400 = 560.
  /// </summary>
  float dataBoxX{get{ return Screen.width * 0.5f - 400f;}}
  /// <summary>
  /// Centres a 200-wide box the same way: 1920 gives 960 - 100 = 860.
  /// </summary>
  float dataBoxXSmall { get { return Screen.width * 0.5f - 100f; } }
	/// <summary>
	/// Evaluated once at field initialisation, so this 300-wide centred rect does not follow later
	/// screen-size changes.
	/// </summary>
	Rect mapInfoRect = new Rect(Screen.width / 2 - 150, 100, 300, 75);
  /// <summary>
  /// Reused by every brush-mode paint; Update replaces it with a fresh seven-hex list on each
  /// brushed frame.
  /// </summary>
  List<Hex.MapXY> mapDrawCoordinates = new List<Hex.MapXY>();
	MenuItem[] menuItem;
	Undo undo;
  int newGeneral;

  public static int EditX{get{return editX;}}
  public static int EditY{get{return editY;}}
  /// <summary>
  /// Maps the shared menu index onto the second-row tool numbers used by Update, so menuController
  /// 9 gives 1 (control/owner) and 16 gives 8 (tile background).
  /// </summary>
  public static int menuController2ndRow{get{return menuController - 8;}}

	string[] assignObjectiveText = new string[] {"Orders" ,"Set <b>Both</b> Obj"
                                              ,"Set Axis Obj", "Set Allies Obj"};

  int selectedCampaign = -1;
  string[] weatherToolbarText = new string[] {"Map","Zones","Modifiers"};
  /// <summary>
  /// Entry i holds ((i + 3) mod 6) + 1, pairing each value 1–6 with the one three steps round the
  /// cycle.
  /// </summary>
  int[] oppositeSide = new int[] { 4, 5, 6, 1, 2, 3 };
  /// <summary>
  /// fm lists PNG files from the user data folder and fmca lists campaign files; both are filled in
  /// Awake.
  /// </summary>
  FileManager fm = new FileManager(), fmca = new FileManager();

  GUIContent controlToggle = new GUIContent("C", "Show hex control");
  GUIContent hexToggle = new GUIContent("H", "Show hex grid display");
  GUIContent logisticsToggle = new GUIContent("L", "Show rail and convoy");
  GUIContent supplyToggle = new GUIContent("S", "Show supply map");
  GUIContent borderToggle = new GUIContent("B", "Show country borders");
  GUIContent weatherToggle = new GUIContent("W", "Show weather map");
  GUIContent unitToggleTrue = new GUIContent("U", "Show units on");
  GUIContent unitToggleFalse = new GUIContent("U", "Show units off");
  GUIContent supplyAxis = new GUIContent(Game.M.allianceNames[1], "Show supply for " + Game.M.allianceNames[1]);
  GUIContent supplyAllies = new GUIContent(Game.M.allianceNames[2], "Show supply for " + Game.M.allianceNames[2]);
  GUIContent supplyClear = new GUIContent("Clear", "Clear supply maps");

  int weatherZoneNum = 1;

  int clear = 100;

  /// <summary>
  /// Reference text pairing each AI order abbreviation with its meaning, laid out in groups of four
  /// separated by blank lines.
  /// </summary>
  string AITacticText1 = "None = clear order\n" + "RdSup = raid port supply\n" + "SNPat = 2 surface group patrol\n" + "BG Prt = surface fleet port\n\n"
  + "D2 = land defense line 2nd pick\n" + "RdMer = raise convoys\n" + "MNPat = 4 surface group patrol\n" + "CV Prt = carrier fleet port\n\n"
  + "D1 = land defense line 1st pick\n" + "Invade = invasion target hex\n" + "LNPat = 6 surface group patrol\n" + "SS Prt = submarine fleet port\n\n"
  + "-\n" + "GarL = L Corps/Army garrison\n" + "GarHQ = HQ garrison\n" + "OffL = Corps/Army setup offensive\n\n";

  string AITacticText2 = "FtrGar = Air superiority hold hex\n" + "GarA = garrison armor\n" + "HldL = L Corps/Army garrison hold\n" + "OffA = Armor setup offensive\n\n"
  + "IntStr = Air superiority strat bomb defense airfield\n" + "GarS = S Corp/Division garrison\n" + "HldA = Armor garrison hold\n" + "-\n\n"
  + "BmBGar = Bomber hold hex\n" + "Retreat = auto retreat tac range\n" + "-\n" + "HldS = S Corps/Division hold\n\n"
  + "AirAtt = Air offensive Tac Range\n" + "-\n" + "-\n" + "Ignore = no actions tac range";

  /// <summary>
  /// Both overloads store the new GUIContent in the anyGC field, overwriting the previous one, and
  /// return it.
  /// </summary>
  GUIContent AnyGC(string text, string tooltipText) {
    anyGC = new GUIContent(text, tooltipText);
    return anyGC;
  }

  GUIContent AnyGC(Texture2D image, string tooltipText) {
    anyGC = new GUIContent(image, tooltipText);
    return anyGC;
  }

  /// <summary>
  /// Returns false when no menu is open (menuController is -1); otherwise the per-menu mapFlag
  /// entry decides whether map painting is blocked. Update checks this before any edit.
  /// </summary>
  public static bool DisableMapFlag() {
    if (menuController == -1)
      return false;
    return mapFlag[menuController];
  }

	/// <summary>
	/// The array slot of each MenuItem is its menu index: 0 campaign data through 7 file and quit.
	/// The undo stack must be initialised here because Update pushes to it from the first paint.
	/// </summary>
	void Awake () {
		fm.LoadDirectory(Game.DefaultUserDataPath, "*.png");
    fmca.LoadDirectory(Game.DefaultCampaignPath, "*" + Game.CampaignExt);
    // Clears the file name after the directory load, so no campaign file starts out selected.
    fmca.fileName = string.Empty;
    menuItem = new MenuItem[8];
		menuItem[0] = new MenuItem(CampaignData);
		menuItem[1] = new MenuItem(UnitBasics);
		menuItem[2] = new MenuItem(EditMapAndUnit);
		menuItem[3] = new MenuItem(UpdateMap);
		menuItem[4] = new MenuItem(AIStrategy);
		menuItem[5] = new MenuItem(AIUnits);
		menuItem[6] = new MenuItem(MapData);
		menuItem[7] = new MenuItem(FileAndQuit);
		undo = new Undo();
		undo.Init();
	}

  // Use this for initialization
  void Start () {
    // Derives the button layout from the button width: toggles start at 75 * 10 = 750, and the
    // data-box indents become dataBoxX + 30 and 120 + 55 = 175.
    bSeperationTop = bWTop;
    bToggleXStart = bSeperationTop * 10;
    // dataBoxX is read live, but this indent is stored once, so it keeps the screen width seen at
    // Start.
    dataBoxXIndent = dataBoxX + dataBoxPadding;
    dataBoxYIndent = dataBoxY + 55f;
    // Display maps are built only when MapManager asks for map creation; activeMaps records that
    // they exist.
    if (MapManager.CreateMapFlag) {
      MapManager.CreateMaps(maps, Game.M.mapWidth, Game.M.mapHeight);
      GameCycle.ResourceDisplayCalc();
#region Display maps for editor
      activeMaps = true;
#endregion
    }
		// Saves the current move-order turn in moveOrderHolder and sets it to 0 while the editor
		// runs.
		moveOrderHolder = Game.M.moveOrderTurn;
		Game.M.moveOrderTurn = 0;
		// Sets the mouse border limits from the current screen size.
		Mouse.ChangeBorders(0, Screen.width, Screen.height - 90, 155);
  }

  void ChangeMapInternal(){
  }

	void OnApplicationQuit () {
		// Cancels any quit request that reaches this handler, so closing the application does not
		// end the editor from here.
		Application.CancelQuit();
	}

  // Update is called once per frame
  void Update()
  {
    // Painting happens every frame the button is held, not only on the click, so dragging paints a
    // trail of hexes.
    if (Input.GetMouseButton(0) && Mouse.WithinBorderEditor() && !DisableMapFlag())
    {
      editX = Mouse.X;
      editY = Mouse.Y;
      // Stays -1 unless a branch records a prior value. The resource and logistics branches push
      // undo only when the value is above -1.
      int undoRedoValue = -1;
      // Control/owner mode skips open-sea hexes. Only the control change is pushed to undo, with
      // tool id 1.
      if (menuController2ndRow == 1 && !Game.M.map[Mouse.X, Mouse.Y].IsOpenSea()) //controller
      {
        if (!TileCreator.drawBigOrSmallTiles) //single tile draw
        {
          if (changeControlMap)
          {
            undoRedoValue = Game.M.map[Mouse.X, Mouse.Y].control;
            Game.M.map[Mouse.X, Mouse.Y].control = playerSelected;
            MapManager.ChangeSingle(MapManager.ControlMap, Mouse.X, Mouse.Y);
            if (undoRedoValue != playerSelected)
              undo.Push(1, Hex.ConvertMapXY(Mouse.X, Mouse.Y, undoRedoValue));
          }

          if (changeOwnerMap)
          {
            Game.M.map[Mouse.X, Mouse.Y].owner = playerSelected;   //owner
            MapManager.ChangeSingle(MapManager.ControlMap, Mouse.X, Mouse.Y);

            if (changeBorders)
            {
              AddBorders(Mouse.X, Mouse.Y);
            }
          }
        }
        else //draw larger tiles
        {
          // Brush edits change up to seven hexes but push nothing onto the undo stack.
          mapDrawCoordinates = new List<Hex.MapXY>(Hex.Get7HexArea(Mouse.X, Mouse.Y));
          if (changeControlMap)
          {
            for (int i = 0; i < mapDrawCoordinates.Count; i++)
              if (!Game.M.map[mapDrawCoordinates[i].x, mapDrawCoordinates[i].y].IsOpenSea())
                Game.M.map[mapDrawCoordinates[i].x, mapDrawCoordinates[i].y].control = playerSelected;

            MapManager.ChangeList(MapManager.ControlMap, mapDrawCoordinates);
          }

          if (changeOwnerMap)
          {
            for (int i = 0; i < mapDrawCoordinates.Count; i++)
            {
              if (!Game.M.map[mapDrawCoordinates[i].x, mapDrawCoordinates[i].y].IsOpenSea())
              {
                Game.M.map[mapDrawCoordinates[i].x, mapDrawCoordinates[i].y].owner = playerSelected;   //owner
                // This refreshes each painted hex, so the brushed hexes' owner display is updated
                // by that call.
                MapManager.ChangeSingle(MapManager.ControlMap, mapDrawCoordinates[i].x, mapDrawCoordinates[i].y);

                if (changeBorders)
                {
                  AddBorders(mapDrawCoordinates[i].x, mapDrawCoordinates[i].y);
                }
              }
            }
          }
        }

        // With the control, owner and border toggles all off, a click stamps the manual border ID
        // on the hex instead.
        if (!changeControlMap && !changeOwnerMap && !changeBorders)
        {
          Game.M.map[Mouse.X, Mouse.Y].border = TileCreator.ManualBorderID;   //process border
          MapManager.ChangeSingle(MapManager.BorderMap, Mouse.X, Mouse.Y);
        }
      }

      // Terrain is skipped on open sea in single mode. Brush mode writes only hexes whose IsLand
      // check passes.
      if (menuController2ndRow == 2 && !Game.M.map[Mouse.X, Mouse.Y].IsOpenSea()) //terrain
      {
        if (!TileCreator.drawBigOrSmallTiles)
        {
          undoRedoValue = Game.M.map[Mouse.X, Mouse.Y].terrain;
          Game.M.map[Mouse.X, Mouse.Y].terrain = terrainSelected;
          MapManager.ChangeSingle(MapManager.TerrainMap, Mouse.X, Mouse.Y);
          if (undoRedoValue != terrainSelected)
            undo.Push(2, Hex.ConvertMapXY(Mouse.X, Mouse.Y, undoRedoValue));
        }
        else
        {
          mapDrawCoordinates = new List<Hex.MapXY>(Hex.Get7HexArea(Mouse.X, Mouse.Y));
          foreach (Hex.MapXY xy in mapDrawCoordinates)
            if (Game.M.map[xy.x, xy.y].IsLand())
              Game.M.map[xy.x, xy.y].terrain = terrainSelected;

          MapManager.ChangeList(MapManager.TerrainMap, mapDrawCoordinates);
        }
      }

      if (menuController2ndRow == 3) //resources
      {
        // Caps the selection at the length of the resource name list.
        resourceSelected = Mathf.Min(resourceSelected, Game.M.resourceNames.Length);
        undoRedoValue = Game.M.map[Mouse.X, Mouse.Y].resource;
        Game.M.map[Mouse.X, Mouse.Y].resource = resourceSelected;
        // Choosing the none resource writes none to the hex. undoRedoValue is re-read after the
        // write, so in that case it equals the selection.
        if (resourceSelected == Game.M.none)
        {
          undoRedoValue = Game.M.map[Mouse.X, Mouse.Y].resource;
          Game.M.map[Mouse.X, Mouse.Y].resource = Game.M.none;
        }

        if (undoRedoValue != resourceSelected && undoRedoValue > -1)
          undo.Push(3, Hex.ConvertMapXY(Mouse.X, Mouse.Y, undoRedoValue));
        MapManager.ChangeSingle(MapManager.ResourceMap, Mouse.X, Mouse.Y);
      }

      // Weather zones have no sea check, so any hex, water included, can get a zone ID.
      if (menuController2ndRow == 5) //weather
      {
        if (!TileCreator.drawBigOrSmallTiles)
        {
          undoRedoValue = Game.M.map[Mouse.X, Mouse.Y].weather.zoneID;
          Game.M.map[Mouse.X, Mouse.Y].weather.zoneID = weatherSelected;
          if (undoRedoValue != weatherSelected)
            undo.Push(5, Hex.ConvertMapXY(Mouse.X, Mouse.Y, undoRedoValue));
          MapManager.ChangeSingle(MapManager.WeatherMap, Mouse.X, Mouse.Y);
        }
        else
        {
          mapDrawCoordinates = new List<Hex.MapXY>(Hex.Get7HexArea(Mouse.X, Mouse.Y));
          foreach (Hex.MapXY xy in mapDrawCoordinates)
            Game.M.map[xy.x, xy.y].weather.zoneID = weatherSelected;
          MapManager.ChangeList(MapManager.WeatherMap, mapDrawCoordinates);
        }
      }

      if (menuController2ndRow == 6) //tiles
      {
        if (!TileCreator.drawBigOrSmallTiles)
        {
          // GetMouseButtonUp is true only on the release frame, so each warning appears once per
          // stroke. The messages treat bit 1 of tileProp as marking a land tile.
          if (Input.GetMouseButtonUp(0) && Utility.IsBitOn(Game.M.tileProp[tileSelected], 1) && Game.M.map[Mouse.X, Mouse.Y].naval.Count > 0)
            MessageManager.SendGUIMessage("Fleet is now on land tile be sure there is a port");
          if (Input.GetMouseButtonUp(0) && !Utility.IsBitOn(Game.M.tileProp[tileSelected], 1) && (Game.M.map[Mouse.X, Mouse.Y].HasLand || Game.M.map[Mouse.X, Mouse.Y].HasAir))
            MessageManager.SendGUIMessage("Land unit is now on all water tile tile be sure there is a port");
          if (Input.GetMouseButtonUp(0) && Game.M.map[Mouse.X, Mouse.Y].IsCapitol())
            MessageManager.SendGUIMessage("This tile is a capital be aware of what you are changing");

          undoRedoValue = Game.M.map[Mouse.X, Mouse.Y].tile;
          Game.M.map[Mouse.X, Mouse.Y].tile = tileSelected;
          if (undoRedoValue != tileSelected)
            undo.Push(6, Hex.ConvertMapXY(Mouse.X, Mouse.Y, undoRedoValue));
          //set to none if its not land
          if (!Game.M.map[Mouse.X, Mouse.Y].IsLand())
          {
            if (Game.M.map[Mouse.X, Mouse.Y].IsCapitol())
            {
              MessageManager.SendGUIMessage(Game.M.country[Game.M.map[Mouse.X, Mouse.Y].owner].name + " has had its capitol removed\ndue to tile being an ocean tile");
              Game.M.country[Game.M.map[Mouse.X, Mouse.Y].owner].RemoveCapitol();
            }
            Game.M.map[Mouse.X, Mouse.Y].supply.level = 0;
            MapManager.ChangeSingle(MapManager.SupplyMap, Mouse.X, Mouse.Y);
          }

          if (tileSelected == Game.M.ocean)
            AddBorders(Mouse.X, Mouse.Y);
          MapManager.ChangeSingle(MapManager.TileMap, Mouse.X, Mouse.Y);
          // When the erase option is on, the rest of the hex data is cleared after the tile
          // change.
          if (TileCreator.eraseHexInfo)
            EraseMapInfo(Mouse.X, Mouse.Y);
        }
        else //draw larger tiles
        {
          mapDrawCoordinates = new List<Hex.MapXY>(Hex.Get7HexArea(Mouse.X, Mouse.Y));

          foreach (Hex.MapXY xy in mapDrawCoordinates)
          {
            // A brushed hex keeps its old tile if the new one would strand units: fleets under a
            // land tile, or land or air units under a non-land tile.
            bool drawItem = true;
            if (Utility.IsBitOn(Game.M.tileProp[tileSelected], 1) && Game.M.map[xy.x, xy.y].naval.Count > 0)
              drawItem = false;
            if (!Utility.IsBitOn(Game.M.tileProp[tileSelected], 1) && (Game.M.map[xy.x, xy.y].HasLand || Game.M.map[xy.x, xy.y].HasAir))
              drawItem = false;

            if (drawItem)
            {
              Game.M.map[xy.x, xy.y].tile = tileSelected;
              // Painting ocean also resets control, terrain, river and logistics to none and
              // redraws each of those layers.
              if (tileSelected == Game.M.ocean)
              {
                Game.M.map[xy.x, xy.y].control = Game.M.none;
                Game.M.map[xy.x, xy.y].terrain = Game.M.none;
                Game.M.map[xy.x, xy.y].river = Game.M.none;
                Game.M.map[xy.x, xy.y].logistics = Game.M.none;
                MapManager.ChangeSingle(MapManager.ControlMap, xy.x, xy.y);
                MapManager.ChangeSingle(MapManager.TerrainMap, xy.x, xy.y);
                MapManager.ChangeSingle(MapManager.RiverMap, xy.x, xy.y);
                MapManager.ChangeSingle(MapManager.LogisticsMap, xy.x, xy.y);
                AddBorders(xy.x, xy.y);
              }
            }

            //set to none if its not land
            if (!Game.M.map[xy.x, xy.y].IsLand())
              Game.M.map[xy.x, xy.y].supply.level = 0;

            if (TileCreator.eraseHexInfo)
              EraseMapInfo(xy.x, xy.y);
          }

          MapManager.ChangeList(MapManager.SupplyMap, mapDrawCoordinates);
          MapManager.ChangeList(MapManager.TileMap, mapDrawCoordinates);
        }
      }

      if (menuController2ndRow == 4 && !Game.M.map[Mouse.X, Mouse.Y].IsOpenSea()) //rivers
      {
        // The drawRiver option switches from setting a single river value to AddRiver.
        if (!TileCreator.drawRiver)
        {
          undoRedoValue = Game.M.map[Mouse.X, Mouse.Y].river;
          Game.M.map[Mouse.X, Mouse.Y].river = riverSelected;
          if (undoRedoValue != riverSelected)
            undo.Push(4, Hex.ConvertMapXY(Mouse.X, Mouse.Y, undoRedoValue));
          MapManager.ChangeSingle(MapManager.RiverMap, Mouse.X, Mouse.Y);
        }
        else
        {
          AddRiver();
        }
      }

      if (menuController2ndRow == 7) //logistics
      {
        // Logistics mode reuses tileSelected as its selection; GetTile(7) below writes it as well.
        tileSelected = Mathf.Min(tileSelected, Game.M.logisticsTileType.Length);
        if (!TileCreator.drawLogisticsOrSingleTile)
        {
          // The logisticsTileType of the selection decides where it applies: type 2 only on land
          // hexes, type 1 only on water. Selection 0 clears the hex and 7 is placed anywhere. If
          // no branch runs, undoRedoValue stays -1 and no undo is pushed.
          if (Game.M.map[Mouse.X, Mouse.Y].IsLand() && Game.M.logisticsTileType[tileSelected] == 2)
          {
            undoRedoValue = Game.M.map[Mouse.X, Mouse.Y].logistics;
            Game.M.map[Mouse.X, Mouse.Y].logistics = tileSelected;
            MapManager.ChangeSingle(MapManager.LogisticsMap, Mouse.X, Mouse.Y);
          }
          if (Game.M.map[Mouse.X, Mouse.Y].IsWater() && Game.M.logisticsTileType[tileSelected] == 1)
          {
            undoRedoValue = Game.M.map[Mouse.X, Mouse.Y].logistics;
            Game.M.map[Mouse.X, Mouse.Y].logistics = tileSelected;
            MapManager.ChangeSingle(MapManager.LogisticsMap, Mouse.X, Mouse.Y);
          }
          if (tileSelected == 0)
          {
            undoRedoValue = Game.M.map[Mouse.X, Mouse.Y].logistics;
            Game.M.map[Mouse.X, Mouse.Y].logistics = 0;
            MapManager.ChangeSingle(MapManager.LogisticsMap, Mouse.X, Mouse.Y);
          }

          if (tileSelected == 7)
          {
            undoRedoValue = Game.M.map[Mouse.X, Mouse.Y].logistics;
            Game.M.map[Mouse.X, Mouse.Y].logistics = tileSelected;
            MapManager.ChangeSingle(MapManager.LogisticsMap, Mouse.X, Mouse.Y);
          }

          if (undoRedoValue != tileSelected && undoRedoValue > -1)
            undo.Push(7, Hex.ConvertMapXY(Mouse.X, Mouse.Y, undoRedoValue));
        }
        else
        {
          AddRailOrConvoy();
        }
      }

      if (menuController2ndRow == 8) //tile background
      {
        if (!TileCreator.drawBigOrSmallTiles) //single tile draw
        {
          undoRedoValue = Game.M.map[Mouse.X, Mouse.Y].tileFill;
          Game.M.map[Mouse.X, Mouse.Y].tileFill = tileFillSelected;
          if (undoRedoValue != tileFillSelected)
            undo.Push(8, Hex.ConvertMapXY(Mouse.X, Mouse.Y, undoRedoValue));
          MapManager.ChangeSingle(MapManager.TileFillMap, Mouse.X, Mouse.Y);
        }
        else //draw larger tiles
        {
          mapDrawCoordinates = new List<Hex.MapXY>(Hex.Get7HexArea(Mouse.X, Mouse.Y));
          foreach (Hex.MapXY xy in mapDrawCoordinates)
            Game.M.map[xy.x, xy.y].tileFill = tileFillSelected;
          MapManager.ChangeList(MapManager.TileFillMap, mapDrawCoordinates);
        }
      }
    }

    // These selections are refreshed every frame whether or not the mouse is down, from the tile
    // picker for the active tool. Tool 11 also sets playerSelected.
    if (menuController2ndRow == 11)
      playerSelected = GetTile(11);

    if (menuController2ndRow == 1)
      playerSelected = GetTile(1);

    if (menuController2ndRow == 2)
      terrainSelected = GetTile(2);

    if (menuController2ndRow == 3)
      resourceSelected = GetTile(3);

    if (menuController2ndRow == 4)
      riverSelected = GetTile(4);

    if (menuController2ndRow == 5)
      weatherSelected = GetTile(5);

    if (menuController2ndRow == 6)
      tileSelected = GetTile(6);

    if (menuController2ndRow == 7)
      tileSelected = GetTile(7);

    if (menuController2ndRow == 8)
      tileFillSelected = GetTile(8);

    // Menu 4 is the AI-orders page; its edits use the hovered hex, not the painting checks above.
    if (menuController == 4)
    { //Press delete key to clear AI orders
      if (Input.GetKeyUp(KeyCode.Delete))
      {
        switch (assignObjectiveToBothSides)
        {
          case 0:
            // Delete leaves the AI order and move path alone when the current option is 37 or 38,
            // the values the objective cases write into movePath.
            if (AIOption != 37 && AIOption != 38)
            {
              Game.M.map[Mouse.X, Mouse.Y].AIOrder[AISide] = 0;
              Game.M.map[Mouse.X, Mouse.Y].movePath = 0;
            }

            MapManager.ChangeSingle(MapManager.MovePathMap, Mouse.X, Mouse.Y);
            break;
          case 1:
            Game.M.map[Mouse.X, Mouse.Y].AlliedObjectiveOff();
            Game.M.map[Mouse.X, Mouse.Y].AxisObjectiveOff();
            break;
          case 2:
            Game.M.map[Mouse.X, Mouse.Y].AxisObjectiveOff();
            break;
          case 3:
            Game.M.map[Mouse.X, Mouse.Y].AlliedObjectiveOff();
            break;
        }
        // After any case, the move path is set to none and the overlay redrawn.
        Game.M.map[Mouse.X, Mouse.Y].movePath = Game.M.none;
        MapManager.ChangeSingle(MapManager.MovePathMap, Mouse.X, Mouse.Y);
      }
      //press mouse to send orders
      if (Input.GetMouseButtonUp(0) && Mouse.WithinArea(0, 150, Screen.width, Screen.height - 90))
      {
        switch (assignObjectiveToBothSides)
        {
          case 0:
            // An empty tactic label for AIOption is treated as no order, so nothing is written for
            // it.
            if (AITacticOptions[AIOption].Length > 0)
            {
              Game.M.map[Mouse.X, Mouse.Y].AIOrder[AISide] = AIOption;
              Game.M.map[Mouse.X, Mouse.Y].movePath = AIOption;
            }
            MapManager.ChangeSingle(MapManager.MovePathMap, Mouse.X, Mouse.Y);
            break;
          case 1:
            Game.M.map[Mouse.X, Mouse.Y].AlliedObjectiveOn();
            Game.M.map[Mouse.X, Mouse.Y].AxisObjectiveOn();
            // movePath marks objective state: 39 when both sides hold the objective, 37 Axis only,
            // 38 Allies only. Setting one side keeps 39 if the other side is already set.
            Game.M.map[Mouse.X, Mouse.Y].movePath = 39;
            MapManager.ChangeSingle(MapManager.MovePathMap, Mouse.X, Mouse.Y);
            break;
          case 2:
            Game.M.map[Mouse.X, Mouse.Y].AxisObjectiveOn();
            if (Game.M.map[Mouse.X, Mouse.Y].IsAlliedObjective())
              Game.M.map[Mouse.X, Mouse.Y].movePath = 39;
            else
              Game.M.map[Mouse.X, Mouse.Y].movePath = 37;
            MapManager.ChangeSingle(MapManager.MovePathMap, Mouse.X, Mouse.Y);
            break;
          case 3:
            Game.M.map[Mouse.X, Mouse.Y].AlliedObjectiveOn();
            if (Game.M.map[Mouse.X, Mouse.Y].IsAxisObjective())
              Game.M.map[Mouse.X, Mouse.Y].movePath = 39;
            else
              Game.M.map[Mouse.X, Mouse.Y].movePath = 38;
            MapManager.ChangeSingle(MapManager.MovePathMap, Mouse.X, Mouse.Y);
            break;
        }
      }
    }
  }

}
