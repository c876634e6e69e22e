/*
 * Holds the state of one map unit and derives everything else from it on demand, so every getter
 * reflects the current values. Base statistics come from Game.M.kind.Specs for the owner and kind,
 * plus Research bonuses for techField and techLevel. Combat strengths scale those statistics by
 * health, suppression and experience. Turn handling runs through Reset, which restores movement
 * and clears the per-turn flags; the move, attack and oil methods then spend moveLeft and the
 * owner country's OPSaved. Repair, upgrade, garrison and disband change the owner country's
 * manpower, PPSaved and logisticsUsed, and the state flags all live in the flags bitfield.
 */
using UnityEngine;
using System;

[Serializable]
public class Unit
{
    /// <summary>
    /// Five markup prefixes indexed by a 0..1 fraction times 4, as in HealthName and
    /// SuppressionNameColor. For example, health 6 of 10 gives 0.6 * 4 = 2.4, which truncates to
    /// entry 2, and a full value lands on entry 4.
    /// </summary>
    private static string[] display = { "<color=#F2554AFF>", "<color=#E48C6DFF>", "<color=#E4AB6DFF>", "<color=#E2BA1CFF>", "<color=#1CE270FF>" };

    public const Int32 SubGroupImage = 16;
    public const Int32 FleetMarkerImage = 17;
    public const Int32 FleetMarkerNightImage = 18;
    public const Int32 LandDL1Image = 19;
    public const Int32 AirDL1Image = 20;
    public const Int32 LandDL1ProdImage = 32;
    public const Int32 AirDL1ProdImage = 33;

    // Construction kinds (index of Kind.constructionName, 11 support types 0..10): 1 landing craft
    // (AI.Production), 2 oiler (SpecialOperations tanker), 3 supply truck (AI), 6 coastal defense,
    // 7 airfield, 8 AA (GameMenu deploy); the rest fill 0, 4, 5, 9, 10 in GameCycle's order.
    public enum ConstructionKind { Transport = 0, Amphibious = 1, Tanker = 2, Lorry = 3, AirTransport = 4, Shipyard = 5, MerchantMarine = 9, Escort = 10 }

    /// <summary>
    /// Index into Game.M.country and Game.M.general. Most costs and stockpile changes here are
    /// charged to this country.
    /// </summary>
    public Int32 owner;

    /// <summary>
    /// 0 is read as a naval bombing mission and 1 as a land bombing mission, so new units start on
    /// land bombing.
    /// </summary>
    public Int32 mission = 1;

    /// <summary>
    /// Move target together with an order code in g. The gather checks below read g as 1 (garrison
    /// move), 2 (land move), 102 (transport), 103 (invasion) or 106 (beachhead).
    /// </summary>
    public Hex.MapXY gather = Hex.Null;

    public String name;
    public Int32 kind;

    /// <summary>
    /// Operation points left this turn. Reset refills it, and the Use and Move methods spend it.
    /// </summary>
    public Int32 moveLeft;
    public Int32 health;
    public Int32 experience;
    public Int32 generalID;
    public Int32 entrechLevel;
    public Int32 supplies;
    public Int32 suppression;
    public Int32 specialty;

    /// <summary>
    /// One flag with two readings: IsSupportMode and IsHoldMode both return it. Switching support
    /// or mission mode therefore also changes the hold or defend reading, and the reverse.
    /// </summary>
    public Boolean mode;
    /// <summary>
    /// Cleared by ReplacementOff. MayUpgrade refuses while this is false.
    /// </summary>
    public Boolean ReplacementLevel = true;
    public Boolean Priority;

    /// <summary>
    /// MayDeploy allows deployment only once this reaches zero or below.
    /// </summary>
    public Int32 buildQueueTime;

    public Int32 maxHealth;

    private const string lowHealth = "Low";
    private const string halfHealth = "Half";
    private const string fullHealth = "Full";

    /// <summary>
    /// eSurface and eAntiSub multiply by NavalHitChance. The land and air strength properties write
    /// 0.06 as a literal instead.
    /// </summary>
    public const float LandHitChance = 0.06f;
    public const float NavalHitChance = 0.25f;
    public const float SubConvoyAttackHitChance = 0.5f;
    public const float AirHitChance = 0.06f;

    public Int32 techField;
    /// <summary>
    /// Counted in years after Game.M.gameStartDate, which is how TechName and TechYear turn it into
    /// a year.
    /// </summary>
    public Int32 techLevel;

    /// <summary>
    /// Each Flag constant is an index into Game.M.flagBit. The On methods OR in that mask, the Off
    /// methods clear it, and the Is and Has methods test it.
    /// </summary>
    public UInt32 flags;
    private const Int32 FlagUsedSpecialSupply           = 1;
    private const Int32 FlagAirOverrun                  = 2;
    private const Int32 FlagDestroyUnitToForcepool      = 3;
    private const Int32 FlagDestroyUnitFromGame         = 4;
    private const Int32 FlagInterdicted                 = 5;
    private const Int32 FlagMoved                       = 6;
    private const Int32 FlagGarrison                    = 7;
    private const Int32 FlagPartisan                    = 8;
    private const Int32 FlagTeleport                    = 9;
    private const Int32 FlagTakenDamageFromAirOrCV      = 10;
    private const Int32 FlagRepairedThisTurn            = 11;
    private const Int32 FlagMayBeRepaired               = 12;

    public Unit()
    {
    }

    public Int32 Controller
    {
        // A neutral country controls its own units; otherwise the owner country's Controller value
        // is returned.
        get { return Game.M.country[owner].IsNeutral() ? owner : Game.M.country[owner].Controller; }
    }

    public String name12
    {
        get { return Utility.String("<size=12>", name, "</size>"); }
    }

    public String nameWithCountry
    {
        get { return Utility.String(Game.M.country[owner].nameInitials, " ", name); }
    }

    /// <summary>
    /// A health of -1 marks a construction entry, which IsConstructionBranch tests the same way.
    /// </summary>
    public Boolean KindIsConstruction
    {
        get { return health == -1; }
    }

    public String SizeName
    {
        get { return Game.M.kind.SizeWordName[Game.M.kind.Size[kind]]; }
    }

    /// <summary>
    /// Garrisoned units use image 2. Kinds 1 through 4 use 3 if they burn oil and 5 if not. Every
    /// other kind uses kind + 1, so kind 0 maps to 1.
    /// </summary>
    public Int32 SetImage()
    {
        if (IsGarrisonStatus())
            return 2;
        else if (kind > 0 && kind <= 4)
        {
            if (oilUse > 0)
                return 3;
            else
                return 5;
        }
        else
            return kind + 1;
    }

    public String MoveLeftString
    {
        get { return moveLeft.ToString(); }
    }

    public void MoveLeft0()
    {
        moveLeft = 0;
        MovedOn();
    }

    /// <summary>
    /// Unlike Use1OP, this does no floor at zero and marks the unit as moved even when points
    /// remain.
    /// </summary>
    public void UseMove(Int32 moveUsed)
    {
        moveLeft -= moveUsed;
        MovedOn();
    }

