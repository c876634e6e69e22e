/*
 * Draws the special-operations panel for the friendly land, air or naval unit stack under the map
 * selector, and carries out the actions its buttons trigger. Start builds every GUIContent once
 * from the inspector textures. OnGUI then redraws each frame, reading and writing unit state
 * directly in Game.M.map at Selector.X, Selector.Y, and Update adds number-key shortcuts for air
 * and carrier missions. The button handlers (embark, supply truck, oiler, beachhead, air resupply,
 * air offensive, area repair and anti-air rail) spend resources in Game.M.country, then call the
 * hex's Update...On methods and Selector refreshes so the map and selection show the change. Most
 * handlers clear UndoMove first, while the embark handlers record an undo entry; the static flags
 * StrategicRailMove and Invade are set here for other code to read.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpecialOperations : MonoBehaviour {
    /// <summary>
    /// Layout constants in pixels for the panel, from which every rect below is built; for example
    /// startX5 + 63 puts the rail, beachhead and garrison buttons at x = 228.
    /// </summary>
    private const int buttonW = 30;
    private const int buttonH = 30;
    private const int startX = 5;
    private const int startX2 = 45;
    private const int startX3 = 85;
    private const int startX4 = 125;
    private const int startX5 = 165;
    private const int startX5a = 410;
    private const int startX5b = 440;
    private const int startY = 60;
    private const int startY2 = 100;
    /// <summary>
    /// Text row 30 pixels below the first button row, that is y = 90.
    /// </summary>
    private const int startYText = startY + 30;
    public GUISkin soSkin;
    /// <summary>
    /// Scratch content shared by both AnyGC helpers and by the tooltip call at the end of OnGUI;
    /// each of those calls overwrites it.
    /// </summary>
    private GUIContent anyGC;
    /// <summary>
    /// Mode toggle slot at (5, 60), 40 by 30; the land, air and naval panels each draw their mode
    /// toggle in this same slot.
    /// </summary>
    private Rect modeRect = new Rect(startX, startY, buttonW + 10, buttonH);

    public Texture2D oilStockpile;
    private GUIContent oilSupplyContent;
    /// <summary>
    /// Oil stockpile icon at x = 65; its text box sits at x = 103 (startX + 60 + 38), 125 wide and
    /// 5 pixels lower so the number lines up with the icon.
    /// </summary>
    private Rect oilSupplyRect = new Rect(startX + 60, startY, buttonW + 10, buttonH);
    private Rect oilSupplyTextRect = new Rect(startX + 60 + 38, startY + 5, buttonW * 4 + 5, buttonH);

    private GUIContent navalModeContentOff;
    private GUIContent navalModeContentOn;
    public Texture2D navalModeImageOn;
    public Texture2D navalModeImageOff;

    private GUIContent airModeContentOff;
    private GUIContent airModeContentOn;
    public Texture2D airModeImageOn;
    public Texture2D airModeImageOff;

    private GUIContent landModeContentOff;
    private GUIContent landModeContentOn;
    public Texture2D landModeImageOn;
    public Texture2D landModeImageOff;

    private GUIContent garrisonContentOn;
    private GUIContent garrisonContentOff;
    public Texture2D garrisonOn;
    public Texture2D garrisonOff;

    private GUIContent moveInvadeContent;
    public Texture2D moveInvadeImage;

    private GUIContent replacementContentOff;
    private GUIContent replacementContentOn;
    public Texture2D replacementImageOff;
    public Texture2D replacementImageOn;
    /// <summary>
    /// Repair/upgrade toggle on the second row at y = 60 + 30 + 10 = 100, directly below the mode
    /// toggle.
    /// </summary>
    private Rect ReplacementRect = new Rect(startX, startY + buttonH + 10, buttonW + 10, buttonH);

    /// <summary>
    /// Four-cell mission grid 140 pixels wide starting at x = 180, so each mission choice gets
    /// about 35 pixels; air groups and carrier fleets both use it.
    /// </summary>
    private Rect airMissionRect = new Rect(startX + 175, startY, buttonW * 4 + 20, buttonH + 5);
    /// <summary>
    /// Index 0 to 3 matches the mission number stored on the unit and the 1 to 4 hotkeys handled in
    /// Update.
    /// </summary>
    private GUIContent[] airMissionContent = new GUIContent[4];
    public Texture2D[] airMissionImage = new Texture2D[4];

    /// <summary>
    /// Index 0 is the oiler resupply button and index 1 the beachhead supply button, built in Start
    /// from navalMissionImage entries 1 and 2.
    /// </summary>
    private GUIContent[] navalMissionContent = new GUIContent[2];
    public Texture2D[] navalMissionImage = new Texture2D[3];

    public Texture2D[] landImage = new Texture2D[5];
    /// <summary>
    /// Airlift button at x = 150, with the country's available air transport count beside it at x =
    /// 188.
    /// </summary>
    private Rect airSupplyRect = new Rect(startX + 145, startY, buttonW, buttonH);
    private Rect airSupplyRectText = new Rect(startX2 + 143, startY + 5, buttonW + 10, buttonH);
    /// <summary>
    /// HQ-only buttons in one row: air offensive at x = 230, repair on at 260, repair off at 290.
    /// </summary>
    private Rect airOffensiveRect = new Rect(startX3 + 145, startY, buttonW, buttonH);
    private Rect HQRepairOnRect = new Rect(startX3 + 145 + buttonW, startY, buttonW, buttonH);
    private Rect HQRepairOffRect = new Rect(startX3 + 145 + buttonW * 2, startY, buttonW, buttonH);

    /// <summary>
    /// Embark button at (65, 100), with the available transport count beside it at x = 103.
    /// </summary>
    private Rect embarkRect = new Rect(startX2 + 20, startY2, buttonW, buttonH);
    private Rect embarkRectText = new Rect(startX3 + 18, startY2 + 3, buttonW + 10, buttonH - 10);

    /// <summary>
    /// Invasion/disembark toggle, drawn only by the naval panel, in nearly the same spot as the
    /// embark button.
    /// </summary>
    private Rect amphibRect = new Rect(startX2 + 18, startY2, buttonW + 10, buttonH);

    /// <summary>
    /// navalResupplyRect and truckResupplyRect have identical coordinates (150, 100), so the naval
    /// oiler button and the land/air truck button take the same slot in their own panels.
    /// </summary>
    private Rect navalResupplyRect = new Rect(startX4 + 25, startY2, buttonW, buttonH);
    private Rect navalResupplyRectText = new Rect(startX5 + 23, startY2 + 3, buttonW + 10, buttonH - 10);

    private Rect truckResupplyRect = new Rect(startX4 + 25, startY2, buttonW, buttonH);
    private Rect truckResupplyRectText = new Rect(startX5 + 23, startY2 + 3, buttonW + 10, buttonH - 10);

    /// <summary>
    /// The beachhead (naval) and rail (land/air) buttons share x = 228 on the second row; the
    /// garrison button uses the same x on the first row.
    /// </summary>
    private Rect beachheadRect = new Rect(startX5 + 63, startY2, buttonW, buttonH);
    private Rect beachheadRectText = new Rect(startX5 + 101, startY2 + 3, buttonW + 10, buttonH - 10);

    private Rect railRect = new Rect(startX5 + 63, startY2, buttonW, buttonH);
    private Rect railRectText = new Rect(startX5 + 96, startY2 + 3, buttonW + 10, buttonH - 10);
    /// <summary>
    /// Anti-air rail button at x = 290 on the second row, shown only on a fully supplied hex that
    /// holds guns.
    /// </summary>
    private Rect railAARect = new Rect(startX5 + 125, startY2, buttonW, buttonH);
    private Rect garrisonRect = new Rect(startX5 + 63, startY, buttonW, buttonH);

    /// <summary>
    /// Land panel icons and tooltips: 0 embark, 1 airlift, 2 truck supply, 3 rail move, 4 air
    /// offensive, 5 and 6 HQ repair on and off, 7 embark after a partial move.
    /// </summary>
    private GUIContent[] strategicOptions = new GUIContent[8];
    /// <summary>
    /// Both overloads build a fresh GUIContent, keep it in anyGC and return it.
    /// </summary>
    private GUIContent AnyGC(string text, string tooltipText) {
        anyGC = new GUIContent(text, tooltipText);
        return anyGC;
    }
    private GUIContent AnyGC(Texture2D image, string tooltipText) {
        anyGC = new GUIContent(image, tooltipText);
        return anyGC;
    }
    /// <summary>
    /// These four helpers pick the on or off variant of a toggle's content from the unit's current
    /// flag, so the icon always matches the present state.
    /// </summary>
    private GUIContent NavalModeContent(bool mode) {
        return mode ? navalModeContentOn : navalModeContentOff;
    }
    private GUIContent AirModeContent(bool mode) {
        return mode ? airModeContentOn : airModeContentOff;
    }
    private GUIContent LandModeContent(bool mode) {
        return mode ? landModeContentOn : landModeContentOff;
    }
    private GUIContent ReinforcementContent(bool fixit) {
        return fixit ? replacementContentOn : replacementContentOff;
    }
    /// <summary>
    /// Clears the invasion flag so the naval panel's invade toggle starts off; that toggle writes
    /// this same static field through its ref argument.
    /// </summary>
    public static void MoveReset() {
        Invade = false;
    }
    // Tanker Missions
    public static bool TankerResupply = false;
    // Unit Move Rail
    public static bool StrategicRailMove = false;
    // Naval Option
    public static bool Invade = false;
    // Air Mode
    private static int airModeLast = 0;

    /// <summary>
    /// OnGUI reads all of these fields and arrays every pass, so the contents are built here once
    /// rather than every frame; the texture arrays come from the inspector.
    /// </summary>
    void Start() {
        strategicOptions[0] = new GUIContent(landImage[0], "Embark Full Operation Points");
        strategicOptions[1] = new GUIContent(landImage[1], "Airlift Supplies");
        strategicOptions[2] = new GUIContent(landImage[2], "Use Truck Supply");
        strategicOptions[3] = new GUIContent(landImage[3], "Rail Move");
        strategicOptions[4] = new GUIContent(landImage[4], "Call Tactical Air Offensive");
        strategicOptions[5] = new GUIContent(replacementImageOn, "Repair/upgrade enabled within command range");
        strategicOptions[6] = new GUIContent(replacementImageOff, "Repair/upgrade disabled within command range");
        // Index 7 has a different image and tooltip from index 0 and is drawn in the same slot. It
        // warns that a unit that has already moved embarks with zero operation points, which
        // EmbarkLand applies by zeroing the fleet's points.
        strategicOptions[7] = new GUIContent(landImage[5], "Embark <b>ZERO</b> operation points due to partial land move");


        landModeContentOn = new GUIContent(landModeImageOn, " Hold ");
        landModeContentOff = new GUIContent(landModeImageOff, " Defend");
        garrisonContentOn = new GUIContent(garrisonOn, "Garrison Status, set to Active");
        garrisonContentOff = new GUIContent(garrisonOff, "Active Status, set to Garrison");

        navalModeContentOn = new GUIContent(navalModeImageOn, "Raider");
        navalModeContentOff = new GUIContent(navalModeImageOff, "Fleet");

        navalMissionContent[0] = new GUIContent(navalMissionImage[1], "Use Oiler Resupply");
        navalMissionContent[1] = new GUIContent(navalMissionImage[2], "Supply Beachhead");

        airModeContentOn = new GUIContent(airModeImageOn, "Full Support");
        airModeContentOff = new GUIContent(airModeImageOff, "Mission Only");

        // Each tooltip shows the hotkey number, which is the stored mission index plus one.
        airMissionContent[0] = new GUIContent(airMissionImage[0], "Bomb Naval <b>1</b>");
        airMissionContent[1] = new GUIContent(airMissionImage[1], "Bomb Armies <b>2</b>");
        airMissionContent[2] = new GUIContent(airMissionImage[2], "Bomb Airfield <b>3</b>");
        airMissionContent[3] = new GUIContent(airMissionImage[3], "Bomb Strategic <b>4</b>");

        moveInvadeContent = new GUIContent(moveInvadeImage, "Show Invasion/Disembark Hexes");

        replacementContentOff = new GUIContent(replacementImageOff, "Repair/Upgrade Off");
        replacementContentOn = new GUIContent(replacementImageOn, "Repair/Upgrade On");
        oilSupplyContent = new GUIContent(oilStockpile, "Oil Stockpile");
        railAAContent = new GUIContent(railAAImage, "Redeploy anti-air guns");
    }
    /// <summary>
    /// Releasing 1 to 4 on the top row or keypad sets the selected air group's or carrier fleet's
    /// mission to 0 to 3. The next OnGUI pass sees that the mission differs from airModeLast and
    /// re-marks the attack hexes.
    /// </summary>
    void Update() {
        if (Selector.OnAir && (Game.M.map[Selector.X, Selector.Y].HasFriendlyAir())) {
            if (Input.GetKeyUp(KeyCode.Alpha1) || Input.GetKeyUp(KeyCode.Keypad1))
                Game.M.map[Selector.X, Selector.Y].air.mission = 0;
            if (Input.GetKeyUp(KeyCode.Alpha2) || Input.GetKeyUp(KeyCode.Keypad2))
                Game.M.map[Selector.X, Selector.Y].air.mission = 1;
            if (Input.GetKeyUp(KeyCode.Alpha3) || Input.GetKeyUp(KeyCode.Keypad3))
                Game.M.map[Selector.X, Selector.Y].air.mission = 2;
            if (Input.GetKeyUp(KeyCode.Alpha4) || Input.GetKeyUp(KeyCode.Keypad4))
                Game.M.map[Selector.X, Selector.Y].air.mission = 3;
        }
        // Only carrier fleets have missions here; for any other fleet the keys do nothing.
        if (Selector.OnNaval && (Game.M.map[Selector.X, Selector.Y].naval.IsCarrierFleet())) {
            if (Input.GetKeyUp(KeyCode.Alpha1) || Input.GetKeyUp(KeyCode.Keypad1))
                Game.M.map[Selector.X, Selector.Y].naval.mission = 0;
            if (Input.GetKeyUp(KeyCode.Alpha2) || Input.GetKeyUp(KeyCode.Keypad2))
                Game.M.map[Selector.X, Selector.Y].naval.mission = 1;
            if (Input.GetKeyUp(KeyCode.Alpha3) || Input.GetKeyUp(KeyCode.Keypad3))
                Game.M.map[Selector.X, Selector.Y].naval.mission = 2;
            if (Input.GetKeyUp(KeyCode.Alpha4) || Input.GetKeyUp(KeyCode.Keypad4))
                Game.M.map[Selector.X, Selector.Y].naval.mission = 3;
        }
    }
    /// <summary>
    /// Redraws the panel on every GUI event while the map is shown. GUI.Button returns true only on
    /// the event that completes a click, so each handler runs once per click. Options that are
    /// unavailable are drawn as a Box or Label with the same icon, so the layout does not shift.
    /// </summary>
    void OnGUI() {

        GUI.skin = soSkin;
        if (GameMenu.IsMapOn()) {
            // The matrix is set for the game menu before anything is drawn and cleared at the end
            // of the pass.
            UIMatrix uiMatrix = new UIMatrix();
            uiMatrix.SetGameMenu();
            // Land Operations
            GUI.depth = 6;
            // Land panel: shown only when the selector is on the land layer of a hex that holds a
            // friendly land unit. Every count shown comes from the unit owner's country record.
            if (Selector.OnLand && (Game.M.map[Selector.X, Selector.Y].HasFriendlyLand())) {
                GUI.Box(new Rect(oilSupplyRect), oilSupplyContent);
                GUI.Box(oilSupplyTextRect, Game.M.country[Game.M.map[Selector.X, Selector.Y].land.owner].OPSavedTextUnit());
                // The air offensive and area repair buttons appear only for headquarters units.
                if (Game.M.map[Selector.X, Selector.Y].land.IsHQ()) {
                    if (GUI.Button(airOffensiveRect, strategicOptions[4], SuperStyle.Button30x30)) {
                        CallAirOffensive();
                    }
                    if (GUI.Button(HQRepairOnRect, strategicOptions[5], SuperStyle.Button30x30)) {
                        SetRepairOnHQ();
                    }
                    if (GUI.Button(HQRepairOffRect, strategicOptions[6], SuperStyle.Button30x30)) {
                        SetRepairOffHQ();
                    }
                }
                // Anti-air guns can be sent by rail only from a hex at the maximum supply level
                // that holds at least one gun.
                if (Game.M.map[Selector.X, Selector.Y].supply.level == Supply.MaxSupplyLevel && Game.M.map[Selector.X, Selector.Y].aa > 0) {
                    if (GUI.Button(railAARect, railAAContent, SuperStyle.Button30x30)) {
                        RailAAToQueue();
                    }
                }
                // Selector.AirResupply is the gate. UseAirResupply clears it after one attempt,
                // whether the drop succeeds or fails.
                if (Selector.AirResupply) {
                    if (GUI.Button(airSupplyRect, strategicOptions[1], SuperStyle.Button30x30)) {
                        UseAirResupply();
                    }
                } else {
                    GUI.Box(airSupplyRect, strategicOptions[1]);
                }
                GUI.Box(airSupplyRectText, Game.M.country[Game.M.map[Selector.X, Selector.Y].land.owner].AvailableAirTransports.ToString());
                if (Selector.LorryResupplyLand) {
                    if (GUI.Button(truckResupplyRect, strategicOptions[2], SuperStyle.Button30x30)) {
                        UseSupplyTruckLand();
                    }
                } else {
                    GUI.Box(truckResupplyRect, strategicOptions[2]);
                }
                GUI.Box(truckResupplyRectText, Game.M.country[Game.M.map[Selector.X, Selector.Y].land.owner].lorries.ToString());
               
                // Turning on rail mode sets the static flag, drops the current path and recomputes
                // the reachable area, so the next path the player builds uses rail movement.
                if (Selector.StrategicLandMoveCapable) {
                    if (GUI.Button(railRect, strategicOptions[3], SuperStyle.Button30x30)) {
                        StrategicRailMove = true;
                        Selector.ClearMovePath();
                        Selector.ValidateMoveArea();
                    }
                } else {
                    GUI.Label(railRect, strategicOptions[3]);
                }
                GUI.Box(railRectText, Game.M.country[Game.M.map[Selector.X, Selector.Y].land.owner].AvailableRail.ToString());
                // The old flag is read, the toggle writes the new one back, and the two are
                // compared. UpdateLandOn therefore runs only on a pass where the player actually
                // flipped the mode, not on every repaint.
                bool land = Game.M.map[Selector.X, Selector.Y].land.mode;
                Game.M.map[Selector.X, Selector.Y].land.mode = GUI.Toggle(modeRect, Game.M.map[Selector.X, Selector.Y].land.mode, LandModeContent(Game.M.map[Selector.X, Selector.Y].land.mode), SuperStyle.ToggleLit);
                if (land != Game.M.map[Selector.X, Selector.Y].land.mode) {
                    Game.M.map[Selector.X, Selector.Y].UpdateLandOn();
                }

                land = Game.M.map[Selector.X, Selector.Y].land.ReplacementLevel;
                Game.M.map[Selector.X, Selector.Y].land.ReplacementLevel = GUI.Toggle(ReplacementRect, Game.M.map[Selector.X, Selector.Y].land.ReplacementLevel, ReinforcementContent(Game.M.map[Selector.X, Selector.Y].land.ReplacementLevel));
                // While repair is off, PriorityOff runs on every pass, not only on the pass where
                // the toggle changes; the old value saved in land is still used to detect a change
                // for the refresh below.
                if (!Game.M.map[Selector.X, Selector.Y].land.ReplacementLevel) {
                    Game.M.map[Selector.X, Selector.Y].land.PriorityOff();
                }
                if (land != Game.M.map[Selector.X, Selector.Y].land.ReplacementLevel) {
                    Game.M.map[Selector.X, Selector.Y].UpdateLandOn();
                }
                GUI.Box(embarkRectText, Game.M.country[Game.M.map[Selector.X, Selector.Y].land.owner].AvailableTransports.ToString());
                // A unit that has not moved embarks with full operation points (option 0), while
                // one that has moved shows option 7. Both buttons call EmbarkLand, which zeroes
                // the fleet's points in the moved case.
                if (Selector.EmbarkCapable) {
                    if (!Game.M.map[Selector.X, Selector.Y].land.HasMoved()) {
                        if (GUI.Button(embarkRect, strategicOptions[0], SuperStyle.Button30x30)) {
                            EmbarkLand();
                        }
                    } else {
                        if (GUI.Button(embarkRect, strategicOptions[7], SuperStyle.Button30x30)) {
                            EmbarkLand();
                        }
                    }
                } else {
                    GUI.Label(embarkRect, strategicOptions[0]);
                }
                // Switching garrison status needs a unit kind that can garrison, an unmoved unit
                // and a hex in range of a supply source; otherwise the current status is only
                // shown as a label.
                if ((Selector.OnLand && Kind.CanGarrison(Game.M.map[Selector.X, Selector.Y].land.kind))) {
                    if (!Game.M.map[Selector.X, Selector.Y].land.HasMoved() && Game.M.map[Selector.X, Selector.Y].supply.IsInSupplySourceRange()) {
                        if (Game.M.map[Selector.X, Selector.Y].land.IsGarrisonStatus()) {
                            if (GUI.Button(garrisonRect, garrisonContentOn, SuperStyle.Button30x30)) {
                                // Leaving garrison first needs logistics of LogisticsCost divided
                                // by garrisonLogisticsSaved, then saved production of
                                // repairCostPerStrength times health times garrisonLorryMultiple
                                // percent. Example: a cost of 2 per strength, health 10 and a
                                // multiple of 50 need 2 x 10 x 50 / 100 = 10 PPSaved.
                                if (Game.M.country[Game.M.map[Selector.X, Selector.Y].land.owner].HasAvailableLogistics(Game.M.map[Selector.X, Selector.Y].land.LogisticsCost / Game.M.garrisonLogisticsSaved)) {
                                    float lorriesForLandUnitConversion = Game.M.map[Selector.X, Selector.Y].land.repairCostPerStrength * Game.M.map[Selector.X, Selector.Y].land.health;
                                    if (Game.M.country[Game.M.map[Selector.X, Selector.Y].land.owner].PPSaved >= lorriesForLandUnitConversion * Game.M.garrisonLorryMultiple / 100f) {
                                        Game.M.map[Selector.X, Selector.Y].land.GarrisonOff();
                                        Game.M.map[Selector.X, Selector.Y].UpdateLandOn();
                                        Selector.NewUpdateSameUnit();
                                        UndoMove.Clear();
                                        // Returns at once after the status change, so nothing else
                                        // in this OnGUI pass runs, including the tooltip and
                                        // uiMatrix.Clear.
                                        return;
                                    } else {
                                        MessageManager.SendGUIMessage("Not enough saved production to convert to normal operations.");
                                    }
                                } else {
                                    MessageManager.SendGUIMessage("Not enough logistics to convert to normal operations.");
                                }
                            }
                        } else {
                            // Entering garrison has no cost check; the undo history is cleared
                            // before the status changes.
                            if (GUI.Button(garrisonRect, garrisonContentOff, SuperStyle.Button30x30)) {
                                UndoMove.Clear();
                                Game.M.map[Selector.X, Selector.Y].land.GarrisonOn();
                                Game.M.map[Selector.X, Selector.Y].UpdateLandOn();
                                Selector.NewUpdateSameUnit();
                            }
                        }
                    } else {
                        if (Game.M.map[Selector.X, Selector.Y].land.IsGarrisonStatus()) {
                            GUI.Label(garrisonRect, garrisonContentOn);
                        } else {
                            GUI.Label(garrisonRect, garrisonContentOff);
                        }
                    }
                }
            }
            //Air Operations
            if (Selector.OnAir && Game.M.map[Selector.X, Selector.Y].HasFriendlyAir()) {
                // Air panel: it shows the oil, truck, rail, mode, repair and embark options of the
                // land panel, adds the mission grid, and has no HQ, garrison or airlift options.
                GUI.Box(new Rect(oilSupplyRect), oilSupplyContent);
                GUI.Box(oilSupplyTextRect, Game.M.country[Game.M.map[Selector.X, Selector.Y].air.owner].OPSavedTextUnit());
                // airModeLast is static and shared with the carrier branch below, so attack hexes
                // are re-marked once whenever the shown mission differs from the last one seen.
                // Example: pressing 3 sets mission 2; a stored 0 differs, so marking runs and
                // airModeLast becomes 2.
                if (airModeLast != Game.M.map[Selector.X, Selector.Y].air.mission) {
                    airModeLast = Game.M.map[Selector.X, Selector.Y].air.mission;
                    Selector.MarkAirAttackHexes(Game.M.map[Selector.X, Selector.Y].air.MissionImage, Game.M.map[Selector.X, Selector.Y].air.owner);
                }
                if (Selector.LorryResupplyAir) {
                    if (GUI.Button(truckResupplyRect, strategicOptions[2], SuperStyle.Button30x30)) {
                        UseSupplyDepotAir();
                    }
                } else {
                    GUI.Box(truckResupplyRect, strategicOptions[2]);
                }
                GUI.Box(truckResupplyRectText, Game.M.country[Game.M.map[Selector.X, Selector.Y].air.owner].lorries.ToString());
                if (Selector.StrategicAirMoveCapable) {
                    if (GUI.Button(railRect, strategicOptions[3], SuperStyle.Button30x30)) {
                        StrategicRailMove = true;
                        Selector.ClearMovePath();
                        Selector.ValidateMoveArea();
                    }
                } else {
                    GUI.Label(railRect, strategicOptions[3]);
                }
                GUI.Box(railRectText, Game.M.country[Game.M.map[Selector.X, Selector.Y].air.owner].AvailableRail.ToString());

                // Uses the same old-value comparison as the land mode toggle, but a change here
                // refreshes every unit on the hex through UpdateUnits.
                bool air = Game.M.map[Selector.X, Selector.Y].air.mode;
                Game.M.map[Selector.X, Selector.Y].air.mode = GUI.Toggle(modeRect, Game.M.map[Selector.X, Selector.Y].air.mode, AirModeContent(Game.M.map[Selector.X, Selector.Y].air.mode), SuperStyle.ToggleLit);
                if (air != Game.M.map[Selector.X, Selector.Y].air.mode) {
                    Game.M.map[Selector.X, Selector.Y].UpdateUnits();
                }
                // The grid writes the selected index, 0 to 3, straight into the mission; the
                // airModeLast check picks up the change on the next pass.
                Game.M.map[Selector.X, Selector.Y].air.mission = GUI.SelectionGrid(airMissionRect, Game.M.map[Selector.X, Selector.Y].air.mission, airMissionContent, 4, SuperStyle.Toolbar);
                air = Game.M.map[Selector.X, Selector.Y].air.ReplacementLevel;
                Game.M.map[Selector.X, Selector.Y].air.ReplacementLevel = GUI.Toggle(ReplacementRect, Game.M.map[Selector.X, Selector.Y].air.ReplacementLevel, ReinforcementContent(Game.M.map[Selector.X, Selector.Y].air.ReplacementLevel));
                if (!Game.M.map[Selector.X, Selector.Y].air.ReplacementLevel) {
                    Game.M.map[Selector.X, Selector.Y].air.PriorityOff();
                }
                if (air != Game.M.map[Selector.X, Selector.Y].air.ReplacementLevel) {
                    Game.M.map[Selector.X, Selector.Y].UpdateAirOn();
                }
                GUI.Box(embarkRectText, Game.M.country[Game.M.map[Selector.X, Selector.Y].air.owner].AvailableTransports.ToString());

                // Air groups embark without the moved/unmoved distinction used for land units.
                if (Selector.EmbarkCapable) {
                    if (GUI.Button(embarkRect, strategicOptions[0], SuperStyle.Button30x30)) {
                        EmbarkAir();
                    }
                } else {
                    GUI.Label(embarkRect, strategicOptions[0]);
                }
            }
            // Naval Operations
            if (Selector.OnNaval && Game.M.map[Selector.X, Selector.Y].HasFriendlyNaval()) {
                // Naval panel: shown when the selector is on the naval layer of a hex with a
                // friendly fleet. Unlike land and air units, the fleet's owner is read through the
                // owner() method.
                Game.M.map[Selector.X, Selector.Y].naval.CombatValue();
                GUI.Box(new Rect(oilSupplyRect), oilSupplyContent);
                GUI.Box(oilSupplyTextRect, Game.M.country[Game.M.map[Selector.X, Selector.Y].naval.owner()].OPSavedTextUnit());
                // The invasion toggle works only when the fleet can unload, and it flips the
                // static Invade flag through its ref argument.
                if (Game.M.map[Selector.X, Selector.Y].naval.CanUnload()) {
                    if (GUIX.ToggleButton(amphibRect, ref Invade, moveInvadeContent, moveInvadeContent)) {
                        // Turning invasion on selects the first carried land unit able to invade
                        // or disembark and marks its target hexes. If no such unit exists, or no
                        // hexes can be set, Invade goes back to false so the toggle shows off
                        // again. Turning it off reselects the whole fleet and rebuilds its move
                        // path.
                        if (Invade) {
                            if (Selector.SelectFirstLandUnitInFleetThatCanInvadeOrDisembark()) {
                                if (!Selector.UpdateSetInvasionHexes()) {
                                    Invade = false;
                                }
                            } else {
                                Invade = false;
                                Selector.SelectAllShips();
                            }
                        } else {
                            Selector.SelectAllShips();
                            Selector.UpdateMovePath();
                        }
                    }
                } else {
                    GUI.Box(amphibRect, moveInvadeContent);
                }
                // Carrier fleets reuse the air mission grid and the shared airModeLast tracker,
                // but mark carrier attack hexes instead.
                if (Game.M.map[Selector.X, Selector.Y].naval.IsCarrierFleet()) {
                    if (airModeLast != Game.M.map[Selector.X, Selector.Y].naval.mission) {
                        airModeLast = Game.M.map[Selector.X, Selector.Y].naval.mission;
                        Selector.MarkCVAirAttackHexes(Game.M.map[Selector.X, Selector.Y].naval.MissionImage, Game.M.map[Selector.X, Selector.Y].naval.owner());
                    }
                    Game.M.map[Selector.X, Selector.Y].naval.mission = GUI.SelectionGrid(airMissionRect, Game.M.map[Selector.X, Selector.Y].naval.mission, airMissionContent, 4, SuperStyle.Toolbar);
                }
                // The gate is Selector.TankerResupply, not this class's static field of the same
                // name; UseOilerResupply clears the Selector flag.
                if (Selector.TankerResupply) {
                    if (GUI.Button(navalResupplyRect, navalMissionContent[0], SuperStyle.Button30x30)) {
                        UseOilerResupply();
                    }
                } else {
                    GUI.Box(navalResupplyRect, navalMissionContent[0]);
                }
                GUI.Box(navalResupplyRectText, Game.M.country[Game.M.map[Selector.X, Selector.Y].naval.owner()].tankers.ToString());
                // Beachhead supply needs friendly land next to the fleet, spare transports and
                // operation points left. When all of these hold but no part of the fleet is in
                // supply, the && short-circuit means neither the button nor the disabled box is
                // drawn.
                if (MapFind.NextToFriendlyLand(Selector.X, Selector.Y, Game.M.map[Selector.X, Selector.Y].naval.owner()) &&
                    Game.M.country[Game.M.map[Selector.X, Selector.Y].naval.owner()].HasAvailableTransports &&
                    Game.M.map[Selector.X, Selector.Y].naval.OperationPoints > 0) {
                    if (Game.M.map[Selector.X, Selector.Y].naval.IsSomeFleetInSupply() &&
                        GUI.Button(beachheadRect, navalMissionContent[1], SuperStyle.Button30x30)) {
                        // A fleet carrying land or air units is refused with a message instead.
                        if (Game.M.map[Selector.X, Selector.Y].naval.IsNotTransportingUnits()) {
                            BeachheadSupply();
                        } else {
                            MessageManager.SendGUIMessage("Can't supply invasion when transporting land and air units");
                        }
                    }
                } else {
                    GUI.Box(beachheadRect, navalMissionContent[1]);
                }
                GUI.Box(beachheadRectText, Game.M.country[Game.M.map[Selector.X, Selector.Y].naval.owner()].AvailableTransports.ToString());
                // With no operation points left the mode cannot be changed, so it is drawn as a
                // box.
                if (Game.M.map[Selector.X, Selector.Y].naval.OperationPoints > 0) {
                    Game.M.map[Selector.X, Selector.Y].naval.mode = GUI.Toggle(modeRect, Game.M.map[Selector.X, Selector.Y].naval.mode, NavalModeContent(Game.M.map[Selector.X, Selector.Y].naval.mode), SuperStyle.ToggleLit);
                } else {
                    GUI.Box(modeRect, NavalModeContent(Game.M.map[Selector.X, Selector.Y].naval.mode), SuperStyle.ToggleLit);
                }
                bool naval = Game.M.map[Selector.X, Selector.Y].naval.ReplacementLevel;
                Game.M.map[Selector.X, Selector.Y].naval.ReplacementLevel = GUI.Toggle(ReplacementRect, Game.M.map[Selector.X, Selector.Y].naval.ReplacementLevel, ReinforcementContent(Game.M.map[Selector.X, Selector.Y].naval.ReplacementLevel));
                // On a change, the fleet-level flag is copied to every ship in the group, and each
                // ship also gets PriorityOff when repair is turned off. The hex is refreshed
                // inside the loop, once per ship.
                if (naval != Game.M.map[Selector.X, Selector.Y].naval.ReplacementLevel) {
                    for (int i = 0; i < Game.M.map[Selector.X, Selector.Y].naval.Count; i++) {
                        Game.M.map[Selector.X, Selector.Y].naval.group[i].ReplacementLevel = Game.M.map[Selector.X, Selector.Y].naval.ReplacementLevel;
                        if (!Game.M.map[Selector.X, Selector.Y].naval.ReplacementLevel) {
                            Game.M.map[Selector.X, Selector.Y].naval.group[i].PriorityOff();
                        }
                        Game.M.map[Selector.X, Selector.Y].UpdateNavalOn();
                    }
                }
            }
            // GUI.tooltip holds the tooltip of the control under the mouse from this pass; it is
            // drawn at the preferred width and height of its text.
            if (Options.ToolTips && GUI.tooltip.Length > 0) {
                anyGC = GUIX.ToolTip(GUI.tooltip, SuperStyle.ToolTipGen.GetPreferredWidth(GUI.tooltip, SuperStyle.ToolTipSettings), SuperStyle.ToolTipGen.GetPreferredHeight(GUI.tooltip, SuperStyle.ToolTipSettings));
            }
            uiMatrix.Clear();
        }
    }
    // Embark
    private void EmbarkLand() {
        // Moves the hex's land unit into the naval group on the same hex. The undo entry is
        // recorded first, while the unit is still in the land slot, and the transport cost is
        // charged to the unit's controller.
        UndoMove.AddEmbarkLand(Selector.X, Selector.Y, Selector.X, Selector.Y, Game.M.map[Selector.X, Selector.Y].land);
        Game.M.country[Game.M.map[Selector.X, Selector.Y].land.Controller].transportsUsed += Game.M.map[Selector.X, Selector.Y].land.TransportCost;
        Game.M.map[Selector.X, Selector.Y].naval.group.Add(Game.M.map[Selector.X, Selector.Y].land);
        // hasMoved is read before the land slot is cleared. A unit that has moved zeroes the
        // fleet's operation points, matching the option 7 tooltip.
        bool hasMoved = Game.M.map[Selector.X, Selector.Y].land.HasMoved();
        if (hasMoved) {
            Game.M.map[Selector.X, Selector.Y].naval.operationPoints = 0;
        }
        Game.M.map[Selector.X, Selector.Y].land = null;
        // A count of 1 means the embarked unit is the group's only member, so the group was empty
        // before. The group then gets repair on, fleet mode and a new naval object on the map.
        if (Game.M.map[Selector.X, Selector.Y].naval.Count == 1) {
            Game.M.map[Selector.X, Selector.Y].naval.ReplacementOn();
            Game.M.map[Selector.X, Selector.Y].naval.SetFleetMode();
            ObjectManager.InstantiateNavalUnit(Selector.X, Selector.Y, hasMoved);
        }
        SoundManager.NoRepeat.PlayEmbark();
        // Zones of control and the hex's unit views are recomputed because the land layer is now
        // empty.
        Map.SetZoC(Selector.X, Selector.Y);
        Game.M.map[Selector.X, Selector.Y].UpdateUnits();
        Game.M.map[Selector.X, Selector.Y].UpdateLandOn();
        Selector.NewUpdate(Selector.X, Selector.Y);
    }
    // Embark
    private void EmbarkAir() {
        // Air counterpart of EmbarkLand. The new naval object is always created as not moved, and
        // no zone-of-control update or sound follows.
        UndoMove.AddEmbarkAir(Selector.X, Selector.Y, Selector.X, Selector.Y, Game.M.map[Selector.X, Selector.Y].air);
        Game.M.country[Game.M.map[Selector.X, Selector.Y].air.Controller].transportsUsed += Game.M.map[Selector.X, Selector.Y].air.TransportCost;
        Game.M.map[Selector.X, Selector.Y].naval.group.Add(Game.M.map[Selector.X, Selector.Y].air);
        Game.M.map[Selector.X, Selector.Y].air = null;
        if (Game.M.map[Selector.X, Selector.Y].naval.Count == 1) {
            Game.M.map[Selector.X, Selector.Y].naval.ReplacementOn();
            Game.M.map[Selector.X, Selector.Y].naval.SetFleetMode();
            ObjectManager.InstantiateNavalUnit(Selector.X, Selector.Y, false);
        }
        Game.M.map[Selector.X, Selector.Y].UpdateUnits();
        Game.M.map[Selector.X, Selector.Y].UpdateAirOn();
        Selector.NewUpdate(Selector.X, Selector.Y);
    }
    // Supply Truck
    private void UseSupplyTruckLand() {
        // The HQ branch supplies every eligible friendly unit around the HQ, while any other unit
        // supplies only itself. The outer check needs at least one lorry.
        if (Game.M.country[Game.M.map[Selector.X, Selector.Y].land.owner].lorries > 0) {
            UndoMove.Clear();
            if (Game.M.map[Selector.X, Selector.Y].land.IsHQ()) {
                int lorriesUsed = 0;
                int unitsSupplied = 0;
                // The HQ is marked as having used special supply, and the loop also excludes HQs,
                // so the HQ itself is never charged.
                Game.M.map[Selector.X, Selector.Y].land.UsedSpecialSupplyOn();
                List<Hex.MapXY> area = Hex.Get6HexArea(Selector.X, Selector.Y);
                foreach (Hex.MapXY xy in area) {
                    // Land Units
                    if (Game.M.map[xy.x, xy.y].HasLand
                        && Game.M.map[xy.x, xy.y].land.owner == Game.M.map[Selector.X, Selector.Y].land.owner
                        && !Game.M.map[xy.x, xy.y].land.HasUsedSpecialSupply()
                        && !Game.M.map[xy.x, xy.y].land.IsHQ()) {
                        // Each unit is charged its own LorryUse only if the country still has that
                        // many lorries; otherwise it is skipped and the loop goes on. Example: 5
                        // lorries and two units needing 3 each supply only the first, leaving 2.
                        int lorry = Game.M.map[xy.x, xy.y].land.LorryUse;
                        if (Game.M.country[Game.M.map[xy.x, xy.y].land.owner].lorries >= lorry) {
                            Game.M.country[Game.M.map[xy.x, xy.y].land.owner].lorries -= lorry;
                            lorriesUsed += lorry;
                            unitsSupplied++;
                            Game.M.map[xy.x, xy.y].land.SuppressRemovalSupplyTruck();
                            Game.M.map[xy.x, xy.y].UpdateLandOn();
                        }
                    }
                    // Air Units
                    if (Game.M.map[xy.x, xy.y].HasAir
                        && Game.M.map[xy.x, xy.y].air.owner == Game.M.map[Selector.X, Selector.Y].land.owner
                        && !Game.M.map[xy.x, xy.y].air.HasUsedSpecialSupply()) {
                        int lorry = Game.M.map[xy.x, xy.y].air.LorryUse;
                        if (Game.M.country[Game.M.map[xy.x, xy.y].air.owner].lorries >= lorry) {
                            Game.M.country[Game.M.map[xy.x, xy.y].air.owner].lorries -= lorry;
                            lorriesUsed += lorry;
                            unitsSupplied++;
                            Game.M.map[xy.x, xy.y].air.SuppressRemovalSupplyTruck();
                            Game.M.map[xy.x, xy.y].UpdateAirOn();
                        }
                    }
                }
                // Top of stack air unit
                if (Game.M.map[Selector.X, Selector.Y].HasAir
                        && Game.M.map[Selector.X, Selector.Y].air.owner == Game.M.map[Selector.X, Selector.Y].land.owner
                        && !Game.M.map[Selector.X, Selector.Y].air.HasUsedSpecialSupply()) {
                    // The air unit on the HQ's own hex is checked separately after the area loop,
                    // with the same charge rule.
                    int lorry = Game.M.map[Selector.X, Selector.Y].air.LorryUse;
                    if (Game.M.country[Game.M.map[Selector.X, Selector.Y].air.owner].lorries >= lorry) {
                        Game.M.country[Game.M.map[Selector.X, Selector.Y].air.owner].lorries -= lorry;
                        lorriesUsed += lorry;
                        unitsSupplied++;
                        Game.M.map[Selector.X, Selector.Y].air.SuppressRemovalSupplyTruck();
                        Game.M.map[Selector.X, Selector.Y].UpdateAirOn();
                    }
                }
                // The message totals only the units that were actually charged.
                Selector.LorryResupplyLand = false;
                MessageManager.SendGUIMessage(unitsSupplied + " units received " + lorriesUsed + " supply trucks.");
                SoundManager.NoRepeat.PlaySupplyTruck();
            } else {
                // A unit that is not an HQ pays its LorryUse after only the lorries > 0 test.
                Game.M.country[Game.M.map[Selector.X, Selector.Y].land.owner].lorries -= Game.M.map[Selector.X, Selector.Y].land.LorryUse;
                Game.M.map[Selector.X, Selector.Y].land.SuppressRemovalSupplyTruck();
                Game.M.map[Selector.X, Selector.Y].UpdateLandOn();
                Selector.LorryResupplyLand = false;
                SoundManager.NoRepeat.PlaySupplyTruck();
            }
        }
    }

    // Supply Truck
    private void UseSupplyDepotAir() {
        // Supplies the selected air group from its country's lorries; the undo history is cleared
        // even when no lorry is available.
        UndoMove.Clear();
        if (Game.M.country[Game.M.map[Selector.X, Selector.Y].air.owner].lorries > 0) {
            Game.M.country[Game.M.map[Selector.X, Selector.Y].air.owner].lorries -= Game.M.map[Selector.X, Selector.Y].air.LorryUse;
            Game.M.map[Selector.X, Selector.Y].air.SuppressRemovalSupplyTruck();
            Game.M.map[Selector.X, Selector.Y].UpdateAirOn();
            Selector.LorryResupplyAir = false;
            SoundManager.NoRepeat.PlaySupplyTruck();
        }
    }

    // Tanker
    private void UseOilerResupply() {
        if (Game.M.country[Game.M.map[Selector.X, Selector.Y].naval.owner()].tankers > 0) {
            // Risk is the total current health of enemy submarine fleets on water hexes within
            // AI_TacticalRange of the oiler.
            List<Hex.MapXY> area = Hex.BreadthAreaWater(Selector.X, Selector.Y, Game.M.AI_TacticalRange);
            // Enemy submarines in the water area around the oiler; each health unit gives a chance the tanker will be sunk
            int risk = 0;
            foreach (Hex.MapXY xy in area) {
                if (Game.M.map[xy.x, xy.y].HasEnemyNaval(Game.M.map[Selector.X, Selector.Y].naval.owner())) {
                    if (Game.M.map[xy.x, xy.y].naval.IsSubFleet()) {
                        risk += Game.M.map[xy.x, xy.y].naval.TotalCurrentHealthOfNavalShipsOnly();
                    }
                }
            }
            UndoMove.Clear();
            // The tanker is used up, and its construction logistics cost is subtracted from
            // logisticsUsed, whether or not the oiler survives.
            Game.M.country[Game.M.map[Selector.X, Selector.Y].naval.owner()].tankers--;
            Game.M.country[Game.M.map[Selector.X, Selector.Y].naval.owner()].logisticsUsed -= Game.M.kind.ConstructionLogisticsCost((int)Unit.ConstructionKind.Tanker);
            Game.M.map[Selector.X, Selector.Y].UpdateNavalOn();
            Selector.TankerResupply = false;
            // Random.Range with int bounds returns 0 to 99, so risk works as a percentage chance
            // of loss. Risk 30 sinks the oiler on rolls 0 to 29, and a risk of 100 or more always
            // sinks it.
            if (risk > 0 && Random.Range(0, 100) < risk) {
                MessageManager.SendGUIMessage("Oiler sunk be enemy submarine in area");
            } else if (Game.M.map[Selector.X, Selector.Y].HasNavalUnit()) {
                for (int i = 0; i < Game.M.map[Selector.X, Selector.Y].naval.Count; i++) {
                    // Every group member outside the land branch is resupplied and flagged as
                    // having used special supply; embarked land units get nothing.
                    if (!Game.M.map[Selector.X, Selector.Y].naval.group[i].IsLandBranch()) {
                        Game.M.map[Selector.X, Selector.Y].naval.group[i].GiveUnitSupplies();
                        Game.M.map[Selector.X, Selector.Y].naval.group[i].UsedSpecialSupplyOn();
                    }
                }
            }
        }
    }
    // Invade and Supply Operations
    private void BeachheadSupply() {
        // Resupplies allied land units in the 7-hex area around the fleet that have not yet used
        // special supply. The fleet is then put in fleet mode with zero operation points, even if
        // no unit was supplied.
        UndoMove.Clear();
        int count = 0;
        List<Hex.MapXY> area = Hex.Get7HexArea(Selector.X, Selector.Y);
        foreach (Hex.MapXY xy in area) {
            if (Game.M.map[xy.x, xy.y].HasLand && Game.M.country[Game.M.map[Selector.X, Selector.Y].naval.owner()].IsAllied(Game.M.map[xy.x, xy.y].land.owner)) {
                if (!Game.M.map[xy.x, xy.y].land.HasUsedSpecialSupply()) {
                    Game.M.map[xy.x, xy.y].land.SuppressRemovalBeachhead();
                    Game.M.map[xy.x, xy.y].UpdateLandOn();
                    count++;
                }
            }
        }
        if (count > 0) {
            MessageManager.SendGUIMessage(count + " land units received supplies from offshore naval groups");
        }
        Game.M.map[Selector.X, Selector.Y].naval.SetFleetMode();
        Game.M.map[Selector.X, Selector.Y].naval.ZeroOperationPoints();
        Game.M.map[Selector.X, Selector.Y].UpdateNavalOn();
    }
    // Air Supply Drop
    private void UseAirResupply() {
        UndoMove.Clear();
        // Combat.AirResupply decides the outcome. In both cases the Selector flag is cleared so
        // the button turns back into a box, and only success marks the land unit as having used
        // special supply.
        if (Combat.AirResupply()) {
            MessageManager.SendGUIMessage("Air Resupply Successful");
            Selector.AirResupply = false;
            Game.M.map[Selector.X, Selector.Y].land.UsedSpecialSupplyOn();
        } else {
            MessageManager.SendGUIMessage("Air Resupply Unsuccessful");
            Selector.AirResupply = false;
        }
    }
    // New Air Attack
    private void CallAirOffensive() {
        // For each enemy hex found around the HQ, finds a bomber over it and attacks when that
        // bomber CanAttack. A bomber whose country has less saved oil than its oilUse sets the
        // fuel warning, but its attack is still tried.
        UndoMove.Clear();
        bool airNotFull = false;
        List<Hex.MapXY> list = MapFind.EnemiesForAirOffensive(Selector.X, Selector.Y);
        bool bomberFound = false;
        foreach (Hex.MapXY xy in list) {
            Hex.MapXY medXY = MapFind.BomberOverEnemyHex(xy.x, xy.y, Game.M.map[xy.x, xy.y].control);
            // An invalid MapXY means no bomber covers that enemy hex.
            if (Hex.IsValidMapXY(medXY)) {
                bomberFound = true;
                if (Game.M.country[Game.M.map[medXY.x, medXY.y].air.owner].OPSaved < Game.M.map[medXY.x, medXY.y].air.oilUse) {
                    airNotFull = true;
                }
                if (Game.M.map[medXY.x, medXY.y].air.CanAttack()) {
                    AI.BombLand(medXY.x, medXY.y, xy.x, xy.y);
                }
            }
        }
        string message = string.Empty;
        // At most one report is sent: no enemies within the HQ's move value, else no bombers
        // found, else the fuel warning if any bomber was short. Nothing is sent after an offensive
        // with enough fuel for every bomber.
        if (list.Count == 0) {
            message = Utility.String(message, "No enemies within " + Game.M.map[Selector.X, Selector.Y].land.move + " hexes of HQ ");
        } else if (!bomberFound) {
            message = "No available bomber groups in range of HQ";
        } else {
            if (airNotFull) {
                if (message.Length > 0) {
                    message = Utility.String(message, "\nNot enough fuel for all air groups");
                } else {
                    message = Utility.String(message, "Not enough fuel for all air groups");
                }
            }
        }
        if (message.Length > 0) {
            MessageManager.SendGUIMessage(message);
        }
    }
    // HQ Set repair
    private void SetRepairOnHQ() {
        // Turns repair on for every land and air unit of the HQ's owner within AI_TacticalRange,
        // counting each type. One message is chosen by which counts are non-zero, and none is sent
        // when both are zero.
        int countLand = 0;
        int countAir = 0;
        List<Hex.MapXY> list = Hex.BreadthAreaSimple(Selector.X, Selector.Y, Game.M.AI_TacticalRange);
        foreach (Hex.MapXY xy in list) {
            if (Game.M.map[xy.x, xy.y].HasLand && Game.M.map[xy.x, xy.y].land.owner == Game.M.map[Selector.X, Selector.Y].land.owner) {
                Game.M.map[xy.x, xy.y].land.ReplacementOn();
                Game.M.map[xy.x, xy.y].UpdateLandOn();
                countLand++;
            }
            if (Game.M.map[xy.x, xy.y].HasAir && Game.M.map[xy.x, xy.y].air.owner == Game.M.map[Selector.X, Selector.Y].land.owner) {
                Game.M.map[xy.x, xy.y].air.ReplacementOn();
                Game.M.map[xy.x, xy.y].UpdateAirOn();
                countAir++;
            }
        }
        if (countLand > 0 && countAir > 0) {
            MessageManager.SendGUIMessage(countLand + " land units and " + countAir + " air units\nset to receive reinforcements and upgrades");
        }
        if (countLand > 0 && countAir == 0) {
            MessageManager.SendGUIMessage(countLand + " land units set to receive reinforcements and upgrades");
        }
        if (countLand == 0 && countAir > 0) {
            MessageManager.SendGUIMessage(countAir + " air units set to receive reinforcements and upgrades");
        }

    }
    // HQ Set repair
    private void SetRepairOffHQ() {
        // Mirror of SetRepairOnHQ that turns repair off for the same set of units, with matching
        // messages.
        int countLand = 0;
        int countAir = 0;
        List<Hex.MapXY> list = Hex.BreadthAreaSimple(Selector.X, Selector.Y, Game.M.AI_TacticalRange);
        foreach (Hex.MapXY xy in list) {
            if (Game.M.map[xy.x, xy.y].HasLand && Game.M.map[xy.x, xy.y].land.owner == Game.M.map[Selector.X, Selector.Y].land.owner) {
                Game.M.map[xy.x, xy.y].land.ReplacementOff();
                Game.M.map[xy.x, xy.y].UpdateLandOn();
                countLand++;
            }
            if (Game.M.map[xy.x, xy.y].HasAir && Game.M.map[xy.x, xy.y].air.owner == Game.M.map[Selector.X, Selector.Y].land.owner) {
                Game.M.map[xy.x, xy.y].air.ReplacementOff();
                Game.M.map[xy.x, xy.y].UpdateAirOn();
                countAir++;
            }
        }
        if (countLand > 0 && countAir > 0) {
            MessageManager.SendGUIMessage(countLand + " land units and " + countAir + " air units\nreinforcements and upgrades are halted");
        }
        if (countLand > 0 && countAir == 0) {
            MessageManager.SendGUIMessage(countLand + " land units reinforcements and upgrades are halted");
        }
        if (countLand == 0 && countAir > 0) {
            MessageManager.SendGUIMessage(countAir + " air units reinforcements and upgrades are halted");
        }
    }
    // AA to queue
    GUIContent railAAContent;
    /// <summary>
    /// Icon for the anti-air rail button; Start builds railAAContent from it.
    /// </summary>
    public Texture2D railAAImage;

    /// <summary>
    /// Converts all anti-air guns on the hex into build-queue entries for the country that controls
    /// the hex, each with a build time of one turn.
    /// </summary>
    private void RailAAToQueue() {
        UndoMove.Clear();
        int owner = Game.M.map[Selector.X, Selector.Y].control;
        // Needs one available rail per gun. With 3 guns and 2 rail nothing changes; with 4 rail
        // all 3 are queued.
        if (Game.M.country[owner].AvailableRail < Game.M.map[Selector.X, Selector.Y].aa) {
            MessageManager.SendGUIMessage("Not enough rail to move anti-air guns");
            return;
        }
        // The gun count is saved before the hex is zeroed, then one construction is queued per
        // gun.
        int save = Game.M.map[Selector.X, Selector.Y].aa;
        Game.M.map[Selector.X, Selector.Y].aa = 0;
        UnitFactory.Frame si = new UnitFactory.Frame();
        // The construction frame for kind index 8 is used, with its build time replaced by
        // daysPerTurn.
        si = Game.M.kind.ConvertConstruction(8);
        si.buildTime = Game.M.daysPerTurn;
        for (int i = 0; i < save; i++) {
            Game.M.buildQueue[owner].Add(UnitFactory.ProduceConstruction(owner, si, Game.M.kind.constructionName[8], false, false));
        }
        SoundManager.NoRepeat.PlayRail();
        MessageManager.SendGUIMessage(save + " anti-air guns will be available to deploy next turn");
    }
}
