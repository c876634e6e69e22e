/*
 * Drives the on-map counter for one stack of ships at a single hex. The fleet data lives in
 * Game.M.map[xPos, yPos].naval, and the counter keeps only its coordinates and a walking path.
 * Awake binds the counter to the hex in ObjectManager.NavalXY. Each frame, Update runs an AI
 * refresh when the hex asks for one, turns a right click into an invasion, a coastal landing or a
 * move, and steps the counter one hex along its path. For AI fleets, ExecuteMovementOrders picks a
 * behaviour from the fleet's order and moves through AIMoveAndCombatWithCost_G, ReturnToBase or
 * RetreatMove. Each of these ends in Update_AIAction, which redraws the counter or destroys it
 * once the fleet is empty.
 */
using UnityEngine;
using System.Collections.Generic;
public class NavalObj : MonoBehaviour {

	/// <summary>
	/// Supply icons chosen in UpdateTextAndImage: index 2 for used special supply, 1 for low
	/// supplies, 0 for no supplies.
	/// </summary>
	public Sprite[] supplyStatus;
	/// <summary>
	/// Map column of the hex whose fleet this counter shows. Every fleet lookup goes through
	/// Game.M.map[xPos, yPos], so these coordinates must be reassigned whenever the ships are moved
	/// to another hex, or the counter will read the wrong fleet.
	/// </summary>
	int 			xPos;
	int 			yPos;
	/// <summary>
	/// Index of the next path entry that MoveUnit will place the counter on. PrepMove resets it to
	/// 0, and it ends equal to path.Count when EndMove runs.
	/// </summary>
	int 			pathC;
	/// <summary>
	/// Set by PrepMove once a usable path exists and cleared by EndMove. While it is true, Update
	/// steps along the path and PrepCheck refuses new orders.
	/// </summary>
	bool 			unitMoving;
	/// <summary>
	/// Hexes from Hex.AStarSeaMovement, with any hex holding a neutral or enemy fleet removed. The
	/// last entry is the destination, and path.Count - 1 is the number of steps charged in EndMove.
	/// </summary>
	List<Hex.MapXY> path;
    /// <summary>
    /// Two counter sheets: index 0 is used normally and index 1 when Options.AltCounters is set
    /// (see ChangeUV). Awake passes both through ImageManager before the first draw.
    /// </summary>
    public Texture[] images;
    /// <summary>
    /// Reinforcement badge: index 0 when replacements are on and some unit has priority, index 1
    /// when replacements are off.
    /// </summary>
    public Sprite[] reinforcementImage;

    /// <summary>
    /// Gather target of the fleet at the current hex. It is read and written on the map fleet, not
    /// on the counter, so after xPos/yPos change it refers to the new hex's fleet.
    /// </summary>
    Hex.MapXY GXY
    {
        set { Game.M.map[xPos, yPos].naval.gather = value; }
        get { return Game.M.map[xPos, yPos].naval.gather; }

    }
    /// <summary>
    /// Owner of the fleet at the current hex, computed fresh on each read.
    /// </summary>
    int currentOwner { get { return Game.M.map[xPos, yPos].naval.owner(); } }
    #region Initialization functions
    // Use this for initialization
    void Awake () 
	{
		if (Game.M.map [ObjectManager.NavalXY.x, ObjectManager.NavalXY.y].naval.Count == 0) 
		{			
			ObjectManager.ClearNaval ();				
			Destroy (this.gameObject);
		} 
		else 
		{					
            // The sheets are swapped in before UpdateImage below reads them through ChangeUV.
            images[0] = ImageManager.UpdateUnitsImage(images[0]);
            images[1] = ImageManager.UpdateUnitsImageAlt(images[1]);

            xPos = ObjectManager.NavalXY.x;
			yPos = ObjectManager.NavalXY.y;
			if (!ObjectManager.KeepCurrentStatusOrResetFlags) 
			{ //only reset orders when creating an AI Naval Unit
				// ResetWithDLID receives the hex's detection level along with the reset.
				Game.M.map[xPos,yPos].naval.ResetWithDLID(Game.M.map[xPos,yPos].detectionLevel);
			}
			ObjectManager.ClearNaval ();			
			// Called only after xPos/yPos are set, because the placement depends on whether this
			// hex's land slot is empty.
			ShiftFleetIfLandUnitInHex ();            
            // group[0] exists here because the Count == 0 case was handled above. Time.time is
            // appended so counters spawned at different times get different names.
            this.gameObject.name = "###Fleet " + Game.M.country[Game.M.map[xPos,yPos].naval.group[0].owner].name +Time.time.ToString();
            // Invasion and transport fleets gather their escorts before their first AI pass in
            // Update_AIAction.
            if (Game.M.map[xPos,yPos].naval.IsInvasionG || Game.M.map[xPos,yPos].naval.IsTransportG) 
			{
				MapFind.GetEscortsInvasion(xPos,yPos);
			}
			UpdateImage ();
            // Runs the first refresh at spawn so text, image and visibility are right at once. It
            // may also destroy the counter if every unit has zero health.
            Update_AIAction();
        }
        
    }
    #endregion
    #region Update

    /// <summary>
    /// Order per frame: an AI refresh if the hex is flagged, then right-click handling, then one
    /// movement step. In the main menu the counter removes itself instead.
    /// </summary>
    void Update()
    {		
        if (!MenuMain.InMainMenu) 
        { 
            //keep AI from sending messages in Main Menu
            if (Game.M.map[xPos, yPos].IsNavalUpdate()) //AI Update
                Update_AIAction();
            // A right-button release is the only player input handled here. PrepMove decides from
            // the target hex what kind of order it is.
            if (Input.GetMouseButtonUp(1))
                PrepMove();
            //move the unit
            if (unitMoving)
                MoveUnit();            
        }
        else
        {
            // Counters do not survive a return to the main menu.
            Destroy(this.gameObject);
        }

    }
    #endregion
    #region Check
    /// <summary>
    /// True only when the selector is on this hex with a naval selection, the fleet is friendly, no
    /// walk is in progress and Combat has no valid attack for the click, so attack clicks are left
    /// to combat.
    /// </summary>
    bool PrepCheck()
    {        
        return Selector.X == xPos && Selector.Y == yPos && Selector.OnNaval &&
               Game.M.map[xPos, yPos].HasFriendlyNaval() && !unitMoving && !Combat.ValidAttack();
    }
    /// <summary>
    /// A normal move needs the mouse hex marked as reachable, operation points above zero, no click
    /// on the selector itself, a valid naval selection, no invasion special operation, and oil to
    /// move. Whether the hex is a port is passed to the oil check.
    /// </summary>
    bool CheckValidMove()
    {
        return
            Game.M.map[Mouse.X, Mouse.Y].IsValidMovePath() &&
            Game.M.map[xPos, yPos].naval.OperationPoints > 0 &&
            !Mouse.OnSelector() && Selector.IsValidNavalSelection() && 
            !SpecialOperations.Invade && Game.M.map[xPos, yPos].naval.HasOilToMove(Game.M.map[xPos, yPos].IsPort());
    }
    bool CanDisembarkCoast()
    {
        // A movePath value of 2 on the mouse hex selects the coastal disembark branch of PrepMove.
        return Game.M.map[Mouse.X, Mouse.Y].movePath == 2;
    }
    bool CanInvade()
    {
        // A movePath value of 1 on the mouse hex selects the invasion branch of PrepMove, which is
        // tested first.
        return Game.M.map[Mouse.X, Mouse.Y].movePath == 1;
    }
    #endregion