    /// <summary>
    /// Clamps at zero, and sets the moved flag only once the points run out, so a unit that still
    /// has points can keep entrenching.
    /// </summary>
    public void Use1OP()
    {
        moveLeft = Math.Max(moveLeft - 1, 0);
        if (moveLeft == 0)
            MovedOn();
    }

    public void Use2OP()
    {
        moveLeft = Math.Max(moveLeft - 2, 0);
        if (moveLeft == 0)
            MovedOn();
    }

    public void UseAllOP()
    {
        moveLeft = 0;
        MovedOn();
    }

    /// <summary>
    /// Resets the remaining points to half the full move, with integer halving (move 5 gives 2),
    /// and leaves the moved flag alone.
    /// </summary>
    public void UseInvasionOP()
    {
        moveLeft = move / 2;
    }

    public float HealthFraction
    {
        get { return (float)health / (float)maxHealth; }
    }

    public Int32 HealthRepairScore
    {
        // Strength in thousandths, with integer division. For example, 7 of 10 gives 700.
        get { return health * 1000 / maxHealth; }
    }

    /// <summary>
    /// Rolls once per strength point with a 10% chance each, and returns how many points are lost
    /// without applying them. With health 10 the expected loss is about 1.
    /// </summary>
    public Int32 HealthEscapeSurrounded()
    {
        Int32 destroyed = 0;
        for (Int32 i = 0; i < health; i++)
        {
            if (UnityEngine.Random.Range(0,100) < 10)
                destroyed++;
        }
        return destroyed;
    }

    /// <summary>
    /// Same roll as HealthEscapeSurrounded, but at 90% per point, so health 10 is expected to lose
    /// about 9. Nothing is applied here either.
    /// </summary>
    public Int32 HealthEscapeSupplySourceShatter()
    {
        Int32 destroyed = 0;
        for (Int32 i = 0; i < health; i++)
        {
            if (UnityEngine.Random.Range(0, 100) < 90)
                destroyed++;
        }
        return destroyed;
    }

    public String HealthName()
    {
        return Utility.String(display[(Int32)(HealthFraction * 4.0f)], health.ToString(), "</color> /<size=12> ", GUIX.LimeColor(maxHealth), "</size>");
    }

    public String CVAirHealthColor
    {
        get { return Utility.String("<size=12>", GUIX.AquaColor(generalID), "</size>"); }
    }

    /// <summary>
    /// For carriers, generalID is shown after the strength as the naval air count.
    /// </summary>
    public String HealthNameWithMax()
    {
        String naval = String.Empty;
        if (IsCarrier())
            naval = Utility.String("   ", GUIX.AquaColor(generalID));
        return Utility.String(display[(Int32)(HealthFraction * 4.0f)], health.ToString(), "</color>/", maxHealth.ToString(), naval);
    }

    public String HealthNameWithMaxTooltip()
    {
        String naval = String.Empty;
        if (IsCarrier())
            naval = Utility.String("  Naval Air: ", generalID.ToString());
        return Utility.String(health.ToString(), " of ", maxHealth.ToString(), naval);
    }

    public float ExperienceFraction
    {
        // The EL specialty adds a flat 10 points. For example, experience 40 reads as 0.5 with EL
        // and 0.4 without.
        get { return SpecialtyIsEL ? (10 + experience) * 0.01f : experience * 0.01f; }
    }

    public String ExperienceName
    {
        get { return SpecialtyIsEL ? (10 + experience) + "%" : experience + "%"; }
    }

    public void CreateMaxCVAir()
    {
        // On carriers generalID holds naval air strength, capped at twice maxHealth here and in
        // RepairHealth. The General properties instead use the same field as an index into
        // Game.M.general.
        generalID = maxHealth * 2;
    }

    public float CVAirFraction
    {
        get { return (float)generalID / (float)(maxHealth * 2); }
    }

    public float EntrenchmentCombatModifierFraction
    {
        // Lower means less combat damage taken. For example, level 2 with entrechBonus 10 gives 1
        // - 20/100 = 0.8.
        get { return 1.0f - entrechLevel * Game.M.entrechBonus / 100.0f; }
    }

    /// <summary>
    /// Gains one level only if the unit has not moved this turn, up to Game.M.maxEntrech.
    /// </summary>
    public void Entrench()
    {
        if (!HasMoved() && entrechLevel < Game.M.maxEntrech)
            entrechLevel++;
    }

    public void Unentrench()
    {
        entrechLevel = 0;
    }

    /// <summary>
    /// These reads index Game.M.general[owner] by generalID, so they depend on that field holding a
    /// general index rather than the carrier air count.
    /// </summary>
    public Int32 GeneralCombat
    {
        get { return Game.M.general[owner][generalID].combat; }
    }

    public Int32 GeneralMobility
    {
        get { return Game.M.general[owner][generalID].mobility; }
    }

    public Int32 GeneralTenacity
    {
        get { return Game.M.general[owner][generalID].tenacity; }
    }

    public String GeneralName
    {
        get { return Game.M.general[owner][generalID].name; }
    }

    public String GeneralName2Line
    {
        get { return Game.M.general[owner][generalID].Text2Line(); }
    }

    public Int32 TransportCost
    {
        get { return health; }
    }

    public Int32 AmphibCost
    {
        // Oil-using attackers cost double to land. For example, health 6 costs 12 instead of 6.
        get { return IsOilUsingUnitAttacker ? health * 2 : health; }
    }

    /// <summary>
    /// Compares current health against the owner's AvailableTransports, so damaged units need less
    /// lift.
    /// </summary>
    public Boolean MayTransport
    {
        get { return TransportCost <= Game.M.country[owner].AvailableTransports; }
    }

    /// <summary>
    /// Sets supplies to the standard maximum rather than adding to it. Submarines get 2 more, and 3
    /// beyond that with the LRSub field, for a total of max + 5.
    /// </summary>
    public void GiveUnitSupplies()
    {
        supplies = Game.M.maxUnitSupplyLevel;
        if (IsSub())
        {
            supplies += 2;
            if (techField == Research.LRSub)
                supplies += 3;
        }
    }

    public float SuppressionFraction
    {
        // Remaining effectiveness. For example, suppression 20 gives 0.8. A negative suppression
        // yields more than 1.
        get { return (100.0f - suppression) * 0.01f; }
    }

    public String SuppressionName
    {
        get { return (100 - suppression) + "%"; }
    }

    public String SuppressionNameColor
    {
        get { return Utility.String(display[(Int32)(SuppressionFraction * 4.0f)], (100 - suppression).ToString(), "</color>%"); }
    }

    public Int32 LogisticsCost
    {
        // Full cost is maxHealth times the kind's per-point cost. A garrisoned unit subtracts one
        // per-point cost divided by garrisonLogisticsSaved, with integer division: maxHealth 10,
        // cost 3 and saved 2 give 30 - 1 = 29.
        get { return IsGarrisonStatus() ? maxHealth  * Game.M.kind.LogisticsCost[kind] - (Game.M.kind.LogisticsCost[kind] / Game.M.garrisonLogisticsSaved) : maxHealth * Game.M.kind.LogisticsCost[kind]; }
    }

