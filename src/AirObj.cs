/*
 * Drives the on-map counter for one air unit whose data lives in the Game.M.map cell at (xPos,
 * yPos). Awake binds the object to the hex that ObjectManager.AirXY points at and then clears that
 * pointer, so AirXY must be set before the counter is instantiated. Each frame Update refreshes
 * the counter when its hex asks for it, starts a player move on right mouse release, and steps an
 * active move one path hex per frame until EndMove hands the unit data to the destination cell.
 * Update_AIAction removes the counter when the cell changes, runs AI orders through
 * ExecuteMovementOrders, and redraws the label, the status sprites and the counter face chosen by
 * ChangeUV.
 */
using UnityEngine;
using System.Collections.Generic;

public class AirObj : MonoBehaviour
{
    /// <summary>
    /// Index 0 is the standard counter sheet and index 1 the alternate one; ChangeUV picks between
    /// them with Options.AltCounters.
    /// </summary>
    public Texture[] images;
    /// <summary>
    /// UpdateText maps supply levels 0, 1 and 4 to entries 0, 1 and 2; levels 2 and 3 show no icon.
    /// </summary>
    public Sprite[] supplyStatus;
    /// <summary>
    /// Entry 0 shows when replacement and priority are both on, and entry 1 when replacement is
    /// off.
    /// </summary>
    public Sprite[] reinforcementImage;
    /// <summary>
    /// Entry 0 shows in support mode when the unit can support, and entry 1 when it cannot.
    /// </summary>
    public Sprite[] fullSupplyImage;
    
    // Path variables
    private int pathC;

    // Unit move order variables
    private bool unitMoving;
    /// <summary>
    /// MoveUnit walks this list and EndMove reads its last element as the destination.
    /// ExecuteMovementOrders also refills it with the interceptor scan area.
    /// </summary>
    private List<Hex.MapXY> path;
    /// <summary>
    /// Set to 3 when production damage is seen in range and counted down once per interceptor
    /// check; while it is above 0 the interceptor stays put.
    /// </summary>
    private int stayTime;

    // runtime info
    private int xPos, yPos;
    /// <summary>
    /// Country index captured at spawn. Update_AIAction compares it with the cell's current owner
    /// to detect a change of hands.
    /// </summary>
    private int owner;

    // Use this for initialization
    void Awake ()
    {
        // check if object is in wrong position
        if (Game.M.map[ObjectManager.AirXY.x, ObjectManager.AirXY.y].HasEmptyAir)
        {
            // An empty spawn hex means there is nothing to show, so the shared pointer is cleared
            // and the object removed before any air data is read.
            ObjectManager.ClearAir();
            Destroy(gameObject);
            return;
        }

        // The sheets are refreshed through ImageManager before the first ChangeUV call uses them.
        images[0] = ImageManager.UpdateUnitsImage(images[0]);
        images[1] = ImageManager.UpdateUnitsImageAlt(images[1]);

        path = new List<Hex.MapXY>();

        // The coordinates must be copied before ClearAir resets the shared AirXY pointer.
        xPos = ObjectManager.AirXY.x;
        yPos = ObjectManager.AirXY.y;
        owner = Game.M.map[xPos, yPos].air.owner;
        ObjectManager.ClearAir();
        name = Game.M.map[xPos, yPos].air.name;

        ShiftAirUnitIfLandUnitInHex();

        // Columns are 1-based in ChangeUV, so kind 0 uses column 1; the row is the owner index.
        ChangeUV(Game.M.map[xPos, yPos].air.kind + 1, owner);

        // AI support mode and supplies
        if (Game.IsOpponentAI(Game.M.country[owner].politics.alliance))
            Game.M.map[xPos, yPos].air.SupportModeOn();
        
        // An initial refresh sets the label, icons and visibility before the first frame.
        Update_AIAction();
    }

