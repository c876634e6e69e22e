/*
 * Keeps the single most recent unit move so that it can be undone. Each Add method first wipes the
 * stored state through Clear, then records the from and to coordinates, a kind code and whatever
 * that kind needs: cloned naval groups, the moved unit or units, saved map hexes, or naval
 * operation points. RestoreCurrentMove picks a Restore method by the kind code. Each Restore
 * method writes the saved state back into Game.M.map, fixes counters and visuals, moves the camera
 * to the origin and ends with Clear, so a saved move can be undone only once. All state is static
 * and shared by every caller.
 */
using System.Collections.Generic;

public class UndoMove
{
    /// <summary>
    /// Coordinate value that Clear puts in xf, yf, xt and yt; each Restore method returns at once
    /// when xf holds it, so nothing is written to the map.
    /// </summary>
    private const int noMoveSaved = -1;

    /// <summary>
    /// Only one move is ever held, since every Add method calls Clear first. savedKind is a kind
    /// code: 0 means nothing saved, 1 naval, 2 land, 3 air, and 4 to 8 are the named constants
    /// below.
    /// </summary>
    public static bool Available { get { return savedKind > 0; } }

    public UndoMove()
    {
    }

    /// <summary>
    /// Kind codes beyond the first three; RestoreCurrentMove switches on these and on the literals
    /// 1 to 3.
    /// </summary>
    private const int KindLandSwap = 4;
    private const int KindDisembarkLand = 5;
    private const int KindDisembarkAir = 6;
    private const int KindEmbarkLand = 7;
    private const int KindEmbarkAir = 8;

    /// <summary>
    /// unit1 and unit2 hold the units to put back; Clear sets both to null, so after any Clear an
    /// Add method must set them again before a Restore method reads them.
    /// </summary>
    private static Unit unit1 = new Unit();
    private static Unit unit2 = new Unit();
    /// <summary>
    /// Clones of the naval groups at the origin (A) and the destination (B), taken by AddNavalMove.
    /// </summary>
    private static List<Unit> navalBeforeA = new List<Unit>();
    private static List<Unit> navalBeforeB = new List<Unit>();
    /// <summary>
    /// Saved hexes and their coordinates, paired by index: mapArea[i] is written back at mapXY[i],
    /// so both lists must have the same length and order.
    /// </summary>
    private static List<Map> mapArea = new List<Map>();
    private static List<Hex.MapXY> mapXY = new List<Hex.MapXY>();
    private static bool railMove = false;
    private static int savedKind = 0;
    private static int xf = -1;
    private static int yf = -1;
    private static int xt = -1;
    private static int yt = -1;
    /// <summary>
    /// Clear does not reset these or navalMode, so each Add method that uses them sets them itself.
    /// </summary>
    private static int navalOperationPointFrom = 0;
    private static int navalOperationPointTo = 0;
    private static bool navalMode = false;

    /// <summary>
    /// Reads both hexes as they are at the call, cloning each unit of the origin and destination
    /// groups, with both hexes' operation points and the origin's mode, so undo can replace both
    /// groups whole; it is only useful before the move changes the map.
    /// </summary>
    public static void AddNavalMove(int xFrom, int yFrom, int xTo, int yTo)
    {
        Clear();
        xf = xFrom;
        yf = yFrom;
        xt = xTo;
        yt = yTo;
        navalMode = Game.M.map[xFrom, yFrom].naval.mode;

        navalOperationPointFrom = Game.M.map[xFrom, yFrom].naval.operationPoints;
        savedKind = 1;
        foreach (Unit unit in Game.M.map[xFrom, yFrom].naval.group)
        {
            Unit clone = Utility.Clone(unit);
            navalBeforeA.Add(clone);
        }
        navalOperationPointTo = Game.M.map[xTo, yTo].naval.operationPoints;
        foreach (Unit unit in Game.M.map[xTo, yTo].naval.group)
        {
            Unit clone = Utility.Clone(unit);
            navalBeforeB.Add(clone);
        }
    }