    public Boolean HasSpecialty
    {
        get { return specialty > 0; }
    }

    public Boolean SpecialtyIsTD
    {
        get { return specialty == 1; }
    }

    public Boolean SpecialtyIsEN
    {
        get { return specialty == 2; }
    }

    public Boolean SpecialtyIsEL
    {
        get { return specialty == 3; }
    }

    public Boolean SpecialtyIsHA
    {
        get { return specialty == 4; }
    }

    public Boolean SpecialtyIsSF
    {
        get { return specialty == 5; }
    }

    public Boolean SpecialtyIsWG
    {
        get { return specialty == 6; }
    }

    public Boolean CanSpecialize
    {
        get { return specialty == 0 && Game.M.country[owner].specialty.HasEnoughForAddon(); }
    }

    /// <summary>
    /// Reads mission 0 as naval; the land check below reads 1.
    /// </summary>
    public Boolean IsBombNavalMission
    {
        get { return mission == 0; }
    }

    public Boolean IsBombLandMission
    {
        get { return mission == 1; }
    }

    public void SetGatherNull()
    {
        gather = Hex.Null;
    }

    /// <summary>
    /// Clears the target coordinates but keeps order code 106, which HasBeachheadGatherOrder looks
    /// for.
    /// </summary>
    public void SetOnTheBeachG()
    {
        gather = Hex.Null;
        gather.g = 106;
    }

    public Boolean GatherIsFriendlyControl()
    {
        return (Game.M.map[gather.x, gather.y].IsFriendlyControl(owner));
    }

    public Boolean HasLandGatherMoveOrder()
    {
        return (gather.g == 2);
    }

    public Boolean HasBeachheadGatherOrder()
    {
        return (gather.g == 106);
    }

    public Boolean HasLandGarrisonMoveOrder()
    {
        return (gather.g == 1);
    }

    public Boolean HasTransportOrInvasionOrder()
    {
        return (gather.g == 102 || gather.g == 103);
    }

    public Boolean HasInvasionOrder()
    {
        return (gather.g == 103);
    }

    public Boolean HasTransportOrder()
    {
        return (gather.g == 102);
    }

    public Int32 MissionImage
    {
        get { return mission + 1; }
    }

    public Boolean IsSupportMode
    {
        get { return mode; }
    }

    public void SupportModeOn()
    {
        mode = true;
    }

    public void MissionModeOn()
    {
        mode = false;
    }

    public Boolean IsHoldMode
    {
        get { return mode; }
    }

    public void DefendModeOn()
    {
        mode = false;
    }

    public void HoldModeOn()
    {
        mode = true;
    }

    public Boolean IsReplacementOn
    {
        get { return ReplacementLevel; }
    }

    public void ReplacementOn()
    {
        ReplacementLevel = true;
    }

    public void ReplacementOff()
    {
        ReplacementLevel = false;
    }

    public Boolean IsPriorityOn
    {
        get { return Priority; }
    }

    public void PriorityOn()
    {
        Priority = true;
    }

    public void PriorityOff()
    {
        Priority = false;
    }

    /// <summary>
    /// True when the remaining build time is zero or below.
    /// </summary>
    public Boolean MayDeploy()
    {
        return (buildQueueTime < 1);
    }

    public void VerifyMaxHealth()
    {
        // Specs column 0 is the kind's full strength for this owner.
        maxHealth = Game.M.kind.Specs(owner, kind, 0);
    }

    public Int32 move
    {
        // Specs column 13 plus the research OP bonus. Reset and UseInvasionOP read this to refill
        // moveLeft.
        get { return Game.M.kind.Specs(owner, kind, 13) + Research.ModifierBonusOP(techField, techLevel); }
    }

    public Int32 moveAir
    {
        // Reports the full move only while any points remain, and 0 once they are spent.
        get { return moveLeft > 0 ? Game.M.kind.Specs(owner, kind, 13) + Research.ModifierBonusOP(techField, techLevel) : 0; }
    }

    public Int32 range
    {
        get { return Game.M.kind.Specs(owner, kind, 14) + Research.ModifierBonusRange(techField, techLevel); }
    }

    public Int32 moveAirFull
    {
        // Full move times the remaining points; for example, move 4 with 3 points left gives 12.
        get { return move * moveLeft; }
    }

    /// <summary>
    /// Private readers of Specs columns: 1 infantry weapons, 2 anti-tank, 3 artillery, 4 tanks, 5
    /// air-to-air, 6 tactical, 7 strategic, 8 naval air, 9 surface, 10 anti-sub and 11 anti-air.
    /// </summary>
    Int32 infWeapons
    {
        get { return Game.M.kind.Specs(owner, kind, 1); }
    }

    Int32 antiTank
    {
        get { return Game.M.kind.Specs(owner, kind, 2); }
    }

    Int32 artillery
    {
        get { return Game.M.kind.Specs(owner, kind, 3); }
    }

    Int32 tanks
    {
        get { return Game.M.kind.Specs(owner, kind, 4); }
    }

    Int32 airToAir
    {
        get { return Game.M.kind.Specs(owner, kind, 5); }
    }

    Int32 tactical
    {
        get { return Game.M.kind.Specs(owner, kind, 6); }
    }

    Int32 strategicB
    {
        get { return Game.M.kind.Specs(owner, kind, 7); }
    }

    Int32 Surface
    {
        get { return Game.M.kind.Specs(owner, kind, 9); }
    }

    Int32 NavalAir
    {
        get { return Game.M.kind.Specs(owner, kind, 8); }
    }

    Int32 antiAir
    {
        get { return Game.M.kind.Specs(owner, kind, 11); }
    }

    Int32 antiSub
    {
        get { return Game.M.kind.Specs(owner, kind, 10); }
    }

    Int32 unitSize
    {
        get { return Game.M.kind.Size[kind]; }
    }

    public Int32 defense
    {
        get { return Game.M.kind.Specs(owner, kind, 12); }
    }

    public Int32 oilUse
    {
        get { return Game.M.kind.Specs(owner, kind, 17); }
    }

    public float oilSupplyUseMultiple
    {
        // Each oil point adds 20% to supply use. For example, oilUse 5 gives 1.0, which doubles
        // SupplyUse.
        get { return Game.M.kind.Specs(owner, kind, 17) * 0.2f; }
    }

    public Boolean OutOfOilMover
    {
        // True only when the country has no saved oil points and the unit both depends on oil and
        // counts as an oil-using attacker.
        get { return (Game.M.country[owner].OPSaved < 1 && IsOilDependent() && IsOilUsingUnitAttacker); }
    }

    public Boolean OutOfOilMoverAir
    {
        // Air check that compares the saved oil against the unit's full oilUse rather than against
        // 1.
        get { return (Game.M.country[owner].OPSaved < oilUse); }
    }