    // Update is called once per frame
    void Update ()
    {
        // check for main menu
        if (MenuMain.InMainMenu)
        {
            // Returning to the main menu removes the counter without touching the map data.
            Destroy(gameObject);
            return;
        }
        if (Game.M.map[xPos, yPos].IsAirUpdate())
            Update_AIAction();

        // Every counter sees the click; PrepCheck narrows the move to the selected one.
        if (Input.GetMouseButtonUp(1))
            PrepMove();

        // One hex per frame, so the move is animated rather than instant.
        if (unitMoving)
            MoveUnit();
    }

    bool PrepCheck()
    {
        // True only for the selected counter on this hex with the air layer selected. It also
        // needs a friendly air unit, no move already running, and a target hex with no air unit.
        return
            Selector.X == xPos && Selector.Y == yPos && Selector.OnAir &&
            Game.M.map[xPos, yPos].HasFriendlyAir() && !unitMoving &&
            Game.M.map[Mouse.X, Mouse.Y].HasEmptyAir;
    }

    void PrepMove()
    {
        if (!PrepCheck())
            return;

        // A rail-path target takes the strategic rail branch. The return at the end of the branch
        // keeps rail targets from ever falling through to a normal air move.
        if (Game.M.map[Mouse.X, Mouse.Y].IsValidRailPath())
        {
            if (Game.M.map[Mouse.X, Mouse.Y].IsValidAirField())
            {
                path = Hex.AStarLandRail(xPos, yPos, Mouse.X, Mouse.Y);
                pathC = 0;
                // Rail capacity is charged by unit health: a unit with health 7 adds 7 to
                // railUsed.
                Game.M.country[owner].railUsed += Game.M.map[xPos, yPos].air.health;
                SoundManager.NoRepeat.PlayRail();
                unitMoving = true;
                // The selection is dropped so the moving unit is not acted on mid-move.
                Selector.NullUpdate();
            }
            else
                MessageManager.SendGUIMessage("Not a valid airfield");
            return;
        }

        if (!Game.M.map[xPos, yPos].HasFriendlyAir())
            return;
        if (unitMoving)
            return;
        if (Game.M.map[Mouse.X, Mouse.Y].HasFriendlyAir())
            return;
        // No move happens, silently, when the unit has no moves left or the selector reports the
        // path as invalid.
        if (Game.M.map[xPos, yPos].air.moveLeft == 0)
            return;
        if (!Selector.ValidMovePath)
            return;

        if (Game.M.map[xPos, yPos].air.OutOfOilMoverAir)
        {
            MessageManager.SendGUIMessage(Game.M.country[owner].name + " does not have oil to move this unit by air");
            return;
        }

        // find path to that hex
        path = Hex.AStarAir(xPos, yPos, Mouse.X, Mouse.Y);
        // The path index restarts so MoveUnit begins at the first hex of the new path.
        pathC = 0;

        unitMoving = true;

        SoundManager.NoRepeat.PlayMovement(Game.M.map[xPos, yPos].air.kind);
    }

    void MoveUnit()
    {
        // For a path of n entries the counter is placed on each hex over n frames, keeping its z
        // depth, and EndMove runs on the frame after that.
        if (pathC <= path.Count - 1)
        {
            transform.position = new Vector3(
                Game.M.hexMap[path[pathC].x, path[pathC].y].xPosition,
                Game.M.hexMap[path[pathC].x, path[pathC].y].yPosition, transform.position.z);

            pathC++;
        }
        else
            EndMove();
    }