    /// <summary>
    /// Handles one right click on this fleet. Invasion is checked first, then coastal disembark,
    /// then a normal move, and at most one of them runs per click.
    /// </summary>
    void PrepMove()
    {
        if (PrepCheck())
        {            
            // The owner is captured once before any units are removed. It is used for pathfinding
            // and the blocking checks below.
            int sPlayer = currentOwner;
            if (CanInvade())
            {
                // An invasion cannot be undone, so the undo history is dropped before anything
                // changes.
                UndoMove.Clear();
                Damage blood = new Damage();
                blood.ClearVariables();
                Unit disembark = new Unit();
                string countryInvading = string.Empty;
                bool NotEmbarking = true;
                // Scans from the back so RemoveAt(h) never shifts an unvisited index. Only the
                // highest-index selected land unit is taken because of the break. If its
                // controller lacks enough amphibs for its AmphibCost, the whole order stops with a
                // message, even if other selected land units exist.
                for (int h = Game.M.map[xPos, yPos].naval.Count - 1; h > -1; h--)
                {
                    if (Selector.SelectedNaval(h) && Game.M.map[xPos, yPos].naval.group[h].IsLandBranch())
                    {
                        disembark = Game.M.map[xPos, yPos].naval.group[h];
                        countryInvading = Game.M.country[disembark.owner].name;
                        if (Game.M.country[disembark.Controller].amphibs >= disembark.AmphibCost)
                        {
                            Game.M.map[xPos, yPos].naval.group.RemoveAt(h);
                            NotEmbarking = false;
                            break;
                        }
                        else
                        {
                            MessageManager.SendGUIMessage(Game.M.country[disembark.Controller].name + " doesn't have enough landing craft\nto support this operation.");
                            return;
                        }
                    }
                }
                // Still true here when no selected unit of the land branch was found in the fleet.
                if (NotEmbarking)
                {
                    MessageManager.SendGUIMessage("Please select a land unit to disembark");
                    return;
                }
                Selector.NullUpdate();
                ReportManager.ClearBattleShowAndAddTitle();
                // The global report line is written before combat, so it names whoever controls
                // the target hex before the invasion.
                ReportManager.GlobalAdd(Utility.String(countryInvading, " invades ", Game.M.country[Game.M.map[Mouse.X, Mouse.Y].control].name, " at ", Mouse.X.ToString(), ", ", Mouse.Y.ToString()));
                string moveName = "Invasion";

                SoundManager.NoRepeat.PlayLandCombat();
                // Damage.Invasion changes the unit through ref. The loss figures read afterwards
                // come from Damage's static fields, which ClearVariables reset above.
                blood.Invasion(ref disembark, Mouse.X,Mouse.Y);

                // The unit is placed on the beach hex whatever the result. Its remaining health
                // decides below whether the hex changes hands.
                Game.M.map[Mouse.X, Mouse.Y].land = disembark;
                
                ObjectManager.InstantiateLandUnit(Mouse.X, Mouse.Y);
                // A surviving invader takes control of the hex. Enemy air there is overrun and put
                // back into its owner's build queue. An enemy fleet in a port there is flagged to
                // retreat and to update, so its own counter acts on its next Update.
                if (Game.M.map[Mouse.X, Mouse.Y].land.health > 0)
                {		
                    SetInvasionHexController (Mouse.X, Mouse.Y, Game.M.map[Mouse.X, Mouse.Y].land.owner);
                    ReportManager.CombatLogAddText(Utility.String("\n<b>Invader Losses</b>\nAir: <color=yellow>", Damage.DAirDamage.ToString(), "</color>\nLand: <color=yellow>", Damage.DLandDamage.ToString(), "</color>\n\n<b>Defender Losses</b>\nAir: <color=yellow>", Damage.AAirDamage.ToString() + "</color>\nLand: <color=yellow>", Damage.ALandDamage.ToString(), "</color>"));
                    if (Game.M.map[Mouse.X, Mouse.Y].HasEnemyAir(disembark.owner))
                    {
                        Game.M.map[Mouse.X, Mouse.Y].air.OverrunAirOn();
                        Game.M.map[Mouse.X,Mouse.Y].UpdateAirOn();
                        Debug.Log("I " + Mouse.X + ", " + Mouse.Y + " air");
                        ReportManager.GlobalAdd(Game.M.map[Mouse.X, Mouse.Y].air.name + " OVERRUN at " + Mouse.X + "/" + Mouse.Y);
                        ReportManager.CombatLogCreateAirOverrun(Mouse.X, Mouse.Y, disembark.name, Game.M.map[Mouse.X, Mouse.Y].air.name);
                        Game.M.buildQueue[Game.M.map[Mouse.X, Mouse.Y].air.owner].Add (Game.M.map[Mouse.X, Mouse.Y].air);
                    }
                    if (Game.M.map[Mouse.X, Mouse.Y].HasEnemyNaval(disembark.owner) && Game.M.map[Mouse.X, Mouse.Y].IsPort())
                    {
                        Game.M.map[Mouse.X, Mouse.Y].AIMoveNavalRetreatOn();
                        Game.M.map[Mouse.X, Mouse.Y].UpdateNavalOn();
                        ReportManager.GlobalAdd(Utility.String("Enemy fleet force out of port at ", Mouse.X.ToString(), ", ", Mouse.Y.ToString()));
                    }
                }
                else
                {
                    // The losses text also ends with the destroyed-force notice.
                    ReportManager.GlobalAdd("Invaders destroyed");
                    ReportManager.CombatLogAddText(Utility.String("\n<b>Attacker Losses</b>\nAir: <color=yellow>", Damage.DAirDamage.ToString(), "</color>\nLand: <color=yellow>", Damage.DLandDamage.ToString(), "</color>\n\n<b>Defender Losses</b>\nAir: <color=yellow>", Damage.AAirDamage.ToString() + "</color>\nLand: <color=yellow>", Damage.ALandDamage.ToString(), "</color>INVASION FORCE DESTROYED"));
                }
                // The damage popup is shown for both outcomes.
                ObjectManager.SetDamagePopup(Mouse.X, Mouse.Y, DamagePopup.LandDDamage, Damage.AMissionDamage.ToString()); 
                ObjectManager.InstantiateDamagePopup();

                // Invading spends all of the fleet's operation points and cancels any night move,
                // so the fleet cannot act again this turn.
                Game.M.map[xPos, yPos].naval.ZeroOperationPoints();                
                Game.M.map[xPos, yPos].naval.NightMoveOff();
                Game.M.map[xPos, yPos].naval.SetFleetMode();                
                Game.M.replay.AddAttackLand(Mouse.X, Mouse.Y);

                Game.M.map[xPos, yPos].UpdateUnits();
                SpecialOperations.MoveReset(); //end move
                // If removing the land unit emptied the fleet, the selection is cleared and the
                // counter removed. Otherwise the fleet hex is selected again.
                if (Game.M.map[xPos, yPos].naval.IsEmpty)
                {
                    Selector.NewUpdate ();
                    RemoveCounter ();
                }
                else
                {
                    Selector.NewUpdate (xPos, yPos);
                }
                ReportManager.CombatLogCreate(Mouse.X, Mouse.Y, moveName);
            }
            else if (CanDisembarkCoast ()) {
                // A landing on a friendly or empty coast: the same unit pick as the invasion
                // branch, but with no combat and no landing-craft cost.
                UndoMove.Clear ();
                Unit disembark = new Unit ();
                bool NotEmbarking = true;
                for (int h = Game.M.map [xPos, yPos].naval.Count - 1; h > -1; h--) {
                    if (Selector.SelectedNaval (h) && Game.M.map [xPos, yPos].naval.group [h].IsLandBranch ()) {
                        disembark = Game.M.map [xPos, yPos].naval.group [h];
                        Game.M.map [xPos, yPos].naval.group.RemoveAt (h);
                        NotEmbarking = false;
                        break;
                    }
                }
                if (NotEmbarking) {
                    MessageManager.SendGUIMessage ("Please select a land unit to disembark.");
                    return;
                }
                Selector.NullUpdate ();

                // Landing spends the fleet's whole move, as in the invasion branch.
                Game.M.map[xPos, yPos].naval.ZeroOperationPoints();   
                
                Game.M.map[xPos, yPos].naval.NightMoveOff(); //Night Move is Disqualified;
                Game.M.map[xPos, yPos].naval.SetFleetMode();
                
                SoundManager.NoRepeat.PlayMovement (disembark.kind);
                // The landed unit has no movement left this turn.
                disembark.moveLeft = 0;
                Game.M.map [Mouse.X, Mouse.Y].land = disembark;
                ObjectManager.InstantiateLandUnit (Mouse.X, Mouse.Y);
                Game.M.replay.AddMoveLand (xPos, yPos, Mouse.X, Mouse.Y); 
                Game.M.map [xPos, yPos].UpdateUnits ();
                SpecialOperations.MoveReset ();
                if (Game.M.map [xPos, yPos].naval.IsEmpty) {
                    Selector.NewUpdate ();
                    RemoveCounter ();
                } else {
                    Selector.NewUpdate (xPos, yPos);
                }
               
            }
            else if (CheckValidMove())
            {
                // Copies the A* route into a new list so hexes can be removed from it below.
                path = new List<Hex.MapXY>(Hex.AStarSeaMovement(xPos, yPos, Mouse.X, Mouse.Y, sPlayer));

                // Walks backwards so RemoveAt(s) is safe. Each hex holding a neutral or enemy
                // fleet is dropped from the route.
                for (int s = path.Count - 1; s > -1; s--)
                {
                    if (Game.M.map[path[s].x, path[s].y].HasNeutralOrEnemyNavalUnit(sPlayer))
                    {
                        path.RemoveAt(s);
                    }
                }
                // With fewer than two entries there is no step to take. The message is chosen from
                // what occupies the target: an enemy sub fleet, another enemy fleet, a neutral
                // fleet, or nothing found.
                if (path.Count < 2)
                {
                    if (Game.M.map[Mouse.X, Mouse.Y].HasEnemyNaval(sPlayer))
                    {
                        if (Game.M.map[Mouse.X, Mouse.Y].naval.IsSubFleet())
                        {
                            MessageManager.SendGUIMessage("Can't surface attack enemy subs\nwhen they are not near land");
                        }
                        else
                        {
                            MessageManager.SendGUIMessage("Can't occupy same hex with an enemy fleet");
                        }
                    }                        
                    else if (Game.M.map[Mouse.X, Mouse.Y].HasNeutralNaval())
                    {
                        MessageManager.SendGUIMessage("Can't occupy same hex with a neutral fleet");
                    }                        
                    else
                    {
                        MessageManager.SendGUIMessage("No valid path");
                    }                        
                    
                    // The fleet stays selected so the player can give another order.
                    Selector.NewUpdate (xPos,yPos);
                    return;
                }
                // Stacking limits apply only when the destination is not a port. In port, subs and
                // other ships may share a hex.
                if (!Game.M.map[path[path.Count - 1].x, path[path.Count - 1].y].IsPort())
                { 
                    //not allowed to stack escorts at sea
                    if (Selector.IsSelectedSub ())
                    {
                        if (Game.M.map [path [path.Count - 1].x, path [path.Count - 1].y].HasFriendlyNavalNonSub ())
                        {
                            path.Clear();
                            Selector.NewUpdate (xPos,yPos);
                            MessageManager.SendGUIMessage("Can't stack submarines\n with other kinds of ships");
                            return;
                        }
                    }
                    if (Selector.IsSelectedShips ())
                    {
                        if (Game.M.map [path [path.Count - 1].x, path [path.Count - 1].y].HasFriendlySub ())
                        {
                            path.Clear();
                            Selector.NewUpdate (xPos,yPos);
                            MessageManager.SendGUIMessage("Can't stack ships with submarines");
                            return;
                        }
                    }
                } 
                // A selection that mixes subs and ships is refused at any destination.
                if (Selector.IsSubAndShipStacked ())
                {
                    path.Clear();
                    Selector.NewUpdate(xPos,yPos);
                    MessageManager.SendGUIMessage ("Ships and subs can't move together");
                    return;
                }
                // When only part of the fleet is selected, a second counter is spawned for this
                // hex to show the ships left behind. This counter then carries the selected ships
                // away.
                if (Selector.TotalNavalSelected(xPos,yPos) < Game.M.map[xPos, yPos].naval.Count)
                {
                    ObjectManager.InstantiateNavalUnit(xPos, yPos, true);
                }
                // Starts the walk: MoveUnit will place the counter on path[0] first.
                pathC = 0;
                unitMoving = true;

                // The night-move flag follows the selector's night mission choice and is set
                // before the walk starts.
                if (Selector.CheckNightMission())
                {
                    Game.M.map[xPos, yPos].naval.NightMoveOn();
                }
                else
                {
                    Game.M.map[xPos, yPos].naval.NightMoveOff ();
                }
                if (Game.M.map[xPos, yPos].naval.IsSubFleet())
                {
                    SoundManager.NoRepeat.PlayMovement(Game.M.map[xPos,yPos].naval.group[0].kind);
                }
                else {
                    SoundManager.NoRepeat.PlayMovement(16); //16 is surface fleet
                }
            }
        }       
    }
    /// <summary>
    /// Moves the counter one path entry per frame. Only its transform changes, and the map data
    /// stays put until EndMove. For a path of 4 entries, frames one to four place the counter on
    /// path[0] to path[3], and on frame five pathC is 4 so EndMove runs.
    /// </summary>
    void MoveUnit()
    {
        if (pathC <= path.Count - 1)
        {
            transform.position = new Vector3(Game.M.hexMap[path[pathC].x, path[pathC].y].xPosition, Game.M.hexMap[path[pathC].x, path[pathC].y].yPosition, transform.position.z);
            pathC++;
        }
        else
        {
            EndMove();
        }
    }
    /// <summary>
    /// Commits a finished walk to the map. It records undo, merges or copies fleet flags onto the
    /// destination, logs the replay, moves the selected units, charges operation points, frees the
    /// old hex if it is empty, and rebinds the counter to the destination.
    /// </summary>
    void EndMove()
    {
        unitMoving = false;
        bool stack = false;        
        UndoMove.AddNavalMove(xPos, yPos, path[path.Count - 1].x, path[path.Count - 1].y);      
        // Stacking is decided before any unit is moved, so it reflects whether a friendly fleet
        // was already waiting at the destination.
        stack = Game.M.map[path[path.Count - 1].x, path[path.Count - 1].y].HasFriendlyNaval() && pathC > 0;        
        if (stack)
        {
            // Joining an existing fleet merges the two sets of flags. Arriving on an empty hex
            // copies the moving fleet's flags across.
            Game.M.map[path[path.Count - 1].x, path[path.Count - 1].y].naval.CombineFleetFlags(Game.M.map[xPos, yPos].naval); 
        }
        else
        {
            Game.M.map[path[path.Count - 1].x, path[path.Count - 1].y].naval.CopyFleetFlags(Game.M.map[xPos, yPos].naval);
        }
        Game.M.replay.AddMoveNaval(xPos, yPos, path[path.Count - 1].x, path[path.Count - 1].y, currentOwner);
        // Backwards again so RemoveAt(h) keeps the remaining indices valid while the selected
        // units are moved.
        for (int h = Game.M.map[xPos, yPos].naval.Count - 1; h > -1; h--)
        {
            if (Selector.SelectedNaval (h)) {
                Game.M.map [path [path.Count - 1].x, path [path.Count - 1].y].naval.group.Add (Game.M.map [xPos, yPos].naval.group [h]); //use same element in path: should end on the last one
                Game.M.map [xPos, yPos].naval.group.RemoveAt (h);
            }
        }
        Game.M.map[xPos, yPos].UpdateUnits();
        Game.M.map[path[path.Count - 1].x, path[path.Count - 1].y].UpdateUnits();
        // Charges one step per path entry after the first. A 4-entry path costs 3, and the origin
        // fleet's operationPoints is passed along.
        Game.M.map[path[path.Count - 1].x, path[path.Count - 1].y].naval.UseOperationPointMoveBeforeMovingUnits (path.Count - 1, Game.M.map[xPos, yPos].naval.operationPoints);
        // The origin hex's fleet slot is cleared only when no ships remain there.
        if (!Game.M.map[xPos, yPos].HasNavalUnit())
        {
            Game.M.map[xPos, yPos].NavalClear();	
        }
        // Rebinding must follow the transfer, since GXY, currentOwner and the checks below now
        // refer to the destination fleet.
        xPos = path[path.Count - 1].x;
        yPos = path[path.Count - 1].y;
        path.Clear ();        
        Selector.NewUpdateSameUnitIfCanMove (xPos, yPos);
        // After joining a friendly fleet that was already there, this counter is destroyed rather
        // than leaving two counters on one hex.
        if (stack)
        {
            DestroyFleetMarker ();
        }
        // On a naval loop hex the fleet is handed to Game.M.loop and the hex gets an empty Fleet.
        // Undo is cleared because that transfer cannot be reversed.
        if (Game.M.map[xPos,yPos].IsNavalLoop ())
        {            
            UndoMove.Clear();
            Game.M.loop.EnterNaval (xPos, yPos);
            Game.M.map [xPos, yPos].naval = new Fleet (); //remove naval	
            Destroy (this.gameObject);
        }
        // The false argument asks for interception at the end of a move.
        EnemyIntercept (false);
        GameMenu.MapOn ();

    }
    #region AI_Action
    /// <summary>
    /// Refreshes the counter when the hex requests it. It first clears the update flag, removes an
    /// empty fleet, runs AI orders when flagged, and handles a forced retreat. It then returns dead
    /// units to the force pool and redraws text, image and visibility. The AI move helpers call
    /// back into this method, and ExecuteMovementOrders calls AIClearAction before it does.
    /// </summary>
    void Update_AIAction()
    {
        Game.M.map[xPos, yPos].UpdateNavalOff();
        if (Game.M.map[xPos, yPos].naval.IsEmpty)
        {
            RemoveCounter();
            return;
        }

        if (Game.M.map[xPos, yPos].IsAIExecuteOrders())
        {
            ExecuteMovementOrders();
        }
        if (Game.M.map[xPos, yPos].IsAIMoveNavalRetreat())
        { //don't remove
            // A retreat always moves every unit, so all are selected before Retreat chooses a hex.
            Fleet.SelectAll(Game.M.map[xPos, yPos].naval.Count);
            Hex.MapXY m = Game.M.map[xPos, yPos].naval.Retreat(xPos,yPos);
            if (Hex.IsValidMapXY(m))
            {
                RetreatMove(m);
                // When the alliance's opponent is AI, the retreated fleet is also ordered to
                // return to base on later turns.
                if (Game.IsOpponentAI(Game.M.country[currentOwner].politics.alliance))
                {
                    Game.M.map[xPos, yPos].naval.SetReturnToBaseG();
                }
                ReportManager.GlobalAdd("Fleet retreats at " + xPos + "/" + yPos);
                ReportManager.CombatLogAddText(Utility.String("Fleet retreats at " + xPos + "/" + yPos));
                ReportManager.CombatLogCreate(xPos, yPos, "Fleet Retreat");
                return;
            }
        }
        
        // Backwards removal: units with exactly zero health go back to the force pool before
        // leaving the group.
        for (int h = Game.M.map[xPos, yPos].naval.Count - 1; h > -1; h--)
        {
            if (Game.M.map[xPos, yPos].naval.group[h].health == 0)
            {
                Game.M.map[xPos, yPos].naval.ReturnToForcePool(h);
                Game.M.map[xPos, yPos].naval.group.RemoveAt(h);
            }
        }
        if (Game.M.map[xPos, yPos].naval.Count == 0)
        {
            // Calls this class's parameterless Destroy, which also clears the selection and the
            // group, not Unity's Object.Destroy.
            Destroy();
            return;
        }
        UpdateTextAndImage();
        // The displayed ship count is randomised on each refresh.
        Game.M.map[xPos, yPos].naval.SetRandomNumberOfShips();
        ShiftFleetIfLandUnitInHex();
        // Visibility follows Game.M.toggleUnits for the current move-order turn and applies to the
        // counter and all its child renderers.
        Renderer[] hide = this.GetComponentsInChildren<Renderer>();
        if (Game.M.toggleUnits[Game.M.moveOrderTurn])
        {
            this.GetComponent<Renderer>().enabled = true;            
            foreach (Renderer hider in hide)
            {
                hider.enabled = true;
            }
        }
        else
        {
            this.GetComponent<Renderer>().enabled = false;
            foreach (Renderer hider in hide)
            {
                hider.enabled = false;
            }
        }
    }
    /// <summary>
    /// Text and badges depend on the viewer. A neutral minor power shows only a dash. A human owner
    /// in an AI, hotseat or PBEM game sees stats plus supply and reinforcement icons. Anyone else
    /// sees a dash and no reinforcement badge. The children are used by index: TextMesh 0,
    /// SpriteRenderer 0 for supply and 1 for reinforcement.
    /// </summary>
    void UpdateTextAndImage()
    {

        TextMesh[] texty = this.GetComponentsInChildren<TextMesh>();
        UpdateImage();
        if (!Game.M.country[currentOwner].IsMajorPower () && Game.M.country[currentOwner].IsNeutral())
        {
            texty[0].text = "\n\n-";
        }
        else
        {
            SpriteRenderer[] spY = this.GetComponentsInChildren<SpriteRenderer>();
            if(Game.IsHumanInAIGame(currentOwner) || Game.IsHumanTurnInHotseatOrPBEM(currentOwner))
            { 
               
                texty[0].text = Options.NavalStat(Game.M.map[xPos,yPos].naval);              

                // The checks run in order, so special supply wins over low supplies, which wins
                // over no supplies. If none applies, the icon is hidden.
                if (Game.M.map [xPos, yPos].naval.UsedSpecialSupply ())
                {
                    spY [0].sprite = supplyStatus [2];
                    spY [0].enabled = true;
                }
                else if (Game.M.map [xPos, yPos].naval.IsLowSupplies ())
                {
                    spY [0].sprite = supplyStatus [1];
                    spY [0].enabled = true;
                }
                else if (Game.M.map [xPos, yPos].naval.IsNoSupplies ())
                {
                    spY [0].sprite = supplyStatus [0];
                    spY [0].enabled = true;
                }
                else
                {
                    spY [0].sprite = null;
                    spY [0].enabled = false;
                }
                // Set if any unit in the fleet has priority on. The scan stops at the first such
                // unit.
                bool Priority = false;
                foreach (Unit value in Game.M.map[xPos,yPos].naval.group) {
                    if (value.IsPriorityOn) {
                        Priority = true;
                        break;
                    }
                }
                // With replacements on, the badge appears only when a priority unit exists. With
                // replacements off, the other badge is always shown.
                if (Game.M.map [xPos, yPos].naval.IsReplacementOn)
                {
                    spY [1].sprite = null;
                    if (Priority)
                    {
                        spY [1].sprite = reinforcementImage [0];
                    }
                }
                else {
                    spY [1].sprite = reinforcementImage [1];
                }
            }
            else {
                // The extra newline shifts the dash compared with the neutral case above.
                texty[0].text = "\n\n\n-"; 
                spY [1].sprite = null;
            }
        }
    }
    /// <summary>
    /// Picks the sheet column: night move first, then an all-sub fleet, otherwise a plain fleet.
    /// The owner's index selects the row.
    /// </summary>
    void UpdateImage()
    {        
        if (Game.M.map[xPos,yPos].naval.IsNightMove())
		{
            ChangeUV(Unit.FleetMarkerNightImage,Game.M.map[xPos, yPos].naval.owner());
		}
		else if (Game.M.map[xPos,yPos].naval.IsSubFleet())
		{
            ChangeUV(Unit.SubGroupImage,Game.M.map[xPos, yPos].naval.owner());
        }
		else
        {
            ChangeUV(Unit.FleetMarkerImage,Game.M.map[xPos, yPos].naval.owner());
        }
	}
    /// <summary>
    /// Moves the selected AI ships to m, where m.g holds the move cost. Three cases are decided
    /// before moving. If the destination is empty and all units are selected, this counter moves.
    /// If it is empty but only some are selected, this counter moves and a new one is spawned for
    /// the ships left behind. If the destination holds ships, they join and this counter stays. A
    /// valid enemy triggers combat after the first two cases.
    /// </summary>
    void AIMoveAndCombatWithCost_G(Hex.MapXY m, Hex.MapXY enemy,bool moveGather)
    {
        Game.M.map[xPos, yPos].AIClearAction();
        bool joinFleet = false;
        bool splitFleet = false;
        bool wholeFleet = false;
        bool allSelected = Fleet.IsAllSelected(Game.M.map[xPos, yPos].naval.Count);
        if (Game.M.map[m.x, m.y].naval.IsEmpty && allSelected)
        {
            wholeFleet = true;
        }
        if (Game.M.map[m.x, m.y].naval.HasShipsAtLocation())
        {
            joinFleet = true;
        }
        if (Game.M.map[m.x, m.y].naval.IsEmpty && !allSelected)
        {
            splitFleet = true;
        }
        // When moveGather is set, the gather target is read from the origin fleet before it is
        // cleared, so it travels with the moved ships.
        if (moveGather)
        {
            Game.M.map[m.x, m.y].naval.gather = GXY;
            Game.M.map[xPos, yPos].naval.SetNullG();
        }
        else
        {
            Game.M.map[xPos, yPos].naval.SetNullG();
        }
        if (wholeFleet)
        {
            Game.M.replay.AddMoveNaval(xPos, yPos, m.x, m.y, currentOwner);
            Game.M.map[xPos, yPos].naval.MoveSelectedGroupsToNewFleet(m.x, m.y);
            Game.M.map[xPos, yPos].UpdateUnits();
            Game.M.map[m.x, m.y].UpdateUnits();
            // The cost m.g is charged on the destination fleet, with the origin fleet's
            // operationPoints passed along.
            Game.M.map[m.x, m.y].naval.UseOperationPointMoveBeforeMovingUnits(m.g, Game.M.map[xPos, yPos].naval.operationPoints);
            transform.position = new Vector3(Game.M.hexMap[m.x, m.y].xPosition, Game.M.hexMap[m.x, m.y].yPosition, transform.position.z);
            xPos = m.x;
            yPos = m.y;            
            EnemyIntercept(false);
            // Attacks only if an enemy was given, the fleet is not weak and it still has operation
            // points. A carrier fleet strikes when the weather lets aircraft fly to the target and
            // the hex distance is within CV strike range. Otherwise a surface attack needs the
            // target within surface range.
            if (Hex.IsValidMapXY(enemy) && !Game.M.map[xPos,yPos].naval.IsWeak () && Game.M.map[xPos,yPos].naval.OperationPoints > 0)
            {
                AI.SetDelayTimer(Options.DisplayAttackTimeAI);
                Mouse.MoveCameraToFollow(enemy.x, enemy.y);
                float distance = Hex.HexDistance(xPos, yPos, enemy.x, enemy.y);
                bool asCarrierAttack = Game.M.map[xPos, yPos].naval.IsCarrierFleet() && Game.M.map[xPos, yPos].weather.CanFlyAir(enemy.x, enemy.y);
                if (!asCarrierAttack && distance <= Game.M.map[xPos,yPos].naval.RangeSurfaceShips())
                {
                    AI.NavalSurfaceCombat(xPos, yPos, enemy.x, enemy.y);
                }
                if (asCarrierAttack && distance <= Game.M.map[xPos, yPos].naval.RangeCVStrike())
                {                    
                    AI.NavalAirCombat(xPos, yPos, enemy.x, enemy.y);
                }                
                Game.M.map[enemy.x, enemy.y].UpdateUnits();
            }
        }
        if (splitFleet)
        {
            Game.M.replay.AddMoveNaval(xPos, yPos, m.x, m.y, currentOwner); 
            Game.M.map[xPos, yPos].naval.MoveSelectedGroupsToNewFleet(m.x, m.y);
            Game.M.map[xPos, yPos].UpdateUnits();
            Game.M.map[m.x, m.y].UpdateUnits();
            Game.M.map[m.x, m.y].naval.UseOperationPointMoveBeforeMovingUnits(m.g, Game.M.map[xPos, yPos].naval.operationPoints);
            // The old coordinates are kept so the new counter for the ships left behind is spawned
            // on the hex just left.
            int x = xPos;
            int y = yPos;
            xPos = m.x;
            yPos = m.y;
            transform.position = new Vector3(Game.M.hexMap[m.x, m.y].xPosition, Game.M.hexMap[m.x, m.y].yPosition, transform.position.z);
            ObjectManager.InstantiateNavalUnit(x, y, true);
            EnemyIntercept(false);
            if (Hex.IsValidMapXY(enemy) && !Game.M.map[m.x, m.y].naval.IsWeak() && Game.M.map[m.x, m.y].naval.OperationPoints > 0)
            {
                AI.SetDelayTimer(Options.DisplayAttackTimeAI);
                Mouse.MoveCameraToFollow(enemy.x, enemy.y);
                // Range here uses Hex.EucDistance, while the whole-fleet case uses
                // Hex.HexDistance.
                float distance = Hex.EucDistance(m.x, m.y, enemy.x, enemy.y);
                bool asCarrierAttack = Game.M.map[m.x, m.y].naval.IsCarrierFleet() && Game.M.map[m.x, m.y].weather.CanFlyAir(enemy.x, enemy.y);
                if (!asCarrierAttack && distance <= Game.M.map[m.x, m.y].naval.RangeSurfaceShips())
                {
                    AI.NavalSurfaceCombat(m.x, m.y, enemy.x, enemy.y);
                }
                if (asCarrierAttack && distance <= Game.M.map[m.x, m.y].naval.RangeCVStrike())
                {                    
                    AI.NavalAirCombat(m.x, m.y, enemy.x, enemy.y);
                }                
                Game.M.map[enemy.x, enemy.y].UpdateUnits();
                Game.M.map[m.x, m.y].UpdateUnits();
            }
        }
        // Joining leaves xPos/yPos on the origin, so the interception check and the final refresh
        // below look at the hex the ships left.
        if (joinFleet)
        {
            Game.M.replay.AddMoveNaval(xPos, yPos, m.x, m.y, currentOwner);
            Game.M.map[xPos, yPos].naval.MoveSelectedGroupsToNewFleet(m.x, m.y);
            Game.M.map[xPos, yPos].UpdateUnits();
            Game.M.map[m.x, m.y].naval.UseOperationPointMoveBeforeMovingUnits(m.g, Game.M.map[xPos, yPos].naval.operationPoints);
            Game.M.map[m.x, m.y].UpdateUnits();
            EnemyIntercept(false);
        }
        SoundManager.NoRepeat.PlayMovementNaval();        
        // The final refresh may destroy this counter if the origin is now empty.
        Update_AIAction();
    }
    /// <summary>
    /// Moves the whole fleet to the retreat hex m. The fleet's ID level is carried across, then
    /// lowered by one, and the fleet is put in raider mode.
    /// </summary>
    void RetreatMove(Hex.MapXY m)
    {
        Game.M.map[xPos, yPos].AIClearAction();
        Fleet.SelectAll(Game.M.map[xPos, yPos].naval.Count);
        Game.M.replay.AddMoveNaval(xPos, yPos, m.x, m.y, currentOwner);            
        // Read before the move, because afterwards the ID level is set again on the destination
        // fleet.
        int idLevel = Game.M.map[xPos, yPos].naval.CurrentIDLevel();
        Game.M.map[xPos, yPos].naval.MoveSelectedGroupsToNewFleet(m.x, m.y);
        Game.M.map[xPos, yPos].UpdateUnits();
        Game.M.map[m.x, m.y].UpdateUnits();
        Game.M.map[m.x, m.y].naval.UseOperationPointMoveBeforeMovingUnits(m.g, Game.M.map[xPos, yPos].naval.operationPoints);
        transform.position = new Vector3(Game.M.hexMap[m.x, m.y].xPosition, Game.M.hexMap[m.x, m.y].yPosition, transform.position.z);
        xPos = m.x;
        yPos = m.y; 
        Game.M.map[xPos, yPos].naval.SetIDLevel(idLevel);
        Game.M.map[xPos, yPos].naval.DecreaseIDLevel();
        Game.M.map[xPos, yPos].naval.SetRaiderMode();
        SoundManager.NoRepeat.PlayMovementNaval();
        Update_AIAction();        
    }
    /// <summary>
    /// Lands every land group of the fleet at (x, y). Each goes onto that hex if its land slot is
    /// empty, otherwise onto a hex found by MapFind.AIDisembark3Range. The first group that finds
    /// no spot makes it return false with no redraw. Otherwise it returns true, even when there was
    /// no land group.
    /// </summary>
    bool AIDisembarkLandWithin3Range(int x, int y)
    {
        for (int h = Game.M.map[x, y].naval.Count - 1; h > -1; h--)
        {	//attempt to disembark all land groups
            if (Game.M.map[x, y].naval.group[h].IsLandBranch())
            {
                if (Game.M.map[x, y].HasEmptyLand)
                {
                    Game.M.map[x, y].land = Game.M.map[x, y].naval.group[h];
                    ObjectManager.InstantiateLandUnit(x, y);
                    Game.M.map[x, y].naval.group.RemoveAt(h);
                    Game.M.map[x, y].UpdateUnits();
                    // Any landing uses up the fleet's operation points.
                    Game.M.map[x, y].naval.operationPoints = 0;
                    // A unit landed outside supply-source range gets gather.g set to 106. On this
                    // hex HQ units are exempt, but in the branch below they are not.
                    if (!Game.M.map[x, y].supply.IsInSupplySourceRange() && !Game.M.map[x, y].land.IsHQ())
                    {
                        Game.M.map[x, y].land.gather.g = 106;
                    }
                }
                else
                {
                    Hex.MapXY disembarkLocation = MapFind.AIDisembark3Range(x, y);
                    if (!Hex.IsValidMapXY(disembarkLocation))
                    {
                        return false;
                    }
                    Game.M.map[disembarkLocation.x, disembarkLocation.y].land = Game.M.map[x, y].naval.group[h];
                    // Units put ashore on a neighbouring hex cannot move again this turn.
                    Game.M.map[disembarkLocation.x, disembarkLocation.y].land.moveLeft = 0;
                    ObjectManager.InstantiateLandUnit(disembarkLocation.x, disembarkLocation.y);
                    Game.M.map[x, y].naval.group.RemoveAt(h);
                    Game.M.map[x, y].UpdateUnits();
                    Game.M.map[x, y].naval.operationPoints = 0;
                    if (!Game.M.map[disembarkLocation.x, disembarkLocation.y].supply.IsInSupplySourceRange())
                    {
                        Game.M.map[disembarkLocation.x, disembarkLocation.y].land.gather.g = 106;
                    }
                }
            }
        }
        if (Game.M.map[x, y].naval.IsEmpty)
        {
            RemoveCounter();
            return true;
        }
        else
        {
            Update_AIAction();
            return true;
        }

    }