    /// <summary>
    /// Health scaled by 1 + oilSupplyUseMultiple, then truncated. For example, health 10 and oilUse
    /// 5 give 20. A garrisoned unit first drops health / garrisonLogisticsSaved points, so with
    /// saved 2 it gives (10 - 5) * 2 = 10.
    /// </summary>
    public Int32 SupplyUse()
    {
        if (IsGarrisonStatus())
            return (Int32)((health - (health / Game.M.garrisonLogisticsSaved)) * (1.0f + oilSupplyUseMultiple));
        else
            return (Int32)(health * (1.0f + oilSupplyUseMultiple));
    }

    public Int32 LorryUse
    {
        // Ceiling of health over ten: 25 gives 3, 20 gives 2 and 0 gives 0.
        get { return health % 10 > 0 ? health / 10 + 1 : health / 10; }
    }

    public Int32 branch
    {
        get { return Game.M.kind.Branch[kind]; }
    }

    /// <summary>
    /// Cost of one strength point. It takes Specs column 16 per point of maxHealth, raises it
    /// techUpgradeCost percent per tech level, and scales it by the kind's repair modifier. For
    /// example, with cost 100, maxHealth 10, techLevel 2, techUpgradeCost 10 and modifier 1 the
    /// result is 10 * 1.2 = 12.
    /// </summary>
    public float repairCostPerStrength
    {
        get
        {
            return Game.M.kind.RepairModifier(kind) * (((float)Game.M.kind.Specs(owner, kind, 16) / (float)maxHealth) * (1.0f + (techLevel * Game.M.techUpgradeCost / 100.0f)));
        }
    }

    /// <summary>
    /// Column 16 scaled by the health fraction, then by 0.01.
    /// </summary>
    public float mainCostPP
    {
        get { return HealthFraction * Game.M.kind.Specs(owner, kind, 16) * 0.01f; }
    }

    /// <summary>
    /// Each strength reads as 0.06 * suppression fraction * health * experience fraction * (stat +
    /// research bonus). For example, suppression 20, health 10, experience 50 and stat 5 give 0.06
    /// * 0.8 * 10 * 0.5 * 5 = 1.2.
    /// </summary>
    public float eInfWeapons
    {
        get { return 0.06f * SuppressionFraction * health * ExperienceFraction * (infWeapons + Research.ModifierBonus(techField, techLevel, 0)); }
    }

    public float eAntiTank
    {
        // The TD specialty adds 2 to the anti-tank stat before scaling.
        get { return SpecialtyIsTD ? 0.06f * SuppressionFraction * health * ExperienceFraction * (antiTank + 2 + Research.ModifierBonus(techField, techLevel, 1)) : 0.06f * SuppressionFraction * health * ExperienceFraction * (antiTank + Research.ModifierBonus(techField, techLevel, 1)); }
    }

    public float eArtillery
    {
        get { return 0.06f * SuppressionFraction * health * ExperienceFraction * (artillery + Research.ModifierBonus(techField, techLevel, 2)); }
    }

    public float eTanks
    {
        get { return 0.06f * SuppressionFraction * health * ExperienceFraction * (tanks + Research.ModifierBonus(techField, techLevel, 3)); }
    }

    public float eAirToAir
    {
        get { return 0.06f * SuppressionFraction * health * ExperienceFraction * (airToAir + Research.ModifierBonus(techField, techLevel, 4)); }
    }

    public float eGroundBombing
    {
        get { return 0.06f * SuppressionFraction * health * ExperienceFraction * (tactical + Research.ModifierBonus(techField, techLevel, 5)); }
    }

    public float eStrategic
    {
        get { return 0.06f * SuppressionFraction * health * ExperienceFraction * (strategicB + Research.ModifierBonus(techField, techLevel, 6)); }
    }

    public float eNavalAir
    {
        get { return 0.06f * SuppressionFraction * health * ExperienceFraction * (NavalAir + Research.ModifierBonus(techField, techLevel, 7)); }
    }

    /// <summary>
    /// Naval strengths use the 0.25 naval hit chance in place of 0.06.
    /// </summary>
    public float eSurface
    {
        get { return NavalHitChance * SuppressionFraction * health * ExperienceFraction * (Surface + Research.ModifierBonus(techField, techLevel, 8)); }
    }

    public float eAntiSub
    {
        get { return NavalHitChance * SuppressionFraction * health * ExperienceFraction * (antiSub + Research.ModifierBonus(techField, techLevel, 9)); }
    }

    public float eAntiAir
    {
        // Returns the raw Specs column 11 value, with no health, suppression, experience or
        // research scaling.
        get { return antiAir; }
    }

    /// <summary>
    /// The n variants scale by generalID, the carrier air count, instead of health.
    /// </summary>
    public float nAirToAir
    {
        get { return 0.06f * SuppressionFraction * generalID * ExperienceFraction * (airToAir + Research.ModifierBonus(techField, techLevel, 4)); }
    }

    public float nTactical
    {
        get { return 0.06f * SuppressionFraction * generalID * ExperienceFraction * (tactical + Research.ModifierBonus(techField, techLevel, 5)); }
    }

    public float nStrategic
    {
        get { return 0.06f * SuppressionFraction * generalID * ExperienceFraction * (strategicB + Research.ModifierBonus(techField, techLevel, 6)); }
    }

    public float nNavalAir
    {
        get { return 0.06f * SuppressionFraction * generalID * ExperienceFraction * (NavalAir + Research.ModifierBonus(techField, techLevel, 7)); }
    }

    /// <summary>
    /// Attack counts anti-tank at half. A garrisoned unit then keeps only garrisonAttackPenalty
    /// percent of the total.
    /// </summary>
    public float eGroundA
    {
        get { return IsGarrisonStatus() ? (Game.M.garrisonAttackPenalty * (eInfWeapons + eArtillery + eTanks + (eAntiTank * 0.5f))) * 0.01f : eInfWeapons + eArtillery + eTanks + (eAntiTank * 0.5f); }
    }

    public float eGroundD
    {
        get { return eInfWeapons + eArtillery + eTanks + eAntiTank; }
    }

    /// <summary>
    /// Rugged terrain also halves tanks. The defense version below keeps anti-tank at full weight.
    /// </summary>
    public float eRuggedA
    {
        get { return IsGarrisonStatus() ? (Game.M.garrisonAttackPenalty * (eInfWeapons + eArtillery + (eTanks * 0.5f) + (eAntiTank * 0.5f))) * 0.01f : eInfWeapons + eArtillery + (eTanks * 0.5f) + (eAntiTank * 0.5f); }
    }

    public float eRuggedD
    {
        get { return eInfWeapons + eArtillery + (eTanks * 0.5f) + eAntiTank; }
    }

    /// <summary>
    /// Blend used where attack and defense are averaged: everything at full weight except anti-tank
    /// at three quarters.
    /// </summary>
    public float eAverageAD
    {
        get { return eInfWeapons + eArtillery + eTanks + (eAntiTank * 0.75f); }
    }

    public float eDefense
    {
        // Adds the research bonus for column 12 times experience times 0.1 to the base defense.
        get { return defense + (Research.ModifierBonus(techField, techLevel, 12) * experience * 0.1f); }
    }

