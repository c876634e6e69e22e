/*
 * Resolves land, air, naval and convoy combat on the hex map held in Game.M and records each
 * outcome in static counters that other code reads. Most combat methods call LuckRoll, which sets
 * the mirrored aLuck and dLuck multipliers. They then turn each side's strength into hit counts
 * and pass them to the private damage helpers. The helpers roll each hit against eDefense, apply
 * it to units and book losses in each country's gameStats. Counters mostly grow with += and so
 * hold totals since the last ClearVariables. Results go to the combat log and destroyed units to
 * the global report, while the odds methods only compute attack-to-defense ratios.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// An instance carries the luck of the current roll and the retreat result of the last land battle;
/// the damage and sink counters are static, so every instance shares them.
/// </summary>
public class
Damage
{
    /// <summary>
    /// Percent used three ways: the chance that a scoring hit on a land defender becomes 3
    /// suppression instead of a health loss, the same chance scaled by SuppressionFraction for each
    /// attacker, and the chance that a ship reduced to zero health in port is bottomed at health 1
    /// instead of sunk.
    /// </summary>
    const int killToCasualty = 40;
    /// <summary>
    /// Scales the air-to-air fire of a unit whose IsAirSuperiority is true in the bomber fights
    /// (the attacker in BmbAirVsAir, the defender in AirVsAirBmb), so 9 points become 2 after
    /// truncation.
    /// </summary>
    const float FighterBomberAir2AirValue = 0.33f;
    
    /// <summary>
    /// Mission totals: LandVsLand zeroes both, strategic bombing adds production damage to
    /// AMissionDamage, convoy raids add merchant hits to it and escort hits on subs to
    /// DMissionDamage.
    /// </summary>
    public static int AMissionDamage = 0;
    public static int DMissionDamage = 0;
    /// <summary>
    /// Last land battle result: landRetreat is written by DamageLandDefender and tenacityHolds by
    /// LandVsLand; both are read through the properties below.
    /// </summary>
    bool landRetreat = false;
    bool tenacityHolds = false;

    /// <summary>
    /// luckFactor is the average of two uniform rolls; aLuck and dLuck are 1 plus and minus
    /// luckFactor times the roll's intensity, and start at 1 so fire is unscaled before any roll.
    /// </summary>
    float luckFactor = 0f;
    float aLuck = 1f;
    float dLuck = 1f;

    /// <summary>
    /// Static across battles: counts the high-odds tenacity holds LandVsLand has granted in a row;
    /// LandVsLand resets it to zero once it reaches 2 or 3.
    /// </summary>
    static int randomRetreatShatterMixer = 0;
    public static int ATotalAirDamage = 0;
    public static int ATotalLandDamage = 0;
    public static int ATotalNavalDamage = 0;
    public static int ATotalConstructionDamage = 0;
    
    /// <summary>
    /// Health lost by each attacking hex in the last DamageLandAttacker call, indexed by the hex's
    /// position in the attackers list; each call replaces it with a fresh array that has slots for
    /// six attackers.
    /// </summary>
    public int[] LandAttackerDamage = new int[6];
    
    //Total Losses
    public static int DTotalAirDamage = 0;
    public static int DTotalLandDamage = 0;
    public static int DTotalNavalDamage = 0;
   
    /// <summary>
    /// Markup picked by damageColor[hits - 1] for a ship hit but not sunk: 1 to 2 points yellow, 3
    /// to 4 orange, 5 to 16 red; it covers totals of 1 through 16.
    /// </summary>
    static string[] damageColor = {"<color=yellow>", "<color=yellow>", "<color=orange>", "<color=orange>", 
        "<color=red>", "<color=red>", "<color=red>", "<color=red>", "<color=red>", "<color=red>",
        "<color=red>", "<color=red>", "<color=red>", "<color=red>", "<color=red>", "<color=red>"};

    /// <summary>
    /// Reset to 0 on each AirVsLandOrAirfield call and then set to the attacker's truncated
    /// luck-scaled ground bombing value, taken before the chance to raise a zero to one.
    /// </summary>
    public static int
    EffDamageForScrolling = 0;

    /// <summary>
    /// Names shown in the land combat log; set only when the nearest HQ has a general with an ID
    /// above 0, otherwise an instance keeps the name from its previous battle.
    /// </summary>
    private string generalAttacker = string.Empty;
    private string generalDefender = string.Empty;

    /// <summary>
    /// True when the last DamageLandDefender roll sent the defender back; a hold-mode defender
    /// whose hold roll succeeded reports false.
    /// </summary>
    public bool
    LandDefenderRetreat
    {
        get { return landRetreat; }
    }

    /// <summary>
    /// Set by LandVsLand from the defender's general, either through HoldsIfSurrounded or through
    /// the high-odds tenacity roll.
    /// </summary>
    public bool
    LandDefenderTenacityHold
    {
        get { return tenacityHolds; }
    }
    
    /// <summary>
    /// Attacker's naval hull damage in yellow and ships sunk in red, read from the static counters,
    /// so it shows totals since the last ClearVariables.
    /// </summary>
    public static string
    AttackerNavalCombatText
    {
        get { return GUIX.YellowColor(ANavalDamage) +  "        " +  GUIX.RedColor(ANavalSinks); }
    }

    /// <summary>
    /// Same layout for the damage and sinks scored by the defending fleet.
    /// </summary>
    public static string
    DefenderNavalCombatText
    {
        get { return GUIX.YellowColor(DNavalDamage) + "        " +GUIX.RedColor(DNavalSinks); }
    }

    /// <summary>
    /// Builds the odds string shown before a land attack. Each attacker adds its rugged or ground
    /// attack times the terrain, resource and river factor, the weather modifier and its specialty
    /// bonus; the defender's ground defense gets only the winter specialty's snow bonus. Unlike
    /// LandOddsFloat it leaves out entrenchment, heavy artillery and naval support, and it caps at
    /// 10, so zero defense against positive attack, which divides to infinity, shows 10 : 1.
    /// Example: attack 12 over defense 5 is 2.4 and truncates to 2 : 1.
    /// </summary>
    public static string 
    LandOddsText(List<Hex.MapXY> attackingUnits, int defX, int defY)
    {
        float finalOdds = 0.0f;
        float totalAttack = 0.0f;
        
        float defense = 0f;
        int finalOddInt = 0;
        float modifier = 0f;

        foreach (Hex.MapXY loc in attackingUnits)
        {
            Unit u = Game.M.map[loc.x, loc.y].land;
            // Reset for each attacker so one unit's terrain bonus does not carry to the next.
            modifier = 1f;
            // Winter-specialty units gain 0.3 when the defender's hex has snow or blizzard.
            if(u.SpecialtyIsWG)
            {
                if(Game.M.map[defX, defY].IsSnow() || Game.M.map[defX, defY].IsBlizzard())
                    modifier += 0.3f;
            }
            // Mountain units gain on mountains or rough ground; a hex that reports both adds 0.23.
            if(u.IsMountainUnit())
            {            
                if(Game.M.map[defX, defY].IsMountains())
                modifier += 0.15f;
                if(Game.M.map[defX, defY].IsRough())
                modifier += 0.08f;
            }
            // Rugged defender hexes use the attacker's rugged attack value instead of its ground
            // attack.
            if (Game.M.map[defX, defY].IsRugged())
                totalAttack += Game.M.map[loc.x, loc.y].land.eRuggedA * 
                DefenderTerrainRiverResource(loc.x, loc.y, defX, defY) * Game.M.map[defX, defY].weather.CombatModifier() * modifier;
            else
                totalAttack += Game.M.map[loc.x, loc.y].land.eGroundA * 
                DefenderTerrainRiverResource(loc.x, loc.y, defX, defY) * Game.M.map[defX, defY].weather.CombatModifier() * modifier;
        }

        // Defense gets only the winter bonus here; mountain bonuses for the defender are applied
        // only in LandVsLand.
        modifier = 1f;
        if(Game.M.map[defX, defY].land.SpecialtyIsWG)
        {
            if(Game.M.map[defX, defY].IsSnow() || Game.M.map[defX, defY].IsBlizzard())
                modifier += 0.3f;
        }

        defense = Game.M.map[defX, defY].land.eGroundD * modifier;
        finalOdds = totalAttack / defense;
        if (finalOdds > 10f)
        {
            finalOdds = 10f;
        }

        // Odds from 1.5 up to (but not including) 2 show as "3 : 2", and values below 1 fall into
        // fixed bands.
        // Anything else is truncated, so 2.7 shows "2 : 1", and exactly 1.5 shows "1 : 1".
        if (finalOdds < 2f && finalOdds > 1.5f)
            return Utility.String("3 : 2");
        else if (finalOdds < 0.25f)
            return Utility.String("0 : 1");
        else if (finalOdds < 0.33f)
            return Utility.String("1 : 4");
        else if (finalOdds < 0.5f)
            return Utility.String("1 : 3");
        else if (finalOdds < 1f)
            return Utility.String("1 : 2");
        else 
            finalOddInt = (int)(finalOdds);
        return Utility.String(finalOddInt.ToString(), " : 1");
    }


    /// <summary>
    /// Returns the uncapped attack-to-defense ratio that LandVsLand uses for retreat pressure and
    /// its log header. It adds entrenchment, a heavy artillery bonus and offshore naval support to
    /// the LandOddsText sum; naval support is only counted, since no AttackUsed is called here.
    /// </summary>
    public static float 
    LandOddsFloat(List<Hex.MapXY> attackingUnits, int defX, int defY)
    {
        float finalOdds = 0.0f;
        float totalAttack = 0.0f;
        float HABonus = 0f;
        float shoreTotal = 0f;
        float modifier = 0f;
        
        // If any attacker is heavy artillery and the defender is entrenched, every attacker's
        // modifier gets entrechBonus percent added, so with a bonus of 20 a modifier of 1 becomes
        // 1.2.
        foreach(Hex.MapXY loc in attackingUnits)
            if (Game.M.map[loc.x, loc.y].land.SpecialtyIsHA && Game.M.map[defX, defY].land.entrechLevel > 0)
                HABonus = Game.M.entrechBonus * 0.01f;
        foreach(Hex.MapXY loc in attackingUnits)
        {
            Unit u = Game.M.map[loc.x, loc.y].land;
            modifier = 1f;
            if(u.SpecialtyIsWG)
            {
                if(Game.M.map[defX, defY].IsSnow() || Game.M.map[defX, defY].IsBlizzard())
                    modifier += 0.3f;
            }
            if(u.IsMountainUnit())
            {
                if(Game.M.map[defX, defY].IsMountains())
                modifier += 0.15f;
                if(Game.M.map[defX, defY].IsRough())
                modifier += 0.08f;
            }
            if (Game.M.map[defX, defY].IsRugged())
                totalAttack += u.eRuggedA * DefenderTerrainRiverResource(loc.x, loc.y, defX, defY) * 
                Game.M.map[defX, defY].weather.CombatModifier() * 
                Game.M.map[defX, defY].land.EntrenchmentCombatModifierFraction * (modifier + HABonus);
            else
                totalAttack += u.eGroundA * DefenderTerrainRiverResource(loc.x, loc.y, defX, defY) * 
                    Game.M.map[defX, defY].weather.CombatModifier() * 
                    Game.M.map[defX, defY].land.EntrenchmentCombatModifierFraction * (modifier + HABonus);

            // An attacker on a coast with a friendly fleet that still has operation points adds
            // shore fire: fleet surface strength divided by navalBombardmentDivider and capped at
            // the attacker's own ground attack. With Surface 12, divider 4 and ground attack 2,
            // shore fire is 2.
            if (Game.M.map[loc.x, loc.y].IsCoast() && Game.M.map[loc.x, loc.y].HasFriendlyNaval() &&
                    Game.M.map[loc.x, loc.y].naval.OperationPoints > 0)
            {
                // CombatValue must run first; the result is read from the static Fleet.Surface
                // right after it.
                Game.M.map[loc.x, loc.y].naval.CombatValue();
                shoreTotal = Fleet.Surface;
                shoreTotal /= Game.M.navalBombardmentDivider;
                shoreTotal = Mathf.Min(shoreTotal, u.eGroundA);
                totalAttack += shoreTotal * DefenderTerrainRiverResource(loc.x, loc.y, defX, defY) * Game.M.map[defX, defY].weather.CombatModifier() * 
                    Game.M.map[defX, defY].land.EntrenchmentCombatModifierFraction;
            }
        }
        modifier = 1f;
        if(Game.M.map[defX, defY].land.SpecialtyIsWG)
        {
            if(Game.M.map[defX, defY].IsSnow() || Game.M.map[defX, defY].IsBlizzard())
                modifier += 0.3f;
        }
        float defense = Game.M.map[defX, defY].land.eGroundD * modifier;
        finalOdds = totalAttack / defense;

        return finalOdds;
    }

    /// <summary>
    /// AI form of LandOddsFloat that finds the attackers itself: enemies adjacent to the defender
    /// that can attack, are land connected to it and whose owner is at war with the defender's
    /// owner. With no such attacker the result is 0. No operation points or naval attacks are
    /// spent.
    /// </summary>
    public static float
    LandOddsFloatAI(int defX, int defY)
    {
        float finalOdds = 0.0f;
        float totalAttack = 0.0f;
        float HABonus = 0f;
        float shoreTotal = 0f;
        float modifier = 0f;
        
        List<Hex.MapXY> attacking = MapFind.EnemiesNextTo(defX, defY);
        foreach(Hex.MapXY loc in attacking)
        {
            if (Game.M.map[loc.x, loc.y].land.CanAttackAI() && Hex.AreTilesLandConnected(loc, defX, defY) &&
                Game.M.country[Game.M.map[loc.x, loc.y].land.owner].politics.atWar[Game.M.map[defX, defY].land.owner])
            {
                Unit u = Game.M.map[loc.x, loc.y].land;
                modifier = 1f;
                if(u.SpecialtyIsWG)
                {
                    if(Game.M.map[defX, defY].IsSnow() || Game.M.map[defX, defY].IsBlizzard())
                        modifier += 0.3f;
                }
                if(u.IsMountainUnit())
                {
                    if(Game.M.map[defX, defY].IsMountains())
                    modifier += 0.15f;
                    if(Game.M.map[defX, defY].IsRough())
                    modifier += 0.08f;
                }
                if (Game.M.map[defX, defY].IsRugged())
                    totalAttack += u.eRuggedA * DefenderTerrainRiverResource(loc.x, loc.y, defX, defY) * 
                    Game.M.map[defX, defY].weather.CombatModifier() * 
                    Game.M.map[defX, defY].land.EntrenchmentCombatModifierFraction * (modifier + HABonus);
                else
                    totalAttack += u.eGroundA * DefenderTerrainRiverResource(loc.x, loc.y, defX, defY) * 
                        Game.M.map[defX, defY].weather.CombatModifier() * 
                        Game.M.map[defX, defY].land.EntrenchmentCombatModifierFraction * (modifier + HABonus);
                if (Game.M.map[loc.x, loc.y].IsCoast() && Game.M.map[loc.x, loc.y].HasFriendlyNaval() &&
                        Game.M.map[loc.x, loc.y].naval.OperationPoints > 0)
                {
                    Game.M.map[loc.x, loc.y].naval.CombatValue();
                    shoreTotal = Fleet.Surface;
                    shoreTotal /= Game.M.navalBombardmentDivider;
                    shoreTotal = Mathf.Min(shoreTotal, u.eGroundA);
                    totalAttack += shoreTotal * DefenderTerrainRiverResource(loc.x, loc.y, defX, defY) * Game.M.map[defX, defY].weather.CombatModifier() * 
                        Game.M.map[defX, defY].land.EntrenchmentCombatModifierFraction;
                }
            }
        }

        modifier = 1f;
        if(Game.M.map[defX, defY].land.SpecialtyIsWG)
        {
            if(Game.M.map[defX, defY].IsSnow() || Game.M.map[defX, defY].IsBlizzard())
                modifier += 0.3f;
        }
        float defense = Game.M.map[defX, defY].land.eGroundD * modifier;
        finalOdds = totalAttack / defense;

        return finalOdds;
    }
    /// <summary>
    /// Resolves a land attack from one or more hexes on the defender hex. Order: pick and possibly
    /// replace each side's general, roll luck from their tenacity, sum attack while spending
    /// operation points, compute defense, log, add minimum damage, damage attackers then defender,
    /// then decide retreat and tenacity holds. ALandDamage ends as the defender's losses and
    /// DLandDamage as the attackers'. attackers must hold at least one hex, since the first one
    /// picks the attacking side.
    /// </summary>
    public void 
    LandVsLand(List<Hex.MapXY> attackers, int defX, int defY, float attackerSupportDamage, float defenderSupportDamage,
               Hex.MapXY aEsc, Hex.MapXY aBmb, Hex.MapXY dInt, Hex.MapXY dBmb)
    {
        // Only the mission counters are cleared; ALandDamage and DLandDamage are assigned outright
        // below, and the air and naval counters are left as they are.
        AMissionDamage = 0;
        DMissionDamage = 0;
        float totalAttack = 0f;
        float totalDefense = 0f;
        int landUnitsInAttack = 0;
        float shoreTotal = 0f;
        float shoreTotalD = 0f;

        bool infiltratorSupport = false;
        string gAReport = string.Empty;
        string gDReport = string.Empty;

        // Each side defaults to its owner's general at index 0; a general with an ID above 0 at
        // the nearest HQ overrides it.
        General attackerGen = Game.M.general[Game.M.map[attackers[0].x, attackers[0].y].land.owner][0];
        General defenderGen = Game.M.general[Game.M.map[defX, defY].land.owner][0];

        Hex.MapXY hqLocation = MapFind.ClosestHQ(attackers[0].x, attackers[0].y, Game.M.map[attackers[0].x, attackers[0].y].land.owner);
        if(Hex.IsValidMapXY(hqLocation) && Game.M.map[hqLocation.x, hqLocation.y].land.generalID > 0)
        {
            attackerGen = Game.M.general[Game.M.map[hqLocation.x, hqLocation.y].land.owner][Game.M.map[hqLocation.x, hqLocation.y].land.generalID];
            // CombatExperienceAndDeath returns a replacement ID above -1 when the general died;
            // the name is read before generalID is swapped, so the log shows the fallen general
            // first.
            int newgID = Game.M.general[Game.M.map[hqLocation.x, hqLocation.y].land.owner][Game.M.map[hqLocation.x, hqLocation.y].land.generalID].CombatExperienceAndDeath(hqLocation.x, hqLocation.y);
            generalAttacker = Game.M.general[Game.M.map[hqLocation.x, hqLocation.y].land.owner][Game.M.map[hqLocation.x, hqLocation.y].land.generalID].name;
            if(newgID > -1)
            {
                gAReport = Game.M.general[Game.M.map[hqLocation.x, hqLocation.y].land.owner][Game.M.map[hqLocation.x, hqLocation.y].land.generalID].name + " was " + GUIX.RedColor("KILLED") + 
                    " in action and replaced by " + Game.M.general[Game.M.map[hqLocation.x, hqLocation.y].land.owner][newgID].name;
                // The HQ takes the replacement general, and the popup and side panel mark the
                // death at the HQ hex.
                Game.M.map[hqLocation.x, hqLocation.y].land.generalID = newgID;
                DamagePopup.Set(hqLocation.x, hqLocation.y, 10, string.Empty);
                SideInfo.AddDeadGeneral(hqLocation.x, hqLocation.y);
            }
        }
        // Same general handling for the defender, using the HQ nearest the defending hex.
        Hex.MapXY hqLocationD = MapFind.ClosestHQ(defX, defY, Game.M.map[defX, defY].land.owner);
        if(Hex.IsValidMapXY(hqLocationD) && Game.M.map[hqLocationD.x, hqLocationD.y].land.generalID > 0)
        {
            defenderGen = Game.M.general[Game.M.map[hqLocationD.x, hqLocationD.y].land.owner][Game.M.map[hqLocationD.x, hqLocationD.y].land.generalID];
            int newgID = Game.M.general[Game.M.map[hqLocationD.x, hqLocationD.y].land.owner][Game.M.map[hqLocationD.x, hqLocationD.y].land.generalID].CombatExperienceAndDeath(hqLocationD.x, hqLocationD.y);
            generalDefender = Game.M.general[Game.M.map[hqLocationD.x, hqLocationD.y].land.owner][Game.M.map[hqLocationD.x, hqLocationD.y].land.generalID].name;
            if(newgID > -1)
            {
                gDReport = Game.M.general[Game.M.map[hqLocationD.x, hqLocationD.y].land.owner][Game.M.map[hqLocationD.x, hqLocationD.y].land.generalID].name + " was " + GUIX.RedColor("KILLED") + 
                    " in action and replaced by " + Game.M.general[Game.M.map[hqLocationD.x, hqLocationD.y].land.owner][newgID].name;
                Game.M.map[hqLocationD.x, hqLocationD.y].land.generalID = newgID;
                DamagePopup.Set(hqLocationD.x, hqLocationD.y, 10, string.Empty);
                SideInfo.AddDeadGeneral(hqLocationD.x, hqLocationD.y);
            }
        }

        // Combat scales the attacker's damage and mobility scales retreat pressure, each comparing
        // the two generals. Luck intensity is 1 plus the adjuster of the combined tenacity less
        // 10, and it widens or narrows both sides' swing together.
        float attackerCombat = General.CombatAdjuster(attackerGen.combat, defenderGen.combat);
        float attackerMobility = General.CombatAdjuster(attackerGen.mobility, defenderGen.mobility);
        LuckRoll(1f + General.CombatAdjuster(attackerGen.tenacity + defenderGen.tenacity - 10));
        
        // After the loop this holds the last attacker, whose ground attack later caps the
        // defender's naval support.
        Unit attacker = new Unit();
        Unit defender = Game.M.map[defX, defY].land;

        bool entrechAttacker = false;
        bool attackerNaval = false;
        float modifier = 1f;
        
        foreach(Hex.MapXY loc in attackers)
        {
            attacker = Game.M.map[loc.x, loc.y].land;
            modifier = 1f;
            // In the real attack a winter unit in snow gains a full 1, while the odds methods use
            // 0.3, so the actual attack can exceed the previewed odds.
            if(attacker.SpecialtyIsWG)
            {
                if(Game.M.map[defX, defY].IsSnow() || Game.M.map[defX, defY].IsBlizzard())
                    modifier += 1f;
            }
            if(attacker.IsMountainUnit())
            {
                if(Game.M.map[defX, defY].IsMountains())
                    modifier += 0.15f;
                if(Game.M.map[defX, defY].IsRough())
                    modifier += 0.08f;
            }
            // Heavy artillery against an entrenched defender raises the whole attack once after
            // the loop, not per unit.
            if(attacker.SpecialtyIsHA && Game.M.map[defX, defY].land.entrechLevel > 0)
                entrechAttacker = true;
            // Special forces add 5 to the retreat pressure after the rugged halving.
            if(attacker.SpecialtyIsSF)
                infiltratorSupport = true;

            if (Game.M.map[defX, defY].IsRugged())
                totalAttack += attacker.eRuggedA * DefenderTerrainRiverResource(loc.x, loc.y, defX, defY) * 
                               Game.M.map[defX, defY].weather.CombatModifier() * 
                               Game.M.map[defX, defY].land.EntrenchmentCombatModifierFraction * modifier;
            else
                totalAttack += attacker.eGroundA * DefenderTerrainRiverResource(loc.x, loc.y, defX, defY) *
                               Game.M.map[defX, defY].weather.CombatModifier() * 
                               Game.M.map[defX, defY].land.EntrenchmentCombatModifierFraction * modifier;

            // Friendly naval support on an attacker's hex is spent with AttackUsed and added
            // without the specialty modifier, capped at that attacker's ground attack as in the
            // odds methods.
            if (Game.M.map[loc.x, loc.y].HasFriendlyNaval() && Game.M.map[loc.x, loc.y].naval.OperationPoints > 0)
            {
                attackerNaval = true;              
                Game.M.map[loc.x, loc.y].naval.CombatValue();
                shoreTotal = Fleet.Surface;
                shoreTotal /= Game.M.navalBombardmentDivider;
                shoreTotal = Mathf.Min(shoreTotal, attacker.eGroundA);
                Game.M.map[loc.x, loc.y].naval.AttackUsed();
                totalAttack += shoreTotal * DefenderTerrainRiverResource(loc.x, loc.y, defX, defY) * Game.M.map[defX, defY].weather.CombatModifier() * 
                               Game.M.map[defX, defY].land.EntrenchmentCombatModifierFraction;
            }
            // Each attacker spends an operation point and gains experience whatever the outcome,
            // and its tanks raise retreat pressure by eTanks times retreatModifier, truncated per
            // unit.
            attacker.Use1OP();
            attacker.IncExperience();
            landUnitsInAttack += (int)(attacker.eTanks * Game.M.retreatModifier);
        }

        // Heavy artillery multiplies the summed attack by 1 plus entrechBonus percent, e.g. 1.2
        // for a bonus of 20.
        if (entrechAttacker && Game.M.map[defX, defY].land.entrechLevel > 0)
        {
            totalAttack *= 1f + Game.M.entrechBonus * 0.01f;
            entrechAttacker = true;
        }

        // Rugged terrain halves the retreat pressure, while an infiltrator adds 5.
        if (Game.M.map[defX, defY].IsRugged())
            landUnitsInAttack /= 2;

        if (infiltratorSupport)
            landUnitsInAttack += 5;
        // Support damage is added after the artillery bonus and before luck, so luck scales it but
        // artillery does not.
        totalAttack += attackerSupportDamage; //sac airpts
        totalAttack *= aLuck;

        // The odds come from LandOddsFloat, which leaves out luck, support damage and the larger
        // winter bonus; they add odds times retreatModifierOdds to the pressure, so odds 3.5 with
        // a modifier of 10 add 35.
        float finalOdds = LandOddsFloat(attackers, defX, defY);
        landUnitsInAttack += (int)(finalOdds * Game.M.retreatModifierOdds);
        
        // Defender modifier: mountain units gain on mountains, on rough ground and in snow; winter
        // units gain 0.3 in snow. Defense is eGroundD times modifier plus support, times dLuck, so
        // 10 defense for a mountain unit in mountains with support 2 and dLuck 0.9 gives 12.15.
        modifier = 1f;
        if(Game.M.map[defX, defY].land.IsMountainUnit())
        {
            if(Game.M.map[defX, defY].IsMountains())
                modifier += 0.15f;
            if(Game.M.map[defX, defY].IsRough())
                modifier += 0.08f;
            if(Game.M.map[defX, defY].IsSnow() || Game.M.map[defX, defY].IsBlizzard())
                modifier += 0.15f;
        }
        if(defender.SpecialtyIsWG)
        {
            if(Game.M.map[defX, defY].IsSnow() || Game.M.map[defX, defY].IsBlizzard())
                modifier += 0.3f;
        }
        totalDefense = (defender.eGroundD * modifier + defenderSupportDamage) * dLuck;
        
        bool hadShoreDefWarning = false;
        // Defender naval support is spent like the attacker's, scaled by weather but not by luck,
        // and capped at the last attacker's ground attack.
        if (Game.M.map[defX, defY].HasFriendlyNavalDefenderSupport(Game.M.map[defX, defY].land.owner) &&
                Game.M.map[defX, defY].naval.OperationPoints > 0)
        {
            hadShoreDefWarning = true;
            Game.M.map[defX, defY].naval.CombatValue();
            shoreTotalD = Fleet.Surface;
            shoreTotalD /= Game.M.navalBombardmentDivider;
            shoreTotalD = Mathf.Min(shoreTotalD, attacker.eGroundA);
            Game.M.map[defX, defY].naval.AttackUsed();
            totalDefense += shoreTotalD * Game.M.map[defX, defY].weather.CombatModifier();
        }

        // The totals become hit counts: the defender's whole defense fires at the attackers, while
        // the attack is scaled by the general's combat value and 0.4, so 20 attack at combat 1
        // gives 8.
        DLandDamage = (int)totalDefense;
        ALandDamage =  (int)(totalAttack * attackerCombat * 0.4f);

        // Retreat pressure falls by twice the defender's tanks and anti-tank times retreatModifier
        // and by a quarter of its experience, then scales by mobility. Example: pressure 30, tanks
        // plus anti-tank 3 with retreatModifier 2 takes 12, experience 20 takes 5, and mobility
        // 1.2 turns 13 into 15.
        landUnitsInAttack -= (int)((defender.eTanks + defender.eAntiTank) * Game.M.retreatModifier * 2f);
        int entBonus = (Game.M.map[defX, defY].land.experience / 4);
        landUnitsInAttack -= entBonus;
        landUnitsInAttack = (int) ((float)landUnitsInAttack * attackerMobility);

        // The header calls LandOddsFloat again and rounds the ratio to a whole number.
        ReportManager.CombatLogAddText("<b>Attacking Units:  <color=orange>" + LandOddsFloat(attackers, defX, defY).ToString("F0") + ":1</color></b>");
        ReportManager.CombatLogAddText(Utility.String("  ", GUIX.GoldColor(generalAttacker)));
        foreach (Hex.MapXY loc in attackers)
        {
            string name = Game.M.map[loc.x, loc.y].land.name;
            if (name.Length == 0)
                name = Game.M.map[loc.x, loc.y].land.KindName;
            // A river line is added for each attacker whose hex pair crosses a river bit;
            // engineers show the halved penalty.
            if (AttackerAcrossRiver(loc.x, loc.y, defX, defY))
            {
                if (Game.M.map[loc.x, loc.y].land.SpecialtyIsEN)
                {
                    float modder = (100f - (Game.M.riverModifier / 2)) / 100f;
                    ReportManager.CombatLogAddText(Utility.String("  " , name , "  <color=#CF7B00FF>River  x" , modder.ToString("F1")  , "</color>"));
                }
                else 
                    ReportManager.CombatLogAddText(Utility.String("  " , name , "  <color=#CF7B00FF>River  x" , (Game.M.riverModifier/100f).ToString("F1") , "</color>"));
            }
            else 
                ReportManager.CombatLogAddText(Utility.String("  " , name));
        }
        if (attackerNaval == true)
            ReportManager.CombatLogAddText("  Naval Bombardment");
        if (gAReport.Length > 0)
            ReportManager.CombatLogAddText(gAReport);
        if (Hex.IsValidMapXY(aEsc))
            ReportManager.CombatLogAddText(Utility.String("  " , Game.M.map[aEsc.x, aEsc.y].air.name));
        if (Hex.IsValidMapXY(aBmb))
            ReportManager.CombatLogAddText(Utility.String("  " , Game.M.map[aBmb.x, aBmb.y].air.name));

        ReportManager.CombatLogAddText(Utility.String("\n<b>Defending Units:  <color=#6bce59FF>x" , Game.M.map[defX, defY].HexDefenseScoreWithEntrenchmentText() , "</color></b>"));
        ReportManager.CombatLogAddText(Utility.String("  " , GUIX.GoldColor(generalDefender)));
        ReportManager.CombatLogAddText(Utility.String("  " , Game.M.map[defX, defY].land.name));
        if (hadShoreDefWarning == true)
            ReportManager.CombatLogAddText("  Naval Bombardment");
        if (gDReport.Length > 0)
            ReportManager.CombatLogAddText(gDReport);

        // The entrenchment factor shown is 1 plus level times entrechBonus percent, so level 2
        // with a bonus of 20 shows x1.40.
        if (Game.M.map[defX, defY].land.entrechLevel > 0)
            ReportManager.CombatLogAddText(Utility.String("    Entrenchment  <color=#3fa431FF>x" , 
                                                          (1f + Game.M.map[defX, defY].land.entrechLevel * Game.M.entrechBonus * 0.01f).ToString("F2") , 
                                                          "</color>"));
        if (entrechAttacker)
            ReportManager.CombatLogAddText("      Heavy Artillery Fire " + GUIX.LightRedColor("-" + (Game.M.entrechBonus * 0.01f).ToString("F2")));
        if (Game.M.map[defX, defY].terrain > 0)
            ReportManager.CombatLogAddText(Utility.String("    " , Game.M.map[defX, defY].TerrainName() , "  <color=#3fa431FF>x" , 
                                                          Game.M.map[defX, defY].HexDefenseScoreTerrainText() , "</color>"));
        if (Game.M.map[defX, defY].resource > 0)
            ReportManager.CombatLogAddText(Utility.String("    " , Game.M.map[defX, defY].ResourceName() , "  <color=#3fa431FF>x" , 
                                                          Game.M.map[defX, defY].HexDefenseScoreResourceText() , "</color>"));

        if (Hex.IsValidMapXY(dInt))
            ReportManager.CombatLogAddText(Utility.String("  " , Game.M.map[dInt.x, dInt.y].air.name));
        if (Hex.IsValidMapXY(dBmb))
            ReportManager.CombatLogAddText(Utility.String("  " , Game.M.map[dBmb.x, dBmb.y].air.name));
        
        // A defender that would deal nothing still has a 66 percent chance of one hit and then a
        // 33 percent chance of a second, so 0, 1 or 2 hits come up about 34, 44 and 22 percent of
        // the time.
        if (DLandDamage == 0)
        {
            if (UnityEngine.Random.Range(0f, 1f) < 0.66f)
                DLandDamage++;
            if (DLandDamage == 1 && UnityEngine.Random.Range(0f, 1f) < 0.33f)
                DLandDamage++;
        }
        // An attacker at better than 2 to 1 that would deal nothing flips a coin for each whole
        // odds point, so odds of 3.5 give three 50 percent chances at a hit.
        if (ALandDamage == 0 && finalOdds > 2f)
        {
            for (int i = (int)finalOdds; i > 0; i--)
            {
                if (UnityEngine.Random.Range(0f, 1f) < 0.5f)
                    ALandDamage++;
            }
        }
        // Attackers take their hits first; DamageLandDefender then applies the attack and sets
        // landRetreat, and both calls return the health actually lost.
        DLandDamage = DamageLandAttacker(attackers, DLandDamage);
        ALandDamage = DamageLandDefender(ref defender, ALandDamage, landUnitsInAttack);

        // A retreat under pressure below 34 may be refused by the defender's general.
        if (landUnitsInAttack < 34 && landRetreat)
        {
            tenacityHolds = defenderGen.HoldsIfSurrounded();
        }

        // High-odds hold: while the static streak is below 2 or 3, odds of at least 7 give a
        // chance of tenacity in 10 to hold, 40 percent at tenacity 4. Once the streak reaches the
        // threshold, the next call resets it instead of rolling.
        if (randomRetreatShatterMixer < 2 + UnityEngine.Random.Range(0, 2))
        {
            if (finalOdds >= 7f && UnityEngine.Random.Range(0, 10) < defenderGen.tenacity)
            {
                tenacityHolds = true;
                randomRetreatShatterMixer++;
            }
        }
        else
        {
            randomRetreatShatterMixer = 0;
        }

        // The defender gains experience and is written back to its hex before the destroyed-unit
        // reports run.
        defender.IncExperience();
        Game.M.map[defX, defY].land = defender;
        foreach (Hex.MapXY loc in attackers)
            GlobalReportOfDestroyedUnits(Game.M.map[loc.x, loc.y].land);
        GlobalReportOfDestroyedUnits(Game.M.map[defX, defY].land);
    }

    /// <summary>
    /// Applies the losses of an amphibious landing. The loss is the count of enemy land units in
    /// the seven-hex area around the target, tripled off clear terrain and doubled for the HA or
    /// AIR kinds, so two enemies on rough ground against an HA unit give 12. For marines all of it
    /// goes to DLandDamage and none to the unit; other units take half and half goes to
    /// DLandDamage. The unit keeps at least health 1, spends suppression to attack and loses half
    /// its movement.
    /// </summary>
    public void
    Invasion(ref Unit invasionSource, int targetX, int targetY)
    {
        int loss = 0;

        // The cost comes from the controlling country's amphib pool, while the AI refund below
        // checks the owner's pool.
        Game.M.country[invasionSource.Controller].amphibs -= invasionSource.AmphibCost;
        List<Hex.MapXY> hexArea = new List<Hex.MapXY>();
        hexArea = Hex.Get7HexArea(targetX, targetY);

        for (int i = 0; i < hexArea.Count; i++)
        {
            if (Game.M.map[hexArea[i].x, hexArea[i].y].HasEnemyLand(invasionSource.owner))
                loss++;
        }

        if (Game.M.map[targetX, targetY].IsClear() == false)
            loss *= 3;

        if (invasionSource.kind == (int)CST.FP.HA || invasionSource.kind == (int)CST.FP.AIR)
            loss *= 2;

        // if marine kind, add all amphibloss to attacker, otherwise add a portion of it to attacker depending
        // on whether it's a marine branch unit using an amphib assault or a newly created amphib group
        if (invasionSource.IsMarines())
        {
            DLandDamage += loss;
        }
        else
        {
           // Integer halving drops the remainder, so a loss of 5 deals 2 to the unit and adds 2 to
           // DLandDamage, while gameStats still records all 5.
           invasionSource.ApplyDamage(loss / 2);
           DLandDamage += loss/2;
        }

        if (invasionSource.health < 1)
        {
            invasionSource.health = 1;
        }

        Game.M.country[invasionSource.owner].gameStats.LandLoss(loss);

        invasionSource.UseSuppressionToAttack();
        invasionSource.IncExperience();
        invasionSource.moveLeft /= 2;

        // On AI turns a pool driven negative gets the cost back plus 5 to 30 more.
        if (Game.IsAITurn() && Game.M.country[invasionSource.owner].amphibs < 0)
            Game.M.country[invasionSource.owner].amphibs +=
                invasionSource.AmphibCost + UnityEngine.Random.Range(5, 31);
    }
    
    /// <summary>
    /// Air escort of a transport: runs AirVsAir with the escort as attacker, then the transport is
    /// lost with a chance of DAirDamage minus AAirDamage, times airTransportKillChance, in percent.
    /// These are the static counters, so earlier uncleared totals count. With the escort losing 3
    /// more than the interceptor and a chance of 10, that is 30 percent; with a positive chance
    /// value, an escort that loses no more than it deals always gets through. Returns true when the
    /// transport continues.
    /// </summary>
    public bool 
    InterceptorVsAirTransport(ref Unit interceptor, ref Unit escort)
    {
        bool retVal = true;
        AirVsAir(ref escort, ref interceptor);

        ReportManager.CombatLogAddText("<b>Air to Air Combat</b>");
        ReportManager.CombatLogAddText(Utility.String("  " ,escort.name , "\n  " ,interceptor.name));
        if (UnityEngine.Random.Range(0, 100) < (DAirDamage - AAirDamage) * Game.M.airTransportKillChance)
        {
            retVal = false; 
            // A lost transport counts as one more air loss for the escorting side.
            DAirDamage++;
        }

        if (!retVal)
        {
            ReportManager.CombatLogAddText("\n<b>Transport Destroyed</b>");
        }
        else
        {
            ReportManager.CombatLogAddText("\n<b>Transport Continues</b>");
        }

        return retVal;
    }

    /// <summary>
    /// One round of air combat: each side's eAirToAir times its luck is truncated and passed to
    /// DamageAir2Air against the other. The attacker's hits go to AAirDamage and the defender's to
    /// DAirDamage, and each country's gameStats gets the losses its own unit took.
    /// </summary>
    public void
    AirVsAir(ref Unit attacker, ref Unit defender)
    {
        int tempLossA = 0;
        int tempLossD = 0;

        LuckRoll(1f);

        tempLossA = DamageAir2Air(ref defender, (int)(attacker.eAirToAir * aLuck));
        tempLossD = DamageAir2Air(ref attacker, (int)(defender.eAirToAir * dLuck));

        AAirDamage += tempLossA;
        DAirDamage += tempLossD;
        Game.M.country[attacker.owner].gameStats.AirLoss(tempLossD);
        Game.M.country[defender.owner].gameStats.AirLoss(tempLossA);

        ReportManager.CombatLogAddText("<b>Air to Air Combat</b>");
        ReportManager.CombatLogAddText("  " + attacker.name + ": <color=yellow>" + tempLossD + "</color>");
        ReportManager.CombatLogAddText("  " + defender.name + ": <color=yellow>" + tempLossA + "</color>\n");
        attacker.IncExperience();
        defender.IncExperience();
        GlobalReportOfDestroyedUnits(attacker);
        GlobalReportOfDestroyedUnits(defender);
    }

    /// <summary>
    /// Same as AirVsAir, but both sides fire at half strength, so 7 air-to-air at even luck becomes
    /// 3.
    /// </summary>
    public void
    AirVsAirSupplyRaid(ref Unit attacker, ref Unit defender)
    {
        int tempLossA = 0;
        int tempLossD = 0;
        float mod = 0.5f;

        LuckRoll(1f);

        tempLossA = DamageAir2Air(ref defender, (int)(attacker.eAirToAir * mod * aLuck));
        tempLossD = DamageAir2Air(ref attacker, (int)(defender.eAirToAir * mod * dLuck));

        AAirDamage += tempLossA;
        DAirDamage += tempLossD;
        Game.M.country[attacker.owner].gameStats.AirLoss(tempLossD);
        Game.M.country[defender.owner].gameStats.AirLoss(tempLossA);

        ReportManager.CombatLogAddText("<b>Air to Air Combat</b>");
        ReportManager.CombatLogAddText("  " + attacker.name + ": <color=yellow>" + tempLossD + "</color>");
        ReportManager.CombatLogAddText("  " + defender.name + ": <color=yellow>" + tempLossA + "</color>\n");
        attacker.IncExperience();
        defender.IncExperience();
        GlobalReportOfDestroyedUnits(attacker);
        GlobalReportOfDestroyedUnits(defender);     
    }

    /// <summary>
    /// Variant where the attacker is a bombing group: an attacker for which IsAirSuperiority is
    /// true fires at FighterBomberAir2AirValue, while the defender fires in full.
    /// </summary>
    public void
    BmbAirVsAir(ref Unit attacker, ref Unit defender)
    {
        int tempLossA = 0;
        int tempLossD = 0;
        LuckRoll(1f);

        float mod = 1f;
        if (attacker.IsAirSuperiority())
            mod = FighterBomberAir2AirValue;

        tempLossA = DamageAir2Air(ref defender, (int)(attacker.eAirToAir * mod * aLuck));
        tempLossD = DamageAir2Air(ref attacker, (int)(defender.eAirToAir * dLuck));

        AAirDamage += tempLossA;
        DAirDamage += tempLossD;
        Game.M.country[attacker.owner].gameStats.AirLoss(tempLossD);
        Game.M.country[defender.owner].gameStats.AirLoss(tempLossA);

        ReportManager.CombatLogAddText("<b>Air to Air Combat</b>");
        ReportManager.CombatLogAddText("  " + attacker.name + ": <color=yellow>" + tempLossD + "</color>");
        ReportManager.CombatLogAddText("  " + defender.name + ": <color=yellow>" + tempLossA + "</color>\n");
        attacker.IncExperience();
        defender.IncExperience();
        GlobalReportOfDestroyedUnits(attacker);
        GlobalReportOfDestroyedUnits(defender);
    }
    
    /// <summary>
    /// Mirror of BmbAirVsAir: the defender's fire is reduced when the defender is the one for which
    /// IsAirSuperiority is true.
    /// </summary>
    public void
    AirVsAirBmb(ref Unit attacker, ref Unit defender)
    {
        int tempLossA = 0;
        int tempLossD = 0;
        LuckRoll(1f);

        float mod = 1f;
        if (defender.IsAirSuperiority())
            mod = FighterBomberAir2AirValue;

        tempLossA = DamageAir2Air(ref defender, (int)(attacker.eAirToAir * aLuck));
        tempLossD = DamageAir2Air(ref attacker, (int)(defender.eAirToAir * mod * dLuck));

        AAirDamage += tempLossA;
        DAirDamage += tempLossD;
        Game.M.country[attacker.owner].gameStats.AirLoss(tempLossD);
        Game.M.country[defender.owner].gameStats.AirLoss(tempLossA);

        ReportManager.CombatLogAddText("<b>Air to Air Combat</b>");
        ReportManager.CombatLogAddText("  " + attacker.name + ": <color=yellow>" + tempLossD + "</color>");
        ReportManager.CombatLogAddText("  " + defender.name + ": <color=yellow>" + tempLossA + "</color>\n");
        attacker.IncExperience();
        defender.IncExperience();
        GlobalReportOfDestroyedUnits(attacker);
        GlobalReportOfDestroyedUnits(defender);
    }
    
    /// <summary>
    /// Bombs a production or oil hex with doubled luck swing. The hex's anti-air, scaled by dLuck,
    /// becomes hits through AAFire and is applied to the bomber. The strike of eStrategic times
    /// aLuck times modifier is split: half, rounded down, cuts the controller's PPSaved and the
    /// rest damages the resource, so 7 gives 3 off PPSaved and 4 of damage. AMissionDamage and the
    /// log count only the damage part.
    /// </summary>
    public void
    StrategicBombing(ref Unit attacker, int dx, int dy, float modifier)
    {
        int tempLossA = 0;
        int tempLossD = 0;

        LuckRoll(2f);

        tempLossD = AAFire((int)((float)Game.M.map[dx, dy].aa * dLuck));
        tempLossD = DamageAir2Air(ref attacker, tempLossD);
        Game.M.country[attacker.owner].gameStats.AirLoss(tempLossD);
        DAirDamage += tempLossD;

        tempLossA = (int)(attacker.eStrategic * aLuck * modifier);

        int addSaved = tempLossA/2;
        tempLossA = tempLossA - addSaved;
        // Production takes priority over oil; damage is capped at the resource's value, the
        // PPSaved cut at its operational amount, and PPSaved never goes below 0. A hex with
        // neither is unchanged, though the strike is still logged and counted.
        if (Game.M.map[dx, dy].ProductionValue > 0)
        {
            Game.M.map[dx, dy].productionDamaged = Mathf.Min(Game.M.map[dx, dy].productionDamaged + tempLossA, Game.M.map[dx, dy].ProductionValue);
            addSaved = Mathf.Min(Game.M.map[dx, dy].ProductionOperational, addSaved);
            Game.M.country[Game.M.map[dx, dy].control].PPSaved = Mathf.Max(0, Game.M.country[Game.M.map[dx, dy].control].PPSaved - addSaved);
        }
        else if (Game.M.map[dx, dy].OilValue > 0)
        {
            Game.M.map[dx, dy].oilDamaged = Mathf.Min(Game.M.map[dx, dy].oilDamaged + tempLossA, Game.M.map[dx, dy].OilValue);
            addSaved = Mathf.Min(Game.M.map[dx, dy].OilOperational, addSaved);
            Game.M.country[Game.M.map[dx, dy].control].PPSaved = Mathf.Max(0, Game.M.country[Game.M.map[dx, dy].control].PPSaved - addSaved);
        }

        ReportManager.CombatLogAddText("<b>Anti-Air Fire</b>");
        ReportManager.CombatLogAddText("  " + attacker.name + ": <color=yellow>" + tempLossD + "</color>");

        ReportManager.CombatLogAddText("\n<b>Strategic Bombing Losses</b>");
        ReportManager.CombatLogAddText("  Production Damage: <color=yellow>" + tempLossA + "</color>");

        AMissionDamage += tempLossA;

        attacker.IncExperience();
        GlobalReportOfDestroyedUnits(attacker);
    }

    /// <summary>
    /// Air strike on a land unit or airfield. Anti-air from the defender plus resourceAA, scaled by
    /// dLuck and modifier, hits the attacker first, and only a surviving attacker strikes. Its
    /// ground bombing times aLuck is the hit count; a value below 1 becomes 1 with a chance of
    /// twice the attacker's health in percent, 20 percent at health 10. Airfield hits count as air
    /// losses; land hits count as land losses and may interdict.
    /// </summary>
    public void
    AirVsLandOrAirfield(ref Unit attacker, ref Unit defender, int resourceAA, float modifier, bool onTheBeach, bool nextToEnemy)
    {
        int tempLossA = 0;
        int tempLossD = 0;
        EffDamageForScrolling = 0;

        LuckRoll(1f);
 
        float effectiveness = 0f;

        tempLossD = DamageAir2Air(ref attacker, AAFire((int)((defender.eAntiAir + resourceAA) * dLuck * modifier)));

        DAirDamage += tempLossD;
        Game.M.country[attacker.owner].gameStats.AirLoss(tempLossD);

        if (attacker.health > 0)
        {
            effectiveness = attacker.eGroundBombing * aLuck;
            EffDamageForScrolling = (int)effectiveness;
            if ((int)effectiveness < 1 && UnityEngine.Random.Range(0, 100) < attacker.health * 2)
                effectiveness = 1f;

            // Interdiction records the strike value for both target kinds; an airfield target is
            // flagged by AirDamageOn after its damage is applied.
            if (defender.IsAirBranch())
            {
                Interdiction = (int)effectiveness;
                tempLossA = DamageAir2Land(ref defender, (int)effectiveness);
                defender.AirDamageOn();
                Game.M.country[defender.owner].gameStats.AirLoss(tempLossA);
                AAirDamage += tempLossA;
            }
            else
            {
                // On the beach the strike is multiplied by 100 over airDamageLandAir, e.g. by 2
                // when that is 50.
                if (onTheBeach)
                    effectiveness *= 100 / Game.M.airDamageLandAir;

                Interdiction = (int)effectiveness;

                // AirDamageOn is set before the damage roll only away from the enemy;
                // DamageAir2Land checks IsAirDamaged while rolling, so this order changes what the
                // roll does.
                if (!nextToEnemy)
                    defender.AirDamageOn();

                tempLossA = DamageAir2Land(ref defender, (int)effectiveness);
              
                // Away from the beach a land unit is held at health 1, so only a landing on the
                // beach can be destroyed by this strike.
                if (!onTheBeach && defender.health < 1)
                {
                    defender.health = 1;
                }
                Game.M.country[defender.owner].gameStats.LandLoss(tempLossA);
                ALandDamage += tempLossA;
                // The interdiction chance in percent is interdictionChance plus the strike value,
                // tried only after at least one loss.
                if (tempLossA > 0 && UnityEngine.Random.Range(0, 100) < Game.M.interdictionChance + (int)effectiveness)
                    defender.InterdictOn();
            }
        }
        else
            Selector.NullUpdate();

        ReportManager.CombatLogAddText("<b>Land Air Strike</b>");
        ReportManager.CombatLogAddText("  " + attacker.name + ": <color=yellow>" + tempLossD + "</color>");

        ReportManager.CombatLogAddText("\n<b>Defender Losses</b>");
        // Next to the enemy the log names the unit; otherwise it shows Airfield or Land Forces.
        if (nextToEnemy)
            ReportManager.CombatLogAddText("  " + defender.name + ": <color=yellow>" + tempLossA + "</color>");
        else if (defender.IsAirBranch())
            ReportManager.CombatLogAddText("  Airfield: <color=yellow>" + tempLossA + "</color>");
        else
            ReportManager.CombatLogAddText("  Land Forces: <color=yellow>" + tempLossA + "</color>");
        
        attacker.IncExperience();
        GlobalReportOfDestroyedUnits(attacker);
        GlobalReportOfDestroyedUnits(defender);
    }

    /// <summary>
    /// Air strike on a fleet. If the fleet has carrier air cover, the attacker and the carrier
    /// planes first trade fire. Then fleet anti-air plus resourceAA, scaled by dLuck, hits the
    /// attacker. Last, naval air times aLuck strikes the fleet with air targeting weights; a value
    /// below 1 becomes 1 with a chance of twice the attacker's health in percent.
    /// </summary>
    public void
    AirVsNaval(ref Unit attacker, ref List<Unit> targetFleet, int resourceAA, bool isPort)
    {
        LuckRoll(1f);
        
        int tempLossAANA = 0;
        int tempLossAAA = 0;
        int tempLossDNaval = 0;
        int tempLossDuringAir = 0;
        int tempLossDuringAAA = 0;
        FleetStats.Details stats = new FleetStats.Details();
        stats = FleetStats.EffectivenessNavalCombat(targetFleet);
        if (stats.eAirToAir > 0)
        {
            tempLossDuringAir = (int)(attacker.eAirToAir * aLuck);
            tempLossDuringAAA = (int)(stats.eAirToAir * aLuck);
            tempLossDuringAAA = DamageAir2Land(ref attacker, tempLossDuringAAA);
            tempLossDuringAir += DamageFleetCVAir(ref targetFleet, tempLossDuringAir);
            DAirDamage += tempLossDuringAAA;
        }
        tempLossAAA = DamageAir2Air(ref attacker, AAFire((int)((resourceAA + stats.eAntiAir) * dLuck)));
        DAirDamage += tempLossAAA;
        Game.M.country[attacker.owner].gameStats.AirLoss(DAirDamage);
        tempLossAANA = (int)(attacker.eNavalAir * aLuck);
        if ((int)(attacker.eNavalAir * aLuck) < 1 && UnityEngine.Random.Range(0, 100) < attacker.health * 2)
            tempLossAANA = 1;

        ReportManager.CombatLogAddText("<b>Naval Air Strike</b>");
        ReportManager.CombatLogAddText("  " + attacker.name + ": <color=yellow>" + DAirDamage + "</color>\n");

        tempLossDNaval += DamageFleetNaval(ref targetFleet, tempLossAANA, true, isPort, false, false);

        if (attacker.health == 0)
            Selector.NullUpdate();

        AAirDamage += tempLossDuringAir;
        ANavalDamage += tempLossDNaval;

        attacker.IncExperience();
        foreach (Unit unit in targetFleet)
          unit.IncExperience();

        GlobalReportOfDestroyedUnits(attacker);
        foreach (Unit unit in targetFleet)
            GlobalReportOfDestroyedUnits(unit);
    }
   
    /// <summary>
    /// A carrier fleet's planes fight an air unit; fleet planes are the counts kept in the
    /// carriers' generalID. Each side's luck-scaled value is truncated, and a zero becomes 1 with a
    /// chance in percent of the fleet's CVPlaneTotal or twice the defender's health. Only carriers
    /// and the defender gain experience.
    /// </summary>
    public void
    CVVsAir(ref List<Unit> attacker, ref Unit defender)
    {
        LuckRoll(1f);
        int tempLossNavalAir = 0;
        int tempLossAirNAAir = 0;

        FleetStats.Details stats = new FleetStats.Details();
        stats = FleetStats.EffectivenessNavalCombat(attacker);
        tempLossNavalAir = (int)(stats.eAirToAir * aLuck);
        tempLossAirNAAir = (int)(defender.eAirToAir * dLuck);
        if (tempLossNavalAir == 0 && UnityEngine.Random.Range(0, 100) < stats.CVPlaneTotal)
            tempLossNavalAir = 1;
        if (tempLossAirNAAir == 0 && UnityEngine.Random.Range(0, 100) < defender.health * 2)
            tempLossAirNAAir = 1;

        AAirDamage += DamageAir2Air(ref defender, tempLossNavalAir);
        // The defender's gameStats records the hits rolled against it, not the losses left after
        // DamageAir2Air's saves.
        Game.M.country[defender.owner].gameStats.AirLoss(tempLossNavalAir);
        DAirDamage += DamageFleetCVAir(ref attacker, tempLossAirNAAir);

        ReportManager.CombatLogAddText("<b>Air to Air</b>");
        ReportManager.CombatLogAddText("  Carrier Fleet: <color=yellow>" + tempLossAirNAAir + "</color>");
        ReportManager.CombatLogAddText("  " + defender.name + ": <color=yellow>" + tempLossNavalAir + "</color>\n");
        // When every ship in the fleet is at zero health the selection is cleared.
        int hp = 0;
        foreach (Unit boat in attacker)
            hp += boat.health;
        if (hp == 0)
            Selector.NullUpdate();
        defender.IncExperience();
        foreach (Unit boat in attacker)
            if (boat.IsCarrier())
                boat.IncExperience();

        foreach (Unit boat in attacker)
            GlobalReportOfDestroyedUnits(boat);
        GlobalReportOfDestroyedUnits(defender);
    }
    
    /// <summary>
    /// Carrier fleet against carrier fleet. The second LuckRoll, at intensity 2, replaces the
    /// first, and its result marks which side won an ambush. Planes first fight planes, then each
    /// fleet's anti-air fires on the other's planes, then both fleets' stats are read again so the
    /// naval strikes use only the planes left.
    /// </summary>
    public void
    SeaNavAirVsSeaNavAir(ref List<Unit> attacker, ref List<Unit> defender)
    {
        LuckRoll(1f);

        int tempLossDCVA = 0;
        int tempLossACVA = 0;
        int tempLossDCVAir = 0;
        int tempLossACVAir = 0;
        int tempLossDCVNAir = 0;
        int tempLossACVNAir = 0;

        // 1 means luck beyond half the range favored the attacker, 2 the defender.
        int ambush = LuckRoll(2);
        string aAmbush = string.Empty;
        string dAmbush = string.Empty;
        if (ambush == 1)
            aAmbush = " - <color=orange>AMBUSH</color>";
        if (ambush == 2)
            dAmbush = " - <color=orange>AMBUSH</color>";

        ReportManager.CombatLogAddText("<b>Attacking Carriers</b>" + aAmbush);
        foreach (Unit boat in attacker)
        {
            if (boat.IsCarrier())
                ReportManager.CombatLogAddText("  " + boat.name);
        }
        ReportManager.CombatLogAddText("\n<b>Defending Carriers</b>" + dAmbush);
        foreach (Unit boat in defender)
        {
            if (boat.IsCarrier())
                ReportManager.CombatLogAddText("  " + boat.name);
        }
        ReportManager.CombatLogAddText("");
            FleetStats.Details stats = new FleetStats.Details();
            FleetStats.Details statsE = new FleetStats.Details();
            stats = FleetStats.EffectivenessNavalCombat(attacker);
            statsE = FleetStats.EffectivenessNavalCombat(defender);
            stats.eAirToAir = stats.eAirToAir * aLuck;
            statsE.eAirToAir = statsE.eAirToAir * dLuck;

        tempLossACVA = DamageFleetCVAir(ref defender, (int)stats.eAirToAir);
        tempLossDCVA = DamageFleetCVAir(ref attacker, (int)statsE.eAirToAir);

            stats.eAntiAir = stats.eAntiAir * aLuck;
            statsE.eAntiAir = statsE.eAntiAir * dLuck;

        tempLossACVAir = DamageFleetCVAir(ref defender, AAFire((int)stats.eAntiAir));
        tempLossDCVAir = DamageFleetCVAir(ref attacker, AAFire((int)statsE.eAntiAir));

        AAirDamage += (tempLossACVAir + tempLossACVA);
        DAirDamage += (tempLossDCVAir + tempLossDCVA);

        stats = FleetStats.EffectivenessNavalCombat(attacker);
        statsE = FleetStats.EffectivenessNavalCombat(defender);

        // Each fleet still has a CVPlaneTotal percent chance of a 1-point strike when its value is
        // below 1.
        if (statsE.eNavalAir < 1 && UnityEngine.Random.Range(0, 100) < statsE.CVPlaneTotal)
            statsE.eNavalAir = 1f;
        if (stats.eNavalAir < 1 && UnityEngine.Random.Range(0, 100) < stats.CVPlaneTotal)
            stats.eNavalAir = 1f;

        // Both strike values were read before either strike lands, so neither side's strike is
        // weakened by the other's.
        tempLossDCVNAir = DamageFleetNaval(ref attacker, (int)(statsE.eNavalAir * dLuck), true, false, true, false);
        tempLossACVNAir = DamageFleetNaval(ref defender, (int)(stats.eNavalAir * aLuck), true, false, false, false);

        ANavalDamage += tempLossACVNAir;
        DNavalDamage += tempLossDCVNAir;

        foreach (Unit boat in attacker)
            boat.IncExperience();

        foreach (Unit boat in defender)
            boat.IncExperience();
            

        foreach (Unit boat in attacker)
            GlobalReportOfDestroyedUnits(boat);
        foreach (Unit boat in defender)
            GlobalReportOfDestroyedUnits(boat);
    }

    /// <summary>
    /// Carrier air against surface ships: the defenders' anti-air plus resourceAA, scaled by dLuck,
    /// first destroys planes, then the attacker's stats are read again so the naval strike uses the
    /// surviving planes. Plane losses go into DNavalDamage and hull damage into ANavalDamage.
    /// </summary>
    public void
    SeaNavAirVsSeaSurface(ref List<Unit> attacker, ref List<Unit> defender, int resourceAA, bool isPort)
    {
        LuckRoll(1f);

        int tempLossD = 0;
        int tempLossA = 0;
        FleetStats.Details stats = new FleetStats.Details();
        FleetStats.Details statsE = new FleetStats.Details();

        ReportManager.CombatLogAddText("<b>Attacking Carriers</b>");
        foreach (Unit boat in attacker)
            if (boat.IsCarrier())
                ReportManager.CombatLogAddText("  " + boat.name);
        ReportManager.CombatLogAddText("<b>Defending Ships</b>");
        foreach (Unit boat in defender)
            ReportManager.CombatLogAddText("  " + boat.name);
        ReportManager.CombatLogAddText("");

        statsE = FleetStats.EffectivenessNavalCombat(defender);
        statsE.eAntiAir = (resourceAA + statsE.eAntiAir) * dLuck;

        tempLossD = DamageFleetCVAir(ref attacker, AAFire((int)statsE.eAntiAir));

        stats = FleetStats.EffectivenessNavalCombat(attacker);
        if (stats.eNavalAir < 1 && UnityEngine.Random.Range(0, 100) < stats.CVPlaneTotal)
            stats.eNavalAir = 1f;

        tempLossA = DamageFleetNaval(ref defender, (int)(stats.eNavalAir * aLuck), true, isPort, false, false);

        ANavalDamage += tempLossA;
        DNavalDamage += tempLossD;

        foreach (Unit boat in attacker)
            boat.IncExperience();

        foreach (Unit boat in defender)
            boat.IncExperience();

        foreach (Unit boat in attacker)
            GlobalReportOfDestroyedUnits(boat);
        foreach (Unit boat in defender)
            GlobalReportOfDestroyedUnits(boat);
    }
    
    /// <summary>
    /// Same sequence as SeaNavAirVsSeaSurface, but the strike uses the carriers' anti-sub value and
    /// never gets the port bonus.
    /// </summary>
    public void
    SeaNavAirVsSub(ref List<Unit> attacker, ref List<Unit> defender, int resourceAA)
    {
        LuckRoll(1);
        int tempLossD = 0;
        int tempLossA = 0;
        FleetStats.Details stats = new FleetStats.Details();
        FleetStats.Details statsE = new FleetStats.Details();

        ReportManager.CombatLogAddText("<b>Attacking Carriers</b>");
        foreach (Unit boat in attacker)
            if (boat.IsCarrier())
                ReportManager.CombatLogAddText("  " + boat.name);
        ReportManager.CombatLogAddText("<b>Defending Submarines</b>");
        foreach (Unit boat in defender)
            ReportManager.CombatLogAddText("  " + boat.name);
        ReportManager.CombatLogAddText("");

        statsE = FleetStats.EffectivenessNavalCombat(defender);
        statsE.eAntiAir = (resourceAA + statsE.eAntiAir) * dLuck;

        tempLossD = DamageFleetCVAir(ref attacker, AAFire((int)statsE.eAntiAir));

        stats = FleetStats.EffectivenessNavalCombat(attacker);
        if (stats.eAntiSub < 1 && UnityEngine.Random.Range(0, 100) < stats.CVPlaneTotal)
            stats.eAntiSub = 1f;

        tempLossA = DamageFleetNaval(ref defender, (int)(stats.eAntiSub * aLuck), true, false, false, false);

        ANavalDamage += tempLossA;
        DNavalDamage += tempLossD;

        foreach (Unit boat in attacker)
            boat.IncExperience();

        foreach (Unit boat in defender)
            boat.IncExperience();

        foreach (Unit boat in attacker)
            GlobalReportOfDestroyedUnits(boat);
        foreach (Unit boat in defender)
            GlobalReportOfDestroyedUnits(boat);
    } 

    /// <summary>
    /// Carrier strike on a land unit: anti-air first, then the tactical value times weatherModifier
    /// and aLuck through DamageAir2Land, with a CVPlaneTotal percent chance of turning a value
    /// below 1 into 1. No health floor is set here.
    /// </summary>
    public void
    SeaNavAirVsLand(ref List<Unit> attacker, ref Unit defender, int resourceAA, float weatherModifier)
    {
        LuckRoll(1f);

        FleetStats.Details stats = new FleetStats.Details();
        int tempLossD = DamageFleetCVAir(ref attacker, AAFire((int)((resourceAA + defender.eAntiAir) * dLuck)));

        stats = FleetStats.EffectivenessNavalCombat(attacker);
        stats.eTactical *= weatherModifier;
        if (stats.eTactical < 1 && UnityEngine.Random.Range(0, 100) < stats.CVPlaneTotal)
            stats.eTactical = 1f;
        int tempLossA = DamageAir2Land(ref defender, (int)(stats.eTactical * aLuck));
        Game.M.country[defender.owner].gameStats.LandLoss(tempLossA);
        ALandDamage += tempLossA;
        DAirDamage += tempLossD;

        ReportManager.CombatLogAddText("<b>Attacking Carriers</b>");
        foreach (Unit boat in attacker)
            if (boat.IsCarrier())
                ReportManager.CombatLogAddText("  " + boat.name);
        ReportManager.CombatLogAddText("  AA Damage: " + tempLossD);
        ReportManager.CombatLogAddText("<b>Defending Unit</b>");
        ReportManager.CombatLogAddText("  " + defender.name + ": <color=yellow>" + tempLossA + "</color>");

        foreach (Unit boat in attacker)
            boat.IncExperience();

        foreach (Unit boat in attacker)
            GlobalReportOfDestroyedUnits(boat);
        GlobalReportOfDestroyedUnits(defender);
    }

    /// <summary>
    /// As SeaNavAirVsLand, but the airfield is first suppressed by suppressionGain times the
    /// tactical value times aLuck, so 2 times 3 times 1.1 gives 6, and its losses count as air
    /// losses.
    /// </summary>
    public void
    SeaNavAirVsAirfield(ref List<Unit> attacker, ref Unit defender, int resourceAA, float weatherModifier)
    {
        LuckRoll(1f);

        FleetStats.Details stats = new FleetStats.Details();
        int tempLossD = DamageFleetCVAir(ref attacker, AAFire((int)((resourceAA + defender.eAntiAir) * dLuck)));

        stats = FleetStats.EffectivenessNavalCombat(attacker);
        stats.eTactical *= weatherModifier;
        if (stats.eTactical < 1 && UnityEngine.Random.Range(0, 100) < stats.CVPlaneTotal)
            stats.eTactical = 1f;

        int tempLossA = 0;
        float supp = Game.M.suppressionGain * stats.eTactical * aLuck;
        defender.Suppress((int)supp);
        tempLossA = DamageAir2Land(ref defender, (int)(stats.eTactical * aLuck));
        Game.M.country[defender.owner].gameStats.AirLoss(tempLossA);
        AAirDamage += tempLossA;
        DAirDamage += tempLossD;

        ReportManager.CombatLogAddText("<b>Attacking Carriers</b>");
        foreach (Unit boat in attacker)
            if (boat.IsCarrier())
                ReportManager.CombatLogAddText("  " + boat.name);
        ReportManager.CombatLogAddText("  AA Damage: " + tempLossD);
        ReportManager.CombatLogAddText("<b>Defending Unit</b>");
        ReportManager.CombatLogAddText("  " + defender.name + ": <color=yellow>" + tempLossA + "</color>");
 
        foreach (Unit boat in attacker)
            boat.IncExperience();

        foreach (Unit boat in attacker)
            GlobalReportOfDestroyedUnits(boat);
        GlobalReportOfDestroyedUnits(defender);
    }

    /// <summary>
    /// Carrier raid on a resource hex. undamaged is read before any damage, so the return describes
    /// the hex before this raid. The gross strike is split two thirds to PPSaved and one third to
    /// production or oil damage, each rounded down: 10 gives 6 and 3, so one point falls away.
    /// AMissionDamage and the log count the gross value.
    /// </summary>
    public bool
    SeaNavAirStrategicBombing(ref List<Unit> attacker, int dx, int dy, int resourceAA, float weatherModifier)   //returns true if the resource was undamaged
    {
        LuckRoll(1f);
        bool undamaged = !Game.M.map[dx, dy].IsResourceDamaged;
        int tempLossD = DamageFleetCVAir(ref attacker, AAFire((int)((float)resourceAA * dLuck)));
        FleetStats.Details stats = new FleetStats.Details();
        stats = FleetStats.EffectivenessNavalCombat(attacker);
        stats.eStrategic *= weatherModifier;
        if (stats.eStrategic < 1 && UnityEngine.Random.Range(0, 100) < stats.CVPlaneTotal)
            stats.eStrategic = 1f;
        int tempGross = (int)(stats.eStrategic * aLuck);

        int addSaved = tempGross * 2/3; //reduce this so more responsive resource bombing
        int addProd = tempGross/3;
        if (Game.M.map[dx, dy].ProductionValue > 0)
        {
            Game.M.map[dx, dy].productionDamaged = Mathf.Min(Game.M.map[dx, dy].productionDamaged + addProd, Game.M.map[dx, dy].ProductionValue);
            addSaved = Mathf.Min(Game.M.map[dx, dy].ProductionOperational, addSaved);
            Game.M.country[Game.M.map[dx, dy].control].PPSaved = Mathf.Max(0, Game.M.country[Game.M.map[dx, dy].control].PPSaved - addSaved);
        }
        else if (Game.M.map[dx, dy].OilValue > 0)
        {
            Game.M.map[dx, dy].oilDamaged = Mathf.Min(Game.M.map[dx, dy].oilDamaged + addProd, Game.M.map[dx, dy].OilValue);
            addSaved = Mathf.Min(Game.M.map[dx, dy].OilOperational, addSaved);
            Game.M.country[Game.M.map[dx, dy].control].PPSaved = Mathf.Max(0, Game.M.country[Game.M.map[dx, dy].control].PPSaved - addSaved);
        }

        DAirDamage += tempLossD;
        AMissionDamage += tempGross;

        ReportManager.CombatLogAddText("<b>Attacking Carriers</b>");
        foreach (Unit boat in attacker)
            if (boat.IsCarrier())
                ReportManager.CombatLogAddText("  " + boat.name);
        ReportManager.CombatLogAddText("  AA Damage: " + tempLossD);
        ReportManager.CombatLogAddText("\n<b>Defender Losses</b>");
        ReportManager.CombatLogAddText("  Production Damage: <color=yellow>" + tempGross  + "</color>");

        foreach (Unit boat in attacker)
            boat.IncExperience();

        foreach (Unit boat in attacker)
            GlobalReportOfDestroyedUnits(boat);

        return undamaged;
    }

    /// <summary>
    /// Surface fleet against ships or submarines. LuckRoll at intensity 2 drives both fire and the
    /// ambush tag. A port adds the larger of portSize and portMinDefense to the defenders' return
    /// fire and turns on the port hit bonus against them. The attacker's fire is applied first.
    /// </summary>
    public void
    SeaSurfaceVsSeaSurfaceOrSub(ref List<Unit> attacker, ref List<Unit> defender, int portSize)
    {
        FleetStats.Details stats = new FleetStats.Details();
        FleetStats.Details statsE = new FleetStats.Details();

        int ambush = LuckRoll(2);
        string aAmbush = string.Empty;
        string dAmbush = string.Empty;
        if (ambush == 1)
            aAmbush = " - <color=orange>AMBUSH</color>";
        if (ambush == 2)
            dAmbush = " - <color=orange>AMBUSH</color>";

        ReportManager.CombatLogAddText("<b>Attacking Ships</b>" + aAmbush);
        foreach (Unit boat in attacker)
            ReportManager.CombatLogAddText("  " + boat.name);
        ReportManager.CombatLogAddText("\n<b>Defending Ships</b>" + dAmbush);
        foreach (Unit boat in defender)
            ReportManager.CombatLogAddText("  " + boat.name);
        ReportManager.CombatLogAddText("");

        int tempLossSSA = 0;
        int tempLossD = 0;

        // Starts true, so an empty defender list also takes the submarine branch.
        bool defenderOnlySub = true;
        foreach (Unit unit in defender)
        {
            if (!unit.IsSub())
                defenderOnlySub = false;
        }
        int tempLoss1 = 0;
        int tempLoss2 = 0;
        int portMinDef = 0;
        if (portSize > 0)
            portMinDef = Mathf.Max(portSize, Game.M.portMinDefense);
        // Against submarines only, the attacker's anti-sub value is used directly, and the
        // defenders' stats are read after they are hit, so their losses weaken the return fire.
        if (defenderOnlySub)
        {
            stats = FleetStats.EffectivenessNavalCombat(attacker);
            tempLossD = (int)(stats.eAntiSub * aLuck);
            ANavalDamage += DamageFleetNaval(ref defender, tempLossD, false, portSize > 0, false, false);
            statsE = FleetStats.EffectivenessNavalCombat(defender);
            tempLossSSA = SurfaceAndSubDamageModifier((statsE.eSurface + portMinDef) * dLuck);
            DNavalDamage += DamageFleetNaval(ref attacker, tempLossSSA, false, false, true, false);
        }
        else
        {
            // Mixed fleets: both stats are read before any fire, so the defender returns fire at
            // full strength.
            stats = FleetStats.EffectivenessNavalCombat(attacker);
            statsE = FleetStats.EffectivenessNavalCombat(defender);
            tempLossD = SurfaceAndSubDamageModifier(stats.eSurface * aLuck);
            ANavalDamage += DamageFleetNaval(ref defender, tempLossD, false, portSize > 0, false, false);
            tempLossSSA = SurfaceAndSubDamageModifier((statsE.eSurface + portMinDef) * dLuck);
            DNavalDamage += DamageFleetNaval(ref attacker, tempLossSSA, false, false, true, false);
        }

        foreach (Unit ship in attacker)
            ship.IncExperience();

        foreach (Unit ship in defender)
            ship.IncExperience();

        foreach (Unit ship in attacker)
            GlobalReportOfDestroyedUnits(ship);
        foreach (Unit ship in defender)
            GlobalReportOfDestroyedUnits(ship);
    }
    
    /// <summary>
    /// Submarine attack, starting with cleared counters. Surprise comes with a chance in percent of
    /// subSurpriseAttack over the defenders' anti-sub value, so 30 over 3 is 10 percent; a zero
    /// anti-sub value divides to infinity and always gives surprise. With surprise the subs fire
    /// first and the defenders fire back with what is left; without it both stats are read before
    /// any fire, so the order changes only the log.
    /// </summary>
    public void
    SubAttack(ref List<Unit> attacker, ref List<Unit> defender, int portSize)
    {
        ClearVariables();
        LuckRoll(2);
        FleetStats.Details stats = new FleetStats.Details();
        FleetStats.Details statsE = new FleetStats.Details();

        stats = FleetStats.EffectivenessNavalCombat(attacker);
        statsE = FleetStats.EffectivenessNavalCombat(defender);
        bool sneaky = (UnityEngine.Random.Range(0, 100) < (Game.M.subSurpriseAttack / statsE.eAntiSub));

        ReportManager.CombatLogAddText("<b>Attacking Ships</b>");
        if (sneaky)
            ReportManager.CombatLogAddText("<color=orange>Subs achieve surprise</color>...");
        foreach (Unit boat in attacker)
            ReportManager.CombatLogAddText("  " + boat.name);
        ReportManager.CombatLogAddText("\n<b>Defending Ships</b>");
        foreach (Unit boat in defender)
            ReportManager.CombatLogAddText("  " + boat.name);
        ReportManager.CombatLogAddText("");

        int tempLossD = 0;
        int tempLossA = 0;
        int portMinDef = 0;
        if (portSize > 0)
            portMinDef = Mathf.Max(portSize, Game.M.portMinDefense);
        if (sneaky)
        {
            stats = FleetStats.EffectivenessNavalCombat(attacker);
            // Sub fire marks the hits as a sneak attack, which adds weight to damaged carriers in
            // DamageFleetNaval.
            tempLossA = DamageFleetNaval(ref defender, SurfaceAndSubDamageModifier(stats.eSurface), false, portSize > 0, false, true);
            statsE = FleetStats.EffectivenessNavalCombat(defender);
            // Escort return fire is the anti-sub value plus the port defense, applied as whole
            // hits without SurfaceAndSubDamageModifier.
            tempLossD = DamageFleetNaval(ref attacker, (int)(statsE.eAntiSub + portMinDef), false, false, true, false);
        }
        else
        {
            stats = FleetStats.EffectivenessNavalCombat(attacker);
            statsE = FleetStats.EffectivenessNavalCombat(defender);

            tempLossD = DamageFleetNaval(ref attacker, (int)(statsE.eAntiSub + portMinDef), false, false, true, false);
            tempLossA = DamageFleetNaval(ref defender, SurfaceAndSubDamageModifier(stats.eSurface), false, portSize > 0, false, true);
        }
     
        DNavalDamage += tempLossD;
        ANavalDamage += tempLossA;

        foreach (Unit ship in attacker)
            ship.IncExperience();

        foreach (Unit ship in defender)
            ship.IncExperience();

        foreach (Unit ship in attacker)
             GlobalReportOfDestroyedUnits(ship);
        foreach (Unit ship in defender)
             GlobalReportOfDestroyedUnits(ship);
    }

    /// <summary>
    /// Surface ships shell a land or air unit: the bombardment value times weather and aLuck goes
    /// through DamageAir2Land, and a value below 1 becomes 1 a third of the time. Losses count as
    /// land losses.
    /// </summary>
    public void
     SurfaceBombardmentvsLandOrAir(ref List<Unit> attacker, ref Unit defender, int resourceAA, float weatherModifier)
    {
        LuckRoll(1f);

        FleetStats.Details stats = new FleetStats.Details();

        stats = FleetStats.EffectivenessConvoyRaidOrBombardment(attacker);
        stats.eSurface *= weatherModifier;
        if (stats.eSurface < 1 && UnityEngine.Random.Range(0, 100) < 33)
            stats.eSurface = 1f;

        int tempLossGL = DamageAir2Land(ref defender, (int)(stats.eSurface * aLuck));

        Game.M.country[defender.owner].gameStats.LandLoss(tempLossGL);
        ALandDamage += tempLossGL;

        ReportManager.CombatLogAddText("<b>Bombarding Groups</b>");
        foreach (Unit ship in attacker)
            ReportManager.CombatLogAddText("  " + ship.name);
        ReportManager.CombatLogAddText("<b>Defending Unit</b>");
        ReportManager.CombatLogAddText("  " + defender.name + ": <color=yellow>" + tempLossGL + "</color>");

        defender.IncExperience();
        foreach (Unit ship in attacker)
            GlobalReportOfDestroyedUnits(ship);
        GlobalReportOfDestroyedUnits(defender);
    }

    /// <summary>
    /// Raid on a convoy area by the fleet in attacker, whose first unit decides the fire: surface
    /// ships use SurfaceAndSubDamageModifier, subs SubConvoyAttackDamageModifier, carriers their
    /// naval air value. Merchant hits, capped at totalMerchantMarine, go to AMissionDamage. Escorts
    /// fire back only when the first unit's kind is SUB.
    /// </summary>
    public void
    ConvoyAttackAndDefense(ref List<Unit> attacker, int escortAreaNum, int totalMerchantMarine)
    {
        ClearVariables();
        LuckRoll(2);

        int tempHits = 0;
        int tempParity = 0;
        FleetStats.Details stats = new FleetStats.Details();

        stats = FleetStats.EffectivenessConvoyRaidOrBombardment(attacker);
        if (attacker[0].IsSurface())
            tempHits = SurfaceAndSubDamageModifier((stats.eSurface * aLuck));
        else if (attacker[0].IsSub())
            tempHits = SubConvoyAttackDamageModifier(stats.eSurface * aLuck);
        else if (attacker[0].IsCarrier())
            tempHits = (int)(stats.eNavalAir * aLuck);

        float ratioCheck = Game.M.escortArea[escortAreaNum].EscortCountRatio(attacker[0].owner , totalMerchantMarine);

        // Each sub hit has a subHitEscortInConvoy percent chance to strike an escort, capped at
        // the escorts at war; these hits still count against the merchants as well.
        if (attacker[0].IsSub())
        {
            for (int i = 0; i < tempHits; i++)
            {
                if (UnityEngine.Random.Range(0, 100) < (Game.M.subHitEscortInConvoy))
                    tempParity++;
            }
        }
        tempParity = Mathf.Min(tempParity, Game.M.escortArea[escortAreaNum].EscortCountAtWar(attacker[0].owner));
        ANavalDamage += tempParity;
        AMissionDamage += Mathf.Min(tempHits, totalMerchantMarine);

        if (attacker[0].kind == (int)CST.FP.SUB)
        {
            // EscortDamageVsSub also fills TotalEscortsInDefense. The escorts' value is scaled by
            // dLuck and the escort ratio, and its fraction is the chance of one more hit: 2.3
            // becomes 3 with a 30 percent chance, otherwise 2 after truncation.
            int totalEscortVsSub = Game.M.escortArea[escortAreaNum].EscortDamageVsSub(attacker[0].owner, ref TotalEscortsInDefense);
            float conQ = totalEscortVsSub * dLuck * ratioCheck;
            if(UnityEngine.Random.Range(0, 1f) < conQ % 1f)
                conQ++;

            // Escorts hit by the subs are removed before the escorts' fire is applied to the subs.
            Game.M.escortArea[escortAreaNum].DestroyEscorts(ANavalDamage, attacker[0].owner);
            DNavalDamage = DamageFleetNaval(ref attacker, (int)conQ, false, false, true, false);
            DMissionDamage += DNavalDamage;
        }
        foreach (Unit boat in attacker)
            boat.IncExperience();
    }

    /// <summary>
    /// Applies a fixed damage value from supply convoy escorts to the submarines after clearing the
    /// counters, leaving the result in DNavalDamage.
    /// </summary>
    public void
    SupplyConvoyDefense(ref List<Unit> subs, int damageToSubs)
    {
        ClearVariables();
        DNavalDamage = DamageFleetNaval(ref subs, damageToSubs, false, false, true, false);
        foreach (Unit boat in subs)
            boat.IncExperience();
    }

    // other static functions kept here to reduce clutter up top ------------------------------------------------------
    private static float
    DefenderTerrainRiverResource(int attackerX, int attackerY, int defenderX, int defenderY)
    {
        // Multiplier on one attacker's fire: the defender hex's terrain and resource modifier
        // times a river factor. The river counts if the attacker's river bits include the
        // direction to the defender or the defender's include the way back, never in blizzard.
        // With riverModifier 40 the factor is 0.6, or 0.8 for engineers, who take half the
        // penalty.
        float riverModifier = 1f;
        if (!Game.M.map[defenderX, defenderY].IsBlizzard())
        {
            int direction = Hex.FindDirection(attackerX, attackerY, defenderX, defenderY);
            int inverseDirection = Hex.FindDirection(defenderX, defenderY, attackerX, attackerY);
            if (Utility.IsBitOn(Game.M.riverID[Game.M.map[attackerX, attackerY].river], direction) ||
                    Utility.IsBitOn(Game.M.riverID[Game.M.map[defenderX, defenderY].river], inverseDirection))
            {
                if (Game.M.map[attackerX, attackerY].land.SpecialtyIsEN)
                {
                    riverModifier = (100f - (Game.M.riverModifier/2))/100f;
                }
                else
                    riverModifier = ((100f - Game.M.riverModifier)/100f);
            }
        }
        return Game.M.map[defenderX, defenderY].HexDefenseResTerModifier() * riverModifier;
    }
    
    private static bool
    AttackerAcrossRiver(int attackerX, int attackerY, int defenderX, int defenderY)
    {
        // Same river test as DefenderTerrainRiverResource, used only to choose the log line.
        if (!Game.M.map[defenderX, defenderY].IsBlizzard())
        {
            int direction = Hex.FindDirection(attackerX, attackerY, defenderX, defenderY);
            int inverseDirection = Hex.FindDirection(defenderX, defenderY, attackerX, attackerY);
            return Utility.IsBitOn(Game.M.riverID[Game.M.map[attackerX, attackerY].river], direction) ||
                   Utility.IsBitOn(Game.M.riverID[Game.M.map[defenderX, defenderY].river], inverseDirection);
        }
        return false;
    }

    //Reports and Stat functions
    private int
    LuckRoll(float intensity)
    {
        // Averages two uniform rolls in plus or minus RandomDamageRange, so small swings are
        // likelier than large ones, and mirrors the result so aLuck gains what dLuck loses.
        // Example: range 0.2 and an average of 0.15 at intensity 2 give aLuck 1.3 and dLuck 0.7,
        // and return 1 since 0.15 is above half the range. Each call overwrites the previous luck.
        int retRollIndicator = 0;
        float a = UnityEngine.Random.Range(-Game.M.RandomDamageRange, Game.M.RandomDamageRange);
        float b = UnityEngine.Random.Range(-Game.M.RandomDamageRange, Game.M.RandomDamageRange);
        luckFactor =  (a + b) * 0.5f;
        if (luckFactor > Game.M.RandomDamageRange * 0.5f)
            retRollIndicator = 1;
        if (luckFactor < -Game.M.RandomDamageRange * 0.5f)
            retRollIndicator = 2;

        aLuck = 1f + luckFactor * intensity;
        dLuck = 1f - luckFactor * intensity;
        return retRollIndicator;
    }

    private int
    DamageAir2Land(ref Unit u, int damage)
    {
        // Each damage point scores when a 0 to 99 roll beats eDefense, 69 percent at eDefense 30.
        // Each scoring hit is then cancelled when a second roll exceeds airDamageLandAir, or
        // always when the unit IsAirDamaged. Suppression uses the full incoming value and health
        // loss only what remains; land units are flagged air-damaged afterwards.
        int retInit = damage;
        int goodHit = 0;
        int odloss = 0;

        for (; damage > 0; damage--)
        {
            if (UnityEngine.Random.Range(0, 100) > u.eDefense)
                goodHit++;
        }
        for (int i = 0; i < goodHit; i++)
        {
                if (UnityEngine.Random.Range(0, 100) > Game.M.airDamageLandAir || u.IsAirDamaged())
                    odloss++;
        }

        u.SuppressAirAttackVsLandAndAir(retInit);
        goodHit -= odloss;
        u.ApplyDamage(goodHit);


        if (u.IsLandBranch())
            u.AirDamageOn();

        return goodHit;
    }

    private int
    DamageAir2Air(ref Unit u, int damage)
    {
        // Same two rolls as DamageAir2Land with a fixed save: a roll above 66 cancels a hit, 33 of
        // 100 outcomes, so 10 scoring hits keep about 7.
        int retInit = damage;
        int goodHit = 0;
        int odloss = 0;

        for (; damage > 0; damage--)
        {
            if (UnityEngine.Random.Range(0, 100) > u.eDefense)
                goodHit++;
        }
        for (int i = 0; i < goodHit; i++)
        {
            if (UnityEngine.Random.Range(0, 100) > 66)
                odloss++;
        }

        u.SuppressAirAttackVsLandAndAir(retInit);
        goodHit -= odloss;
        u.ApplyDamage(goodHit);
        return goodHit;
    }

    private int
    DamageLandAttacker(List<Hex.MapXY> unitXYList, int damage)
    {
        // Picks a random attacking hex each step; a dead pick costs no damage, so points land only
        // on living units. Each scoring point becomes 3 suppression with a chance of
        // killToCasualty times SuppressionFraction percent, otherwise one health. The loop ends
        // when damage runs out or every attacker is dead, with total health summed again each
        // pass.
        LandAttackerDamage = new int[6];
        int retLoss = 0;
        int totalHealth = 0;
        
        foreach(Hex.MapXY listXY in unitXYList)
            totalHealth += Game.M.map[listXY.x, listXY.y].land.health;

        int currentUnitInList = 0;

        while (damage > 0 && totalHealth > 0)
        {
            currentUnitInList = UnityEngine.Random.Range(0, unitXYList.Count);
            if (Game.M.map[unitXYList[currentUnitInList].x, unitXYList[currentUnitInList].y].land.health > 0)
            {
                if (UnityEngine.Random.Range(0, 100) > Game.M.map[unitXYList[currentUnitInList].x, unitXYList[currentUnitInList].y].land.eDefense)
                {
                    if (UnityEngine.Random.Range(0, 100) <
                        killToCasualty * Game.M.map[unitXYList[currentUnitInList].x, unitXYList[currentUnitInList].y].land.SuppressionFraction)
                        Game.M.map[unitXYList[currentUnitInList].x, unitXYList[currentUnitInList].y].land.Suppress(3);
                    else
                    {
                        Game.M.map[unitXYList[currentUnitInList].x, unitXYList[currentUnitInList].y].land.ApplyDamage(1);
                        LandAttackerDamage[currentUnitInList]++;
                        retLoss++;
                    }
                }
                damage--;
            }
            totalHealth = 0;
            foreach(Hex.MapXY listXY in unitXYList)
                totalHealth += Game.M.map[listXY.x, listXY.y].land.health;

        }
        // The whole loss is booked under the owner of the last picked hex.
        Game.M.country[Game.M.map[unitXYList[currentUnitInList].x, unitXYList[currentUnitInList].y].land.owner].gameStats.LandLoss(retLoss);
        return retLoss;
    }

    private int
    DamageLandDefender(ref Unit u, int damage, int retreatChance)
    {
        // A hold-mode defender rolls against retreatChance first: at or above it, no retreat can
        // happen; below it, damage grows by a third in integer math, so 9 becomes 12, and a
        // retreat can still be rolled. noRetreat being true means a retreat is allowed.
        bool noRetreat = true;
        if (u.IsHoldMode)
        {
            int holdRetreateRoll = UnityEngine.Random.Range(0, 100);
            if (holdRetreateRoll >= retreatChance)
                noRetreat = false;
            else
                damage = (damage * 4)/3;
        }

        int retLoss = 0;
        // Each point scores past eDefense; a scoring point becomes 3 suppression killToCasualty
        // percent of the time, otherwise one loss. Counting stops once losses exceed health.
        while (damage > 0)
        {
            if (UnityEngine.Random.Range(0, 100) > u.eDefense)
            {
                if (UnityEngine.Random.Range(0, 100) < killToCasualty)
                    u.Suppress(3);
                else
                    retLoss++;
            }
            damage--;
            if (retLoss > u.health)
                break;
        }
        u.ApplyDamage(retLoss);
        // The floor of 3 leaves a retreat chance even when pressure is negative. Only a surviving
        // defender rolls; otherwise the previous landRetreat stands before the hold-mode check.
        retreatChance = Mathf.Max(retreatChance, 3);
        if (u.health > 0)
        {
            int aUnitRetreats = UnityEngine.Random.Range(0, 100);

            if (aUnitRetreats < retreatChance)
                landRetreat = true;
            else
                landRetreat = false;
        }

        landRetreat = landRetreat && noRetreat;

        Game.M.country[u.owner].gameStats.LandLoss(retLoss);
        return retLoss;
    }

    private int
    DamageFleetCVAir(ref List<Unit> fleet, int damage)
    {
        // Carrier planes are counted in each carrier's generalID. Damage is capped at the fleet's
        // planes, and each point turns into suppression instead when a roll exceeds
        // airDamageLandAir, 39 percent when that is 60. Losses fall on random CV-kind ships that
        // still have planes; the shared whiles counter ends both loops after 1000 picks in all, so
        // a fleet with no valid carrier still returns.
        int totalPlanes = 0;
        int rand = 0;
        int retLossInt = 0;

        for (int i = 0; i < fleet.Count; i++)
        {
            if (fleet[i].IsCarrier())
                totalPlanes += fleet[i].generalID;
        }
        damage = Mathf.Min(totalPlanes, damage);
        int suppressMin = 0;
        for (int i = 0; i < damage; i++)
        {
            if (UnityEngine.Random.Range(0, 100) > Game.M.airDamageLandAir)
                suppressMin++;
        }
        damage -= suppressMin;
        int whiles = 0;
        while (damage > 0)
        {
            rand = UnityEngine.Random.Range(0, fleet.Count);

            if (fleet[rand].kind == (int) CST.FP.CV && fleet[rand].generalID > 0)
            {
                if (UnityEngine.Random.Range(0, 100) > fleet[rand].eDefense)
                {
                    retLossInt++;
                    fleet[rand].generalID = Mathf.Max(0, fleet[rand].generalID - 1);
                    Game.M.country[fleet[rand].owner].gameStats.AirLoss(1);
                }
                damage--;
            }
            whiles++;
            if (whiles == 1000)
                damage = 0;
        }
        while (suppressMin > 0)
        {
            rand = UnityEngine.Random.Range(0, fleet.Count);

            if (fleet[rand].kind == (int)CST.FP.CV && fleet[rand].generalID > 0)
            {
                fleet[rand].Suppress(Game.M.suppressionGain);
                suppressMin--;
            }
            whiles++;
            if (whiles == 1000)
                suppressMin = 0;
        }
        return retLossInt;
    }

    private int
    DamageFleetNaval(ref List<Unit> targetFleet, int damage, bool SubAirOrSurface, bool inPort, bool IsAttackerTakingDamage, bool sneakSubAttack)
    {
        // Spreads naval hits over a fleet through a weighted pick list and logs each ship's
        // result. Every ship gets one entry; air, sub and surface strikes add five for CV, three
        // for CA and carried land or air units and one for BB, while other strikes add one for CA
        // and two each for BB and BC. Under air attack a fleet of one CV and one other ship picks
        // the CV 6 times in 7. Damage is capped at the fleet's total health.
        List<int> hitList = new List<int>();
        int[] hits = new int[targetFleet.Count];
        int randomU = 0;
        int allHealth = 0;
        int actualDamagePerHit = 1;
        int curHit = 1;
        int crit = 0;
        int retLoss = 0;
        if (IsAttackerTakingDamage)
        {
            ReportManager.CombatLogAddText("<b>Attacker Losses</b>");
            if (DAirDamage > 0)
                ReportManager.CombatLogAddText("\n  Naval Air: " + DAirDamage);
        }
        else
        {
            ReportManager.CombatLogAddText("<b>Defender Losses</b>");
            if (AAirDamage > 0)
                ReportManager.CombatLogAddText("\n  Naval Air: " + AAirDamage);
        }

        foreach (Unit ship in targetFleet)
        {
            allHealth += ship.health;
        }

        damage = Mathf.Min(allHealth, damage);
        for (int i = 0; i < targetFleet.Count; i++)
        {
            hitList.Add(i);
            if (SubAirOrSurface)
            {
                if (targetFleet[i].kind == (int) CST.FP.CV)
                {
                    hitList.Add(i);
                    hitList.Add(i);
                    hitList.Add(i);
                    hitList.Add(i);
                    hitList.Add(i);
                    if (sneakSubAttack && targetFleet[i].health < targetFleet[i].maxHealth)  //Can't help shoot carrier when bombing
                    {
                        hitList.Add(i);
                        hitList.Add(i);
                        hitList.Add(i);
                    }
                }
                else if (targetFleet[i].kind == (int) CST.FP.CA)
                {
                    hitList.Add(i);
                    hitList.Add(i);
                    hitList.Add(i);
                }
                else if (targetFleet[i].kind == (int) CST.FP.BB)
                {
                    hitList.Add(i);
                }
                else if (targetFleet[i].IsLandBranch() || targetFleet[i].IsAirBranch())  //added for transport shootouts
                {
                    hitList.Add(i);
                    hitList.Add(i);
                    hitList.Add(i);
                }
            }
            else
            {
                if (targetFleet[i].kind == (int) CST.FP.CA)
                {
                    hitList.Add(i);
                }
                else if (targetFleet[i].kind == (int) CST.FP.BB)
                {
                    hitList.Add(i);
                    hitList.Add(i);
                }
                else if (targetFleet[i].kind == (int)CST.FP.BC)
                {
                    hitList.Add(i);
                    hitList.Add(i);
                }
            }
        }
        int hitKillValue = 99;
        if (inPort)
            hitKillValue = 99 + Game.M.portAttackHitBonus;

        // Each step picks a living ship, retrying up to 200 times before ending. A hit is 1 or 2
        // points; non-subs double below shipCrit1 and again below shipCrit2 on the same roll.
        // Damage falls only by the base 1 or 2, so critical hits cost nothing extra.
        while (damage > 0)
        {
            randomU = UnityEngine.Random.Range(0, hitList.Count);
            int failSafe = 0;
            while (targetFleet[hitList[randomU]].health == 0 && failSafe < 200)
            {
                randomU = UnityEngine.Random.Range(0, hitList.Count);
                failSafe++;
            }

            if (failSafe < 200)
            {
                bool transport = false;
                bool fighter = false;
                int tcost = 0;

                curHit = UnityEngine.Random.Range(1, 3);
                actualDamagePerHit = curHit;
                crit = UnityEngine.Random.Range(0, 100);
                if (!targetFleet[hitList[randomU]].IsSub())
                {
                    if (crit < Game.M.shipCrit1)
                    {
                        actualDamagePerHit *= 2;
                    }
                    if (crit < Game.M.shipCrit2)
                    {
                        actualDamagePerHit *= 2;
                    }
                }
                // A land or air unit carried at sea loses its full health and its TransportCost
                // comes off its country's transports; its loss is booked as that cost.
                if (targetFleet[hitList[randomU]].IsLandBranch())
                {
                    tcost = targetFleet[hitList[randomU]].TransportCost;
                    Game.M.country[targetFleet[hitList[randomU]].owner].transports -= tcost;
                    transport = true;
                    actualDamagePerHit = targetFleet[hitList[randomU]].health;
                }
                else if (targetFleet[hitList[randomU]].IsAirBranch())
                {
                    tcost = targetFleet[hitList[randomU]].TransportCost;
                    Game.M.country[targetFleet[hitList[randomU]].owner].transports -= tcost;
                    fighter = true;
                    actualDamagePerHit = targetFleet[hitList[randomU]].health;
                }
                else if (UnityEngine.Random.Range(0, hitKillValue) <= targetFleet[hitList[randomU]].eDefense)
                {
                    actualDamagePerHit = actualDamagePerHit/2;
                    if (UnityEngine.Random.Range(0, 100) > targetFleet[hitList[randomU]].experience)
                        targetFleet[hitList[randomU]].Suppress(actualDamagePerHit * Game.M.suppressionGain);
                }
                targetFleet[hitList[randomU]].ApplyDamage(actualDamagePerHit);

                if (actualDamagePerHit > 0)
                {
                    hits[hitList[randomU]] += actualDamagePerHit;

                    if (tcost > 0)
                    {
                        Game.M.country[targetFleet[hitList[randomU]].owner].gameStats.NavalLoss(tcost);
                        if (transport)
                            Game.M.country[targetFleet[hitList[randomU]].owner].gameStats.LandLoss(actualDamagePerHit);
                        if (fighter)
                            Game.M.country[targetFleet[hitList[randomU]].owner].gameStats.AirLoss(actualDamagePerHit);
                        retLoss += tcost;
                    }
                    else
                    {
                        Game.M.country[targetFleet[hitList[randomU]].owner].gameStats.NavalLoss(actualDamagePerHit);
                        retLoss += actualDamagePerHit;
                    }
                }
                damage -= curHit;
            }
            else
                damage = 0;
        }

        // Ships at zero health after a hit are sunk, or in port bottomed at health 1 with a
        // killToCasualty percent chance; sinks go to ANavalSinks when the defenders were hit and
        // to DNavalSinks when the attackers were.
        bool anyHit = false;
        for (int i = 0; i < hits.Length; i++)
        {
            if (hits[i] > 0)
            {
                anyHit = true;
                if (targetFleet[i].health == 0)
                {
                    if (inPort && UnityEngine.Random.Range(0, 100) < killToCasualty)
                    {
                        ReportManager.CombatLogAddText("  " + targetFleet[i].name + ": <color=red>BOTTOMED</color>");
                        targetFleet[i].health = 1;
                    }
                    else
                    {
                        ReportManager.CombatLogAddText("  " + targetFleet[i].name + ": <color=red>SUNK!</color>");
                        if (IsAttackerTakingDamage)
                            DNavalSinks++;
                        else
                            ANavalSinks++;
                    }

                }
                else
                    ReportManager.CombatLogAddText("  " + targetFleet[i].name + ": <b>" + damageColor[hits[i] - 1] + hits[i] + "</color></b>");
            }
        }
        if (!anyHit)
            ReportManager.CombatLogAddText("  No damaging hits were scored on enemy fleet");
        
        ReportManager.CombatLogAddText("\n");
        return retLoss;
    }
    
    private int
    AAFire(int AA)
    {
        // Each anti-air point hits with an AAhit percent chance, so 10 points at 30 percent give
        // about 3 hits.
        int retLoss = 0;
        for (int i = 0; i < AA; i++)
        {
            if (UnityEngine.Random.Range(0, 100) < Game.M.AAhit)
                retLoss++;
        }
        return retLoss;
    }
    
    //This reports in global of destroyed entity for both land and naval.
    private void
    GlobalReportOfDestroyedUnits(Unit unit)
    {
        // Only at zero health: naval units are reported SUNK and all others DESTROYED.
        if (unit.health == 0)
        {
            if(!unit.IsNavalBranch())
                ReportManager.GlobalAdd(Game.M.country[unit.owner].name + "'s " + unit.name + " was DESTROYED");
            if(unit.IsNavalBranch())
                ReportManager.GlobalAdd(Game.M.country[unit.owner].name + "'s " + unit.name + " was SUNK");
        }
    }

    /// <summary>
    /// Turns a fractional strength into hits: the fraction is the chance of one more point, then
    /// each point survives a quarter of the time. Example: 3.4 becomes 4 with a 40 percent chance,
    /// then keeps about one of its points.
    /// </summary>
    public int
    SurfaceAndSubDamageModifier(float strength)
    {
        if (UnityEngine.Random.Range(0f, 1f) < (strength - Math.Truncate(strength)))
            strength += 1f;
        int realDmg = (int)strength;
        for (int i = 0; i < (int)strength; i++)
        {
            if(UnityEngine.Random.Range(0f, 1f) > 0.25f)
                    realDmg--;
        }
        
        return realDmg;
    }

    /// <summary>
    /// Same as SurfaceAndSubDamageModifier, but each point survives half the time, so 4 gives about
    /// 2 merchant hits.
    /// </summary>
    public int
    SubConvoyAttackDamageModifier(float strength)
    {
        if (UnityEngine.Random.Range(0f, 1f) < (strength - Math.Truncate(strength)))
            strength += 1f;
        int realDmg = (int)strength;
        for (int i = 0; i < (int)strength; i++)
        {
            if(UnityEngine.Random.Range(0f, 1f) > 0.5f)
                    realDmg--;
        }

        return realDmg;
    }

    /// <summary>
    /// Resets the per-combat counters; the A and D total counters, LandAttackerDamage and
    /// EffDamageForScrolling are left as they are.
    /// </summary>
    public void ClearVariables()
    {
        AAirDamage = 0;
        DAirDamage = 0;
        ALandDamage  = 0;
        DLandDamage = 0;
        ANavalDamage = 0;
        DNavalDamage = 0;
    ANavalSinks = 0;
    DNavalSinks = 0;
    AMissionDamage = 0;
    DMissionDamage = 0;
    TotalEscortsInDefense = 0;
    Interdiction = 0;
    }

    /// <summary>
    /// Per-combat counters: A counts what the attacking side inflicted and D what the defending
    /// side inflicted, so AAirDamage is the defender's air losses and ANavalSinks the defender's
    /// ships sunk. Most combat methods add to them, so they hold totals since the last
    /// ClearVariables.
    /// </summary>
    public static int AAirDamage = 0;
    public static int DAirDamage = 0;
    public static int ALandDamage = 0;
    public static int DLandDamage = 0;
    public static int ANavalDamage = 0;
    public static int DNavalDamage = 0;
    public static int ANavalSinks = 0;
    public static int DNavalSinks = 0;
    /// <summary>
    /// Filled by EscortDamageVsSub through a ref argument during a sub raid on a convoy.
    /// </summary>
    public static int TotalEscortsInDefense = 0;
    /// <summary>
    /// Strike value of the last air attack on a land unit or airfield.
    /// </summary>
    public static int Interdiction = 0;
}
