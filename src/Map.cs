/*
 * Holds the state of one hex of the game grid and answers rule questions about it. Its integer
 * fields (tile, terrain, resource, logistics) are indexes into shared tables on Game.M. Most
 * predicates either test a bit of Game.M.tileProp for one of those indexes or look up the politics
 * of the controlling country or of a unit's owner against the side whose turn it is. The hex also
 * holds one land unit, one air unit and a fleet, per-side AI orders and objectives, and a bit set
 * of update, capital, rail, port and contest flags. The static sweeps SetZoC and UpdateAllUnits
 * walk the whole Game.M.map grid and write these per-hex fields.
 */
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Serializable lets serializers that honour the attribute write the public fields; the constants,
/// properties and static tables are not part of the stored state.
/// </summary>
[Serializable]
public class Map
{
    public Weather weather = new Weather();
    public Supply supply = new Supply();
    /// <summary>
    /// Land and air slots count as empty only when null, since every Has/HasEmpty check compares
    /// with null; code that removes a unit must assign null rather than a fresh Unit.
    /// </summary>
    public Unit land = new Unit();
    public Unit air = new Unit();
    /// <summary>
    /// Unlike land and air, the fleet object is kept and emptiness is read from its group count;
    /// NavalClear swaps in a new Fleet instead of nulling it.
    /// </summary>
    public Fleet naval = new Fleet();
    /// <summary>
    /// Index into Game.M.tileProp, terrainType, terrainMoveCost and terrainNames, so it must stay
    /// within those tables.
    /// </summary>
    public int terrain;
    /// <summary>
    /// Index into the resource tables (production, oil and morale values, tileProp,
    /// resourceModifier); 0 is the value MayPlaceAirField and MayPlaceCoastalDefense require, and
    /// MayPlaceAirDefense requires it to be above 0.
    /// </summary>
    public int resource;
    /// <summary>
    /// Damage points taken off ProductionValue; UpdateUnits clamps it to the table value,
    /// RepairResources lowers it, and DamagePort overwrites it.
    /// </summary>
    public int productionDamaged;
    public int oilDamaged;
    public int aa;
    /// <summary>
    /// Owning country index, written through the BorderMap layer in SetMap; it can differ from
    /// control when a hex is occupied.
    /// </summary>
    public int owner;
    /// <summary>
    /// Index of the controlling country, used for nearly every friend, enemy or neutral test below.
    /// </summary>
    public int control;
    public int river;
    public int tile;
    public int tileFill;
    /// <summary>
    /// Path-finding result code: 8 marks a deploy location, 4 or 5 a reachable move or rail hex,
    /// and values at or above Paths.Attack an attack target.
    /// </summary>
    public int movePath;
    /// <summary>
    /// Index into tileProp and logisticsType for road, rail and convoy bits; values of 48 and above
    /// also encode an escort area as logistics minus 48.
    /// </summary>
    public int logistics;
    /// <summary>
    /// Port capacity: supply is portSize times Game.M.portSizeSupplyAmount, and 5 or more counts as
    /// a major port.
    /// </summary>
    public int portSize;
    public int portSupply10;
    public int border;
    /// <summary>
    /// Detection level of the hex; above 6 counts as spotting range, and two thirds of it feed
    /// NavalDetectionChance.
    /// </summary>
    public int detectionLevel;
    /// <summary>
    /// Bit set whose bits come from Game.M.flagBit: indexes 1, 2 and 3 are the naval, land and air
    /// update bits, and the constants below name the rest.
    /// </summary>
    public uint updateFlag;
    /// <summary>
    /// These constants are indexes into Game.M.flagBit for updateFlag.
    /// </summary>
    const int Tile             =  0;
    const int MajorCapital     =  4;
    const int MinorCapital     =  5;
    const int RailDamage       =  7;
    const int PortIsRaided     = 10;
    const int Contested        = 11;
    const int PortSuppression  = 12;
    /// <summary>
    /// Region ids compared by IsSameLandMass and IsSameWaterArea; two hexes share a region only
    /// when these numbers are equal.
    /// </summary>
    public int landMass;
    public int waterMass;
    public MapLabel mapLabel = new MapLabel();
    /// <summary>
    /// Holds one AI action code at a time (0, 1, 13, 97, 98 or 99), so setting one action replaces
    /// any other.
    /// </summary>
    public int AIAction;
    /// <summary>
    /// One order per move side, indexed by side minus 1, so the side must be 1 or 2.
    /// </summary>
    public int[] AIOrder = new int[2];
    /// <summary>
    /// Slot 0 is read by the Axis methods and slot 1 by the Allied methods; other methods index it
    /// by move side or loyalty minus 1.
    /// </summary>
    public bool[] AIObjective = new bool[2];
    /// <summary>
    /// Zone-of-control mark written only by the SetZoC sweeps; ZoCCost reads it.
    /// </summary>
    public bool ZoC = false;
    /// <summary>
    /// Image indexes returned by RailImage for intact and damaged rail.
    /// </summary>
    public const int UndamagedRail = 0;
    public const int DamagedRail = 10;
    /// <summary>
    /// Logistics value that IsInvisibleLogistics compares against.
    /// </summary>
    public const int invisibleLogistics = 7;