    /// <summary>
    /// If any of the seven hexes around and including the destination holds a land unit that is an
    /// enemy of landClone's owner, returns right after Clear with nothing saved, so that move
    /// cannot be undone.
    /// </summary>
    public static void AddLandMove(int xFrom, int yFrom, int xTo, int yTo,
        Unit landClone, List<Hex.MapXY> oldMapXY, List<Map> oldMap, bool isRailMove)
    {
        Clear();
        List<Hex.MapXY> list = Hex.Get7HexArea(xTo, yTo);
        foreach (Hex.MapXY item in list)
        {
            if (Game.M.map[item.x, item.y].HasEnemyLand(landClone.owner))
            {
                return;
            }
        }
        xf = xFrom;
        yf = yFrom;
        xt = xTo;
        yt = yTo;
        railMove = isRailMove;
        // AddRange copies the given elements into the static lists, which Clear empties later
        // without touching the caller's lists.
        mapXY.AddRange(oldMapXY);
        mapArea.AddRange(oldMap);
        savedKind = 2;
        unit1 = landClone;
    }

    /// <summary>
    /// Keeps no hex snapshot or replay change; undo puts landClone back at the origin and
    /// landCloneSwap at the destination.
    /// </summary>
    public static void AddLandSwap(int xFrom, int yFrom, int xTo, int yTo,
        Unit landClone, Unit landCloneSwap)
    {
        Clear();

        xf = xFrom;
        yf = yFrom;
        xt = xTo;
        yt = yTo;
        savedKind = KindLandSwap;
        unit1 = landClone;
        unit2 = landCloneSwap;
    }

    public static void AddAirMove(int xFrom, int yFrom, int xTo, int yTo,
        Unit airClone, bool isRailMove)
    {
        Clear();
        xf = xFrom;
        yf = yFrom;
        xt = xTo;
        yt = yTo;
        railMove = isRailMove;
        savedKind = 3;
        unit1 = airClone;
    }

    /// <summary>
    /// The ship stays at the origin hex, so its operation points are read from xFrom, yFrom.
    /// </summary>
    public static void AddDisembarkLand(int xFrom, int yFrom, int xTo, int yTo,
        Unit landUnit)
    {
        Clear();
        xf = xFrom;
        yf = yFrom;
        xt = xTo;
        yt = yTo;
        railMove = false;
        navalOperationPointFrom = Game.M.map[xFrom, yFrom].naval.operationPoints;
        savedKind = KindDisembarkLand;
        unit1 = landUnit;
    }

    public static void AddDisembarkAir(int xFrom, int yFrom, int xTo, int yTo,
        Unit airUnit)
    {
        Clear();
        xf = xFrom;
        yf = yFrom;
        xt = xTo;
        yt = yTo;
        railMove = false;
        navalOperationPointFrom = Game.M.map[xFrom, yFrom].naval.operationPoints;
        savedKind = KindDisembarkAir;
        unit1 = airUnit;
    }

    /// <summary>
    /// Here the ship is at the destination, so operation points come from xTo, yTo, and
    /// RestoreEmbarkLand writes them back there.
    /// </summary>
    public static void AddEmbarkLand(int xFrom, int yFrom, int xTo, int yTo,
        Unit landUnit)
    {
        Clear();
        xf = xFrom;
        yf = yFrom;
        xt = xTo;
        yt = yTo;
        railMove = false;
        navalOperationPointFrom = Game.M.map[xTo, yTo].naval.operationPoints;
        savedKind = KindEmbarkLand;
        unit1 = landUnit;
    }

    public static void AddEmbarkAir(int xFrom, int yFrom, int xTo, int yTo,
        Unit airUnit)
    {
        Clear();
        xf = xFrom;
        yf = yFrom;
        xt = xTo;
        yt = yTo;
        railMove = false;
        navalOperationPointFrom = Game.M.map[xTo, yTo].naval.operationPoints;
        savedKind = KindEmbarkAir;
        unit1 = airUnit;
    }

    /// <summary>
    /// With savedKind 0 or an unknown code no restore runs, but Selector.NullUpdate is still
    /// called.
    /// </summary>
    public static void RestoreCurrentMove()
    {
        switch (savedKind)
        {
            case 1:
                RestoreNavalMove();
                break;
            case 2:
                RestoreLandMove();
                break;
            case 3:
                RestoreAirMove();
                break;
            case KindLandSwap:
                RestoreLandSwap();
                break;
            case KindDisembarkLand:
                RestoreDisembarkLand();
                break;
            case KindDisembarkAir:
                RestoreDisembarkAir();
                break;
            case KindEmbarkLand:
                RestoreEmbarkLand();
                break;
            case KindEmbarkAir:
                RestoreEmbarkAir();
                break;
        }
        Selector.NullUpdate();
    }