    public Boolean IsOilUsingUnitAttacker
    {
        // Tank-heavy kinds, where tanks exceed anti-tank and are above zero, and every air kind
        // count as oil-using attackers. This gates oil checks in CanAttack and UseOilToAttack.
        get { return (tanks > 0 && tanks > antiTank) || IsAirBranch(); }
    }

    /// <summary>
    /// HQs never garrison. Otherwise the unit matches when the Strategy check for this hex agrees
    /// with the kind's garrison type: land, attack or defense.
    /// </summary>
    public Boolean AtGarrisonOrder(Int32 x, Int32 y)
    {
        if (IsHQ())
            return false;
        if (Strategy.IsG_GarrisonInPlace(x, y) && IsG_Garrison)
            return true;
        if (Strategy.IsA_GarrisonInPlace(x, y) && IsA_Garrison)
            return true;
        if (Strategy.IsD_GarrisonInPlace(x, y) && IsD_Garrison)
            return true;
        return false;
    }

    public Boolean IsG_Garrison
    {
        get { return Game.M.kind.GarrisonType[kind] == (Int32)GarrisonType.Land; }
    }

    public Boolean IsGD_Garrison
    {
        get { return Game.M.kind.GarrisonType[kind] == (Int32)GarrisonType.Both; }
    }

    public Boolean IsA_Garrison
    {
        get { return Game.M.kind.GarrisonType[kind] == (Int32)GarrisonType.Attack; }
    }

    public Boolean IsD_Garrison
    {
        get { return Game.M.kind.GarrisonType[kind] == (Int32)GarrisonType.Defense; }
    }

    public Boolean IsHQ_Garrison
    {
        get { return Game.M.kind.GarrisonType[kind] == (Int32)GarrisonType.HQ; }
    }

    /// <summary>
    /// The research bonus is looked up one index below the Specs column, as the combat properties
    /// do for columns 1 through 10.
    /// </summary>
    public Int32 SpecsWithTech(Int32 whichStat)
    {
        return Game.M.kind.Specs(owner, kind, whichStat) + Research.ModifierBonus(techField, techLevel, whichStat - 1);
    }

    /// <summary>
    /// Call at turn start. Supplies above half restore full move.
    /// </summary>
    public void Reset()
    {
        if (supplies > Game.M.halfUnitSupplyLevel)
        {
            moveLeft = move;
            if (IsInterdictOn())
                moveLeft -= (moveLeft / Game.M.interdictionMoveLoss);
            if (IsGarrisonStatus())
                moveLeft = Math.Max(1, moveLeft / 2);
        }
        else
            moveLeft = move / 2;

        // Clears only the per-turn flags. Interdiction, garrison, teleport, partisan and the
        // destroy flags survive Reset.
        MovedOff();
        RepairedOff();
        NoRepairedOff();
        AirDamageOff();
        UsedSpecialSupplyOff();
    }

    public void DisbandForProduction(Boolean sendMessage)
    {
        Int32 prod = 0;
        // A garrisoned unit first gives back the production credit that GarrisonOn granted,
        // computed with the same formula.
        if (IsGarrisonStatus())
            prod = -((Int32)(repairCostPerStrength * health * Game.M.garrisonLorryMultiple)) / 100;
        // Refunds half the column 16 cost scaled by remaining health. For example, cost 100 at 5
        // of 10 health yields 25.
        prod += (Int32)(Game.M.kind.Specs(owner, kind, 16) * HealthFraction * 0.5f);
        // The full current health returns to manpower, and the unit is only flagged for the force
        // pool here.
        Game.M.country[owner].manpower += health;
        Game.M.country[owner].PPSaved += prod;
        DestroyToForcePoolOn();
        if (sendMessage)
            MessageManager.SendGUIMessage(name + " is disbanded...\n" + health + " manpower added to stockpile\n" + prod + " production added to stockpile\n" + LogisticsCost + " logistics returned");
    }

    public void ChangeName(String n)
    {
        name = n;
    }

    /// <summary>
    /// The branch checks are exclusive, so only one block runs. It makes one roll per configured
    /// gain, and each roll succeeds when the 0..99 draw exceeds experience. At experience 40 that
    /// is 59% per roll, and the total is capped at 99.
    /// </summary>
    public void IncExperience()
    {
        Int32 amount = 0;
        if (IsNavalBranch())
        {
            for (Int32 i = 0; i < Game.M.navalExperienceGain; i++)
            {
                if (UnityEngine.Random.Range(0, 100) > experience)
                    amount++;
            }
            experience = Math.Min(99, experience + amount);

            // After any gain, the country's naval training may rise by one, with a chance of 10
            // minus its square root in percent (training 16 gives 6%). Training stops at
            // trainingMax.
            if (amount > 0 && UnityEngine.Random.Range(0, 100) < 10.0 - Math.Sqrt(Game.M.country[owner].navalTraining) && Game.M.country[owner].navalTraining < Game.M.trainingMax)
                Game.M.country[owner].navalTraining++;
        }
        if (IsLandBranch())
        {
            for (Int32 i = 0; i < Game.M.landExperienceGain; i++)
            {
                if (UnityEngine.Random.Range(0, 100) > experience)
                    amount++;
            }
            experience = Math.Min(99, experience + amount);

            if (amount > 0 && UnityEngine.Random.Range(0, 100) < 10.0 - Math.Sqrt(Game.M.country[owner].landTraining) && Game.M.country[owner].landTraining < Game.M.trainingMax)
                Game.M.country[owner].landTraining++;
        }
        if (IsAirBranch())
        {
            for (Int32 i = 0; i < Game.M.airExperienceGain; i++)
            {
                if (UnityEngine.Random.Range(0, 100) > experience)
                    amount++;
            }
            experience = Math.Min(99, experience + amount);

            if (amount > 0 && UnityEngine.Random.Range(0, 100) < 10.0 - Math.Sqrt(Game.M.country[owner].airTraining) && Game.M.country[owner].airTraining < Game.M.trainingMax)
                Game.M.country[owner].airTraining++;
        }
    }

    public String KindName
    {
        get { return Game.M.kind.Name[kind]; }
    }

    public Int32 KindSize()
    {
        return Game.M.kind.Size[kind];
    }

    /// <summary>
    /// An HQ takes its size from the owner's hqSize instead of the kind table. With unit sizes
    /// hidden, the method returns a blank line.
    /// </summary>
    public String KindSizeName()
    {
        if (Options.ShowUnitSize)
        {
            if (IsHQ())
                return Game.M.kind.SizeName[Game.M.country[owner].hqSize];
            return Game.M.kind.SizeName[KindSize()];
        }
        return " \n";
    }

    public String HealthEstimateName()
    {
        // Thresholds: below 0.33 reads as low, below 0.66 as half, anything else as full.
        if (HealthFraction < 0.33)
            return lowHealth;
        if (HealthFraction < 0.66)
            return halfHealth;
        return fullHealth;
    }

    public String TechName
    {
        get { return Utility.String(Game.M.researchNames[techField], "  ", (Game.M.gameStartDate.Year + techLevel).ToString()); }
    }

