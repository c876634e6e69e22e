/*
 * Provides hex-grid geometry and search over the map held in Game.M: neighbour lookup through the
 * hexMove offset table, distance and angle helpers, and many breadth-first and A* variants that
 * decide which hexes land, air, naval, rail and supply movement can reach. Every search follows
 * one pattern: a per-call AstarInfo grid indexed by map coordinates records each hex's state
 * (unknownP, openP, closedP) and parent, a List serves as the open queue, and each new hex's cost
 * g is rebuilt by walking its parent chain back to the start hex. Breadth searches return every
 * hex reached in visit order; A* searches stop when the end hex is taken from the queue and
 * rebuild the path from parents, start first. AdjacentNodeFinder, AreTilesLandConnected,
 * EucDistance and the move-cost helpers are shared by all of them. The static validHex and
 * IsConvoyRouteOnCheck fields are rewritten by each call that uses them. Placement checks and
 * path-trimming helpers reuse the same neighbour lookup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Hex
{
    /// <summary>
    /// Thresholds compared with EucDistance results, which are distances between hex centres in
    /// hexMap world units: Euc_NonMove is the tolerance in NonMoveCheck and Euc_1 the cut-off in
    /// EucDistance1 and CanSingleHexMoveLand.
    /// </summary>
    public const float Euc_NonMove = 0.5f;
    public const float Euc_1 = 0.95f;
    public const float Euc_2 = 1.8F;
    public const float Euc_3 = 3.22F;

    /// <summary>
    /// Sentinel (-1,-1,0) used as the parent of each search's start hex; it is never followed,
    /// because the walk over parents stops at the record whose startHex is set.
    /// </summary>
    private static Hex.MapXY none = MapXYNone();

    /// <summary>
    /// Neighbour offsets indexed [x parity, axis, direction]: axis 0 holds the x offset, axis 1 the
    /// y offset, directions 1 to 6 are the six neighbours and direction 0 is (0,0), the hex itself.
    /// Even and odd x use different y offsets, as in an offset hex layout; for example direction 2
    /// from even (4,5) gives (5,5) but from odd (3,5) gives (4,6).
    /// </summary>
    private static int[,,] hexMove = { { { 0, 0, 1, 1, 0, -1, -1 },
                                   { 0, 1, 0, -1, -1, -1, 0 } },

                                 { { 0, 0, 1, 1, 0, -1, -1 },
                                   { 0, 1, 1, 0, -1, 0, 1 } } };

    [Serializable]
    public struct MapXY
    {
        public int x;
        public int y;
        public int g;
        /// <summary>
        /// MemberwiseClone on a struct boxes it and returns an equal copy, the same result as plain
        /// assignment.
        /// </summary>
        public Hex.MapXY ShallowCopy()
        {
            return (MapXY)this.MemberwiseClone();
        }
    }

    /// <summary>
    /// Returns a fresh (-1,-1,0) value on each read; IsValidMapXY treats it as invalid because x is
    /// -1.
    /// </summary>
    public static Hex.MapXY Null { get { return MapXYNone(); } }

    /// <summary>
    /// Scratch value written by AdjacentNodeFinder; callers receive a copy because MapXY is a
    /// struct, and its g is never assigned, so every neighbour it returns carries g 0.
    /// </summary>
    private static Hex.MapXY node = new Hex.MapXY();

    /// <summary>
    /// Scratch flag shared by several searches and placement helpers; each sets it for the current
    /// neighbour just before reading it, so no value carries meaning from one neighbour or call to
    /// the next.
    /// </summary>
    private static bool validHex = false;

    /// <summary>
    /// Per-hex search record kept in the hexInfo grids: position.g is the cost so far from the
    /// start, h the distance estimate, f = g + h the key the open list is sorted on, P the parent's
    /// coordinates, startHex marks the root where parent walks stop, and listLookup holds the
    /// unknown/open/closed state.
    /// </summary>
    public struct AstarInfo
    {
        public Hex.MapXY position;
        public float h;
        public float f;
        public MapXY P;
        public bool startHex;
        public int listLookup;
    }

    public struct FloatXY
    {
        public float x;
        public float y;
    }

    /// <summary>
    /// States stored in AstarInfo.listLookup; unknownP is 0, so every entry of a freshly allocated
    /// hexInfo grid starts unknown without explicit initialisation.
    /// </summary>
    private static int unknownP = 0;
    private static int openP = 1;
    private static int closedP = 2;

    public static int Construction { get { return (4); } }
    public static int EnemyOrSea { get { return (4); } }
    public static int Convoy { get { return (5); } }
    public static int Retreat { get { return (6); } }
    public static int Spotting { get { return (7); } }

    /// <summary>
    /// Returns the neighbour of (hexX, hexY) in direction 0 to 6 from hexMove, clamped to the
    /// bounds of Game.M.map; direction 0 returns the hex itself. Clamping means an edge hex can get
    /// itself or a repeated hex for an off-map direction: direction 5 from even (0,7) computes
    /// (-1,6), and the clamp turns it into (0,6). hexX must be non-negative and the direction 0 to
    /// 6, or the table index fails.
    /// </summary>
    public static Hex.MapXY AdjacentNodeFinder(int hexDirection, int hexX, int hexY)
    {
        node.x = Mathf.Clamp(hexX + hexMove[hexX % 2, 0, hexDirection], 0, Game.M.map.GetLength(0) - 1);
        node.y = Mathf.Clamp(hexY + hexMove[hexX % 2, 1, hexDirection], 0, Game.M.map.GetLength(1) - 1);
        return node;
    }

    /// <summary>
    /// True only when each tile's ID has the bit for the direction toward the other hex:
    /// FindDirection gives 1 to 6, doubled to bit 2, 4 up to 12 and tested with Utility.IsBitOn.
    /// Both sides must agree, so an edge marked on one tile only reads as unconnected. For hexes
    /// that are not neighbours FindDirection returns 0 and bit 0 of each tile ID is what gets
    /// tested.
    /// </summary>
    public static bool AreTilesLandConnected(int fromX, int fromY, int toX, int toY)
    {
        return Utility.IsBitOn(Game.M.tileID[Game.M.map[fromX, fromY].tile], FindDirection(fromX, fromY, toX, toY) * 2) &&
        Utility.IsBitOn(Game.M.tileID[Game.M.map[toX, toY].tile], FindDirection(toX, toY, fromX, fromY) * 2);
    }

    /// <summary>
    /// Same two-sided bit test as the four-int overload, taking the from hex as a MapXY.
    /// </summary>
    public static bool AreTilesLandConnected(Hex.MapXY from, int toX, int toY)
    {
        return Utility.IsBitOn(Game.M.tileID[Game.M.map[from.x, from.y].tile], FindDirection(from.x, from.y, toX, toY) * 2) &&
            Utility.IsBitOn(Game.M.tileID[Game.M.map[toX, toY].tile], FindDirection(toX, toY, from.x, from.y) * 2);
    }

    /// <summary>
    /// Same two-sided bit test with both ends as MapXY; searches call this form with the current
    /// record's position and the candidate neighbour.
    /// </summary>
    public static bool AreTilesLandConnected(Hex.MapXY from, Hex.MapXY to)
    {
        return Utility.IsBitOn(Game.M.tileID[Game.M.map[from.x, from.y].tile], FindDirection(from.x, from.y, to.x, to.y) * 2) &&
            Utility.IsBitOn(Game.M.tileID[Game.M.map[to.x, to.y].tile], FindDirection(to.x, to.y, from.x, from.y) * 2);
    }
    
    /// <summary>
    /// Scans from the end and removes only the first match it meets, i.e. the last matching entry,
    /// comparing x and y but not g; other duplicates stay and a missing item leaves the list
    /// unchanged.
    /// </summary>
    public static void RemoveMapXYFromList(ref List<Hex.MapXY> target, Hex.MapXY item)
    {
        for (int i = target.Count - 1; i > -1; i--)
        {
            if (target[i].x == item.x)
            {
                if (target[i].y == item.y)
                {
                    target.RemoveAt(i);
                    return;
                }
            }
        }
        return;
    }

    /// <summary>
    /// True when any hex reached by BreadthAreaSimple within two steps, the start included, is open
    /// sea. That flood moves only through unblocked hexes, so a blocked sea hex, or sea lying only
    /// behind blocked hexes, is not seen.
    /// </summary>
    public static bool With2OfOcean(int x, int y)
    {
        List<Hex.MapXY> area = Hex.BreadthAreaSimple(x, y, 2);
        for (int i = 0; i < area.Count; i++)
        {
            if (Game.M.map[area[i].x, area[i].y].IsOpenSea())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Centre first, then directions 1 to 6 in order, all with g 0; near the map edge clamping can
    /// make entries repeat.
    /// </summary>
    public static List<Hex.MapXY> Get7HexArea(int centerX, int centerY)
    {
        List<Hex.MapXY> area = new List<Hex.MapXY>();
        area.Add(ConvertMapXY(centerX, centerY));

        for (int i = 1; i < 7; i++)
        {
            area.Add(AdjacentNodeFinder(i, centerX, centerY));
        }
        return area;
    }

    /// <summary>
    /// Like Get7HexArea but keeps only land hexes that are in supply source range, so the result
    /// holds anywhere from 0 to 7 entries.
    /// </summary>
    public static List<Hex.MapXY> Get7HexAreaSuppliedLand(int centerX, int centerY)
    {
        List<Hex.MapXY> area = new List<MapXY>();
        Hex.MapXY node = ConvertMapXY(centerX, centerY);
        if (Game.M.map[node.x, node.y].IsLand() && Game.M.map[node.x, node.y].supply.IsInSupplySourceRange())
        {
            area.Add(node);
        }
        for (int i = 1; i < 7; i++)
        {
            node = AdjacentNodeFinder(i, centerX, centerY);
            if (Game.M.map[node.x, node.y].IsLand() && Game.M.map[node.x, node.y].supply.IsInSupplySourceRange())
            {
                area.Add(node);
            }
        }
        return area;
    }

    /// <summary>
    /// Six neighbours without the centre, in direction order 1 to 6; edge clamping can include the
    /// centre or repeats.
    /// </summary>
    public static List<Hex.MapXY> Get6HexArea(int centerX, int centerY)
    {
        List<Hex.MapXY> area = new List<Hex.MapXY>();
        
        for (int i = 1; i < 7; i++)
        {
            area.Add(AdjacentNodeFinder(i, centerX, centerY));
        }
        return area;
    }
    /// <summary>
    /// MapXY overload; the centre is added with whatever g it carries, neighbours with g 0.
    /// </summary>
    public static List<Hex.MapXY> Get7HexArea(Hex.MapXY l)
    {
        List<Hex.MapXY> area = new List<Hex.MapXY>();
        area.Add(l);
        for (int i = 1; i < 7; i++)
        {
            area.Add(AdjacentNodeFinder(i, l.x, l.y));
        }
        return area;
    }

    /// <summary>
    /// MapXY overload of the six-neighbour list; the g of l plays no part.
    /// </summary>
    public static List<Hex.MapXY> Get6HexArea(Hex.MapXY l)
    {
        List<Hex.MapXY> area = new List<Hex.MapXY>();
        for (int i = 1; i < 7; i++)
        {
            area.Add(AdjacentNodeFinder(i, l.x, l.y));
        }
        return area;
    }

    /// <summary>
    /// Returns the first direction 1 to 6 whose clamped neighbour equals (toX, toY), or 0 when the
    /// hexes are not adjacent. Away from the map edge from == to also gives 0, because only
    /// direction 0 maps a hex onto itself and it is not tried.
    /// </summary>
    public static int FindDirection(int fromX, int fromY, int toX, int toY)
    {
        Hex.MapXY node = new Hex.MapXY();

        for (int i = 1; i < 7; i++)
        {
            node = AdjacentNodeFinder(i, fromX, fromY);
            if (node.x == toX && node.y == toY)
            {
                return i;
            }
        }
        return 0;
    }

    /// <summary>
    /// Port supply is the highest supply level among the six neighbours or the port size of the
    /// hex, whichever is larger, capped at Supply.MaxSupplyLevel; the hex's own supply level is not
    /// read. Example: neighbour levels up to 3 and portSize 4 give 4, or less if MaxSupplyLevel is
    /// below 4.
    /// </summary>
    public static int CreatePortSupply(int mapX, int mapY)
    {
        int supplyLevel = 0;
        Hex.MapXY temp;

        for (int i = 1; i < 7; i++)
        {
            temp = Hex.AdjacentNodeFinder(i, mapX, mapY);
            supplyLevel = Math.Max(Game.M.map[temp.x, temp.y].supply.level, supplyLevel);
        }

        supplyLevel = Math.Max(Game.M.map[mapX, mapY].portSize, supplyLevel);

        supplyLevel = Mathf.Min(Supply.MaxSupplyLevel, supplyLevel);

        return supplyLevel;
    }

    /// <summary>
    /// True if any neighbour is coast; the loop keeps checking all six after a match, with the same
    /// result.
    /// </summary>
    public static bool CheckIfFleetIsNextToCoast(int mapX, int mapY)
    {
        bool retVal = false;
        Hex.MapXY temp;

        for (int i = 1; i < 7; i++)
        {
            temp = Hex.AdjacentNodeFinder(i, mapX, mapY);

            if (Game.M.map[temp.x, temp.y].IsCoast())
            {
                retVal = true;
            }
        }

        return retVal;
    }

    /// <summary>
    /// Unweighted breadth-first flood from the start through hexes that are not blocked, out to
    /// maxMoveRange steps. Returns every hex reached in visit order, start first, each with g equal
    /// to its step count. The start itself is never tested for being blocked, so it is always in
    /// the result, and maxMoveRange 0 returns only the start.
    /// </summary>
    public static List<Hex.MapXY> BreadthAreaSimple(int startX,
                                                    int startY,
                                                    int maxMoveRange)
    {
        Hex.MapXY node = new Hex.MapXY();
        List<Hex.MapXY> breadthLand = new List<Hex.MapXY>();
        List<Hex.AstarInfo> found = new List<Hex.AstarInfo>();
        List<Hex.AstarInfo> unfound = new List<Hex.AstarInfo>();
        Hex.AstarInfo current = new Hex.AstarInfo();
        Hex.AstarInfo child = new Hex.AstarInfo();
        Hex.AstarInfo loopThru = new Hex.AstarInfo();

        // One record per map hex, allocated on every call; default entries have listLookup 0,
        // which is unknownP.
        Hex.AstarInfo[,] hexInfo = new Hex.AstarInfo[Game.M.mapWidth, Game.M.mapHeight];

        current.position.x = startX;
        current.position.y = startY;
        current.position.g = 0;
        current.f = 0;
        current.P = none;
        // startHex is what ends the parent walk further down; only this record has it set, since
        // child records keep the default false.
        current.startHex = true;

        hexInfo[current.position.x, current.position.y] = current;
        // listLookup is written on the grid entry after the copy, because the record stored in the
        // grid and the one added to unfound are separate struct copies; only the grid copy's state
        // is ever read.
        hexInfo[current.position.x, current.position.y].listLookup = openP;
        unfound.Add(current);

        // unfound works as a FIFO queue here: records are taken from index 0 and appended at the
        // end, so hexes are visited in order of step count.
        while (unfound.Count != 0)
        {
            current = unfound[0];
            // A hex is closed when taken from the queue; open or closed hexes are never enqueued
            // again, so each hex appears in found at most once.
            hexInfo[unfound[0].position.x, unfound[0].position.y].listLookup = closedP;
            unfound.RemoveAt(0);
            found.Add(current);
            for (int i = 1; i < 7; i++)
            {
                node = Hex.AdjacentNodeFinder(i, current.position.x, current.position.y);

                // Only hexes still unknown are considered; one rejected below for range stays
                // unknown and may be tested again from another parent, where it is rejected again
                // because later parents are no closer.
                if (!Game.M.map[node.x, node.y].IsBlocked() &&
                    hexInfo[node.x, node.y].listLookup
                    == unknownP)
                {
                    child.position = node;
                    child.P = current.position;
                    // g is rebuilt by walking parents: each step onto a non-start record adds 1. A
                    // neighbour of the start takes one step and gets g 1; its own neighbour gets g
                    // 2. The walk reads parents already stored in hexInfo, which holds because a
                    // parent is recorded before any of its children are created.
                    child.position.g = 0;
                    loopThru = child;
                    while (loopThru.startHex == false)
                    {
                        child.position.g ++ ;
                        loopThru = hexInfo[loopThru.P.x,loopThru.P.y];
                    }
                    // Hexes beyond range are simply not recorded; with maxMoveRange 2 a hex three
                    // steps out never enters the queue and never appears in the result.
                    if (child.position.g <= maxMoveRange)
                    {
                        hexInfo[child.position.x, child.position.y] = child;
                        hexInfo[child.position.x, child.position.y].listLookup = openP;
                        unfound.Add(child);
                    }
                }
            }
        }
        // Converts the closed records to positions, keeping visit order and each g.
        for (int i = 0; i < found.Count; i++)
        {
            breadthLand.Add(found[i].position);
        }
        return breadthLand;
    }

    /// <summary>
    /// Breadth flood confined to one land mass: a neighbour must be unblocked, have the chosen
    /// landMass, still be unknown and share a land connection with the hex it is reached from. Cost
    /// is one per step, as in BreadthAreaSimple, and the start is always included.
    /// </summary>
    public static List<Hex.MapXY> BreadthAreaSameLandMass(int startX,
                                                          int startY,
                                                          int maxMoveRange
                                                         )
    {
        // The start's own landMass is used unless the start is a coast hex with landMass 0, which
        // is resolved just below.
        int legalLandMass = Game.M.map[startX, startY].landMass;

        #region select mass of multi mass coast
        
        List<Hex.MapXY> area = new List<Hex.MapXY>();

        // For a coast hex with landMass 0, the first neighbour in direction order that is land and
        // land connected to the start supplies the mass; if none qualifies, 0 stays the filter.
        if (Game.M.map[startX, startY].IsCoast() && Game.M.map[startX, startY].landMass == 0)
        {
            area = Hex.Get6HexArea(Hex.ConvertMapXY(startX, startY));

            foreach (Hex.MapXY node in area)
            {
                if (Hex.AreTilesLandConnected(node, startX, startY) &&
                    Game.M.map[node.x, node.y].IsLand())
                {
                    legalLandMass = Game.M.map[node.x, node.y].landMass;
                    break;
                }
            }


        }

        #endregion

        Hex.MapXY node2 = new Hex.MapXY();
        List<Hex.MapXY> breadthLand = new List<Hex.MapXY>();
        List<Hex.AstarInfo> found = new List<Hex.AstarInfo>();
        List<Hex.AstarInfo> unfound = new List<Hex.AstarInfo>();
        Hex.AstarInfo current = new Hex.AstarInfo();
        Hex.AstarInfo child = new Hex.AstarInfo();
        Hex.AstarInfo loopThru = new Hex.AstarInfo();

        Hex.AstarInfo[,] hexInfo = new Hex.AstarInfo[Game.M.mapWidth, Game.M.mapHeight];

        current.position.x = startX;
        current.position.y = startY;
        current.position.g = 0;
        current.f = 0;
        current.P = none;
        current.startHex = true;

        hexInfo[current.position.x, current.position.y] = current;
        hexInfo[current.position.x, current.position.y].listLookup = openP;
        unfound.Add(current);

        while (unfound.Count != 0)
        {
            current = unfound[0];
            hexInfo[unfound[0].position.x, unfound[0].position.y].listLookup = closedP;
            unfound.RemoveAt(0);
            found.Add(current);
            for (int i = 1; i < 7; i++)
            {
                node2 = Hex.AdjacentNodeFinder(i, current.position.x, current.position.y);

                // Because the connection test reads tile bits on both hexes, a neighbour in the
                // right mass but not joined by tile edges is not entered from this side, though it
                // may still be entered from another neighbour.
                if (!Game.M.map[node2.x, node2.y].IsBlocked() &&
                    Game.M.map[node2.x, node2.y].landMass == legalLandMass &&
                    hexInfo[node2.x, node2.y].listLookup == unknownP &&
                    Hex.AreTilesLandConnected(current.position, node2))
                {
                    child.position = node2;
                    child.P = current.position;
                    child.position.g = 0;
                    loopThru = child;
                    while (loopThru.startHex == false)
                    {
                        child.position.g ++ ;
                        loopThru = hexInfo[loopThru.P.x, loopThru.P.y];
                    }
                    // Range is in steps, not move points; terrain and weather play no part in this
                    // flood.
                    if (child.position.g <= maxMoveRange)
                    {
                        hexInfo[child.position.x, child.position.y] = child;
                        hexInfo[child.position.x, child.position.y].listLookup = openP;
                        unfound.Add(child);
                    }
                }
            }
        }
        for (int i = 0; i < found.Count; i++)
        {
            breadthLand.Add(found[i].position);
        }
        return breadthLand;
    }

    /// <summary>
    /// Step-counted flood through water hexes only; the start may be any hex, land or water, and is
    /// always included.
    /// </summary>
    public static List<Hex.MapXY> BreadthAreaWater(int startX,
                                                   int startY,
                                                   int maxMoveRange)
    {
        Hex.MapXY node = new Hex.MapXY();
        List<Hex.MapXY> breadthWater = new List<Hex.MapXY>();
        List<Hex.AstarInfo> found = new List<Hex.AstarInfo>();
        List<Hex.AstarInfo> unfound = new List<Hex.AstarInfo>();
        Hex.AstarInfo current = new Hex.AstarInfo();
        Hex.AstarInfo child = new Hex.AstarInfo();
        Hex.AstarInfo loopThru = new Hex.AstarInfo();

        Hex.AstarInfo[,] hexInfo = new Hex.AstarInfo[Game.M.mapWidth, Game.M.mapHeight];

        current.position.x = startX;
        current.position.y = startY;
        current.position.g = 0;
        current.f = 0;
        current.P = none;
        current.startHex = true;

        hexInfo[current.position.x, current.position.y] = current;
        hexInfo[current.position.x, current.position.y].listLookup = openP;
        unfound.Add(current);

        while (unfound.Count != 0)
        {
            current = unfound[0];
            hexInfo[unfound[0].position.x, unfound[0].position.y].listLookup = closedP;
            unfound.RemoveAt(0);
            found.Add(current);
            for (int i = 1; i < 7; i++)
            {
                node = Hex.AdjacentNodeFinder(i, current.position.x, current.position.y);

                // Nothing but IsWater is required of a neighbour: no blocking, control or land
                // connection test applies.
                if (Game.M.map[node.x, node.y].IsWater() &&
                    hexInfo[node.x, node.y].listLookup == unknownP)
                {
                    child.position = node;
                    child.P = current.position;
                    child.position.g = 0;
                    loopThru = child;
                    while (loopThru.startHex == false)
                    {
                        child.position.g ++ ;
                        loopThru = hexInfo[loopThru.P.x, loopThru.P.y];
                    }
                    if (child.position.g <= maxMoveRange)
                    {
                        hexInfo[child.position.x, child.position.y] = child;
                        hexInfo[child.position.x, child.position.y].listLookup = openP;
                        unfound.Add(child);
                    }
                }
            }
        }
        for (int i = 0; i < found.Count; i++)
        {
            breadthWater.Add(found[i].position);
        }
        return breadthWater;
    }

    /// <summary>
    /// Collects the land hexes reachable from a land start through passable, unblocked land hexes
    /// joined by land connections. There is no caller range, only a cap of mapWidth * 2 steps.
    /// Returns an empty list when the start is not land.
    /// </summary>
    public static List<Hex.MapXY> BreadthAreaLandMass(int startX,
                                                      int startY)
    {

        // Example: on an 80-wide map the cap is 160 steps.
        int maxMoveRange = Game.M.mapWidth * 2;
        Hex.MapXY node2 = new Hex.MapXY();
        List<Hex.MapXY> breadthLand = new List<Hex.MapXY>();

        if (!Game.M.map[startX, startY].IsLand())
        {
            return breadthLand;
        }

        List<Hex.AstarInfo> found = new List<Hex.AstarInfo>();
        List<Hex.AstarInfo> unfound = new List<Hex.AstarInfo>();
        Hex.AstarInfo current = new Hex.AstarInfo();
        Hex.AstarInfo child = new Hex.AstarInfo();
        Hex.AstarInfo loopThru = new Hex.AstarInfo();

        Hex.AstarInfo[,] hexInfo = new Hex.AstarInfo[Game.M.mapWidth, Game.M.mapHeight];

        current.position.x = startX;
        current.position.y = startY;
        current.position.g = 0;
        current.f = 0;
        current.P = none;
        current.startHex = true;

        hexInfo[current.position.x, current.position.y] = current;
        hexInfo[current.position.x, current.position.y].listLookup = openP;
        unfound.Add(current);

        while (unfound.Count != 0)
        {
            current = unfound[0];
            hexInfo[unfound[0].position.x, unfound[0].position.y].listLookup = closedP;
            unfound.RemoveAt(0);
            found.Add(current);
            for (int i = 1; i < 7; i++)
            {
                node2 = Hex.AdjacentNodeFinder(i, current.position.x, current.position.y);

                // All five tests must pass, so impassable terrain, blocked hexes and edges without
                // a land connection each stop the flood.
                if (!Game.M.map[node2.x, node2.y].IsBlocked() &&
                    Game.M.map[node2.x, node2.y].IsLand() &&
                    Hex.AreTilesLandConnected(current.position, node2) &&
                    hexInfo[node2.x, node2.y].listLookup == unknownP &&
                    !Game.M.map[node2.x, node2.y].IsImpassable()
                    )
                {
                    child.position = node2;
                    child.P = current.position;
                    child.position.g = 0;
                    loopThru = child;
                    while (loopThru.startHex == false)
                    {
                        child.position.g ++ ;
                        loopThru = hexInfo[loopThru.P.x, loopThru.P.y];
                    }

                    // h here is the straight-line distance back to the start, not to a goal, so
                    // sorting on f = g + h makes the flood expand outward by steps plus distance
                    // rather than strictly by step.
                    child.h = Hex.EucDistance(child.position.x, child.position.y, startX, startY);
                    child.f = child.position.g + child.h;
                    if (child.position.g <= maxMoveRange)
                    {
                        hexInfo[child.position.x, child.position.y] = child;
                        hexInfo[child.position.x, child.position.y].listLookup = openP;
                        unfound.Add(child);
                    }
                }
            }
            // The open list is re-sorted after every expansion; List.Sort is not stable, so
            // records with equal f can be taken in either order.
            unfound.Sort(delegate (AstarInfo p1, AstarInfo p2)
            { return p1.f.CompareTo(p2.f); });
        }
        for (int i = 0; i < found.Count; i++)
        {
            breadthLand.Add(found[i].position);
        }
        return breadthLand;
    }

    /// <summary>
    /// Weighted reach for the land unit on (startX, startY): movement stays on one land mass, each
    /// neighbour must pass IsValidBreadthLandMove for player and share a land connection, and g
    /// sums move costs up to maxMoveRange. A unit that has not moved also gets adjacent empty land
    /// hexes the weighted search did not reach.
    /// </summary>
    public static List<Hex.MapXY> BreadthAreaLand(int startX,
                                                  int startY,
                                                  int player,
                                                  int maxMoveRange)
    {
        // -1 means no land mass could be chosen, which makes the method return an empty list.
        int legalLandMass = -1;

        #region select the mass of a multi mass coast
        
        List<Hex.MapXY> breadthLand = new List<Hex.MapXY>();

        if (Game.M.map[startX, startY].IsLand())
        {
            legalLandMass = Game.M.map[startX, startY].landMass;
        }
        else if (Game.M.map[startX, startY].IsCoast())
        {
            // For a coast start every land-connected neighbour overwrites legalLandMass, so the
            // last one in direction order 1 to 6 wins; the neighbour is not required to be land
            // here.
            List<Hex.MapXY> area = Hex.Get6HexArea(startX, startY);

            foreach (Hex.MapXY node in area)
            {
                if (Hex.AreTilesLandConnected(startX, startY, node.x, node.y))
                {
                    legalLandMass = Game.M.map[node.x, node.y].landMass;
                }
            }               
        }
        
        if (legalLandMass == -1)
        {
            return breadthLand;
        }
        
        #endregion
        
        Hex.MapXY n = new Hex.MapXY();
        List<Hex.AstarInfo> found = new List<Hex.AstarInfo>();
        List<Hex.AstarInfo> unfound = new List<Hex.AstarInfo>();
        Hex.AstarInfo current = new Hex.AstarInfo();
        Hex.AstarInfo child = new Hex.AstarInfo();
        Hex.AstarInfo loopThru = new Hex.AstarInfo();

        Hex.AstarInfo[,] hexInfo = new Hex.AstarInfo[Game.M.mapWidth, Game.M.mapHeight];

        current.position.x = startX;
        current.position.y = startY;
        current.position.g = 0;
        current.f = 0;
        current.P = none;
        current.startHex = true;

        hexInfo[current.position.x, current.position.y] = current;
        hexInfo[current.position.x, current.position.y].listLookup = openP;
        unfound.Add(current);

        while (unfound.Count != 0)
        {
            current = unfound[0];
            hexInfo[unfound[0].position.x, unfound[0].position.y].listLookup = closedP;
            unfound.RemoveAt(0);
            found.Add(current);
            for (int i = 1; i < 7; i++)
            {
                n = Hex.AdjacentNodeFinder(i, current.position.x, current.position.y);

                // The start hex is never checked against these rules; only hexes entered from it
                // are.
                if (Game.M.map[n.x, n.y].landMass == legalLandMass &&
                    Game.M.map[n.x, n.y].IsValidBreadthLandMove(player) &&
                    Hex.AreTilesLandConnected(current.position, n) &&
                    hexInfo[n.x, n.y].listLookup == unknownP)
                {
                    child.position = n;
                    child.P = current.position;
                    child.position.g = 0;
                    loopThru = child;
                    while (loopThru.startHex == false)
                    {
                        // Weighted cost: for each hex on the parent chain other than the start,
                        // add AFVMoveCost, using whether the start's land unit
                        // IsOilUsingUnitAttacker, plus TerrainWeatherZoCMoveCalc. For child C
                        // reached via B from start S, g = cost(C) + cost(B); the start hex's own
                        // cost is never added.
                        child.position.g += Hex.AFVMoveCost(loopThru.position.x, loopThru.position.y, Game.M.map[startX, startY].land.IsOilUsingUnitAttacker) + Hex.TerrainWeatherZoCMoveCalc(loopThru.position.x, loopThru.position.y);
                        loopThru = hexInfo[loopThru.P.x, loopThru.P.y];
                    }
                    // h is measured back to the start, as in BreadthAreaLandMass, so it only
                    // orders the queue.
                    child.h = Hex.EucDistance(child.position.x, child.position.y, startX, startY);
                    child.f = child.position.g + child.h;

                    // Each hex keeps the parent from which it was first discovered; its g is not
                    // revised if a cheaper parent is expanded later. Example: maxMoveRange 4 with
                    // neighbour costs 2 and 3 admits both, and a hex behind the cost-3 one only if
                    // its own cost is 1 or less.
                    if (child.position.g <= maxMoveRange)
                    {
                        hexInfo[child.position.x, child.position.y] = child;
                        hexInfo[child.position.x, child.position.y].listLookup = openP;
                        unfound.Add(child);
                    }
                }
            }
            unfound.Sort(delegate (AstarInfo p1, AstarInfo p2)
            { return p1.f.CompareTo(p2.f); });
        }

        if (!Game.M.map[startX, startY].land.HasMoved()) //allow fresh unit to move off of 1 hex transport
        {
            // Neighbours already present in found are removed first, so only hexes the weighted
            // search did not reach are considered.
            List<Hex.MapXY> suroundings = Hex.Get6HexArea(startX, startY);

            for (int i = suroundings.Count - 1; i > -1; i--)
            {
                foreach (AstarInfo node in found)
                {
                    if (node.position.x == suroundings[i].x)
                    {
                        if (node.position.y == suroundings[i].y)
                        {
                            suroundings.RemoveAt(i);
                            break;
                        }
                    }
                }
            }

            // Each remaining neighbour is added straight to breadthLand with g equal to the unit's
            // moveLeft, so these entries come before the hexes from found.
            foreach (Hex.MapXY node in suroundings)
            {
                if (Hex.AreTilesLandConnected(node.x, node.y, startX, startY) &&
                    Game.M.map[node.x, node.y].HasEmptyLand &&
                    Game.M.map[node.x, node.y].IsValidBreadthLandMove(player) &&
                    Game.M.map[node.x, node.y].IsLand())
                {
                    child.position = node;
                    child.position.g = Game.M.map[startX, startY].land.moveLeft;
                    breadthLand.Add(child.position);
                }
            }
        }

        // current is the last record taken from the queue; if that is still the start, the search
        // never left it and only the hexes added above for a fresh unit are returned, without the
        // start. Otherwise the full visit list follows, start included.
        if (current.position.x == startX && current.position.y == startY)
        {
            return breadthLand;
        }

        for (int i = 0; i < found.Count; i++)
        {
            breadthLand.Add(found[i].position);
        }

        return breadthLand;
    }   

    /// <summary>
    /// Same weighted land search as BreadthAreaLand with the extra rule that every hex entered must
    /// have owner equal to player.
    /// </summary>
    public static List<Hex.MapXY> BreadthAreaLandPartisan(int startX,
                                                          int startY,
                                                          int player,
                                                          int maxMoveRange)
    {
        int legalLandMass = -1;

        #region select the mass of a multi mass coast
        
        List<Hex.MapXY> breadthLand = new List<Hex.MapXY>();

        if (Game.M.map[startX, startY].IsLand())
        {
            legalLandMass = Game.M.map[startX, startY].landMass;
        }
        else if (Game.M.map[startX, startY].IsCoast())
        {
            List<Hex.MapXY> area = Hex.Get6HexArea(startX, startY);

            foreach (Hex.MapXY node in area)
            {
                if (Hex.AreTilesLandConnected(startX, startY, node.x, node.y))
                {
                    legalLandMass = Game.M.map[node.x, node.y].landMass;
                }
            }
        }
        
        if (legalLandMass == -1)
        {
            return breadthLand;
        }
        
        #endregion
        
        Hex.MapXY n = new Hex.MapXY();
        List<Hex.AstarInfo> found = new List<Hex.AstarInfo>();
        List<Hex.AstarInfo> unfound = new List<Hex.AstarInfo>();
        Hex.AstarInfo current = new Hex.AstarInfo();
        Hex.AstarInfo child = new Hex.AstarInfo();
        Hex.AstarInfo loopThru = new Hex.AstarInfo();

        Hex.AstarInfo[,] hexInfo = new Hex.AstarInfo[Game.M.mapWidth, Game.M.mapHeight];

        current.position.x = startX;
        current.position.y = startY;
        current.position.g = 0;
        current.f = 0;
        current.P = none;
        current.startHex = true;

        hexInfo[current.position.x, current.position.y] = current;
        hexInfo[current.position.x, current.position.y].listLookup = openP;
        unfound.Add(current);

        while (unfound.Count != 0)
        {
            current = unfound[0];
            hexInfo[unfound[0].position.x, unfound[0].position.y].listLookup = closedP;
            unfound.RemoveAt(0);
            found.Add(current);
            for (int i = 1; i < 7; i++)
            {
                n = Hex.AdjacentNodeFinder(i, current.position.x, current.position.y);

                // Ownership, not control, is tested here, so hexes of the player's own country are
                // entered even under other tests passing.
                if (Game.M.map[n.x, n.y].landMass == legalLandMass &&
                    Game.M.map[n.x, n.y].owner == player &&
                    Game.M.map[n.x, n.y].IsValidBreadthLandMove(player) &&
                    Hex.AreTilesLandConnected(current.position, n) &&
                    hexInfo[n.x, n.y].listLookup == unknownP)
                {
                    child.position = n;
                    child.P = current.position;
                    child.position.g = 0;
                    loopThru = child;
                    while (loopThru.startHex == false)
                    {
                        // Cost summed along the parent chain as in BreadthAreaLand, using the
                        // start unit's oil flag for the tank penalty.
                        child.position.g += Hex.AFVMoveCost(loopThru.position.x, loopThru.position.y, Game.M.map[startX, startY].land.IsOilUsingUnitAttacker) + Hex.TerrainWeatherZoCMoveCalc(loopThru.position.x, loopThru.position.y);
                        loopThru = hexInfo[loopThru.P.x, loopThru.P.y];
                    }
                    child.h = Hex.EucDistance(child.position.x, child.position.y, startX, startY);
                    child.f = child.position.g + child.h;
                    if (child.position.g <= maxMoveRange)
                    {

                        hexInfo[child.position.x, child.position.y] = child;
                        hexInfo[child.position.x, child.position.y].listLookup = openP;
                        unfound.Add(child);
                    }
                }
            }
            unfound.Sort(delegate (AstarInfo p1, AstarInfo p2)
            { return p1.f.CompareTo(p2.f); });
        }

        // For a unit that has not moved, adjacent hexes on the same land mass that are land
        // connected, empty, passable and cost more to enter than moveLeft are appended to found
        // with g = moveLeft. Example: moveLeft 2 with a neighbour costing 3 is appended; one
        // costing 2 is not appended here.
        if (!Game.M.map[startX, startY].land.HasMoved())
        {
            List<Hex.MapXY> suroundings = Hex.Get6HexArea(startX, startY);

            foreach (Hex.MapXY node in suroundings)
            {
                if (Game.M.map[node.x, node.y].IsSameLandMass(startX, startY) &&
                    Hex.AreTilesLandConnected(node.x, node.y, startX, startY) &&
                    Game.M.map[node.x, node.y].HasEmptyLand &&
                    !Game.M.map[node.x, node.y].IsImpassable() &&
                    Hex.TerrainWeatherZoCMoveCalc(node.x, node.y) > Game.M.map[startX, startY].land.moveLeft)
                {
                    child.position = node;
                    child.position.g = Game.M.map[startX, startY].land.moveLeft;
                    found.Add(child);
                }
            }
        }

        // When the last dequeued record is the start, the empty breadthLand is returned as it
        // stands; otherwise every entry of found, including the appended ones, is copied out.
        if (current.position.x == startX && current.position.y == startY)
        {
            return breadthLand;
        }

        for (int i = 0; i < found.Count; i++)
        {
            breadthLand.Add(found[i].position);
        }

        return breadthLand;
    }

    /// <summary>
    /// Unweighted land reach on one land mass where each hex must be under friendly control for
    /// player and its controller must pass the player's Cooperate test; f uses distance from the
    /// start only to order the queue.
    /// </summary>
    public static List<Hex.MapXY> BreadthAreaLandFriendly(int startX,
                                                          int startY,
                                                          int player,
                                                          int maxMoveRange)
    {
        int legalLandMass = -1;

        #region select the mass of the current hex
        
        List<Hex.MapXY> breadthLand = new List<Hex.MapXY>();

        if (Game.M.map[startX, startY].IsLand())
        {
            legalLandMass = Game.M.map[startX, startY].landMass;
        }
        else if (Game.M.map[startX, startY].IsCoast())
        {
            List<Hex.MapXY> area = Hex.Get6HexArea(startX, startY);

            foreach (Hex.MapXY node in area)
            {
                if (Hex.AreTilesLandConnected(startX, startY, node.x, node.y))
                {
                    legalLandMass = Game.M.map[node.x, node.y].landMass;
                }
            }
        }
        
        if (legalLandMass == -1)
        {
            return breadthLand;
        }
        
        #endregion
        
        Hex.MapXY n = new Hex.MapXY();
        List<Hex.AstarInfo> found = new List<Hex.AstarInfo>();
        List<Hex.AstarInfo> unfound = new List<Hex.AstarInfo>();
        Hex.AstarInfo current = new Hex.AstarInfo();
        Hex.AstarInfo child = new Hex.AstarInfo();
        Hex.AstarInfo loopThru = new Hex.AstarInfo();

        Hex.AstarInfo[,] hexInfo = new Hex.AstarInfo[Game.M.mapWidth, Game.M.mapHeight];

        current.position.x = startX;
        current.position.y = startY;
        current.position.g = 0;
        current.f = 0;
        current.P = none;
        current.startHex = true;

        hexInfo[current.position.x, current.position.y] = current;
        hexInfo[current.position.x, current.position.y].listLookup = openP;
        unfound.Add(current);

        while (unfound.Count != 0)
        {
            current = unfound[0];
            hexInfo[unfound[0].position.x, unfound[0].position.y].listLookup = closedP;
            unfound.RemoveAt(0);
            found.Add(current);
            for (int i = 1; i < 7; i++)
            {
                n = Hex.AdjacentNodeFinder(i, current.position.x, current.position.y);

                // Cooperate is asked of the player's country about the hex's controller, on top of
                // the friendly-control test.
                if (Game.M.map[n.x, n.y].landMass == legalLandMass &&
                    Game.M.map[n.x, n.y].IsFriendlyControl(player) &&
                    Hex.AreTilesLandConnected(current.position, n) &&
                    Game.M.country[player].Cooperate(Game.M.map[n.x, n.y].control) &&
                    hexInfo[n.x, n.y].listLookup == unknownP)
                {
                    child.position = n;
                    child.P = current.position;
                    child.position.g = 0;
                    loopThru = child;
                    while (loopThru.startHex == false)
                    {
                        child.position.g ++ ;
                        loopThru = hexInfo[loopThru.P.x, loopThru.P.y];
                    }
                    child.h = Hex.EucDistance(child.position.x, child.position.y, startX, startY);
                    child.f = child.position.g + child.h;

                    if (child.position.g <= maxMoveRange)
                    {
                        hexInfo[child.position.x, child.position.y] = child;
                        hexInfo[child.position.x, child.position.y].listLookup = openP;
                        unfound.Add(child);
                    }
                }
            }
            unfound.Sort(delegate (AstarInfo p1, AstarInfo p2)
            { return p1.f.CompareTo(p2.f); });
        }

        if (current.position.x == startX && current.position.y == startY)
        {
            return breadthLand;
        }

        for (int i = 0; i < found.Count; i++)
        {
            breadthLand.Add(found[i].position);
        }

        return breadthLand;
    }

    /// <summary>
    /// Collects land hexes around (x, y) that are land connected to it: the centre when it is land,
    /// then neighbours and neighbours of neighbours that are invasion hexes with empty land. A hex
    /// can appear more than once, because a second-ring hex is reached through several neighbours.
    /// </summary>
    public static List<Hex.MapXY> ValidInvasionArea(int x, int y)
    {
        List<Hex.MapXY> area = new List<Hex.MapXY>();

        if (Game.M.map[x, y].IsLand())
        {
            area.Add(Hex.ConvertMapXY(x, y));
        }

        List<Hex.MapXY> sixHex = Get6HexArea(x, y);

        foreach (Hex.MapXY node in sixHex)
        {
            if (Game.M.map[node.x, node.y].IsLand() && Hex.AreTilesLandConnected(node, x, y))
            {
                area.Add(Hex.ConvertMapXY(x, y));
                break;
            }
        }

        // First ring: each neighbour is added when it is an invasion hex with empty land, land
        // connected to (x, y) and land.
        foreach (Hex.MapXY node in sixHex)
        {
            if (Game.M.map[node.x, node.y].IsInvasionHex() &&
                Game.M.map[node.x, node.y].HasEmptyLand &&
                Hex.AreTilesLandConnected(node, x, y) &&
                Game.M.map[node.x, node.y].IsLand())
            {
                area.Add(node);
            }

            // Second ring: each neighbour's own six neighbours face the same four tests, the
            // connection test still taken against (x, y).
            List<Hex.MapXY> SixHex = Get6HexArea(node.x, node.y);

            foreach (Hex.MapXY node2 in SixHex)
            {
                if (Game.M.map[node2.x, node2.y].IsInvasionHex() &&
                    Game.M.map[node2.x, node2.y].HasEmptyLand &&
                    Hex.AreTilesLandConnected(node2, x, y) &&
                    Game.M.map[node2.x, node2.y].IsLand())
                {
                    area.Add(node2);
                }
            }
        }

        return area;
    }

    /// <summary>
    /// Weighted land reach like BreadthAreaLand, but a neighbour needs only the chosen land mass
    /// and a land connection; blocking, player validity and the fresh-unit additions are not
    /// applied.
    /// </summary>
    public static List<Hex.MapXY> BreadthAreaLandMoveLimit(int startX,
                                                           int startY,
                                                           int maxMoveRange)
    {
        int legalLandMass = -1;

        #region select the mass of a multi mass coast
       
        List<Hex.MapXY> breadthLand = new List<Hex.MapXY>();

        if (Game.M.map[startX, startY].IsLand())
        {
            legalLandMass = Game.M.map[startX, startY].landMass;
        }
        else if (Game.M.map[startX, startY].IsCoast())
        {
            List<Hex.MapXY> area = Hex.Get6HexArea(startX, startY);

            foreach (Hex.MapXY node in area)
            {
                if (Hex.AreTilesLandConnected(startX, startY, node.x, node.y))
                {
                    legalLandMass = Game.M.map[node.x, node.y].landMass;
                }
            }
        }

        if (legalLandMass == -1)
        {
            return breadthLand;
        }

        #endregion

        Hex.MapXY n = new Hex.MapXY();
        List<Hex.AstarInfo> found = new List<Hex.AstarInfo>();
        List<Hex.AstarInfo> unfound = new List<Hex.AstarInfo>();
        Hex.AstarInfo current = new Hex.AstarInfo();
        Hex.AstarInfo child = new Hex.AstarInfo();
        Hex.AstarInfo loopThru = new Hex.AstarInfo();

        Hex.AstarInfo[,] hexInfo = new Hex.AstarInfo[Game.M.mapWidth, Game.M.mapHeight];
        current.position.x = startX;
        current.position.y = startY;
        current.position.g = 0;
        current.f = 0;
        current.P = none;
        current.startHex = true;

        hexInfo[current.position.x, current.position.y] = current;
        hexInfo[current.position.x, current.position.y].listLookup = openP;
        unfound.Add(current);

        while (unfound.Count != 0)
        {
            current = unfound[0];
            hexInfo[unfound[0].position.x, unfound[0].position.y].listLookup = closedP;
            unfound.RemoveAt(0);
            found.Add(current);
            for (int i = 1; i < 7; i++)
            {
                n = Hex.AdjacentNodeFinder(i, current.position.x, current.position.y);

                if (Game.M.map[n.x, n.y].landMass == legalLandMass &&
                    Hex.AreTilesLandConnected(current.position, n) &&
                    hexInfo[n.x, n.y].listLookup == unknownP)
                {
                    child.position = n;
                    child.P = current.position;
                    child.position.g = 0;
                    loopThru = child;
                    while (loopThru.startHex == false)
                    {
                        // Costs as in BreadthAreaLand: tank penalty from the start unit's oil flag
                        // plus terrain, weather and ZoC for every hex on the chain except the
                        // start.
                        child.position.g += Hex.AFVMoveCost(loopThru.position.x, loopThru.position.y, Game.M.map[startX, startY].land.IsOilUsingUnitAttacker) + Hex.TerrainWeatherZoCMoveCalc(loopThru.position.x, loopThru.position.y);
                        loopThru = hexInfo[loopThru.P.x, loopThru.P.y];
                    }
                    child.h = Hex.EucDistance(child.position.x, child.position.y, startX, startY);
                    child.f = child.position.g + child.h;
                    if (child.position.g <= maxMoveRange)
                    {
                        hexInfo[child.position.x, child.position.y] = child;
                        hexInfo[child.position.x, child.position.y].listLookup = openP;
                        unfound.Add(child);
                    }
                }
            }
            unfound.Sort(delegate (AstarInfo p1, AstarInfo p2)
            { return p1.f.CompareTo(p2.f); });
        }

        if (current.position.x == startX && current.position.y == startY)
        {
            return breadthLand;
        }

        for (int i = 0; i < found.Count; i++)
        {
            breadthLand.Add(found[i].position);
        }
        return breadthLand;
    }

    /// <summary>
    /// Step-counted flood through unblocked hexes within maxMoveRange, then filtered to hexes that
    /// are water or under enemy control for player.
    /// </summary>
    public static List<Hex.MapXY> BreadthAreaEnemyOrSea(int startX,
                                                        int startY,
                                                        int player,
                                                        int maxMoveRange
                                                        )
    {
        Hex.MapXY node = new Hex.MapXY();
        List<Hex.MapXY> breadthWater = new List<Hex.MapXY>();
        List<Hex.AstarInfo> found = new List<Hex.AstarInfo>();
        List<Hex.AstarInfo> unfound = new List<Hex.AstarInfo>();

        Hex.AstarInfo current = new Hex.AstarInfo();
        Hex.AstarInfo child = new Hex.AstarInfo();
        Hex.AstarInfo loopThru = new Hex.AstarInfo();

        Hex.AstarInfo[,] hexInfo = new Hex.AstarInfo[Game.M.mapWidth, Game.M.mapHeight];

        current.position.x = startX;
        current.position.y = startY;
        current.position.g = 0;
        current.f = 0;
        current.P = none;
        current.startHex = true;
        hexInfo[current.position.x, current.position.y] = current;
        hexInfo[current.position.x, current.position.y].listLookup = openP;
        unfound.Add(current);

        while (unfound.Count != 0)
        {
            current = unfound[0];
            hexInfo[unfound[0].position.x, unfound[0].position.y].listLookup = closedP;
            unfound.RemoveAt(0);
            found.Add(current);
            for (int i = 1; i < 7; i++)
            {
                node = Hex.AdjacentNodeFinder(i, current.position.x, current.position.y);

                if (!Game.M.map[node.x, node.y].IsBlocked() &&
                        hexInfo[node.x,node.y].listLookup == unknownP)
                       
                {
                    child.position = node;
                    child.P = current.position;
                    child.position.g = 0;
                    loopThru = child;
                    while (loopThru.startHex == false)
                    {
                        child.position.g ++ ;
                        loopThru = hexInfo[loopThru.P.x, loopThru.P.y];
                    }

                    if (child.position.g <= maxMoveRange)
                    {
                        hexInfo[child.position.x, child.position.y] = child;
                        hexInfo[child.position.x, child.position.y].listLookup = openP;
                        unfound.Add(child);
                    }
                }
            }
        }
        // An empty list comes back when nothing beyond the start was reached, even if the start
        // itself would pass the filter.
        if (current.position.x == startX && current.position.y == startY)
        {
            return breadthWater;
        }
        breadthWater.Add(current.position);
        for (int i = 0; i < found.Count; i++)
        {
            breadthWater.Add(found[i].position);
        }
        List<Hex.MapXY> legalWater = new List<Hex.MapXY>();

        // A hex is skipped only when it is neither water nor enemy controlled: friendly land is
        // dropped, enemy land and any water are kept.
        for (int i = 0; i < breadthWater.Count; i++)
        {
            if (!Game.M.map[breadthWater[i].x, breadthWater[i].y].IsWater() &&
                !Game.M.map[breadthWater[i].x, breadthWater[i].y].IsEnemyControl(player))
            {
                continue;
            }
            legalWater.Add(breadthWater[i]);
        }

        return legalWater;
    }
    
    /// <summary>
    /// Step-counted flood over unblocked hexes within maxMoveRange, filtered afterwards by
    /// IsValidAirMoveHex; hexes that fail the filter still carry the flood, so a valid hex behind
    /// an invalid one remains reachable.
    /// </summary>
    public static List<Hex.MapXY> BreadthAreaAir(int startX, 
                                                 int startY,
                                                 int player,
                                                 int maxMoveRange)
    {
        Hex.MapXY node = new Hex.MapXY();
        List<Hex.MapXY> breadthAir = new List<Hex.MapXY>();
        List<Hex.AstarInfo> found = new List<Hex.AstarInfo>();
        List<Hex.AstarInfo> unfound = new List<Hex.AstarInfo>();
        Hex.AstarInfo current = new Hex.AstarInfo();
        Hex.AstarInfo child = new Hex.AstarInfo();
        Hex.AstarInfo loopThru = new Hex.AstarInfo();

        Hex.AstarInfo[,] hexInfo = new Hex.AstarInfo[Game.M.mapWidth, Game.M.mapHeight];

        current.position.x = startX;
        current.position.y = startY;
        current.position.g = 0;
        current.f = 0;
        current.P = none;
        current.startHex = true;

        hexInfo[current.position.x, current.position.y] = current;
        hexInfo[current.position.x, current.position.y].listLookup = openP;
        unfound.Add(current);

        while (unfound.Count != 0)
        {
            current = unfound[0];
            hexInfo[unfound[0].position.x, unfound[0].position.y].listLookup = closedP;
            unfound.RemoveAt(0);
            found.Add(current);
            for (int i = 1; i < 7; i++)
            {
                node = Hex.AdjacentNodeFinder(i, current.position.x, current.position.y);

                if (!Game.M.map[node.x, node.y].IsBlocked() &&
                        hexInfo[node.x, node.y].listLookup == unknownP)

                {
                    child.position = node;
                    child.P = current.position;
                    child.position.g = 0;
                    loopThru = child;
                    while (loopThru.startHex == false)
                    {
                        child.position.g ++ ;
                        loopThru = hexInfo[loopThru.P.x, loopThru.P.y];
                    }

                    if (child.position.g <= maxMoveRange)
                    {
                        hexInfo[child.position.x, child.position.y] = child;
                        hexInfo[child.position.x, child.position.y].listLookup = openP;
                        unfound.Add(child);
                    }
                }
            }
        }
        if (current.position.x == startX && current.position.y == startY)
        {
            return breadthAir;
        }

        for (int i = 0; i < found.Count; i++)
        {
            breadthAir.Add(found[i].position);
        }
        List<Hex.MapXY> legalAir = new List<Hex.MapXY>();

        for (int i = 0; i < breadthAir.Count; i++)
        {
            // The filter runs on the finished list, so the returned order is still visit order.
            if (!Game.M.map[breadthAir[i].x, breadthAir[i].y].IsValidAirMoveHex(player))
            {
               continue;
            }
            legalAir.Add(breadthAir[i]);
        }
        return legalAir;
    }

    /// <summary>
    /// Flood along rail with no step limit. A neighbour qualifies when it is undamaged rail, at
    /// maximum supply, not in ZoC, its controller has the same cooperate value as the start's
    /// controller, and it is allied to the start's controller or controlled by the start's owner or
    /// controller.
    /// </summary>
    public static List<Hex.MapXY> BreadthAreaRailMove(int startX, int startY)
    {
        Hex.MapXY node = new Hex.MapXY();
        List<Hex.MapXY> breadthLand = new List<Hex.MapXY>();
        List<Hex.AstarInfo> found = new List<Hex.AstarInfo>();
        List<Hex.AstarInfo> unfound = new List<Hex.AstarInfo>();
        Hex.AstarInfo current = new Hex.AstarInfo();
        Hex.AstarInfo child = new Hex.AstarInfo();
        Hex.AstarInfo loopThru = new Hex.AstarInfo();

        Hex.AstarInfo[,] hexInfo = new Hex.AstarInfo[Game.M.mapWidth, Game.M.mapHeight];

        current.position.x = startX;
        current.position.y = startY;
        current.position.g = 0;
        current.f = 0;
        current.P = none;
        current.startHex = true;
        hexInfo[current.position.x, current.position.y] = current;
        hexInfo[current.position.x, current.position.y].listLookup = openP;
        unfound.Add(current);

        while (unfound.Count != 0)
        {
            current = unfound[0];
            hexInfo[unfound[0].position.x, unfound[0].position.y].listLookup = closedP;
            unfound.RemoveAt(0);
            found.Add(current);
            for (int i = 1; i < 7; i++)
            {
                node = Hex.AdjacentNodeFinder(i, current.position.x, current.position.y);

                if (Game.M.map[node.x, node.y].IsRail() &&
                    Game.M.country[Game.M.map[startX, startY].control].cooperate == Game.M.country[Game.M.map[node.x, node.y].control].cooperate &&
                    !Game.M.map[node.x, node.y].IsDamagedRail() &&
                    Game.M.map[node.x, node.y].supply.IsMaxSupplied() &&
                    !Game.M.map[node.x, node.y].ZoC &&
                    (Game.M.country[Game.M.map[node.x, node.y].control].IsAllied(Game.M.map[startX, startY].control) ||
                     Game.M.map[node.x, node.y].control == Game.M.map[startX, startY].owner ||
                     Game.M.map[node.x, node.y].control == Game.M.map[startX, startY].control))
                     
                {
                    // validHex is the shared static flag; it is assigned on both branches, so no
                    // value from an earlier neighbour or call leaks in.
                    validHex = true;
                }
                else
                {
                    validHex = false;
                }
                if (validHex &&  hexInfo[node.x,node.y].listLookup == unknownP)
                {
                    child.position = node;
                    child.P = current.position;
                    child.position.g = 0;
                    loopThru = child;
                    while (loopThru.startHex == false)
                    {
                        child.position.g ++ ;
                        loopThru = hexInfo[loopThru.P.x, loopThru.P.y];
                    }
                    child.h = Hex.EucDistance(child.position.x, child.position.y, startX, startY);
                    child.f = child.position.g + child.h;
                        // No range test: every qualifying rail hex is recorded, so the result is
                        // the whole connected rail net from the start.
                        hexInfo[child.position.x, child.position.y] = child;
                        hexInfo[child.position.x, child.position.y].listLookup = openP;
                        unfound.Add(child);                    
                }
            }
            // Sorting on f, with h as distance back to the start, makes nearer rail hexes come out
            // earlier in the result.
            unfound.Sort(delegate (AstarInfo p1, AstarInfo p2)
            { return p1.f.CompareTo(p2.f); });
        }
        if (current.position.x == startX && current.position.y == startY)
        {
            return breadthLand;
        }
        for (int i = 0; i < found.Count; i++)
        {
            breadthLand.Add(found[i].position);
        }
        return breadthLand;
    }

    /// <summary>
    /// Step-counted naval reach within maxMoveRange; a start hex in blizzard gives an empty list
    /// before any search.
    /// </summary>
    public static List<Hex.MapXY> BreadthAreaNaval(int startX,
                                                   int startY,
                                                   int player,
                                                   int maxMoveRange)
    {
        Hex.MapXY node = new Hex.MapXY();
        List<Hex.MapXY> breadthWater = new List<Hex.MapXY>();

        if (Game.M.map[startX,startY].IsBlizzard())
        {
            return breadthWater;
        }

        List<Hex.AstarInfo> found = new List<Hex.AstarInfo>();
        List<Hex.AstarInfo> unfound = new List<Hex.AstarInfo>();
        Hex.AstarInfo current = new Hex.AstarInfo();
        Hex.AstarInfo child = new Hex.AstarInfo();
        Hex.AstarInfo loopThru = new Hex.AstarInfo();

        Hex.AstarInfo[,] hexInfo = new Hex.AstarInfo[Game.M.mapWidth, Game.M.mapHeight];

        current.position.x = startX;
        current.position.y = startY;
        current.position.g = 0;
        current.f = 0;
        current.P = none;
        current.startHex = true;
        hexInfo[current.position.x, current.position.y] = current;
        hexInfo[current.position.x, current.position.y].listLookup = openP;
        unfound.Add(current);

        while (unfound.Count != 0)
        {
            current = unfound[0];
            hexInfo[unfound[0].position.x, unfound[0].position.y].listLookup = closedP;
            unfound.RemoveAt(0);
            found.Add(current);
            for (int i = 1; i < 7; i++)
            {
                node = Hex.AdjacentNodeFinder(i, current.position.x, current.position.y);

                // A move is allowed when the target passes IsValidNavalMoveHex and the two hexes
                // are not joined by a land connection, unless the target is a canal; ships
                // therefore cannot cross a land-linked edge except into a canal.
                if (Game.M.map[node.x, node.y].IsValidNavalMoveHex(player) &&
                    (!Hex.AreTilesLandConnected(current.position.x, current.position.y, node.x, node.y) || 
                    Game.M.map[node.x, node.y].IsCanal()) &&
                    hexInfo[node.x, node.y].listLookup == unknownP)
                {
                    child.position = node;
                    child.P = current.position;
                                    loopThru = child;
                    child.position.g = 0;
                    while (loopThru.startHex == false)
                    {
                        child.position.g ++ ;
                        loopThru = hexInfo[loopThru.P.x, loopThru.P.y];
                    }

                    // g counts hexes, not move points, so each step costs 1 whatever the weather
                    // or sea state.
                    if (child.position.g <= maxMoveRange)
                    {
                        hexInfo[child.position.x, child.position.y] = child;
                        hexInfo[child.position.x, child.position.y].listLookup = openP;
                        unfound.Add(child);
                    }
                }
            }
        }
        if (current.position.x == startX && current.position.y == startY)
        {
            return breadthWater;
        }
        for (int i = 0; i < found.Count; i++)
        {
            breadthWater.Add(found[i].position);
        }
        return breadthWater;
    }
    
    /// <summary>
    /// Same naval flood as BreadthAreaNaval, bounded by Game.M.AI_TacticalRange instead of a caller
    /// range and without the blizzard check at the start; keeps only hexes with an AI invasion
    /// order and no naval units, the start included if it qualifies.
    /// </summary>
    public static List<Hex.MapXY> BreadthAreaEmptyInvasionOrderHexesAI(int startX,
                                                                       int startY,
                                                                       int player)
    {
        Hex.MapXY node = new Hex.MapXY();
        List<Hex.MapXY> breadthWater = new List<Hex.MapXY>();
        List<Hex.AstarInfo> found = new List<Hex.AstarInfo>();
        List<Hex.AstarInfo> unfound = new List<Hex.AstarInfo>();
        Hex.AstarInfo current = new Hex.AstarInfo();
        Hex.AstarInfo child = new Hex.AstarInfo();
        Hex.AstarInfo loopThru = new Hex.AstarInfo();

        Hex.AstarInfo[,] hexInfo = new Hex.AstarInfo[Game.M.mapWidth, Game.M.mapHeight];

        current.position.x = startX;
        current.position.y = startY;
        current.position.g = 0;
        current.f = 0;
        current.P = none;
        current.startHex = true;
        hexInfo[current.position.x, current.position.y] = current;
        hexInfo[current.position.x, current.position.y].listLookup = openP;
        unfound.Add(current);

        while (unfound.Count != 0)
        {
            current = unfound[0];
            hexInfo[unfound[0].position.x, unfound[0].position.y].listLookup = closedP;
            unfound.RemoveAt(0);
            found.Add(current);
            for (int i = 1; i < 7; i++)
            {
                node = Hex.AdjacentNodeFinder(i, current.position.x, current.position.y);

                if (Game.M.map[node.x, node.y].IsValidNavalMoveHex(player) &&
                    (!Hex.AreTilesLandConnected(current.position.x, current.position.y, node.x, node.y) ||
                    Game.M.map[node.x, node.y].IsCanal()) &&
                    hexInfo[node.x, node.y].listLookup == unknownP)
                {
                    child.position = node;
                    child.P = current.position;
                    child.position.g = 0;
                    loopThru = child;
                    while (loopThru.startHex == false)
                    {
                        child.position.g ++ ;
                        loopThru = hexInfo[loopThru.P.x, loopThru.P.y];
                    }

                    if (child.position.g <= Game.M.AI_TacticalRange)
                    {
                        hexInfo[child.position.x, child.position.y] = child;
                        hexInfo[child.position.x, child.position.y].listLookup = openP;
                        unfound.Add(child);
                    }
                }
            }
        }
        // An empty list comes back when nothing beyond the start was reached, even if the start
        // itself carries an order.
        if (current.position.x == startX && current.position.y == startY)
        {
            return breadthWater;
        }
        for (int i = 0; i < found.Count; i++)
        {
            if (Game.M.map[found[i].position.x, found[i].position.y].IsAIOrderInvasion() &&
                Game.M.map[found[i].position.x, found[i].position.y].naval.IsEmpty)
            {
                breadthWater.Add(found[i].position);
            }
        }
        return breadthWater;
    }

    /// <summary>
    /// Weighted A* path for land movement to (endX, endY). Neighbours must be land, land connected,
    /// and neither neutral controlled nor holding enemy land, the end included, so an end holding
    /// enemy land is never reached. Returns the hexes from start to end inclusive, each with its
    /// cumulative cost in g, or an empty list when the end is not reached.
    /// </summary>
    public static List<Hex.MapXY> AStarLand(int startX,
                                            int startY,
                                            int endX,
                                            int endY,
                                            int player)
    {
        List<Hex.MapXY> path = new List<Hex.MapXY>();
        // The land mass is used only to refuse starts that are neither land nor a coast with a
        // land-connected neighbour; the search itself does not filter by mass.
        int legalLandMass = -1;

        #region select the mass of a multi mass coast

        if (Game.M.map[startX, startY].IsLand())
        {
            legalLandMass = Game.M.map[startX, startY].landMass;
        }
        else if (Game.M.map[startX, startY].IsCoast())
        {
            List<Hex.MapXY> area = Hex.Get6HexArea(startX, startY);

            foreach (Hex.MapXY node in area)
            {
                if (Hex.AreTilesLandConnected(startX, startY, node.x, node.y))
                {
                    legalLandMass = Game.M.map[node.x, node.y].landMass;
                }
            }
        }

        if(legalLandMass == -1)
        {
            return path;
        }

        #endregion

        Hex.MapXY node2 = new Hex.MapXY();
        List<Hex.AstarInfo> found = new List<Hex.AstarInfo>();
        List<Hex.AstarInfo> unfound = new List<Hex.AstarInfo>();
        Hex.AstarInfo current = new Hex.AstarInfo();
        Hex.AstarInfo child = new Hex.AstarInfo();
        Hex.AstarInfo loopThru = new Hex.AstarInfo();

        Hex.AstarInfo[,] hexInfo = new Hex.AstarInfo[Game.M.mapWidth, Game.M.mapHeight];
        current.position.x = startX;
        current.position.y = startY;
        current.position.g = 0;
        // h starts as the distance to the end; a start already on the end has h 0, so the loop is
        // skipped and the path is just the start.
        current.h = EucDistance(startX, startY, endX, endY);
        current.f = 0;
        current.P = none;
        current.startHex = true;

        hexInfo[current.position.x, current.position.y] = current;
       
        hexInfo[current.position.x, current.position.y].listLookup = openP;
        unfound.Add(current);

        // The goal test happens when a record is taken from the queue: the loop ends once the
        // dequeued hex has distance 0 to the end, which only the end itself has.
        while (current.h != 0)
        {
            current = unfound[0];            
            hexInfo[unfound[0].position.x,unfound[0].position.y].listLookup = closedP;
            unfound.RemoveAt(0);
            found.Add(current);
                for (int i = 1; i < 7; i++)
                {
                    // Starts true and each failed test clears it, so all three tests must pass
                    // before the hex is considered.
                    validHex = true;
                    node2 = Hex.AdjacentNodeFinder(i, current.position.x, current.position.y);

                    if (!Hex.AreTilesLandConnected(current.position, node2))
                    {
                        validHex = false;
                    }

                    if(!Game.M.map[node2.x, node2.y].IsLand())
                    {
                        validHex = false;
                    }

                    //block neutrals - enemy Lands and mass combat hexes
                    if (Game.M.map[node2.x, node2.y].IsNeutralControlOrHasEnemyLand(player))
                    {
                        validHex = false;
                    }

                    if (validHex &&
                        hexInfo[node2.x, node2.y].listLookup == unknownP)
                    {
                        child.position = node2;
                    child.P = current.position;
                    child.position.g = 0;
                    loopThru = child;
                    while (loopThru.startHex == false)
                    {
                        // Cost summed along the parent chain, excluding the start, with the tank
                        // penalty decided by the land unit on the start hex.
                        child.position.g += Hex.AFVMoveCost(loopThru.position.x, loopThru.position.y, Game.M.map[startX, startY].land.IsOilUsingUnitAttacker) + Hex.TerrainWeatherZoCMoveCalc(loopThru.position.x, loopThru.position.y);
                        loopThru = hexInfo[loopThru.P.x, loopThru.P.y];
                    }
                    child.h = Hex.EucDistance(child.position.x, child.position.y, endX, endY);
                    // f mixes g in move points with h in world distance units; the open list
                    // sorted on f yields the lowest next.
                    child.f = child.position.g + child.h;
                        hexInfo[child.position.x, child.position.y] = child;
                        hexInfo[child.position.x, child.position.y].listLookup = openP;
                        unfound.Add(child);
                    }
                }
                // An empty open list means every reachable hex is closed without reaching the end.
                if (unfound.Count == 0)
                {
                    break;
                }
            unfound.Sort(delegate (AstarInfo p1, AstarInfo p2)
            { return p1.f.CompareTo(p2.f); });
        }
        // An end that was never dequeued gives an empty path.
        if (!Hex.IsXYEqual(current.position, endX, endY))
        {
            return path;
        }
            path.Add(current.position);            
        // Walks parents back to the start by linear search in found, adding each, then reverses so
        // index 0 is the start. Example: start S, then A, then end E gives [E, A, S], reversed to
        // [S, A, E].
        while (current.startHex == false)
        {
            for (int i = 0; i < found.Count; i++)
            {
                if (found[i].position.x == current.P.x)
                {
                    if (found[i].position.y == current.P.y)
                    {
                        path.Add(found[i].position);
                        current = found[i];
                    }
                }
            }
        }
        path.Reverse();
        return path;
    }

    /// <summary>
    /// Weighted A* over land-connected land hexes the start's side may share: a hex's controller
    /// must be allied with the start's controller or be the owner of the start's land unit, must
    /// Cooperate with the start's controller, and the hex must be passable. No enemy-land test is
    /// applied.
    /// </summary>
    public static List<Hex.MapXY> AStarLandFriendly(int startX,
                                                    int startY,
                                                    int endX,
                                                    int endY)
    {
        List<Hex.MapXY> path = new List<Hex.MapXY>();
        int legalLandMass = -1;
        #region select the mass of a multi mass coast

        if (Game.M.map[startX, startY].IsLand())
        {
            legalLandMass = Game.M.map[startX, startY].landMass;
        }
        else if (Game.M.map[startX, startY].IsCoast())
        {
            List<Hex.MapXY> area = Hex.Get6HexArea(startX, startY);

            foreach (Hex.MapXY node in area)
            {
                if (Hex.AreTilesLandConnected(startX, startY, node.x, node.y))
                {
                    legalLandMass = Game.M.map[node.x, node.y].landMass;
                }
            }
        }

        if(legalLandMass == -1)
        {
            return path;
        }
        #endregion

        Hex.MapXY node2 = new Hex.MapXY();
        List<Hex.AstarInfo> found = new List<Hex.AstarInfo>();
        List<Hex.AstarInfo> unfound = new List<Hex.AstarInfo>();
        Hex.AstarInfo current = new Hex.AstarInfo();
        Hex.AstarInfo child = new Hex.AstarInfo();
        Hex.AstarInfo loopThru = new Hex.AstarInfo();

        Hex.AstarInfo[,] hexInfo = new Hex.AstarInfo[Game.M.mapWidth, Game.M.mapHeight];
        current.position.x = startX;
        current.position.y = startY;
        current.position.g = 0;
        current.h = EucDistance(startX, startY, endX, endY);
        current.f = 0;
        current.P = none;
        current.startHex = true;

        hexInfo[current.position.x, current.position.y] = current;
       
        hexInfo[current.position.x, current.position.y].listLookup = openP;
        unfound.Add(current);

        while (current.h != 0)
        {
            current = unfound[0];            
            hexInfo[unfound[0].position.x, unfound[0].position.y].listLookup = closedP;
            unfound.RemoveAt(0);
            found.Add(current);
                for (int i = 1; i < 7; i++)
                {
                    // Starts false here and is set only when all nested tests pass.
                    validHex = false;
                    node2 = Hex.AdjacentNodeFinder(i, current.position.x, current.position.y);

                    if (Hex.AreTilesLandConnected(current.position, node2) 
                        && Game.M.map[node2.x, node2.y].IsLand())
                    {
                        if (Game.M.country[Game.M.map[node2.x, node2.y].control].IsAllied(Game.M.map[startX, startY].control) ||
                            Game.M.map[startX, startY].land.owner == Game.M.map[node2.x, node2.y].control )
                        {
                            if (Game.M.country[Game.M.map[node2.x, node2.y].control].Cooperate(Game.M.map[startX, startY].control) &&
                                !Game.M.map[node2.x, node2.y].IsImpassable())
                            {
                                validHex = true;
                            }
                        }
                    }

                    if (validHex &&
                        hexInfo[node2.x, node2.y].listLookup == unknownP)
                    {
                        child.position = node2;
                    child.P = current.position;
                    child.position.g = 0;
                    loopThru = child;
                    while (loopThru.startHex == false)
                    {
                        // Weighted cost as in AStarLand, summed over the chain except the start.
                        child.position.g += Hex.AFVMoveCost(loopThru.position.x, loopThru.position.y, Game.M.map[startX, startY].land.IsOilUsingUnitAttacker) + Hex.TerrainWeatherZoCMoveCalc(loopThru.position.x, loopThru.position.y);
                        loopThru = hexInfo[loopThru.P.x, loopThru.P.y];
                    }
                    child.h = Hex.EucDistance(child.position.x, child.position.y, endX, endY);
                    child.f = child.position.g + child.h;
                        hexInfo[child.position.x, child.position.y] = child;
                        hexInfo[child.position.x, child.position.y].listLookup = openP;
                        unfound.Add(child);
                    }
                }
                if (unfound.Count == 0)
                {
                    break;
                }
            unfound.Sort(delegate (AstarInfo p1, AstarInfo p2)
            { return p1.f.CompareTo(p2.f); });
        }
        // Without reaching the end the result is empty; otherwise it runs start to end inclusive
        // with cumulative costs in g.
        if (!Hex.IsXYEqual(current.position, endX, endY))
        {
            return path;
        }
        path.Add(current.position);
        while (current.startHex == false)
        {
            for (int i = 0; i < found.Count; i++)
            {
                if (found[i].position.x == current.P.x)
                {
                    if (found[i].position.y == current.P.y)
                    {
                        path.Add(found[i].position);
                        current = found[i];
                    }
                }
            }
        }
        path.Reverse();
        return path;
    }
    
    /// <summary>
    /// Weighted A* toward a land target on the start's land mass, letting only the end hex be
    /// neutral controlled or hold enemy land. The returned path runs from the start up to the hex
    /// before the target; the target itself is not added.
    /// </summary>
    public static List<Hex.MapXY> AStarLandToEnemy(int startX,
                                                   int startY,
                                                   int endX,
                                                   int endY,
                                                   int player)
    {
        List<Hex.MapXY> path = new List<Hex.MapXY>();


        // A target off land or on another land mass returns an empty path at once.
        if (!Game.M.map[endX, endY].IsLand() ||
            Game.M.map[startX, startY].landMass != Game.M.map[endX, endY].landMass
           )
        {
            return path;
        }

        Hex.MapXY node = new Hex.MapXY();
        List<Hex.AstarInfo> found = new List<Hex.AstarInfo>();
        List<Hex.AstarInfo> unfound = new List<Hex.AstarInfo>();
        Hex.AstarInfo current = new Hex.AstarInfo();
        Hex.AstarInfo child = new Hex.AstarInfo();
        Hex.AstarInfo loopThru = new Hex.AstarInfo();

        Hex.AstarInfo[,] hexInfo = new Hex.AstarInfo[Game.M.mapWidth, Game.M.mapHeight];

        //player is not targeting land so ignore the 'enemy-ness' of the land the unit is on side of enemy         
        if (!Game.M.map[endX, endY].IsLand())
        {
            startX = endX;
            startY = endY;
        }

        current.position.x = startX;
        current.position.y = startY;
        current.position.g = 0;
        current.h = EucDistance(startX, startY, endX, endY);
        current.f = 0;
        current.P = none;
        current.startHex = true;

        hexInfo[current.position.x, current.position.y] = current;

        hexInfo[current.position.x, current.position.y].listLookup = openP;
        unfound.Add(current);

        while (current.h != 0)
        {
            current = unfound[0];
            hexInfo[unfound[0].position.x, unfound[0].position.y].listLookup = closedP;
            unfound.RemoveAt(0);
            found.Add(current);

            for (int i = 1; i < 7; i++)
            {
                validHex = true;

                node = Hex.AdjacentNodeFinder(i, current.position.x, current.position.y);

                if (!Hex.AreTilesLandConnected(current.position, node))
                {
                    validHex = false;
                }

                if (!Game.M.map[node.x, node.y].IsLand())
                {
                    validHex = false;
                }

                // Only the end is exempt, so the route can finish on an enemy hex but never pass
                // through one.
                if (Game.M.map[node.x, node.y].IsNeutralControlOrHasEnemyLand(player) && !Hex.IsXYEqual(node, endX,endY))
                {
                    validHex = false;
                }                

                if (validHex &&
                    hexInfo[node.x, node.y].listLookup == unknownP)
                {
                    child.position = node;
                    child.P = current.position;
                    child.position.g = 0;
                    loopThru = child;
                    while (loopThru.startHex == false)
                    {
                        // Cost walks the chain as in AStarLand; the tank flag comes from the land
                        // unit on the start hex.
                        child.position.g += Hex.AFVMoveCost(loopThru.position.x, loopThru.position.y, Game.M.map[startX, startY].land.IsOilUsingUnitAttacker) + Hex.TerrainWeatherZoCMoveCalc(loopThru.position.x, loopThru.position.y);
                        loopThru = hexInfo[loopThru.P.x, loopThru.P.y];
                    }
                    child.h = Hex.EucDistance(child.position.x, child.position.y, endX, endY);
                    child.f = child.position.g + child.h;
                    hexInfo[child.position.x, child.position.y] = child;
                    hexInfo[child.position.x, child.position.y].listLookup = openP;
                    unfound.Add(child);
                }
            }

            if (unfound.Count == 0)
            {
                break;
            }

            unfound.Sort(delegate (Hex.AstarInfo p1, AstarInfo p2)
            { return p1.f.CompareTo(p2.f); });
        }

        // found.Count == 1 means only the start was closed, which happens when start and end
        // coincide; that also yields an empty path.
        if (!Hex.IsXYEqual(current.position, endX, endY) ||
            found.Count == 1)
        {
            return path;
        }

        // Unlike AStarLand, current (the end) is not added before walking parents, so the first
        // entry added is its parent. Example: S, A, E gives [A, S], reversed to [S, A].
        while (current.startHex == false)
        {
            for (int i = 0; i < found.Count; i++)
            {
                if (found[i].position.x == current.P.x)
                {
                    if (found[i].position.y == current.P.y)
                    {
                        path.Add(found[i].position);
                        current = found[i];
                    }
                }
            }
        }

        path.Reverse();

        return path;
    }

    /// <summary>
    /// Step-counted flood within range over friendly-controlled, land-connected, passable land,
    /// skipping hexes on the replay attack list unless friendly land units are there. Returns the
    /// last dequeued hex followed by every visited hex without land units, the start excluded;
    /// empty if nothing beyond the start was reached.
    /// </summary>
    public static List<Hex.MapXY> BreadthAreaRetreat(int startX,
                                                     int startY,
                                                     int player,
                                                     int range)
    {
        Hex.MapXY node = new Hex.MapXY();
        List<Hex.MapXY> breadthRetreat = new List<Hex.MapXY>();
        List<Hex.AstarInfo> found = new List<Hex.AstarInfo>();
        List<Hex.AstarInfo> unfound = new List<Hex.AstarInfo>();
        Hex.AstarInfo current = new Hex.AstarInfo();
        Hex.AstarInfo child = new Hex.AstarInfo();
        Hex.AstarInfo loopThru = new Hex.AstarInfo();

        Hex.AstarInfo[,] hexInfo = new Hex.AstarInfo[Game.M.mapWidth, Game.M.mapHeight];

        current.position.x = startX;
        current.position.y = startY;
        current.position.g = 0;
        current.f = 0;
        current.P = none;
        current.startHex = true;
        hexInfo[current.position.x, current.position.y] = current;
        hexInfo[current.position.x, current.position.y].listLookup = openP;
        unfound.Add(current);

        while (unfound.Count != 0)
        {
            current = unfound[0];
            hexInfo[unfound[0].position.x, unfound[0].position.y].listLookup = closedP;
            unfound.RemoveAt(0);
            found.Add(current);
            for (int i = 1; i < 7; i++)
            {
                node = Hex.AdjacentNodeFinder(i, current.position.x, current.position.y);
                validHex = true;

                // The else-if chain stops at the first failing test, so later, costlier checks run
                // only for hexes that passed the earlier ones.
                if (!Game.M.map[node.x, node.y].IsFriendlyControl(player))
                {
                    validHex = false;
                }
                else if (!Game.M.map[node.x, node.y].IsLand())
                {
                    validHex = false;
                }
                else if (!Hex.AreTilesLandConnected(current.position, node))
                {
                    validHex = false;
                }
                else if (TerrainImpassable(node.x, node.y))
                {
                    validHex = false;
                }
                else if (Game.M.replay.IsOnAttackList(node.x, node.y) &&
                        !Game.M.map[node.x, node.y].HasFriendlyLand())
                {
                    validHex = false;
                }
              
                if (validHex &&
                    hexInfo[node.x, node.y].listLookup == unknownP)
                {
                    child.position = node;
                    child.P = current.position;
                    child.position.g = 0;
                    loopThru = child;
                    while (loopThru.startHex == false)
                    {
                        child.position.g ++ ;
                        loopThru = hexInfo[loopThru.P.x,loopThru.P.y];
                    }
                    child.f = child.position.g + child.h;
                    if (child.position.g <= range)
                    {
                        hexInfo[child.position.x, child.position.y] = child;
                        hexInfo[child.position.x, child.position.y].listLookup = openP;
                        unfound.Add(child);
                    }
                }
            }
        }
        if (current.position.x == startX && current.position.y == startY)
        {
            return breadthRetreat;
        }
        // The last dequeued hex goes in first, before the HasLand filter is applied to the rest.
        breadthRetreat.Add(current.position);

        // Backward loop so RemoveAt does not skip the entry that slides into the removed slot.
        for (int i = found.Count - 1; i > -1; i--)
        {
            if (Game.M.map[found[i].position.x, found[i].position.y].HasLand)
            {
                found.RemoveAt(i);
            }
        }

        for (int i = 0; i < found.Count; i++)
        {
            if (found[i].position.x == startX &&
                found[i].position.y == startY)
            {
                continue;
            }
            breadthRetreat.Add(found[i].position);
        }

        return breadthRetreat;
    }

    /// <summary>
    /// Picks a retreat hex for the land unit at (startX, startY): the hex closest to its nearest
    /// supply source among candidates, trying in order range-1 hexes not next to enemy land and
    /// free of land units, range-1 hexes free of land units and not on the attack list, then the
    /// same two filters at range 2. Returns Hex.Null when there is no supply source or no
    /// candidate.
    /// </summary>
    public static Hex.MapXY AStarLandRetreat(int startX,
                                             int startY)
    {
        int player = Game.M.map[startX, startY].land.owner;
        // The retreat direction is set by the nearest supply source of the unit's owner; without
        // one no retreat hex is offered.
        Hex.MapXY supplyDestination = MapFind.ClosestSupplySource(startX, startY, player);
        Hex.MapXY retreatHex;

        if (!IsValidMapXY(supplyDestination))
        {
            return Hex.Null;
        }

        // path holds an area here, not an ordered path.
        List<Hex.MapXY> path = BreadthAreaRetreat(startX, startY, player, 1);
        
        if (path.Count == 0)
        {
            return Hex.Null;
        }

        List<Hex.MapXY> pathTemp = new List<Hex.MapXY>(path);

        // Keeps a hex only when it is not next to enemy land and holds no land unit; every other
        // hex is removed.
        for (int i = pathTemp.Count - 1; i > -1; i--)
        {
            if (!MapFind.NextToEnemyLand(pathTemp[i].x, pathTemp[i].y,player))
            {
                if (!Game.M.map[pathTemp[i].x, pathTemp[i].y].HasLand)
                {
                    continue;
                }
            }
            pathTemp.RemoveAt(i);
        }

         if (pathTemp.Count > 0)
        {
            // Closest to the supply source wins among the survivors; an invalid result falls
            // through to the next tier.
            retreatHex = MapFind.ClosestHexInAreaToLocation(pathTemp, supplyDestination);

            if (IsValidMapXY(retreatHex))
            {
                return retreatHex;
            }
        }

        // Second filter on a fresh copy of the range-1 area: keeps hexes without a land unit that
        // are not on the replay attack list, whether or not they touch enemy land.
        pathTemp = new List<Hex.MapXY>(path);

        for (int i = pathTemp.Count - 1; i > -1; i--)
        {
            if (!Game.M.map[pathTemp[i].x, pathTemp[i].y].HasLand)
            {
                if (!Game.M.replay.IsOnAttackList(pathTemp[i].x, pathTemp[i].y))
                {
                    continue;
                }
            }
            pathTemp.RemoveAt(i);
        }

        if (pathTemp.Count > 0)
        {
            retreatHex = MapFind.ClosestHexInAreaToLocation(pathTemp, supplyDestination);

            if (IsValidMapXY(retreatHex))
            {
                return retreatHex;
            }
        }

        // Range 2 repeats both filters in the same order, so a safe hex two steps away is
        // preferred only after every range-1 option fails.
        path = BreadthAreaRetreat(startX, startY, player, 2);
        pathTemp = new List<Hex.MapXY>(path);

        for (int i = pathTemp.Count - 1; i > -1; i--)
        {
            if (!MapFind.NextToEnemyLand(pathTemp[i].x, pathTemp[i].y, player))
            {
                if (!Game.M.map[pathTemp[i].x, pathTemp[i].y].HasLand)
                {
                    continue;
                }
            }
            pathTemp.RemoveAt(i);
        }

        if (pathTemp.Count > 0)
        {
            retreatHex = MapFind.ClosestHexInAreaToLocation(pathTemp, supplyDestination);

            if (IsValidMapXY(retreatHex))
            {
                return retreatHex;
            }
        }

        pathTemp = new List<Hex.MapXY>(path);

        for (int i = pathTemp.Count - 1; i > -1; i--)
        {
            if (!Game.M.map[pathTemp[i].x, pathTemp[i].y].HasLand)
            {
                if (!Game.M.replay.IsOnAttackList(pathTemp[i].x, pathTemp[i].y))
                {
                    continue;
                }
            }
            pathTemp.RemoveAt(i);
        }

        if (pathTemp.Count > 0)
        {
            retreatHex = MapFind.ClosestHexInAreaToLocation(pathTemp, supplyDestination);

            if (IsValidMapXY(retreatHex))
            {
                return retreatHex;
            }
        }

        return Hex.Null;
    }

    /// <summary>
    /// Fallback retreat along the friendly A* path to the nearest supply source: trailing hexes
    /// holding land units are dropped and the furthest hex along the path with none is returned.
    /// Example: path [S, A, B, C] with land units on C and S returns B. Hex.Null when there is no
    /// supply source, no path, or every hex holds land units.
    /// </summary>
    public static Hex.MapXY AStarLandRetreatWeak(int startX,
                                                 int startY,
                                                 int player)
    {
        Hex.MapXY supplyDestination = MapFind.ClosestSupplySource(startX, startY, player);
        Hex.MapXY retreatHex;

        if (IsValidMapXY(supplyDestination))
        {
            List<Hex.MapXY> path = Hex.AStarLandFriendly(startX, startY, supplyDestination.x, supplyDestination.y);

            if (path.Count > 0)
            {
                    for (int i = path.Count - 1; i > -1; i--)
                    {
                        if (Game.M.map[path[i].x, path[i].y].HasLand)
                        {
                            path.RemoveAt(i);
                        }
                        else
                        {
                            // After the removals above, the last entry is the hex that just passed
                            // the test.
                            return path[path.Count - 1]; //best retreat in the path
                        }
                    }
                }  
        }
        return Hex.Null;
    }

    /// <summary>
    /// Unconstrained A* over every hex with one step per hex, returning start to end inclusive with
    /// step counts in g.
    /// </summary>
    public static List<Hex.MapXY> AStarAir(int startX, int startY,
                                           int endX, int endY)
    {
        Hex.MapXY node = new Hex.MapXY();
        List<Hex.MapXY> path = new List<Hex.MapXY>();

        List<Hex.AstarInfo> found = new List<Hex.AstarInfo>();
        List<Hex.AstarInfo> unfound = new List<Hex.AstarInfo>();
        Hex.AstarInfo current = new Hex.AstarInfo();
        Hex.AstarInfo child = new Hex.AstarInfo();
        Hex.AstarInfo loopThru = new Hex.AstarInfo();

        Hex.AstarInfo[,] hexInfo = new Hex.AstarInfo[Game.M.mapWidth, Game.M.mapHeight];

        //player is not targeting land so ignore the 'enemy-ness' of the land the unit is on side of enemy         
        if (!Game.M.map[endX, endY].IsLand())
        {
            // With the start moved to the end, h is 0, the loop never runs and the result is the
            // single end hex.
            startX = endX;
            startY = endY;
        }

        current.position.x = startX;
        current.position.y = startY;
        current.position.g = 0;
        current.h = EucDistance(startX, startY, endX, endY);
        current.f = 0;
        current.P = none;
        current.startHex = true;

        hexInfo[current.position.x, current.position.y] = current;

        hexInfo[current.position.x, current.position.y].listLookup = openP;
        unfound.Add(current);

        while (current.h != 0)
        {
            current = unfound[0];
            hexInfo[unfound[0].position.x, unfound[0].position.y].listLookup = closedP;
            unfound.RemoveAt(0);
            found.Add(current);
            for (int i = 1; i < 7; i++)
            {
                node = Hex.AdjacentNodeFinder(i, current.position.x, current.position.y);

                // No terrain or control test: every unknown neighbour is recorded, so on a map the
                // end is always reached.
                if (hexInfo[node.x, node.y].listLookup == unknownP)
                {
                    child.position = node;
                    child.P = current.position;
                    child.position.g = 0;
                    loopThru = child;
                    while (loopThru.startHex == false)
                    {
                        child.position.g ++ ;
                        loopThru = hexInfo[loopThru.P.x, loopThru.P.y];
                    }
                    child.h = Hex.EucDistance(child.position.x, child.position.y, endX, endY);
                    child.f = child.position.g + child.h;
                    hexInfo[child.position.x, child.position.y] = child;
                    hexInfo[child.position.x, child.position.y].listLookup = openP;
                    unfound.Add(child);
                }
            }
            if (unfound.Count == 0)
            {
                break;
            }

            unfound.Sort(delegate (Hex.AstarInfo p1, AstarInfo p2)
            { return p1.f.CompareTo(p2.f); });
        }

        if (!Hex.IsXYEqual(current.position, endX, endY))
        {
            return path;
        }

        path.Add(current.position);

        while (current.startHex == false)
        {
            for (int i = 0; i < found.Count; i++)
            {
                if (found[i].position.x == current.P.x)
                {
                    if (found[i].position.y == current.P.y)
                    {
                        path.Add(found[i].position);
                        current = found[i];
                    }
                }
            }
        }
        path.Reverse();
        return path;
    }

    /// <summary>
    /// Step-counted A* using the naval edge rule of BreadthAreaNaval, with no range limit and no
    /// blizzard check at the start; returns start to end inclusive or empty when the end is not
    /// reached.
    /// </summary>
    public static List<Hex.MapXY> AStarSeaMovement(int startX, int startY,
                                         int endX, int endY, int player)
    {
        Hex.MapXY node = new Hex.MapXY();
        List<Hex.MapXY> path = new List<Hex.MapXY>();

        List<Hex.AstarInfo> found = new List<Hex.AstarInfo>();
        List<Hex.AstarInfo> unfound = new List<Hex.AstarInfo>();
        Hex.AstarInfo current = new Hex.AstarInfo();
        Hex.AstarInfo child = new Hex.AstarInfo();
        Hex.AstarInfo loopThru = new Hex.AstarInfo();

        Hex.AstarInfo[,] hexInfo = new Hex.AstarInfo[Game.M.mapWidth, Game.M.mapHeight];

        current.position.x = startX;
        current.position.y = startY;
        current.position.g = 0;
        current.h = EucDistance(startX, startY, endX, endY);
        current.f = 0;
        current.P = Null;
        current.startHex = true;

        hexInfo[current.position.x, current.position.y] = current;

        hexInfo[current.position.x, current.position.y].listLookup = openP;
        unfound.Add(current);

        while (current.h != 0)
        {
            current = unfound[0];
            hexInfo[unfound[0].position.x, unfound[0].position.y].listLookup = closedP;
            unfound.RemoveAt(0);
            found.Add(current);

            for (int i = 1; i < 7; i++)
            {
                node = Hex.AdjacentNodeFinder(i, current.position.x, current.position.y);
                // The same rule as the naval flood: a valid naval hex, entered across an edge
                // without a land connection unless it is a canal.
                validHex = Game.M.map[node.x, node.y].IsValidNavalMoveHex(player) &&
                         (!Hex.AreTilesLandConnected(current.position.x, current.position.y, node.x, node.y)
                         || Game.M.map[node.x, node.y].IsCanal());

                if (validHex &&
                    hexInfo[node.x, node.y].listLookup == unknownP)
                {
                    child.position = node;
                    // Only x and y of the parent are copied; P.g is not read anywhere in this
                    // method.
                    child.P.x = current.position.x;
                    child.P.y = current.position.y;
                    child.position.g = 0;
                    loopThru = child;
                    while (loopThru.startHex == false)
                    {
                        child.position.g ++ ;
                        loopThru = hexInfo[loopThru.P.x, loopThru.P.y];
                    }
                    child.h = Hex.EucDistance(child.position.x, child.position.y, endX, endY);
                    child.f = child.position.g + child.h;
                    hexInfo[child.position.x, child.position.y] = child;
                    hexInfo[child.position.x, child.position.y].listLookup = openP;
                    unfound.Add(child);
                }
            }
            if (unfound.Count == 0)
            {
                break;
            }

            unfound.Sort(delegate (Hex.AstarInfo p1, AstarInfo p2)
            { return p1.f.CompareTo(p2.f); });
        }

        if (!Hex.IsXYEqual(current.position, endX, endY))
        {
            return path;
        }

        path.Add(current.position);

        while (current.startHex == false)
        {
            for (int i = 0; i < found.Count; i++)
            {
                if (found[i].position.x == current.P.x)
                {
                    if (found[i].position.y == current.P.y)
                    {
                        path.Add(found[i].position);
                        current = found[i];
                    }
                }
            }
        }
        path.Reverse();
        return path;
    }

    /// <summary>
    /// Computes supply levels from one source into a working grid and writes them into every map
    /// hex's supply. Phase one floods the rail net reachable from the start and sets each hex on it
    /// to maxSupplyLevel; phase two spreads outward level by level, each step costing terrain,
    /// weather and motorised penalties.
    /// </summary>
    public static void LandAndPortSupplyCalc(int startX, int startY, int maxSupplyLevel, int sideMoving)
    {
        Supply[,] supplyWorking = Utility.Create2DArray<Supply>(Game.M.mapWidth, Game.M.mapHeight);
        // The start is at full level before any spreading, so phase two begins from it even when
        // it has no rail neighbours.
        supplyWorking[startX, startY].level = maxSupplyLevel;
        
        Hex.MapXY node = new Hex.MapXY();
        
        List<Hex.AstarInfo> unfound = new List<Hex.AstarInfo>();
        Hex.AstarInfo current = new Hex.AstarInfo();
        Hex.AstarInfo child = new Hex.AstarInfo();
        
        Hex.AstarInfo[,] hexInfo = new Hex.AstarInfo[Game.M.mapWidth, Game.M.mapHeight];

        current.position.x = startX;
        current.position.y = startY;
        current.position.g = 0;
        current.startHex = true;

        // Phase one uses listLookup only to avoid revisits; no parents or costs are tracked.
        hexInfo[current.position.x, current.position.y] = current;
        hexInfo[current.position.x, current.position.y].listLookup = openP;
        unfound.Add(current);
        
        while (unfound.Count != 0)
        {
            current = unfound[0];
            hexInfo[current.position.x, current.position.y].listLookup = closedP;
            unfound.RemoveAt(0);
            
            for (int i = 1; i < 7; i++)
            {
                node = Hex.AdjacentNodeFinder(i, current.position.x, current.position.y);

                // A rail hex qualifies when it is land and undamaged rail and is either allied to
                // the start's controller, or controlled by that same controller and passable.
                validHex = Game.M.map[node.x, node.y].IsLand() && 
                    Game.M.map[node.x, node.y].IsUndamagedRail() &&
                    (Game.M.country[Game.M.map[node.x, node.y].control].IsAllied(Game.M.map[startX, startY].control) ||
                     (Game.M.map[node.x, node.y].control == Game.M.map[startX, startY].control &&
                      !Game.M.map[node.x, node.y].IsImpassable()));

                if (validHex)
                {
                    // Set is applied whenever the test passes, even to hexes already queued,
                    // before the unknown check.
                    supplyWorking[node.x, node.y].Set(maxSupplyLevel);

                    if (hexInfo[node.x, node.y].listLookup == unknownP)
                    {
                        child.position = node;
                        
                        hexInfo[child.position.x, child.position.y] = child;
                        hexInfo[child.position.x, child.position.y].listLookup = openP;
                        unfound.Add(child);
                    }
                }
            }
        }

        // Phase two goes from the highest level down: in pass i each hex at exactly level i gives
        // every neighbour that still has level 0 or less, is land and whose controller
        // IsItMyTurn(sideMoving), the level i minus TerrainWeatherMoveCalc and
        // SupplyMotorizedMoveCost. Neighbours controlled by a minor neutral country are never
        // entered. When the costs add to at least 1, a value set in pass i is lower and spreads in
        // a later pass.
        for (int i = maxSupplyLevel; i > 0; i--)
        {
            node = new Hex.MapXY();

            for (int x = 0; x < Game.M.mapWidth; x++)
            {
                for (int y = 0; y < Game.M.mapHeight; y++)
                {
                    if (supplyWorking[x, y].level == i)
                    {
                        for (int h = 1; h < 7; h++)
                        {
                            node = Hex.AdjacentNodeFinder(h, x, y);

                            if (supplyWorking[node.x, node.y].level > 0 ||
                                (!Game.M.country[Game.M.map[node.x, node.y].control].IsMajorPower() &&
                                 Game.M.country[Game.M.map[node.x, node.y].control].politics.alliance == Politics.Neutral))
                            {
                                validHex = false;
                            }
                            else
                            {
                                validHex = Game.M.map[node.x, node.y].IsLand() &&
                                    Game.M.country[Game.M.map[node.x, node.y].control].IsItMyTurn(sideMoving);
                            }

                            if (validHex)
                            {
                                // Example: from a hex at level 5, a neighbour with terrain cost 2,
                                // weather cost 0 and no road or rail gets 5 - 2 - 0 = 3; an
                                // undamaged road neighbour gets 5 - 1 - 0 = 4. Results can reach 0
                                // or below, and those are never spread, since only passes for i of
                                // 1 or more run.
                                supplyWorking[node.x, node.y].level = i - Hex.TerrainWeatherMoveCalc(node.x, node.y) - SupplyMotorizedMoveCost(node.x, node.y);
                            }
                        }
                    }
                    // The map is written for every hex on every pass, so the values after the pass
                    // for level 1 are what remain; with maxSupplyLevel 0 or less no pass runs and
                    // the map is not written at all.
                    Game.M.map[x, y].supply.Set(supplyWorking[x, y].level);
                }
            }
        }
    }

    /// <summary>
    /// Marks with supplySource every hex reachable from the start whose source is still
    /// Supply.None, moving through land-connected, passable hexes whose controller is not neutral
    /// and IsItMyTurn(moveTurn). Hexes already marked by an earlier call stop the flood, so when
    /// several sources are processed in turn, the first to reach a hex claims it.
    /// </summary>
    public static void BreadthAreaSupplySource(int startX, int startY, int supplySource, int moveTurn)
    {
        Hex.MapXY node = new Hex.MapXY();
        List<Hex.AstarInfo> found = new List<Hex.AstarInfo>();
        List<Hex.AstarInfo> unfound = new List<Hex.AstarInfo>();
        Hex.AstarInfo current = new Hex.AstarInfo();
        Hex.AstarInfo child = new Hex.AstarInfo();
        Hex.AstarInfo loopThru = new Hex.AstarInfo();

        Hex.AstarInfo[,] hexInfo = new Hex.AstarInfo[Game.M.mapWidth, Game.M.mapHeight];

        current.position.x = startX;
        current.position.y = startY;
        current.position.g = 0;
        current.f = 0;
        current.P = none;
        current.startHex = true;

        hexInfo[current.position.x, current.position.y] = current;
        hexInfo[current.position.x, current.position.y].listLookup = openP;
        unfound.Add(current);

        while (unfound.Count != 0)
        {
            current = unfound[0];
            hexInfo[unfound[0].position.x, unfound[0].position.y].listLookup = closedP;
            unfound.RemoveAt(0);
            found.Add(current);
            for (int i = 1; i < 7; i++)
            {
                node = Hex.AdjacentNodeFinder(i, current.position.x, current.position.y);

                if (Game.M.country[Game.M.map[node.x, node.y].control].IsItMyTurn(moveTurn) &&
                    !Game.M.country[Game.M.map[node.x, node.y].control].IsNeutral() &&
                    hexInfo[node.x, node.y].listLookup == unknownP &&
                    Game.M.map[node.x, node.y].supply.source == Supply.None &&
                    Hex.AreTilesLandConnected(current.position, node) &&
                    !Game.M.map[node.x, node.y].IsImpassable()
                    )
                {
                    child.position = node;                    
                    child.P = current.position;
                    child.position.g = 0;
                    loopThru = child;

                    while (loopThru.startHex == false)
                    {
                        child.position.g ++ ;
                        loopThru = hexInfo[loopThru.P.x, loopThru.P.y];
                    }
                    // h is never set in these supply floods, so f equals g; the queue is not
                    // sorted and f plays no part in the order.
                    child.f = child.position.g + child.h;

                    hexInfo[child.position.x, child.position.y] = child;
                    hexInfo[child.position.x, child.position.y].listLookup = openP;
                    unfound.Add(child);
                }
            }
        }
        // Marking happens only after the flood ends; the start is marked too when it had no
        // source.
        foreach (Hex.AstarInfo node2 in found)
        {
            if (Game.M.map[node2.position.x, node2.position.y].supply.source == Supply.None)
            {
                Game.M.map[node2.position.x, node2.position.y].supply.source = supplySource;
            }
        }
    }

    /// <summary>
    /// Same marking flood as BreadthAreaSupplySource, but each hex's controller must equal the
    /// start's owner, with no turn or neutrality test.
    /// </summary>
    public static void BreadthAreaSupplySourceNeutral(int startX, int startY, int supplySource)
    {
        Hex.MapXY node = new Hex.MapXY();
        List<Hex.AstarInfo> found = new List<Hex.AstarInfo>();
        List<Hex.AstarInfo> unfound = new List<Hex.AstarInfo>();
        Hex.AstarInfo current = new Hex.AstarInfo();
        Hex.AstarInfo child = new Hex.AstarInfo();
        Hex.AstarInfo loopThru = new Hex.AstarInfo();

        Hex.AstarInfo[,] hexInfo = new Hex.AstarInfo[Game.M.mapWidth, Game.M.mapHeight];

        current.position.x = startX;
        current.position.y = startY;
        current.position.g = 0;
        current.f = 0;
        current.P = none;
        current.startHex = true;

        hexInfo[current.position.x, current.position.y] = current;
        hexInfo[current.position.x, current.position.y].listLookup = openP;
        unfound.Add(current);

        while (unfound.Count != 0)
        {
            current = unfound[0];
            hexInfo[unfound[0].position.x, unfound[0].position.y].listLookup = closedP;
            unfound.RemoveAt(0);
            found.Add(current);
            for (int i = 1; i < 7; i++)
            {
                node = Hex.AdjacentNodeFinder(i, current.position.x, current.position.y);

                // The start's owner, not its controller, is compared with each hex's controller.
                if (hexInfo[node.x, node.y].listLookup == unknownP &&
                    Game.M.map[node.x, node.y].supply.source == Supply.None &&
                    Game.M.map[node.x, node.y].control == Game.M.map[startX,startY].owner &&
                    Hex.AreTilesLandConnected(current.position, node) &&
                    !Game.M.map[node.x, node.y].IsImpassable()
                    )
                {
                    child.position = node;
                    child.P = current.position;
                    child.position.g = 0;
                    loopThru = child;

                    while (loopThru.startHex == false)
                    {
                        child.position.g ++ ;
                        loopThru = hexInfo[loopThru.P.x, loopThru.P.y];
                    }
                    child.f = child.position.g + child.h;

                    hexInfo[child.position.x, child.position.y] = child;
                    hexInfo[child.position.x, child.position.y].listLookup = openP;
                    unfound.Add(child);
                }
            }
        }
        foreach (Hex.AstarInfo node2 in found)
        {
            if (Game.M.map[node2.position.x, node2.position.y].supply.source == Supply.None)
            {
                Game.M.map[node2.position.x, node2.position.y].supply.source = supplySource;
            }
        }
    }

    /// <summary>
    /// Step-counted A* for a route that may mix rail, port and convoy hexes between the start's and
    /// end's controllers; returns start to end inclusive or empty. It also leaves
    /// IsConvoyRouteOnCheck false if any convoy hex on the path belongs to a route that the target
    /// controller's controlling country does not have on.
    /// </summary>
    public static List<Hex.MapXY> AStarProductionLandSea(int startX,
                                                         int startY,
                                                         int endX,
                                                         int endY)
    {
        // Reset before searching; the early return further down leaves it true.
        IsConvoyRouteOnCheck = true;

        // Controllers are read before the start may be replaced by the end below, so the political
        // tests still use the original start's controller.
        int playerTurn = Game.M.map[startX, startY].control;
        int playerTarget = Game.M.map[endX, endY].control;
        Hex.MapXY node = new Hex.MapXY();
        Hex.MapXY pathTemp = new Hex.MapXY();
        List<Hex.MapXY> path = new List<Hex.MapXY>();
        List<Hex.AstarInfo> found = new List<Hex.AstarInfo>();
        List<Hex.AstarInfo> unfound = new List<Hex.AstarInfo>();
        Hex.AstarInfo current = new Hex.AstarInfo();
        Hex.AstarInfo child = new Hex.AstarInfo();
        Hex.AstarInfo loopThru = new Hex.AstarInfo();

        Hex.AstarInfo[,] hexInfo = new Hex.AstarInfo[Game.M.mapWidth, Game.M.mapHeight];

        // A pure water end makes the search start on it, giving a one-hex path.
        if (Game.M.map[endX, endY].IsWater() && !Game.M.map[endX, endY].IsLand())
        {
            startX = endX;
            startY = endY;
        }
        current.position.x = startX;
        current.position.y = startY;
        current.position.g = 0;
        current.h = EucDistance(startX, startY, endX, endY);
        current.f = 0;
        current.P = Null;
        current.startHex = true;

        hexInfo[current.position.x, current.position.y] = current;
        hexInfo[current.position.x, current.position.y].listLookup = openP;
        unfound.Add(current);

        while (current.h != 0)
        {
            current = unfound[0];
            hexInfo[unfound[0].position.x, unfound[0].position.y].listLookup = closedP;
            unfound.RemoveAt(0);
            found.Add(current);

            for (int i = 1; i < 7; i++)
            {
                validHex = false;

                node = Hex.AdjacentNodeFinder(i, current.position.x, current.position.y);

                // Nothing can be entered from a hex whose logistics value is 0 or less.
                if (Game.M.map[current.position.x, current.position.y].logistics > 0)
                {
                    // Invisible logistics on either hex admits the step without the political and
                    // transport tests.
                    if (Game.M.map[node.x, node.y].IsInvisibleLogistics() ||
                    Game.M.map[current.position.x, current.position.y].IsInvisibleLogistics())
                    {
                        validHex = true;
                    }
                    else if (!Game.M.map[node.x, node.y].IsBlizzardBlocked())
                    {
                        // Political test: a non-neutral major power passes when its alliance
                        // matches that of the moving or the target controller, a neutral major
                        // only when it is one of those two controllers, and a minor power when
                        // neither controller is at war with it.
                        if (Game.M.country[Game.M.map[node.x, node.y].control].IsMajorPower())
                        {
                            if (!Game.M.country[Game.M.map[node.x, node.y].control].IsNeutral())
                            {
                                if (Game.M.country[playerTurn].politics.alliance == Game.M.country[Game.M.map[node.x, node.y].control].politics.alliance)
                                {
                                    validHex = true;
                                }
                                if (Game.M.country[playerTarget].politics.alliance == Game.M.country[Game.M.map[node.x, node.y].control].politics.alliance)
                                {
                                    validHex = true;
                                }
                            }
                            else
                            {
                                validHex = Game.M.map[node.x, node.y].control == playerTurn || Game.M.map[node.x, node.y].control == playerTarget;
                            }
                        }
                        else //minor powers only valid for path when not at war
                        {
                            validHex = (!Game.M.country[playerTurn].politics.atWar[Game.M.map[node.x, node.y].control]) &&
                                        (!Game.M.country[playerTarget].politics.atWar[Game.M.map[node.x, node.y].control]);
                        }

                        // Transport test: entering rail needs a land connection and rail or a port
                        // on the current hex; a port is entered from connected rail or from
                        // convoy; any other hex must be convoy, entered from convoy, or from a
                        // port unless the convoy hex has blizzard.
                        if (validHex)
                        {
                            validHex = false;

                            if (Game.M.map[node.x, node.y].IsUndamagedRail() &&
                                Hex.AreTilesLandConnected(current.position, node))
                            {
                                validHex = (Game.M.map[current.position.x, current.position.y].IsUndamagedRail() ||
                                            Game.M.map[current.position.x, current.position.y].IsPort());
                            }
                            else if (Game.M.map[node.x, node.y].IsPort())
                            {
                                validHex = (Game.M.map[current.position.x, current.position.y].IsUndamagedRail() && Hex.AreTilesLandConnected(current.position, node)) ||
                                            Game.M.map[current.position.x, current.position.y].IsConvoy();
                            }
                            else
                            {
                                validHex = Game.M.map[node.x, node.y].IsConvoy() &&
                                            (Game.M.map[current.position.x, current.position.y].IsConvoy() ||
                                            (Game.M.map[current.position.x, current.position.y].IsPort() && !(Game.M.map[node.x, node.y].weather.Condition == Weather.Blizzard)));
                            }
                        }
                    }
                }

                if (validHex &&
                    hexInfo[node.x, node.y].listLookup == unknownP)
                                                 {
                    child.position = node;
                    child.P.x = current.position.x;
                    child.P.y = current.position.y;
                    child.position.g = 0;
                    loopThru = child;
                    while (loopThru.startHex == false)
                    {
                        child.position.g ++ ;
                        loopThru = hexInfo[loopThru.P.x, loopThru.P.y];
                    }
                    child.h = Hex.EucDistance(child.position.x, child.position.y, endX, endY);
                    child.f = child.position.g + child.h;
                    hexInfo[child.position.x, child.position.y] = child;
                    hexInfo[child.position.x, child.position.y].listLookup = openP;
                    unfound.Add(child);
                }
            }
            if (unfound.Count == 0)
            {
                break;
            }

            unfound.Sort(delegate (Hex.AstarInfo p1, AstarInfo p2)
            { return p1.f.CompareTo(p2.f); });
        }

        if (!Hex.IsXYEqual(current.position, endX, endY))
        {
            return path;
        }

        // The end is copied with g 0, while earlier hexes keep their step counts.
        pathTemp.x = current.position.x;
        pathTemp.y = current.position.y;
        pathTemp.g = 0;
        path.Add(pathTemp);

        while (current.startHex == false)
        {
            for (int i = 0; i < found.Count; i++)
            {
                if (found[i].position.x == current.P.x)
                {
                    if (found[i].position.y == current.P.y)
                    {
                        path.Add(found[i].position);
                        current = found[i];
                    }
                }
            }
        }
        path.Reverse();

        // Once a convoy hex reports its route off, the flag stays false and later hexes are not
        // asked.
        foreach (Hex.MapXY node1 in path)
		{
            if (IsConvoyRouteOnCheck && Game.M.map[node1.x, node1.y].IsConvoy())
		    {
                IsConvoyRouteOnCheck = Game.M.country[Game.M.country[playerTarget].Controller].IsRouteOn(Game.M.map[node1.x, node1.y].ConvoyRouteID);
            }
        }

        return path;
    }

    /// <summary>
    /// Written only by AStarProductionLandSea and holds the outcome of its most recent call.
    /// </summary>
    public static bool IsConvoyRouteOnCheck = false;

    /// <summary>
    /// Counts the steps along an unconstrained A* route from the start to the end. Example:
    /// adjacent hexes give 1, start equal to end gives 0.
    /// </summary>
    public static int AstarNodeDistance(int startX,
                                        int startY,
                                        int endX,
                                        int endY)
    {
        Hex.MapXY node = new Hex.MapXY();

        List<Hex.AstarInfo> found = new List<Hex.AstarInfo>();
        List<Hex.AstarInfo> unfound = new List<Hex.AstarInfo>();
        Hex.AstarInfo current = new Hex.AstarInfo();
        Hex.AstarInfo child = new Hex.AstarInfo();
        Hex.AstarInfo loopThru = new Hex.AstarInfo();

        Hex.AstarInfo[,] hexInfo = new Hex.AstarInfo[Game.M.mapWidth, Game.M.mapHeight];

        current.position.x = startX;
        current.position.y = startY;
        current.position.g = 0;
        current.h = EucDistance(startX, startY, endX, endY);
        current.f = 0;
        current.P = Null;
        current.startHex = true;

        hexInfo[current.position.x, current.position.y] = current;       
        hexInfo[current.position.x, current.position.y].listLookup = openP;
        unfound.Add(current);

        while (current.h != 0)
        {
            current = unfound[0];
            hexInfo[unfound[0].position.x, unfound[0].position.y].listLookup = closedP;
            unfound.RemoveAt(0);
            found.Add(current);

            for (int i = 1; i < 7; i++)
            {
                node = Hex.AdjacentNodeFinder(i, current.position.x, current.position.y);
                if (hexInfo[node.x, node.y].listLookup == unknownP)
                {
                    child.position = node;
                    child.P.x = current.position.x;
                    child.P.y = current.position.y;
                    child.position.g = 0;
                    loopThru = child;
                    while (loopThru.startHex == false)
                    {
                        child.position.g ++ ;
                        loopThru = hexInfo[loopThru.P.x, loopThru.P.y];
                    }
                    child.h = Hex.EucDistance(child.position.x, child.position.y, endX, endY);
                    child.f = child.position.g + child.h;
                    hexInfo[child.position.x, child.position.y] = child;
                    hexInfo[child.position.x, child.position.y].listLookup = openP;
                    unfound.Add(child);
                }
            }
            if (unfound.Count == 0)
            {
                break;
            }

            unfound.Sort(delegate (Hex.AstarInfo p1, AstarInfo p2)
            { return p1.f.CompareTo(p2.f); });
        }

        int distance = 0;

        // The final record is appended again; the count below is unaffected, since each hop moves
        // current to its parent once.
        found.Add(current);

        // distance counts parent hops from the last dequeued hex back to the start.
        while (current.startHex == false)
        {
            for (int i = 0; i < found.Count; i++)
            {
                if (found[i].position.x == current.P.x)
                {
                    if (found[i].position.y == current.P.y)
                    {
                        current = found[i];
                        distance += 1;
                    }
                }
            }
        }
        return distance;
    }

    /// <summary>
    /// Step-counted A* along undamaged rail at maximum supply under control friendly to the start's
    /// controller, after checking that the end is land on the start's land mass. Returns start to
    /// end inclusive with the end's g set to 0, or empty when no such route exists.
    /// </summary>
    public static List<Hex.MapXY> AStarLandRail(int startX,
                                                int startY,
                                                int endX,
                                                int endY)
    {
        List<Hex.MapXY> path = new List<Hex.MapXY>();

        if (!Game.M.map[endX, endY].IsLand() ||
            Game.M.map[startX, startY].landMass != Game.M.map[endX, endY].landMass
           )
        {
            return path;
        }

        Hex.MapXY node = new Hex.MapXY();
        Hex.MapXY pathTemp = new Hex.MapXY();
        List<Hex.AstarInfo> found = new List<Hex.AstarInfo>();
        List<Hex.AstarInfo> unfound = new List<Hex.AstarInfo>();
        Hex.AstarInfo current = new Hex.AstarInfo();
        Hex.AstarInfo child = new Hex.AstarInfo();
        Hex.AstarInfo loopThru = new Hex.AstarInfo();

        Hex.AstarInfo[,] hexInfo = new Hex.AstarInfo[Game.M.mapWidth, Game.M.mapHeight];

        current.position.x = startX;
        current.position.y = startY;
        current.position.g = 0;
        current.h = EucDistance(startX, startY, endX, endY);
        current.f = 0;
        current.P = none;
        current.startHex = true;

        hexInfo[current.position.x, current.position.y] = current;

        hexInfo[current.position.x, current.position.y].listLookup = openP;
        unfound.Add(current);

        while (current.h != 0)
        {
            current = unfound[0];
            hexInfo[unfound[0].position.x, unfound[0].position.y].listLookup = closedP;
            unfound.RemoveAt(0);
            found.Add(current);

            for (int i = 1; i < 7; i++)
            {
                node = Hex.AdjacentNodeFinder(i, current.position.x, current.position.y);

                // The end hex must meet the same rail tests, so an end off the rail net is never
                // reached.
                if (Game.M.map[node.x,node.y].IsUndamagedRail() &&
                    Game.M.map[node.x, node.y].supply.IsMaxSupplied() &&
                    Game.M.map[node.x, node.y].IsFriendlyControl(Game.M.map[startX, startY].control) &&
                    hexInfo[node.x, node.y].listLookup == unknownP)
                {
                    child.position = node;
                    child.P = current.position;
                    child.position.g = 0;
                    loopThru = child;
                    while (loopThru.startHex == false)
                    {
                        child.position.g ++ ;
                        loopThru = hexInfo[loopThru.P.x, loopThru.P.y];
                    }
                    child.h = Hex.EucDistance(child.position.x, child.position.y, endX, endY);
                    child.f = child.position.g + child.h;
                    hexInfo[child.position.x, child.position.y] = child;
                    hexInfo[child.position.x, child.position.y].listLookup = openP;
                    unfound.Add(child);
                }
            }
            if (unfound.Count == 0)
            {
                break;
            }

            unfound.Sort(delegate (Hex.AstarInfo p1, AstarInfo p2)
            { return p1.f.CompareTo(p2.f); });
        }

        // The end position is copied and its g cleared before the reached test and before it is
        // added.
        pathTemp = current.position;
        pathTemp.g = 0;
        if (!Hex.IsXYEqual(pathTemp, endX, endY))
        {
            return path;
        }

        path.Add(pathTemp);

        while (current.startHex == false)
        {
            for (int i = 0; i < found.Count; i++)
            {
                if (found[i].position.x == current.P.x)
                {
                    if (found[i].position.y == current.P.y)
                    {
                        path.Add(found[i].position);
                        current = found[i];
                    }
                }
            }
        }
        path.Reverse();
        return path;
    }

    /// <summary>
    /// Unconstrained A* from start to end, returned start first with the last hex's g set to 0. The
    /// path ends at whichever hex was dequeued last, which is the end whenever the loop stopped on
    /// it.
    /// </summary>
    public static List<Hex.MapXY> NodePath(int startX, int startY, int endX, int endY)
    {
        Hex.MapXY node = new Hex.MapXY();
        Hex.MapXY pathTemp = new Hex.MapXY();

        List<Hex.MapXY> path = new List<Hex.MapXY>();
        List<Hex.AstarInfo> found = new List<Hex.AstarInfo>();
        List<Hex.AstarInfo> unfound = new List<Hex.AstarInfo>();
        Hex.AstarInfo current = new Hex.AstarInfo();
        Hex.AstarInfo child = new Hex.AstarInfo();
        Hex.AstarInfo loopThru = new Hex.AstarInfo();

        Hex.AstarInfo[,] hexInfo = new Hex.AstarInfo[Game.M.mapWidth, Game.M.mapHeight];

        current.position.x = startX;
        current.position.y = startY;
        current.position.g = 0;
        current.h = EucDistance(startX, startY, endX, endY);
        current.f = 0;
        current.P = Null;
        current.startHex = true;

        hexInfo[current.position.x, current.position.y] = current;

        hexInfo[current.position.x, current.position.y].listLookup = openP;
        unfound.Add(current);

        while (current.h != 0)
        {
            current = unfound[0];
            hexInfo[unfound[0].position.x, unfound[0].position.y].listLookup = closedP;
            unfound.RemoveAt(0);
            found.Add(current);

            for (int i = 1; i < 7; i++)
            {
                node = Hex.AdjacentNodeFinder(i, current.position.x, current.position.y);

                if (hexInfo[node.x, node.y].listLookup == unknownP)
                {
                    child.position = node;
                    child.P.x = current.position.x;
                    child.P.y = current.position.y;
                    child.position.g = 0;
                    loopThru = child;

                    while (loopThru.startHex == false)
                    {
                        child.position.g ++ ;
                        loopThru = hexInfo[loopThru.P.x, loopThru.P.y];
                    }
                    child.h = Hex.EucDistance(child.position.x, child.position.y, endX, endY);
                    child.f = child.position.g + child.h;
                    hexInfo[child.position.x, child.position.y] = child;
                    hexInfo[child.position.x, child.position.y].listLookup = openP;
                    unfound.Add(child);
                }
            }
            if (unfound.Count == 0)
            {
                break;
            }

            unfound.Sort(delegate (Hex.AstarInfo p1, AstarInfo p2)
            { return p1.f.CompareTo(p2.f); });
        }
        pathTemp = current.position;
        pathTemp.g = 0;
        path.Add(pathTemp);
        while (current.startHex == false)
        {
            for (int i = 0; i < found.Count; i++)
            {
                if (found[i].position.x == current.P.x)
                {
                    if (found[i].position.y == current.P.y)
                    {
                        path.Add(found[i].position);
                        current = found[i];
                    }
                }
            }
        }
        path.Reverse();
        return path;
    }

    /// <summary>
    /// Extra move cost for tanks only: 0 on undamaged rail or road, Game.M.AFVUrbanMovePenalty on
    /// rugged hexes, otherwise 0.
    /// </summary>
    public static int AFVMoveCost(int x, int y, bool isTank)
    {
        if (!isTank)
        {
            return 0;
        }

        if(Game.M.map[x,y].IsUndamagedRailOrRoad())
        {
            return 0;
        }

        if (Game.M.map[x, y].IsRugged())
        {
            return Game.M.AFVUrbanMovePenalty;
        }
        return 0;
    }

    /// <summary>
    /// Same penalty as AFVMoveCost without the tank flag, so the supply spreading in
    /// LandAndPortSupplyCalc always pays it off road on rugged hexes.
    /// </summary>
    private static int SupplyMotorizedMoveCost(int x, int y)
    {
        if (Game.M.map[x, y].IsUndamagedRailOrRoad())
        {
            return 0;
        }

        if (Game.M.map[x, y].IsRugged())
        {
            return Game.M.AFVUrbanMovePenalty;
        }

        return 0;
    }

    /// <summary>
    /// Entry cost of a hex: road or rail replaces the terrain cost with 1, then weather and ZoC
    /// costs are added. Example: terrain cost 3, weather 1, ZoC 0 costs 4 off road and 2 on a road.
    /// </summary>
    public static int TerrainWeatherZoCMoveCalc(int x, int y)
    {      
        if (Game.M.map[x, y].IsRoad() || Game.M.map[x, y].IsRail())
        {
            return 1 + Game.M.map[x, y].weather.MoveCost() + Game.M.map[x, y].ZoCCost();
        }
        else
        {
            return Game.M.terrainMoveCost[Game.M.map[x, y].terrain] + Game.M.map[x, y].weather.MoveCost() + Game.M.map[x, y].ZoCCost();
        }
    }

    /// <summary>
    /// Ignores roads and rail: always terrain plus weather plus ZoC.
    /// </summary>
    public static int TerrainWeatherZoCMoveCalcNoRoad(int x, int y)
    {
        return Game.M.terrainMoveCost[Game.M.map[x, y].terrain] + Game.M.map[x, y].weather.MoveCost() + Game.M.map[x, y].ZoCCost();
    }
    /// <summary>
    /// Road or rail gives a flat 1 with no weather cost; elsewhere terrain plus weather, and ZoC is
    /// never added.
    /// </summary>
    public static int TerrainWeatherMoveCalc(int x, int y)
    {
        if (Game.M.map[x, y].IsRoad() || Game.M.map[x, y].IsRail())
        {
            return 1;
        }
        else
        {
            return Game.M.terrainMoveCost[Game.M.map[x, y].terrain] + Game.M.map[x, y].weather.MoveCost();
        }
    }

    /// <summary>
    /// Compares only the terrain's base cost with Game.M.impassable; weather, roads and ZoC do not
    /// matter.
    /// </summary>
    public static bool TerrainImpassable(int x, int y)
    {
        return (Game.M.terrainMoveCost[Game.M.map[x, y].terrain] == Game.M.impassable);
    }

    /// <summary>
    /// Distance between hex centres in world units from Game.M.hexMap, used as the A* heuristic; it
    /// is 0 only for hexes sharing a position.
    /// </summary>
    public static float EucDistance(int sX, int sY, int eX, int eY)
    {
        float startXHex = Game.M.hexMap[sX, sY].xPosition;
        float startYHex = Game.M.hexMap[sX, sY].yPosition;
        float endXHex = Game.M.hexMap[eX, eY].xPosition;
        float endYHex = Game.M.hexMap[eX, eY].yPosition;
        float term1 = (endXHex - startXHex) * (endXHex - startXHex);
        float term2 = (endYHex - startYHex) * (endYHex - startYHex);
        return (Mathf.Sqrt(term1 + term2));
    }


    /// <summary>
    /// Same centre-to-centre distance with the end given as a MapXY; its g is ignored.
    /// </summary>
    public static float EucDistance(int sX, int sY, Hex.MapXY end)
    {
        float startXHex = Game.M.hexMap[sX, sY].xPosition;
        float startYHex = Game.M.hexMap[sX, sY].yPosition;

        float endXHex = Game.M.hexMap[end.x, end.y].xPosition;
        float endYHex = Game.M.hexMap[end.x, end.y].yPosition;
        float term1 = (endXHex - startXHex) * (endXHex - startXHex);
        float term2 = (endYHex - startYHex) * (endYHex - startYHex);
        return (Mathf.Sqrt(term1 + term2));
    }

    /// <summary>
    /// True when the centres are closer than Euc_1 (0.95 units), which also holds for a hex and
    /// itself.
    /// </summary>
    public static bool EucDistance1(int sX, int sY, int eX, int eY)
    {
        float startXHex = Game.M.hexMap[sX, sY].xPosition;
        float startYHex = Game.M.hexMap[sX, sY].yPosition;
        float endXHex = Game.M.hexMap[eX, eY].xPosition;
        float endYHex = Game.M.hexMap[eX, eY].yPosition;
        float term1 = (endXHex - startXHex) * (endXHex - startXHex);
        float term2 = (endYHex - startYHex) * (endYHex - startYHex);
        return (Mathf.Sqrt(term1 + term2) < Euc_1);
    }

    /// <summary>
    /// MapXY overload of the same Euc_1 test.
    /// </summary>
    public static bool EucDistance1(int sX, int sY, Hex.MapXY end)
    {
        float startXHex = Game.M.hexMap[sX, sY].xPosition;
        float startYHex = Game.M.hexMap[sX, sY].yPosition;
        float endXHex = Game.M.hexMap[end.x, end.y].xPosition;
        float endYHex = Game.M.hexMap[end.x, end.y].yPosition;
        float term1 = (endXHex - startXHex) * (endXHex - startXHex);
        float term2 = (endYHex - startYHex) * (endYHex - startYHex);
        return (Mathf.Sqrt(term1 + term2) < Euc_1);
    }


    public static float HexDistance(int sx, int sy, int ex, int ey)
    {
        int hexDX = Math.Abs(sx - ex);
        // Step distance on the offset grid. The row is shifted by half the column to give axial
        // coordinates, and the distance is half the sum of the three axial differences. For
        // example, from (0,0) to (3,4) this gives 6, and (0,0) to (4,1) gives 4. The result is an
        // int returned as float.
        return (hexDX + Math.Abs((ey - ex / 2) - (sy - sx / 2)) + Math.Abs((ey - ex / 2) - (sy - sx / 2) + ex - sx)) / 2;
    }

    public static float HexDistance(int sx, int sy, Hex.MapXY e)
    {
        return HexDistance(sx, sy, e.x, e.y);
    }

    public static float HexDistance(Hex.MapXY s, Hex.MapXY e)
    {
        return HexDistance(s.x, s.y, e.x, e.y);
    }

    /// <summary>
    /// Straight-line distance on raw grid indices, ignoring the hex offset: (0,0) to (3,4) gives 5.
    /// </summary>
    public static float PathDistance(int sx, int sy, int ex, int ey)
    {
        int xVar = (ex - sx) * (ex - sx);
        int yVar = (ey - sy) * (ey - sy);
        return (Mathf.Sqrt(xVar + yVar));
    }

    /// <summary>
    /// True when a and b are nearly the same distance from e, differing by less than Euc_NonMove:
    /// distances 3.0 and 3.4 give true, 3.0 and 3.6 give false.
    /// </summary>
    public static bool NonMoveCheck(int aX, int aY,int bX, int bY,int eX, int eY)
    {
        float aDistance = Hex.EucDistance(aX, aY, eX, eY);
        float bDistance = Hex.EucDistance(bX, bY, eX, eY);
        return (Mathf.Abs(aDistance - bDistance) < Euc_NonMove);
    }

    /// <summary>
    /// True at the first neighbour holding non-phasing enemy land whose KindSize() exceeds 5.
    /// </summary>
    public static bool AdjacentLandZocCalc(int x, int y)
    {
        Hex.MapXY n = new Hex.MapXY();
        for (int i = 1; i < 7; i++)
        {
            n = Hex.AdjacentNodeFinder(i, x, y);

            if (Game.M.map[n.x, n.y].HasNonPhasingEnemyLand() &&
                Game.M.map[n.x,n.y].land.KindSize() > 5)
            {
                    return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Only a hex under non-phasing enemy control and not supplied can return true, which it does
    /// as soon as one neighbour holds non-phasing enemy land.
    /// </summary>
    public static bool AdjacentLandSupplyCreepCalc(int x, int y)
    {
        if (Game.M.map[x,y].IsNonPhasingEnemyControl())
        {            
            Hex.MapXY n = new Hex.MapXY();

            if (Game.M.map[x, y].supply.IsSupplied())
            {
                return false;
            }

            for (int i = 1; i < 7; i++)
            {
                n = Hex.AdjacentNodeFinder(i, x, y);

                if (Game.M.map[n.x, n.y].HasNonPhasingEnemyLand())
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Checks all six neighbours for naval units hostile to player; any one makes it true.
    /// </summary>
    public static bool AdjacentSeaZocCalc(int x, int y, int player)
    {
        bool retVal = false;
        Hex.MapXY n = new Hex.MapXY();
        for (int i = 1; i < 7; i++)
        {
            n = Hex.AdjacentNodeFinder(i, x, y);
            if (Game.M.map[n.x, n.y].HasEnemyNaval(player))
            {
                retVal = true;
            }
        }
        return retVal;
    }

    /// <summary>
    /// uses static hexMove[,,] matrix to find adjacent hexes in all 6 directions to X,Y
    /// </summary>
    public static bool HasEnemyUnitsNextToHex(int x, int y,int player)
    {
        bool retVal = false; ;
        // Neighbours are gathered into the array first, then tested in direction order, returning
        // at the first holding enemy land.
        Hex.MapXY[] n = new Hex.MapXY[6];

        for (int i = 1; i < 7; i++)
        {
            n[i - 1] = Hex.AdjacentNodeFinder(i, x, y);
        }

        for (int i = 0; i < n.Length; i++)
        {
            if (Game.M.map[n[i].x, n[i].y].HasEnemyLand(player))
            {
                retVal = true;
                return retVal;
            }
        }

        return retVal;
    }

    /// <summary>
    /// Checks a player placement of unit at (x, y), reporting refusals through MessageManager. The
    /// hex must be passable, friendly and owned by the unit's owner; a land or air unit then needs
    /// a suitable empty hex among the hex and its six neighbours, and a unit of branch 1 needs a
    /// major port that is empty or already holds the owner's fleet.
    /// </summary>
    public static bool CanPlaceUnit(int x, int y, Unit unit)
    {
        //is hex valid location
        if (Game.M.terrainMoveCost[Game.M.map[x, y].terrain] == Game.M.impassable || !Game.M.map[x, y].IsFriendlyControl(unit.owner))
        {
            MessageManager.SendGUIMessage("Impassible hex, can't place unit");
            return false;
        }

        //is hex in owner player land
        if (Game.M.map[x, y].owner != unit.owner || !Game.M.map[x, y].IsFriendlyControl(unit.owner))
        {
            MessageManager.SendGUIMessage("Place new units on or next to a valid supply source in home country");
            return false;
        }

        if (unit.IsLandBranch() && Game.M.map[x, y].IsLand())
        {
            //check empty land hex
            Hex.MapXY n = new Hex.MapXY();
            // Direction 0 is the hex itself, so this loop tests seven hexes, centre first.
            for (int i = 0; i < 7; i++)
            {
                n = Hex.AdjacentNodeFinder(i, x, y);

                if (Game.M.map[n.x, n.y].IsSameLandMass(x, y) &&
                    Game.M.map[n.x, n.y].owner == unit.owner &&
                    Game.M.map[n.x, n.y].IsFriendlyControl(unit.owner)  &&
                    Game.M.map[n.x, n.y].IsLand() &&
                    Game.M.map[n.x, n.y].HasEmptyLand)
                {
                    return true;
                }
            }
        }

        //check empty air hex          
        if (unit.IsAirBranch() && Game.M.map[x, y].IsLand())
        {
            Hex.MapXY n = new Hex.MapXY();
            // Seven hexes again, centre first; an empty valid airfield on the same land mass,
            // owned and friendly, is enough.
            for (int i = 0; i < 7; i++)
            {
                n = Hex.AdjacentNodeFinder(i, x, y);
                
                if (Game.M.map[n.x, n.y].IsValidAirField() &&
                    Game.M.map[n.x, n.y].IsSameLandMass(x, y) &&
                    Game.M.map[n.x, n.y].owner == unit.owner &&
                    Game.M.map[n.x, n.y].IsFriendlyControl(unit.owner) &&
                    Game.M.map[n.x, n.y].IsLand() &&
                    Game.M.map[n.x, n.y].HasEmptyAir)
                {
                    return true;
                }
            }
        }

        //if naval is major port and not contested
        if (Game.M.kind.Branch[unit.kind] == 1)
        {
            //test naval can be built on city
            if (!Game.M.map[x, y].IsMajorPort())
            {
                MessageManager.SendGUIMessage("Place new naval units in a major port in their home country");
                return false;
            }

            // An empty naval group accepts any owner; otherwise the fleet there must belong to the
            // unit's owner.
            if (Game.M.map[x, y].naval.IsEmpty)
            {
                return true;
            }

            if (unit.owner == Game.M.map[x, y].naval.owner())
            {
                return true;
            }
        }

        // Reached when no branch test passed, including a land or air unit with no free hex
        // nearby.
        MessageManager.SendGUIMessage("Place new units on or next to a valid supply source in home country");
        return false;
    }

    /// <summary>
    /// Returns a placement hex for an AI unit, or Null. Land and air units need (x, y) to be a
    /// supply source or the owner's capital; land prefers an empty rail hex among the seven, air
    /// needs an empty airfield, and naval units use (x, y) when it is a major port in primary
    /// supply above level 0 or the owner is neutral.
    /// </summary>
    public static Hex.MapXY CanPlaceUnitAI(int x, int y, Unit unit)
    {
        if (Game.M.map[x, y].owner != unit.owner || !Game.M.map[x, y].IsFriendlyControl(unit.owner))
        {
            return Null;
        }

        if (unit.IsLandBranch() )
        {
            //have to isSupplySource or IsCapitol
            if (!Game.M.map[x, y].IsSupplySource() && !Game.M.map[x, y].IsMyCapitol(unit.owner))
            {
                return Null;
            }

            Hex.MapXY n = new Hex.MapXY();

            // First pass, centre included via direction 0, accepts only rail hexes; the second
            // pass below accepts any empty owned land on the same mass.
            for (int i = 0; i < 7; i++)
            {
                n = Hex.AdjacentNodeFinder(i, x, y);

                if (Game.M.map[n.x, n.y].IsSameLandMass(x, y) &&
                    Game.M.map[n.x, n.y].owner == unit.owner &&
                    Game.M.map[n.x, n.y].IsFriendlyControl(unit.owner) &&
                    Game.M.map[n.x, n.y].IsLand() &&
                    Game.M.map[n.x, n.y].IsRail() &&
                    Game.M.map[n.x, n.y].HasEmptyLand)
                {
                    return n;
                }
            }

            for (int i = 0; i < 7; i++)
            {
                n = Hex.AdjacentNodeFinder(i, x, y);

                if (Game.M.map[n.x, n.y].IsSameLandMass(x, y) &&
                    Game.M.map[n.x, n.y].owner == unit.owner &&
                    Game.M.map[n.x, n.y].IsFriendlyControl(unit.owner) &&
                    Game.M.map[n.x, n.y].IsLand() &&
                    Game.M.map[n.x, n.y].HasEmptyLand)
                {
                    return n;
                }
            }
        }

        if (unit.IsAirBranch())
        {
            //have to isSupplySource or IsCapitol
            if (!Game.M.map[x, y].IsSupplySource() && !Game.M.map[x, y].IsMyCapitol(unit.owner))
            {
                return Null;
            }

            Hex.MapXY n = new Hex.MapXY();

            for (int i = 0; i < 7; i++)
            {
                n = Hex.AdjacentNodeFinder(i, x, y);

                if (Game.M.map[n.x, n.y].IsValidAirField() &&
                    Game.M.map[n.x, n.y].IsSameLandMass(x, y) &&
                    Game.M.map[n.x, n.y].owner == unit.owner &&
                    Game.M.map[n.x, n.y].IsFriendlyControl(unit.owner) &&
                    Game.M.map[n.x, n.y].IsLand() &&
                    Game.M.map[n.x, n.y].HasEmptyAir)
                {
                    return n;
                }
            }
        }
        if (unit.IsNavalBranch() && Game.M.map[x, y].IsMajorPort())
        {
            // A neutral owner skips the supply requirement.
            if (Game.M.map[x, y].supply.IsInPrimarySupplyAndLevelAbove0() || Game.M.country[unit.owner].IsNeutral())
            {
                return ConvertMapXY(x, y);
            }            
        }

        return Null;
    }

    /// <summary>
    /// Returns the first acceptable hex among the centre and its six neighbours, or Null. Branch 1
    /// is placed on the centre only, when it is a friendly port; branch 2 needs empty land and
    /// branch 3 an empty valid airfield on land, each under friendly control.
    /// </summary>
    public static Hex.MapXY CanPlaceUnitEventsAndAI(int x, int y, Unit unit)
    {
        List<Hex.MapXY> area = Get7HexArea(x, y);

        if (Game.M.map[x, y].IsFriendlyControl(unit.owner))
        {
            if (Game.M.map[x, y].IsPort())
            {
                if (Game.M.kind.Branch[unit.kind] == 1)
                {
                    return Hex.ConvertMapXY(x, y);
                }
            }
        }
       
        // Centre first, then directions 1 to 6; a hex not under the unit owner's friendly control
        // is skipped for every branch.
        foreach (Hex.MapXY node in area)
        {
            if (!Game.M.map[node.x, node.y].IsFriendlyControl(unit.owner))
            {
                continue;
            }

            if (Game.M.kind.Branch[unit.kind] == 2 &&
                Game.M.map[node.x, node.y].HasEmptyLand &&
                Game.M.map[node.x, node.y].IsLand())
            {
                return Hex.ConvertMapXY(node.x, node.y);
            }

            if (Game.M.kind.Branch[unit.kind] == 3 &&
                Game.M.map[node.x, node.y].HasEmptyAir &&
                Game.M.map[node.x, node.y].IsValidAirField() &&
                Game.M.map[node.x, node.y].HasEmptyAir &&
                Game.M.map[node.x, node.y].IsLand())             
            {
                return Hex.ConvertMapXY(node.x, node.y);
            }
        }

        return Hex.Null;
    }

    /// <summary>
    /// Editor placement check. Impassable terrain, a controller at war with player, and a neutral
    /// controller's hex owned by another country are refused with a message; then the branch
    /// decides: 3 needs an empty valid airfield, 2 accepts empty land or coast, empty water, or
    /// water whose first naval group belongs to player and is not a sub fleet, and 1 accepts any
    /// water or port. Other cases return false silently.
    /// </summary>
    public static bool CanPlaceUnitEditor(int x, int y, int branchOfUnit, int player)
    {
        if (Game.M.terrainMoveCost[Game.M.map[x, y].terrain] == Game.M.impassable)
        {
            MessageManager.SendGUIMessage("Can't place unit, terrain is impassable");
            return false;
        }

        if (Game.M.country[Game.M.map[x, y].control].politics.atWar[player])
        {
            MessageManager.SendGUIMessage("Can't place unit, at war with locations controller");
            return false;
        }

        if (Game.M.country[Game.M.map[x, y].control].IsNeutral() &&
            Game.M.map[x, y].owner != Game.M.map[x, y].control)
        {
            MessageManager.SendGUIMessage("When neutral can only place unit\nin country's controlled location");
            return false;
        }

        if (branchOfUnit == 3 &&
            Game.M.map[x, y].HasEmptyAir &&
            Game.M.map[x, y].IsValidAirField())
        {
            return true;
        }
        if (branchOfUnit == 2 &&
            Game.M.map[x, y].IsLand() &&
            Game.M.map[x, y].HasEmptyLand)
        {
            return true;
        }

        if (branchOfUnit == 2 &&
            Game.M.map[x, y].IsCoast() &&
            Game.M.map[x, y].HasEmptyLand)
        {
            return true;
        }

        if (branchOfUnit == 2 && 
            Game.M.map[x, y].IsWater() &&
            Game.M.map[x, y].naval.IsEmpty)
        {
            return true;
        }

        if (branchOfUnit == 2 &&
            Game.M.map[x, y].IsWater() &&
            Game.M.map[x, y].naval.Count > 0 &&
            !Game.M.map[x,y].naval.IsSubFleet() &&        
            Game.M.map[x, y].naval.group[0].owner == player)
        {
            return true;
        }

        if (branchOfUnit == 1)
        {
            if (Game.M.map[x, y].IsWater() || Game.M.map[x, y].IsPort())
            {
                return true;
            }
        }

        if (branchOfUnit == 1)
        {
            if (Game.M.map[x, y].IsWater() || Game.M.map[x, y].IsPort())
            {
                if (Game.M.map[x, y].naval.Count > 0 &&
                    Game.M.country[player].IsAllied(Game.M.map[x, y].naval.group[0].owner))
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Also requires that the land unit at (x1, y1) reports HasMoved false.
    /// </summary>
    public static bool CanSingleHexMoveLand(int x1, int y1, int x2, int y2)
    {
        //distance < 1.0 is a single hex move and not a partisan teleport
        return (EucDistance(x1, y1, x2, y2) < Euc_1 &&
                !Game.M.map[x1, y1].land.HasMoved());
    }

    /// <summary>
    /// used to find area wide validity
    /// </summary>
    public static bool FindHexInArea(List<Hex.MapXY> movePath, int gotoX, int gotoY)
    {
        // Lists with fewer than two entries count as no area, so a one-entry list holding only the
        // target still returns false.
        if (movePath.Count < 2)
        {
            return false;
        }

        foreach (Hex.MapXY n in movePath)
        {
            if (n.x == gotoX)
            {
                if (n.y == gotoY)
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// g is left at 0.
    /// </summary>
    public static Hex.MapXY ConvertMapXY(int x, int y)
    {
        Hex.MapXY node = new Hex.MapXY();

        node.x = x;
        node.y = y;

        return node;
    }

    public static Hex.MapXY ConvertMapXY(int x, int y, int g)
    {
        Hex.MapXY node = new Hex.MapXY();

        node.x = x;
        node.y = y;
        node.g = g;

        return node;
    }

    /// <summary>
    /// Snaps the direction from hex 1's centre to hex 2's into one of six 60-degree sectors and
    /// returns its centre angle. Example: a raw angle of 75 degrees returns 90. Exactly 180 matches
    /// no range and returns 0, and two hexes at the same position give atan2 of 0, returning -30.
    /// </summary>
    public static float Angle(int x1, int y1, int x2, int y2)
    {
        float delta_x = Game.M.hexMap[x2, y2].xPosition - Game.M.hexMap[x1, y1].xPosition;
        float delta_y = Game.M.hexMap[x2, y2].yPosition - Game.M.hexMap[x1, y1].yPosition;
        float angle = Mathf.Atan2(delta_y,delta_x) * 180 / Mathf.PI;
       
        if (angle > 0 && angle < 60)
        {
            return 30f;
        }
        if (angle >= 60 && angle < 120)
        {
            return 90f;
        }
        if (angle >= 120 && angle < 180)
        {
            return 150f;
        }
        if (angle > -60 && angle <= 0)
        {
            return -30f;
        }
        if (angle > -120 && angle <= -60)
        {
            return -90f;
        }
        if (angle > -180 && angle <= -120)
        {
            return -150f;
        }
        return 0f;
    }

    /// <summary>
    /// Sector of the mouse around the hex centre, numbered clockwise from 1 for the sector centred
    /// on positive y (60 to 120 degrees) round to 6 for 120 to 180; exactly 180 returns 0.
    /// </summary>
    public static int Slice6(int x, int y)
    {
        float delta_x = Mouse.WorldX - Game.M.hexMap[x, y].xPosition;
        float delta_y = Mouse.WorldY - Game.M.hexMap[x, y].yPosition;
        float angle = Mathf.Atan2(delta_y, delta_x) * 180 / Mathf.PI;
        
        if (angle > 0 && angle < 60)
        {
            return 2; 
        }
        if (angle >= 60 && angle < 120)
        {
            return 1; 
        }
        if (angle >= 120 && angle < 180)
        {
            return 6; 
        }
        if (angle > -60 && angle <= 0)
        {
            return 3; 
        }
        if (angle > -120 && angle <= -60)
        {
            return 4; 
        }
        if (angle > -180 && angle <= -120)
        {
            return 5;
        }
        return 0;
    }
    /// <summary>
    /// Quadrant of the mouse: 1 for positive x and y, 2 for positive x and negative y, 3 for both
    /// negative, 4 for negative x and positive y; exactly -90 counts as 2 and 180 as 4.
    /// </summary>
    public static int Slice4(int x, int y)
    {
        float delta_x = Mouse.WorldX - Game.M.hexMap[x, y].xPosition;
        float delta_y = Mouse.WorldY - Game.M.hexMap[x, y].yPosition;
        float angle = Mathf.Atan2(delta_y, delta_x) * 180 / Mathf.PI;
        if (angle >= 0 && angle < 90)
        {
            return 1;
        }
        if (angle >= -90 && angle < 0)
        {
            return 2;
        }
        if (angle < -90 && angle > -180)
        {
            return 3;
        }
        if (angle >= 90 && angle <= 180)
        {
            return 4;
        }

        return 0;
    }
    /// <summary>
    /// 1 when the mouse is strictly on the positive-x side of the hex centre (angle between -90 and
    /// 90), else 0, including straight above or below.
    /// </summary>
    public static int Slice2(int x, int y)
    {
        float delta_x = Mouse.WorldX - Game.M.hexMap[x, y].xPosition;
        float delta_y = Mouse.WorldY - Game.M.hexMap[x, y].yPosition;
        float angle = Mathf.Atan2(delta_y, delta_x) * 180 / Mathf.PI;
        if (angle < 90 && angle > -90)
        {
            return 1;
        }
        return 0;
    }

    /// <summary>
    /// used to make generic null Hex.MapXY().
    /// </summary>
    public static Hex.MapXY MapXYNone()
    {
        return ConvertMapXY(-1, -1, 0);
    }

    /// <summary>
    /// Drops hexes from the end of the path while the last one lies beyond the fleet's MaxMove in
    /// g, holds a navy on an active mission, or holds naval units hostile to the fleet's owner at
    /// (x, y); stops at the first hex that passes, so earlier hexes are not checked. Example: g
    /// values 0, 1, 2, 3 with MaxMove 2 and nothing else in the way leave 0, 1, 2.
    /// </summary>
    public static List<Hex.MapXY> TruncateNavalPathToLongOrNavyHasGOrEnemy(List<Hex.MapXY> path, int x, int y)
    {
        for (int i = path.Count - 1; i > -1; i--)
        {
            if (path[i].g > Game.M.map[x, y].naval.MaxMove || 
                Game.M.map[path[i].x, path[i].y].naval.IsOnActiveMissionG ||
                Game.M.map[path[i].x, path[i].y].HasEnemyNaval(Game.M.map[x, y].naval.owner()))
            {
                path.RemoveAt(i);
            }
            else
            {
                return path;
            }
        }
        return path;
    }

    /// <summary>
    /// Drops trailing hexes that have any neighbour other than open sea, stopping at the first hex
    /// surrounded by open sea; an all-coastal path becomes empty.
    /// </summary>
    public static List<Hex.MapXY> TruncateNavalPathCoastalForSubs(List<Hex.MapXY> path, int x, int y)
    {
        for (int i = path.Count - 1; i > -1; i--)
        {
            List<Hex.MapXY> list = Hex.Get6HexArea(path[i].x,path[i].y);
            
            bool valid = true;
            
            foreach (Hex.MapXY node in list)
            {
                if (!Game.M.map[node.x, node.y].IsOpenSea())
                {
                    valid = false;
                    break;
                }
            }

            if (!valid)
            {
                path.RemoveAt(i);
            }
            else
            {
                return path;
            }
        }
        return path;
    }

    /// <summary>
    /// Applies the same three trailing tests as TruncateNavalPathToLongOrNavyHasGOrEnemy, stopping
    /// at the first hex from the end that passes.
    /// </summary>
    public static List<Hex.MapXY> TruncateNavalPathToLongOrNavyHasGOrEnemyOrNextToCoast(List<Hex.MapXY> path, int x, int y)
    {
        for (int i = path.Count - 1; i > -1; i--)
        {
            if (path[i].g > Game.M.map[x, y].naval.MaxMove ||
                Game.M.map[path[i].x, path[i].y].naval.IsOnActiveMissionG ||
                Game.M.map[path[i].x, path[i].y].HasEnemyNaval(Game.M.map[x, y].naval.owner()))
            {
                path.RemoveAt(i);
            }
            else
            {
                return path;
            }
        }
        return path;
    }

    /// <summary>
    /// Drops trailing hexes holding enemy land for player, stopping at the first that does not; an
    /// empty input returns empty.
    /// </summary>
    public static List<Hex.MapXY> TruncateEnemyLandInPath(List<Hex.MapXY> path, int player)
    {
        for (int i = path.Count - 1; i > -1; i--)
        {
            if (Game.M.map[path[i].x,path[i].y].HasEnemyLand(player))
            {
                path.RemoveAt(i);
            }
            else
            {
                return path;
            }
        }
        return path;
    }

    /// <summary>
    /// Only x is checked: any x of -1 or below is invalid, whatever y is.
    /// </summary>
    public static bool IsValidMapXY(Hex.MapXY value)
    {
        return (value.x > -1);
    }

    public static bool IsXYEqual(Hex.MapXY value, int x, int y)
    {
        return (value.x == x && value.y == y);
    }

    public static bool IsXYEqual(Hex.MapXY value, Hex.MapXY value2)
    {
        return (value.x == value2.x && value.y == value2.y);
    }

    /// <summary>
    /// Also compares g, so two records of one hex with different costs are unequal.
    /// </summary>
    public static bool IsXYGEqual(Hex.MapXY value, Hex.MapXY value2)
    {
        return (value.x == value2.x && value.y == value2.y && value.g == value2.g);
    }

    public static bool IsXYEqual(int x, int y, int x2, int y2)
    {
        return (x == x2 && y == y2);
    }
}