    void EndMove()
    {
        // The map view is restored before the move is recorded and applied.
        GameMenu.MapOn();
        unitMoving = false;

        // The undo record must be taken before moves, oil and suppression are applied, and before
        // the rail flag is reset further down. It stores the origin, the destination, a clone of
        // the unit and whether the move was by rail.
        UndoMove.AddAirMove(xPos, yPos,
            path[path.Count - 1].x, path[path.Count - 1].y,
            Utility.Clone<Unit>(Game.M.map[xPos, yPos].air), SpecialOperations.StrategicRailMove);

        if (SpecialOperations.StrategicRailMove)
        {
            // A rail move uses up all remaining moves, whatever the distance.
            Game.M.map[xPos, yPos].air.moveLeft = 0;
            Game.M.map[xPos, yPos].air.Suppress(Game.M.kind.SuppressionLossMovement[Game.M.map[xPos, yPos].air.kind]);

            SpecialOperations.StrategicRailMove = false;
            Game.M.map[path[path.Count - 1].x, path[path.Count - 1].y].air = Game.M.map[xPos, yPos].air;
            Game.M.map[xPos, yPos].air = null;
        }
        else
        {
            int range = Game.M.map[xPos, yPos].air.range;
            // Cost is one move per range-sized block of path, using integer division. With range
            // 4, a 6-entry path gives (6-2)/4+1 = 2 and a 5-entry path gives 1. The range is a
            // divisor here, so it must be nonzero.
            int movement = (path.Count - 2) / range + 1;

            Game.M.map[xPos, yPos].air.UseOilToMoveLandAir();
            Game.M.map[xPos, yPos].air.UseMove(movement);
            Game.M.map[xPos, yPos].air.Suppress(Game.M.kind.SuppressionLossMovement[Game.M.map[xPos, yPos].air.kind]);

            // The unit reference moves to the destination cell and the origin is emptied.
            Game.M.map[path[path.Count - 1].x, path[path.Count - 1].y].air = Game.M.map[xPos, yPos].air;
            Game.M.map[xPos, yPos].air = null;
        }

        // update
        Game.M.map[xPos, yPos].UpdateUnits();
        xPos = path[path.Count - 1].x;
        yPos = path[path.Count - 1].y;

        // The path is cleared only after its last element has been read for the new coordinates.
        path.Clear();
        Game.M.map[xPos, yPos].UpdateUnits();

        Selector.NewUpdateSameUnitIfCanMove(xPos, yPos);
    }

    void Update_AIAction()
    {
        // Checks run in order, and the first one that applies ends the refresh. Only the
        // health-based removals go through Destroy, which returns the unit's name and logistics
        // cost.
        if (Game.M.map[xPos, yPos].HasEmptyAir)
        {
            RemoveObject();
            return;
        }

        if (Game.M.map[xPos, yPos].air.health == 0)
        {
            Destroy();
            return;
        }

        // On a change of owner only the counter goes; the cell keeps the unit, which now belongs
        // to another country.
        if (Game.M.map[xPos, yPos].air.owner != owner)
        {
            RemoveCounter();
            return;
        }

        Game.M.map[xPos, yPos].UpdateAirOff();

        // Orders may move, embark or remove the unit, so the cell is checked again right after.
        if (Game.M.map[xPos, yPos].IsAIExecuteOrders())
            ExecuteMovementOrders();

        if (Game.M.map[xPos, yPos].HasEmptyAir)
        {
            RemoveObject();
            return;
        }

        if (xPos >= Game.M.mapWidth || yPos >= Game.M.mapHeight || Game.M.map[xPos, yPos].air.health < 1)
        {
            Destroy();
            return;
        }

        if (Game.M.map[xPos, yPos].air.IsDestroyToForcePool())
        {
            Destroy();
            return;
        }

        if (Game.M.map[xPos, yPos].air.IsDestroyOn())
        {
            RemoveObject();
            return;
        }

        // recalc unit X Y on production
        if (Game.M.map[xPos, yPos].air.IsOverrunAir())
        {
            // Overrun halves the unit using integer division. With health 7 it keeps 3 and the
            // loss of 4 is recorded. The unit is then queued for rebuilding and its counter
            // removed.
            int health = Game.M.map[xPos, yPos].air.health - Game.M.map[xPos, yPos].air.health / 2;
            Game.M.map[xPos, yPos].air.health = Game.M.map[xPos, yPos].air.health / 2;
            Game.M.country[Game.M.map[xPos, yPos].air.owner].gameStats.AirLoss(health);
            Game.M.map[xPos, yPos].air.OverrunAirOff();
            // Uses the owner field; it matches air.owner because the ownership check above has
            // already passed.
            Game.M.buildQueue[owner].Add(Game.M.map[xPos, yPos].air);
            RemoveObject();
            return;
        }

        UpdateText();
        ShiftAirUnitIfLandUnitInHex();

        // Visibility follows the toggle for the side whose move orders are current, on this
        // renderer and all child renderers.
        if (Game.M.toggleUnits[Game.M.moveOrderTurn])
        {
            // parent
            GetComponent<Renderer>().enabled = true;
            Renderer[] renders = GetComponentsInChildren<Renderer>();

            // kids
            foreach (Renderer r in renders)
                r.enabled = true;
        }
        else
        {
            GetComponent<Renderer>().enabled = false;
            Renderer[] renders = GetComponentsInChildren<Renderer>();

            // kids
            foreach (Renderer r in renders)
                r.enabled = false;
        }
    }