    /// <summary>
    /// Puts the year first, then the field name cut to subStringAmount characters, with a trailing
    /// period only when it was cut. For example, a field named Infantry with 3 gives "Inf.".
    /// </summary>
    public String TechNameInitials(Int32 subStringAmount)
    {
        String sep = "  ";
        if (Game.M.researchNames[techField].Length > subStringAmount)
            sep = ".  ";
        return Utility.String((Game.M.gameStartDate.Year + techLevel).ToString(), "  ", Game.M.researchNames[techField].Substring(0, Math.Min(subStringAmount, Game.M.researchNames[techField].Length)), sep);
    }

    public String TechYear
    {
        get { return (Game.M.gameStartDate.Year + techLevel).ToString();  }
    }

    public Boolean CanAttack()
    {
        // Needs moves left and supplies above the move penalty level. Oil is required only for
        // oil-using attackers, and a negative stockpile counts as zero.
        return (moveLeft > 0 && supplies > Game.M.supplyLevelMovePenalty && (oilUse <= Math.Max(0, Game.M.country[owner].OPSaved) || !IsOilUsingUnitAttacker));
    }

    public void UseSuppressionToAttack()
    {
        // Adds the kind's combat loss, capped at suppressionMax. Defending adds half of it.
        suppression = Math.Min(Game.M.suppressionMax, suppression + Game.M.kind.SuppressionLossCombat[kind]);
    }

    public void UseOilToAttack()
    {
        // A unit below half strength has a 50% chance to spend no oil at all.
        if (health * 2 < maxHealth && UnityEngine.Random.Range(0f, 1f) < 0.5f)
            return;
        if (IsOilUsingUnitAttacker)
            Game.M.country[owner].OPSaved -= oilUse;
    }

    public void UseOilToDefendOverFriendlyLand()
    {
        if (health * 2 < maxHealth && UnityEngine.Random.Range(0f, 1f) < 0.5f)
            return;
        // Over friendly land, oil is spent only on a further 50% roll, and the stockpile is held
        // at zero or above.
        if (UnityEngine.Random.Range(0f, 1f) < 0.5f)
            Game.M.country[owner].OPSaved -= oilUse;
        Game.M.country[owner].OPSaved = Math.Max(Game.M.country[owner].OPSaved, 0);
    }

    public void UseOilToMoveLandAir()
    {
        if (health * 2 < maxHealth && UnityEngine.Random.Range(0f, 1f) < 0.5f)
            return;
        // Charges at most one oil point, and only for the first move of the turn. The moved flag
        // set just after prevents repeat charges.
        if (!HasMoved())
            Game.M.country[owner].OPSaved -= Math.Min(1,oilUse);
        MovedOn();
        Game.M.country[owner].OPSaved = Math.Max(Game.M.country[owner].OPSaved, 0);
    }

    public void UseSuppressionToDefend()
    {
        suppression = Math.Min(Game.M.suppressionMax, suppression + (Game.M.kind.SuppressionLossCombat[kind] / 2));
    }

    public Boolean IsLandBranch()
    {
        return Game.M.kind.Branch[kind] == 2;
    }

    public Boolean IsAirBranch()
    {
        return Game.M.kind.Branch[kind] == 3;
    }

    public Boolean IsNavalBranch()
    {
        return Game.M.kind.Branch[kind] == 1;
    }

    public Boolean IsHQ()
    {
        return kind == 0;
    }

    public Boolean IsMountainUnit()
    {
        return kind == 8;
    }

    public Boolean IsConstructionBranch()
    {
        return health == -1;
    }

    /// <summary>
    /// Any naval kind except carriers, so submarines are included. IsSurface also excludes
    /// submarines.
    /// </summary>
    public Boolean IsSurfaceOrSub()
    {
        return Game.M.kind.Branch[kind] == 1 && !IsCarrier();
    }

    public Boolean IsSurface()
    {
        return Game.M.kind.Branch[kind] == 1 && !IsCarrier() && !IsSub();
    }

    public Boolean IsSub()
    {
        return kind == 15;
    }

    public Boolean IsAirSuperiority()
    {
        return kind == 11;
    }

    public Boolean IsAnyBomber()
    {
        return kind == 12 || kind == 13 || kind == 14;
    }

    public Boolean IsLandAttackBomber()
    {
        return kind == 12 || kind == 13;
    }

    public Boolean IsStrategicBomber()
    {
        return kind == 14;
    }

    public Boolean IsCarrier()
    {
        return kind == UnitKind.Carrier || kind == UnitKind.CarrierLight;
    }

    public Boolean IsBattleship()
    {
        return kind == UnitKind.Battleship;
    }

    public Boolean IsPatrol()
    {
        return kind == UnitKind.Destroyer;
    }

    public Boolean IsCruiserOrPatrol()
    {
        return IsPatrol() || kind == UnitKind.Cruiser;
    }

    public Boolean IsParaTrooper()
    {
        return kind == 7;
    }

    public Boolean IsMarines()
    {
        return kind == 6;
    }

    public Boolean MayRepair(Int32 x, Int32 y)
    {
        // Needs a living, damaged unit in supply source range. Naval units must also be in a major
        // port.
        if (health < 1)
            return false;
        if (branch == 1)
            return Game.M.map[x, y].IsMajorPort() && Game.M.map[x, y].supply.IsInSupplySourceRange() && health < maxHealth;
        return Game.M.map[x, y].supply.IsInSupplySourceRange() && health < maxHealth;
    }

    /// <summary>
    /// Reports how many points would be repaired through healthRepairAmount, and returns their cost
    /// without applying anything. If the unit is already at full strength, the ref value is left
    /// untouched.
    /// </summary>
    public Int32 RepairHealthLandCost(ref Int32 healthRepairAmount)
    {
        if (health == maxHealth)
            return 0;

        // The repair is capped by healthRepair percent of maxHealth, by the country's manpower,
        // and by the missing health. With healthRepair 20 and maxHealth 10 the cap is 2, or 1 if
        // the manpower is 1.
        healthRepairAmount = Math.Min((Int32)((0.01f * Game.M.healthRepair) * maxHealth), Game.M.country[owner].manpower);
        healthRepairAmount = Math.Min(healthRepairAmount, maxHealth - health);
        if (healthRepairAmount == 0)
            return 0;

        return (Int32)(healthRepairAmount * repairCostPerStrength);
    }

    /// <summary>
    /// Same calculation as the land version, without the manpower cap.
    /// </summary>
    public Int32 RepairHealthAirCost()
    {
        Int32 healthRepairAmount = 0;
        if (health == maxHealth)
            return 0;

        healthRepairAmount = (Int32)((0.01f * Game.M.healthRepair) * maxHealth);
        healthRepairAmount = Math.Min(healthRepairAmount, maxHealth - health);
        if (healthRepairAmount == 0)
            return 0;

        return (Int32)(healthRepairAmount * repairCostPerStrength);
    }

