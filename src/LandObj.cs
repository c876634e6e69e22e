/*
 * Shows one land unit's counter on the hex map and carries out that unit's moves, merges, swaps,
 * drops, retreats and attacks. Awake binds the counter to a hex, and Update then either re-syncs
 * from the map cell when that cell flags an update or starts a human order on a right-click
 * release over this unit's hex. Human path moves advance one hex per frame in MoveUnit and are
 * settled in EndMove, which moves the unit reference, charges movement, flips control and records
 * undo data. AI work arrives through UpdateUnit flags and runs in ExecuteMovementOrders,
 * AdvanceAfterAttack and ExecuteAttackOrders. Game.M.map holds the real unit state, so xPos and
 * yPos must move with the unit or later frames read the wrong cell.
 */
using System.Collections.Generic;
using UnityEngine;

public class LandObj : MonoBehaviour
{
    /// <summary>
    /// Column and row of the hex this counter represents. Every method indexes Game.M.map with
    /// them, and each move changes them only after the unit reference has been copied and the old
    /// cell cleared.
    /// </summary>
    int xPos;
    int yPos;
    int owner = 0; //Set to player at Awake, is for updating the unit to check attack
    /// <summary>
    /// Set by PrepMove when a human move follows a rail path; EndMove reads it to charge a rail
    /// move, where all movement is spent, instead of the path cost, and then clears it.
    /// </summary>
    bool isRailing = false;
    /// <summary>
    /// Index of the next path entry MoveUnit will show. It rises by one per frame, so a five-entry
    /// path takes five frames of animation and a sixth frame in which EndMove runs.
    /// </summary>
    int pathC = 0;
    /// <summary>
    /// True while a human path move is animating. PrepCheck refuses new orders while it is set, and
    /// Update calls MoveUnit every frame until EndMove clears it.
    /// </summary>
    bool unitMoving = false;
    /// <summary>
    /// Route from the A* searches, destination last; the g value of the last entry is used as the
    /// total movement cost of the whole route.
    /// </summary>
    List<Hex.MapXY> path;
    /// <summary>
    /// Collects newline-separated overrun and port-exit notes while MoveUnit walks the path;
    /// EndMove shows the whole text as one GUI message and resets it to empty.
    /// </summary>
    string overrunMessage = string.Empty;
    /// <summary>
    /// Counter sheets for ChangeUV: entry 0 is used normally and entry 1 when Options.AltCounters
    /// is on.
    /// </summary>
    public Texture[] images = new Texture[2];
    /// <summary>
    /// Indexed by the unit's specialty minus one, because specialty 0 means no icon at all.
    /// </summary>
    public Sprite[] specialtyImage = null;
    /// <summary>
    /// UpdateText uses entry 0 for supplies 0, entry 1 for supplies 1, and entry 2 for supplies 4
    /// or after a supply truck has been used.
    /// </summary>
    public Sprite[] supplyStatus = null;
    /// <summary>
    /// Entry 0 is shown when replacement and priority are both on; entry 1 when replacement is off.
    /// </summary>
    public Sprite[] reinforcementImage = null;
    public Sprite holdImage = null;
    /// <summary>
    /// Cleared while a move overruns aircraft, zeroes a resource or forces a fleet from port,
    /// because those effects are applied during animation; EndMove then skips the undo entry and
    /// sets the flag back to true for the next move.
    /// </summary>
    bool canUndo = true;

    private void Awake()
    {
        // The target hex is read from ObjectManager.LandXY and the slot is cleared on both paths,
        // so the next spawned counter does not bind to this hex again. An empty cell means there
        // is nothing to show and the object is removed at once.
        if (Game.M.map[ObjectManager.LandXY.x, ObjectManager.LandXY.y].HasEmptyLand)
        {
            ObjectManager.ClearLand();
            Destroy(gameObject);
            return;
        }
        // Both sheets are refreshed through ImageManager before any texture cell is chosen.
        images[0] = ImageManager.UpdateUnitsImage(images[0]);
        images[1] = ImageManager.UpdateUnitsImageAlt(images[1]);
        path = new List<Hex.MapXY>();
        xPos = ObjectManager.LandXY.x;
        yPos = ObjectManager.LandXY.y;
        ObjectManager.ClearLand();
        // owner also serves as the texture row in ChangeUV, so each country's counters come from
        // its own row of the sheet.
        owner = Game.M.map[xPos, yPos].land.owner;
        gameObject.name = Game.M.map[xPos, yPos].land.name;
        // The cell column comes from the unit's SetImage value; UpdateUnits refreshes the map cell
        // and UpdateText fills in labels and icons.
        ChangeUV(Game.M.map[xPos, yPos].land.SetImage(), owner);
        Game.M.map[xPos, yPos].UpdateUnits();
        UpdateText();
    }

    /// <summary>
    /// Runs each frame. A flagged cell update takes precedence over input, so a right-click in the
    /// same frame as a refresh is ignored; the movement step runs last so a move started this frame
    /// already shows its first hex.
    /// </summary>
    void Update()
    {
        // Returning to the main menu destroys every live counter, and the early return keeps this
        // frame from reading Game.M.map.
        if (MenuMain.InMainMenu)
        {
            Destroy(gameObject);
            return;
        }

        if (Game.M.map[xPos, yPos].IsLandUpdate())
        {
            UpdateUnit();
        }

        else if ((Input.GetMouseButtonUp(1)) && (Selector.X == xPos && Selector.Y == yPos))
        {
            // The order needs the right button released while the selector is on this unit's hex;
            // the target is the hex under Mouse.X and Mouse.Y.
            PrepMove();
        }

        if (unitMoving)
        {
            MoveUnit();
        }
    }

    /// <summary>
    /// Orders are accepted only when the selector is on a land unit and no animated move is
    /// running, so a second click cannot start another path mid-move.
    /// </summary>
    bool PrepCheck()
    {
        return (Selector.OnLand && !unitMoving);
    }

    // para
    bool CheckParaDrop()
    {
        bool paraDrop = false;

        if (Game.M.map[xPos, yPos].HasParatrooper())
        {
            if (Game.M.map[Mouse.X, Mouse.Y].IsLand() && Game.M.map[xPos, yPos].supply.IsSupplied())
            {
                if (Game.M.country[owner].politics.atWar[Game.M.map[Mouse.X, Mouse.Y].control] || Game.M.map[Mouse.X, Mouse.Y].IsFriendlyControl(owner))
                {
                    if (!Game.M.map[Mouse.X, Mouse.Y].supply.IsSupplied() &&
                        Game.M.map[Mouse.X, Mouse.Y].weather.ZoneInfo == 0 &&
                        !Game.M.map[xPos, yPos].land.HasMoved() &&
                        Game.M.map[Mouse.X, Mouse.Y].HasEmptyLand &&
                        Game.M.map[Mouse.X, Mouse.Y].movePath == 0 &&
                        Hex.AstarNodeDistance(xPos, yPos, Mouse.X, Mouse.Y) <= Game.M.airTransportRange)
                    {
                        paraDrop = true;
                    }
                }
            }
            // These vetoes run only after a target qualified, so clicking an ordinary empty hex
            // never produces airfield or transport messages.
            if (paraDrop)
            {
                if (!Game.M.map[xPos, yPos].IsValidAirField())
                {
                    MessageManager.SendGUIMessage("Paratrooper must be on a valid airfield to fly");

                    paraDrop = false;
                }
                // Any suppression above zero blocks the flight, even a single point.
                if (Game.M.map[xPos, yPos].land.suppression > 0)
                {
                    if (Game.M.map[Mouse.X, Mouse.Y].IsEnemyControl(owner))
                    {
                        MessageManager.SendGUIMessage("Paratrooper must be in supply and 100+% effectiveness to fly");
                    }
                    paraDrop = false;
                }
                if (MapFind.NextToEnemyLand(xPos, yPos, owner))
                {
                    if (Game.M.map[Mouse.X, Mouse.Y].IsEnemyControl(owner))
                    {
                        MessageManager.SendGUIMessage("Paratrooper Can't be next to enemy unit to fly");
                    }
                    paraDrop = false;
                }
                // Transport availability is checked for the country owning the unit on the origin
                // hex.
                if (!Game.M.country[Game.M.map[xPos, yPos].land.owner].HasAvailableAirTransports)
                {
                    MessageManager.SendGUIMessage("No air transports available");

                    paraDrop = false;
                }

            }

        }


        return paraDrop;
    }

    /// <summary>
    /// Handles a human right-click order. On an empty target the options are tried in order
    /// paratroop drop, rail path, then ordinary move path. On an occupied target the selector state
    /// decides whether the two units combine or swap places.
    /// </summary>
    void PrepMove()
    {
        if (PrepCheck())
        {
            // landsonempty
            if (Game.M.map[Mouse.X, Mouse.Y].HasEmptyLand)
            {
                // Reset before the checks so a drop or a started move both begin from the first
                // path entry.
                pathC = 0;

                if (CheckParaDrop())
                {
                    MoveParaTrooper();
                }
                else if (Game.M.map[Mouse.X, Mouse.Y].IsValidRailPath())
                {
                    // Rail moves charge the country's rail capacity with the unit's current
                    // health, so a unit at 8 health adds 8 to railUsed.
                    path = Hex.AStarLandRail(xPos, yPos, Mouse.X, Mouse.Y);
                    Game.M.country[owner].railUsed += Game.M.map[xPos, yPos].land.health;
                    SoundManager.NoRepeat.PlayRail();
                    // EndMove reads isRailing when the animation finishes to apply rail costs.
                    isRailing = true;
                    unitMoving = true;
                }

                else if (Game.M.map[Mouse.X, Mouse.Y].IsValidMovePath())
                {
                    // Ordinary moves use the owner-aware land search and play the movement sound
                    // for the unit's kind.
                    path = Hex.AStarLand(xPos, yPos, Mouse.X, Mouse.Y, owner);
                    SoundManager.NoRepeat.PlayMovement(Game.M.map[xPos, yPos].land.kind);
                    unitMoving = true;
                }

                // Only reset when an animation is starting; after a paratroop drop unitMoving
                // stays false and MoveUnit never runs.
                if (unitMoving)
                {
                    pathC = 0;
                }
            }


            // if has unit
            else
            {
                // combine
                if (Selector.CombineUnit)
                {
                    // weighted avg by health

                    Game.M.map[Mouse.X, Mouse.Y].land.experience = (Game.M.map[Mouse.X, Mouse.Y].land.experience * Game.M.map[Mouse.X, Mouse.Y].land.health + Game.M.map[xPos, yPos].land.experience * Game.M.map[xPos, yPos].land.health) / ((Game.M.map[xPos, yPos].land.health + Game.M.map[Mouse.X, Mouse.Y].land.health));
                    // Suppression is averaged by health like experience above: a target at 4
                    // health and 80 suppression absorbing a unit at 6 health and 30 gives (4*80 +
                    // 6*30) / 10 = 50.
                    Game.M.map[Mouse.X, Mouse.Y].land.suppression = (Game.M.map[Mouse.X, Mouse.Y].land.suppression * Game.M.map[Mouse.X, Mouse.Y].land.health + Game.M.map[xPos, yPos].land.suppression * Game.M.map[xPos, yPos].land.health) / ((Game.M.map[xPos, yPos].land.health + Game.M.map[Mouse.X, Mouse.Y].land.health));

                    // Health and maxHealth are summed only after both averages, because the
                    // averages need the original health weights.
                    Game.M.map[Mouse.X, Mouse.Y].land.health += Game.M.map[xPos, yPos].land.health;
                    Game.M.map[Mouse.X, Mouse.Y].land.maxHealth += Game.M.map[xPos, yPos].land.maxHealth;


                    // The merged unit keeps the lower tech level of the two.
                    Game.M.map[Mouse.X, Mouse.Y].land.techLevel = System.Math.Min(Game.M.map[Mouse.X, Mouse.Y].land.techLevel,
                                                                                  Game.M.map[xPos, yPos].land.techLevel);

                    // If either unit had already moved this turn, the merged unit counts as moved.
                    if (Game.M.map[Mouse.X, Mouse.Y].land.HasMoved() || Game.M.map[xPos, yPos].land.HasMoved())
                    {
                        Game.M.map[Mouse.X, Mouse.Y].land.MovedOn();
                    }

                    // names
                    if (Game.M.map[xPos, yPos].land.name.Length > 0)
                    {

                        // The absorbed unit's name returns to the owner's pool for its kind and
                        // the pool is re-sorted, so the name later taken from index 0 is the first
                        // in sort order.
                        Game.M.unitNames[owner, Game.M.map[xPos, yPos].land.kind].Add(Game.M.map[xPos, yPos].land.name);
                        Game.M.unitNames[owner, Game.M.map[xPos, yPos].land.kind].Sort();
                    }
                    // A kind 1 target also returns its own name, since it is renamed below when it
                    // grows to kind 2.
                    if (Game.M.map[Mouse.X, Mouse.Y].land.kind == 1 && Game.M.map[Mouse.X, Mouse.Y].land.name.Length > 0)
                    {

                        Game.M.unitNames[owner, Game.M.map[Mouse.X, Mouse.Y].land.kind].Add(Game.M.map[Mouse.X, Mouse.Y].land.name);
                        Game.M.unitNames[owner, Game.M.map[Mouse.X, Mouse.Y].land.kind].Sort();
                    }
                    // increase unit size
                    if (Game.M.map[Mouse.X, Mouse.Y].land.kind != 4)
                    {
                        // new name
                        if (Game.M.map[Mouse.X, Mouse.Y].land.kind == 1)
                        {
                            // A target growing from kind 1 to kind 2 takes the first pooled kind 2
                            // name and removes it from the pool; an empty pool falls back to the
                            // unit's SizeName.
                            if (Game.M.unitNames[owner, 2].Count > 0)
                            {
                                Game.M.map[Mouse.X, Mouse.Y].land.name = Game.M.unitNames[owner, 2][0];
                                Game.M.unitNames[owner, 2].RemoveAt(0);
                            }
                            else
                            {
                                Game.M.map[Mouse.X, Mouse.Y].land.name = Game.M.map[Mouse.X, Mouse.Y].land.SizeName;
                            }
                        }
                        // Kind grows by one per merge unless it is already 4, so a kind 2 target
                        // becomes kind 3 and a kind 4 target stays 4.
                        Game.M.map[Mouse.X, Mouse.Y].land.kind++;
                    }

                    // The merged unit keeps the smaller movement left of the two minus one, never
                    // below zero: 3 and 5 give 2, while 0 and 5 give 0.
                    Game.M.map[Mouse.X, Mouse.Y].land.moveLeft = System.Math.Max(0, System.Math.Min(Game.M.map[Mouse.X, Mouse.Y].land.moveLeft,
                                                                                                      Game.M.map[xPos, yPos].land.moveLeft) - 1);
                    Game.M.map[Mouse.X, Mouse.Y].UpdateLandOn();

                    // The source unit's flags are reset before RemoveObject clears the origin hex
                    // and destroys this counter; the merged unit keeps its own counter on the
                    // target hex.
                    Game.M.map[xPos, yPos].land.ResetFlags();

                    MovePathLine.ClearPath();
                    SelectorIndicator.Clear();
                    // A merge is not undoable, so pending undo entries are dropped here.
                    UndoMove.Clear();
                    RemoveObject();
                }

                // swap
                if (Selector.SwapUnit)
                {
                    // Both units are cloned before any state changes so UndoMove can restore them.
                    var fromUnit = Utility.Clone(Game.M.map[xPos, yPos].land);
                    var toUnit = Utility.Clone(Game.M.map[Mouse.X, Mouse.Y].land);
                    UndoMove.AddLandSwap(xPos, yPos, Mouse.X, Mouse.Y, fromUnit, toUnit);

                    // swap from
                    Game.M.map[xPos, yPos].land.entrechLevel = 0;
                    // Each unit loses entrenchment and pays, both as suppression and as spent
                    // movement, the terrain, weather and zone-of-control cost plus AFVMoveCost of
                    // the hex it is about to enter. Costs are computed against the other unit's
                    // hex before the references are exchanged.
                    Game.M.map[xPos, yPos].land.SuppressForMoving(Hex.TerrainWeatherZoCMoveCalc(Mouse.X, Mouse.Y)
                                                                  + Hex.AFVMoveCost(Mouse.X, Mouse.Y, Game.M.map[xPos, yPos].land.IsOilUsingUnitAttacker));
                    Game.M.map[xPos, yPos].land.UseOilToMoveLandAir();
                    Game.M.map[xPos, yPos].land.UseMove(Hex.TerrainWeatherZoCMoveCalc(Mouse.X, Mouse.Y)
                                                        + Hex.AFVMoveCost(Mouse.X, Mouse.Y, Game.M.map[xPos, yPos].land.IsOilUsingUnitAttacker));
                    // swap to
                    Game.M.map[Mouse.X, Mouse.Y].land.entrechLevel = 0;
                    Game.M.map[Mouse.X, Mouse.Y].land.SuppressForMoving(Hex.TerrainWeatherZoCMoveCalc(xPos, yPos)
                                                                        + Hex.AFVMoveCost(xPos, yPos, Game.M.map[Mouse.X, Mouse.Y].land.IsOilUsingUnitAttacker));
                    Game.M.map[Mouse.X, Mouse.Y].land.UseMove(Hex.TerrainWeatherZoCMoveCalc(xPos, yPos)
                                                              + Hex.AFVMoveCost(xPos, yPos, Game.M.map[Mouse.X, Mouse.Y].land.IsOilUsingUnitAttacker));
                    Game.M.map[Mouse.X, Mouse.Y].land.UseOilToMoveLandAir();

                    // Only the unit references change hexes; this counter stays put, so owner is
                    // re-read from the unit now on this hex and the text is redrawn, while the
                    // other hex is refreshed through UpdateLandOn.
                    Utility.Swap(ref Game.M.map[xPos, yPos].land, ref Game.M.map[Mouse.X, Mouse.Y].land);
                    owner = Game.M.map[xPos, yPos].land.owner;
                    UpdateText();

                    Game.M.map[Mouse.X, Mouse.Y].UpdateLandOn();
                    Selector.NullUpdate();

                    MovePathLine.ClearPath();
                    SelectorIndicator.Clear();
                }
            }


        }
    }