    void UpdateText()
    {
        // text[0] is the first TextMesh child and holds the counter label.
        TextMesh[] text = GetComponentsInChildren<TextMesh>();

        // Minor neutral countries show only a dash. Their real face appears in spotting range;
        // otherwise the generic Unit.AirDL1Image face is shown.
        if (!Game.M.country[owner].IsMajorPower() && Game.M.country[owner].IsNeutral())
        {
            text[0].text = "\n\n\n-";

            if (Game.M.map[xPos, yPos].IsSpottingRange())
                ChangeUV(Game.M.map[xPos, yPos].air.kind + 1, owner);
            else
                ChangeUV(Unit.AirDL1Image, owner);

            return;
        }

        SpriteRenderer[] sprite = GetComponentsInChildren<SpriteRenderer>();

        // Full details are shown only when the owner is the human side now viewing.
        if (Game.IsHumanInAIGame(owner) || Game.IsHumanTurnInHotseatOrPBEM(owner))
        {
            text[0].text = Game.M.map[xPos, yPos].air.KindSizeName() + Options.AirStat(Game.M.map[xPos, yPos].air, true);
            // Supply values outside 0 to 4 leave the current icon unchanged.
            switch (Game.M.map[xPos, yPos].air.supplies)
            {
                case 0:
                    sprite[0].sprite = supplyStatus[0];
                    break;
                case 1:
                    sprite[0].sprite = supplyStatus[1];
                    break;
                case 2:
                    sprite[0].sprite = null;
                    break;
                case 3:
                    sprite[0].sprite = null;
                    break;
                case 4:
                    sprite[0].sprite = supplyStatus[2];
                    break;
            }

            // support mode
            if (Game.M.map[xPos, yPos].air.IsSupportMode)
            {
                if (Game.M.map[xPos, yPos].air.CanAirSupport())
                    sprite[1].sprite = fullSupplyImage[0];
                else
                    sprite[1].sprite = fullSupplyImage[1];
            }
            else
                sprite[1].sprite = null;

            // reinforcements
            if (Game.M.map[xPos, yPos].air.IsReplacementOn)
            {
                // With replacement on, the slot is cleared and then filled only when priority is
                // also on.
                sprite[2].sprite = null;

                if (Game.M.map[xPos, yPos].air.IsPriorityOn)
                    sprite[2].sprite = reinforcementImage[0];
            }
            else
                sprite[2].sprite = reinforcementImage[1];

            ChangeUV(Game.M.map[xPos, yPos].air.kind + 1, owner);
        }
        else
        {
            // hide logistics and support checkmarks if not pbem
            sprite[1].sprite = null;
            sprite[2].sprite = null;

            // For a side other than the viewer, stats and the real face appear only when units
            // hostile to the owner are adjacent.
            if (Hex.HasEnemyUnitsNextToHex(xPos, yPos, owner))
            {
                text[0].text = Game.M.map[xPos, yPos].air.KindSizeName() + Options.AirStat(Game.M.map[xPos, yPos].air, false);
                ChangeUV(Game.M.map[xPos, yPos].air.kind + 1, owner);
            }
            else
            {
                text[0].text = "\n\n\n-";
                
                // During an AI turn, AI opponents always show the generic face.
                if (Game.IsOpponentAI(Game.M.country[owner].politics.alliance) && Game.IsAITurn())
                    ChangeUV(Unit.AirDL1Image, owner);
                else if (Game.M.map[xPos, yPos].IsSpottingRange())
                    ChangeUV(Game.M.map[xPos, yPos].air.kind + 1, owner);
                else
                    ChangeUV(Unit.AirDL1Image, owner);
            }
        }
    }