    /// <summary>
    /// Unloads each air group onto the first hex within AI_StrategicRange that has a valid
    /// airfield, is in supply-source range, is on the same landmass, is controlled by a friend of
    /// the fleet's owner, and has an empty air slot. It returns true if at least one group was
    /// unloaded.
    /// </summary>
    bool AIDisembarkAir(int x, int y)
    {
        bool disembarked = false;
        List<Hex.MapXY> sr = Hex.BreadthAreaSimple(x, y, Game.M.AI_StrategicRange);
        for (int h = Game.M.map[x, y].naval.Count - 1; h > -1; h--)
        {	//attempt to disembark all air groups
            if (Game.M.map[x, y].naval.group[h].IsAirBranch())
            {
                foreach (Hex.MapXY m in sr)
                {
                    if (Game.M.map[m.x, m.y].IsValidAirField() && Game.M.map[m.x, m.y].supply.IsInSupplySourceRange() && Game.M.map[m.x, m.y].IsSameLandMass(x, y) && Game.M.map[m.x, m.y].IsFriendlyControl(Game.M.map[x, y].naval.owner()) && Game.M.map[m.x, m.y].HasEmptyAir)
                    {
                        Game.M.map[m.x, m.y].air = Game.M.map[x, y].naval.group[h];
                        Game.M.map[m.x, m.y].air.moveLeft = 0;
                        ObjectManager.InstantiateAirUnit(m.x, m.y);
                        Game.M.map[x, y].naval.group.RemoveAt(h);
                        Game.M.map[x, y].UpdateUnits();
                        Game.M.map[x, y].naval.operationPoints = 0;
                        Game.M.map[m.x, m.y].UpdateUnits();
                        disembarked = true;
                        // The break moves on to the next air group once one has landed, so two
                        // groups never fill the same slot.
                        break;
                    }
                }
            }
        }
        if (Game.M.map[x, y].naval.IsEmpty)
        {
            RemoveCounter();
        }
        else
        {
            Update_AIAction();
        }
        return disembarked;
    }