    // move
    void MoveUnit()
    {
        // Advances the animation one hex per frame: the counter is placed on path[pathC] and that
        // hex's effects are applied before pathC moves on. Once pathC passes the last index,
        // EndMove settles the move. Because the effects run hex by hex, they also apply to hexes
        // the unit merely passes through.
        if (pathC <= path.Count - 1)
        {
            transform.position = new Vector3(Game.M.hexMap[path[pathC].x, path[pathC].y].xPosition,
                                             Game.M.hexMap[path[pathC].x, path[pathC].y].yPosition,
                                             transform.position.z);

            // overrun aircraft
            if (Game.M.map[path[pathC].x, path[pathC].y].air != null)
            {
                // Aircraft on the hex are overrun when they are enemy or when the hex has no
                // friendly aircraft, and from then on the move is not undoable.
                if ((Game.M.map[path[pathC].x, path[pathC].y].HasEnemyAir(owner) || !Game.M.map[path[pathC].x, path[pathC].y].HasFriendlyAir()))
                {
                    canUndo = false;
                    // combat log
                    if (overrunMessage.Length > 0)
                    {
                        // Notes are joined with newlines so EndMove can show a single combined
                        // message.
                        overrunMessage += "\n" + Game.M.map[path[pathC].x, path[pathC].y].air.name + " OVERRUN at " + path[pathC].x + ", " + path[pathC].y;
                    }
                    else
                    {
                        overrunMessage = Game.M.map[path[pathC].x, path[pathC].y].air.name + " OVERRUN at " + path[pathC].x + ", " + path[pathC].y;
                    }

                    ReportManager.CombatLogCreateAirOverrun(path[pathC].x, path[pathC].y,
                                                            Game.M.map[xPos, yPos].land.name,
                                                            Game.M.map[path[pathC].x, path[pathC].y].air.name);

                    Game.M.map[path[pathC].x, path[pathC].y].air.OverrunAirOn();
                    Game.M.map[path[pathC].x, path[pathC].y].UpdateAirOn();
                }
            }

            // occupy and close resource
            if (Game.M.map[path[pathC].x, path[pathC].y].MayDestroyOnOccupy())
            {
                // A resource is zeroed only when the moving unit's country is not allied with the
                // hex's current controller; the resource map is redrawn for that single hex.
                if (!Game.M.country[owner].IsAllied(Game.M.map[path[pathC].x, path[pathC].y].control))
                {
                    canUndo = false;
                    Game.M.map[path[pathC].x, path[pathC].y].resource = 0;
                    MapManager.ChangeSingle(MapManager.ResourceMap,
                                            path[pathC].x,
                                            path[pathC].y);
                }
            }

            // detect and defend naval
            if (Game.M.map[path[pathC].x, path[pathC].y].HasEnemyNaval(owner))
            {
                // An enemy fleet is only pushed out when the hex is a port, and it is flagged to
                // retreat rather than fought.
                if (Game.M.map[path[pathC].x, path[pathC].y].IsPort())
                {
                    // combat log
                    if (overrunMessage.Length > 0)
                    {
                        overrunMessage += "\n" + "Enemy fleet force out of port at " + path[pathC].x + ", " + path[pathC].y;
                    }
                    else
                    {
                        overrunMessage = "Enemy fleet force out of port at  " + path[pathC].x + ", " + path[pathC].y;
                    }
                    canUndo = false;
                    Game.M.map[path[pathC].x, path[pathC].y].AIMoveNavalRetreatOn();
                }
            }
            // The index advances after all effects, so the next frame handles the next path entry.
            pathC += 1;
        }
        else
        {
            // Reached on the frame after the last path entry was shown.
            EndMove();
        }
    }

    // para movement
    void MoveParaTrooper()
    {
        // para combat
        if (Combat.ParaDrop(xPos, yPos, Mouse.X, Mouse.Y))
        {
            //move mapmanager
            transform.position = new Vector3(Game.M.hexMap[Mouse.X, Mouse.Y].xPosition,
                                             Game.M.hexMap[Mouse.X, Mouse.Y].yPosition,
                                             transform.position.z);
            // switch land
            Game.M.map[Mouse.X, Mouse.Y].land = Game.M.map[xPos, yPos].land;
            // set control on move
            int controlChange = 0;
            // The unit reference is copied to the target before control is set, so
            // SetControlAndRailImage sees the unit in its new place; its change value reaches the
            // control map only when control was actually set.
            if (SetControlAndRailImage(Mouse.X, Mouse.Y, ref controlChange))
            {
                MapManager.ChangeSingle(MapManager.ControlMap, Mouse.X, Mouse.Y, controlChange);
            }
            // turn off move and suppression
            Game.M.map[Mouse.X, Mouse.Y].land.moveLeft /= 2;
            Game.M.map[Mouse.X, Mouse.Y].land.entrechLevel = 0;
            Game.M.map[Mouse.X, Mouse.Y].land.Suppress(Game.M.kind.SuppressionLossMovement[Game.M.map[Mouse.X, Mouse.Y].land.kind]);
            // remove land
            Game.M.map[xPos, yPos].land = null;

            // overrun aircraft
            if (Game.M.map[Mouse.X, Mouse.Y].HasAirUnit())
            {
                Game.M.map[Mouse.X, Mouse.Y].air.OverrunAirOn();
                Game.M.map[Mouse.X, Mouse.Y].UpdateAirOn();
                ReportManager.GlobalAdd(Game.M.map[Mouse.X, Mouse.Y].air.name + " OVERRUN at " + Mouse.X + "/" + Mouse.Y);
                ReportManager.CombatLogCreateAirOverrun(Mouse.X, Mouse.Y,
                                                        Game.M.map[Mouse.X, Mouse.Y].land.name,
                                                        Game.M.map[Mouse.X, Mouse.Y].air.name);
            }

            // The drop is recorded for replay as a land attack on the target hex.
            Game.M.replay.AddAttackLand(Mouse.X, Mouse.Y);

            // move selector
            xPos = Mouse.X;
            // xPos and yPos switch only after the origin cell is cleared, so the calls that follow
            // address the landing hex.
            yPos = Mouse.Y;
            Selector.NewUpdate();
            MovePathLine.ClearPath();
            Game.M.map[xPos, yPos].UpdateUnits();
            Map.SetZoC(xPos, yPos);

        }
        else
        {
            // damage on no steal
            int damage = Game.M.map[xPos, yPos].land.health / 2;
            Game.M.map[xPos, yPos].land.health -= damage;
            Game.M.map[xPos, yPos].land.Suppress(50);
            ObjectManager.SetDamagePopup(xPos, yPos, DamagePopup.LandADamage, damage.ToString());
            ObjectManager.InstantiateDamagePopup();
            // The lost health is added to the owner's game statistics.
            Game.M.country[owner].gameStats.landHealthLost += damage;

            // A failed drop leaves the unit with no movement this turn.
            Game.M.map[xPos, yPos].land.MoveLeft0();
            Game.M.map[xPos, yPos].land.entrechLevel = 0;
            path.Clear();
            UpdateText();
            Selector.NewUpdate(0, 0);
        }
        // Runs after either outcome, refreshing whichever hex the unit now occupies.
        MovePathLine.ClearPath();
        SelectorIndicator.Clear();
        Game.M.map[xPos, yPos].UpdateUnits();
    }

    // para movement
    void MoveParaTrooperAI()
    {
        // para combat
        if (!Game.M.map[xPos, yPos].supply.IsSupplied())
        {
            return;
        }

        // The AI drop targets the first hex found that is land, at war with the owner, in weather
        // zone 0, empty and passable within range, and that borders a friendly land unit holding a
        // beachhead gather order. The unit must be supplied and unmoved for any hex to qualify.
        Hex.MapXY m = Hex.Null;

        // Range here is a breadth search radius of airTransportRange, not the A* distance used for
        // human drops.
        var hexesInRange = Hex.BreadthAreaSimple(xPos, yPos, Game.M.airTransportRange);
        var dropCandidates = new List<Hex.MapXY>();
        foreach (var XY in hexesInRange)
        {
            if (Game.M.map[XY.x, XY.y].tile == Game.M.allLand &&
                Game.M.country[Game.M.map[xPos, yPos].land.owner].politics.atWar[Game.M.map[XY.x, XY.y].control] &&
                Game.M.map[XY.x, XY.y].weather.ZoneInfo == 0 &&
                !Game.M.map[xPos, yPos].land.HasMoved() &&
                Game.M.map[XY.x, XY.y].HasEmptyLand &&
                !Game.M.map[XY.x, XY.y].IsImpassable())
            {
                dropCandidates.Add(XY);
            }
        }

        foreach (var XY in dropCandidates)
        {
            // The inner break leaves the neighbour scan and the validity check below leaves the
            // candidate scan, so candidate order decides which hex wins.
            var adj = Hex.Get6HexArea(XY.x, XY.y);
            foreach (var XY2 in adj)
            {
                if (Game.M.map[XY2.x, XY2.y].HasFriendlyLand() && Game.M.map[XY2.x, XY2.y].land.HasBeachheadGatherOrder())
                {
                    m = XY;
                    break;
                }

            }

            if (Hex.IsValidMapXY(m))
            {
                break;
            }
        }

        // No qualifying hex means no combat roll and no movement.
        if (!Hex.IsValidMapXY(m))
        {
            return;
        }


        Game.M.map[xPos, yPos].UpdateUnits();

        // Same landing steps as the human drop, except for how movement is charged.
        if (Combat.ParaDrop(xPos, yPos, m.x, m.y))
        {
            //move mapmanager
            transform.position = new Vector3(Game.M.hexMap[m.x, m.y].xPosition,
                                             Game.M.hexMap[m.x, m.y].yPosition,
                                             transform.position.z);
            // switch land
            Game.M.map[m.x, m.y].land = Game.M.map[xPos, yPos].land;
            // set control on move
            int controlChange = 0;
            if (SetControlAndRailImage(m.x, m.y, ref controlChange))
            {
                MapManager.ChangeSingle(MapManager.ControlMap, m.x, m.y, controlChange);
            }
            // turn off move and suppression
            Game.M.map[m.x, m.y].land.MoveLeft0();
            Game.M.map[m.x, m.y].land.entrechLevel = 0;
            Game.M.map[m.x, m.y].land.Suppress(Game.M.kind.SuppressionLossMovement[Game.M.map[m.x, m.y].land.kind]);

            // overrun aircraft
            if (Game.M.map[m.x, m.y].HasAirUnit())
            {
                Game.M.map[m.x, m.y].air.OverrunAirOn();
                Game.M.map[m.x, m.y].UpdateAirOn();
                ReportManager.GlobalAdd(Game.M.map[m.x, m.y].air.name + " OVERRUN at " + m.x + "/" + m.y);
                ReportManager.CombatLogCreateAirOverrun(m.x, m.y,
                                                        Game.M.map[xPos, yPos].land.name,
                                                        Game.M.map[m.x, m.y].air.name);
            }

            Game.M.replay.AddAttackLand(m.x, m.y);

            // remove land
            Game.M.map[xPos, yPos].land = null;
            // move selector
            xPos = m.x;
            yPos = m.y;
            // After xPos and yPos move, the landing hex is also redrawn on the control map with
            // the owner country's Controller value.
            MapManager.ChangeSingle(MapManager.ControlMap, xPos, yPos, Game.M.country[owner].Controller);

            Map.SetZoC(xPos, yPos);



            Game.M.map[xPos, yPos].UpdateUnits();

        }
        else
        {
            // damage on no steal
            int damage = Game.M.map[xPos, yPos].land.health / 2;
            // Same penalty as a failed human drop: half health by integer division, 50 suppression
            // and no movement left.
            Game.M.map[xPos, yPos].land.health -= damage;
            Game.M.map[xPos, yPos].land.Suppress(50);
            ObjectManager.SetDamagePopup(xPos, yPos, DamagePopup.LandADamage, damage.ToString());
            ObjectManager.InstantiateDamagePopup();
            Game.M.country[owner].gameStats.landHealthLost += damage;

            // The unit's movement is spent so the AI does not retry the drop this turn.
            Game.M.map[xPos, yPos].land.MoveLeft0();
            UpdateText();
            Selector.NewUpdate(0, 0);
        }
    }