    void AIMove(Hex.MapXY m)
    {
        // The friendly air-zone mark is cleared at the old hex and set again at the new hex at the
        // end.
        AI.SetAirZoneFriendly(xPos, yPos, false);

        // The operation cost depends on distance: with range 4, a target 4 hexes away costs one
        // point and one 5 hexes away costs two.
        Game.M.map[xPos, yPos].air.UseOilToMoveLandAir();

        // if target hex is within fighters normal range (doctrine) then Use1OP
        if (Hex.HexDistance(xPos, yPos, m.x, m.y) <= Game.M.map[xPos, yPos].air.range)
            Game.M.map[xPos, yPos].air.Use1OP();
        else
            Game.M.map[xPos, yPos].air.Use2OP();

        Game.M.map[xPos, yPos].air.Suppress(Game.M.kind.SuppressionLossMovement[Game.M.map[xPos, yPos].air.kind]);

        // Both cells are refreshed using explicit coordinates before xPos and yPos are updated.
        Game.M.map[m.x, m.y].air = Game.M.map[xPos, yPos].air;
        Game.M.map[m.x, m.y].UpdateUnits();
        Game.M.map[xPos, yPos].air = null;
        Game.M.map[xPos, yPos].UpdateUnits();

        xPos = m.x;
        yPos = m.y;

        // update info
        transform.position = new Vector3(Game.M.hexMap[m.x, m.y].xPosition, Game.M.hexMap[m.x, m.y].yPosition, transform.position.z);

        // The counter has already been snapped to the new hex with no animation, unlike a player
        // move.
        AI.SetAirZoneFriendly(xPos, yPos, true);
    }

    void Destroy()
    {
        // The cell still holds the unit here, so its flags, logistics cost and name are handled
        // before RemoveObject nulls the cell.
        Selector.NewUpdate();
        Game.M.map[xPos, yPos].air.ResetFlags();
        Game.M.country[owner].logisticsUsed -= Game.M.map[xPos, yPos].air.LogisticsCost;
        // A non-empty name is returned to the owner's pool for that kind, and the pool is kept
        // sorted.
        if (Game.M.map[xPos, yPos].air.name != string.Empty)
            Game.M.unitNames[owner, Game.M.map[xPos, yPos].air.kind].Add(Game.M.map[xPos, yPos].air.name);
        Game.M.unitNames[owner, Game.M.map[xPos, yPos].air.kind].Sort();

        RemoveObject();
    }

    void RemoveObject()
    {
        // The selector is cleared only when it points at this hex.
        if (Selector.IsAtLocation(xPos, yPos))
            Selector.NullUpdate();

        Game.M.map[xPos, yPos].air = null;
        Destroy(gameObject);
    }

    void ShiftAirUnitIfLandUnitInHex()
    {
        // Three placements are possible. With no land and no naval units the counter is centred at
        // z -14. With both, it is offset by 0.4 at z -16. With exactly one of the two (XOR), it is
        // offset by 0.2 at z -15. Any other case leaves the position unchanged.
        if (Game.M.map[xPos, yPos].HasEmptyLand && Game.M.map[xPos, yPos].naval.Count == 0)
            transform.position = new Vector3(Game.M.hexMap[xPos, yPos].xPosition, Game.M.hexMap[xPos, yPos].yPosition, -14f);
        else if (Game.M.map[xPos, yPos].HasLand && Game.M.map[xPos, yPos].naval.Count > 0)
            transform.position = new Vector3(Game.M.hexMap[xPos, yPos].xPosition + .4f, Game.M.hexMap[xPos, yPos].yPosition + .4f, -16f);
        else if (Game.M.map[xPos, yPos].HasLand ^ Game.M.map[xPos, yPos].naval.Count > 0)
            transform.position = new Vector3(Game.M.hexMap[xPos, yPos].xPosition + .2f, Game.M.hexMap[xPos, yPos].yPosition + .2f, -15f);
    }

