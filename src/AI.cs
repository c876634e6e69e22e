/*
 * Runs one computer-controlled side's turn as a per-frame state machine. Start prepares shared
 * state, then each Update call advances the static round counter through these phases in order:
 * production and deployment, naval moves, air strikes, three land move-and-attack cycles, HQ and
 * air moves, surrenders and events. At the end it calls GameCycle.TurnCalculator and destroys its
 * own game object. FrontLineScan first lets ResetVars allocate fresh static per-hex grids and
 * objective lists, then fills them; SetOrdersForFriendlyObjective and SetFrontLineOrdersArea turn
 * those grids into front orders. Public static queries expose the grids to unit code, which
 * reports back through SetUnitFinishedMoving, the repeat-action setters and the UpdateObj methods.
 * From round 2 on, SetDelayTimer holds each step until its display time has passed, and the static
 * combat methods set that timer themselves.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using MapXY = Hex.MapXY;

/// <summary>
/// Grids, objective lists and the round counter are static, so static callers can read them through
/// the accessors and they outlive the component; per-component queues such as HQsToMove and the
/// naval queues start empty for each new instance.
/// </summary>
public class AI : MonoBehaviour
{
    /// <summary>
    /// Assigned to GUI.skin in OnGUI before the phase banner is drawn.
    /// </summary>
    public GUISkin skin;
    /// <summary>
    /// Toggled by F12 in Update; while true, OnGUI draws the AI's per-hex values and unit gather
    /// targets under the mouse.
    /// </summary>
    private static bool DebugGame = false;

    // Operation Orders
    private string[] ordersNames = new string[]
    {" -> Deploy", " -> Weak", " -> Defend", " -> Attack", " -> Assault"};

    /// <summary>
    /// Front order codes stored per hex in frontLineOrders and used as indexes into ordersNames.
    /// The tests further down rely on their numeric order: above 2 means Attack or Assault, above 1
    /// means Defend or better, above 0 means any order. A freshly allocated grid holds 0
    /// everywhere, which IsOrderIgnore treats as no order.
    /// </summary>
    private const int DeployFrontID = 0;
    private const int WeakFrontID = 1;
    private const int DefendFrontID = 2;
    private const int AttackFrontID = 3;
    private const int AssaultFrontID = 4;

    public const int InvasionID = 4;
    /// <summary>
    /// Marker g value for garrison entries in objInterceptorGarrison and objBomber. Being negative,
    /// it puts those entries first in the ascending sorts of both lists, and
    /// GetAirOrdersAirGarrisonOnly selects entries by it.
    /// </summary>
    public const int AirGarrisonG = -100;

    // Defense Ratios
    public const float Defend1HexScore = 1.5f;
    /// <summary>
    /// Scores HexCalcDefense gives hexes with defend map orders. A hex that also has a Defend1 or D
    /// garrison order ends with 1.5, because that check runs after the Defend2 one.
    /// </summary>
    public const float Defend2HexScore = 2f;
    /// <summary>
    /// Floor of the friendly-to-enemy strength ratio. At or above it an objective is ordered to
    /// Defend instead of Weak, and DefendClear and CounterAttack require FriendlyIMRatio to exceed
    /// it.
    /// </summary>
    public const float MinDefenseRatio = 0.35f;

    // Offense Ratios
    public const float MinOffenseRatio = 1.25f;
    /// <summary>
    /// Ratio from which an objective is ordered to Assault, with MinOffenseRatio (1.25) the floor
    /// for Attack. IsSafe25x also uses it as the multiple enemy influence may reach over friendly
    /// influence.
    /// </summary>
    public const float MaxOffenseRatio = 2.5f;

    // When to reinforce gather
    public const int InfantryToArmorRatioForGather = 3;

    /// <summary>
    /// Cap on friendly fighter plus bomber reach counts at a hex. HasMaxAirCover is true above 6
    /// and UnderMaxAirCover at 6 or less, and the pair selects which bomber request value a front
    /// hex receives.
    /// </summary>
    public const int MaxAirCover = 6;

    public const int MaxShortRangeLandMoveWithoutRail = 2;

    public const int InterceptStayTime = 3;
    public const int InterceptSuperiority = 1; //ratio to spot additional interceptor when defending disproportionately

    public const int MaxAirStrikeCalls = 3;
    public const int MinStrategicBombingFactor = 5;

    public const int StayAtSeaTimer = 3;

    public const int RaidTargetChance = 33;

    public const int LowHealthDefendMultiple = 3;

    public const int SupplyRaidersAmount = 3;
    public const int BomberExcessAmount = 6;

    /// <summary>
    /// Multiplier for oil held back. FrontLineScan adds each unit's oilUse times 4 to its
    /// controller's reserve, so oilUse 3 adds 12. Production resets low saved oil to four times
    /// that turn's usage.
    /// </summary>
    public const int OilReserveMultiple = 4;

    public const int UseSpecialSupplySuppressionLevelAttack = 15;
    public const int UseSpecialSupplySuppressionLevelDefend = 40;

    /// <summary>
    /// Thresholds for the fleet attack checks. FleetMayAttackEnemyFleetRange1 compares the theatre
    /// ratio with Dominating and Parity and the local score with Superior and Dominating. The
    /// long-range check uses Advantage.
    /// </summary>
    public const float FleetRatioDominating = 2f;
    public const float FleetRatioSuperior = 1.5f;
    public const float FleetRatioAdvantage = 1.2f;
    public const float FleetRatioParity = 0.9f;


    /// <summary>
    /// Above this many enemy bomber reach counts at the target hex, the fewEnemyBombers test in
    /// both fleet attack checks fails, whatever the fleet's size.
    /// </summary>
    public const int MaxAcceptableEnemyBombers = 2;
    public const int MinAirSuperiorityEffToFly = 50;
    public const int MaxCapitalShipPerFleet = 5;

    public const float FleetRatioLargeCheck = 1.95f;
    public const float FleetRatioParityCheck = 2f;
    public const float FleetRatioInferiorCheck = 3f;

    public const int PatrolSmall = 2;
    public const int PatrolMedium = 4;
    public const int PatrolLarge = 6;

    /// <summary>
    /// Extra weights NavalAttackFleetValue adds per carrier, land-unit and battleship group, on top
    /// of one point per ship, when BombNaval ranks targets.
    /// </summary>
    public const int CVTargetValue = 5;
    public const int TRTargetValue = 6;
    public const int BBTargetValue = 2;

    /// <summary>
    /// FindActionLandUnits puts a unit in the first, priority batch when its suppression is above
    /// 60 on a hex ordered Defend or better.
    /// </summary>
    public const int SuppressionToRetreat = 60;
    public const int SuppressionToAttack = 40;


    // GameCycle
    public const int MoveNavalRetreat = 1;
    public const int DestroyNaval = 6;
    public const int DestroyAir = 8;
    public const int DestroyLand = 12;
    public const int RetreatLand = 13;
    public const int StrategicMove = 14;
    public const int Transport = 53;
    public const int Raid = 54;
    public const int AdvanceAfterCombat = 97;
    public const int ExecuteOrders = 98;
    public const int ExecuteAttack = 99;
    public const int PBEMReplay = 100;


    // MoveList
    private static Hex.MapXY RepeatActionUnit;

    // Round & Action
    private const int firstMoveRound = 6;
    /// <summary>
    /// Current phase of the turn, also the index into phaseNames; round 6 is the first land move
    /// round. F9 parks it at -1, which matches no phase branch in Update, and keeps the live value
    /// in tempRound.
    /// </summary>
    private static int round = 0;
    private int tempRound = -1;
    /// <summary>
    /// Index into GameCycle.ActionList of the player deploying in round 1. It counts down from the
    /// last entry, and dropping below zero ends deployment.
    /// </summary>
    private int deployUnitCounter;
    /// <summary>
    /// Index of the next game event handled in round 16, one per frame; it is set back to 0 once
    /// every event has been processed.
    /// </summary>
    private int runEvents;
    /// <summary>
    /// Gate for land move rounds 6, 8 and 10. Update starts the next unit only while this is true
    /// and clears it when it does, so the moving unit must raise it again through
    /// SetUnitFinishedMoving before another one goes. Empty queue entries and the end of a round
    /// raise it directly.
    /// </summary>
    private static bool currentUnitFinishedMoving = false;

    // Interact
    public static bool RepeatAttack = false;
    public static bool RepeatNavalMove = false;
    bool showMapOrders = false;

    // Retreat
    int unitsLeft = 0;

    // Integrate AdvanceAfterAttack
    public static Hex.MapXY AdvanceAfterAttackHex = Hex.Null;
    /// <summary>
    /// While true, rounds 7, 9 and 11 re-issue the advance order for RepeatActionUnit on every
    /// frame. ClearAdvanceAfterAttack ends the loop, and AdvanceAfterAttackHex.g holds the step
    /// budget that TickAdvanceAfterCombat spends.
    /// </summary>
    public static bool AdvanceAfterAttack = false;

    // Timer
    private static float displayTime = 0f;
    /// <summary>
    /// Together with displayTime, this is the pause set by SetDelayTimer. Update skips rounds 2 and
    /// later until Time.time passes startTime plus displayTime.
    /// </summary>
    private static float startTime = 0f;

    // Base Variables
    private List<Hex.MapXY> HQsToMove = new List<Hex.MapXY>();
    /// <summary>
    /// Filled by FrontLineScan with friendly air units that still have movement, and used by the
    /// bombing in round 5. Round 14 rebuilds it with every friendly air unit before issuing move
    /// orders.
    /// </summary>
    private List<Hex.MapXY> airUnitsToBeMoved = new List<Hex.MapXY>();

    // Land Unit Orders
    public static List<Hex.MapXY> objNeedHQ = new List<Hex.MapXY>();
    /// <summary>
    /// Front objective lists built by SetOrdersForFriendlyObjective. Each entry's g is a demand
    /// count that the matching UpdateObj method lowers by one per call, and the lists are sorted
    /// with the highest demand first.
    /// </summary>
    public static List<Hex.MapXY> objWeak = new List<Hex.MapXY>();
    public static List<Hex.MapXY> objDefend = new List<Hex.MapXY>();
    public static List<Hex.MapXY> objAttack = new List<Hex.MapXY>();
    /// <summary>
    /// Enemy-controlled objective hexes inside friendly influence, each added with demand 5. Those
    /// with production or oil value go to objOccupyPriority, the rest here.
    /// </summary>
    public static List<Hex.MapXY> objOccupy = new List<Hex.MapXY>();
    public static List<Hex.MapXY> objOccupyPriority = new List<Hex.MapXY>();

    /// <summary>
    /// Queue of hexes whose land units act next. Update takes one entry per frame from the front,
    /// and FindActionLandUnits refills it in priority order. ResetVars also empties it, so it has
    /// to be refilled after every scan.
    /// </summary>
    private static List<Hex.MapXY> landUnitsToMove = new List<Hex.MapXY>();

    // Ports
    private static List<Hex.MapXY> BGports = new List<Hex.MapXY>();
    private static List<Hex.MapXY> SSports = new List<Hex.MapXY>();
    private static List<Hex.MapXY> CVports = new List<Hex.MapXY>();
    private static List<Hex.MapXY> MajorPorts = new List<Hex.MapXY>();
    private static List<Hex.MapXY> MinorPorts = new List<Hex.MapXY>();

    // Fleet Orders
    private static List<Hex.MapXY> enemyFleets = new List<Hex.MapXY>();
    /// <summary>
    /// Enemy-controlled objective ports, rebuilt in FrontLineScan; EnemyPort and EnemyPortRemoveAt
    /// index into it.
    /// </summary>
    private static List<Hex.MapXY> enemyPorts = new List<Hex.MapXY>();
    /// <summary>
    /// Friendly fleets with full operation points, split by whether their hex is a port and sorted
    /// by gather.g ascending. Round 3 moves the port list and round 4 the at-sea list. Round 12
    /// moves navalUnitsInPort2ndMove, a copy of the port list taken before round 3 emptied it.
    /// </summary>
    private List<Hex.MapXY> navalUnitsInPort = new List<Hex.MapXY>();
    private List<Hex.MapXY> navalUnitsInPort2ndMove = new List<Hex.MapXY>();
    private List<Hex.MapXY> navalUnitsAtSea = new List<Hex.MapXY>();

    // Air
    private static int[,] enemyBmbThreat = new int[Game.M.mapWidth, Game.M.mapHeight];
    /// <summary>
    /// Per-hex counts of air units whose reach covers the hex, split into fighters (IntCover) and
    /// all other air (BmbThreat), for each side. ResetVars replaces them and FrontLineScan fills
    /// them through the SetAirZone methods.
    /// </summary>
    private static int[,] enemyIntCover = new int[Game.M.mapWidth, Game.M.mapHeight];

    private static int[,] friendlyBmbThreat = new int[Game.M.mapWidth, Game.M.mapHeight];
    private static int[,] friendlyIntCover = new int[Game.M.mapWidth, Game.M.mapHeight];

    // Land
    private static bool[,] enemyThreatLand = new bool[Game.M.mapWidth, Game.M.mapHeight];

    /// <summary>
    /// How many friendly or enemy land units count the hex within their tactical area. Friendly
    /// units count only hexes closer than AI_TacticalRange; enemy units count every hex the area
    /// search returns.
    /// </summary>
    private static int[,] friendlyLandCount = new int[Game.M.mapWidth, Game.M.mapHeight];
    private static int[,] enemyLandCount = new int[Game.M.mapWidth, Game.M.mapHeight];
    /// <summary>
    /// Oil each controller wants held back, rebuilt in every FrontLineScan. OilReserveCheck
    /// compares saved oil against it.
    /// </summary>
    private static int[] oilReserve = new int[Game.M.maxCountries];
    /// <summary>
    /// Number of moving major-power HQs whose movement reach covers the hex. Objectives with fewer
    /// than 2 and some enemy influence are added to objNeedHQ.
    /// </summary>
    private static int[,] hQArea;
    /// <summary>
    /// Influence grids. Each land unit adds its ground attack strength divided by distance plus one
    /// to every hex of its land mass within AI_TacticalRange, and the safety tests and ratio
    /// methods compare the enemy and friendly totals.
    /// </summary>
    private static float[,] enemyIM;
    private static float[,] friendlyIM;
    /// <summary>
    /// Supply level times FriendlyIMRatio, stored for every hex by FrontLineScan.
    /// </summary>
    private static float[,] safeHex;
    /// <summary>
    /// Hexes where NormalCombatOperations is false. They are set by the surrender check and by
    /// retreat map orders in FrontLineScan.
    /// </summary>
    private static bool[,] retreat;

    public static List<Hex.MapXY> objSupplyShore = new List<Hex.MapXY>();

    // Defense
    public static float[,] DefenseScore = new float[Game.M.mapWidth, Game.M.mapHeight];

    // Offense
    private static bool[,] noLandOffensive;
    /// <summary>
    /// Hexes within AI_TacticalRange of an air offensive map order, read through IsAirOffensive.
    /// </summary>
    private static bool[,] airOffensive;
    /// <summary>
    /// Objectives that enemy influence reaches while no friendly influence does.
    /// </summary>
    public static List<Hex.MapXY> objThreatened = new List<Hex.MapXY>();
    public static float[] AttackPermission = new float[] {100000f, 100000f, 3.5f, 1.5f, 1f};

    // Bombing Orders
    public static List<Hex.MapXY> objFighterCombat = new List<Hex.MapXY>();
    /// <summary>
    /// Bomber targets. The g value encodes the request kind, and the list is kept in ascending
    /// order by FrontLineScan and UpdateObjBmb.
    /// </summary>
    public static List<Hex.MapXY> objBomber = new List<Hex.MapXY>();
    public static List<Hex.MapXY> objInterceptorGarrison = new List<Hex.MapXY>();
    public static List<Hex.MapXY> objGarrisonLand = new List<Hex.MapXY>();

    // Debug
    string[] phaseNames = new string[]
    {
        "Production and Repair", // 0
        "Deploy Units and Garrisons", // 1
        "Naval Missions", // 2
        "Port Naval Operations 1", // 3 
        "Fleet Moves", // 4
        "Air Strategic and Naval Bombing", // 5
        "Front Operations Stage 1", // 6
        "Attacking", // 7
        "Front Operations Stage 2", // 8
        "Attacking", // 9
        "Front Operations Stage 3", // 10
        "Attacking", // 11
        "Port Naval Operations 2", // 12
        "Move Headquarters", // 13
        "Air Move Operations", // 14
        "Negotiate Surrenders", // 15
        "Events", // 16
        "Logistical Operations" // 17
    };

    /// <summary>
    /// Prepares a fresh AI turn: player UI off, watch mode on, research spent, shared state
    /// cleared, campaign scripts run and the offensive grids allocated. Round is set to 0 last, so
    /// the first Update runs phase 0.
    /// </summary>
    private void Start()
    {
        GameMenu.UIOff();
        Game.M.toggleSupplyMap[Game.M.moveOrderTurn] = false;
        Game.WatchMode = true;
        AIResearch();

        ResetVars();

        RunScripts();
        // These two grids are allocated here, not in ResetVars, so marks made by successive
        // FrontLineScan calls stay set for the rest of this component's turn.
        noLandOffensive = new bool[Game.M.mapWidth, Game.M.mapHeight];
        airOffensive = new bool[Game.M.mapWidth, Game.M.mapHeight];
        // Rectangle for the phase banner drawn in OnGUI.
        turnProcessText = new Rect();
        turnProcessText.width = 600;
        turnProcessText.height = 20;
        turnProcessText.x = 350 ; // GUI position     
        turnProcessText.y = 32;
        ReportManager.GlobalClearCurrentMoveTurn();

        round = 0;
    }

    #region AI MAP VARIABLES

    //INTERACT
    public static bool IsFirstMoveRound
    {
        // True only during round 6. FindActionLandUnits uses it to move unsupplied units in the
        // priority batch.
        get { return round == firstMoveRound; }
    }

    /// <summary>
    /// Reopens the land move gate in rounds 6, 8 and 10 so Update can start the next queued unit.
    /// </summary>
    public static void SetUnitFinishedMoving()
    {
        currentUnitFinishedMoving = true;
    }

    /// <summary>
    /// Makes the next frame of an attack round attack again with this unit before another is taken
    /// from the queue. Update clears RepeatAttack after one repeat, so each call buys exactly one
    /// extra attack.
    /// </summary>
    public static void SetRepeatActionUnitAttack(Hex.MapXY unit)
    {
        RepeatActionUnit = unit;
        RepeatAttack = true;
    }

    public static void SetRepeatActionUnitNavalMove(Hex.MapXY unit)
    {
        RepeatActionUnit = unit;
        RepeatNavalMove = true;
    }

    /// <summary>
    /// Ends the advance loop in the attack rounds. Until this runs, those rounds keep ordering
    /// RepeatActionUnit forward on every frame.
    /// </summary>
    public static void ClearAdvanceAfterAttack()
    {
        AdvanceAfterAttack = false;
        AdvanceAfterAttackHex = Hex.Null;
        RepeatActionUnit = Hex.Null;
    }

    /// <summary>
    /// Starts the advance-after-combat loop. The unit and target hex are stored, and the hex's g
    /// carries a step budget of 200 that TickAdvanceAfterCombat spends.
    /// </summary>
    public static void SetAdvanceAfterCombat(Hex.MapXY advanceUnit, Hex.MapXY location)
    {
        RepeatActionUnit = advanceUnit;
        AdvanceAfterAttackHex = location;
        AdvanceAfterAttackHex.g = 200; // Stamina
        AdvanceAfterAttack = true;
    }

    /// <summary>
    /// Spends one step of the advance budget and reports whether any remain. Starting from 200 it
    /// returns true 199 times and false on the 200th call.
    /// </summary>
    public static bool TickAdvanceAfterCombat()
    {
        AdvanceAfterAttackHex.g--;
        return AdvanceAfterAttackHex.g > 0;
    }

    /// <summary>
    /// Removes the first entry at (x, y), scanning from the end, so the unit there is not taken
    /// from the queue again this round. Only coordinates are compared; g is ignored.
    /// </summary>
    public static void RemoveLandUnitFromMoveList(int x, int y)
    {
        for (int i = landUnitsToMove.Count - 1; i > -1; i--)
        {
            if (landUnitsToMove[i].x == x)
            {
                if (landUnitsToMove[i].y == y)
                {
                    landUnitsToMove.RemoveAt(i);
                    break;
                }
            }
        }
    }

    // Offensive Check
    public static bool IsAirOffensive(int x, int y)
    {
        return airOffensive[x, y];
    }

    public static bool NormalCombatOperations(int x, int y)
    {
        // False where a no-offensive map order or a retreat flag covers the hex.
        // SetOrdersForFriendlyObjective gives no front order to an objective where this is false.
        return (!noLandOffensive[x, y] && !retreat[x, y]);
    }

    public static bool IsSafe0x(int x, int y)
    {
        // Safe only when no enemy influence reaches the hex at all.
        return enemyIM[x, y] == 0f;
    }

    public static bool IsSafe40x(int x, int y)
    {
        // Safe when enemy influence is zero or below four times friendly influence. Friendly 2
        // against enemy 7.5 passes (7.5 < 8) and enemy 8 fails. With no friendly influence, any
        // enemy influence fails.
        return (enemyIM[x, y] == 0f || enemyIM[x, y] < friendlyIM[x, y] * 4f);
    }

    public static bool IsSafe30x(int x, int y)
    {
        // Same test as IsSafe40x with a factor of 3.
        return (enemyIM[x, y] == 0f || enemyIM[x, y] < friendlyIM[x, y] * 3f);
    }

    public static bool IsSafe30x(int x, int y, float uniteGround)
    {
        // Compares terrain-scaled enemy influence with a given strength instead of the friendly
        // grid. Enemy 6 on terrain modifier 0.5 gives 3, which is safe for a strength above 1.
        return (enemyIM[x, y] == 0f ||
            enemyIM[x, y] * Game.M.map[x, y].HexDefenseResTerModifier() < uniteGround * 3f);
    }

    public static bool IsSafe20x(int x, int y)
    {
        // Same test as IsSafe40x with a factor of 2.
        return (enemyIM[x, y] == 0f || enemyIM[x, y] < friendlyIM[x, y] * 2f);
    }

    public static bool IsSafe25x(int x, int y)
    {
        return enemyIM[x, y] == 0f || enemyIM[x, y] < friendlyIM[x, y] * MaxOffenseRatio;
    }

    public static bool IsThreat3x(int x, int y)
    {
        // Enemy influence is present and at least three times friendly influence, the exact
        // opposite of IsSafe30x.
        return (enemyIM[x, y] > 0f && enemyIM[x, y] >= friendlyIM[x, y] * 3f);
    }

    public static bool IsSaferHex(int x, int y, int x2, int y2)
    {
        // Compares enemy influence only; friendly strength at either hex plays no part.
        return enemyIM[x, y] < enemyIM[x2, y2];
    }

    public static bool IsThreatened(int x, int y)
    {
        return enemyIM[x, y] > 0f && friendlyIM[x, y] == 0f;
    }

    public static float FriendlyIMRatio(int x, int y)
    {
        // The enemy term is floored at 0.33, so a hex with no enemy influence gives a large finite
        // ratio. Friendly 3 against enemy 0 gives about 9.1, and friendly 3 against enemy 6 gives
        // 0.5.
        return friendlyIM[x, y] / Math.Max(0.33f, enemyIM[x, y]);
    }

    public static float FriendlyIMRatio(int x, int y, float uniteGround)
    {
        // Same ratio with a prospective extra friendly strength added, for judging a hex before a
        // unit moves in.
        return (friendlyIM[x, y] + uniteGround) / Math.Max(0.33f, enemyIM[x, y]);
    }

    /// <summary>
    /// Keeps the friendly grids current after a unit moves, without a full rescan. The contribution
    /// is removed around (x, y) and added around (xTo, yTo) using the same falloff and counting
    /// rule as FrontLineScan. Both passes read eGroundA from the origin hex, so the same strength
    /// is taken away and added.
    /// </summary>
    public static void UpdateFriendlyIM(int x, int y, int xTo, int yTo)
    {
        List<Hex.MapXY> list = Hex.BreadthAreaSameLandMass(x, y, Game.M.AI_TacticalRange);
        foreach (Hex.MapXY hex in list)
        {
            if (hex.g < Game.M.AI_TacticalRange)
            {
                friendlyLandCount[hex.x, hex.y]--;
            }

            // Falloff example: strength 12 changes the origin hex by 12, a hex one away by 6 and a
            // hex two away by 4.
            friendlyIM[hex.x, hex.y] -= Game.M.map[x, y].land.eGroundA / (hex.g + 1);
        }

        list = Hex.BreadthAreaSameLandMass(xTo, yTo, Game.M.AI_TacticalRange);
        foreach (Hex.MapXY hex in list)
        {
            if (hex.g < Game.M.AI_TacticalRange)
            {
                friendlyLandCount[hex.x, hex.y]++;
            }

            friendlyIM[hex.x, hex.y] += Game.M.map[x, y].land.eGroundA / (hex.g + 1);
        }
    }

    public static float EnemyIMRatio(int x, int y)
    {
        // Math.Max floors the divisor at 1, so a hex with no friendly influence does not divide by
        // zero.
        return enemyIM[x, y] / Math.Max(1f, friendlyIM[x, y]);
    }

    public static float EnemyIMRatio(int x, int y, float uniteGround)
    {
        return enemyIM[x, y] / uniteGround;
    }

    /// <summary>
    /// True when friendly influence exceeds 0.35 of enemy influence; friendly 1 against enemy 2.5
    /// gives 0.4 and passes. CounterAttack applies the identical test.
    /// </summary>
    public static bool DefendClear(int x, int y)
    {
        return FriendlyIMRatio(x, y) > MinDefenseRatio;
    }

    public static bool CounterAttack(int x, int y)
    {
        return FriendlyIMRatio(x, y) > MinDefenseRatio;
    }

    public static float OddsDefend(int x, int y)
    {
        // Enemy ratio scaled by the hex's DefenseScore. Hexes that FrontLineScan did not score
        // hold 0 and therefore give 0.
        return EnemyIMRatio(x, y) * DefenseScore[x, y];
    }

    public static float OddsAttack(int x, int y)
    {
        return FriendlyIMRatio(x, y) * Game.M.map[x, y].HexDefenseResTerModifier();
    }

    public static int HQArea(int x, int y)
    {
        return hQArea[x, y];
    }

    public static float EnemyIM(int x, int y)
    {
        return enemyIM[x, y];
    }

    public static float FriendlyIM(int x, int y)
    {
        return friendlyIM[x, y];
    }

    public static float SafeHex(int x, int y)
    {
        return safeHex[x, y];
    }

    public static bool Retreat(int x, int y)
    {
        return retreat[x, y];
    }

    // Naval Combat
    public static Hex.MapXY EnemyFleet(int index)
    {
        // Returns Hex.Null when no enemy fleets are listed.
        return enemyFleets.Count > 0 ? enemyFleets[index] : Hex.Null;
    }

    public static Hex.MapXY EnemyPort(int index)
    {
        return enemyPorts[index];
    }

    public static void EnemyFleetRemoveAt(int index)
    {
        enemyFleets.RemoveAt(index);
    }

    public static void EnemyPortRemoveAt(int index)
    {
        enemyPorts.RemoveAt(index);
    }

    // Air Bombing
    public static int FriendlyIntCover(int x, int y)
    {
        return friendlyIntCover[x, y];
    }

    public static int FriendlyAirThreat(int x, int y)
    {
        return friendlyIntCover[x, y] + friendlyBmbThreat[x, y];
    }

    public static int FriendlyBmBThreat(int x, int y)
    {
        return friendlyBmbThreat[x, y];
    }

    public static bool HasMaxAirCover(int x, int y)
    {
        return (friendlyIntCover[x, y] + friendlyBmbThreat[x, y]) > MaxAirCover;
    }

    public static bool UnderMaxAirCover(int x, int y)
    {
        return (friendlyIntCover[x, y] + friendlyBmbThreat[x, y]) <= MaxAirCover;
    }

    public static int EnemyAirThreat(int x, int y)
    {
        return enemyBmbThreat[x, y] + enemyIntCover[x, y];
    }

    public static int EnemyBmBThreat(int x, int y)
    {
        return enemyBmbThreat[x, y];
    }

    public static int EnemyIntCover(int x, int y)
    {
        return enemyIntCover[x, y];
    }

    public static int FriendlyLandCount(int x, int y)
    {
        return friendlyLandCount[x, y];
    }

    public static int EnemyLandCount(int x, int y)
    {
        return enemyLandCount[x, y];
    }

    public static bool SafeIntCover(int x, int y)
    {
        // Fighter cover counts as enough when twice the friendly fighter count reaches three times
        // the enemy bomber count. Three fighters against two bombers pass (6 >= 6), two against
        // two fail (4 < 6), and a hex without enemy bomber reach passes even with no fighters.
        return friendlyIntCover[x, y] * 2 >=
               enemyBmbThreat[x, y] * 3;
    }

    public static bool SafeEscortCover(int x, int y)
    {
        // Escort cover counts as enough when friendly fighters are at least half the enemy
        // fighters, or friendly bombers outnumber enemy fighters. Two friendly fighters against
        // four enemy fighters pass.
        return friendlyIntCover[x, y] * 2 >= enemyIntCover[x, y] ||
            friendlyBmbThreat[x, y] > enemyIntCover[x, y];
    }

    // Land
    public static bool EnemyThreatLand(int x, int y)
    {
        return enemyThreatLand[x, y];
    }

    public static bool IsSafeAirfield0x(int x, int y)
    {
        // An airfield counts as safe only with no enemy influence and no enemy land unit able to
        // reach it.
        return enemyIM[x, y] == 0f && !enemyThreatLand[x, y];
    }

    public static bool IsSafeAirfield4x(int x, int y, float currentEIM)
    {
        // Finds an airfield nearer the fighting than the current one. Enemy influence must be
        // present and above currentEIM, yet below four times friendly influence, with no enemy
        // land reach and some supply.
        return enemyIM[x, y] > 0f && enemyIM[x, y] > currentEIM
                                  && IsSafe40x(x, y) && !enemyThreatLand[x, y] && Game.M.map[x, y].supply.level > 0;
    }

    public static bool IsThreatenedAirfield(int x, int y)
    {
        // True when the hex fails IsSafe40x or an enemy land unit can reach it.
        return !IsSafe40x(x, y) || enemyThreatLand[x, y];
    }

    public static bool OilReserveCheck(int player)
    {
        // Strictly greater, so saved oil exactly equal to the reserve fails.
        return Game.M.country[player].OPSaved > oilReserve[player];
    }

    // FrontLineOrders
    private static int[,] frontLineOrders = new int[Game.M.mapWidth, Game.M.mapHeight];

    public static int GetOrders(int x, int y)
    {
        return frontLineOrders[x, y];
    }

    public static void SetOrders(int x, int y, int order)
    {
        frontLineOrders[x, y] = order;
    }

    public static int GetOrders(Hex.MapXY location)
    {
        return frontLineOrders[location.x, location.y];
    }

    public static void SetOrders(Hex.MapXY location, int order)
    {
        frontLineOrders[location.x, location.y] = order;
    }

    public static bool IsOrderIgnore(int x, int y)
    {
        return frontLineOrders[x, y] == DeployFrontID;
    }

    public static bool IsOrderWeak(int x, int y)
    {
        return frontLineOrders[x, y] == WeakFrontID;
    }

    public static bool IsOrderDefend(int x, int y)
    {
        return frontLineOrders[x, y] == DefendFrontID;
    }

    public static bool IsOrderAttack(int x, int y)
    {
        return frontLineOrders[x, y] == AttackFrontID;
    }

    public static bool IsOrderAssault(int x, int y)
    {
        return frontLineOrders[x, y] == AssaultFrontID;
    }

    public static bool IsOrderOffensive(int x, int y)
    {
        return frontLineOrders[x, y] > DefendFrontID;
    }

    public static bool IsOrderAny(int x, int y)
    {
        return frontLineOrders[x, y] > DeployFrontID;
    }

    public static bool IsOrderDefendOrBetter(int x, int y)
    {
        return frontLineOrders[x, y] > WeakFrontID;
    }
    #endregion

    #region AI INPUT

    /// <summary>
    /// The debug hotkeys are checked on every frame, even while paused with F9, and then at most
    /// one phase branch runs. Rounds 0 and 1 come before the delay check, so production and
    /// deployment are not held by SetDelayTimer, while rounds 2 to 17 wait for it.
    /// </summary>
    private void Update()
    {
        // Debug
        if (UnityEngine.Input.GetKeyUp(KeyCode.F1))
        {
            // F1 to F6 set every acting player's strategy plan to the matching number, 1 to 6.
            foreach (int player in GameCycle.ActionList)
            {
                Game.M.strategy[player].Plan = 1;
                Debug.Log(Game.M.country[player].name + " plan set to 1");
            }
        }

        if (UnityEngine.Input.GetKeyUp(KeyCode.F2))
        {
            foreach (int player in GameCycle.ActionList)
            {
                Game.M.strategy[player].Plan = 2;
                Debug.Log(Game.M.country[player].name + " plan set to 2");
            }
        }

        if (UnityEngine.Input.GetKeyUp(KeyCode.F3))
        {
            foreach (int player in GameCycle.ActionList)
            {
                Game.M.strategy[player].Plan = 3;
                Debug.Log(Game.M.country[player].name + " plan set to 3");
            }
        }

        if (UnityEngine.Input.GetKeyUp(KeyCode.F4))
        {
            foreach (int player in GameCycle.ActionList)
            {
                Game.M.strategy[player].Plan = 4;
                Debug.Log(Game.M.country[player].name + " plan set to 4");
            }
        }

        if (UnityEngine.Input.GetKeyUp(KeyCode.F5))
        {
            foreach (int player in GameCycle.ActionList)
            {
                Game.M.strategy[player].Plan = 5;
                Debug.Log(Game.M.country[player].name + " plan set to 5");
            }
        }

        if (UnityEngine.Input.GetKeyUp(KeyCode.F6))
        {
            foreach (int player in GameCycle.ActionList)
            {
                Game.M.strategy[player].Plan = 6;
                Debug.Log(Game.M.country[player].name + " plan set to 6");
            }
        }

        if (UnityEngine.Input.GetKeyUp(KeyCode.F12))
        {
            DebugGame = !DebugGame;
        }

        // F11 paints the front orders onto the map using movePath codes. Objective hexes get 16,
        // and weak, defend, attack and assault fronts get 12, 13, 14 and 15.
        if (UnityEngine.Input.GetKeyUp(KeyCode.F11))
        {
            showMapOrders = !showMapOrders;
            if (showMapOrders)
            {
                List<Hex.MapXY> list = new List<Hex.MapXY>();
                for (int x = 0; x < Game.M.mapWidth; x++)
                {
                    for (int y = 0; y < Game.M.mapHeight; y++)
                    {
                        if (Game.M.map[x, y].IsObjective(Game.M.moveOrderTurn))
                        {
                            Game.M.map[x, y].movePath = 16;
                        }
                        else
                        {
                            if (frontLineOrders[x, y] == WeakFrontID)
                            {
                                Game.M.map[x, y].movePath = 12;
                            }

                            if (frontLineOrders[x, y] == DefendFrontID)
                            {
                                Game.M.map[x, y].movePath = 13;
                            }

                            if (frontLineOrders[x, y] == AttackFrontID)
                            {
                                Game.M.map[x, y].movePath = 14;
                            }

                            if (frontLineOrders[x, y] == AssaultFrontID)
                            {
                                Game.M.map[x, y].movePath = 15;
                            }
                        }

                        // Every hex goes into the refresh list, including those whose movePath did
                        // not change.
                        list.Add(Hex.ConvertMapXY(x, y));
                    }
                }

                MapManager.ChangeList(MapManager.MovePathMap, list);
                MovePathToggle.On();
            }
            else
            {
                // Turning the overlay off resets and refreshes, one at a time, only the hexes that
                // have a front order.
                for (int x = 0; x < Game.M.mapWidth; x++)
                {
                    for (int y = 0; y < Game.M.mapHeight; y++)
                    {
                        if (frontLineOrders[x, y] > 0)
                        {
                            Game.M.map[x, y].movePath = 0;
                            MapManager.ChangeSingle(MapManager.MovePathMap, x, y);
                        }
                    }
                }

                MovePathToggle.Off();
            }
        }
        if (UnityEngine.Input.GetKeyUp(KeyCode.F9))
        {
            // F9 toggles a pause. It saves the live round in tempRound and sets round to -1, which
            // no branch handles and OnGUI does not display, and it brings the player UI back.
            // Pressing F9 again restores the round and watch mode.
            if (round < 0)
            {
                round = tempRound;
                GameMenu.UIOff();
                Game.WatchMode = true;
            }
            else
            {
                tempRound = round;
                round = -1;
                GameMenu.UIOn();
                Game.WatchMode = false;
            }
        }

        // Friendly Units Defending or Attacking
        if (round == 0)
        {
            // EscortArea
            EscortArea.ReturnEscortToPoolForCurrentMoveSide();

            // Phase 0 completes in a single frame: production, surplus lorry builds, escort
            // placement and war declarations for each acting player. Gather objectives are then
            // aged, campaign scripts run and the map scanned so the later phases have orders.
            foreach (int player in GameCycle.ActionList)
            {
                Production(player);
                FillSupplyTruckBuildWithExtraPPOver1000(player);
                AssignEscorts(player);
                DeclareWarOnNewEnemies(player);
            }
           


            // Deployment then walks ActionList backwards from its last entry.
            deployUnitCounter = GameCycle.ActionList.Count - 1;
            // Remove past gathering orders
            for (int i = Game.M.objGatherForces.Count - 1; i > -1; i--)
            {
                // Walked backwards so RemoveAt does not skip an entry; objectives whose
                // CountDownToDeclaringWar call returns true are dropped.
                if (Game.M.objGatherForces[i].CountDownToDeclaringWar())
                {
                    Game.M.objGatherForces.RemoveAt(i);
                }
            }

            RunScripts();
            // The scan must come before SetFrontLineOrdersArea, which spreads orders from the
            // objAttack, objDefend and objWeak lists the scan fills.
            FrontLineScan();

            SetFrontLineOrdersArea();
            round++;
        }

        // Units To Be Moved
        else if (round == 1)
        {
            // DeployUnit places at most one unit and returns true when it did, so the same player
            // deploys again on the next frame. The counter moves to the next player only when
            // nothing more can be placed.
            if (DeployUnit(GameCycle.ActionList[deployUnitCounter]))
            {
                return;
            }

            deployUnitCounter--;

            if (deployUnitCounter < 0)
            {
                // After the last player, the land queue and garrison objectives are built and the
                // first delay is set. SetGarrisons reads landUnitsToMove, so FindActionLandUnits
                // has to run first.
                FindActionLandUnits();
                SetGarrisons();
                SetDelayTimer(Options.DisplayMoveTimeAI);
                round++;
            }
        }
        else if (Time.time - startTime < displayTime)
        {
            // Every phase from round 2 onward waits here until the duration set by SetDelayTimer
            // has passed.
            return;
        }

 
        // Naval Move 1
        else if (round == 2)
        {
            // Round 2 sorts friendly fleets into port and at-sea queues, then moves ships toward
            // naval gather objectives in the same frame. GatherNavalAndMove only ever returns
            // false, so the round advances right away.
            CreatePortAndNavalData();

            bool needToWait = GatherNavalAndMove();
            if (needToWait)
            {
                return;
            }


            SetDelayTimer(Options.DisplayMoveTimeAI);
            round++;
        }

        // Naval Move 2
        else if (round == 3)
        {
            // Round 3 orders one fleet per frame from the front of the port queue, with the move
            // delay between fleets.
            if (navalUnitsInPort.Count > 0)
            {
                Game.M.map[navalUnitsInPort[0].x, navalUnitsInPort[0].y].AIExecuteMoveOrdersOn();
                Game.M.map[navalUnitsInPort[0].x, navalUnitsInPort[0].y].UpdateNavalOn();
                SetDelayTimer(Options.DisplayMoveTimeAI);
                navalUnitsInPort.RemoveAt(0);
            }
            else
            {
                // Raised here and again at the end of round 5, so the first land move in round 6
                // can start.
                currentUnitFinishedMoving = true;
                round++;
            }
        }

        // Naval Move 3
        else if (round == 4)
        {
            // Fleets already at sea get the same one-per-frame handling.
            if (navalUnitsAtSea.Count > 0)
            {
                Game.M.map[navalUnitsAtSea[0].x, navalUnitsAtSea[0].y].AIExecuteMoveOrdersOn();
                Game.M.map[navalUnitsAtSea[0].x, navalUnitsAtSea[0].y].UpdateNavalOn();

                SetDelayTimer(Options.DisplayMoveTimeAI);
                navalUnitsAtSea.RemoveAt(0);
            }
            else
            {
                round++;
            }
        }

        // Air Move 1
        else if (round == 5)
        {
            // Round 5 tries air units from the end of the list. Only units with gather g 0 whose
            // owner has majorOrMinor set are considered. A strategic bomber able to attack tries
            // production bombing first; any unit that is not air superiority then tries naval
            // bombing. A strike removes the unit and returns, so at most one strike happens per
            // frame and the scan starts again on the next.
            for (int i = airUnitsToBeMoved.Count - 1; i > -1; i--)
            {
                Hex.MapXY airUnit = airUnitsToBeMoved[i];
                if (Game.M.map[airUnit.x, airUnit.y].HasAir)
                {
                    if (Game.M.map[airUnit.x, airUnit.y].air.gather.g == 0 &&
                        Game.M.country[Game.M.map[airUnit.x, airUnit.y].air.owner].politics.majorOrMinor)
                    {
                        if (Game.M.map[airUnit.x, airUnit.y].air.IsStrategicBomber() &&
                            Game.M.map[airUnit.x, airUnit.y].air.CanAttackAI())
                        {
                            // The attack delay is set before BombProduction runs, so it also
                            // applies when no production target is found.
                            SetDelayTimer(Options.DisplayAttackTimeAI);
                            if (BombProduction(airUnit.x, airUnit.y))
                            {
                                airUnitsToBeMoved.RemoveAt(i);
                                return;
                            }
                        }

                        if (!Game.M.map[airUnit.x, airUnit.y].air.IsAirSuperiority() &&
                            Game.M.map[airUnit.x, airUnit.y].air.CanAttackAI() && BombNaval(airUnit.x, airUnit.y))
                        {
                            airUnitsToBeMoved.RemoveAt(i);
                            return;
                        }
                    }
                }
            }

            // Reached in a frame where no unit struck. Units that found no target stay listed
            // until round 14 rebuilds the list.
            currentUnitFinishedMoving = true;
            round++;
            SetDelayTimer(Options.DisplayMoveTimeAI);
        }

        // Land Move 1 HQ's Pt 1
        else if (round == 6 || round == 8 || round == 10)
        {
            // Rounds 6, 8 and 10 move one land unit at a time, waiting both for the delay and for
            // the previous unit to raise the gate.
            if (!currentUnitFinishedMoving)
            {
                return;
            }

            currentUnitFinishedMoving = false;
            // With the queue empty, FindActionLandUnits refills it for the following attack round
            // and the gate is raised again for the next move round.
            if (landUnitsToMove.Count == 0)
            {
                FindActionLandUnits();
                round++;
                currentUnitFinishedMoving = true;
                SetDelayTimer(0.66f);
            }
            else
            {
                // A queued hex may no longer hold a land unit; then the gate is raised at once and
                // the entry is dropped.
                if (Game.M.map[landUnitsToMove[0].x, landUnitsToMove[0].y].HasLand)
                {
                    Game.M.map[landUnitsToMove[0].x, landUnitsToMove[0].y].UpdateLandOn();
                    Game.M.map[landUnitsToMove[0].x, landUnitsToMove[0].y].AIExecuteMoveOrdersOn();
                    SetDelayTimer(Options.DisplayMoveTimeAI);
                }
                else
                {
                    currentUnitFinishedMoving = true;
                }

                landUnitsToMove.RemoveAt(0);
            }
        }

        // Land Move 2 HQ's Pt2
        else if (round == 7 || round == 9 || round == 11)
        {
            // Rounds 7, 9 and 11 handle a pending repeat attack first, then an ongoing advance
            // after combat, and only then the next queued unit. The advance branch leaves
            // AdvanceAfterAttack set, so it runs on every frame until ClearAdvanceAfterAttack is
            // called.
            if (RepeatAttack)
            {
                Game.M.map[RepeatActionUnit.x, RepeatActionUnit.y].UpdateLandOn();
                Game.M.map[RepeatActionUnit.x, RepeatActionUnit.y].AIExecuteAttackOrdersOn();
                SetDelayTimer(Options.DisplayAttackTimeAI);
                RepeatAttack = false;
            }
            else if (AdvanceAfterAttack)
            {
                Game.M.map[RepeatActionUnit.x, RepeatActionUnit.y].UpdateLandOn();
                Game.M.map[RepeatActionUnit.x, RepeatActionUnit.y].AIAdvanceAfterCombatOn();
                SetDelayTimer(Options.DisplayMoveTimeAI);
            }
            else if ((landUnitsToMove.Count == 0 && !RepeatAttack))
            {
                // After the last attacker, the map is rescanned so the next move round works from
                // current positions. At round 11, HQs are collected into HQsToMove for round 13
                // instead of land units being queued.
                FrontLineScan();
                SetFrontLineOrdersArea();
                if (round == 11)
                {
                    FindActionHQLandUnits();
                }
                else
                {
                    FindActionLandUnits();
                }

                round++;
                currentUnitFinishedMoving = true;
                SetDelayTimer(0.66f);
            }
            else
            {
                // Each queued attacker takes one frame. This branch sets no delay; LandCombat sets
                // the attack delay when a battle is actually fought.
                if (Game.M.map[landUnitsToMove[0].x, landUnitsToMove[0].y].land != null)
                {
                    Game.M.map[landUnitsToMove[0].x, landUnitsToMove[0].y].UpdateLandOn();
                    Game.M.map[landUnitsToMove[0].x, landUnitsToMove[0].y].AIExecuteAttackOrdersOn();
                }

                landUnitsToMove.RemoveAt(0);
            }
        }

        // Land Move 3 No Attacking Naval Move 3
        else if (round == 12)
        {
            // Round 12 gives the fleets that started the turn in port a second move, one per
            // frame, skipping hexes whose fleet has gone.
            if (navalUnitsInPort2ndMove.Count > 0)
            {
                if (Game.M.map[navalUnitsInPort2ndMove[0].x, navalUnitsInPort2ndMove[0].y].naval.Count > 0)
                {
                    Game.M.map[navalUnitsInPort2ndMove[0].x, navalUnitsInPort2ndMove[0].y].AIExecuteMoveOrdersOn();
                    Game.M.map[navalUnitsInPort2ndMove[0].x, navalUnitsInPort2ndMove[0].y].UpdateNavalOn();
                    SetDelayTimer(Options.DisplayMoveTimeAI);
                }
                navalUnitsInPort2ndMove.RemoveAt(0);
            }
            else
            {
                round++;
            }
        }

        // HQ's Flee Notification
        else if (round == 13)
        {
            // Round 13 rebuilds enemyThreatLand from enemy land unit reach alone before HQs move,
            // so the grid reflects positions after the attack rounds.
            enemyThreatLand = new bool[Game.M.mapWidth, Game.M.mapHeight];
            for (int x = 0; x < Game.M.mapWidth; x++)
            {
                for (int y = 0; y < Game.M.mapHeight; y++)
                {
                    if (Game.M.map[x, y].HasNonPhasingEnemyLand())
                    {
                        List<Hex.MapXY> list = Hex.BreadthAreaLand(x, y, Game.M.map[x, y].land.owner,
                            Game.M.map[x, y].land.move);
                        foreach (Hex.MapXY hex in list)
                        {
                            enemyThreatLand[hex.x, hex.y] = true;
                        }
                    }
                }
            }

            // One HQ is ordered per frame. When the list is empty, the map is rescanned before the
            // air moves.
            if (HQsToMove.Count > 0)
            {
                SetOrdersForHQs();
            }
            else
            {
                FrontLineScan();
                SetDelayTimer(Options.DisplayMoveTimeAI);
                round++;
            }
        }

        // Air Move 2 - Must be performed second to last
        else if (round == 14)
        {
            // Round 14 collects every friendly air unit, whatever its remaining movement, and
            // orders them all in this one frame; it sets no delay.
            airUnitsToBeMoved.Clear();
            for (int x = 0; x < Game.M.mapWidth; x++)
            {
                for (int y = 0; y < Game.M.mapHeight; y++)
                {
                    if (Game.M.map[x, y].HasFriendlyAir())
                    {
                        airUnitsToBeMoved.Add(Hex.ConvertMapXY(x, y));
                    }
                }
            }

            foreach (Hex.MapXY airUnit in airUnitsToBeMoved)
            {
                Game.M.map[airUnit.x, airUnit.y].UpdateAirOn();
                Game.M.map[airUnit.x, airUnit.y].AIExecuteMoveOrdersOn();
            }

            round++;
        }

        // SetSurrender
        else if (round == 15)
        {
            // Round 15 runs the surrender check for every acting player in a single frame.
            foreach (int player in GameCycle.ActionList)
            {
                ForceSurrender(player);
            }

            round++;
        }

        // Macro Triggers
        else if (round == 16)
        {
            // One event is processed per frame. runEvents is reset once the list is exhausted,
            // which happens on the first frame when the list is empty.
            if (runEvents < Game.M.gameEvent.Count)
            {
                if (Game.M.gameEvent.Count > 0)
                {
                    Game.M.gameEvent[runEvents].Process();
                    runEvents++;
                }
            }
            else
            {
                runEvents = 0;
                round++;
            }
        }

        // TurnCalculator
        else if (round == 17)
        {
            // Resolved events are removed from the end so indexes stay valid, then the turn is
            // passed on and this component destroys its own game object. round is static, so it is
            // reset to 0 here as well as in Start.
            for (int i = Game.M.gameEvent.Count - 1; i > -1; i--)
            {
                if (Game.M.gameEvent[i].Resolved)
                {
                    Game.M.gameEvent.RemoveAt(i);
                }
            }

            GameCycle.TurnCalculator();
            round = 0;
            Destroy(gameObject);
        }
    }

    #endregion
    #region AI OnGui
    private Rect turnProcessText;

    /// <summary>
    /// The debug panel reads the AI grids at the mouse hex, so they must have been allocated by a
    /// scan first. The banner shows a unit count for rounds 0 to 15 and only the phase name for 16
    /// and 17; the paused value -1 shows nothing.
    /// </summary>
    private void OnGUI()
    {
        if (DebugGame)
        {
            // ordersNames is indexed by the front order value, 0 to 4.
            string guiOdds = Utility.String(
                "\nMap Orders: ", ordersNames[frontLineOrders[Mouse.X, Mouse.Y]],
                "\n\nFrCV: ", friendlyIM[Mouse.X, Mouse.Y].ToString(),
                "\nFrLand: ", friendlyLandCount[Mouse.X, Mouse.Y].ToString(),
                "\nFrAir: ", FriendlyAirThreat(Mouse.X, Mouse.Y).ToString());

            string guiOdds2 = Utility.String(
                "\n\nEnCV: ", enemyIM[Mouse.X, Mouse.Y].ToString(),
                "\nEnLand: ", enemyLandCount[Mouse.X, Mouse.Y].ToString(),
                "\nEnAir: ", EnemyAirThreat(Mouse.X, Mouse.Y).ToString(),
                "\nEnThreat ", enemyThreatLand[Mouse.X, Mouse.Y].ToString(),
                "\n\nHexDefense: ", DefenseScore[Mouse.X, Mouse.Y].ToString("F2"));
            string guiOdds3 = Utility.String(
                "\n\nRetreat Order: ", retreat[Mouse.X, Mouse.Y].ToString(),
                "\nIgnore Order: ", noLandOffensive[Mouse.X, Mouse.Y].ToString(),
                "\n\nAxis Obj: ", Game.M.map[Mouse.X, Mouse.Y].IsAxisObjective().ToString());
            string guiOdds4 = Utility.String(
                "\nAxis Order: ", EditorMenu.AITacticOptions[Game.M.map[Mouse.X, Mouse.Y].AIOrder[0]],
                "\n\nAllied Obj: ", Game.M.map[Mouse.X, Mouse.Y].IsAlliedObjective().ToString(),
                "\nAllied Order: ", EditorMenu.AITacticOptions[Game.M.map[Mouse.X, Mouse.Y].AIOrder[1]]);

            string guiText = Utility.String(guiOdds, guiOdds2, guiOdds3, guiOdds4);
            GUI.Box(new Rect(Mouse.UIX, Mouse.UIY + 50, 150, 300), guiText, SuperStyle.PanelHelp);

            string guiPopup = string.Empty;
            if (Game.M.map[Mouse.X, Mouse.Y].HasLand)
            {
                guiPopup = Utility.String(Game.M.map[Mouse.X, Mouse.Y].land.name,
                    Game.M.map[Mouse.X, Mouse.Y].land.gather.x.ToString(), "/",
                    Game.M.map[Mouse.X, Mouse.Y].land.gather.y.ToString(), " - ",
                    Gather.GName(Game.M.map[Mouse.X, Mouse.Y].land.gather.g), "\n");
            }

            if (Game.M.map[Mouse.X, Mouse.Y].HasAir)
            {
                guiPopup = Utility.String(guiPopup, Game.M.map[Mouse.X, Mouse.Y].air.name,
                    Game.M.map[Mouse.X, Mouse.Y].air.gather.x.ToString(), "/",
                    Game.M.map[Mouse.X, Mouse.Y].air.gather.y.ToString(), " - ",
                    Gather.GName(Game.M.map[Mouse.X, Mouse.Y].air.gather.g), "\n");
            }

            if (Game.M.map[Mouse.X, Mouse.Y].naval.Count > 0)
            {
                guiPopup = Utility.String(guiPopup, "Fleet ",
                    Game.M.map[Mouse.X, Mouse.Y].naval.gather.x.ToString(), "/",
                    Game.M.map[Mouse.X, Mouse.Y].naval.gather.y.ToString(), " - ",
                    Gather.GName(Game.M.map[Mouse.X, Mouse.Y].naval.gather.g));
            }

            if (guiPopup.Length > 0)
            {
                GUI.Box(new Rect(Mouse.UIX - 25, Mouse.UIY - 25, 300, 50), guiPopup, SuperStyle.PanelHelp);
            }
        }

        GUI.skin = skin;
        GUI.depth = 0;

        // Counts only the land, HQ and two naval queues; air units are not included.
        unitsLeft = landUnitsToMove.Count + HQsToMove.Count + navalUnitsInPort.Count + navalUnitsAtSea.Count;
        if (round > -1 && round < 16) // Round 16 is events etc
        {
            GUI.Box(turnProcessText,
                Utility.String(phaseNames[round], ": ", unitsLeft.ToString(), " units remaining to execute orders"),
                SuperStyle.Typewriter);
        }
        else if (round > 15)
        {
            GUI.Box(turnProcessText, phaseNames[round], SuperStyle.Typewriter);
        }
    }
    #endregion
    #region AI SUB

    /// <summary>
    /// Processes every campaign script once, then removes resolved ones in a separate backwards
    /// pass, so each removal leaves the not-yet-visited indexes unchanged.
    /// </summary>
    private void RunScripts()
    {
        for (int i = 0; i < Game.M.campaign.Count; i++)
        {
            Game.M.campaign[i].Process();
        }

        for (int i = Game.M.campaign.Count - 1; i > -1; i--)
        {
            if (Game.M.campaign[i].Resolved)
            {
                Game.M.campaign.RemoveAt(i);
            }
        }
    }

    #region Common Supporting Functions

    #region Naval

    /// <summary>
    /// Picks a destination for the fleet at (x, y) relative to its gather point. Candidate pools
    /// are tried in turn: ports ordered for the fleet's type, then major ports, then minor ports,
    /// then the map's entry hexes. A later pool is searched only if the earlier ones found nothing.
    /// The result is the last hex of a sea route toward the chosen port, or Hex.Null if nothing
    /// qualifies.
    /// </summary>
    public static Hex.MapXY GetPort(int x, int y, int gatherX, int gatherY)
    {
        List<Hex.MapXY> list = new List<Hex.MapXY>();
        // The type checks run in sequence, so a fleet matching more than one type takes the last
        // match's pool. A fleet matching none starts with an empty pool and falls through to the
        // major ports.
        if (Game.M.map[x, y].naval.IsCarrierFleet())
        {
            list = CVports;
        }

        if (Game.M.map[x, y].naval.IsSubFleet())
        {
            list = SSports;
        }

        if (Game.M.map[x, y].naval.IsSurfaceAttackFleet())
        {
            list = BGports;
            list.AddRange(CVports);
        }


        // A fleet carrying land or air units only accepts major or minor ports that have a
        // disembark hex within range 3 (AIDisembark3Range).
        bool hasLandUnit = (Game.M.map[x, y].naval.HasLandUnit() || Game.M.map[x, y].naval.HasAirUnit());

        // Candidates must lie less than twice the fleet's MaxMove in straight-line distance from
        // the gather point; MaxMove 4 allows ports under 8 hexes away.
        int max = Game.M.map[x, y].naval.MaxMove * 2;
        float score = 0f;
        Hex.MapXY position = Hex.Null;

        // atsea
        foreach (Hex.MapXY item in list)
        {
            // The fleet's own hex and the gather hex are excluded. check1 requires a cooperating
            // controller plus either friendly fighter cover or no enemy air reach. check2 requires
            // friendly control, naval.IsNullG on the port's fleet and the same water area.
            if (!Hex.IsXYEqual(item, x, y) && !Hex.IsXYEqual(item, gatherX, gatherY))
            {
                bool check1 = Game.M.country[Game.M.map[item.x, item.y].control]
                    .Cooperate(Game.M.map[x, y].naval.owner()) &&
                              (FriendlyIntCover(item.x, item.y) > 0 || EnemyAirThreat(item.x, item.y) == 0);
                bool check2 = Game.M.map[item.x, item.y].IsFriendlyControl(Game.M.map[x, y].naval.owner()) &&
                              Game.M.map[item.x, item.y].naval.IsNullG &&
                              Game.M.map[item.x, item.y].IsSameWaterArea(x, y);
                if (check1 && check2)
                {
                    // Every qualifying port in range replaces the earlier choice when its route is
                    // non-empty, so the last such port in pool order wins. The position stored is
                    // the final hex of the route AStarSeaMovement returns.
                    score = Hex.EucDistance(gatherX, gatherY, item.x, item.y);
                    if (score < max)
                    {
                        score = max;
                        List<MapXY> route = Hex.AStarSeaMovement(x, y, item.x, item.y, Game.M.map[x, y].naval.owner());
                        if (route.Count > 0)
                        {
                            position = route[route.Count - 1];
                        }
                    }
                }
            }
        }

        // major
        if (!Hex.IsValidMapXY(position))
        {
            max = Game.M.map[x, y].naval.MaxMove * 2;
            foreach (Hex.MapXY item in MajorPorts)
            {
                if (!Hex.IsXYEqual(item, x, y) && !Hex.IsXYEqual(item, gatherX, gatherY))
                {
                    bool check1 = Game.M.country[Game.M.map[item.x, item.y].control]
                        .Cooperate(Game.M.map[x, y].naval.owner()) &&
                                  (FriendlyIntCover(item.x, item.y) > 0 || EnemyAirThreat(item.x, item.y) == 0);
                    bool check2 = Game.M.map[item.x, item.y].IsFriendlyControl(Game.M.map[x, y].naval.owner()) &&
                                  Game.M.map[item.x, item.y].naval.IsNullG &&
                                  Game.M.map[item.x, item.y].IsSameWaterArea(x, y);
                    bool check3 = true;
                    if (hasLandUnit)
                    {
                        check3 = Hex.IsValidMapXY(MapFind.AIDisembark3Range(item.x, item.y));
                    }

                    if (check1 && check2 && check3)
                    {
                        score = Hex.EucDistance(gatherX, gatherY, item.x, item.y);

                        if (score < max)
                        {
                            score = max;
                            List<MapXY> route =
                                Hex.AStarSeaMovement(x, y, item.x, item.y, Game.M.map[x, y].naval.owner());
                            if (route.Count > 0)
                            {
                                position = route[route.Count - 1];
                            }
                        }
                    }
                }
            }
        }

        // minor
        if (!Hex.IsValidMapXY(position))
        {
            max = Game.M.map[x, y].naval.MaxMove * 2;
            foreach (Hex.MapXY item in MinorPorts)
            {
                if (!Hex.IsXYEqual(item, x, y) && !Hex.IsXYEqual(item, gatherX, gatherY))
                {
                    bool check1 = Game.M.country[Game.M.map[item.x, item.y].control]
                        .Cooperate(Game.M.map[x, y].naval.owner()) &&
                                  (FriendlyIntCover(item.x, item.y) > 0 || EnemyAirThreat(item.x, item.y) == 0);
                    bool check2 = Game.M.map[item.x, item.y].IsFriendlyControl(Game.M.map[x, y].naval.owner()) &&
                                  Game.M.map[item.x, item.y].naval.IsNullG &&
                                  Game.M.map[item.x, item.y].IsSameWaterArea(x, y);
                    bool check3 = true;
                    if (hasLandUnit)
                    {
                        check3 = Hex.IsValidMapXY(MapFind.AIDisembark3Range(item.x, item.y));
                    }

                    if (check1 && check2 && check3)
                    {
                        score = Hex.EucDistance(gatherX, gatherY, item.x, item.y);

                        if (score < max)
                        {
                            score = max;
                            List<MapXY> route =
                                Hex.AStarSeaMovement(x, y, item.x, item.y, Game.M.map[x, y].naval.owner());
                            if (route.Count > 0)
                            {
                                position = route[route.Count - 1];
                            }
                        }
                    }
                }
            }
        }

        // enter
        if (!Hex.IsValidMapXY(position))
        {
            max = Game.M.map[x, y].naval.MaxMove * 2;
            // Last resort: the map's entry hexes in the same water area, with the same distance
            // test but none of the control or air checks.
            foreach (Hex.MapXY item in Game.M.loop.EnterXY)
            {
                score = Hex.EucDistance(gatherX, gatherY, item.x, item.y);

                if (score < max && Game.M.map[x, y].IsSameWaterArea(item.x, item.y))
                {
                    score = max;
                    List<MapXY> route = Hex.AStarSeaMovement(x, y, item.x, item.y, Game.M.map[x, y].naval.owner());
                    if (route.Count > 0)
                    {
                        position = route[route.Count - 1];
                    }
                }
            }
        }

        return position;
    }

    /// <summary>
    /// Returns the index in enemyFleets of the nearest enemy fleet at sea in the same water area
    /// that lies within this fleet's MaxMove and has lower surface effectiveness, or -1 if there is
    /// none. Entries whose hex has no ships left are pruned from enemyFleets during the scan.
    /// </summary>
    public static int GetClosestEnemyNonSubFleetNotInPort(int x, int y)
    {
        // Starting the best distance at MaxMove both caps the range and lets nearer fleets replace
        // farther ones: with MaxMove 5, fleets at 3 and 4.5 yield the one at 3.
        float score = Game.M.map[x, y].naval.MaxMove;
        FleetStats.Details details = FleetStats.EffectivenessNavalCombat(Game.M.map[x, y].naval.group);
        FleetStats.Details details2;
        float distance;
        int position = -1;

        for (int i = enemyFleets.Count - 1; i > -1; i--)
        {
            if (Game.M.map[enemyFleets[i].x, enemyFleets[i].y].naval.Count > 0)
            {
                if (!Game.M.map[enemyFleets[i].x, enemyFleets[i].y].IsPort())
                {
                    if (Game.M.map[x, y].IsSameWaterArea(enemyFleets[i].x, enemyFleets[i].y))
                    {
                        distance = Hex.EucDistance(x, y, enemyFleets[i].x, enemyFleets[i].y);
                        details2 =
                            FleetStats.EffectivenessNavalCombat(Game.M.map[enemyFleets[i].x, enemyFleets[i].y].naval
                                .group);
                        if (distance < score && details.eSurface > details2.eSurface)
                        {
                            score = distance;
                            position = i;
                        }
                    }
                }
            }
            else
            {
                enemyFleets.RemoveAt(i);
            }
        }

        return position;
    }

    /// <summary>
    /// Like the index version, but it also requires SurfaceMayAttackFleet at the target and returns
    /// the fleet's map position, or Hex.Null.
    /// </summary>
    public static Hex.MapXY GetClosestEnemyNonCarrierNonSubFleetNotInPort(int x, int y)
    {
        float score = Game.M.map[x, y].naval.MaxMove;
        FleetStats.Details details = FleetStats.EffectivenessNavalCombat(Game.M.map[x, y].naval.group);
        FleetStats.Details details2;
        float distance;
        Hex.MapXY move = Hex.Null;

        for (int i = enemyFleets.Count - 1; i > -1; i--)
        {
            if (Game.M.map[enemyFleets[i].x, enemyFleets[i].y].naval.Count > 0)
            {
                if (!Game.M.map[enemyFleets[i].x, enemyFleets[i].y].IsPort() &&
                    Game.M.map[x, y].IsSameWaterArea(enemyFleets[i]))
                {
                    if (MapFind.SurfaceMayAttackFleet(enemyFleets[i].x, enemyFleets[i].y))
                    {
                        distance = Hex.EucDistance(x, y, enemyFleets[i].x, enemyFleets[i].y);
                        details2 =
                            FleetStats.EffectivenessNavalCombat(Game.M.map[enemyFleets[i].x, enemyFleets[i].y].naval
                                .group);
                        if (distance < score && details.eSurface > details2.eSurface)
                        {
                            score = distance;
                            move = enemyFleets[i];
                        }
                    }
                }
            }
            else
            {
                enemyFleets.RemoveAt(i);
            }
        }

        return move;
    }

    /// <summary>
    /// Carrier version: it skips fleets whose first ship is a submarine, requires clear flying
    /// weather at the target and compares naval air effectiveness instead of surface effectiveness.
    /// </summary>
    public static int GetClosestEnemyNonSubFleetNotInPortForCarrierAttack(int x, int y)
    {
        float score = Game.M.map[x, y].naval.MaxMove;
        FleetStats.Details details = FleetStats.EffectivenessNavalCombat(Game.M.map[x, y].naval.group);
        FleetStats.Details details2;
        float distance;
        int position = -1;

        for (int i = enemyFleets.Count - 1; i > -1; i--)
        {
            if (Game.M.map[enemyFleets[i].x, enemyFleets[i].y].naval.Count > 0)
            {
                if (!Game.M.map[enemyFleets[i].x, enemyFleets[i].y].IsPort())
                {
                    if (!Game.M.map[enemyFleets[i].x, enemyFleets[i].y].naval.group[0].IsSub() &&
                        Game.M.map[x, y].IsSameWaterArea(enemyFleets[i]))
                    {
                        if (Game.M.map[enemyFleets[i].x, enemyFleets[i].y].WeatherIsClearForAir())
                        {
                            distance = Hex.EucDistance(x, y, enemyFleets[i].x, enemyFleets[i].y);
                            details2 =
                                FleetStats.EffectivenessNavalCombat(Game.M.map[enemyFleets[i].x, enemyFleets[i].y]
                                    .naval.group);
                            if (distance < score && details.eNavalAir > details2.eNavalAir)
                            {
                                score = distance;
                                position = i;
                            }
                        }
                    }
                }
            }
            else
            {
                enemyFleets.RemoveAt(i);
            }
        }

        return position;
    }

    /// <summary>
    /// Targets fleets in port. The range is the global fleetMovement, not this fleet's MaxMove, and
    /// a fleet exactly fleetMovement away fails the strict first distance test.
    /// </summary>
    public static int GetClosestEnemyFleetInPortForCarrierAttack(int x, int y)
    {
        float score = Game.M.fleetMovement;
        FleetStats.Details details = FleetStats.EffectivenessNavalCombat(Game.M.map[x, y].naval.group);
        FleetStats.Details details2;
        float distance;
        int position = -1;

        for (int i = enemyFleets.Count - 1; i > -1; i--)
        {
            if (Game.M.map[enemyFleets[i].x, enemyFleets[i].y].naval.Count > 0)
            {
                if (Game.M.map[enemyFleets[i].x, enemyFleets[i].y].IsPort())
                {
                    distance = Hex.EucDistance(x, y, enemyFleets[i].x, enemyFleets[i].y);
                    details2 =
                        FleetStats.EffectivenessNavalCombat(Game.M.map[enemyFleets[i].x, enemyFleets[i].y].naval
                            .group);
                    if (distance < score && details.eNavalAir > details2.eNavalAir)
                    {
                        if (Game.M.map[x, y].IsSameWaterArea(enemyFleets[i].x, enemyFleets[i].y))
                        {
                            if (Hex.EucDistance(x, y, enemyFleets[i].x, enemyFleets[i].y) <= Game.M.fleetMovement)
                            {
                                if (Game.M.map[enemyFleets[i].x, enemyFleets[i].y].WeatherIsClearForAir())
                                {
                                    score = distance;
                                    position = i;
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                enemyFleets.RemoveAt(i);
            }
        }

        return position;
    }

    #endregion

    #region Land

    /// <summary>
    /// Rebuilds the land queue from units that still have movement and belong to a major power or a
    /// non-neutral country. The priority batch comes first: out-of-supply HQs, units at or below
    /// half supplies, suppressed units on Defend-or-better hexes, and unsupplied units in round 6.
    /// A garrisons follow, then D and GD garrisons, then G garrisons. Units that fit none of these
    /// groups are not queued.
    /// </summary>
    private void FindActionLandUnits()
    {
        List<Hex.MapXY> list1 = new List<Hex.MapXY>();
        List<Hex.MapXY> list2 = new List<Hex.MapXY>();
        List<Hex.MapXY> list3 = new List<Hex.MapXY>();
        List<Hex.MapXY> list4 = new List<Hex.MapXY>();
        landUnitsToMove.Clear();
        for (int x = 0; x < Game.M.mapWidth; x++)
        {
            for (int y = 0; y < Game.M.mapHeight; y++)
            {
                if (Game.M.map[x, y].HasFriendlyLand())
                {
                    if (Game.M.country[Game.M.map[x, y].land.owner].IsMajorPower() ||
                        !Game.M.country[Game.M.map[x, y].land.owner].IsNeutral())
                    {
                        if (Game.M.map[x, y].land.moveLeft > 0)
                        {
                            if (Game.M.map[x, y].land.IsHQ())
                            {
                                // A supplied HQ with movement is not queued here; HQs move through
                                // HQsToMove in round 13.
                                if (Game.M.map[x, y].supply.level == 0)
                                {
                                    list2.Add(Hex.ConvertMapXY(x, y, (int)Game.M.map[x, y].land.eGroundA));
                                }
                            }
                            else if (Game.M.map[x, y].land.supplies <= Game.M.halfUnitSupplyLevel ||
                                     (Game.M.map[x, y].land.suppression > SuppressionToRetreat &&
                                      IsOrderDefendOrBetter(x, y))
                                     || (IsFirstMoveRound && Game.M.map[x, y].supply.level == 0))
                            {
                                list2.Add(Hex.ConvertMapXY(x, y, (int)Game.M.map[x, y].land.eGroundA));
                            }
                            else if (Game.M.map[x, y].land.IsA_Garrison)
                            {
                                list1.Add(Hex.ConvertMapXY(x, y, (int)Game.M.map[x, y].land.eGroundA));
                            }
                            else if (Game.M.map[x, y].land.IsD_Garrison || Game.M.map[x, y].land.IsGD_Garrison)
                            {
                                // D and GD garrisons are ranked by strength divided by adjacent
                                // enemies plus one, truncated. Strength 10 with 4 enemy neighbours
                                // gives 2; the same unit with none gives 10.
                                list4.Add(Hex.ConvertMapXY(x, y,
                                    (int)(Game.M.map[x, y].land.eGroundA / (MapFind.EnemiesNextToCount(x, y) + 1))));
                            }
                            else if (Game.M.map[x, y].land.IsG_Garrison)
                            {
                                list3.Add(Hex.ConvertMapXY(x, y, (int)Game.M.map[x, y].land.eGroundA));
                            }
                        }
                    }
                }
            }
        }

        // The ascending sorts put weaker units first within their batch.
        list1 = list1.OrderBy(i => i.g).ToList();
        list4 = list4.OrderBy(i => i.g).ToList();
        list1 = list1.OrderBy(i => i.g).ToList();

        // Final queue order: priority batch, A garrisons, D and GD garrisons, G garrisons.
        landUnitsToMove.AddRange(list2);
        landUnitsToMove.AddRange(list1);
        landUnitsToMove.AddRange(list4);
        landUnitsToMove.AddRange(list3);
    }

    /// <summary>
    /// Clears the land queue and appends every friendly non-neutral HQ to HQsToMove for round 13.
    /// The scan run just before it in round 11 empties HQsToMove through ResetVars, so the list
    /// starts empty.
    /// </summary>
    private void FindActionHQLandUnits()
    {
        landUnitsToMove.Clear();
        for (int x = 0; x < Game.M.mapWidth; x++)
        {
            for (int y = 0; y < Game.M.mapHeight; y++)
            {
                if (Game.M.map[x, y].HasFriendlyLand() && Game.M.map[x, y].land.IsHQ() &&
                    !Game.M.country[Game.M.map[x, y].land.owner].IsNeutral())
                {
                    HQsToMove.Add(Hex.ConvertMapXY(x, y));
                }
            }
        }
    }

    #endregion

    #region FrontLine

    /// <summary>
    /// Rebuilds every per-turn grid and objective list. ResetVars also empties the land and air
    /// queues, so queue building must follow a scan. A first map pass adds influence, unit counts,
    /// air reach, map-order areas, oil reserves and air garrison targets. A second pass, which
    /// needs the completed grids, sets orders at threatened friendly objectives. Later passes
    /// compute safeHex, enemy objectives, retreat flags and local reinforcement, and the lists are
    /// sorted at the end.
    /// </summary>
    private void FrontLineScan()
    {
        ResetVars();
        List<Hex.MapXY> list;

        for (int x = 0; x < Game.M.mapWidth; x++)
        {
            for (int y = 0; y < Game.M.mapHeight; y++)
            {
                // Friendly Land
                if (Game.M.map[x, y].HasFriendlyLandNonNeutral())
                {
                    // Units whose kind is no longer available have replacements switched off.
                    if (!Game.M.kind.IsAvailable(Game.M.map[x, y].land.owner, Game.M.map[x, y].land.kind))
                    {
                        Game.M.map[x, y].land.ReplacementOff();
                    }

                    if (Game.M.map[x, y].land.gather.g == 106 &&
                        !Game.M.map[x, y].supply.IsInSupplySourceRange() &&
                        Game.M.map[x, y].IsWater())
                    {
                        objSupplyShore.Add(Hex.ConvertMapXY(x, y));
                    }

                    // Summed per controller: a unit with oilUse 2 adds 8 to its controller's
                    // reserve.
                    oilReserve[Game.M.map[x, y].land.Controller] += Game.M.map[x, y].land.oilUse * OilReserveMultiple;

                    // A moving major power's HQ adds to hQArea within its movement range instead
                    // of adding influence; every other friendly land unit adds to friendlyIM and
                    // friendlyLandCount.
                    bool isPMHQ = Game.M.map[x, y].land.IsHQ() && Game.M.country[Game.M.map[x, y].land.owner].IsItMyTurn() && Game.M.country[Game.M.map[x, y].land.owner].IsMajorPower();

                    list = Hex.BreadthAreaSameLandMass(x, y, Game.M.AI_TacticalRange);
                    foreach (Hex.MapXY hex in list)
                    {
                        if (!isPMHQ)
                        {
                            if (hex.g < Game.M.AI_TacticalRange)
                            {
                                friendlyLandCount[hex.x, hex.y]++;
                            }

                            friendlyIM[hex.x, hex.y] += Game.M.map[x, y].land.eGroundA / (hex.g + 1);
                        }

                        if (isPMHQ && hex.g <= Game.M.map[x, y].land.move)
                        {
                            hQArea[hex.x, hex.y]++;
                        }
                    }
                }

                // Control and Supply Level
                if (Game.M.country[Game.M.map[x, y].control].IsItMyTurn() &&
                    Game.M.country[Game.M.map[x, y].control].politics.alliance == Game.M.moveOrderTurn &&
                    Game.M.map[x, y].supply.IsPartiallySupplied())
                {
                    // Defense scores are computed only for partially supplied hexes controlled by
                    // a country whose turn it is and whose alliance is moving; all other hexes
                    // keep 0.
                    HexCalcDefense(x, y);
                }
                
                // No-offensive and air offensive map orders mark every hex the simple area search
                // returns within AI_TacticalRange.
                if (Game.M.map[x, y].IsAIOrderNoOffensive())
                {
                    list = Hex.BreadthAreaSimple(x, y, Game.M.AI_TacticalRange);
                    foreach (Hex.MapXY hex in list)
                    {
                        noLandOffensive[hex.x, hex.y] = true;
                    }
                }

                if (Game.M.map[x, y].IsAIOrderAirOffensive())
                {
                    list = Hex.BreadthAreaSimple(x, y, Game.M.AI_TacticalRange);
                    foreach (Hex.MapXY hex in list)
                    {
                        airOffensive[hex.x, hex.y] = true;
                    }
                }

                // Friendly Air
                if (Game.M.map[x, y].HasFriendlyAir() && Game.M.map[x, y].air.moveLeft > 0)
                {
                    // Air units with movement left are queued for round 5 and add their reach to
                    // the friendly air grids and their oil use to the reserve.
                    airUnitsToBeMoved.Add(Hex.ConvertMapXY(x, y));
                    SetAirZoneFriendly(x, y, true);
                    oilReserve[Game.M.map[x, y].air.Controller] +=
                        Game.M.map[x, y].air.oilUse * OilReserveMultiple;
                }

                // Enemy Naval and Land
                if (Game.M.map[x, y].HasNonPhasingEnemyUnit())
                {
                    // Enemy land units add falloff influence and a count. An enemy unit on a hex
                    // without a land unit adds only 0.01 per hex, which is enough to pass the
                    // enemyIM > 0 tests, such as the one that makes an objective eligible for
                    // orders, while barely changing the ratios.
                    list = Hex.BreadthAreaSameLandMass(x, y, Game.M.AI_TacticalRange);
                    foreach (Hex.MapXY hex in list)
                    {
                        if (Game.M.map[x, y].HasLand)
                        {
                            enemyLandCount[hex.x, hex.y]++;
                            enemyIM[hex.x, hex.y] += Game.M.map[x, y].land.eGroundA / (hex.g + 1);
                        }
                        else
                        {
                            enemyIM[hex.x, hex.y] += 0.01f;
                        }
                    }

                    if (Game.M.map[x, y].HasLand)
                    {
                        // enemyThreatLand marks every hex the enemy land unit can reach with its
                        // full movement.
                        list = Hex.BreadthAreaLand(x, y, Game.M.map[x, y].land.owner, Game.M.map[x, y].land.move);
                        foreach (Hex.MapXY hex in list)
                        {
                            enemyThreatLand[hex.x, hex.y] = true;
                        }
                    }
                }

                // Enemy Air
                if (Game.M.map[x, y].HasNonPhasingEnemyAirUnit())
                {
                    SetAirZoneEnemy(x, y);
                }

                // Carrier groups extend enemy bomber reach over their strike range.
                if (Game.M.map[x, y].HasNonPhasingEnemyNavalCVGroup())
                {
                    SetAirZoneEnemyCV(x, y);
                }

                // AI Bombing Set
                if (Game.M.country[Game.M.map[x, y].control].IsItMyTurn(Game.M.moveOrderTurn) &&
                    Game.M.map[x, y].HasEmptyAir)
                {
                    // An interceptor order adds the first hex with damaged production found within
                    // the range given by kind.Specs. Fighter and bomber garrison orders add the
                    // hex itself, tagged with AirGarrisonG.
                    if (Game.M.map[x, y].IsAIOrderAirInterceptors())
                    {
                        list = Hex.BreadthAreaAir(x, y, Game.M.map[x, y].control,
                            Game.M.kind.Specs(Game.M.map[x, y].control, 11, 14));
                        foreach (Hex.MapXY hex in list)
                        {
                            if (Game.M.map[hex.x, hex.y].productionDamaged > 0)
                            {
                                objInterceptorGarrison.Add(Hex.ConvertMapXY(hex.x, hex.y));
                                break;
                            }
                        }
                    }

                    if (Game.M.map[x, y].IsAIOrderFighterGarrison())
                    {
                        objInterceptorGarrison.Add(Hex.ConvertMapXY(x, y, AirGarrisonG));
                    }

                    if (Game.M.map[x, y].IsAIOrderBomberGarrison())
                    {
                        objBomber.Add(Hex.ConvertMapXY(x, y, AirGarrisonG));
                    }
                }
            }
        }

        for (int x = 0; x < Game.M.mapWidth; x++)
        {
            for (int y = 0; y < Game.M.mapHeight; y++)
            {
                // Enemy FriendlyLand
                if (Game.M.map[x, y].IsObjective(Game.M.moveOrderTurn) &&
                    Game.M.map[x, y].IsControllersTurn() && enemyIM[x, y] > 0f)
                {
                    // Runs in a separate pass because it reads the completed enemyIM,
                    // friendlyLandCount and air grids.
                    SetOrdersForFriendlyObjective(x, y);
                }
            }
        }

        enemyPorts.Clear();
        for (int x = 0; x < Game.M.mapWidth; x++)
        {
            for (int y = 0; y < Game.M.mapHeight; y++)
            {
                // Field Supply
                safeHex[x, y] = Game.M.map[x, y].supply.level * FriendlyIMRatio(x, y);

                // Enemy Counter Pop-offs, only if Controller is the enemy and the HexHasObjective
                if (Game.M.map[x, y].IsObjective(Game.M.moveOrderTurn))
                {
                    // Enemy-controlled objectives: ports go to enemyPorts, and those reached by
                    // friendly influence become occupy targets with demand 5.
                    if (Game.M.map[x, y].IsNonPhasingEnemyControl())
                    {
                        if (Game.M.map[x, y].IsPort())
                        {
                            enemyPorts.Add(Hex.ConvertMapXY(x, y));
                        }

                        if (friendlyIM[x, y] > 0f)
                        {
                            if (Game.M.map[x, y].ProductionValue > 0 || Game.M.map[x, y].OilValue > 0)
                            {
                                objOccupyPriority.Add(Hex.ConvertMapXY(x, y, 5));
                            }
                            else
                            {
                                objOccupy.Add(Hex.ConvertMapXY(x, y, 5));
                            }


                            list = Hex.BreadthAreaSameLandMass(x, y, Game.M.AI_TacticalRange);
                            foreach (Hex.MapXY hex in list)
                            {
                                if (Game.M.map[x, y].IsSameLandMass(hex))
                                {
                                    enemyIM[hex.x, hex.y] += 0.01f; // Stop pursuit if whats left is spread thin
                                }
                            }
                        }
                    }
                }
            }
        }

        // Surrender Ploy Switch
        for (int x = 0; x < Game.M.mapWidth; x++)
        {
            // A friendly-controlled hex with a non-hold defend order and manpower morale value 0
            // is flagged for retreat when enemy control holds at least as many defend, garrison or
            // hold ordered hexes in its seven-hex area as friendly control does. Equal counts,
            // including zero against zero, flag it.
            for (int y = 0; y < Game.M.mapHeight; y++)
            {
                if (Game.M.map[x, y].ManpowerMoraleValue == 0 && Game.M.map[x, y].IsAIOrderAnyDefendNonHold() &&
                    Game.M.map[x, y].IsPhasingFriendlyControl())
                {
                    List<Hex.MapXY> list2 = Hex.Get7HexArea(x, y);
                    int check = 0;
                    int check2 = 0;
                    foreach (Hex.MapXY hex in list2)
                    {
                        if (Game.M.map[hex.x, hex.y].IsNonPhasingEnemyControl() &&
                            Game.M.map[hex.x, hex.y].IsAIMapOrderAnyDefendGarrisonOrHold())
                        {
                            check++;
                        }

                        if (Game.M.map[hex.x, hex.y].IsPhasingFriendlyControl() &&
                            Game.M.map[hex.x, hex.y].IsAIMapOrderAnyDefendGarrisonOrHold())
                        {
                            check2++;
                        }
                    }

                    if (check >= check2)
                    {
                        retreat[x, y] = true;
                    }
                }

                // A Retreat map order (14) marks the whole tactical area for retreat.
                if (Game.M.map[x, y].GetAIOrder() == 14)
                {
                    list = Hex.BreadthAreaSimple(x, y, Game.M.AI_TacticalRange);
                    foreach (Hex.MapXY hex in list)
                    {
                        retreat[hex.x, hex.y] = true;
                    }
                }
            }
        }

        // No Units Close Frontline
        for (int x = 0; x < Game.M.mapWidth; x++)
        {
            // Thinly held front: a non-garrison hex with a front order and fewer than
            // AI_TacticalRange friendly units counting it is examined. list2 collects nearby
            // non-garrison friendly kind 1 units as merge partners.
            for (int y = 0; y < Game.M.mapHeight; y++)
            {
                if (Game.M.map[x, y].IsControllersTurn() && !Game.M.map[x, y].IsAIOrderAnyGarrisonOrHold() &&
                    friendlyLandCount[x, y] < Game.M.AI_TacticalRange
                    && frontLineOrders[x, y] > 0)
                {
                    list = Hex.BreadthAreaSameLandMass(x, y, Game.M.AI_TacticalRange);
                    float check = 0f;
                    List<Hex.MapXY> list2 = new List<Hex.MapXY>();
                    foreach (Hex.MapXY hex in list)
                    {
                        if (Game.M.map[hex.x, hex.y].HasFriendlyLandNonNeutral() && Game.M.map[hex.x, hex.y].land.kind == 1 && !Game.M.map[hex.x, hex.y].IsAI_G_OrderGarrison())
                        {
                            list2.Add(hex);
                        }

                        if (Game.M.map[hex.x, hex.y].IsLand())
                        {
                            check++;
                        }
                    }

                    // check becomes the land share of the area times AI_TacticalRange. For
                    // example, 14 land hexes out of 19 with range 3 gives about 2.2, so the hex is
                    // reinforced when fewer friendly units than that count it and enemies count it
                    // more often.
                    check = check / list.Count * Game.M.AI_TacticalRange;
                    if (friendlyLandCount[x, y] < check && enemyLandCount[x, y] > friendlyLandCount[x, y])
                    {
                        bool cancel = false;
                        foreach (Hex.MapXY hex in list)
                        {
                            if (Game.M.map[hex.x, hex.y].HasFriendlyLandNonNeutral() &&
                                !Game.M.map[hex.x, hex.y].land.IsGarrisonStatus())
                            {
                                // A kind 3 unit of a country with majorOrMinor set, above the kind
                                // 2 health spec and not on a D garrison hex, gives Specs(owner, 1,
                                // 0) health to the first same-owner partner within
                                // AI_TacticalRange. Both units then become kind 2 with the kind 2
                                // maximum health.
                                if (Game.M.country[Game.M.map[hex.x, hex.y].land.owner].politics.majorOrMinor &&
                                    Game.M.map[hex.x, hex.y].land.kind == 3 &&
                                    !Game.M.map[hex.x, hex.y].IsAI_D_OrderGarrison() &&
                                    Game.M.map[hex.x, hex.y].land.health >
                                    Game.M.kind.Specs(Game.M.map[hex.x, hex.y].land.owner, 2, 0) &&
                                    Game.M.kind.IsAvailable(Game.M.map[hex.x, hex.y].land.owner, 2))
                                {
                                    int check2 = Game.M.map[hex.x, hex.y].land.owner;
                                    bool check3 = false;

                                    foreach (Hex.MapXY item in list2)
                                    {
                                        if (Hex.HexDistance(hex, item) < Game.M.AI_TacticalRange &&
                                            check2 == Game.M.map[item.x, item.y].land.owner)
                                        {
                                            Game.M.map[hex.x, hex.y].land.health -=
                                                Game.M.kind.Specs(check2, 1, 0); // hp loss
                                            Game.M.map[hex.x, hex.y].land.kind = 2;
                                            Game.M.map[hex.x, hex.y].land.maxHealth =
                                                Game.M.kind.Specs(check2, 2, 0);
                                            Game.M.map[item.x, item.y].land.maxHealth =
                                                Game.M.kind.Specs(check2, 2, 0);
                                            Game.M.map[item.x, item.y].land.health +=
                                                Game.M.kind.Specs(check2, 1, 0); // hp gain
                                            Game.M.map[item.x, item.y].land.kind = 2;

                                            // Experience is mixed by health. A partner with
                                            // experience 10 and health 6 after the gain, receiving
                                            // 2 health from a unit with experience 20, ends at
                                            // (10*6 + 20*2) / 8 = 12.5.
                                            Game.M.map[item.x, item.y].land.experience =
                                                (Game.M.map[item.x, item.y].land.experience *
                                                 Game.M.map[item.x, item.y].land.health +
                                                 Game.M.map[hex.x, hex.y].land.experience *
                                                 Game.M.kind.Specs(check2, 1, 0)) /
                                                (Game.M.map[item.x, item.y].land.health +
                                                 Game.M.kind.Specs(check2, 1, 0));
                                            // Names rotate through the owner's name pools. The
                                            // giver's old name goes to pool 3 and the partner's to
                                            // pool 1, and both take new names from pool 2; the
                                            // partner falls back to Reserve Corps when pool 2 is
                                            // empty.
                                            if (Game.M.map[hex.x, hex.y].land.name.Length > 0)
                                            {
                                                Game.M.unitNames[check2, 3].Add(Game.M.map[hex.x, hex.y].land.name);
                                            }

                                            if (Game.M.unitNames[check2, 2].Count > 0)
                                            {
                                                Game.M.map[hex.x, hex.y].land.name =
                                                    Game.M.unitNames[check2, 2][0];
                                                Game.M.unitNames[check2, 2].RemoveAt(0);
                                            }

                                            if (Game.M.map[item.x, item.y].land.name.Length > 0)
                                            {
                                                Game.M.unitNames[check2, 1].Add(Game.M.map[item.x, item.y].land.name);
                                            }

                                            if (Game.M.unitNames[check2, 2].Count > 0)
                                            {
                                                Game.M.map[item.x, item.y].land.name =
                                                    Game.M.unitNames[check2, 2][0];
                                                Game.M.unitNames[check2, 2].RemoveAt(0);
                                            }
                                            else
                                            {
                                                Game.M.map[item.x, item.y].land.name = "Reserve Corps";
                                            }

                                            check3 = true;
                                            break;
                                        }
                                    }

                                    // With no partner and kind 1 available, a detached unit is
                                    // placed on the first empty, allied-controlled, supplied hex
                                    // next to the thin front hex, not next to the source unit.
                                    if (!check3)
                                    {
                                        if (Game.M.kind.IsAvailable(check2, 1))
                                        {
                                            foreach (Hex.MapXY item in Hex.Get6HexArea(x, y))
                                            {
                                                if (!Game.M.map[item.x, item.y].HasLandUnit() &&
                                                    Game.M.country[Game.M.map[item.x, item.y].control]
                                                        .IsAllied(check2)
                                                    && Game.M.map[item.x, item.y].supply.level > 0)
                                                {
                                                    Game.M.map[item.x, item.y].land =
                                                        UnitFactory.DetachFromCorp(ref Game.M.map[hex.x, hex.y].land);
                                                    ObjectManager.InstantiateLandUnit(item.x, item.y);
                                                    cancel = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                }


                                // A kind 4 unit above 70% health and at the full kind 4 maximum
                                // health splits in the same way into a free adjacent hex.
                                if (Game.M.map[hex.x, hex.y].land.kind == 4 &&
                                    !Game.M.map[hex.x, hex.y].IsAI_D_OrderGarrison() &&
                                    Game.M.map[hex.x, hex.y].land.HealthFraction > .7f && Game.M.kind.IsAvailable(
                                        Game.M.map[hex.x, hex.y].land.owner, 4) &&
                                    Game.M.map[hex.x, hex.y].land.maxHealth ==
                                    Game.M.kind.Specs(Game.M.map[hex.x, hex.y].land.owner,
                                        Game.M.map[hex.x, hex.y].land.kind, 0))
                                {
                                    int check2 = Game.M.map[hex.x, hex.y].land.owner;
                                    foreach (Hex.MapXY item in Hex.Get6HexArea(x, y))
                                    {
                                        if (!Game.M.map[item.x, item.y].HasLandUnit() &&
                                            Game.M.country[Game.M.map[item.x, item.y].control].IsAllied(check2)
                                            && Game.M.map[item.x, item.y].supply.level > 0)
                                        {
                                            Game.M.map[item.x, item.y].land =
                                                UnitFactory.SplitArmy(ref Game.M.map[hex.x, hex.y].land);
                                            ObjectManager.InstantiateLandUnit(item.x, item.y);
                                            cancel = true;
                                            break;
                                        }
                                    }
                                }
                            }

                            // A newly placed unit is counted across the whole area and ends this
                            // area's search. A merge alone does not set cancel, so the search
                            // continues after it.
                            if (cancel)
                            {
                                foreach (Hex.MapXY area in list)
                                {
                                    friendlyLandCount[area.x, area.y]++;
                                }

                                break;
                            }
                        }
                    }
                }
            }
        }

        // Organize OrderLists
        airUnitsToBeMoved = airUnitsToBeMoved.OrderByDescending(i => i.g).ToList();

        // Ground objective lists are sorted by demand, highest first; the interceptor garrison and
        // bomber lists are sorted ascending.
        objWeak = objWeak.OrderByDescending(i => i.g).ToList();
        objDefend = objDefend.OrderByDescending(i => i.g).ToList();
        objAttack = objAttack.OrderByDescending(i => i.g).ToList();
        objOccupy = objOccupy.OrderByDescending(i => i.g).ToList();
        objOccupyPriority = objOccupyPriority.OrderByDescending(i => i.g).ToList();

        objFighterCombat = objFighterCombat.OrderByDescending(i => i.g).ToList();
        objInterceptorGarrison = objInterceptorGarrison.OrderBy(i => i.g).ToList();
        objBomber = objBomber.OrderBy(i => i.g).ToList();
    }

    /// <summary>
    /// Sets the front order and objective entries for one friendly objective under enemy influence.
    /// Friendly strength in its tactical area (score2) is divided by 1 plus enemy strength
    /// (score3); enemy air, naval units and enemy-held objectives add 0.001 each, counting as
    /// presence only. When the hex is in supply source range and combat operations are normal, the
    /// ratio selects Assault (2.5+) or Attack (1.25+) under an attack win mode strategy, and
    /// otherwise Defend (0.35+) or Weak.
    /// </summary>
    public void SetOrdersForFriendlyObjective(int x, int y)
    {
        List<Hex.MapXY> list = new List<Hex.MapXY>(Hex.BreadthAreaSameLandMass(x, y, Game.M.AI_TacticalRange));
        bool check = false;
        float score;
        float score2 = 0f;
        float score3 = 1f; // stops div by zero

        if (IsThreatened(x, y))
        {
            objThreatened.Add(Hex.ConvertMapXY(x, y));
            objThreatened.Add(Hex.ConvertMapXY(x, y));
        }

        foreach (Hex.MapXY hex in list)
        {
            if (Game.M.map[hex.x, hex.y].HasFriendlyLandNonNeutral())
            {
                score2 += Game.M.map[hex.x, hex.y].land.eGroundA;
            }

            if (Game.M.map[hex.x, hex.y].HasNonPhasingEnemyLand())
            {
                check = true;
                score3 += Game.M.map[hex.x, hex.y].land.eGroundA;
            }

            if (Game.M.map[hex.x, hex.y].HasNonPhasingEnemyAir())
            {
                check = true;
                score3 += 0.001f;
            }

            if (Game.M.map[hex.x, hex.y].HasNonPhasingEnemyNaval())
            {
                check = true;
                score3 += 0.001f;
            }

            if (Game.M.map[hex.x, hex.y].IsObjective(Game.M.moveOrderTurn) &&
                Game.M.map[hex.x, hex.y].IsEnemyControl(Game.M.map[x, y].control))
            {
                check = true;
                score3 += 0.001f;
            }
        }

        if (check && NormalCombatOperations(x, y))
        {
            // Examples: friendly 30 against enemy 9 gives 30 / 10 = 3, Assault; against enemy 19
            // it gives 1.5, Attack; friendly 5 against enemy 19 gives 0.25, Weak.
            score = score2 / score3;

            #region Air Missions

            // Fighter requests need enemy bomber reach and real enemy strength (score3 above its
            // base of 1); their demand is 1 or 2 depending on which MapFind check passes.
            if (enemyBmbThreat[x, y] > 0 && score3 > 1f)
            {
                if (MapFind.NeedIntAirCover(x, y))
                {
                    objFighterCombat.Add(Hex.ConvertMapXY(x, y, 1));
                }
                else if (MapFind.Need2IntAirCover(x, y))
                {
                    objFighterCombat.Add(Hex.ConvertMapXY(x, y, 2));
                }
            }
            
            // Mixed means enough friendly units nearby, or friendly count times 3 at least twice
            // the enemy count. Two friendly against four enemy fails (6 < 8); three against four
            // passes (9 >= 8).
            bool mixedLandUnits = friendlyLandCount[x, y] >= Game.M.AI_TacticalRange || (friendlyLandCount[x, y] * InfantryToArmorRatioForGather >= enemyLandCount[x, y] * 2);

            if (score3 > 1f && FriendlyBmBThreat(x, y) == 0)
            {
                // Requested when enemy strength is present and no friendly bomber reaches the hex.
                // g is 1 minus enemy air reach, so hexes under more enemy air get lower values and
                // come earlier in the ascending bomber list.
                objBomber.Add(Hex.ConvertMapXY(x, y, 1 - EnemyAirThreat(x, y)));
            }
            #endregion
            #region Ground Missions
            if (Game.M.map[x, y].supply.IsInSupplySourceRange())
            {
                if (score >= MaxOffenseRatio && (Game.M.strategy[Game.M.country[Game.M.map[x, y].control].Controller].IsAttackWinmode))
                {
                    frontLineOrders[x, y] = AssaultFrontID;
                    
                    if (score3 < 1f)
                    {
                        if (friendlyLandCount[x, y] < 2)
                        {
                            objAttack.Add(Hex.ConvertMapXY(x, y, 2));
                        }
                        
                    }
                    else
                    {
                        // Bomber request values encode the order: 50 or 100 for Assault, 49 or 99
                        // for Attack, 48 or 98 for Defend, 47 or 97 for Weak. The higher value is
                        // used when air cover is already above its cap.
                        if (MapFind.HaveBomberSupport(x, y) && UnderMaxAirCover(x, y))
                        {
                            objBomber.Add(Hex.ConvertMapXY(x, y, 50));
                        }

                        if (HasMaxAirCover(x, y))
                        {
                            objBomber.Add(Hex.ConvertMapXY(x, y, 100));
                        }

                        // Assault asks for 1 more attacker when forces are mixed and 2 when not;
                        // Attack asks for 2 or 3, and Defend for 2 or 3.
                        if (!mixedLandUnits)
                        {
                            objAttack.Add(Hex.ConvertMapXY(x, y, 2));
                        }
                        else
                        {
                            objAttack.Add(Hex.ConvertMapXY(x, y, 1));
                        }
                    }
                }

                else if (score >= MinOffenseRatio && (Game.M.strategy[Game.M.country[Game.M.map[x, y].control].Controller].IsAttackWinmode))
                {
                    frontLineOrders[x, y] = AttackFrontID;
                    
                    if (score3 < 1f)
                    {
                        if (friendlyLandCount[x, y] < 2)
                        {
                            objAttack.Add(Hex.ConvertMapXY(x, y, 2));
                        }
                        
                    }
                    else
                    {
                        if (MapFind.HaveBomberSupport(x, y) && UnderMaxAirCover(x, y))
                        {
                            objBomber.Add(Hex.ConvertMapXY(x, y, 49));
                        }

                        if (HasMaxAirCover(x, y))
                        {
                            objBomber.Add(Hex.ConvertMapXY(x, y, 99));
                        }

                        if (mixedLandUnits)
                        {
                            objAttack.Add(Hex.ConvertMapXY(x, y, 2));
                        }
                        else
                        {
                            objAttack.Add(Hex.ConvertMapXY(x, y, 3));
                        }
                    }
                }
                else if (score >= MinDefenseRatio)
                {
                    frontLineOrders[x, y] = DefendFrontID;
                    if (mixedLandUnits)
                    {
                        objDefend.Add(Hex.ConvertMapXY(x, y, 2));
                    }
                    else
                    {
                        objDefend.Add(Hex.ConvertMapXY(x, y, 3)); 
                    }

                    if (MapFind.HaveBomberSupport(x, y) && UnderMaxAirCover(x, y))
                    {
                        objBomber.Add(Hex.ConvertMapXY(x, y, 48));
                    }

                    if (HasMaxAirCover(x, y))
                    {
                        objBomber.Add(Hex.ConvertMapXY(x, y, 98));
                    }
                }
                else if (score > 0 || (score2 == 0 && score3 > 0))
                {
                    // A hex with no friendly strength nearby has score 0 and reaches Weak through
                    // the second test, because score3 is at least 1.
                    objWeak.Add(Hex.ConvertMapXY(x, y, 4));
                    frontLineOrders[x, y] = WeakFrontID;
                    if (MapFind.HaveBomberSupport(x, y) && UnderMaxAirCover(x, y))
                    {
                        objBomber.Add(Hex.ConvertMapXY(x, y, 47));
                    }

                    if (HasMaxAirCover(x, y))
                    {
                        objBomber.Add(Hex.ConvertMapXY(x, y, 97));
                    }
                }
            }

            #endregion
        }

        // Checked for every objective passed in: one with an order, enemy influence and fewer than
        // two HQs in reach is listed as needing an HQ.
        if (!IsOrderIgnore(x, y) && enemyIM[x, y] > 0f && hQArea[x, y] < 2)
        {
            objNeedHQ.Add(Hex.ConvertMapXY(x, y));
        }
    }

    /// <summary>
    /// Handles the head of HQsToMove. An emptied hex is simply dropped; otherwise the HQ's move
    /// order is issued. Either way, one entry is used up per call.
    /// </summary>
    private void SetOrdersForHQs()
    {
        if (Game.M.map[HQsToMove[0].x, HQsToMove[0].y].HasEmptyLand)
        {
            HQsToMove.RemoveAt(0);
        }
        else
        {
            Game.M.map[HQsToMove[0].x, HQsToMove[0].y].UpdateLandOn();
            Game.M.map[HQsToMove[0].x, HQsToMove[0].y].AIExecuteMoveOrdersOn();
            HQsToMove.RemoveAt(0);
        }
    }

    /// <summary>
    /// Spreads objective orders outward ring by ring, from radius 1 to AI_TacticalRange. At each
    /// radius, attack objectives spread first, then defend, then weak, and a hex accepts an order
    /// only while it still holds 0. So the nearest objective wins, and at equal distance attack
    /// beats defend, which beats weak. Only hexes on the objective's land mass with enemy influence
    /// or enemy land reach are marked.
    /// </summary>
    private void SetFrontLineOrdersArea()
    {
        List<Hex.MapXY> list;
        for (int i = 1; i <= Game.M.AI_TacticalRange; i++)
        {
            foreach (Hex.MapXY m in objAttack)
            {
                list = Hex.BreadthAreaSameLandMass(m.x, m.y, i);
                foreach (Hex.MapXY p in list)
                {
                    if (Game.M.map[p.x, p.y].IsSameLandMass(m.x, m.y))
                    {
                        if (frontLineOrders[p.x, p.y] == 0)
                        {
                            // Objectives controlled by a neutral country spread nothing.
                            if (!Game.M.country[Game.M.map[m.x, m.y].control].IsNeutral())
                            {
                                if (!noLandOffensive[p.x, p.y])
                                {
                                    if (enemyIM[p.x, p.y] > 0f || enemyThreatLand[p.x, p.y])
                                    {
                                        // Attack objectives copy their own order, which may be
                                        // Assault or Attack, and only where no no-offensive order
                                        // applies.
                                        frontLineOrders[p.x, p.y] = frontLineOrders[m.x, m.y];
                                    }
                                }
                            }
                        }
                    }
                }
            }

            foreach (Hex.MapXY m in objDefend)
            {
                list = Hex.BreadthAreaSameLandMass(m.x, m.y, i);
                foreach (Hex.MapXY p in list)
                {
                    if (Game.M.map[p.x, p.y].IsSameLandMass(m.x, m.y))
                    {
                        if (frontLineOrders[p.x, p.y] == 0)
                        {
                            if (!Game.M.country[Game.M.map[m.x, m.y].control].IsNeutral())
                            {
                                if (enemyIM[p.x, p.y] > 0f || enemyThreatLand[p.x, p.y])
                                {
                                    frontLineOrders[p.x, p.y] = DefendFrontID;
                                }
                            }
                        }
                    }
                }
            }

            foreach (Hex.MapXY m in objWeak)
            {
                list = Hex.BreadthAreaSameLandMass(m.x, m.y, i);
                foreach (Hex.MapXY p in list)
                {
                    if (Game.M.map[p.x, p.y].IsSameLandMass(m.x, m.y))
                    {
                        if (frontLineOrders[p.x, p.y] == 0)
                        {
                            if (!Game.M.country[Game.M.map[m.x, m.y].control].IsNeutral())
                            {
                                if (enemyIM[p.x, p.y] > 0f || enemyThreatLand[p.x, p.y])
                                {
                                    frontLineOrders[p.x, p.y] = WeakFrontID;
                                }
                            }
                        }
                    }
                }
            }
        }

        // Attack objectives whose demand has reached 0 are removed afterwards.
        for (int i = objAttack.Count - 1; i > -1; i--)
        {
            if (objAttack[i].g == 0)
            {
                objAttack.RemoveAt(i);
            }
        }
    }

    #endregion

    #endregion

    /// <summary>
    /// Resolves an attack on the land unit at (dx, dy) by every adjacent land unit that can attack,
    /// is not an HQ, is land-connected and whose owner is at war with the defender. Optional
    /// bombers for either side, plus escorts and interceptors, fight first; surviving bomber
    /// strength feeds LandVsLand as score1 and score2. The defender is then shattered, retreats,
    /// surrenders, holds or is destroyed, and the outcome is reported. Returns true when no
    /// attacker qualified or when the defender received a retreat result.
    /// </summary>
    public static bool LandCombat(int dx, int dy, bool callOffensiveAirSupport, bool callDefensiveAirSupport)
        //Land Attack Conducted here
    {
        Damage damage = new Damage();
        damage.ClearVariables();
        Combat.landAttackStack.Clear();
        List<Hex.MapXY> list = Hex.Get6HexArea(dx, dy);
        float score1 = 0f;
        float score2 = 0f;
        foreach (Hex.MapXY item in list)
        {
            if (Game.M.map[item.x, item.y].HasLand && Game.M.map[item.x, item.y].land.CanAttackAI() &&
                !Game.M.map[item.x, item.y].land.IsHQ() && Hex.AreTilesLandConnected(dx, dy, item.x, item.y) &&
                Game.M.country[Game.M.map[item.x, item.y].land.owner].politics.atWar[Game.M.map[dx, dy].land.owner])
            {
                // Each attacker's g is its count of adjacent enemies.
                Combat.landAttackStack.Add(Hex.ConvertMapXY(item.x, item.y, MapFind.EnemiesNextToCount(item.x, item.y)));
            }
        }

        if (Combat.landAttackStack.Count == 0)
        {
            // No eligible attacker: nothing is fought, no delay is set, and true is returned.
            return true;
        }

        ReportManager.ClearBattleShowAndAddTitle();

       

        MapXY missionX = Hex.Null; //Offensive bombing for the attacker
        MapXY missionDefX = Hex.Null; //Defensive Bombing
        MapXY airCoverDX = Hex.Null; //Interceptors
        MapXY airCoverEX = Hex.Null; //Escorts

        if (callOffensiveAirSupport)
        {
            missionX = MapFind.BomberOverEnemyHex(dx, dy, Game.M.map[dx, dy].control);
        }

        if (callDefensiveAirSupport)
        {
            missionDefX = MapFind.BomberOverFriendlyHex(dx, dy, Game.M.map[dx, dy].control);
        }

        airCoverEX = MapFind.EscortOverEnemyHex(dx, dy, Game.M.map[dx, dy].control);
        airCoverDX = MapFind.InterceptorOverFriendlyHex(dx, dy, Game.M.map[dx, dy].control);
        // Escorts join only if the defender has bombers or interceptors to fight, and interceptors
        // join only if the attacker has bombers or escorts. Without any bomber mission, escorts
        // and interceptors spend nothing.
        if (!Hex.IsValidMapXY(missionDefX) && !Hex.IsValidMapXY(airCoverDX)) //No Air Combat
        {
            airCoverEX = Hex.Null;
        }

        if (!Hex.IsValidMapXY(missionX) && !Hex.IsValidMapXY(airCoverEX)) //No Air Combat
        {
            airCoverDX = Hex.Null;
        }

        if (Hex.IsValidMapXY(missionX) || Hex.IsValidMapXY(missionDefX))
        {
            if (Hex.IsValidMapXY(airCoverEX))
            {
                Game.M.map[airCoverEX.x, airCoverEX.y].air.UseSuppressionToAttack();
                Game.M.map[airCoverEX.x, airCoverEX.y].air.UseOilToAttack();
                Game.M.map[airCoverEX.x, airCoverEX.y].air.Use1OP();
            }

            if (Hex.IsValidMapXY(airCoverDX))
            {
                Game.M.map[airCoverDX.x, airCoverDX.y].air.UseOilToDefendOverFriendlyLand();
                Game.M.map[airCoverDX.x, airCoverDX.y].air.UseSuppressionToAttack();
                Game.M.map[airCoverDX.x, airCoverDX.y].air.Use1OP();
            }
        }

        //Regular Offensive Air Support
        if (Hex.IsValidMapXY(missionX))
        {
            Game.M.map[missionX.x, missionX.y].air.UseOilToAttack();
            Game.M.map[missionX.x, missionX.y].air.UseSuppressionToAttack();
            Game.M.map[missionX.x, missionX.y].air.Use1OP();

            // Escorts fight the interceptors first, then the attacker's bombers face the
            // interceptors. Without escorts, the bombers face the interceptors alone and spend
            // suppression again.
            if (Hex.IsValidMapXY(airCoverEX) && Hex.IsValidMapXY(airCoverDX))
            {
                damage.AirVsAir(ref Game.M.map[airCoverEX.x, airCoverEX.y].air,
                    ref Game.M.map[airCoverDX.x, airCoverDX.y].air); //First Engage Escorts if possible.
                damage.BmbAirVsAir(ref Game.M.map[missionX.x, missionX.y].air,
                    ref Game.M.map[airCoverDX.x, airCoverDX.y].air);

                ObjectManager.SetDamagePopup(airCoverEX.x, airCoverEX.y, 8);
                ObjectManager.SetDamagePopup(airCoverDX.x, airCoverDX.y, 8);
                ObjectManager.SetDamagePopup(missionX.x, missionX.y, 9);
            }

            if (!Hex.IsValidMapXY(airCoverEX) && Hex.IsValidMapXY(airCoverDX))
            {
                damage.BmbAirVsAir(ref Game.M.map[missionX.x, missionX.y].air,
                    ref Game.M.map[airCoverDX.x, airCoverDX.y].air);
                Game.M.map[missionX.x, missionX.y].air.UseSuppressionToAttack();

                ObjectManager.SetDamagePopup(airCoverDX.x, airCoverDX.y, 8);
                ObjectManager.SetDamagePopup(missionX.x, missionX.y, 9);
            }

            // Only a surviving bomber adds support: its ground bombing value times the hex's air
            // strike modifier.
            if (Game.M.map[missionX.x, missionX.y].air.health > 0)
            {
                score1 = Game.M.map[missionX.x, missionX.y].air.eGroundBombing *
                         Game.M.map[dx, dy].HexAirStrikeModifier();
            }
        }

        //Defender has Groundsupport
        if (Hex.IsValidMapXY(missionDefX))
        {
            Game.M.map[missionDefX.x, missionDefX.y].air.UseOilToAttack();
            Game.M.map[missionDefX.x, missionDefX.y].air.UseSuppressionToAttack();
            Game.M.map[missionDefX.x, missionDefX.y].air.Use1OP();

            if (Hex.IsValidMapXY(airCoverEX) && Hex.IsValidMapXY(airCoverDX))
            {
                // For the defender's bombers, the attacker's escorts engage the interceptors and
                // then the bombers.
                damage.AirVsAir(ref Game.M.map[airCoverEX.x, airCoverEX.y].air,
                    ref Game.M.map[airCoverDX.x, airCoverDX.y].air); //First Engage Escorts if possible.
                damage.AirVsAirBmb(ref Game.M.map[airCoverEX.x, airCoverEX.y].air,
                    ref Game.M.map[missionDefX.x, missionDefX.y].air);
                ObjectManager.SetDamagePopup(airCoverEX.x, airCoverEX.y, 8);
                ObjectManager.SetDamagePopup(airCoverDX.x, airCoverDX.y, 8);
                ObjectManager.SetDamagePopup(missionDefX.x, missionDefX.y, 9);
            }

            if (Hex.IsValidMapXY(airCoverEX) && !Hex.IsValidMapXY(airCoverDX))
            {
                damage.AirVsAirBmb(ref Game.M.map[airCoverEX.x, airCoverEX.y].air,
                    ref Game.M.map[missionDefX.x, missionDefX.y].air);

                ObjectManager.SetDamagePopup(airCoverEX.x, airCoverEX.y, 8);
                Game.M.map[missionDefX.x, missionDefX.y].air.UseSuppressionToAttack();
                ObjectManager.SetDamagePopup(missionDefX.x, missionDefX.y, 9);
            }

            if (Game.M.map[missionDefX.x, missionDefX.y].air.health > 0)
            {
                score2 = Game.M.map[missionDefX.x, missionDefX.y].air.eGroundBombing *
                         Game.M.map[dx, dy].HexAirStrikeModifier();
            }
        }

        

        damage.LandVsLand(Combat.landAttackStack, dx, dy, score1, score2,
            airCoverEX, missionX, airCoverDX, missionDefX);

        // A shatter check is prepared when the odds are 7 or more and the defender did not hold
        // through tenacity.
        bool callBattleCheckForShattered = false;
        if (Damage.LandOddsFloat(Combat.landAttackStack, dx, dy) >= 7 && !damage.LandDefenderTenacityHold)
        {
            callBattleCheckForShattered = true;
        }

        // Every attacker is refreshed and spends suppression and oil; damage popups take each
        // attacker's damage in stack order.
        Game.M.map[dx, dy].ContestedOn();
        for (int i = 0; i < Combat.landAttackStack.Count; i++)
        {
            Game.M.map[Combat.landAttackStack[i].x, Combat.landAttackStack[i].y].UpdateUnits();
            Game.M.map[Combat.landAttackStack[i].x, Combat.landAttackStack[i].y].land.UseSuppressionToAttack();
            Game.M.map[Combat.landAttackStack[i].x, Combat.landAttackStack[i].y].land.UseOilToAttack();
            ObjectManager.SetDamagePopup(Combat.landAttackStack[i].x, Combat.landAttackStack[i].y, 3,
                damage.LandAttackerDamage[i].ToString());
        }

        Game.M.map[dx, dy].land.UseSuppressionToDefend();
        Game.M.map[dx, dy].UpdateUnits();
        Mouse.MoveCameraToFollow(dx, dy);
        ObjectManager.SetDamagePopup(dx, dy, 2, Damage.AMissionDamage.ToString());
        int shatteredLossAddition = 0;

        //battle check for shattered
        if (Game.M.map[dx, dy].land.health > 0)
        {
            //shattered
            if (callBattleCheckForShattered)
            {
                // Shatter: the health HealthEscapeSurrounded returns goes back to the owner as
                // manpower and as PP at repairCostPerStrength each, truncated (3 health at 4.5
                // returns 13 PP). The rest is recorded as losses and the unit goes to the force
                // pool.
                ReportManager.BattleShowLandCombatMaker(dx, dy, "Land Combat",
                    Hex.IsValidMapXY(missionX),
                    Hex.IsValidMapXY(missionDefX), false, false, false, true);
                ReportManager.CombatLogAddText(ReportManager.Shatters);
                ReportManager.GlobalAdd(Game.M.country[Game.M.map[dx, dy].land.owner].name + "'s " +
                                          Game.M.map[dx, dy].land.name + " SHATTERED");
                int removeMe = Game.M.map[dx, dy].land.HealthEscapeSurrounded();
                Game.M.country[Game.M.map[dx, dy].land.owner].manpower += removeMe;
                Game.M.country[Game.M.map[dx, dy].land.owner].PPSaved +=
                    (int)(Game.M.map[dx, dy].land.repairCostPerStrength * removeMe);
                Game.M.map[dx, dy].land.health -= removeMe;
                Game.M.country[Game.M.map[dx, dy].land.owner].gameStats
                    .LandLoss(Game.M.map[dx, dy].land.health);
                Game.M.map[dx, dy].land.DestroyToForcePoolOn();
                Game.M.map[dx, dy].UpdateLandOn();
            }
            //retreat
            else if (damage.LandDefenderRetreat)
            {
                // Retreat result with no retreat hex: a unit with a route of more than one hex to
                // its closest supply source shatters, and one without such a route surrenders.
                // With no supply source at all, it refuses through tenacity hold or else
                // surrenders.
                MapXY retreatXY = new MapXY();
                retreatXY = Hex.AStarLandRetreat(dx, dy);
                //if it cannot retreat to non enemy occupied hex, hold position and call battle check for shattered
                if (!Hex.IsValidMapXY(retreatXY))
                {
                    MapXY supply =
                        MapFind.ClosestSupplySource(dx, dy,
                            Game.M.map[dx, dy].land
                                .owner);
                    if (Hex.IsValidMapXY(supply))
                    {
                        List<MapXY> route = Hex.AStarLandFriendly(dx, dy, supply.x, supply.y);
                        if (route.Count > 1)
                        {
                            ReportManager.BattleShowLandCombatMaker(dx, dy, "Land Combat",
                                Hex.IsValidMapXY(missionX),
                                Hex.IsValidMapXY(missionDefX), false, false, false, true);
                            ReportManager.CombatLogAddText(ReportManager.Shatters);
                            ReportManager.GlobalAdd(Game.M.country[Game.M.map[dx, dy].land.owner].name + "'s " +
                                                      Game.M.map[dx, dy].land.name + " SHATTERED");
                            int removeMe = Game.M.map[dx, dy].land.HealthEscapeSurrounded();
                            Game.M.country[Game.M.map[dx, dy].land.owner].manpower += removeMe;
                            Game.M.country[Game.M.map[dx, dy].land.owner].PPSaved +=
                                (int)(Game.M.map[dx, dy].land.repairCostPerStrength * removeMe);
                            Game.M.map[dx, dy].land.health -= removeMe;
                            Game.M.country[Game.M.map[dx, dy].land.owner].gameStats
                                .LandLoss(Game.M.map[dx, dy].land.health);
                            Game.M.map[dx, dy].land.DestroyToForcePoolOn();
                            Game.M.map[dx, dy]
                                .UpdateLandOn();
                        }
                        else
                        {
                            ReportManager.BattleShowLandCombatMaker(dx, dy, "Land Combat",
                                Hex.IsValidMapXY(missionX),
                                Hex.IsValidMapXY(missionDefX), false, true, false, false);
                            ReportManager.CombatLogAddText(ReportManager.Surrender);
                            // Surrendered health is added to the defender land losses shown in the
                            // log.
                            shatteredLossAddition = Game.M.map[dx, dy].land.health;
                            Game.M.country[Game.M.map[dx, dy].land.owner].gameStats
                                .LandLoss(Game.M.map[dx, dy].land.health);
                            ReportManager.GlobalAdd(Game.M.country[Game.M.map[dx, dy].land.owner].name + "'s " +
                                                      Game.M.map[dx, dy].land.name + " SURRENDERED");
                            Game.M.map[dx, dy].land.DestroyToForcePoolOn();
                            Game.M.map[dx, dy].UpdateLandOn();
                            Map.SetZoC(Combat.landAttackStack[0].x, Combat.landAttackStack[0].y);
                        }
                    }
                    else if (damage.LandDefenderTenacityHold)
                    {
                        ReportManager.GlobalAdd(Game.M.country[Game.M.map[dx, dy].land.owner].name + "'s " +
                                                  Game.M.map[dx, dy].land.name + " REFUSES SURRENDER");
                        ReportManager.BattleShowLandCombatMaker(dx, dy, "Land Combat",
                            Hex.IsValidMapXY(missionX),
                            Hex.IsValidMapXY(missionDefX), false, false, false, false);
                        ReportManager.CombatLogAddText(ReportManager.RefuseSurrender);
                        Game.M.map[dx, dy].UpdateLandOn();
                        Map.SetZoC(Combat.landAttackStack[0].x, Combat.landAttackStack[0].y);
                    }
                    else
                    {
                        ReportManager.BattleShowLandCombatMaker(dx, dy, "Land Combat",
                            Hex.IsValidMapXY(missionX),
                            Hex.IsValidMapXY(missionDefX), false, true, false, false);
                        ReportManager.CombatLogAddText(ReportManager.Surrender);
                        shatteredLossAddition = Game.M.map[dx, dy].land.health;
                        Game.M.country[Game.M.map[dx, dy].land.owner].gameStats
                            .LandLoss(Game.M.map[dx, dy].land.health);
                        ReportManager.GlobalAdd(Game.M.country[Game.M.map[dx, dy].land.owner].name + "'s " +
                                                  Game.M.map[dx, dy].land.name + " SURRENDERED");
                        Game.M.map[dx, dy].land.DestroyToForcePoolOn();
                        Game.M.map[dx, dy].UpdateLandOn();
                        Map.SetZoC(Combat.landAttackStack[0].x, Combat.landAttackStack[0].y);
                    }
                }
                else
                {
                    //no shattering, retreat to safe hex
                    Game.M.map[dx, dy].AIRetreatLandOn();
                    Game.M.map[dx, dy].UpdateLandOn();
                    ReportManager.BattleShowLandCombatMaker(dx, dy, "Land Combat",
                        Hex.IsValidMapXY(missionX),
                        Hex.IsValidMapXY(missionDefX), true, false, false, false);
                    ReportManager.CombatLogAddText(ReportManager.Retreat);
                    Map.SetZoC(Combat.landAttackStack[0].x, Combat.landAttackStack[0].y);
                    ObjectManager.InstantiateIconPopup(retreatXY.x, retreatXY.y, 1);
                }
            }
            //hold
            else
            {
                ReportManager.BattleShowLandCombatMaker(dx, dy, "Land Combat",
                    Hex.IsValidMapXY(missionX),
                    Hex.IsValidMapXY(missionDefX), false, false, false, false);
                ReportManager.CombatLogAddText(ReportManager.Holds);
                Game.M.map[dx, dy].UpdateLandOn();
            }
        }
        //destroyed
        else
        {
            ReportManager.BattleShowLandCombatMaker(dx, dy, "Land Combat",
                Hex.IsValidMapXY(missionX),
                Hex.IsValidMapXY(missionDefX), false, false, true, false);
            ReportManager.CombatLogAddText(ReportManager.Destroyed);
            Game.M.map[dx, dy].UpdateLandOn();
        }

        // Loss lines read the static damage counters: D counters are shown as attacker losses and
        // A counters as defender losses.
        ReportManager.CombatLogAddText(Utility.String("\n<b>Attacker Losses</b>\nAir: ",
            Damage.DAirDamage.ToString(), "\nLand: ", Damage.DLandDamage.ToString(),
            "\n\n<b>Defender Losses</b>\nAir: ", Damage.AAirDamage.ToString() + "\nLand: ",
            (shatteredLossAddition + Damage.ALandDamage).ToString()));
        SetDelayTimer(Options.DisplayAttackTimeAI);
        Game.M.replay.AddAttackLand(dx, dy);
        ReportManager.CombatLogCreate(dx, dy, "Land Combat");
        ObjectManager.InstantiateDamagePopup();
        // Returns the damage result's retreat flag, which is also true in the branches where a
        // unit that could not retreat shattered or surrendered.
        return damage.LandDefenderRetreat;
    }

    /// <summary>
    /// Starts a pause measured from now; Update skips rounds 2 and later until it elapses. A new
    /// call replaces any pause already running.
    /// </summary>
    public static void SetDelayTimer(float delay)
    {
        startTime = UnityEngine.Time.time;
        displayTime = delay;
    }

    //Missions - Offensive Air Operations

    public static void CallAirStike(int x, int y, int strikeCalls)
    {
        // Each pass searches again for a bomber over the hex; passes that find none do nothing.
        for (int i = 0; i < strikeCalls; i++)
        {
            Hex.MapXY air = MapFind.BomberOverEnemyHex(x, y, Game.M.map[x, y].control);
            if (Hex.IsValidMapXY(air))
            {
                Mouse.MoveCameraToFollow(x, y);
                BombLand(air.x, air.y, x, y);
            }
        }
    }

    /// <summary>
    /// The bomber at (x, y) strikes once per call requested.
    /// </summary>
    public static void CallAirStike(int x, int y, int ex, int ey, int strikeCalls)
    {
        Mouse.MoveCameraToFollow(ex, ey);
        for (int i = 0; i < strikeCalls; i++)
        {
            BombLand(x, y, ex, ey);
        }
    }

    //Defensive Air Operations

    private static void AirIntercept(int ax, int ay, int dx, int dy, int enemy)
    {
        // Brings defending fighters against the air unit at (ax, ay) raiding (dx, dy); an escort
        // is looked for only when an interceptor exists. With both, the escort fights the
        // interceptor and then the raider faces it; with only an interceptor, it engages the
        // raider directly. With no interceptor there is no air combat, but pending damage popups
        // are still instantiated.
        Damage damage = new Damage();
        MapXY missionX = new MapXY();
        MapXY airCoverD = new MapXY();
        airCoverD = MapFind.InterceptorOverFriendlyHex(dx, dy, enemy);
        if (Hex.IsValidMapXY(airCoverD))
        {
            missionX = MapFind.EscortOverEnemyHex(dx, dy, enemy);
        }

        if (Hex.IsValidMapXY(missionX) && Hex.IsValidMapXY(airCoverD)) //escort & interceptor
        {
            Game.M.map[missionX.x, missionX.y].air.UseOilToAttack();
            Game.M.map[missionX.x, missionX.y].air.Use1OP();
            Game.M.map[airCoverD.x, airCoverD.y].air.UseOilToDefendOverFriendlyLand();
            Game.M.map[airCoverD.x, airCoverD.y].air.Use1OP();
            damage.AirVsAir(ref Game.M.map[missionX.x, missionX.y].air, ref Game.M.map[airCoverD.x, airCoverD.y].air);
            Game.M.map[missionX.x, missionX.y].air.UseSuppressionToAttack();
            ObjectManager.SetDamagePopup(missionX.x, missionX.y, 8);
            damage.BmbAirVsAir(ref Game.M.map[ax, ay].air, ref Game.M.map[airCoverD.x, airCoverD.y].air);
            Game.M.map[airCoverD.x, airCoverD.y].air.UseSuppressionToAttack();
            ObjectManager.SetDamagePopup(airCoverD.x, airCoverD.y, 8);
            Game.M.map[missionX.x, missionX.y].UpdateAirOn();
            Game.M.map[airCoverD.x, airCoverD.y].UpdateAirOn();
        }

        if (!Hex.IsValidMapXY(missionX) && Hex.IsValidMapXY(airCoverD))
        {
            //interceptor only
            damage.BmbAirVsAir(ref Game.M.map[ax, ay].air, ref Game.M.map[airCoverD.x, airCoverD.y].air);
            Game.M.map[airCoverD.x, airCoverD.y].air.UseSuppressionToAttack();

            Game.M.map[airCoverD.x, airCoverD.y].air.UseOilToDefendOverFriendlyLand();
            Game.M.map[airCoverD.x, airCoverD.y].air.Use1OP();
            ObjectManager.SetDamagePopup(airCoverD.x, airCoverD.y, 8);
            Game.M.map[airCoverD.x, airCoverD.y].UpdateAirOn();
        }

        ObjectManager.InstantiateDamagePopup();
    }

    //Area Functions
    public static void SetAirZoneEnemy(int x, int y)
    {
        // Adds one to the enemy fighter or bomber reach grid for each hex within the unit's range,
        // capped at AI_StrategicRange, that is on its own land mass or open sea. Air superiority
        // units count as fighters; all other air counts as bombers.
        bool mission = Game.M.map[x, y].air.IsAirSuperiority();
        List<MapXY> list =
            Hex.BreadthAreaSimple(x, y, Math.Min(Game.M.map[x, y].air.range,
                Game.M.AI_StrategicRange));
        foreach (Hex.MapXY hex in list)
        {
            if (mission)
            {
                if (Game.M.map[x, y].IsSameLandMass(hex) || Game.M.map[hex.x, hex.y].IsOpenSea())
                {
                    enemyIntCover[hex.x, hex.y]++;
                }
            }
            else
            {
                if (Game.M.map[x, y].IsSameLandMass(hex) || Game.M.map[hex.x, hex.y].IsOpenSea())
                {
                    enemyBmbThreat[hex.x, hex.y]++;
                }
            }
        }
    }

    public static void SetAirZoneEnemyCV(int x, int y)
    {
        // Carrier groups add to enemy bomber reach over their whole strike range, with no land
        // mass filter.
        List<MapXY> list = Hex.BreadthAreaSimple(x, y, Game.M.map[x, y].naval.RangeCVStrike());
        foreach (Hex.MapXY hex in list)
        {
            enemyBmbThreat[hex.x, hex.y]++;
        }
    }

    /// <summary>
    /// Adds (true) or removes (false) the unit's reach by identical rules, so a removal cancels an
    /// earlier add only if called while the unit is still at (x, y) with the same range and
    /// mission. Unlike the enemy version, friendly reach has no land mass filter.
    /// </summary>
    public static void SetAirZoneFriendly(int x, int y, bool addOrRemove)
    {
        bool mission = Game.M.map[x, y].air.IsAirSuperiority();
        List<MapXY> list = Hex.BreadthAreaSimple(x, y, Math.Min(Game.M.map[x, y].air.range, Game.M.AI_StrategicRange));
        if (addOrRemove)
        {
            foreach (Hex.MapXY hex in list)
            {
                if (mission && hex.g <= Game.M.map[x, y].air.range)
                {
                    friendlyIntCover[hex.x, hex.y]++;
                }
                else if (hex.g <= Game.M.map[x, y].air.range)
                {
                    friendlyBmbThreat[hex.x, hex.y]++;
                }
            }
        }
        else
        {
            foreach (Hex.MapXY hex in list)
            {
                if (mission && hex.g <= Game.M.map[x, y].air.range)
                {
                    friendlyIntCover[hex.x, hex.y]--;
                }
                else if (hex.g <= Game.M.map[x, y].air.range)
                {
                    friendlyBmbThreat[hex.x, hex.y]--;
                }
            }
        }
    }

    //Land Orders
    private float HexCalcDefense(int x, int y)
    {
        // Defend1 or D garrison orders (1.5) take precedence over Defend2 (2.0) because they are
        // checked later. Without such an order, the score is (1 - terrain modifier) times supply
        // level / 10; modifier 0.5 with supply 8 gives 0.4. The score is stored in DefenseScore
        // and returned.
        float score = 0f;

        if (Game.M.map[x, y].IsAIOrderDefend2())
        {
            score = Defend2HexScore;
        }

        if (Game.M.map[x, y].IsAIOrderDefend1() || Game.M.map[x, y].IsAI_D_OrderGarrison())
        {
            score = Defend1HexScore;
        }

        if (score == 0)
        {
            score = (1f - Game.M.map[x, y].HexDefenseResTerModifier()) * (Game.M.map[x, y].supply.level / 10f);
        }

        DefenseScore[x, y] = score;
        return score;
    }

    /// <summary>
    /// Tries build queue items from the end and places at most one deployable item, returning true
    /// when it did so Update calls again for the same player; false means nothing could be placed.
    /// AA items raise a hex's AA count, land and air units go to hexes found from the player's
    /// supply sources, and naval units go to the first valid hex in a whole-map scan.
    /// </summary>
    private bool DeployUnit(int player)
    {
        for (int b = Game.M.buildQueue[player].Count - 1; b > -1; b--)
        {
            if (Game.M.buildQueue[player][b].MayDeploy())
            {
                //AA
                if (Game.M.buildQueue[player][b].kind == 8)
                {
                    // AA goes first to a controlled hex with damaged production below the AA cap,
                    // then to any hex with production use, then to a major port with ships or a
                    // hex with a naval port order. Only the first search creates the AA visual,
                    // and only when the count reaches 1.
                    for (int i = 0; i < Game.M.mapWidth; i++)
                    {
                        for (int j = 0; j < Game.M.mapHeight; j++)
                        {
                            if (Game.M.map[i, j].control == Game.M.buildQueue[player][b].owner &&
                                Game.M.map[i, j].productionDamaged > 0 && Game.M.map[i, j].aa < Game.M.maxAA)
                            {
                                Game.M.map[i, j].aa++;
                                if (Game.M.map[i, j].aa == 1)
                                {
                                    ObjectManager.InstantiateAA(i, j);
                                }

                                Game.M.buildQueue[player].RemoveAt(b);
                                return true;
                            }
                        }
                    }

                    for (int i = 0; i < Game.M.mapWidth; i++)
                    {
                        for (int j = 0; j < Game.M.mapHeight; j++)
                        {
                            if (Game.M.map[i, j].control == Game.M.buildQueue[player][b].owner &&
                                Game.M.map[i, j].ProductionUseValue > 0 &&
                                Game.M.map[i, j].aa < Game.M.maxAA)
                            {
                                Game.M.map[i, j].aa++;
                                Game.M.buildQueue[player].RemoveAt(b);
                                return true;
                            }
                        }
                    }

                    for (int i = 0; i < Game.M.mapWidth; i++)
                    {
                        for (int j = 0; j < Game.M.mapHeight; j++)
                        {
                            if (Game.M.map[i, j].control == Game.M.buildQueue[player][b].owner)
                            {
                                if ((Game.M.map[i, j].IsMajorPort() && Game.M.map[i, j].aa < Game.M.maxAA &&
                                     Game.M.map[i, j].naval.Count > 0)
                                    || Game.M.map[i, j].IsAIOrderNavalPort())
                                {
                                    Game.M.map[i, j].aa++;
                                    Game.M.buildQueue[player].RemoveAt(b);
                                    return true;
                                }
                            }
                        }
                    }
                }


                List<Hex.MapXY> list = new List<Hex.MapXY>();
                foreach (Hex.MapXY hex in GameTemp.SupplySources[player])
                {
                    list.Add(Hex.ConvertMapXY(hex.x, hex.y, (int)(100f * enemyIM[hex.x, hex.y]))); // sorts by enemy
                }

                list = list.OrderByDescending(i => i.g).ToList();


                if (Game.M.buildQueue[player][b].IsLandBranch())
                {
                    // Land units try supply sources in turn. CanPlaceUnitAI gives the hex to use
                    // near source s, and AddDeployedUnitCounterAndSort records that source's use.
                    // New land units have no movement left this turn, and new HQs get a random
                    // leader.
                    for (int s = 0; s < list.Count; s++)
                    {
                        Hex.MapXY check2 = Hex.CanPlaceUnitAI(GameTemp.SupplySources[player][s].x,
                            GameTemp.SupplySources[player][s].y, Game.M.buildQueue[player][b]);
                        if (Hex.IsValidMapXY(check2))
                        {
                            Game.M.map[check2.x, check2.y].AddLandUnit(Game.M.buildQueue[player][b]);
                            Game.M.buildQueue[player].RemoveAt(b);
                            if (Game.M.map[check2.x, check2.y].land.IsHQ())
                            {
                                Game.M.map[check2.x, check2.y].land.generalID = General.RandomLeader(player);
                            }

                            ObjectManager.InstantiateLandUnit(check2.x, check2.y);
                            Game.M.map[check2.x, check2.y].land.moveLeft = 0;
                            GameTemp.AddDeployedUnitCounterAndSort(player, s);
                            return true;
                        }
                    }
                }

                // Air units use the same supply source placement and also start with no movement.
                if (Game.M.buildQueue[player][b].IsAirBranch())
                {
                    for (int s = 0; s < list.Count; s++)
                    {
                        Hex.MapXY check2 = Hex.CanPlaceUnitAI(GameTemp.SupplySources[player][s].x,
                            GameTemp.SupplySources[player][s].y, Game.M.buildQueue[player][b]);
                        if (Hex.IsValidMapXY(check2))
                        {
                            Game.M.map[check2.x, check2.y].AddAirUnit(Game.M.buildQueue[player][b]);
                            Game.M.buildQueue[player].RemoveAt(b);
                            GameTemp.AddDeployedUnitCounterAndSort(player, s);

                            ObjectManager.InstantiateAirUnit(check2.x, check2.y);
                            Game.M.map[check2.x, check2.y].air.moveLeft = 0;
                            return true;
                        }
                    }
                }

                // Naval units take the first valid hex in a column-by-column scan. The fleet
                // visual is created only for the first ship in the hex, and the unit's logistics
                // cost is subtracted from shipyardUsed.
                if (Game.M.buildQueue[player][b].IsNavalBranch())
                {
                    for (int i = 0; i < Game.M.mapWidth; i++)
                    {
                        for (int j = 0; j < Game.M.mapHeight; j++)
                        {
                            Hex.MapXY check2 =
                                Hex.CanPlaceUnitAI(i, j, Game.M.buildQueue[player][b]);
                            if (Hex.IsValidMapXY(check2))
                            {
                                Unit unit = Game.M.buildQueue[player][b];
                                Game.M.map[i, j].naval.AddGroup(unit);
                                Game.M.country[unit.owner].shipyardUsed -= unit.LogisticsCost;
                                Game.M.buildQueue[player].RemoveAt(b);
                                if (Game.M.map[i, j].naval.Count == 1)
                                {
                                    ObjectManager.InstantiateNavalUnit(i, j, false);
                                }

                                return true;
                            }
                        }
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Sets the PP reserved for reinforcement, lets the strategy fill and build its order, deducts
    /// PP for a negative amphibious count and tops up saved oil. With more than 90% of logistics
    /// used, all saved PP goes to reinforcement; otherwise half of production. Math.Max guards
    /// against zero logistics, and the percentage uses integer division, so 91 of 100 gives 91,
    /// over 90.
    /// </summary>
    private void Production(int player)
    {
        if (Game.M.country[player].logisticsUsed * 100 / Math.Max(1, Game.M.country[player].logistics) > 90)
        {
            Game.M.country[player].productionToReinforce = Game.M.country[player].PPSaved;
        }
        else
        {
            Game.M.country[player].productionToReinforce = Game.M.country[player].production / 2;
        }

        Game.M.strategy[player].FillBuildOrder(player);

        //Remove AmphibConstruction if -
        if (Game.M.country[player].amphibs < 0)
        {
            // Deducts the amphibious frame's PP once per unit of negative count, never below zero:
            // a cost of 10 with amphibs at -3 removes 30.
            UnitFactory.Frame frame = Game.M.kind.ConvertConstruction((int)Unit.ConstructionKind.Amphibious);
            Game.M.country[player].PPSaved -= frame.PP * Math.Abs(Game.M.country[player].amphibs);
            Game.M.country[player].PPSaved = Math.Max(0, Game.M.country[player].PPSaved);
        }

        if (Game.M.country[player].IsMajorPower())
        {
            // Saved oil below this turn's usage is set, not added, to four times usage; usage 5
            // gives 20.
            if (Game.M.country[player].OPSaved < Game.M.country[player].oilUsed)
            {
                Game.M.country[player].OPSaved = Game.M.country[player].oilUsed * OilReserveMultiple;
            }
        }
        else
        {
            if (Game.M.country[player].OPSaved < Game.M.country[player].oilUsed)
            {
                Game.M.country[player].OPSaved = Game.M.country[player].oilUsed * OilReserveMultiple;
            }
        }


        Game.M.strategy[player].BuildToOrder(player);
    }

    /// <summary>
    /// Moves an HQ's contribution in hQArea from the old to the new position over CommandRange on
    /// each land mass, keeping the grid current without a rescan.
    /// </summary>
    public static void UpdateHQArea(int oldX, int oldY, int newX, int newY)
    {
        List<MapXY> listOld = Hex.BreadthAreaSameLandMass(oldX, oldY, Game.M.CommandRange);
        List<MapXY> listNew = Hex.BreadthAreaSameLandMass(newX, newY, Game.M.CommandRange);

        foreach (Hex.MapXY item in listOld)
        {
            hQArea[item.x, item.y]--;
        }

        foreach (Hex.MapXY item in listNew)
        {
            hQArea[item.x, item.y]++;
        }
    }

    /// <summary>
    /// With more than 1000 saved PP and a logistics ratio above 90, up to PPSaved / 3 lorry builds
    /// are queued, each only if CheckCostToBuild allows it. The loop bound reads PPSaved again on
    /// every pass.
    /// </summary>
    private void FillSupplyTruckBuildWithExtraPPOver1000(int player)
    {
        if (Game.M.country[player].PPSaved > 1000 && Game.M.country[player].LogisticsRatio > 90)
        {
            for (int i = 0; i < Game.M.country[player].PPSaved / 3; i++)
            {
                UnitFactory.Frame construction =
                    Game.M.kind.ConvertConstruction((int)Unit.ConstructionKind.Lorry);
                if (UnitFactory.CheckCostToBuild(player, construction))
                {
                    Game.M.buildQueue[player].Add(UnitFactory.ProduceConstruction(player, construction,
                        Game.M.kind.constructionName[(int)Unit.ConstructionKind.Lorry], true, false));
                }
            }
        }
    }

    //Objectives

    public static void UpdateObjFtr(int index)
    {
        // A used fighter objective is removed and the rest re-sorted, highest first.
        objFighterCombat.RemoveAt(index);
        objFighterCombat = objFighterCombat.OrderByDescending(i => i.g).ToList();
    }

    public static void UpdateObjInt(int index)
    {
        // Removal alone keeps the list's ascending order, so no re-sort is needed.
        objInterceptorGarrison.RemoveAt(index);
    }

    public static void UpdateObjBmb(int index)
    {
        // A used bomber objective is removed and the rest kept in ascending order.
        objBomber.RemoveAt(index);
        objBomber = objBomber.OrderBy(i => i.g).ToList();
    }


    /// <summary>
    /// Lowers the chosen entry's demand by one, re-adds it and re-sorts with the highest demand
    /// first, so the hex still needing the most units comes next.
    /// </summary>
    public static void UpdateObjDefend(int index)
    {
        MapXY saved = objDefend[index];
        saved.g -= 1;
        objDefend.RemoveAt(index);
        objDefend.Add(saved);
        objDefend = objDefend.OrderByDescending(i => i.g).ToList();
    }

    public static bool ValidObjWeak => objWeak.Count > 0;

    public static bool ValidObjDefend => objDefend.Count > 0;

    public static bool ValidObjAttack => objAttack.Count > 0;

    public static void UpdateObjWeak(int index)
    {
        MapXY saved = objWeak[index];
        saved.g -= 1;
        objWeak.RemoveAt(index);
        objWeak.Add(saved);
        objWeak = objWeak.OrderByDescending(i => i.g).ToList();
    }

    /// <summary>
    /// Attack objectives are removed at zero demand. Otherwise the changed copy replaces the
    /// original entry.
    /// </summary>
    public static void UpdateObjAttack(int index)
    {
        // Demand 1 is removed outright; demand 3 becomes 2 and the list is re-sorted.
        MapXY saved = objAttack[index];
        saved.g -= 1;
        if (saved.g == 0)
        {
            objAttack.RemoveAt(index);
        }
        else
        {
            objAttack.RemoveAt(index);
            objAttack.Add(saved);
            objAttack = objAttack.OrderByDescending(i => i.g).ToList();
        }
    }

    /// <summary>
    /// Drops the objective once a country whose turn it is controls the hex; otherwise lowers its
    /// demand and re-sorts.
    /// </summary>
    public static void UpdateObjOccupy(int index)
    {
        MapXY saved = objOccupy[index];
        if ((Game.M.country[Game.M.map[objOccupy[index].x, objOccupy[index].y].control].IsItMyTurn()))
        {
            objOccupy.RemoveAt(index);
        }
        else
        {
            saved.g -= 1;
            objOccupy.RemoveAt(index);
            objOccupy.Add(saved);
            objOccupy = objOccupy.OrderByDescending(i => i.g).ToList();
        }
    }

    /// <summary>
    /// Removes the first entry at m's coordinates from objOccupy; objOccupyPriority is searched
    /// only when objOccupy has no match.
    /// </summary>
    public static void UpdateObjOccupyAndPriorityRemove(MapXY m)
    {
        for (int i = objOccupy.Count - 1; i > -1; i--)
        {
            if (objOccupy[i].x == m.x)
            {
                if (objOccupy[i].y == m.y)
                {
                    objOccupy.RemoveAt(i);
                    return;
                }
            }
        }

        for (int j = objOccupyPriority.Count - 1; j > -1; j--)
        {
            if (objOccupyPriority[j].x == m.x)
            {
                if (objOccupyPriority[j].y == m.y)
                {
                    objOccupyPriority.RemoveAt(j);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Same rule as UpdateObjOccupy, applied to the priority list.
    /// </summary>
    public static void UpdateObjOccupyPriority(int index)
    {
        MapXY saved = objOccupyPriority[index];
        if ((Game.M.country[Game.M.map[objOccupyPriority[index].x, objOccupyPriority[index].y].control].IsItMyTurn()))
        {
            objOccupyPriority.RemoveAt(index);
        }
        else
        {
            saved.g -= 1;
            objOccupyPriority.RemoveAt(index);
            objOccupyPriority.Add(saved);
            objOccupyPriority = objOccupyPriority.OrderByDescending(i => i.g).ToList();
        }
    }

    //Naval Combat

    private static void AIResearch()
    {
        // Spends each major power's research centers through repeated random passes over the
        // fields. A field gets one more investment with a chance of AIMaxInvestment times 20
        // percent (3 gives 60%), while its investment stays below researchMaxInvestment plus its
        // level and its level is below 6. Fields at level 6 give their investment back to the
        // centers. The loop stops when centers run out or after 200 passes.
        foreach (int player in GameCycle.ActionListMajor)
        {
            int check = 0;
            while (Game.M.research[player].centers > 0 && check < 200)
            {
                check++;
                for (int i = 0; i < Game.M.researchNames.Length; i++)
                {
                    if (Game.M.research[player].centers > 0 &&
                        Game.M.research[player].field[i, Research.Investment] <
                        Game.M.researchMaxInvestment + Game.M.research[player].field[i, Research.Level] &&
                        Game.M.research[player].field[i, Research.Level] < 6 &&
                        UnityEngine.Random.Range(0, 100) <
                        Game.M.research[player].AIMaxInvestment[i] * 20)
                    {
                        Game.M.research[player].field[i, Research.Investment]++;
                        Game.M.research[player].centers--;
                    }

                    if (Game.M.research[player].field[i, Research.Level] == 6
                        && Game.M.research[player].field[i, Research.Investment] > 0)
                    {
                        Game.M.research[player].centers += Game.M.research[player].field[i, Research.Investment];
                        Game.M.research[player].field[i, Research.Investment] = 0;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Weights each escort area by the PP and OP of trade routes ending at this player that cross
    /// it, counted once per route, and records enemy submarine health on those route hexes. Escorts
    /// then go to random areas that have value and fewer than escortASW + 2 escorts. An area with
    /// enemy submarines gets escortASW + 1 at once; any other gets one escort with probability
    /// equal to its share of the total value.
    /// </summary>
    private void AssignEscorts(int player)
    {
        int[] checkValue = new int[Game.M.escortArea.Count];
        int[] checkAsw = new int[Game.M.escortArea.Count];
        float checkOccurance;
        bool[] used = new bool[Game.M.escortArea.Count];

        for (int i = 0; i < Game.M.trade.Count; i++)
        {
            if (Game.M.trade[i].destinationOwner == player)
            {
                foreach (MapXY hex in Game.M.trade[i].route)
                {
                    if (Game.M.map[hex.x, hex.y].EscortAreaID() < used.Length &&
                        Game.M.map[hex.x, hex.y].EscortAreaID() != -1)
                    {
                        // Values are gathered only on AI turns or in test mode.
                        if (Game.IsAITurn() || Game.IsTestMode())
                        {
                            if (!used[Game.M.map[hex.x, hex.y].EscortAreaID()])
                            {
                                used[Game.M.map[hex.x, hex.y].EscortAreaID()] = true;
                                checkValue[Game.M.map[hex.x, hex.y].EscortAreaID()] +=
                                    Game.M.trade[i].PP + Game.M.trade[i].OP;

                                foreach (Unit unit in Game.M.map[hex.x, hex.y].naval.group)
                                {
                                    if (unit.IsSub() && Game.M.country[unit.owner].politics.atWar[player])
                                    {
                                        checkAsw[Game.M.map[hex.x, hex.y].EscortAreaID()] += unit.health;
                                    }
                                }
                            }
                        }
                    }
                }

                // used is reset for each route, so an area crossed by two routes counts both.
                used = new bool[Game.M.escortArea.Count];
            }
        }

        checkOccurance = 0;
        foreach (int item in checkValue)
        {
            checkOccurance += item;
        }

        if (checkOccurance > 0f)
        {
            int safety = 0;
            while (Game.M.country[player].escorts > 0 && safety < 300)
            {
                safety++;
                int check = UnityEngine.Random.Range(0, Game.M.escortArea.Count);
                if (Game.M.escortArea[check].EscortCount < Game.M.escortASW + 2 && checkValue[check] > 0)
                {
                    if (checkAsw[check] > 0)
                    {
                        for (int i = 0; i < Game.M.escortASW + 1; i++)
                        {
                            Game.M.escortArea[check].AddEscort(player);
                        }
                    }
                    else if (UnityEngine.Random.Range(0f, 1f) < checkValue[check] / checkOccurance)
                    {
                        Game.M.escortArea[check].AddEscort(player);
                        safety = 0;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Declares war, starting at country index 1, on every non-neutral country that is neither
    /// allied with nor already at war with the acting country, provided the acting country is not
    /// neutral.
    /// </summary>
    private void DeclareWarOnNewEnemies(int actingCountry)
    {
        for (int i = 1; i < Game.M.maxCountries; i++)
        {
            if (Game.M.country[actingCountry].IsNotNeutral() &&
                !Game.M.country[actingCountry].politics.atWar[i] && Game.M.country[i].IsNotNeutral() &&
                !Game.M.country[i].IsAllied(actingCountry))
            {
                Politics.DeclareWarAI(actingCountry, i);
            }
        }
    }

    /// <summary>
    /// Every enemy at war with the acting country that may negotiate a surrender goes through the
    /// surrender check and is flagged as having negotiated.
    /// </summary>
    private void ForceSurrender(int actingCountry)
    {
        for (int i = 1; i < Game.M.maxCountries; i++)
        {
            if (Game.M.country[actingCountry].politics.atWar[i] &&
                Game.M.country[i].politics.MayNegotiateSurrender())
            {
                Game.M.country[i].politics.CheckSurrender(i, 0, true);
                Game.M.country[i].NegotiatedSurrenderOn();
            }
        }
    }

    /// <summary>
    /// Friendly ports at war that pass the threefold land safety and fighter cover tests are filed
    /// into the CV, BG or SS lists when they have that AI order, otherwise into major or minor
    /// ports. Friendly fleets with full operation points are queued by location, and active enemy
    /// fleets are listed with their ship count as g. The port queue is copied for round 12 before
    /// round 3 empties it.
    /// </summary>
    private void CreatePortAndNavalData()
    {
        enemyFleets.Clear();
        navalUnitsInPort.Clear();
        navalUnitsAtSea.Clear();
        for (int x = 0; x < Game.M.mapWidth; x++)
        {
            for (int y = 0; y < Game.M.mapHeight; y++)
            {
                if (Game.M.map[x, y].IsFriendlyPortAtWar() && IsSafe30x(x, y) && SafeIntCover(x, y))
                {
                    bool objCheck = false;
                    if (Game.M.map[x, y].IsAIOrderCVPort())
                    {
                        objCheck = true;
                        CVports.Add(Hex.ConvertMapXY(x, y));
                    }

                    if (Game.M.map[x, y].IsAIOrderBGPort())
                    {
                        objCheck = true;
                        BGports.Add(Hex.ConvertMapXY(x, y));
                    }

                    if (Game.M.map[x, y].IsAIOrderSSPort())
                    {
                        objCheck = true;
                        SSports.Add(Hex.ConvertMapXY(x, y));
                    }

                    if (!objCheck)
                    {
                        if (Game.M.map[x, y].IsMajorPort())
                        {
                            MajorPorts.Add(Hex.ConvertMapXY(x, y));
                        }

                        if (Game.M.map[x, y].IsMinorPort())
                        {
                            MinorPorts.Add(Hex.ConvertMapXY(x, y));
                        }
                    }
                }

                if (Game.M.map[x, y].HasFriendlyNaval() && Game.M.map[x, y].naval.HasMaxOperationPoints)
                {
                    if (Game.M.map[x, y].IsPort())
                    {
                        navalUnitsInPort.Add(Hex.ConvertMapXY(x, y, Game.M.map[x, y].naval.gather.g));
                    }
                    else
                    {
                        navalUnitsAtSea.Add(Hex.ConvertMapXY(x, y, Game.M.map[x, y].naval.gather.g));
                    }
                }

                if (Game.M.map[x, y].HasNonPhasingActiveNaval())
                {
                    enemyFleets.Add(Hex.ConvertMapXY(x, y, Game.M.map[x, y].naval.Count));
                }
            }
        }

        navalUnitsInPort = navalUnitsInPort.OrderBy(i => i.g).ToList();
        navalUnitsAtSea = navalUnitsAtSea.OrderBy(i => i.g).ToList();
        navalUnitsInPort2ndMove = Utility.Clone(navalUnitsInPort);
    }

    /// <summary>
    /// Moves ships out of port toward each naval gather objective. If the gather hex already has a
    /// fleet, the nearest empty open sea hex within AI_TacticalRange becomes the target instead.
    /// Ports holding the objective country's ships in the same water area are tried nearest first.
    /// From each, carriers, battleships, and cruisers or patrol ships are detached up to the
    /// numbers the objective still needs.
    /// </summary>
    private bool GatherNavalAndMove()
    {
        for (int i = Game.M.objGatherForces.Count - 1; i > -1; i--)
        {
            if (Game.M.objGatherForces[i].IsAnyNavalGatherType)
            {
                int gather = Game.M.objGatherForces[i].Kind;
                MapXY group = Game.M.objGatherForces[i].GetXY0();
                if (!Game.M.map[group.x, group.y].naval.IsNullG)
                {
                    List<MapXY> list = Hex.BreadthAreaNaval(group.x, group.y, Game.M.objGatherForces[i].ActionCountry,
                        Game.M.AI_TacticalRange);
                    float min = 1000000f;
                    float num = 0f;
                    foreach (MapXY item in list)
                    {
                        if (Game.M.map[item.x, item.y].IsOpenSea())
                        {
                            num = Hex.EucDistance(group.x, group.y, item.x, item.y);
                            if (num < min && Game.M.map[item.x, item.y].naval.IsEmpty)
                            {
                                min = num;
                                group = item;
                            }
                        }
                    }
                }


                List<MapXY> list2 = new List<MapXY>();
                foreach (MapXY item in navalUnitsInPort)
                {
                    if (Game.M.map[item.x, item.y].naval.HasOwnerShips(Game.M.objGatherForces[i].ActionCountry) &&
                        Game.M.map[item.x, item.y].IsSameWaterArea(group.x, group.y))
                    {
                        float z = Hex.EucDistance(group.x, group.y, item.x, item.y);
                        list2.Add(Hex.ConvertMapXY(item.x, item.y, (int)z));
                    }
                }

                list2 = list2.OrderBy(port => port.g).ToList();
                foreach (MapXY item in list2)
                {
                    List<Unit> unitList = new List<Unit>();
                    if (!Hex.IsXYEqual(item, group))
                    {
                        List<MapXY> route =
                            Hex.AStarSeaMovement(item.x, item.y, group.x, group.y, Game.M.map[item.x, item.y].naval.owner());
                        if (route.Count > 0)
                        {
                            Game.M.map[item.x, item.y].UpdateNavalOn();
                            bool check = false;
                            // Each count is capped by both the objective's remaining need and what
                            // the port holds, and every ship taken lowers the need through
                            // RemoveCV, RemoveBG or RemoveSupport.
                            int l = Math.Min(Game.M.objGatherForces[i].CV, Game.M.map[item.x, item.y].naval.CarrierGroupCount());
                            if (l > 0)
                            {
                                // Scanning from the end lets RemoveAt take ships without skipping
                                // any.
                                for (int z = Game.M.map[item.x, item.y].naval.Count - 1; z > -1; z--)
                                {
                                    if (Game.M.map[item.x, item.y].naval.group[z].IsCarrier() &&
                                        Game.M.map[item.x, item.y].naval.group[z].owner ==
                                        Game.M.objGatherForces[i].ActionCountry)
                                    {
                                        check = true;
                                        unitList.Add(Game.M.map[item.x, item.y].naval.group[z]);
                                        Game.M.map[item.x, item.y].naval.group.RemoveAt(z);
                                        Game.M.objGatherForces[i].RemoveCV();
                                        l--;
                                        if (l == 0)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }

                            l = Math.Min(Game.M.objGatherForces[i].BG,
                                Game.M.map[item.x, item.y].naval.BattleshipGroupCount());
                            if (l > 0)
                            {
                                for (int z = Game.M.map[item.x, item.y].naval.Count - 1; z > -1; z--)
                                {
                                    if (Game.M.map[item.x, item.y].naval.group[z].IsBattleship() && Game.M.map[item.x, item.y].naval
                                        .group[z].owner == Game.M.objGatherForces[i].ActionCountry)
                                    {
                                        check = true;
                                        unitList.Add(Game.M.map[item.x, item.y].naval.group[z]);
                                        Game.M.map[item.x, item.y].naval.group.RemoveAt(z);
                                        Game.M.objGatherForces[i].RemoveBG();
                                        l--;
                                        if (l == 0)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }

                            l = Math.Min(Game.M.objGatherForces[i].SupportNaval,
                                Game.M.map[item.x, item.y].naval.CruiserDestroyerGroupCount());
                            if (l > 0)
                            {
                                for (int z = Game.M.map[item.x, item.y].naval.Count - 1; z > -1; z--)
                                {
                                    if (Game.M.map[item.x, item.y].naval.group[z].IsCruiserOrPatrol()
                                        && Game.M.map[item.x, item.y].naval.group[z].owner ==
                                        Game.M.objGatherForces[i].ActionCountry)
                                    {
                                        check = true;
                                        unitList.Add(Game.M.map[item.x, item.y].naval.group[z]);
                                        Game.M.map[item.x, item.y].naval.group.RemoveAt(z);
                                        Game.M.objGatherForces[i].RemoveSupport();
                                        l--;
                                        if (l == 0)
                                        {
                                            break;
                                        }
                                    }
                                }
                            }

                            if (check)
                            {
                                Game.M.map[item.x, item.y].UpdateUnits();
                                // If the route's end is within MaxMove, the ships arrive at once.
                                // Otherwise the route is cut back to empty hexes within MaxMove,
                                // and the ships stop at the last of them with the target stored as
                                // their gather. With MaxMove 6 and empty route hexes at g 2, 4, 6
                                // and 8, they stop at g 6. If no hex remains, the ships go back
                                // into their port.
                                if (route[route.Count - 1].g <= Game.M.map[item.x, item.y].naval.MaxMove)
                                {
                                    bool check2 = Game.M.map[group.x, group.y].naval.IsEmpty;
                                    Game.M.map[group.x, group.y].naval.group.AddRange(unitList);
                                    if (check2)
                                    {
                                        ObjectManager.InstantiateNavalUnit(group.x, group.y, true);
                                    }

                                    Game.M.replay.AddMoveNaval(item.x, item.y, group.x, group.y, unitList[0].owner);
                                }
                                else
                                {
                                    for (int z = route.Count - 1; z > -1; z--)
                                    {
                                        if (Game.M.map[route[z].x, route[z].y].naval.Count <= 0)
                                        {
                                            if (route[z].g <= Game.M.map[item.x, item.y].naval.MaxMove)
                                            {
                                                continue;
                                            }
                                        }

                                        route.RemoveAt(z);
                                    }

                                    if (route.Count > 0)
                                    {
                                        MapXY endGather = route[route.Count - 1];
                                        Game.M.map[endGather.x, endGather.y].naval.gather =
                                            group; //Sets the asset gather data for movement
                                        Game.M.map[endGather.x, endGather.y].naval.gather.g =
                                            gather;
                                        Game.M.map[endGather.x, endGather.y].naval.group.AddRange(
                                            unitList);
                                        ObjectManager.InstantiateNavalUnit(endGather.x, endGather.y, true);
                                        Game.M.map[endGather.x, endGather.y].naval.operationPoints = 0;
                                        Game.M.map[endGather.x, endGather.y].UpdateUnits();
                                        SoundManager.NoRepeat.PlayMovement(Game.M.map[endGather.x, endGather.y]
                                            .naval.group[0].kind);
                                        Game.M.replay.AddMoveNaval(item.x, item.y, endGather.x, endGather.y,
                                            unitList[0].owner);
                                    }
                                    else
                                    {
                                        Game.M.map[item.x, item.y].naval.group.AddRange(unitList);
                                        Game.M.map[item.x, item.y].UpdateUnits();
                                    }
                                }
                            }
                        }

                    }

                    // Once the objective has no assets left it is removed, and break ends the port
                    // loop because index i no longer refers to it.
                    if (Game.M.objGatherForces[i].HasZeroAssets)
                    {
                        Game.M.objGatherForces.RemoveAt(i);
                        break;
                    }
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Lists empty hexes controlled by the moving side that have a garrison or hold map order, with
    /// g marking which order, and then appends offensive-hold orders in a second pass. Hexes that a
    /// queued land unit is already gathering toward are then removed.
    /// </summary>
    private void SetGarrisons()
    {
        objGarrisonLand.Clear();
        for (int x = 0; x < Game.M.mapWidth; x++)
        {
            for (int y = 0; y < Game.M.mapHeight; y++)
            {
                if (Game.M.country[Game.M.map[x, y].control].IsItMyTurn() && Game.M.map[x, y].HasEmptyLand)
                {
                    if (Game.M.map[x, y].IsAI_G_OrderGarrison())
                    {
                        objGarrisonLand.Add(Hex.ConvertMapXY(x, y, 13));
                    }
                    else if (Game.M.map[x, y].IsAI_D_OrderGarrison())
                    {
                        objGarrisonLand.Add(Hex.ConvertMapXY(x, y, 11));
                    }
                    else if (Game.M.map[x, y].IsAI_A_OrderGarrison())
                    {
                        objGarrisonLand.Add(Hex.ConvertMapXY(x, y, 12));
                    }
                    else if (Game.M.map[x, y].IsAI_HQ_OrderGarrison())
                    {
                        objGarrisonLand.Add(Hex.ConvertMapXY(x, y, 19));
                    }
                    else if (Game.M.map[x, y].IsAI_G_OrderHold())
                    {
                        objGarrisonLand.Add(Hex.ConvertMapXY(x, y, 22));
                    }
                    else if (Game.M.map[x, y].IsAI_D_OrderHold())
                    {
                        objGarrisonLand.Add(Hex.ConvertMapXY(x, y, 20));
                    }
                    else if (Game.M.map[x, y].IsAI_A_OrderHold())
                    {
                        objGarrisonLand.Add(Hex.ConvertMapXY(x, y, 21));
                    }
                }
            }
        }

        for (int x = 0; x < Game.M.mapWidth; x++)
        {
            for (int y = 0; y < Game.M.mapHeight; y++)
            {
                if (Game.M.country[Game.M.map[x, y].control].IsItMyTurn() && Game.M.map[x, y].HasEmptyLand)
                {
                    if (Game.M.map[x, y].IsAI_A_OrderOffensiveHold())
                    {
                        objGarrisonLand.Add(Hex.ConvertMapXY(x, y, 28));
                    }
                    else if (Game.M.map[x, y].IsAI_D_OrderOffensiveHold())
                    {
                        objGarrisonLand.Add(Hex.ConvertMapXY(x, y, 27));
                    }
                }
            }
        }

        foreach (MapXY m in landUnitsToMove)
        {
            for (int i = objGarrisonLand.Count - 1; i > -1; i--)
            {
                if (Game.M.map[m.x, m.y].land.gather.x == objGarrisonLand[i].x)
                {
                    if (Game.M.map[m.x, m.y].land.gather.y == objGarrisonLand[i].y)
                    {
                        objGarrisonLand.RemoveAt(i);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Resolves a surface or submarine attack from (ax, ay) on the fleet at (dx, dy). An unspotted
    /// target costs the attacker its attack and nothing else. Otherwise damage is applied, both
    /// fleets spend their attack or defence and are refreshed and identified, and the defender
    /// retreats when its ships' health falls below half of their starting maximum. Sunk ships are
    /// removed last.
    /// </summary>
    public static void NavalSurfaceCombat(int ax, int ay, int dx, int dy)
    {
        Mouse.MoveCameraToFollow(dx, dy);
        SetDelayTimer(Options.DisplayAttackTimeAI);
        if (!MapFind.AttackerSpotsEnemyNaval(dx, dy))
        {
            ObjectManager.InstantiateIconPopup(dx, dy, 0);
            Game.M.map[ax, ay].naval.AttackUsed();
        }
        else
        {
            // Floored at 1. With a starting maximum of 10, the defender retreats below 5 (integer
            // division).
            int startingDefenderFleetHealth =
                Math.Max(Game.M.map[dx, dy].naval.TotalMaxHealthOfNavalShipsOnly(), 1);
            Damage damage = new Damage();
            damage.ClearVariables();
            ReportManager.ClearBattleShowAndAddTitle();

            if (Game.M.map[ax, ay].naval.IsSubFleet())
            {
                damage.SubAttack(ref Game.M.map[ax, ay].naval.group, ref Game.M.map[dx, dy].naval.group,
                    Game.M.map[dx, dy].portSize);
            }
            else
            {
                damage.SeaSurfaceVsSeaSurfaceOrSub(ref Game.M.map[ax, ay].naval.group,
                    ref Game.M.map[dx, dy].naval.group,
                    Game.M.map[dx, dy].portSize);
            }

            Game.M.map[ax, ay].naval.AttackUsed();
            Game.M.map[dx, dy].naval.DefendUsed();
            Game.M.map[ax, ay].UpdateUnits();
            Game.M.map[dx, dy].UpdateUnits();
            Game.M.map[ax, ay].naval.MaxIDLevel();
            Game.M.map[dx, dy].naval.MaxIDLevel();
            Game.M.replay.AddAttackOther(dx, dy);
            ReportManager.BattleShowNavalCombatMaker(ax, ay, dx, dy, "Naval Combat");
            ObjectManager.SetDamagePopup(ax, ay, 1,
                Damage.DefenderNavalCombatText);
            ObjectManager.SetDamagePopup(dx, dy, 1,
                Damage.AttackerNavalCombatText);
            ObjectManager.InstantiateDamagePopup();
            if (Game.M.map[ax, ay].naval.IsSubFleet())
            {
                ReportManager.CombatLogCreate(dx, dy, "Submarine Combat");
            }
            else
            {
                ReportManager.CombatLogCreate(dx, dy, "Surface Combat");
            }

            if (Game.M.map[dx, dy].naval.TotalCurrentHealthOfNavalShipsOnly() <
                startingDefenderFleetHealth / 2)
            {
                ReportManager.CombatLogAddText("Defenders <color=yellow>RETREAT</color>");
                ObjectManager.InstantiateIconPopup(dx, dy, 3);
                Game.M.map[dx, dy].AIMoveNavalRetreatOn();
            }

            Game.M.map[ax, ay].naval.RemoveSunkShips();
            Game.M.map[dx, dy].naval.RemoveSunkShips();
        }
    }

    /// <summary>
    /// Carrier air attack on the fleet at (dx, dy). Defending fighters are engaged first: the
    /// escort against the interceptor, then the carriers' air against the interceptor. The strike
    /// then depends on the target: carriers at sea, surface-only or submarine fleets at sea, or any
    /// fleet in port. If spotting fails, the attack is spent and nothing else happens; the attack
    /// delay is set in both cases.
    /// </summary>
    public static void NavalAirCombat(int ax, int ay, int dx, int dy)
    {
        Mouse.MoveCameraToFollow(dx, dy);
        string eventType = string.Empty;
        Damage damage = new Damage();
        damage.ClearVariables();
        ReportManager.ClearBattleShowAndAddTitle();

        if (!MapFind.AttackerSpotsEnemyNaval(dx, dy))
        {
            ObjectManager.InstantiateIconPopup(dx, dy, 0);
            Game.M.map[ax, ay].naval.AttackUsed();
        }
        else
        {
            MapXY cEX = new MapXY();
            MapXY cDX = new MapXY();
            int enemy = Game.M.map[dx, dy].naval.owner();
            cEX = MapFind.EscortOverEnemyHex(dx, dy, enemy);
            cDX = MapFind.InterceptorOverFriendlyHex(dx, dy, enemy);
            if (Hex.IsValidMapXY(cEX) && Hex.IsValidMapXY(cDX))
            {
                damage.AirVsAir(ref Game.M.map[cEX.x, cEX.y].air, ref Game.M.map[cDX.x, cDX.y].air);
                Game.M.map[cEX.x, cEX.y].air.UseSuppressionToAttack();
                Game.M.map[cEX.x, cEX.y].air.Use1OP();
                ObjectManager.SetDamagePopup(cEX.x, cEX.y, 8);

                damage.CVVsAir(ref Game.M.map[ax, ay].naval.group, ref Game.M.map[cDX.x, cDX.y].air);
                Game.M.map[cDX.x, cDX.y].air.UseSuppressionToAttack();
                ObjectManager.SetDamagePopup(cDX.x, cDX.y, 8);
                Game.M.map[cEX.x, cEX.y].UpdateAirOn();
                Game.M.map[cDX.x, cDX.y].UpdateAirOn();
            }

            if (!Hex.IsValidMapXY(cEX) && Hex.IsValidMapXY(cDX))
            {
                damage.CVVsAir(ref Game.M.map[ax, ay].naval.group, ref Game.M.map[cDX.x, cDX.y].air);
                Game.M.map[cDX.x, cDX.y].air.UseSuppressionToAttack();
                ObjectManager.SetDamagePopup(cDX.x, cDX.y, 8);
                Game.M.map[cDX.x, cDX.y].UpdateAirOn();
            }

            if (!Game.M.map[dx, dy].IsPort() && Game.M.map[dx, dy].IsWater()
            ) //doesnt handle port attacks and not needed there
            {
                if (Game.M.map[dx, dy].naval.IsCarrierFleet())
                {
                    damage.SeaNavAirVsSeaNavAir(ref Game.M.map[ax, ay].naval.group, ref Game.M.map[dx, dy].naval.group);
                    ReportManager.BattleShowCVCombatMaker(ax, ay, dx, dy, "Carrier Combat", 1);
                    ObjectManager.SetDamagePopup(ax, ay, 1, Damage.DefenderNavalCombatText);
                    ObjectManager.SetDamagePopup(dx, dy, 1, Damage.AttackerNavalCombatText);
                    eventType = "Carrier Combat";
                }
                else if (Game.M.map[dx, dy].naval.IsOnlySurfaceTargetFleet())
                {
                    damage.SeaNavAirVsSeaSurface(ref Game.M.map[ax, ay].naval.group, ref Game.M.map[dx, dy].naval.group, Game.M.map[dx, dy].aa, Game.M.map[dx, dy].IsPort());
                    ReportManager.BattleShowCVCombatMaker(ax, ay, dx, dy, "Carrier Strike", 1);
                    ObjectManager.SetDamagePopup(ax, ay, 4, Damage.DMissionDamage.ToString());
                    ObjectManager.SetDamagePopup(dx, dy, 1, Damage.AttackerNavalCombatText);
                    eventType = "Carrier Strike";
                }
                else if (Game.M.map[dx, dy].naval.IsSubFleet())
                {
                    damage.SeaNavAirVsSub(ref Game.M.map[ax, ay].naval.group, ref Game.M.map[dx, dy].naval.group,
                        Game.M.map[dx, dy].aa);
                    ReportManager.BattleShowCVCombatMaker(ax, ay, dx, dy, "Carrier Strike", 1);
                    ObjectManager.SetDamagePopup(ax, ay, 4,
                        Damage.DMissionDamage.ToString());
                    ObjectManager.SetDamagePopup(dx, dy, 0, Damage.AttackerNavalCombatText);
                    eventType = "Carrier Strike";
                }

                Game.M.map[ax, ay].naval.RemoveSunkShips();
                Game.M.map[dx, dy].naval.RemoveSunkShips();
            }

            if (Game.M.map[dx, dy].IsPort())
            {
                damage.SeaNavAirVsSeaSurface(ref Game.M.map[ax, ay].naval.group, ref Game.M.map[dx, dy].naval.group,
                    Game.M.map[dx, dy].aa, Game.M.map[dx, dy].IsPort());
                ReportManager.BattleShowCVCombatMaker(ax, ay, dx, dy, "Carrier Strike", 1);
                ObjectManager.SetDamagePopup(ax, ay, 4, Damage.DMissionDamage.ToString());
                ObjectManager.SetDamagePopup(dx, dy, 1, Damage.AttackerNavalCombatText);
                eventType = "Carrier Strike";
                Game.M.map[ax, ay].naval.RemoveSunkShips();
                Game.M.map[dx, dy].naval.RemoveSunkShips();
            }

            Game.M.replay.AddAttackOther(dx, dy);
            Game.M.map[ax, ay].naval.AttackUsed();
            Game.M.map[dx, dy].naval.DefendUsed();
            Game.M.map[ax, ay].UpdateUnits();
            Game.M.map[dx, dy].UpdateUnits();
            Game.M.map[ax, ay].naval.MaxIDLevel();
            Game.M.map[dx, dy].naval.MaxIDLevel();
            ReportManager.CombatLogCreate(dx, dy, eventType);
            ObjectManager.InstantiateDamagePopup();
        }


        SetDelayTimer(Options.DisplayAttackTimeAI);
    }

    /// <summary>
    /// Strategic bomber raid. Each enemy hex in range with clear weather and production damaged
    /// below 75% scores operational production times the bomber's strategic value minus the hex's
    /// AA. Returns false without spending anything when no target qualifies; otherwise interception
    /// runs, a surviving bomber bombs, and the result is reported.
    /// </summary>
    public static bool BombProduction(int ax, int ay)
    {
        int bestX = -1;
        int bestY = 0;
        List<MapXY> list = Hex.BreadthAreaSimple(ax, ay, Game.M.map[ax, ay].air.range);
        MapXY sAX = Hex.Null; //AX = attacker
        MapXY sAXF = Hex.Null; //AXF attacker fighter protection

        float scoreBest = 0;
        float score = 0;
        foreach (Hex.MapXY hex in list)
        {
            if (Game.M.map[hex.x, hex.y].IsEnemyControl(Game.M.map[ax, ay].air.owner) &&
                Game.M.map[hex.x, hex.y].productionDamagedRatio < 0.75f &&
                Game.M.map[hex.x, hex.y].WeatherIsClearForAir())
            {
                score = Game.M.map[hex.x, hex.y].ProductionOperational * (
                    Game.M.map[ax, ay].air.eStrategic - Game.M.map[hex.x, hex.y].aa);
                if (score > scoreBest)
                {
                    scoreBest = score;
                    // A new best under enemy fighters without friendly fighters goes to sAXF, any
                    // other to sAX; both share one running best score.
                    if (EnemyIntCover(hex.x, hex.y) > 0 && FriendlyIntCover(hex.x, hex.y) == 0)
                    {
                        sAXF = hex;
                        sAXF.g = (int)scoreBest;
                    }
                    else
                    {
                        sAX = hex;
                        sAX.g = (int)scoreBest;
                    }
                }
            }
        }

        if (Hex.IsValidMapXY(sAXF))
        {
            // The exposed target's score is halved, must then exceed 5, and is used only when the
            // safer target scored nothing. A raw 12 becomes 6 and qualifies; a raw 10 becomes 5
            // and does not.
            sAXF.g /= 2;
        }

        if (sAX.g > 0)
        {
            bestX = sAX.x;
            bestY = sAX.y;
        }
        else
        {
            if (sAXF.g > 5)
            {
                bestX = sAXF.x;
                bestY = sAXF.y;
            }
        }


        if (bestX == -1)
        {
            return false;
        }

        ReportManager.ClearBattleShowAndAddTitle();
        Damage damage = new Damage();
        damage.ClearVariables();
        // Oil is spent before interception, so a bomber shot down still pays for the sortie.
        Game.M.map[ax, ay].air.UseOilToAttack();
        AirIntercept(ax, ay, bestX, bestY, Game.M.map[bestX, bestY].control);
        if (Game.M.map[ax, ay].air.health > 0)
        {
            damage.StrategicBombing(ref Game.M.map[ax, ay].air, bestX, bestY,
                Game.M.map[bestX, bestY].HexAirStrikeModifier());
            ObjectManager.SetDamagePopup(bestX, bestY, 5,
                Damage.AMissionDamage.ToString());
            Game.M.map[ax, ay].air.UseSuppressionToAttack();
            Game.M.map[ax, ay].air.Use1OP();
        }

        Game.M.map[ax, ay].UpdateUnits();
        Game.M.map[bestX, bestY].UpdateUnits();
        Game.M.replay.AddAttackOther(bestX, bestY);
        ObjectManager.SetDamagePopup(ax, ay, 4,
            Damage.DAirDamage.ToString());
        ReportManager.BattleShowAirCombatMaker(ax, ay, bestX, bestY, "Strategic Bombing", 4);
        ReportManager.CombatLogCreate(bestX, bestY,
            "Strategic Bombing");
        ObjectManager.InstantiateDamagePopup();
        Mouse.MoveCameraToFollow(bestX, bestY);
        SetDelayTimer(Options.DisplayAttackTimeAI);
        return true;
    }

    /// <summary>
    /// Picks the highest-valued enemy fleet in range under clear weather. Fleets with carriers or
    /// enemy fighter cover go to sAX; they stay eligible only with friendly fighter cover there,
    /// and attacking them triggers interception. Other fleets go to sAXF and win ties on value. If
    /// spotting fails, the sortie's OP and oil are spent and false is returned.
    /// </summary>
    public static bool BombNaval(int ax, int ay)
    {
        int bestX = -1;
        int bestY = 0;
        List<MapXY> list = Hex.BreadthAreaEnemyOrSea(ax, ay, Game.M.map[ax, ay].air.owner, Game.M.map[ax, ay].air.range);
        MapXY sAX = Hex.Null; //AX = attacker
        MapXY sAXF = Hex.Null; //AXF attacker fighter protection
        int score = 0;
        int bestNavalAttackFleetScore = 0;
        foreach (Hex.MapXY hex in list)
        {
            if (Game.M.map[hex.x, hex.y].HasEnemyNaval(Game.M.map[ax, ay].air.owner) &&
                Game.M.map[hex.x, hex.y].WeatherIsClearForAir())
            {
                score = NavalAttackFleetValue(hex.x, hex.y);
                if (score > bestNavalAttackFleetScore)
                {
                    bestNavalAttackFleetScore = score;
                    if (Game.M.map[hex.x, hex.y].naval.CarrierGroupCount() > 0 ||
                        enemyIntCover[hex.x, hex.y] > 0)
                    {
                        sAX = hex;
                        sAX.g = bestNavalAttackFleetScore;
                    }
                    else
                    {
                        sAXF = hex;
                        sAXF.g = bestNavalAttackFleetScore;
                    }
                }
            }
        }

        // No target found: nothing is spent.
        if (sAX.g + sAXF.g == 0)
        {
            return false;
        }

        if (Hex.IsValidMapXY(sAX))
        {
            if (!(friendlyIntCover[sAX.x, sAX.y] > 0))
            {
                sAX = Hex.Null;
            }
        }

        // defending marks the sAX case, where defending fighters are called through AirIntercept.
        bool defending = false;
        if (sAXF.g > 0 && sAXF.g >= sAX.g)
        {
            bestX = sAXF.x;
            bestY = sAXF.y;
        }
        else
        {
            if (sAX.g > 0)
            {
                defending = true;
                bestX = sAX.x;
                bestY = sAX.y;
            }
        }

        if (bestX > -1)
        {
            Mouse.MoveCameraToFollow(bestX, bestY);
            SetDelayTimer(Options.DisplayAttackTimeAI);
            Game.M.map[ax, ay].air.Use1OP();
            Game.M.map[ax, ay].air.UseOilToAttack();
            if (!MapFind.AttackerSpotsEnemyAir(ax, ay, bestX, bestY))
            {
                SoundManager.NoRepeat.PlaySearchPlane();
                ObjectManager.InstantiateIconPopup(bestX, bestY, 0);
                return false;
            }

            ReportManager.ClearBattleShowAndAddTitle();
            Damage damage = new Damage();
            damage.ClearVariables();
            if (defending)
            {
                AirIntercept(ax, ay, bestX, bestY, Game.M.map[bestX, bestY].naval.owner());
            }

            Game.M.map[bestX, bestY].naval.MaxIDLevel();
            if (Game.M.map[ax, ay].air.health > 0)
            {
                damage.AirVsNaval(ref Game.M.map[ax, ay].air, ref Game.M.map[bestX, bestY].naval.group,
                    Game.M.map[bestX, bestY].aa, Game.M.map[bestX, bestY].IsPort());
                Game.M.map[ax, ay].air.UseSuppressionToAttack();
            }

            Game.M.replay.AddAttackOther(bestX, bestY);
            Game.M.map[ax, ay].UpdateUnits();
            Game.M.map[bestX, bestY].UpdateUnits();
            ReportManager.BattleShowAirCombatMaker(ax, ay, bestX, bestY, "Naval Air Strike", 1);
            ReportManager.CombatLogCreate(bestX, bestY, "Naval Air Strike");
            ObjectManager.SetDamagePopup(ax, ay, 4, Damage.DAirDamage.ToString());
            ObjectManager.SetDamagePopup(bestX, bestY, 1, Damage.AttackerNavalCombatText);
            ObjectManager.InstantiateDamagePopup();
            Game.M.map[ax, ay].naval.RemoveSunkShips();
            Game.M.map[bestX, bestY].naval.RemoveSunkShips();
            return true;
        }

        return false;
    }

    /// <summary>
    /// Ground strike on (dx, dy), only in clear weather. Interception comes first; then a surviving
    /// bomber attacks the land unit using the hex's AA, air strike modifier, beach flag and
    /// adjacent enemies. The delay, combat log and replay entry are recorded even if the bomber was
    /// lost.
    /// </summary>
    public static void BombLand(int ax, int ay, int dx, int dy)
    {
        if (Game.M.map[dx, dy].WeatherIsClearForAir())
        {
            ReportManager.ClearBattleShowAndAddTitle();
            Damage damage = new Damage();
            damage.ClearVariables();
            AirIntercept(ax, ay, dx, dy, Game.M.map[dx, dy].control);
            if (Game.M.map[ax, ay].air.health > 0)
            {
                damage.AirVsLandOrAirfield(ref Game.M.map[ax, ay].air, ref Game.M.map[dx, dy].land,
                    Game.M.map[dx, dy].aa, Game.M.map[dx, dy].HexAirStrikeModifier(), Game.M.map[dx, dy].IsBeach(),
                    Hex.HasEnemyUnitsNextToHex(dx, dy, Game.M.map[dx, dy].land.owner));
                Game.M.map[ax, ay].air.UseSuppressionToAttack();
                Game.M.map[ax, ay].air.UseOilToAttack();
                Game.M.map[ax, ay].air.Use1OP();

                Game.M.map[ax, ay].UpdateUnits();
                Game.M.map[dx, dy].UpdateUnits();
                ObjectManager.SetDamagePopup(ax, ay, 4, Damage.DAirDamage.ToString());
                ObjectManager.SetDamagePopup(dx, dy, 4, Damage.DAirDamage.ToString());
                ReportManager.BattleShowAirCombatMaker(ax, ay, dx, dy, "Land Air Strike", 2);
            }

            SetDelayTimer(Options.DisplayAttackTimeAI);
            ReportManager.CombatLogCreate(dx, dy, "Ground Strike");
            ObjectManager.InstantiateDamagePopup();
            Game.M.replay.AddAttackOther(dx, dy);
        }
    }

    /// <summary>
    /// Same flow against the air unit on (dx, dy), with modifier 1 and the beach flag false.
    /// </summary>
    private void BombAirfield(int ax, int ay, int dx, int dy)
    {
        if (Game.M.map[dx, dy].WeatherIsClearForAir())
        {
            ReportManager.ClearBattleShowAndAddTitle();
            Damage damage = new Damage();
            damage.ClearVariables();
            AirIntercept(ax, ay, dx, dy, Game.M.map[dx, dy].control);
            if (Game.M.map[ax, ay].air.health > 0)
            {
                damage.AirVsLandOrAirfield(ref Game.M.map[ax, ay].air, ref Game.M.map[dx, dy].air,
                    Game.M.map[dx, dy].aa, 1f, false,
                    Hex.HasEnemyUnitsNextToHex(dx, dy, Game.M.map[dx, dy].land.owner));
                Game.M.map[ax, ay].air.UseSuppressionToAttack();
                Game.M.map[ax, ay].air.UseOilToAttack();
                Game.M.map[ax, ay].air.Use1OP();
                Game.M.map[ax, ay].UpdateUnits();
                Game.M.map[dx, dy].UpdateUnits();
                ObjectManager.SetDamagePopup(ax, ay, 4, Damage.DAirDamage.ToString());
                ObjectManager.SetDamagePopup(dx, dy, 4, Damage.AMissionDamage.ToString());
                ReportManager.BattleShowAirCombatMaker(ax, ay, dx, dy, "Airfield Strike", 2);
            }

            Game.M.replay.AddAttackOther(dx, dy);
            ReportManager.CombatLogCreate(dx, dy, "Airfield Strike");
            ObjectManager.InstantiateDamagePopup();
            SetDelayTimer(Options.DisplayAttackTimeAI);
        }
    }

    /// <summary>
    /// One point per ship, plus 2 per battleship group, 5 per carrier group and 6 per land-unit
    /// group: four ships including one carrier and one battleship score 4 + 2 + 5 = 11.
    /// </summary>
    private static int NavalAttackFleetValue(int x, int y)
    {
        int counter = Game.M.map[x, y].naval.Count;
        counter += Game.M.map[x, y].naval.BattleshipGroupCount() * BBTargetValue;
        counter += Game.M.map[x, y].naval.CarrierGroupCount() * CVTargetValue;
        counter += Game.M.map[x, y].naval.LandGroupCount() * TRTargetValue;
        return counter;
    }

    /// <summary>
    /// Decides whether a fleet may attack an adjacent enemy fleet. score is own effectiveness plus
    /// that of every fleet in the six hexes around the target, whoever owns them, divided by the
    /// target's; surfaceOrAir true uses surface values, false naval air values. ratioScore divides
    /// the navy health of the target's allies by one plus that of countries at war with the
    /// attacker. Every passing tier also needs few enemy bombers, safe fighter cover or own
    /// carriers.
    /// </summary>
    public static bool FleetMayAttackEnemyFleetRange1(int x, int y, int enemyX, int enemyY, bool surfaceOrAir)
    {
        float score = 0f;
        float enemyDefenseTerrainCV = 0f;
        FleetStats.Details friendlyCVStats = FleetStats.EffectivenessNavalCombat(Game.M.map[x, y].naval.group);
        FleetStats.Details enemyCVStats = FleetStats.EffectivenessNavalCombat(Game.M.map[enemyX, enemyY].naval.group);

        float totalWarTheaterCV = 1f;
        float totalEnemyAllies = 0f;
        foreach (Country country in Game.M.country)
        {
            if (country.politics.atWar[Game.M.map[x, y].naval.owner()])
            {
                totalWarTheaterCV += country.gameStats.navalHealth;
            }

            if (country.IsAllied(Game.M.map[enemyX, enemyY].naval.owner()))
            {
                totalEnemyAllies += country.gameStats.navalHealth;
            }
        }

        float ratioScore = totalEnemyAllies / totalWarTheaterCV;

        List<MapXY> list = Hex.Get6HexArea(enemyX, enemyY);
        foreach (Hex.MapXY hex in list)
        {
            FleetStats.Details details2 =
                FleetStats.EffectivenessNavalCombat(Game.M.map[hex.x, hex.y].naval.group);
            if (surfaceOrAir)
            {
                enemyDefenseTerrainCV += details2.eSurface;
            }
            else
            {
                enemyDefenseTerrainCV += details2.eNavalAir;
            }
        }

        int friendlyCVGroupCount = Game.M.map[x, y].naval.CarrierGroupCount();
        if (surfaceOrAir)
        {
            score = (friendlyCVStats.eSurface + enemyDefenseTerrainCV) / enemyCVStats.eSurface;
        }
        else
        {
            score = (friendlyCVStats.eNavalAir + enemyDefenseTerrainCV) / enemyCVStats.eNavalAir;
        }

        // At most one enemy bomber reach count per own ship and no more than 2 in total: 2 against
        // a three-ship fleet passes, 3 fails.
        bool fewEnemyBombers = EnemyBmBThreat(enemyX, enemyY) <= Game.M.map[x, y].naval.Count &&
                                     !(EnemyBmBThreat(enemyX, enemyY) > MaxAcceptableEnemyBombers);
        // Tiers: ratio 2 with score 1; ratio 1.5 with score 1.3; ratio 0.9 with score 1.5; or
        // score 2 whatever the ratio. Own effectiveness 6 with no neighbours against a target of 4
        // gives 1.5, passing the third tier when ratioScore is at least 0.9.
        if (ratioScore >= FleetRatioDominating && score >= 1f)
        {
            if (fewEnemyBombers || SafeIntCover(enemyX, enemyY) || friendlyCVGroupCount > 0)
            {
                return true;
            }
        }

        if (ratioScore >= 1.5f && score >= 1.3f)
        {
            if (fewEnemyBombers || SafeIntCover(enemyX, enemyY) || friendlyCVGroupCount > 0)
            {
                return true;
            }
        }

        if (ratioScore >= FleetRatioParity && score >= FleetRatioSuperior)
        {
            if (fewEnemyBombers || SafeIntCover(enemyX, enemyY) || friendlyCVGroupCount > 0)
            {
                return true;
            }
        }

        if (score >= FleetRatioDominating)
        {
            if (fewEnemyBombers || SafeIntCover(enemyX, enemyY) || friendlyCVGroupCount > 0)
            {
                return true;
            }
        }

        return false;
    }

    //Medium Range Targets
    public static bool FleetMayAttackEnemyFleetRangeLongRange(int x, int y, int enemyX, int enemyY, bool surfaceOrAir)
    {
        // Long-range version with a single tier, ratio at least 1.2 with score at least 1, and the
        // same bomber and cover test.
        float score = 0f;
        float enemyDefenseTerrainCV = 0f;
        FleetStats.Details friendlyCVStats = FleetStats.EffectivenessNavalCombat(Game.M.map[x, y].naval.group);
        FleetStats.Details enemyCVStats = FleetStats.EffectivenessNavalCombat(Game.M.map[enemyX, enemyY].naval.group);

        float totalWarTheaterCV = 1f;
        float totalEnemyAllies = 0f;
        foreach (Country country in Game.M.country)
        {
            if (country.politics.atWar[Game.M.map[x, y].naval.owner()])
            {
                totalWarTheaterCV += country.gameStats.navalHealth;
            }

            if (country.IsAllied(Game.M.map[enemyX, enemyY].naval.owner()))
            {
                totalEnemyAllies += country.gameStats.navalHealth;
            }
        }

        float ratioScore = totalEnemyAllies / totalWarTheaterCV;

        List<MapXY> list = Hex.Get6HexArea(enemyX, enemyY);
        foreach (Hex.MapXY hex in list)
        {
            FleetStats.Details details2 =
                FleetStats.EffectivenessNavalCombat(Game.M.map[hex.x, hex.y].naval.group);
            if (surfaceOrAir)
            {
                enemyDefenseTerrainCV += details2.eSurface;
            }
            else
            {
                enemyDefenseTerrainCV += details2.eNavalAir;
            }
        }

        int friendlyCVGroupCount = Game.M.map[x, y].naval.CarrierGroupCount();
        if (surfaceOrAir)
        {
            score = (friendlyCVStats.eSurface + enemyDefenseTerrainCV) / enemyCVStats.eSurface;
        }
        else
        {
            score = (friendlyCVStats.eNavalAir + enemyDefenseTerrainCV) / enemyCVStats.eNavalAir;
        }

        bool fewEnemyBombers = EnemyBmBThreat(enemyX, enemyY) <= Game.M.map[x, y].naval.Count &&
                                     !(EnemyBmBThreat(enemyX, enemyY) > MaxAcceptableEnemyBombers);

        if (ratioScore >= FleetRatioAdvantage && score >= 1f)
        {
            if (fewEnemyBombers || SafeIntCover(enemyX, enemyY) || friendlyCVGroupCount > 0)
            {
                return true;
            }
        }

        return false;
    }

    //Returns the index on the array 
    public static MapXY GetAirOrders(int x, int y, List<MapXY> obj, ref int index)
    {
        // Returns the safe airfield for the first objective in list order that has one, setting
        // index to its position; with none, index stays -1 and Hex.Null is returned. The list's
        // sort order therefore decides priority.
        MapXY hex = Hex.Null;
        index = -1;
        for (int i = 0; i < obj.Count; i++)
        {
            hex = MapFind.SafeAirFieldClosestToObjective(x, y, obj[i]);
            if (Hex.IsValidMapXY(hex))
            {
                index = i;
                return hex;
            }
        }

        return Hex.Null;
    }

    /// <summary>
    /// Same search, limited to garrison entries tagged AirGarrisonG.
    /// </summary>
    public static MapXY GetAirOrdersAirGarrisonOnly(int x, int y, List<MapXY> obj, ref int index)
    {
        MapXY hex = Hex.Null;
        index = -1;

        for (int i = 0; i < obj.Count; i++)
        {
            if (obj[i].g == AirGarrisonG)
            {
                hex = MapFind.SafeAirFieldClosestToObjective(x, y, obj[i]);
                if (Hex.IsValidMapXY(hex))
                {
                    index = i;
                    return hex;
                }
            }
        }

        return Hex.Null;
    }

    /// <summary>
    /// Turns a hex's AA into build queue items for its land unit's owner, with build time forced to
    /// one turn's days, and empties the hex's AA. Nothing happens outside supply source range.
    /// </summary>
    public static void RailAAToQueue(int x, int y)
    {
        if (!Game.M.map[x, y].supply.IsInSupplySourceRange())
        {
            return;
        }

        int player = Game.M.map[x, y].land.owner;
        int count = Game.M.map[x, y].aa;
        Game.M.map[x, y].aa = 0;

        UnitFactory.Frame construction = new UnitFactory.Frame();
        construction = Game.M.kind.ConvertConstruction(8);
        construction.buildTime = Game.M.daysPerTurn; //force
        for (int i = 0; i < count; i++)
        {
            Game.M.buildQueue[player].Add(UnitFactory.ProduceConstruction(player, construction,
                Game.M.kind.constructionName[8], false, false));
        }
    }

    /// <summary>
    /// Replaces every per-turn grid with a new zeroed array and empties the lists, which leaves
    /// frontLineOrders at 0, no order, everywhere. The arrays are static and read through the
    /// accessors, so callers see the new ones at once. It also clears the delay and the repeat and
    /// advance state.
    /// </summary>
    private void ResetVars()
    {
        frontLineOrders = new int[Game.M.mapWidth, Game.M.mapHeight];
        enemyBmbThreat = new int[Game.M.mapWidth, Game.M.mapHeight];
        enemyIM = new float[Game.M.mapWidth, Game.M.mapHeight];
        hQArea = new int[Game.M.mapWidth, Game.M.mapHeight];
        friendlyIM = new float[Game.M.mapWidth, Game.M.mapHeight];
        enemyThreatLand = new bool[Game.M.mapWidth, Game.M.mapHeight];
        enemyIntCover = new int[Game.M.mapWidth, Game.M.mapHeight];
        friendlyBmbThreat = new int[Game.M.mapWidth, Game.M.mapHeight];
        friendlyIntCover = new int[Game.M.mapWidth, Game.M.mapHeight];
        friendlyLandCount = new int[Game.M.mapWidth, Game.M.mapHeight];
        enemyLandCount = new int[Game.M.mapWidth, Game.M.mapHeight];
        safeHex = new float[Game.M.mapWidth, Game.M.mapHeight];
        oilReserve = new int[Game.M.maxMajors + 1];

        BGports = new List<Hex.MapXY>();
        SSports = new List<Hex.MapXY>();
        CVports = new List<Hex.MapXY>();
        MajorPorts = new List<Hex.MapXY>();
        MinorPorts = new List<Hex.MapXY>();
        landUnitsToMove.Clear();
        airUnitsToBeMoved.Clear();
        objWeak.Clear();
        objDefend.Clear();
        objAttack.Clear();
        objSupplyShore.Clear();
        objOccupy.Clear();
        objFighterCombat.Clear();
        objThreatened.Clear();
        objNeedHQ.Clear();
        objOccupyPriority.Clear();
        objBomber.Clear();
        objInterceptorGarrison.Clear();
        DefenseScore = new float[Game.M.mapWidth, Game.M.mapHeight];
        HQsToMove.Clear();
        retreat = new bool[Game.M.mapWidth, Game.M.mapHeight];
        displayTime = 0f;
        startTime = 0f;
        
        AdvanceAfterAttackHex = Hex.Null;
        AdvanceAfterAttack = false;
        currentUnitFinishedMoving = false;
        RepeatAttack = false;
        RepeatActionUnit = Hex.Null;
    }
    #endregion
}