    // end move
    void EndMove()
    {
        // Settles a human path move after the animation reached the last entry. Undo snapshots of
        // the unit are taken first, the reference moves to the destination, movement and
        // suppression are charged, control flips along the path and on eligible neighbours, and
        // only then is the origin cleared and the selector moved on.
        GameMenu.MapOn();

        var control = new List<Hex.MapXY>();
        // The destination is the last entry of the path.
        int x = path[path.Count - 1].x;
        int y = path[path.Count - 1].y;
        unitMoving = false;
        Game.M.map[xPos, yPos].UpdateUnits();

        // used for border control
        bool cf;
        Hex.MapXY nA;

        List<Map> undoMap = new List<Map>();
        List<Hex.MapXY> undoPath = new List<Hex.MapXY>();
        Unit fromUnit = null;
        Unit toUnit = null;
        if (canUndo)
        {
            fromUnit = Utility.Clone(Game.M.map[xPos, yPos].land);
            // When the destination already holds a unit, it is cloned too before the reference is
            // overwritten.
            if (Game.M.map[x, y].HasLand)
            {
                toUnit = Utility.Clone(Game.M.map[x, y].land);
            }
        }

        // switch land
        Game.M.map[x, y].land = Game.M.map[xPos, yPos].land;
        // Every kind of move removes entrenchment.
        Game.M.map[x, y].land.Unentrench();

        // rail move
        if (isRailing)
        {
            isRailing = false;
            // A rail move spends all movement and takes suppression equal to the unit's full move
            // allowance.
            Game.M.map[x, y].land.MoveLeft0();
            Game.M.map[x, y].land.SuppressForMoving(Game.M.map[x, y].land.move);
        }

        // regular move
        else
        {
            // out of oil
            if (Game.M.map[x, y].land.OutOfOilMover)
            {
                // A unit out of oil takes triple suppression for the path cost and stops: a path
                // costing 4 gives 12.
                Game.M.map[x, y].land.SuppressForMoving(path[path.Count - 1].g * 3);
                Game.M.map[x, y].land.moveLeft = 0;
                // organic attrition by terrain or weather
                int landArrivalHealth = Game.M.map[x, y].land.health;
                int landArrivalMaxHealth = Game.M.map[x, y].land.maxHealth;
                // Attrition applies only above half strength. Health falls to 80 percent but not
                // below half of maxHealth: 9 of 10 becomes max(7, 5) = 7, 6 of 10 becomes max(4,
                // 5) = 5, and 5 of 10 is left unchanged.
                if (landArrivalHealth * 2 > landArrivalMaxHealth)
                {
                    // supplied friendly terrain
                    if (Game.M.map[x, y].supply.IsInSupplySourceRange())
                    {
                        // Inside supply source range the owner's manpower grows by six fifths of
                        // the health on arrival, measured before attrition: 9 health adds 54 / 5 =
                        // 10.
                        Game.M.country[Game.M.map[x, y].land.owner].manpower += ((landArrivalHealth * 6) / 5);
                    }

                    landArrivalHealth = System.Math.Max((landArrivalHealth * 8) / 10, landArrivalMaxHealth / 2);
                }
                Game.M.map[x, y].land.health = landArrivalHealth;
            }

            // normal
            else
            {
                // Suppression, oil and movement are charged from the path cost. If that overdraws
                // moveLeft, suppression is charged a second time and moveLeft is clamped: cost 4
                // with 3 left takes the path suppression twice and ends at 0.
                Game.M.map[x, y].land.SuppressForMoving(path[path.Count - 1].g);
                Game.M.map[x, y].land.UseOilToMoveLandAir();
                Game.M.map[x, y].land.UseMove(path[path.Count - 1].g);
                if (Game.M.map[x, y].land.moveLeft < 0)
                {
                    Game.M.map[x, y].land.SuppressForMoving(path[path.Count - 1].g);
                    Game.M.map[x, y].land.moveLeft = 0;
                }
            }

            // Only non-rail moves are recorded for replay here.
            Game.M.replay.AddMoveLand(xPos, yPos, x, y);
        }

        // set borders
        int controlChange = 0;

        // undo
        if (canUndo)
        {
            // Every path cell is cloned before any control change, so the undo snapshot holds the
            // ownership from before the move.
            foreach (var XY in path)
            {
                undoMap.Add(Utility.Clone(Game.M.map[XY.x, XY.y]));
                undoPath.Add(XY);
            }
        }


        // path
        foreach (var XY in path)
        {
            // control change
            if (SetControlAndRailImage(XY.x, XY.y, ref controlChange))
            {
                // Each flipped hex is queued with its new control value packed into g by
                // ConvertMapXY, so the control map can be redrawn in one batch at the end.
                control.Add(Hex.ConvertMapXY(XY.x, XY.y, controlChange));
            }


            // Partisan units flip only the hexes they pass through; other units also spread
            // control to neighbours that pass every test below.
            if (!Game.M.map[x, y].land.IsPartisan())
            {
                // adjacent tiles and determine new borders
                for (int i = 1; i < 7; i++)
                {
                    // Directions 1 to 6 give the six neighbours of the path hex.
                    nA = Hex.AdjacentNodeFinder(i, XY.x, XY.y);

                    // A neighbour flips only if its tile is not 0, it is land-connected to the
                    // path hex, holds no unit, is not friendly-controlled, has no HasPOMValue and
                    // is not in a zone of control; any failed test clears cf.
                    cf = true;
                    // allowed conditions for new border

                    if (Game.M.map[nA.x, nA.y].tile == 0)
                    {
                        cf = false;
                    }


                    if (!Hex.AreTilesLandConnected(nA, XY))
                    {
                        cf = false;
                    }
                    if (Game.M.map[nA.x, nA.y].HasUnit())
                    {
                        cf = false;
                    }
                    if (Game.M.map[nA.x, nA.y].IsFriendlyControl(owner))
                    {
                        cf = false;
                    }
                    if (Game.M.map[nA.x, nA.y].HasPOMValue)
                    {
                        cf = false;
                    }
                    if (Game.M.map[nA.x, nA.y].ZoC)
                    {
                        cf = false;
                    }

                    if (cf)
                    {
                        // undo
                        if (canUndo)
                        {
                            // Neighbours are cloned for undo just before they change, alongside
                            // the path cells cloned earlier.
                            undoMap.Add(Utility.Clone(Game.M.map[nA.x, nA.y]));
                            undoPath.Add(nA);
                        }

                        if (SetControlAndRailImage(nA.x, nA.y, ref controlChange))
                        {
                            control.Add(Hex.ConvertMapXY(nA.x, nA.y, controlChange));
                        }

                    }
                }
            }
        }
        if (canUndo)
        {
            // The undo entry holds both positions, the unit as it was, every touched cell with its
            // coordinates, and whether the move was a strategic rail move.
            UndoMove.AddLandMove(xPos, yPos, x, y,
                                 fromUnit,
                                 undoPath,
                                 undoMap,
                                 SpecialOperations.StrategicRailMove);
        }
        // remove land
        Game.M.map[xPos, yPos].land = null;

        // move selector
        xPos = x;
        yPos = y;
        // The strategic rail flag is cleared after being recorded, so it covers a single move.
        SpecialOperations.StrategicRailMove = false;
        // With movement left the selector stays on this unit so the player can keep moving it;
        // with none it moves on.
        if (Game.M.map[xPos, yPos].land.moveLeft > 0)
        {
            Selector.NewUpdateSameUnitIfCanMove(xPos, yPos);
        }
        else
        {
            Selector.NewUpdate();
        }
        // All collected control changes are drawn together, reading each new value from g.
        MapManager.ChangeListWithGScore(MapManager.ControlMap, control);

        Map.SetZoC(xPos, yPos);

        MovePathLine.ClearPath();
        SelectorIndicator.Clear();
        Game.M.map[xPos, yPos].UpdateUnits();

        // combat log
        if (overrunMessage.Length > 0)
        {
            MessageManager.SendGUIMessage(overrunMessage);
        }
        // Reset for the next move after any overrun message has been shown.
        canUndo = true;
        overrunMessage = string.Empty;
    }