    void RemoveCounter()
    {
        // Removes only the counter; the cell's unit data is left in place and the hex is
        // refreshed.
        Game.M.map[xPos, yPos].UpdateUnits();
        Destroy(gameObject);
    }

    void AIEmbark(Hex.MapXY m)
    {
        // Transport cost is charged first. The naval stack then takes over the unit's gather
        // target before the unit's own target is cleared, so that the order carries over.
        Game.M.country[Game.M.map[xPos, yPos].air.owner].transportsUsed += Game.M.map[xPos, yPos].air.TransportCost;
        Game.M.map[m.x, m.y].naval.operationPoints = 0;
        Game.M.map[m.x, m.y].naval.gather = Game.M.map[xPos, yPos].air.gather;
        Game.M.map[xPos, yPos].air.SetGatherNull();
        Game.M.map[m.x, m.y].naval.group.Add(Game.M.map[xPos, yPos].air);
        Game.M.map[m.x, m.y].UpdateNavalOn();
        Game.M.map[xPos, yPos].UpdateLandOn();

        // A group size of 1 means the air unit is the only member, so a naval counter is created
        // for the stack.
        if (Game.M.map[m.x, m.y].naval.Count == 1)
            ObjectManager.InstantiateNavalUnit(m.x, m.y, false);

        // The origin cell is emptied. When m is this same port hex, naval.group keeps the unit.
        RemoveObject();
    }
    
    void ChangeUV(int tileTypeX, int tileTypeY)
    {
        // Renderer.material and MeshFilter.mesh return per-object instances, so changing the
        // texture and UVs affects only this counter.
        Renderer render = GetComponent<Renderer>();

        if (!Options.AltCounters)
            render.material.mainTexture = images[0];
        else
            render.material.mainTexture = images[1];

        int counterSheetWidth = render.material.mainTexture.width;
        int counterSheetHeight = render.material.mainTexture.height;

        // get length and width of counter
        int tileWidth = counterSheetWidth / 90;
        int tileHeight = counterSheetHeight / 76;

        // start point x
        float startX = (float)(tileTypeX - 1) / tileWidth;
        // Rows count down from the top of the texture. On the 10 by 10 sheet, row 2 spans V from
        // 0.8 to 0.9 and column 3 spans U from 0.2 to 0.3.
        float startY = (float)((tileHeight) - tileTypeY) / tileHeight;

        // startX + x
        float endX = (float)(tileTypeX) / tileWidth;
        float endY = (float)((tileHeight + 1) - tileTypeY) / tileHeight;

        // start y + y
        float startEndX = (float)(tileTypeX) / tileWidth;
        float startEndY = (float)((tileHeight) - tileTypeY) / tileHeight;

        // startx + x
        float endStartX = (float)(tileTypeX - 1) / tileWidth;
        float endStartY = (float)((tileHeight + 1) - tileTypeY) / tileHeight;

        Mesh mesh = GetComponent<MeshFilter>().mesh;
        Vector2[] uv = mesh.uv;

        // The four corners are written in the mesh's vertex order.
        uv[0] = new Vector2(startX, startY);
        uv[1] = new Vector2(endX, endY);
        uv[2] = new Vector2(startEndX, startEndY);
        uv[3] = new Vector2(endStartX, endStartY);
        
        mesh.uv = uv;
    }
    