    /// <summary>
    /// Applies one repair step and returns the cost of the points repaired. Naval units always gain
    /// exactly one point, without the manpower limit.
    /// </summary>
    public Int32 RepairHealth()
    {
        if (health == maxHealth)
            return 0;

        Int32 healthRepairAmount;
        if (IsNavalBranch())
            healthRepairAmount = 1;
        else
        {
            healthRepairAmount = Math.Min((Game.M.healthRepair * maxHealth) / 100, Game.M.country[owner].manpower);
            healthRepairAmount = Math.Min(healthRepairAmount, maxHealth - health);
        }
        if (healthRepairAmount == 0)
            return 0;

        // Manpower drops by the points restored, while the returned value is the points times
        // repairCostPerStrength.
        Int32 manpowerToRemove = (Int32)(healthRepairAmount * repairCostPerStrength);
        Game.M.country[owner].manpower -= healthRepairAmount;
        // New points bring in the country's current training level, so experience becomes a
        // weighted average. For example, health 6 at 50 plus 2 points at 20 gives (300 + 40) / 8 =
        // 42.
        experience = ((health * experience) + (healthRepairAmount * Game.M.country[owner].CurrentExperienceTraining(Game.M.kind.Branch[kind]))) / (health + healthRepairAmount);
        health += healthRepairAmount;

        // Carrier air refills by CVAirRepairRate, up to twice the new health.
        if (IsCarrier() && generalID < (health * 2))
            generalID = Math.Min(generalID + Game.M.CVAirRepairRate, health * 2);

        RepairedOn();

        return manpowerToRemove;
    }

    public Boolean MayUpgrade(Int32 x, Int32 y)
    {
        // The unit must trail the tech level its controller has researched in its field, be in
        // supply range and have replacements on. Naval units also need a major port.
        if (health > 0 && techLevel < Game.M.research[Game.M.country[owner].Controller].field[techField, Research.Level] && Game.M.map[x, y].supply.IsInSupplySourceRange() && ReplacementLevel)
        {
            if (branch == 1)
                return Game.M.map[x, y].IsMajorPort();
            return true;
        }
        return false;
    }

    public void Upgrade()
    {
        techLevel++;
    }

    public Int32 UpgradeCost()
    {
        // techUpgradeCost percent of Specs column 16, in integer math. For example, 10 of 100
        // gives 10.
        return Game.M.techUpgradeCost * Game.M.kind.Specs(owner, kind, 16) / 100;
    }

    public void Suppress(Int32 amount)
    {
        suppression = Math.Min(suppression + amount, Game.M.suppressionMax);
    }

    public void SuppressForMoving(Int32 amount)
    {
        // The movement amount is multiplied by the kind's per-move suppression, then capped at
        // suppressionMax.
        suppression = Math.Min(suppression + (amount * Game.M.kind.SuppressionLossMovement[kind]), Game.M.suppressionMax);
    }

    public void SuppressAirAttackVsLandAndAir(Int32 amount)
    {
        // Effect shrinks as suppression rises: 20 gives 0.5, and 40 or more gives zero or less.
        float remainSuppressFraction = (100.0f - (suppression * 2.5f)) / 100.0f;
        Int32 suppressGain = (Int32)(amount * Game.M.suppressionGain * remainSuppressFraction);
        // Any hit still adds at least one suppressionGain. For example, suppression 20, amount 4
        // and gain 5 give 4 * 5 * 0.5 = 10.
        if (amount > 0)
            suppressGain = Math.Max(suppressGain, Game.M.suppressionGain);
        Suppress(suppressGain);
    }

    /// <summary>
    /// Removes amount percent of the current suppression, at least 1 point and never below zero.
    /// For example, 30 at 10% drops to 27, and 5 at 10% drops to 4. A value at or below zero is
    /// halved toward zero instead.
    /// </summary>
    public void SuppressRemoval(Int32 amount)
    {
        if (suppression > 0)
        {
            float reduction = (amount / 100.0f) * suppression;
            if (reduction < 1.0f)
                reduction = 1.0f;
            suppression = (Int32)Math.Max(suppression - reduction, 0.0f);
        }
        else
            suppression /= 2;
    }

    /// <summary>
    /// Tops up supplies to at most the over-supply level and lowers suppression by a flat amount.
    /// No floor is applied here, so suppression can go negative, which SuppressionFraction reads as
    /// above 100%.
    /// </summary>
    public void SuppressRemovalSupplyTruck()
    {
        UsedSpecialSupplyOn();
        supplies = Math.Min(supplies + Game.M.supplyLorry, Game.M.maxUnitOverSupplyLevel);
        suppression -= Game.M.suppressionRecoveryBase;
    }

    public void SuppressRemovalAirTransport()
    {
        UsedSpecialSupplyOn();
        supplies = Math.Min(supplies + Game.M.airTransportResupply, Game.M.maxUnitOverSupplyLevel);
        suppression -= Game.M.suppressionRecoveryBase;
    }

    public void SuppressRemovalBeachhead()
    {
        // A negative value is halved toward zero. Zero or above loses a percentage equal to the
        // base rate plus four supply levels' worth.
        if (suppression > -1)
        {
            float reduction = ((Game.M.suppressionRecoveryBase + (4 * Game.M.suppressionRecoveryPerSupplyLevel)) / 100.0f) * suppression;
            suppression = (Int32)Math.Max(suppression - reduction, 0.0f);
        }
        else
            suppression /= 2;
        // Sets supplies to the standard maximum regardless of what was there before.
        supplies = Game.M.maxUnitSupplyLevel;
        UsedSpecialSupplyOn();
    }

    public void ApplyDamage(Int32 damage)
    {
        // Strength never drops below zero. Deciding whether the unit is destroyed is left to the
        // flag methods.
        health = Math.Max(0, health - damage);
    }

    public void ResetFlags()
    {
        flags = 0;
    }

    public Boolean IsOilDependent()
    {
        return Game.M.kind.Specs(owner, kind, 17) > 0;
    }

    public void UsedSpecialSupplyOn()
    {
        flags = Game.M.flagBit[Unit.FlagUsedSpecialSupply] | flags;
    }

    public void UsedSpecialSupplyOff()
    {
        flags = flags & ~Game.M.flagBit[Unit.FlagUsedSpecialSupply];
    }

    public Boolean HasUsedSpecialSupply()
    {
        return ((flags & Game.M.flagBit[Unit.FlagUsedSpecialSupply]) != 0);
    }

    public void OverrunAirOn()
    {
        flags = Game.M.flagBit[Unit.FlagAirOverrun] | flags;
    }

    public void OverrunAirOff()
    {
        flags = flags & ~Game.M.flagBit[Unit.FlagAirOverrun];
    }

    public Boolean IsOverrunAir()
    {
        return ((flags & Game.M.flagBit[Unit.FlagAirOverrun]) != 0);
    }

    public void DestroyToForcePoolOn()
    {
        flags = Game.M.flagBit[Unit.FlagDestroyUnitToForcepool] | flags;
    }

    public void DestroyToForcePoolOff()
    {
        flags = flags & ~Game.M.flagBit[Unit.FlagDestroyUnitToForcepool];
    }

    public Boolean IsDestroyToForcePool()
    {
        return ((flags & Game.M.flagBit[Unit.FlagDestroyUnitToForcepool]) != 0);
    }

