/*
 * An editor panel for one map layer: it shows the layer's sprite sheet as a clickable palette,
 * lets the user pick a sprite by left click, N/P keys, Previous/Next buttons or right-click
 * sampling from the map, and edits per-sprite bit flags and stats held in the Game.M arrays. Awake
 * derives the grid size and UV cell size from the sheet, Start builds the palette node grid from
 * those values, and OnGUI then draws the panel only while EditorMenu's second-row selection equals
 * mapNumber. spriteNumber is the shared state: every picker writes it, OnGUI reads it for the
 * preview UV rect and for which array entry to edit, and passes it to EditorMenu.SetTile on each
 * pass. The coast and fill buttons sweep the whole map, give each qualifying hex the first sprite
 * whose six edge bits equal its pattern of matching neighbours, and hand the changed hexes to
 * MapManager.ChangeList in one call.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Each instance edits the layer named by its own mapNumber. Per-sprite data is read and written in
/// the Game.M arrays, indexed by spriteNumber. The picker state below belongs to the instance,
/// while the public static flags are shared by every instance.
/// </summary>
public class TileCreator : MonoBehaviour
{
    //Stuff
    public GUISkin mainEditorSkin;
    /// <summary>
    /// bitSelector1 draws the six edge toggles and the centre toggle. bitSelector2 and bitSelector3
    /// draw the two property toggles beside the centre on the land/sea layer.
    /// </summary>
    public GUIStyle bitSelector1;
    public GUIStyle bitSelector2;
    public GUIStyle bitSelector3;
    public GUIStyle bitSelector4;
    public GUIStyle bitSelector5;
    public GUIStyle bitSelector6;

    //map painting stuff
    float xPosition = 30;
    /// <summary>
    /// Scratch arrays rebuilt from the packed flag words on each OnGUI pass. Index i holds bit i+1
    /// of the word, so they only carry edits from one pass to the write-back at the end of the same
    /// branch.
    /// </summary>
    bool[] tileIDCurrent = new bool[32];
    bool[] tilePropCurrent = new bool[32];

    /// <summary>
    /// The sprite sheet for this layer. Awake reads its size before Start reassigns it from
    /// ImageManager.UpdateMapImage.
    /// </summary>
    public Texture2D mapImage;

    public Texture tileSelectionCursor;
    public Texture backgroundLeft;
    public Texture hexBackground;

    //UV stuff for sprite sheet
    private int spriteMapDimX;
    /// <summary>
    /// Sheet size in pixels and the grid it is cut into. spriteNumber counts cells row by row,
    /// starting at column 0 of row 0, and the key, button and click pickers keep it within 0 to
    /// tileColumns * tileRows - 1.
    /// </summary>
    private int spriteMapDimY;
    private int tileColumns;
    private int tileRows;
    private int spriteNumber;
    /// <summary>
    /// Bottom-left corner of the current sprite in UV space, recomputed on each OnGUI pass from
    /// spriteNumber. The two sizes below are one cell's share of the sheet.
    /// </summary>
    private float tileULeft;
    private float tileVBottom;
    private float tileUVSizeVertical;
    private float tileUVSizeHorizontal;

    //map number for stats
    /*Map 0 = not used yet;
     Map 1 = Control Map;
     Map 2 = Terrain Map;
     Map 3 = Resource Map;
     Map 4 = River Map
     Map 5 = Weather Occurance Map
     Map 6 = Land, Sea, Coast & Canal Map
     Map 7 = Truck, Rail & Road Map
     Map 8 = Tilefill for smooth transition
     */
    public int mapNumber = 0;

    public static bool drawBigOrSmallTiles = false;
    /// <summary>
    /// Flipped by the Erase Hex button on the land/sea layer. Because it is static, its state is
    /// shared by every TileCreator.
    /// </summary>
    public static bool eraseHexInfo = false;

    //pos and size of palette
    private Hex.FloatXY[,] tilePalette;
    /// <summary>
    /// Pixel size of the on-screen palette, half the sheet in each axis. The cursor rectangle and
    /// the click area are derived from it.
    /// </summary>
    int paletteWidth;
    int paletteHeight;
    float mousePosX;
    float mousePosY;
    float currentDistance;
    /// <summary>
    /// Top-left corner of the selection cursor's cell, with Y measured upward from the bottom of
    /// the screen like Input.mousePosition. OnGUI flips it with Screen.height - tileSelectedY
    /// before drawing.
    /// </summary>
    float tileSelectedX;
    float tileSelectedY;
    /// <summary>
    /// Shared across instances. This one is flipped by the Draw Rail button on the logistics layer,
    /// and drawRiver by the button on the river layer.
    /// </summary>
    public static bool drawLogisticsOrSingleTile = true;
    public static bool drawRiver = true;

    /// <summary>
    /// Half of one palette cell. It is added to place each node at its cell centre and subtracted
    /// again to get the cursor's corner.
    /// </summary>
    float spacerXCenter;
    float spacerYCenter;

    /// <summary>
    /// Reset to 10000 at the start of each nearest-node search, so any node closer than that
    /// replaces it.
    /// </summary>
    float closestDistance = 10000;

    /// <summary>
    /// Palette origin in GUI coordinates: 5 px from the left and 125 px from the top. Start mirrors
    /// this Y into bottom-up coordinates for the node grid.
    /// </summary>
    float paletteXPos = 5;
    float paletteYPos = 125;
    float tileEditorTitleX = 10;
    float tileEditorTitleY = 100;

    /// <summary>
    /// Old value for the Replace All buttons. The tile, resource and terrain panels share it, and
    /// each passes 0 and tileColumns * tileRows - 1 as its range.
    /// </summary>
    int tileToReplace = 0;

    //manual border drawer vars
    public static int ManualBorderID = 0;
    /// <summary>
    /// Eight empty labels give the manual border toolbar eight buttons. borderImages is drawn over
    /// them, so the picture shows while the toolbar supplies the clicks, and ManualBorderID holds
    /// the chosen index 0 to 7.
    /// </summary>
    string[] borderToolbarText = new string[] { "", "", "", "", "", "", "", "" };
    public Texture2D borderImages;

    //Functions--------------------------------------------------------------------------
    void Awake()
    {

        //get dimensions of tile map sprite sheet
        spriteMapDimX = mapImage.width;
        spriteMapDimY = mapImage.height;

        // Integer division, so a sheet that is not an exact multiple of the tile size drops the
        // partial cell. For example, a 640 x 512 sheet with 64 x 64 tiles gives 10 columns and 8
        // rows.
        tileColumns = spriteMapDimX / MapManager.TileWidth  ; //hardcoded
        tileRows = spriteMapDimY / MapManager.TileHeight; //hardcoded

        //setup UV size for current sprite
        tileUVSizeVertical = 1 / (float)tileRows;
        // One cell's UV extent; with 10 columns and 8 rows this is 0.1 wide and 0.125 high. Awake
        // runs before Start and OnGUI, which both divide by tileColumns and tileRows.
        tileUVSizeHorizontal = 1 / (float)tileColumns;

    }

    // Use this for initialization
    void Start()
    {
        // The palette is drawn at half the sheet size. Both divisions are integer, so with a 640
        // px sheet and 10 columns paletteWidth is 320 and the spacer is 32, and any remainder is
        // dropped before the float is stored.
        paletteWidth = spriteMapDimX / 2;
        float paletteSpacerX = paletteWidth / tileColumns; //to spread out tiles in palette

        paletteHeight = spriteMapDimY / 2;
        float paletteSpacerY = paletteHeight / tileRows; //to spread out tiles in palette

        spacerXCenter = paletteSpacerX / 2;
        spacerYCenter = paletteSpacerY / 2;

        // One node per sheet cell, placed at the cell's centre in bottom-up screen coordinates to
        // match Input.mousePosition. Continuing the example, node [3,0].x is 3 * 32 + 16 + 5 =
        // 117.
        tilePalette = new Hex.FloatXY[tileColumns, tileRows];
        for (int x = 0; x < tilePalette.GetLength(0); x++)
        {
            for (int y = 0; y < tilePalette.GetLength(1); y++)
            {
                tilePalette[x, y].x = (x * paletteSpacerX) + spacerXCenter + paletteXPos;
                // Screen.height - paletteYPos - paletteHeight is the palette's bottom edge
                // measured upward, so row 0 lies at the bottom of the drawn palette, the same row
                // the UV math in OnGUI treats as row 0. These positions use Screen.height as read
                // here, once.
                tilePalette[x, y].y = (y * paletteSpacerY) + spacerYCenter + Screen.height - paletteYPos - paletteHeight;
            }
        }

        // Reassigns the sheet after the grid is built; the grid keeps the dimensions measured in
        // Awake.
        mapImage = ImageManager.UpdateMapImage(mapNumber, mapImage);

    }

    void Update()
    {
        // N and P step spriteNumber by one on key release, clamp it at both ends and then realign
        // the cursor. With 80 cells, pressing N at 79 leaves it at 79.
        if (Input.GetKeyUp(KeyCode.N))
        {
            spriteNumber = spriteNumber + 1;
            spriteNumber = Mathf.Clamp(spriteNumber, 0, tileColumns * tileRows - 1);
            MovePaletteCursorButton();
        }

        if (Input.GetKeyUp(KeyCode.P))
        {
            spriteNumber = spriteNumber - 1;
            spriteNumber = Mathf.Clamp(spriteNumber, 0, tileColumns * tileRows - 1);
            MovePaletteCursorButton();
        }
    }

    void OnGUI()
    {
        // Nothing is drawn or edited unless the editor menu's second-row choice equals this
        // layer's mapNumber and the map is not disabled, so only the matching instance acts.
        if (EditorMenu.menuController2ndRow == mapNumber && EditorMenu.DisableMapFlag() == false)
        {
            Mouse.ChangeBorders(paletteWidth + paletteXPos, Screen.width, Screen.height - 90, 155);

            // GUI.depth 6 orders this panel against other OnGUI scripts; a lower depth draws on
            // top.
            GUI.skin = mainEditorSkin;
            GUI.depth = 6;

            //just greab current tile and setup uv bounds
            tileULeft = ((float)spriteNumber % tileColumns) / tileColumns;
            // The cast comes after the integer division, so this is the whole row index. For
            // sprite 23 with 10 columns and 8 rows, u is 3/10 = 0.3 and v is 2/8 = 0.25, which is
            // sheet row 2 counted from the bottom, the way texture V runs.
            tileVBottom = ((float)(spriteNumber / tileColumns)) / tileRows;

            // The hex background is drawn first so that transparent parts of the sprite preview
            // show it; both share one rectangle.
            GUI.DrawTexture(new Rect(xPosition + 180, Screen.height - 125, 90, 76), hexBackground);//background for tile preview
            //tile previered
            GUI.DrawTextureWithTexCoords(new Rect(xPosition + 180, Screen.height - 125, 90, 76), mapImage, new Rect(tileULeft, tileVBottom, tileUVSizeHorizontal, tileUVSizeVertical));

            //Draw palette and selection cursor
            GUI.DrawTexture(new Rect(0, 90, paletteWidth + paletteXPos * 2, Screen.height - 250), backgroundLeft);

            // The whole sheet is drawn as the palette. The cursor rectangle is one cell of it,
            // paletteWidth / tileColumns by paletteHeight / tileRows.
            GUI.DrawTexture(new Rect(paletteXPos, paletteYPos, paletteWidth, paletteHeight), mapImage);
            // tileSelectedY is the cell's top edge measured upward, so Screen.height minus it
            // gives the GUI top edge. Example with Screen.height 800, paletteHeight 256 and 8 rows
            // of 32: node row 0 has y = 16 + 800 - 125 - 256 = 435, the stored top is 435 - 16 +
            // 32 = 451, and the cursor is drawn at 349, which is 125 + 256 - 32, the palette's
            // bottom cell.
            GUI.DrawTexture(new Rect(tileSelectedX, Screen.height - tileSelectedY, paletteWidth / tileColumns, paletteHeight / tileRows), tileSelectionCursor);

            //Move cursor on palette by clicking
            if (Input.GetMouseButtonUp(0) && Mouse.WithinArea(0f, 160f, paletteWidth + paletteXPos, (float)Screen.height - 100) == true)
            {   
                //use palette grid as nodes to get distances from, without this doesnt work
                MovePaletteCursorMouse();
            }//end mouse button

            //Move cursor on palette by using buttons N - next, P - previous, also move large tile preview
            if (GUI.Button(new Rect(xPosition + 130, Screen.height - 125, 50, 25), "<b>P</b>revious"))
            {
                // Same stepping as the P key in Update. Both paths clamp before calling
                // MovePaletteCursorButton, which needs spriteNumber inside the grid.
                spriteNumber = spriteNumber - 1;
                spriteNumber = Mathf.Clamp(spriteNumber, 0, tileColumns * tileRows - 1);
                MovePaletteCursorButton();
            }
            if (GUI.Button(new Rect(xPosition + 270, Screen.height - 125, 50, 25), "<b>N</b>ext"))
            {
                spriteNumber = spriteNumber + 1;
                spriteNumber = Mathf.Clamp(spriteNumber, 0, tileColumns * tileRows - 1);
                MovePaletteCursorButton();
            }
            
            //changes map when using mouse on grid
            EditorMenu.SetTile(mapNumber, spriteNumber);

            //Sprite number and Map Value name for new tile map editor
            GUI.Box(new Rect(xPosition + 190, Screen.height - 45, 150, 25), "Sprite #: " + spriteNumber);
            // Name of the current sprite's value in this layer, refreshed on every pass.
            GUI.Box(new Rect(xPosition + 190, Screen.height - 22, 150, 25), MapManager.GetMapValueName(mapNumber, spriteNumber)); 

            if (mapNumber == MapManager.ControlMap)
            {
                GUI.Box(new Rect(tileEditorTitleX, tileEditorTitleY, 250, 20), "<b>Control Tile Map</b>");

                // The three toggles write EditorMenu's static flags directly, so their state
                // outlives this panel and is shared with every reader of those flags.
                EditorMenu.changeOwnerMap = GUI.Toggle(new Rect(xPosition + 350, Screen.height - 125, 100, 25), EditorMenu.changeOwnerMap, new GUIContent("Owner", "change owner of hex"));
                EditorMenu.changeControlMap = GUI.Toggle(new Rect(xPosition + 350, Screen.height - 100, 100, 25), EditorMenu.changeControlMap, new GUIContent("Control", "change control of hex"));
                EditorMenu.changeBorders = GUI.Toggle(new Rect(xPosition + 350, Screen.height - 75, 100, 25), EditorMenu.changeBorders, new GUIContent("Borders", "change borders with owner"));

                //these are all disables
                if (EditorMenu.changeControlMap == false
                    && EditorMenu.changeOwnerMap == false
                    && EditorMenu.changeBorders == false)
                {
                    
                    // Manual border drawing is on exactly when all three toggles are off; it has
                    // no flag of its own.
                    GUI.Box(new Rect(xPosition + 450, Screen.height - 100, 250, 50), "Manual border draw <b>ENABLED</b>\nClick border toggle to disable");

                    //manual border drawer toolbar
                    ManualBorderID = GUI.Toolbar(new Rect(xPosition + 350, Screen.height - 50, borderImages.width, borderImages.height), ManualBorderID, borderToolbarText);
                    // Drawn after the toolbar so the image covers the empty buttons. Both use
                    // borderImages' own pixel size, so each of the eight buttons spans one eighth
                    // of its width.
                    GUI.DrawTexture(new Rect(xPosition + 350, Screen.height - 50, borderImages.width, borderImages.height), borderImages);
                }
                else
                {
                    // Clearing all three flags switches to manual drawing on the next pass.
                    if (GUI.Button(new Rect(xPosition + 450, Screen.height - 100, 250, 25), "<b>ENABLE</b> manual border draw"))
                    {
                        EditorMenu.changeOwnerMap = false;
                        EditorMenu.changeControlMap = false;
                        EditorMenu.changeBorders = false;
                    }//end button
                }//end else
            }//end control map

            if (mapNumber == MapManager.WeatherMap)//weather map
            {
                GUI.Box(new Rect(tileEditorTitleX, tileEditorTitleY, 250, 20), "<b>Weather Zones</b>");
            }//end weather map

            if (mapNumber == MapManager.TileMap)//land/sea map
            {
                GUI.Box(new Rect(tileEditorTitleX, tileEditorTitleY, 250, 20), "<b>Land/Sea Tile Map</b>");
                //auto-fill coastline with a tile
                if (GUI.Button(new Rect(xPosition + 350, Screen.height - 125, 100, 25), "Fill in Coast"))
                {
                    FillCoastLine();
                }
                if (GUI.Button(new Rect(xPosition + 350, Screen.height - 100, 100, 25), "Smooth Coast"))
                {
                    SmoothCoastLine();
                }

                GUIX.ToggleWithText(new Rect(xPosition + 350, Screen.height - 75, 100, 25), ref eraseHexInfo, "Erase Hex ON", "Erase Hex OFF");

                //boolean thing
                tilePropCurrent = new bool[32];
                // Reads all 32 flag bits of this sprite's property word; index i holds bit i+1.
                for (int i = 0; i < tilePropCurrent.Length; i++)
                {
                    tilePropCurrent[i] = Utility.IsBitOn(Game.M.tileProp[spriteNumber], i+1);
                }

                // Canal is bit 16 and Bliz. Freeze is bit 17 of the property word.
                tilePropCurrent[15] = GUI.Toggle(new Rect(xPosition + 350, Screen.height - 50, 100, 25), tilePropCurrent[15], new GUIContent("Canal", "Is tile a canal"));
                tilePropCurrent[16] = GUI.Toggle(new Rect(xPosition + 350, Screen.height - 25, 100, 25), tilePropCurrent[16], new GUIContent("Bliz. Freeze", "no rail move in Blizzard"));

                // Written back at once so the second read below picks up these two toggles.
                // Without this write, the later write-back would restore their old values.
                Game.M.tileProp[spriteNumber] = Utility.BitsToUInt(tilePropCurrent);

                //replace tile stuff
                GUI.Box(new Rect(xPosition + 500, Screen.height - 125, 100, 25), "Replace tiles");
                tileToReplace = GUIX.ButtonIncDecSplit(tileToReplace, xPosition + 560, Screen.height - (127 - 25), 0, tileColumns * tileRows - 1);
                GUI.Box(new Rect(xPosition + 500, Screen.height - 100, 100, 25), "Old Tile");

                if (GUI.Button(new Rect(xPosition + 500, Screen.height - 75, 200, 25), "Replace All with Selected"))
                {
                    // Scans every hex. Each match gets the selected sprite and is redrawn at once
                    // with ChangeSingle, one call per hex. If the old and selected values are
                    // equal, the same value is simply written back.
                    for (int i = 0; i < Game.M.mapWidth; i++)
                    {
                        for (int j = 0; j < Game.M.mapHeight; j++)
                        {   
                            if (Game.M.map[i, j].tile == tileToReplace)
                            {   
                                Game.M.map[i, j].tile = spriteNumber;
                                MapManager.ChangeSingle(MapManager.TileMap, i, j);
                            }
                        }
                    }
                }

                // Fresh arrays. The edge layout here uses odd indices 1 to 11, which are bits 2 to
                // 12, the same six bits that FillCoastLine and SmoothCoastLine compare.
                tileIDCurrent = new bool[32];
                tilePropCurrent = new bool[32];
                for (int i = 0; i < tileIDCurrent.Length; i++)
                {
                    //+1 because index starts at 0 but first bit needed to be 1
                    tileIDCurrent[i] = Utility.IsBitOn(Game.M.tileID[spriteNumber], i+1); //eg = 1, label =+-, + bit = 2, etc 1, 2, 4, 8 
                    tilePropCurrent[i] = Utility.IsBitOn(Game.M.tileProp[spriteNumber], i + 1); 
                }
                
                // Edge toggles run clockwise from the top: index 1 top, 3 upper right, 5 lower
                // right, 7 bottom, 9 lower left, 11 upper left. Index 12 is the centre toggle,
                // which is bit 13.
                tileIDCurrent[1] = GUI.Toggle(new Rect(xPosition + (25), Screen.height - (100 + 20), 20, 20), tileIDCurrent[1], "", bitSelector1);
                tileIDCurrent[3] = GUI.Toggle(new Rect(xPosition + (50 + 25), Screen.height - (50 + 45), 20, 20), tileIDCurrent[3], "", bitSelector1);
                tileIDCurrent[5] = GUI.Toggle(new Rect(xPosition + (50 + 25), Screen.height - 45, 20, 20), tileIDCurrent[5], "", bitSelector1);
                tileIDCurrent[7] = GUI.Toggle(new Rect(xPosition + (25), Screen.height - 20, 20, 20), tileIDCurrent[7], "", bitSelector1);
                tileIDCurrent[9] = GUI.Toggle(new Rect(xPosition + (-50 + 25), Screen.height - 45, 20, 20), tileIDCurrent[9], "", bitSelector1);
                tileIDCurrent[11] = GUI.Toggle(new Rect(xPosition + (-50 + 25), Screen.height - (50 + 45), 20, 20), tileIDCurrent[11], "", bitSelector1);
                //center bit
                tileIDCurrent[12] = GUI.Toggle(new Rect(xPosition + (25), Screen.height - 70, 20, 20), tileIDCurrent[12], "", bitSelector1); //starts out off position

                //extra properties
                tilePropCurrent[0] = GUI.Toggle(new Rect(xPosition + 0, Screen.height - 70, 20, 20), tilePropCurrent[0], "", bitSelector2); //starts out off position
                // Bits 1 and 2 of the property word, drawn to the left and right of the centre
                // toggle.
                tilePropCurrent[1] = GUI.Toggle(new Rect(xPosition + 50, Screen.height - 70, 20, 20), tilePropCurrent[1], "", bitSelector3); //starts out off position

                //if 0 set all to 0
                if (GUI.Button(new Rect(xPosition + 10, Screen.height - 50, 25, 25), "<size=20>□</size>"))
                {
                    // The clear and fill-all buttons touch the odd indices 1 to 11
                    // used by this layer's edge toggles.
                    for (int i = 1; i < 12; i += 2)
                    {
                        tileIDCurrent[i] = false;
                    }
                }

                if (GUI.Button(new Rect(xPosition + 35, Screen.height - 50, 25, 25), "<size=20>■</size>"))
                {
                    for (int i = 1; i < 12; i += 2)
                    {
                        tileIDCurrent[i] = true;
                    }
                }

                // Both words are written on every pass while this layer is shown, even when
                // nothing changed.
                Game.M.tileID[spriteNumber] = Utility.BitsToUInt(tileIDCurrent);
                Game.M.tileProp[spriteNumber] = Utility.BitsToUInt(tilePropCurrent);
            }//end land/sea map

            if (mapNumber == MapManager.RiverMap)//river map
            {
                GUI.Box(new Rect(tileEditorTitleX, tileEditorTitleY, 250, 20), "<b>River Tile Map</b>");

                // Only bits 1 to 6 are read; the remaining entries stay false and go into the
                // write-back as they are.
                tileIDCurrent = new bool[32];
                for (int i = 0; i < 6; i++)
                {
                    tileIDCurrent[i] = Utility.IsBitOn(Game.M.riverID[spriteNumber], i+1); //eg = 1, label =+-, + bit = 2, etc 1, 2, 4, 8 
                }

                GUIX.ToggleWithText(new Rect(xPosition + 350, Screen.height - 125, 100, 25), ref drawRiver, "Draw River ON", "Draw River OFF");

                // Same clockwise layout as the land/sea edges, but at indices 0 to 5, which are
                // bits 1 to 6. AddFillTileSides and AddTerrainLine compare bit j against neighbour
                // direction j in this numbering.
                tileIDCurrent[0] = GUI.Toggle(new Rect(xPosition + (25), Screen.height - (100 + 20), 20, 20), tileIDCurrent[0], "", bitSelector1);
                tileIDCurrent[1] = GUI.Toggle(new Rect(xPosition + (50 + 25), Screen.height - (50 + 45), 20, 20), tileIDCurrent[1], "", bitSelector1);
                tileIDCurrent[2] = GUI.Toggle(new Rect(xPosition + (50 + 25), Screen.height - 45, 20, 20), tileIDCurrent[2], "", bitSelector1);
                tileIDCurrent[3] = GUI.Toggle(new Rect(xPosition + (25), Screen.height - 20, 20, 20), tileIDCurrent[3], "", bitSelector1);
                tileIDCurrent[4] = GUI.Toggle(new Rect(xPosition + (-50 + 25), Screen.height - 45, 20, 20), tileIDCurrent[4], "", bitSelector1);
                tileIDCurrent[5] = GUI.Toggle(new Rect(xPosition + (-50 + 25), Screen.height - (50 + 45), 20, 20), tileIDCurrent[5], "", bitSelector1);

                //if 0 set all to 0
                if (GUI.Button(new Rect(xPosition + 10, Screen.height - 50, 25, 25), "<size=20>□</size>"))
                {
                    for (int i = 0; i < 6; i++)
                    {
                        tileIDCurrent[i] = false;
                    }
                }

                if (GUI.Button(new Rect(xPosition + 35, Screen.height - 50, 25, 25), "<size=20>■</size>"))
                {
                    for (int i = 0; i < 6; i++)
                    {
                        tileIDCurrent[i] = true;
                    }
                }

                Game.M.riverID[spriteNumber] = Utility.BitsToUInt(tileIDCurrent);

            }//end river map 

            if (mapNumber == MapManager.LogisticsMap)//logistics map
            {
                GUI.Box(new Rect(tileEditorTitleX, tileEditorTitleY, 250, 20), "<b>Logistics Tile Map</b>");
                //boolean thing
                tilePropCurrent = new bool[32];
                try
                {
                    // Sprites from 48 up are looked up in escortArea at spriteNumber - 48. Below
                    // 48 the index is negative, the throw is caught and no name box is drawn; the
                    // same happens for any index past the end.
                    GUI.Box(new Rect(xPosition + 190, Screen.height - 150, 150, 25), Game.M.escortArea[spriteNumber - 48].name);
                } catch { }

                // The property word is read in full because the three route toggles below edit
                // only indices 4, 6 and 17, and the rest must survive the write-back.
                for (int i = 0; i < tilePropCurrent.Length; i++)
                {
                    tilePropCurrent[i] = Utility.IsBitOn(Game.M.tileProp[spriteNumber], i+1);
                }

                tileIDCurrent = new bool[32];
                for (int i = 0; i < 6; i++)
                {
                    tileIDCurrent[i] = Utility.IsBitOn(Game.M.logisticsID[spriteNumber], i+1); //eg = 1, label =+-, + bit = 2, etc 1, 2, 4, 8 
                }
                
                GUIX.ToggleWithText(new Rect(xPosition + 350, Screen.height - 125, 100, 25), ref drawLogisticsOrSingleTile,"Draw Rail ON", "Draw Rail OFF" );

                // Convoy Route (bit 5), Rail (bit 7) and Road (bit 18) are kept exclusive. Each
                // check runs right after its own toggle and clears the others before they are
                // drawn, so the last click wins. For example, with Rail on, clicking Convoy sets
                // index 4 and clears 6, and the Rail toggle is then drawn off.
                tilePropCurrent[4] = GUI.Toggle(new Rect(xPosition + 350, Screen.height - 100, 100, 25), tilePropCurrent[4], new GUIContent("Convoy Route", "Is hex a Convoy"));
                if (tilePropCurrent[4] == true) {
                    tilePropCurrent[6] = false;
                    tilePropCurrent[17] = false;
                }

                tilePropCurrent[6] = GUI.Toggle(new Rect(xPosition + 350, Screen.height - 75, 100, 25), tilePropCurrent[6], new GUIContent("Rail", "Is hex a Rail"));
                if (tilePropCurrent[6] == true)
                {
                    tilePropCurrent[4] = false;
                    tilePropCurrent[17] = false;
                }

                tilePropCurrent[17] = GUI.Toggle(new Rect(xPosition + 350, Screen.height - 50, 100, 25), tilePropCurrent[17], new GUIContent("Road", "Is hex a Road"));
                if (tilePropCurrent[17] == true)
                {
                    tilePropCurrent[6] = false;
                    tilePropCurrent[4] = false;
                }

                //bit selector stuff
                tileIDCurrent[0] = GUI.Toggle(new Rect(xPosition + (25), Screen.height - (100 + 20), 20, 20), tileIDCurrent[0], "", bitSelector1);
                tileIDCurrent[1] = GUI.Toggle(new Rect(xPosition + (50 + 25), Screen.height - (50 + 45), 20, 20), tileIDCurrent[1], "", bitSelector1);
                tileIDCurrent[2] = GUI.Toggle(new Rect(xPosition + (50 + 25), Screen.height - 45, 20, 20), tileIDCurrent[2], "", bitSelector1);
                tileIDCurrent[3] = GUI.Toggle(new Rect(xPosition + (25), Screen.height - 20, 20, 20), tileIDCurrent[3], "", bitSelector1);
                tileIDCurrent[4] = GUI.Toggle(new Rect(xPosition + (-50 + 25), Screen.height - 45, 20, 20), tileIDCurrent[4], "", bitSelector1);
                tileIDCurrent[5] = GUI.Toggle(new Rect(xPosition + (-50 + 25), Screen.height - (50 + 45), 20, 20), tileIDCurrent[5], "", bitSelector1);

                //if 0 set all to 0
                if (GUI.Button(new Rect(xPosition + 10, Screen.height - 50, 25, 25), "<size=20>□</size>"))
                {
                    for (int i = 0; i < 6; i++)
                    {
                        tileIDCurrent[i] = false;
                    }
                }

                if (GUI.Button(new Rect(xPosition + 35, Screen.height - 50, 25, 25), "<size=20>■</size>"))
                {
                    for (int i = 0; i < 6; i++)
                    {
                        tileIDCurrent[i] = true;
                    }
                }

                //set information
                Game.M.logisticsID[spriteNumber] = Utility.BitsToUInt(tileIDCurrent);
                // The property word carries the route choice, while logisticsID above carries the
                // edge bits.
                Game.M.tileProp[spriteNumber] = Utility.BitsToUInt(tilePropCurrent);
            }//end Logistics tile map

            if (mapNumber == MapManager.ResourceMap)//resource map
            {
                GUI.Box(new Rect(tileEditorTitleX, tileEditorTitleY, 250, 20), "<b>Resources Tile Map</b>");

                //boolean thing
                tilePropCurrent = new bool[32];
                for (int i = 0; i < tilePropCurrent.Length; i++)
                {
                    tilePropCurrent[i] = Utility.IsBitOn(Game.M.tileProp[spriteNumber], i + 1);
                }

                // Property bits used here are Port 9, Rugged 12, Naval Loop 15, Str. Res. 10,
                // Supply Source 6, Airfield 11, Minefield 3 and Destroy 8, each being its index
                // plus one.
                tilePropCurrent[8] = GUI.Toggle(new Rect(xPosition + 350, Screen.height - 125, 100, 25), tilePropCurrent[8], new GUIContent("Port", "Toggle port type"));
                tilePropCurrent[11] = GUI.Toggle(new Rect(xPosition + 350, Screen.height - 100, 100, 25), tilePropCurrent[11], new GUIContent("Rugged", "No tank retreat bonus"));
                tilePropCurrent[14] = GUI.Toggle(new Rect(xPosition + 350, Screen.height - 75, 100, 25), tilePropCurrent[14], new GUIContent("Naval Loop", "Is this a naval loop"));
                tilePropCurrent[9] = GUI.Toggle(new Rect(xPosition + 350, Screen.height - 50, 100, 25), tilePropCurrent[9], new GUIContent("Str. Res.", "Increases overall economy"));

                tilePropCurrent[5] = GUI.Toggle(new Rect(xPosition + 450, Screen.height - 75, 100, 25), tilePropCurrent[5], new GUIContent("Supply Source", "Is tile a supply source"));
                tilePropCurrent[10] = GUI.Toggle(new Rect(xPosition + 450, Screen.height - 50, 100, 25), tilePropCurrent[10], new GUIContent("Airfield", "Is resource an airfield"));
                tilePropCurrent[2] = GUI.Toggle(new Rect(xPosition + 450, Screen.height - 125, 100, 25), tilePropCurrent[2], new GUIContent("Minefield", "Control to enter with navies"));
                tilePropCurrent[7] = GUI.Toggle(new Rect(xPosition + 450, Screen.height - 100, 100, 25), tilePropCurrent[7], new GUIContent("Destroy", "Can tile be destroyed on occupation"));

                // Sprite 0 gets no stat controls, so its production, oil, defense, anti-air and
                // morale entries are never edited here.
                if (spriteNumber > 0)
                {
                    GUI.Box(new Rect(xPosition + 560, Screen.height - 125, 90, 20), new GUIContent("Production:", "Change production value"));
                    // Each stat is edited through ButtonIncDec with limits 0 to 50, except the
                    // defense modifier at 0 to 500, and is stored straight into its per-sprite
                    // array.
                    Game.M.resourceProductionValue[spriteNumber] = GUIX.ButtonIncDec(Game.M.resourceProductionValue[spriteNumber], xPosition + 700, Screen.height - 127, true, 0, 50);
                    GUI.Box(new Rect(xPosition + 650, Screen.height - 125, 50, 20), Game.M.resourceProductionValue[spriteNumber].ToString());

                    GUI.Box(new Rect(xPosition + 560, Screen.height - 105, 90, 20), new GUIContent("Oil:", "Change oil value"));
                    Game.M.resourceOilValue[spriteNumber] = GUIX.ButtonIncDec(Game.M.resourceOilValue[spriteNumber], xPosition + 700, Screen.height - 107, true, 0, 50);
                    GUI.Box(new Rect(xPosition + 650, Screen.height - 105, 50, 20), Game.M.resourceOilValue[spriteNumber].ToString());

                    GUI.Box(new Rect(xPosition + 560, Screen.height - 86, 90, 20), new GUIContent("Defense:", "Reduce attacker strength"));
                    Game.M.resourceModifier[spriteNumber] = GUIX.ButtonIncDec(Game.M.resourceModifier[spriteNumber], xPosition + 700, Screen.height - 87, true, 0, 500);
                    GUI.Box(new Rect(xPosition + 650, Screen.height - 85, 100, 20), "+" + Game.M.resourceModifier[spriteNumber] + "%");

                    GUI.Box(new Rect(xPosition + 560, Screen.height - 65, 90, 20), new GUIContent("Default AA:", "Change air defense value"));
                    Game.M.resourceAntiAirValue[spriteNumber] = GUIX.ButtonIncDec(Game.M.resourceAntiAirValue[spriteNumber], xPosition + 700, Screen.height - 67, true, 0, 50);
                    GUI.Box(new Rect(xPosition + 650, Screen.height - 65, 100, 20), Game.M.resourceAntiAirValue[spriteNumber].ToString());

                    GUI.Box(new Rect(xPosition + 560, Screen.height - 45, 90, 20), new GUIContent("Morale:", "Morale value of resource"));
                    Game.M.resourceMoralValue[spriteNumber] = GUIX.ButtonIncDec(Game.M.resourceMoralValue[spriteNumber], xPosition + 700, Screen.height - 47, true, 0, 50);
                    GUI.Box(new Rect(xPosition + 650, Screen.height - 45, 100, 20), "+" + Game.M.resourceMoralValue[spriteNumber]);
                }

                // Written after the stats block, so the flag toggles are saved for sprite 0 as
                // well.
                Game.M.tileProp[spriteNumber] = Utility.BitsToUInt(tilePropCurrent);

                //replace resource stuff!
                GUI.Box(new Rect(xPosition + 750, Screen.height - 125, 200, 25), "Replace Resources");
                tileToReplace = GUIX.ButtonIncDecSplit(tileToReplace, xPosition + 835, Screen.height - (127 - 25), 0, tileColumns * tileRows - 1);
                GUI.Box(new Rect(xPosition + 750, Screen.height - 100, 100, 25), "Old Tile");

                if (GUI.Button(new Rect(xPosition + 750, Screen.height - 75, 200, 25), "Replace All with Selected"))
                {
                    for (int i = 0; i < Game.M.mapWidth; i++)
                    {
                        for (int j = 0; j < Game.M.mapHeight; j++)
                        {
                            // Matches on the resource field only; the other fields of the hex are
                            // left alone.
                            if (Game.M.map[i, j].resource == tileToReplace)
                            {
                                Game.M.map[i, j].resource = spriteNumber;
                                MapManager.ChangeSingle(MapManager.ResourceMap, i, j);
                            }
                        }
                    }
                }

            }//end resource map

            if (mapNumber == MapManager.TerrainMap)//terrain map
            {
                GUI.Box(new Rect(tileEditorTitleX, tileEditorTitleY, 250, 20), "<b>Terrain Tile Map</b>");

                //boolean thing
                tilePropCurrent = new bool[32];
                for (int i = 0; i < tilePropCurrent.Length; i++)
                {
                    tilePropCurrent[i] = Utility.IsBitOn(Game.M.tileProp[spriteNumber], i + 1);
                }

                // Airfield is bit 13, Rugged is bit 14 and Blocked is bit 21.
                tilePropCurrent[12] = GUI.Toggle(new Rect(xPosition + 350, Screen.height - 100, 100, 25), tilePropCurrent[12], new GUIContent("Airfield", "Is terrain an airfield"));
                tilePropCurrent[13] = GUI.Toggle(new Rect(xPosition + 350, Screen.height - 75, 100, 25), tilePropCurrent[13], new GUIContent("Rugged", "+1 tank move, no tank retreat bonus"));
                tilePropCurrent[20] = GUI.Toggle(new Rect(xPosition + 350, Screen.height - 50, 100, 25), tilePropCurrent[20], new GUIContent("Blocked", "This hex doesnt exist on map"));

                GUI.Box(new Rect(xPosition + 365, Screen.height - 125, 150, 20), new GUIContent("Move Cost:", "OPs for land to move through"));
                GUI.Box(new Rect(xPosition + 535, Screen.height - 125, 125, 20), "99 = Impassable");
                // Passes 1 and 99 as the limits for move cost; the box beside it labels 99 as
                // impassable.
                Game.M.terrainMoveCost[spriteNumber] = GUIX.ButtonIncDecSplit(Game.M.terrainMoveCost[spriteNumber], xPosition + 450, Screen.height - 125, 1, 99);

                //bit selectors

                tileIDCurrent = new bool[32];
                for (int i = 0; i < 6; i++)
                {
                    tileIDCurrent[i] = Utility.IsBitOn(Game.M.terrainID[spriteNumber], i+1);
                }

                tileIDCurrent[0] = GUI.Toggle(new Rect(xPosition + (25), Screen.height - (100 + 20), 20, 20), tileIDCurrent[0], "", bitSelector1);
                tileIDCurrent[1] = GUI.Toggle(new Rect(xPosition + (50 + 25), Screen.height - (50 + 45), 20, 20), tileIDCurrent[1], "", bitSelector1);
                tileIDCurrent[2] = GUI.Toggle(new Rect(xPosition + (50 + 25), Screen.height - 45, 20, 20), tileIDCurrent[2], "", bitSelector1);
                tileIDCurrent[3] = GUI.Toggle(new Rect(xPosition + (25), Screen.height - 20, 20, 20), tileIDCurrent[3], "", bitSelector1);
                tileIDCurrent[4] = GUI.Toggle(new Rect(xPosition + (-50 + 25), Screen.height - 45, 20, 20), tileIDCurrent[4], "", bitSelector1);
                tileIDCurrent[5] = GUI.Toggle(new Rect(xPosition + (-50 + 25), Screen.height - (50 + 45), 20, 20), tileIDCurrent[5], "", bitSelector1);

                //if 0 set all to 0
                if (GUI.Button(new Rect(xPosition + 10, Screen.height - 50, 25, 25), "<size=20>□</size>"))
                {
                    for (int i = 0; i < 6; i++)
                    {
                        tileIDCurrent[i] = false;
                    }
                }

                if (GUI.Button(new Rect(xPosition + 35, Screen.height - 50, 25, 25), "<size=20>■</size>"))
                {
                    for (int i = 0; i < 6; i++)
                    {
                        tileIDCurrent[i] = true;
                    }
                }

                // terrainID carries the six edge bits that AddTerrainLine matches against
                // neighbours of type 2.
                Game.M.terrainID[spriteNumber] = Utility.BitsToUInt(tileIDCurrent);
                Game.M.tileProp[spriteNumber] = Utility.BitsToUInt(tilePropCurrent);

                //stats stuff
                GUI.Box(new Rect(xPosition + 350, Screen.height - (10 + 15) , 150, 20), "Terrain Type:");//(10 + 15) increase 15 so doesnt look weird
                // The selection grid shows terrainNames four per row and stores the chosen index
                // as this sprite's terrain type.
                Game.M.terrainType[spriteNumber] = GUI.SelectionGrid(new Rect(xPosition + 450, Screen.height - 100, 250, 100), Game.M.terrainType[spriteNumber], Game.M.terrainNames, 4);

                //created terrain modifiers by auto adding them
                float tempCount = 0;
                GUI.Box(new Rect(xPosition + 750, Screen.height - 125, 600, 20), "<b>Terrain Type Defense Modifier %</b> - Each terrain tile has it's own movement value");
                // One modifier per terrain name, indexed by type rather than by sprite, so every
                // sprite of that type shares it. They are laid out in rows of five: tempCount
                // gives the row and i / 5 the 200 px column. For i = 7 that is column 1, row 2,
                // drawn at Screen.height - 60.
                for (int i = 0; i < Game.M.terrainNames.Length; i++)
                {
                    GUI.Box(new Rect(xPosition + 750 + 90 + ((i / 5) * 200) , Screen.height - (100 - (tempCount * 20)), 100, 20), Game.M.terrainNames[i]);
                    Game.M.terrainModifer[i] = GUIX.ButtonIncDecSplit(Game.M.terrainModifer[i], xPosition + 750 + 5 + ((i / 5) * 200), Screen.height - (100 - (tempCount * 20)), 0, 99);
                    tempCount = tempCount + 1;
                    if (tempCount == 5)
                    {
                        tempCount = 0;
                    }
                }

                //replace tile stuff
                GUI.Box(new Rect(xPosition + 750 + 600, Screen.height - 75, 200, 25), "Replace Terrain");
                tileToReplace = GUIX.ButtonIncDecSplit(tileToReplace, xPosition + 750 + 600 + 85, Screen.height - (77 - 25), 0, tileColumns * tileRows - 1);
                GUI.Box(new Rect(xPosition + 750 + 600, Screen.height - (50), 100, 25), "Old Terrain");

                if (GUI.Button(new Rect(xPosition + 750 + 600, Screen.height - 25, 200, 25), "Replace All with Selected"))
                {
                    for (int i = 0; i < Game.M.mapWidth; i++)
                    {
                        for (int j = 0; j < Game.M.mapHeight; j++)
                        {
                            if (Game.M.map[i, j].terrain == tileToReplace)
                            {
                                //don't put terrain on nonlands
                                if (Game.M.map[i, j].tile > 0)
                                {
                                    Game.M.map[i, j].terrain = spriteNumber;
                                    MapManager.ChangeSingle(MapManager.TerrainMap, i, j);
                                }
                                else
                                {
                                    // A matching hex whose tile is 0 or less is reset to terrain 0
                                    // and, unlike the branch above, is not redrawn through
                                    // ChangeSingle.
                                    Game.M.map[i, j].terrain = 0;
                                }
                            }
                        }
                    }
                }



            }//end terrian map

            if (mapNumber == MapManager.TileFillMap)//tile fill map
            {
                GUI.Box(new Rect(tileEditorTitleX, tileEditorTitleY, 250, 20), "<b>Tile Fill Map</b>");

                tileIDCurrent = new bool[32];
                for (int i = 0; i < 6; i++)
                {
                    tileIDCurrent[i] = Utility.IsBitOn(Game.M.tileFillID[spriteNumber], i+1); //eg = 1, label =+-, + bit = 2, etc 1, 2, 4, 8 
                }

                //bit selector stuff
                tileIDCurrent[0] = GUI.Toggle(new Rect(xPosition + (25), Screen.height - (100 + 20), 20, 20), tileIDCurrent[0], "", bitSelector1);
                tileIDCurrent[1] = GUI.Toggle(new Rect(xPosition + (50 + 25), Screen.height - (50 + 45), 20, 20), tileIDCurrent[1], "", bitSelector1);
                tileIDCurrent[2] = GUI.Toggle(new Rect(xPosition + (50 + 25), Screen.height - 45, 20, 20), tileIDCurrent[2], "", bitSelector1);
                tileIDCurrent[3] = GUI.Toggle(new Rect(xPosition + (25), Screen.height - 20, 20, 20), tileIDCurrent[3], "", bitSelector1);
                tileIDCurrent[4] = GUI.Toggle(new Rect(xPosition + (-50 + 25), Screen.height - 45, 20, 20), tileIDCurrent[4], "", bitSelector1);
                tileIDCurrent[5] = GUI.Toggle(new Rect(xPosition + (-50 + 25), Screen.height - (50 + 45), 20, 20), tileIDCurrent[5], "", bitSelector1);

                //if 0 set all to 0
                if (GUI.Button(new Rect(xPosition + 10, Screen.height - 50, 25, 25), "<size=20>□</size>"))
                {
                    for (int i = 0; i < 6; i++)
                    {
                        tileIDCurrent[i] = false;
                    }
                }

                if (GUI.Button(new Rect(xPosition + 35, Screen.height - 50, 25, 25), "<size=20>■</size>"))
                {
                    for (int i = 0; i < 6; i++)
                    {
                        tileIDCurrent[i] = true;
                    }
                }

                //set information
                Game.M.tileFillID[spriteNumber] = Utility.BitsToUInt(tileIDCurrent);

                // AddFillTileSides reads tileFillID, so the edge bits saved just above for this
                // sprite already take part in the fill.
                if (GUI.Button(new Rect(xPosition + 0 + 350, Screen.height - 125, 100, 25), "Fill in Sides"))
                {
                    AddFillTileSides();
                }

            }//end tile fill



            //check if pressing right side on tile map
            if (Input.GetMouseButton(1))
            {
                // Holding the right button over the map area, right of the palette, samples the
                // hex under the mouse. spriteNumber becomes that hex's value for this layer,
                // unclamped, and the cursor is not moved.
                if (Input.mousePosition.x > paletteWidth + paletteXPos)
                {
                    spriteNumber = Game.M.map[Mouse.X, Mouse.Y].MapValue(mapNumber);
                }

            }
        }//end menu flag = this one
    }//end ongui

    /// <summary>
    /// Finds the palette node nearest the mouse by Hex.PathDistance on integer-truncated
    /// coordinates and selects it. Node and mouse positions are both bottom-up, so no flip is
    /// needed.
    /// </summary>
    void MovePaletteCursorMouse()
    {
        closestDistance = 10000;
        mousePosX = Input.mousePosition.x;
        mousePosY = Input.mousePosition.y;

        // Brute force over every node. Ties keep the first node met, since only a strictly smaller
        // distance replaces the best one.
        for (int x = 0; x < tilePalette.GetLength(0); x++)
        {
            for (int y = 0; y < tilePalette.GetLength(1); y++)
            {
                currentDistance = Hex.PathDistance((int)tilePalette[x, y].x, (int)tilePalette[x, y].y, (int)mousePosX, (int)mousePosY);
                if (currentDistance < closestDistance)
                {
                    closestDistance = currentDistance;
                    // Row-major index, the inverse of the modulo and division in
                    // MovePaletteCursorButton and in the UV math in OnGUI.
                    spriteNumber = (y * tileColumns) + x;
                    tileSelectedX = tilePalette[x, y].x - spacerXCenter;
                    // The cell's top edge, one cell height above its bottom edge, in bottom-up
                    // coordinates; OnGUI flips it when drawing.
                    tileSelectedY = tilePalette[x, y].y - spacerYCenter + paletteHeight / tileRows;
                }//end if closest distance
            }//end y
        }//end x
    }//end move palette cursor mouse

    void MovePaletteCursorButton()//similation to using previous and next buttons
    {
        // For sprite 23 with 10 columns, testX is 3 and testY is 2. A spriteNumber outside 0 to
        // tileColumns * tileRows - 1 would index past tilePalette, so every caller clamps it
        // first.
        int testX = spriteNumber % tileColumns;
        int testY = spriteNumber / tileColumns;
        tileSelectedX = tilePalette[testX, testY].x - spacerXCenter;
        tileSelectedY = tilePalette[testX, testY].y - spacerYCenter + paletteHeight / tileRows;
    }//end move palette cursor button

       //updating empty tiles to spectific ones automatically -----------------------------------------------------------------
    void FillCoastLine()
    {
        // Collects every changed hex and redraws them all in one ChangeList call after the sweep,
        // rather than one ChangeSingle per hex.
        List<Hex.MapXY> changedHex = new List<Hex.MapXY>();
        Hex.MapXY coreHex = new Hex.MapXY();

        // Neighbour direction d, from 1 to 6, is compared against bit 2d, the bits set by the
        // odd-index edge toggles on the land/sea layer.
        int[] bits = { 2, 4, 6, 8, 10, 12 };
        bool[] adjacents = new bool[6];
        int tilesMatch = 0;
        bool doesChange = false;
        Hex.MapXY tempNeigbourHex = new Hex.MapXY();

        for (int x = 0; x < Game.M.mapWidth; x++)
        {
            for (int y = 0; y < Game.M.mapHeight; y++)
            {
                //Is ocean or coast
                if (Game.M.map[x, y].tile == Game.M.ocean || Game.M.map[x, y].IsLand() == false)
                {
                    // Reset for each hex so that one hex's neighbours never carry over into the
                    // next.
                    doesChange = false;
                    adjacents = new bool[6] { false, false, false, false, false, false };

                    for (int i = 1; i <= 6; i++)
                    {
                        tempNeigbourHex = Hex.AdjacentNodeFinder(i, x, y);
                        // Only neighbours whose tile equals allLand count toward the pattern.
                        if (Game.M.map[tempNeigbourHex.x, tempNeigbourHex.y].tile == Game.M.allLand)
                        {
                            adjacents[i - 1] = true;
                            doesChange = true;
                        }
                    }//end adjacents

                    // Hexes with no allLand neighbour are left as they are.
                    if (doesChange == true)
                    {   
                        //compare ids
                        for (int i = 2; i < Game.M.tileID.Length; i++)
                        {
                            // Candidates run from sprite 2 to the end of tileID, so sprites 0 and
                            // 1 are never chosen, and the first whose six edge bits all equal the
                            // neighbour pattern wins. For example, land only at directions 1 and 2
                            // needs bits 2 and 4 set and bits 6, 8, 10 and 12 clear.
                            tilesMatch = 0;
                            for (int j = 0; j < bits.Length; j++)
                            {
                                if (Utility.IsBitOn(Game.M.tileID[i], bits[j]) == adjacents[j])
                                {
                                    tilesMatch = tilesMatch + 1;
                                }
                            }//end checks checks

                            // All six bits must match. If no sprite has the exact pattern, the hex
                            // keeps its tile and is not listed.
                            if (tilesMatch == 6)
                            {
                                Game.M.map[x, y].tile = i;

                                //getting position for update list
                                coreHex.x = x;
                                coreHex.y = y;

                                // A hex is recorded only after its tile has changed.
                                changedHex.Add(coreHex);
                                break;
                            }//end change tile
                        }//end id counter
                    }//end if doesChange
                }//end ocean tile
            }//end y
        }//end x

        // Called even when the list is empty.
        MapManager.ChangeList(MapManager.TileMap, changedHex);
    }//end fill coast

    /// <summary>
    /// Same search and update as FillCoastLine, but only hexes whose tile is exactly ocean are
    /// considered. Hexes for which IsLand is false but whose tile is not ocean are skipped here,
    /// while FillCoastLine includes them.
    /// </summary>
    void SmoothCoastLine()
    {
        List<Hex.MapXY> changedHex = new List<Hex.MapXY>();
        Hex.MapXY coreHex = new Hex.MapXY();

        int[] bits = { 2, 4, 6, 8, 10, 12 };
        bool[] adjacents = new bool[6];
        int tilesMatch = 0;
        bool doesChange = false;
        Hex.MapXY tempNeigbourHex = new Hex.MapXY();

        for (int x = 0; x < Game.M.mapWidth; x++)
        {
            for (int y = 0; y < Game.M.mapHeight; y++)
            {
                //Is ocean
                if (Game.M.map[x, y].tile == Game.M.ocean)
                {
                    doesChange = false;
                    adjacents = new bool[6] { false, false, false, false, false, false };

                    for (int i = 1; i <= 6; i++)
                    {
                        tempNeigbourHex = Hex.AdjacentNodeFinder(i, x, y);
                        if (Game.M.map[tempNeigbourHex.x, tempNeigbourHex.y].tile == Game.M.allLand)
                        {
                            adjacents[i - 1] = true;
                            doesChange = true;
                        }
                    }//end adjacents

                    if (doesChange == true)
                    {
                        //compare ids
                        for (int i = 2; i < Game.M.tileID.Length; i++)
                        {
                            tilesMatch = 0;
                            for (int j = 0; j < bits.Length; j++)
                            {
                                if (Utility.IsBitOn(Game.M.tileID[i], bits[j]) == adjacents[j])
                                {
                                    tilesMatch = tilesMatch + 1;
                                }
                            }//end checks checks

                            if (tilesMatch == 6)
                            {
                                Game.M.map[x, y].tile = i;

                                //getting position for update list
                                coreHex.x = x;
                                coreHex.y = y;

                                changedHex.Add(coreHex);
                                break;
                            }//end change tile
                        }//end id counter
                    }//end if doesChange
                }//end ocean tile
            }//end y
        }//end x

        MapManager.ChangeList(MapManager.TileMap, changedHex);
    }//end smooth coast

    /// <summary>
    /// Gives bare land hexes (terrain 0) a terrain sprite whose edge bits 1 to 6 match which of
    /// their neighbours have terrain type 2. It searches terrain sprites 4 to 119 and takes the
    /// first exact match of that type.
    /// </summary>
    void AddTerrainLine()//not used
    {
        List<Hex.MapXY> changedHex = new List<Hex.MapXY>();
        Hex.MapXY coreHex = new Hex.MapXY();

        bool[] adjacents = new bool[6];
        int tilesMatch = 0;
        bool doesChange = false;
        Hex.MapXY tempNeigbourHex = new Hex.MapXY();

        for (int x = 0; x < Game.M.mapWidth; x++)
        {
            for (int y = 0; y < Game.M.mapHeight; y++)
            {
                //Is land without terrain
                if (Game.M.map[x, y].terrain == 0
                    && Game.M.map[x, y].IsLand() == true)
                {
                    doesChange = false;
                    adjacents = new bool[6] { false, false, false, false, false, false };

                    for (int i = 1; i <= 6; i++)
                    {
                        tempNeigbourHex = Hex.AdjacentNodeFinder(i, x, y);
                        // The neighbour's terrain index is looked up in terrainType, so a
                        // neighbour counts whenever its sprite's type is 2, whichever sprite it
                        // is.
                        if (Game.M.terrainType[Game.M.map[tempNeigbourHex.x, tempNeigbourHex.y].terrain] == 2)
                        {
                            adjacents[i - 1] = true;
                            doesChange = true;
                        }
                    }//end adjacents

                    if (doesChange == true)
                    {
                        //compare ids
                        for (int i = 4; i < 120; i++)
                        {
                            // Only sprites of type 2 are candidates. The upper limit of 119 is
                            // fixed here rather than taken from terrainID's length.
                            if (Game.M.terrainType[i] == 2)
                            {
                                tilesMatch = 0;
                                //i is terrain count
                                for (int j = 1; j < 7; j++)
                                {
                                    // Direction j is compared with bit j, the numbering used by
                                    // the terrain layer's edge toggles at indices 0 to 5.
                                    if (Utility.IsBitOn(Game.M.terrainID[i], j) == adjacents[j - 1])
                                    {
                                        tilesMatch = tilesMatch + 1;
                                    }
                                }//end checks checks

                                if (tilesMatch == 6)
                                {
                                    Game.M.map[x, y].terrain = i;

                                    coreHex.x = x;
                                    coreHex.y = y;

                                    changedHex.Add(coreHex);
                                    break;
                                }//end change tile
                            }//end if mountain or forest
                        }//end id counter
                    }//end if does change
                }//end land tile
            }//end y
        }//end x

        MapManager.ChangeList(MapManager.TerrainMap, changedHex);
    }

    /// <summary>
    /// Fills empty fill hexes (tileFill 0) that sit next to a fill of value 1, 33, 65, 97 or 129,
    /// the first sprite of each 32-wide block. Each gets a side sprite from that block whose bits 1
    /// to 6 match the neighbour pattern, and all changed hexes are then redrawn at once.
    /// </summary>
    void AddFillTileSides()
    {
        List<Hex.MapXY> changedHex = new List<Hex.MapXY>();
        Hex.MapXY coreHex = new Hex.MapXY();

        bool[] adjacents = new bool[6];
        int tilesMatch = 0;
        bool doesChange = false;
        int tileType = 0;
        Hex.MapXY tempNeigbourHex = new Hex.MapXY();

        for (int x = 0; x < Game.M.mapWidth; x++)
        {
            for (int y = 0; y < Game.M.mapHeight; y++)
            {
                // tileType is reset for every hex and then holds the block base found among its
                // neighbours.
                tileType = 0;
                //Is empty fill tile
                if (Game.M.map[x, y].tileFill == 0)
                {
                    doesChange = false;
                    adjacents = new bool[6] { false, false, false, false, false, false };

                    for (int i = 1; i <= 6; i++)
                    {
                        tempNeigbourHex = Hex.AdjacentNodeFinder(i, x, y);
                        // Only neighbour values of the form 1 + 32k, for k from 0 to 4, count; a
                        // neighbour holding a side sprite such as 2 does not.
                        if (Game.M.map[tempNeigbourHex.x, tempNeigbourHex.y].tileFill == 1
                            || Game.M.map[tempNeigbourHex.x, tempNeigbourHex.y].tileFill == 1 + 32
                            || Game.M.map[tempNeigbourHex.x, tempNeigbourHex.y].tileFill == 1 + 32 + 32
                            || Game.M.map[tempNeigbourHex.x, tempNeigbourHex.y].tileFill == 1 + 32 + 32 + 32
                            || Game.M.map[tempNeigbourHex.x, tempNeigbourHex.y].tileFill == 1 + 32 + 32 + 32 + 32)
                        {
                            adjacents[i - 1] = true;
                            doesChange = true;
                            //added to pass the 1 vs 33 issues.
                            tileType = Game.M.map[tempNeigbourHex.x, tempNeigbourHex.y].tileFill;
                        }
                    }//end adjacents

                    // tileType is the base of the last matching neighbour in direction order. With
                    // a 1 at direction 2 and a 33 at direction 5, the search uses block 33 while
                    // the pattern still marks both directions.
                    if (doesChange == true)
                    {
                        //compare ids
                        for (int i = tileType; i < tileType + 30 ; i++)
                        {
                            // Candidates are tileType to tileType + 29; with base 33 that is 33 to
                            // 62. The base itself can win only if its own bits equal the pattern.
                            tilesMatch = 0;
                            for (int j = 1; j < 7; j++)
                            {
                                if (Utility.IsBitOn(Game.M.tileFillID[i], j) == adjacents[j - 1])
                                {
                                    tilesMatch = tilesMatch + 1;
                                }
                            }//end checks checks

                            if (tilesMatch == 6)
                            {
                                Game.M.map[x, y].tileFill = i;

                                coreHex.x = x;
                                coreHex.y = y;

                                changedHex.Add(coreHex);
                                break;
                            }//end change tile
                        }//end id counter
                    }//end if does change
                }//end fill tile
            }//end y
        }//end x

        // One ChangeList call for the fill layer after the whole sweep.
        MapManager.ChangeList(MapManager.TileFillMap, changedHex);
    }
}//end tilecreator