    /// <summary>
    /// AI amphibious assault. It spends the fleet's attack, then targets this hex if it is a land
    /// invasion hex with an empty land slot, otherwise the first non-open-sea hex with an empty
    /// land slot in the 7-hex area. At most one land group goes ashore per call, and it returns
    /// true as soon as a land group is handled.
    /// </summary>
    bool AIInvasion()
    {
        Mouse.MoveCameraToFollow(xPos, yPos);
        int embarkedBeforeRound = Game.M.map[xPos, yPos].naval.LandGroupCount();
        Game.M.map[xPos, yPos].naval.AttackUsed();
        Game.M.map[xPos, yPos].naval.SetFleetMode();
        Damage blood = new Damage();
        blood.ClearVariables();
        bool invasionPossible = false;
        int invadeX = xPos;
        int invadeY = yPos;
        if (Game.M.map[xPos, yPos].IsInvasionHex() && Game.M.map[xPos, yPos].HasEmptyLand && !Game.M.map[xPos, yPos].IsOpenSea())
        {
            invasionPossible = true;
        }
        else
        {
            List<Hex.MapXY> ring7 = Hex.Get7HexArea(xPos, yPos);
            foreach (Hex.MapXY m in ring7)
            {
                if (!Game.M.map[m.x, m.y].IsOpenSea() && Game.M.map[m.x, m.y].HasEmptyLand)
                {
                    invadeX = m.x;
                    invadeY = m.y;
                    invasionPossible = true;
                    break;
                }
            }
        }
        if (invasionPossible)
        {
            int invadingCountry = currentOwner;
            for (int index = Game.M.map[xPos, yPos].naval.Count - 1; index > -1; index--)
            {
                if (Game.M.map[xPos, yPos].naval.group[index].IsLandBranch())
                {
                    // The landing country declares war on the hex's controller when it is neither
                    // at war with it nor allied to it. An allied target instead takes the peaceful
                    // landing path below.
                    bool atWar = Game.M.country[invadingCountry].politics.atWar[Game.M.map[invadeX, invadeY].control];
                    if (!atWar && !Game.M.country[invadingCountry].IsAllied(Game.M.map[invadeX, invadeY].control))
                    {
                        Politics.DeclareWarAI(invadingCountry, Game.M.map[invadeX, invadeY].control); //AI invasion case
                        atWar = true;
                    }
                    if (atWar)
                    {
                        string invadedCountryName = Game.M.country[Game.M.map[invadeX, invadeY].control].name;
                        Unit invader = Game.M.map[xPos, yPos].naval.group[index];
                        // Combat changes the invader through ref. The hex changes hands only if
                        // the invader survives.
                        blood.Invasion(ref invader, invadeX, invadeY);
                        Game.M.map[invadeX, invadeY].land = invader;
                        SoundManager.NoRepeat.PlayLandCombat();
                        if (invader.health > 0)
                        {
                            SetInvasionHexController(invadeX, invadeY, invader.owner);
                        }
                        MapManager.ChangeSingle(MapManager.ControlMap, invadeX, invadeY);
                        Game.M.map[xPos, yPos].naval.group.RemoveAt(index);
                        ReportManager.ClearBattleShowAndAddTitle();
                        string moveName = "Invasion";
                        if (invader.health > 0)
                        {
                            ReportManager.CombatLogAddText(Utility.String("\n<b>Invader Losses</b>\nAir: <color=yellow>", Damage.DAirDamage.ToString(), "</color>\nLand: <color=yellow>", Damage.DLandDamage.ToString(), "</color>\n\n<b>Defender Losses</b>\nAir: <color=yellow>", Damage.AAirDamage.ToString() + "</color>\nLand: <color=yellow>", Damage.ALandDamage.ToString(), "</color>"));
                            if (Game.M.map[invadeX, invadeY].HasEnemyAir(invader.owner)) //invasion overruns air
                            {
                                Game.M.map[invadeX, invadeY].air.OverrunAirOn();
                                Game.M.map[invadeX, invadeY].UpdateAirOn();
                                ReportManager.GlobalAdd(Game.M.map[invadeX, invadeY].air.name + " OVERRUN at " + invadeX + "/" + invadeY);
                                ReportManager.CombatLogCreateAirOverrun(invadeX, invadeY, Game.M.map[xPos, yPos].land.name, Game.M.map[invadeX, invadeY].air.name);
                                Game.M.buildQueue[Game.M.map[invadeX, invadeY].air.owner].Add(Game.M.map[invadeX, invadeY].air);
                            }
                        }
                        else
                        {
                            ReportManager.CombatLogAddText(Utility.String("\n<b>Attacker Losses</b>\nAir: <color=yellow>", Damage.DAirDamage.ToString(), "</color>\nLand: <color=yellow>", Damage.DLandDamage.ToString(), "</color>\n\n<b>Defender Losses</b>\nAir: <color=yellow>", Damage.AAirDamage.ToString() + "</color>\nLand: <color=yellow>", Damage.ALandDamage.ToString(), "</color>INVASION FORCE DESTROYED"));
                        }
                        ReportManager.CombatLogCreate(invadeX, invadeY, moveName);

                        // The landed unit gets a counter and a beach order whatever the combat
                        // result.
                        ObjectManager.InstantiateLandUnit(invadeX, invadeY);
                        Game.M.map[invadeX, invadeY].land.SetOnTheBeachG();
                        if (!Game.M.map[invadeX, invadeY].land.IsHQ())
                        {
                            Game.M.map[invadeX, invadeY].land.SetOnTheBeachG();
                        }
                        ObjectManager.SetDamagePopup(invadeX, invadeY, DamagePopup.LandDDamage, Damage.AMissionDamage.ToString());
                        ObjectManager.InstantiateDamagePopup();
                        

                        Game.M.map[xPos, yPos].naval.NightMoveOff();
                        Game.M.map[xPos, yPos].UpdateUnits();
                        Game.M.map[invadeX, invadeY].UpdateUnits();

                        //beachhead counter
                        embarkedBeforeRound = Game.M.map[xPos, yPos].naval.LandGroupCount();

                        ReportManager.GlobalAdd(Utility.String(Game.M.country[invader.owner].name, " invades ", invadedCountryName, " at ", invadeX.ToString(), ", ", invadeY.ToString()));
                        if (Game.M.map[xPos, yPos].naval.IsEmpty)
                        {
                            RemoveCounter();
                        }
                        // A fleet that has landed its last land group but still has ships switches
                        // to beachhead duty.
                        if (Game.M.map[xPos, yPos].naval.Count > 0 && embarkedBeforeRound == 0)
                        {
                            Game.M.map[xPos, yPos].naval.SetBeachHeadG();
                        }
                        // Any landing ends the fleet's movement for the turn.
                        Game.M.map[xPos, yPos].naval.operationPoints = 0;
                    }
                    else {
                        // Landing in allied territory uses the peaceful disembark on the invasion
                        // hex's coordinates.
                        AIDisembarkLandWithin3Range (invadeX, invadeY);
                    }
                    return true;
                }

            }
        }
        // Reached only when no land group was handled. The counter is then removed or refreshed,
        // and false is returned.
        if (Game.M.map[xPos, yPos].naval.IsEmpty)
        {
            RemoveCounter();
        }
        else
        {
            Update_AIAction();
        }
        return false;
    }
    /// <summary>
    /// Parameterless overload separate from Object.Destroy. It resets the selection, re-sorts the
    /// owner's unit names, clears the group and removes the counter.
    /// </summary>
    void Destroy()
    {
        Selector.NewUpdate();
        EditorMenu.SortUnitNames(currentOwner, 1);
        Game.M.map[xPos, yPos].naval.group.Clear();
        DestroyFleetMarker();
    }
    void DestroyFleetMarker()
    {
        Destroy(this.gameObject);
    }
    /// <summary>
    /// Over an empty land slot the counter sits centred at depth -14. With a land unit present it
    /// is offset by 0.2 on both axes and drawn at depth -15 so both counters stay visible.
    /// </summary>
    void ShiftFleetIfLandUnitInHex()
    {
        if (Game.M.map[xPos, yPos].HasEmptyLand)
        {
            transform.position = new Vector3(Game.M.hexMap[xPos, yPos].xPosition, Game.M.hexMap[xPos, yPos].yPosition, -14);
        }
        else
        {
            transform.position = new Vector3(Game.M.hexMap[xPos, yPos].xPosition + 0.2f, Game.M.hexMap[xPos, yPos].yPosition + 0.2f, -15);
        }
    }
    /// <summary>
    /// Clears the selection only if it points at this hex. It flags the land and air slots for
    /// redraw before the counter is destroyed.
    /// </summary>
    void RemoveCounter()
    {
        if (Selector.IsAtLocation(xPos, yPos))
        {
            Selector.NullUpdate();
        }
        Game.M.map[xPos, yPos].UpdateLandOn();
        Game.M.map[xPos, yPos].UpdateAirOn();
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Resolves enemy interception of this fleet. Sub fleets are never intercepted. Night moves
    /// skip air interdiction. If ships remain after the air strike, naval interdiction follows, as
    /// a carrier strike when weather allows flying, otherwise surface combat. It returns whether
    /// any ship health remains and clears the selection when none does.
    /// </summary>
    bool EnemyIntercept(bool startMoveOrEndMove) //true for start of move, false for end of move
    {       
        if (!Game.M.map[xPos, yPos].naval.IsSubFleet())
        {  
            if (!Game.M.map[xPos, yPos].naval.IsNightMove())
            {                
                Hex.MapXY airZOC = MapFind.AirInterdiction(xPos, yPos, startMoveOrEndMove);
                NavalInterdiction properData = new NavalInterdiction();
                if (Hex.IsValidMapXY(airZOC))           //air
                {
                    ObjectManager.InstantiateInterdictionLine(airZOC, xPos, yPos);
                    Game.M.replay.AddInterdictNaval(airZOC.x, airZOC.y, xPos, yPos, Game.M.map[airZOC.x, airZOC.y].air.owner);
                    UndoMove.Clear();
                    properData.AirInterceptsNaval(airZOC.x, airZOC.y, xPos, yPos, ref Game.M.map[xPos,yPos].naval.group);
                }
            }//not at night
            // Naval interdiction is tried only when air interdiction left units in the fleet.
            if (Game.M.map[xPos, yPos].naval.Count > 0)         //naval
            {                
                Hex.MapXY nZOC = MapFind.NavalInterdiction(xPos, yPos, startMoveOrEndMove);
                if (Hex.IsValidMapXY(nZOC))
                {
                    NavalInterdiction properData = new NavalInterdiction();
                    ObjectManager.InstantiateInterdictionLine(nZOC, xPos, yPos);                    
                    Game.M.replay.AddInterdictNaval (nZOC.x, nZOC.y, xPos, yPos, Game.M.map[nZOC.x,nZOC.y].naval.owner());
                    if (Game.M.map[nZOC.x, nZOC.y].naval.IsCarrierFleet() && Game.M.map[xPos,yPos].weather.CanFlyAir())
                    {
                        properData.CarrierInterceptsNaval(nZOC.x, nZOC.y, xPos, yPos, ref Game.M.map[xPos, yPos].naval.group);
                    }
                    else //must be surface combat
                    {
                        properData.SurfaceInterceptsNaval(nZOC.x, nZOC.y, xPos, yPos, ref Game.M.map[xPos, yPos].naval.group);
                    }                    
                    UndoMove.Clear();                    
                }
            }
        }
        if (Game.M.map[xPos, yPos].naval.TotalCurrentHealthOfNavalShipsOnly () < 1)
        {
			Selector.NullUpdate ();
        }
        return Game.M.map[xPos, yPos].naval.TotalCurrentHealthOfNavalShipsOnly() > 0;
    }
    /// <summary>
    /// Changes hands only when the hex's controller is at war with the invader. A scorched-earth
    /// owner loses rail (ports excepted) and has production and oil damage set to their full
    /// values. Control is then taken unless the hex is already friendly or its owner surrendered,
    /// and the control map is repainted in every case.
    /// </summary>
    void SetInvasionHexController(int x, int y, int invaderCountry)
    {
        if (Game.M.country[Game.M.map[x, y].control].politics.atWar[invaderCountry])
        {
            if (Game.M.country[Game.M.map[x, y].owner].scortchedEarth) //even incorporate into player version
            {
                if (Game.M.map[x, y].IsRail() && !Game.M.map[x, y].IsPort())
                {
                    Game.M.map[x, y].DamageRail();
                }
                if (Game.M.map[x, y].productionDamaged == 0)
                {
                    Game.M.map[x, y].productionDamaged = Game.M.map[x, y].ProductionUseValue;
                }
                else
                {
                    Game.M.map[x, y].productionDamaged = Game.M.map[x, y].ProductionUseValue;
                }
                if (Game.M.map[x, y].oilDamaged == 0)
                {
                    Game.M.map[x, y].oilDamaged = Game.M.map[x, y].OilValue;
                }
                else
                {
                    Game.M.map[x, y].oilDamaged = Game.M.map[x, y].OilValue;
                }
            }
            if (!Game.M.map[x, y].IsFriendlyControl(invaderCountry) && !Game.M.country[Game.M.map[x, y].owner].politics.surrendered)
            {
                // Retaking an ally's hex gives control back to the owner's controller rather than
                // to the invader.
                if (Game.M.country[invaderCountry].IsAllied(Game.M.map[x, y].owner))
                {
                    Game.M.map[x, y].control = Game.M.country[Game.M.map[x, y].owner].Controller;
                }
                else {
                    Game.M.map[x, y].control = Game.M.country[invaderCountry].Controller;
                }
            }
        }
        MapManager.ChangeSingle(MapManager.ControlMap, x, y);
    }

    /// <summary>
    /// Points the quad at one tile of a grid of 90 by 76 pixel tiles. tileTypeX counts columns from
    /// the left and tileTypeY counts rows from the top, both from 1. For a 900 by 760 sheet the
    /// grid is 10 by 10, and tileTypeX 3 with tileTypeY 2 gives u from 0.2 to 0.3 and v from 0.8 to
    /// 0.9.
    /// </summary>
    void ChangeUV(int tileTypeX, int tileTypeY) {
        // Reading rend.material gives this renderer its own material instance, so changing its
        // texture does not affect other counters.
        Renderer rend = GetComponent<Renderer>();
        if (!Options.AltCounters)
        {
            rend.material.mainTexture = images[0];
        }
        else {
            rend.material.mainTexture = images[1];
        }
        
        int wid = rend.material.mainTexture.width;
        int hei = rend.material.mainTexture.height;
        
        // Integer division, so any extra pixels beyond whole tiles are ignored.
        int numtilesX = wid / 90;
        int numtilesY = hei / 76;
        float uvX1 = ((float)tileTypeX - 1) / (float)numtilesX;
        float uvY1 = ((float)numtilesY - tileTypeY) / (float)numtilesY;
        float uvX2 = (float)tileTypeX / (float)numtilesX;
        float uvY2 = ((float)numtilesY - tileTypeY + 1) / (float)numtilesY;
        float uvX3 = (float)tileTypeX / (float)numtilesX;
        float uvY3 = ((float)numtilesY - tileTypeY) / (float)numtilesY;
        float uvX4 = ((float)tileTypeX - 1) / (float)numtilesX;
        float uvY4 = ((float)numtilesY - tileTypeY + 1) / (float)numtilesY;
        Mesh msh = GetComponent<MeshFilter>().mesh;
        // The mesh must have at least four vertices in the order written below.
        Vector2[] uvs = msh.uv;
        // Corners in order: lower-left, upper-right, lower-right, upper-left of the chosen tile.
        uvs[0] = new Vector2(uvX1, uvY1);
        uvs[1] = new Vector2(uvX2, uvY2);
        uvs[2] = new Vector2(uvX3, uvY3);
        uvs[3] = new Vector2(uvX4, uvY4);
        msh.uv = uvs;
    }

    //AI Action
    void ExecuteMovementOrders()
    {
        // Stays Hex.Null unless a same-water-area search below sets it, and the later validity
        // checks rely on that.
        Hex.MapXY port = Hex.Null;
        // Clears the hex's action flags before anything below calls Update_AIAction again.
        Game.M.map[xPos, yPos].AIClearAction();
        // Neutral owners and fleets without operation points take no action.
        if (Game.M.country[currentOwner].IsNeutral() || Game.M.map[xPos, yPos].naval.operationPoints == 0)
        {
            return;
        }
        // A fleet in a port controlled by an enemy at war is flagged to retreat. The nested
        // refresh then carries out the retreat branch of Update_AIAction.
        if (Game.M.map[xPos, yPos].control > 0 && Game.M.country[Game.M.map[xPos, yPos].naval.owner()].politics.atWar[Game.M.map[xPos, yPos].control] && Game.M.map[xPos, yPos].IsPort())
        {
            Fleet.SelectAll(Game.M.map[xPos, yPos].naval.Count);
            Game.M.map[xPos, yPos].AIMoveNavalRetreatOn();
            Update_AIAction();
            return;
        }
        // Invasion order: units are resupplied, escorts are gathered and the whole fleet is
        // selected. With land units aboard there are three cases. Adjacent to the target with an
        // invasion order, it lands or repositions and tries again. Within fleetMovement minus
        // AI_TacticalRange hexes (7 if those were 10 and 3), it moves to an invasion zone near the
        // target and lands. Further away, it closes in. Each failure adds to the return-to-base
        // timer.
        if (Game.M.map[xPos, yPos].naval.IsInvasionG)
        {
            foreach (Unit value in Game.M.map[xPos, yPos].naval.group)
            {
                value.GiveUnitSupplies();
            }
            MapFind.GetEscortsInvasion(xPos, yPos);
            Game.M.map[xPos, yPos].naval.AIAutoResupply();
            Fleet.SelectAll(Game.M.map[xPos, yPos].naval.Count);
            if (Game.M.map[xPos, yPos].naval.HasLandUnit())
            {
                Hex.MapXY move = Hex.Null;
                if (Game.M.map[xPos, yPos].IsAIOrderInvasion() && Hex.EucDistance1(xPos, yPos, GXY))
                {
                    if (!AIInvasion())
                    {
                        move = MapFind.AIInvasionZone(xPos, yPos);
                        if (Hex.IsValidMapXY(move))
                        {
                            AIMoveAndCombatWithCost_G(move, Hex.Null, true);
                            // After repositioning, a fleet with no land units left but with ships
                            // remaining becomes a beachhead fleet.
                            if (AIInvasion() && !Game.M.map[xPos, yPos].naval.HasLandUnit() && Game.M.map[xPos, yPos].naval.Count > 0)
                            {
                                Game.M.map[xPos, yPos].naval.SetBeachHeadG();
                            }
                        }
                        else
                        {
                            if (Game.M.map[xPos, yPos].naval.ReturnToBaseTimerAdd())
                            {
                                Game.M.map[xPos, yPos].naval.SetReturnToBaseG();
                                ReturnToBase();
                            }
                        }
                    }
                }
                else if (Hex.HexDistance(xPos, yPos, GXY.x, GXY.y) <= Game.M.fleetMovement - Game.M.AI_TacticalRange)
                {
                    move = MapFind.AIInvasionZone(GXY.x, GXY.y);
                    if (Hex.IsValidMapXY(move))
                    {
                        AIMoveAndCombatWithCost_G(move, Hex.Null, true);
                        if (AIInvasion() && !Game.M.map[xPos, yPos].naval.HasLandUnit() && Game.M.map[xPos, yPos].naval.Count > 0)
                        {
                            Game.M.map[xPos, yPos].naval.SetBeachHeadG();
                        }
                    }
                    else
                    {
                        if (Game.M.map[xPos, yPos].naval.ReturnToBaseTimerAdd())
                        {
                            Game.M.map[xPos, yPos].naval.SetReturnToBaseG();
                        }
                    }
                }
                else
                {
                    move = MapFind.AIInvasionNavalMoveWithInGather(xPos, yPos, GXY);
                    if (Hex.IsValidMapXY(move))
                    {
                        AIMoveAndCombatWithCost_G(move, Hex.Null, true);
                    }
                    else
                    {
                        if (Game.M.map[xPos, yPos].naval.ReturnToBaseTimerAdd())
                        {
                            Game.M.map[xPos, yPos].naval.SetReturnToBaseG();
                        }
                    }
                }
                Update_AIAction();
                return;
            }
            else
            {
                // An invasion fleet with no land units aboard is sent home.
                Game.M.map[xPos, yPos].naval.SetReturnToBaseG();
            }
        }
        // Transport order: the target is abandoned if the enemy now controls it. At a friendly
        // target port the fleet unloads land and then air units and goes home. Otherwise it moves
        // toward the target within the same water area, or retargets the nearest suitable port
        // from AI.GetPort.
        if (Game.M.map[xPos,yPos].naval.IsTransportG)
        {
			foreach (Unit value in Game.M.map [xPos, yPos].naval.group)
            {
                value.GiveUnitSupplies();
            }
            MapFind.GetEscortsTransport(xPos, yPos);
            Game.M.map[xPos, yPos].naval.AIAutoResupply();
            Fleet.SelectAll(Game.M.map[xPos, yPos].naval.Count);
            if (Game.M.map[GXY.x, GXY.y].IsEnemyControl(currentOwner))
            { //target captured
                Game.M.map[xPos, yPos].naval.SetReturnToBaseG();
                ReturnToBase();
                return;
            }
            else if (Hex.IsXYEqual(GXY,xPos,yPos))
            {
                if (Game.M.map[xPos, yPos].IsFriendlyPort(currentOwner))
                {
                    if (Game.M.map[xPos, yPos].naval.HasLandUnit())
                    {
                        if (AIDisembarkLandWithin3Range(GXY.x, GXY.y))
                        {
                            Game.M.map[xPos, yPos].naval.SetReturnToBaseG();
                            ReturnToBase();
                            return;
                        }
                    }
                    if (Game.M.map[xPos, yPos].naval.HasAirUnit())
                    {
                        if (AIDisembarkAir(xPos, yPos))
                        {
                            Game.M.map[xPos, yPos].naval.SetReturnToBaseG();
                            ReturnToBase();
                            return;
                        }
                    }
                }
            }
            else
            {
                if(Game.M.map[xPos, yPos].IsSameWaterArea(GXY))
                {
                    port = MapFind.AINavalMoveHexToLocationMaxMove(xPos, yPos, GXY);
                }
                if (Hex.IsValidMapXY(port))
                {
                    AIMoveAndCombatWithCost_G(port, Hex.Null, true);
                    if (Hex.IsXYEqual(GXY, xPos, yPos) && Game.M.map[xPos, yPos].IsFriendlyPort(currentOwner))
                    {
                        if (Game.M.map[xPos, yPos].naval.HasLandUnit ())
                        {
                            if (AIDisembarkLandWithin3Range(GXY.x, GXY.y))
                            {
                                Game.M.map[xPos, yPos].naval.SetReturnToBaseG();
                                ReturnToBase();
                                return;
                            }
                        }
                        if (Game.M.map[xPos, yPos].naval.HasAirUnit())
                        {
                            if (AIDisembarkAir(xPos, yPos))
                            {
                                Game.M.map[xPos, yPos].naval.SetReturnToBaseG();
                                ReturnToBase();
                                return;
                            }
                        }
                    }
                    Update_AIAction();
                }
                else
                {
                    port = AI.GetPort(xPos, yPos, GXY.x, GXY.y);
                    if (Hex.IsValidMapXY(port))
                    {
                        // GXY now points at the substitute port, and the transport order is set
                        // again for it.
                        GXY = port; 
                        Game.M.map[xPos,yPos].naval.SetTransportG();
                        AIMoveAndCombatWithCost_G(port, Hex.Null, true);
                        if (Hex.IsXYEqual(GXY, xPos, yPos) && Game.M.map[xPos, yPos].IsFriendlyPort(currentOwner))
                        {
                            if (Game.M.map[xPos, yPos].naval.HasLandUnit())
                            {
                                if (AIDisembarkLandWithin3Range(GXY.x, GXY.y))
                                {
                                    Game.M.map[xPos, yPos].naval.SetReturnToBaseG();
                                    ReturnToBase();
                                    return;
                                }
                            }
                            if (Game.M.map[xPos, yPos].naval.HasAirUnit())
                            {
                                if (AIDisembarkAir(xPos, yPos))
                                {
                                    Game.M.map[xPos, yPos].naval.SetReturnToBaseG();
                                    ReturnToBase();
                                    return;
                                }
                            }
                        }                        
                        Update_AIAction();
                    }
                    else
                    {
                        ReturnToBase();
                    }
                }
            }
            // A transport that is carrying nothing and is not in port heads home.
            if (Game.M.map[xPos,yPos].naval.IsNotTransportingUnits () && !Game.M.map[xPos,yPos].IsPort () && !Game.M.map[xPos,yPos].naval.IsEmpty) {
                ReturnToBase ();
            }
			Update_AIAction ();
            return;
        }
        // Beachhead duty: every allied land unit in the 7-hex area that has not used special
        // supply is refilled to full supplies and loses suppression, but only while the fleet's
        // own hex is out of supply-source range. If nobody is served, the fleet goes home.
        if (Game.M.map[xPos, yPos].naval.IsBeachHeadG)
        {
            List<Hex.MapXY> area = Hex.Get7HexArea(xPos, yPos);
            bool charged = false;
            foreach (Hex.MapXY xy in area)
            {
                if (Game.M.map[xy.x, xy.y].HasLand && Game.M.country[currentOwner].IsAllied(Game.M.map[xy.x, xy.y].land.owner) && !Game.M.map[xy.x, xy.y].land.HasUsedSpecialSupply() && !Game.M.map[xPos, yPos].supply.IsInSupplySourceRange())
                {
                    Game.M.map[xy.x, xy.y].land.supplies = Game.M.maxUnitSupplyLevel;
                    // Suppression removed is the base plus four supply levels' worth. With a base
                    // of 2 and 1 per level, that would be 6.
                    Game.M.map[xy.x, xy.y].land.SuppressRemoval(Game.M.suppressionRecoveryBase + 4 * Game.M.suppressionRecoveryPerSupplyLevel);
                    Game.M.map[xy.x, xy.y].land.UsedSpecialSupplyOn ();
                    Game.M.map[xy.x, xy.y].UpdateLandOn();
                    charged = true;
                }
            }
            if (charged)
            {
                Game.M.map[xPos, yPos].naval.AttackUsed();
                Game.M.map[xPos, yPos].UpdateNavalOn();
            }
            else
            {
                Game.M.map[xPos, yPos].naval.SetReturnToBaseG();
                ReturnToBase();
                return;
            }
        }
        // A supply-raid order is dropped when no enemy port is in raid range.
        if (Game.M.map[xPos, yPos].naval.IsRaidSupplyG)
        {
            if (!MapFind.EnemyPortInRaidRange (xPos,yPos)){
				Game.M.map [xPos, yPos].naval.SetReturnToBaseG ();
            }
        }
        // A surface fleet with no order returns home when its airspace is unsafe for its number of
        // carrier groups.
        if (Game.M.map[xPos, yPos].naval.IsNullG && !Game.M.map[xPos, yPos].naval.IsSubFleet())
        {
			if (!MapFind.IsNavalSafeAirSpace (xPos, yPos,Game.M.map[xPos,yPos].naval.CarrierGroupCount()))
            {
				Game.M.map [xPos, yPos].naval.SetReturnToBaseG ();
            }
        }
		// Short of supplies at sea, the fleet heads home. In port it stays.
		if (Game.M.map[xPos,yPos].naval.IsLowSupplies() || Game.M.map[xPos,yPos].naval.IsNoSupplies())
        {
            if (!Game.M.map[xPos, yPos].IsPort())
            {
				Game.M.map [xPos, yPos].naval.SetReturnToBaseG ();
            }
        }
        if (Game.M.map[xPos, yPos].naval.IsReturnToBaseG)
        {
			ReturnToBase ();
            return;
        }
		// Sub fleets: in port they try, in order, a convoy raid area, a supply raid, and a
		// one-move intercept of the closest enemy non-sub fleet at sea. At sea they re-pick a raid
		// only under enemy air threat or when neither raid order is set.
		if (Game.M.map[xPos,yPos].naval.SelectAllSubs())
        {
            if (Game.M.map[xPos, yPos].IsPort())
            {
				Hex.MapXY raid = MapFind.AISubRaidConvoyArea (xPos,yPos);
                if (Hex.IsValidMapXY(raid)) {
					Game.M.map [xPos, yPos].naval.SetRaiderMode ();
					AIMoveAndCombatWithCost_G (raid, Hex.Null, false);
					Game.M.map [raid.x, raid.y].naval.SetRaidG ();
					Update_AIAction ();
					return;
				}
				Hex.MapXY raidShip = MapFind.AIRaidSupply (xPos,yPos);
                if (Hex.IsValidMapXY(raidShip)) {
					Game.M.map [xPos, yPos].naval.SetRaiderMode ();
					AIMoveAndCombatWithCost_G (raidShip, Hex.Null, false); //one move
					Game.M.map [raidShip.x, raidShip.y].naval.SetRaidSupplyG ();
					Update_AIAction ();
					return;
				}
				int enemyIndex = AI.GetClosestEnemyNonSubFleetNotInPort (xPos, yPos);
                Hex.MapXY enemySectorSafe = Hex.Null;
                if (enemyIndex > -1) { 
					enemySectorSafe = AI.EnemyFleet (enemyIndex);
				}
                if (Hex.IsValidMapXY(enemySectorSafe)) { //don't need other input
					Hex.MapXY openSea = MapFind.AISubIntercept1Move (xPos, yPos, enemySectorSafe);
                    if (Hex.IsValidMapXY(openSea)) {
						AIMoveAndCombatWithCost_G (openSea, enemySectorSafe, false);
						Game.M.map [xPos, yPos].naval.SetFleetMode ();
                        // A hunted fleet that was wiped out is dropped from the AI's enemy fleet
                        // list.
                        if (Game.M.map[enemySectorSafe.x, enemySectorSafe.y].naval.IsEmpty)
                        {
							AI.EnemyFleetRemoveAt (enemyIndex);
                        }
						Game.M.map [enemySectorSafe.x, enemySectorSafe.y].UpdateNavalOn ();
						Update_AIAction ();
						return;
					}
				}
			}
			else if(AI.EnemyAirThreat(xPos,yPos) > 0 ||(!Game.M.map[xPos,yPos].IsAIOrderSubRaidStrategicWarfare () && !Game.M.map[xPos,yPos].IsAIOrderRaidSupply ())){
				Hex.MapXY raid = MapFind.AISubRaidConvoyArea (xPos,yPos);
                if (Hex.IsValidMapXY(raid))
                {
                    Game.M.map[xPos, yPos].naval.SetRaiderMode();
                    AIMoveAndCombatWithCost_G(raid, Hex.Null, false);
					Game.M.map[raid.x,raid.y].naval.SetRaidG();
					Update_AIAction ();
                    return;
				}
				Hex.MapXY raidShip = MapFind.AIRaidSupply (xPos,yPos);
                if (Hex.IsValidMapXY(raidShip))
                {
                    Game.M.map[xPos, yPos].naval.SetRaiderMode();
                    AIMoveAndCombatWithCost_G(raidShip, Hex.Null, false); //one move
					Game.M.map[raidShip.x,raidShip.y].naval.SetRaidSupplyG();
					Update_AIAction ();
                    return;
				}
			}
		}
        // Move order: head for the gather hex in the same water area, or retarget a port from
        // AI.GetPort. On arrival a fleet carrying units just drops its gather target, while an
        // empty fleet returns to fleet mode.
        if (Game.M.map[xPos, yPos].naval.IsNavalMoveG && Hex.IsValidMapXY(GXY))
        {
            Game.M.map[xPos, yPos].naval.SetRaiderMode();
            Fleet.SelectAll(Game.M.map[xPos, yPos].naval.Count);
            if (Game.M.map[xPos, yPos].IsSameWaterArea(GXY))
            {
                port = MapFind.AINavalMoveHexToLocationMaxMove(xPos, yPos, GXY);
            }
            if (Hex.IsValidMapXY(port))
            {
                AIMoveAndCombatWithCost_G(port, Hex.Null, true);
                if (Hex.IsXYEqual(GXY, xPos, yPos))
                {
                    if (Game.M.map[xPos, yPos].naval.IsTransportingUnits())
                    {
                        Game.M.map[xPos, yPos].naval.SetGatherNull();
                    }
                    else
                    {
                        Game.M.map[xPos, yPos].naval.SetFleetMode();
                    }
                }
                Update_AIAction();
            }
            else
            {
                port = AI.GetPort(xPos, yPos, GXY.x, GXY.y);
                if (Hex.IsValidMapXY(port))
                {
                    GXY = port;
                    Game.M.map[xPos, yPos].naval.SetNavalMoveG();
                    AIMoveAndCombatWithCost_G(port, Hex.Null, true);
                    if (Hex.IsXYEqual(GXY, xPos, yPos))
                    {
                        Game.M.map[xPos, yPos].naval.SetGatherNull();
                    }
                    Update_AIAction();
                }
                else
                {
                    ReturnToBase();
                }
            }
            return;
        }
        // A surface attack fleet left without an order sends two escorts to the nearest beachhead
        // within two moves and sets them on beachhead duty there.
        if (Game.M.map[xPos, yPos].naval.IsSurfaceAttackFleet() && Game.M.map[xPos, yPos].naval.IsNullG)
        { //attack failed.  Move to nearest beach head.  
            port = MapFind.AINearestBeachead2Move(xPos, yPos);
            if (Hex.IsValidMapXY(port))
            {
                Game.M.map[xPos, yPos].naval.Select2Escorts();
                AIMoveAndCombatWithCost_G(port, Hex.Null, false);
                Game.M.map[port.x, port.y].naval.SetFleetMode();
                Game.M.map[port.x, port.y].naval.SetBeachHeadG();
                return;
            }
        }
        // Combat-only fleets: carriers first strike the closest enemy fleet at sea and, if that
        // fails, one in port. Surface groups then try a long-range intercept of shipping, a
        // two-move intercept and a one-move intercept, picking a force worth 1.5 times the enemy's
        // surface effectiveness. After that come supply raids, patrol checks and patrol dispatch
        // from port.
        if (Game.M.map[xPos,yPos].naval.HasOnlyCombatShip())
        {
			if (Game.M.map[xPos,yPos].naval.SelectEqualSurfaceAndCarrier())
            {
                int n = AI.GetClosestEnemyNonSubFleetNotInPortForCarrierAttack(xPos, yPos);
                int p = AI.GetClosestEnemyFleetInPortForCarrierAttack(xPos, yPos);
                bool tryP = false;
                Hex.MapXY enemy = Hex.Null;
                if (n > -1)
                {
                    enemy = AI.EnemyFleet(n);
                }
                if (Hex.IsValidMapXY(enemy))
                {
                    if (AI.FleetMayAttackEnemyFleetRange1(xPos, yPos, enemy.x, enemy.y, false))
                    {
                        port = MapFind.AICVPortStrikeOrIntercept1Move(xPos, yPos, enemy);
                        if (Hex.IsValidMapXY(port))
                        {
                            AIMoveAndCombatWithCost_G(port, enemy, false);
                            Game.M.map[xPos, yPos].naval.SetFleetMode();
                            if (Game.M.map[enemy.x, enemy.y].naval.IsEmpty)
                            {
                                AI.EnemyFleetRemoveAt(n);
                            }
                            Game.M.map[enemy.x, enemy.y].UpdateNavalOn();
                            Update_AIAction();
                            return;
                        }
                        else
                        {
                            tryP = true;
                        }
                    }
                    else
                    {
                        tryP = true;
                    }
                }
                // The in-port target is used only after the at-sea target proved unusable.
                if (p > -1 && tryP)
                {
                    enemy = AI.EnemyFleet(p);
                }
                if (Hex.IsValidMapXY(enemy) && AI.FleetMayAttackEnemyFleetRange1(xPos, yPos, enemy.x, enemy.y, false))
                {
                    port = MapFind.AICVPortStrikeOrIntercept1Move(xPos, yPos, enemy);
                    if (Hex.IsValidMapXY(port))
                    {
                        AIMoveAndCombatWithCost_G(port, enemy, false);
                        Game.M.map[xPos, yPos].naval.SetFleetMode();
                        if (Game.M.map[enemy.x, enemy.y].naval.IsEmpty)
                        {
                            AI.EnemyFleetRemoveAt(p);
                        }
                        Game.M.map[enemy.x, enemy.y].UpdateNavalOn();
                        Update_AIAction();
                        return;
                    }
                }
            }
            if (Game.M.map[xPos,yPos].naval.SelectAllSurface ()){
                Hex.MapXY enemy = AI.GetClosestEnemyNonCarrierNonSubFleetNotInPort(xPos, yPos);
                if (Hex.IsValidMapXY(enemy))
                {
                    if (AI.FleetMayAttackEnemyFleetRangeLongRange(xPos, yPos, enemy.x, enemy.y, true))
                    { //long range attack
                        // port is set only when the enemy hex has convoy shipping. Otherwise it
                        // keeps its earlier value.
                        if (GameCycle.ShippingConvoy(enemy.x,enemy.y) > 0) { //shipping
							port = MapFind.AISurfaceInterceptLongRangeRaiders (xPos, yPos, enemy);
						}
                        if (Hex.IsValidMapXY(port))
                        {
							Game.M.map [xPos, yPos].naval.SetAttackEnemyG ();
							Game.M.map [xPos, yPos].naval.AttackSurfaceRto1AutoSelect (FleetStats.EffectivenessNavalCombat(Game.M.map [enemy.x, enemy.y].naval.group).eSurface, 1.5f);
							// If the auto-select picked no ships, the attack order is withdrawn
							// instead of moving.
							if (Fleet.SelectedCount(Game.M.map [xPos, yPos].naval.Count) > 0) { //select all attack forces
								AIMoveAndCombatWithCost_G (port, enemy, false);
								Game.M.map [xPos, yPos].naval.SetFleetMode ();							
								Game.M.map [enemy.x, enemy.y].UpdateNavalOn ();
								Update_AIAction ();
								return;
							} else {
								Game.M.map [xPos, yPos].naval.SetNullG ();
							}
						}
						port = MapFind.AISurfaceIntercept2Move (xPos, yPos, enemy); 
                        if (Hex.IsValidMapXY(port))
                        {
							Game.M.map [xPos, yPos].naval.SetAttackEnemyG ();
							Game.M.map [xPos, yPos].naval.AttackSurfaceRto1AutoSelect (FleetStats.EffectivenessNavalCombat(Game.M.map [enemy.x, enemy.y].naval.group).eSurface, 1.5f);
							if (Fleet.SelectedCount(Game.M.map [xPos, yPos].naval.Count) > 0) { //select all attack forces
								AIMoveAndCombatWithCost_G (port, enemy, false);
								Game.M.map [xPos, yPos].naval.SetFleetMode ();
								Game.M.map [enemy.x, enemy.y].UpdateNavalOn ();
								Update_AIAction ();
								return;
							}
						} else {
							Game.M.map [xPos, yPos].naval.SetNullG ();
						}
					}
                    if (AI.FleetMayAttackEnemyFleetRange1(xPos, yPos, enemy.x, enemy.y, true))
                    { //single move attack
                        port = MapFind.AISurfaceIntercept1Move(xPos, yPos, enemy);
                        if (Hex.IsValidMapXY(port))
                        {
                            Game.M.map[xPos, yPos].naval.SetAttackEnemyG();
                            Game.M.map[xPos, yPos].naval.AttackSurfaceRto1AutoSelect(FleetStats.EffectivenessNavalCombat(Game.M.map[enemy.x, enemy.y].naval.group).eSurface, 1.5f);
                            if (Fleet.SelectedCount(Game.M.map[xPos, yPos].naval.Count) > 0)
                            { //select all attack forces
                                AIMoveAndCombatWithCost_G(port, enemy, false);
                                Game.M.map[xPos, yPos].naval.SetFleetMode();
                                Game.M.map[enemy.x, enemy.y].UpdateNavalOn();
                                Update_AIAction();
                                return;
                            }
                        }
                        else
                        {
                            Game.M.map[xPos, yPos].naval.SetNullG();
                        }
                    }
                }
				// Remaining surface raiders look for a supply raid target under safe interceptor
				// cover, and the move is clipped to one maximum move when it is in the same water
				// area.
				Game.M.map[xPos, yPos].naval.SelectRaiderSurface();
				port = MapFind.AIRaidSupply (xPos, yPos);
                if (Hex.IsValidMapXY(port))
                {
                    if (Game.M.map[xPos, yPos].IsSameWaterArea(port))
                    {
                        port = MapFind.AINavalMoveHexToLocationMaxMove(xPos, yPos, port);
                    }
					if (Hex.IsValidMapXY(port) && AI.SafeIntCover(port.x,port.y))
                    {
                        AIMoveAndCombatWithCost_G(port, Hex.Null, false);
                        Game.M.map[xPos, yPos].naval.SetRaiderMode();
                        Game.M.map[port.x, port.y].naval.SetRaidSupplyG();
                        return;
                    }
				}
			}
            // On patrol: the fleet goes home if weak or if enemy bombers outweigh friendly cover.
            // It holds while any enemy fleet is within one fleet move. When the searched area has
            // hexes but no enemy fleet, it goes home.
            if (Game.M.map[xPos,yPos].IsAI_AnyPatrol ()) {
                if (AI.FriendlyIntCover(xPos, yPos) < AI.EnemyBmBThreat(xPos, yPos) || Game.M.map[xPos, yPos].naval.IsWeak())
                {
                    ReturnToBase();
                    return;
                }
                List<Hex.MapXY> closeEnemyPorts = Hex.BreadthAreaNaval(xPos, yPos, currentOwner, Game.M.fleetMovement);
                foreach (Hex.MapXY m in closeEnemyPorts)
                {
                    if (Game.M.map[m.x, m.y].HasEnemyNaval(currentOwner))
                    {
                        return;
                    }
                }
                if (closeEnemyPorts.Count > 0)
                {
                    ReturnToBase();
                    return;
                }
            }
			// From port, a patrol group is sent to the first patrol hex within half a fleet move
			// that needs ships and has no enemy fleet.
			if (Game.M.map[xPos,yPos].IsPort()) {
				List<Hex.MapXY> deeperBreath = Hex.BreadthAreaNaval (xPos, yPos, currentOwner, Game.M.fleetMovement / 2);
                foreach (Hex.MapXY m in deeperBreath)
                {
                    if (Game.M.map[m.x, m.y].IsAI_AnyPatrol() && !Game.M.map[m.x, m.y].HasEnemyNaval(currentOwner))
                    {
                        int PNeeded = Game.M.map[m.x, m.y].IsAI_PatrolNeeded();
                        if (PNeeded > 0 && Game.M.map[xPos, yPos].naval.SelectSurfacePatrolGroup(PNeeded))
                        {
                            AIMoveAndCombatWithCost_G(m, Hex.Null, false);
                            Game.M.map[xPos, yPos].naval.SetFleetMode();
                            return;
                        }
                    }
                }
            }
        }
        // Idle fleets at sea return to base.
        if (Game.M.map[xPos, yPos].IsNotAtPort() && Game.M.map[xPos, yPos].naval.IsNullG)
        {
            ReturnToBase();
        }
		if (Game.M.map[xPos,yPos].naval.IsEmpty) {
			Destroy ();
		} else {
			Update_AIAction ();
		}
        // A fleet in port leaves when interceptor cover plus the hex's AA is below twice the enemy
        // air threat. Cover 3 and AA 2 against threat 3 gives 5 < 6, so it goes.
        if (Game.M.map[xPos, yPos].IsPort() && AI.FriendlyIntCover(xPos, yPos) + Game.M.map[xPos, yPos].aa < AI.EnemyAirThreat(xPos, yPos) * 2)
        {
            ReturnToBase();
        }

    }
    /// <summary>
    /// Sends the whole fleet one maximum move toward the port from AI.GetPort. Reaching a port with
    /// a supply source ends the trip: the order is cleared, fleet mode is set and cargo is
    /// unloaded. Short of that, the port is stored as the gather target with the return order and
    /// raider mode set, so the trip continues next turn.
    /// </summary>
    void ReturnToBase()
    {
        Fleet.SelectAll(Game.M.map[xPos, yPos].naval.Count);
        Hex.MapXY port = AI.GetPort(xPos, yPos, xPos, yPos);
        if (Hex.IsValidMapXY(port))
        {
            Hex.MapXY move = MapFind.AINavalMoveHexToLocationMaxMove(xPos, yPos, port);
            if (Hex.IsValidMapXY(move))
            {
                AIMoveAndCombatWithCost_G(move, Hex.Null, false);
                if (Game.M.map[move.x, move.y].IsPort() && Game.M.map[move.x, move.y].supply.source > 0)
                {
                    Game.M.map[move.x, move.y].naval.SetGatherNull();
                    Game.M.map[move.x, move.y].naval.SetFleetMode();                   
                    if (Game.M.map[move.x, move.y].naval.HasLandUnit())
                    {
                        AIDisembarkLandWithin3Range(move.x, move.y);
                    }
                    if (Game.M.map[move.x, move.y].naval.HasAirUnit())
                    {
                        AIDisembarkAir(move.x, move.y);
                    }

                }
                else
                {
					Game.M.map [move.x, move.y].naval.gather = port;
					Game.M.map [move.x, move.y].naval.SetReturnToBaseG ();
					Game.M.map [move.x, move.y].naval.SetRaiderMode ();
                }
                Update_AIAction();
            }

        }
    }
    #endregion
}
