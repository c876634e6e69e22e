/*
 * Drives attacks on the hex map: each frame it checks the selected unit against the hex under the
 * mouse, shows an odds or attack-type marker, and on a right-button release runs the battle.
 * Update clears the attack-type bit field, lets the land, air and naval checks set bits in it, and
 * then picks a sprite and label. The land check also builds the shared land attack stack.
 * CompleteBattle reads those same bits to choose which fight to run, then calls Damage,
 * ReportManager and ObjectManager for results, logs and popups. The static convoy, air resupply
 * and paradrop methods are called from outside and need no frame state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Combat : MonoBehaviour {
    /// <summary>
    /// Slots in oddsImage for the non-land indicators. Land odds sprites sit below them, at
    /// entrenchment*4 plus 1 for rugged plus 2 for a river, so level 2 on rugged ground behind a
    /// river gives 8+1+2 = 11, one below selectorAirStrike.
    /// </summary>
    const int selectorAirStrike = 12;
    const int selectorSurface = 13;
    const int selectorSub = 14;
    
    /// <summary>
    /// Indexed by the land odds formula set in Update, or by one of the three selector constants
    /// for air, surface and submarine attacks.
    /// </summary>
    public Sprite[] oddsImage;
    /// <summary>
    /// Prefab cloned at each hex that joins the land attack stack, as a marker on the map.
    /// </summary>
    public Transform landAttackMarker;
    
    /// <summary>
    /// Sprite is swapped to match the attack type, while rend on the same GameObject only switches
    /// the indicator on and off.
    /// </summary>
    private SpriteRenderer selector;
    private Renderer rend;
    
    /// <summary>
    /// Mouse hex handled last; Update redoes its checks only when the mouse leaves it. Static, so X
    /// and Y can expose it to other classes.
    /// </summary>
    private static int locX;
    private static int locY;
    /// <summary>
    /// Only element 0 is written, with either the odds text or an attack label, so the indicator
    /// needs at least one TextMesh child.
    /// </summary>
    private TextMesh[] combatOddsAndDefenseText;
    
    /// <summary>
    /// Own land hexes taking part in the next land attack. Each add and remove is matched in
    /// AttackStackLand, and the order matters because CompleteBattle reads LandAttackerDamage[i]
    /// for stack entry i.
    /// </summary>
    public static List<Hex.MapXY> landAttackStack = new List<Hex.MapXY>();
    
    //IMPORTANT - DO NOT USE default | bits if ENUM is changed
    enum AttackTypeAvailableFlags {LandAttack = 0, AirfieldAttack, NavalAttackOnForCVorSurface, StratAttack, AntiSubAttack, ValidAttack = 6, NavalCVAttack}
    //Do not assign the attack types to a hex. User selects if using in combat UI or not.
    private static uint attackTypeAvailableForAttacker = 0; //A bit that stores the available attack type calculation for Sprite Render for Combat GUI
    /// <summary>
    /// True while the indicator shows a valid attack; cleared when the mouse moves to a hex with
    /// none.
    /// </summary>
    private static bool isOn = false;


    /// <summary>
    /// Read-only views of the last handled mouse hex and of whether an attack marker is shown.
    /// </summary>
    public static int X { get { return locX; } }
    public static int Y { get { return locY; } }
    public static bool IsOn { get { return isOn; } }

    // Use this for initialization
    void Start () {
        // Both SpriteRenderer and Renderer come from the same GameObject, so selector and rend
        // point to one component seen two ways.
        selector = GetComponent<SpriteRenderer>();
        
        // Start zeroes the last position; Reset uses -1 instead, which can't match any array
        // index.
        locX = 0;
        locY = 0;

        rend = GetComponent<Renderer>();

        combatOddsAndDefenseText = GetComponentsInChildren<TextMesh>();
        // Kept hidden until Update finds a valid attack.
        rend.enabled = false;
     }
    	
	// Update is called once per frame
	void Update () {
		// All per-frame work is skipped while the map is off; CompleteBattle runs between MapOff
		// and MapOn.
		if (GameMenu.IsMapOn()) { //structured block, doesn't call if GameMenu.isOn is true
           

            // Flags are rebuilt only on a move, so between moves the bits from the last check stay
            // in place and are what the right-click test reads.
            if (Mouse.Moved(locX, locY)) { //From last mouse location
                // The Check methods only set bits, so everything is cleared first so that nothing
                // left over from the previous hex counts here.
                ValidAttackOff();
                AllFlagsOff();
                // The checks run one after another for whichever selector modes are on, each
                // adding bits to the same field.
                if (Selector.OnLand) { CheckForValidLandAttack_AddStack(); }
                if (Selector.OnAir) { CheckForValidAirAttack(); }
                if (Selector.OnNaval) {CheckForValidNavalAttack();}
                
                //Combat indicator on map
                if (ValidAttack()) { isOn = true; rend.enabled = true;
                    // The marker sits on the hovered hex, raised 0.16 units in y, at its own z.
                    transform.position = new Vector3(Game.M.hexMap[Mouse.X, Mouse.Y].xPosition, Game.M.hexMap[Mouse.X, Mouse.Y].yPosition + 0.16f, transform.position.z);



                    //Land attack
                    if (Selector.OnLand && landAttackStack.Count > 0) {
                        if (landAttackStack.Count > 0) {
                            // Four land sprites per entrenchment level: +1 for rugged ground, +2
                            // when at least one attacker crosses a river. Example: level 1, flat,
                            // river gives 4+2 = 6.
                            int index = Game.M.map[Mouse.X, Mouse.Y].land.entrechLevel * 4;
                            if (Game.M.map[Mouse.X, Mouse.Y].IsRugged()) { index++; }
                            if (DefenderBehindRiver(Mouse.X, Mouse.Y) > 0) { index += 2; }
                            // This sprite can be replaced by the air or naval sprite below if
                            // those modes are also on.
                            selector.sprite = oddsImage[index];

                            //Ensure all attackers are at war
                            bool isNotAtWar = false;
                            // The defender's war table is indexed by each attacker's owner; a
                            // single attacker whose owner it isn't at war with blocks the whole
                            // attack.
                            foreach (Hex.MapXY attStackHex in landAttackStack) {
                                if (!Game.M.country[Game.M.map[Mouse.X, Mouse.Y].land.owner].politics.atWar[Game.M.map[attStackHex.x, attStackHex.y].land.owner]) {
                                    isNotAtWar = true;
                                }
                            }
                           

                            // Clearing ValidAttack means a right-click does nothing here, and
                            // Ctrl-hover can add hexes again.
                            if (isNotAtWar) { combatOddsAndDefenseText[0].text = "Not at War"; ValidAttackOff();

                            } else {
                                //Remove HQ, out of range and unconnected hexes
                                for (int i = landAttackStack.Count - 1; i > -1; i--) { //Decrement loop to remove safely
                                    // Runs backwards so RemoveAt doesn't shift entries still to be
                                    // checked; it uses the same 0.95 distance limit and land link
                                    // rule as the validity check, and also drops HQs.
                                    if (Hex.EucDistance(landAttackStack[i].x, landAttackStack[i].y, Mouse.X, Mouse.Y) > 0.95f ||
                                                                    !Hex.AreTilesLandConnected(landAttackStack[i], Mouse.X, Mouse.Y) ||
                                                                    Game.M.map[landAttackStack[i].x, landAttackStack[i].y].land.IsHQ()) {
                                                                    // Removed from both lists together so they stay
                                                                    // matched entry for entry.
                                                                    AttackStackLand.Remove(landAttackStack[i]);
                                                                    landAttackStack.RemoveAt(i);
                                    }
                                }

                                //Combat odds
                                combatOddsAndDefenseText[0].text = Damage.LandOddsText(landAttackStack,Mouse.X,Mouse.Y); //Odds and land defense
                            }

                        } else { rend.enabled = false; }

                    }


                    //AirStrike
                    if (Game.M.map[Selector.X, Selector.Y].HasAirUnit() && Selector.OnAir) { combatOddsAndDefenseText[0].text = "Airstrike"; selector.sprite = oddsImage[selectorAirStrike]; }


                    //Naval attack
                    if (Game.M.map[Selector.X, Selector.Y].HasNavalUnit() && Selector.OnNaval) {
                        // The label has leading spaces so it clears the marker sprite; sub or
                        // surface is chosen by the target fleet's type.
                        if (CanAttackNavalFleetCVorSurface()) {
                            // Display sub or surface attack symbol over enemy naval fleet
                            if (Game.M.map[Selector.X, Selector.Y].naval.IsSubFleet()) {
                                combatOddsAndDefenseText[0].text = "        Sub Attack"; selector.sprite = oddsImage[selectorSub];
                            } else { combatOddsAndDefenseText[0].text = "        Naval Attack"; selector.sprite = oddsImage[selectorSurface]; }
                        }
                        // Checked after the surface label so it overwrites it: a carrier Attack
                        // mission sets both bits in CheckForValidNavalAttack.
                        if (CanNavalCVAttack()) {
                            combatOddsAndDefenseText[0].text = "        Carrier Strike"; selector.sprite = oddsImage[selectorAirStrike];
                        }
                    }
                }
                else { rend.enabled = false; isOn = false; combatOddsAndDefenseText[0].text = string.Empty; }


                // Saved only after the checks, so a move is handled once and the next frame
                // compares against this hex.
                locX = Mouse.X;
                locY = Mouse.Y;

            }


            //Add to attack stack
            if (!ValidAttack() &&
                Mouse.ControlHeld() && Selector.OnLand) {
                // Runs every frame while Ctrl is held over a hex that isn't a valid target;
                // AddToLandAttackStack rejects repeats, so each hex gets just one marker.
                if (AddToLandAttackStack(Mouse.X, Mouse.Y)) {

                //Add land attackers
                AttackStackLand.Set(Mouse.X, Mouse.Y);

                // The marker is put at the hex centre, keeping the prefab's own z.
                Instantiate(landAttackMarker, new Vector3(Game.M.hexMap[Mouse.X, Mouse.Y].xPosition, Game.M.hexMap[Mouse.X, Mouse.Y].yPosition, landAttackMarker.position.z), Quaternion.identity);

                }
            }


            // A right-button release starts the battle, unless the pointer is over a menu or no
            // valid attack is flagged.
            if (Input.GetMouseButtonUp(1) && !Mouse.OnMenu && ValidAttack()) { //Kick it off right button
               
                // Each check below can clear this; all of them run so every failing reason gets
                // its message.
                bool isSuccessfulEvent = true;

                //Check requirements of players
                //Require Oil to attack
                if (Selector.OnLand && Game.M.map[Selector.X, Selector.Y].land.IsOilDependent() && Game.M.country[Game.M.map[Selector.X, Selector.Y].land.owner].OPSaved < Game.M.map[Selector.X, Selector.Y].land.oilUse) {
                    // Only oil-dependent land units are checked, comparing the owner's OPSaved
                    // with the unit's oilUse.
                    MessageManager.SendGUIMessage(Game.M.country[Game.M.map[Selector.X, Selector.Y].land.owner].name + " doesn't have enough oil for this unit to attack");
                    isSuccessfulEvent = false; }

                // Air units always need the owner's OPSaved to cover their oilUse, with no
                // dependency test.
                if (Selector.OnAir && Game.M.country[Game.M.map[Selector.X, Selector.Y].air.owner].OPSaved < Game.M.map[Selector.X, Selector.Y].air.oilUse) {
                    MessageManager.SendGUIMessage(Game.M.country[Game.M.map[Selector.X, Selector.Y].air.owner].name + " doesn't have enough oil for this unit to attack");
                    isSuccessfulEvent = false; }

                //Require fleet attack to come from mobile area not port or blockaded area
                if (Selector.OnNaval && Game.M.map[Mouse.X, Mouse.Y].movePath == (int)Paths.Attack) {
                    // The messages are joined so that supply, transport and port problems all show
                    // in one message.
                    string txt = string.Empty;
                    if (Game.M.map[Selector.X, Selector.Y].naval.IsFleetOutOfSupply()) { txt = "At least one naval group is out of supply\n"; }
                    if (Game.M.map[Selector.X, Selector.Y].naval.IsTransportingUnits()) { txt += "Fleets can't attack while transporting units\n"; }
                    if (Game.M.map[Selector.X, Selector.Y].IsPort()) { txt += "Fleets can't attack while in port\n"; }
                    if (txt.Length > 0) { MessageManager.SendGUIMessage(txt); isSuccessfulEvent = false; }
                }

                
                // ValidAttack is tested again so that a failed requirement leaves map state
                // untouched.
                if (ValidAttack() && isSuccessfulEvent) {
                    UndoMove.Clear(); //Winning easy can ruin the undo button, must clear for other changes
                   
                    //Remove UI to not show loser
                    rend.enabled = false; combatOddsAndDefenseText[0].text = string.Empty;
                    // The move path is cleared and the map turned off before the battle; flags are
                    // cleared after it, so a second click on the same hex does nothing until the
                    // mouse moves and the checks rerun.
                    Selector.ClearMovePath(); GameMenu.MapOff(); CompleteBattle(); AllFlagsOff();
                    //Must update movearea for other units in the hex
                    Selector.ValidateMoveArea(); GameMenu.MapOn();
                }


            }
        } //map on
    } //Update


    /// <summary>
    /// Resolves the battle between the selected unit and the hex under the mouse. It branches on
    /// the selector's land, air or naval mode and on the attack bits that Update set, then writes
    /// damage, popups, replay entries and the combat log.
    /// </summary>
    private void CompleteBattle() {
        // Only a naval attack that fails to spot its target clears this; it controls whether
        // popups and the combat log are made at the end.
        bool isSuccessfulBattle = true;

        // ClearVariables resets this instance before any fight adds damage to it.
        Damage battleDamage = new Damage();
        battleDamage.ClearVariables();

        // The defender is always the hex under the mouse, the attacker always the selector hex.
        int defXPos = Mouse.X;
        int defYPos = Mouse.Y;
        Hex.MapXY bestHex;
        bestHex = new Hex.MapXY();

        //Set ReportStrings
        ReportManager.ClearBattleShowAndAddTitle();

        // Title for the combat log; any branch that runs a fight sets it.
        string typeOfAttack = string.Empty;


        //////////
        //Land
        if (Selector.OnLand) {

            //Prevent crashing
            if (landAttackStack.Count == 0) { return; }


            // Hex.Null marks a missing air unit; a vector stays Null unless its MapFind search
            // finds one.
            Hex.MapXY defBomberVectorHex = Hex.Null;
            Hex.MapXY defAirDefenseHex = Hex.Null;
            Hex.MapXY attEscortVectorHex = Hex.Null;
            Hex.MapXY attBomberVectorHex = Hex.Null;
            float attackerSupportModifier = 0;
            float defenderSupportModifier = 0;


            // All four searches use the controller of the defending hex, so each result belongs to
            // either the attacking or the defending side.
            attBomberVectorHex = MapFind.BomberOverEnemyHex(defXPos, defYPos, Game.M.map[defXPos, defYPos].control);
            defBomberVectorHex = MapFind.BomberOverFriendlyHex(defXPos, defYPos, Game.M.map[defXPos, defYPos].control);
            attEscortVectorHex = MapFind.EscortOverEnemyHex(defXPos, defYPos, Game.M.map[defXPos, defYPos].control);
            defAirDefenseHex = MapFind.InterceptorOverFriendlyHex(defXPos, defYPos, Game.M.map[defXPos, defYPos].control);

           // Example: the defender has neither bombers nor interceptors, so attacking escorts have
           // nothing to fight and are dropped before they spend anything.
           if (!Hex.IsValidMapXY(defBomberVectorHex) && !Hex.IsValidMapXY(defAirDefenseHex)) {
               attEscortVectorHex = Hex.Null;
           }
            // Mirror rule: defending interceptors are dropped when the attacker brings neither
            // bombers nor escorts.
            if (!Hex.IsValidMapXY(attBomberVectorHex) && !Hex.IsValidMapXY(attEscortVectorHex)) {
                defAirDefenseHex = Hex.Null;
            }


            // Escorts and interceptors pay suppression, oil and one OP only when a bomber on
            // either side is involved; with no bombers they stay unspent and don't fight.
            if (Hex.IsValidMapXY(attBomberVectorHex) || Hex.IsValidMapXY(defBomberVectorHex)) {


                if(Hex.IsValidMapXY(attEscortVectorHex)){
                    Game.M.map[attEscortVectorHex.x,attEscortVectorHex.y].air.UseSuppressionToAttack();
                    Game.M.map[attEscortVectorHex.x,attEscortVectorHex.y].air.UseOilToAttack();
                    Game.M.map[attEscortVectorHex.x,attEscortVectorHex.y].air.Use1OP();
                }
                if(Hex.IsValidMapXY(defAirDefenseHex)){
                    Game.M.map[defAirDefenseHex.x,defAirDefenseHex.y].air.UseOilToDefendOverFriendlyLand();
                    Game.M.map[defAirDefenseHex.x,defAirDefenseHex.y].air.UseSuppressionToAttack();
                    Game.M.map[defAirDefenseHex.x,defAirDefenseHex.y].air.Use1OP();
                }
            }



            //Bomber Stack		--- Cannot intercept bombers that already made their bombing run
            if(Hex.IsValidMapXY(attBomberVectorHex)){
                // The attacking bombers pay their costs whether or not they are intercepted.
                Game.M.map[attBomberVectorHex.x,attBomberVectorHex.y].air.UseOilToAttack();
                Game.M.map[attBomberVectorHex.x,attBomberVectorHex.y].air.UseSuppressionToAttack();
                Game.M.map[attBomberVectorHex.x,attBomberVectorHex.y].air.Use1OP();

                // With both escorts and interceptors, the escorts fight the interceptors first,
                // then the bombers face those same interceptors.
                if (Hex.IsValidMapXY(attEscortVectorHex) && Hex.IsValidMapXY(defAirDefenseHex)) {

                    //Escorts Protect the bombers from air defense
                    battleDamage.AirVsAir(ref Game.M.map[attEscortVectorHex.x,attEscortVectorHex.y].air, ref Game.M.map[defAirDefenseHex.x,defAirDefenseHex.y].air);
                    //Bombers fight air defense
                    battleDamage.BmbAirVsAir(ref Game.M.map[attBomberVectorHex.x,attBomberVectorHex.y].air, ref Game.M.map[defAirDefenseHex.x,defAirDefenseHex.y].air);
                    ObjectManager.SetDamagePopup(attEscortVectorHex.x, attEscortVectorHex.y, DamagePopup.EscortIntercept);
                    ObjectManager.SetDamagePopup(defAirDefenseHex.x, defAirDefenseHex.y, DamagePopup.EscortIntercept);
                    ObjectManager.SetDamagePopup(attBomberVectorHex.x, attBomberVectorHex.y,DamagePopup.BomberSupport);

                    
                }

                // With no escorts the bombers face the interceptors alone, and both then pay
                // suppression.
                if (!Hex.IsValidMapXY(attEscortVectorHex) && Hex.IsValidMapXY(defAirDefenseHex)) {
                    //Bombers fight air defense, no escorts
                    Game.M.map[defAirDefenseHex.x,defAirDefenseHex.y].air.UseOilToDefendOverFriendlyLand();
                    battleDamage.BmbAirVsAir(ref Game.M.map[attBomberVectorHex.x,attBomberVectorHex.y].air, ref Game.M.map[defAirDefenseHex.x, defAirDefenseHex.y].air);
                    Game.M.map[defAirDefenseHex.x,defAirDefenseHex.y].air.UseSuppressionToAttack();
                    Game.M.map[attBomberVectorHex.x, attBomberVectorHex.y].air.UseSuppressionToAttack();
                    ObjectManager.SetDamagePopup(defAirDefenseHex.x, defAirDefenseHex.y, DamagePopup.EscortIntercept);
                    ObjectManager.SetDamagePopup(attBomberVectorHex.x, attBomberVectorHex.y, DamagePopup.BomberSupport);
                }

                // A bomber adds support only if it survived the air fight. Example: eGroundBombing
                // 3 and a hex modifier of 0.5 give 1.5; a destroyed bomber leaves the modifier at
                // 0.
                if (Game.M.map[attBomberVectorHex.x,attBomberVectorHex.y].air.health > 0) {
                    attackerSupportModifier = Game.M.map[attBomberVectorHex.x,attBomberVectorHex.y].air.eGroundBombing *
                                              Game.M.map[Mouse.X,Mouse.Y].HexAirStrikeModifier();
                }
            }



            //Defender bomber stack
            if(Hex.IsValidMapXY(defBomberVectorHex)){
                // The defending bombers pay the same three costs as the attacking ones.
                Game.M.map[defBomberVectorHex.x,defBomberVectorHex.y].air.UseOilToAttack();
                Game.M.map[defBomberVectorHex.x,defBomberVectorHex.y].air.UseSuppressionToAttack();
                Game.M.map[defBomberVectorHex.x,defBomberVectorHex.y].air.Use1OP();

                // Here the escort owner's OPSaved is cut directly by the escort's oilUse before
                // the escorts fight the interceptors and then the defending bombers.
                if (Hex.IsValidMapXY(attEscortVectorHex) && Hex.IsValidMapXY(defAirDefenseHex)) {
                    //Escorts Protect the bombers from air defense
                    Game.M.country[Game.M.map[attEscortVectorHex.x,attEscortVectorHex.y].air.owner].OPSaved -=
                        Game.M.map[attEscortVectorHex.x,attEscortVectorHex.y].air.oilUse;
                    battleDamage.AirVsAir(ref Game.M.map[attEscortVectorHex.x,attEscortVectorHex.y].air, ref Game.M.map[defAirDefenseHex.x,defAirDefenseHex.y].air);
                    //Air defense fights defensive bombers
                    battleDamage.AirVsAirBmb(ref Game.M.map[attEscortVectorHex.x,attEscortVectorHex.y].air, ref Game.M.map[defBomberVectorHex.x,defBomberVectorHex.y].air);
                    ObjectManager.SetDamagePopup(attEscortVectorHex.x, attEscortVectorHex.y, DamagePopup.EscortIntercept);
                    ObjectManager.SetDamagePopup(defAirDefenseHex.x, defAirDefenseHex.y, DamagePopup.EscortIntercept);
                    ObjectManager.SetDamagePopup(defBomberVectorHex.x, defBomberVectorHex.y, DamagePopup.BomberSupport);
                }

                // With escorts but no interceptors, the escorts attack the defending bombers
                // directly.
                if (Hex.IsValidMapXY(attEscortVectorHex) && !Hex.IsValidMapXY(defAirDefenseHex)) {
                    //Air defense fights defensive bombers
                    battleDamage.AirVsAirBmb(ref Game.M.map[attEscortVectorHex.x, attEscortVectorHex.y].air, ref Game.M.map[defBomberVectorHex.x, defBomberVectorHex.y].air);
                    ObjectManager.SetDamagePopup(attEscortVectorHex.x, attEscortVectorHex.y, DamagePopup.EscortIntercept);
                    Game.M.map[defBomberVectorHex.x, defBomberVectorHex.y].air.UseSuppressionToAttack();
                    ObjectManager.SetDamagePopup(defBomberVectorHex.x, defBomberVectorHex.y, DamagePopup.BomberSupport);
                }

                // As for the attacker: a surviving defending bomber adds eGroundBombing times the
                // hex air strike modifier.
                if (Game.M.map[defBomberVectorHex.x,defBomberVectorHex.y].air.health > 0) {
                    defenderSupportModifier = Game.M.map[defBomberVectorHex.x, defBomberVectorHex.y].air.eGroundBombing *
                                              Game.M.map[Mouse.X,Mouse.Y].HexAirStrikeModifier();
                }
            }



            // A new Damage instance is used for the ground fight; the log below reads the static
            // Damage totals.
            battleDamage = new Damage();
            float landOddsFloat = Damage.LandOddsFloat(landAttackStack, Mouse.X, Mouse.Y); //Set odds before fighting
            // The ground fight gets both support modifiers and all four air vectors.
            battleDamage.LandVsLand(landAttackStack, Mouse.X, Mouse.Y, attackerSupportModifier, defenderSupportModifier,attEscortVectorHex,attBomberVectorHex,defAirDefenseHex,defBomberVectorHex);


            // The replay attack list stops a second contested-hex object being made for a hex
            // already attacked; AddAttackLand below adds this hex to it.
            if (Game.M.map[Mouse.X, Mouse.Y].IsLand()) { Game.M.map[Mouse.X, Mouse.Y].ContestedOn();
                if (!Game.M.replay.IsOnAttackList(Mouse.X, Mouse.Y)) {ObjectManager.InstantiateContestedHex(Mouse.X, Mouse.Y);}
            }

            // Uses the odds taken before the fight. Example: 7.0 with no tenacity hold means a
            // shatter; 6.9 falls to the retreat or hold branches.
            bool willCheckTenacityAndRetreatRates = (landOddsFloat >= 7f && !battleDamage.LandDefenderTenacityHold);


            //ATTACKER DAMAGE - Occurs no matter what
            for (int i = 0; i < landAttackStack.Count; i++) {
                // Each attacker is refreshed and pays suppression and oil; its popup shows
                // LandAttackerDamage[i], which matches stack entry i.
                Game.M.map[landAttackStack[i].x, landAttackStack[i].y].UpdateUnits();
                Game.M.map[landAttackStack[i].x,landAttackStack[i].y].land.UseSuppressionToAttack();
                Game.M.map[landAttackStack[i].x,landAttackStack[i].y].land.UseOilToAttack();
                ObjectManager.SetDamagePopup(landAttackStack[i].x, landAttackStack[i].y, DamagePopup.LandADamage, battleDamage.LandAttackerDamage[i].ToString());
            }


            // The defender pays suppression whatever the result.
            Game.M.map[Mouse.X,Mouse.Y].land.UseSuppressionToDefend();
            Game.M.map[Mouse.X,Mouse.Y].UpdateUnits();


            //DEFENDER LAND DAMAGE
            int escapedSurrenderedDamage = 0; string military = string.Empty;
            // Health above zero picks between shatter, retreat and hold; zero or less goes to the
            // destroyed branch at the end.
            if (Game.M.map[Mouse.X, Mouse.Y].land.health > 0) {
                if (willCheckTenacityAndRetreatRates) { //Surround and shatter
                    // The hex's aa value is set to zero when the defender shatters or retreats.
                    Game.M.map[Mouse.X, Mouse.Y].aa = 0;
                    ReportManager.BattleShowLandCombatMaker(Mouse.X, Mouse.Y, "Land Combat", Hex.IsValidMapXY(attBomberVectorHex), Hex.IsValidMapXY(defBomberVectorHex), false, false, false, true);
                    ReportManager.GlobalAdd(Game.M.country[Game.M.map[Mouse.X, Mouse.Y].land.owner].name + "'s " + Game.M.map[Mouse.X, Mouse.Y].land.name + " SHATTERED");
                    military = ReportManager.Shatters;

                    // Part of the unit's health goes back to the owner's manpower and the rest is
                    // counted as lost. Example: health 10, 3 escape, manpower +3, health 7,
                    // LandLoss(7), then the unit goes to the force pool.
                    int escapedHealth = Game.M.map[Mouse.X, Mouse.Y].land.HealthEscapeSurrounded();
                    Game.M.country[Game.M.map[Mouse.X, Mouse.Y].land.owner].manpower += escapedHealth;
                    Game.M.map[Mouse.X, Mouse.Y].land.health -= escapedHealth;

					Game.M.country[Game.M.map[Mouse.X, Mouse.Y].land.owner].gameStats.LandLoss(Game.M.map[Mouse.X,Mouse.Y].land.health);
                    
                    Game.M.map[Mouse.X, Mouse.Y].land.DestroyToForcePoolOn(); Game.M.map[Mouse.X,Mouse.Y].UpdateLandOn();
                    ObjectManager.SetDamagePopup(Mouse.X, Mouse.Y, DamagePopup.LandDDamage, Damage.ALandDamage.ToString());
                }
                else if(battleDamage.LandDefenderRetreat) {//Retreat
                    Game.M.map[Mouse.X, Mouse.Y].aa = 0;
                    // An invalid result means there is no hex to retreat into.
                    bestHex = Hex.AStarLandRetreat(Mouse.X, Mouse.Y);

                    if (!Hex.IsValidMapXY(bestHex))// If no valid retreats
                    {
                        Hex.MapXY fh = MapFind.ClosestSupplySource(Mouse.X, Mouse.Y, Game.M.map[Mouse.X, Mouse.Y].land.owner);//Check that the destination can actually be retreated to, otherwise don't fake surrender
                        if (Hex.IsValidMapXY(fh)) {
                            List<Hex.MapXY> path = Hex.AStarLandFriendly(Mouse.X, Mouse.Y, fh.x, fh.y);
                            // More than one node means the path goes at least one step beyond the
                            // defending hex.
                            if (path.Count > 1) {
                                ReportManager.BattleShowLandCombatMaker(Mouse.X, Mouse.Y, "Land Combat", Hex.IsValidMapXY(attBomberVectorHex), Hex.IsValidMapXY(defBomberVectorHex), false, false, false, true);
                                ReportManager.GlobalAdd(Game.M.country[Game.M.map[Mouse.X, Mouse.Y].land.owner].name + "'s " + Game.M.map[Mouse.X, Mouse.Y].land.name + " SHATTERED");
                                military = ReportManager.Shatters;


                                // This shatter uses a different escape function from the surround
                                // shatter above, then books the loss the same way.
                                int escapedHealth = Game.M.map[Mouse.X, Mouse.Y].land.HealthEscapeSupplySourceShatter();
                                Game.M.country[Game.M.map[Mouse.X, Mouse.Y].land.owner].manpower += escapedHealth;
                                Game.M.map[Mouse.X, Mouse.Y].land.health -= escapedHealth;

								Game.M.country[Game.M.map[Mouse.X, Mouse.Y].land.owner].gameStats.LandLoss(Game.M.map[Mouse.X,Mouse.Y].land.health);

                                Game.M.map[Mouse.X, Mouse.Y].land.DestroyToForcePoolOn(); Game.M.map[Mouse.X, Mouse.Y].UpdateLandOn();
                            } else { //No where to shatter, RULE uses Surrender
                                // On surrender all remaining health is lost;
                                // escapedSurrenderedDamage adds it to the defender's land losses
                                // in the log.
                                military = ReportManager.Surrender;
                                ReportManager.BattleShowLandCombatMaker(Mouse.X, Mouse.Y, "Land Combat", Hex.IsValidMapXY(attBomberVectorHex), Hex.IsValidMapXY(defBomberVectorHex), false, true, false, false);					
                                ReportManager.GlobalAdd(Game.M.country[Game.M.map[Mouse.X, Mouse.Y].land.owner].name + "'s " + Game.M.map[Mouse.X, Mouse.Y].land.name + " SURRENDERED");
                                escapedSurrenderedDamage = Game.M.map[Mouse.X, Mouse.Y].land.health;
								Game.M.country[Game.M.map[Mouse.X, Mouse.Y].land.owner].gameStats.LandLoss(Game.M.map[Mouse.X,Mouse.Y].land.health);
                                Game.M.map[Mouse.X, Mouse.Y].land.DestroyToForcePoolOn(); Game.M.map[Mouse.X, Mouse.Y].UpdateLandOn();
                                ObjectManager.SetDamagePopup(Mouse.X, Mouse.Y, DamagePopup.LandDDamage, Damage.ALandDamage.ToString());
                            }
                        } else if(battleDamage.LandDefenderTenacityHold) {
                            // Tenacity keeps the unit in place; nothing is destroyed and only the
                            // damage popup is shown.
                            ReportManager.GlobalAdd(Game.M.country[Game.M.map[Mouse.X, Mouse.Y].land.owner].name + "'s " + Game.M.map[Mouse.X, Mouse.Y].land.name + " REFUSES TO SURRENDER" );
                            military = ReportManager.RefuseSurrender;
                             ReportManager.BattleShowLandCombatMaker(Mouse.X, Mouse.Y, "Land Combat", Hex.IsValidMapXY(attBomberVectorHex), Hex.IsValidMapXY(defBomberVectorHex), false, false, false, false);

                            ObjectManager.SetDamagePopup(Mouse.X, Mouse.Y, DamagePopup.LandDDamage, Damage.ALandDamage.ToString());
                            Game.M.map[Mouse.X, Mouse.Y].UpdateLandOn();
                        } else {
                            // With no supply source and no tenacity hold, the unit surrenders.
                            military = ReportManager.Surrender;
                            ReportManager.BattleShowLandCombatMaker(Mouse.X, Mouse.Y, "Land Combat", Hex.IsValidMapXY(attBomberVectorHex), Hex.IsValidMapXY(defBomberVectorHex), false, true, false, false);					
                            ReportManager.GlobalAdd(Game.M.country[Game.M.map[Mouse.X, Mouse.Y].land.owner].name + "'s " + Game.M.map[Mouse.X, Mouse.Y].land.name + " SURRENDERED");
                            escapedSurrenderedDamage = Game.M.map[Mouse.X, Mouse.Y].land.health;
							Game.M.country[Game.M.map[Mouse.X, Mouse.Y].land.owner].gameStats.LandLoss(Game.M.map[Mouse.X,Mouse.Y].land.health);
                            Game.M.map[Mouse.X, Mouse.Y].land.DestroyToForcePoolOn(); Game.M.map[Mouse.X, Mouse.Y].UpdateLandOn();
                            ObjectManager.SetDamagePopup(Mouse.X, Mouse.Y, DamagePopup.LandDDamage, Damage.ALandDamage.ToString());
                        }

                    } else { //There was a clear path so normal retreat
                        // Normal retreat: AIRetreatLandOn moves the unit, and the retreat icon
                        // goes on bestHex, the hex it moves to.
                        military = ReportManager.Retreat;
                        Game.M.map[Mouse.X, Mouse.Y].AIRetreatLandOn(); Game.M.map[Mouse.X, Mouse.Y].UpdateLandOn();
                        ReportManager.BattleShowLandCombatMaker(Mouse.X, Mouse.Y, "Land Combat", Hex.IsValidMapXY(attBomberVectorHex), Hex.IsValidMapXY(defBomberVectorHex), true, false, false, false);
                        ObjectManager.SetDamagePopup(Mouse.X, Mouse.Y, DamagePopup.LandDDamage, Damage.ALandDamage.ToString());
                        ObjectManager.InstantiateIconPopup(bestHex.x, bestHex.y, IconPopup.Retreat);
                    }
                }
                else {//Hold
                    // Hold: damage is already applied by LandVsLand, so only the report and popup
                    // remain.
                    military = ReportManager.Holds;
                    //Do no damage, did before reaching if statement
                    ReportManager.BattleShowLandCombatMaker(Mouse.X, Mouse.Y, "Land Combat", Hex.IsValidMapXY(attBomberVectorHex), Hex.IsValidMapXY(defBomberVectorHex), false, false, false, false);
                    ObjectManager.SetDamagePopup(Mouse.X, Mouse.Y, DamagePopup.LandDDamage, Damage.ALandDamage.ToString());
                    Game.M.map[Mouse.X, Mouse.Y].UpdateLandOn();
                }
            }
            else {//Attacks after destroying land unit
                // The defender reached zero health in LandVsLand, so the battle is reported as
                // destroyed.
                military = ReportManager.Destroyed;
                ReportManager.BattleShowLandCombatMaker(Mouse.X, Mouse.Y, "Land Combat", Hex.IsValidMapXY(attBomberVectorHex), Hex.IsValidMapXY(defBomberVectorHex), false, false, true, false);
                Game.M.map[Mouse.X,Mouse.Y].UpdateLandOn();
                ObjectManager.SetDamagePopup(Mouse.X, Mouse.Y, DamagePopup.LandDDamage, Damage.ALandDamage.ToString());
            }			
            // The log shows D-prefixed static totals as attacker losses and A-prefixed totals,
            // plus any surrendered health, as defender losses.
            ReportManager.CombatLogAddText("\n<b>Attacker Losses</b>" +
                            "\nAir: <color=yellow>" + Damage.DAirDamage.ToString() + "</color>" +
                            "\nLand: <color=yellow>" + Damage.DLandDamage.ToString() + "</color>" +
                            "\n\n<b>Defender Losses</b>" +
                            "\nAir: <color=yellow>" + Damage.AAirDamage.ToString() + "</color>" +
                            "\nLand: <color=yellow>" + (escapedSurrenderedDamage + Damage.ALandDamage).ToString() + "</color>" + military);

            // The marker is hidden if the attacking unit is gone or out of moves; if it can still
            // move, the selector reselects it.
            if(Game.M.map[Selector.X, Selector.Y].land.health < 1 || Game.M.map[Selector.X, Selector.Y].land.moveLeft == 0){rend.enabled = false;}
            if(Game.M.map[Selector.X, Selector.Y].land.health > 1 && Game.M.map[Selector.X, Selector.Y].land.moveLeft > 0){Selector.NewUpdateSameUnitIfCanMove();}

            typeOfAttack = "Land Combat";
            
            // Needed for the contested-hex check earlier in this branch on later attacks.
            Game.M.replay.AddAttackLand(Mouse.X, Mouse.Y);

        } //OnLand

        //////////
        //Air
        if (Selector.OnAir) {
            Hex.MapXY attEscortVectorHex = Hex.Null;
            Hex.MapXY defAirDefenseHex = Hex.Null;				

            // The striking air unit pays oil first; its own OP is taken only if it survives the
            // interception.
            Game.M.map[Selector.X,Selector.Y].air.UseOilToAttack();

            // The defender side is the hex controller, or the fleet owner when the target is a
            // naval strike.
            int ownerID = Game.M.map[Mouse.X, Mouse.Y].control; //Mouse is defender
            if (CanAttackNavalFleetCVorSurface()) {
                ownerID = Game.M.map[Mouse.X, Mouse.Y].naval.owner();
            }
            // Escorts are looked for only if interceptors exist, so without interceptors no escort
            // spends anything.
            defAirDefenseHex = MapFind.InterceptorOverFriendlyHex(Mouse.X, Mouse.Y, ownerID);
            //Escorts only engage if there are interceptors
            if (Hex.IsValidMapXY(defAirDefenseHex)) { attEscortVectorHex = MapFind.EscortOverEnemyHex(Mouse.X, Mouse.Y, ownerID); }

            // Escorts fight interceptors first, then the strike unit faces the same interceptors;
            // both escorts and interceptors then pay suppression, oil and one OP.
            if (Hex.IsValidMapXY(attEscortVectorHex) && Hex.IsValidMapXY(defAirDefenseHex)) {
                battleDamage.AirVsAir(ref Game.M.map[attEscortVectorHex.x,attEscortVectorHex.y].air, ref Game.M.map[defAirDefenseHex.x,defAirDefenseHex.y].air);
                ObjectManager.SetDamagePopup(attEscortVectorHex.x, attEscortVectorHex.y, DamagePopup.EscortIntercept);
                battleDamage.BmbAirVsAir(ref Game.M.map[Selector.X,Selector.Y].air, ref Game.M.map[defAirDefenseHex.x,defAirDefenseHex.y].air);
                ObjectManager.SetDamagePopup(defAirDefenseHex.x, defAirDefenseHex.y, DamagePopup.EscortIntercept);
                Game.M.map[attEscortVectorHex.x,attEscortVectorHex.y].UpdateAirOn();

                Game.M.map[attEscortVectorHex.x,attEscortVectorHex.y].air.UseSuppressionToAttack();
                Game.M.map[attEscortVectorHex.x,attEscortVectorHex.y].air.UseOilToAttack();
                Game.M.map[attEscortVectorHex.x,attEscortVectorHex.y].air.Use1OP();
                Game.M.map[defAirDefenseHex.x,defAirDefenseHex.y].UpdateAirOn();

                Game.M.map[defAirDefenseHex.x,defAirDefenseHex.y].air.UseSuppressionToAttack();
                Game.M.map[defAirDefenseHex.x,defAirDefenseHex.y].air.UseOilToDefendOverFriendlyLand();
                Game.M.map[defAirDefenseHex.x,defAirDefenseHex.y].air.Use1OP();
            }

            // Without escorts the strike unit faces the interceptors alone.
            if (!Hex.IsValidMapXY(attEscortVectorHex) && Hex.IsValidMapXY(defAirDefenseHex)) {
                battleDamage.BmbAirVsAir(ref Game.M.map[Selector.X,Selector.Y].air, ref Game.M.map[defAirDefenseHex.x,defAirDefenseHex.y].air);
                Game.M.map[defAirDefenseHex.x,defAirDefenseHex.y].air.UseSuppressionToAttack();
                Game.M.map[defAirDefenseHex.x,defAirDefenseHex.y].air.UseOilToDefendOverFriendlyLand();
                Game.M.map[defAirDefenseHex.x,defAirDefenseHex.y].air.Use1OP();
                ObjectManager.SetDamagePopup(defAirDefenseHex.x, defAirDefenseHex.y, DamagePopup.EscortIntercept);
            }


            // Zero or less health means the interceptors destroyed the strike unit, and no strike
            // follows.
            if (Game.M.map[Selector.X,Selector.Y].air.health > 0) {
                Game.M.map[Selector.X,Selector.Y].air.Use1OP();	//Original op is removed after all retaliations


                // The bit from CheckForValidAirAttack and the unit's chosen mission must both
                // match; AllFlagsOff at the end of each strike makes the later checks fail, so at
                // most one strike runs.
                if (CanLandAttack() && Game.M.map[Selector.X, Selector.Y].air.MissionImage == (int)ButtonMissionFlag.LandStrike) {
                    battleDamage.AirVsLandOrAirfield(ref Game.M.map[Selector.X,Selector.Y].air, ref Game.M.map[Mouse.X,Mouse.Y].land, Game.M.map[Mouse.X,Mouse.Y].aa, Game.M.map[Mouse.X,Mouse.Y].HexAirStrikeModifier(),	Game.M.map[Mouse.X,Mouse.Y].IsBeach(),Hex.HasEnemyUnitsNextToHex(Mouse.X,Mouse.Y,Game.M.map[Mouse.X,Mouse.Y].land.owner));
                    ObjectManager.SetDamagePopup(Mouse.X, Mouse.Y, DamagePopup.BombDamage, Damage.ALandDamage.ToString());
                    ReportManager.BattleShowAirCombatMaker(Selector.X, Selector.Y, Mouse.X, Mouse.Y, "Ground Strike", 2);
                    typeOfAttack = "Ground Strike";
                    AllFlagsOff();// Mission bombing
                }

                if (CanAirfieldAttack() && Game.M.map[Selector.X, Selector.Y].air.MissionImage == (int)ButtonMissionFlag.AirfieldStrike) {
                    // Airfield strikes use a fixed modifier of 1 and no beach or adjacent-enemy
                    // factors.
                    battleDamage.AirVsLandOrAirfield(ref Game.M.map[Selector.X,Selector.Y].air, ref Game.M.map[Mouse.X,Mouse.Y].air, Game.M.map[Mouse.X,Mouse.Y].aa, 1f, false,false);
                    ObjectManager.SetDamagePopup(Mouse.X, Mouse.Y, DamagePopup.BombDamage, Damage.AAirDamage.ToString());
                    ReportManager.BattleShowAirCombatMaker(Selector.X, Selector.Y, Mouse.X, Mouse.Y, "Airfield Strike", 3);
                    typeOfAttack = "Airfield Strike";
                    AllFlagsOff();// Mission bombing
                }

                if (CanAttackNavalFleetCVorSurface() && Game.M.map[Selector.X,Selector.Y].air.MissionImage == (int)ButtonMissionFlag.Attack) {//Precision strike against ships
                    // The strike needs a spotting check; on success the target fleet's ID goes to
                    // maximum, on failure only a search icon and log lines appear.
                    if(MapFind.AttackerSpotsEnemyAir(Selector.X,Selector.Y,Mouse.X,Mouse.Y)){
                        Game.M.map[Mouse.X, Mouse.Y].naval.MaxIDLevel();
                        battleDamage.AirVsNaval(ref Game.M.map[Selector.X,Selector.Y].air, ref Game.M.map[Mouse.X,Mouse.Y].naval.group, Game.M.map[Mouse.X,Mouse.Y].aa, Game.M.map[Mouse.X,Mouse.Y].IsPort());
                        ReportManager.BattleShowAirCombatMaker(Selector.X, Selector.Y, Mouse.X, Mouse.Y, "Naval Air Strike", 1);
                        ObjectManager.SetDamagePopup(Mouse.X, Mouse.Y, DamagePopup.AirToNavalDamage, Damage.AttackerNavalCombatText);
                        typeOfAttack = "Naval Air Strike";
                    } else {
                        ObjectManager.InstantiateIconPopup(Mouse.X, Mouse.Y, IconPopup.SearchPlane);
                        typeOfAttack = "Naval Air Strike";
						ReportManager.CombatLogAddText("<b>Attacking Units</b>");
						ReportManager.CombatLogAddText("  " + Game.M.map[Selector.X,Selector.Y].air.name);
                        ReportManager.CombatLogAddText("    Failed to find enemy...");
                    }

                    AllFlagsOff();// No more attacks
                }

                // Uses >= so StratBomb and any mission value above it count as strategic bombing.
                if (CanStratAttack() && Game.M.map[Selector.X, Selector.Y].air.MissionImage >= (int)ButtonMissionFlag.StratBomb) {
                    battleDamage.StrategicBombing(ref Game.M.map[Selector.X,Selector.Y].air, Mouse.X, Mouse.Y, Game.M.map[Mouse.X,Mouse.Y].HexAirStrikeModifier());
                    GUIInfoGame.NewUpdate();
                    ObjectManager.SetDamagePopup(Mouse.X, Mouse.Y, DamagePopup.StratDamage, Damage.AMissionDamage.ToString());
                    ReportManager.BattleShowAirCombatMaker(Selector.X, Selector.Y, Mouse.X, Mouse.Y, "Strategic Bombing", 4);
                    typeOfAttack = "Strategic Bombing";
                    AllFlagsOff();// Mission bombing
                }


                // A surviving strike unit pays suppression after its mission, and the target is
                // added to the replay.
                Game.M.map[Selector.X,Selector.Y].air.UseSuppressionToAttack();
                Game.M.replay.AddAttackOther(Mouse.X, Mouse.Y);
            }
            else {
                // The strike unit was shot down; the selector is cleared and every flag dropped.
                typeOfAttack = "Enemy Air Destroyed";
                Selector.NullUpdate(); AllFlagsOff();

            }
            Game.M.map[Selector.X,Selector.Y].UpdateUnits();
            Game.M.map[Mouse.X,Mouse.Y].UpdateUnits();
            // The striking hex's popup shows the DAirDamage total, whether the unit lived or not.
            ObjectManager.SetDamagePopup(Selector.X, Selector.Y, DamagePopup.AirDamage, Damage.DAirDamage.ToString());
            
            // The marker is hidden once the air unit is destroyed or out of moves.
            if(Game.M.map[Selector.X, Selector.Y].air.health < 1 || Game.M.map[Selector.X, Selector.Y].air.moveLeft == 0){rend.enabled = false;}

        } //OnAir



        //NAVAL
        if (Selector.OnNaval) {
            // These guards return before any cost is paid; Update still runs its cleanup after
            // CompleteBattle returns.
            if (Game.M.map[Selector.X, Selector.Y].naval.HasLandUnit()) { MessageManager.SendGUIMessage("Transport fleets can't attack."); return; }
            if (Game.M.map[Selector.X, Selector.Y].naval.IsRaiderMode) { MessageManager.SendGUIMessage("Fleet can't attack in <i>Raider Mode</i>, switch to fleet mode."); return; }


            // The attacking fleet is refreshed before its type and spotting are read.
            Game.M.map[Selector.X,Selector.Y].UpdateNavalOn();

            if (CanAttackNavalFleetCVorSurface()) {
                //Surface fleets use their own spotting check against carriers
                bool attCV = Game.M.map[Selector.X, Selector.Y].naval.IsCarrierFleet();
                bool attSub = Game.M.map[Selector.X, Selector.Y].naval.IsSubFleet();
                bool defCV = Game.M.map[Mouse.X, Mouse.Y].naval.IsCarrierFleet();

                bool attIntercept = false;
                if (!attCV && !attSub && defCV) { attIntercept = MapFind.AttackerSpotsEnemyNavalSurfaceVsCV(Mouse.X, Mouse.Y); }
                else { attIntercept = MapFind.AttackerSpotsEnemyNaval(Mouse.X, Mouse.Y); }

                // Spotting raises the attacker's ID level before combat.
                if (attIntercept) { Game.M.map[Selector.X,Selector.Y].naval.IncreaseIDLevel();
                
                    if (CanNavalCVAttack()) {
                        //Escorts and interceptors
                        Hex.MapXY defenderEscortHex = Hex.Null; Hex.MapXY defenderInterceptorHex = Hex.Null; int ownerID = Game.M.map[Mouse.X, Mouse.Y].control;
                        if (CanAttackNavalFleetCVorSurface() && Game.M.map[Selector.X, Selector.Y].naval.MissionImage == (int)ButtonMissionFlag.Attack) { ownerID = Game.M.map[Mouse.X, Mouse.Y].naval.owner(); }
                        defenderEscortHex = MapFind.EscortOverEnemyHex(Mouse.X, Mouse.Y, ownerID);
                        defenderInterceptorHex = MapFind.InterceptorOverFriendlyHex(Mouse.X, Mouse.Y, ownerID);

                        // With both air units present they fight each other first, then the
                        // carrier group faces the interceptor; both pay suppression and oil
                        // afterwards.
                        if (Hex.IsValidMapXY(defenderEscortHex) && Hex.IsValidMapXY(defenderInterceptorHex)) {
                            battleDamage.AirVsAir(ref Game.M.map[defenderEscortHex.x,defenderEscortHex.y].air, ref Game.M.map[defenderInterceptorHex.x,defenderInterceptorHex.y].air);
                            ObjectManager.SetDamagePopup(defenderEscortHex.x, defenderEscortHex.y, DamagePopup.EscortIntercept);
                            battleDamage.CVVsAir(ref Game.M.map[Selector.X,Selector.Y].naval.group, ref Game.M.map[defenderInterceptorHex.x,defenderInterceptorHex.y].air);
                            ObjectManager.SetDamagePopup(defenderInterceptorHex.x, defenderInterceptorHex.y, DamagePopup.EscortIntercept);
                            Game.M.map[defenderEscortHex.x,defenderEscortHex.y].UpdateAirOn();

                            Game.M.map[defenderEscortHex.x,defenderEscortHex.y].air.UseSuppressionToAttack();
                            Game.M.map[defenderEscortHex.x,defenderEscortHex.y].air.UseOilToAttack();
                            Game.M.map[defenderEscortHex.x,defenderEscortHex.y].air.Use1OP();
                            Game.M.map[defenderInterceptorHex.x,defenderInterceptorHex.y].UpdateAirOn();

                            Game.M.map[defenderInterceptorHex.x,defenderInterceptorHex.y].air.UseSuppressionToAttack();
                            Game.M.map[defenderInterceptorHex.x,defenderInterceptorHex.y].air.UseOilToDefendOverFriendlyLand();
                        }

                        // Interceptors with no escort fight the carrier group alone.
                        if (!Hex.IsValidMapXY(defenderEscortHex) && Hex.IsValidMapXY(defenderInterceptorHex)) {
                            battleDamage.CVVsAir(ref Game.M.map[Selector.X,Selector.Y].naval.group, ref Game.M.map[defenderInterceptorHex.x,defenderInterceptorHex.y].air);
                            Game.M.map[defenderInterceptorHex.x,defenderInterceptorHex.y].air.UseSuppressionToAttack();
                            Game.M.map[defenderInterceptorHex.x,defenderInterceptorHex.y].air.UseOilToDefendOverFriendlyLand();
                            ObjectManager.SetDamagePopup(defenderInterceptorHex.x, defenderInterceptorHex.y, DamagePopup.EscortIntercept);
                            Game.M.map[defenderInterceptorHex.x,defenderInterceptorHex.y].UpdateAirOn();
                        }



                        // Open sea: the carrier routine depends on whether the target fleet is
                        // carriers, surface only, or subs.
                        if(!Game.M.map[Mouse.X,Mouse.Y].IsPort() && Game.M.map[Mouse.X,Mouse.Y].IsWater()){
                            //CV Strike on any naval at sea
                            if (Game.M.map[Selector.X, Selector.Y].naval.MissionImage == (int)ButtonMissionFlag.Attack) {
                                //If attacker and defender are CV
                                if (Game.M.map[Mouse.X, Mouse.Y].naval.IsCarrierFleet()) {
                                    // Carrier against carrier: both groups can lose ships, so each
                                    // gets a popup and sunk ships are removed on both sides.
                                    battleDamage.SeaNavAirVsSeaNavAir(ref Game.M.map[Selector.X, Selector.Y].naval.group, ref Game.M.map[Mouse.X, Mouse.Y].naval.group);
                                    UpdateNaval(Mouse.X, Mouse.Y);
                                    ReportManager.BattleShowCVCombatMaker(Selector.X, Selector.Y, Mouse.X, Mouse.Y, "Carrier Combat", 1);
                                    ObjectManager.SetDamagePopup(Selector.X, Selector.Y, DamagePopup.AirToNavalDamage, Damage.DefenderNavalCombatText);
                                    ObjectManager.SetDamagePopup(Mouse.X, Mouse.Y, DamagePopup.AirToNavalDamage, Damage.AttackerNavalCombatText);
                                    typeOfAttack = "Carrier Combat";
                                    Game.M.map[Selector.X, Selector.Y].naval.RemoveSunkShips(); Game.M.map[Mouse.X, Mouse.Y].naval.RemoveSunkShips();
                                }

                                //CV Strike Naval Surface at sea
                                else if (Game.M.map[Mouse.X, Mouse.Y].naval.IsOnlySurfaceTargetFleet()) {
                                    battleDamage.SeaNavAirVsSeaSurface(ref Game.M.map[Selector.X, Selector.Y].naval.group, ref Game.M.map[Mouse.X, Mouse.Y].naval.group, Game.M.map[Mouse.X, Mouse.Y].aa, Game.M.map[Mouse.X, Mouse.Y].IsPort());
                                    UpdateNaval(Mouse.X, Mouse.Y);
                                    ReportManager.BattleShowCVCombatMaker(Selector.X, Selector.Y, Mouse.X, Mouse.Y, "Carrier Strike", 1);
                                    ObjectManager.SetDamagePopup(Selector.X, Selector.Y, DamagePopup.AirDamage, Damage.DMissionDamage.ToString());
                                    ObjectManager.SetDamagePopup(Mouse.X, Mouse.Y, DamagePopup.AirToNavalDamage, Damage.AttackerNavalCombatText);
                                    typeOfAttack = "Carrier Strike";
                                    Game.M.map[Selector.X, Selector.Y].naval.RemoveSunkShips(); Game.M.map[Mouse.X, Mouse.Y].naval.RemoveSunkShips();
                                }

                                //CV Strike Sub at sea
                                else if (Game.M.map[Mouse.X, Mouse.Y].naval.IsSubFleet()) {
                                    battleDamage.SeaNavAirVsSub(ref Game.M.map[Selector.X, Selector.Y].naval.group, ref Game.M.map[Mouse.X, Mouse.Y].naval.group, Game.M.map[Mouse.X, Mouse.Y].aa);
                                    UpdateNaval(Mouse.X, Mouse.Y);
                                    ReportManager.BattleShowCVCombatMaker(Selector.X, Selector.Y, Mouse.X, Mouse.Y, "Carrier Strike", 1);
                                    ObjectManager.SetDamagePopup(Selector.X, Selector.Y, DamagePopup.AirDamage, Damage.DMissionDamage.ToString());
                                    ObjectManager.SetDamagePopup(Mouse.X, Mouse.Y, DamagePopup.AirToNavalDamage, Damage.AttackerNavalCombatText);
                                    typeOfAttack = "Carrier Strike";
                                    Game.M.map[Selector.X, Selector.Y].naval.RemoveSunkShips(); Game.M.map[Mouse.X, Mouse.Y].naval.RemoveSunkShips();
                                }
                            } else { MessageManager.SendGUIMessage("Select naval air mission before attacking fleets at sea."); }

                        }

                        // A fleet in port is always struck with the surface routine, with the port
                        // flag passed in.
                        if (Game.M.map[Mouse.X, Mouse.Y].IsPort()) {

                            //CV Strike Naval Surface in Port
                            if (Game.M.map[Selector.X, Selector.Y].naval.MissionImage == (int)ButtonMissionFlag.Attack) {
                                battleDamage.SeaNavAirVsSeaSurface(ref Game.M.map[Selector.X, Selector.Y].naval.group, ref Game.M.map[Mouse.X, Mouse.Y].naval.group, Game.M.map[Mouse.X, Mouse.Y].aa, Game.M.map[Mouse.X, Mouse.Y].IsPort());
                                UpdateNaval(Mouse.X, Mouse.Y);
                                ReportManager.BattleShowCVCombatMaker(Selector.X, Selector.Y, Mouse.X, Mouse.Y, "Carrier Strike", 1);
                                ObjectManager.SetDamagePopup(Selector.X, Selector.Y, DamagePopup.AirDamage, Damage.DMissionDamage.ToString());
                                ObjectManager.SetDamagePopup(Mouse.X, Mouse.Y, DamagePopup.AirToNavalDamage, Damage.AttackerNavalCombatText);
                                typeOfAttack = "Carrier Strike";
                                Game.M.map[Selector.X, Selector.Y].naval.RemoveSunkShips(); Game.M.map[Mouse.X, Mouse.Y].naval.RemoveSunkShips();
                            }
                            else { MessageManager.SendGUIMessage("Select naval air mission before attacking fleets in port."); }
                        }
                    }
                    else { //Surface or sub attack

                        bool isAttackSuccessful = true;
                        typeOfAttack = "Surface Combat";

                        bool isAttackerSub = Game.M.map[Selector.X, Selector.Y].naval.IsSubFleet();

                        //Check if surface units may attack
                        if (!MapFind.SurfaceMayAttackFleet(Mouse.X, Mouse.Y)) {
                            // If SurfaceMayAttackFleet fails, no combat runs, but sunk-ship
                            // removal and the replay entry below still happen.
                            isAttackSuccessful = false;
                        }

                        if (isAttackSuccessful) {
                            // Held at least 1 so halving it never gives zero. Example: 10 max
                            // health gives a threshold of 5.
                            int defendersOriginalHealth = Mathf.Max(Game.M.map[Mouse.X, Mouse.Y].naval.TotalMaxHealthOfNavalShipsOnly(), 1);

                            //Naval Combat between defender and attacker
                            if (isAttackerSub) {
                                // The sub routine and the surface routine both take the target
                                // hex's port size.
                                battleDamage.SubAttack(ref Game.M.map[Selector.X,Selector.Y].naval.group, ref Game.M.map[Mouse.X,Mouse.Y].naval.group, Game.M.map[Mouse.X,Mouse.Y].portSize);
                                typeOfAttack = "Submarine Combat";}
                            else{battleDamage.SeaSurfaceVsSeaSurfaceOrSub(ref Game.M.map[Selector.X, Selector.Y].naval.group, ref Game.M.map[Mouse.X, Mouse.Y].naval.group, Game.M.map[Mouse.X, Mouse.Y].portSize);
                                typeOfAttack = "Surface Combat";}
                            UpdateNaval(Mouse.X, Mouse.Y);

                            ReportManager.BattleShowNavalCombatMaker(Selector.X, Selector.Y, Mouse.X, Mouse.Y, "Naval Combat");

                            ObjectManager.SetDamagePopup(Selector.X, Selector.Y, DamagePopup.NavalDamage, Damage.DefenderNavalCombatText);
                            ObjectManager.SetDamagePopup(Mouse.X, Mouse.Y, DamagePopup.NavalDamage, Damage.AttackerNavalCombatText);


                            //Retreat rules, not surrender
                            int defFleetHealth = Game.M.map[Mouse.X, Mouse.Y].naval.TotalCurrentHealthOfNavalShipsOnly();
                            // Example with a threshold of 5: 4 health retreats, 5 stays, and 0
                            // means sunk, so no retreat.
                            if (defFleetHealth < (defendersOriginalHealth/2) && defFleetHealth > 0) {
                                ReportManager.CombatLogAddText("Defenders <color=yellow>RETREAT</color>");
                                ObjectManager.InstantiateIconPopup(Mouse.X, Mouse.Y, IconPopup.RetreatNaval);
                                Game.M.map[Mouse.X, Mouse.Y].AIMoveNavalRetreatOn();
                            }
                        }
                        
                        // Runs even when no combat took place, clearing sunk ships from both
                        // fleets.
                        Game.M.map[Selector.X, Selector.Y].naval.RemoveSunkShips(); Game.M.map[Mouse.X, Mouse.Y].naval.RemoveSunkShips();
                         
                        Game.M.replay.AddAttackOther(Mouse.X, Mouse.Y);
                    }
                } else { //Attacker doesn't spot defender
                    // A failed spot still costs one OP and may raise the target's ID level from
                    // the search.
                    Game.M.map[Selector.X,Selector.Y].naval.UseOperationPoint(1);
                    if(Game.M.map[Mouse.X,Mouse.Y].naval.IncreaseIDLevelFromSearch()){
                        ObjectManager.InstantiateIconPopup(Mouse.X, Mouse.Y, IconPopup.SearchSpotting);
                        typeOfAttack = "Enemy Fleet Spotted";
                        ReportManager.CombatLogAddText("Fleet's reconnaissance level increased");
                    } else {
                        ObjectManager.InstantiateIconPopup(Mouse.X, Mouse.Y, IconPopup.SearchPlane);
                        typeOfAttack = "Enemy Fleet Not Found";}
                    ReportManager.CombatLogAddText(Game.M.map[Mouse.X,Mouse.Y].naval.IDText());

                    // Stops the damage popups and combat log at the end of CompleteBattle.
                    isSuccessfulBattle = false;
                }


                // Clears the selector indicator after any surface or carrier fleet attack attempt.
                SelectorIndicator.Clear();
            } //if attack surface naval



            //Carrier air strikes on land, airfields and strategic targets
            if (Game.M.map[Selector.X,Selector.Y].naval.IsCarrierFleet() && Game.M.map[Selector.X,Selector.Y].naval.MissionImage != (int)ButtonMissionFlag.Attack) {
                // Carrier air missions other than Attack: strikes on land, airfields and strategic
                // targets.
                Hex.MapXY attEscortVectorHex = Hex.Null;
                Hex.MapXY defAirDefenseHex = Hex.Null;

                // Here both searches use the hex controller, since the target isn't a fleet.
                int ownerID = Game.M.map[Mouse.X, Mouse.Y].control;
                attEscortVectorHex = MapFind.EscortOverEnemyHex(Mouse.X, Mouse.Y, ownerID);
                defAirDefenseHex = MapFind.InterceptorOverFriendlyHex(Mouse.X, Mouse.Y, ownerID);

                // Same escort and interceptor exchange as the fleet strike, but against the
                // carrier group.
                if (Hex.IsValidMapXY(attEscortVectorHex) && Hex.IsValidMapXY(defAirDefenseHex)) {
                    battleDamage.AirVsAir(ref Game.M.map[attEscortVectorHex.x,attEscortVectorHex.y].air, ref Game.M.map[defAirDefenseHex.x,defAirDefenseHex.y].air);
                    ObjectManager.SetDamagePopup(attEscortVectorHex.x, attEscortVectorHex.y, DamagePopup.EscortIntercept);
                    battleDamage.CVVsAir(ref Game.M.map[Selector.X,Selector.Y].naval.group, ref Game.M.map[defAirDefenseHex.x,defAirDefenseHex.y].air);
                    ObjectManager.SetDamagePopup(defAirDefenseHex.x, defAirDefenseHex.y, DamagePopup.EscortIntercept);
                    Game.M.map[attEscortVectorHex.x,attEscortVectorHex.y].UpdateAirOn();

                    Game.M.map[attEscortVectorHex.x,attEscortVectorHex.y].air.UseSuppressionToAttack();
                    Game.M.map[attEscortVectorHex.x,attEscortVectorHex.y].air.UseOilToAttack();
                    Game.M.map[attEscortVectorHex.x,attEscortVectorHex.y].air.Use1OP();
                    Game.M.map[defAirDefenseHex.x,defAirDefenseHex.y].UpdateAirOn();

                    Game.M.map[defAirDefenseHex.x,defAirDefenseHex.y].air.UseSuppressionToAttack();
                    Game.M.map[defAirDefenseHex.x,defAirDefenseHex.y].air.UseOilToDefendOverFriendlyLand();
                }

                if (!Hex.IsValidMapXY(attEscortVectorHex) && Hex.IsValidMapXY(defAirDefenseHex)) {
                    battleDamage.CVVsAir(ref Game.M.map[Selector.X,Selector.Y].naval.group, ref Game.M.map[defAirDefenseHex.x,defAirDefenseHex.y].air);
                    Game.M.map[defAirDefenseHex.x,defAirDefenseHex.y].air.UseSuppressionToAttack();
                    Game.M.map[defAirDefenseHex.x,defAirDefenseHex.y].air.UseOilToDefendOverFriendlyLand();
                    ObjectManager.SetDamagePopup(defAirDefenseHex.x, defAirDefenseHex.y, DamagePopup.EscortIntercept);
                    Game.M.map[defAirDefenseHex.x, defAirDefenseHex.y].UpdateAirOn();
                }


                // Carrier land strikes use the target hex's weather combat modifier, and the
                // defender pays suppression afterwards.
                if (CanLandAttack() && Game.M.map[Selector.X, Selector.Y].naval.MissionImage == (int)ButtonMissionFlag.LandStrike) {
                    battleDamage.SeaNavAirVsLand(ref Game.M.map[Selector.X,Selector.Y].naval.group, ref Game.M.map[Mouse.X,Mouse.Y].land, Game.M.map[Mouse.X,Mouse.Y].aa, Game.M.map[Mouse.X,Mouse.Y].weather.CombatModifier());
                    UpdateNaval(Mouse.X, Mouse.Y);
                    ReportManager.BattleShowCVCombatMaker(Selector.X, Selector.Y, Mouse.X, Mouse.Y, "Carrier Strike", 2);
                    Game.M.map[Mouse.X,Mouse.Y].land.UseSuppressionToDefend();
                    ObjectManager.SetDamagePopup(Selector.X, Selector.Y, DamagePopup.AirDamage, Damage.DMissionDamage.ToString());
                    ObjectManager.SetDamagePopup(Mouse.X, Mouse.Y, DamagePopup.BombDamage, Damage.ALandDamage.ToString());
                    typeOfAttack = "Carrier Strike";
                    Game.M.replay.AddAttackOther(Mouse.X, Mouse.Y);
                }

                // Airfield strike: air units at the target take damage and then pay suppression to
                // defend.
                if (CanAirfieldAttack() && Game.M.map[Selector.X, Selector.Y].naval.MissionImage == (int)ButtonMissionFlag.AirfieldStrike) {
                    battleDamage.SeaNavAirVsAirfield(ref Game.M.map[Selector.X,Selector.Y].naval.group, ref Game.M.map[Mouse.X,Mouse.Y].air, Game.M.map[Mouse.X,Mouse.Y].aa, Game.M.map[Mouse.X,Mouse.Y].weather.CombatModifier());
                    UpdateNaval(Mouse.X, Mouse.Y);
                    ReportManager.BattleShowCVCombatMaker(Selector.X, Selector.Y, Mouse.X, Mouse.Y, "Carrier Strike", 3);
                    Game.M.map[Mouse.X,Mouse.Y].air.UseSuppressionToDefend();
                    ObjectManager.SetDamagePopup(Selector.X, Selector.Y, DamagePopup.AirDamage, Damage.DMissionDamage.ToString());
                    ObjectManager.SetDamagePopup(Mouse.X, Mouse.Y, DamagePopup.BombDamage, Damage.AAirDamage.ToString());
                    typeOfAttack = "Carrier Strike";
                    Game.M.replay.AddAttackOther(Mouse.X, Mouse.Y);
                }

                // >= matches the air branch: StratBomb or any higher mission value.
                if (CanStratAttack() && Game.M.map[Selector.X, Selector.Y].naval.MissionImage >= (int)ButtonMissionFlag.StratBomb) {
                    battleDamage.SeaNavAirStrategicBombing(ref Game.M.map[Selector.X,Selector.Y].naval.group, Mouse.X, Mouse.Y, Game.M.map[Mouse.X,Mouse.Y].aa, Game.M.map[Mouse.X,Mouse.Y].weather.CombatModifier());
                    UpdateNaval(Mouse.X, Mouse.Y);
                    ReportManager.BattleShowCVCombatMaker(Selector.X, Selector.Y, Mouse.X, Mouse.Y, "Carrier Strike", 4);
                    ObjectManager.SetDamagePopup(Selector.X, Selector.Y, DamagePopup.AirDamage, Damage.DMissionDamage.ToString());
                    ObjectManager.SetDamagePopup(Mouse.X, Mouse.Y, DamagePopup.StratDamage, Damage.AMissionDamage.ToString());
                    typeOfAttack = "Carrier Strike";
                    Game.M.replay.AddAttackOther(Mouse.X, Mouse.Y);
                }

            }//Naval Air Attack

        } //OnNaval


		// The selector is refreshed on the same unit after every kind of attack.
		Selector.NewUpdateSameUnit();



        // Popups and the log are made only when a battle actually happened.
        if (isSuccessfulBattle) {
            ObjectManager.InstantiateDamagePopup();
            ReportManager.CombatLogCreate(Mouse.X, Mouse.Y, typeOfAttack);
        }
		// Runs for every attack type and hides the marker when the selector hex's fleet is empty
		// or out of OP.
		if(Game.M.map[Selector.X, Selector.Y].naval.Count == 0 ||	Game.M.map[Selector.X, Selector.Y].naval.operationPoints == 0){rend.enabled = false;}
	}//compBat


    /// <summary>
    /// Runs after any naval fight: it marks attack and defence as used, refreshes both hexes, and
    /// sets both fleets' ID to maximum since they have now met.
    /// </summary>
    private void UpdateNaval(int x, int y)
    {
		Game.M.map[Selector.X,Selector.Y].naval.AttackUsed();
		Game.M.map[x,y].naval.DefendUsed();
        Game.M.map[Selector.X,Selector.Y].UpdateUnits();
        Game.M.map[x,y].UpdateUnits();

		Game.M.map[Selector.X,Selector.Y].naval.MaxIDLevel();
		Game.M.map[x,y].naval.MaxIDLevel();
    }




    /// <summary>
    /// Attack by the fleet at x,y on a convoy lane. merchantMarine lists one owner entry per
    /// merchant ship; production and oil are reduced by one for each ship sunk.
    /// </summary>
    public static void ConvoyAttackNaval(int x, int y, int defender, int totalResourcesInConvoy, ref int production, ref int oil, ref List<int> merchantMarine) {
        // Fleets in port, empty fleets and fleets with no OP can't attack.
        if (Game.M.map[x, y].naval.IsEmpty || Game.M.map[x,y].IsPort()) {return;}
        if (Game.M.map[x, y].naval.OperationPoints == 0) {return;}

        // The battle report title uses the attacking fleet owner's alliance.
        ReportManager.ClearBattleShowAndAddTitle(Game.M.country[Game.M.map[x, y].naval.owner()].politics.alliance);

        Damage convoyDamage = new Damage();
        convoyDamage.ClearVariables();
        ReportManager.GlobalAdd("CONVOY ATTACK vs " + Game.M.country[defender].name + " route at " + x + ", " + y);

		ReportManager.CombatLogAddText("<b>Attackers</b>");
		foreach(Unit u in Game.M.map[x,y].naval.group){
			ReportManager.CombatLogAddText(u.name);
		}
		ReportManager.CombatLogAddText(string.Empty);

        // Fills the static Damage totals: AMissionDamage holds merchant ships to sink and
        // ANavalDamage holds escorts sunk.
        convoyDamage.ConvoyAttackAndDefense(ref Game.M.map[x, y].naval.group, Game.M.map[x, y].EscortAreaID(), totalResourcesInConvoy);
        Game.M.map[x, y].UpdateNavalOn();

        // Clamped so negative damage can't drive the loop below.
        Damage.AMissionDamage = Mathf.Max(Damage.AMissionDamage, 0);
        // Caps tries so the loop ends even if no listed owner is at war with the attacker.
        int loops = 10000;
        // i counts down only when a ship is sunk; the loop also ends when the list is empty.
        for (int i = Damage.AMissionDamage; i > 0 && loops > 0 && merchantMarine.Count > 0; loops--) {
            int rand = Random.Range(0, merchantMarine.Count - 1);
            // Only merchants of countries at war with the attacking fleet's owner can be sunk;
            // other picks just use up a try.
            if (Game.M.country[merchantMarine[rand]].politics.atWar[Game.M.map[x, y].naval.owner()]) {
				Game.M.country[merchantMarine[rand]].merchantMarine--;
				Game.M.country[merchantMarine[rand]].gameStats.MerchantMarineLoss(1);
                // The entry is removed so the same merchant can't be sunk twice.
                merchantMarine.RemoveAt(rand);
                // Each sinking costs oil or production. Example: production 6, oil 4: Range(0,10)
                // gives 0 to 9, and values 0 to 4 are <= 4, so oil is lost in 5 of 10 cases.
                if (oil > 0 && Random.Range(0, production + oil) <= oil)
                    oil = oil - 1;
                else
                    production = production - 1;
                i--;
            }
        }

		// The defender's logistics use falls by the escort build cost times the escorts sunk.
		Game.M.country[defender].logisticsUsed -= Game.M.kind.ConstructionLogisticsCost((int)Unit.ConstructionKind.Escort)*Damage.ANavalDamage;
        
		Game.M.replay.AddAttackOther(x, y);
        ReportManager.CombatLogAddText("<b>Defenders\n</b>Escorts " + Damage.TotalEscortsInDefense +
										"\n<b>Defender Losses</b>" +
										"\nMerchant marine sunk " + Damage.AMissionDamage + 
										"\nescorts sunk " + Damage.ANavalDamage);
        ReportManager.CombatLogCreate(x, y, "Convoy Attack");

        string t = string.Empty;
        if (Game.M.map[x, y].naval.group.Count > 0)
            t = "s";

        // The global message names the first unit of the attacking fleet and the escort area of
        // the lane.
        ReportManager.GlobalAdd(Utility.String(Game.M.map[x, y].naval.group[0].name, " attacked the ", Game.M.escortArea[Game.M.map[x, y].EscortAreaID()].name, " convoy lane with ", Game.M.map[x, y].naval.Count.ToString(), " group", t,
												"\n   sinking ", Damage.AMissionDamage.ToString(), " merchant marine and ", Damage.ANavalDamage.ToString(), " escorts"));
    }


    /// <summary>
    /// Air attack on a convoy lane, using the naval group at x,y; losses go to the single defender
    /// instead of a merchant list.
    /// </summary>
    public static void ConvoyAttackAir(int x, int y, int defender, int totalResourcesInConvoy, ref int production, ref int oil) {
		if (Game.M.map[x, y].naval.IsEmpty) {return;}
		if (Game.M.map[x, y].naval.OperationPoints == 0) {return;}

        ReportManager.ClearBattleShowAndAddTitle(Game.M.country[Game.M.map[x, y].naval.owner()].politics.alliance);

        Damage convoyDamage = new Damage();
        convoyDamage.ClearVariables();
        convoyDamage.ConvoyAttackAndDefense(ref Game.M.map[x, y].naval.group, Game.M.map[x, y].EscortAreaID(), totalResourcesInConvoy);
        Game.M.map[x, y].UpdateNavalOn();

        // Example: damage 5, 3 resources in the convoy, defender has 2 merchant ships:
        // realConvoysSunk is 3 for the report, but only 2 are removed.
        int totalConvoysSunk = Mathf.Min(Damage.AMissionDamage, totalResourcesInConvoy);
        int realConvoysSunk = totalConvoysSunk;
        totalConvoysSunk = Mathf.Min(Game.M.country[defender].merchantMarine, totalConvoysSunk);
		Game.M.country[defender].merchantMarine -= totalConvoysSunk;
		Game.M.country[defender].gameStats.MerchantMarineLoss(totalConvoysSunk);
        
		//Escort lost in battle
		Game.M.country[defender].gameStats.EscortLoss(Damage.ANavalDamage);

		// Each sunk convoy takes one oil or one production, with the same weighting as the naval
		// convoy attack.
		for (; totalConvoysSunk > 0; totalConvoysSunk--) { //Can't be negative
            if (oil > 0 && Random.Range(0, production + oil) <= oil){oil = oil - 1;} else{production = production - 1;}
        }
		Game.M.replay.AddAttackOther(x, y);
        ReportManager.BattleShowNavalCombatMaker(x, y, x, y, "Convoy Attack");

        ReportManager.CombatLogAddText(realConvoysSunk + " merchant marine sunk");
        ReportManager.CombatLogCreate(x, y, "Convoy Attack");
        ReportManager.GlobalAdd("CONVOY ATTACK");
        ReportManager.GlobalAdd(Game.M.escortArea[Game.M.map[x, y].EscortAreaID()].name + " sinking " + (realConvoysSunk) + " convoys and " + Damage.ANavalDamage + " escorts");
    }


    /// <summary>
    /// Resolves an air resupply to the selector hex and returns whether it worked. Enemy escorts
    /// there are met by friendly interceptors, and unopposed escorts destroy the transport.
    /// </summary>
    public static bool AirResupply(){
		// Selector coordinates are copied once and used as the destination in reports and popups.
		int selectorX = Selector.X, selectorY = Selector.Y;

        ReportManager.ClearBattleShowAndAddTitle();

        bool success = true; //For return only
        Damage resupplyDamage = new Damage();
        resupplyDamage.ClearVariables();
        Hex.MapXY attEscortVectorHex = Hex.Null;
        Hex.MapXY defAirDefenseHex = Hex.Null;

        // Searches are made relative to the destination controller; interceptors are looked for
        // only if escorts were found.
        attEscortVectorHex = MapFind.EscortOverEnemyHex(Selector.X, Selector.Y, Game.M.map[selectorX, selectorY].control);
        // One transport use is counted up front; a failure below takes it back.
        Game.M.country[Game.M.map[Selector.X, Selector.Y].land.owner].airTransportsUsed++;
		ReportManager.GlobalAdd("<b>" + Game.M.allianceNames[Game.M.moveOrderTurn] + " Air Resupply Mission to </b>" + Selector.X + "/" + Selector.Y);


        //If there are escorts, there will be intercepts
        if (Hex.IsValidMapXY(attEscortVectorHex)) { defAirDefenseHex = MapFind.InterceptorOverFriendlyHex(Selector.X, Selector.Y, Game.M.map[selectorX, selectorY].control); }

        // With both sides present the fight decides success, and both sides pay suppression first.
        if (Hex.IsValidMapXY(attEscortVectorHex) && Hex.IsValidMapXY(defAirDefenseHex)) {
            Game.M.map[attEscortVectorHex.x,attEscortVectorHex.y].air.UseSuppressionToAttack();
            Game.M.map[defAirDefenseHex.x,defAirDefenseHex.y].air.UseSuppressionToAttack();
            success = resupplyDamage.InterceptorVsAirTransport(ref Game.M.map[attEscortVectorHex.x,attEscortVectorHex.y].air, ref Game.M.map[defAirDefenseHex.x,defAirDefenseHex.y].air);
			ObjectManager.SetDamagePopup(defAirDefenseHex.x, defAirDefenseHex.y, DamagePopup.AirDamage, Damage.DAirDamage.ToString());
			ObjectManager.SetDamagePopup(attEscortVectorHex.x, attEscortVectorHex.y, DamagePopup.AirDamage, Damage.AAirDamage.ToString());
        }



        string text = "AIR RESUPPLY - SUCCESS";

        // Escorts with no interceptors to meet them destroy the transport; with no escorts at all,
        // success stays true.
        if (!Hex.IsValidMapXY(defAirDefenseHex) && Hex.IsValidMapXY(attEscortVectorHex)) { success = false; }

        if (!success) {
			ReportManager.GlobalAdd(Game.M.allianceNames[Game.M.moveOrderTurn] + " Air Transport was DESTROYED");
            text = "AIR RESUPPLY - FAILURE";
            ReportManager.BattleShowAirCombatMaker(Selector.X, Selector.Y, selectorX, selectorY, text, 3);

            // Guarded because failure can occur with no interceptor.
            if (Hex.IsValidMapXY(defAirDefenseHex)) { ObjectManager.SetDamagePopup(defAirDefenseHex.x, defAirDefenseHex.y, DamagePopup.EscortIntercept, string.Empty); }
            ObjectManager.SetDamagePopup(selectorX, selectorY, DamagePopup.AirDamage, "1");

            // A lost transport lowers the transport count and logistics use, and undoes the use
            // counted at the start.
            Game.M.country[Game.M.map[Selector.X, Selector.Y].control].airTransports--;
			Game.M.country[Game.M.map[Selector.X, Selector.Y].control].logisticsUsed -= Game.M.kind.ConstructionLogisticsCost((int)Unit.ConstructionKind.AirTransport);
            Game.M.country[Game.M.map[Selector.X, Selector.Y].control].airTransportsUsed--;
        }//Failure
        else {
			ReportManager.GlobalAdd(Game.M.allianceNames[Game.M.moveOrderTurn] + " Resupply Complete");
            ReportManager.BattleShowAirCombatMaker(Selector.X, Selector.Y, selectorX, selectorY, text, 3);
            ObjectManager.SetDamagePopup(selectorX, selectorY, DamagePopup.Paradrop, string.Empty);

            // On success the land unit at the destination loses its suppression through
            // SuppressRemovalAirTransport.
            Game.M.map[Selector.X, Selector.Y].land.SuppressRemovalAirTransport();
        }

        ReportManager.CombatLogAddText("\n<b>Attacker Losses</b>" +
                            "\nAir: <color=yellow>" + Damage.DAirDamage.ToString() + "</color>" +
                            "\n\n<b>Defender Losses</b>" +
                            "\nAir: <color=yellow>" + Damage.AAirDamage.ToString() + "</color>" +
                            "\n\n" + text);

        ReportManager.CombatLogCreate(Selector.X, Selector.Y, "Air Resupply");
        
        // The destination's land unit is refreshed and the popups are made whether the mission
        // worked or not.
        Game.M.map[Selector.X, Selector.Y].UpdateLandOn();

        ObjectManager.InstantiateDamagePopup();
        return success;

    }

    /// <summary>
    /// Resolves a paradrop from x,y onto mx,my and returns success. Defending interceptors are met
    /// by attacking escorts, and unescorted transports fail.
    /// </summary>
    public static bool ParaDrop(int x, int y, int mx, int my) {//x, y are the troops that are paradropping, mx and my where they paradrop
        ReportManager.ClearBattleShowAndAddTitle();
        bool success = true;
        Damage paraDamage = new Damage();
        paraDamage.ClearVariables();
        Hex.MapXY attEscortVectorHex = Hex.Null;
        Hex.MapXY defAirDefenseHex = Hex.Null;


        // Interceptors are those friendly to the target hex's controller; escorts are looked for
        // only when interceptors exist.
        defAirDefenseHex = MapFind.InterceptorOverFriendlyHex(mx, my, Game.M.map[mx, my].control);



        ReportManager.CombatLogAddText("<b>Paradrop</b> at " + Mouse.X + ", " + Mouse.Y + "\n" + Game.M.map[x, y].land.name + "\n");
        // Counted as used at once; a failure below takes it back.
        Game.M.country[Game.M.map[x, y].land.owner].airTransportsUsed++;
        ReportManager.GlobalAdd(Game.M.allianceNames[Game.M.moveOrderTurn] + " Paradrop Mission to " + Mouse.X + "/" + Mouse.Y);

        if (Hex.IsValidMapXY(defAirDefenseHex)) { attEscortVectorHex = MapFind.EscortOverEnemyHex(mx, my, Game.M.map[mx, my].control); }

        if (Hex.IsValidMapXY(attEscortVectorHex) && Hex.IsValidMapXY(defAirDefenseHex)) {
            Game.M.map[defAirDefenseHex.x, defAirDefenseHex.y].air.UseSuppressionToAttack();
            Game.M.map[attEscortVectorHex.x, attEscortVectorHex.y].air.UseSuppressionToAttack();
            // With both present the fight decides success, and popups are made at once.
            success = paraDamage.InterceptorVsAirTransport(ref Game.M.map[defAirDefenseHex.x, defAirDefenseHex.y].air, ref Game.M.map[attEscortVectorHex.x, attEscortVectorHex.y].air);
			ObjectManager.SetDamagePopup(attEscortVectorHex.x, attEscortVectorHex.y, DamagePopup.AirDamage, Damage.DAirDamage.ToString());
			ObjectManager.SetDamagePopup(defAirDefenseHex.x, defAirDefenseHex.y, DamagePopup.AirDamage, Damage.AAirDamage.ToString());
            ObjectManager.InstantiateDamagePopup();
        }

        // Interceptors with no escort abort the drop; no interceptors means success.
        if (!Hex.IsValidMapXY(attEscortVectorHex) && Hex.IsValidMapXY(defAirDefenseHex)) { success = false; }

        if (!success) {
            ReportManager.GlobalAdd(Game.M.allianceNames[Game.M.moveOrderTurn] + " Air Transports DESTROYED, Mission ABORTED at " + mx + "/" + my);
            ReportManager.BattleShowParadropCombatMaker(x, y, "PARADROP - FAILURE", false, Hex.IsValidMapXY(attEscortVectorHex), Hex.IsValidMapXY(defAirDefenseHex));
            ReportManager.CombatLogAddText("Paradrop mission intercepted and aborted with 50% casualties");
            Game.M.country[Game.M.map[x, y].land.owner].airTransports--;
			Game.M.country[Game.M.map[x, y].land.owner].logisticsUsed -= Game.M.kind.ConstructionLogisticsCost((int)Unit.ConstructionKind.AirTransport);

            Game.M.country[Game.M.map[x, y].land.owner].airTransportsUsed--;

            // Every failure path needs a valid interceptor hex, so indexing it here is covered.
            Game.M.map[defAirDefenseHex.x, defAirDefenseHex.y].air.UseSuppressionToAttack();
            SoundManager.NoRepeat.PlayA2ACombat();
			ObjectManager.SetDamagePopup(defAirDefenseHex.x, defAirDefenseHex.y, DamagePopup.AirDamage, Damage.AAirDamage.ToString());
            ObjectManager.InstantiateDamagePopup();
        } else { //not a failure
            ReportManager.BattleShowParadropCombatMaker(x, y, "PARADROP - SUCCESS", true, Hex.IsValidMapXY(attEscortVectorHex), Hex.IsValidMapXY(defAirDefenseHex));
            ReportManager.CombatLogAddText("Paratroopers land at target");
			SoundManager.NoRepeat.PlayParadrop();
		}

        ReportManager.CombatLogCreate(mx, my, "Paradrop");

        return success;
    }



	/// <summary>
	/// Sets the land attack bits when the selected land unit can attack the hovered hex. With Shift
	/// held it also pulls every land-linked neighbour of the target into the attack stack.
	/// </summary>
	void CheckForValidLandAttack_AddStack() {
        // Checks run cheapest first: turn, war, ability to attack, distance limit, then the land
        // link test, then whether the target hex holds units.
        if (Game.M.map[Selector.X, Selector.Y].HasLand && 
            Game.M.country[Game.M.map[Selector.X, Selector.Y].land.owner].IsItMyTurn() && //Must be current users turn
            Game.M.country[Game.M.map[Selector.X, Selector.Y].land.owner].politics.atWar[Game.M.map[Mouse.X, Mouse.Y].control] && //Must be at war
            Game.M.map[Selector.X, Selector.Y].land.CanAttack() && //Must be able to attack
            Hex.EucDistance(Selector.X,Selector.Y, Mouse.X,Mouse.Y) <= 0.95f && //easy eliminator for land to land
            Hex.AreTilesLandConnected(Selector.X, Selector.Y, Mouse.X, Mouse.Y) && //Do the expensive piece later, has to be adjacent and connected
            Game.M.map[Mouse.X, Mouse.Y].HasLand) {//Hex has units

            // Shift adds every land-linked hex in the seven-hex area around the target that
            // AddToLandAttackStack accepts.
            if (Mouse.ShiftHeld()) {
                List<Hex.MapXY> mapHexes = Hex.Get7HexArea(Mouse.X, Mouse.Y);
                for (int i = 0; i < mapHexes.Count; i++) { //Determine if adjacent Map Hex is connected by land, and can be attacked

                    if (Hex.AreTilesLandConnected(mapHexes[i].x, mapHexes[i].y, Mouse.X, Mouse.Y) &&
                        AddToLandAttackStack(mapHexes[i].x, mapHexes[i].y)) {

                        //Add land attackers
                        if (Game.M.map[mapHexes[i].x, mapHexes[i].y].land.CanAttack()) {
                            // Only hexes whose unit can attack get a marker and an AttackStackLand
                            // entry.
                            AttackStackLand.Set(mapHexes[i].x, mapHexes[i].y);

                            Instantiate(landAttackMarker, new Vector3(Game.M.hexMap[mapHexes[i].x, mapHexes[i].y].xPosition, Game.M.hexMap[mapHexes[i].x, mapHexes[i].y].yPosition,
                                landAttackMarker.position.z), Quaternion.identity);
                        }
                    } 
                }//for land hexes
            }



            // The attack is valid only if the stack already holds attackers, whether from Shift
            // here or from earlier Ctrl-hover.
            if (landAttackStack.Count > 0) { LandAttackOn(); ValidAttackOn(); }
        }
	}
    /// <summary>
    /// Sets air attack bits for each target kind in the hovered hex that the selected air unit can
    /// hit.
    /// </summary>
    void CheckForValidAirAttack() {
        // Hexes that fail IsValidAttackHex are rejected before any other test.
        if (!Game.M.map[Mouse.X, Mouse.Y].IsValidAttackHex()) {return;}
        

        // Range is the A* node distance compared with the unit's range, and weather must allow
        // flying to the target.
        if (Game.M.map[Selector.X, Selector.Y].HasAir && Game.M.country[Game.M.map[Selector.X, Selector.Y].air.owner].IsItMyTurn() && 
            Game.M.map[Selector.X, Selector.Y].air.CanAttack() && Hex.AstarNodeDistance(Selector.X, Selector.Y, Mouse.X, Mouse.Y) <= Game.M.map[Selector.X, Selector.Y].air.range && 
            Game.M.map[Selector.X,Selector.Y].weather.CanFlyAir(Mouse.X, Mouse.Y)) {
            
			// Land, airfield and strategic bits each need war with the hex controller; more than
			// one can be set at once.
			if (Game.M.country[Game.M.map[Selector.X, Selector.Y].air.owner].politics.atWar[Game.M.map[Mouse.X, Mouse.Y].control]) {
                if (Game.M.map[Mouse.X, Mouse.Y].HasLand) { //Hex has land units
                LandAttackOn(); ValidAttackOn();}
                if (Game.M.map[Mouse.X, Mouse.Y].HasAir) {AirfieldAttackOn();ValidAttackOn();}
                // A strategic target needs operational production or oil in the hex.
                if (Game.M.map[Mouse.X, Mouse.Y].ProductionOperational > 0 || Game.M.map[Mouse.X, Mouse.Y].OilOperational > 0) {
					StratAttackOn();ValidAttackOn();
				}
            }

            //If enemy fleet somewhere, attack logic for airstrikes
            if (Game.M.map[Mouse.X, Mouse.Y].naval.Count > 0 &&
				Game.M.country[Game.M.map[Selector.X, Selector.Y].air.owner].politics.atWar[Game.M.map[Mouse.X, Mouse.Y].naval.group[0].owner]) {NavalAttackOnForCVorSurface();ValidAttackOn();}
        }
    }
    /// <summary>
    /// Sets naval attack bits for the selected fleet: carrier air missions by range and weather,
    /// and surface or sub attacks by distance.
    /// </summary>
    void CheckForValidNavalAttack() {
        // Each early return leaves every bit clear, so no naval attack is flagged.
        if(!Game.M.country[Game.M.map[Selector.X, Selector.Y].naval.owner()].IsItMyTurn()){return;}
        if(Game.M.map[Selector.X, Selector.Y].naval.OperationPoints == 0){return;}
        if(Game.M.map[Selector.X, Selector.Y].naval.HasLandUnit()){return;} //Can't have troop transports attacking
        if(Game.M.map[Selector.X, Selector.Y].naval.IsEmpty){return;}

        //Can't have carriers in port as the attacker - Can airstrike enemy port
        if (Game.M.map[Selector.X, Selector.Y].IsPort() && Game.M.map[Selector.X, Selector.Y].naval.IsCarrierFleet()) { return; }
        // A sub fleet can't attack another sub fleet at sea; it can attack one in port.
        if (Game.M.map[Selector.X, Selector.Y].naval.IsSubFleet() && Game.M.map[Mouse.X, Mouse.Y].naval.IsSubFleet() &&! Game.M.map[Mouse.X, Mouse.Y].IsPort()) { return; }
        // Any fleet in port is barred; the carrier check above is a narrower case of this.
        if (Game.M.map[Selector.X, Selector.Y].IsPort()) { return; }
        if(Game.M.map[Selector.X,Selector.Y].naval.IsFleetOutOfSupply()){return;}//Attack in supply

        bool isAirAttack = false;
        // A carrier fleet with at least one supplied group attacks by air and never by surface
        // gunfire.
        if(Game.M.map[Selector.X,Selector.Y].naval.IsCarrierFleetAndAtLeast1IsSupplied()){isAirAttack = true;}


        //At war, carrier in strike range and weather allows flying
        if (Game.M.country[Game.M.map[Selector.X, Selector.Y].naval.owner()].politics.atWar[Game.M.map[Mouse.X, Mouse.Y].control] &&
            isAirAttack &&
            Hex.AstarNodeDistance(Selector.X, Selector.Y, Mouse.X, Mouse.Y) <= Game.M.map[Selector.X, Selector.Y].naval.RangeCVStrike() &&
            Game.M.map[Selector.X,Selector.Y].weather.CanFlyAir(Mouse.X, Mouse.Y)) {

            // Each carrier mission sets both the carrier bit and the matching target bit, and only
            // if the chosen mission matches.
            if(Game.M.map[Mouse.X,Mouse.Y].HasLand && Game.M.map[Selector.X,Selector.Y].naval.MissionImage == (int)ButtonMissionFlag.LandStrike){ //LandStrike Box
                NavalCVAttackOn();
                LandAttackOn(); ValidAttackOn();//land strike box
            }
            if(Game.M.map[Mouse.X,Mouse.Y].HasAir && Game.M.map[Selector.X,Selector.Y].naval.MissionImage == (int)ButtonMissionFlag.AirfieldStrike){
                NavalCVAttackOn();
                AirfieldAttackOn(); ValidAttackOn(); //airfield Mission
            }
            if ((Game.M.map[Mouse.X, Mouse.Y].ProductionOperational > 0 || Game.M.map[Mouse.X, Mouse.Y].OilOperational > 0) && Game.M.map[Selector.X, Selector.Y].naval.MissionImage == (int)ButtonMissionFlag.StratBomb) {
                NavalCVAttackOn();
                StratAttackOn(); ValidAttackOn();//Strat bomb
            }

        } //In war allowed airstrike missions

        // Fleet-against-fleet needs war with the target fleet's owner, checked apart from the hex
        // controller.
        if (Game.M.country[Game.M.map[Selector.X, Selector.Y].naval.owner()].politics.atWar[Game.M.map[Mouse.X, Mouse.Y].naval.owner()]) { //At war

            // Surface range uses Euclidean distance, while carrier range above uses A* node
            // distance.
            if(!isAirAttack && Hex.EucDistance(Selector.X,Selector.Y, Mouse.X,Mouse.Y) <= Game.M.map[Selector.X,Selector.Y].naval.RangeSurfaceShips()
               &&!Game.M.map[Selector.X,Selector.Y].naval.HasLandUnit()){
                if (MapFind.SurfaceMayAttackFleet(Mouse.X, Mouse.Y)) { NavalAttackOnForCVorSurface(); ValidAttackOn(); }
            }
		

            if (isAirAttack){
                if(Game.M.map[Mouse.X, Mouse.Y].movePath == (int)Paths.Attack
                   && Game.M.map[Selector.X,Selector.Y].weather.CanFlyAir(Mouse.X, Mouse.Y)
                   && Game.M.map[Selector.X,Selector.Y].naval.MissionImage == (int)ButtonMissionFlag.Attack){
                    // A carrier Attack mission also needs the hovered hex marked as an attack
                    // path, and sets both naval bits.
                    NavalCVAttackOn(); NavalAttackOnForCVorSurface(); ValidAttackOn();
                }
            } 
        }
    }



    /// <summary>
    /// Adds one own land hex to the stack; returns false for a repeat, an empty or HQ hex, a unit
    /// whose owner isn't on turn, or one that can't attack.
    /// </summary>
    public static bool AddToLandAttackStack(int mapX, int mapY) {
        //Already containing means false, prevent re-adding
        if (landAttackStack.Contains(new Hex.MapXY() { x = mapX, y = mapY })) { return false; }

        //Bad units in combat stack
        if (Game.M.map[mapX, mapY].HasEmptyLand) { return false; }
        if (Game.M.map[mapX, mapY].land.IsHQ()) { return false; }
        if (!Game.M.country[Game.M.map[mapX,mapY].land.owner].IsItMyTurn()) { return false; }
        if (!Game.M.map[mapX, mapY].land.CanAttack()) { return false; }
            


        // Only appends here; callers update AttackStackLand and place the marker when this returns
        // true.
        landAttackStack.Add(Hex.ConvertMapXY(mapX, mapY));

        return true;
    }


    /// <summary>
    /// Clears both stacks together, and -1 makes the next Mouse.Moved check see any hex as new.
    /// </summary>
    public static void Reset() {
        landAttackStack.Clear();
        AttackStackLand.Clear();

        locX = -1;
        locY = -1;
    }


    /// <summary>
    /// Example: three attackers, one with a river bit toward the defender, gives 1, and Update only
    /// checks for more than 0.
    /// </summary>
    int DefenderBehindRiver(int defX, int defY) { //Counts attackers with a river on the defender OR attacker tiles in the direction of the attack
        int ret = 0;
        foreach (Hex.MapXY at in landAttackStack) {
            // Both directions are needed because the river may lie on the attacker's tile facing
            // out or on the defender's tile facing back.
            int forward = Hex.FindDirection(at.x, at.y, defX, defY);
            int reverse = Hex.FindDirection(defX, defY, at.x, at.y);

            // riverID maps a hex's river value to a bit mask, tested at the direction index.
            if (Utility.IsBitOn(Game.M.riverID[Game.M.map[at.x, at.y].river], forward) || Utility.IsBitOn(Game.M.riverID[Game.M.map[defX, defY].river], reverse)) {
                ret++;
            }
        }
        return ret;
    }









    /// <summary>
    /// Each On/Off pair sets or clears one bit from Game.M.flagBit, indexed by the enum value:
    /// LandAttack 0, AirfieldAttack 1, naval 2, StratAttack 3, AntiSubAttack 4, ValidAttack 6,
    /// NavalCVAttack 7.
    /// </summary>
    void LandAttackOn() {attackTypeAvailableForAttacker = Game.M.flagBit[(int)AttackTypeAvailableFlags.LandAttack] | attackTypeAvailableForAttacker;}
    void LandAttackOff() {attackTypeAvailableForAttacker = ~Game.M.flagBit[(int)AttackTypeAvailableFlags.LandAttack] & attackTypeAvailableForAttacker;}
    /// <summary>
    /// The static Can queries read the shared field, so other classes see what the last Update
    /// check set.
    /// </summary>
    public static bool CanLandAttack() {return (attackTypeAvailableForAttacker & Game.M.flagBit[(int)AttackTypeAvailableFlags.LandAttack]) != 0;}

	void AirfieldAttackOn() { attackTypeAvailableForAttacker = Game.M.flagBit[(int)AttackTypeAvailableFlags.AirfieldAttack] | attackTypeAvailableForAttacker; }
	void AirfieldAttackOff() { attackTypeAvailableForAttacker = ~Game.M.flagBit[(int)AttackTypeAvailableFlags.AirfieldAttack] & attackTypeAvailableForAttacker; }
	public static bool CanAirfieldAttack() { return (attackTypeAvailableForAttacker & Game.M.flagBit[(int)AttackTypeAvailableFlags.AirfieldAttack]) != 0; }

    void NavalAttackOnForCVorSurface() { attackTypeAvailableForAttacker = Game.M.flagBit[(int)AttackTypeAvailableFlags.NavalAttackOnForCVorSurface] | attackTypeAvailableForAttacker; }
    void NavalAttackOff() { attackTypeAvailableForAttacker = ~Game.M.flagBit[(int)AttackTypeAvailableFlags.NavalAttackOnForCVorSurface] & attackTypeAvailableForAttacker; }
    public static bool CanAttackNavalFleetCVorSurface() { return (attackTypeAvailableForAttacker & Game.M.flagBit[(int)AttackTypeAvailableFlags.NavalAttackOnForCVorSurface]) != 0; }

	void StratAttackOn() { attackTypeAvailableForAttacker = Game.M.flagBit[(int)AttackTypeAvailableFlags.StratAttack] | attackTypeAvailableForAttacker; }
	void StratAttackOff() { attackTypeAvailableForAttacker = ~Game.M.flagBit[(int)AttackTypeAvailableFlags.StratAttack] & attackTypeAvailableForAttacker; }
	public static bool CanStratAttack() { return (attackTypeAvailableForAttacker & Game.M.flagBit[(int)AttackTypeAvailableFlags.StratAttack]) != 0; }

    void AntiSubAttackOn() { attackTypeAvailableForAttacker = Game.M.flagBit[(int)AttackTypeAvailableFlags.AntiSubAttack] | attackTypeAvailableForAttacker; }
    void AntiSubAttackOff() { attackTypeAvailableForAttacker = ~Game.M.flagBit[(int)AttackTypeAvailableFlags.AntiSubAttack] & attackTypeAvailableForAttacker; }
    public static bool CanAntiSubAttack() { return (attackTypeAvailableForAttacker & Game.M.flagBit[(int)AttackTypeAvailableFlags.AntiSubAttack]) != 0; }

    /// <summary>
    /// ValidAttack is the summary bit that shows the marker and allows the right-click.
    /// </summary>
    void ValidAttackOn() { attackTypeAvailableForAttacker = Game.M.flagBit[(int)AttackTypeAvailableFlags.ValidAttack] | attackTypeAvailableForAttacker; }
    void ValidAttackOff() { attackTypeAvailableForAttacker = ~Game.M.flagBit[(int)AttackTypeAvailableFlags.ValidAttack] & attackTypeAvailableForAttacker; }
    public static bool ValidAttack() { return (attackTypeAvailableForAttacker & Game.M.flagBit[(int)AttackTypeAvailableFlags.ValidAttack]) != 0; }

	void NavalCVAttackOn() { attackTypeAvailableForAttacker = Game.M.flagBit[(int)AttackTypeAvailableFlags.NavalCVAttack] | attackTypeAvailableForAttacker; }
	void NavalCVAttackOff() { attackTypeAvailableForAttacker = ~Game.M.flagBit[(int)AttackTypeAvailableFlags.NavalCVAttack] & attackTypeAvailableForAttacker; }
	public static bool CanNavalCVAttack() { return (attackTypeAvailableForAttacker & Game.M.flagBit[(int)AttackTypeAvailableFlags.NavalCVAttack]) != 0; }

    /// <summary>
    /// Clears every bit at once; Update calls it before each check, and strikes call it to stop
    /// further strikes.
    /// </summary>
    void AllFlagsOff() {attackTypeAvailableForAttacker = 0;}
}