    private static void RestoreNavalMove()
    {
        if (xf == noMoveSaved)
        {
            return;
        }
        // Read before the groups are put back: if the origin had no naval units after the move,
        // the group's visual is created again below.
        bool isEmpty = Game.M.map[xf, yf].naval.IsEmpty;
        // Restore the naval unit
        Game.M.map[xf, yf].naval.group = new List<Unit>(navalBeforeA);
        Game.M.map[xf, yf].naval.operationPoints = navalOperationPointFrom;
        Game.M.map[xf, yf].naval.mode = navalMode;
        Game.M.map[xt, yt].naval.group = new List<Unit>(navalBeforeB);
        Game.M.map[xt, yt].naval.operationPoints = navalOperationPointTo;

        if (isEmpty)
        {
            ObjectManager.InstantiateNavalUnit(xf, yf, true);
        }

        Game.M.map[xf, yf].UpdateUnitsNull();
        Game.M.map[xt, yt].UpdateUnitsNull();

        Game.M.replay.RemoveLastMoveLandNaval();

        Mouse.MoveCameraTo(xf, yf);
        Clear();
    }

    private static void RestoreLandMove()
    {
        if (xf == noMoveSaved)
        {
            return;
        }

        // Puts each saved hex back at its position, undoing every change the move made to those
        // hexes.
        for (int i = 0; i < mapXY.Count; ++i)
        {
            Game.M.map[mapXY[i].x, mapXY[i].y] = mapArea[i];
        }
        // A rail move gives back rail capacity equal to the unit's health instead of removing a
        // replay entry; for example, health 3 with railUsed 5 leaves railUsed 2.
        if (railMove)
        {
            Game.M.country[unit1.owner].railUsed -= unit1.health;
        }
        else
        {
            Game.M.replay.RemoveLastMoveLandNaval();
        }

        // The saved unit goes back to the origin and the destination is emptied before zones of
        // control are recomputed for both hexes.
        Game.M.map[xf, yf].land = unit1;

        Game.M.map[xt, yt].land = null;
        Map.SetZoC(xf, yf);
        Map.SetZoC(xt, yt);
        Game.M.map[xf, yf].UpdateUnitsNull();
        Game.M.map[xt, yt].UpdateUnitsNull();
        // Adds one to the owner's OPSaved when the restored unit uses oil and the restored copy
        // shows it has not moved.
        if (unit1.oilUse > 0 && !unit1.HasMoved())
        {
            Game.M.country[unit1.owner].OPSaved += 1;
        }

        MapManager.ChangeList(1, mapXY);
        ObjectManager.InstantiateLandUnit(xf, yf);
        Mouse.MoveCameraTo(xf, yf);
        Clear();
    }

    private static void RestoreLandSwap()
    {
        if (xf == noMoveSaved)
        {
            return;
        }
        // Each unit is checked on its own, so if both qualify and share an owner, OPSaved rises by
        // 2.
        if (unit1.oilUse > 0 && !unit1.HasMoved())
        {
            Game.M.country[unit1.owner].OPSaved += 1;
        }
        if (unit2.oilUse > 0 && !unit2.HasMoved())
        {
            Game.M.country[unit2.owner].OPSaved += 1;
        }

        Game.M.map[xf, yf].land = unit1;
        Game.M.map[xt, yt].land = unit2;

        Map.SetZoC(xf, yf);
        Map.SetZoC(xt, yt);
        Game.M.map[xf, yf].UpdateUnitsNull();
        Game.M.map[xt, yt].UpdateUnitsNull();
        Mouse.MoveCameraTo(xf, yf);
        Clear();
    }