    public int ProductionValue { get { return Game.M.resourceProductionValue[resource]; } }
    /// <summary>
    /// Full value when the owner also controls the hex, otherwise divided by
    /// Game.M.capturedResourceDivider with integer division; for example a value of 7 with a
    /// divider of 2 yields 3.
    /// </summary>
    public int ProductionUseValue { get { return OwnAndControl() ? Game.M.resourceProductionValue[resource] : (Game.M.resourceProductionValue[resource] / Game.M.capturedResourceDivider); } }
    public int ManpowerMoraleValue { get { return Game.M.resourceMoralValue[resource]; } }
    /// <summary>
    /// True when any of the three values is positive; ProductionValue and ProductionUseValue are
    /// both counted, so production is weighed twice.
    /// </summary>
    public bool HasPOMValue { get { return ProductionValue + ProductionUseValue + ManpowerMoraleValue > 0; } }
    public int OilValue { get { return Game.M.resourceOilValue[resource]; } }
    /// <summary>
    /// Stays at 0 or more once UpdateUnits has clamped oilDamaged to the table value.
    /// </summary>
    public int OilOperational { get { return Game.M.resourceOilValue[resource] - oilDamaged; } }
    /// <summary>
    /// Damage is subtracted before the captured divider is applied: a value of 8 with damage 2 and
    /// a divider of 2 gives (8 - 2) / 2 = 3.
    /// </summary>
    public int ProductionOperational { get { return OwnAndControl() ? Game.M.resourceProductionValue[resource] - productionDamaged : (Game.M.resourceProductionValue[resource] - productionDamaged) / Game.M.capturedResourceDivider; } }
    /// <summary>
    /// The +1 in each denominator avoids dividing by zero on a hex with no value; a hex with use
    /// value 0 and damage 1 gives a ratio of 1.0.
    /// </summary>
    public float productionDamagedRatio => (float)productionDamaged / (float)(ProductionUseValue + 1);
    public float oilDamagedRatio => (float)oilDamaged / (float)(OilValue + 1);
    public bool IsResourceDamaged { get { return productionDamaged + oilDamaged > 0; } }
    /// <summary>
    /// When the owner still controls the hex and is in an alliance and has not surrendered, the
    /// country's Controller is shown; otherwise the raw control index is used. MapValue returns
    /// this for the control layer.
    /// </summary>
    public int controllerColor { get { return (owner == control && Game.M.country[owner].politics.alliance > 0 && !Game.M.country[owner].politics.surrendered) ? Game.M.country[owner].Controller : control; } }
    public bool IsValidDeployLocation { get { return movePath == 8; } }
    public int PortSupplyMax { get { return portSize * Game.M.portSizeSupplyAmount; } }
    public string PortSupplyText() { return IsPortSupplyRaided() ? GUIX.RedColor(PortSupplyMax) : GUIX.SupplyColor(PortSupplyMax); }
    public bool IsSpottingRange() { return detectionLevel > 6; }
    /// <summary>
    /// Stores the given unit object in the land slot after checking its maximum health, then sets
    /// mode false (AddAirUnit sets it true), turns replacement on and priority off.
    /// </summary>
    public void AddLandUnit(Unit u) { u.VerifyMaxHealth(); land = u; land.mode = false; land.ReplacementOn(); land.PriorityOff(); }
    public int LandAlliance { get { return Game.M.country[land.owner].politics.alliance; } }
    public bool LandIsNeutral { get { return Game.M.country[land.owner].politics.alliance == 0; } }
    public void AddAirUnit(Unit u) { u.VerifyMaxHealth(); air = u; air.mode = true; air.ReplacementOn(); air.PriorityOff(); }
    public void NavalClear() { naval = new Fleet(); }
    /// <summary>
    /// Reads the escort area only when the logistics index carries the convoy bit, so logistics
    /// minus 48 is assumed to be a valid escortArea index for convoy hexes.
    /// </summary>
    public string ConvoyName { get { return IsConvoy() ? Game.M.escortArea[logistics - 48].name : string.Empty; } }
    /// <summary>
    /// Returns -1 when the hex is not a convoy hex; EscortAreaID differs in testing only whether
    /// logistics exceeds 47.
    /// </summary>
    public int ConvoyRouteID { get { return IsConvoy() ? (logistics - 48) : -1; } }
    public bool HasEmptyLand { get { return land == null; } }
    public bool HasEmptyAir { get { return air == null; } }
    public bool HasLand { get { return !(land == null); } }
    public bool HasAir { get { return !(air == null); } }
    public bool HasNaval { get { return (naval.group.Count > 0); } }
    /// <summary>
    /// Uses the current Game.M.moveOrderTurn, which must be 1 or 2, so every order predicate below
    /// reads the order of the side now moving.
    /// </summary>
    public int GetAIOrder() { return AIOrder[Game.M.moveOrderTurn - 1]; }
    public int GetAIOrder(int moveSide) { return AIOrder[moveSide - 1]; }
    public void ClearAIOrder(int moveSide) { AIOrder[moveSide - 1] = 0; }
    public bool IsValidMovePath() { return movePath == 4 || movePath == 5; }
    /// <summary>
    /// Same path codes as IsValidMovePath, but also requires the global strategic rail mode to be
    /// active.
    /// </summary>
    public bool IsValidRailPath() { return (movePath == 4 || movePath == 5) && SpecialOperations.StrategicRailMove; }
    public bool IsAIMapOrderAnyDefendGarrisonOrHold() { return IsAIOrderDefend1() || IsAIOrderDefend2() || IsAIOrderAnyGarrisonOrHold(); }
    public bool IsAIOrderAnyDefendNonHold() { return IsAIOrderDefend1() || IsAIOrderDefend2(); }
    /// <summary>
    /// Covers order codes 11, 12, 20 and 21; the G-family codes 13 and 22 are outside both ranges,
    /// although IsAIMapOrderAnyDefendGarrisonOrHold calls this method.
    /// </summary>
    public bool IsAIOrderAnyGarrisonOrHold() { return GetAIOrder() >= 11 && GetAIOrder() < 13 || GetAIOrder() >= 20 && GetAIOrder() < 22; }
    public bool IsAIOrderAnyGarrisonNonHold() { return GetAIOrder() >= 11 && GetAIOrder() < 13; }
    public bool IsAIOrderDefend1() { return GetAIOrder() == 1; }
    public bool IsAIOrderDefend2() { return GetAIOrder() == 2; }
    public bool IsAI_SmallPatrol() { return GetAIOrder() == 16; }
    public bool IsAI_MediumPatrol() { return GetAIOrder() == 17; }
    public bool IsAI_LargePatrol() { return GetAIOrder() == 18; }
    public bool IsAI_AnyPatrol() { return IsAI_LargePatrol() || IsAI_MediumPatrol() || IsAI_SmallPatrol(); }
    /// <summary>
    /// Returns how many ships a patrol still lacks: 2, 4 or 6 minus the fleet size for small,
    /// medium or large patrols, and 0 otherwise. A large patrol with 4 ships gives 2; with 7 ships
    /// the result is -1.
    /// </summary>
    public int IsAI_PatrolNeeded() { return IsAI_SmallPatrol() ? (2 - naval.Count) : (IsAI_MediumPatrol() ? (4 - naval.Count) : (IsAI_LargePatrol() ? (6 - naval.Count) : 0)); }
    public bool IsAI_HQ_OrderGarrison() { return GetAIOrder() == 19; }
    /// <summary>
    /// Naval port orders 24, 25 and 26 also count as a G garrison here and in
    /// IsAI_G_OrderGarrisonOrHold.
    /// </summary>
    public bool IsAI_G_OrderGarrison() { return GetAIOrder() == 13 || IsAIOrderNavalPort(); }
    public bool IsAI_D_OrderGarrison() { return GetAIOrder() == 11; }
    public bool IsAI_A_OrderGarrison() { return GetAIOrder() == 12; }
    public bool IsAI_G_OrderGarrisonOrHold() { return GetAIOrder() == 13 || GetAIOrder() == 22 || IsAIOrderNavalPort(); }
    public bool IsAI_D_OrderGarrisonOrHold() { return GetAIOrder() == 11 || GetAIOrder() == 20; }
    public bool IsAI_A_OrderGarrisonOrHold() { return GetAIOrder() == 12 || GetAIOrder() == 21; }
    public bool IsAI_G_OrderHold() { return GetAIOrder() == 22; }
    public bool IsAI_D_OrderHold() { return GetAIOrder() == 20; }
    public bool IsAI_A_OrderHold() { return GetAIOrder() == 21; }
    public bool IsAI_D_OrderOffensiveHold() { return GetAIOrder() == 27; }
    public bool IsAI_A_OrderOffensiveHold() { return GetAIOrder() == 28; }
    public bool IsAIOrderAirInterceptors() { return GetAIOrder() == 5; }
    public bool IsAIOrderFighterGarrison() { return GetAIOrder() == 4; }
    /// <summary>
    /// Checks the order code before dereferencing air, and tests air for null, so an empty air slot
    /// yields false.
    /// </summary>
    public bool HasAirSupOnFighterGarrison() { return (GetAIOrder() == 4) && air != null && air.IsAirSuperiority(); }
    public bool IsAIOrderBomberGarrison() { return GetAIOrder() == 6; }
    public bool HasBomberOnBomberGarrison() { return (GetAIOrder() == 6) && air != null && air.IsAnyBomber(); }
    /// <summary>
    /// Battle group, carrier and submarine port orders; the three single-code checks below test
    /// each one alone.
    /// </summary>
    public bool IsAIOrderNavalPort() { return GetAIOrder() == 24 || GetAIOrder() == 25 || GetAIOrder() == 26; }
    public bool IsAIOrderBGPort() { return GetAIOrder() == 24; }
    public bool IsAIOrderCVPort() { return GetAIOrder() == 25; }
    public bool IsAIOrderSSPort() { return GetAIOrder() == 26; }
    public bool IsAIOrderNoOffensive() { return GetAIOrder() == 31; }
    public bool IsAIOrderAirOffensive() { return GetAIOrder() == 7; }
    public bool IsAIOrderRaidSupply() { return GetAIOrder() == 8; }
    public bool IsAIOrderSubRaidStrategicWarfare() { return GetAIOrder() == 9; }
    public bool IsAIOrderInvasion() { return GetAIOrder() == 10; }
    /// <summary>
    /// Map layer numbers select which field is read. Layer 12 reads tile, the same as layer 6.
    /// Unknown layers return 0.
    /// </summary>
    public int MapValue(int mapNum) {
        // The control layer returns controllerColor, not the raw control index, and the weather
        // and supply layers read through the nested objects.
        switch(mapNum) {
            case MapManager.ControlMap: return controllerColor;
            case MapManager.TerrainMap: return terrain;
            case MapManager.ResourceMap: return resource;
            case MapManager.RiverMap: return river;
            case MapManager.WeatherMap: return weather.ZoneInfo;
            case MapManager.TileMap: return tile;
            case MapManager.LogisticsMap: return logistics;
            case MapManager.TileFillMap: return tileFill;
            case MapManager.SupplyMap: return supply.level;
            case MapManager.MovePathMap: return movePath;
            case MapManager.BorderMap: return border;
            case 12: return tile;
            default: return 0;
        }
    }
    /// <summary>
    /// Writes are not the mirror of MapValue: the control layer stores the raw control index,
    /// weather stores zoneID while reads return ZoneInfo, and the border layer writes owner while
    /// reads return border. Layer 12 and unknown layers are ignored.
    /// </summary>
    public void SetMap(int mapNum, int mapValue) {
        switch(mapNum) {
            case MapManager.ControlMap: control = mapValue; break;
            case MapManager.TerrainMap: terrain = mapValue; break;
            case MapManager.ResourceMap: resource = mapValue; break;
            case MapManager.RiverMap: river = mapValue; break;
            case MapManager.WeatherMap: weather.zoneID = mapValue; break;
            case MapManager.TileMap: tile = mapValue; break;
            case MapManager.LogisticsMap: logistics = mapValue; break;
            case MapManager.TileFillMap: tileFill = mapValue; break;
            case MapManager.SupplyMap: supply.level = mapValue; break;
            case MapManager.MovePathMap: movePath = mapValue; break;
            case MapManager.BorderMap: owner = mapValue; break;
            default: break;
        }
    }
    /// <summary>
    /// Sweeps every hex of Game.M.map and sets the update bit for each unit type present; unlike
    /// UpdateUnits it does not clamp resource damage.
    /// </summary>
    public static void UpdateAllUnits()
    {
        for (int x = 0; x < Game.M.mapWidth; x++) { for (int y = 0; y < Game.M.mapHeight; y++) {
            if (Game.M.map[x, y].HasLandUnit()) { Game.M.map[x, y].UpdateLandOn(); }
            if (Game.M.map[x, y].HasAirUnit()) { Game.M.map[x, y].UpdateAirOn(); }
            if (Game.M.map[x, y].HasNavalUnit()) { Game.M.map[x, y].UpdateNavalOn(); }
        } }
    }
    /// <summary>
    /// The naval bit is set even when the fleet is empty. Afterwards damage is clamped to the table
    /// values, so a hex with production value 5 and productionDamaged 7 ends with 5.
    /// </summary>
    public void UpdateUnits()
    {
        if (land != null) { UpdateLandOn(); }
        if (air != null) { UpdateAirOn(); }
        UpdateNavalOn();
        productionDamaged = Mathf.Min(Game.M.resourceProductionValue[resource], productionDamaged);
        oilDamaged = Mathf.Min(Game.M.resourceOilValue[resource], oilDamaged);
    }
    /// <summary>
    /// Sets all three update bits whatever the slots hold.
    /// </summary>
    public void UpdateUnitsNull()
    {
        UpdateLandOn();
        UpdateAirOn();
        UpdateNavalOn();
    }
    /// <summary>
    /// Units present are flagged and reset; the fleet is reset with this hex's detection level and
    /// flagged only when it has ships here, unlike UpdateUnits. Damage is then clamped the same
    /// way.
    /// </summary>
    public void UpdateUnitsWithDLReset()
    {
        if (land != null) {
            UpdateLandOn();
            land.Reset();
        }
        if (air != null) {
            UpdateAirOn();
            air.Reset();
        }
        if (naval.HasShipsAtLocation()) {
            UpdateNavalOn();
            naval.ResetWithDLID(detectionLevel);
        }
        productionDamaged = Mathf.Min(Game.M.resourceProductionValue[resource], productionDamaged);
        oilDamaged = Mathf.Min(Game.M.resourceOilValue[resource], oilDamaged);
    }
    /// <summary>
    /// A shared alliance counts only when the controller is not neutral; otherwise the player must
    /// be the controller itself.
    /// </summary>
    public bool IsFriendlyControl(int player) { return (Game.M.country[control].politics.alliance == Game.M.country[player].politics.alliance && Game.M.country[control].IsNotNeutral()) || control == player; }
    /// <summary>
    /// Phasing means the controller is the side to move and belongs to an alliance (alliance above
    /// 0).
    /// </summary>
    public bool IsPhasingFriendlyControl() { return (Game.M.country[control].IsItMyTurn() && Game.M.country[control].politics.alliance > 0); }
    public bool IsControllersTurn() { return (Game.M.country[control].IsItMyTurn()); }
    /// <summary>
    /// Reads the controller's war row for the player, so the result depends on that country's atWar
    /// table being filled for every player index.
    /// </summary>
    public bool IsEnemyControl(int player) { return Game.M.country[control].politics.atWar[player]; }
    public bool IsNonPhasingEnemyControl() { return !Game.M.country[control].IsItMyTurn() && Game.M.country[control].politics.alliance > 0; }
    public bool IsNeutralControl(int player)
    {
        // Requires a control index above Game.M.none, no war between controller and player, and
        // different alliances.
        return control > Game.M.none && !Game.M.country[control].politics.atWar[player] && !(Game.M.country[player].politics.alliance == Game.M.country[control].politics.alliance);
    }
    /// <summary>
    /// Relies on attack codes being numbered at or above Paths.Attack in the movePath scale.
    /// </summary>
    public bool IsValidAttackHex() { return (movePath >= (int)Paths.Attack); }
    public bool HasFriendlyUnit()
    {
        // Friendly means the unit's owner is the country whose turn it is; each slot is checked in
        // turn and the first match returns.
        if (land != null && Game.M.country[land.owner].IsItMyTurn()) { return (true); }
        if (air != null && Game.M.country[air.owner].IsItMyTurn()) { return (true); }
        // The fleet is checked through its count before naval.owner() is called.
        if (naval.Count > 0 && Game.M.country[naval.owner()].IsItMyTurn()) { return (true); }
        return (false);
    }
    public bool HasUnit()
    {
        if (land != null) { return (true); }
        if (air != null) { return (true); }
        if (naval.Count > 0) { return (true); }
        return (false);
    }
    public bool HasFriendlyLand()
    {
        if (land != null && Game.M.country[land.owner].IsItMyTurn()) { return (true); }
        return (false);
    }
    public bool HasFriendlyLandNonNeutral()
    {
        return (land != null && Game.M.country[land.owner].IsItMyTurn() && Game.M.country[land.owner].politics.alliance > 0);
    }
    public bool HasEnemyUnit(int player)
    {
        if (land != null && Game.M.country[land.owner].politics.atWar[player]) { return (true); }
        if (air != null && Game.M.country[air.owner].politics.atWar[player]) { return (true); }
        if (naval.Count > 0 && Game.M.country[naval.owner()].politics.atWar[player]) { return (true); }
        return (false);
    }
    /// <summary>
    /// After confirming some unit is present, the hex's controller, not any unit's owner, decides
    /// whether the units count as non-phasing enemies.
    /// </summary>
    public bool HasNonPhasingEnemyUnit() {
        if (land == null && air == null && naval.IsEmpty) { return (false); }
        if (Game.M.country[control].IsItMyTurn()) { return (false); }
        if (Game.M.country[control].politics.alliance > 0) { return (true); }
        return (false);
    }
    public bool HasNonPhasingEnemyNaval() {
        if (naval.IsEmpty) { return (false); }
        if (Game.M.country[naval.owner()].IsItMyTurn()) { return (false); }
        if (Game.M.country[naval.owner()].politics.alliance > 0) { return (true); }
        return (false);
    }
    /// <summary>
    /// Water hexes only; the fleet must belong to a non-phasing country in an alliance and contain
    /// at least one carrier.
    /// </summary>
    public bool HasNonPhasingEnemyNavalCVGroup() {
        if (!IsWater()) { return false; }
        if (naval.IsEmpty) { return (false); }
        if (Game.M.country[naval.owner()].IsItMyTurn()) { return (false); }
        if (Game.M.country[naval.owner()].politics.alliance == 0) { return (false); }
        for (int i = 0; i < naval.group.Count; i++) { if (naval.group[i].IsCarrier()) { return true; } }
        return false;
    }
    /// <summary>
    /// Production or oil must still be operational after damage, and the controller must be at war
    /// with the player.
    /// </summary>
    public bool HasEnemyProduction(int player) { return (OilOperational > 0 || ProductionOperational > 0) && Game.M.country[control].politics.atWar[player]; }
    public bool HasEnemyLand(int player)
    {
        if (land != null && Game.M.country[land.owner].politics.atWar[player]) { return (true); }
        return (false);
    }
    public bool HasNonPhasingEnemyLand()
    {
        if (land == null) { return false; }
        if (Game.M.country[land.owner].IsItMyTurn()) { return (false); }
        if (Game.M.country[land.owner].politics.alliance > 0) { return (true); }
        return (false);
    }
    public bool HasNonPhasingEnemyAir()
    {
        if (air == null) { return false; }
        if (Game.M.country[air.owner].IsItMyTurn()) { return (false); }
        if (Game.M.country[air.owner].politics.alliance > 0) { return (true); }
        return (false);
    }
    public bool HasEnemyAir(int player)
    {
        if (air != null && Game.M.country[air.owner].politics.atWar[player]) { return (true); }
        return (false);
    }
    public bool HasNonPhasingEnemyAirUnit() {
        if (air == null) { return (false); }
        if (Game.M.country[air.owner].IsItMyTurn()) { return (false); }
        if (Game.M.country[air.owner].politics.alliance > 0) { return (true); }
        return (false);
    }
    public bool HasFriendlyAir() {
        if (air != null && Game.M.country[air.owner].IsItMyTurn()) { return (true); }
        return (false);
    }
    public bool HasFriendlyNaval()
    {
        return (naval.Count > 0 && Game.M.country[naval.owner()].IsItMyTurn());
    }
    public bool HasFriendlyNavalDefenderSupport(int player)
    {
        return (naval.Count > 0 && Game.M.country[naval.owner()].politics.alliance > 0 && Game.M.country[naval.owner()].politics.alliance == Game.M.country[player].politics.alliance);
    }
    public bool HasFriendlyNavalAtWar(int player)
    {
        return (naval.Count > 0 && Game.M.country[naval.owner()].IsItMyTurn() && Game.M.country[naval.owner()].politics.alliance > 0 && Game.M.country[naval.owner()].politics.alliance == Game.M.country[player].politics.alliance);
    }
    public bool HasFriendlyNavalNonSub() { return naval.Count > 0 && Game.M.country[naval.owner()].IsItMyTurn() && !naval.IsSubFleet(); }
    public bool HasFriendlySub() { return naval.IsSubFleet() && Game.M.country[naval.owner()].IsItMyTurn(); }
    public bool HasHQ() { return land != null && land.kind == 0; }
    public bool HasParatrooper() { return land != null && land.kind == 7; }
    public bool HasEnemyNaval(int player) { return (naval.Count > 0 && Game.M.country[naval.owner()].politics.atWar[player]); }
    public bool HasNeutralNaval() { return (naval.Count > 0 && Game.M.country[naval.owner()].IsNeutral()); }
    public bool HasNonPhasingActiveNaval() { return naval.Count > 0 && !Game.M.country[naval.owner()].IsNeutral() && !Game.M.country[naval.owner()].IsItMyTurn(); }
    public bool HasNeutralOrEnemyNavalUnit(int player) { return naval.Count > 0 && !Game.M.country[player].IsAllied(naval.owner()) && !(naval.owner() == player); }
    /// <summary>
    /// Detection level is the fleet's current level plus two thirds of this hex's detectionLevel,
    /// minus the evade bonus in raider mode, clamped to 0..9 and used as an index into
    /// SearchChance; the ship count is then added. For example, level 2 with detectionLevel 6 gives
    /// 2 + 4 = 6, so 78 + 3 ships = 81, or 40 on a night move.
    /// </summary>
    public int NavalDetectionChance()
    {
        int evadeBonus = naval.IsRaiderMode ? Game.M.navalEvadeMissionBonus : 0;
        int minDLLevel= Math.Min(naval.CurrentIDLevel() + (detectionLevel * 2) / 3 - evadeBonus, 9);
        minDLLevel = Math.Max(minDLLevel, 0);
        if (naval.IsNightMove()) { return (SearchChance[minDLLevel] + naval.Count) / 2; }
        return SearchChance[minDLLevel] + naval.Count;
    }
    /// <summary>
    /// Same scheme as NavalDetectionChance, but distance takes the place of hex detection: level 1
    /// at distance 4 gives 1 + 6 = 7, so 85 plus the ship count. Distances beyond 10 lower the
    /// level, and the clamp keeps the index at 0 or above.
    /// </summary>
    public int NavalDetectionChanceInterdiction(int distance)
    {
        int evadeBonus = naval.IsRaiderMode ? Game.M.navalEvadeMissionBonus : 0;
        int minDLLevel= Math.Min(naval.CurrentIDLevel() + (10 - distance) - evadeBonus, 9);
        minDLLevel = Math.Max(minDLLevel, 0);
        if (naval.IsNightMove()) { return (SearchChance[minDLLevel] + naval.Count) / 2; }
        return SearchChance[minDLLevel] + naval.Count;
    }
    public bool IsNeutralControlOrHasEnemyLand(int player)
    {
        // The order of checks decides the result: the player's own hex, or an owned hex with no
        // land unit, is never a target; a neutral controller is; a same-alliance controller is
        // not; a controller not at war is; and otherwise only an enemy land unit makes it true.
        if (control == player || (owner == player && land == null)) { return (false); }
        if (control != player && Game.M.country[control].IsNeutral()) { return (true); }
        if (Game.M.country[control].politics.alliance == Game.M.country[player].politics.alliance) { return (false); }
        if (control > Game.M.none && !Game.M.country[control].politics.atWar[player]) { return (true); }
        if (land != null && Game.M.country[land.owner].politics.atWar[player]) { return (true); }
        return (false);
    }
    public bool IsValidBreadthLandMove(int playerMoving)
    {
        // The owner test comes before IsImpassable, so a player's own hex passes even on
        // impassable terrain. An empty enemy-controlled hex or a cooperating same-alliance hex
        // also passes; neutral-controlled hexes and hexes with enemy land never do.
        if (control != playerMoving && Game.M.country[control].IsNeutral()) { return (false); }
        if (HasEnemyLand(playerMoving)) { return (false); }
        if (owner == playerMoving) { return (true); }
        if (IsImpassable()) { return (false); }
        if (land == null && (Game.M.country[control].politics.atWar[playerMoving])) { return (true); }
        if (Game.M.country[control].politics.alliance == Game.M.country[playerMoving].politics.alliance && Game.M.country[control].Cooperate(playerMoving)) { return (true); }
        return (false);
    }
    public bool IsFriendlyPortNeutralOrAtWar() { return (IsPort() && Game.M.country[control].IsItMyTurn()); }
    public bool IsFriendlyPortAtWar() { return (IsPort() && Game.M.country[control].IsItMyTurn() && !Game.M.country[control].IsNeutral()); }
    public bool IsFriendlyPort(int player) { return IsPort() && (Game.M.country[control].IsAllied(player) || control == player); }
    public bool IsEnemyPort(int player) { return (IsPort() && Game.M.country[control].politics.atWar[player]); }
    /// <summary>
    /// Air may move here only onto a land airfield under friendly and cooperating control, within
    /// supply source range, and with no friendly air unit already in the slot.
    /// </summary>
    public bool IsValidAirMoveHex(int player)
    {
        if (!IsLand()) { return (false); }
        if (!IsValidAirField()) { return (false); }
        if (!IsFriendlyControl(player)) { return (false); }
        if (HasFriendlyAir()) { return (false); }
        if (!supply.IsInSupplySourceRange()) { return (false); }
        if (!Game.M.country[control].Cooperate(player)) { return (false); }
        return (true);
    }
    /// <summary>
    /// Open sea is always allowed. Canal, coastal fortification and port tests come before the
    /// plain coast test because a hex can be both; those three are entered only from the player's
    /// own or same-alliance hexes. A neutral player may enter only plain coast hexes controlled by
    /// others.
    /// </summary>
    public bool IsValidNavalMoveHex(int player)
    {
        if (IsOpenSea()) { return (true); }
        if (control == player) {
            if (IsCoast() || IsCanal() || IsCoastalFortified() || IsPort()) { return (true); }
        }
        if (Game.M.country[player].IsNeutral()) {
            if (IsCanal() || IsCoastalFortified() || IsPort()) {
                if (control == player) { return (true); }
            }
            if (IsCanal() || IsCoastalFortified() || IsPort()) { return (false); }
            if (IsCoast()) { return (true); }
        }
        else {
            if (Game.M.country[player].politics.alliance == Game.M.country[control].politics.alliance) {
                if (IsCoast() || IsCanal() || IsCoastalFortified() || IsPort()) { return (true); }
            }
            else {
                if (IsCanal() || IsCoastalFortified() || IsPort()) { return (false); }
                if (IsCoast()) { return (true); }
            }
        }
        return (false);
    }
    public bool HasLandUnit() { return !(land == null); }
    public bool HasAirUnit() { return !(air == null); }
    public bool HasNavalUnit() { return (naval.Count > 0); }
    /// <summary>
    /// The local variable named land hides the land field. Later tests overwrite the sea part, so a
    /// port wins over coastal defense, which wins over water. The sea part is appended only when
    /// the land part is also set, so a land port of size 3 reads "Land P3".
    /// </summary>
    public string TilePropertyName()
    {
        string land = string.Empty, sea = string.Empty;
        if (IsLand()) { land = "Land"; }
        if (IsWater()) { sea = "Sea"; }
        if (IsCoastalFortified()) { sea = "Coastal Defense"; }
        if (IsPort()) { sea = " P" + portSize; }
        return land.Length > 0 && sea.Length > 0 ? land + sea : land;
    }
    public string ResourceName() { return Game.M.resourceNames[resource]; }
    public string LogisticsName() { return Game.M.logisticsNames[Game.M.logisticsType[logistics]]; }
    /// <summary>
    /// Non-land hexes show "Beach" or "Ocean" instead of a table name.
    /// </summary>
    public string TerrainName() { return IsLand() ? Game.M.terrainNames[Game.M.terrainType[terrain]] : (IsBeach() ? "Beach" : "Ocean"); }
    public string WeatherZoneName() { return Game.M.weatherZoneNames[weather.zoneID]; }
    /// <summary>
    /// Bit 13 on terrain or bit 11 on resource marks an airfield.
    /// </summary>
    public bool IsValidAirField() { return Utility.IsBitOn(Game.M.tileProp[terrain], 13) || Utility.IsBitOn(Game.M.tileProp[resource], 11); }
    /// <summary>
    /// Both routes require a land hex with no airfield, resource index 0, terrain index other than
    /// 3 or 10, and supply. The main-source route needs an allied, cooperating controller or a
    /// neutral player on its own hex; the port route needs a land unit with the engineer specialty
    /// and the player as controller.
    /// </summary>
    public bool MayPlaceAirField(int player)
    {
        if (supply.IsMainSource() && IsLand() && !IsValidAirField()
                && (resource == 0) && (terrain != 3) && (terrain != 10) && supply.IsSupplied()
                && (Game.M.country[control].IsAlliedAndCooperates(player) || (Game.M.country[control].IsNeutral() && player == control))) {
            return (true);
        }
        if (supply.IsPortSupplySource() && land != null && land.SpecialtyIsEN && IsLand() && !IsValidAirField()
                && (resource == 0) && (terrain != 3) && (terrain != 10) && supply.IsSupplied()
                && control == player) {
            return (true);
        }
        return (false);
    }
    public bool IsBuiltOrUrbanAirField() { return Utility.IsBitOn(Game.M.tileProp[resource], 11); }
    /// <summary>
    /// Map stores no coordinates, so the caller passes this hex's x and y; the hex needs at least
    /// one water neighbour among the six and the same land, resource, terrain and supply rules as
    /// airfields, under the player's control.
    /// </summary>
    public bool MayPlaceCoastalDefense(int player, int x, int y) {
        var loc = Hex.Get6HexArea(x, y);
        bool nextToWater = false;
        foreach (var t in loc) { if (Game.M.map[t.x, t.y].IsWater()) { nextToWater = true; } }
        return nextToWater
            && IsLand() && (resource == 0) && (terrain != 3) && (terrain != 10) && supply.IsSupplied() && control == player;
    }
    /// <summary>
    /// Unlike airfields and coastal defenses, this requires a resource on the hex (resource above
    /// 0).
    /// </summary>
    public bool MayPlaceAirDefense(int player)
    {
        return supply.IsInSupplySourceRange() && IsLand() && (resource > 0) && supply.IsSupplied() && control == player;
    }
    public bool OwnAndControl()
    {
        // Owner index 0 never satisfies this, even when it equals control.
        return (owner > 0 && owner == control);
    }
    public bool OwnAndControl(int player)
    {
        return (owner == player && control == player);
    }
    /// <summary>
    /// ValidPartisanTarget is checked first, so no random number is drawn for an invalid hex.
    /// Random.Range(0, 100) with ints yields 0..99, so a partisanChance of 25 succeeds 25 times in
    /// 100.
    /// </summary>
    public bool PartisanActivity(int player, int x, int y)
    {
        return ValidPartisanTarget(player, x, y) && UnityEngine.Random.Range(0, 100) < Game.M.country[player].partisanChance;
    }
    /// <summary>
    /// Partisans need the owner at war with an occupying controller, intact rail, no unit of any
    /// kind on the hex, and no enemy land unit next to it.
    /// </summary>
    public bool ValidPartisanTarget(int player, int x, int y)
    {
        return owner == player && player != control && Game.M.country[owner].politics.atWar[control] && IsUndamagedRail()
            && land == null && air == null && naval.Count == 0 && !MapFind.NextToEnemyLand(x, y, player);
    }
    public bool HasResources() { return (ProductionUseValue + OilValue > 0); }
    /// <summary>
    /// Supply levels of 4 and above count here as partial supply.
    /// </summary>
    public bool IsPartialSupply() { return supply.level >= 4; }
    /// <summary>
    /// Swamp in snow or blizzard uses terrain type 2 instead of its own. The factors multiply: a
    /// terrain modifier of 20 and a resource modifier of 10 give 0.8 * 0.9 = 0.72.
    /// </summary>
    public float HexDefenseResTerModifier()
    {
        int terrainType = Game.M.terrainType[terrain];
        if (IsSwamp()) { if (IsSnow() || IsBlizzard()) { terrainType = 2; } }
        return ((100.0f - Game.M.terrainModifer[terrainType]) * 0.01f) * ((100.0f - Game.M.resourceModifier[resource]) * 0.01f);
    }
    /// <summary>
    /// The reciprocal of HexDefenseResTerModifier as a multiplier: with modifiers 20 and 10, 10000
    /// / (80 * 90) is about 1.39.
    /// </summary>
    public float HexDefenseScoreForText()
    {
        int terrainType = Game.M.terrainType[terrain];
        if (IsSwamp()) { if (IsSnow() || IsBlizzard()) { terrainType = 2; } }
        return 10000.0f / ((100.0f - Game.M.terrainModifer[terrainType]) * (100.0f - Game.M.resourceModifier[resource]));
    }
    /// <summary>
    /// Impassable hexes show an orange "0.0" followed by "x"; all other hexes return only the
    /// number with one decimal.
    /// </summary>
    public string HexDefenseScoreText()
    {
        if (IsImpassable()) { return GUIX.OrangeColor("0.0") + "x"; }
        int terrainType = Game.M.terrainType[terrain];
        if (IsSwamp()) { if (IsSnow() || IsBlizzard()) { terrainType = 2; } }
        return (10000.0f / ((100.0f - Game.M.terrainModifer[terrainType]) * (100.0f - Game.M.resourceModifier[resource]))).ToString("F1");
    }
    /// <summary>
    /// Dereferences land, so a land unit must be present. Entrenchment adds a third factor: with
    /// modifiers 20 and 10, entrenchment level 2 and bonus 10, 1000000 / (80 * 90 * 80) is about
    /// 1.74.
    /// </summary>
    public string HexDefenseScoreWithEntrenchmentText()
    {
        if (IsImpassable()) { return GUIX.OrangeColor("0.0") + "x"; }
        int terrainType = Game.M.terrainType[terrain];
        if (IsSwamp()) { if (IsSnow() || IsBlizzard()) { terrainType = 2; } }
        return (1000000.0f / ((100.0f - Game.M.terrainModifer[terrainType]) * (100.0f - Game.M.resourceModifier[resource]) * (100.0f - land.entrechLevel * Game.M.entrechBonus))).ToString("F2");
    }
    /// <summary>
    /// Terrain share of the defense multiplier alone: a modifier of 20 gives 100 / 80 = 1.25.
    /// </summary>
    public string HexDefenseScoreTerrainText()
    {
        int terrainType = Game.M.terrainType[terrain];
        if (IsSwamp()) { if (IsSnow() || IsBlizzard()) { terrainType = 2; } }
        return (100.0f / (100.0f - Game.M.terrainModifer[terrainType])).ToString("F2");
    }
    public string HexDefenseScoreResourceText()
    {
        int terrainType = Game.M.terrainType[terrain];
        if (IsSwamp()) { if (IsSnow() || IsBlizzard()) { terrainType = 2; } }
        return (100.0f / (100.0f - Game.M.resourceModifier[resource])).ToString("F2");
    }
    /// <summary>
    /// Uses only the terrain modifier, with the same swamp substitution; a terrain modifier of 20
    /// gives 0.8.
    /// </summary>
    public float HexAirStrikeModifier()
    {
        int terrainType = Game.M.terrainType[terrain];
        if (IsSwamp()) { if (IsSnow() || IsBlizzard()) { terrainType = 2; } }
        return (100.0f - Game.M.terrainModifer[terrainType]) / 100.0f;
    }
    public void SortNaval()
    {
        // Sorting ascending by kind then name and then reversing leaves the highest kind first,
        // with names in descending order within each kind.
        naval.group = naval.group.OrderBy(i => i.kind).ThenBy(i => i.name).ToList();
        naval.group.Reverse();
    }
    public void RepairResources()
    {
        // Both damage values drop by Game.M.resourceRepair each call and stop at 0.
        oilDamaged = Math.Max(0, oilDamaged - Game.M.resourceRepair);
        productionDamaged = Math.Max(0, productionDamaged - Game.M.resourceRepair);
    }
    /// <summary>
    /// Each of these tests one bit of Game.M.tileProp, read at the tile, resource or logistics
    /// index named in the call.
    /// </summary>
    public bool IsLand() { return Utility.IsBitOn(Game.M.tileProp[tile], 1); }
    public bool IsWater() { return Utility.IsBitOn(Game.M.tileProp[tile], 2); }
    public bool IsCoastalFortified() { return Utility.IsBitOn(Game.M.tileProp[resource], 3); }
    public bool IsPort() { return Utility.IsBitOn(Game.M.tileProp[resource], 9); }
    public bool IsNotAtPort() { return !Utility.IsBitOn(Game.M.tileProp[resource], 9); }
    public bool IsPortAtMaxSupply() { return IsPort() && supply.IsMaxSupplied(); }
    public bool IsConvoy() { return Utility.IsBitOn(Game.M.tileProp[logistics], 5); }
    public bool IsSupplySource() { return Utility.IsBitOn(Game.M.tileProp[resource], 6); }
    public bool IsNavalLoop() { return Utility.IsBitOn(Game.M.tileProp[resource], 15); }
    public bool IsCanal() { return Utility.IsBitOn(Game.M.tileProp[tile], 16); }
    /// <summary>
    /// Needs both the tile bit 17 and a current blizzard; the bit alone does not block.
    /// </summary>
    public bool IsBlizzardBlocked() { return Utility.IsBitOn(Game.M.tileProp[tile], 17) && weather.Condition == Weather.Blizzard; }
    public bool IsFriendlySupplySourceOrPort(int player)
    {
        // A main source needs the owner to hold control and to share the player's alliance; a port
        // needs only a controller in the same alliance. Alliances are compared directly, so two
        // countries both at alliance 0 also match.
        if (IsSupplySource() && Game.M.country[owner].politics.alliance == Game.M.country[player].politics.alliance && OwnAndControl()) { return (true); }
        if (IsPort() && Game.M.country[control].politics.alliance == Game.M.country[player].politics.alliance) { return (true); }
        return (false);
    }
    public bool IsFriendlyMainSupplySource(int player)
    {
        if (IsSupplySource() && Game.M.country[owner].politics.alliance == Game.M.country[player].politics.alliance && OwnAndControl()) { return (true); }
        return (false);
    }
    public bool IsFriendlyPortSupplySource(int player)
    {
        if (IsPort() && Game.M.country[control].politics.alliance == Game.M.country[player].politics.alliance) { return (true); }
        return (false);
    }
    public bool IsRail() { return Utility.IsBitOn(Game.M.tileProp[logistics], 7); }
    public bool IsRoad() { return Utility.IsBitOn(Game.M.tileProp[logistics], 18); }
    public bool IsRoadOrRail() {  return Utility.IsBitOn(Game.M.tileProp[logistics], 18) || Utility.IsBitOn(Game.M.tileProp[logistics], 7); }
    /// <summary>
    /// Road counts whether or not the rail is damaged; rail counts only when undamaged.
    /// </summary>
    public bool IsUndamagedRailOrRoad() { return (Utility.IsBitOn(Game.M.tileProp[logistics], 18) || IsUndamagedRail()); }
    public bool MayDestroyOnOccupy() { return Utility.IsBitOn(Game.M.tileProp[resource], 8); }
    /// <summary>
    /// Port bit plus size splits ports at 5: size 5 and above is major, below 5 is minor.
    /// </summary>
    public bool IsMajorPort() { return Utility.IsBitOn(Game.M.tileProp[resource], 9) && portSize >= 5; }
    public bool IsMinorPort() { return Utility.IsBitOn(Game.M.tileProp[resource], 9) && portSize < 5; }
    public bool IsRugged() { return Utility.IsBitOn(Game.M.tileProp[terrain], 14) || Utility.IsBitOn(Game.M.tileProp[resource], 12); }
    /// <summary>
    /// A contested hex waives the zone-of-control move cost even when ZoC is set.
    /// </summary>
    public int ZoCCost() { return ZoC && !IsContested() ? Game.M.ZoCMoveCost : 0; }
    public bool IsBlocked() { return Utility.IsBitOn(Game.M.tileProp[tile], 19); }
    /// <summary>
    /// Impassability comes from the move cost table, not from a tile bit.
    /// </summary>
    public bool IsImpassable() { return Game.M.terrainMoveCost[terrain] == Game.M.impassable; }
    /// <summary>
    /// Clears every mark first in a separate pass, so marks set by one unit are not wiped when a
    /// later hex is visited. Each non-phasing enemy land unit with KindSize above 5 marks the
    /// land-connected neighbours whose controller is not neutral.
    /// </summary>
    public static void SetZoC()
    {
        for (var x = 0; x < Game.M.mapWidth; x++) { for (var y = 0; y < Game.M.mapHeight; y++) { Game.M.map[x, y].ZoC = false; } }
        for (var x = 0; x < Game.M.mapWidth; x++) { for (var y = 0; y < Game.M.mapHeight; y++) {
                if (Game.M.map[x, y].HasNonPhasingEnemyLand() && Game.M.map[x, y].land.KindSize() > 5) {
                var loc = Hex.Get6HexArea(x, y);
                foreach (var t in loc) {
                    if (Hex.AreTilesLandConnected(t, x, y) && Game.M.country[Game.M.map[t.x, t.y].control].IsNotNeutral())
                    { Game.M.map[t.x, t.y].ZoC = true; }
                }
            }
        } }
    }
    /// <summary>
    /// The window is centred on xx, yy with radius AI_TacticalRange, or three times the move of a
    /// land unit standing there, clipped to the map; the upper bound is exclusive, so xx 10 with
    /// radius 3 covers x 7 to 12. Only hexes inside the window are cleared and have UpdateUnits
    /// called, while neighbours of edge hexes outside it can still be marked.
    /// </summary>
    public static void SetZoC(int xx, int yy)
    {
        int rangeCheck = Game.M.AI_TacticalRange;
        if (Game.M.map[xx, yy].HasLand) { rangeCheck = Game.M.map[xx, yy].land.move * 3; }
        int x0 = Math.Max(0, xx - rangeCheck), x1 = Math.Min(Game.M.mapWidth, xx + rangeCheck), y0 = Math.Max(0, yy - rangeCheck), y1 = Math.Min(Game.M.mapHeight, yy + rangeCheck);
        for (var x = x0; x < x1; x++) { for (var y = y0; y < y1; y++) { Game.M.map[x, y].ZoC = false; } }
        for (var x = x0; x < x1; x++) { for (var y = y0; y < y1; y++) {
            if (Game.M.map[x, y].HasNonPhasingEnemyLand() && Game.M.map[x, y].land.KindSize() > 5) {
                var loc = Hex.Get6HexArea(x, y);
                foreach (var t in loc) {
                    if (Hex.AreTilesLandConnected(t, x, y) && Game.M.country[Game.M.map[t.x, t.y].control].IsNotNeutral())
                        { Game.M.map[t.x, t.y].ZoC = true; }
                }
            }
            Game.M.map[x, y].UpdateUnits();
        } }
    }
    /// <summary>
    /// A coast hex has the water bit but is not the ocean tile, and it may also carry the land bit;
    /// IsBeach excludes hexes with the land bit.
    /// </summary>
    public bool IsCoast() { return Utility.IsBitOn(Game.M.tileProp[tile], 2) && tile != Game.M.ocean; }
    public bool IsBeach() { return Utility.IsBitOn(Game.M.tileProp[tile], 2) && tile != Game.M.ocean && !IsLand(); }
    public bool IsStrategicResource() { return Utility.IsBitOn(Game.M.tileProp[resource], 10); }
    public bool IsRiver() { return (river > 0); }
    public bool IsOpenSea() { return tile == Game.M.ocean; }
    public bool IsSameLandMass(int x, int y) { return landMass == Game.M.map[x, y].landMass; }
    public bool IsSameLandMass(Hex.MapXY loc) { return landMass == Game.M.map[loc.x, loc.y].landMass; }
    public bool IsSameWaterArea(int x, int y) { return waterMass == Game.M.map[x, y].waterMass; }
    public bool IsSameWaterArea(Hex.MapXY loc) { return waterMass == Game.M.map[loc.x, loc.y].waterMass; }
    /// <summary>
    /// Requires a tile index above 1 and a terrain whose move cost is not the impassable marker.
    /// </summary>
    public bool IsInvasionHex() { return tile > 1 && Game.M.terrainMoveCost[terrain] != Game.M.impassable; }
    public bool IsInvisibleLogistics() { return logistics == invisibleLogistics; }
    public bool IsClear() { return weather.Condition == Weather.Clear; }
    public bool IsClearInSummer() { return weather.Condition == Weather.Clear && !weather.IsColdTurn; }
    /// <summary>
    /// Weather condition codes below 2, outside a cold turn, permit invasion.
    /// </summary>
    public bool WeatherPermitsInvasion() { return weather.Condition < 2 && !weather.IsColdTurn; }
    public bool IsRain() { return weather.Condition == Weather.Rain; }
    public bool IsHeavyRain() { return weather.Condition == Weather.HeavyRain; }
    public bool IsSnow() { return weather.Condition == Weather.Snow; }
    public bool IsBlizzard() { return weather.Condition == Weather.Blizzard; }
    /// <summary>
    /// Blizzard only freezes hexes that have the water bit.
    /// </summary>
    public bool IsFrozen() { return weather.Condition == Weather.Blizzard && IsWater(); }
    public bool WeatherIsClearForAir() { return weather.Condition == Weather.Clear || weather.Condition == Weather.Rain || weather.Condition == Weather.Snow; }
    public void AIClearAction() { AIAction = 0; }
    public void AIExecuteMoveOrdersOn() { AIAction = 98; }
    public void AIExecuteAttackOrdersOn() { AIAction = 99; }
    /// <summary>
    /// Besides setting the retreat action, raises the naval update bit.
    /// </summary>
    public void AIMoveNavalRetreatOn() { AIAction = 1; UpdateNavalOn(); }
    public void AIRetreatLandOn() { AIAction = 13; }
    public void AIAdvanceAfterCombatOn() { AIAction = 97; }
    public bool IsAIMoveNavalRetreat() { return AIAction == 1; }
    public bool IsAIExecuteOrders() { return AIAction == 98; }
    public bool IsAIExecuteAttack() { return AIAction == 99; }
    public bool IsAIRetreatLand() { return AIAction == 13; }
    public bool IsAdvanceAfterCombatOn() { return AIAction == 97; }
    /// <summary>
    /// Naval, land and air use the literal flagBit indexes 1, 2 and 3; the other flags use the
    /// named constants. Each On ORs one bit in and each Off masks it out, leaving the other bits as
    /// they were.
    /// </summary>
    public void UpdateNavalOn() { updateFlag = Game.M.flagBit[1] | updateFlag; }
    public void UpdateNavalOff() { updateFlag = updateFlag & ~Game.M.flagBit[1]; }
    public bool IsNavalUpdate() { return (updateFlag & Game.M.flagBit[1]) > 0; }
    public void UpdateLandOn() { updateFlag = Game.M.flagBit[2] | updateFlag; }
    public void UpdateLandOff() { updateFlag = updateFlag & ~Game.M.flagBit[2]; }
    public bool IsLandUpdate() { return (updateFlag & Game.M.flagBit[2]) > 0; }
    public void UpdateAirOn() { updateFlag = Game.M.flagBit[3] | updateFlag; }
    public void UpdateAirOff() { updateFlag = updateFlag & ~Game.M.flagBit[3]; }
    public bool IsAirUpdate() { return (updateFlag & Game.M.flagBit[3]) > 0; }
    public void UpdateTileOn() { updateFlag = Game.M.flagBit[Tile] | updateFlag; }
    public void UpdateTileOff() { updateFlag = updateFlag & ~Game.M.flagBit[Tile]; }
    public bool IsTileUpdate() { return (updateFlag & Game.M.flagBit[Tile]) > 0; }
    public void MajorCapitolOn() { updateFlag = Game.M.flagBit[MajorCapital] | updateFlag; }
    public void MajorCapitolOff() { updateFlag = updateFlag & ~Game.M.flagBit[MajorCapital]; }
    public bool IsMajorCapitol() { return (updateFlag & Game.M.flagBit[MajorCapital]) > 0; }
    public void MinorCapitolOn() { updateFlag = Game.M.flagBit[MinorCapital] | updateFlag; }
    public void MinorCapitolOff() { updateFlag = updateFlag & ~Game.M.flagBit[MinorCapital]; }
    public bool IsMinorCapitol() { return (updateFlag & Game.M.flagBit[MinorCapital]) > 0; }
    public bool IsCapitol() { return IsMajorCapitol() || IsMinorCapitol(); }
    /// <summary>
    /// A major capital counts for any player; a minor capital only when the player both owns and
    /// controls it.
    /// </summary>
    public bool IsMyCapitol(int player) { return IsMajorCapitol() || (IsMinorCapitol() && control == player && owner == player); }
    public void PortSupplyRaidedOff() { updateFlag = updateFlag & ~Game.M.flagBit[PortIsRaided]; }
    public void PortSupplyRaidedOn() { updateFlag = Game.M.flagBit[PortIsRaided] | updateFlag; }
    public bool IsPortSupplyRaided() { return (updateFlag & Game.M.flagBit[PortIsRaided]) > 0; }
    /// <summary>
    /// Overwrites any earlier production damage with portSize minus 1, floored at 0: a size 4 port
    /// ends with 3.
    /// </summary>
    public void DamagePort() { productionDamaged = Math.Max(0, portSize - 1); }
    public void ContestedOff() { updateFlag = updateFlag & ~Game.M.flagBit[Contested]; }
    public void ContestedOn() { updateFlag = Game.M.flagBit[Contested] | updateFlag; }
    public bool IsContested() { return (updateFlag & Game.M.flagBit[Contested]) > 0; }
    public void PortSuppresionOff() { updateFlag = updateFlag & ~Game.M.flagBit[PortSuppression]; }
    public void PortSuppresionOn() { updateFlag = Game.M.flagBit[PortSuppression] | updateFlag; }
    public bool IsPortSuppressed() { return (updateFlag & Game.M.flagBit[PortSuppression]) > 0; }
    /// <summary>
    /// The damage bit matters only where the hex has rail; DamageRail can set it anywhere, but
    /// IsDamagedRail ignores it without rail.
    /// </summary>
    public bool IsDamagedRail() { return IsRail() && (updateFlag & Game.M.flagBit[RailDamage]) > 0; }
    public string SupplyText() { return IsDamagedRail() ? GUIX.RedColor(supply.level) : supply.level.ToString(); }
    public void DamageRail() { updateFlag = Game.M.flagBit[RailDamage] | updateFlag; }
    public void RepairRail() { updateFlag = updateFlag & ~Game.M.flagBit[RailDamage]; }
    public int RailImage() { return IsDamagedRail() ? DamagedRail : UndamagedRail; }
    public bool IsUndamagedRail() { return IsRail() && (updateFlag & Game.M.flagBit[RailDamage]) == 0; }
    /// <summary>
    /// These compare Game.M.terrainType at the terrain index against fixed type numbers; type 2 is
    /// also the substitute used for frozen swamp.
    /// </summary>
    public bool IsDepression() { return Game.M.terrainType[terrain] == 1; }
    public bool IsForest() { return Game.M.terrainType[terrain] == 2; }
    public bool IsWoods() { return Game.M.terrainType[terrain] == 8; }
    public bool IsRough() { return Game.M.terrainType[terrain] == 11; }
    public bool IsMountains() { return Game.M.terrainType[terrain] == 3; }
    public bool IsAlpine() { return Game.M.terrainType[terrain] == 10; }
    public bool IsMarsh() { return Game.M.terrainType[terrain] == 12; }
    public bool IsSwamp() { return Game.M.terrainType[terrain] == 4; }
    public bool IsJungle() { return Game.M.terrainType[terrain] == 5; }
    public bool IsTundra() { return Game.M.terrainType[terrain] == 7; }
    public bool IsDesert() { return Game.M.terrainType[terrain] == 6; }
    public void AlliedObjectiveOn() { AIObjective[1] = true; }
    public void AlliedObjectiveOff() { AIObjective[1] = false; }
    public bool IsAlliedObjective() { return AIObjective[1]; }
    public void AxisObjectiveOn() { AIObjective[0] = true; }
    public void AxisObjectiveOff() { AIObjective[0] = false; }
    public bool IsAxisObjective() { return AIObjective[0]; }
    /// <summary>
    /// Move side 1 uses slot 0 and side 2 slot 1, matching the Axis and Allied methods above.
    /// </summary>
    public void ObjectiveOn(int moveSide) { AIObjective[moveSide - 1] = true; }
    public void ObjectiveOff(int moveSide) { AIObjective[moveSide - 1] = false; }
    public bool IsObjective(int moveSide) { return AIObjective[moveSide - 1]; }
    /// <summary>
    /// Indexes objectives by the player's loyalty minus 1, so loyalty must be 1 or 2; the priority
    /// versions also need production or oil value.
    /// </summary>
    public bool IsFriendlyObjective(int player) { return Game.M.country[control].politics.alliance == Game.M.country[player].politics.alliance && AIObjective[Game.M.country[player].politics.loyalty - 1]; }
    public bool IsFriendlyPriorityObjective(int player) { return Game.M.country[control].politics.alliance == Game.M.country[player].politics.alliance && AIObjective[Game.M.country[player].politics.loyalty - 1] && (ProductionValue > 0 || OilValue > 0); }
    public bool IsEnemyObjective(int player) { return Game.M.country[control].politics.atWar[player] && AIObjective[Game.M.country[player].politics.loyalty - 1]; }
    public bool IsEnemyPriorityObjective(int player) { return Game.M.country[control].politics.atWar[player] && AIObjective[Game.M.country[player].politics.loyalty - 1] && (ProductionValue > 0 || OilValue > 0); }
    /// <summary>
    /// Any logistics value above 47 yields an id here, with no convoy bit check, unlike
    /// ConvoyRouteID.
    /// </summary>
    public int EscortAreaID() { return logistics > 47 ? (logistics - 48) : -1; }
    /// <summary>
    /// Ten entries, matching the 0..9 clamp in the detection methods; higher levels give higher
    /// base chances.
    /// </summary>
    public static int[] SearchChance = { 5, 15, 25, 37, 48, 60, 78, 85, 90, 95 };
    /// <summary>
    /// Ten names indexed by recon level, with level 0 mapped to an empty string.
    /// </summary>
    public static string[] SearchNames = {
                                             string.Empty, "Recon. very low", "Reconnaissance low", "Reconnaissance low", // level 1-3
                                             "Reconnaissance medium", "Reconnaissance medium", "Reconnaissance medium", // level 4-6
                                             "Reconnaissance high", "Reconnaissance high", "Reconnaissance very high" // level 7-9
                                         };
}
