/*
 * Runs the turn cycle of a hex-map game. StartGameCalculator prepares state when a game is created
 * or loaded. TurnCalculator runs when the side on move ends its turn: it finishes that side's
 * work, flips moveOrderTurn, then recomputes supply, production, oil, repairs, partisans, capitals
 * and fog for the side that moves next. Every step reads and writes the shared Game.M map and
 * country arrays. The static ActionList, ActionListMajor and ActiveList decide which countries
 * most steps touch, so CreateActionLists must run after moveOrderTurn changes and before those
 * steps. SupplyCalc sets hex supply and fills HQEffectivenessBonus, which the resupply, oil and
 * production steps read later in the same turn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;




/// <summary>
/// Every member is static, so the lists and arrays below are one shared cycle state. Nothing resets
/// them except the methods here that rebuild them.
/// </summary>
public class GameCycle
{
    /// <summary>
    /// Countries that act on the current moveOrderTurn, in ascending index order. A country
    /// qualifies if it is active and not surrendered, and either it is a major whose loyalty equals
    /// the turn or it is not a major and its alliance equals the turn. Both calculators read
    /// ActionList[0] to centre the camera on its capital, so at least one country must act there.
    /// </summary>
    public static List<int> ActionList = new List<int>();
    /// <summary>
    /// The major powers of ActionList, in the same order. CreateWaterMass uses its first entry as
    /// the side for the naval flood fill and does nothing when it is empty.
    /// </summary>
    public static List<int> ActionListMajor = new List<int>();
    /// <summary>
    /// Every active country from index 1 up, from either side and surrendered or not. Resets,
    /// research, morale and surrender checks that cover both sides loop over it.
    /// </summary>
    public static List<int> ActiveList = new List<int>();
    /// <summary>
    /// Selects the StartGameCalculator branch. True runs the full first-turn setup. False only
    /// rebuilds derived and display state for a loaded game.
    /// </summary>
    public static bool NewGame = false;
    /// <summary>
    /// Per-hex extra suppression recovery. Each SupplyCalc allocates a zeroed copy, then sets
    /// maxHQ_SupplyIncrease on supplied HQ hexes of the side on move and on friendly land within
    /// CommandRange of them. SupplyLand and SupplyAir add it, so they can only run after at least
    /// one SupplyCalc has allocated it.
    /// </summary>
    private static int[,] HQEffectivenessBonus;
    /// <summary>
    /// Per-hex total of convoyed production and oil points on trade routes, sized to the map.
    /// Whenever it is recomputed it is replaced by a fresh zeroed array.
    /// </summary>
    private static int[,] shippingConvoy;



    /// <summary>
    /// Plain indexer for the convoy map. It throws if called before the array exists or with
    /// coordinates outside the map.
    /// </summary>
    public static int ShippingConvoy(int x, int y)
    {
        return shippingConvoy[x, y];
    }



    ////////////////////////////////////////////////////////////////////////////////////////////////////////
    // Game @Start , Load
    public static void StartGameCalculator()
    {
        // New game path. It applies the one-time experience bonus, then runs the derived-state
        // steps that TurnCalculator runs after a turn change, without the victory check,
        // partisans, unit resupply and auto repair.
        if (NewGame == true)
        {
            
            // Runs only on this path, so each unit receives its owner's experience bonus once per
            // game and not again on later loads.
            AIExpBonus();
            // ProductionCalc, further down this branch, allocates its own array again, so this one
            // only serves reads made before that call.
            shippingConvoy = new int[Game.M.mapWidth, Game.M.mapHeight];
            
            GameMenu.UIOn();
            // Must come before every step below that loops over ActionList or ActionListMajor. It
            // uses the moveOrderTurn stored in the new game.
            CreateActionLists();
            CreateWaterMass();

            // Resets the pools of the acting countries and recounts the transport capacity used by
            // land and air units carried in naval groups.
            ResetCountryAbilities();
            Map.SetZoC();
            FogAndNavalDetectionLevelAndResetUnitsCalc();
            // Zeroes the displayed resource totals of every active country. ProductionCalc below
            // refills them for the acting countries only.
            ResourceDisplayCalc();

            UpdatesGameStats();

            // Supply is computed before ProductionCalc and OilMaintenance, which both read each
            // hex's supply source and level.
            SupplyCalc(Game.M.moveOrderTurn);
            GameTemp.CalcSupplySources();
            // Capitals are relocated before ProductionCalc, which routes port-supplied resources
            // and agreement trades to the capital.
            CheckCapitols();
            ProductionCalc(Game.M.moveOrderTurn);
            // Oil upkeep is charged after ProductionCalc has added this turn's oil income to
            // OPSaved.
            OilMaintenance();
            DiplomaticPowerAndCommandPointsCalc();
            UpdateSupplySourceImage(Game.M.moveOrderTurn);
            
            // The selection is reset to hex (0, 0) before the camera moves to the first acting
            // country's capital.
            Selector.NewUpdate(0, 0);
            // Reads ActionList[0] without a check, so a new game needs at least one country able
            // to act on its starting move order.
            Mouse.MoveCameraToFollow(Game.M.country[ActionList[0]].Capitol.x, Game.M.country[ActionList[0]].Capitol.y);
            
            GameMenu.ShowNewTurnReport();
        }
        else
        {
        	// Load path. SupplyCalc, ProductionCalc and the other turn calculations are not rerun.
        	// Only the action lists, water areas, supply-source cache, UI, replay manager, stats
        	// and the convoy display map are rebuilt from the loaded map.
        	CreateActionLists();
        	GameTemp.CalcSupplySources();
            CreateWaterMass();

        	Selector.NewUpdate(0, 0);
            UpdateSupplySourceImage(Game.M.moveOrderTurn);
            Mouse.MoveCameraToFollow(Game.M.country[ActionList[0]].Capitol.x, Game.M.country[ActionList[0]].Capitol.y);
        	GameMenu.UIOn();
        	ObjectManager.InstantiateReplayManager();
            UpdatesGameStats();
            // On this path convoy traffic is rebuilt from the stored trade routes instead of
            // through ProductionCalc, and only in PBEM games. Otherwise the array stays all zero.
            CalculateShippingMapForMapShow();
        }
    }
    ////////////////////////////////////////////////////////////////////////////////////////////////////////




    private static void CalculateShippingMapForMapShow()
    {
        // Rebuilds shippingConvoy from Game.M.trade: each hex on a trade's route receives that
        // trade's PP plus OP. Example: trades of 3 PP + 1 OP and 2 PP + 0 OP that share a hex
        // leave 6 there. A hex listed twice in one route is counted twice.
        shippingConvoy = new int[Game.M.mapWidth, Game.M.mapHeight];
        // Outside PBEM the freshly allocated array is left all zero.
        if(Game.IsPBEM())
        {
            for (int i = 0; i < Game.M.trade.Count; i++)
            {
                for (int j = 0; j < Game.M.trade[i].route.Count; j++)
                {
                    shippingConvoy[Game.M.trade[i].route[j].x, Game.M.trade[i].route[j].y] += Game.M.trade[i].PP + Game.M.trade[i].OP;
                }
            }
        }
    }


    ////////////////////////////////////////////////////////////////////////////////////////////////////////
    // Member Country "End Turn" button pressed - Advance Game Cycle
    public static void TurnCalculator()
    {
        // Forces a full garbage collection at turn end. It changes no game values.
        System.GC.Collect();

        // Every step from here until AdvancePlayer still sees the side that just ended its turn,
        // so IsItMyTurn inside those steps picks that side's countries. RepairRail uses the supply
        // levels left by the last SupplyCalc.
        RepairRail();
        Game.M.loop.ExitNavalCheck();
        // Battle reports of the finished turn are purged and moved before the report views are
        // cleared and new-turn reports are added.
        BattleReport.PurgeAndMove();
        ReportManager.ClearBattleShowAndAddTitle();

        SideInfo.Clear();

        // Research and specialty gains read country.production as stored by the last
        // ProductionCalc. This call must stay before ResourceDisplayCalc, which sets production to
        // 0.
        AdvanceResearchAndSpecialties();
        ResourceDisplayCalc();
        // Units of the side that just moved entrench and lose interdiction. Contested flags are
        // cleared on every hex.
        EntrenchmentContestedHexesAndInterdiction();
        UpdatesGameStats();
        // Runs after UpdatesGameStats so totals are taken before the per-turn losses are reset.
        UpdatesGameStatsLosses();

        // Advances the deployment queue of the side that is still on move.
        DeploymentQueue.Advance(Game.M.moveOrderTurn);
        // Finished construction items of the side still on move become pool counts before the turn
        // flips.
        RemoveConstructionUnitsFromBuildQueue();

        // Joining and surrender are checked for every active country before the move order
        // changes.
        AllianceAndSurrender();

        // Flips moveOrderTurn. Every step after this works for the other side.
        AdvancePlayer();

        // The calendar and weather only move on when play returns to move order 1, so one game
        // turn spans both sides' moves.
        AdvanceTurn();

        // In PBEM games the new-turn report is not shown at this point.
        if (Game.IsPBEM() == false)
        {
            GameMenu.ShowNewTurnReport();
        }
        ObjectManager.InstantiateReplayManager();


        // Rebuilt for the new side, because every ActionList-based step below depends on it. If no
        // country can act, CreateActionLists raises the victory flag instead.
        CreateActionLists();
        CreateWaterMass();
        ResetCountryAbilities();
        Victory.Calculate(Game.M.victoryObjective);

        // Partisans runs before SupplyCalc, which reads hex control that a spawned partisan unit
        // changes.
        Partisans();
        SupplyCalc(Game.M.moveOrderTurn);
        GameTemp.CalcSupplySources();
        // Resupply runs after SupplyCalc has set supply levels, cut port stockpiles by
        // interdiction and filled HQEffectivenessBonus.
        SupplyUnits();
        CheckCapitols();
        // Production comes after capitals are settled, because port-supplied income needs a path
        // to the capital.
        ProductionCalc(Game.M.moveOrderTurn);
        DiplomaticPowerAndCommandPointsCalc();
        UpdateSupplySourceImage(Game.M.moveOrderTurn);
        // Oil upkeep follows ProductionCalc, so this turn's oil income is already in OPSaved when
        // upkeep is subtracted.
        OilMaintenance();
        Map.SetZoC();
        // Repairs run after ProductionCalc, so the PPSaved they spend from includes this turn's
        // income, and the manpower they check includes this turn's gain.
        AutoRepairAndUpgradeUnits();
        // Fog is recomputed last, once control and the units of the new side are final for this
        // turn.
        FogAndNavalDetectionLevelAndResetUnitsCalc();

        // The AI takes over on the opponent's turn, and in test mode on either side, while the
        // side has acting countries.
        if ((Game.M.moveOrderTurn == Game.M.gameOpponent || Game.IsTestMode()) && ActionList.Count > 0)
        {
            // Each acting country's routes field is set to uint.MaxValue before the AI is created.
            foreach (int countryColor in ActionList)
            {
                Game.M.country[countryColor].routes = uint.MaxValue;
            }
            
            ObjectManager.InstantiateAI();
        }
        else
        {
            // Human path: the UI and map come back on and the selection is reset. The camera only
            // moves when a country can act.
            GameMenu.UIOn();
            GameMenu.MapOn();
            
            Selector.NewUpdate(0, 0);
            // A side with no acting country left (the game is won) has no capital to show.
            if (ActionList.Count > 0)
            {
                Mouse.MoveCameraToFollow(Game.M.country[ActionList[0]].Capitol.x, Game.M.country[ActionList[0]].Capitol.y);
            }
        }
        Game.WatchMode = false;
    }
    ////////////////////////////////////////////////////////////////////////////////////////////////////////

    public static void UpdatesGameStats()
    {
        // Only active countries are refreshed. Unlike most loops here this one starts at index 0.
        for (int i = 0; i < Game.M.maxCountries; i++)
        {
            if (Game.M.country[i].active == true)
            {
                Game.M.country[i].gameStats.CalcTotals(i);
            }
        }
    }


    /// <summary>
    /// Clears the per-turn loss counters of every active country. TurnCalculator calls it right
    /// after UpdatesGameStats.
    /// </summary>
    public static void UpdatesGameStatsLosses()
    {
        for (int i = 0; i < Game.M.maxCountries; i++)
        {
            if (Game.M.country[i].active == true)
            {
                Game.M.country[i].gameStats.ResetLosses(i);
            }
        }
    }


    /// <summary>
    /// For every country index from 0, scans all hexes that are not ports and asks PartisanActivity
    /// whether partisans of that country strike there. Each strike damages rail, may damage
    /// production, may spawn a partisan unit, and is logged. A country stops striking once its
    /// iteration budget is used up, although the scan itself still runs to the end of the map.
    /// </summary>
    private static void Partisans()
    {
        for (int j = 0; j < Game.M.maxCountries; j++)
        {
            // Strike budget is partisanTries plus the number of calendar years since the start,
            // capped at twice partisanTries. Example: partisanTries 3 with 2 years elapsed gives
            // min(6, 5) = 5, and with 5 years elapsed gives min(6, 8) = 6. With partisanTries 0
            // the budget is 0 and the country never strikes.
            int iterations = Math.Min(Game.M.country[j].partisanTries * 2, Game.M.country[j].partisanTries + (Game.M.gameNowDate.Year - Game.M.gameStartDate.Year));
            for (int k = 0; k < Game.M.mapWidth; k++)
            {
                for(int l = 0; l < Game.M.mapHeight; l++)
                {
                    // Port hexes are never struck.
                    if (Game.M.map[k, l].IsPort() == false)
                    {
                        if (iterations > 0)
                        {
                            // A true result from PartisanActivity triggers the strike steps below
                            // and uses one unit of the budget.
                            if(Game.M.map[k, l].PartisanActivity(j, k, l))
                            {
                                Game.M.map[k, l].DamageRail();

                                if (Game.M.map[k, l].ProductionValue > 0)
                                {
                                    // The int overload of Random.Range excludes its upper bound,
                                    // so each strike adds 1 to 4 damage, clamped to
                                    // ProductionValue. Example: value 3 with damage 2 and a roll
                                    // of 4 gives 6, clamped to 3.
                                    Game.M.map[k, l].productionDamaged += UnityEngine.Random.Range(1, 5);
                                    if (Game.M.map[k, l].productionDamaged > Game.M.map[k, l].ProductionValue)
                                    {
                                        Game.M.map[k, l].productionDamaged = Game.M.map[k, l].ProductionValue;
                                    }
                                }

                                // A partisan unit can spawn only if the country has scorched earth
                                // set and it is that country's turn. A 50% roll must then pass,
                                // and no enemy land may lie within AI_TacticalRange.
                                if (Game.M.country[j].scortchedEarth == true && Game.M.country[j].IsItMyTurn())
                                {
                                    float chance = UnityEngine.Random.Range(0f, 1f);
                                    if (chance < 0.5f)
                                    {
                                        if (MapFind.NextToEnemyLandWithinRange(k, l, j, Game.M.AI_TacticalRange) == false)
                                        {
                                            Unit unit = UnitFactory.ProduceMilitaryUnit(j, default(UnitFactory.Frame), "Partisan", false, false);
                                            unit.SetAsPartisan(j);

                                            // The new unit is written into the hex's land slot and
                                            // the hex's control passes to the country. Then the
                                            // unit object and the control tile are redrawn.
                                            Game.M.map[k, l].land = unit;
                                            Game.M.map[k, l].control = j;
                                            ObjectManager.InstantiateLandUnit(k, l);
                                            MapManager.ChangeSingle((int)Tilemap.Control, k, l);
                                        }
                                    }
                                }

                                ReportManager.CombatLogClearCurrent();
                                // The log names the owner of the hex, which can differ from
                                // country j whose partisans struck.
                                ReportManager.CombatLogAddText(Utility.String(Game.M.country[Game.M.map[k, l].owner].name + " Partisan Activity at " + k + ", " + l));
                                ReportManager.CombatLogCreate(k, l, "Partisan Activity");
                                SideInfo.AddPartisan(k, l);

                                // One unit of budget is spent per strike, whether or not a unit
                                // spawned.
                                iterations--;
                            }
                        }
                    }
                }
            }
        }
    }


    /// <summary>
    /// Sets the menu counters for ready deployments and diplomats. It then grants command points to
    /// every active country on move, scaled by its LogisticsRatio. When the Diplomacy option is on,
    /// active countries on move with index below maxMajors also gain diplomats. Index 0 is skipped
    /// in both loops.
    /// </summary>
    public static void DiplomaticPowerAndCommandPointsCalc()
    {
        GameMenu.deployReady = DeploymentQueue.Count(Game.M.moveOrderTurn);
        GameMenu.diplomatReady = Politics.DiplomatCount();

        for (int i = 1; i < Game.M.maxCountries; i++)
        {
            if (Game.M.country[i].active == true)
            {
                if (Game.M.country[i].IsItMyTurn())
                {
                    Game.M.country[i].politics.CommandGain(Game.M.country[i].LogisticsRatio);
                }
            }
        }

        if (Options.Diplomacy == true)
        {
            for (int i = 1; i < Game.M.maxMajors; i++)
            {
                if (Game.M.country[i].active == true)
                {
                    if (Game.M.country[i].IsItMyTurn())
                    {
                        Game.M.country[i].politics.DiplomatGain();
                    }
                }
            }
        }
    }


    /// <summary>
    /// Spends each country's reinforcement budget on repairing and upgrading units, in a fixed
    /// order: priority naval members, priority land, priority air, other naval members, front-line
    /// land, other land, other air. Earlier groups get first claim on the budget, and inside each
    /// sorted list lower g goes first. reinforceCount tracks the spend per owner against maintPP.
    /// At the end the spend comes off PPSaved and is added to the country's maintPP and maintMP.
    /// </summary>
    private static void AutoRepairAndUpgradeUnits()
    {
        // Reset PP used
        foreach (int country in ActionList)
        {
            // Reset for acting countries only. The final loop adds this turn's spend, so these
            // fields hold one turn's totals.
            Game.M.country[country].maintPP = 0;
            Game.M.country[country].maintMP = 0;
        }

        // Create lists of repair targets
        List<Hex.MapXY> landNoPriorityListGScore = new List<Hex.MapXY>();
        // Entries carry the hex and, in g, the unit's HealthRepairScore, which the sorts below
        // use. Entries for other air and for naval hexes are built with the two-argument
        // ConvertMapXY and carry no HealthRepairScore.
        List<Hex.MapXY> landPriorityListGScore = new List<Hex.MapXY>();
        List<Hex.MapXY> landFrontLineListGGScore = new List<Hex.MapXY>();
        List<Hex.MapXY> airPriorityListGScore = new List<Hex.MapXY>();
        List<Hex.MapXY> airNoPriorityListGScore = new List<Hex.MapXY>();
        List<Hex.MapXY> navalNoPriorityList = new List<Hex.MapXY>();
        // Per-country accumulators indexed by owner: reinforceCount is PP spent so far,
        // upgradeCount counts upgrades, manpowerUsed counts manpower spent, and maintPP is the
        // budget cap.
        int[] reinforceCount = new int[Game.M.maxCountries];
        int[] upgradeCount = new int[Game.M.maxCountries];
        int[] manpowerUsed = new int[Game.M.maxCountries];
        int[] maintPP = new int[Game.M.maxCountries];

        for (int c = 1; c < Game.M.maxCountries; c++)
        {
            // The budget for every index from 1 comes from ProductionToReinforceTotal. Index 0
            // keeps a budget of 0.
            maintPP[c] = Game.M.country[c].ProductionToReinforceTotal;
        }

        for (int i = 0; i < Game.M.mapWidth; i++)
        {
            for (int j = 0; j < Game.M.mapHeight; j++)
            {
                // A land unit qualifies when ReplacementLevel is set and its no-repair flag is
                // off. It goes to the priority list, or else to the front-line list when next to
                // enemy land, or else to the remaining list.
                if (Game.M.map[i, j].HasFriendlyLand())
                {
                    if (Game.M.map[i, j].land.ReplacementLevel == true && Game.M.map[i, j].land.IsNoRepairOn() == false)
                    {
                        if (Game.M.map[i, j].land.Priority)
                        {
                            landPriorityListGScore.Add(Hex.ConvertMapXY(i, j, Game.M.map[i, j].land.HealthRepairScore));
                        }
                        else if (MapFind.NextToEnemyLand(i, j, Game.M.map[i, j].land.owner))
                        {
                            landFrontLineListGGScore.Add(Hex.ConvertMapXY(i, j, Game.M.map[i, j].land.HealthRepairScore));
                        }
                        else
                        {
                            landNoPriorityListGScore.Add(Hex.ConvertMapXY(i, j, Game.M.map[i, j].land.HealthRepairScore));
                        }
                    }
                }
                if (Game.M.map[i, j].HasFriendlyAir())
                {
                    // Air units also need health above 0, so a destroyed air unit is never queued.
                    if (Game.M.map[i, j].air.ReplacementLevel == true && Game.M.map[i, j].air.health > 0 && Game.M.map[i, j].air.IsNoRepairOn() == false)
                    {
                        if (Game.M.map[i, j].air.Priority)
                        {
                            airPriorityListGScore.Add(Hex.ConvertMapXY(i, j, Game.M.map[i, j].air.HealthRepairScore));
                        }
                        else
                        {
                            airNoPriorityListGScore.Add(Hex.ConvertMapXY(i, j));
                        }
                    }
                }
                
                if (Game.M.map[i, j].HasFriendlyNaval())
                {
                    // The whole naval hex is queued once. Each member's Priority flag is checked
                    // later, so one hex can feed both naval passes.
                    if (Game.M.map[i, j].naval.IsReplacementOn == true)
                    {
                        navalNoPriorityList.Add(Hex.ConvertMapXY(i, j));
                    }
                }
            }
        }




        // OrderBy is a stable ascending sort. Lower g comes first, and ties keep scan order, which
        // runs column by column from x = 0. The naval list is not sorted.
        landPriorityListGScore = Enumerable.ToList(Enumerable.OrderBy(landPriorityListGScore, i => i.g));
        landFrontLineListGGScore = Enumerable.ToList(Enumerable.OrderBy(landFrontLineListGGScore, i => i.g));
        airPriorityListGScore = Enumerable.ToList(Enumerable.OrderBy(airPriorityListGScore, i => i.g));
        airNoPriorityListGScore = Enumerable.ToList(Enumerable.OrderBy(airNoPriorityListGScore, i => i.g));
        landNoPriorityListGScore = Enumerable.ToList(Enumerable.OrderBy(landNoPriorityListGScore, i => i.g));

        // First naval pass: only Priority members, in map scan order, before any land or air unit
        // spends budget.
        foreach (Hex.MapXY p in navalNoPriorityList)
        {
            for(int i = 0; i < Game.M.map[p.x, p.y].naval.Count; i++)
            {
                if(Game.M.map[p.x, p.y].naval.group[i].Priority == true)
                {
                    // Fix health
                    if (Game.M.map[p.x, p.y].naval.group[i].MayRepair(p.x, p.y) == true)
                    {
                        // Naval repair cost is repairCostPerStrength, tested as a float and
                        // recorded truncated to int. Each repair also adds one to manpowerUsed.
                        // Example: spent 10 of a 13 budget and a cost of 2.7: 12.7 <= 13 passes,
                        // and spent becomes 12.
                        float cost = Game.M.map[p.x, p.y].naval.group[i].repairCostPerStrength;
                        if (cost + reinforceCount[Game.M.map[p.x, p.y].naval.group[i].owner] <= maintPP[Game.M.map[p.x, p.y].naval.group[i].owner])
                        {
                            Game.M.map[p.x, p.y].naval.group[i].RepairHealth();
                            reinforceCount[Game.M.map[p.x, p.y].naval.group[i].owner] += (int)cost;
                            manpowerUsed[Game.M.map[p.x, p.y].naval.group[i].owner] += 1;
                            Game.M.map[p.x, p.y].UpdateNavalOn();
                        }
                    }
                    // Upgrade
                    if (Game.M.map[p.x, p.y].naval.group[i].MayUpgrade(p.x, p.y) == true)
                    {
                        // A naval upgrade is tested with <=, so it may use the budget up to
                        // exactly maintPP.
                        int cost = Game.M.map[p.x, p.y].naval.group[i].UpgradeCost();
                        if (cost + reinforceCount[Game.M.map[p.x, p.y].naval.group[i].owner] <= maintPP[Game.M.map[p.x, p.y].naval.group[i].owner])
                        {
                            Game.M.map[p.x, p.y].naval.group[i].Upgrade();
                            reinforceCount[Game.M.map[p.x, p.y].naval.group[i].owner] += cost;
                            upgradeCount[Game.M.map[p.x, p.y].naval.group[i].owner] += 1;
                        }
                    }
                }
            }
        }


        foreach (Hex.MapXY p in landPriorityListGScore)
        {
            // Fix health
            if (Game.M.map[p.x, p.y].land.MayRepair(p.x, p.y) == true)
            {
                int manpower = 0;
                // RepairHealthLandCost returns the PP cost and writes the manpower the repair
                // needs into the ref argument.
                int cost = Game.M.map[p.x, p.y].land.RepairHealthLandCost(ref manpower); 
                // Land repair uses strict less-than against the budget and also needs the country
                // to hold at least that much manpower. Example: budget 20 with 15 spent: a cost of
                // 5 is refused because 20 < 20 is false, while a cost of 4 passes.
                if (cost + reinforceCount[Game.M.map[p.x, p.y].land.owner] < maintPP[Game.M.map[p.x, p.y].land.owner]
                    && manpower <= Game.M.country[Game.M.map[p.x, p.y].land.owner].manpower)
                {
                    Game.M.map[p.x, p.y].land.RepairHealth();
                    reinforceCount[Game.M.map[p.x, p.y].land.owner] += cost;
                    manpowerUsed[Game.M.map[p.x, p.y].land.owner] += manpower;
                    Game.M.map[p.x, p.y].UpdateLandOn();
                }
            }
            // Upgrade
            if (Game.M.map[p.x, p.y].land.MayUpgrade(p.x, p.y) == true)
            {
                int cost = Game.M.map[p.x, p.y].land.UpgradeCost();
                // Upgrades test with <=, unlike the repair test above. Example: budget 20 with 15
                // spent still allows an upgrade costing 5.
                if (cost + reinforceCount[Game.M.map[p.x, p.y].land.owner] <= maintPP[Game.M.map[p.x, p.y].land.owner])
                {
                    Game.M.map[p.x, p.y].land.Upgrade();
                    reinforceCount[Game.M.map[p.x, p.y].land.owner] += cost; 
                    upgradeCount[Game.M.map[p.x, p.y].land.owner] += 1;
                }
            }
        }


        foreach (Hex.MapXY p in airPriorityListGScore)
        {
            // Fix health
            if (Game.M.map[p.x, p.y].air.MayRepair(p.x, p.y) == true)
            {
                // Air repair needs no manpower and uses the same strict less-than budget test as
                // land repair.
                int cost = Game.M.map[p.x, p.y].air.RepairHealthAirCost();
                if (cost + reinforceCount[Game.M.map[p.x, p.y].air.owner] < maintPP[Game.M.map[p.x, p.y].air.owner])
                {
                    Game.M.map[p.x, p.y].air.RepairHealth();
                    reinforceCount[Game.M.map[p.x, p.y].air.owner] += cost;
                    Game.M.map[p.x, p.y].UpdateAirOn();
                }
            }
            // Upgrade
            if (Game.M.map[p.x, p.y].air.MayUpgrade(p.x, p.y) == true)
            {
                int cost = Game.M.map[p.x, p.y].air.UpgradeCost();
                if (cost + reinforceCount[Game.M.map[p.x, p.y].air.owner] <= maintPP[Game.M.map[p.x, p.y].air.owner])
                {
                    Game.M.map[p.x, p.y].air.Upgrade();
                    reinforceCount[Game.M.map[p.x, p.y].air.owner] += cost;
                    upgradeCount[Game.M.map[p.x, p.y].air.owner] += 1;
                }
            }
        }


        // Second naval pass: the non-priority members of the same hexes, after priority land and
        // air have drawn on the budget.
        foreach (Hex.MapXY p in navalNoPriorityList)
        {
            for (int i = 0; i < Game.M.map[p.x, p.y].naval.Count; i++)
            {
                if (Game.M.map[p.x, p.y].naval.group[i].Priority == false)
                {
                    // Fix health
                    if (Game.M.map[p.x, p.y].naval.group[i].MayRepair(p.x, p.y) == true)
                    {
                        float cost = Game.M.map[p.x, p.y].naval.group[i].repairCostPerStrength;
                        if (cost + reinforceCount[Game.M.map[p.x, p.y].naval.group[i].owner] <= maintPP[Game.M.map[p.x, p.y].naval.group[i].owner])
                        {
                            Game.M.map[p.x, p.y].naval.group[i].RepairHealth();
                            reinforceCount[Game.M.map[p.x, p.y].naval.group[i].owner] += (int)cost;
                            manpowerUsed[Game.M.map[p.x, p.y].naval.group[i].owner] += 1;
                            Game.M.map[p.x, p.y].UpdateNavalOn();
                        }
                    }
                    // Upgrade
                    if (Game.M.map[p.x, p.y].naval.group[i].MayUpgrade(p.x, p.y) == true)
                    {
                        int cost = Game.M.map[p.x, p.y].naval.group[i].UpgradeCost();
                        if (cost + reinforceCount[Game.M.map[p.x, p.y].naval.group[i].owner] <= maintPP[Game.M.map[p.x, p.y].naval.group[i].owner])
                        {
                            Game.M.map[p.x, p.y].naval.group[i].Upgrade();
                            reinforceCount[Game.M.map[p.x, p.y].naval.group[i].owner] += cost;
                            upgradeCount[Game.M.map[p.x, p.y].naval.group[i].owner] += 1;
                        }
                    }
                }
            }
        }
        // Front-line land units not marked priority come after every priority unit and the other
        // naval members.
        foreach (Hex.MapXY p in landFrontLineListGGScore)
        {
            // Fix health
            if (Game.M.map[p.x, p.y].land.MayRepair(p.x, p.y) == true)
            {
                int manpower = 0;
                int cost = Game.M.map[p.x, p.y].land.RepairHealthLandCost(ref manpower);
                if (cost + reinforceCount[Game.M.map[p.x, p.y].land.owner] < maintPP[Game.M.map[p.x, p.y].land.owner]
                    && manpower <= Game.M.country[Game.M.map[p.x, p.y].land.owner].manpower)
                {
                    Game.M.map[p.x, p.y].land.RepairHealth();
                    reinforceCount[Game.M.map[p.x, p.y].land.owner] += cost;
                    manpowerUsed[Game.M.map[p.x, p.y].land.owner] += manpower;
                    Game.M.map[p.x, p.y].UpdateLandOn();
                }
            }
            // Upgrade
            if (Game.M.map[p.x, p.y].land.MayUpgrade(p.x, p.y) == true)
            {
                int cost = Game.M.map[p.x, p.y].land.UpgradeCost();
                if (cost + reinforceCount[Game.M.map[p.x, p.y].land.owner] <= maintPP[Game.M.map[p.x, p.y].land.owner])
                {
                    Game.M.map[p.x, p.y].land.Upgrade();
                    reinforceCount[Game.M.map[p.x, p.y].land.owner] += cost;
                    upgradeCount[Game.M.map[p.x, p.y].land.owner] += 1;
                }
            }
        }
        // Land units neither priority nor next to enemy land are served only from budget still
        // left.
        foreach (Hex.MapXY p in landNoPriorityListGScore)
        {
            // Fix health
            if (Game.M.map[p.x, p.y].land.MayRepair(p.x, p.y) == true)
            {
                int mp = 0;
                int cost = Game.M.map[p.x, p.y].land.RepairHealthLandCost(ref mp);
                if (cost + reinforceCount[Game.M.map[p.x, p.y].land.owner] < maintPP[Game.M.map[p.x, p.y].land.owner]
                    && mp <= Game.M.country[Game.M.map[p.x, p.y].land.owner].manpower)
                {
                    Game.M.map[p.x, p.y].land.RepairHealth();
                    reinforceCount[Game.M.map[p.x, p.y].land.owner] += cost;
                    manpowerUsed[Game.M.map[p.x, p.y].land.owner] += mp;
                    Game.M.map[p.x, p.y].UpdateLandOn();
                }
            }
            // Upgrade
            if (Game.M.map[p.x, p.y].land.MayUpgrade(p.x, p.y) == true)
            {
                int cost = Game.M.map[p.x, p.y].land.UpgradeCost();
                if (cost + reinforceCount[Game.M.map[p.x, p.y].land.owner] <= maintPP[Game.M.map[p.x, p.y].land.owner])
                {
                    Game.M.map[p.x, p.y].land.Upgrade();
                    reinforceCount[Game.M.map[p.x, p.y].land.owner] += cost;
                    upgradeCount[Game.M.map[p.x, p.y].land.owner] += 1;
                }
            }
        }
        // Non-priority air units come last and receive whatever budget remains.
        foreach (Hex.MapXY p in airNoPriorityListGScore)
        {
            // Fix health
            if (Game.M.map[p.x, p.y].air.MayRepair(p.x, p.y) == true)
            {
                int cost = Game.M.map[p.x, p.y].air.RepairHealthAirCost();
                if (cost + reinforceCount[Game.M.map[p.x, p.y].air.owner] < maintPP[Game.M.map[p.x, p.y].air.owner])
                {
                    Game.M.map[p.x, p.y].air.RepairHealth();
                    reinforceCount[Game.M.map[p.x, p.y].air.owner] += cost;
                    Game.M.map[p.x, p.y].UpdateAirOn();
                }
            }
            // Upgrade
            if (Game.M.map[p.x, p.y].air.MayUpgrade(p.x, p.y) == true)
            {
                int cost = Game.M.map[p.x, p.y].air.UpgradeCost();
                if (cost + reinforceCount[Game.M.map[p.x, p.y].air.owner] <= maintPP[Game.M.map[p.x, p.y].air.owner])
                {
                    Game.M.map[p.x, p.y].air.Upgrade();
                    reinforceCount[Game.M.map[p.x, p.y].air.owner] += cost;
                    upgradeCount[Game.M.map[p.x, p.y].air.owner] += 1;
                }
            }
        }

        // Assign Game.M.country[i].maintPP properly
        for (int a = 0; a < ActionList.Count; a++)
        {
            // Settles the spend for acting countries only. Units of other owners may have been
            // repaired above, but their spend is not booked here.
            int index = ActionList[a];
            if (Game.M.country[index].ManpowerLow == true)
            {
                SideInfo.AddManpowerLow(index);
            }
            // The spend comes out of PPSaved, floored at 0. Example: PPSaved 8 with 12 spent gives
            // -4, stored as 0.
            Game.M.country[index].PPSaved -= reinforceCount[index];
            Game.M.country[index].PPSaved = Math.Max(0, Game.M.country[index].PPSaved);
            // maintPP and maintMP are added to the values zeroed at the start, so they end up
            // holding this turn's totals.
            Game.M.country[index].maintPP += reinforceCount[index];
            Game.M.country[index].maintMP += manpowerUsed[index];
        }


    }
    ////////////////////////////////////////////////////////////////////////////////////////////////////////

    private static void AdvancePlayer()
    {
        // Move order 1 becomes 2 after ResetAllies. Any other value returns to 1 after ResetAxis.
        // So moveOrderTurn alternates 1, 2, 1, and so on.
        if (Game.M.moveOrderTurn == 1)
        {
            Game.M.replay.ResetAllies();
            Game.M.moveOrderTurn++;
        }
        else
        {
            Game.M.replay.ResetAxis();
            Game.M.moveOrderTurn = 1;
        }
    }

    /// <summary>
    /// Runs right after AdvancePlayer. When the order has just returned to 1, the game turn is
    /// complete: the previous month's weather is saved, the politics counter and turn count rise,
    /// the date moves on by daysPerTurn, and weather for the new month is applied. Example:
    /// daysPerTurn 7 moves the 28th of a 30-day month to the 5th of the next month.
    /// </summary>
    private static void AdvanceTurn()
    {
        if (Game.M.moveOrderTurn == 1)
        {
            Weather.SavePrevious(Game.M.gameNowDate.Month);
            Politics.IncreaseCounter();
            Game.M.numOfGameTurnsPassed++;
            Game.M.gameNowDate = Game.M.gameNowDate.AddDays(Game.M.daysPerTurn);
            Weather.UpdateWeatherAndMap(Game.M.gameNowDate.Month);
        }
    }


    public static void CreateActionLists()
    {
        // The lists are cleared first, so repeated calls never duplicate entries.
        ActionList.Clear();
        ActionListMajor.Clear();
        ActiveList.Clear();


        // Index 0 is never listed. The loop runs to the length of the country array, not to
        // maxCountries.
        for (int country = 1; country < Game.M.country.Length; country++)
        {
            if (Game.M.country[country].active == true)
            {
                ActiveList.Add(country);

                if (Game.M.country[country].politics.surrendered == false)
                {
                    // moveOrderTurn is 1 or 2 here, so a country that is not a major and whose
                    // alliance is still 0 matches neither side and never acts until it joins in
                    // AllianceAndSurrender.
                    if (Game.M.country[country].IsMajorPower() && Game.M.country[country].politics.loyalty == Game.M.moveOrderTurn)
                    {
                        ActionList.Add(country);
                        ActionListMajor.Add(country);
                    }
                    if (Game.M.country[country].IsMajorPower() == false && Game.M.country[country].politics.alliance == Game.M.moveOrderTurn)
                    {
                        ActionList.Add(country);
                    }
                }
            }
        }

        // With nobody able to move, GameMenu.VictoryCalculate is raised. TurnCalculator then skips
        // the camera move that would read ActionList[0].
        if (ActionList.Count == 0)
        {
            GameMenu.VictoryCalculate = true;
        }
    }

    /// <summary>
    /// Runs before the turn flips, so IsItMyTurn selects land units of the side that just moved:
    /// they entrench and lose interdiction. Contested flags are cleared on every hex regardless of
    /// owner.
    /// </summary>
    private static void EntrenchmentContestedHexesAndInterdiction()
    {
        for (int i = 0; i < Game.M.mapWidth; i++)
        {
            for (int j = 0; j < Game.M.mapHeight; j++)
            {
                if (Game.M.map[i, j].HasLandUnit() && Game.M.country[Game.M.map[i, j].land.owner].IsItMyTurn())
                {
                    Game.M.map[i, j].land.Entrench();
                    Game.M.map[i, j].land.InterdictOff();
                }

                Game.M.map[i, j].ContestedOff();
            }

        }
    }


    /// <summary>
    /// For each acting country on move, turns finished construction items (buildQueueTime below 1)
    /// into pool counts and removes them from the queue. Transports, amphibious, merchant marine
    /// and escorts go to the pool of the country's Controller. Tankers, lorries, air transports and
    /// shipyards stay with the country. Transports, amphibious, tankers, merchant marine and
    /// escorts also give back their shipyardUsed cost.
    /// </summary>
    private static void RemoveConstructionUnitsFromBuildQueue()
    {
        for (int i = 0; i < ActionList.Count; i++)
        {
            int country = ActionList[i];
            if (Game.M.country[country].IsItMyTurn())
            {
                // Walks the queue backwards so RemoveAt(j) does not shift entries still to be
                // visited.
                for (int j = Game.M.buildQueue[country].Count - 1; j > -1; j--)
                {
                    if (Game.M.buildQueue[country][j].buildQueueTime < 1 && Game.M.kind.IsUnitConstruction(Game.M.buildQueue[country][j]))
                    {
                        // Construction kinds not matched below stay in the queue because
                        // returnFlag stays false.
                        bool returnFlag = false;

                        // Amounts added: 10 for transports, amphibious, lorries and merchant
                        // marine, and 1 for tankers, air transports, shipyards and escorts.
                        if (Game.M.buildQueue[country][j].kind == (int)Unit.ConstructionKind.Transport)
                        {
                            returnFlag = true;
                            Game.M.country[Game.M.country[country].Controller].transports += 10;
                            Game.M.country[country].shipyardUsed -= Game.M.kind.ConstructionShipyardCost((int)Unit.ConstructionKind.Transport);
                        }
                        if (Game.M.buildQueue[country][j].kind == (int)Unit.ConstructionKind.Amphibious)
                        {
                            returnFlag = true;
                            Game.M.country[Game.M.country[country].Controller].amphibs += 10;
                            Game.M.country[country].shipyardUsed -= Game.M.kind.ConstructionShipyardCost((int)Unit.ConstructionKind.Amphibious);
                        }
                        if (Game.M.buildQueue[country][j].kind == (int)Unit.ConstructionKind.Tanker)
                        {
                            returnFlag = true;
                            Game.M.country[country].tankers++;
                            Game.M.country[country].shipyardUsed -= Game.M.kind.ConstructionShipyardCost((int)Unit.ConstructionKind.Tanker);
                        }
                        if (Game.M.buildQueue[country][j].kind == (int)Unit.ConstructionKind.Lorry)
                        {
                            returnFlag = true;
                            Game.M.country[country].lorries += 10;
                        }
                        if (Game.M.buildQueue[country][j].kind == (int)Unit.ConstructionKind.AirTransport)
                        {
                            returnFlag = true;
                            Game.M.country[country].airTransports++;
                        }
                        if (Game.M.buildQueue[country][j].kind == (int)Unit.ConstructionKind.Shipyard)
                        {
                            returnFlag = true;
                            Game.M.country[country].shipyard++;
                        }
                        if (Game.M.buildQueue[country][j].kind == (int)Unit.ConstructionKind.MerchantMarine)
                        {
                            returnFlag = true;
                            Game.M.country[Game.M.country[country].Controller].merchantMarine += 10;
                            Game.M.country[country].shipyardUsed -= Game.M.kind.ConstructionShipyardCost((int)Unit.ConstructionKind.MerchantMarine);
                        }
                        if (Game.M.buildQueue[country][j].kind == (int)Unit.ConstructionKind.Escort)
                        {
                            returnFlag = true;
                            Game.M.country[Game.M.country[country].Controller].escorts++;
                            Game.M.country[country].shipyardUsed -= Game.M.kind.ConstructionShipyardCost((int)Unit.ConstructionKind.Escort);
                        }

                        if (returnFlag)
                        {
                            // The message names the item's owner and is filed under the current
                            // move order before the entry is removed.
                            ReportManager.GlobalAddMoveTurn(Game.M.country[Game.M.buildQueue[country][j].owner].name + "'s " + Game.M.kind.constructionName[Game.M.buildQueue[country][j].kind] + " added to availability pool", Game.M.moveOrderTurn);
                            Game.M.buildQueue[country].RemoveAt(j);
                        }
                    }
                }               
            }
        }
    }


    /// <summary>
    /// Charges oil upkeep for units of the side on move. oilUsed first counts units: one per land
    /// or air unit in supply-source range and below MaxSupplyLevel, one per member of a naval stack
    /// in a hex where IsFriendlyPortNeutralOrAtWar holds, or a fleet oil figure elsewhere. A unit
    /// is suppressed if OPSaved is below oilUsed / unitOilUpkeep at the moment it is counted.
    /// Finally oilUsed is divided by unitOilUpkeep and taken from OPSaved, floored at 0.
    /// </summary>
    private static void OilMaintenance()
    {
        foreach (int i in ActionList)
        {
            // Reset for acting countries only, because only their units are counted below.
            Game.M.country[i].oilUsed = 0;
        }

        for (int i = 0; i < Game.M.mapWidth; i++)
        {
            for (int j = 0; j < Game.M.mapHeight; j++)
            {
                if (Game.M.map[i, j].HasLandUnit())
                {
                    // Units at MaxSupplyLevel, or outside supply-source range, burn no oil here.
                    if (Game.M.map[i, j].supply.IsInSupplySourceRange() && Game.M.country[Game.M.map[i, j].land.owner].IsItMyTurn(Game.M.moveOrderTurn) && Game.M.map[i, j].supply.level < Supply.MaxSupplyLevel)
                    {
                        Game.M.country[Game.M.map[i, j].land.owner].oilUsed++;
                        // The test uses the count so far, so units scanned later are more likely
                        // to be suppressed. Example: unitOilUpkeep 4 and OPSaved 2: the first 8
                        // units pass, since 8 / 4 = 2 is not above 2, and from 12 units on the
                        // quotient is 3, so each further unit is suppressed.
                        if (Game.M.country[Game.M.map[i, j].land.owner].OPSaved < Game.M.country[Game.M.map[i, j].land.owner].oilUsed / Game.M.unitOilUpkeep)
                        {
                            Game.M.map[i, j].land.Suppress(Game.M.suppressionRecoveryBase);
                        }
                    }
                }
                if (Game.M.map[i, j].HasAirUnit())
                {
                    if (Game.M.map[i, j].supply.IsInSupplySourceRange() && Game.M.country[Game.M.map[i, j].air.owner].IsItMyTurn(Game.M.moveOrderTurn) && Game.M.map[i, j].supply.level < Supply.MaxSupplyLevel)
                    {
                        Game.M.country[Game.M.map[i, j].air.owner].oilUsed++;
                        if (Game.M.country[Game.M.map[i, j].air.owner].OPSaved < Game.M.country[Game.M.map[i, j].air.owner].oilUsed / Game.M.unitOilUpkeep)
                        {
                            Game.M.map[i, j].air.Suppress(Game.M.suppressionRecoveryBase);
                        }
                    }
                }
            }
        }
        // The naval pass runs after all land and air units, so fleets are tested against an oil
        // count already raised by them.
        for (int i = 0; i < Game.M.mapWidth; i++)
        {
            for (int j = 0; j < Game.M.mapHeight; j++)
            {
                if (Game.M.map[i, j].HasNavalUnit())
                {
                    // Owner and turn are taken from the first group member, and the whole stack is
                    // charged to that owner.
                    if (Game.M.country[Game.M.map[i, j].naval.group[0].owner].IsItMyTurn(Game.M.moveOrderTurn))
                    {
                        if (Game.M.map[i, j].IsFriendlyPortNeutralOrAtWar())
                        {
                            // In such a port each ship in the stack counts as one unit.
                            Game.M.country[Game.M.map[i, j].naval.group[0].owner].oilUsed += Game.M.map[i, j].naval.Count;
                            if (Game.M.country[Game.M.map[i, j].naval.group[0].owner].OPSaved < Game.M.country[Game.M.map[i, j].naval.group[0].owner].oilUsed / Game.M.unitOilUpkeep)
                            {
                                for (int k = 0; k < Game.M.map[i, j].naval.Count; k++)
                                {
                                    Game.M.map[i, j].naval.group[k].Suppress(Game.M.suppressionRecoveryBase);
                                }
                            }
                        }
                        else
                        {
                            // Fleet.OilUse is read right after CombatValue is called on this
                            // stack. The charge is premultiplied by unitOilUpkeep so the final
                            // division turns it back into OilUse units. Example: OilUse 3 with
                            // upkeep 4 adds 12, which counts as 3 after the division.
                            Game.M.map[i, j].naval.CombatValue();
                            Game.M.country[Game.M.map[i, j].naval.group[0].owner].oilUsed += (int)(Fleet.OilUse * Game.M.unitOilUpkeep);
                            if (Game.M.country[Game.M.map[i, j].naval.group[0].owner].OPSaved < Game.M.country[Game.M.map[i, j].naval.group[0].owner].oilUsed / Game.M.unitOilUpkeep)
                            {
                                for (int k = 0; k < Game.M.map[i, j].naval.Count; k++)
                                {
                                    Game.M.map[i, j].naval.group[k].Suppress(Game.M.suppressionRecoveryBase);
                                }
                            }
                        }
                    }
                }
            }
        }
        foreach (int i in ActionList)
        {
            // Division turns the accumulated count into oil points, and OPSaved is then reduced,
            // never below 0.
            Game.M.country[i].oilUsed /= Game.M.unitOilUpkeep;
            Game.M.country[i].OPSaved = Math.Max(0, Game.M.country[i].OPSaved - Game.M.country[i].oilUsed);
        }
    }


    /// <summary>
    /// Rebuilds supply for the side given by moveTurn in stages. It gives each hex a fresh Supply,
    /// flood-fills from primary source hexes and spreads levels, then does the same from ports that
    /// primary supply did not reach. A cleanup makes source None and level 0 agree. Then come
    /// convoy interdiction of port stockpiles, the HQ range boost, capture of empty hexes left
    /// without supply, and blocking of impassable hexes. Changed hexes are collected and redrawn at
    /// the end in one batch.
    /// </summary>
    public static void SupplyCalc(int moveTurn)
    {
        // Each hex's previous supply is kept before it gets a new Supply, so the capture and
        // redraw steps can compare old against new.
        Supply[,] previousSupply = new Supply[Game.M.mapWidth, Game.M.mapHeight];
        // Replaced by a zeroed array on every call, so last turn's HQ boosts never carry over.
        HQEffectivenessBonus = new int[Game.M.mapWidth, Game.M.mapHeight];
        // Marks hexes that an HQ raises by one level. The marks are applied in a separate pass, so
        // a hex covered by several HQs still gains only one level.
        bool[,] dueToHQchange = new bool[Game.M.mapWidth, Game.M.mapHeight];
        List<Hex.MapXY> list = new List<Hex.MapXY>();

        for (int x = 0; x < Game.M.mapWidth; x++)
        {
            for (int y = 0; y < Game.M.mapHeight; y++)
            {
                previousSupply[x, y] = Game.M.map[x, y].supply;
                Game.M.map[x, y].supply = new Supply();
            }
        }

        for (int mapX = 0; mapX < Game.M.mapWidth; mapX++)
        {
            for (int mapY = 0; mapY < Game.M.mapHeight; mapY++)
            {
                // Raided flags from the previous interdiction are cleared on every hex before
                // sources are found.
                Game.M.map[mapX, mapY].PortSupplyRaidedOff();
                // Primary sources are supply-source hexes owned and controlled by a
                // non-surrendered country on move. Hexes controlled by a neutral use a separate
                // flood fill.
                if (IsSupplySourceHex(mapX, mapY, Game.M.map[mapX, mapY].control, moveTurn) == true)
                {
                    if (Game.M.country[Game.M.map[mapX, mapY].control].IsNeutral())
                    {
                        Hex.BreadthAreaSupplySourceNeutral(mapX, mapY, (int)SupplyLine.SourceType.Primary);
                    }
                    else
                    {
                        Hex.BreadthAreaSupplySource(mapX, mapY, (int)SupplyLine.SourceType.Primary, moveTurn);
                    }
                }
            }
        }

        // Levels are spread from primary sources only after every primary area has been marked.
        for (int mapX = 0; mapX < Game.M.mapWidth; mapX++)
        {
            for (int mapY = 0; mapY < Game.M.mapHeight; mapY++)
            {
                if (IsSupplySourceHex(mapX, mapY, Game.M.map[mapX, mapY].control, moveTurn) == true)
                {
                    Hex.LandAndPortSupplyCalc(mapX, mapY, Supply.MaxSupplyLevel, moveTurn);
                }
            }
        }

        // A hex left at level 0 loses its source, so the port passes below can still claim it.
        for (int mapX = 0; mapX < Game.M.mapWidth; mapX++)
        {
            for (int mapY = 0; mapY < Game.M.mapHeight; mapY++)
            {
                if (Game.M.map[mapX, mapY].supply.level == 0)
                {
                    Game.M.map[mapX, mapY].supply.source = (int)SupplyLine.SourceType.None;
                }
            }
        }


        for (int mapX = 0; mapX < Game.M.mapWidth; mapX++)
        {
            for (int mapY = 0; mapY < Game.M.mapHeight; mapY++)
            {
                // Ports act as sources only where primary supply did not reach.
                if (IsPortSupplySourceHex(mapX, mapY, moveTurn) == true && Game.M.map[mapX, mapY].supply.source != (int)SupplyLine.SourceType.Primary)
                {
                    if (Game.M.country[Game.M.map[mapX, mapY].control].IsNeutral())
                    {
                        Hex.BreadthAreaSupplySourceNeutral(mapX, mapY, (int)SupplyLine.SourceType.Port);
                    }
                    else
                    {
                        Hex.BreadthAreaSupplySource(mapX, mapY, (int)SupplyLine.SourceType.Port,  moveTurn);
                    }
                }
            }
        }

        for (int mapX = 0; mapX < Game.M.mapWidth; mapX++)
        {
            for (int mapY = 0; mapY < Game.M.mapHeight; mapY++)
            {
                // Levels spread only from ports that the previous pass actually tagged as Port
                // sources.
                if (IsPortSupplySourceHex(mapX, mapY, moveTurn) == true && Game.M.map[mapX, mapY].supply.source == (int)SupplyLine.SourceType.Port)
                {
                    Hex.LandAndPortSupplyCalc(mapX, mapY, Supply.MaxSupplyLevel, moveTurn);
                }
            }
        }

        for (int mapX = 0; mapX < Game.M.mapWidth; mapX++)
        {
            for (int mapY = 0; mapY < Game.M.mapHeight; mapY++)
            {
                if (Game.M.map[mapX, mapY].supply.level == 0)
                {
                    Game.M.map[mapX, mapY].supply.source = (int)SupplyLine.SourceType.None;
                }
            }
        }


        // Makes source and level agree in the other direction: any hex with source None ends at
        // level 0.
        for (int mapX = 0; mapX < Game.M.mapWidth; mapX++)
        {
            for (int mapY = 0; mapY < Game.M.mapHeight; mapY++)
            {
                if (Game.M.map[mapX, mapY].supply.source == (int)SupplyLine.SourceType.None)
                {
                    Game.M.map[mapX, mapY].supply.level = 0;
                }
            }
        }



        // SUPPLY CONVOY INTERDICTION

        int defenseZone = Game.M.raiderSupplyDamageRange * 2;
        // Interdiction for each Port-sourced port. Enemy naval within raiderSupplyDamageRange in
        // the same water area adds raider value. Friendly naval not carrying land units, strictly
        // inside that range, adds escort value. Enemy support air in range with moves left raids
        // and may be intercepted, and friendly air in range adds defence. The raider-to-defender
        // ratio then cuts the port's stockpile.
        for (int x = 0; x < Game.M.mapWidth; x++)
        {
            for (int y = 0; y < Game.M.mapHeight; y++)
            {
                if (IsPortSupplySourceHex(x, y, moveTurn))
                {
                    if (Game.M.map[x, y].supply.source == (int)SupplyLine.SourceType.Port)
                    {
                        ReportManager.CombatLogClearCurrent();

                        // defenders starts at 1, so the division below always has a divisor, even
                        // for a port with no escort or air cover.
                        int raiders = 0;
                        int defenders = 1;

                        // The search area is twice the raid range. The naval checks filter by g
                        // against the raid range, so only the air checks use the outer hexes.
                        list = Hex.BreadthAreaSimple(x, y, defenseZone);
                        List<int> defenderSubs = new List<int>();
                        List<Unit> defGroup = new List<Unit>();
                        bool attackerNavalFound = false;
                        bool airFound = false;
                        string adversary = string.Empty;

                        foreach (Hex.MapXY g in list)
                        {
                            if (g.g <= Game.M.raiderSupplyDamageRange)
                            {
                                // Enemy naval counts only off-port and in the same water area.
                                // RaiderValue receives the A* distance, and any positive value
                                // marks naval involvement. Submarine fleets go into defGroup to
                                // take anti-sub damage later.
                                if (Game.M.map[g.x, g.y].HasEnemyNaval(Game.M.map[x, y].control) && !Game.M.map[g.x, g.y].IsPort() && Game.M.map[g.x, g.y].IsSameWaterArea(x, y))
                                {
                                    int distance = Hex.AstarNodeDistance(x, y, g.x, g.y);
                                    int radierValue = Game.M.map[g.x, g.y].naval.RaiderValue(distance);
                                    raiders += radierValue;
                                    if (radierValue > 0)
                                    {
                                        attackerNavalFound = true;
                                    }
                                    // adversary is overwritten by each raider found, so the report
                                    // names the alliance of the last raider scanned, naval or air.
                                    adversary = Game.M.allianceNames[Game.M.country[Game.M.map[g.x, g.y].naval.owner()].politics.alliance];
                                    if (Game.M.map[g.x, g.y].naval.IsSubFleet())
                                    {
                                        defGroup.AddRange(Game.M.map[g.x, g.y].naval.group);
                                    }
                                }
                            }
                            // Friendly escorts use strict less-than on both g and A* distance, so
                            // they must be one hex closer than raiders need to be.
                            if (g.g < Game.M.raiderSupplyDamageRange)
                            {
                                if (Game.M.map[g.x, g.y].HasFriendlyNaval() && !Game.M.map[g.x, g.y].naval.HasLandUnit() && !Game.M.map[g.x, g.y].IsPort() && Game.M.map[g.x, g.y].IsSameWaterArea(x, y))
                                {
                                    int distance = Hex.AstarNodeDistance(x, y, g.x, g.y);
                                    if (distance < Game.M.raiderSupplyDamageRange)
                                    {
                                        defenders += Game.M.map[g.x, g.y].naval.EscortValue();

                                        FleetStats.Details groupArmor = FleetStats.EffectivenessConvoyRaidOrBombardment(Game.M.map[g.x, g.y].naval.group);
                                        // Each point of eAntiSub adds one entry for the escort's
                                        // owner, so anti-sub damage later is weighted by that
                                        // count.
                                        for (int f = 0; f < groupArmor.eAntiSub; f++)
                                        {
                                            defenderSubs.Add(Game.M.map[g.x, g.y].naval.owner());
                                        }
                                    }
                                }
                            }
                            if (Game.M.map[g.x, g.y].HasEnemyAir(Game.M.map[x, y].control))
                            {
                                // Enemy air joins only with moves left, within its own range, in
                                // support mode and able to attack. It then spends 1 OP and oil.
                                if (Game.M.map[g.x, g.y].air.moveLeft > 0)
                                {
                                    if (g.g <= Game.M.map[g.x, g.y].air.range)
                                    {
                                        if (Game.M.map[g.x, g.y].air.IsSupportMode)
                                        {
                                            if (Game.M.map[g.x, g.y].air.CanAttack())
                                            {
                                                Game.M.map[g.x, g.y].air.Use1OP();
                                                adversary = Game.M.allianceNames[Game.M.country[Game.M.map[g.x, g.y].air.owner].politics.alliance];
                                                Damage d = new Damage();
                                                d.ClearVariables();
                                                Hex.MapXY interceptorEscort = Hex.Null;
                                                Hex.MapXY interceptor = Hex.Null;
                                                Game.M.map[g.x, g.y].air.UseOilToAttack();

                                                int controlPlayer = Game.M.map[x, y].control;
                                                // An interceptor over the port is looked up first.
                                                // EscortOverEnemyHex is searched only when an
                                                // interceptor was found.
                                                interceptor = MapFind.InterceptorOverFriendlyHex(x, y, controlPlayer);
                                                if (Hex.IsValidMapXY(interceptor))
                                                {
                                                    interceptorEscort = MapFind.EscortOverEnemyHex(x, y, controlPlayer);
                                                }
                                                // With both found, the escort fights the interceptor
                                                // and then the raider fights the interceptor. The
                                                // escort and the interceptor each take suppression
                                                // and show a popup.
                                                if (Hex.IsValidMapXY(interceptorEscort) && Hex.IsValidMapXY(interceptor))
                                                {
                                                    Game.M.map[interceptorEscort.x, interceptorEscort.y].air.UseOilToAttack();
                                                    Game.M.map[interceptor.x, interceptor.y].air.UseOilToAttack();

                                                    d.AirVsAirSupplyRaid(ref Game.M.map[interceptorEscort.x, interceptorEscort.y].air, ref Game.M.map[interceptor.x, interceptor.y].air);
                                                    Game.M.map[interceptorEscort.x, interceptorEscort.y].air.UseSuppressionToAttack();
                                                    ObjectManager.SetDamagePopup(interceptorEscort.x, interceptorEscort.y, (int)PopUp.Suppression, "S");

                                                    d.AirVsAirSupplyRaid(ref Game.M.map[g.x, g.y].air, ref Game.M.map[interceptor.x, interceptor.y].air);
                                                    Game.M.map[interceptor.x, interceptor.y].air.UseSuppressionToAttack();
                                                    ObjectManager.SetDamagePopup(interceptor.x, interceptor.y, (int)PopUp.Suppression, "S");
                                                }
                                                // With only an interceptor, it alone fights the
                                                // raider.
                                                if (Hex.IsValidMapXY(interceptorEscort) == false && Hex.IsValidMapXY(interceptor))
                                                {
                                                    Game.M.map[interceptor.x, interceptor.y].air.UseOilToAttack();
                                                    d.AirVsAirSupplyRaid(ref Game.M.map[g.x, g.y].air, ref Game.M.map[interceptor.x, interceptor.y].air);
                                                    Game.M.map[interceptor.x, interceptor.y].air.UseSuppressionToAttack();
                                                    ObjectManager.SetDamagePopup(interceptor.x, interceptor.y, (int)PopUp.Suppression, "S");
                                                }

                                                // A surviving raider adds half its eNavalAir, at
                                                // least 1, truncated, and loses its remaining moves.
                                                // Example: eNavalAir 5 gives max(2.5, 1) = 2.5,
                                                // which adds 2. airFound is set even if the raider
                                                // was shot down.
                                                if (Game.M.map[g.x, g.y].air.health > 0)
                                                {
                                                    raiders += (int)Math.Max(Game.M.map[g.x, g.y].air.eNavalAir / 2f, 1f);
                                                    Game.M.map[g.x, g.y].air.moveLeft = 0;
                                                }
                                                airFound = true;
                                            }
                                        }
                                    }
                                }
                            }
                            if (Game.M.map[g.x, g.y].HasFriendlyAir())
                            {
                                int distance = Hex.AstarNodeDistance(x, y, g.x, g.y);
                                if (distance <= Game.M.map[g.x, g.y].air.range)
                                {
                                    // Friendly air in range adds the same half-eNavalAir, at least
                                    // 1, with no mode or moves needed, and one anti-sub entry per
                                    // eAntiSub point for its Controller.
                                    defenders += (int)Math.Max(Game.M.map[g.x, g.y].air.eNavalAir / 2f, 1f);

                                    for (int f = 0; f < Game.M.map[g.x, g.y].air.eAntiSub; f++)
                                    {
                                        defenderSubs.Add(Game.M.map[g.x, g.y].air.Controller);
                                    }
                                }
                            }
                        }

                        // strengthLost is twice the truncated raider/defender ratio. Example:
                        // raiders 7, defenders 2, portSize 4: 7 / 2 = 3, so strengthLost is 6,
                        // netStrengthLoss is max(4 - 6, 1) = 1, and the excess strengthLost -
                        // portSize is 2.
                        int strengthLost = (2 * (raiders / defenders));
                        int netStrengthLoss = Math.Max(Game.M.map[x, y].portSize - strengthLost, 1);
                        strengthLost -= Game.M.map[x, y].portSize;

                        // A frozen port keeps its stockpile untouched and is not re-spread.
                        if (Game.M.map[x, y].IsFrozen() == false)
                        {
                            // Otherwise the stockpile is reset to netStrengthLoss *
                            // portSizeSupplyAmount, and any excess removes 5 more per point,
                            // floored at 0. Continuing the example with portSizeSupplyAmount 10: 1
                            // * 10 = 10, then 10 - 5 * 2 = 0. With no raiders the stockpile resets
                            // to portSize * portSizeSupplyAmount.
                            Game.M.map[x, y].portSupply10 = Math.Max(netStrengthLoss * Game.M.portSizeSupplyAmount, 0);

                            if (strengthLost > 0)
                            {
                                Game.M.map[x, y].portSupply10 = Math.Max(Game.M.map[x, y].portSupply10 - (5 * strengthLost), 0);
                            }
                            // Levels are spread again from this port after its stockpile changes.
                            Hex.LandAndPortSupplyCalc(x, y, Supply.MaxSupplyLevel, moveTurn);
                        }

                        if (raiders > 0)
                        {


                            // The reported loss is a full stockpile of portSize *
                            // portSizeSupplyAmount minus what is left. In the example that is 40 -
                            // 0 = 40.
                            int deltaSupply = (Game.M.map[x, y].portSize * Game.M.portSizeSupplyAmount) - Game.M.map[x, y].portSupply10;
                            string report = string.Empty;
                            // The message wording depends on which kinds of attacker took part.
                            if (attackerNavalFound == true && airFound == false)
                            {
                                report = Utility.String("Supply convoy attacked at ", x.ToString(), ", ", y.ToString(), " destroying ", deltaSupply.ToString(), " stockpile by ", adversary, " naval forces");
                            }
                            if (attackerNavalFound == false && airFound == true)
                            {
                                report = Utility.String("Supply convoy attacked at ", x.ToString(), ", ", y.ToString(), " destroying ", deltaSupply.ToString(), " stockpile by ", adversary, " air forces");
                            }
                            if (attackerNavalFound == true && airFound == true)
                            {
                                report = Utility.String("Supply convoy attacked at ", x.ToString(), ", ", y.ToString(), " destroying ", deltaSupply.ToString(), " stockpile by ", adversary, " naval and air forces");
                            }

                            // Submarine raiders take anti-sub damage summed from
                            // EscortArea.DamageToSub over every entry in defenderSubs.
                            if (defGroup.Count > 0)
                            {
                                int subAttack = 0;
                                foreach (int p in defenderSubs)
                                {
                                    subAttack += EscortArea.DamageToSub(p);
                                }

                                Damage dd = new Damage();
                                dd.SupplyConvoyDefense(ref defGroup, subAttack);



                            }

                            Game.M.map[x, y].PortSupplyRaidedOn();
                            Game.M.replay.AddAttackOther(x, y);

                            // Random.Range(0, 100) yields 0 to 99, so
                            // portSupplyChanceTransportSinks acts as a percent chance. The
                            // merchant marine count is not taken below 0, but the sinking line is
                            // added to the report either way.
                            if (UnityEngine.Random.Range(0, 100) < Game.M.portSupplyChanceTransportSinks)
                            {
                                if (Game.M.country[Game.M.map[x, y].control].merchantMarine > 0)
                                {
                                    Game.M.country[Game.M.map[x, y].control].merchantMarine--;
                                }
                                report += "\nA merchant marine carrying supplies was sunk.";
                            }
                            
                            ReportManager.CombatLogAddText(report);
                            ReportManager.CombatLogCreate(x, y, "Supply Interdiction");
                            ReportManager.GlobalAddMoveTurn(report, Game.M.moveOrderTurn);
                            
                            SideInfo.AddSupplyinterdiction(x, y);
                        }
                    }
                }
            }
        }

        // HQ boost: each supplied HQ of the side on move sets maxHQ_SupplyIncrease on its own hex
        // and on friendly land within CommandRange. Those hexes also take the HQ hex's source.
        List<Hex.MapXY> secondarySupply = new List<Hex.MapXY>();

        for (int i = 0; i < Game.M.mapWidth; i++)
        {
            for (int j = 0; j < Game.M.mapHeight; j++)
            {
                if (Game.M.map[i, j].HasHQ() && Game.M.country[Game.M.map[i, j].land.owner].IsItMyTurn(moveTurn) == true && Game.M.map[i, j].supply.IsSupplied() == true)
                {
                    HQEffectivenessBonus[i, j] = Game.M.maxHQ_SupplyIncrease;
                    secondarySupply = Hex.BreadthAreaLandFriendly(i, j, Game.M.map[i, j].land.owner, Game.M.CommandRange);
                    for (int p = 0; p < secondarySupply.Count; p++)
                    {
                        HQEffectivenessBonus[secondarySupply[p].x, secondarySupply[p].y] = Game.M.maxHQ_SupplyIncrease;
                        Game.M.map[secondarySupply[p].x, secondarySupply[p].y].supply.source = Game.M.map[i, j].supply.source;

                        // Only hexes below level 8 are marked. Example: level 7 becomes 8, while
                        // level 8 stays 8.
                        if (Game.M.map[secondarySupply[p].x, secondarySupply[p].y].supply.level < 8)
                        {
                            dueToHQchange[secondarySupply[p].x, secondarySupply[p].y] = true;
                        }
                    }
                }
            }
        }

        for (int i = 0; i < Game.M.mapWidth; i++)
        {
            for (int j = 0; j < Game.M.mapHeight; j++)
            {
                if (dueToHQchange[i, j])
                {
                    // Applied after all HQs are processed, so overlapping command ranges still add
                    // one level at most.
                    Game.M.map[i, j].supply.level++;
                }
            }
        }

        List<Hex.MapXY> supplyChanges = new List<Hex.MapXY>();

        for (int i = 0; i < Game.M.mapWidth; i++)
        {
            for (int j = 0; j < Game.M.mapHeight; j++)
            {

                // Capture: a land hex of a non-neutral country on move that has no source now
                // (source equal to Game.M.none), ManpowerMoraleValue 0 and no land or air unit
                // passes to the Controller of a neighbour. That neighbour must have had a supply
                // source last turn, and its controller must be at war with the hex's current
                // controller.
                if (Game.M.country[Game.M.map[i, j].control].IsNeutral() == false)
                {
                    if (Game.M.country[Game.M.map[i, j].control].IsItMyTurn(moveTurn) && Game.M.map[i, j].supply.source == Game.M.none && Game.M.map[i, j].ManpowerMoraleValue == 0)
                    {

                        List<Hex.MapXY> l = Hex.Get6HexArea(i, j);
                        foreach (Hex.MapXY t in l)
                        {
                            if (previousSupply[t.x, t.y].source > 0 && Game.M.map[i, j].IsLand() && Game.M.map[i, j].HasEmptyLand && Game.M.map[i, j].HasEmptyAir && Game.M.country[Game.M.map[t.x, t.y].control].politics.atWar[Game.M.map[i, j].control])
                            {
                                Game.M.map[i, j].control = Game.M.country[Game.M.map[t.x, t.y].control].Controller;
                                supplyChanges.Add(Hex.ConvertMapXY(i, j));
                                MapManager.ChangeSingle((int)Tilemap.Control, i, j);
                            }
                        }
                    }
                }

                // A changed level is queued for redraw with g holding the level plus RailImage()
                // for the supply tilemap.
                if (previousSupply[i, j].level != Game.M.map[i, j].supply.level)
                {
                    supplyChanges.Add(Hex.ConvertMapXY(i, j, Game.M.map[i, j].supply.level + Game.M.map[i, j].RailImage()));
                }
            }
        }


        for (int i = 0; i < Game.M.mapWidth; i++)
        {
            for (int j = 0; j < Game.M.mapHeight; j++)
            {
                // Impassable or blocked hexes are forced to no source and level 0, and they are
                // queued for redraw even when unchanged.
                if (Game.M.map[i, j].IsImpassable() || Game.M.map[i, j].IsBlocked())
                {
                    Game.M.map[i, j].supply.source = (int)SupplyLine.SourceType.None;
                    Game.M.map[i, j].supply.level = 0;
                    supplyChanges.Add(Hex.ConvertMapXY(i, j, 0));                    
                }
                // Port suppression is cleared on every hex only after this turn's port sources
                // were decided with it.
                Game.M.map[i, j].PortSuppresionOff();
            }
        }


        // All changes go to the Supply tilemap in one batch. A hex can appear in the list more
        // than once.
        MapManager.ChangeListWithGScore((int)Tilemap.Supply, supplyChanges);
    }


    /// <summary>
    /// Runs railRepairRate rounds. Each round finds damaged rail hexes with supply above 0 that
    /// have an undamaged rail hex at supply 4.5 or more in their Get7HexArea, then repairs all of
    /// them after the scan. A hex repaired in one round can therefore seed repair in the next.
    /// Example: rate 2 can mend a damaged stretch two hexes deep from intact supplied rail, if the
    /// first mended hex has enough supply.
    /// </summary>
    private static void RepairRail()
    {
        List<Hex.MapXY> list = new List<Hex.MapXY>();
        for (int k = 0; k < Game.M.railRepairRate; k++)
        {
            for (int i = 0; i < Game.M.mapWidth; i++)
            {
                for (int j = 0; j < Game.M.mapHeight; j++)
                {
                    if (Game.M.map[i, j].IsDamagedRail() && Game.M.map[i, j].supply.level > 0)
                    {
                        foreach (Hex.MapXY i2 in Hex.Get7HexArea(i, j))
                        {
                            if (Game.M.map[i2.x, i2.y].supply.level >= 4.5f && Game.M.map[i2.x, i2.y].IsUndamagedRail())
                            {
                                list.Add(Hex.ConvertMapXY(i, j, Game.M.map[i, j].supply.level));
                                break;
                            }
                        }
                    }
                }
            }
            foreach (Hex.MapXY i in list)
            {
                Game.M.map[i.x, i.y].RepairRail();
            }
        }
    }


    /// <summary>
    /// Draws source markers on the Supply tilemap. A hex with damaged rail shows a rail-source
    /// mark, a port-source mark, or its level offset by RailDisabled. Any other hex is drawn only
    /// when it is a rail source, or a port source whose supply is port-sourced, shown disabled when
    /// its stockpile is 0 or less. All other hexes are left as SupplyCalc drew them.
    /// </summary>
    public static void UpdateSupplySourceImage(int moveTurn)
    {
        for (int i = 0; i < Game.M.mapWidth; i++)
        {
            for (int j = 0; j < Game.M.mapHeight; j++)
            {
                if (Game.M.map[i, j].IsDamagedRail())
                {
                    if (IsSupplySourceHex(i, j, Game.M.map[i, j].control, moveTurn))
                    {
                        MapManager.ChangeSingle((int)Tilemap.Supply, i, j, (int)Constant.RailSource);
                    }
                    else if (IsPortSupplySourceHex(i, j, moveTurn))
                    {
                        MapManager.ChangeSingle((int)Tilemap.Supply, i, j, (int)Constant.PortSource);
                    }
                    else
                    {
                        MapManager.ChangeSingle((int)Tilemap.Supply, i, j, Game.M.map[i, j].supply.level + (int)Constant.RailDisabled);
                    }
                }
                else
                {
                    if (IsSupplySourceHex(i, j, Game.M.map[i, j].control, moveTurn))
                    {
                        MapManager.ChangeSingle((int)Tilemap.Supply, i, j, (int)Constant.Rail);
                    }
                    else if (IsPortSupplySourceHex(i, j, moveTurn) && Game.M.map[i, j].supply.IsPortSupplySource())
                    {
                        // A port out of stock is drawn as disabled.
                        if (Game.M.map[i, j].portSupply10 <= 0)
                        {
                            MapManager.ChangeSingle((int)Tilemap.Supply, i, j, (int)Constant.PortDisabled);
                        }
                        else
                        {
                            MapManager.ChangeSingle((int)Tilemap.Supply, i, j, (int)Constant.Port);
                        }
                    }
                }
            }
        }
    }


    /// <summary>
    /// Resupplies units of the side on move. Land units go through SupplyLand and naval stacks are
    /// handled inline in one map pass. Air units go through SupplyAir in a second full pass, so air
    /// draws on port stockpiles only after every land unit has taken its share.
    /// </summary>
    public static void SupplyUnits()
    {
        for (int i = 0; i < Game.M.mapWidth; i++)
        {
            for (int j = 0; j < Game.M.mapHeight; j++)
            {
                // Called for every hex. SupplyLand itself skips hexes without a land unit of the
                // side on move.
                SupplyLand(i, j, Game.M.map[i, j].supply.level);

                if (Game.M.map[i, j].naval.Count > 0)
                {
                    bool noSupply = false;
                    bool lowSupply = false;

                    if (Game.M.country[Game.M.map[i, j].naval.owner()].IsItMyTurn())
                    {
                        // A stack in a hex with supply above 0 gets full supplies and suppression
                        // removal that grows with the level. In a major port every member is
                        // served.
                        if (Game.M.map[i, j].supply.level > 0)
                        {
                            if (Game.M.map[i, j].IsMajorPort())
                            {
                                foreach (Unit u in Game.M.map[i, j].naval.group)
                                {
                                    u.GiveUnitSupplies();
                                    u.SuppressRemoval(Game.M.suppressionRecoveryBase + Game.M.map[i, j].supply.level * Game.M.suppressionRecoveryPerSupplyLevel);
                                }
                            }
                            else
                            {
                                // Elsewhere only the first portSize members are served, in group
                                // order. Example: portSize 2 with 3 ships serves two. With
                                // portSize 0 the counter goes negative, never reaches 0, and every
                                // member is served.
                                int portSupply = Game.M.map[i, j].portSize;
                                foreach (Unit u in Game.M.map[i, j].naval.group)
                                {
                                    u.GiveUnitSupplies();
                                    u.SuppressRemoval(Game.M.suppressionRecoveryBase + Game.M.map[i, j].supply.level * Game.M.suppressionRecoveryPerSupplyLevel);
                                    portSupply--;
                                    if (portSupply == 0)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                        else if (Game.IsAITurn())
                        {
                            // AI Fleet supply level 0
                            bool tankerSupply = false;
                            // On an AI turn, an unsupplied stack carrying land units or marked as
                            // a beachhead uses one tanker if one is available and then loses no
                            // supplies this turn.
                            if (Game.M.map[i, j].naval.HasLandUnit() || Game.M.map[i, j].naval.IsBeachHeadG)
                            {
                                if (Game.M.country[Game.M.map[i, j].naval.owner()].HasAvailableTankers)
                                {
                                    Game.M.country[Game.M.map[i, j].naval.owner()].tankers--;
                                    tankerSupply = true;
                                }
                            }

                            if (tankerSupply == false)
                            {
                                // Otherwise each member that is not land branch loses
                                // supplyTurnLoss, floored at 0, while carried land units keep
                                // theirs. A member below halfUnitSupplyLevel flags low supply, and
                                // one at 0 flags no supply.
                                foreach (Unit u in Game.M.map[i, j].naval.group)
                                {
                                    if (u.IsLandBranch() == false)
                                    {
                                        u.supplies = Math.Max(0, u.supplies - Game.M.supplyTurnLoss);
                                    }

                                    if (u.supplies < Game.M.halfUnitSupplyLevel)
                                    {
                                        lowSupply = true;
                                    }

                                    if (u.supplies == 0)
                                    {
                                        noSupply = true;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Human side: the same loss and flags, with no tanker option.
                            foreach (Unit u in Game.M.map[i, j].naval.group)
                            {
                                if (u.IsLandBranch() == false)
                                {
                                    u.supplies = Math.Max(0, u.supplies - Game.M.supplyTurnLoss);
                                }

                                if (u.supplies < Game.M.halfUnitSupplyLevel)
                                {
                                    lowSupply = true;
                                }

                                if (u.supplies == 0)
                                {
                                    noSupply = true;
                                }
                            }
                        }
                    }

                    // NO takes precedence over LOW, so a stack with both flags is reported once as
                    // NO.
                    if (noSupply == true)
                    {
                        ReportManager.GlobalAddMoveTurn(Utility.String(i.ToString(), ", ", j.ToString(), " - Fleet has <color=red>NO</color> supplies"), Game.M.moveOrderTurn);
                        SideInfo.AddSupplyNone(i, j);
                    }
                    else if (lowSupply == true)
                    {
                        ReportManager.GlobalAddMoveTurn(Utility.String(i.ToString(), ", ", j.ToString(), " - Fleet has <color=yellow>LOW</color> supplies"), Game.M.moveOrderTurn);
                        SideInfo.AddSupplyLow(i, j);
                    }
                }
            }
        }


        for (int x = 0; x < Game.M.mapWidth; x++)
        {
            for (int y = 0; y < Game.M.mapHeight; y++)
            {
                // Air
                SupplyAir(x, y, Game.M.map[x, y].supply.level);
            }
        }
    }

    /// <summary>
    /// True only for a supply-source hex whose owner and control both equal player, with that
    /// player on move for checkMoveOrder and not surrendered. A source whose control differs from
    /// its owner supplies neither side.
    /// </summary>
    public static bool IsSupplySourceHex(int mapX, int mapY, int player, int checkMoveOrder)
    {
        return Game.M.map[mapX, mapY].IsSupplySource() && Game.M.country[player].IsItMyTurn(checkMoveOrder) && Game.M.map[mapX, mapY].owner == player && Game.M.map[mapX, mapY].control == player && Game.M.country[player].politics.surrendered == false;
    }

    /// <summary>
    /// A port counts when its controller is on move and the port is not suppressed. Ownership is
    /// not checked, so a captured port serves its new controller.
    /// </summary>
    public static bool IsPortSupplySourceHex(int x, int y, int checkMoveOrder)
    {
        return Game.M.map[x, y].IsPort() && Game.M.country[Game.M.map[x, y].control].IsItMyTurn(checkMoveOrder) && Game.M.map[x, y].IsPortSuppressed() == false;
    }

    /// <summary>
    /// Sets detectionLevel on every hex: 9 on land hexes whose controller is on move and 1
    /// elsewhere. It spreads outward, losing 1 per ring, subtracts the weather DetectionModifier
    /// with a floor of 1, and finally refreshes the units on each hex with UpdateUnitsWithDLReset.
    /// </summary>
    private static void FogAndNavalDetectionLevelAndResetUnitsCalc()
    {
        for (int i = 0; i < Game.M.mapWidth; i++)
        {
            for (int j = 0; j < Game.M.mapHeight; j++)
            {
                Game.M.map[i, j].detectionLevel = 1;
                if (Game.M.map[i, j].IsLand() && Game.M.map[i, j].IsControllersTurn())
                {
                    Game.M.map[i, j].detectionLevel = 9;
                }
            }
        }


        List<Hex.MapXY> list = new List<Hex.MapXY>();
        // Levels are processed from 9 down, so each ring is seeded only after higher levels have
        // spread, and Math.Max keeps the strongest value. Example: a sea hex two steps from own
        // land gets 9, then 8, then 7.
        for (int k = 9; k > 1; k--)
        {
            for (int i = 0; i < Game.M.mapWidth; i++)
            {
                for (int j = 0; j < Game.M.mapHeight; j++)
                {
                    if (Game.M.map[i, j].detectionLevel == k)
                    {
                        list = Hex.Get7HexArea(i, j);
                        for (int m = 0; m < list.Count; m++)
                        {
                            Game.M.map[list[m].x, list[m].y].detectionLevel = Math.Max(Game.M.map[list[m].x, list[m].y].detectionLevel, k - 1);
                        }
                    }
                }
            }
        }

        for (int i = 0; i < Game.M.mapWidth; i++)
        {
            for (int j = 0; j < Game.M.mapHeight; j++)
            {
                // Example: level 3 with a modifier of 4 gives -1, raised to 1.
                Game.M.map[i, j].detectionLevel -= Game.M.map[i, j].weather.DetectionModifier();
                if (Game.M.map[i, j].detectionLevel < 1)
                {
                    Game.M.map[i, j].detectionLevel = 1;
                }

                Game.M.map[i, j].UpdateUnitsWithDLReset();
            }
        }
    }


    /// <summary>
    /// Resets the pools of acting countries. Then, for every land or air unit carried in a naval
    /// group whose owner is on move, adds its TransportCost to transportsUsed of its Controller.
    /// </summary>
    public static void ResetCountryAbilities()
    {
        for (int i = 0; i < ActionList.Count; i++)
        {
            Game.M.country[ActionList[i]].ResetPools();
        }

        for (int i = 0; i < Game.M.mapWidth; i++)
        {
            for (int j = 0; j < Game.M.mapHeight; j++)
            {
                foreach (Unit k in Game.M.map[i, j].naval.group)
                {
                    if (k.IsLandBranch() || k.IsAirBranch())
                    {
                        if (Game.M.country[k.owner].IsItMyTurn())
                        {
                            Game.M.country[k.Controller].transportsUsed += k.TransportCost;
                        }
                    }
                }
            }
        }
    }


    /// <summary>
    /// Zeroes production, oil and shipping display totals for all active countries on both sides.
    /// ProductionCalc refills them only for acting countries, so the side that just moved shows 0
    /// until its own next ProductionCalc.
    /// </summary>
    public static void ResourceDisplayCalc()
    {
        foreach (int country in ActiveList)
        {
            Game.M.country[country].production = 0;
            Game.M.country[country].productionDamaged = 0;
            Game.M.country[country].shippedProd = 0;
            Game.M.country[country].strategicResource = 0;
            Game.M.country[country].oil = 0;
            Game.M.country[country].oilDamaged = 0;
            Game.M.country[country].shippedOil = 0;
        }
    }


    /// <summary>
    /// Computes income for acting countries. It drops expired trades and adds manpower, then walks
    /// each controlled hex. Majors take resources in primary supply directly and ship port-supplied
    /// ones to the capital as new trades. Cooperating minors send part of their output to their
    /// controller. Agreement trades are then paid, convoy traffic fills shippingConvoy, enemy
    /// fleets on routes attack convoys, and the results go into production, PPSaved and OPSaved.
    /// </summary>
    private static void ProductionCalc(int moveOrder)
    {
        int[] shippedProd = new int[Game.M.maxCountries];
        int[] shippedOil = new int[Game.M.maxCountries];
        int[] convoyedProdToMajor = new int[Game.M.maxCountries];
        int[] convoyedOilToMajor = new int[Game.M.maxCountries];

        // One entry per merchant marine of every acting non-neutral country, handed by ref to each
        // convoy attack.
        List<int> slots = new List<int>();
        for (int i = 0; i < ActionList.Count; i++)
        {
            if (Game.M.country[ActionList[i]].IsNotNeutral())
            {
                for (int j = 0; j < Game.M.country[ActionList[i]].merchantMarine; j++)
                {
                    slots.Add(ActionList[i]);
                }
            }
        }

        // Convoy traffic per country slice and hex. Only the slices of acting countries are later
        // summed into shippingConvoy.
        int[,,] convoyBonus = new int[Game.M.maxCountries, Game.M.mapWidth, Game.M.mapHeight];
        shippingConvoy = new int[Game.M.mapWidth, Game.M.mapHeight];
        float[] production = new float[Game.M.maxCountries];
        List<Hex.MapXY> resourceTrail = new List<Hex.MapXY>();
        Trade trade;


        // Remove expired trades
        for (int i = Game.M.trade.Count - 1; i >= 0; i--)
        {
            // Walked backwards so RemoveAt keeps unvisited indices valid. Agreements end only when
            // BreakTradeTest says so. Every other trade is removed when its destination is on move
            // or has surrendered, before this pass adds fresh ones.
            if (Game.M.trade[i].IsAgreement)
            {
                if (Game.M.trade[i].BreakTradeTest())
                {
                    ReportManager.GlobalAdd(Game.M.country[Game.M.trade[i].originOwner].name + " stopped trade with " + Game.M.country[Game.M.trade[i].destinationOwner].name);
                    Game.M.trade.RemoveAt(i);
                }
            }
            else
            {
                if (Game.M.country[Game.M.trade[i].destinationOwner].IsItMyTurn(moveOrder) || Game.M.country[Game.M.trade[i].destinationOwner].politics.surrendered == true)
                {
                    Game.M.trade.RemoveAt(i);
                }
            }
        }


        for (int i = 0; i < ActionList.Count; i++)
        {
            Game.M.country[ActionList[i]].merchantMarine = Math.Max(Game.M.country[ActionList[i]].merchantMarine, 0);
            Game.M.country[ActionList[i]].transports = Math.Max(Game.M.country[ActionList[i]].transports, 0);
            int country = ActionList[i];

            // Tweaked manpower attrition
            Game.M.country[country].manpower += Game.M.country[country].manpowerProduction 
                                                * Game.M.country[country].politics.moral 
                                                / Math.Max(1, Game.M.country[country].politics.maxMoral);
            // The manpower gain is manpowerProduction scaled by moral over maxMoral, with a
            // divisor of at least 1, then capped at maxManpower. Example: production 10, moral 20,
            // maxMoral 40 gives 10 * 20 / 40 = 5.
            Game.M.country[country].manpower = Math.Min(Game.M.country[country].manpower, Game.M.country[country].maxManpower);

            for (int x = 0; x < Game.M.mapWidth; x++)
            {
                for (int y = 0; y < Game.M.mapHeight; y++)
                {
                    if (Game.M.map[x, y].control == country)
                    {
                        // A strategic resource in supply-source range counts for the country if it
                        // is a major, otherwise for the hex's controllerColor.
                        if (Game.M.map[x, y].IsStrategicResource() && Game.M.map[x, y].supply.IsInSupplySourceRange())
                        {
                            if (Game.M.country[country].IsMajorPower())
                            {
                                Game.M.country[Game.M.map[x, y].control].strategicResource++;
                            }
                            else
                            {
                                Game.M.country[Game.M.map[x, y].controllerColor].strategicResource++;
                            }
                        }

                        if (Game.M.map[x, y].HasResources())
                        {
                            if (Game.M.country[country].IsMajorPower())
                            {
                                // For a major, resources in primary supply with level above 0 add
                                // ProductionOperational to production and OilOperational straight
                                // into OPSaved. The display totals add OilValue and damage, and
                                // the hex's resources are repaired.
                                if (Game.M.map[x, y].supply.IsInPrimarySupplyAndLevelAbove0())
                                {
                                    production[country] += Game.M.map[x, y].ProductionOperational;
                                    Game.M.country[country].OPSaved += Game.M.map[x, y].OilOperational;

                                    if (Game.M.map[x, y].ProductionUseValue > 0)
                                    {
                                        Game.M.country[country].productionDamaged += Game.M.map[x, y].productionDamaged;
                                    }
                                    Game.M.country[country].oil += Game.M.map[x, y].OilValue;
                                    Game.M.country[country].oilDamaged += Game.M.map[x, y].oilDamaged;
                                    Game.M.map[x, y].RepairResources();
                                }
                                else if (Game.M.map[x, y].supply.IsPortSupplySource() && Game.M.country[country].CapitalExists())
                                {
                                    // A port-supplied resource hex needs a land-sea path to the
                                    // capital. With no path it yields nothing this turn, but
                                    // RepairResources still runs.
                                    resourceTrail = Hex.AStarProductionLandSea(x, y, Game.M.country[country].Capitol.x, Game.M.country[country].Capitol.y);
                                    if (resourceTrail.Count > 0)
                                    {
                                        if (Game.M.map[x, y].ProductionUseValue > 0)
                                        {
                                            Game.M.country[country].productionDamaged += Game.M.map[x, y].productionDamaged;
                                        }
                                        Game.M.country[country].oil += Game.M.map[x, y].OilValue;
                                        Game.M.country[country].oilDamaged += Game.M.map[x, y].oilDamaged;

                                        // Income moves only while IsConvoyRouteOnCheck holds.
                                        // Production and oil are each capped by
                                        // MerchantMarineAvailable and floored at 0, then added to
                                        // merchantMarineNeeded and to shippedProd and shippedOil.
                                        // Example: production 6, oil 3, available 4 gives prod 4,
                                        // oil 3 and 7 ships needed.
                                        if (Hex.IsConvoyRouteOnCheck)
                                        {
                                            int prod = Math.Min(Game.M.map[x, y].ProductionOperational, Game.M.country[country].MerchantMarineAvailable);
                                            prod = Math.Max(0, prod);
                                            Game.M.country[country].merchantMarineNeeded += prod;
                                            int oil = Math.Min(Game.M.map[x, y].OilOperational, Game.M.country[country].MerchantMarineAvailable);
                                            oil = Math.Max(0, oil);
                                            Game.M.country[country].merchantMarineNeeded += oil;


                                            shippedProd[country] += prod;
                                            shippedOil[country] += oil;

                                            trade = new Trade();
                                            trade.VerifyPath(resourceTrail);
                                            trade.originOwner = country;

                                            // The trade kind is Own when the country both owns and
                                            // controls the hex, and Conquest otherwise.
                                            if (Game.M.map[x, y].OwnAndControl(country))
                                            {
                                                trade.kind = Trade.Own;
                                            }
                                            else
                                            {
                                                trade.kind = Trade.Conquest;
                                            }

                                            trade.destinationOwner = country;
                                            for (int b = 0; b < resourceTrail.Count; b++)
                                            {
                                                // Route traffic is recorded in the slice of the
                                                // country's politics.majorControl.
                                                convoyBonus[Game.M.country[country].politics.majorControl, resourceTrail[b].x, resourceTrail[b].y] += prod + oil;
                                            }
                                            trade.PP = prod;
                                            trade.OP = oil;
                                            Game.M.trade.Add(trade);
                                        }
                                    }
                                    Game.M.map[x, y].RepairResources();
                                }
                            }
                            else 
                            {
                                if (Game.M.map[x, y].supply.IsInSupplySourceRange())
                                {
                                    int prod = 0;
                                    int oil = 0;
                                    // A cooperating minor whose controller has a capital sends
                                    // half its production by integer division (5 gives 2). It
                                    // sends all its oil only while OPSaved exceeds oilUsed.
                                    if (Game.M.country[country].cooperate && Game.M.country[Game.M.country[country].Controller].CapitalExists())
                                    {
                                        prod = Game.M.map[x, y].ProductionOperational / 2;
                                        if (Game.M.country[country].OPSaved > Game.M.country[country].oilUsed)
                                        {
                                            oil = Game.M.map[x, y].OilOperational;
                                        }

                                        if (prod + oil > 0)
                                        {
                                            resourceTrail = Hex.AStarProductionLandSea(x, y, Game.M.country[country].CapitolOfController.x, Game.M.country[country].CapitolOfController.y);
                                            if (resourceTrail.Count > 0)
                                            {
                                                if (Hex.IsConvoyRouteOnCheck)
                                                {
                                                    trade = new Trade();
                                                    trade.VerifyPath(resourceTrail);
                                                    trade.originOwner = country;
                                                    trade.kind = Trade.Ally;
                                                    trade.destinationOwner = Game.M.country[country].politics.majorControl;
                                                    trade.PP = prod;
                                                    trade.OP = oil;

                                                    // Convoyed shipments are capped by the controller's
                                                    // available merchant marine and counted as shipped
                                                    // for the controller. Overland shipments go straight
                                                    // to the controller's convoyedProdToMajor and
                                                    // convoyedOilToMajor.
                                                    if (trade.convoy == true)
                                                    {
                                                        int p = Math.Min(prod, Game.M.country[Game.M.country[country].Controller].MerchantMarineAvailable);
                                                        p = Math.Max(0, p);
                                                        prod = Math.Min(prod, p);
                                                        Game.M.country[Game.M.country[country].Controller].merchantMarineNeeded += p;
                                                        int o = Math.Min(oil, Game.M.country[Game.M.country[country].Controller].MerchantMarineAvailable);
                                                        o = Math.Max(0, o);
                                                        oil = Math.Min(oil, o);
                                                        Game.M.country[Game.M.country[country].Controller].merchantMarineNeeded += o;

                                                        shippedProd[Game.M.country[country].Controller] += prod;
                                                        shippedOil[Game.M.country[country].Controller] += oil;

                                                        for (int b = 0; b < resourceTrail.Count; b++)
                                                        {
                                                            convoyBonus[Game.M.country[country].politics.majorControl, resourceTrail[b].x, resourceTrail[b].y] += prod + oil;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        convoyedProdToMajor[Game.M.country[country].Controller] += prod;
                                                        convoyedOilToMajor[Game.M.country[country].Controller] += oil;
                                                    }

                                                    Game.M.trade.Add(trade);
                                                }
                                            }
                                            else
                                            {
                                                // With no route nothing is sent, so the minor keeps
                                                // everything in the step below.
                                                prod = 0;
                                                oil = 0;
                                            }
                                        }
                                    }
                                    // The minor keeps whatever was not sent. Example:
                                    // ProductionOperational 5 with 2 sent adds 3 to its own
                                    // production.
                                    Game.M.country[country].OPSaved += Game.M.map[x, y].OilOperational - oil;
                                    production[country] += Game.M.map[x, y].ProductionOperational - prod;

                                    if (Game.M.map[x, y].ProductionUseValue > 0)
                                    {
                                        Game.M.country[country].productionDamaged += Game.M.map[x, y].productionDamaged;
                                    }
                                    Game.M.country[country].oil += Game.M.map[x, y].OilValue;
                                    Game.M.country[country].oilDamaged += Game.M.map[x, y].oilDamaged;
                                    Game.M.map[x, y].RepairResources();
                                }
                            }

                        }
                    }

                }
            }
        }


        // Agreements, aids,
        for (int i = 0; i < Game.M.trade.Count; i++)
        {
            // Only Agreement trades whose destination is on move are paid. The path runs between
            // the two capitals, or is empty when either country lacks one, and VerifyPath decides
            // whether the trade flows.
            if (Game.M.country[Game.M.trade[i].destinationOwner].IsItMyTurn(moveOrder))
            {
                if (Game.M.trade[i].kind == Trade.Agreement)
                {
                    if (Game.M.country[Game.M.trade[i].destinationOwner].CapitalExists() && Game.M.country[Game.M.trade[i].originOwner].CapitalExists())
                    {
                        resourceTrail = Hex.AStarProductionLandSea(Game.M.country[Game.M.trade[i].originOwner].Capitol.x, Game.M.country[Game.M.trade[i].originOwner].Capitol.y, Game.M.country[Game.M.trade[i].destinationOwner].Capitol.x, Game.M.country[Game.M.trade[i].destinationOwner].Capitol.y);
                    }
                    else
                    {
                        resourceTrail = new List<Hex.MapXY>();
                    }
                    if (Game.M.trade[i].VerifyPath(resourceTrail))
                    {
                        if (Game.M.trade[i].convoy)
                        {
                            if (Hex.IsConvoyRouteOnCheck)
                            {
                                int pSatisfied = 0;
                                int pToMajor = 0;
                                int oSatisfied = 0;
                                int oToMajor = 0;

                                // Convoy split. Neutral major to major: the destination's ships
                                // carry and the origin pays. Non-neutral major to major: the
                                // destination carries what it can, the origin carries the rest up
                                // to its own ships, and the origin pays for all of it. Major to
                                // non-major: the origin carries and pays. Non-major to major: the
                                // destination carries, and the origin pays nothing here.
                                if (Game.M.country[Game.M.trade[i].originOwner].IsMajorPower()
                                    && Game.M.country[Game.M.trade[i].originOwner].IsNeutral()
                                    && Game.M.country[Game.M.trade[i].destinationOwner].IsMajorPower())
                                {
                                    pToMajor = Math.Min(Game.M.trade[i].PP, Game.M.country[Game.M.trade[i].destinationOwner].MerchantMarineAvailable);
                                    pToMajor = Math.Max(0, pToMajor);
                                    Game.M.country[Game.M.trade[i].originOwner].PPSaved -= pToMajor;
                                    Game.M.country[Game.M.trade[i].destinationOwner].merchantMarineNeeded += pToMajor;

                                    oToMajor = Math.Min(Game.M.trade[i].OP, Game.M.country[Game.M.trade[i].destinationOwner].MerchantMarineAvailable);
                                    oToMajor = Math.Max(0, oToMajor);
                                    Game.M.country[Game.M.trade[i].originOwner].OPSaved -= oToMajor;
                                    Game.M.country[Game.M.trade[i].destinationOwner].merchantMarineNeeded += oToMajor;
                                }
                                else if (Game.M.country[Game.M.trade[i].originOwner].IsMajorPower()
                                         && !Game.M.country[Game.M.trade[i].originOwner].IsNeutral()
                                         && Game.M.country[Game.M.trade[i].destinationOwner].IsMajorPower())
                                {
                                    // Example: PP 10 with 6 destination ships and 3 origin ships
                                    // gives pSatisfied 6 and pToMajor min(4, 3) = 3. The origin's
                                    // PPSaved drops by 9 and the lacking-merchants message is
                                    // sent.
                                    pSatisfied = Math.Min(Game.M.trade[i].PP, Game.M.country[Game.M.trade[i].destinationOwner].MerchantMarineAvailable);
                                    pSatisfied = Math.Max(0, pSatisfied);
                                    pToMajor = Game.M.trade[i].PP - pSatisfied;
                                    if (pToMajor > 0)
                                    {
                                        pToMajor = Math.Min(pToMajor, Game.M.country[Game.M.trade[i].originOwner].MerchantMarineAvailable);
                                        pToMajor = Math.Max(0, pToMajor);
                                    }
                                    Game.M.country[Game.M.trade[i].originOwner].merchantMarineNeeded += pToMajor;
                                    Game.M.country[Game.M.trade[i].destinationOwner].merchantMarineNeeded += pSatisfied;
                                    Game.M.country[Game.M.trade[i].originOwner].PPSaved -= pToMajor + pSatisfied;

                                    oSatisfied = Math.Min(Game.M.trade[i].OP, Game.M.country[Game.M.trade[i].destinationOwner].MerchantMarineAvailable);
                                    oSatisfied = Math.Max(0, oSatisfied);
                                    oToMajor = Game.M.trade[i].OP - oSatisfied;
                                    if (oToMajor > 0)
                                    {
                                        oToMajor = Math.Min(oToMajor, Game.M.country[Game.M.trade[i].originOwner].MerchantMarineAvailable);
                                        oToMajor = Math.Max(0, oToMajor);
                                    }
                                    Game.M.country[Game.M.trade[i].originOwner].merchantMarineNeeded += oToMajor;
                                    Game.M.country[Game.M.trade[i].destinationOwner].merchantMarineNeeded += oSatisfied;
                                    Game.M.country[Game.M.trade[i].originOwner].OPSaved -= oToMajor + oSatisfied;

                                    if (oToMajor > 0 || pToMajor > 0)
                                    {
                                        ReportManager.GlobalAddMoveTurn(Utility.String(Game.M.country[Game.M.trade[i].destinationOwner].name, " is lacking merchant marine for the convoy. ", Game.M.country[Game.M.trade[i].originOwner].name, " merchants will be used to ship remaining resources."), Game.M.country[Game.M.trade[i].destinationOwner].politics.alliance);
                                    }

                                }

                                else if (Game.M.country[Game.M.trade[i].originOwner].IsMajorPower() && !Game.M.country[Game.M.trade[i].destinationOwner].IsMajorPower())
                                {
                                    pToMajor = Math.Min(Game.M.trade[i].PP, Game.M.country[Game.M.trade[i].originOwner].MerchantMarineAvailable);
                                    pToMajor = Math.Max(0, pToMajor);
                                    Game.M.country[Game.M.trade[i].originOwner].PPSaved -= pToMajor;
                                    Game.M.country[Game.M.trade[i].originOwner].merchantMarineNeeded += pToMajor;

                                    oToMajor = Math.Min(Game.M.trade[i].OP, Game.M.country[Game.M.trade[i].originOwner].MerchantMarineAvailable);
                                    oToMajor = Math.Max(0, oToMajor);
                                    Game.M.country[Game.M.trade[i].originOwner].OPSaved -= oToMajor;
                                    Game.M.country[Game.M.trade[i].originOwner].merchantMarineNeeded += oToMajor;
                                }
                                else if (!Game.M.country[Game.M.trade[i].originOwner].IsMajorPower() && Game.M.country[Game.M.trade[i].destinationOwner].IsMajorPower())
                                {
                                    pToMajor = Math.Min(Game.M.trade[i].PP, Game.M.country[Game.M.trade[i].destinationOwner].MerchantMarineAvailable);
                                    pToMajor = Math.Max(0, pToMajor);
                                    Game.M.country[Game.M.trade[i].destinationOwner].merchantMarineNeeded += pToMajor;

                                    oToMajor = Math.Min(Game.M.trade[i].OP, Game.M.country[Game.M.trade[i].destinationOwner].MerchantMarineAvailable);
                                    oToMajor = Math.Max(0, oToMajor);
                                    Game.M.country[Game.M.trade[i].destinationOwner].merchantMarineNeeded += oToMajor;
                                }

                                // Every route hex gets the total carried in the destination's
                                // slice, and the destination is credited with that amount as
                                // shipped.
                                foreach (Hex.MapXY hexMapXY in Game.M.trade[i].route)
                                {
                                    convoyBonus[Game.M.trade[i].destinationOwner, hexMapXY.x, hexMapXY.y] += (pSatisfied + pToMajor + oToMajor + oSatisfied);
                                }

                                shippedProd[Game.M.trade[i].destinationOwner] += pSatisfied + pToMajor;
                                shippedOil[Game.M.trade[i].destinationOwner] += oToMajor + oSatisfied;
                            }

                        }
                        else if (Game.M.country[Game.M.trade[i].originOwner].IsMajorPower())
                        {
                            // major pays easy
                            Game.M.country[Game.M.trade[i].originOwner].PPSaved -= Game.M.trade[i].PP;
                            Game.M.country[Game.M.trade[i].originOwner].OPSaved -= Game.M.trade[i].OP;

                            // Overland agreements ignore merchant limits, and the destination
                            // receives the full PP and OP. A major origin pays from its savings. A
                            // non-major origin pays nothing here.
                            convoyedProdToMajor[Game.M.trade[i].destinationOwner] += Game.M.trade[i].PP;
                            convoyedOilToMajor[Game.M.trade[i].destinationOwner] += Game.M.trade[i].OP;
                        }
                        else
                        {
                            convoyedProdToMajor[Game.M.trade[i].destinationOwner] += Game.M.trade[i].PP;
                            convoyedOilToMajor[Game.M.trade[i].destinationOwner] += Game.M.trade[i].OP;
                        }
                    }
                }
            }
        }





        // Only acting countries' slices are summed, so traffic credited to other countries does
        // not appear on the convoy map.
        foreach (int country in ActionList)
        {

            for (int i = 0; i < Game.M.mapWidth; i++)
            {
                for (int j = 0; j < Game.M.mapHeight; j++)
                {
                    shippingConvoy[i, j] += convoyBonus[country, i, j];
                }
            }
        }

        // Kill merchants


        Research.NewResearchers = 0;
        // For each acting country, an enemy fleet on a hex with that country's convoy traffic
        // attacks through Combat.ConvoyAttackNaval. The fleet needs operation points, supply and
        // no transported units, and the hex must not have invisible logistics. The call receives
        // shippedProd, shippedOil and slots by ref.
        foreach (int country in ActionList)
        {
            for (int i = 0; i < Game.M.mapWidth; i++)
            {
                for (int j = 0; j < Game.M.mapHeight; j++)
                {
                    if (Game.M.map[i, j].HasEnemyNaval(country))
                    {
                        if (Game.M.map[i, j].naval.OperationPoints > 0)
                        {
                            if (convoyBonus[country, i, j] > 0)
                            {
                                if (Game.M.map[i, j].IsInvisibleLogistics() == false)
                                {
                                    if (Game.M.map[i, j].naval.IsFleetOutOfSupply() == false && Game.M.map[i, j].naval.IsNotTransportingUnits())
                                    {
                                        Combat.ConvoyAttackNaval(i, j, country, convoyBonus[country, i, j], ref shippedProd[country], ref shippedOil[country], ref slots);
                                    }
                                }
                            }
                        }
                    }
                }
            }




            // Production is local income plus shipped and overland-received production, scaled by
            // ProductionModifier and then truncated. Example: 20 + 5 + 3 = 28, times 1.1 is 30.8,
            // stored as 30.
            production[country] += shippedProd[country];
            production[country] += convoyedProdToMajor[country];
            production[country] *= Game.M.country[country].ProductionModifier;

            Game.M.country[country].production = (int)production[country];


            // Neutrals can't just auto-convoy
            if (Game.M.country[country].IsNeutral())
            {
                // Neutral countries keep only entryFloat of their shipped and overland oil.
                // Example: 10 oil at 0.4 keeps 4.
                shippedOil[country] = (int)((float)shippedOil[country] * Game.M.country[country].politics.entryFloat);
                convoyedOilToMajor[country] = (int)((float)convoyedOilToMajor[country] * Game.M.country[country].politics.entryFloat);
            }


            Game.M.country[country].PPSaved += (int)production[country];
            Game.M.country[country].OPSaved += shippedOil[country] + convoyedOilToMajor[country];




            // oilUsed still holds the value from the previous OilMaintenance, which runs after
            // this method. Low oil means positive savings below three times that usage. The empty
            // warning needs OPSaved exactly 0 and some usage.
            if (Game.M.country[country].OPSaved < Game.M.country[country].oilUsed * 3 && Game.M.country[country].OPSaved > 0)
            {
                ReportManager.GlobalAddMoveTurn(Game.M.country[country].name + " <color=yellow>LOW</color> oil stockpiles", Game.M.moveOrderTurn);
                SideInfo.AddOilLow(country);
            }
            else if (Game.M.country[country].OPSaved == 0 && Game.M.country[country].oilUsed > 0)
            {
                ReportManager.GlobalAddMoveTurn(Game.M.country[country].name + " <color=red>NO</color> oil stockpile", Game.M.moveOrderTurn);
                SideInfo.AddOilNone(country);
            }


            Game.M.country[country].shippedProd = shippedProd[country] + convoyedProdToMajor[country];
            Game.M.country[country].shippedOil = shippedOil[country] + convoyedOilToMajor[country];

            if (Game.M.country[country].IsMajorPower())
            {
                Game.M.research[country].NewResearcher(Game.M.country[country].production);
            }
            // OPSaved is capped at OilSilos last, after the warnings were checked against the
            // uncapped value.
            Game.M.country[country].OPSaved = Math.Min(Game.M.country[country].OPSaved, Game.M.country[country].OilSilos);

        }


    }


    /// <summary>
    /// For each acting, non-surrendered country whose capital is missing or not under its control,
    /// picks the best hex it owns and controls that is a supply source with ProductionUseValue of
    /// at least 0. The score is ProductionUseValue, plus 1000 next to a convoy and 500 when not
    /// next to enemy land. Example: a convoy-side interior hex of value 2 scores 1502 and beats a
    /// convoy-side front hex of value 10 at 1010. With no candidate the capital becomes Hex.Null,
    /// and exile is reported if a capital existed before.
    /// </summary>
    private static void CheckCapitols()
    {
        List<Hex.MapXY> candidates = new List<Hex.MapXY>();
        for (int i = 0; i < ActionList.Count; i++)
        {
            int country = ActionList[i];
            bool hadCapitol = Game.M.country[country].CapitalExists();

            if (Game.M.country[country].politics.surrendered == false)
            {
                if ((Game.M.country[country].CapitalExists() && Game.M.map[Game.M.country[country].Capitol.x, Game.M.country[country].Capitol.y].control != country) || Game.M.country[country].CapitalExists() == false)
                {
                    candidates.Clear();
                    for (int x = 0; x < Game.M.mapWidth; x++)
                    {
                        for (int y = 0; y < Game.M.mapHeight; y++)
                        {
                            if (Game.M.map[x, y].owner == country && Game.M.map[x, y].control == country && Game.M.map[x, y].ProductionUseValue >= 0 && Game.M.map[x, y].IsSupplySource())
                            {
                                int score = Game.M.map[x, y].ProductionUseValue;
                                if (MapFind.NextToConvoy(Hex.ConvertMapXY(x, y)))
                                {
                                    score += 1000;
                                }
                                if (MapFind.NextToEnemyLand(x, y, country) == false)
                                {
                                    score += 500;
                                }
                                candidates.Add(Hex.ConvertMapXY(x, y, score));
                            }
                        }
                    }

                    // OrderByDescending is stable, so among equal scores the first hex in scan
                    // order wins.
                    candidates = Enumerable.ToList(Enumerable.OrderByDescending(candidates, p => p.g));

                    if (candidates.Count > 0)
                    {
                        Game.M.country[country].Capitol = candidates[0];
                    }
                    else
                    {
                        Game.M.country[country].Capitol = Hex.Null;
                    }

                    if (Hex.IsValidMapXY(Game.M.country[country].Capitol))
                    {
                        Hex.MapXY capitol = Game.M.country[country].Capitol;
                        if (Game.M.map[capitol.x, capitol.y].mapLabel.text.Length > 0)
                        {
                            ReportManager.GlobalAdd(Game.M.country[country].name + " moved its capitol to " + Game.M.map[capitol.x, capitol.y].mapLabel.text);
                        }
                        else
                        {
                            ReportManager.GlobalAdd(Game.M.country[country].name + " moved its capitol to " + capitol.x + ", " + capitol.y);
                        }
                    }
                    else if (hadCapitol)
                    {
                        ReportManager.GlobalAdd(Game.M.country[country].name + "'s government is in exile");
                    }
                }
            }

            // A country with majorOrMinor false whose majorControl country is in exile is
            // reassigned to the major found by FindClosestMajorPowerController. This runs for
            // every acting country, even when no capital moved.
            if (Game.M.country[country].politics.majorOrMinor == false && Game.M.country[country].politics.surrendered == false && Game.M.country[Game.M.country[country].politics.majorControl].IsInExile())
            {
                Game.M.country[country].politics.majorControl = MapFind.FindClosestMajorPowerController(country);
            }
        }
    }


    /// <summary>
    /// Runs before the turn flips, for active non-surrendered countries of the side that just
    /// moved. Majors advance research and report any result. Each such country gains specialty
    /// points from its stored production and its neutral status.
    /// </summary>
    private static void AdvanceResearchAndSpecialties()
    {
        string report = string.Empty;
        foreach (int country in ActiveList)
        {
            if (Game.M.country[country].IsItMyTurn() && !Game.M.country[country].politics.surrendered)
            {
                if (Game.M.country[country].IsMajorPower())
                {
                    report = Game.M.research[country].Advance();
                    if (report.Length > 0)
                    {
                        ReportManager.GlobalAddMoveTurn(Game.M.country[country].name + "\n" + report, Game.M.moveOrderTurn);
                    }
                }
                Game.M.country[country].specialty.GainPoints(Game.M.country[country].production, Game.M.country[country].IsNeutral());
            }
        }
    }


    /// <summary>
    /// Recomputes morale first. Then any active country with entryLevel above 99 and no alliance
    /// joins the side it is loyal to, with entryLevel set back to 100. CheckSurrender results for
    /// every active country are gathered into one GUI message, and negotiated-surrender flags are
    /// cleared afterwards.
    /// </summary>
    public static void AllianceAndSurrender()
    {
        string joins = string.Empty;
        List<Hex.MapXY> removeSupply = new List<Hex.MapXY>();
        UpdateMoral();

        foreach (int country in ActiveList)
        {
            if (Game.M.country[country].politics.entryLevel > 99 && Game.M.country[country].politics.alliance == 0)
            {
                Game.M.country[country].politics.alliance = Game.M.country[country].politics.loyalty;
                Game.M.country[country].politics.entryLevel = 100;
                ReportManager.GlobalAdd(Game.M.country[country].name + " joins the " + Game.M.country[country].politics.AllianceName());
            }
            joins = Utility.String(joins, Game.M.country[country].politics.CheckSurrender(country, 100, false));
        }

        if (joins.Length > 0)
        {
            MessageManager.SendGUIMessage(joins);
        }

        foreach (int country in ActiveList)
        {
            Game.M.country[country].NegotiatedSurrenderOff();
        }

        MapManager.ChangeList((int)Tilemap.Control, removeSupply);
    }

    /// <summary>
    /// Rebuilds morale from zero: each hex both owned and controlled adds resourceMoralValue of its
    /// resource to the owner. A surrendered major is un-surrendered as soon as its running total
    /// passes moralBreak, before its remaining hexes are counted.
    /// </summary>
    public static void UpdateMoral()
    {
        foreach (int country in ActiveList)
        {
            Game.M.country[country].politics.moral = 0;
        }

        for (int i = 0; i < Game.M.mapWidth; i++)
        {
            for (int j = 0; j < Game.M.mapHeight; j++)
            {
                if (Game.M.map[i, j].OwnAndControl())
                {
                    Game.M.country[Game.M.map[i, j].owner].politics.moral += Game.M.resourceMoralValue[Game.M.map[i, j].resource];
                    if (Game.M.country[Game.M.map[i, j].owner].IsMajorPower() && Game.M.country[Game.M.map[i, j].owner].politics.surrendered && Game.M.country[Game.M.map[i, j].owner].politics.moral > Game.M.country[Game.M.map[i, j].owner].politics.moralBreak)
                    {
                        Game.M.country[Game.M.map[i, j].owner].politics.surrendered = false;
                    }
                }
            }
        }
    }


    /// <summary>
    /// Resupplies the land unit at a hex when its owner is on move, by one of five cases.
    /// Main-source hexes get full recovery. Port-sourced hexes draw the unit's need from their own
    /// stockpile, or else from friendly land hexes within portSupplyRange at a cost that rises with
    /// distance. A fully met need counts as HQ supply, a partial one scales recovery, and nothing
    /// gives basic recovery with no reinforcements. Units with no source lose supplies and, when
    /// low, also gain suppression and lose health.
    /// </summary>
    private static void SupplyLand(int x, int y, int supplyLevel)
    {
        if (Game.M.map[x, y].HasLandUnit() && Game.M.country[Game.M.map[x, y].land.owner].IsItMyTurn())
        {
            int NO_SUPPLIES = 0;
            int FULL_HQ_SUPPLIES = 1;
            int PARTIAL_HQ_SUPPLIES = 2;
            int FULL_PORT_SUPPLIES = 3;
            int PARTIAL_PORT_SUPPLIES = 4;

            int supplyValue = 0;
            float portNeededSupplies = 0;
            int portSupply = 0;
            int typeOfSupply = NO_SUPPLIES;

            if (Game.M.map[x, y].supply.IsMainSource())
            {
                typeOfSupply = FULL_HQ_SUPPLIES;
            }
            else if (Game.M.map[x, y].supply.IsPortSupplySource())
            {
                // portSupply is the unit's need. The draw from its own hex is all or nothing.
                portSupply = Game.M.map[x, y].land.SupplyUse();
                typeOfSupply = FULL_PORT_SUPPLIES;
                if (Game.M.map[x, y].portSupply10 >= portSupply)
                {
                    Game.M.map[x, y].portSupply10 -= portSupply;
                    typeOfSupply = PARTIAL_HQ_SUPPLIES;
                }

                if (typeOfSupply == FULL_PORT_SUPPLIES)
                {
                    // Draw cost by distance g. Within a third of the range, 1 stock per point. Up
                    // to two thirds, up to need * 1.33 stock is taken and the need falls by 0.75
                    // of it. Beyond that, 2 stock per point. Example: need 6 and one far hex
                    // holding 8: min(12, 8) = 8 is taken and the need falls by 4 to 2, which makes
                    // the case partial.
                    List<Hex.MapXY> list = Hex.BreadthAreaLandFriendly(x, y, Game.M.map[x, y].land.owner, Game.M.portSupplyRange);

                    portNeededSupplies = portSupply;
                    int newSupply = 0;
                    foreach (Hex.MapXY item in list)
                    {
                        if (item.g <= Game.M.portSupplyRange * 0.33f)
                        {
                            newSupply = (Math.Min((int)portNeededSupplies, Game.M.map[item.x, item.y].portSupply10));
                            portNeededSupplies -= newSupply;
                            Game.M.map[item.x, item.y].portSupply10 -= newSupply;
                        }
                        else if (item.g <= Game.M.portSupplyRange * 0.66f)
                        {
                            newSupply = Math.Min((int)(portNeededSupplies * 1.33), Game.M.map[item.x, item.y].portSupply10);
                            portNeededSupplies -= (int)(newSupply * 0.75f);
                            Game.M.map[item.x, item.y].portSupply10 -= newSupply;
                        }
                        else
                        {
                            newSupply = Math.Min((int)(portNeededSupplies * 2), Game.M.map[item.x, item.y].portSupply10);
                            portNeededSupplies -= newSupply / 2;
                            Game.M.map[item.x, item.y].portSupply10 -= newSupply;
                        }
                        if (portNeededSupplies < 1)
                        {
                            typeOfSupply = PARTIAL_HQ_SUPPLIES;
                            break;
                        }


                    }
                    // Partial only if something was received. Receiving nothing leaves
                    // FULL_PORT_SUPPLIES, the basic case.
                    if (portNeededSupplies > 0 && portNeededSupplies < portSupply)
                    {
                        typeOfSupply = PARTIAL_PORT_SUPPLIES;
                    }
                }

                if (typeOfSupply == FULL_PORT_SUPPLIES)
                {
                    Game.M.map[x, y].land.NoRepairedOn();
                    ReportManager.GlobalAddMoveTurn(Utility.String(x.ToString(), ", ", y.ToString(), " - ", Game.M.map[x, y].land.name, " has basic port supply and received no reinforcements"), Game.M.moveOrderTurn);
                    SideInfo.AddSupplyBasic(x, y);
                }
            }

            if (typeOfSupply == FULL_HQ_SUPPLIES || typeOfSupply == PARTIAL_HQ_SUPPLIES)
            {
                // Recovery is base + level * perLevel + HQ bonus, plus one for each of two rolls
                // above LogisticsRatio, plus the strategy bonus. Example: base 2, level 5,
                // perLevel 1 and HQ 2 give 9, plus 0 to 2 from the rolls; with ratio 80 each roll
                // succeeds on 81 to 99. Winter suppression applies unless the owner is winterized
                // or SpecialtyIsWG is set.
                supplyValue = Game.M.suppressionRecoveryBase + (supplyLevel * Game.M.suppressionRecoveryPerSupplyLevel) + HQEffectivenessBonus[x, y];
                if (UnityEngine.Random.Range(0, 100) > Game.M.country[Game.M.map[x, y].land.owner].LogisticsRatio)
                {
                    supplyValue++;
                }

                if (UnityEngine.Random.Range(0, 100) > Game.M.country[Game.M.map[x, y].land.owner].LogisticsRatio)
                {
                    supplyValue++;
                }
                supplyValue += Strategy.EffectivenessBonus(Game.M.map[x, y].land.owner);
                if (Game.M.country[Game.M.map[x, y].land.owner].winterized == false && !Game.M.map[x, y].land.SpecialtyIsWG)
                {
                    if (Game.M.map[x, y].IsBlizzard())
                    {
                        Game.M.map[x, y].land.Suppress(Game.M.blizzardSupplyLoss);
                    }
                    if (Game.M.map[x, y].IsSnow())
                    {
                        Game.M.map[x, y].land.Suppress(Game.M.blizzardSupplyLoss / 2);
                    }
                }
                Game.M.map[x, y].land.GiveUnitSupplies();
                Game.M.map[x, y].land.SuppressRemoval(supplyValue);
            }

            if (typeOfSupply == PARTIAL_PORT_SUPPLIES)
            {
                supplyValue = Game.M.suppressionRecoveryBase + (supplyLevel * Game.M.suppressionRecoveryPerSupplyLevel) + HQEffectivenessBonus[x, y];
                supplyValue += Strategy.EffectivenessBonus(Game.M.map[x, y].land.owner);
                if (Game.M.country[Game.M.map[x, y].land.owner].winterized == false && !Game.M.map[x, y].land.SpecialtyIsWG)
                {
                    if (Game.M.map[x, y].IsBlizzard())
                    {
                        Game.M.map[x, y].land.Suppress(Game.M.blizzardSupplyLoss);
                    }
                    if (Game.M.map[x, y].IsSnow())
                    {
                        Game.M.map[x, y].land.Suppress(Game.M.blizzardSupplyLoss / 2);
                    }
                }
                Game.M.map[x, y].land.GiveUnitSupplies();

                // Partial port recovery has no logistics rolls and is scaled by received over
                // needed. Continuing the example, 4 of 6 received gives a part of 0.667, so a
                // value of 9 becomes 6.
                float part = (portSupply - portNeededSupplies) / portSupply;
                supplyValue = (int)(part * supplyValue);
                Game.M.map[x, y].land.SuppressRemoval(supplyValue);
            }

            if (typeOfSupply == FULL_PORT_SUPPLIES)
            {
                Game.M.map[x, y].land.GiveUnitSupplies();
                Game.M.map[x, y].land.NoRepairedOn();
                // Basic port recovery is half of the strategy bonus plus base, with no level or HQ
                // term. Example: (1 + 2) / 2 = 1 by integer division.
                supplyValue = (Strategy.EffectivenessBonus(Game.M.map[x, y].land.owner) + Game.M.suppressionRecoveryBase) / 2;
                if (Game.M.country[Game.M.map[x, y].land.owner].winterized == false && !Game.M.map[x, y].land.SpecialtyIsWG)
                {
                    if (Game.M.map[x, y].IsBlizzard())
                    {
                        Game.M.map[x, y].land.Suppress(Game.M.blizzardSupplyLoss);
                    }
                    if (Game.M.map[x, y].IsSnow())
                    {
                        Game.M.map[x, y].land.Suppress(Game.M.blizzardSupplyLoss / 2);
                    }
                }
                Game.M.map[x, y].land.SuppressRemoval(supplyValue);
            }

            if (typeOfSupply == NO_SUPPLIES)
            {
                Game.M.map[x, y].land.NoRepairedOn();
                // Supplies drop by supplyTurnLoss, floored at 0. Below
                // supplyLevelSuppressionPenalty the unit also gains suppression up to
                // suppressionMax and loses a fifth of maxHealth, at least 1. Example: maxHealth 12
                // loses 2 per turn and maxHealth 4 loses 1.
                Game.M.map[x, y].land.supplies = Math.Max(0, Game.M.map[x, y].land.supplies - Game.M.supplyTurnLoss);
                ReportManager.GlobalAddMoveTurn(Utility.String(x.ToString(), ", ", y.ToString(), " - ", Game.M.map[x, y].land.name, " has <color=red>NO</color> supply source"), Game.M.moveOrderTurn);
                if (Game.M.map[x, y].land.supplies < Game.M.supplyLevelSuppressionPenalty)
                {

                    Game.M.map[x, y].land.suppression = Math.Min(Game.M.suppressionLossOutOfSupply + Game.M.map[x, y].land.suppression, Game.M.suppressionMax);
                    int supplyDamage = Math.Max(Game.M.map[x, y].land.maxHealth / 5, 1);
                    Game.M.map[x, y].land.health = Math.Max(0, Game.M.map[x, y].land.health - supplyDamage);

                    if (Game.M.map[x, y].land.health < 1)
                    {
                        // At 0 health the land slot is refreshed and a surrender message is
                        // logged.
                        Game.M.map[x, y].UpdateLandOn();
                        ReportManager.GlobalAddMoveTurn(Utility.String(x.ToString(), ", ", y.ToString(), " - ", Game.M.map[x, y].land.name, " has SURRENDERED due to lack of supplies"), Game.M.moveOrderTurn);
                    }
                }
                SideInfo.AddSupplySourceNone(x, y);
            }

            // These low and empty checks run after every case, not only when there is no source.
            if (Game.M.map[x, y].land.supplies == Game.M.supplyLevelSuppressionPenalty)
            {
                Game.M.map[x, y].land.suppression = Math.Min(Game.M.suppressionLossOutOfSupply + Game.M.map[x, y].land.suppression, Game.M.suppressionMax);
                ReportManager.GlobalAddMoveTurn(Utility.String(x.ToString(), ", ", y.ToString(), " - ", Game.M.map[x, y].land.name, " has <color=yellow>LOW</color> supplies"), Game.M.moveOrderTurn);
                SideInfo.AddSupplyLow(x, y);
            }

            if (Game.M.map[x, y].land.supplies == 0)
            {
                ReportManager.GlobalAddMoveTurn(Utility.String(x.ToString(), ", ", y.ToString(), " - ", Game.M.map[x, y].land.name, " has <color=red>NO</color> supplies"), Game.M.moveOrderTurn);
                SideInfo.AddSupplyNone(x, y);
            }
        }
    }




    /// <summary>
    /// Resupplies the air unit at a hex in the same five-case scheme as SupplyLand. Beyond the own
    /// hex, stock within half of portSupplyRange costs 1 per point and farther stock 2 per point.
    /// Any need left after the search makes the case partial, even when nothing came in, which then
    /// gives zero recovery. Basic port recovery also halves the HQ bonus. Without a source the
    /// penalty applies at or below supplyLevelSuppressionPenalty, and air has no SpecialtyIsWG
    /// exemption from winter.
    /// </summary>
    private static void SupplyAir(int x, int y, int supplyLevel)
    {
        if (Game.M.map[x, y].HasAirUnit() && Game.M.country[Game.M.map[x, y].air.owner].IsItMyTurn())
        {
            int NO_SUPPLIES = 0;
            int FULL_HQ_SUPPLIES = 1;
            int PARTIAL_HQ_SUPPLIES = 2;
            int FULL_PORT_SUPPLIES = 3;
            int PARTIAL_PORT_SUPPLIES = 4;

            int supplyValue = 0;
            float portNeededSupplies = 0;
            int portSupply = 0;
            int typeOfSupply = NO_SUPPLIES;

            if (Game.M.map[x, y].supply.IsMainSource())
            {
                typeOfSupply = FULL_HQ_SUPPLIES;
            }
            else if (Game.M.map[x, y].supply.IsPortSupplySource())
            {
                portSupply = Game.M.map[x, y].air.SupplyUse();
                typeOfSupply = FULL_PORT_SUPPLIES;
                if (Game.M.map[x, y].portSupply10 >= portSupply)
                {
                    Game.M.map[x, y].portSupply10 -= portSupply;
                    typeOfSupply = PARTIAL_HQ_SUPPLIES;
                }

                if (typeOfSupply == FULL_PORT_SUPPLIES)
                {
                    List<Hex.MapXY> list = Hex.BreadthAreaLandFriendly(x, y, Game.M.map[x, y].air.owner, Game.M.portSupplyRange);

                    portNeededSupplies = portSupply;
                    int newSupply = 0;

                    foreach (Hex.MapXY item in list)
                    {
                        if (item.g <= Game.M.portSupplyRange * 0.5f)
                        {
                            newSupply = Math.Min((int)portNeededSupplies, Game.M.map[item.x, item.y].portSupply10);
                            portNeededSupplies -= newSupply;
                            Game.M.map[item.x, item.y].portSupply10 -= newSupply;
                        }
                        else
                        {
                            // Example: need 5 and a far hex holding 7: half of 7 is 3, so 3 points
                            // come in, 6 stock is removed, and the need left is 2.
                            newSupply = Math.Min((int)portNeededSupplies, Game.M.map[item.x, item.y].portSupply10 / 2);
                            portNeededSupplies -= newSupply;
                            Game.M.map[item.x, item.y].portSupply10 -= newSupply * 2;
                        }

                        if (portNeededSupplies < 1)
                        {
                            typeOfSupply = PARTIAL_HQ_SUPPLIES;
                            break;
                        }
                    }
                    // Unlike SupplyLand, a need left unmet after the search is always partial,
                    // including when nothing at all was received.
                    if (portNeededSupplies > 0)
                    {
                        typeOfSupply = PARTIAL_PORT_SUPPLIES;
                    }
                }

                if (typeOfSupply == FULL_PORT_SUPPLIES)
                {
                    Game.M.map[x, y].air.NoRepairedOn();
                    ReportManager.GlobalAddMoveTurn(Utility.String(x.ToString(), ", ", y.ToString(), " - ", Game.M.map[x, y].air.name, " has basic port supply and received no reinforcements"), Game.M.moveOrderTurn);
                    SideInfo.AddSupplyBasic(x, y);
                }
            }



            if (typeOfSupply == FULL_HQ_SUPPLIES || typeOfSupply == PARTIAL_HQ_SUPPLIES)
            {
                supplyValue = Game.M.suppressionRecoveryBase + (supplyLevel * Game.M.suppressionRecoveryPerSupplyLevel) + HQEffectivenessBonus[x, y];
                if (UnityEngine.Random.Range(0, 100) > Game.M.country[Game.M.map[x, y].air.owner].LogisticsRatio)
                {
                    supplyValue++;
                }

                if (UnityEngine.Random.Range(0, 100) > Game.M.country[Game.M.map[x, y].air.owner].LogisticsRatio)
                {
                    supplyValue++;
                }

                supplyValue += Strategy.EffectivenessBonus(Game.M.map[x, y].air.owner);
                if (Game.M.country[Game.M.map[x, y].air.owner].winterized == false)
                {
                    if (Game.M.map[x, y].IsBlizzard())
                    {
                        Game.M.map[x, y].air.Suppress(Game.M.blizzardSupplyLoss);
                    }
                    if (Game.M.map[x, y].IsSnow())
                    {
                        Game.M.map[x, y].air.Suppress(Game.M.blizzardSupplyLoss / 2);
                    }
                }
                Game.M.map[x, y].air.GiveUnitSupplies();
                Game.M.map[x, y].air.SuppressRemoval(supplyValue);
            }

            if (typeOfSupply == PARTIAL_PORT_SUPPLIES)
            {
                supplyValue = Game.M.suppressionRecoveryBase + (supplyLevel * Game.M.suppressionRecoveryPerSupplyLevel) + HQEffectivenessBonus[x, y];
                supplyValue += Strategy.EffectivenessBonus(Game.M.map[x, y].air.owner);
                if (Game.M.country[Game.M.map[x, y].air.owner].winterized == false)
                {
                    if (Game.M.map[x, y].IsBlizzard())
                    {
                        Game.M.map[x, y].air.Suppress(Game.M.blizzardSupplyLoss);
                    }
                    if (Game.M.map[x, y].IsSnow())
                    {
                        Game.M.map[x, y].air.Suppress(Game.M.blizzardSupplyLoss / 2);
                    }
                }
                Game.M.map[x, y].air.GiveUnitSupplies();

                float part = (portSupply - portNeededSupplies) / portSupply;
                supplyValue = (int)(part * supplyValue);
                Game.M.map[x, y].air.SuppressRemoval(supplyValue);
            }

            if (typeOfSupply == FULL_PORT_SUPPLIES)
            {
                Game.M.map[x, y].air.GiveUnitSupplies();
                // Basic air recovery halves the strategy bonus, base and HQ bonus together.
                supplyValue = (Strategy.EffectivenessBonus(Game.M.map[x, y].air.owner) + Game.M.suppressionRecoveryBase + HQEffectivenessBonus[x, y]) / 2;
                if (Game.M.country[Game.M.map[x, y].air.owner].winterized == false)
                {
                    if (Game.M.map[x, y].IsBlizzard())
                    {
                        Game.M.map[x, y].air.Suppress(Game.M.blizzardSupplyLoss);
                    }
                    if (Game.M.map[x, y].IsSnow())
                    {
                        Game.M.map[x, y].air.Suppress(Game.M.blizzardSupplyLoss / 2);
                    }
                }
                if (Game.M.country[Game.M.map[x, y].air.owner].winterized == false && Game.M.map[x, y].IsSnow())
                {
                    Game.M.map[x, y].air.Suppress(Game.M.blizzardSupplyLoss / 2);
                }
                Game.M.map[x, y].air.GiveUnitSupplies();

                Game.M.map[x, y].air.SuppressRemoval(supplyValue);
            }

            if (typeOfSupply == NO_SUPPLIES)
            {
                Game.M.map[x, y].air.supplies = Math.Max(0, Game.M.map[x, y].air.supplies - Game.M.supplyTurnLoss);
                // Air takes the penalty at or below the threshold, while land takes it only below.
                if (Game.M.map[x, y].air.supplies <= Game.M.supplyLevelSuppressionPenalty)
                {

                    Game.M.map[x, y].air.suppression = Math.Min(Game.M.suppressionLossOutOfSupply + Game.M.map[x, y].air.suppression, Game.M.suppressionMax);
                    int supplyDamage = Math.Max(Game.M.map[x, y].air.maxHealth / 5, 1);
                    Game.M.map[x, y].air.health = Math.Max(0, Game.M.map[x, y].air.health - supplyDamage);

                    if (Game.M.map[x, y].air.health < 1)
                    {
                        Game.M.map[x, y].UpdateAirOn();
                        ReportManager.GlobalAddMoveTurn(Utility.String(x.ToString(), ", ", y.ToString(), " - ", Game.M.map[x, y].air.name, " has SURRENDERED due to lack of supplies"), Game.M.moveOrderTurn);
                    }
                }
                ReportManager.GlobalAddMoveTurn(Utility.String(x.ToString(), ", ", y.ToString(), " - ", Game.M.map[x, y].air.name, " has <color=red>NO</color> supply source"), Game.M.moveOrderTurn);
                SideInfo.AddSupplySourceNone(x, y);
            }

            if (Game.M.map[x, y].air.supplies < Game.M.halfUnitSupplyLevel && Game.M.map[x, y].air.supplies > 0)
            {
                ReportManager.GlobalAddMoveTurn(Utility.String(x.ToString(), ", ", y.ToString(), " - ", Game.M.map[x, y].air.name, " has <color=yellow>LOW</color> supplies"), Game.M.moveOrderTurn);
                SideInfo.AddSupplyLow(x, y);
            }

            if (Game.M.map[x, y].air.supplies == 0)
            {
                ReportManager.GlobalAddMoveTurn(Utility.String(x.ToString(), ", ", y.ToString(), " - ", Game.M.map[x, y].air.name, " has <color=red>NO</color> supplies"), Game.M.moveOrderTurn);
                SideInfo.AddSupplyNone(x, y);
            }
        }
    }


    /// <summary>
    /// Numbers connected open-sea areas from 1 upward. It flood-fills from each unnumbered open-sea
    /// hex in scan order, with the first acting major as the side for BreadthAreaNaval and a range
    /// of the larger map dimension. With ActionListMajor empty it returns before clearing, so the
    /// old numbers stay in place.
    /// </summary>
    public static void CreateWaterMass()
    {
        if (ActionListMajor.Count == 0) { return; }

        for (int i = 0; i < Game.M.mapWidth; i++)
        {
            for (int j = 0; j < Game.M.mapHeight; j++)
            {
                Game.M.map[i, j].waterMass = 0;
            }
        }

        int waterBodyID = 1;

        List<Hex.MapXY> list = new List<Hex.MapXY>();
        for (int i = 0; i < Game.M.mapWidth; i++)
        {
            for (int j = 0; j < Game.M.mapHeight; j++)
            {
                // Hexes already numbered by an earlier fill are skipped, so each connected area is
                // filled once and gets one number.
                if (Game.M.map[i, j].waterMass == 0 && Game.M.map[i, j].IsOpenSea())
                {
                    list = Hex.BreadthAreaNaval(i, j, ActionListMajor[0], Math.Max(Game.M.mapWidth, Game.M.mapHeight));

                    for (int k = 0; k < list.Count; k++)
                    {
                        Game.M.map[list[k].x, list[k].y].waterMass = waterBodyID;
                    }
                    waterBodyID++;
                }
            }
        }
    }


    /// <summary>
    /// Adds Strategy.ExperienceBonus for each unit's owner to every land, air and naval unit on the
    /// map. Called only when NewGame is set, so each unit gets the bonus once.
    /// </summary>
    public static void AIExpBonus()
    {
        for (int i = 0; i < Game.M.mapWidth; i++)
        {
            for (int j = 0; j < Game.M.mapHeight; j++)
            {
                
                if (Game.M.map[i, j].HasLand == true)
                {
                    Game.M.map[i, j].land.experience += Strategy.ExperienceBonus(Game.M.map[i, j].land.owner);
                }
                if (Game.M.map[i, j].HasAir == true)
                {
                    Game.M.map[i, j].air.experience += Strategy.ExperienceBonus(Game.M.map[i, j].air.owner);
                }


                foreach (Unit u in Game.M.map[i, j].naval.group)
                {
                    u.experience += Strategy.ExperienceBonus(u.owner);
                }
            }
        }
    }
}