    void ExecuteMovementOrders()
    {
        // Orders are tried in priority order, and the first one that acts returns. Offensive
        // orders shrink the enemy search range by 2.
        Game.M.map[xPos, yPos].AIClearAction();
        bool nextToEnemyLand = false;
        
        // attack where possible
        if (AI.IsOrderOffensive(xPos, yPos))
            nextToEnemyLand = MapFind.NextToEnemyLandWithinRange(xPos, yPos, owner, Game.M.AI_TacticalRange - 2);
        else
            nextToEnemyLand = MapFind.NextToEnemyLandWithinRange(xPos, yPos, owner, Game.M.AI_TacticalRange);

        if (Game.M.country[Game.M.map[xPos, yPos].air.owner].IsNeutral())
            return;
        
        Hex.MapXY m = Hex.Null;

        // heading to capture objective
        if (Game.M.map[xPos, yPos].air.gather.g == 3)
        {
            // A gather code of 3 sends the unit to a safe airfield near the objective. The gather
            // target is cleared only when such an airfield is found.
            m = MapFind.SafeAirFieldClosestToObjective(xPos, yPos, Game.M.map[xPos, yPos].air.gather);

            if (Hex.IsValidMapXY(m))
            {
                Game.M.map[xPos, yPos].air.SetGatherNull();
                AIMove(m);
                return;
            }
        }

        // transport / invasion
        if (Game.M.map[xPos, yPos].air.HasTransportOrInvasionOrder())
        {
            // transport already adjacent to embark land
            if (Game.M.map[xPos, yPos].IsPort() && Game.M.map[xPos, yPos].naval.IsEmpty)
                AIEmbark(Hex.ConvertMapXY(xPos, yPos));
            else
            {
                // The unit embarks in place when its own hex is a port with no naval units.
                // Otherwise it moves to an embark point. Either way the turn ends here.
                m = MapFind.MoveToEmbarkAirUnitOffPort(xPos, yPos);
                if (Hex.IsValidMapXY(m))
                    AIEmbark(m);
            }
            return;
        }

        // resupply at a highly valued position
        if (Game.M.map[xPos, yPos].air.supplies < Game.M.halfUnitSupplyLevel)
        {
            // A unit below half supply spends its turn seeking resupply, even when no airfield is
            // found.
            Hex.MapXY target = MapFind.ClosestSafeAirFieldToResupply(xPos, yPos);

            if (Hex.IsValidMapXY(target))
                AIMove(target);

            return;
        }

        // defensive recall - stuck in middle of enemy at airfield
        if (AI.IsThreatenedAirfield(xPos, yPos) || nextToEnemyLand)
        {
            // A threatened airfield or nearby enemy land units trigger a move toward the front
            // within enemy range.
            m = MapFind.MoveFrontAirWithinEnemyRange(xPos, yPos, Game.M.map[xPos, yPos].air);

            if (Hex.IsValidMapXY(m))
            {
                AIMove(m);
                return;
            }
        }

        // garrison
        if (Game.M.map[xPos, yPos].IsAIOrderFighterGarrison() && Game.M.map[xPos, yPos].air.IsAirSuperiority())
            return;
        // Fighters on fighter-garrison hexes and bombers on bomber-garrison hexes stay put.
        if (Game.M.map[xPos, yPos].IsAIOrderBomberGarrison() && Game.M.map[xPos, yPos].air.IsAnyBomber())
            return;

        // all others
        if (Game.M.map[xPos, yPos].air.IsAirSuperiority())
        {
            // The fighter path begins here: follow the front when there is no enemy pressure, then
            // interceptor duty, then interceptor-garrison objectives, then fighter combat
            // objectives.
            bool isInterceptorNeeded = false;

            // if not next to any enemy units and force pools open
            if (AI.IsOrderOffensive(xPos, yPos) && AI.EnemyIM(xPos, yPos) == 0.0f)
            {
                m = MapFind.MoveFrontAirWithinEnemyRange(xPos, yPos, Game.M.map[xPos, yPos].air);

                if (Hex.IsValidMapXY(m))
                {
                    AIMove(m);
                    return;
                }
            }

            if (Game.M.map[xPos, yPos].IsAIOrderAirInterceptors())
            {
                // The unit scans all hexes within its range. With no further damage found, a
                // reading of 3 keeps the unit here for three checks (3 to 2, 2 to 1, 1 to 0) and
                // frees it on the fourth.
                path = Hex.BreadthAreaSimple(xPos, yPos, Game.M.map[xPos, yPos].air.range);

                foreach (Hex.MapXY map in path)
                {
                    if (Game.M.map[map.x, map.y].productionDamaged > 0)
                    {
                        stayTime = 3;
                        break;
                    }
                }

                if (stayTime < 1)
                    isInterceptorNeeded = true;
                else
                {
                    stayTime--;
                    return;
                }
            }

            // first priority is interceptor orders
            if (AI.objInterceptorGarrison.Count > 0)
            {
                // Only the first interceptor-garrison objective is tried; UpdateObjInt(0) is
                // called after a move there.
                m = MapFind.SafeAirFieldClosestToObjective(xPos, yPos, AI.objInterceptorGarrison[0]);

                if (Hex.IsValidMapXY(m))
                {
                    AI.UpdateObjInt(0);
                    AIMove(m);
                    return;
                }
            }

            // then fighter combat orders
            if (AI.objFighterCombat.Count > 0)
            {
                // see if a counter air unit is in combat
                int OGfightersInStack = -1;

                // GetAirOrders fills the ref value, which is then passed to UpdateObjFtr.
                m = AI.GetAirOrders(xPos, yPos, AI.objFighterCombat, ref OGfightersInStack);

                if (Hex.IsValidMapXY(m))
                {
                    AI.UpdateObjFtr(OGfightersInStack);
                    AIMove(m);
                    return;
                }
            }
        }
        else
        {
            // if bomber has orders
            if (AI.objBomber.Count > 0)
            {
                // Bombers treat a destination index above -1 as success here, rather than checking
                // the map position.
                int destination = -1;

                // safe move
                m = AI.GetAirOrdersAirGarrisonOnly(xPos, yPos, AI.objBomber, ref destination);

                if (destination > -1)
                {
                    AI.UpdateObjBmb(destination);
                    AIMove(m);
                    return;
                }
            }

            // are units land attacking
            if (AI.IsOrderAny(xPos, yPos) || AI.IsAirOffensive(xPos, yPos) && AI.OilReserveCheck(owner))
            {
                // attack enemy IP
                if (Game.M.map[xPos, yPos].air.CanAttackAI())
                {
                    // priority is an enemy unit that has no defensive terrain in range
                    m = MapFind.EnemyLandUnitToGroundStrike(xPos, yPos);

                    // This strike step runs when IsOrderAny holds, or when IsAirOffensive and
                    // OilReserveCheck both hold, since && binds tighter than ||.
                    if (Hex.IsValidMapXY(m))
                    {
                        // The strike is given the unit's remaining moves, and the turn ends
                        // whether or not a move is made.
                        AI.CallAirStike(xPos, yPos, m.x, m.y, Game.M.map[xPos, yPos].air.moveLeft);
                        return;
                    }
                }

                // beachhead has no probability on a defensive terrain
                if (Game.M.map[xPos, yPos].air.CanAttackAI())
                {
                    // The beachhead strike is a fallback when no regular ground-strike target is
                    // found.
                    m = MapFind.EnemyLandUnitToGroundStrikeBeachHead(xPos, yPos);

                    if (Hex.IsValidMapXY(m))
                    {
                        AI.CallAirStike(xPos, yPos, m.x, m.y, Game.M.map[xPos, yPos].air.moveLeft);
                        return;
                    }
                }
            }

            // move with friendly land units
            if (AI.IsOrderOffensive(xPos, yPos) && AI.EnemyIM(xPos, yPos) == 0.0f)
            {
                // With offensive orders and no enemy pressure, bombers follow the front as
                // fighters do.
                m = MapFind.MoveFrontAirWithinEnemyRange(xPos, yPos, Game.M.map[xPos, yPos].air);

                if (Hex.IsValidMapXY(m))
                {
                    AIMove(m);
                    return;
                }
            }

            // if bombing orders
            if (AI.IsOrderIgnore(xPos, yPos) || MapFind.BomberExcess(xPos, yPos))
            {
                if (AI.objBomber.Count > 0)
                {
                    // see if a counter air unit is in combat
                    int BOMfightersInStack = -1;

                    // The ref value from GetAirOrders is passed to UpdateObjBmb once a valid
                    // target is found.
                    m = AI.GetAirOrders(xPos, yPos, AI.objBomber, ref BOMfightersInStack);

                    if (Hex.IsValidMapXY(m))
                    {
                        AI.UpdateObjBmb(BOMfightersInStack);
                        AIMove(m);
                        return;
                    }
                }
            }
        }
    }
}
