/*
 * Draws the in-game Unity IMGUI interface: a top bar with panel buttons, map-layer toggles, lock
 * toggles, undo and next/previous unit buttons, plus one full panel at a time chosen by the static
 * gameController index. Awake builds the GUIContent objects, fixed rectangles and the menuItem
 * delegate table. Start prepares the country lists and flag UV coordinates. Update reads hot keys
 * and mouse state into fields. OnGUI draws the bar and then calls menuItem[gameController] for the
 * open panel. Panels share scratch fields (selectedCountry, selectedUnit, methodInt, tempSelect,
 * yesNoToggle, scroll positions), which OnGUI clears when the panel index changes and AllOn clears
 * when a panel closes; ending a turn sets eventTurnProcess so later OnGUI passes handle game
 * events one at a time before the turn calculator runs.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

//The main game UI menu where most of the game clicking happens.
public class GameMenu : MonoBehaviour
{
    public GUISkin gameSkin;

    /// <summary>
    /// Pixel size of one flag cell in the flagTile sheet. ShowFlagTableSetup divides the sheet size
    /// by these values to find how many flags fit per row and column, and every flag button and
    /// flag box is drawn at 25 by 17 to match.
    /// </summary>
    private int flagW = 25;
    private int flagH = 17;

    /// <summary>
    /// Awake pairs menuIcon[i] with menuItems[i] to build the toolbar, so this array needs at least
    /// as many textures as menuItems has names.
    /// </summary>
    public Texture2D[] menuIcon = new Texture2D[7];
    public Texture2D[] menuFileIcon = new Texture2D[4];
    public Texture2D[] OverlayProduction;
    public Texture2D[] OverlayTrade;
    public Texture2D[] OverlayAdvancements;
    public Texture2D[] OverlayWarPanel;
    public Texture2D[] OverlayReports;
    public Texture2D[] OverlayCombatLogs;
    public Texture2D[] OverlayDeploy;
    public Texture2D OverlayGameHelp;
    public Texture2D OverlayOptions;
    public Texture2D OverlaySaveGame;
    public Texture2D OverlayEndOfGame;
    public Texture2D OverlayTurnReport;
    public Texture2D controlHoldImage;
    public Texture2D shiftHoldImage;
    public Texture2D closeImage;
    public Texture2D undo50Image;
    public Texture2D undo30Image;
    public Texture2D next50Image;
    public Texture2D next30Image;
    public Texture2D previous50Image;
    public Texture2D previous30Image;
    public Texture2D supplyOrTradeOnImage;
    public Texture2D supplyOrTradeOffImage;
    public Texture2D pbemMessageImage;
    /// <summary>
    /// Placed in Awake at x 515 and sized to pbemMessageImage; OnGUI draws the message icon there
    /// only while MenuMain.pbemMessage is non-empty.
    /// </summary>
    private Rect pbemMessageRect;
    private GUIContent anyGC;
    /// <summary>
    /// Keeps the last-battle report on screen without hovering its button; flipped by that bar
    /// toggle and by the B key in HotKeysAndUndo.
    /// </summary>
    private bool showPreviousBattle;

    /// <summary>
    /// backgroundTop, backgroundBanner, backgroundLeftSide, yesNoBackground and combatReport are
    /// indexed directly by Game.M.moveOrderTurn, while flagSideImage, listHighlight,
    /// productionStyle, buildArea and the Overlay arrays are indexed by moveOrderTurn - 1, so each
    /// array needs a slot for every turn value it is read with.
    /// </summary>
    public Texture2D[] backgroundTop;
    public Texture2D[] backgroundBanner;
    public Texture2D[] backgroundLeftSide;
    public Texture2D[] yesNoBackground;
    public Texture2D[] combatReport;

    /// <summary>
    /// Read with moveOrderTurn - 1 in OnGUI, so slot 0 is the side flag for turn value 1; Awake
    /// sizes movingSideFlagRect from slot 0 only.
    /// </summary>
    public Texture2D[] flagSideImage = new Texture2D[2];

    public Texture2D[] toggles;

    public Texture2D PPOPSupplies;
    public Texture2D PPOPOrigin;
    public Texture2D goToLocation;
    public Texture2D arrowUp;

    public Texture2D arrowDown;


    public Texture2D merchantMarine;
    public Texture2D merchantMarineAddNewTrade;
    public Texture2D merchantMarineOn;
    public Texture2D merchantMarineOff;
    public Texture2D losses;
    public Texture2D unitWasRepaired;
    public Texture2D lowSupply;
    public Texture2D outOfSupply;
    public Transform airRangeDisplayObject;
    public Transform AIModule;
    public Transform VictoryObj;
    public Transform convoyObject;
    public Transform[] maps;
    public GUIStyle menuStyle;

    public GUIStyle gameDate;



    //Simple counters
    public static int deployReady;
    /// <summary>
    /// Diplomat actions still available, from Politics.DiplomatCount in Start and after each War
    /// Panel row; OnGUI highlights the War Panel button while diplomacy is on and this count is
    /// above zero.
    /// </summary>
    public static int diplomatReady;
    /// <summary>
    /// Escorts not yet assigned to an escort area. Start sums them over the non-neutral major
    /// powers acting this turn, the Convoys panel arrows change it by one per escort moved, and the
    /// Reset button recounts it over the whole action list; OnGUI highlights the Convoys button
    /// while it is above zero.
    /// </summary>
    public static int escortsAvailable;
    /// <summary>
    /// When set, OnGUI shows the battle report without hovering, the same as showPreviousBattle,
    /// but only while no panel is open.
    /// </summary>
    public static bool ShowBattleDamage;
    public static bool NewDeploy;

    public Texture2D diplomacyOn;
    public Texture2D diplomacyOff;
    public Texture2D lightGrayFill1x1;
    /// <summary>
    /// Alternating-row stripe textures; the ListHighlight property picks the one for the side whose
    /// turn it is.
    /// </summary>
    public Texture2D[] listHighlight;
    public Texture2D ProductionUnitImage;

    public Texture2D battleReport;
    private Rect battleReportRect;
    private Rect victoryRect;
    private GUIStyle textListYear;
    public GUIStyle tradeViewPath;

    //Colors for various counters
    public GUIStyle[] productionStyle;
    public GUIStyle clearFlagStyle;

    /// <summary>
    /// Icons indexed by Trade.kind 0 to 3 in the trade list, with slot 4 drawn for port supply
    /// rows, so the array needs five entries.
    /// </summary>
    public Texture2D[] tradeCondition;
    /// <summary>
    /// Tooltip text for tradeCondition slots 0 to 3, filled in Awake and indexed by the same
    /// Trade.kind value as the icon.
    /// </summary>
    private string[] tradeConditionText;
    public Texture2D tradeImport;
    public Texture2D tradeExport;
    public Texture2D tradeRail;
    public Texture2D war;
    public Texture2D influence;

    public Texture2D coup;
    public Texture2D surrender;

    public Texture2D peace;

    public Texture2D diplomacyBgrd;

    public Texture2D buttonHighlight;

    /// <summary>
    /// Overlay drawn on top of the build branch toolbar in Production, one per side, indexed by
    /// moveOrderTurn - 1.
    /// </summary>
    public Texture2D[] buildArea;
    public Texture2D victoryShow;
    public Texture2D findB;
    public Texture2D yesB;
    public Texture2D noB;
    public Texture2D blocked;

    private float tradePP;

    private float tradeOP;

    /// <summary>
    /// Scroll offset used by the Reports, Combat Log and Deploy panels; zeroed when their tabs
    /// change, when a flag is picked, by AllOn and at the end of a turn.
    /// </summary>
    private Vector2 scrollPosition;

    /// <summary>
    /// Scroll offset used by the Production name list, the Convoys list and the War Panel; the
    /// panel-switch reset in OnGUI zeroes it so each panel opens at the top.
    /// </summary>
    private Vector2 scrollPositionCurrent = Vector2.zero;

    public Texture2D flagHighlight;
    public Texture2D flagTile;

    /// <summary>
    /// Locked shift and control states from the bar toggles, public static so other classes can
    /// read them alongside the physical keys.
    /// </summary>
    public static bool ShiftKey;

    public static bool ControlKey;

    public GUIStyle gameMenuStyle;
    /// <summary>
    /// Set in Start to dataBoxY + 60; the tab toolbars of Help and Reports sit at this height and
    /// their content rows are placed from it.
    /// </summary>
    private float dataBoxYIndent;
    /// <summary>
    /// Top edge of every panel background; most panel coordinates are offsets from it, so changing
    /// it moves all panels together.
    /// </summary>
    private float dataBoxY = 60f;
    /// <summary>
    /// Width of the large panel; GUIBackgroundLarge places its close button 38 px inside this right
    /// edge.
    /// </summary>
    private float dataBoxW = 800f;

    /// <summary>
    /// Count of active countries from index 1 upward, set by ActiveCountryCounter; the War Panel
    /// sizes its scroll content as this count times 25 px.
    /// </summary>
    private int activeCountries;
    /// <summary>
    /// True only in the frame the left mouse button was released, sampled in Update; CombatLogs and
    /// DeployUnits clear it after acting so one release acts once even though OnGUI runs several
    /// times per frame.
    /// </summary>
    private bool mouseUp;
    /// <summary>
    /// Copies of Mouse.ControlHeld and Mouse.ShiftHeld taken each Update. Production uses control
    /// to step reinforcement by 50 instead of 10; the Convoys panel uses control for steps of 5 and
    /// shift for 100000 instead of 1.
    /// </summary>
    private bool controlDownForHighIncrements;
    private bool shiftDownForHighIncrements;
    /// <summary>
    /// Whether the active scroll view needs a vertical bar; written by GUIX.ScrollViewAutoSize in
    /// the Production name list, the Convoys list and the War Panel.
    /// </summary>
    private bool enteredNameScrollBar = true;
    private float enteredNameScrollHeight = 100f;

    /// <summary>
    /// Toolbar entries in display order; the toolbar index becomes gameController, which must match
    /// menuItem slots 0 to 6 filled in Awake in the same order.
    /// </summary>
    private String[] menuItems = { "Build", "Convoys", "Advancements", "War Panel", "Reports", "Combat Log", "Deploy" };

    /// <summary>
    /// File buttons; OnGUI maps them by hand to gameController 7 for End Turn, 8 for Options, 9 for
    /// Save, 10 for Quit and 11 for Help, and Awake pairs each with menuFileIcon at the same index.
    /// </summary>
    private String[] menuFileItems = { "End Turn", "Options", "Save", "Quit", "Help" };

    private String[] reportItems = { "Reports", "Forces", "Casualties", "Units", "Headquarters", "Game Notes" };

    /// <summary>
    /// Same tabs as reportItems plus Message, offered only in play-by-email games; ShowReports
    /// reads the tab index directly, so Message becomes section 6.
    /// </summary>
    private String[] reportItemsPBEM = { "Reports", "Forces", "Casualties", "Units", "Headquarters", "Game Notes", "Message" };

    /// <summary>
    /// GameHelp shows helpMe[i] for tab i, so helpItems and helpMe must keep the same order and
    /// count (eight each).
    /// </summary>
    private String[] helpItems = { "Play", "Land", "Air", "Naval", "Supply", "Diplomacy", "Minors", "Hot Keys" };

    /// <summary>
    /// Message typed in the Reports Message tab; EventTurnProcess copies it into
    /// MenuMain.pbemMessage after writing the play-by-email upload save.
    /// </summary>
    private string currentPBEMMessage = String.Empty;

    /// <summary>
    /// Filled in Awake from scenarioGamePlay.txt in the campaign folder when that file exists;
    /// otherwise it stays empty and the Game Notes tab shows an empty box.
    /// </summary>
    private string scenarioNotes = String.Empty;

    /// <summary>
    /// Set when a panel opens (panel switch) or closes (AllOn); BuildKindScreen sees it, moves the
    /// year toolbar to the newest researched level and clears it.
    /// </summary>
    private bool newMenuItem = true;

    /// <summary>
    /// One help string per helpItems tab, in the same order; GameHelp shows the entry chosen by
    /// tempSelect inside a fixed 775 by 550 box.
    /// </summary>
    private String[] helpMe ={ "To select a stack LEFT click the stack. Continuous LEFT clicking through a stack will rotate which unit type is selected. " +

"Depending on how many units are in the hex the map selector tool will change position. Left click anywhere on the map or another stack to stop looking at the current stack." + 

"\n\nWhen a unit is selected a popup will appear on the upper left of the screen giving details about that unit. " +
"It shows its missions, modes, options, icon, name, and associated statistics. " +

"\n\nRIGHT clicking will perform an action. A unit may move or attack an enemy expending operation points. " +
"Targets in red are enemies that can be attacked. Darkened hexes are hexes which can't be moved into. Partially darkened hexes can be move into but that unit will have no operation points remaining." +

"\n\nHovering over the <i>Last Battle</i> icon will show the results of the last combat that occured. Clicking the <i>Last Battle</i> will toggle on or off the display to always show or only show on hover." +

"\n\nThe first 8 hexagon icons toggle the map features on and off when clicked. Toggles 9 and 10 hold the SHIFT or CONTROL key down for attacks. " +
"The next three hexagons show the previous battle, show victory locations, and the undo move button. The undo move only works if the move doesn't interfere in with an enemy unit. " +
"Toggle buttons have hotkeys indicated by the bold letter on the tooltip." +

"\n\nTo the far right you will find the <i>End Turn</i>, <i>Help</i>, <i>Options</i>, <i>Save</i>, and <i>Quit</i> icons.\n\n",


"If a unit has at least 1 operation point and hovers over an enemy next to it a combat popup with the estimated attack odds, 0-2 defender advantage icons, and the enemy's entrenchment levels appears." +

"\n\nHolding the CONTROL key down while hovering over another friendly unit will include that unit in an attack. " +
"The unit will only be included in an attack if it is next to the enemy unit.\n\nHolding the SHIFT key down then hovering over an enemy selects all friendly land units with at least 1 operation point next to the enemy to be included in the attack." +
"\n\nOnce all units that will be included in the attack are selected RIGHT click the enemy you want to attack. " +
"The best bomber air unit in <i>Full Support</i> mode will provide ground support for the attack. If the enemy retreats the zone of control is removed.\n\nHolding the ALT key down on a division while next to and hovering over another division or small corp will combine the units together when you right click the 2nd unit. The same applies for half armies merging.\n\nModes" +

"\n  Defend - The unit defends the hex normally and tries to hold on to its position." +
"\n  Hold - Unit requires 2 retreat rolls to retreat but may take extra damage." +
"\n\nReinforce - Turns on or off reinforcement" +
"\n\nOptions" +
"\n  Embark - A land unit in port can embark using 1 transport for every 1 strength." +
"\n  Resupply - Expend a supply truck to increase supply and effectiveness. HQs affect units within 1 hex radius" +
"\n  Air Resupply - Sends an air transport and escorts to supply an out of supply unit." +
"\n  Rail - Moves the land unit by railway using 1 rail point per strength.", 

"An air unit has 2 operation points to move and/or attack. Air units use 1 operation point to travel their range. If an air unit air strikes a target any air superiority units in <i>Full Support</i> mode will escort the attacking air unit to the target if required." +
"\n\nModes" +
"\n  Full Support - Air units escort, intercept, and ground support on the enemy turn." +
"\n  Mission Only- Air units will only fly as directed by the player on the player's turn but not on the enemy's turn." +
"\n\nReinforce - Turns on or off reinforcements." +
"\n\nOptions" +
"\n  Embark - An air unit at a port may embark using 1 transport point per 1 strength point in the pool." +
"\n  Rail - Moves the air unit by railway using 1 rail point per strength.\n\nAir Missions - Displays and allows attacks on specific target types. " +
"\n  Bomb Naval - Shows all available naval targets for attack." +
"\n  Bomb Armies - Shows all enemy land units that may be attacked." +
"\n  Bomb Airfield - Shows all enemy air units in range that may be attacked." +
"\n  Bomb Strategic - Shows all production that may be attacked." +
"\n\nBomber air groups start a scenario in <b>Mission</b> mode. Air superiority groups start a scenario in <b>Full Support</b> mode.",


"A naval unit has 2 operation points and can move 24 hexes per point. Surface ships have a range of 1 to attack. Submarine fleets have a range of 5 to attack. Submarines, when out at sea, may only be in their own fleet type. " +
"Submarine fleets have a small chance of acheiving a surprise attack on an enemy fleet striking first and applying damage first. " +
"Submarine fleets may be attacked by air only or surface if it is next to a non ocean hex. " +
"Surface fleets may perform a night mission if it moves only a short distance from a port. During a night mission a fleet may only be attacked by surface and submarine fleets at a reduced chance. " +
"Any number of ships may stack in a port. Only 9 ships may stack out at sea. Only 3 carrier groups may stack in a fleet out at sea." +
"\n\nModes" +

"\n  Fleet - No penalty on searches. Invasions need to be in fleet mode to unload units. Can intercept other fleets." +
"\n  Raider Mode - Reduces the chances to be spotted and to spot other enemy fleets. Can't intercept other fleets." +
"\n\nReinforce - Turns on or off reinforcement." +
"\n\nOptions" +
"\n  Invade-Disembark - Unload a land unit to non-port shore. (can't be partisan or garrison status)" +
"\n  Resupply - Uses a tanker to increase the supply level of the fleet." +
"\n  Beachhead - Resupplies all land units within a 1 hex range as if a supply truck was used." +

"\n\nUnloading units - Land and air units being transported appear as ships in the fleet. A small disembark icon will appear on the unit when the fleet is in a port." +
"\n\nPorts - Naval units may be attacked in ports. Each port has defenses that damage any attacking fleet. The larger the port the more defenses it has. Naval groups that receive enough damage to sink will mostly bottom out in ports staying at 1 strength." +
"\n\nIntercepting - A fleet ending it's turn in a non-port hex within 5 hexes of an enemy fleet or 10 hexes of an air unit may be intercepted. Each fleet can only be intercepted once per operation point." ,


"The supply system may be in 3 states, main supply, port supply, or no supply." +
"\n  Main Supply - Provides unlimited unit supply, supply stockpiles, and a supply level of 9." +
"\n  Port Supply - Provide unlimited unit supply, 20 supply stockpile per port size point, and a supply level of 9." +
"\n  No Supply - A unit loses one unit supply per turn and has no effectiveness recovery." +

"\n\nUnit Supply - How many turns a unit can be in a no supply state before it suffers penalties." +
"\n\nSupply Stockpile - How much strength a supply source may provide supply for." +
"\n\nSupply Level - Determines how much effectiveness is recovered by a unit beyond base recovery." +
"\n\nEffectiveness - A unit's combat readiness representing damaged equipment, replacement parts, ammunition, morale, and fatigue." +
"\n\nSupply Trucks - Motorized delivery of extra supplies to a unit in main or port supply. Supply trucks can increase a unit's effectiveness above 100% and supply above 3." +
"\n\nHeadquarters - Using a supply truck on an HQ gives all units within a 1 hex radius extra supply at a rate of one truck per 10 strength." +
"\n\nRailway Hex - A main or port supply source continuously connected through railway hexes will not reduce the supply level. Other land hexes will reduce the supply level by it's motorized movement cost." +
"\n\nPort Supply Range - 0-10 hexes use 1 supply stockpile per strength. 11-20 hexes use 4 supply stockpiles per 3 strength. 21-30 hexes uses 2 supply trucks per 1 strength. 31+ hexes get basic supply.",


"The diplomacy system allows players to do a multitude of options on another country. Some of the diplomacy features are optional and can be toggled in the options menu. When diplomacy is disabled influence and intimidate are turned off for the game." +

"\n\nAlliance - A country is loyal to either the Axis or the Allies. Alliance shown in white signifies they have joined that alliance. If the alliance is gray they favor that alliance." +

"\n\nStatus – Each country has an entry number from 0% to 100%. The higher the number the closer they favor the alliance that they are loyalty to. Countries with less than 100% status can't declare war on another country." +

"\n\nMorale – Each country has a moral value. A country with endless moral never surrenders. A country with a single moral value surrenders once all of their urban resources with a production value or morale flag are captured. A country without production will surrender when their capital with a morale flag is captured. A country with a bracketed morale number is willing to negotiate surrender once their morale drops at or below that number." +

"\n\nDeclare War – The current selected country, and all of its minor allies, declare war on the target country. They may not declare war on countries of their alliance." +

"\n\nInfluence (optional) – The selected country may use an influence point to shift the entry of the target country toward their alliance a little. Influence is more effective between countries of the same alliance." +

"\n\nIntimidate (optional) - The selected country may use an influence point to threaten the target country. Intimidating another country has a very small chance of success but will change their entry by a good amount. If it fails the target country will shift their entry away from the selected country’s alliance." +

"\n\nNegotiate Surrender – When a country loses enough morale in which the total current morale is below the bracketed amount they are willing to negotiate their surrender.",

"Unlike major powers minor countries always fully surrender when all their production (brown numbered circles) and morale/manpower (green numbered circles) hexes are taken. There is no negotiated surrender with minor countries. Minor countries don't build for themselves but do save oil for themselves, and give only a portion of their production to the major power that controls them. If a minor country is conquered their naval groups will join the fleet of the major power that controls them." +
"\n\nMinor countries without oil will need oil sent to them so they can maintain their armies." +
"\nMinour countries will little production will need to be sent production to build for them.",

"Hot Keys" +
"\n  ESCAPE = Close menu item and return to map or close unit details." +
"\n  C = Hex control toggle." +
"\n  A = Enemy Action toggle" +
"\n  H = Hex grid toggle" +
"\n  W = Weather toggle." +
"\n  L = Logistics map toggle of rail, roads, and convoy routes." +
"\n  U = Units toggle." +
"\n  S = Supply map toggle." +
"\n  T = Active convoys toggle." +
"\n  B = Battles toggle." +
"\n  R = toggles friendly air ranges air superiority/bombers/off." +

"\n  CTRL + Arrow Button " + GUIX.GoldColor("(Production)") + " = Add or subtract 50." +
"\n  CTRL + Arrow Button " + GUIX.GoldColor("(Convoy and Escorts)") + " = Add or subtract 5." +

"\n  CTRL + move over friendly land units = Add this unit to the stack for a land attack." +
"\n  SHIFT + move over enemy = Select all land units to attack a hex." +
"\n  ALT + move over friendly = Merge selected land units." +

"\n  ARROW KEYS = Scrolls the map." +
"\n  Right Mouse Button + Move = Scrolls the map." +
"\n  N = Next unit with operation points." +
"\n  P = Previous unit with operation points." +
"\n  + or - or  Mouse Scroll Wheel on Map = Zoom in and out on map." +

"\n  [ or ] decrease or increase user interface size" +

"\n  1, 2, 3, 4 = Select air unit mission" +

"\n  Mouse Scroll Wheel on panel = Scroll down list." };

    /// <summary>
    /// Toolbar content built in Awake from menuIcon and menuItems, so each item name becomes its
    /// button tooltip.
    /// </summary>
    private GUIContent[] menuContent;

    private GUIContent[] menuFileContent;

    private GUIContent Ctoggle;

    private GUIContent Htoggle;
    private GUIContent Ltoggle;
    private GUIContent Stoggle;
    private GUIContent Atoggle;
    private GUIContent Wtoggle;
    private GUIContent UtoggleOn;
    private GUIContent UtoggleOff;
    private GUIContent Ttoggle;
    private GUIContent Btoggle;

    /// <summary>
    /// Shared confirmation flag: the War Panel sets it for a war declaration and SaveGame for an
    /// overwrite. It is cleared on a panel switch and by AllOn so a dialog opened in one panel
    /// never appears in another.
    /// </summary>
    private bool yesNoToggle;

    /// <summary>
    /// Holds gameController as it was before this pass's file buttons and toolbar ran; OnGUI
    /// compares the two afterwards to detect a panel switch.
    /// </summary>
    private int gameControllerLast = -1;

    /// <summary>
    /// Shows victory objective markers. Set by the bar toggle or V key and forced false by OnGUI
    /// whenever a panel is open; markers are instantiated only on the change from off to on.
    /// </summary>
    public static bool VictoryToggle;

    private GUIContent victoryConditions;
    private GUIContent peaceContent;
    private GUIContent warContent;

    private GUIContent shiftContent;
    private GUIContent controlContent;

    /// <summary>
    /// Scratch integer whose meaning depends on the open panel: next event index during end-of-turn
    /// processing, war target in the War Panel, previous selectedUnit in BuildKindScreen, chosen
    /// country in Reports Forces, selected battle in Combat Log, and country before the selector in
    /// DeployUnits. The panel switch sets it to 0.
    /// </summary>
    private int methodInt;

    /// <summary>
    /// Name typed for the next unit in BuildKindScreen; when empty, a purchase takes the selected
    /// name from the country's name list, and it is cleared after every purchase.
    /// </summary>
    private string customName = String.Empty;

    // Menu select index
    private static int gameController = -1;

    /// <summary>
    /// Lists the save files; loaded in Awake and reloaded after each save so the new file appears
    /// in the Save panel.
    /// </summary>
    private FileManager fmsg = new FileManager();

    public float bottomOfMenu = 55f;

    /// <summary>
    /// Country the open panel acts on; defaults to the first action-list country and changes
    /// through the flag selectors.
    /// </summary>
    private int selectedCountry = 1;

    /// <summary>
    /// Recipient country for the Convoys panel, or -1 when the action list has no second country.
    /// </summary>
    private int selectedCountryAllied = -1;

    /// <summary>
    /// Draft trade edited in the Convoys panel: the arrows change its PP and OP, its owners follow
    /// the two selected countries, and Create Trade adds it to Game.M.trade and starts a new draft.
    /// </summary>
    private Trade trade = new Trade();

    private Rect movingSideFlagRect;

    private Rect timeDateRect;

    private Rect menuToolbarRect;

    private Rect shiftRect;
    private Rect controlRect;

    private Rect undo50Rect;
    private Rect undo30Rect;

    private Rect next50Rect;
    private Rect next30Rect;

    private Rect previous50Rect;
    private Rect previous30Rect;
    private GUIContent PPOPOriginContent;

    private GUIContent undo50Content;
    private GUIContent undo30Content;

    private GUIContent next50Content;

    private GUIContent next30Content;

    private GUIContent previous50Content;

    private GUIContent previous30Content;

    private GUIContent pbemMessageContent;
    /// <summary>
    /// Set by the N and P keys in Update and consumed by NextPreviousUnit on the next OnGUI pass,
    /// so keys and buttons run the same search.
    /// </summary>
    private bool hitNext;

    private bool hitPrevious;

    /// <summary>
    /// Index into orderUnitsText choosing the Units report sort key; 0 (Location) has no sort case
    /// and keeps map scan order.
    /// </summary>
    private int orderUnitsSelection;

    public Texture2D orderUnitsHighLowImage;

    private string[] orderUnitsText = new string[10];

    /// <summary>
    /// True sorts the Units report descending, false ascending.
    /// </summary>
    private bool orderUnitsHighLow = true;

    private GUIContent orderUnitsHighLowContent;

    /// <summary>
    /// When true, port supply rows are listed before trades in the Convoys list.
    /// </summary>
    private bool supplyOrTrade;

    private GUIContent supplyOrTradeOn;

    private GUIContent supplyOrTradeOff;

    /// <summary>
    /// Combat Log tabs: 0 lists current battles, 1 last battles, 2 losses per country.
    /// </summary>
    private string[] logOption = { "Current", "Last", "Losses" };

    /// <summary>
    /// Shows convoy paths on the map; toggled by the bar button and the T key, and cleared by
    /// EndTurn.
    /// </summary>
    public static bool ShowConvoyToggle;

    public static bool deployUnitAlert;

    /// <summary>
    /// Static state read by other classes through IsMapOn and IsMenuOn; menuOnOff gates the whole
    /// top bar in OnGUI.
    /// </summary>
    private static bool mapOnOff;

    private static bool menuOnOff;

    /// <summary>
    /// Requests the turn report overlay; OnGUI shows it for a human player and clears the flag when
    /// the overlay is closed.
    /// </summary>
    private static bool showNewTurnReport;

    /// <summary>
    /// While set, OnGUI calls EventTurnProcess every pass, one game event per call, until the list
    /// is done.
    /// </summary>
    public static bool eventTurnProcess;

    /// <summary>
    /// While set, OnGUI draws the end-of-game panel and the winner calculation until the panel is
    /// closed.
    /// </summary>
    public static bool VictoryCalculate;

    private int selectedActiveCountry;

    /// <summary>
    /// Position of the highlight frame in the list drawn by the current flag selector. All
    /// single-country selectors share it and the panel switch resets it to 0, so after a switch the
    /// frame sits on the first flag, which is also the default selected country.
    /// </summary>
    private int flagHighlightPosition;

    /// <summary>
    /// Highlight position among recipient flags, which skip selectedCountry; recomputed on every
    /// draw by ActionCountryAutoSelectorAllied.
    /// </summary>
    private int flagHighlightPositionAllied;

    /// <summary>
    /// Size of one flag cell in normalized texture coordinates, set once in ShowFlagTableSetup.
    /// </summary>
    private float tileUVSizeHorizontal;

    private float tileUVSizeVertical;

    /// <summary>
    /// Per-country lower-left corner of its flag cell in normalized texture coordinates, indexed by
    /// country number up to Game.M.maxCountries - 1.
    /// </summary>
    private float[] tileULeft;

    private float[] tileVBottom;

    /// <summary>
    /// Row chosen in the save file list; -1 means none and is set after a save and by AllOn.
    /// </summary>
    private int saveGameSelected;

    /// <summary>
    /// Delegate table filled in Awake. OnGUI calls menuItem[gameController] on every pass while
    /// gameController is above -1, so every value assigned to gameController must stay within 0 to
    /// 11.
    /// </summary>
    private MenuItem[] menuItem;

    /// <summary>
    /// Shared tab index: the GameHelp tab, the Reports tab, and in Production the last seen build
    /// branch used to spot a branch change. AllOn resets it to 0.
    /// </summary>
    private int tempSelect;

    /// <summary>
    /// Last seen selectedUnit in Production; a difference resets the name and tech choices and the
    /// name list scroll.
    /// </summary>
    private int tempSelect2;

    /// <summary>
    /// Country as it was before the Production flag selector ran, so a change can reset
    /// selectedUnit.
    /// </summary>
    private int tempCountry;

    private int buildAreaSelect = 0;

    /// <summary>
    /// Index into the list the open panel draws: visible unit kinds in BuildKindScreen, support
    /// types in Production, or build queue entries in DeployUnits. Each panel pulls it back to 0
    /// when it points past its list.
    /// </summary>
    private int selectedUnit = 0;

    private int nameSelected = 0;

    /// <summary>
    /// Index into the research fields the selected kind uses; reset to 0 when
    /// Game.M.kind.TechCategory returns -1 for it.
    /// </summary>
    private int techSelected = 0;

    /// <summary>
    /// Chosen year offset for the unit being bought, from 0 to the researched level; it raises the
    /// shown cost and adds the research stat bonus of that level.
    /// </summary>
    private int techLevelSelected = 0;

    private int optionSelected = 0;

    private int researchSelected = 0;

    /// <summary>
    /// Sized in Awake from the side's banner and left-side textures, with the top at dataBoxY;
    /// DeployUnits ignores map clicks that fall inside smallBkg.
    /// </summary>
    private Rect largeBkg;

    private Rect smallBkg;

    /// <summary>
    /// Merchant marine tied up by trades made this turn, per country number. Create Trade adds a
    /// trade's PP + OP, cancelling subtracts it, and Start and EndTurn recreate the array at zero.
    /// </summary>
    private int[] tradeMerchantsNew;

    private string[] buildAreaText = { "Army", "Navy", "Air Force", "Support" };

    private GUIContent panelHelpContent = new GUIContent("?", "Panel information help");

    private bool panelHelpToggleProduction = false;
    private bool panelHelpToggleConvoys = false;
    private bool panelHelpToggleReports = false;
    private bool panelHelpToggleAdvancements = false;

    /// <summary>
    /// Shown by PanelHelp while the Production help toggle is on; the other panel texts below work
    /// the same way for their panels.
    /// </summary>
    private string panelHelpProductionText = "<b> Economy</b> - Generation of resources each turn" +
        "\n<b> Upkeep</b> - Cost of maintaining, repairing, and upgrading units" +
        "\n<b> Stockpile</b> - Resources available for builds after upkeep" +
        "\n<b> Reinf./Upgrade</b> - Amount of production devoted to upkeep each turn" +
        "\n<b> Support Pool</b> - Total support units in play" +
        "\n<b> In Use</b> - Support units currently transporting and supplying" +
        "\n<b> Army/Navy/Air Force/Support</b> - Available build branches" +
        "\n<b> Upkeep Arrows + CTRL</b> - Adjust + or - 50";

    private string panelHelpConvoyText = "<b> From</b> - Country sending resources" +
        "\n<b> To</b> - Country receiving resources" +
        "\n<b> Create Trade Arrows + CTRL</b> - Upkeep Arrows  Adjust + or - 5" +
        "\n<b> Create Trade Arrows + SHIFT</b> - Upkeep Arrows  Adjust + or - MAX" +
        "\n<b> Convoys</b> - Existing resource and supply convoys" +
        "\n<b> Convoy Routes</b> - Unused and used routes and escorts" +
        "\n Use the arrows to move unassigned escorts to difference convoy routes" +
        "\n 10 escorts protects any size convoy passing through the route";

    private string panelHelpReportsText = "Clicking your alliance's country flag on the left column will display the" +
        "\n country's current forces in detail on the right side of the screen";

    private string panelHelpAdvancementsText = "<b>Left panel</b> shows each advancement category, current level in years, amount of research invested, and an estimate till next year level." +
        "\n\n<b>Right panel</b> shows statistics for each field and the current level for the selected advancement in yellow.";

    /// <summary>
    /// Both overloads also store the new content in anyGC. Several callers ignore the return value
    /// and draw anyGC on the next line, so the last AnyGC call before a draw decides what is shown.
    /// </summary>
    private GUIContent AnyGC(string text, string tooltipText)
    {
        anyGC = new GUIContent(text, tooltipText);
        return anyGC;
    }

    private GUIContent AnyGC(Texture2D image, string tooltipText)
    {
        anyGC = new GUIContent(image, tooltipText);
        return anyGC;
    }

    /// <summary>
    /// Picks the stripe texture for the side whose turn it is; listHighlight[0] is used for
    /// moveOrderTurn 1.
    /// </summary>
    private Texture2D ListHighlight
    {
        get
        {
            return listHighlight[Game.M.moveOrderTurn - 1];
        }
    }

    /// <summary>
    /// Static so other classes can request the turn report; OnGUI shows it on its next pass unless
    /// the turn is AI, test mode or watch mode.
    /// </summary>
    public static void ShowNewTurnReport()
    {
        showNewTurnReport = true;
    }

    /// <summary>
    /// Runs once before Start: builds every GUIContent and fixed rectangle, fills the menuItem
    /// table whose slot order defines the gameController values, loads the save list and optional
    /// scenario notes, and turns UI and map on.
    /// </summary>
    private void Awake()
    {
        Application.targetFrameRate = 60;
        Application.runInBackground = true;
        menuContent = new GUIContent[menuItems.Length];

        // Each toolbar button shows the icon at the same index and uses the item name as its
        // tooltip.
        for (int i = 0; i < menuItems.Length; i++)
        {
            menuContent[i] = new GUIContent(menuIcon[i], menuItems[i]);
        }

        menuFileContent = new GUIContent[menuFileItems.Length];

        for (int i = 0; i < menuFileItems.Length; i++)
        {
            menuFileContent[i] = new GUIContent(menuFileIcon[i], menuFileItems[i]);
        }

        // Tooltips bold the letter of each layer's hot key handled in HotKeysAndUndo; the toggles
        // textures are taken out of their array order.
        Ctoggle = new GUIContent(toggles[0], "<b>C</b>ontrol");
        Htoggle = new GUIContent(toggles[2], "<b>H</b>exes");
        Ltoggle = new GUIContent(toggles[4], "<b>L</b>ogistics");
        Stoggle = new GUIContent(toggles[6], "<b>S</b>upply");
        Atoggle = new GUIContent(toggles[1], "Enemy <b>A</b>ction");
        Wtoggle = new GUIContent(toggles[3], "<b>W</b>eather");
        UtoggleOn = new GUIContent(toggles[5], "<b>U</b>nits");
        UtoggleOff = new GUIContent(toggles[5], "<b>U</b>nits");
        Ttoggle = new GUIContent(toggles[7], "<b>T</b>rade Convoys");
        Btoggle = new GUIContent(battleReport, "<b>B</b>attles");
        victoryConditions = new GUIContent(victoryShow, "Toggle victory objectives");
        timeDateRect = new Rect(133, 32, 140, 20);
        peaceContent = new GUIContent(peace, "Peace");
        warContent = new GUIContent(war, "At War");
        PPOPOriginContent = new GUIContent(PPOPOrigin, "Current stockpiles");

        undo50Content = new GUIContent(undo50Image, "Undo last move");
        undo30Content = new GUIContent(undo30Image, "Undo last move");

        next50Content = new GUIContent(next50Image, "Next Operational Unit");
        next30Content = new GUIContent(next30Image, "Next Operational Unit");

        previous50Content = new GUIContent(previous50Image, "Previous Operational Unit");
        previous30Content = new GUIContent(previous30Image, "Previous Operational Unit");

        // Label order here must stay the case order of both sort switches in ShowReports' Units
        // tab, since the grid index is the switch value.
        orderUnitsText[0] = "Location";
        orderUnitsText[1] = "Country";
        orderUnitsText[2] = "Name";
        orderUnitsText[3] = "Strength";
        orderUnitsText[4] = "Effectiveness";
        orderUnitsText[5] = "Experience";
        orderUnitsText[6] = "Supply";
        orderUnitsText[7] = "Reinforcement";
        orderUnitsText[8] = "Type";
        orderUnitsText[9] = "Repair";

        orderUnitsHighLowContent = new GUIContent(orderUnitsHighLowImage, "Order high/low");
        supplyOrTradeOn = new GUIContent(supplyOrTradeOnImage, "Show supply convoys first");
        supplyOrTradeOff = new GUIContent(supplyOrTradeOffImage, "Show resource convoys first");

        // Lists files with the save-game extension in the default save folder for the Save panel.
        fmsg.LoadDirectory(Game.DefaultSaveGamePath, "*" + Game.SaveGameExt);

        // Slots 0 to 6 follow the toolbar order of menuItems and 7 to 11 the file buttons in
        // OnGUI; gameController indexes this array directly.
        menuItem = new MenuItem[12];
        menuItem[0] = Production;
        menuItem[1] = ShowTradeAgreementsAndConvoys;
        menuItem[2] = Advancements;
        menuItem[3] = WarPanel;
        menuItem[4] = ShowReports;
        menuItem[5] = CombatLogs;
        menuItem[6] = DeployUnits;
        menuItem[7] = EndTurn;
        menuItem[8] = PlayerUIOptions;
        menuItem[9] = SaveGame;
        menuItem[10] = QuitGame;
        menuItem[11] = GameHelp;

        // Copy of the list style with centered text and no top or left padding, used for the year
        // toolbar in BuildKindScreen.
        textListYear = new GUIStyle(SuperStyle.TextList);
        textListYear.alignment = TextAnchor.MiddleCenter;
        textListYear.padding.top = 0;
        textListYear.padding.left = 0;

        // Sized from the first side flag image; every flagSideImage texture is drawn into this
        // same rectangle.
        movingSideFlagRect = new Rect(0f, 0f, flagSideImage[0].width, flagSideImage[0].height);

        // 350 px for 7 buttons gives 50 px per button starting at x 290, which is why OnGUI's
        // highlights at x 340, 390, 440, 490 and 590 sit over Convoys, Advancements, War Panel,
        // Reports and Deploy.
        menuToolbarRect = new Rect(290f, 0f, 350f, 50f);

        // 50 px variants sit at the right of the bar for wide screens and 30 px variants further
        // left; OnGUI and NextPreviousUnit choose by Screen.width above 1400 or MatrixScaler below
        // 1.
        undo50Rect = new Rect(1190, 0, 50, 50);
        undo30Rect = new Rect(200, 0, 30, 30);
        next50Rect = new Rect(1290, 0, 50, 50);
        next30Rect = new Rect(260, 0, 30, 30);
        previous50Rect = new Rect(1240, 0, 50, 50);
        previous30Rect = new Rect(230, 0, 30, 30);
        shiftRect = new Rect(1010f, 6f, 45f, 40f);
        controlRect = new Rect(1055f, 6f, 45f, 40f);

        shiftContent = new GUIContent(shiftHoldImage, "Lock Shift key for combat");
        controlContent = new GUIContent(controlHoldImage, "Lock Control key for combat");

        battleReportRect = new Rect(1100, 6, 45f, 40f);
        victoryRect = new Rect(1145, 6, 45f, 40f);

        // Sizes come from the textures of the side moving when Awake runs; they are not recomputed
        // when moveOrderTurn changes.
        largeBkg = new Rect(0f, dataBoxY, backgroundBanner[Game.M.moveOrderTurn].width, backgroundBanner[Game.M.moveOrderTurn].height);
        smallBkg = new Rect(0f, dataBoxY, backgroundLeftSide[Game.M.moveOrderTurn].width, backgroundLeftSide[Game.M.moveOrderTurn].height);

        tradeConditionText = new string[] { "Agreement", "Allied", "Conquest", "Owned" };

        // Map and menu start on, and the turn report is requested so a human player sees it on the
        // first OnGUI pass.
        UIOn();
        MapOn();
        ShowNewTurnReport();
        Map.SetZoC();

        // Uses the flag sheet ImageManager loaded when it reports one; ShowFlagTableSetup in Start
        // then measures whichever sheet is set.
        if (ImageManager.FlagsCheck)
        {
            flagTile = ImageManager.Flags;
        }

        pbemMessageRect = new Rect(515f, 5f, pbemMessageImage.width, pbemMessageImage.height);
        pbemMessageContent = new GUIContent(pbemMessageImage, "Message from opponent");

        // Notes are optional; the file's lines are joined by
        // Utility.ConvertStringArrayToStringJoin into one string for the Game Notes tab.
        if (System.IO.File.Exists(Game.DefaultCampaignPath + Game.M.originalCampaignName + "\\scenarioGamePlay.txt"))
        {

            string[] scenarioNotesFile = System.IO.File.ReadAllLines(Game.DefaultCampaignPath + Game.M.originalCampaignName + "\\scenarioGamePlay.txt");
            scenarioNotes = Utility.ConvertStringArrayToStringJoin(scenarioNotesFile);
        }
    }

    /// <summary>
    /// Runs after Awake, before the first Update: creates maps when needed, runs the game
    /// calculator that fills the country lists, picks default countries, seeds highlight counters,
    /// spawns the AI module when needed and refreshes weather.
    /// </summary>
    private void Start()
    {
        MenuMain.On();
        // Sized to the country count so tradeMerchantsNew can be indexed by country number in the
        // Convoys panel.
        tradeMerchantsNew = new int[Game.M.country.Length];
        Time.fixedDeltaTime = 0.1f;
        // 60 px below the panel top, where the Help and Reports tab toolbars are placed.
        dataBoxYIndent = dataBoxY + 60f;

        if (MapManager.CreateMapFlag)
        {
            MapManager.CreateMaps(maps, Game.M.mapWidth, Game.M.mapHeight);
        }
        Mouse.ChangeBorders(0f, Screen.width, Screen.height - 55, 0f);

        // GameCycle.StartGameCalculator must run before ActionList and ActiveList are read just
        // below; their first entries become the default selected countries.
        GameCycle.StartGameCalculator();
        ActiveCountryCounter();
        selectedCountry = GameCycle.ActionList[0];
        selectedActiveCountry = GameCycle.ActiveList[0];

        // Needs flagTile, which Awake may have replaced, and Game.M.maxCountries for the
        // per-country arrays.
        ShowFlagTableSetup();

        // Centers the camera on the capital of the first country acting this turn.
        Mouse.MoveCameraTo(Game.M.country[GameCycle.ActionList[0]].Capitol.x, Game.M.country[GameCycle.ActionList[0]].Capitol.y);

        // Only a human turn seeds the deploy count and the unassigned escort count, summed over
        // non-neutral major powers in the action list.
        if (!Game.IsAITurn())
        {
            deployReady = DeploymentQueue.Count(Game.M.moveOrderTurn);
            foreach (int c in GameCycle.ActionList)
            {
                if (Game.M.country[c].IsNotNeutral() && Game.M.country[c].IsMajorPower())
                {
                    escortsAvailable += Game.M.country[c].escorts;
                }
            }
        }
        diplomatReady = Politics.DiplomatCount();

        // The AI module object is created in test mode or when the side to move is AI.
        if (Game.IsTestMode() || Game.IsAITurn())
        {
            Instantiate(AIModule, transform.position, Quaternion.identity);
        }
        AllOn();
        UIOn();
        // Country 0 gets an empty name; panel lists start their country loops at index 1.
        Game.M.country[0].name = String.Empty;
        Weather.UpdateMap();
    }

    /// <summary>
    /// Each frame: in play-by-email games F4 writes a test save, then hot keys are read for OnGUI.
    /// </summary>
    private void Update()
    {
        if (Game.IsPBEM() && Input.GetKeyUp(KeyCode.F4))
        {
            // gameOpponent is switched to Game.opponentHotSeat only for the test save and restored
            // afterwards, so the running game keeps its real opponent.
            int opponent = Game.M.gameOpponent;
            Game.M.gameOpponent = Game.opponentHotSeat;
            Game.SaveGameBetaTest("testData");
            Game.M.gameOpponent = opponent;
        }
        HotKeysAndUndo();
    }

    /// <summary>
    /// Application.CancelQuit stops the pending quit request raised by the platform.
    /// </summary>
    private void OnApplicationQuit()
    {
        Application.CancelQuit();
    }

    /// <summary>
    /// Runs for every IMGUI event, so each step can run several times per frame. Order: GUI matrix,
    /// top strip and date, turn report overlay, the top bar when the menu is on, end-of-turn event
    /// processing, end-of-game panel, the open panel's delegate, tooltip, then the matrix is
    /// cleared.
    /// </summary>
    private void OnGUI()
    {
        GUI.skin = gameSkin;
        GUI.depth = 5;

        // SetGameMenu here and Clear at the end bracket the pass, so all drawing in between uses
        // the game menu's scaled space; widths that depend on the screen divide by
        // Options.MatrixScaler to stay in that space.
        UIMatrix uiMatrix = new UIMatrix ();
        uiMatrix.SetGameMenu ();
        // Width Screen.width / MatrixScaler makes the strip span the screen at any UI scale; the
        // height comes from the side's top texture.
        GUI.DrawTexture(new Rect(0f, 0f, Screen.width / Options.MatrixScaler, backgroundTop[Game.M.moveOrderTurn].height), backgroundTop[Game.M.moveOrderTurn]);
        GUI.DrawTexture(movingSideFlagRect, flagSideImage[(Game.M.moveOrderTurn - 1)]);
        GUI.Box(timeDateRect, Game.M.gameNowDate.ToString("MMMM d, yyyy"), gameDate);

        // The turn report hides the top bar until Escape or its close button is used; AI turns,
        // test mode and watch mode never show it.
        if (showNewTurnReport && !Game.IsAITurn() && !Game.IsTestMode() && !Game.WatchMode)
        {
            menuOnOff = false;
            // GUIBackgroundLargeLeftCenter returns true only when its close button was clicked,
            // after AllOn has already run.
            if (Input.GetKeyUp(KeyCode.Escape) || GUIBackgroundLargeLeftCenter(OverlayTurnReport))
            {
                showNewTurnReport = false;
                menuOnOff = true;
            }

            // Empty report lists show a single line instead of the scrolling global list.
            if (ReportManager.IsGlobalEmpty())
            {
                GUI.Box(new Rect(115f, 145f, 370f, 25f), "No Reports Available");
            }
            else
            {
                ReportManager.GlobalShow(115f, 145f, 780f, 605f, 14, GUI.skin.box);
            }
        }

        if (menuOnOff)
        {
            // Hover box for a friendly stack under the mouse, only while the HoverUnit option is
            // on and the mouse is not over the selector.
            if (Options.HoverUnit && !Mouse.OnSelector())
            {
                int unitsInHex = 0;
                // The UIY > 90 test only applies to hexes with air and no land; when land is
                // present the air unit is still appended below.
                if (Game.M.map[Mouse.X, Mouse.Y].HasFriendlyLand() ||
                    (Game.M.map[Mouse.X, Mouse.Y].HasFriendlyAir() && Mouse.UIY > 90))
                {
                    string hoverString = String.Empty;

                    if (Game.M.map[Mouse.X, Mouse.Y].HasFriendlyLand())
                    {
                        hoverString = Utility.String(Game.M.map[Mouse.X, Mouse.Y].land.name12, "\n    ",
                                              Game.M.map[Mouse.X, Mouse.Y].land.HealthName(), " / ",
                                              Game.M.map[Mouse.X, Mouse.Y].land.SuppressionNameColor);
                        // unitsInHex encodes the box style: 1 land only, 2 air only, 3 both, where
                        // 3 also doubles the box height to 100.
                        unitsInHex = 1;
                    }

                    if (Game.M.map[Mouse.X, Mouse.Y].HasFriendlyAir())
                    {
                        if (unitsInHex == 1)
                        {
                            hoverString = Utility.String(hoverString, "\n", Game.M.map[Mouse.X, Mouse.Y].air.name12, "\n    ",
                                                   Game.M.map[Mouse.X, Mouse.Y].air.HealthName(), " / ",
                                                   Game.M.map[Mouse.X, Mouse.Y].air.SuppressionNameColor);
                            unitsInHex = 3;
                        }
                        else
                        {
                            hoverString = Utility.String(Game.M.map[Mouse.X, Mouse.Y].air.name12, "\n    ",
                                                   Game.M.map[Mouse.X, Mouse.Y].air.HealthName(), " / ",
                                                   Game.M.map[Mouse.X, Mouse.Y].air.SuppressionNameColor);
                            unitsInHex = 2;
                        }
                    }

                    // Mouse UI coordinates are divided by MatrixScaler to match the scaled GUI
                    // space, and the box is drawn 35 px below the cursor.
                    float x = Mouse.UIX / Options.MatrixScaler;
                    float y = Mouse.UIY / Options.MatrixScaler + 35;

                    switch (unitsInHex)
                    {
                        case 1:
                            GUI.Box(new Rect(x, y, 125, 50), hoverString, SuperStyle.UnitHoverLand);
                            break;
                        case 2:
                            GUI.Box(new Rect(x, y, 125, 50), hoverString, SuperStyle.UnitHoverAir);
                            break;
                        case 3:
                            GUI.Box(new Rect(x, y, 125, 100), hoverString, SuperStyle.UnitHoverLandAir);
                            break;
                    }
                }
            }
            // Snapshot taken before the file buttons and toolbar below can change gameController.
            gameControllerLast = gameController;

            // File buttons are placed from the right edge of the scaled screen; a click only sets
            // gameController, and the panel itself is drawn at the end of this pass.
            if (GUI.Button(new Rect(Screen.width / Options.MatrixScaler - 170, 7, 40, 40), menuFileContent[0], gameMenuStyle))
            {
                gameController = 7;
            }

            if (GUI.Button(new Rect(Screen.width / Options.MatrixScaler - 96, 3, 30, 30), menuFileContent[1], gameMenuStyle))
            {
                gameController = 8;
            }

            if (GUI.Button(new Rect(Screen.width / Options.MatrixScaler - 66, 20, 30, 30), menuFileContent[2], gameMenuStyle))
            {
                gameController = 9;
            }

            if (GUI.Button(new Rect(Screen.width / Options.MatrixScaler - 36, 3, 30, 30), menuFileContent[3], gameMenuStyle))
            {
                gameController = 10;
            }

            if (GUI.Button(new Rect(Screen.width / Options.MatrixScaler - 126, 20, 30, 30), menuFileContent[4], gameMenuStyle))
            {
                gameController = 11;
            }
            // GUI.Toolbar returns the passed value unless one of its buttons is clicked, so a
            // file-button value of 7 to 11, or -1, passes through unchanged.
            gameController = GUI.Toolbar(menuToolbarRect, gameController, menuContent, menuStyle);

            // Each highlight covers one 50 px toolbar button: new researchers light Advancements
            // at x 390, units ready to deploy light Deploy at 590, free escorts light Convoys at
            // 340.
            if (Research.NewResearchers > 0)
            {
                GUI.DrawTexture(new Rect(390f, 0f, buttonHighlight.width, buttonHighlight.height), buttonHighlight);
            }

            if (deployReady > 0)
            {
                GUI.DrawTexture(new Rect(590f, 0f, buttonHighlight.width, buttonHighlight.height), buttonHighlight);
            }

            if (escortsAvailable > 0)
            {
                GUI.DrawTexture(new Rect(340f, 0f, buttonHighlight.width, buttonHighlight.height), buttonHighlight);
            }

            if (Options.Diplomacy && diplomatReady > 0)
            {
                GUI.DrawTexture(new Rect(440f, 0f, buttonHighlight.width, buttonHighlight.height), buttonHighlight);
            }

            // Icon appears while a message from the opponent is waiting in MenuMain.pbemMessage.
            if (MenuMain.pbemMessage.Length > 0)
            {
                GUI.Box(pbemMessageRect, pbemMessageContent);
            }

            // New reports for the side to move light the Reports button at x 490.
            if (ReportManager.NewReports(Game.M.moveOrderTurn))
            {
                GUI.DrawTexture(new Rect(490f, 0f, buttonHighlight.width, buttonHighlight.height), buttonHighlight);
            }

            // On a menu switch, per-panel state is cleared: country selection, scroll, help
            // toggles, the shared confirm toggle and the shared methodInt scratch index. Without
            // this, an index left by one panel could point past the lists of the next.
            if (gameControllerLast != gameController)
            {
                buildAreaSelect = 0;
                panelHelpToggleProduction = false;
                panelHelpToggleConvoys = false;
                panelHelpToggleAdvancements = false;

                newMenuItem = true;
                scrollPositionCurrent = Vector2.zero;
                // With an empty action list the selection falls back to country 0.
                selectedCountry = GameCycle.ActionList.Count > 0 ? GameCycle.ActionList[0] : 0;

                if (GameCycle.ActionList.Count > 1)
                {
                    selectedCountryAllied = GameCycle.ActionList[1];
                }
                else
                {
                    selectedCountryAllied = -1;
                }
                flagHighlightPosition = 0;

                // Opening a panel turns the map off and clears the selector; AllOn turns the map
                // back on when the panel closes.
                MapOff();

                Selector.NullUpdate();

                methodInt = 0;
                yesNoToggle = false;
            }

            // Each side keeps its own layer toggles, indexed by moveOrderTurn; EndTurn copies them
            // into the AI side's slots in games against the computer.
            Game.M.toggleControlMap[Game.M.moveOrderTurn] = GUI.Toggle(new Rect(650, 6, 45, 40), Game.M.toggleControlMap[Game.M.moveOrderTurn], Ctoggle);
            Game.M.toggleHexMap[Game.M.moveOrderTurn] = GUI.Toggle(new Rect(695, 6, 45, 40), Game.M.toggleHexMap[Game.M.moveOrderTurn], Htoggle);
            Game.M.toggleLogisticsMap[Game.M.moveOrderTurn] = GUI.Toggle(new Rect(740, 6, 45, 40), Game.M.toggleLogisticsMap[Game.M.moveOrderTurn], Ltoggle);
            Game.M.toggleSupplyMap[Game.M.moveOrderTurn] = GUI.Toggle(new Rect(785, 6, 45, 40), Game.M.toggleSupplyMap[Game.M.moveOrderTurn], Stoggle);
            Game.M.toggleBorderMap[Game.M.moveOrderTurn] = GUI.Toggle(new Rect(830, 6, 45, 40), Game.M.toggleBorderMap[Game.M.moveOrderTurn], Atoggle);
            Game.M.toggleWeatherMap[Game.M.moveOrderTurn] = GUI.Toggle(new Rect(875, 6, 45, 40), Game.M.toggleWeatherMap[Game.M.moveOrderTurn], Wtoggle);

            // The map units are refreshed only when GUIX.ToggleButton reports a click, since their
            // visibility depends on the flag.
            if (GUIX.ToggleButton(new Rect(920, 6, 45, 40), ref Game.M.toggleUnits[Game.M.moveOrderTurn], UtoggleOn, UtoggleOff))
            {
                UpdateMapUnits();
            }

            // Convoy objects are created through ShowConvoys only when this toggle reports a
            // click.
            if (GUIX.ToggleButton(new Rect(965, 6, 45, 40), ref ShowConvoyToggle, Ttoggle, Ttoggle))
            {
                ShowConvoys();
            }

            // Markers are instantiated only on the off-to-on change; HotKeysAndUndo follows the
            // same rule for the V key.
            bool victoryToggleBefore = VictoryToggle;
            VictoryToggle = GUI.Toggle(victoryRect, VictoryToggle, victoryConditions);

            if (victoryToggleBefore != VictoryToggle && VictoryToggle == true)
            {
                foreach (Hex.MapXY t in Game.M.victoryObjective)
                {
                    Instantiate(VictoryObj, new Vector3(Game.M.hexMap[t.x, t.y].xPosition, Game.M.hexMap[t.x, t.y].yPosition, -30f), Quaternion.identity);
                }
            }

            // Lock toggles for attack selection, stored in the public statics other classes can
            // read.
            ShiftKey = GUI.Toggle(shiftRect, ShiftKey, shiftContent);
            ControlKey = GUI.Toggle(controlRect, ControlKey, controlContent);
            showPreviousBattle = GUI.Toggle(battleReportRect, showPreviousBattle, Btoggle);

            // The battle report shows while the mouse is over its button, while ShowBattleDamage
            // is set or while it is locked on, but only with no panel open.
            if (battleReportRect.Contains(Event.current.mousePosition) || ShowBattleDamage || showPreviousBattle)
            {
                if (gameController == -1)
                {
                    ReportManager.BattleShow(combatReport[Game.M.moveOrderTurn]);
                }
            }

            // Without an undo the same icon is drawn as a plain box with another tooltip, so the
            // layout does not shift.
            if (UndoMove.Available)
            {
                if (Screen.width > 1400 || Options.MatrixScaler < 1.0f)
                {
                    if (GUI.Button(undo50Rect, undo50Content))
                    {
                        UndoMove.RestoreCurrentMove();
                    }
                }
                else
                {
                    if (GUI.Button(undo30Rect, undo30Content))
                    {
                        UndoMove.RestoreCurrentMove();
                    }
                }
            }
            else
            {
                // The size choice mirrors the undo button above so the disabled icon lands in the
                // same spot.
                if (Screen.width > 1400 || Options.MatrixScaler < 1.0f)
                {
                    AnyGC(undo50Image, "Undo move not available");
                    GUI.Box(undo50Rect, anyGC);
                }
                else
                {
                    AnyGC(undo30Image, "Undo move not available");
                    GUI.Box(undo30Rect, anyGC);
                }
            }

            // Draws next and previous unit buttons and serves pending N and P key presses.
            NextPreviousUnit();
        }

        // Runs even while UIOff has hidden the menu, which is how end-of-turn processing keeps
        // going.
        if (eventTurnProcess)
        {
            EventTurnProcess();
        }

        if (VictoryCalculate)
        {
            // The close button clears VictoryCalculate and turns the UI back on;
            // Victory.CalculateWinner still draws during this pass.
            if (GUIBackgroundLarge(OverlayEndOfGame))
            {
                VictoryCalculate = false;
                UIOn();
            }
            Victory.CalculateWinner(20f, dataBoxY + 50f);

        }

        //Function that runs depending on what icon is selected

        if (gameController > -1)
        {
            // Victory markers are turned off whenever a panel is open, then the panel's delegate
            // from the table built in Awake draws it.
            VictoryToggle = false;
            menuItem[gameController]();
        }

        // GUI.tooltip holds the tooltip of the control under the mouse from this pass; it is
        // measured with the tooltip style before GUIX.ToolTip draws it.
        if (Options.ToolTips && GUI.tooltip.Length > 0)
        {
            anyGC = GUIX.ToolTip(GUI.tooltip, SuperStyle.ToolTipGen.GetPreferredWidth(GUI.tooltip, SuperStyle.ToolTipSettings), SuperStyle.ToolTipGen.GetPreferredHeight(GUI.tooltip, SuperStyle.ToolTipSettings));
        }

        // Restores the GUI matrix set by SetGameMenu at the top of the pass.
        uiMatrix.Clear ();
    }

    /// <summary>
    /// Confirmation panel for ending the turn: a result of 1 ends it, 2 closes the dialog through
    /// AllOn, 3 opens the Save panel by setting gameController to 9.
    /// </summary>
    private void EndTurn()
    {
        int subMenuFile = GUIX.ButtonDecisionYesNoSave(yesNoBackground[Game.M.moveOrderTurn], "End turn");

        // Runs on every pass while the dialog is open, keeping the selector on hex 0,0.
        Selector.NewUpdate(0, 0);
        if (subMenuFile == 1)
        {
            AirRangeDisplay.Off();

            // Move and build undo histories are emptied so nothing from the finished turn can be
            // restored later.
            UndoMove.Clear();
            UnitFactory.ResetUndo();

            // A play-by-email game uploads its turn instead of autosaving; the autosave runs only
            // when that option is on.
            if (Game.IsPBEM())
            {
                MessageManager.SendGUIMessage("Completing end of turn calculations and creating upload data");
                MenuMain.UploadPBEMGameNext(Game.M.PBEMInstanceID);
            }
            else if (Options.AutoSave)
            {
                Game.SaveGame("autosave");
            }
            selectedUnit = 0;
            nameSelected = 0;
            techSelected = 0;
            buildAreaSelect = 0;
            techLevelSelected = 0;
            ShowConvoyToggle = false;
            ShowConvoys();
            // Closes the panel. methodInt is zeroed because EventTurnProcess uses it as the index
            // of the next event to handle.
            gameController = -1;
            methodInt = 0;

            // From the next OnGUI pass EventTurnProcess runs until every event has been processed.
            eventTurnProcess = true;
            scrollPosition = Vector2.zero;

            // A new turn starts with no merchant marine counted for new trades.
            tradeMerchantsNew = new int[Game.M.country.Length];

            ReportManager.GlobalClearCurrentMoveTurn();
            // Hides the bar and the map during processing and moves the selector to 0,0.
            UIOff();

            // Against the AI, when gameOpponent is below 3, the player's layer toggles are copied
            // into the AI side's slots so the map looks the same during its turn.
            if (Game.IsVsAI() && Game.M.gameOpponent < 3)
            {
                Game.M.toggleControlMap[Game.M.gameOpponent] = Game.M.toggleControlMap[Game.M.moveOrderTurn];
                Game.M.toggleHexMap[Game.M.gameOpponent] = Game.M.toggleHexMap[Game.M.moveOrderTurn];
                Game.M.toggleLogisticsMap[Game.M.gameOpponent] = Game.M.toggleLogisticsMap[Game.M.moveOrderTurn];
                Game.M.toggleSupplyMap[Game.M.gameOpponent] = Game.M.toggleSupplyMap[Game.M.moveOrderTurn];
                Game.M.toggleBorderMap[Game.M.gameOpponent] = Game.M.toggleBorderMap[Game.M.moveOrderTurn];
                Game.M.toggleWeatherMap[Game.M.gameOpponent] = Game.M.toggleWeatherMap[Game.M.moveOrderTurn];
            }
        }
        if (subMenuFile == 2)
        {
            AllOn();
        }
        if (subMenuFile == 3)
        {
            gameController = 9;
        }
    }

    /// <summary>
    /// Handles one game event per call, with methodInt as the index, so n events take n OnGUI
    /// passes. Example: with 3 events, passes process indexes 0, 1 and 2; after the third methodInt
    /// equals 3 and the wrap-up below runs. With no events methodInt is already 0, so the wrap-up
    /// runs on the first pass.
    /// </summary>
    private void EventTurnProcess()
    {
        GUI.Box(new Rect(350f, 32f, 300f, 20f), "Events, Production, and Research ", SuperStyle.Typewriter);

        ReportManager.ResetScroll();
        if (Game.M.gameEvent.Count > 0)
        {
            Game.M.gameEvent[methodInt].Process();
            methodInt++;
        }
        if (Game.M.gameEvent.Count == methodInt)
        {
            // Wrap-up: recounts active countries, resets the index, stops processing and forces
            // units visible for the side to move.
            ActiveCountryCounter();
            methodInt = 0;
            eventTurnProcess = false;
            Game.M.toggleUnits[Game.M.moveOrderTurn] = true;

            // Walks backwards so RemoveAt does not skip the event that shifts into a removed slot.
            for (int i = Game.M.gameEvent.Count - 1; i > -1; i--)
            {
                if (Game.M.gameEvent[i].Resolved)
                {
                    Game.M.gameEvent.RemoveAt(i);
                }
            }

            UpdateMapUnits();

            // While turns remain the UI stays off and GameCycle.TurnCalculator runs the next turn;
            // once numOfGameTurnsPassed exceeds numOfGameTurns the end-of-game panel opens
            // instead.
            if (Game.M.numOfGameTurnsPassed <= Game.M.numOfGameTurns)
            {
                UIOff();
                GameCycle.TurnCalculator();
            }
            else
            {
                VictoryCalculate = true;
            }

            // A play-by-email game writes the upload save, passes the typed message on and returns
            // to the main menu.
            if (Game.IsPBEM())
            {
                Game.SaveGame("pbemUpload");
                MenuMain.pbemMessage = currentPBEMMessage;
                QuitGameReset();
            }
        }
    }

    /// <summary>
    /// Called from Update. Key-up events toggle the moving side's map layers and other views, N and
    /// P only set flags for NextPreviousUnit, R and V create display objects, the UI scale is
    /// adjusted and clamped, and mouse and modifier states are sampled for OnGUI.
    /// </summary>
    private void HotKeysAndUndo()
    {
        // Escape closes any open panel and restores the map through AllOn.
        if (Input.GetKeyUp(KeyCode.Escape))
        {
            AllOn();
        }

        if (Input.GetKeyUp(KeyCode.C))
        {
            Game.M.toggleControlMap[Game.M.moveOrderTurn] = !Game.M.toggleControlMap[Game.M.moveOrderTurn];
        }

        if (Input.GetKeyUp(KeyCode.H))
        {
            Game.M.toggleHexMap[Game.M.moveOrderTurn] = !Game.M.toggleHexMap[Game.M.moveOrderTurn];
        }

        if (Input.GetKeyUp(KeyCode.L))
        {
            Game.M.toggleLogisticsMap[Game.M.moveOrderTurn] = !Game.M.toggleLogisticsMap[Game.M.moveOrderTurn];
        }

        if (Input.GetKeyUp(KeyCode.S))
        {
            Game.M.toggleSupplyMap[Game.M.moveOrderTurn] = !Game.M.toggleSupplyMap[Game.M.moveOrderTurn];
        }

        if (Input.GetKeyUp(KeyCode.A))
        {
            Game.M.toggleBorderMap[Game.M.moveOrderTurn] = !Game.M.toggleBorderMap[Game.M.moveOrderTurn];
        }

        if (Input.GetKeyUp(KeyCode.W))
        {
            Game.M.toggleWeatherMap[Game.M.moveOrderTurn] = !Game.M.toggleWeatherMap[Game.M.moveOrderTurn];
        }

        // Units visibility changes need every hex refreshed, unlike the other layers.
        if (Input.GetKeyUp(KeyCode.U))
        {
            Game.M.toggleUnits[Game.M.moveOrderTurn] = !Game.M.toggleUnits[Game.M.moveOrderTurn];
            UpdateMapUnits();
        }

        if (Input.GetKeyUp(KeyCode.T))
        {
            ShowConvoyToggle = !ShowConvoyToggle;
            ShowConvoys();
        }

        if (Input.GetKeyUp(KeyCode.B))
        {
            showPreviousBattle = !showPreviousBattle;
        }

        if (Input.GetKeyUp(KeyCode.N))
        {
            hitNext = true;
        }

        if (Input.GetKeyUp(KeyCode.P))
        {
            hitPrevious = true;
        }

        // R steps AirRangeDisplay to its next mode; while on, a display object is instantiated for
        // each friendly air unit that fits the mode, with AirRangeDisplay.Set recording its hex
        // just before each instantiate.
        if (Input.GetKeyUp(KeyCode.R))
        {
            AirRangeDisplay.Next();
            if (AirRangeDisplay.IsOn())
            {
                for (int i = 0; i < Game.M.mapWidth; i++)
                {
                    for (int j = 0; j < Game.M.mapHeight; j++)
                    {
                        if (Game.M.map[i, j].HasFriendlyAir())
                        {
                            if (Game.M.map[i, j].air.IsAirSuperiority() && AirRangeDisplay.IsAirSuperiorityOn())
                            {
                                AirRangeDisplay.Set(i, j);
                                Instantiate(airRangeDisplayObject, new Vector3(0, 0, 0), Quaternion.identity);
                            }
                            else if (Game.M.map[i, j].air.IsAnyBomber() && AirRangeDisplay.IsBombersOn())
                            {
                                AirRangeDisplay.Set(i, j);
                                Instantiate(airRangeDisplayObject, new Vector3(0, 0, 0), Quaternion.identity);
                            }
                        }
                    }
                }
            }
        }

        // The UI scale steps by 0.25, and GUIInfoGame.Reset runs after each change.
        if (Input.GetKeyUp(KeyCode.LeftBracket))
        {
            Options.MatrixScaler -= 0.25f;
            GUIInfoGame.Reset();
        }

        // Both clamps run every frame, so a scale set out of range anywhere is pulled back into
        // ScalerMin to ScalerMax here.
        if (Options.MatrixScaler < Options.ScalerMin)
        {
            Options.MatrixScaler = Options.ScalerMin;
        }

        if (Input.GetKeyUp(KeyCode.RightBracket))
        {
            Options.MatrixScaler += 0.25f;
            GUIInfoGame.Reset();
        }

        if (Options.MatrixScaler > Options.ScalerMax)
        {
            Options.MatrixScaler = Options.ScalerMax;
        }

        // Same off-to-on rule as the bar toggle: markers are created once when V turns them on.
        bool victoryToggleBefore = VictoryToggle;
        if (Input.GetKeyUp(KeyCode.V))
        {
            VictoryToggle = !VictoryToggle;
        }

        if (victoryToggleBefore != VictoryToggle && VictoryToggle == true)
        {
            foreach (Hex.MapXY t in Game.M.victoryObjective)
            {
                Instantiate(VictoryObj, new Vector3(Game.M.hexMap[t.x, t.y].xPosition, Game.M.hexMap[t.x, t.y].yPosition, -30f), Quaternion.identity);
            }
        }
        // GetMouseButtonUp is true only in the frame of release; the value is kept for OnGUI,
        // which may run several times in that frame.
        mouseUp = Input.GetMouseButtonUp(0);

        controlDownForHighIncrements = Mouse.ControlHeld();
        shiftDownForHighIncrements = Mouse.ShiftHeld();
    }

    /// <summary>
    /// Draws next and previous unit buttons sized by screen width and scale, and on a click or
    /// pending N/P key walks the map from the selector's hex in row order, wrapping around the
    /// whole map. The walk stops at the first hex where Selector.NewUpdateNextUnit returns true,
    /// moving the camera there, or when it returns to the start hex.
    /// </summary>
    private void NextPreviousUnit()
    {
        if (Screen.width > 1400 || Options.MatrixScaler < 1.0f)
        {
            // Example for next: on a 10-wide map with the selector at 9,2 the first hex tried is
            // 0,3; from the last hex of the last row it wraps to 0,0.
            if (GUI.Button(next50Rect, next50Content) || hitNext == true)
            {
                hitNext = false;
                int startX = Selector.X;
                int startY = Selector.Y;
                bool exit = false;

                while (!exit)
                {
                    startX++;
                    if (startX >= Game.M.mapWidth)
                    {
                        startX = 0;
                        startY++;
                    }
                    if (startY >= Game.M.mapHeight)
                    {
                        startX = 0;
                        startY = 0;
                    }

                    if (Selector.NewUpdateNextUnit(startX, startY))
                    {
                        exit = true;
                        Mouse.MoveCameraTo(startX, startY);
                    }

                    // A full loop with nothing found ends the walk, so the while loop always
                    // terminates.
                    if (startX == Selector.X && startY == Selector.Y)
                    {
                        exit = true;
                    }
                }
            }
        }
        else if (GUI.Button(next30Rect, next30Content, SuperStyle.Button30x30) || hitNext == true)
        {
            hitNext = false;
            int startX = Selector.X;
            int startY = Selector.Y;
            bool exit = false;

            while (!exit)
            {
                startX++;
                if (startX >= Game.M.mapWidth)
                {
                    startX = 0;
                    startY++;
                }
                if (startY >= Game.M.mapHeight)
                {
                    startX = 0;
                    startY = 0;
                }

                if (Selector.NewUpdateNextUnit(startX, startY))
                {
                    exit = true;
                    Mouse.MoveCameraTo(startX, startY);
                }

                if (startX == Selector.X && startY == Selector.Y)
                {
                    exit = true;
                }
            }
        }

        if (Screen.width > 1400 || Options.MatrixScaler < 1.0f)
        {
            // Previous walks backwards: from 0,2 on a 10-wide map the first hex tried is 9,1, and
            // from 0,0 it wraps to the last hex of the last row.
            if (GUI.Button(previous50Rect, previous50Content) || hitPrevious == true)
            {
                hitPrevious = false;
                int startX = Selector.X;
                int startY = Selector.Y;
                bool exit = false;

                while (!exit)
                {
                    startX--;
                    if (startX < 0)
                    {
                        startX = Game.M.mapWidth - 1;
                        startY--;
                    }
                    if (startY < 0)
                    {
                        startX = Game.M.mapWidth - 1;
                        startY = Game.M.mapHeight - 1;
                    }

                    if (Selector.NewUpdateNextUnit(startX, startY))
                    {
                        exit = true;
                        Mouse.MoveCameraTo(startX, startY);
                    }

                    if (startX == Selector.X && startY == Selector.Y)
                    {
                        exit = true;
                    }
                }
            }
        }
        else if (GUI.Button(previous30Rect, previous30Content, SuperStyle.Button30x30) || hitPrevious == true)
        {
            hitPrevious = false;
            int startX = Selector.X;
            int startY = Selector.Y;
            bool exit = false;

            while (!exit)
            {
                startX--;
                if (startX < 0)
                {
                    startX = Game.M.mapWidth - 1;
                    startY--;
                }
                if (startY < 0)
                {
                    startX = Game.M.mapWidth - 1;
                    startY = Game.M.mapHeight - 1;
                }

                if (Selector.NewUpdateNextUnit(startX, startY))
                {
                    exit = true;
                    Mouse.MoveCameraTo(startX, startY);
                }

                if (startX == Selector.X && startY == Selector.Y)
                {
                    exit = true;
                }
            }
        }
    }

    /// <summary>
    /// Creates one convoy view object per trade with a non-empty route, colored by the destination
    /// country's loyalty, only when the toggle is on and ConvoyView is not already active; with the
    /// toggle off it does nothing.
    /// </summary>
    private void ShowConvoys()
    {
        if (ShowConvoyToggle && !ConvoyView.Active)
        {
            foreach (Trade t in Game.M.trade)
            {
                if (t.route.Count > 0)
                {
                    ConvoyView.SetPath(t.route, Game.M.country[t.destinationOwner].politics.loyalty);
                    Instantiate(convoyObject, transform.position, Quaternion.identity);
                }
            }
        }
    }


    /// <summary>
    /// Same yes/no/save dialog as EndTurn: 1 resets the game and returns to the main menu, 2 closes
    /// the dialog, 3 opens the Save panel.
    /// </summary>
    private void QuitGame()
    {
        int subMenuFile = GUIX.ButtonDecisionYesNoSave(yesNoBackground[Game.M.moveOrderTurn],
            "Exit to main menu");

        if (subMenuFile == 1)
        {
            Game.ResetGame();
            QuitGameReset();
        }

        if (subMenuFile == 2)
        {
            Selector.NewUpdate(0, 0);
            AllOn();
            gameController = -1;
        }
        if (subMenuFile == 3)
        {
            gameController = 9;
        }
    }

    /// <summary>
    /// Restores UI flags, clears ConvoyView.Active, closes any panel and loads the main menu; used
    /// by Quit, the play-by-email end of turn and the play-by-email save.
    /// </summary>
    private void QuitGameReset()
    {
        AllOn();
        UIOn();

        ConvoyView.Active = false;
        gameController = -1;
        MenuMain.Load();
    }

    /// <summary>
    /// Help Chapter.
    /// </summary>
    private void GameHelp()
    {
        GUIBackgroundLarge(OverlayGameHelp);
        // tempSelect is shared with the Reports tabs; it indexes helpMe, which has one entry per
        // helpItems tab.
        tempSelect = GUI.SelectionGrid(new Rect(50f, dataBoxYIndent, 700f, 25f), tempSelect, helpItems, helpItems.Length, SuperStyle.Button100x25);
        GUI.Box(new Rect(10f, dataBoxYIndent + 50f, 775f, 550f), helpMe[tempSelect]);
    }

    /// **
    /// Build menu system
    /// <summary>
    /// Production.
    /// </summary>
    private void Production()
    {
        // Production panel: economy figures and support pool for the selected country, the
        // reinforcement amount, a branch toolbar and the build screen for that branch, panel help
        // and build undo.
        float mainYIndent = dataBoxY + 25f;
        float topRow = dataBoxY + 120f;
        float headerRow = dataBoxY + 97f;
        float buyOptionHeight = 25f;
        // The country's production modifier with two decimals, so 1.25 reads " x1.25" in the
        // Economy header.
        string econMod = String.Format(" x{0:F2}\n", Game.M.country[selectedCountry].ProductionModifier);

        //Menu anchor

        GUIBackgroundLarge(OverlayProduction[Game.M.moveOrderTurn - 1]);

        GUI.Box(new Rect(10f, mainYIndent + 25f, 300f, 20f), Game.M.country[selectedCountry].name);
        // Snapshot before the flag selector so a country change can reset the unit pick.
        tempCountry = selectedCountry;
        ActionCountryAutoSelector(20f, mainYIndent + 50f);

        if (tempCountry != selectedCountry)
        {
            selectedUnit = 0;
            tempCountry = selectedCountry;
        }

        // escOut is the unassigned escort count and escIn the sum over every escort area; Support
        // Pool shows escIn + escOut while In Use shows escIn alone.
        int escOut = Game.M.country[selectedCountry].escorts;
        int escIn = 0;

        foreach (EscortArea ea in Game.M.escortArea)
        {
            escIn += ea.EscortCountryCount(selectedCountry);            
        }

        GUI.Box(new Rect(80f, headerRow, 200f, 20f), "Economy" + econMod);
        GUI.Box(new Rect(220f, headerRow, 75f, 20f), "Upkeep");
        GUI.Box(new Rect(305f, headerRow, 75f, 20f), "Stockpile");
        GUI.Box(new Rect(405f, headerRow, 125f, 20f), "Reinf./Upgrade");
        GUI.Box(new Rect(530f, headerRow, 120f, 20f), "Support Pool", GUIX.StyleAlignBoxRight(0));
        GUI.Box(new Rect(720f, headerRow, 120f, 20f), "In Use");

        // Reinforcement steps by 10, or 50 with control, and stays within 0 to 9999. Example: at
        // 30 with control held, the down arrow gives max(30 - 50, 0) = 0.
        int increment = 10;

        if (controlDownForHighIncrements)
        {
            increment = 50;
        }

        GUI.Box(new Rect(460f, topRow, 50f, 20f), GUIX.ProdColor(Game.M.country[selectedCountry].productionToReinforce), GUIX.StyleAlignBoxCenter(0));

        if (GUI.Button(new Rect(455f, topRow + 105f, 25f, 25f), arrowDown))
        {
            Game.M.country[selectedCountry].productionToReinforce = Mathf.Max(Game.M.country[selectedCountry].productionToReinforce - increment, 0);
        }

        if (GUI.Button(new Rect(480f, topRow + 105f, 25f, 25f), arrowUp))
        {
            Game.M.country[selectedCountry].productionToReinforce = Mathf.Min(Game.M.country[selectedCountry].productionToReinforce + increment, 9999);
        }

        string manStockpile;
        // Manpower percent is manpower * 100 / (maxManpower + 1) in integer division. Example: 450
        // of 999 gives 45000 / 1000 = 45. The +1 keeps the divisor above zero when maxManpower is
        // 0; the value turns yellow while ManpowerLow is set.
        if (Game.M.country[selectedCountry].ManpowerLow)
        {
            manStockpile = GUIX.YellowColor(Game.M.country[selectedCountry].manpower * 100 / (Game.M.country[selectedCountry].maxManpower + 1)); // Manpower current year
        }
        else
        {
            manStockpile = (Game.M.country[selectedCountry].manpower * 100 / (Game.M.country[selectedCountry].maxManpower + 1)).ToString(); // Manpower current year
        }
        // Row labels for the Economy column; each line matches one line of the value box beside
        // it.
        GUI.Box(new Rect(20f, topRow, 120f, 80f), "Production\nOil\nManpower\nLogistics\nShipyards\nStrategic Res.\nSpecialty Prod.", GUIX.StyleAlignBoxRight(14));

        GUI.Box(new Rect(145f, topRow, 150f, 100f), GUIX.ProdColor(Game.M.country[selectedCountry].production)
                + "\n" +
                GUIX.OilColor(Game.M.country[selectedCountry].OilTotal)
                + "\n" +
                GUIX.ManpowerColor(Game.M.country[selectedCountry].CurrentManpowerProduction)
                + "\n" +
                GUIX.LogisticsColor(Game.M.country[selectedCountry].logistics)
                + "\n" +
                GUIX.NavalColor(Game.M.country[selectedCountry].shipyard)
                + "\n" +
                GUIX.YellowColor(Game.M.country[selectedCountry].strategicResource)
                + "\n" +
                Game.M.country[selectedCountry].specialty.AveragePerTurn(Game.M.country[selectedCountry].production,
                                                                         Game.M.country[selectedCountry].IsNeutral()),
                                                                         GUIX.StyleAlignBoxLeft(14));

        // Upkeep column: production and manpower upkeep with oil used between them, one value per
        // line.
        string up1 = Utility.String(GUIX.ProdColor(Game.M.country[selectedCountry].maintPP), "\n",
            GUIX.OilColor(Game.M.country[selectedCountry].oilUsed),
            "\n",
            GUIX.ManpowerColor(Game.M.country[selectedCountry].maintMP), "\n");
        GUI.Box(new Rect(220f, topRow, 150f, 80f), up1);

        // Stockpile column: saved production, saved oil, manpower with its percent, unused
        // logistics and shipyards, and the specialty total two lines down.
        GUI.Box(new Rect(305f, topRow, 150f, 100f), GUIX.ProdColor(Game.M.country[selectedCountry].PPSavedText())
                + "\n" +
                Game.M.country[selectedCountry].OPSavedTextProduction()
                + "\n" +
                GUIX.ManpowerColor(Game.M.country[selectedCountry].manpower)
                + " | " +
                manStockpile
                + "%" +
                "\n" +
                GUIX.LogisticsColor(Game.M.country[selectedCountry].logistics - Game.M.country[selectedCountry].logisticsUsed)
                + "\n" +
                GUIX.NavalColor(Game.M.country[selectedCountry].shipyard - Game.M.country[selectedCountry].shipyardUsed)
                + "\n\n" +
                Game.M.country[selectedCountry].specialty.total,
                GUIX.StyleAlignBoxLeft(14)
       );

        GUI.Box(new Rect(535f, topRow, 120f, 80f), "Supply Trucks\nAir Transports\nTransports\nLanding Ships\nSupply Oilers\nEscorts\nMerchant Marine", GUIX.StyleAlignBoxRight(0));

        // Pool values built in two parts and joined so they line up with the seven labels on the
        // left.
        string supportPoolTop = Utility.String(GUIX.YellowColor(Game.M.country[selectedCountry].lorries), "\n",
            GUIX.AquaColor(Game.M.country[selectedCountry].airTransports), "\n",
            GUIX.NavalColor(Game.M.country[selectedCountry].transports), "\n");

        string supportPoolRest = Utility.String(
            GUIX.NavalColor(Game.M.country[selectedCountry].amphibs), "\n",
            GUIX.NavalColor(Game.M.country[selectedCountry].tankers), "\n",
            GUIX.NavalColor(escIn + escOut), "\n",
            Game.M.country[selectedCountry].MerchantText);

        GUI.Box(new Rect(665, topRow, 100f, 90f), Utility.String(supportPoolTop, supportPoolRest));
        // In Use values are aligned by blank lines: transports used on the third row, escIn on the
        // sixth, merchant marine still needed (never below 0) on the seventh.
        GUI.Box(new Rect(720f, topRow, 120f, 80f), Utility.String("\n\n", Game.M.country[selectedCountry].transportsUsed.ToString(), "\n\n\n", escIn.ToString(), "\n", Mathf.Max(0, Game.M.country[selectedCountry].merchantMarineNeeded).ToString()));

        // Branch index 0 Army, 1 Navy, 2 Air Force, 3 Support; the buildArea texture is drawn over
        // the toolbar after it.
        buildAreaSelect = GUI.Toolbar(new Rect(50f, mainYIndent + 249f, 700f, 25f), buildAreaSelect, buildAreaText, productionStyle[Game.M.moveOrderTurn - 1]);
        GUI.DrawTexture(new Rect(50f, mainYIndent + 249f, 700f, 25f), buildArea[Game.M.moveOrderTurn - 1]);

        // tempSelect remembers the branch, so switching branch resets unit, name, tech and scroll.
        if (tempSelect != buildAreaSelect)
        {
            tempSelect = buildAreaSelect;
            selectedUnit = 0;
            nameSelected = 0;
            techSelected = 0;
            scrollPositionCurrent = new Vector2(0f, 0f);
        }

        // A different unit resets the name and tech picks and scrolls the name list back to the
        // top.
        if (tempSelect2 != selectedUnit)
        {
            tempSelect2 = selectedUnit;
            nameSelected = 0;
            techSelected = 0;
            scrollPositionCurrent = new Vector2(0f, 0f);
        }

        // Army tests kinds 0 to 10, Navy 15 to 20 and Air Force 11 to 14; Support lists
        // construction types instead of unit kinds.
        switch (buildAreaSelect)
        {
            case 0:
                BuildKindScreen(0, 11);
                break;

            case 1:
                BuildKindScreen(15, 6);
                break;

            case 2:
                BuildKindScreen(11, 4);
                break;

            case 3:
                // Support branch: fixed list of construction types with description, cost box and
                // purchase button.
                List<string> temp = new List<string>();
                List<int> tempa = new List<int>();
                UnitFactory.Frame undoSupport = new UnitFactory.Frame();
                float currentY = mainYIndent + 310f;
                float currentY2 = mainYIndent + 312f;
                float itemHeight = 25f;
                float header = dataBoxY + 300f;
                float indent = 50f;
                float topColumn = 150f;
                float secondColumn = 225f;
                float descWidth = 340f;
                float descHeight = 200f;
                float rightColumn = 425f;
                float purchaseButtonColumn = 595f;

                GUI.Box(new Rect(indent + 10f, header, 700f, itemHeight), "Support Type");

                // Always 11 construction types, each name padded on the left so the icon drawn at
                // the row's start does not cover it.
                for (int i = 0; i < 11; i++)
                {
                    temp.Add("         " + Game.M.kind.constructionName[i]);
                    tempa.Add(i);
                }

                string[] dummyName = temp.ToArray();
                int[] dummyInt = tempa.ToArray();

                selectedUnit = GUI.SelectionGrid(new Rect(indent, currentY, topColumn, dummyInt.Length * itemHeight), selectedUnit, dummyName, 1, SuperStyle.TextList);

                // Pulls back an index left from a longer list.
                if (selectedUnit >= temp.Count)
                {
                    selectedUnit = 0;
                }

                // Frame for the chosen construction, used both for the cost check and for the
                // purchase.
                undoSupport = Game.M.kind.ConvertConstruction(selectedUnit);

                for (int i = 0; i < dummyInt.Length; i++)
                {
                    // Construction icons start at frame 21 of the production sheet, one per
                    // construction type.
                    GUIX.DrawTextureWithTexCoords(new Rect(indent, currentY + ((float)i * buyOptionHeight), 30f, 25f), ProductionUnitImage, 21 + i, 1, 30, 25);
                }

                // Cost box shows construction specs column 1 as production and column 0 as build
                // days, with logistics, manpower and shipyard from helper methods.
                GUI.Box(new Rect(secondColumn, currentY, descWidth, descHeight), Game.M.kind.ConstructionDesc(selectedUnit));
                GUI.Box(new Rect(rightColumn - 10f, currentY2 + 144f, 100f, 65f), "Production\nLogistics\nManpower\nShipyard\nBuild Days", GUIX.StyleAlignBoxRight(12));
                GUI.Box(new Rect(rightColumn + 100f, currentY2 + 144f, 100f, 65f),
                        Utility.String(GUIX.ProdColor(Game.M.kind.constructionSpecs[selectedUnit, 1]),
                        "\n",
                        GUIX.LogisticsColor(Game.M.kind.ConstructionLogisticsCost(selectedUnit)),
                        "\n",
                        GUIX.ManpowerColor(Game.M.kind.ConstructionManPowerCost(selectedUnit)),
                        "\n",
                        GUIX.NavalColor(Game.M.kind.ConstructionShipyardCost(selectedUnit)),
                        "\n" + Game.M.kind.constructionSpecs[selectedUnit, 0]), GUIX.StyleAlignBoxLeft(12));

                // canBuyU2 only colors the button and sets its tooltip; the click is checked again
                // with CheckCostToBuildConstruction, whose message appears on failure.
                bool canBuyU2 = UnitFactory.CheckCostToBuild(selectedCountry, undoSupport);

                if (!canBuyU2)
                {
                    AnyGC("<color=#FF7D7DFF>Purchase</color>", UnitFactory.buildMessage);
                }
                else
                {
                    AnyGC("Purchase", "Buy selected support unit");
                }

                if (GUI.Button(new Rect(purchaseButtonColumn - 145f, currentY + 250f, 100, buyOptionHeight), anyGC, SuperStyle.Button100x25))
                {
                    if (UnitFactory.CheckCostToBuildConstruction(selectedCountry, undoSupport))
                    {
                        // On success the construction joins the country's build queue, where
                        // DeployUnits later places it on the map.
                        Game.M.buildQueue[selectedCountry].Add(UnitFactory.ProduceConstruction(selectedCountry, undoSupport,
                            Game.M.kind.constructionName[selectedUnit], true, true));
                        MessageManager.SendGUIMessage(undoSupport.kindName + " built");
                        SoundManager.NoRepeat.PlayConstruction();
                        nameSelected = 0;
                    }
                    else
                    {
                        MessageManager.SendGUIMessage(UnitFactory.buildMessage);
                    }
                }
                break;
        }

        // Help toggle sits at the same spot in every panel that has one.
        panelHelpToggleProduction = GUI.Toggle(new Rect(760f, dataBoxY + 60f, 30f, 30f), panelHelpToggleProduction, panelHelpContent);

        if (panelHelpToggleProduction)
        {
            PanelHelp(panelHelpProductionText);
        }

        // Undo of the last build is clickable only while UnitFactory.HasUndo; otherwise the icon
        // is a plain box.
        if (UnitFactory.HasUndo)
        {
            AnyGC(undo30Image, "Undo last build unit");
            if (GUI.Button(new Rect(580f, dataBoxY + 585f, 25, 25), anyGC))
            {
                UnitFactory.Undo();
            }
        }
        else
        {
            AnyGC(undo30Image, "Undo last build unit");
            GUI.Box(new Rect(580f, dataBoxY + 585f, 25, 25), anyGC);
        }
    }

    /// <summary>
    /// Lists the kinds in kindStart to kindStart + kindCount - 1 that the country may build, then
    /// shows research field, year level, cost, stats and names for the picked kind and buys it into
    /// the build queue. Example: Navy passes 15 and 6, so kinds 15 to 20 are tested and only
    /// available ones appear, with selectedUnit indexing that filtered list.
    /// </summary>
    private void BuildKindScreen(int kindStart, int kindCount)
    {
        UnitFactory.Frame undoUnitFactory = new UnitFactory.Frame();
        float currentY = dataBoxY + 120f + 215f;
        float currentY2 = dataBoxY + 120f + 2f + 215f;
        float itemHeight = 25f;
        float header = dataBoxY + 300f;
        List<string> temp = new List<string>();
        List<int> tempa = new List<int>();
        List<string> tempb = new List<string>();
        string[] dummyNames;
        int[] dummyUnitKinds;
        string[] dummyTechs;
        float indent = 50f;
        float topColumn = 225f;
        float secondColumn = 425f;
        float rightColumn = 595f;
        float topColumnWidth = 150f;
        float topSideColumnWidth = topColumnWidth + 15f;
        int specCount = 0;
        string[] descNames = new string[1];
        GUI.Box(new Rect(indent + 10f, header, 700f, itemHeight), "Unit Type                             Name                                      Advancement");

        // dummyUnitKinds maps each visible row back to its kind number.
        for (int i = 0; i < kindCount; i++)
        {
            if (Game.M.kind.IsAvailable(selectedCountry, kindStart + i))
            {
                temp.Add("         " + Game.M.kind.Name[kindStart + i]);
                tempa.Add(kindStart + i);
            }
        }

        dummyNames = temp.ToArray();
        dummyUnitKinds = tempa.ToArray();
        methodInt = selectedUnit;// For Checking if techLevelSelected should be reset
        selectedUnit = GUI.SelectionGrid(new Rect(indent, currentY, topColumnWidth, dummyUnitKinds.Length * itemHeight), selectedUnit, dummyNames, 1, SuperStyle.TextList);

        // After a branch switch the old index can point past a shorter list; it falls back to the
        // first row.
        if (selectedUnit >= dummyUnitKinds.Length)
        {
            selectedUnit = 0;
        }
        // UnitFactory.Info builds the frame for the picked kind, country, research field of
        // techSelected and year level; its health and kindName are used for costs and labels
        // below.
        undoUnitFactory = UnitFactory.Info(dummyUnitKinds[selectedUnit], selectedCountry, Game.M.kind.TechCategory(dummyUnitKinds[selectedUnit], techSelected), techLevelSelected, 0);

        for (int i = 0; i < dummyUnitKinds.Length; i++)
        {
            GUIX.DrawTextureWithTexCoords(new Rect(indent, (currentY + ((float)i * itemHeight)), 30f, itemHeight), ProductionUnitImage, dummyUnitKinds[i], 1, 30, 25);
        }

        // Only research fields the kind uses are listed, and techSelected indexes that shorter
        // list.
        for (int i = 0; i < Research.NumOfTech; i++)
        {
            if (Game.M.kind.HasTech(dummyUnitKinds[selectedUnit], i))
            {
                tempb.Add(Game.M.researchNames[i]);
            }
        }

        dummyTechs = tempb.ToArray();
        techSelected = GUI.SelectionGrid(new Rect(secondColumn, currentY + 35f, topColumnWidth, (dummyTechs.Length * 25)), techSelected, dummyTechs, 1, SuperStyle.TextList);

        // A tech index with no matching field for this kind falls back to the first.
        if (Game.M.kind.TechCategory(undoUnitFactory.kind, techSelected) == -1)
        {
            techSelected = 0;
        }

        // One label per level from 0 to the researched level of the Controller country in this
        // field, as two-digit years. Example: start year 1939 and level 2 give "39", "40", "41".
        string[] yearQuantities = new string[Game.M.research[Game.M.country[selectedCountry].Controller].field[Game.M.kind.TechCategory(undoUnitFactory.kind, techSelected), Research.Level] + 1];

        for (int i = 0; i < Game.M.research[Game.M.country[selectedCountry].Controller].field[Game.M.kind.TechCategory(undoUnitFactory.kind, techSelected), Research.Level] + 1; i++)
        {
            yearQuantities[i] = ((Game.M.researchStartYear % 100) + i).ToString();
        }

        // Opening a panel or picking another unit jumps to the newest level; otherwise the
        // player's choice is kept.
        if (newMenuItem || methodInt != selectedUnit)
        {
            techLevelSelected = yearQuantities.Length - 1;
            newMenuItem = false;
        }
        techLevelSelected = GUI.Toolbar(new Rect(secondColumn, currentY, topColumnWidth, 25f), techLevelSelected, yearQuantities, textListYear);

        // Clamps a stored choice that is past the end of a shorter level list.
        if (techLevelSelected >= yearQuantities.Length)
        {
            techLevelSelected = yearQuantities.Length - 1;
        }

        // Header shows the kind name with the chosen two-digit year.
        GUI.Box(new Rect(rightColumn + 5f, currentY - 5f, topSideColumnWidth + 35f, 25f), undoUnitFactory.kindName + " '" + ((Game.M.researchStartYear % 100) + techLevelSelected) + "'");
        GUI.DrawTexture(new Rect(rightColumn - 5f, currentY + 21f, topSideColumnWidth + 15f, 1f), lightGrayFill1x1);

        // All this to get readable purchase cost
        int costToBuild = Game.M.kind.Specs(selectedCountry, undoUnitFactory.kind, 16) + (Game.M.kind.Specs(selectedCountry, undoUnitFactory.kind, 16) * Game.M.techUpgradeCost / 100 * techLevelSelected);
        // costToBuild above is base cost plus base * techUpgradeCost / 100 per year level, in
        // integer math left to right. Example: base 100, upgrade cost 10, level 3 gives 100 + 1000
        // / 100 * 3 = 130; base 55 gives 55 + 550 / 100 * 3 = 55 + 15 = 70. Logistics is the
        // kind's cost times the unit's health, and shipyard takes that same amount only for branch
        // 1.
        int logisticsToBuild = Game.M.kind.LogisticsCost[undoUnitFactory.kind] * undoUnitFactory.health;
        int shipyard = Game.M.kind.Branch[undoUnitFactory.kind] == 1 ? Game.M.kind.LogisticsCost[undoUnitFactory.kind] * undoUnitFactory.health : 0;
        // Experience shows training for branch 2 by default, replaced by the branch 3 or branch 1
        // figure when the kind is in those branches.
        int exp = Game.M.country[selectedCountry].CurrentExperienceTraining(2);

        if (Game.M.kind.Branch[undoUnitFactory.kind] == 3)
        {
            exp = Game.M.country[selectedCountry].CurrentExperienceTraining(3);
        }

        if (Game.M.kind.Branch[undoUnitFactory.kind] == 1)
        {
            exp = Game.M.country[selectedCountry].CurrentExperienceTraining(1);
        }

        // Labels and values for the purchase box; the value lines follow the same six-line order.
        GUI.Box(new Rect(secondColumn - 10f, currentY2 + 144f, 100f, 65f), "Production\nLogistics\nManpower\nShipyard\nBuild Days\nExperience", GUIX.StyleAlignBoxRight(12));
        GUI.Box(new Rect(secondColumn + 100f, currentY2 + 144f, 100f, 65f),
                Utility.String(GUIX.ProdColor(costToBuild),
        "\n",
        GUIX.LogisticsColor(logisticsToBuild),
        "\n",
        GUIX.ManpowerColor(Game.M.kind.Specs(selectedCountry, undoUnitFactory.kind, 0)),
        "\n",
        GUIX.NavalColor(shipyard),
        "\n" + Game.M.kind.Specs(selectedCountry, undoUnitFactory.kind, 15),
        "\n" + exp, "%"), GUIX.StyleAlignBoxLeft(12));

        // Stats 0 and 17 are always listed; stats 1 to 14 are added only when base plus the
        // research bonus at the chosen year is above zero. Example: base 0 with bonus 2 shows 2,
        // while base 0 with bonus 0 is left out.
        string list1 = Utility.String(Game.M.kind.statName[0], "\n", Game.M.kind.statName[17]);
        string list2 = Utility.String(GUIX.ManpowerColor(Game.M.kind.Specs(selectedCountry, undoUnitFactory.kind, 0)), "\n", GUIX.OilColor(Game.M.kind.Specs(selectedCountry, undoUnitFactory.kind, 17)));

        for (int i = 1; i < 15; i++)
        {
            // SpecsAtLevel gets i - 1 because research stat 0 pairs with kind stat 1, as the
            // Advancements panel labels show with statName[i + 1].
            if (Game.M.kind.Specs(selectedCountry, undoUnitFactory.kind, i) + Research.SpecsAtLevel(Game.M.kind.TechCategory(undoUnitFactory.kind, techSelected), techLevelSelected, i - 1) > 0)
            {
                list1 = Utility.String(list1, "\n", Game.M.kind.statName[i]);
                int specPoints = Game.M.kind.Specs(selectedCountry, undoUnitFactory.kind, i) + Research.SpecsAtLevel(Game.M.kind.TechCategory(undoUnitFactory.kind, techSelected), techLevelSelected, i - 1);
                list2 = Utility.String(list2, "\n", specPoints.ToString());
                specCount++;
            }
        }

        GUI.Box(new Rect(rightColumn, (currentY2 + 20), 110f, 40f), list1, GUIX.StyleAlignBoxRight(12));
        GUI.Box(new Rect((rightColumn + 115f), (currentY2 + 20), 150f, 65f), list2, GUIX.StyleAlignBoxLeft(12));

        // Unused names for this country and kind; a purchase that takes one removes it from
        // Game.M.unitNames.
        descNames = Game.M.unitNames[selectedCountry, undoUnitFactory.kind].ToArray();

        if (descNames.Length > 0)
        {
            // Scroll height and bar need come from 25 px rows in a 225 px view.
            enteredNameScrollBar = GUIX.ScrollViewAutoSize(ref enteredNameScrollHeight, 225f, itemHeight, descNames.Length);
            scrollPositionCurrent = GUIX.BeginScrollView
                                       (new Rect(topColumn, currentY, topSideColumnWidth + 20, 225f),
                                           scrollPositionCurrent,
                                           new Rect(0f, 0f, 275f, itemHeight * descNames.Length),
                                           false,
                                           enteredNameScrollBar);
            nameSelected = GUI.SelectionGrid(new Rect(0f, 0f, topSideColumnWidth, enteredNameScrollHeight), nameSelected, descNames, 1, SuperStyle.TextList);

            // Clamps a choice past the end of a list that shrank after a purchase.
            if (nameSelected > descNames.Length - 1)
            {
                nameSelected = 0;
            }
            GUIX.EndScrollView();
        }
        else
        {
            // When every listed name is used, the player is told to type a custom name.
            GUI.Box(new Rect(topColumn, currentY, topSideColumnWidth, 100f), "Enter custom name below. All unit names have been used.");
        }

        GUI.Box(new Rect(topColumn + 10f, currentY + 230f, 75f, 25f), "<size=12>Custom Name</size>");
        customName = GUIX.TextFieldWithEnter(new Rect(topColumn, currentY + 250f, topSideColumnWidth - 25f, 25f), customName, 25);

        if (GUI.Button(new Rect(topColumn + 140f, currentY + 250f, 25f, 25f), new GUIContent("X", "Clear name")))
        {
            customName = string.Empty;
        }

        // canBuy decides both the button color and whether the click buys.
        bool canBuy = UnitFactory.CheckCostToBuild(selectedCountry, undoUnitFactory);

        if (!canBuy)
        {
            AnyGC("<color=#FF7D7DFF>Purchase</color>", UnitFactory.buildMessage);
        }
        else
        {
            AnyGC("Purchase", "Buy selected military unit");
        }

        if (GUI.Button(new Rect(rightColumn - 145f, currentY + 250f, 100f, 25f), anyGC, SuperStyle.Button100x25))
        {
            if (canBuy)
            {
                // Without a custom name, the selected list name is used and removed; with no names
                // left, the kind name is used.
                if (customName.Length == 0)
                {
                    if (descNames.Length > 0)
                    {
                        customName = descNames[nameSelected];
                        Game.M.unitNames[selectedCountry, undoUnitFactory.kind].RemoveAt(nameSelected);
                    }
                    else
                    {
                        customName = undoUnitFactory.kindName;
                    }
                }
                // The new unit joins the country's build queue; DeployUnits places it later.
                Game.M.buildQueue[selectedCountry].Add(UnitFactory.ProduceMilitaryUnit(selectedCountry, undoUnitFactory, customName, true, true));
                customName = String.Empty;
                MessageManager.SendGUIMessage(undoUnitFactory.kindName + " built");
                SoundManager.NoRepeat.PlayConstruction();
                nameSelected = 0;
            }
            else
            {
                MessageManager.SendGUIMessage(UnitFactory.buildMessage);
            }
        }
    }

    /// **
    /// Trade menu system
    /// <summary>
    /// Trade.
    /// </summary>
    private void ShowTradeAgreementsAndConvoys()
    {
        // Convoys panel: edits a draft trade between the two selected countries, checks it and
        // adds it to Game.M.trade, moves escorts between escort areas, switches convoy routes, and
        // lists the country's trades and port supply sources. Cancellations are held in listAction
        // until the list is drawn.
        int upkeepModifyAmount = 1;

        if (controlDownForHighIncrements)
        {
            upkeepModifyAmount = 5;
        }

        // Shift is checked last, so it wins over control. Trade values are clamped after each
        // step, so 100000 acts as jump to the maximum or to zero.
        if (shiftDownForHighIncrements)
        {
            upkeepModifyAmount = 100000;
        }

        float indentTradeCondition = 30f;
        float indentTradeCondition2 = 60f;
        float indentResourcePoints = 230f;
        float indentSupplyPoints = 265;
        float indentDeletePoints = 300f;
        float indentGrid = 340f;
        int rowHeight = 25;
        float scrollHeight = 140f;
        int originUsedPP = 0;
        int originUsedOP = 0;
        int listAction = -1;

        // Sums what this country already sends in Agreement trades.
        foreach (Trade t in Game.M.trade)
        {
            if (t.originOwner == selectedCountry && t.kind == Trade.Agreement)
            {
                originUsedPP += t.PP;
                originUsedOP += t.OP;
            }
        }

        // The trade limit is a quarter of production, and a quarter of saved oil, minus what
        // agreements already send, never below zero. Example: production 200 gives 50; agreements
        // sending 30 leave 20, so the up arrow stops the draft at 20.
        originUsedPP = Mathf.Max((Game.M.country[selectedCountry].production / 4) - originUsedPP, 0);
        originUsedOP = Mathf.Max((Game.M.country[selectedCountry].OPSaved / 4) - originUsedOP, 0);
        GUIBackgroundLarge(OverlayTrade[Game.M.moveOrderTurn - 1]);
        GUI.Box(new Rect(8f, dataBoxY + 50f, 300f, 25f), "From: " + Game.M.country[selectedCountry].name);
        // When the sender changes, the recipient becomes the first other country in the action
        // list, or -1 when there is none.
        int tempcountry = selectedCountry;
        ActionCountryAutoSelectorMajor(55f, dataBoxY + 80f);
        // Set Allied Country to another head country
        if (tempcountry != selectedCountry)
        {
            selectedCountryAllied = -1;

            foreach (int c in GameCycle.ActionList)
            {
                if (c != selectedCountry)
                {
                    selectedCountryAllied = c;
                    break;
                }
            }
        }
        // Recipient flags are drawn even for neutral senders; only the trade controls below need a
        // non-neutral sender.
        ActionCountryAutoSelectorAllied(450f, dataBoxY + 80f);
        // The draft's origin follows selectedCountry on every pass; its destination is set below
        // only for non-neutral senders.
        trade.originOwner = selectedCountry;

        if (!Game.M.country[selectedCountry].IsNeutral())
        {
            GUI.Box(new Rect(270f, dataBoxY + 85f, 180, 25), "Max                Total");

            if (selectedCountryAllied > -1)
            {
                GUI.Box(new Rect(423f, dataBoxY + 50f, 300f, 25f), "To: " + Game.M.country[selectedCountryAllied].name);
            }

            trade.destinationOwner = selectedCountryAllied;

            GUI.Box(new Rect(25f, dataBoxY + 112f, PPOPOrigin.width, PPOPOrigin.height), PPOPOriginContent);
            GUI.Box(new Rect(22f, dataBoxY + 140f, merchantMarine.width, merchantMarine.height), AnyGC(merchantMarine, "Merchant Marines"));
            GUI.Box(new Rect(22f, dataBoxY + 162f, merchantMarineAddNewTrade.width, merchantMarineAddNewTrade.height),
                    AnyGC(merchantMarineAddNewTrade, "New Trade Merchants Marine Used"));

            // One stock column per major power of the action list, 35 px apart: saved production,
            // saved oil, available merchant marine and merchants tied up by new trades this turn.
            for (int i = 0; i < GameCycle.ActionListMajor.Count; i++)
            {
                GUI.Box(new Rect(55f + (i * 35f), dataBoxY + 107f, 75f, 40f),
                        Utility.String(GUIX.ProdColor(Game.M.country[GameCycle.ActionListMajor[i]].PPSavedText()),
                                       "\n",
                                       GUIX.OilColor(Game.M.country[GameCycle.ActionListMajor[i]].OPSaved),
                                       "\n",
                                       GUIX.LimeColor(Game.M.country[GameCycle.ActionListMajor[i]].MerchantMarineAvailable),
                                       "\n",
                                       tradeMerchantsNew[GameCycle.ActionListMajor[i]].ToString()));
            }

            GUI.Box(new Rect(indentResourcePoints + 40f, dataBoxY + 107f, 50f, 40f),
                    GUIX.ProdColor(originUsedPP) + "\n" + GUIX.OilColor(originUsedOP));
            // ac counts only countries other than the sender, so recipient columns sit side by
            // side with no gap for the sender; minors show "-" in place of merchant figures.
            int ac = 0;

            for (int i = 0; i < GameCycle.ActionList.Count; i++)
            {
                if (GameCycle.ActionList[i] != selectedCountry)
                {
                    if (Game.M.country[GameCycle.ActionList[i]].IsMajorPower())
                    {
                        GUI.Box(new Rect(450f + (35 * ac), dataBoxY + 107f, 50f, 50f),
                            Utility.String(GUIX.ProdColor(Game.M.country[GameCycle.ActionList[i]].PPSavedText()),
                            "\n",
                            GUIX.OilColor(Game.M.country[GameCycle.ActionList[i]].OPSaved),
                            "\n",
                            Game.M.country[GameCycle.ActionList[i]].MerchantText,
                            "\n",
                            tradeMerchantsNew[GameCycle.ActionList[i]].ToString()));
                    }
                    else
                    {
                        GUI.Box(new Rect(450f + (35 * ac), dataBoxY + 107f, 50f, 50f),
                            Utility.String(GUIX.ProdColor(Game.M.country[GameCycle.ActionList[i]].PPSavedText()),
                            "\n",
                            GUIX.OilColor(Game.M.country[GameCycle.ActionList[i]].OPSaved),
                            "\n-"));
                    }
                    ac++;
                }
            }

            // Arrows keep the draft between 0 and the limits computed above. Example: limit 20,
            // shift and up gives 20; shift and down gives 0.
            if (GUI.Button(new Rect(indentResourcePoints + 70f, dataBoxY + 109f, 25, 20f), arrowDown))
            {
                trade.PP -= upkeepModifyAmount;
                trade.PP = Mathf.Max(0, trade.PP);
            }

            if (GUI.Button(new Rect(indentResourcePoints + 95f, dataBoxY + 109f, 25, 20f), arrowUp))
            {
                trade.PP += upkeepModifyAmount;
                trade.PP = Mathf.Min(originUsedPP, trade.PP);
            }

            if (GUI.Button(new Rect(indentResourcePoints + 70f, dataBoxY + 129f, 25, 20f), arrowDown))
            {
                trade.OP -= upkeepModifyAmount;
                trade.OP = Mathf.Max(0, trade.OP);
            }

            if (GUI.Button(new Rect(indentResourcePoints + 95f, dataBoxY + 129f, 25, 20f), arrowUp))
            {
                trade.OP += upkeepModifyAmount;
                trade.OP = Mathf.Min(originUsedOP, trade.OP);
            }
            GUI.Box(new Rect(indentResourcePoints + 130f, dataBoxY + 107f, 50f, 30f),
                    Utility.String(GUIX.ProdColor(trade.PP), "\n", GUIX.OilColor(trade.OP)));

            if (GUI.Button(new Rect(indentResourcePoints + 45f, dataBoxY + 155f, 100f, 25f), "Create Trade", SuperStyle.Button100x25))
            {
                // A sender with full trade rights may trade with anyone; with minors-only rights
                // it may only send to a non-major country it controls. With no recipient chosen
                // the test passes, so the missing recipient message below is shown instead.
                if (Game.M.country[selectedCountry].MayTradeFull
                    || (Game.M.country[selectedCountry].MayTradeMinors
                        && (selectedCountryAllied < 0 || !Game.M.country[selectedCountryAllied].IsMajorPower() && Game.M.country[selectedCountryAllied].Controller == selectedCountry)))
                {
                    if (selectedCountryAllied > -1)
                    {
                        // Only one trade per sender and recipient pair is allowed; an existing
                        // pair blocks first, then a neutral party, then an empty draft.
                        bool check = true;
                        foreach (Trade t in Game.M.trade)
                        {
                            if (t.originOwner == selectedCountry && t.destinationOwner == selectedCountryAllied)
                            {
                                check = false;
                            }
                        }

                        if (!check)
                        {
                            MessageManager.SendGUIMessage("Remove old trade before\n creating new one for both countries");
                        }
                        else if (Game.M.country[selectedCountry].IsNeutral() || Game.M.country[selectedCountryAllied].IsNeutral())
                        {
                            check = false;
                            MessageManager.SendGUIMessage("Neutral countries can't send or receive resources resources");
                        }
                        else if (trade.PP == 0 && trade.OP == 0)
                        {
                            check = false;
                            MessageManager.SendGUIMessage("Can't create trades with zero value");
                        }

                        if (check)
                        {
                            // Trade.VerifyPath decides whether a rail or convoy connection exists
                            // and sets convoy; only convoy trades charge merchant marine.
                            if (trade.VerifyPath())
                            {
                                if (trade.convoy)
                                {
                                    // Merchants are charged to the sender when the recipient's
                                    // politics.majorOrMinor is false, otherwise to the recipient.
                                    // The warning caps the shortfall at the trade size. Example:
                                    // needed 40, have 30, trade of 5 PP and 3 OP reports 8
                                    // lacking.
                                    if (!Game.M.country[trade.destinationOwner].politics.majorOrMinor)
                                    {
                                        tradeMerchantsNew[trade.originOwner] += trade.PP + trade.OP;
                                        int check2 = Game.M.country[selectedCountry].merchantMarineNeeded - Game.M.country[selectedCountry].merchantMarine;

                                        if (check2 > 0)
                                        {
                                            MessageManager.SendGUIMessage(Game.M.country[selectedCountry].name + " is lacking "
                                                + Mathf.Min(check2, trade.PP + trade.OP) + " merchant marine for this trade");
                                        }
                                    }
                                    else
                                    {
                                        tradeMerchantsNew[trade.destinationOwner] += trade.PP + trade.OP;
                                        int check2 = Game.M.country[trade.destinationOwner].merchantMarineNeeded - Game.M.country[trade.destinationOwner].merchantMarine;

                                        if (check2 > 0)
                                        {
                                            MessageManager.SendGUIMessage(Game.M.country[trade.destinationOwner].name + " is lacking "
                                                + Mathf.Min(check2, trade.PP + trade.OP) + " merchant marine for this trade");
                                        }
                                    }
                                }
                                // mayCancel lets the sender cancel it from the list later; a new
                                // draft object then starts the next edit.
                                trade.mayCancel = true;
                                Game.M.trade.Add(trade);
                                trade = new Trade();
                                MessageManager.SendGUIMessage("Trade created");
                            }
                            else
                            {
                                MessageManager.SendGUIMessage("No rail or convoy connection to ally");
                            }
                        }
                    }
                    else
                    {
                        MessageManager.SendGUIMessage("Please select a recipient country");
                    }
                }
                else
                {
                    MessageManager.SendGUIMessage(Game.M.country[selectedCountry].name + " is only allowed to export to its own\ncontrolled minor countries.");
                }
            }
        }
        else
        {
            // Neutral senders see this line in place of the trade controls.
            GUI.Box(new Rect(30f, dataBoxY + 135f, 500f, 20f), "Neutral countries may not trade with belligerent countries");
        }

        float mainYIndent = dataBoxY + 20f;
        // Chooses whether supply rows or trades come first; see the row index setup below.
        GUIX.ToggleButton(new Rect(375f, mainYIndent + 174f, 40f, 35f), ref supplyOrTrade, supplyOrTradeOn, supplyOrTradeOff, SuperStyle.ToggleUnlit);

        GUI.Box(new Rect(indentTradeCondition - 10f, mainYIndent + 187f, 300f, 20f), "Convoys");
        GUI.Box(new Rect(indentResourcePoints, mainYIndent + 182f, PPOPSupplies.width, PPOPSupplies.height), AnyGC(PPOPSupplies, "Production / Oil / Supply"));
        GUI.Box(new Rect(450f, mainYIndent + 187f, 470f, 20f), "Convoy Routes");
        GUI.Box(new Rect(615f, mainYIndent + 187f, 200f, 20f), AnyGC(Utility.String("                     ", Game.M.country[selectedCountry].escorts.ToString()), "Unassigned Escorts"));
        // u is both the list row and the escort area index passed to Trade.VerifyInEscortZone,
        // IsRouteOn and RouteOn/RouteOff, so the escortArea order must match those indexes.
        int u = 0;

        foreach (EscortArea ea in Game.M.escortArea)
        {
            if (u % 2 == 1)
            {
                GUI.DrawTexture(new Rect(430f, mainYIndent + 218f + (u * rowHeight), 354f, 25f), ListHighlight);
            }
            string text = String.Empty;
            int escortZone = ea.EscortCountryCount(selectedCountry);

            if (escortZone > 0)
            {
                text = Utility.String(" (", GUIX.AquaColor(escortZone), ")");
            }

            GUI.Box(new Rect(450f, mainYIndent + 218f + (u * rowHeight), 150f, 25f), ea.name);

            // Down returns escorts from this area to the pool and up takes them from the pool;
            // with control or shift the call repeats upkeepModifyAmount times, each call changing
            // escortsAvailable by one.
            if (GUI.Button(new Rect(675f, mainYIndent + 218f + (u * rowHeight), 25f, 25f), arrowDown))
            {
                if (upkeepModifyAmount == 1)
                {
                    ea.ReturnEscortToPool(selectedCountry);
                    escortsAvailable++;
                }
                else
                {
                    for (int gg = 0; gg < upkeepModifyAmount; gg++)
                    {
                        ea.ReturnEscortToPool(selectedCountry);
                        escortsAvailable++;
                    }
                }
            }

            // Escorts may only be added where this country has a convoy in the zone; the merchant
            // icon at the row's end shows the same condition.
            bool zone = Trade.VerifyInEscortZone(selectedCountry, u);
            // Total escorts in the area, with this country's own share in aqua brackets when above
            // zero.
            GUI.Box(new Rect(615f, mainYIndent + 219f + (u * rowHeight), 60f, 25f), Utility.String(ea.EscortCountMoveTutn().ToString(), text),
                    GUIX.StyleAlignBoxCenter(0));

            if (GUI.Button(new Rect(700f, mainYIndent + 218f + (u * rowHeight), 25f, 25f), arrowUp))
            {
                if (zone)
                {
                    if (upkeepModifyAmount == 1)
                    {
                        ea.AddEscort(selectedCountry);
                        escortsAvailable--;
                    }
                    else
                    {
                        for (int gg = 0; gg < upkeepModifyAmount; gg++)
                        {
                            ea.AddEscort(selectedCountry);
                            escortsAvailable--;
                        }
                    }
                }
                else
                {
                    MessageManager.SendGUIMessage(Game.M.country[selectedCountry].name + " has no convoys in the " + ea.name + " to escort");
                }
            }

            AnyGC(merchantMarine, "Active convoy in zone");

            if (zone)
            {
                GUI.Box(new Rect(742f, mainYIndent + 213f + (u * rowHeight), merchantMarine.width, merchantMarine.height), anyGC);
            }
            // Route state is read, shown as a toggle and written back on every pass; the uint cast
            // matches the RouteOn and RouteOff parameters.
            bool routeOn = Game.M.country[selectedCountry].IsRouteOn(u);

            GUIX.ToggleButton(new Rect(430f, mainYIndent + 219f + (u * rowHeight), merchantMarineOn.width, merchantMarineOn.height), ref routeOn,
                              new GUIContent(merchantMarineOn, "Convoy active"), new GUIContent(merchantMarineOff, "Convoy holding"), SuperStyle.Invisible);

            if (routeOn)
            {
                Game.M.country[selectedCountry].RouteOn((uint)u);
            }
            else
            {
                Game.M.country[selectedCountry].RouteOff((uint)u);
            }
            u++;
        }

        // Reset returns all of this country's escorts from every area and recounts
        // escortsAvailable as the unassigned escorts of every action-list country.
        if (GUI.Button(new Rect(625f, mainYIndent + 220f + (u * rowHeight), 100f, 25f), "Reset", SuperStyle.Button100x25))
        {
            foreach (EscortArea ea in Game.M.escortArea)
            {
                ea.ReturnAllPlayersEscortsToPool(selectedCountry);

            }
            escortsAvailable = 0;
            foreach (int v in GameCycle.ActionList)
            {

                escortsAvailable += Game.M.country[v].escorts;
            }
        }
        // Indexes of trades with this country as a partner; the list draws through these indexes
        // so a removal can wait until after drawing.
        List<int> tempa = new List<int>();

        for (int i = 0; i < Game.M.trade.Count; i++)
        {
            if (Game.M.trade[i].CheckPartner(selectedCountry))
            {
                tempa.Add(i);
            }
        }
        int index = 0;
        // Scroll content covers the trade rows plus the port supply rows, 25 px each.
        enteredNameScrollBar = GUIX.ScrollViewAutoSize(ref scrollHeight, 395, rowHeight, tempa.Count + GameTemp.PortSupplySources[selectedCountry].Count);
        scrollPositionCurrent = GUIX.BeginScrollView(new Rect(20f, mainYIndent + 215f, 395f, 400f), scrollPositionCurrent,
                                   new Rect(0f, 0f, 395f, scrollHeight), false, enteredNameScrollBar);

        // With supply first, trade rows start after the supply rows. Example: 3 supply sources and
        // 2 trades give trade rows 3 and 4 and supply rows 0, 1, 2; without the toggle trades take
        // rows 0 and 1 and supplies 2, 3, 4.
        if (supplyOrTrade)
        {
            index = GameTemp.PortSupplySources[selectedCountry].Count;
        }

        for (int i = 0; i < tempa.Count; i++)
        {
            if (index % 2 == 1)
            {
                GUI.DrawTexture(new Rect(0f, index * rowHeight, 401f, 25f), ListHighlight);
            }
            GUI.Box(new Rect(0, index * rowHeight, tradeCondition[0].width, tradeCondition[0].height),
                AnyGC(tradeCondition[Game.M.trade[(tempa[i])].kind], tradeConditionText[Game.M.trade[(tempa[i])].kind]));

            // Row text by Trade.kind: 0 Agreement shows import or export by direction, 1 Allied
            // and 2 Conquest show an import with a go-to button, 3 Owned shows the source hex.
            switch (Game.M.trade[(tempa[i])].kind)
            {
                case 0:
                    if (Game.M.trade[(tempa[i])].destinationOwner == selectedCountry)
                    {
                        GUI.Box(new Rect(indentTradeCondition, index * rowHeight, tradeImport.width, tradeImport.height), AnyGC(tradeImport, "Imports"));
                        GUI.Box(new Rect(indentTradeCondition2, index * rowHeight + 1, 375f, 25f), Game.M.trade[(tempa[i])].TextNameFrom());
                    }
                    else
                    {
                        GUI.Box(new Rect(indentTradeCondition, index * rowHeight, tradeExport.width, tradeExport.height), AnyGC(tradeExport, "Export"));
                        GUI.Box(new Rect(indentTradeCondition2, index * rowHeight + 1, 375f, 25f), Game.M.trade[(tempa[i])].TextNameTo());
                    }
                    break;

                case 1:
                    GUI.Box(new Rect(indentTradeCondition, index * rowHeight, tradeImport.width, tradeImport.height), AnyGC(tradeImport, "Imports"));
                    GUI.Box(new Rect(indentTradeCondition2, index * rowHeight + 1, 375f, 25f), Game.M.trade[(tempa[i])].TextNameFrom());

                    if (GUI.Button(new Rect(indentGrid, index * rowHeight, goToLocation.width, goToLocation.height), AnyGC(goToLocation, "Go to")))
                    {
                        Mouse.MoveCameraTo(Game.M.trade[(tempa[i])].start.x, Game.M.trade[(tempa[i])].start.y);
                    }
                    break;

                case 2:
                    GUI.Box(new Rect(indentTradeCondition, index * rowHeight, tradeImport.width, tradeImport.height), AnyGC(tradeImport, "Imports"));
                    GUI.Box(new Rect(indentTradeCondition2, index * rowHeight + 1, 375f, 25f),
                            Game.M.country[
                        (Game.M.map[
                            Game.M.trade[(tempa[i])].start.x,
                            Game.M.trade[(tempa[i])].start.y].owner)].name);

                    if (GUI.Button(new Rect(indentGrid, index * rowHeight, goToLocation.width, goToLocation.height), AnyGC(goToLocation, "Go to")))
                    {
                        Mouse.MoveCameraTo(Game.M.trade[(tempa[i])].start.x, Game.M.trade[(tempa[i])].start.y);
                    }
                    break;

                case 3:
                    GUI.Box(new Rect(indentTradeCondition, index * rowHeight, tradeImport.width, tradeImport.height), AnyGC(tradeImport, "Imports"));
                    // The hex label names the source; an unlabelled hex falls back to its resource
                    // name.
                    string tempText = Game.M.map[Game.M.trade[(tempa[i])].start.x, Game.M.trade[(tempa[i])].start.y].mapLabel.text;

                    if (tempText.Length == 0)
                    {
                        tempText = Game.M.map[Game.M.trade[(tempa[i])].start.x, Game.M.trade[(tempa[i])].start.y].ResourceName();
                    }
                    GUI.Box(new Rect(indentTradeCondition2, index * rowHeight + 1, 375f, 25f), tempText);
                    break;
            }

            // A trade that did not succeed gets the blocked overlay; only its sender may cancel
            // it, when it is not sending to itself and mayCancel is set.
            if (!Game.M.trade[(tempa[i])].success)
            {
                GUI.DrawTexture(new Rect(indentTradeCondition, index * rowHeight, blocked.width, blocked.height), blocked);

                // && stops at the first false test, so the cancel button is drawn only when every
                // earlier condition holds.
                if (Game.M.trade[(tempa[i])].originOwner == selectedCountry &&
                   Game.M.trade[(tempa[i])].destinationOwner != selectedCountry &&
                   Game.M.trade[(tempa[i])].mayCancel &&
                   GUI.Button(new Rect(indentGrid, index * rowHeight, 25f, 25), AnyGC(noB, "Cancel trade")))
                {
                    listAction = tempa[i];
                }
            }
            // PP and OP of the trade; the supply column of a trade row is always "-".
            GUI.Box(new Rect(indentResourcePoints, index * rowHeight + 2, 65f, 25f), GUIX.ProdColor(Game.M.trade[(tempa[i])].PP));
            GUI.Box(new Rect(indentSupplyPoints, index * rowHeight + 2, 65f, 25f), GUIX.OilColor(Game.M.trade[(tempa[i])].OP));
            GUI.Box(new Rect(indentDeletePoints, index * rowHeight + 1, 65f, 25f), GUIX.SupplyColor("-"));

            // For successful trades, cancel is offered to the owner of the trade's start hex.
            if (Game.M.trade[(tempa[i])].success)
            {
                if (Game.M.map[Game.M.trade[(tempa[i])].start.x, Game.M.trade[(tempa[i])].start.y].owner == selectedCountry &&
                    Game.M.trade[(tempa[i])].destinationOwner != selectedCountry &&
                    Game.M.trade[(tempa[i])].mayCancel &&
                    GUI.Button(new Rect(indentGrid, index * rowHeight, 25f, 25), AnyGC(noB, "Cancel trade")))
                {
                    listAction = tempa[i];
                }
            }
            index++;
        }

        // Supply sources in player's capital port
        if (supplyOrTrade)
        {
            // Supply rows restart at 0 when listed first; otherwise they continue after the
            // trades.
            index = 0;
        }

        // Port supply sources of this country, each with its supply text and a go-to button.
        foreach (Hex.MapXY sourceSupply in GameTemp.PortSupplySources[selectedCountry])
        {
            if (index % 2 == 1)
            {
                GUI.DrawTexture(new Rect(0f, index * rowHeight, 399f, 25f), ListHighlight);
            }
            GUI.Box(new Rect(0, index * rowHeight, tradeCondition[4].width, tradeCondition[4].height),
                    AnyGC(tradeCondition[4], "Supplies"));
            GUI.Box(new Rect(indentTradeCondition, index * rowHeight, tradeExport.width, tradeExport.height),
                    AnyGC(tradeExport, "Supplies going to"));
            GUI.Box(new Rect(indentTradeCondition2, index * rowHeight + 1, 375f, 25f),
                    Game.M.map[sourceSupply.x, sourceSupply.y].mapLabel.text);
            GUI.Box(new Rect(indentResourcePoints, index * rowHeight + 2, 65f, 25f), GUIX.ProdColor("-"));
            GUI.Box(new Rect(indentSupplyPoints, index * rowHeight + 2, 65f, 25f), GUIX.OilColor("-"));
            GUI.Box(new Rect(indentDeletePoints, index * rowHeight + 1, 65f, 25f), Game.M.map[sourceSupply.x, sourceSupply.y].PortSupplyText());

            if (GUI.Button(new Rect(indentGrid, index * rowHeight, goToLocation.width, goToLocation.height),
                           AnyGC(goToLocation, Utility.String("Go to port at ", sourceSupply.x.ToString(), ", ", sourceSupply.y.ToString()))))
            {
                Mouse.MoveCameraTo(sourceSupply.x, sourceSupply.y);
            }
            index++;
        }
        GUIX.EndScrollView();

        // Remove trade
        if (listAction > -1)
        {
            // Removal runs after EndScrollView so tempa stays valid for the whole list; merchants
            // counted for the trade are taken back from whichever country was charged when it was
            // created.
            if (Game.M.trade[listAction].convoy)
            {
                if (!Game.M.country[Game.M.trade[listAction].destinationOwner].politics.majorOrMinor)
                {
                    tradeMerchantsNew[Game.M.trade[listAction].originOwner] -= Game.M.trade[listAction].PP + Game.M.trade[listAction].OP;
                }
                else
                {
                    tradeMerchantsNew[Game.M.trade[listAction].destinationOwner] -= Game.M.trade[listAction].PP + Game.M.trade[listAction].OP;
                }
            }
            Game.M.trade.RemoveAt(listAction);
        }

        // Panel help toggle, same spot as in the other panels.
        panelHelpToggleConvoys = GUI.Toggle(new Rect(760f, dataBoxY + 60f, 30f, 30f), panelHelpToggleConvoys, panelHelpContent);

        if (panelHelpToggleConvoys)
        {
            PanelHelp(panelHelpConvoyText);
        }
    }

    /// **
    /// Advancement menu system
    /// <summary>
    /// Show advancements.
    /// </summary>
    private void Advancements()
    {
        // Opening the panel clears NewResearchers, which removes the Advancements highlight on the
        // bar. The left table edits investment per field for the Controller of selectedCountry;
        // the right table shows each year's stats for the chosen field.
        Research.NewResearchers = 0;
        string tempString;
        //Menu anchor
        float indentx = 10f;
        float indenty = dataBoxY + 155f;
        float topRow = 25f;
        float advanceBoxUnit = 25f;

        GUIBackgroundLarge(OverlayAdvancements[Game.M.moveOrderTurn - 1]);
        GUI.Box(new Rect(indentx, dataBoxY + 50f, 300f, 25f), Game.M.country[selectedCountry].name);
        ActionCountryAutoSelectorMajor(20f, dataBoxY + 75f);
        GUI.Box(new Rect(indentx + 15f, indenty - 13f, indentx + 240f, 25f), "Advancement Fields");
        GUI.Box(new Rect(indentx + 175f, indenty - 13f, indentx + 65f, 20f), "Year");
        // Unassigned research centers of selectedCountry, padded to leave room for the icon.
        GUI.Box(new Rect(indentx + 15f, indenty - 45f, 100, 25f), AnyGC(Utility.String("             ", Game.M.research[selectedCountry].centers.ToString()), "Unassigned Research Centers"));

        // Headers
        GUI.Box(new Rect(indentx + 220f, indenty - 13f, indentx + 90f, 20f), "Investment");
        GUI.Box(new Rect(indentx + 310f, indenty - 13f, indentx + 60f, 20f), "Progress");

        // Research field list; the chosen field feeds the right-side table and the description.
        researchSelected = GUI.SelectionGrid(new Rect(indentx + 15f, indenty + topRow, 150f, advanceBoxUnit * Game.M.researchNames.Length), researchSelected, Game.M.researchNames, 1, SuperStyle.TextList);

        for (int i = 0; i < Game.M.researchNames.Length; i++)
        {
            // Years and investments come from the Controller country's research, so arrows here
            // change that country's investment.
            GUI.Box(new Rect(indentx + 180f, indenty + topRow - 2f + (i * advanceBoxUnit), indentx + 75f, advanceBoxUnit), "'" + (Game.M.research[Game.M.country[selectedCountry].Controller].TextLevel2Digit(i) + "'"));

            if (GUI.Button(new Rect(indentx + 252f, indenty + topRow + (i * advanceBoxUnit), 25f, 25f), arrowDown))
            {
                Game.M.research[Game.M.country[selectedCountry].Controller].RemoveInvestment(i);
            }
            GUI.Box(new Rect(indentx + 223f, indenty + topRow + (i * advanceBoxUnit), indentx + 25f, advanceBoxUnit), Game.M.research[Game.M.country[selectedCountry].Controller].field[i, Research.Investment].ToString());

            if (GUI.Button(new Rect(indentx + 277f, indenty + topRow + (i * advanceBoxUnit), 25f, 25f), arrowUp))
            {
                Game.M.research[Game.M.country[selectedCountry].Controller].AddInvestment(i);
            }

            // Days left are researchTimeCost minus progress, shown only for fields with
            // investment. Example: time cost 90 and progress 30 show "60 days".
            if (Game.M.research[Game.M.country[selectedCountry].Controller].field[i, Research.Investment] > 0)
            {
                GUI.Box(new Rect(indentx + 310f, indenty + topRow + (i * advanceBoxUnit), indentx + 75f, advanceBoxUnit),
                        (Game.M.researchTimeCost - Game.M.research[Game.M.country[selectedCountry].Controller].field[i, Research.Progress]) + " days");
            }
        }

        int fontSize = 14;

        GUI.Box(new Rect((indentx + backgroundLeftSide[Game.M.moveOrderTurn].width) + 140, dataBoxY + 115f, 200f, 25f), Game.M.researchNames[researchSelected], GUIX.StyleAlignBoxCenter(0));

        // Stat labels start at statName[1]: research stat i pairs with kind stat i + 1, matching
        // the i - 1 in BuildKindScreen.
        for (int i = 0; i < Research.NumOfStats; i++)
        {
            if (i % 2 == 1)
            {
                GUI.DrawTexture(new Rect(indentx + backgroundLeftSide[Game.M.moveOrderTurn].width - 3, dataBoxY + 175 + (i * advanceBoxUnit), 368f, 25), ListHighlight);
            }
            GUI.Box(new Rect(indentx + backgroundLeftSide[Game.M.moveOrderTurn].width, dataBoxY + 175 + (i * advanceBoxUnit), 100f, 25f), Game.M.kind.statName[i + 1], GUIX.StyleAlignBoxLeft(fontSize));
        }

        // One column per level, 40 px apart, labelled researchStartYear + i, with values from
        // Game.M.TLS[field, level, stat]; the level held by research[selectedCountry] is drawn
        // yellow.
        for (int i = 0; i < Research.MaxTechLevel; i++)
        {
            if (Game.M.research[selectedCountry].field[researchSelected, Research.Level] == i)
            {
                tempString = Utility.String("<color=yellow>", (Game.M.researchStartYear + i).ToString(), "</color>");
            }
            else
            {
                tempString = (Game.M.researchStartYear + i).ToString();
            }
            GUI.Box(new Rect((indentx + backgroundLeftSide[Game.M.moveOrderTurn].width + 85 + (i * 40f)), dataBoxY + 142, 50f, 25), tempString, GUIX.StyleAlignBoxLeft(fontSize));

            for (int x = 0; x < Research.NumOfStats; x++)
            {
                if (Game.M.research[selectedCountry].field[researchSelected, Research.Level] == i)
                {
                    tempString = Utility.String("<color=yellow>", Game.M.TLS[researchSelected, i, x].ToString(), "</color>");
                }
                else
                {
                    tempString = Game.M.TLS[researchSelected, i, x].ToString();
                }
                GUI.Box(new Rect((indentx + backgroundLeftSide[Game.M.moveOrderTurn].width + 75 + (i * 40f)), dataBoxY + 175 + (x * 25), 50f, 25), tempString, GUIX.StyleAlignBoxCenter(fontSize));
            }
        }
        // Description of the chosen field below the table.
        GUI.Box(new Rect((indentx + backgroundLeftSide[Game.M.moveOrderTurn].width) + 10f, 650f, 350f, 75f), Research.Description(researchSelected));

        // Reset calls ResetInvestment on the Controller country's research.
        if (GUI.Button(new Rect(indentx + 220f, 670f, 85f, 25f), "Reset", SuperStyle.Button100x25))
        {
            Game.M.research[Game.M.country[selectedCountry].Controller].ResetInvestment();
        }

        panelHelpToggleAdvancements = GUI.Toggle(new Rect(760f, dataBoxY + 60f, 30f, 30f), panelHelpToggleAdvancements, panelHelpContent);

        if (panelHelpToggleAdvancements)
        {
            PanelHelp(panelHelpAdvancementsText);
        }
    }

    /// **
    /// War menu system
    /// <summary>
    /// WarPanel.
    /// </summary>
    private void WarPanel()
    {
        // War Panel: active countries are recounted each pass for the scroll height. Major powers
        // get a header with influence, diplomats and victory points; the list shows each active
        // country from index 1 with alliance, status, morale, influence and diplomacy buttons, and
        // a war declaration goes through a yes/no dialog kept in yesNoToggle and methodInt.
        ActiveCountryCounter();
        int row = 0;
        float itemHeight = 25f;
        int rowHeight = 25;

        float x = 10f;
        float y = dataBoxY + 115f;
        float scrollBarHeight = 0f;
        GUIBackgroundLarge(OverlayWarPanel[Game.M.moveOrderTurn - 1]);

        if (Game.M.country[selectedCountry].IsMajorPower())
        {
            GUI.Box(new Rect(x, dataBoxY + 50f, 300f, 20f), Game.M.country[selectedCountry].name);
            if (Options.Diplomacy)
            {
                GUI.DrawTexture(new Rect(x + 100f, dataBoxY + 50f, diplomacyOn.width, diplomacyOn.height), diplomacyOn);
                GUI.Box(new Rect(x + 100f, dataBoxY + 48f, 70f, 20f), AnyGC(Utility.String("        ", Game.M.country[selectedCountry].politics.InfluenceName()), "Influence"));
                GUI.Box(new Rect(x + 200f, dataBoxY + 48f, 75f, 20f), AnyGC(Utility.String("        ", Game.M.country[selectedCountry].politics.diplomats.ToString(), " of ", Game.M.maxDiplomats.ToString()), "Influence Actions"));
            }
            else
            {
                GUI.DrawTexture(new Rect(x + 100f, dataBoxY + 50f, diplomacyOff.width, diplomacyOff.height), diplomacyOff);
            }
            GUI.Box(new Rect(x + 315f, dataBoxY + 48f, 75f, 20f), AnyGC(Utility.String("        ", Game.M.victory[selectedCountry].victoryPoints.ToString()), "Victory Points"));
            GUI.Box(new Rect(x + 405f, dataBoxY + 48f, 150f, 20f), AnyGC(Utility.String("        ", Game.M.victory[selectedCountry].major.ToString(), " | ", Game.M.victory[selectedCountry].minor.ToString()), "Individual Major and Minor Victory"));
            // Victory points of every major power summed by loyalty value; the three slots are
            // read with Politics.Axis and Politics.Allies.
            int[] victoryPoints = new int[3];

            for (int i = 0; i < Game.M.maxCountries; i++)
            {
                if (Game.M.country[i].IsMajorPower())
                {
                    victoryPoints[(Game.M.country[i].politics.loyalty)] += Game.M.victory[i].victoryPoints;
                }
            }
            GUI.Box(new Rect(x + 325f, dataBoxY + 575f, 200f, 30f), "<b>Total Victory Points</b>");
            GUI.Box(new Rect(x + 350f, dataBoxY + 594f, 100f, 30f), "  Axis - " + victoryPoints[Politics.Axis]);
            GUI.Box(new Rect(x + 350f, dataBoxY + 613f, 100f, 30f), "Allies - " + victoryPoints[Politics.Allies]);
        }
        // The flag selector is drawn for every country, major or not; the header above only for
        // majors.
        ActionCountryAutoSelector(x + 10, dataBoxY + 75f);
        float tempIndent = y - 4f;
        GUI.Box(new Rect(x + 30f, tempIndent, 100, 20f), "Country");
        GUI.Box(new Rect(x + 200f, tempIndent, 100, 20f), "Alliance");
        GUI.Box(new Rect(x + 285f, tempIndent, 100f, 20), "Status");
        GUI.Box(new Rect(x + 360f, tempIndent, 100, 20f), "Morale");

        if (Options.Diplomacy)
        {
            GUI.Box(new Rect(x + 440, tempIndent, 100f, 20), "Influence");
        }
        // Scroll content is activeCountries rows of 25 px.
        enteredNameScrollBar = GUIX.ScrollViewAutoSize(ref scrollBarHeight, 475f, rowHeight, activeCountries);
        scrollPositionCurrent = GUIX.BeginScrollView
                                   (new Rect(x, (y + rowHeight), 775f, 425f),
                                       scrollPositionCurrent, new Rect(0f, 0f, 765f, rowHeight * activeCountries),
                                       false,
                                       enteredNameScrollBar);

        // The bound is the length of the atWar array, one slot per country; index 0 is skipped.
        for (int i = 1; i < Game.M.country[selectedCountry].politics.atWar.Length; i++)
        {
            if (Game.M.country[i].active)
            {
                if (row % 2 == 1)
                {
                    GUI.DrawTexture(new Rect(0f, row * rowHeight, 750, rowHeight), ListHighlight);
                }
                // Flag button moves the camera to the capital.
                ShowFlagButton((x + 20f), (row * rowHeight) + 5, i);

                // Invisible button over flag and name follows the capital, only when it exists.
                if (GUI.Button(new Rect(x + 20f, row * rowHeight, 180f, itemHeight), String.Empty, SuperStyle.Invisible))
                {
                    if (Game.M.country[i].CapitalExists())
                    {
                        Mouse.MoveCameraToFollow(Game.M.country[i].Capitol.x, Game.M.country[i].Capitol.y);
                    }
                }

                // Non-neutral minors with a Controller above 0 show that controller's initials
                // after their name.
                if (!Game.M.country[i].IsMajorPower() && !Game.M.country[i].IsNeutral())
                {
                    if (Game.M.country[i].Controller > 0)
                    {
                        GUI.Box(new Rect((x + 50f), row * rowHeight, 150f, rowHeight), Utility.String(Game.M.country[i].name, " (", Game.M.country[Game.M.country[i].Controller].nameInitials, ")"));
                    }
                    else
                    {
                        GUI.Box(new Rect((x + 50f), row * rowHeight, 150f, rowHeight), Game.M.country[i].name);
                    }
                }
                else
                {
                    GUI.Box(new Rect((x + 50f), row * rowHeight, 150f, rowHeight), Game.M.country[i].name);
                }

                // Alliance Word
                if (Game.M.country[i].politics.alliance == Politics.Neutral)
                {
                    // Neutral countries show their loyalty in grey plus the entry level percent;
                    // others show their alliance name.
                    GUI.Box(new Rect(x + 200f, row * rowHeight, 100f, rowHeight), Utility.String("<color=grey>", Game.M.country[i].politics.LoyaltyName(), "</color>"));
                    GUI.Box(new Rect((x + 280f), row * rowHeight, 100f, rowHeight), Utility.String(Game.M.country[i].politics.entryLevel.ToString(), "%"));
                }
                else
                {
                    GUI.Box(new Rect(x + 200f, row * rowHeight, 100f, rowHeight), Game.M.country[i].politics.AllianceName());
                }

                // Morale
                GUI.Box(new Rect((x + 350f), (row * rowHeight), 100f, rowHeight), Game.M.country[i].politics.MoraleBreakText());

                // Influence
                if (Options.Diplomacy)
                {
                    GUI.Box(new Rect((x + 445f), (row * rowHeight), 90, 25f), Game.M.country[i].politics.InfluenceName());
                }
                // Background strip behind the diplomacy buttons of the row.
                GUI.DrawTexture(new Rect((x + 540f), (row * rowHeight) - 2, 200, 25f), diplomacyBgrd);

                // The war or peace icon marks the relation of selectedCountry to each other
                // country.
                if (i != selectedCountry)
                {
                    if (Game.M.country[selectedCountry].politics.atWar[i])
                    {
                        GUI.Box(new Rect((x - 8f), (row * rowHeight), 25f, 25f), warContent);
                    }
                    else
                    {
                        GUI.Box(new Rect((x - 8f), (row * rowHeight), 25f, 25f), peaceContent);
                    }
                }

                // Diplomacy buttons are hidden while the war dialog is open.
                if (!yesNoToggle)
                {
                    // Declaring war needs 100% entry level for selectedCountry and a target that
                    // is not allied, not already at war and not surrendered; the click stores the
                    // target in methodInt and opens the dialog.
                    if (i != selectedCountry &&
                        Game.M.country[selectedCountry].politics.entryLevel == 100 &&
                        !Game.M.country[selectedCountry].IsAllied(i) &&
                        !Game.M.country[selectedCountry].politics.atWar[i] &&
                        !Game.M.country[i].politics.surrendered &&
                        GUI.Button(new Rect((x + 540f), (row * rowHeight) - 2, 50f, 25f), AnyGC(war, Utility.String("Declare War on ", Game.M.country[i].name))))
                    {
                        yesNoToggle = true;
                        methodInt = i;
                    }
                    // Influence and intimidate need an available diplomat, diplomacy on and a
                    // neutral target whose politics.majorOrMinor is false; intimidate also skips
                    // the selected country itself.
                    if (
                        Game.M.country[selectedCountry].politics.HasAvailableDiplomats() &&
                        Game.M.country[i].IsNeutral() && Options.Diplomacy)
                    {
                        if (!Game.M.country[i].politics.majorOrMinor &&
                            GUI.Button(new Rect((x + 590f), (row * rowHeight) - 2, 50f, 25f), AnyGC(influence, Utility.String("Influence ", Game.M.country[i].name))))
                        {
                            // ChangeEntry returns the status shift, shown in the message and in
                            // the global report.
                            int extra = Game.M.country[i].politics.ChangeEntry(1, selectedCountry, true, i);

                            MessageManager.SendGUIMessage(Game.M.country[selectedCountry].name + "'s diplomat visits "
                            + Game.M.country[i].name + "\nimproving relations between both countries..." + "\n" + GUIX.GoldColor(extra + " % ") + " status shift");
                            ReportManager.GlobalAdd(Game.M.country[selectedCountry].name + "'s diplomat visits "
                            + Game.M.country[i].name + " improving relations between both countries..." + GUIX.GoldColor(extra + " % ") + " status shift");
                        }
                        if (selectedCountry != i && !Game.M.country[i].politics.majorOrMinor &&
                            GUI.Button(new Rect((x + 640), (row * rowHeight) - 2, 50f, 25f), AnyGC(coup, Utility.String("Intimidate ", Game.M.country[i].name))))
                        {
                            Game.M.country[i].politics.Intimidate(selectedCountry, true, i);
                        }
                    }
                    // Negotiated surrender is offered against an enemy at war that allows it and
                    // is not the side to move; the country is marked surrendered at once.
                    if (
                        Game.M.country[i].politics.MayNegotiateSurrender() &&
                        !Game.M.country[i].IsItMyTurn() &&
                        Game.M.country[selectedCountry].politics.atWar[i] &&
                        GUI.Button(new Rect((x + 690), (row * rowHeight) - 2, 50f, 25f), AnyGC(surrender, Utility.String("Negotiate Surrender with ", Game.M.country[i].name))))
                    {
                        Game.M.country[i].politics.surrendered = true;
                        Game.M.country[i].politics.CheckSurrender(i, 0, true);
                        Game.M.country[i].NegotiatedSurrenderOn();
                        MessageManager.SendGUIMessage(Game.M.country[i].name + " accepts surrender conditions.");
                    }
                }
                // Recounted per row so the bar highlight follows diplomats spent in this pass.
                diplomatReady = Politics.DiplomatCount();
                row++;
            }
        }

        GUIX.EndScrollView();

        // Declare war
        if (yesNoToggle)
        {
            // 1 declares war and then removes every trade from the target to the declaring
            // country, walking backwards so RemoveAt skips nothing; 2 cancels.
            int subMenuFile = GUIX.ButtonDecisionYesNo(yesNoBackground[Game.M.moveOrderTurn],
                "Declare war on " + Game.M.country[methodInt].name);

            if (subMenuFile == 2)
            {
                yesNoToggle = false;
                methodInt = 0;
            }

            if (subMenuFile == 1)
            {
                Politics.DeclareWarAI(selectedCountry, methodInt);

                // Delete counter trade
                for (int i = Game.M.trade.Count - 1; i > -1; i--)
                {
                    if (Game.M.trade[i].originOwner == methodInt && Game.M.trade[i].destinationOwner == selectedCountry)
                    {
                        Game.M.trade.RemoveAt(i);
                    }
                }
                yesNoToggle = false;
            }
        }
    }

    /// **
    /// Reports menu system
    /// <summary>
    /// Shows the reports.
    /// </summary>
    private void ShowReports()
    {
        // Reports panel: the toolbar picks one section by tempSelect: 0 reports, 1 forces, 2
        // casualties, 3 units, 4 headquarters, 5 game notes, and 6 message in play-by-email games.
        // Changing tab scrolls back to the top.
        float x = 0;
        int row = 0;
        float scrollHeight = 0;
        int rowHeight = 25;
        float itemHeight = 25f;

        GUIBackgroundLarge(OverlayReports[Game.M.moveOrderTurn - 1]);

        int tempSelectCapture = tempSelect;

        if (Game.IsPBEM())
        {
            // Seven 100 px tabs in 700 px for play-by-email games, six in 600 px otherwise.
            tempSelect = GUI.Toolbar(new Rect(30f, dataBoxYIndent, 700f, 25), tempSelect, reportItemsPBEM, SuperStyle.Button100x25);
        }
        else
        {
            tempSelect = GUI.Toolbar(new Rect(80f, dataBoxYIndent, 600f, 25), tempSelect, reportItems, SuperStyle.Button100x25);
        }

        if (tempSelect != tempSelectCapture)
        {
            scrollPosition = new Vector2(0, 0);
        }

        // Reports
        if (tempSelect == 0)
        {
            if (ReportManager.IsGlobalEmpty())
            {
                GUI.Box(new Rect(10f, dataBoxYIndent + 60f, 380f, 25f), "No Reports Available");
            }
            else
            {
                ReportManager.GlobalShow(20, dataBoxYIndent + 60f, 770f, 500f, 14, GUI.skin.box);
            }
        }

        // Forces
        if (tempSelect == 1)
        {
            GUI.Box(new Rect(240f, dataBoxYIndent + 30f, 50f, 20f), "Land");
            GUI.Box(new Rect(300f, dataBoxYIndent + 30f, 50f, 20f), "Air");
            GUI.Box(new Rect(360f, dataBoxYIndent + 30f, 50f, 20f), "Naval");
            GUI.Box(new Rect(420f, dataBoxYIndent + 30f, 60f, 20f), "Merch.");
            GUI.Box(new Rect(480f, dataBoxYIndent + 30f, 50f, 20f), "Escorts");
            // Scroll content is ActiveList.Count rows of 25 px; the rows list every country with
            // index 1 and up that is active.
            bool vertScroll = GUIX.ScrollViewAutoSize(ref scrollHeight, 475f, rowHeight, GameCycle.ActiveList.Count);
            scrollPosition = GUIX.BeginScrollView(new Rect(20f, dataBoxYIndent + 60f, 770f, 475), scrollPosition,
                                                  new Rect(0f, 0f, 760, rowHeight * GameCycle.ActiveList.Count), false,
                                                  vertScroll);

            for (int i = 1; i < Game.M.maxCountries; i++)
            {
                if (Game.M.country[i].active)
                {
                    x = rowHeight * row;

                    if (row % 2 == 1)
                    {
                        GUI.DrawTexture(new Rect(0f, x, 525f, 20f), ListHighlight);
                    }

                    ShowFlag(0f, x, i);

                    // Clicking the flag of a country whose turn it is selects it for the unit
                    // breakdown on the right.
                    if (ShowFlagButtonReports(0f, x, i) && Game.M.country[i].IsItMyTurn())
                    {
                        methodInt = i;
                    }

                    GUI.Box(new Rect(40f, x, 150f, 20f), Game.M.country[i].name);

                    GUI.Box(new Rect(220f, x, 50f, 20), Game.M.country[i].gameStats.landHealth.ToString());
                    GUI.Box(new Rect(280f, x, 50f, 20), Game.M.country[i].gameStats.airHealth.ToString());
                    GUI.Box(new Rect(340f, x, 50f, 20), Game.M.country[i].gameStats.navalHealth.ToString());
                    GUI.Box(new Rect(400f, x, 50f, 20), Game.M.country[i].merchantMarine.ToString());
                    // Escort total is every escort area's count plus the unassigned escorts.
                    int escortTotal = 0;

                    foreach (EscortArea ea in Game.M.escortArea)
                    {
                        escortTotal += ea.EscortCountryCount(i);
                    }
                    escortTotal += Game.M.country[i].escorts;
                    GUI.Box(new Rect(460f, x, 50f, 20), escortTotal.ToString());

                    row++;
                }
            }
            GUIX.EndScrollView();

            //Graphs on unit breakdown
            if (methodInt > 0)
            {
                // Per kind, kindCounter sums health and kindCounter2 counts units over every land,
                // air and naval unit the chosen country owns. Example: two infantry units at 8 and
                // 6 give a count of 2 and strength 14.
                int[] kindCounter = new int[Kind.Kinds];
                int[] kindCounter2 = new int[Kind.Kinds];

                for (int i = 0; i < Game.M.mapWidth; i++)
                {
                    for (int j = 0; j < Game.M.mapHeight; j++)
                    {
                        if (Game.M.map[i, j].HasLand && Game.M.map[i, j].land.owner == methodInt)
                        {
                            kindCounter[(Game.M.map[i, j].land.kind)] += Game.M.map[i, j].land.health;
                            kindCounter2[(Game.M.map[i, j].land.kind)]++;
                        }
                        if (Game.M.map[i, j].HasAir && Game.M.map[i, j].air.owner == methodInt)
                        {
                            kindCounter[(Game.M.map[i, j].air.kind)] += Game.M.map[i, j].air.health;
                            kindCounter2[(Game.M.map[i, j].air.kind)]++;
                        }

                        foreach (Unit u in Game.M.map[i, j].naval.group)
                        {
                            if (u.owner == methodInt)
                            {
                                kindCounter[(u.kind)] += u.health;
                                kindCounter2[(u.kind)]++;
                            }
                        }
                    }
                }
                ShowFlag(600f, (dataBoxYIndent) + 34f, methodInt);

                GUI.Box(new Rect(555f, (dataBoxYIndent) + 30f, 120f, 600f), "Type", GUIX.StyleAlignBoxRight(0));
                GUI.Box(new Rect(690f, (dataBoxYIndent) + 30f, 200f, 600f), "#");
                GUI.Box(new Rect(720f, (dataBoxYIndent) + 30f, 200f, 600f), "Strength");

                x = 0;

                // Only kinds with strength above zero are listed, 16 px apart.
                for (int i = 0; i < kindCounter.Length; i++)
                {
                    if (kindCounter[i] > 0)
                    {
                        GUI.Box(new Rect(555f, dataBoxYIndent + 60 + x, 120f, 25f), Game.M.kind.Name[i], GUIX.StyleAlignBoxRight(12));
                        GUI.Box(new Rect(690f, dataBoxYIndent + 60 + x, 200f, 25f), Utility.String("<size=12>", kindCounter2[i].ToString(), "</size>"));
                        GUI.Box(new Rect(720f, dataBoxYIndent + 60 + x, 200f, 25f), Utility.String("<size=12>", kindCounter[i].ToString(), "</size>"));
                        x += 16;
                    }
                }
            }
            // Panel help toggle shown only on the Forces tab.
            panelHelpToggleReports = GUI.Toggle(new Rect(760f, dataBoxY + 60f, 30f, 30f), panelHelpToggleReports, panelHelpContent);

            if (panelHelpToggleReports)
            {
                PanelHelp(panelHelpReportsText);
            }
        }

        // Casualties
        if (tempSelect == 2)
        {
            GUI.Box(new Rect(240f, dataBoxYIndent + 30f, 50f, 20f), "Land");
            GUI.Box(new Rect(300f, dataBoxYIndent + 30f, 50f, 20f), "Air");
            GUI.Box(new Rect(360f, dataBoxYIndent + 30f, 50f, 20f), "Naval");
            GUI.Box(new Rect(420f, dataBoxYIndent + 30f, 60f, 20f), "Merch.");
            GUI.Box(new Rect(480f, dataBoxYIndent + 30f, 50f, 20f), "Escorts");
            bool vertScroll = GUIX.ScrollViewAutoSize(ref scrollHeight, 475f, rowHeight, GameCycle.ActiveList.Count);
            scrollPosition = GUIX.BeginScrollView(new Rect(20f, dataBoxYIndent + 60f, 770f, 475), scrollPosition,
                                                  new Rect(0f, 0f, 760, rowHeight * GameCycle.ActiveList.Count), false,
                                                  vertScroll);

            for (int i = 1; i < Game.M.maxCountries; i++)
            {
                if (Game.M.country[i].active)
                {
                    x = rowHeight * row;

                    if (row % 2 == 1)
                    {
                        GUI.DrawTexture(new Rect(0f, x, 760f, 20f), ListHighlight);
                    }

                    ShowFlag(0f, x, i);
                    GUI.Box(new Rect(40f, x, 150f, 20f), Game.M.country[i].name);

                    // Casualty columns use the same layout as Forces, filled with health lost per
                    // branch.
                    GUI.Box(new Rect(220f, x, 100f, 20), Game.M.country[i].gameStats.landHealthLost.ToString());
                    GUI.Box(new Rect(280f, x, 50f, 20), Game.M.country[i].gameStats.airHealthLost.ToString());
                    GUI.Box(new Rect(340f, x, 50f, 20), Game.M.country[i].gameStats.navalHealthLost.ToString());
                    GUI.Box(new Rect(400f, x, 50f, 20), Game.M.country[i].gameStats.merchantMarineHealthLost.ToString());
                    GUI.Box(new Rect(460f, x, 50f, 20), Game.M.country[i].gameStats.escortHealthLost.ToString());
                    row++;
                }
            }
            GUIX.EndScrollView();
        }

        // Units
        if (tempSelect == 3)
        {
            // Units tab: gathers every unit of the action-list countries, scanning columns then
            // rows per country; this scan order is what Location (index 0) shows, since no sort
            // case handles it.
            List<UnitOrder> dummyMove = new List<UnitOrder>();

            foreach (int c in GameCycle.ActionList)
            {
                for (int i = 0; i < Game.M.mapWidth; i++)
                {
                    for (int j = 0; j < Game.M.mapHeight; j++)
                    {
                        if (Game.M.map[i, j].HasLand && Game.M.map[i, j].land.owner == c)
                        {
                            UnitOrder t = new UnitOrder();
                            t.u = Game.M.map[i, j].land;
                            t.l = Hex.ConvertMapXY(i, j);
                            t.isEmbarked = false;
                            dummyMove.Add(t);
                        }
                        if (Game.M.map[i, j].HasAir && Game.M.map[i, j].air.owner == c)
                        {
                            UnitOrder t = new UnitOrder();
                            t.u = Game.M.map[i, j].air;
                            t.l = Hex.ConvertMapXY(i, j);
                            t.isEmbarked = false;
                            dummyMove.Add(t);
                        }

                        for (int k = 0; k < Game.M.map[i, j].naval.Count; k++)
                        {
                            if (Game.M.map[i, j].naval.group[k].owner == c)
                            {
                                UnitOrder t = new UnitOrder();
                                t.u = Game.M.map[i, j].naval.group[k];
                                // Each naval unit gets its group's replacement level written onto
                                // it so the Reinforcement sort can read it per unit; this changes
                                // the unit itself.
                                t.u.ReplacementLevel = Game.M.map[i, j].naval.ReplacementLevel;
                                t.l = Hex.ConvertMapXY(i, j);

                                // Land or air units inside a naval group are marked embarked and
                                // get the merchant icon.
                                if (Game.M.map[i, j].naval.group[k].IsLandBranch() || Game.M.map[i, j].naval.group[k].IsAirBranch())
                                {
                                    t.isEmbarked = true;
                                }
                                else
                                {
                                    t.isEmbarked = false;
                                }
                                dummyMove.Add(t);
                            }
                        }
                    }
                }
            }
            orderUnitsSelection = GUI.SelectionGrid(new Rect(15f, dataBoxYIndent + 538f, 680f, 50f), orderUnitsSelection, orderUnitsText, 5, SuperStyle.Button100x25);
            orderUnitsHighLow = GUI.Toggle(new Rect(735f, dataBoxYIndent + 545f, 40f, 35f), orderUnitsHighLow, orderUnitsHighLowContent);

            // Both directions sort Reinforcement by Priority and then ReplacementLevel ascending;
            // index 0 leaves scan order in both.
            if (!orderUnitsHighLow)
            {
                switch (orderUnitsSelection)
                {
                    case 1:
                        dummyMove = dummyMove.OrderBy(i => i.u.owner).ToList();
                        break;

                    case 2:
                        dummyMove = dummyMove.OrderBy(i => i.u.name).ToList();
                        break;

                    case 3:
                        dummyMove = dummyMove.OrderBy(i => i.u.health).ToList();
                        break;

                    case 4:
                        dummyMove = dummyMove.OrderBy(i => i.u.suppression).ToList();
                        break;

                    case 5:
                        dummyMove = dummyMove.OrderBy(i => i.u.experience).ToList();
                        break;

                    case 6:
                        dummyMove = dummyMove.OrderBy(i => i.u.supplies).ToList();
                        break;

                    case 7:
                        dummyMove = dummyMove.OrderBy(i => i.u.Priority).ThenBy(i => i.u.ReplacementLevel).ToList();
                        break;

                    case 8:
                        dummyMove = dummyMove.OrderBy(i => i.u.kind).ToList();
                        break;

                    case 9:
                        dummyMove = dummyMove.OrderBy(i => i.u.IsRepaired()).ToList();
                        break;
                }
            }
            else
            {
                switch (orderUnitsSelection)
                {
                    case 1:
                        dummyMove = dummyMove.OrderByDescending(i => i.u.owner).ToList();
                        break;

                    case 2:
                        dummyMove = dummyMove.OrderByDescending(i => i.u.name).ToList();
                        break;

                    case 3:
                        dummyMove = dummyMove.OrderByDescending(i => i.u.health).ToList();
                        break;

                    case 4:
                        dummyMove = dummyMove.OrderByDescending(i => i.u.suppression).ToList();
                        break;

                    case 5:
                        dummyMove = dummyMove.OrderByDescending(i => i.u.experience).ToList();
                        break;

                    case 6:
                        dummyMove = dummyMove.OrderByDescending(i => i.u.supplies).ToList();
                        break;

                    case 7:
                        dummyMove = dummyMove.OrderByDescending(i => i.u.Priority).ThenBy(i => i.u.ReplacementLevel).ToList();
                        break;

                    case 8:
                        dummyMove = dummyMove.OrderByDescending(i => i.u.kind).ToList();
                        break;

                    case 9:
                        dummyMove = dummyMove.OrderByDescending(i => i.u.IsRepaired()).ToList();
                        break;
                }
            }

            x = 0;

            GUI.Box(new Rect(145f, dataBoxYIndent + 30f, 50f, 20f), "Name");
            GUI.Box(new Rect(355f, dataBoxYIndent + 30f, 100f, 20f), "Strength");
            GUI.Box(new Rect(430f, dataBoxYIndent + 30f, 100f, 20f), "Effect.");
            GUI.Box(new Rect(505f, dataBoxYIndent + 30f, 100f, 20f), "Exper.");
            GUI.Box(new Rect(595f, dataBoxYIndent + 30f, 150f, 20f), "Advancement");
            // Scroll content is one 25 px row per unit.
            bool vertScroll = GUIX.ScrollViewAutoSize(ref scrollHeight, 475f, rowHeight, dummyMove.Count);
            scrollPosition = GUIX.BeginScrollView(new Rect(20f, dataBoxYIndent + 60f, 770f, 465f), scrollPosition,
                                                  new Rect(0f, 0f, 760, rowHeight * (float)dummyMove.Count), false,
                                                  vertScroll);

            foreach (UnitOrder um in dummyMove)
            {
                // x counts rows here, so odd rows get the stripe.
                if (x % 2 == 1f)
                {
                    GUI.DrawTexture(new Rect(0f, x * rowHeight, 760f, 20f), ListHighlight);
                }

                ShowFlag(0f, x * rowHeight, um.u.owner);
                GUI.Box(new Rect(30f, x * rowHeight, 55f, 20), Utility.String(um.l.x.ToString(), ", ", um.l.y.ToString()));

                if (GUI.Button(new Rect(90f, x * rowHeight, goToLocation.width, goToLocation.height),
                               AnyGC(goToLocation, Utility.String("Go to unit at ", um.l.x.ToString(), ", ", um.l.y.ToString()))))
                {
                    Mouse.MoveCameraTo(um.l.x, um.l.y);
                }

                GUIX.DrawTextureWithTexCoords(new Rect(305f, x * rowHeight, 30f, itemHeight), ProductionUnitImage, um.u.kind, 1, 30, 25);
                string dummyDesc = string.Empty;

                // Name color: lime for priority, light red when replacements are off, plain
                // otherwise; a specialty adds gold initials.
                if (um.u.Priority)
                {
                    dummyDesc = GUIX.LimeColor(um.u.name);
                }
                else if (!um.u.IsReplacementOn)
                {
                    dummyDesc = GUIX.LightRedColor(um.u.name);
                }
                else
                {
                    dummyDesc = um.u.name;
                }

                if (um.u.specialty > 0)
                {
                    dummyDesc = Utility.String(dummyDesc, " - ", GUIX.GoldColor(Specialty.NameInitials(um.u.specialty)));
                }
                GUI.Box(new Rect(120f, x * rowHeight, 200f, 20f), dummyDesc);

                // Carriers show their generalID next to strength.
                if (um.u.IsCarrier())
                {
                    GUI.Box(new Rect(335f, x * rowHeight, 100f, 20f), Utility.String(um.u.HealthName(), " <size=12>(", GUIX.AquaColor(um.u.generalID), ")</size>"));
                }
                else
                {
                    GUI.Box(new Rect(335f, x * rowHeight, 100f, 20f), Utility.String(um.u.HealthName()));
                }

                // Embarked icon drawn over the strength column.
                if (um.isEmbarked)
                {
                    AnyGC(merchantMarine, "Embarked");
                    GUI.Box(new Rect(383f, x * rowHeight - 5f, 30f, 30f), anyGC);
                }
                GUI.Box(new Rect(415f, x * rowHeight, 50f, 20f), um.u.SuppressionName);

                if (um.u.IsRepaired())
                {
                    GUI.Box(new Rect(520f, x * rowHeight - 4f, unitWasRepaired.width, unitWasRepaired.height),
                            new GUIContent(unitWasRepaired, "Unit was repaired this turn"));
                }

                // Low and out-of-supply icons test exact equality with the two penalty levels and
                // share the repaired icon's position.
                if (um.u.supplies == Game.M.supplyLevelSuppressionPenalty)
                {
                    GUI.Box(new Rect(520f, x * rowHeight - 4f, lowSupply.width, lowSupply.height), new GUIContent(lowSupply, "Unit has low unit supply level"));
                }

                if (um.u.supplies == Game.M.supplyLevelMovePenalty)
                {
                    GUI.Box(new Rect(520f, x * rowHeight - 4f, outOfSupply.width, outOfSupply.height), new GUIContent(outOfSupply, "Unit is out of unit supply"));
                }
                GUI.Box(new Rect(490f, x * rowHeight, 50f, 20f), um.u.ExperienceName);
                GUI.Box(new Rect(575f, x * rowHeight, 250f, 20f), um.u.TechNameInitials(19));
                x++;
            }
            GUIX.EndScrollView();
        }

        // Headquarters
        if (tempSelect == 4)
        {
            // Headquarters tab: land HQs of action-list countries sorted by owner. UnitOrder is a
            // struct, so each Add stores a copy and reusing t keeps earlier entries unchanged.
            List<UnitOrder> dummyMove = new List<UnitOrder>();
            UnitOrder t = new UnitOrder();

            foreach (int c in GameCycle.ActionList)
            {
                for (int i = 0; i < Game.M.mapWidth; i++)
                {
                    for (int j = 0; j < Game.M.mapHeight; j++)
                    {
                        if (Game.M.map[i, j].HasLand && Game.M.map[i, j].land.owner == c && Game.M.map[i, j].land.IsHQ())
                        {
                            t.u = Game.M.map[i, j].land;
                            t.l = Hex.ConvertMapXY(i, j);
                            dummyMove.Add(t);
                        }
                    }
                }
            }
            // OrderBy is stable, so HQs of one owner keep map scan order.
            dummyMove = dummyMove.OrderBy(i => i.u.owner).ToList();
            x = 0f;
            GUI.Box(new Rect(145f, dataBoxYIndent + 30f, 50f, 20f), "Name");
            GUI.Box(new Rect(375f, dataBoxYIndent + 30f, 100f, 20f), "General");
            GUI.Box(new Rect(585f, dataBoxYIndent + 30f, 100f, 20f), "Combat");
            GUI.Box(new Rect(645f, dataBoxYIndent + 30f, 100f, 20f), "Mobility");
            GUI.Box(new Rect(705f, dataBoxYIndent + 30f, 100f, 20f), "Tenacity");
            bool vertScroll = GUIX.ScrollViewAutoSize(ref scrollHeight, 475f, rowHeight, dummyMove.Count);
            scrollPosition = GUIX.BeginScrollView(new Rect(20f, dataBoxYIndent + 60f, 770f, 465f), scrollPosition,
                                                  new Rect(0f, 0f, 760, rowHeight * dummyMove.Count), false,
                                                  vertScroll);

            foreach (UnitOrder um in dummyMove)
            {
                // Stripe on odd rows, same as the Units tab.
                if (x % 2f == 1f)
                {
                    GUI.DrawTexture(new Rect(0f, x * 25, 760f, 20f), ListHighlight);
                }

                ShowFlag(0f, x * 25, um.u.owner);
                GUI.Box(new Rect(30f, x * 25, 55f, 20), Utility.String(um.l.x.ToString(), ", ", um.l.y.ToString()));

                if (GUI.Button(new Rect(90f, x * 25, goToLocation.width, goToLocation.height), AnyGC(goToLocation, Utility.String("Go to unit at ", um.l.x.ToString(), ", ", um.l.y.ToString()))))
                {
                    Mouse.MoveCameraTo(um.l.x, um.l.y);
                }
                GUIX.DrawTextureWithTexCoords(new Rect(325f, x * 25, 30f, 25), ProductionUnitImage, um.u.kind, 1, 30, 25);
                string dummyDesc = string.Empty;

                if (um.u.Priority)
                {
                    dummyDesc = GUIX.LimeColor(um.u.name);
                }
                else if (!um.u.IsReplacementOn)
                {
                    dummyDesc = GUIX.LightRedColor(um.u.name);
                }
                else
                {
                    dummyDesc = um.u.name;
                }

                if (um.u.specialty > 0)
                {
                    dummyDesc = Utility.String(dummyDesc, " - ", GUIX.GoldColor(Specialty.NameInitials(um.u.specialty)));
                }
                GUI.Box(new Rect(120f, x * 25, 200f, 20f), dummyDesc);
                // General name and its combat, mobility and tenacity ratings.
                GUI.Box(new Rect(355, x * 25, 200f, 20), Utility.String(um.u.GeneralName));
                GUI.Box(new Rect(575f, x * 25, 50f, 20), um.u.GeneralCombat.ToString());
                GUI.Box(new Rect(635f, x * 25, 50f, 20), um.u.GeneralMobility.ToString());
                GUI.Box(new Rect(695f, x * 25, 30f, 20), um.u.GeneralTenacity.ToString());
                x++;
            }
            GUIX.EndScrollView();
        }

        // Game Notes
        if (tempSelect == 5)
        {
            // Game Notes: text height is measured at 760 px wide; below 460 px there is no scroll
            // bar and the content is 500 px, otherwise the content height equals the text height.
            bool textVertScroll = true;
            float contentHeight = 500;
            GUIStyle scrollStyle = GUI.skin.box;
            float scrollHeight2 = scrollStyle.CalcHeight(new GUIContent(scenarioNotes, String.Empty), 760);

            if (scrollHeight2 < 460)
            {
                textVertScroll = false;
            }
            else
            {
                contentHeight = scrollHeight2;
            }
            scrollPosition = GUIX.BeginScrollView(new Rect(20f, dataBoxYIndent + 60f, 770f, 470f), scrollPosition,
                                                  new Rect(0f, 0f, 740, contentHeight), false,
                                                  textVertScroll);
            GUI.Box(new Rect(0f, 0f, 730f, scrollHeight2), scenarioNotes);
            GUIX.EndScrollView();
        }

        // PBEM Message
        if (tempSelect == 6)
        {
            // Message to the opponent, edited here and sent by EventTurnProcess; the opponent's
            // message from MenuMain.pbemMessage shows below, or "None".
            currentPBEMMessage = GUIX.PBEMMessage(100, dataBoxYIndent + 100f, currentPBEMMessage, 400);

            if (MenuMain.pbemMessage.Length > 0)
            {
                GUI.Box(new Rect(100f, dataBoxYIndent + 300f, 600f, 112), Utility.String(GUIX.GoldColor("Opponent Message"), "\n", MenuMain.pbemMessage));
            }
            else
            {
                GUI.Box(new Rect(100f, dataBoxYIndent + 300f, 600f, 112), Utility.String(GUIX.GoldColor("Opponent Message"), " None"));
            }
        }
    }

    /// **
    /// Support button menu system
    /// <summary>
    /// Places the selected construction at the mouse hex and removes it from the build queue.
    /// </summary>
    private void AddResourceAtMouse()
    {
        // Refreshes the resource map tile at the mouse hex and removes build queue entry
        // selectedUnit, so it must run only while selectedUnit points at the construction just
        // placed; the selection then goes back to 0.
        MapManager.ChangeSingle(MapManager.ResourceMap, Mouse.X, Mouse.Y);
        SoundManager.NoRepeat.PlayConstruction();
        Selector.NullUpdate();
        Game.M.buildQueue[selectedCountry].RemoveAt(selectedUnit);
        selectedUnit = 0;
    }

    /// **
    /// <summary>
    /// Draws the combat log panel.
    /// </summary>
    private void CombatLogs()
    {
        // Combat Log panel with three tabs: current battles, last battles and losses. Battle tabs
        // list log titles; picking one spawns a popup at its hex, moves the camera and prepares
        // the log text drawn in the right box from BattleReport.Log. A map click that hits a
        // battle switches to the Last tab with that battle.
        float x = 0;
        float scrollMeasure = 500f;
        float rowHeight = 25f;

        float menux = 10f;
        float menuy = dataBoxY + 55f;

        GUIBackgroundSmallLeft(OverlayCombatLogs[Game.M.moveOrderTurn - 1]);

        int tempSelectCapture = optionSelected;
        optionSelected = GUI.Toolbar(new Rect(menux, menuy, 190, 25f), optionSelected, logOption, SuperStyle.Button100x25);

        // Changing tab clears the shown log and scrolls back to the top.
        if (tempSelectCapture != optionSelected)
        {
            ReportManager.CombatLogClearCurrent();
            BattleReport.Log = String.Empty;
            scrollPosition = new Vector2(0, 0);
        }

        if (optionSelected == 0)
        {
            if (Game.M.battleReportsCurrent.Count > 0)
            {
                // GUI.changed is cleared here so the check after SelectionGrid reflects a pick
                // made in this list.
                GUI.changed = false;

                // methodInt is shared; values left from another panel or a longer list fall back
                // to 0.
                if (methodInt > Game.M.battleReportsCurrent.Count - 1)
                {
                    methodInt = 0;
                }

                // Titles are filled from the last index down; the array order still matches the
                // report list.
                string[] battles = new string[Game.M.battleReportsCurrent.Count];

                for (int i = Game.M.battleReportsCurrent.Count - 1; i > -1; i--)
                {
                    battles[i] = Game.M.battleReportsCurrent[i].LogTitle();
                }
                bool vertScroll = GUIX.ScrollViewAutoSize(ref scrollMeasure, 570f, rowHeight, Game.M.battleReportsCurrent.Count);
                scrollPosition = GUIX.BeginScrollView(new Rect(menux + 5f, menuy + 45f, 185f, 550f), scrollPosition,
                                                  new Rect(0f, 0f, 175f, scrollMeasure), false,
                                                  vertScroll);

                // With a single battle it is prepared on every pass, since the grid cannot change.
                if (battles.Length == 1)
                {
                    Game.M.battleReportsCurrent[0].PrepareToShow();
                }
                methodInt = GUI.SelectionGrid(new Rect(0f, 0f, 190, battles.Length * 25), methodInt, battles, 1, SuperStyle.TextList);

                // Only a changed pick spawns the popup and moves the camera, so a redraw does not
                // repeat them.
                if (GUI.changed)
                {
                    ObjectManager.InstantiateCombatLogPopup(Game.M.battleReportsCurrent[methodInt].x, Game.M.battleReportsCurrent[methodInt].y);
                    Mouse.MoveCameraTo(Game.M.battleReportsCurrent[methodInt].x, Game.M.battleReportsCurrent[methodInt].y);
                    Game.M.battleReportsCurrent[methodInt].PrepareToShow();
                }
                GUIX.EndScrollView();
            }
            else
            {
                BattleReport.Log = "<size=12>No combat logs available.</size>";
            }
        }
        else if (optionSelected == 1)
        {
            // Same flow for the last turn's battles, stored in Game.M.battleReports.
            if (Game.M.battleReports.Count > 0)
            {
                GUI.changed = false;

                if (methodInt > Game.M.battleReports.Count - 1)
                {
                    methodInt = 0;
                }
                string[] battles = new string[Game.M.battleReports.Count];

                for (int i = Game.M.battleReports.Count - 1; i > -1; i--)
                {
                    battles[i] = Game.M.battleReports[i].LogTitle();
                }
                bool vertScroll = GUIX.ScrollViewAutoSize(ref scrollMeasure, 570f, rowHeight, Game.M.battleReports.Count);
                scrollPosition = GUIX.BeginScrollView(new Rect(menux + 5f, menuy + 45f, 185f, 550f), scrollPosition,
                                                      new Rect(0f, 0f, 175f, scrollMeasure), false,
                                                      vertScroll);

                if (battles.Length == 1)
                {
                    Game.M.battleReports[0].PrepareToShow();
                }
                methodInt = GUI.SelectionGrid(new Rect(0f, 0f, 190, battles.Length * 25), methodInt, battles, 1, SuperStyle.TextList);

                if (GUI.changed)
                {
                    Mouse.MoveCameraTo(Game.M.battleReports[methodInt].x, Game.M.battleReports[methodInt].y);
                    ObjectManager.InstantiateCombatLogPopup(Game.M.battleReports[methodInt].x, Game.M.battleReports[methodInt].y);
                    Game.M.battleReports[methodInt].PrepareToShow();
                }
                GUIX.EndScrollView();
            }
            else
            {
                BattleReport.Log = "<size=12>No combat logs available.</size>";
            }
        }
        else if (optionSelected == 2)
        {
            // Losses tab: one row per ActiveList country with current land, air and naval losses.
            GUI.Box(new Rect(menux - 1f, menuy + 38f, losses.width, losses.height), AnyGC(losses, "Land, air, and naval losses this turn"));
            bool vertScroll = GUIX.ScrollViewAutoSize(ref scrollMeasure, 520f, rowHeight, GameCycle.ActiveList.Count);
            scrollPosition = GUIX.BeginScrollView(new Rect(menux - 1f, menuy + 63f, 520f + 8f - 320f,
                                                           520f), scrollPosition,
                                                  new Rect(0f, 0f, (520f + 8f - 330f), scrollMeasure), false, vertScroll);

            for (int i = 0; i < GameCycle.ActiveList.Count; i++)
            {
                // x grows by 25 per row and x % 2 == 0 holds for 0, 50, 100 and so on, so even
                // rows get the stripe.
                if (x % 2f == 0f)
                {
                    GUI.DrawTexture(new Rect(0f, x - 5f, 193, 25f), ListHighlight);
                }
                ShowFlag(6f, x, GameCycle.ActiveList[i]);
                GUI.Box(new Rect(40f, x - 2f, 200f, 25), Game.M.country[GameCycle.ActiveList[i]].gameStats.LandLossesCurrent.ToString());
                GUI.Box(new Rect(90f, x - 2f, 200f, 25), Game.M.country[GameCycle.ActiveList[i]].gameStats.AirLossesCurrent.ToString());
                GUI.Box(new Rect(140f, x - 2f, 200f, 25), Game.M.country[GameCycle.ActiveList[i]].gameStats.NavalLossesCurrent.ToString());
                BattleReport.Log = "<size=12>Land, air, and naval losses since previous log.</size>";
                x += rowHeight;
            }
            GUIX.EndScrollView();
        }

        // Map clicks search battle reports from the highest index down; the first whose
        // ShowByMouse returns true is selected on the Last tab, and mouseUp is cleared so the
        // click is used once.
        if (Game.M.battleReports.Count > 0)
        {
            if (mouseUp)
            {
                mouseUp = false;

                for (int i = Game.M.battleReports.Count - 1; i > -1; i--)
                {
                    if (Game.M.battleReports[i].ShowByMouse())
                    {
                        Mouse.MoveCameraTo(Mouse.X, Mouse.Y);
                        optionSelected = 1;
                        methodInt = i;
                        Game.M.battleReports[i].PrepareToShow();
                        break;
                    }
                }
            }
        }
        // Log text for whichever battle or tab is current.
        GUI.Box(new Rect(menux + 205f, menuy, 190, 600), Utility.String("<size=11>", BattleReport.Log, "</size>"));
    }

    /// **
    /// <summary>
    /// Deploys the units.
    /// </summary>
    private void DeployUnits()
    {
        // Deploy panel, in two steps. The Deploy button, or the automatic step right after a
        // placement while units remain ready, marks valid hexes with movePath 8 and shows the move
        // path map; a left click on a valid hex then places the selected queue entry. Units go on
        // the map; constructions change the hex and leave the queue through AddResourceAtMouse.
        float namesWidth = 380f;
        float itemHeight = 25f;
        float scrollmenuHeight = 520f;
        float totalScrollHeight = 525f;
        bool descVertScroll = true;
        GUIBackgroundSmallLeft(OverlayDeploy[Game.M.moveOrderTurn - 1]);

        GUI.Box(new Rect(10f, dataBoxY + 50f, 300f, 25f), Game.M.country[selectedCountry].name);
        // methodInt holds the country before the selector, so a change can clear the old move path
        // below.
        methodInt = selectedCountry;
        ActionCountryAutoSelector(20f, dataBoxY + 75f);
        //Boxes
        GUI.Box(new Rect(40f, dataBoxY + 95f, namesWidth, 20f), "Unit");
        GUI.Box(new Rect(namesWidth - 120f, dataBoxY + 95f, 175f, 20f), "Arrival Date");
        GUI.Box(new Rect(namesWidth - 195f, dataBoxY + 95f, 75f, 20f), "Strength");

        // Queue names, strengths and arrival dates from DeploymentQueue; the names are padded so
        // the icons fit.
        string[] names = DeploymentQueue.OrderName(selectedCountry, "         ");
        string[] healths = DeploymentQueue.OrderHealth(selectedCountry);
        string[] times = DeploymentQueue.OrderTime(selectedCountry);

        // Grid height is rows times 25; an empty queue still reserves three rows, and only past
        // 520 px does the scroll bar appear.
        float scrollMeasures = names.Length * itemHeight;

        if (names.Length == 0)
        {
            scrollMeasures = itemHeight * 3;
        }

        if (scrollMeasures < scrollmenuHeight)
        {
            descVertScroll = false;
        }
        else
        {
            totalScrollHeight = scrollMeasures;
        }

        scrollPosition = GUIX.BeginScrollView(new Rect(10, 190f, namesWidth, scrollmenuHeight - 30f), scrollPosition,
                                              new Rect(0f, 0f, namesWidth, totalScrollHeight), false,
                                              descVertScroll);
        // This local shadows the tempSelect field and only snapshots selectedUnit to spot a change
        // after the grid.
        int tempSelect = selectedUnit;

        // Clamped before the grid, since the queue can shrink after a deploy.
        if (selectedUnit > Game.M.buildQueue[selectedCountry].Count - 1)
        {
            selectedUnit = 0;
        }
        selectedUnit = GUI.SelectionGrid(new Rect(5f, 5f, namesWidth - 10, scrollMeasures), selectedUnit, names, 1, SuperStyle.TextList);

        int queueIndex = 0;

        // Queue icons: entries with health -1 use construction frames starting at 21, others use
        // their kind frame shifted 5 px down to match the grid rows.
        foreach (Unit t in Game.M.buildQueue[selectedCountry])
        {
            if (t.health == -1)
            {
                GUIX.DrawTextureWithTexCoords(new Rect(5f, (queueIndex * itemHeight), 30f, itemHeight), ProductionUnitImage, 21 + t.kind, 1, 30, 25);
            }
            else
            {
                GUIX.DrawTextureWithTexCoords(new Rect(5f, (queueIndex * itemHeight) + 5, 30f, itemHeight), ProductionUnitImage, t.kind, 1, 30, 25);
            }
            queueIndex++;
        }

        for (int k = 0; k < healths.Length; k++)
        {
            GUI.Box(new Rect((namesWidth - 180 - 5f), (k * itemHeight) + 5, 45, itemHeight), healths[k], SuperStyle.BlackText12);
            GUI.Box(new Rect((namesWidth - 135f - 5f), (k * itemHeight) + 5, 100, itemHeight), times[k], SuperStyle.BlackText12);
        }
        GUIX.EndScrollView();

        // A different unit or country clears the marked path from the previous selection.
        if (tempSelect != selectedUnit || methodInt != selectedCountry)
        {
            Selector.ClearMovePath();
        }

        // With nothing to deploy the panel stops here, before selectedUnit indexes the queue.
        if (names.Length == 0 || Game.M.buildQueue[selectedCountry].Count == 0)
        {
            GUI.Label(new Rect(10f, 190f, namesWidth, itemHeight), "No Units to Deploy", SuperStyle.TextList);
            return;
        }
        bool deployUnitNow = false;

        if (Game.M.buildQueue[selectedCountry][selectedUnit].MayDeploy())
        {
            // Placement needs a mouse release this frame, the move path map on, the mouse off the
            // menu and outside the panel, and a hex whose IsValidDeployLocation is true.
            if (mouseUp && MovePathToggle.IsOn() &&
                !Mouse.OnMenu &&
                !smallBkg.Contains(Event.current.mousePosition) &&
                Game.M.map[Mouse.X, Mouse.Y].IsValidDeployLocation)
            {
                mouseUp = false;
                Unit bq = Game.M.buildQueue[selectedCountry][selectedUnit];

                // Constructions: kind 7 sets the hex resource to 8, kind 8 adds one anti-air level
                // up to Game.M.maxAA and creates the AA object when the level reaches 1, kind 6
                // sets resource 22; each then leaves the queue through AddResourceAtMouse.
                if (bq.IsConstructionBranch())
                {
                    if (bq.kind == 7)
                    {
                        Game.M.map[Mouse.X, Mouse.Y].resource = 8;
                        AddResourceAtMouse();
                        deployUnitNow = true;
                    }

                    if (bq.kind == 8)
                    {
                        if (Game.M.map[Mouse.X, Mouse.Y].aa < Game.M.maxAA)
                        {
                            Game.M.map[Mouse.X, Mouse.Y].aa++;

                            if (Game.M.map[Mouse.X, Mouse.Y].aa == 1)
                            {
                                ObjectManager.InstantiateAA(Mouse.X, Mouse.Y);
                            }
                            AddResourceAtMouse();
                        }
                        else
                        {
                            MessageManager.SendGUIMessage("Already at maximum anti air guns");
                        }
                        deployUnitNow = true;
                    }

                    if (bq.kind == 6)
                    {
                        Game.M.map[Mouse.X, Mouse.Y].resource = 22;
                        AddResourceAtMouse();
                    }
                }
                else if (bq.IsLandBranch())
                {
                    // Land units start with replacements on, defend mode and priority off, and
                    // moveLeft 0 leaves them no movement this turn.
                    bq.ReplacementOn();
                    bq.DefendModeOn();
                    bq.PriorityOff();
                    Game.M.map[Mouse.X, Mouse.Y].AddLandUnit(bq);
                    Game.M.map[Mouse.X, Mouse.Y].land.moveLeft = 0;
                    Game.M.buildQueue[selectedCountry].RemoveAt(selectedUnit);
                    ObjectManager.InstantiateLandUnit(Mouse.X, Mouse.Y);
                    selectedUnit = 0;
                    Selector.NullUpdate();
                    deployUnitNow = true;
                }
                else if (bq.IsAirBranch())
                {
                    // Air units start with replacements on, mission mode and priority off.
                    bq.ReplacementOn();
                    bq.MissionModeOn();
                    bq.PriorityOff();
                    Game.M.map[Mouse.X, Mouse.Y].AddAirUnit(bq);
                    Game.M.buildQueue[selectedCountry].RemoveAt(selectedUnit);
                    ObjectManager.InstantiateAirUnit(Mouse.X, Mouse.Y);
                    selectedUnit = 0;
                    Selector.NullUpdate();
                    deployUnitNow = true;
                }
                else if (bq.IsNavalBranch())
                {
                    // Naval units lower the country's shipyardUsed by their LogisticsCost; the
                    // first group in a hex also switches the hex's fleet to replacement on and
                    // fleet mode and gets a naval object.
                    bq.ReplacementOn();
                    bq.PriorityOff();
                    Game.M.map[Mouse.X, Mouse.Y].naval.AddGroup(bq);
                    Game.M.country[bq.owner].shipyardUsed -= bq.LogisticsCost;
                    Game.M.buildQueue[selectedCountry].RemoveAt(selectedUnit);
                    selectedUnit = 0;

                    if (Game.M.map[Mouse.X, Mouse.Y].naval.Count == 1)
                    {
                        Game.M.map[Mouse.X, Mouse.Y].naval.ReplacementOn();
                        Game.M.map[Mouse.X, Mouse.Y].naval.SetFleetMode();
                        ObjectManager.InstantiateNavalUnit(Mouse.X, Mouse.Y, false);
                    }
                    Selector.NullUpdate();
                    deployUnitNow = true;
                }
                // Hex units are refreshed and the ready count recomputed, which updates the Deploy
                // highlight.
                Game.M.map[Mouse.X, Mouse.Y].UpdateUnits();
                deployReady = DeploymentQueue.Count(Game.M.moveOrderTurn);
            }

            // && binds tighter than ||, so the automatic step needs a unit just placed, units
            // still ready and a non-empty queue, while the Deploy button alone also starts it.
            // After a placement selectedUnit is 0, so marking is for the first queue entry.
            if (deployUnitNow && deployReady > 0 && Game.M.buildQueue[selectedCountry].Count > 0
                ||
                GUI.Button(new Rect(300f, dataBoxY + 620f, 75f, 25f), "Deploy"))
            {
                // Starting a deploy drops the move undo history.
                UndoMove.Clear();
                deployUnitNow = false;

                // valid collects hexes for the move path map; movePath 8 marks the same hexes in
                // the map data.
                List<Hex.MapXY> valid = new List<Hex.MapXY>();
                Unit bq = Game.M.buildQueue[selectedCountry][selectedUnit];

                if (bq.MayDeploy())
                {
                    if (!bq.IsConstructionBranch())
                    {
                        // Naval units may deploy at major ports that are main supply sources in
                        // primary supply above level 0, owned and controlled by the country.
                        if (bq.IsNavalBranch())
                        {
                            for (int i = 0; i < Game.M.mapWidth; i++)
                            {
                                for (int j = 0; j < Game.M.mapHeight; j++)
                                {
                                    if (Game.M.map[i, j].supply.IsInPrimarySupplyAndLevelAbove0() &&
                                        Game.M.map[i, j].IsMajorPort() &&
                                        Game.M.map[i, j].supply.IsMainSource() &&
                                        Game.M.map[i, j].OwnAndControl(selectedCountry))
                                    {
                                        Game.M.map[i, j].movePath = 8;
                                        valid.Add(Hex.ConvertMapXY(i, j));
                                    }
                                }
                            }
                        }

                        // Land: around each supply source or own capital on owned and controlled
                        // land, Hex.Get7HexAreaSuppliedLand gives candidate hexes; those
                        // controlled with an empty land slot join valid, and those owned by the
                        // unit's owner are marked. valid keeps growing across sources, so each
                        // marking loop also revisits hexes from earlier sources.
                        if (bq.IsLandBranch())
                        {
                            for (int i = 0; i < Game.M.mapWidth; i++)
                            {
                                for (int j = 0; j < Game.M.mapHeight; j++)
                                {
                                    if (Game.M.map[i, j].IsSupplySource() || Game.M.map[i, j].IsMyCapitol(bq.owner))
                                    {
                                        if (Game.M.map[i, j].IsLand() && Game.M.map[i, j].OwnAndControl(selectedCountry))
                                        {
                                            List<Hex.MapXY> marker = Hex.Get7HexAreaSuppliedLand(i, j);

                                            foreach (Hex.MapXY q in marker)
                                            {
                                                if (Game.M.map[q.x, q.y].control == selectedCountry && Game.M.map[q.x, q.y].HasEmptyLand)
                                                {
                                                    valid.Add(q);
                                                }
                                            }

                                            foreach (Hex.MapXY q in valid)
                                            {
                                                if (Game.M.map[q.x, q.y].owner == bq.owner)
                                                {
                                                    Game.M.map[q.x, q.y].movePath = 8;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Air follows the land rules but needs an empty air slot, and a hex is
                        // marked only when it is also a valid airfield.
                        if (bq.IsAirBranch())
                        {
                            for (int i = 0; i < Game.M.mapWidth; i++)
                            {
                                for (int j = 0; j < Game.M.mapHeight; j++)
                                {
                                    if (Game.M.map[i, j].IsSupplySource() || Game.M.map[i, j].IsMyCapitol(bq.owner))
                                    {
                                        if (Game.M.map[i, j].IsLand() && Game.M.map[i, j].OwnAndControl(selectedCountry))
                                        {
                                            List<Hex.MapXY> marker = Hex.Get7HexAreaSuppliedLand(i, j);

                                            foreach (Hex.MapXY q in marker)
                                            {
                                                if (Game.M.map[q.x, q.y].control == selectedCountry && Game.M.map[q.x, q.y].HasEmptyAir)
                                                {
                                                    valid.Add(q);
                                                }
                                            }

                                            foreach (Hex.MapXY q in valid)
                                            {
                                                if (Game.M.map[q.x, q.y].owner == bq.owner && Game.M.map[q.x, q.y].IsValidAirField())
                                                {
                                                    Game.M.map[q.x, q.y].movePath = 8;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else if (bq.IsConstructionBranch())
                    {
                        // Constructions test each hex with the placement rule for their kind:
                        // airfield for 7, air defense for 8, coastal defense for 6.
                        for (int i = 0; i < Game.M.mapWidth; i++)
                        {
                            for (int j = 0; j < Game.M.mapHeight; j++)
                            {
                                if (bq.kind == 7 && Game.M.map[i, j].MayPlaceAirField(selectedCountry))
                                {
                                    Game.M.map[i, j].movePath = 8;
                                    valid.Add(Hex.ConvertMapXY(i, j));
                                }

                                if (bq.kind == 8 && Game.M.map[i, j].MayPlaceAirDefense(selectedCountry))
                                {
                                    Game.M.map[i, j].movePath = 8;
                                    valid.Add(Hex.ConvertMapXY(i, j));
                                }

                                if (bq.kind == 6 && Game.M.map[i, j].MayPlaceCoastalDefense(selectedCountry, i, j))
                                {
                                    Game.M.map[i, j].movePath = 8;
                                    valid.Add(Hex.ConvertMapXY(i, j));
                                }
                            }
                        }
                    }

                    // With any valid hex the move path map is built from the list and switched on;
                    // otherwise a message says there is no place.
                    if (valid.Count > 0)
                    {
                        MapManager.ChangeList(MapManager.MovePathMap, valid);
                        MovePathToggle.On();
                    }
                    else
                    {
                        MessageManager.SendGUIMessage("No valid location to deploy unit");
                    }
                }
            }
        }
    }

    /// **
    /// <summary>
    /// Creates popup of options menu.
    /// </summary>
    private void PlayerUIOptions()
    {
        // Options panel: Options.Display draws the general settings, and in games against the AI
        // two buttons cycle the AI's experience and effectiveness bonus, wrapping to the first
        // entry after the last. Example: ExperienceBonus 10 shows Übermensch; a click makes it 11,
        // equal to the 11 entries, so it returns to 0.
        float x = 600f;
        float y = dataBoxY + 75f;

        GUIBackgroundLarge(OverlayOptions);
        Options panel = new Options();
        panel.Display(20, y);

        GUIContent[] bonusContent = new GUIContent[11];
        GUIContent[] bonusContent2 = new GUIContent[5];

        bonusContent[0] = new GUIContent("Green", "Untrained -10%");
        bonusContent[1] = new GUIContent("Historical", "Historical +0%");
        bonusContent[2] = new GUIContent("Trained", "Slight bonus +3%");
        bonusContent[3] = new GUIContent("Experienced", "Small bonus +6%");
        bonusContent[4] = new GUIContent("Veteran", "Moderate bonus +9%");
        bonusContent[5] = new GUIContent("Seasoned", "Good bonus +12%");
        bonusContent[6] = new GUIContent("Tough", "Superior bonus +15%");
        bonusContent[7] = new GUIContent("Crack", "Excellent units +18%");
        bonusContent[8] = new GUIContent("Elite", "Elite units +21%");
        bonusContent[9] = new GUIContent("Loyal Elite", "Fanatical elite units +24%");
        bonusContent[10] = new GUIContent("Übermensch", "Unstoppable units are +30%");
        bonusContent2[0] = new GUIContent("Inept", "Opponent supply logistics will be weaker -5%");
        bonusContent2[1] = new GUIContent("Historical", "Opponent supply logistics will be historical +0%");
        bonusContent2[2] = new GUIContent("Good", "Opponent supply logistics will be improved +3%");
        bonusContent2[3] = new GUIContent("Excellent", "Opponent supply logistics will be efficient +6%");
        bonusContent2[4] = new GUIContent("Optimal", "Opponent supply logistics will be optimal +10%");

        if (Game.IsVsAI())
        {
            GUI.Box(new Rect(x - 50f, y - 30, 250, 16f), "<b>Change Current A.I. Settings</b>");
            GUI.Box(new Rect(x, y, 100, 32f), "Computer Bonus\nExperience", GUIX.StyleAlignBoxCenter(12));

            if (GUI.Button(new Rect(x, y + 36f, 100f, 25f), bonusContent[Game.M.ExperienceBonus], SuperStyle.Button100x25))
            {
                Game.M.ExperienceBonus++;

                if (Game.M.ExperienceBonus == bonusContent.Length)
                {
                    Game.M.ExperienceBonus = 0;
                }
            }
            GUI.Box(new Rect(x, y + 60, 100f, 32f), "Computer Bonus\nEffectiveness", GUIX.StyleAlignBoxCenter(12));

            // ProductionBonus indexes the five entries of bonusContent2, whose labels describe
            // effectiveness and supply logistics.
            if (GUI.Button(new Rect(x, y + 96, 100f, 25f), bonusContent2[Game.M.ProductionBonus], SuperStyle.Button100x25))
            {
                Game.M.ProductionBonus++;

                if (Game.M.ProductionBonus == bonusContent2.Length)
                {
                    Game.M.ProductionBonus = 0;
                }
            }
        }
    }

    /// **
    /// <summary>
    /// Saves current saved game to file name using dats.
    /// </summary>
    private void SaveGame()
    {
        // Save panel: play-by-email games upload to the server, write the local upload save and
        // return to the main menu; other games pick a file from fmsg and confirm through the
        // shared yesNoToggle dialog.
        GUIBackgroundSmallLeft(OverlaySaveGame);

        if (Game.IsPBEM())

        {
            GUI.Box(new Rect(100f, dataBoxY + 75, 200, 100f), "Click the button below to save the current PBEM++ game to the server. You can download the game later and continue your turn");

            if (GUI.Button(new Rect(150, dataBoxY + 200, 100, 25), "Save to PBEM", SuperStyle.Button100x25))
            {
                MenuMain.UploadPBEMGameSave(Game.M.PBEMInstanceID);
                Game.SaveGame("pbemUpload");
                QuitGameReset();
            }
        }
        else
        {
            // Draws the save file list; a pick sets fmsg.FileChosen and fmsg.fileName.
            fmsg.SelectFromDirectory(100f, dataBoxY + 75f, ref saveGameSelected, "Current Saved Games", true, false, true, SuperStyle.TextList);

            // yesNoToggle is shared with the War Panel confirm dialog. The menu-switch reset in
            // OnGUI and AllOn clear it when panels change.
            if (fmsg.FileChosen && !yesNoToggle)
            {
                yesNoToggle = true;
            }
        }

        if (!Game.IsPBEM() && yesNoToggle)
        {
            // 2 cancels and clears the pick; 1 saves under fmsg.fileName, reports it, reloads the
            // file list so the new save shows, and clears the pick.
            int subMenuFile = GUIX.ButtonDecisionYesNo(yesNoBackground[Game.M.moveOrderTurn], "Save to " + GUIX.GoldColor(fmsg.fileName));

            if (subMenuFile == 2)
            {
                yesNoToggle = false;
                fmsg.FileChosen = false;
            }

            if (subMenuFile == 1)
            {
                Selector.NewUpdate(0, 0);
                Game.SaveGame(fmsg.fileName);
                MessageManager.SendGUIMessage("Game Saved as " + fmsg.fileName);
                fmsg.FileChosen = false;
                fmsg.LoadDirectory(Game.DefaultSaveGamePath, "*" + Game.SaveGameExt);
                saveGameSelected = -1;
                fmsg.fileName = String.Empty;
                yesNoToggle = false;
            }
        }
    }

    /// **
    /// <summary>
    /// Selects the country from the action list of the current turn.
    /// </summary>
    /// <param name='x'>
    /// X.
    /// </param>
    /// <param name='y'>
    /// Y.
    /// </param>
    private void ActionCountryAutoSelector(float x, float y)
    {
        // Draws the highlight frame and then one flag button per action-list country, 35 px apart;
        // a click picks the country, moves the frame and scrolls both views to the top. Example:
        // at x 20 the third flag (i 2) sits at x 90, with the frame 2 px up and left of it.
        GUI.DrawTexture(new Rect(x + (flagHighlightPosition * 35) - 2f, y - 2f, flagHighlight.width, flagHighlight.height), flagHighlight);

        for (int i = 0; i < GameCycle.ActionList.Count; i++)
        {
            ShowFlag(x + (i * 35), y, GameCycle.ActionList[i]);

            if (GUI.Button(new Rect(x + (i * 35), y, flagW, flagH), String.Empty, clearFlagStyle))
            {
                selectedCountry = GameCycle.ActionList[i];
                flagHighlightPosition = i;
                scrollPosition = new Vector2(0f, 0f);
                scrollPositionCurrent = new Vector2(0f, 0f);
            }
        }
    }

    /// **
    /// <summary>
    /// Selects the actionlist of active countries
    /// </summary>
    private void ActiveCountryAutoSelector(float x, float y)
    {
        // Same as the action-list selector but over ActiveList, storing selectedActiveCountry and
        // showing its name after the last flag; it shares flagHighlightPosition with the other
        // selectors.
        GUI.DrawTexture(new Rect(x + (flagHighlightPosition * 35) - 2f, y - 2f, flagHighlight.width, flagHighlight.height), flagHighlight);

        for (int i = 0; i < GameCycle.ActiveList.Count; i++)
        {
            ShowFlag(x + (i * 35), y, GameCycle.ActiveList[i]);

            if (GUI.Button(new Rect(x + (i * 35), y, flagW, flagH), string.Empty, clearFlagStyle))
            {
                selectedActiveCountry = GameCycle.ActiveList[i];
                flagHighlightPosition = i;
                scrollPosition = new Vector2(0f, 0f);
                scrollPositionCurrent = new Vector2(0f, 0f);
            }
        }
        GUI.Box(new Rect(x + (GameCycle.ActiveList.Count * 35), y, 100, 25f), Game.M.country[selectedActiveCountry].name);
    }

    /// **
    /// <summary>
    /// Selects the country from the action list of major countries
    /// </summary>
    private void ActionCountryAutoSelectorMajor(float x, float y)
    {
        // Same over ActionListMajor, so flagHighlightPosition then counts positions in that list.
        GUI.DrawTexture(new Rect(x + (flagHighlightPosition * 35) - 2f, y - 2f, flagHighlight.width, flagHighlight.height), flagHighlight);

        for (int i = 0; i < GameCycle.ActionListMajor.Count; i++)
        {
            ShowFlag(x + (i * 35), y, GameCycle.ActionListMajor[i]);

            if (GUI.Button(new Rect(x + (i * 35), y, flagW, flagH), string.Empty, clearFlagStyle))
            {
                selectedCountry = GameCycle.ActionListMajor[i];
                flagHighlightPosition = i;
                scrollPosition = new Vector2(0f, 0f);
                scrollPositionCurrent = new Vector2(0f, 0f);
            }
        }
    }

    /// **
    /// <summary>
    /// Selects the country from the action list from major coutnries other than the selected country
    /// </summary>
    private void ActionCountryAutoSelectorAllied(float x, float y)
    {
        // Recipient flags: each action-list country except selectedCountry, 35 px apart, with ac
        // as the drawn index. The highlight index is taken from ac when the recipient is reached,
        // before ac counts it, so it matches the drawn spot; nothing is drawn while no recipient
        // is set.
        int ac = 0;

        if (selectedCountryAllied > -1)
        {
            for (int i = 0; i < GameCycle.ActionList.Count; i++)
            {
                if (selectedCountryAllied == GameCycle.ActionList[i])
                {
                    flagHighlightPositionAllied = ac;
                }

                if (GameCycle.ActionList[i] != selectedCountry)
                {
                    ShowFlag(x + (ac * 35), y, GameCycle.ActionList[i]);

                    if (GUI.Button(new Rect(x + (ac * 35), y, flagW, flagH), string.Empty, clearFlagStyle))
                    {
                        selectedCountryAllied = GameCycle.ActionList[i];
                        scrollPosition = new Vector2(0f, 0f);
                        scrollPositionCurrent = new Vector2(0f, 0f);
                    }
                    ac++;
                }
            }
            GUI.DrawTexture(new Rect(x + (flagHighlightPositionAllied * 35) - 2f, y - 2f, flagHighlight.width, flagHighlight.height), flagHighlight);
        }
    }

    /// **
    /// This is the small background with the title above there that is rather left by the flag side and menu. Called manyway in game menu.
    /// It has a colored background that changes to what country you are on.
    /// </summary>
    private bool GUIBackgroundSmallLeft(String textInput)
    {
        // Titled background in smallBkg; the close button sits 38 px in from the right edge of the
        // left-side texture, and a click runs AllOn and returns true.
        GUIX.BackgroundWithTitle(smallBkg, textInput, 20, GUIX.BackGroundImage(GUI.skin.label, backgroundLeftSide[Game.M.moveOrderTurn]));
        if (GUIX.CloseButton((float)(backgroundLeftSide[Game.M.moveOrderTurn].width - 38), dataBoxY + 10f, ref gameController))
        {
            AllOn();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Side banner and overlay drawn in largeBkg; CloseButton gets gameController by reference, and
    /// a click runs AllOn and returns true.
    /// </summary>
    private bool GUIBackgroundLarge(Texture2D overlay)
    {
        GUI.DrawTexture(largeBkg, backgroundBanner[Game.M.moveOrderTurn]);
        GUI.DrawTexture(largeBkg, overlay);
        if (GUIX.CloseButton(dataBoxW - 38f, dataBoxY + 10f, ref gameController))
        {
            AllOn();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Turn report version placed at 100,100 with the close button at 862,113.
    /// </summary>
    private bool GUIBackgroundLargeLeftCenter(Texture2D overlay)
    {
        GUI.DrawTexture(new Rect(100, 100, backgroundBanner[Game.M.moveOrderTurn].width, backgroundBanner[Game.M.moveOrderTurn].height), backgroundBanner[Game.M.moveOrderTurn]);
        GUI.DrawTexture(new Rect(100, 100, backgroundBanner[Game.M.moveOrderTurn].width, backgroundBanner[Game.M.moveOrderTurn].height), overlay);
        if (GUIX.CloseButton(862f, 113f, ref gameController))
        {
            AllOn();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Small version: banner and overlay drawn in smallBkg with the close button inside the
    /// left-side texture's width.
    /// </summary>
    private bool GUIBackgroundSmallLeft(Texture2D overlay)
    {
        GUI.DrawTexture(smallBkg, backgroundBanner[Game.M.moveOrderTurn]);
        GUI.DrawTexture(smallBkg, overlay);

        if (GUIX.CloseButton((float)(backgroundLeftSide[Game.M.moveOrderTurn].width - 38), dataBoxY + 10f, ref gameController))
        {
            AllOn();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Titled background at a given position; this CloseButton call gets no gameController
    /// reference, and a click runs AllOn and returns true.
    /// </summary>
    private bool GUIBackgroundSmall(float x, float y, String textInput)
    {
        GUIX.BackgroundWithTitle(new Rect(x, y, backgroundLeftSide[Game.M.moveOrderTurn].width, backgroundLeftSide[Game.M.moveOrderTurn].height), textInput, 16,
                                 GUIX.BackGroundImage(GUI.skin.label, backgroundLeftSide[Game.M.moveOrderTurn]));

        if (GUIX.CloseButton(x + backgroundLeftSide[Game.M.moveOrderTurn].width - 38f, y + 10f))
        {
            AllOn();
            return true;
        }
        return false;
    }

    /// **
    /// Turns the map and ui back on and other code is for resetting things between menu shifts.
    /// <summary>
    /// Closes any open panel, clears the selection and turns the map back on.
    /// </summary>
    private void AllOn()
    {
        // Closes the open panel and clears shared state: selector helpers, combat preview, tab and
        // save picks, the confirm flag, scroll, and two panel help toggles; the map comes back on
        // and gameController becomes -1.
        Selector.ShowGeneralReplaceOff();
        SelectorIndicator.Clear();
        Combat.Reset();
        tempSelect = 0;
        MapOn();
        yesNoToggle = false;
        gameController = -1;
        Selector.NullUpdate();
        // Input.ResetInputAxes clears key and button state for the rest of the frame, so the key
        // or click that closed the panel does not also act on the map.
        Input.ResetInputAxes();
        saveGameSelected = -1;
        scrollPosition = new Vector2(0f, 0f);
        newMenuItem = true;
        panelHelpToggleProduction = false;
        panelHelpToggleConvoys = false;
    }

    /// **
    /// <summary>
    /// Counts the active countries into activeCountries.
    /// </summary>
    private void ActiveCountryCounter()
    {
        // Counts active countries from index 1 into activeCountries; the War Panel uses it for its
        // scroll height.
        activeCountries = 0;

        for (int i = 1; i < Game.M.maxCountries; i++)
        {
            if (Game.M.country[i].active)
            {
                activeCountries++;
            }
        }
    }

    /// **
    /// <summary>
    /// Updates the map units.
    /// </summary>
    private void UpdateMapUnits()
    {
        // Calls UpdateUnits on every hex, needed after units visibility changes.
        for (int i = 0; i < Game.M.mapWidth; i++)
        {
            for (int j = 0; j < Game.M.mapHeight; j++)
            {
                Game.M.map[i, j].UpdateUnits();
            }
        }
    }

    /// **
    /// Draw flags and select flag
    /// <summary>
    /// Shows the flag.
    /// </summary>
    private void ShowFlag(float x, float y, int country)
    {
        // Draws an empty box carrying the name tooltip, then the country's cell of flagTile using
        // the UV rectangle from ShowFlagTableSetup.
        Rect butt = new Rect(x, y, 25, 17);
        GUI.Box(butt, AnyGC(string.Empty, Game.M.country[country].name));
        GUI.DrawTextureWithTexCoords(butt, flagTile, new Rect(tileULeft[country], tileVBottom[country], tileUVSizeHorizontal, tileUVSizeVertical));
    }

    /// <summary>
    /// Same drawing as ShowFlag but with a clear button, returning whether it was clicked.
    /// </summary>
    private bool ShowFlagButtonReports(float x, float y, int country)
    {
        bool check = false;
        Rect butt = new Rect(x, y, 25, 17);
        check = GUI.Button(butt, AnyGC(string.Empty, Game.M.country[country].name), clearFlagStyle);
        GUI.DrawTextureWithTexCoords(butt, flagTile, new Rect(tileULeft[country], tileVBottom[country], tileUVSizeHorizontal, tileUVSizeVertical));
        return check;
    }

    /// <summary>
    /// Flag button that moves the camera to the country's capital.
    /// </summary>
    private void ShowFlagButton(float x, float y, int country)
    {
        Rect butt = new Rect(x, y, 25, 17);

        if (GUI.Button(butt, AnyGC(string.Empty, Game.M.country[country].name), clearFlagStyle))
        {
            Mouse.MoveCameraTo(Game.M.country[country].Capitol.x, Game.M.country[country].Capitol.y);
        }
        GUI.DrawTextureWithTexCoords(butt, flagTile, new Rect(tileULeft[country], tileVBottom[country], tileUVSizeHorizontal, tileUVSizeVertical));
    }

    /// <summary>
    /// Splits the sheet into cells of flagW by flagH; country i takes column i % columns and row i
    /// / columns. Unity texture coordinates start at the bottom-left, so row 0 is the bottom of the
    /// sheet. Example: a 250 by 170 sheet gives 10 by 10 cells of 0.1 each, and country 23 gets u
    /// 0.3, v 0.2.
    /// </summary>
    private void ShowFlagTableSetup()
    {
        int flagCountX = flagTile.width / flagW;
        int flagCountY = flagTile.height / flagH;
        tileUVSizeVertical = 1.0f / flagCountY;
        tileUVSizeHorizontal = 1.0f / flagCountX;
        tileULeft = new float[Game.M.maxCountries];
        tileVBottom = new float[Game.M.maxCountries];

        for (int i = 0; i < tileULeft.Length; i++)
        {
            tileULeft[i] = (float)(i % flagCountX) / (float)flagCountX;
            tileVBottom[i] = (float)(i / flagCountX) / (float)flagCountY;
        }
    }

    /// **
    /// Map functions
    /// <summary>
    /// Turns the map and the menu off and puts the selector on hex 0,0.
    /// </summary>
    public static void UIOff()
    {
        // Hides the bar and the map and moves the selector to 0,0; used while a turn is being
        // processed.
        mapOnOff = false;
        menuOnOff = false;
        Selector.X = 0;
        Selector.Y = 0;
    }

    /// **
    /// <summary>
    /// Turns the map and the menu on.
    /// </summary>
    public static void UIOn()
    {
        // Shows the bar and the map again.
        mapOnOff = true;
        menuOnOff = true;
    }

    /// **
    /// <summary>
    /// Turns the map off; the menu is left as it is.
    /// </summary>
    public static void MapOff()
    {
        // Only the map flag changes; the top bar stays as it is.
        mapOnOff = false;
    }

    /// **
    /// <summary>
    /// Turns the map on; the menu is left as it is.
    /// </summary>
    public static void MapOn()
    {
        // Only the map flag changes; the top bar stays as it is.
        mapOnOff = true;
    }

    /// <summary>
    /// Read by other classes to know whether the map should react.
    /// </summary>
    public static bool IsMapOn()
    {
        return mapOnOff;
    }

    /// <summary>
    /// Read by other classes to know whether the top bar is shown.
    /// </summary>
    public static bool IsMenuOn()
    {
        return menuOnOff;
    }

    /// <summary>
    /// Help overlay drawn at a fixed spot in every panel that offers one.
    /// </summary>
    private void PanelHelp(string text)
    {
        GUI.Box(new Rect(200f, dataBoxY + 147f, 400f, 125f), text, SuperStyle.PanelHelp);
    }

    /// <summary>
    /// Signature of every panel drawer stored in menuItem.
    /// </summary>
    private delegate void MenuItem();

    /// <summary>
    /// One row of the Units and Headquarters reports: the unit, its map location, and whether it is
    /// carried inside a naval group.
    /// </summary>
    private struct UnitOrder
    {
        public Unit u;

        public Hex.MapXY l;

        public bool isEmbarked;
    }
}