    public void DestroyOn()
    {
        flags = Game.M.flagBit[Unit.FlagDestroyUnitFromGame] | flags;
    }

    public void DestroyOff()
    {
        flags = flags & ~Game.M.flagBit[Unit.FlagDestroyUnitFromGame];
    }

    public Boolean IsDestroyOn()
    {
        return ((flags & Game.M.flagBit[Unit.FlagDestroyUnitFromGame]) != 0);
    }

    public void InterdictOn()
    {
        flags = Game.M.flagBit[Unit.FlagInterdicted] | flags;
    }

    public void InterdictOff()
    {
        flags = flags & ~Game.M.flagBit[Unit.FlagInterdicted];
    }

    public Boolean IsInterdictOn()
    {
        return ((flags & Game.M.flagBit[Unit.FlagInterdicted]) != 0);
    }

    public void MovedOn()
    {
        flags = Game.M.flagBit[Unit.FlagMoved] | flags;
    }

    public void MovedOff()
    {
        flags = flags & ~Game.M.flagBit[Unit.FlagMoved];
    }

    public Boolean HasMoved()
    {
        return ((flags & Game.M.flagBit[Unit.FlagMoved]) != 0);
    }

    public Boolean IsPartisan()
    {
        return ((flags & Game.M.flagBit[Unit.FlagPartisan]) != 0);
    }

    public void GarrisonOn()
    {
        // Entering garrison returns a share of logistics and refunds production, and GarrisonOff
        // reverses both; health or tech changes in between make the two amounts differ. Both read
        // the logistics cost out of garrison.
        Game.M.country[owner].logisticsUsed -= LogisticsCost / Game.M.garrisonLogisticsSaved;
        flags = Game.M.flagBit[Unit.FlagGarrison] | flags;
        Game.M.country[owner].PPSaved += (Int32)(repairCostPerStrength * health * Game.M.garrisonLorryMultiple) / 100;
        MoveLeft0();
    }

    /// <summary>
    /// Sets only the garrison bit, with none of GarrisonOn's logistics, production or move changes.
    /// </summary>
    public void GarrisonOnJustFlag()
    {
        flags = Game.M.flagBit[Unit.FlagGarrison] | flags;
    }

    /// <summary>
    /// Clears the bit, then charges back the logistics and production amounts computed from the
    /// current health and tech, and ends the unit's moves.
    /// </summary>
    public void GarrisonOff()
    {
        flags = flags & ~Game.M.flagBit[Unit.FlagGarrison];
        Game.M.country[owner].logisticsUsed += LogisticsCost / Game.M.garrisonLogisticsSaved;
        Game.M.country[owner].PPSaved -= (Int32)(repairCostPerStrength * health * Game.M.garrisonLorryMultiple) / 100;
        MoveLeft0();
    }

    public Boolean IsGarrisonStatus()
    {
        return ((flags & Game.M.flagBit[Unit.FlagGarrison]) != 0);
    }

    public void SetAsPartisan(Int32 player)
    {
        // Sets the garrison bit directly, so no logistics or production change is made. The
        // partisan bit set next is the only thing that IsPartisan checks.
        flags = Game.M.flagBit[Unit.FlagGarrison] | flags;
        flags = Game.M.flagBit[Unit.FlagPartisan] | flags;
        kind = 1;
        // Experience comes from the given player's land training (branch 2), not the owner's. The
        // unit becomes a fixed 3-point kind 1 with double supplies.
        experience = Game.M.country[player].CurrentExperienceTraining(2);
        techField = 0;
        techLevel = 0;
        maxHealth = 3;
        health = 3;
        supplies = Game.M.maxUnitSupplyLevel * 2;
    }

    public void TeleportOn()
    {
        flags = Game.M.flagBit[Unit.FlagTeleport] | flags;
    }

    public void TeleportOff()
    {
        flags = flags & ~Game.M.flagBit[Unit.FlagTeleport];
    }

    public Boolean IsTeleport()
    {
        return ((flags & Game.M.flagBit[Unit.FlagTeleport]) != 0);
    }

    public void AirDamageOn()
    {
        flags = Game.M.flagBit[Unit.FlagTakenDamageFromAirOrCV] | flags;
    }

    public void AirDamageOff()
    {
        flags = flags & ~Game.M.flagBit[Unit.FlagTakenDamageFromAirOrCV];
    }

    public Boolean IsAirDamaged()
    {
        return ((flags & Game.M.flagBit[Unit.FlagTakenDamageFromAirOrCV]) != 0);
    }

    public void RepairedOn()
    {
        flags = Game.M.flagBit[Unit.FlagRepairedThisTurn] | flags;
    }

    public void RepairedOff()
    {
        flags = flags & ~Game.M.flagBit[Unit.FlagRepairedThisTurn];
    }

    public Boolean IsRepaired()
    {
        return ((flags & Game.M.flagBit[Unit.FlagRepairedThisTurn]) != 0);
    }

    public void NoRepairedOn()
    {
        flags = Game.M.flagBit[Unit.FlagMayBeRepaired] | flags;
    }

    public void NoRepairedOff()
    {
        flags = flags & ~Game.M.flagBit[Unit.FlagMayBeRepaired];
    }

    public Boolean IsNoRepairOn()
    {
        return ((flags & Game.M.flagBit[Unit.FlagMayBeRepaired]) != 0);
    }

    /// <summary>
    /// The AI attack test is stricter than CanAttack: supplies above the suppression penalty level,
    /// at least the kind's minimum health percent, and suppression under 40. Oil is compared
    /// against the raw stockpile.
    /// </summary>
    public Boolean CanAttackAI()
    {
        Boolean mayUseOil = oilUse <= Game.M.country[owner].OPSaved;
        return (supplies > Game.M.supplyLevelSuppressionPenalty && health >= (maxHealth * Game.M.kind.MinHealthToAttack[kind] / 100) && moveLeft > 0 && (mayUseOil || !IsOilUsingUnitAttacker) && suppression < 40);
    }

    /// <summary>
    /// Air support skips the moves check but requires enough oil for every kind, whether or not it
    /// is an oil-using attacker.
    /// </summary>
    public Boolean CanAirSupport()
    {
        Boolean mayUseOil = oilUse <= Game.M.country[owner].OPSaved;
        return (supplies > 0 && health >= (maxHealth * Game.M.kind.MinHealthToAttack[kind] / 100) && mayUseOil && suppression < 40);
    }

    /// <summary>
    /// For example, with maxHealth 10 and a 50% minimum, health 4 is too low to attack.
    /// </summary>
    public Boolean HasLowHealthAttackAI()
    {
        return health < (maxHealth * Game.M.kind.MinHealthToAttack[kind] / 100);
    }

    public Boolean CanDefendAI()
    {
        // Needs at least a third of full strength: with maxHealth 10, health 4 passes (12 >= 10)
        // and 3 fails (9). It also needs supplies above half and suppression under 60.
        return (health * 3 >= maxHealth && supplies > Game.M.halfUnitSupplyLevel && suppression < 60);
    }
}