    private static void RestoreAirMove()
    {
        if (xf == noMoveSaved)
        {
            return;
        }
        if (unit1.oilUse > 0 && !unit1.HasMoved())
        {
            Game.M.country[unit1.owner].OPSaved += 1;
        }
        Game.M.map[xf, yf].air = unit1;
        Game.M.map[xt, yt].air = null;
        Game.M.map[xf, yf].UpdateUnitsNull();
        Game.M.map[xt, yt].UpdateUnitsNull();
        ObjectManager.InstantiateAirUnit(xf, yf);
        Mouse.MoveCameraTo(xf, yf);
        Clear();
    }

    private static void RestoreDisembarkLand()
    {
        if (xf == noMoveSaved)
        {
            return;
        }
        // The unit is appended to the ship group; a count of 1 afterwards means the group was
        // empty, so its visual is made again.
        Game.M.map[xf, yf].naval.group.Add(unit1);
        Game.M.map[xt, yt].land = null;

        Game.M.map[xf, yf].UpdateUnitsNull();
        Game.M.map[xt, yt].UpdateUnitsNull();
        if (Game.M.map[xf, yf].naval.Count == 1)
        {
            ObjectManager.InstantiateNavalUnit(xf, yf, true);
        }
        Game.M.map[xf, yf].naval.operationPoints = navalOperationPointFrom;
        Mouse.MoveCameraTo(xf, yf);
        Clear();
    }

    private static void RestoreDisembarkAir()
    {
        if (xf == noMoveSaved)
        {
            return;
        }
        Game.M.map[xf, yf].naval.group.Add(unit1);
        Game.M.map[xt, yt].air = null;

        Game.M.map[xf, yf].UpdateUnitsNull();
        Game.M.map[xt, yt].UpdateUnitsNull();
        if (Game.M.map[xf, yf].naval.Count == 1)
        {
            ObjectManager.InstantiateNavalUnit(xf, yf, true);
        }
        Game.M.map[xf, yf].naval.operationPoints = navalOperationPointFrom;
        Mouse.MoveCameraTo(xf, yf);
        Clear();
    }

    private static void RestoreEmbarkLand()
    {
        if (xf == noMoveSaved)
        {
            return;
        }
        // Lowers the owner's transportsUsed by the unit's TransportCost.
        Game.M.country[unit1.owner].transportsUsed -= unit1.TransportCost;
        Game.M.map[xf, yf].land = unit1;
        // Removes the group's last unit, so this undo only takes out the embarked unit while it is
        // still last in the group.
        Game.M.map[xt, yt].naval.group.RemoveAt(Game.M.map[xt, yt].naval.Count - 1);
        Game.M.map[xf, yf].UpdateUnitsNull();
        Game.M.map[xt, yt].UpdateUnitsNull();
        Game.M.map[xt, yt].naval.operationPoints = navalOperationPointFrom;
        ObjectManager.InstantiateLandUnit(xf, yf);
        Mouse.MoveCameraTo(xf, yf);
        Clear();
    }

    private static void RestoreEmbarkAir()
    {
        if (xf == noMoveSaved)
        {
            return;
        }
        Game.M.country[unit1.owner].transportsUsed -= unit1.TransportCost;
        Game.M.map[xf, yf].air = unit1;
        // Same last-unit removal as in RestoreEmbarkLand.
        Game.M.map[xt, yt].naval.group.RemoveAt(Game.M.map[xt, yt].naval.Count - 1);
        Game.M.map[xf, yf].UpdateUnitsNull();
        Game.M.map[xt, yt].UpdateUnitsNull();
        Game.M.map[xt, yt].naval.operationPoints = navalOperationPointFrom;
        ObjectManager.InstantiateAirUnit(xf, yf);
        Mouse.MoveCameraTo(xf, yf);
        Clear();
    }

    /// <summary>
    /// Resets units, lists, the rail flag, the kind and the coordinates; savedKind 0 makes
    /// Available false and noMoveSaved makes any Restore method return early.
    /// </summary>
    public static void Clear()
    {
        unit1 = null;
        unit2 = null;
        navalBeforeA.Clear();
        navalBeforeB.Clear();
        mapArea.Clear();
        mapXY.Clear();
        railMove = false;
        savedKind = 0;
        xf = noMoveSaved;
        yf = noMoveSaved;
        xt = noMoveSaved;
        yt = noMoveSaved;
    }
}