    /// <summary>
    /// Sets control of one hex for a unit of owner entering it and reports the new control-map
    /// value through change. A hex whose controller is at war with owner may be scorched and is
    /// flipped unless already friendly; a hex owned by owner is taken back. In every other case
    /// nothing changes and the result is false.
    /// </summary>
    bool SetControlAndRailImage(int x,
                                int y,
                                ref int change)
    {
        if (Game.M.country[Game.M.map[x, y].control].politics.atWar[owner])
        {
            // scortch
            if (Game.M.country[Game.M.map[x, y].owner].scortchedEarth)
            {

                // With the hex owner's scortchedEarth on, rail on non-port hexes is damaged, and
                // production and oil damage are set to the hex's full ProductionUseValue and
                // OilValue.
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


            // An already friendly-controlled hex is left alone and returns false.
            if (!Game.M.map[x, y].IsFriendlyControl(owner))
            {

                // allied cities for allied country
                if (Game.M.country[owner].IsAllied(Game.M.map[x, y].owner) &&
                    !Game.M.country[Game.M.map[x, y].owner].politics.surrendered)
                {
                    // Land of an ally that has not surrendered goes back to that ally: control
                    // becomes owner when owner is the hex owner and the ally's Controller
                    // otherwise, while change is the hex owner's Controller in both cases.
                    change = Game.M.country[Game.M.map[x, y].owner].Controller;

                    // controls for owner
                    if (owner == Game.M.map[x, y].owner)
                    {
                        Game.M.map[x, y].control = owner;
                    }
                    // controls for allied
                    else
                    {
                        Game.M.map[x, y].control = change;
                    }
                }

                // enemy cities
                else
                {
                    // Every other enemy-held hex passes to the owner country's Controller value.
                    change = Game.M.country[owner].Controller;
                    Game.M.map[x, y].control = change;
                }
                return true;
            }
        }
        else if (owner == Game.M.map[x, y].owner)
        {
            // A unit re-entering its own country's land restores control to owner; the control-map
            // value is owner for a major power and the country's Controller otherwise.
            if (Game.M.country[owner].IsMajorPower())
            {
                Game.M.map[x, y].control = owner;
                change = owner;
            }
            else
            {
                Game.M.map[x, y].control = owner;
                change = Game.M.country[owner].Controller;
            }

            return true;
        }

        return false;

    }

    // update unit image
    void UpdateUnit()
    {
        // Re-syncs this counter with its map cell after the cell flagged an update. The flag is
        // cleared first, then pending actions run in the order retreat, advance after combat, AI
        // movement, AI attack. Each may move, empty or damage the unit, so emptiness and health
        // are checked again before text, visibility and hex control are refreshed.
        Game.M.map[xPos, yPos].UpdateLandOff();
        // no unit
        if (Game.M.map[xPos, yPos].HasEmptyLand)
        {
            RemoveObject();
            return;
        }
        // owner is re-read on every refresh because a swap can leave another country's unit under
        // this counter.
        owner = Game.M.map[xPos, yPos].land.owner;
        // teleport
        if (Game.M.map[xPos, yPos].land.IsTeleport())
        {
            // Teleport either moves this counter to a friendly hex or removes it, so nothing else
            // runs this frame.
            Teleport();
            return;
        }


        // ai unit retreat
        if (Game.M.map[xPos, yPos].IsAIRetreatLand())
        {
            // A retreat changes xPos and yPos, so the checks that follow look at the unit's new
            // hex.
            SoundManager.NoRepeat.PlayMovement(Game.M.map[xPos, yPos].land.kind);
            RetreatMove();
        }

        // advance after combat
        if (Game.M.map[xPos, yPos].IsAdvanceAfterCombatOn())
        {
            AdvanceAfterAttack();
        }


        // ai unit move
        if (Game.M.map[xPos, yPos].IsAIExecuteOrders())
        {
            // The unit is marked as finished with AI before its orders run.
            AI.SetUnitFinishedMoving();
            ExecuteMovementOrders();
        }

        // ai unit attack
        if (Game.M.map[xPos, yPos].IsAIExecuteAttack())
        {
            ExecuteAttackOrders();
        }


        // now empty

        if (Game.M.map[xPos, yPos].HasEmptyLand)
        {
            // An AI action can leave the hex empty, for example after a disband.
            RemoveObject();
            return;
        }

        // destroy
        if ((xPos >= Game.M.mapWidth) || (yPos >= Game.M.mapHeight) || (Game.M.map[xPos, yPos].land.health < 1))
        {
            // Coordinates outside the map or health below 1 go through Destroy, which returns the
            // name to the pool and frees logistics before removal; IsDestroyToForcePool takes the
            // same path.
            Destroy();
            return;
        }
        if(Game.M.map[xPos, yPos].land.IsDestroyToForcePool())
        {
            Destroy();
            return;
        }
        if (Game.M.map[xPos, yPos].land.IsDestroyOn())
        {
            // IsDestroyOn removes the counter without Destroy's name and logistics bookkeeping.
            RemoveObject();
            return;
        }
        // update text
        UpdateText();

        // view off
        if (Game.M.toggleUnits[Game.M.moveOrderTurn])
        {
            // Game.M.toggleUnits for the side whose turn it is shows or hides this counter
            // together with every child renderer.
            GetComponent<Renderer>().enabled = true;
            Renderer[] children;
            children = GetComponentsInChildren<Renderer>();
            foreach (Renderer rend in children)
                rend.enabled = true;
        }
        else
        {
            GetComponent<Renderer>().enabled = false;
            Renderer[] children;
            children = GetComponentsInChildren<Renderer>();
            foreach (Renderer rend in children)
                rend.enabled = false;
        }

        // enemy unit flipping tiles
        if (Game.M.country[Game.M.map[xPos, yPos].control].politics.atWar[owner])
        {
            // A unit on a hex controlled by a country at war with it takes control of that hex at
            // once and the control map is redrawn there.
            Game.M.map[xPos, yPos].control = owner;
            MapManager.ChangeSingle(MapManager.ControlMap, xPos, yPos);
        }
    }

    // ai retreat move
    void RetreatMove()
    {
        // Carries out an AI retreat: finds the retreat hex with AStarLandRetreat, shows a retreat
        // icon there and records it for replay. The unit takes combat suppression for its kind and
        // loses entrenchment before the reference is copied, then zones of control and air and
        // naval objects are refreshed at both ends and the counter follows.
        Game.M.map[xPos, yPos].AIClearAction();
        var m = Hex.AStarLandRetreat(xPos, yPos);

        // instantiate icon for move or stay
        ObjectManager.InstantiateIconPopup(m.x, m.y, IconPopup.Retreat);

        // replay
        Game.M.replay.AddRetreatMove(xPos, yPos, m.x, m.y);

        // turn off move and update
        Game.M.map[xPos, yPos].land.Suppress(Game.M.kind.SuppressionLossCombat[Game.M.map[xPos, yPos].land.kind]);
        Game.M.map[xPos, yPos].land.Unentrench();
        Game.M.map[m.x, m.y].land = Game.M.map[xPos, yPos].land;
        Map.SetZoC(m.x, m.y);
        // The old hex's ZoC flag is cleared here and recomputed with SetZoC only after the unit
        // reference is removed.
        Game.M.map[xPos, yPos].ZoC = false;

        // set control on move
        int controlChange = 0;
        SetControlAndRailImage(m.x, m.y, ref controlChange);
        // The retreat hex is redrawn on the control map with the change value from
        // SetControlAndRailImage.
        MapManager.ChangeSingle(MapManager.ControlMap, m.x, m.y, controlChange);


        Game.M.map[xPos, yPos].UpdateAirOn();
        Game.M.map[xPos, yPos].UpdateNavalOn();
        Game.M.map[m.x, m.y].UpdateAirOn();
        Game.M.map[m.x, m.y].UpdateNavalOn();

        Game.M.map[xPos, yPos].land = null;
        Map.SetZoC(xPos, yPos);

        //set new UI position
        xPos = m.x;
        yPos = m.y;
        // update map element
        transform.position = new Vector3(Game.M.hexMap[xPos, yPos].xPosition,
                                         Game.M.hexMap[xPos, yPos].yPosition,
                                         transform.position.z);
    }


    // teleport unit damaged
    void Teleport()
    {
        //  search for hex in supply range.
        var supR = MapFind.ClosestFriendlyLandHex(xPos, yPos, owner);

        // ClosestFriendlyLandHex picks the destination, and the teleport flag is cleared before
        // either branch so the next refresh does not teleport again.
        Game.M.map[xPos, yPos].land.TeleportOff();
        // if no hex exists, delete unit (go to queue)
        if (Hex.IsValidMapXY(supR))
        {
            // With a valid hex the unit loses entrenchment and moves there; zones of control and
            // air and naval objects are refreshed on both hexes, and the counter follows.
            ReportManager.GlobalAdd(Game.M.map[xPos, yPos].land.name + " was relocated to friendly hex");

            Game.M.map[xPos, yPos].land.Unentrench();
            // set up
            Game.M.map[supR.x, supR.y].land = Game.M.map[xPos, yPos].land;
            Game.M.map[xPos, yPos].land = null;
            Map.SetZoC(xPos, yPos);
            // update natural objects
            Game.M.map[xPos, yPos].UpdateAirOn();
            Game.M.map[xPos, yPos].UpdateNavalOn();

            xPos = supR.x;
            yPos = supR.y;
            Map.SetZoC(xPos, yPos);
            transform.position = new Vector3(Game.M.hexMap[xPos, yPos].xPosition,
                                             Game.M.hexMap[xPos, yPos].yPosition,
                                             transform.position.z);
            // update natural objects
            Game.M.map[xPos, yPos].UpdateAirOn();
            Game.M.map[xPos, yPos].UpdateNavalOn();
        }
        else
        {
            // Without one the unit joins the owner's build queue with buildQueueTime of six turns'
            // worth of days, 42 when daysPerTurn is 7, a report is sent to the owner's alliance
            // and the counter is removed.
            Game.M.map[xPos, yPos].land.buildQueueTime = Game.M.daysPerTurn * 6;
            Game.M.buildQueue[owner].Add(Game.M.map[xPos, yPos].land);
            ReportManager.GlobalAddMoveTurn(Game.M.map[xPos, yPos].land.name +
                                            " was sent to the deployment queue due to no valid relocation hex",
                                            Game.M.country[owner].politics.alliance);
            RemoveObject();
        }

    }

    // ai move
    void AIMove(Hex.MapXY m)
    {
        // Performs one AI move toward m; a target equal to the current hex does nothing. A pending
        // Strategy rail move jumps straight to m. Otherwise an empty target is reached along an A*
        // path trimmed to what the unit can afford, and an occupied target becomes a swap with the
        // unit standing there.
        if (Hex.IsXYEqual(m, xPos, yPos))
        {
            return;
        }

        Game.M.map[xPos, yPos].AIClearAction();

        // If the naval group on this hex carries a land unit, the hex is refreshed, flagged to run
        // move orders again and the AI delay timer is set to the move display time; the move below
        // still runs.
        if (Game.M.map[xPos, yPos].naval.HasLandUnit())
        {
            Game.M.map[xPos, yPos].UpdateNavalOn();
            // delay for movement off of naval
            Game.M.map[xPos, yPos].AIExecuteMoveOrdersOn();
            AI.SetDelayTimer(Options.DisplayMoveTimeAI);
        }





        // rail move
        if (Strategy.RailMove)
        {
            // rail unentrench
            Game.M.map[xPos, yPos].land.Unentrench();
            // The Strategy rail flag is consumed so it covers this move only. A rail move costs
            // all movement, suppression equal to the full move allowance and rail capacity equal
            // to health.
            Strategy.RailMoveOff();
            Game.M.map[xPos, yPos].land.MoveLeft0();
            Game.M.map[xPos, yPos].land.SuppressForMoving(Game.M.map[xPos, yPos].land.move);
            Game.M.country[owner].railUsed += Game.M.map[xPos, yPos].land.health;
            // move opject
            Game.M.map[m.x, m.y].land = Game.M.map[xPos, yPos].land;
            Game.M.map[m.x, m.y].UpdateUnits();
            // AI.UpdateFriendlyIM gets both old and new coordinates while both are still known.
            AI.UpdateFriendlyIM(xPos, yPos, m.x, m.y);
            Game.M.map[xPos, yPos].land = null;
            Game.M.map[xPos, yPos].UpdateUnits();
            //HQ Move
            if (Game.M.map[m.x, m.y].land.IsHQ())
            {
                // The HQ area is updated from the old to the new position before xPos and yPos
                // change.
                AI.UpdateHQArea(xPos, yPos, m.x, m.y);
            }
            xPos = m.x;
            yPos = m.y;
            //move camera
            if (!AI.IsSafe0x(m.x, m.y))
            {
                // The camera follows only when the destination is not AI.IsSafe0x.
                Mouse.MoveCameraToFollow(m.x, m.y);
            }
            transform.position = new Vector3(Game.M.hexMap[m.x, m.y].xPosition,
                                             Game.M.hexMap[m.x, m.y].yPosition,
                                             transform.position.z);
            // zoc
            Map.SetZoC(xPos, yPos);
            SoundManager.NoRepeat.PlayRail();
        }
        // no rail move
        else
        {

            // A non-rail move to an invalid hex is dropped.
            if (!Hex.IsValidMapXY(m))
            {
                return;
            }
            // landEmpty
            if (Game.M.map[m.x, m.y].HasEmptyLand)
            {
                // find path and check if outside current move range
                path = Hex.AStarLand(xPos, yPos, m.x, m.y, owner);

                // Fewer than two entries leaves no step to take.
                if (path.Count < 2)
                {
                    return;
                }


                var moveLeft = Game.M.map[xPos, yPos].land.moveLeft;

                // check if path is longer then move left.
                for (int i = path.Count - 1; i > -1; i--)
                {
                    // Walks back from the destination, dropping entries whose cumulative cost g
                    // exceeds moveLeft or that hold land, and stops at the first affordable empty
                    // entry. With g values 0, 2, 4, 6 and 5 movement left, only the 6 is dropped
                    // and the unit stops at cost 4.
                    if (path[i].g > moveLeft || Game.M.map[path[i].x, path[i].y].HasLand)
                    {
                        path.RemoveAt(i);
                    }
                    else
                    {
                        break;
                    }
                }

                if (path.Count < 2)
                {
                    return;
                }

                // m becomes the furthest reachable entry, and its g is the cost charged below.
                m = path[path.Count - 1];
                Game.M.replay.AddMoveLand(xPos, yPos, m.x, m.y);
                // turn state off
                Game.M.map[xPos, yPos].land.Unentrench();
                Game.M.map[xPos, yPos].land.SuppressForMoving(path[path.Count - 1].g);
                Game.M.map[xPos, yPos].land.UseMove(path[path.Count - 1].g);
                Game.M.map[xPos, yPos].land.UseOilToMoveLandAir();
                // move unit off hexmap
                AI.UpdateFriendlyIM(xPos, yPos, m.x, m.y);
                // The reference moves to m and the origin is cleared, with both cells refreshed,
                // before xPos and yPos follow.
                Game.M.map[m.x, m.y].land = Game.M.map[xPos, yPos].land;
                Game.M.map[m.x, m.y].UpdateUnits();
                Game.M.map[xPos, yPos].land = null;
                Game.M.map[xPos, yPos].UpdateUnits();

                if (Game.M.map[m.x, m.y].land.IsHQ())
                {
                    AI.UpdateHQArea(xPos, yPos, m.x, m.y);
                }

                xPos = m.x;
                yPos = m.y;
                // move object
                transform.position = new Vector3(Game.M.hexMap[m.x, m.y].xPosition,
                                             Game.M.hexMap[m.x, m.y].yPosition,
                                             transform.position.z);
                // control changes along path including zocs

                bool cf = true;
                // cC collects flipped hexes, each carrying its new control value in g through the
                // ref argument, for one batched control-map update.
                Hex.MapXY nA, cO;
                List<Hex.MapXY> cC = new List<Hex.MapXY>();
                foreach (var XY in path)
                {
                    // flipping hexes

                    if (Game.M.map[XY.x, XY.y].IsEnemyObjective(Game.M.map[XY.x, XY.y].control))
                    {
                        AI.UpdateObjOccupyAndPriorityRemove(AI.AdvanceAfterAttackHex);
                    }

                    cO = XY;
                    // cO is a copy of the path entry whose g is overwritten with the control
                    // value.
                    if (SetControlAndRailImage(XY.x, XY.y, ref cO.g))
                    {

                        cC.Add(cO);

                    }


                    // Same neighbour rule as EndMove, except a neighbour is excluded when its
                    // ProductionValue plus OilValue is above zero.
                    if (!Game.M.map[xPos, yPos].land.IsPartisan())
                    {

                        // adjacent tiles and determine new borders
                        for (int i = 1; i < 7; i++)
                        {
                            nA = Hex.AdjacentNodeFinder(i, XY.x, XY.y);
                            cf = true;
                            // allowed conditions for new border
                            if (Game.M.map[nA.x, nA.y].tile == 0)
                            {
                                cf = false;
                            }
                            if (!Hex.AreTilesLandConnected(nA, XY))
                            {
                                cf = false;
                            }
                            if (Game.M.map[nA.x, nA.y].HasUnit())
                            {
                                cf = false;
                            }
                            if (Game.M.map[nA.x, nA.y].IsFriendlyControl(owner))
                            {
                                cf = false;
                            }
                            if (Game.M.map[nA.x, nA.y].ProductionValue + Game.M.map[nA.x, nA.y].OilValue > 0)
                            {
                                cf = false;
                            }
                            if (Game.M.map[nA.x, nA.y].ZoC)
                            {
                                cf = false;
                            }

                            if (cf)
                            {

                                cO = nA;
                                if (SetControlAndRailImage(nA.x, nA.y, ref cO.g))
                                {
                                    cC.Add(cO);
                                }

                            }
                        }



                    }
                    // occupy industry and close resource
                    if (Game.M.map[XY.x, XY.y].MayDestroyOnOccupy())
                    {
                        // Unlike a human move, these effects are applied after the unit has
                        // arrived, in one loop over the trimmed path; resources are zeroed only
                        // when the owner is not allied with the hex controller.
                        if (!Game.M.country[owner].IsAllied(Game.M.map[XY.x, XY.y].control))
                        {
                            Game.M.map[XY.x, XY.y].resource = 0;
                            MapManager.ChangeSingle(MapManager.ResourceMap,
                                                    XY.x,
                                                    XY.y);
                        }
                    }
                    // overrun aircraft
                    if (Game.M.map[XY.x, XY.y].HasEnemyAir(owner))
                    {
                        // Only enemy aircraft are overrun on an AI move.
                        Game.M.map[XY.x, XY.y].air.OverrunAirOn();
                        Game.M.map[XY.x, XY.y].UpdateAirOn();
                        ReportManager.GlobalAdd(Game.M.map[XY.x, XY.y].air.name + " OVERRUN at " + XY.x + "/" + XY.y);
                        ReportManager.CombatLogCreateAirOverrun(XY.x, XY.y,
                                                                Game.M.map[xPos, yPos].land.name,
                                                                Game.M.map[XY.x, XY.y].air.name);
                    }
                    // detect and defend naval
                    if (Game.M.map[XY.x, XY.y].HasEnemyNaval(owner))
                    {
                        if (Game.M.map[XY.x, XY.y].IsPort())
                        {
                            Game.M.map[XY.x, XY.y].AIMoveNavalRetreatOn();
                        }

                    }
                }



                //move camera
                if (!AI.IsSafe0x(xPos, yPos))
                {
                    Mouse.MoveCameraToFollow(xPos, yPos);
                }

                SoundManager.NoRepeat.PlayMovement(Game.M.map[xPos, yPos].land.kind);
                // All control changes are drawn in one batch before zones of control are
                // recomputed at the destination.
                MapManager.ChangeListWithGScore(MapManager.ControlMap, cC);
                Map.SetZoC(xPos, yPos);
            }
            else
            {
                // find path and check if outside current move range
                path = Hex.AStarLand(xPos, yPos, m.x, m.y, owner);

                // A swap happens only when the path cost is strictly below moveLeft, so a cost of
                // 3 needs at least 4 movement left.
                if (path.Count < 2 || path[path.Count - 1].g >= Game.M.map[xPos, yPos].land.moveLeft)
                {
                    return;
                }

                Game.M.replay.AddMoveLand(xPos, yPos, m.x, m.y);
                // turn state off
                Game.M.map[xPos, yPos].land.UseMove(path[path.Count - 1].g);
                // The moving unit pays the path cost. The displaced unit pays the terrain and
                // weather cost of the mover's start hex in movement, clamped at zero, and the cost
                // of its own current hex in suppression, and both lose entrenchment and use oil.
                Game.M.map[xPos, yPos].land.Unentrench();
                Game.M.map[xPos, yPos].land.SuppressForMoving(path[path.Count - 1].g);
                Game.M.map[xPos, yPos].land.UseOilToMoveLandAir();
                // remove mov
                Game.M.map[m.x, m.y].land.UseMove(Hex.TerrainWeatherMoveCalc(xPos, yPos));
                if (Game.M.map[m.x, m.y].land.moveLeft < 0)
                {
                    Game.M.map[m.x, m.y].land.moveLeft = 0;
                }
                Game.M.map[m.x, m.y].land.Unentrench();
                Game.M.map[m.x, m.y].land.SuppressForMoving(Hex.TerrainWeatherMoveCalc(m.x, m.y));
                Game.M.map[m.x, m.y].land.UseOilToMoveLandAir();

                // new position
                Utility.Swap(ref Game.M.map[xPos, yPos].land, ref Game.M.map[m.x, m.y].land);
                // The units change hexes but this counter stays at xPos and yPos, so it now shows
                // the displaced unit and owner is re-read; the unit at m is taken off the AI move
                // list.
                owner = Game.M.map[xPos, yPos].land.owner;

                Game.M.map[m.x, m.y].UpdateUnits();
                Game.M.map[xPos, yPos].UpdateUnits();
                AI.RemoveLandUnitFromMoveList(m.x, m.y);
                Map.SetZoC(xPos, yPos);
            }
        }
        UpdateText();
    }

    // ai embark
    void AIEmbark(Hex.MapXY s)
    {
        // Loads this unit onto the naval group at s: the controller's transportsUsed grows by the
        // unit's TransportCost, the fleet takes over the unit's gather order with operationPoints
        // reset, and the unit is added to the group before its own gather is cleared.
        Game.M.map[xPos, yPos].AIClearAction();
        Game.M.country[Game.M.map[xPos, yPos].land.Controller].transportsUsed += Game.M.map[xPos, yPos].land.TransportCost;
        Game.M.map[s.x, s.y].naval.gather = Game.M.map[xPos, yPos].land.gather;
        Game.M.map[s.x, s.y].naval.operationPoints = 0;
        Game.M.map[xPos, yPos].land.SetGatherNull();
        Game.M.map[s.x, s.y].naval.group.Add(Game.M.map[xPos, yPos].land);

        // A naval counter is created only when this unit is the group's first member; the land
        // counter is then removed.
        if (Game.M.map[s.x, s.y].naval.Count == 1)
        {
            ObjectManager.InstantiateNavalUnit(s.x, s.y, false);
        }

        Map.SetZoC(xPos, yPos);
        RemoveObject();
    }


    // destroy
    void Destroy()
    {
        // Removes the unit for good: an HQ releases its general, zones of control are recomputed,
        // flags reset and the unit's LogisticsCost returned to the owner. A non-empty name goes
        // back to the kind's pool, which is sorted either way, before RemoveObject clears the hex.
        if (Game.M.map[xPos, yPos].land.IsHQ())
        {
            General.Release(owner, Game.M.map[xPos, yPos].land.generalID);
        }
        Map.SetZoC(xPos, yPos);
        Game.M.map[xPos, yPos].land.ResetFlags();
        // remove active logistic
        Game.M.country[owner].logisticsUsed -= Game.M.map[xPos, yPos].land.LogisticsCost;
        if (Game.M.map[xPos, yPos].land.name != string.Empty)
        {
            Game.M.unitNames[owner, Game.M.map[xPos, yPos].land.kind].Add(Game.M.map[xPos, yPos].land.name);
        }
        Game.M.unitNames[owner, Game.M.map[xPos, yPos].land.kind].Sort();
        RemoveObject();
    }

    // remove object
    void RemoveObject()
    {
        // if has selector
        if (Selector.IsAtLocation(xPos, yPos))
        {
            Selector.NullUpdate();
        }

        // The reference is nulled before SetZoC so zones of control are rebuilt without this unit;
        // the hex's own ZoC flag is then cleared and the cell refreshed before the GameObject
        // goes.
        Game.M.map[xPos, yPos].land = null;
        Map.SetZoC(xPos, yPos);
        Game.M.map[xPos, yPos].ZoC = false;
        Game.M.map[xPos, yPos].UpdateUnits();
        Destroy(gameObject);
    }

    // unit text
    void UpdateText()
    {
        // Redraws the counter label and icons. It expects at least one TextMesh and four
        // SpriteRenderer children, used in order as label, specialty, supply, hold and
        // reinforcement slots.
        TextMesh[] txtmArr;
        txtmArr = GetComponentsInChildren<TextMesh>();

        SpriteRenderer[] spriteR;
        spriteR = GetComponentsInChildren<SpriteRenderer>();

        // Neutral minor countries show only a dash; the real image appears only when the hex's
        // detectionLevel is above 1, otherwise the generic LandDL1Image.
        if (!Game.M.country[owner].IsMajorPower() && Game.M.country[owner].IsNeutral())
        {
            txtmArr[0].text = "\n-";
            if (Game.M.map[xPos, yPos].detectionLevel > 1)
            {
                ChangeUV(Game.M.map[xPos, yPos].land.SetImage(), owner);
            }
            else
            {
                ChangeUV(Unit.LandDL1Image, owner);
            }
            return;
        }

        // human or hot seat
        if (Game.IsHumanInAIGame(owner) || Game.IsHumanTurnInHotseatOrPBEM(owner))
        {
            // A human player on their own turn, in an AI game or a hotseat or PBEM game, sees full
            // details of this unit.
            ChangeUV(Game.M.map[xPos, yPos].land.SetImage(), owner);


            if (Game.M.map[xPos, yPos].land.specialty == 0)
            {
                spriteR[0].sprite = null;
            }
            else
            {
                // Specialty is one-based here, and 0 clears the icon.
                spriteR[0].sprite = specialtyImage[Game.M.map[xPos, yPos].land.specialty - 1];
            }

            // Supplies 2 and 3 show no icon; values outside 0 to 4 leave the previous sprite in
            // place.
            switch (Game.M.map[xPos, yPos].land.supplies)
            {
                case 0:
                    spriteR[1].sprite = supplyStatus[0];
                    break;
                case 1:
                    spriteR[1].sprite = supplyStatus[1];
                    break;
                case 2:
                    spriteR[1].sprite = null;
                    break;
                case 3:
                    spriteR[1].sprite = null;
                    break;
                case 4:
                    spriteR[1].sprite = supplyStatus[2];
                    break;
            }

            if (Game.M.map[xPos, yPos].land.IsHoldMode)
            {
                spriteR[2].sprite = holdImage;
            }
            else
            {
                spriteR[2].sprite = null;
            }

            // With replacement on, an icon appears only when priority is also on; with replacement
            // off, the off icon is shown.
            if (Game.M.map[xPos, yPos].land.IsReplacementOn)
            {
                spriteR[3].sprite = null;
                if (Game.M.map[xPos, yPos].land.IsPriorityOn)
                {
                    spriteR[3].sprite = reinforcementImage[0];
                }
            }
            else
            {
                spriteR[3].sprite = reinforcementImage[1];
            }

            // supply truck
            if (Game.M.map[xPos, yPos].land.HasUsedSpecialSupply())
            {
                // A used supply truck overrides whichever supply icon was set above.
                spriteR[1].sprite = supplyStatus[2];
                spriteR[1].enabled = true;
            }



            // stat by move left
            if (Game.M.map[xPos, yPos].land.moveLeft > 0)
            {
                txtmArr[0].text = Utility.String(Game.M.map[xPos, yPos].land.KindSizeName(),
                                  Options.LandStat(Game.M.map[xPos, yPos].land, true));
            }
            else
            {
                txtmArr[0].text = Utility.String(Game.M.map[xPos, yPos].land.KindSizeName(),
                                  Options.LandStat(Game.M.map[xPos, yPos].land, true));
            }

        }
        // enemy units
        // flipped text on adjacency
        else
        {
            // Other sides never see hold or reinforcement icons. Full detail appears only when
            // HasEnemyUnitsNextToHex is true for this hex and owner.
            spriteR[2].sprite = null;
            spriteR[3].sprite = null;
            if (Hex.HasEnemyUnitsNextToHex(xPos, yPos, owner))
            {
                ChangeUV(Game.M.map[xPos, yPos].land.SetImage(), owner);
                if (Game.M.map[xPos, yPos].land.specialty == 0)
                {
                    spriteR[0].sprite = null;
                }
                else
                {
                    spriteR[0].sprite = specialtyImage[Game.M.map[xPos, yPos].land.specialty - 1];
                    spriteR[1].sprite = null;
                }

                txtmArr[0].text = Utility.String(Game.M.map[xPos, yPos].land.KindSizeName(),
                                  Options.LandStat(Game.M.map[xPos, yPos].land, false));

            }
            else
            {
                // Otherwise stats are hidden; the real image is shown within spotting range, but
                // never for an AI opponent's units during the AI turn.
                txtmArr[0].text = "\n-";
                // ai country make invisible
                if (Game.IsOpponentAI(Game.M.country[owner].politics.alliance) && Game.IsAITurn())
                {
                    ChangeUV(Unit.LandDL1Image, owner);
                    spriteR[0].sprite = null;
                    spriteR[1].sprite = null;
                }
                else if (Game.M.map[xPos, yPos].IsSpottingRange())
                {
                    ChangeUV(Game.M.map[xPos, yPos].land.SetImage(), owner);
                    spriteR[0].sprite = null;
                    spriteR[1].sprite = null;
                }
                // no spot
                else
                {
                    ChangeUV(Unit.LandDL1Image, owner);
                    spriteR[0].sprite = null;
                    spriteR[1].sprite = null;
                }
            }
        }

    }

    // set UV
    void ChangeUV(int tileTypeX, int tileTypeY)
    {
        // Chooses the sheet and maps the quad's four UVs onto one cell of a grid of 90 by 76 pixel
        // cells. Column tileTypeX and row tileTypeY are one-based with row 1 at the top. On a 900
        // by 760 sheet, countX and countY are 10, and cell (3, 2) spans u 0.2 to 0.3 and v 0.8 to
        // 0.9.
        Renderer rend = GetComponent<Renderer>();
        if (!Options.AltCounters)
        {
            rend.material.mainTexture = images[0];
        }
        else
        {
            rend.material.mainTexture = images[1];
        }

        int textureWidth = rend.material.mainTexture.width;
        int textureHeight = rend.material.mainTexture.height;

        // Integer division drops partial cells, so a sheet 950 pixels wide still has 10 columns.
        int countX = textureWidth / 90;
        int countY = textureHeight / 76;

        // bottom left
        float bottomLeftUVX = (float)(tileTypeX - 1) / countX;
        float bottomLeftUVY = (float)(countY - tileTypeY) / countY;

        // bottom right
        float bottomRightUVX = (float)tileTypeX / countX;
        float bottomRightUVY = (float)(countY - tileTypeY + 1) / countY;

        // top right
        float topRightUVX = (float)tileTypeX / countX;
        float topRightUVY = (float)(countY - tileTypeY) / countY;

        // top left
        float topLeftUVX = (float)(tileTypeX - 1) / countX;
        float topLeftUVY = (float)(countY - tileTypeY + 1) / countY;


        // MeshFilter.mesh gives this object its own mesh instance, so changing its UVs leaves
        // other counters alone.
        Mesh mesh = GetComponent<MeshFilter>().mesh;


        // The mesh must have at least four UVs.
        Vector2[] uvs = mesh.uv;

        // Only the first four UVs are rewritten.
        uvs[0] = new Vector2(bottomLeftUVX, bottomLeftUVY);
        uvs[1] = new Vector2(bottomRightUVX, bottomRightUVY);
        uvs[2] = new Vector2(topRightUVX, topRightUVY);
        uvs[3] = new Vector2(topLeftUVX, topLeftUVY);

        mesh.uv = uvs;
    }

    // ai execute order
    void ExecuteMovementOrders()
    {
        // Picks this unit's AI move by trying rules in priority order; the first rule that moves
        // the unit or decides it should hold returns. Rough order: disband, RailAAToQueue,
        // invasion redirect, hold and forced retreat, garrison and hold orders, garrison release,
        // HQ placement, gather orders, neutral stop, priority objectives, defensive moves,
        // offensive moves. A unit no rule handles sets the AI delay timer to 0.
        Hex.MapXY m = Hex.Null;
        Game.M.map[xPos, yPos].AIClearAction();
        int o = -1;
        bool missedRail = false;

        // dissolve tiny units
        if (Game.M.strategy[owner].IsAttackWinmode &&
            !Game.M.kind.IsAvailable(owner, Game.M.map[xPos, yPos].land.kind) &&
            Game.M.country[owner].IsNotNeutral() &&
            UnityEngine.Random.Range(0, 100) < 33 &&
            Game.M.country[owner].politics.majorOrMinor)
        {
            // Needs IsAttackWinmode, a kind the owner can no longer build, a non-neutral country
            // with majorOrMinor set, and a roll below 33 from Random.Range(0, 100), which returns
            // 0 to 99. UpdateUnit then runs at once so the emptied counter is removed.
            Game.M.map[xPos, yPos].land.DisbandForProduction(false);
            Game.M.map[xPos, yPos].UpdateUnits();

            UpdateUnit();
            return;
        }

        // rail aa defense in hex
        if (Game.M.map[xPos, yPos].IsLand() &&
            AI.EnemyIMRatio(xPos, yPos) > 3 &&
            Game.M.map[xPos, yPos].HexDefenseResTerModifier() * AI.EnemyIMRatio(xPos, yPos) < 3 &&
            !Game.M.map[xPos, yPos].IsCapitol())
        {
            // Triggered when AI.EnemyIMRatio exceeds 3 but the hex defence modifier times that
            // ratio stays below 3, away from a capitol: a ratio of 4 with modifier 0.5 gives 2 and
            // qualifies.
            AI.RailAAToQueue(xPos, yPos);
        }

        // redirect invasions that are not attacks on port
        if (Game.M.map[xPos, yPos].land.gather.g == 106)
        {
            // A unit with gather.g 106 outside supply source range is redirected by
            // InvasionToAttackPort; inside range its gather order is cleared and the rules below
            // continue.
            if (!Game.M.map[xPos, yPos].supply.IsInSupplySourceRange())
            {
                m = Strategy.InvasionToAttackPort(xPos, yPos);
                if (Hex.IsValidMapXY(m))
                {
                    AIMove(m);
                    return;
                }

            }
            else
            {
                Game.M.map[xPos, yPos].land.SetGatherNull();
            }
        }

        // defend

        if (Strategy.IsA_HoldInPlace(xPos, yPos) && !AI.Retreat(xPos, yPos))
        {
            // IsA_HoldInPlace keeps the unit still unless AI.Retreat says to fall back.
            return;
        }

        // retreat forced
        if (xPos != Game.M.country[owner].Capitol.x ||
            yPos != Game.M.country[owner].Capitol.y ||
            Game.M.country[owner].politics.majorOrMinor)
        {

            // Skipped only for a unit on its own capitol when majorOrMinor is false. The unit
            // falls back when suppression is 60 or more, AI.Retreat is true, or on the first move
            // round its hex has supply level 0, provided AStarLandRetreatWeak finds a hex.
            if (Game.M.map[xPos, yPos].land.suppression >= 60
                || AI.Retreat(xPos, yPos)
                || (AI.IsFirstMoveRound && Game.M.map[xPos, yPos].supply.level == 0))
            {

                m = Hex.AStarLandRetreatWeak(xPos, yPos, owner);
                if (Hex.IsValidMapXY(m))
                {
                    AIMove(m);
                    return;
                }
            }
        }

        bool isSafe = false;

        // defend A (HQ)
        if (Strategy.IsG_GarrisonInPlace(xPos, yPos) || Strategy.IsD_GarrisonInPlace(xPos, yPos))
        {

            // ae
            if (AI.NormalCombatOperations(xPos, yPos) &&
                !Game.M.map[xPos, yPos].land.HasMoved() &&
                AI.IsSafe30x(xPos, yPos) &&
                !Game.M.map[xPos, yPos].land.IsGarrisonStatus() &&
                Kind.CanGarrison(Game.M.map[xPos, yPos].land.kind) &&
                Game.M.map[xPos, yPos].supply.IsInSupplySourceRange() &&
                Game.M.map[xPos, yPos].IsRugged())
            {
                // Garrison status is set only for an unmoved unit of a garrison-capable kind on
                // rugged ground in supply source range, under normal combat operations and
                // AI.IsSafe30x; the unit holds either way.
                Game.M.map[xPos, yPos].land.GarrisonOn();
            }

            AI.SetDelayTimer(0);
            return;
        }
        // defend G and D (Garrison Defense)
        if (AI.NormalCombatOperations(xPos, yPos) && Strategy.IsA_GarrisonInPlace(xPos, yPos)) // G and D
        {
            AI.SetDelayTimer(0);
            return;
        }
        // defend HQ (Garrison HQ)
        if (AI.NormalCombatOperations(xPos, yPos) && Strategy.IsHQ_GarrisonInPlace(xPos, yPos)) // HQ
        {
            AI.SetDelayTimer(0);
            return;
        }

        // G defend
        if (Strategy.IsG_HoldInPlace(xPos, yPos))
        {
            // ae
            if (AI.NormalCombatOperations(xPos, yPos) &&
                !Game.M.map[xPos, yPos].land.HasMoved() &&
                !Game.M.map[xPos, yPos].land.IsGarrisonStatus() &&
                Kind.CanGarrison(Game.M.map[xPos, yPos].land.kind) &&
                Game.M.map[xPos, yPos].supply.IsInSupplySourceRange() &&
                Game.M.map[xPos, yPos].IsRugged())
            {
                // Same test as the garrison case above without the IsSafe30x check.
                Game.M.map[xPos, yPos].land.GarrisonOn();
            }

            AI.SetDelayTimer(0);
            return;
        }

        // D defend
        if (Strategy.IsD_HoldInPlace(xPos, yPos))
        {
            // ae
            if (AI.NormalCombatOperations(xPos, yPos) &&
                !Game.M.map[xPos, yPos].land.HasMoved() &&
                !Game.M.map[xPos, yPos].land.IsGarrisonStatus() &&
                Kind.CanGarrison(Game.M.map[xPos, yPos].land.kind) &&
                Game.M.map[xPos, yPos].supply.IsInSupplySourceRange() &&
                Game.M.map[xPos, yPos].IsRugged())
            {
                Game.M.map[xPos, yPos].land.GarrisonOn();
            }

            AI.SetDelayTimer(0);
            return;
        }

        // defend as force a
        if (Strategy.IsA_HoldInPlace(xPos, yPos))
        {
            AI.SetDelayTimer(0);
            return;
        }

        // offensive stay in place
        if (Strategy.IsA_GarrisonOffenseInPlace(xPos, yPos) || Strategy.IsD_GarrisonOffenseInPlace(xPos, yPos))
        {
            return;
        }

        // posisbly come off garrison
        if (Game.M.map[xPos, yPos].land.IsGarrisonStatus() &&
            Game.M.country[Game.M.map[xPos, yPos].land.owner].HasAvailableLogistics(Game.M.map[xPos, yPos].land.LogisticsCost / Game.M.garrisonLogisticsSaved))
        {
            // A garrisoned unit leaves garrison when the owner has logistics for LogisticsCost
            // divided by garrisonLogisticsSaved, 4 for a cost of 12 and a saving of 3, and does
            // nothing else this call.
            Game.M.map[xPos, yPos].land.GarrisonOff();
            return;
        }

        // refreh all garrison orders for a new hex
        if (AI.objGarrisonLand.Count > 0)
        {
            // Garrison-type units with no gather target and no defend, garrison or hold map order
            // claim the nearest garrison objective: it becomes their gather with g set to 1 and is
            // removed from the shared list so no other unit claims it.
            if (Game.M.map[xPos, yPos].land.IsG_Garrison || Game.M.map[xPos, yPos].land.IsGD_Garrison || Game.M.map[xPos, yPos].land.IsHQ_Garrison)
            {
                if (!Hex.IsValidMapXY(Game.M.map[xPos, yPos].land.gather) && !Game.M.map[xPos, yPos].IsAIMapOrderAnyDefendGarrisonOrHold())
                {
                    o = MapFind.ClosestGarrison_GDAHQ_Objective(xPos, yPos);
                    if (o > -1)
                    {
                        Game.M.map[xPos, yPos].land.gather = AI.objGarrisonLand[o];
                        Game.M.map[xPos, yPos].land.gather.g = 1;
                        AI.objGarrisonLand.RemoveAt(o);
                    }
                }
            }
        }

        // HQ normal functions

        if (Game.M.map[xPos, yPos].land.IsHQ() && !Hex.IsValidMapXY(Game.M.map[xPos, yPos].land.gather))
        {
            // hexes are safe for HQ's relatively speaking
            if (AI.IsOrderIgnore(xPos, yPos) || AI.EnemyIM(xPos, yPos) == 0 || AI.HQArea(xPos, yPos) > 2)
            {
                // HQs move only where AI.IsOrderIgnore holds, no enemy IM is present or HQArea
                // exceeds 2. They head for the nearest objective needing an HQ, removed from the
                // list only when isSafe is returned true; with none needed, an HQ off rail heads
                // for the closest rail hex.
                if (AI.objNeedHQ.Count > 0)
                {
                    o = MapFind.ClosestObjectiveHQ(xPos, yPos, AI.objNeedHQ);
                    if (o > -1)
                    {
                        m = Strategy.MoveOrRailToObjectiveHQ(xPos, yPos, AI.objNeedHQ[o], ref isSafe);
                        if (isSafe)
                        {
                            AI.objNeedHQ.RemoveAt(o);
                        }
                        if (Hex.IsValidMapXY(m))
                        {
                            AIMove(m);
                            return;
                        }

                    }
                }
                else
                {
                    if (!Game.M.map[xPos, yPos].IsRail())
                    {
                        m = MapFind.ClosestRailHex(xPos, yPos);
                    }
                    if (Hex.IsValidMapXY(m))
                    {
                        AIMove(m);
                        return;
                    }

                }
            }

            // move within strategic reach
            m = Strategy.HQMoveWithinFront(xPos, yPos);

            // Otherwise the HQ moves within the front when a hex is offered; an HQ without a
            // gather order stops here in both cases.
            if (Hex.IsValidMapXY(m))
            {
                AIMove(m);
            }

            return;

        }


        // gather transport or invasion, or move units
        if (Hex.IsValidMapXY(Game.M.map[xPos, yPos].land.gather))
        {
            // occupy garrison orders first
            if (Game.M.map[xPos, yPos].land.HasLandGarrisonMoveOrder())
            {
                // Garrison move orders are dropped when the target has become enemy-controlled or
                // is occupied; otherwise the unit moves or rails toward it, and the order ends on
                // arrival or when no step is found.
                if (Game.M.map[Game.M.map[xPos, yPos].land.gather.x, Game.M.map[xPos, yPos].land.gather.y].IsEnemyControl(owner)
                    || Game.M.map[Game.M.map[xPos, yPos].land.gather.x, Game.M.map[xPos, yPos].land.gather.y].HasLand)
                {
                    Game.M.map[xPos, yPos].land.SetGatherNull();
                }
                else
                {
                    // path by rail or move.
                    m = Strategy.MoveOrRailToObjective(xPos, yPos, Game.M.map[xPos, yPos].land.gather);

                    if (Hex.IsValidMapXY(m))
                    {
                        AIMove(m);
                        // close gather if empty now
                        if (Hex.IsXYEqual(Game.M.map[xPos, yPos].land.gather, xPos, yPos))
                        {
                            Game.M.map[xPos, yPos].land.SetGatherNull();
                        }


                        return;
                    }
                    else
                    {
                        Game.M.map[xPos, yPos].land.SetGatherNull();
                        return;
                    }
                }
            }
            // gather tactical move order
            if (Game.M.map[xPos, yPos].land.HasLandGatherMoveOrder())
            {
                if (Game.M.map[xPos, yPos].land.GatherIsFriendlyControl())
                {
                    // A friendly-controlled gather target more than 2 A* steps away draws the unit
                    // closer; within 2 steps, or when not friendly, the order is cleared. This
                    // rule does not return, so the transport check below still runs.
                    if (Hex.AstarNodeDistance(xPos, yPos, Game.M.map[xPos, yPos].land.gather.x, Game.M.map[xPos, yPos].land.gather.y) > 2)
                    {
                        // path by rail or move.
                        m = Strategy.MoveOrRailToObjective(xPos, yPos, Game.M.map[xPos, yPos].land.gather);

                        if (Hex.IsValidMapXY(m))
                        {
                            AIMove(m);
                        }
                    }
                    else
                    {
                        Game.M.map[xPos, yPos].land.SetGatherNull();
                    }
                }
                else
                {
                    Game.M.map[xPos, yPos].land.SetGatherNull();
                }
            }
            // gather for transport or invasion
            if (Game.M.map[xPos, yPos].land.HasTransportOrInvasionOrder())
            {
                // para troop invasion
                if (Game.M.map[xPos, yPos].land.IsParaTrooper() && Game.M.map[xPos, yPos].land.HasInvasionOrder())
                {
                    // Paratroopers with an invasion order try an air drop; others move toward an
                    // embark hex, boarding when the returned g is 1. This branch ends the method.
                    MoveParaTrooperAI();
                }
                // beachead and transport
                else
                {
                    m = MapFind.MoveToEmbarkG1_OrMoveCloserG0(xPos, yPos);

                    if (Hex.IsValidMapXY(m))
                    {
                        if (m.g == 1)
                        {
                            AIEmbark(m);
                        }
                        else
                        {
                            AIMove(m);
                        }


                    }
                }

                return;
            }


        }
        // refreh all garrison orders
        if (AI.objGarrisonLand.Count > 0)
        {
            // Any unit reaching here may claim a garrison objective, whatever its garrison flags.
            o = MapFind.ClosestGarrison_GDAHQ_Objective(xPos, yPos);
            if (o > -1)
            {
                Game.M.map[xPos, yPos].land.gather = AI.objGarrisonLand[o];
                Game.M.map[xPos, yPos].land.gather.g = 1;
                AI.objGarrisonLand.RemoveAt(o);
            }
        }

        // minor or neutral countries done moving
        if (Game.M.country[owner].IsNeutral())
        {
            // Neutral countries stop before the objective rules.
            AI.SetDelayTimer(0);
            return;
        }


        // secondary turn guard (no ignore)
        // these function raw stack if stacked
        // that better to attack on defense than sit and boom.

        // prioity orders
        if (AI.IsOrderIgnore(xPos, yPos))
        {

            // Under AI.IsOrderIgnore, objectives are tried as threatened, weak, defend, attack,
            // then occupy priority. Each list entry is removed or updated only when isSafe comes
            // back true, and the first valid move ends the method.
            if (AI.objThreatened.Count > 0)
            {
                o = MapFind.ClosestObjective(xPos, yPos, AI.objThreatened);
                if (o > -1)
                {
                    m = Strategy.MoveOrRailToObjective(xPos, yPos, AI.objThreatened[o], ref isSafe);
                    if (isSafe)
                    {
                        AI.objThreatened.RemoveAt(o);
                    }
                    if (Hex.IsValidMapXY(m))
                    {
                        AIMove(m);
                        return;
                    }
                }
            }


            if (AI.ValidObjWeak)
            {
                o = MapFind.ClosestObjective(xPos, yPos, AI.objWeak);
                if (o > -1)
                {
                    m = Strategy.MoveOrRailToObjective(xPos, yPos, AI.objWeak[o], ref isSafe);
                    if (isSafe)
                    {
                        AI.UpdateObjWeak(o);
                    }

                    if (Hex.IsValidMapXY(m))
                    {
                        AIMove(m);
                        return;
                    }
                }
            }

            if (AI.ValidObjDefend)
            {
                o = MapFind.ClosestObjective(xPos, yPos, AI.objDefend);
                if (o > -1)
                {
                    m = Strategy.MoveOrRailToObjective(xPos, yPos, AI.objDefend[o], ref isSafe);
                    if (isSafe)
                    {
                        AI.UpdateObjDefend(o);
                    }

                    if (Hex.IsValidMapXY(m))
                    {
                        AIMove(m);
                        return;
                    }
                }
            }

            // cut down on attack order bouncing
            if (AI.ValidObjAttack)
            {
                o = MapFind.ClosestObjective(xPos, yPos, AI.objAttack);
                if (o > -1)
                {
                    m = Strategy.MoveOrRailToObjective(xPos, yPos, AI.objAttack[o], ref isSafe);
                    if (isSafe)
                    {
                        AI.UpdateObjAttack(o);
                    }

                    if (Hex.IsValidMapXY(m))
                    {
                        AIMove(m);
                        return;
                    }
                }

            }



            if (AI.objOccupyPriority.Count > 0)
            {
                o = MapFind.ClosestEnemyObjective(xPos, yPos, AI.objOccupyPriority);
                if (o > -1)
                {
                    m = Strategy.MoveOrRailToObjective(xPos, yPos, AI.objOccupyPriority[o], ref isSafe);
                    if (isSafe)
                    {
                        AI.UpdateObjOccupyPriority(o);
                    }

                    if (Hex.IsValidMapXY(m))
                    {
                        AIMove(m);
                        return;
                    }
                }
            }

            if (AI.objOccupyPriority.Count > 0)
            {
                o = MapFind.ClosestEnemyObjective(xPos, yPos, AI.objOccupyPriority);
                if (o > -1)
                {
                    m = Strategy.MoveOrRailToObjective(xPos, yPos, AI.objOccupyPriority[o], ref isSafe);
                    if (isSafe)
                    {
                        AI.UpdateObjOccupy(o);
                    }

                    if (Hex.IsValidMapXY(m))
                    {
                        AIMove(m);
                        return;
                    }
                }

            }

        }





        // defsive hexes
        if (AI.IsOrderDefend(xPos, yPos) || AI.IsOrderWeak(xPos, yPos))
        {
            // do specialization no longer relevant for minor countries
            if (Game.M.map[xPos, yPos].land.CanSpecialize && Game.M.map[xPos, yPos].supply.IsSupplied() && Game.M.map[xPos, yPos].land.health * 2 >= Game.M.map[xPos, yPos].land.maxHealth)
            {

                // set speciality deeper in tech tree
                if (Game.M.strategy[owner].IsAttackWinmode && Game.M.map[xPos, yPos].land.kind > 2)
                {
                    // Only supplied units at half strength or more specialise: 5 of 10 health
                    // qualifies, 4 of 10 does not. Attack-win mode rolls a random offensive
                    // specialty for kinds above 2; otherwise kinds above 1 get specialty 1.
                    Game.M.map[xPos, yPos].land.specialty = Specialty.RandomOffensiveSpeciality(Game.M.map[xPos, yPos].land.IsOilUsingUnitAttacker,
                                                                                                Game.M.map[xPos, yPos].IsDesert());
                }
                else if (Game.M.map[xPos, yPos].land.kind > 1)
                {
                    Game.M.map[xPos, yPos].land.specialty = 1;
                }

                Game.M.country[owner].specialty.UsePoints();
            }

            // Use supply truck

            if (Game.M.country[owner].lorries > 0 && !Game.M.map[xPos, yPos].land.HasUsedSpecialSupply() &&
                Game.M.map[xPos, yPos].land.suppression >= 40)
            {
                // A supply truck is used when the country has lorries, the unit has not used one
                // and suppression is at least 40.
                Game.M.country[owner].lorries--;
                Game.M.map[xPos, yPos].land.SuppressRemovalSupplyTruck();
                Game.M.map[xPos, yPos].UpdateLandOn();
            }


            // might supply first move offense
            // must make sure critical areas of front are covered

            if (!Game.M.map[xPos, yPos].IsAIMapOrderAnyDefendGarrisonOrHold() || AI.EnemyIM(xPos, yPos) == 0)
            {
                // Units on undamaged rail without a weak order can be redirected to threatened and
                // then weak objectives; here those entries are removed outright when isSafe is
                // true.
                if (Game.M.map[xPos, yPos].IsUndamagedRail() && !AI.IsOrderWeak(xPos, yPos)) // for redirection
                {
                    if (AI.objThreatened.Count > 0)
                    {
                        o = MapFind.ClosestObjective(xPos, yPos, AI.objThreatened);
                        if (o > -1)
                        {
                            m = Strategy.MoveOrRailToObjective(xPos, yPos, AI.objThreatened[o], ref isSafe);
                            if (isSafe)
                            {
                                AI.objThreatened.RemoveAt(o);
                            }

                            if (Hex.IsValidMapXY(m))
                            {
                                AIMove(m);
                                return;
                            }
                        }
                    }


                    if (AI.objWeak.Count > 0)
                    {
                        o = MapFind.ClosestObjective(xPos, yPos, AI.objWeak);
                        if (o > -1)
                        {
                            m = Strategy.MoveOrRailToObjective(xPos, yPos, AI.objWeak[o], ref isSafe);
                            if (isSafe)
                            {
                                AI.objWeak.RemoveAt(o);
                            }

                            if (Hex.IsValidMapXY(m))
                            {
                                AIMove(m);
                                return;
                            }
                        }
                    }
                }

                // move towards objectives
                m = Strategy.FrontLineDefend(xPos, yPos);

                // Otherwise the unit takes a front-line defensive position if FrontLineDefend
                // offers one.
                if (Hex.IsValidMapXY(m))
                {
                    AIMove(m);
                    return;
                }
            }

        }

        // main execute offense
        if (AI.IsOrderOffensive(xPos, yPos))
        {

            // use supply truck
            if (Game.M.country[owner].lorries > 0 && !Game.M.map[xPos, yPos].land.HasUsedSpecialSupply() &&
                Game.M.map[xPos, yPos].land.suppression >= 15 &&
                Game.M.map[xPos, yPos].supply.level > 0)
            {
                // Offensive units use a truck from suppression 15 upward, but only when the hex
                // supply level is above 0.
                Game.M.country[owner].lorries--;
                Game.M.map[xPos, yPos].land.SuppressRemovalSupplyTruck();
                Game.M.map[xPos, yPos].UpdateLandOn();
            }






            // specialize for ground and sea assault (others specialize in defense windros)
            if (Game.M.map[xPos, yPos].land.CanSpecialize && Game.M.map[xPos, yPos].supply.IsSupplied() &&
                Game.M.map[xPos, yPos].land.health * 2 >= Game.M.map[xPos, yPos].land.maxHealth &&
                Game.M.map[xPos, yPos].land.kind > 1)
            {


                // Only kinds above 1 specialise here: attack-win mode rolls a random offensive
                // specialty, otherwise specialty 1.
                if (Game.M.strategy[owner].IsAttackWinmode)
                {
                    Game.M.map[xPos, yPos].land.specialty = Specialty.RandomOffensiveSpeciality(Game.M.map[xPos, yPos].land.IsOilUsingUnitAttacker,
                                                                                                Game.M.map[xPos, yPos].IsDesert());
                }
                else
                {
                    Game.M.map[xPos, yPos].land.specialty = 1;
                }

                Game.M.country[owner].specialty.UsePoints();
            }

            // double check positional dangers
            if (AI.EnemyThreatLand(xPos, yPos) && Game.M.map[xPos, yPos].ManpowerMoraleValue > 0 &&
                !Game.M.country[Game.M.map[xPos, yPos].owner].politics.surrendered &&
                !Game.M.map[xPos, yPos].land.IsOilUsingUnitAttacker)
            {
                // Units that are not oil-using attack units stay put when AI.EnemyThreatLand is
                // true on a hex with manpower morale value whose owner has not surrendered.
                return;
            }

            bool nextToEnemyLand = MapFind.NextToEnemyLand(xPos, yPos, owner);

            // redirect to ensure front closu
            if (AI.IsOrderAssault(xPos, yPos) && Game.M.map[xPos, yPos].IsUndamagedRail() && !nextToEnemyLand) // for redirection
            {
                // Assault units on undamaged rail not yet touching enemy land are redirected to
                // threatened or weak objectives first.
                if (AI.objThreatened.Count > 0)
                {
                    o = MapFind.ClosestObjective(xPos, yPos, AI.objThreatened);
                    if (o > -1)
                    {
                        m = Strategy.MoveOrRailToObjective(xPos, yPos, AI.objThreatened[o], ref isSafe);
                        if (isSafe) // distance check
                        {
                            AI.objThreatened.RemoveAt(o);
                        }

                        if (Hex.IsValidMapXY(m))
                        {
                            AIMove(m);
                            return;
                        }
                    }
                }


                if (AI.objWeak.Count > 0)
                {
                    o = MapFind.ClosestObjective(xPos, yPos, AI.objWeak);
                    if (o > -1)
                    {
                        m = Strategy.MoveOrRailToObjective(xPos, yPos, AI.objWeak[o], ref isSafe);
                        if (isSafe)
                        {
                            AI.objWeak.RemoveAt(o);
                        }

                        if (Hex.IsValidMapXY(m))
                        {
                            AIMove(m);
                            return;
                        }
                    }
                }
            }

            // oil using units might want to attack next to enemy
            if (nextToEnemyLand && !Game.M.map[xPos, yPos].land.IsOilUsingUnitAttacker)
            {
                // Units already next to enemy land stay for the attack phase, except oil-using
                // attack units, which may still move.
                return;
            }

            // occupy unguarded if possible
            if (AI.objOccupyPriority.Count > 0)
            {
                o = MapFind.ClosestEnemyObjective(xPos, yPos, AI.objOccupyPriority);
                if (o > -1)
                {
                    // FrontLineAttack can report missedRail, in which case the unit stops instead
                    // of trying a lower-priority objective; the objective list is updated only
                    // when a move is made.
                    m = Strategy.FrontLineAttack(xPos, yPos, AI.objOccupyPriority[o], ref missedRail);
                    if (Hex.IsValidMapXY(m))
                    {
                        AI.UpdateObjOccupyPriority(o);
                        AIMove(m);
                        return;
                    }

                    // missed railing
                    if (missedRail)
                    {
                        return;
                    }
                }
            }

            // occupy load
            if (AI.objOccupy.Count > 0)
            {
                o = MapFind.ClosestEnemyObjective(xPos, yPos, AI.objOccupy);
                if (o > -1)
                {
                    m = Strategy.FrontLineAttack(xPos, yPos, AI.objOccupy[o], ref missedRail);
                    if (Hex.IsValidMapXY(m))
                    {
                        AI.UpdateObjOccupy(o);
                        AIMove(m);
                        return;
                    }

                    // missed railing
                    if (missedRail)
                    {
                        return;
                    }
                }
            }



            // standard attack orders
            o = MapFind.ClosestObjective(xPos, yPos, AI.objAttack);
            // Standard attack objectives are tried without any missedRail stop.
            if (o > -1)
            {
                m = Strategy.FrontLineAttack(xPos, yPos, AI.objAttack[o], ref missedRail);
                if (Hex.IsValidMapXY(m))
                {
                    AI.UpdateObjAttack(o);
                    AIMove(m);
                    return;
                }

            }



            // hexes in striking range of frontline
            m = MapFind.ClosestEnemyLandStrategicRange(xPos, yPos);
            // Last offensive fallback: the closest enemy land within strategic range.
            if (Hex.IsValidMapXY(m))
            {
                AIMove(m);
                return;
            }






        }





        // Reached when no rule moved the unit, so the AI continues without delay.
        AI.SetDelayTimer(0);

    }

    // ai execute advance
    void AdvanceAfterAttack()
    {
        // ai unit attack

        if (AI.TickAdvanceAfterCombat() && Game.M.map[AI.AdvanceAfterAttackHex.x, AI.AdvanceAfterAttackHex.y].land != null)
        {
            // Handles an advance into AI.AdvanceAfterAttackHex. While TickAdvanceAfterCombat is
            // true and that hex still holds a unit, the cell is re-flagged and the advance waits
            // for a later refresh.
            Game.M.map[xPos, yPos].UpdateLandOn();
            return;
        }
        // has mp to do shoot
        if (AI.TickAdvanceAfterCombat() && Game.M.map[xPos, yPos].land.moveLeft > 0 && Game.M.map[AI.AdvanceAfterAttackHex.x, AI.AdvanceAfterAttackHex.y].HasEmptyLand)
        {
            // With the tick true, movement left and the hex empty, the state is cleared before
            // AIMove so the move is not repeated; in every remaining case it is cleared
            // afterwards.
            AI.ClearAdvanceAfterAttack();
            Game.M.map[xPos, yPos].AIClearAction();
            AIMove(AI.AdvanceAfterAttackHex);
        }


        AI.ClearAdvanceAfterAttack();
        Game.M.map[xPos, yPos].AIClearAction();
    }

    // ai execute attack
    void ExecuteAttackOrders()
    {
        // Runs one AI attack from this hex. It selects a target, may call air strikes, resolves
        // combat through AI.LandCombat, then either schedules a repeat attack by another stack
        // unit or chooses units to advance. attackHex is static, so a repeat attack reuses the
        // previous target; it is reset after combat except when a repeat is scheduled.
        Game.M.map[xPos, yPos].AIClearAction();

        bool slowExecute = false;

        float highestOdds = 0;
        float odds = 0;
        // Minimum odds come from AI.AttackPermission indexed by this hex's orders; gather.g 106,
        // snow for a winterized owner, or any blizzard switch to entry 4.
        float minOdds = AI.AttackPermission[AI.GetOrders(xPos, yPos)];
        // let garrisons exit sp
        if (Game.M.map[xPos, yPos].land.gather.g == 106)
        {
            minOdds = AI.AttackPermission[4];
        }
        if (Game.M.country[owner].winterized && Game.M.map[xPos, yPos].IsSnow()
            || Game.M.map[xPos, yPos].IsBlizzard())
        {
            minOdds = AI.AttackPermission[4];
        }
        bool noTargetAtOdds = true;

        // During a repeat attack, target selection is skipped and attackHex keeps its earlier
        // value.
        if (!AI.RepeatAttack)
        {
            // check the highest odds from stronghold or non-stronghold
            attackHex = Hex.Null;
            var eNA = MapFind.EnemiesNextTo(xPos, yPos);
            foreach (var XY in eNA)
            {
                if (AI.NormalCombatOperations(xPos, yPos))
                {
                    // Odds are only compared under NormalCombatOperations: with odds 1.4, 2.1 and
                    // 1.8 and minOdds 1.5, the 2.1 hex is chosen.
                    odds = Damage.LandOddsFloatAI(XY.x, XY.y);
                    if (odds >= minOdds && odds > highestOdds)
                    {
                        highestOdds = odds;
                        attackHex = XY;
                        noTargetAtOdds = false;
                    }
                }
            }

            // if shoot ignore odds, we got stronghold to attack
            if (noTargetAtOdds)
            {
                foreach (var XY in eNA)
                {
                    // With no target at the required odds, the first adjacent stronghold with odds
                    // of at least 1 is taken instead.
                    if (AI.NormalCombatOperations(xPos, yPos) && MapFind.StrongholdCheck(XY.x, XY.y) && Damage.LandOddsFloatAI(XY.x, XY.y) >= 1f)
                    {
                        attackHex = XY;
                        break;
                    }

                }
            }
        }




        // Marks a marginal attack, one whose best odds are below minOdds plus 1 or that found no
        // target at odds: with minOdds 1.5, odds of 2.1 are marginal and 2.6 are not.
        slowExecute = (highestOdds < minOdds + 1 || noTargetAtOdds);

        // attack first stringer nearby
        if (Hex.IsValidMapXY(attackHex))
        {
            // delay for shooting
            AI.SetDelayTimer(Options.DisplayAttackTimeAI);

            // tac air support
            bool attackerAirStrike = false;
            bool defenderAirStrike = false;
            if (slowExecute || Game.M.map[xPos, yPos].land.gather.g == 106)
            {
                // check combat odds, check to see if its a bonus city defend or the big one
                if (Game.M.map[attackHex.x, attackHex.y].IsObjective(Game.M.moveOrderTurn) || noTargetAtOdds)
                {
                    // Air strikes are called for marginal attacks and gather 106 units, with
                    // argument 3 on an objective or stronghold fallback and 1 otherwise. Air
                    // support for the attacking side flies when safe or on a 25 percent roll;
                    // defending support only when safe.
                    AI.CallAirStike(attackHex.x, attackHex.y, 3);
                }
                else
                {
                    AI.CallAirStike(attackHex.x, attackHex.y, 1);
                }


                if (MapFind.CanFlyGroundSupportSafelyAttacker(attackHex.x, attackHex.y))
                {
                    attackerAirStrike = true;
                }

                // take the risk sometimes
                else if (UnityEngine.Random.Range(0, 100) < 25)
                {
                    attackerAirStrike = true;
                }

                if (MapFind.CanFlyGroundSupportSafelyDefender(attackHex.x, attackHex.y))
                {
                    defenderAirStrike = true;
                }
            }


            // combat
            bool landCombatInvade = AI.LandCombat(attackHex.x, attackHex.y, attackerAirStrike, defenderAirStrike);

            // if invade hex failed, move the first unit that can attack
            if (!landCombatInvade)
            {
                // After a failed attack, the first stack unit still able to attack is set for a
                // repeat and the method returns with attackHex kept.
                foreach (var XY in Combat.landAttackStack)
                {
                    if (Game.M.map[XY.x, XY.y].land.CanAttackAI())
                    {
                        AI.SetRepeatActionUnitAttack(XY);
                        return;
                    }

                }
            }

            // invade hex succeeds
            // allow advance after attack if advisable
            else
            {
                // advance after attack
                if (AI.IsOrderAssault(xPos, yPos))
                {
                    // do not send stacks into the unknown
                    // only advance if not obj hex
                    if (AI.IsSafe20x(attackHex.x, attackHex.y))
                    {
                        // move to enemy
                        int gh = -1;
                        // Assault orders send the stack unit with the most movement left that can
                        // pay the target's terrain and weather cost; ties keep the earlier unit
                        // because the test is strictly greater, so moveLeft 3, 5, 5 with cost 2
                        // picks index 1.
                        int high = 0;
                        int ci = 0;
                        foreach (var XY in Combat.landAttackStack)
                        {
                            if (Game.M.map[XY.x, XY.y].land.moveLeft >= Hex.TerrainWeatherMoveCalc(attackHex.x, attackHex.y) && Game.M.map[XY.x, XY.y].land.moveLeft > high)
                            {
                                gh = ci;
                                high = Game.M.map[XY.x, XY.y].land.moveLeft;
                            }
                            ci++;
                        }
                        if (gh > -1)
                        {
                            AI.SetAdvanceAfterCombat(Combat.landAttackStack[gh], attackHex);
                            attackHex = Hex.Null;
                            return;
                        }
                    }
                }

                else if (AI.IsOrderAttack(xPos, yPos))
                {
                    // do not send stacks into the unknown
                    // only advance if not obj hex
                    if (Combat.landAttackStack.Count > 1 && AI.IsSafe20x(attackHex.x, attackHex.y))
                    {
                        // first state
                        int gh = -1;
                        int ci = 0;
                        // move one attacker to enemy
                        gh = -1;
                        ci = 0;
                        // With more than one unit in the stack, the last unit able to pay the
                        // target cost plus 1 with no adjacent enemies advances. Later passes
                        // accept the plain cost with fewer than 1, then 2, then 3 adjacent
                        // enemies, and failing all of them every affordable unit without a defend,
                        // garrison or hold order is set to advance.
                        foreach (var XY in Combat.landAttackStack)
                        {
                            if (Game.M.map[XY.x, XY.y].land.moveLeft >= 1 + Hex.TerrainWeatherMoveCalc(attackHex.x, attackHex.y) && MapFind.EnemiesNextToCount(XY.x, XY.y) < 1)
                            {
                                gh = ci;
                            }
                            ci++;
                        }
                        if (gh > -1)
                        {
                            AI.SetAdvanceAfterCombat(Combat.landAttackStack[gh], attackHex);
                            attackHex = Hex.Null;
                            return;
                        }
                        // move one attacker to enemy porous
                        gh = -1;
                        ci = 0;
                        foreach (var XY in Combat.landAttackStack)
                        {
                            if (Game.M.map[XY.x, XY.y].land.moveLeft >= 1 + Hex.TerrainWeatherMoveCalc(attackHex.x, attackHex.y) && MapFind.EnemiesNextToCount(XY.x, XY.y) < 2)
                            {
                                gh = ci;
                            }
                            ci++;
                        }
                        // allow other units to move without 1mp cost
                        gh = -1;
                        ci = 0;
                        foreach (var XY in Combat.landAttackStack)
                        {
                            if (Game.M.map[XY.x, XY.y].land.moveLeft >= Hex.TerrainWeatherMoveCalc(attackHex.x, attackHex.y) && MapFind.EnemiesNextToCount(XY.x, XY.y) < 1)
                            {
                                gh = ci;
                            }
                            ci++;
                        }
                        if (gh > -1)
                        {
                            AI.SetAdvanceAfterCombat(Combat.landAttackStack[gh], attackHex);
                            attackHex = Hex.Null;
                            return;
                        }
                        // allow other units to move without 1mp cost
                        gh = -1;
                        ci = 0;
                        foreach (var XY in Combat.landAttackStack)
                        {
                            if (Game.M.map[XY.x, XY.y].land.moveLeft >= Hex.TerrainWeatherMoveCalc(attackHex.x, attackHex.y) && MapFind.EnemiesNextToCount(XY.x, XY.y) < 2)
                            {
                                gh = ci;
                            }
                            ci++;
                        }
                        if (gh > -1)
                        {
                            AI.SetAdvanceAfterCombat(Combat.landAttackStack[gh], attackHex);
                            attackHex = Hex.Null;
                            return;
                        }


                        // allow other units to move without 1mp cost
                        gh = -1;
                        ci = 0;
                        foreach (var XY in Combat.landAttackStack)
                        {
                            if (Game.M.map[XY.x, XY.y].land.moveLeft >= Hex.TerrainWeatherMoveCalc(attackHex.x, attackHex.y) && MapFind.EnemiesNextToCount(XY.x, XY.y) < 3)
                            {
                                gh = ci;
                            }
                            ci++;
                        }
                        if (gh > -1)
                        {
                            AI.SetAdvanceAfterCombat(Combat.landAttackStack[gh], attackHex);
                            attackHex = Hex.Null;
                            return;
                        }



                        // move all available attackers to enemy
                        foreach (var XY in Combat.landAttackStack)
                        {
                            if (Game.M.map[XY.x, XY.y].land.moveLeft >= Hex.TerrainWeatherMoveCalc(attackHex.x, attackHex.y) && !Game.M.map[XY.x, XY.y].IsAIMapOrderAnyDefendGarrisonOrHold())
                            {
                                AI.SetAdvanceAfterCombat(XY, attackHex);
                            }
                        }
                    }
                }



                else if ((Combat.landAttackStack.Count > 1 && AI.IsSafe20x(attackHex.x, attackHex.y)) ||
                 Game.M.map[attackHex.x, attackHex.y].IsAIMapOrderAnyDefendGarrisonOrHold())
                {
                    int gh = -1;
                    // do not send stacks into the unknown
                    int ci = 0;
                    // js reinforcing front line objectivesss
                    foreach (var XY in Combat.landAttackStack)
                    {
                        if (Game.M.map[XY.x, XY.y].land.moveLeft >= Hex.TerrainWeatherMoveCalc(attackHex.x, attackHex.y) &&
                            !AI.IsOrderDefendOrBetter(xPos, yPos) && AI.IsOrderDefendOrBetter(attackHex.x, attackHex.y) &&
                            MapFind.EnemiesNextToCount(XY.x, XY.y) < 1)
                        {
                            gh = ci;
                        }
                        ci++;
                    }


                    gh = -1;
                    ci = 0;
                    // js reinforcing front line objectivesss
                    foreach (var XY in Combat.landAttackStack)
                    {
                        if (Game.M.map[XY.x, XY.y].land.moveLeft >= Hex.TerrainWeatherMoveCalc(attackHex.x, attackHex.y) &&
                            !AI.IsOrderDefendOrBetter(xPos, yPos) && AI.IsOrderDefendOrBetter(attackHex.x, attackHex.y) &&
                            MapFind.EnemiesNextToCount(XY.x, XY.y) < 2)
                        {
                            gh = ci;
                        }
                        ci++;
                    }
                }
            }
        }
        attackHex = Hex.Null;
    }

    /// <summary>
    /// Shared by every counter so a repeat attack run by another unit continues against the same
    /// target; Hex.Null means no target.
    /// </summary>
    static Hex.MapXY attackHex = Hex.Null;
}
