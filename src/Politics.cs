/*
 * Holds one country's diplomacy and morale state, plus static routines that move countries between
 * neutrality, alignment, war and surrender on the shared game state in Game.M. Influence flows
 * through Intimidate and ChangeEntry, which push entryLevel toward 100 or below zero. Crossing 100
 * fixes the alliance and, for a minor, copies the controlling major's wars through JoinWar.
 * Dropping below zero hands a minor to the influencer. DeclareWarAI sets atWar in both directions
 * and pulls controlled countries in, CheckSurrender dismantles a country whose morale reaches
 * zero, and minor handovers call UpdateMapWithMinorControllerAndGetMM_ES to recolor the map and
 * pass shipping to the controller.
 */
using System;
using UnityEngine;

[Serializable]
public class Politics
{
    /// <summary>
    /// True marks a major power, as MajorMinorName shows; majors and minors follow different rules
    /// for entry, surrender and war.
    /// </summary>
    public Boolean majorOrMinor;
    /// <summary>
    /// Index of the major that controls this country when it is a minor; DeclareWarAI and
    /// ChangeEntryGameEvent treat zero as having no controller and then look up the closest
    /// alliance major.
    /// </summary>
    public Int32 majorControl;
    /// <summary>
    /// Alignment progress from 0 to 100; at 100 the country has committed to an alliance, and both
    /// entry-changing methods then ignore further changes.
    /// </summary>
    public Int32 entryLevel;
    /// <summary>
    /// One of Neutral, Axis or Allies: the side the country is actually on, while loyalty is the
    /// side its entry progress counts toward.
    /// </summary>
    public Int32 alliance;
    public Int32 moral;
    public Int32 maxMoral;
    /// <summary>
    /// -1 means the country never surrenders: CheckSurrender returns at once and the text shows
    /// "Endless". A positive value is the morale at or below which surrender may be negotiated.
    /// </summary>
    public Int32 moralBreak;
    public Boolean surrendered;
    public Int32 diplomats;
    public Int32 diplomacyPower;
    public Int32 command;
    /// <summary>
    /// Influence from a country with a different loyalty is inverted by ChangeEntry; the value
    /// starts as Axis until something sets it otherwise.
    /// </summary>
    public Int32 loyalty = Axis;
    /// <summary>
    /// Indexed by country number and sized when the object is constructed, so Game.M must already
    /// exist at that point.
    /// </summary>
    public Boolean[] atWar = new Boolean[Game.M.maxCountries];

    public Politics()
    {
    }

    public Single entryFloat
    {
        get
        {
            // Converts the 0–100 level to a fraction, e.g. 75 becomes 0.75.
            return ((Single)this.entryLevel / 100) ;
        }
    }

    public Int32 moraleRatio
    {
        get
        {
            // Integer percentage of current to maximum morale, e.g. 30 of 80 gives 3000 / 80 = 37;
            // maxMoral must be nonzero.
            return (moral * 100) / maxMoral ;
        }
    }

    /// <summary>
    /// Success chance in percent for each diplomacyPower level, so diplomacyPower must stay within
    /// 0..10 for InfluenceChance and DiplomatGain.
    /// </summary>
    private static Int32[] powerInfluenceChance = new Int32[11] { 24, 28, 32, 36, 40, 45, 48, 52, 56, 60, 64 };

    /// <summary>
    /// Static, so every instance shares it and it is not part of the serialized per-country state;
    /// each IncreaseCounter call advances it.
    /// </summary>
    private static Int32 diplomatTimer = 0; // global timer

    public const Int32 Neutral = 0;
    public const Int32 Axis = 1;
    public const Int32 Allies = 2;

    public String MoraleBreakText()
    {
        if (surrendered)
        {
            return "-";
        }
        if (moralBreak == -1)
        {
            return "Endless";
        }
        else if (moralBreak > 0)
        {
            // Shows current morale with the negotiation threshold wrapped in a Unity rich-text
            // colour tag, e.g. "12 (<color=yellow>15</color>)".
            return moral.ToString() + " (<color=yellow>" + moralBreak.ToString() + "</color>)";
        }

        return moral.ToString();
    }

    public static Boolean DeclareWarAI(Int32 DOWingPower, Int32 WarredOn)
    {
        // The declaration is refused when the two are already at war, when a neutral targets a
        // major, when both share an alliance (so two neutrals can't fight) or when the target is
        // inactive; false means nothing changed.
        if (Game.M.country[DOWingPower].politics.atWar[WarredOn])
        {
            return false;
        }
        if (Game.M.country[DOWingPower].politics.alliance == Politics.Neutral &&
            Game.M.country[WarredOn].politics.majorOrMinor)
        {
            return false;
        }
        if (Game.M.country[DOWingPower].politics.alliance == Game.M.country[WarredOn].politics.alliance)
        {
            return false;
        }
        if (!Game.M.country[WarredOn].active)
        {
            return false;
        }

        // War is symmetric, so both flags are always set together.
        Game.M.country[DOWingPower].politics.atWar[WarredOn] = true;
        Game.M.country[WarredOn].politics.atWar[DOWingPower] = true;

        if (Game.M.country[DOWingPower].politics.alliance == Politics.Allies)
        {
            // A target attacked by the Allies is forced into the Axis at full entry; the Axis
            // branch below mirrors this.
            Game.M.country[WarredOn].politics.JoinAxis();

            if (!Game.M.country[WarredOn].politics.majorOrMinor)
            {
                // A minor keeps its controlling major only if that major is on its new side; with
                // no controller, or one on the declarer's side, it gets the closest major of its
                // new alliance.
                if (Game.M.country[WarredOn].politics.majorControl == 0 ||
                    Game.M.country[Game.M.country[WarredOn].politics.majorControl].politics.alliance ==
                    Politics.Allies)
                {
                    Game.M.country[WarredOn].politics.majorControl = MapFind.ClosestAllianceMajor(WarredOn);
                }

                // Recolors the minor's hexes and passes its shipping to the controller just
                // assigned.
                UpdateMapWithMinorControllerAndGetMM_ES(WarredOn);
            }
        }

        if (Game.M.country[DOWingPower].politics.alliance == Politics.Axis)
        {
            Game.M.country[WarredOn].politics.JoinAllies();

            if (!Game.M.country[WarredOn].politics.majorOrMinor)
            {
                if (Game.M.country[WarredOn].politics.majorControl == 0 ||
                    Game.M.country[Game.M.country[WarredOn].politics.majorControl].politics.alliance == Politics.Axis)
                {
                    Game.M.country[WarredOn].politics.majorControl = MapFind.ClosestAllianceMajor(WarredOn);
                }

                UpdateMapWithMinorControllerAndGetMM_ES(WarredOn);
            }
        }

        // Only a major's declaration spreads: countries controlled by the declarer or by the
        // target join their controller's war when they share its alliance, with both flags set.
        if (Game.M.country[DOWingPower].politics.majorOrMinor)
        {
            for (Int32 i = 1; i < Game.M.maxCountries; i++)
            {
                if (i != DOWingPower && i != WarredOn && Game.M.country[i].active && Game.M.country[i].Controller == DOWingPower)
                {
                    if (Game.M.country[i].politics.alliance == Game.M.country[DOWingPower].politics.alliance)
                    {
                        Game.M.country[i].politics.atWar[WarredOn] = true;
                        Game.M.country[WarredOn].politics.atWar[i] = true;
                    }
                }

                if (i != DOWingPower && i != WarredOn && Game.M.country[i].active && Game.M.country[i].Controller == WarredOn)
                {
                    if (Game.M.country[i].politics.alliance == Game.M.country[WarredOn].politics.alliance)
                    {
                        Game.M.country[i].politics.atWar[DOWingPower] = true;
                        Game.M.country[DOWingPower].politics.atWar[i] = true;
                    }
                }
            }
        }

        Map.SetZoC();

        // Country index 0 produces no message, and neither does a war on a surrendered country;
        // the war flags above are set regardless.
        if (DOWingPower > 0 && !Game.M.country[WarredOn].politics.surrendered)
        {
            MessageManager.SendGUIMessage(Game.M.country[DOWingPower].name + " declares war on " + Game.M.country[WarredOn].name);
            ReportManager.GlobalAdd(Game.M.country[DOWingPower].name + " declares war on " + Game.M.country[WarredOn].name);
        }

        return true;
    }

    /// <summary>
    /// Expects to run on surrendering nation's own Politics, since it reads this instance's morale
    /// but edits that country's map, units and queues; returns a report line when surrender happens
    /// and an empty string otherwise.
    /// </summary>
    public String CheckSurrender(Int32 surrenderingNation, Int32 fleetJoinAllyChance, Boolean forceSurrender)
    {
        String sReturn = String.Empty;

        if (moralBreak == -1)
        {
            // ENDLESS WAR
            return sReturn;
        }

        Boolean btest = forceSurrender || (surrendered && moral > 0); // re capitulation after invasion?

        // Surrender runs when morale first reaches zero or when btest forces it; otherwise only
        // the zone-of-control refresh and the negotiation check below run.
        if ((!surrendered && moral == 0) || btest)
        {
            Int32[] capturedLandHexes = new Int32[Game.M.maxCountries];
            Int32 controlsNation = 0; // default zero to stop warnings
            Int32 mostControlled = 0;

            // Counts, per controlling country, the surrendering nation's own hexes that hold enemy
            // land units, to find the main occupier.
            for (Int32 i = 0; i < Game.M.mapWidth; i++)
            {
                for (Int32 j = 0; j < Game.M.mapHeight; j++)
                {
                    if (Game.M.map[i, j].owner == surrenderingNation && Game.M.map[i, j].HasEnemyLand(surrenderingNation))
                    {
                        capturedLandHexes[Game.M.map[i, j].land.Controller]++;
                    }
                }
            }

            // Only countries at war with the surrendering nation count, and strict > keeps the
            // lowest index on ties; e.g. counts {3: 5, 5: 5, 7: 2} pick country 3. If nobody
            // qualifies, controlsNation stays 0.
            for (Int32 i = 1; i < capturedLandHexes.Length; i++) // find country that controls the most
            {
                if (capturedLandHexes[i] > mostControlled && Game.M.country[surrenderingNation].politics.atWar[i])
                {
                    controlsNation = i;
                    mostControlled = capturedLandHexes[i];
                }
            }

            if (!Game.M.country[controlsNation].politics.majorOrMinor)
            {
                // The first major in 1..maxMajors at war with the surrendering nation takes over;
                // if none is, controlsNation is left unchanged.
                for (Int32 i = 1; i < Game.M.maxMajors + 1; i++) // in case minor controls but besieges
                {
                    if (Game.M.country[i].politics.atWar[surrenderingNation])
                    {
                        controlsNation = i;
                        break;
                    }
                }
            }

            moral = 0;
            Int32 surrenderedON = Game.M.country[surrenderingNation].Controller; // big power if minor or a major power
            // A surrendering major hands its assets to the nearest major of its alliance rather
            // than to its own Controller.
            if (Game.M.country[surrenderingNation].IsMajorPower())
            {
                surrenderedON = MapFind.ClosestAllianceMajor(surrenderingNation);
            }
            surrendered = true;
            // Pending builds are dropped before units are dismantled; the queue is cleared once
            // more at the end.
            Game.M.buildQueue[surrenderingNation].Clear();
            ReportManager.GlobalAdd(Game.M.country[surrenderingNation].name + " SURRENDERS!");
            sReturn += Game.M.country[surrenderingNation].name + " surrendered!\n";

            for (Int32 i = 0; i < Game.M.mapWidth; i++)
            {
                for (Int32 j = 0; j < Game.M.mapHeight; j++)
                {
                    // The surrendering nation's land units get health 0 and DestroyToForcePoolOn.
                    // A hex it controls that holds another country's land unit not allied with the
                    // occupier reverts to that unit's controller.
                    if (Game.M.map[i, j].HasLand)
                    {
                        if (Game.M.map[i, j].land.owner == surrenderingNation)
                        {
                            Game.M.map[i, j].land.health = 0;
                            Game.M.map[i, j].land.DestroyToForcePoolOn();
                            Game.M.map[i, j].UpdateUnitsNull(); // need reference after removing unit from force pool
                        }
                        else if (Game.M.map[i, j].control == surrenderingNation &&
                                 !Game.M.country[Game.M.map[i, j].land.owner].IsAllied(controlsNation))
                        {
                            Game.M.map[i, j].control = Game.M.map[i, j].land.Controller;
                        }
                    }

                    // Air units get the same treatment as land units, and a hex that also holds
                    // naval units hostile to the occupier is refreshed.
                    if (Game.M.map[i, j].HasAir)
                    {
                        if (Game.M.map[i, j].air.owner == surrenderingNation)
                        {
                            Game.M.map[i, j].air.health = 0;
                            Game.M.map[i, j].air.DestroyToForcePoolOn();
                            Game.M.map[i, j].UpdateUnitsNull();
                        }
                        else if (Game.M.map[i, j].control == surrenderingNation &&
                                 !Game.M.country[Game.M.map[i, j].air.owner].IsAllied(controlsNation))
                        {
                            Game.M.map[i, j].control = Game.M.map[i, j].air.Controller;
                        }

                        if (Game.M.map[i, j].HasEnemyNaval(controlsNation))
                        {
                            Game.M.map[i, j].UpdateNavalOn(); // also sets control NOW
                        }
                    }

                    if (Game.M.map[i, j].control == surrenderingNation) // reset of remaining hexes under surrendered control
                    {
                        Game.M.map[i, j].control = controlsNation;
                    }

                    // Each hex is redrawn on the control map after its control may have changed.
                    MapManager.ChangeSingle(MapManager.ControlMap, i, j);

                    // Walks the ships backwards so RemoveAt never shifts an unvisited index.
                    // Range(0, 100) yields 0..99 and the test is <=, so a chance of 50 lets 51
                    // rolls of 100 pass. A passing ship goes into surrenderedON's build queue for
                    // daysPerTurn; the others are booked as losses and returned to the force pool.
                    for (Int32 counter = Game.M.map[i, j].naval.Count - 1; counter > -1; counter--) // in case tra/esc join the ally . . .
                    {
                        if (Game.M.map[i, j].naval.group[counter].owner == surrenderingNation)
                        {
                            Game.M.map[i, j].UpdateNavalOn(); // also sets control NOW
                            if (UnityEngine.Random.Range(0, 100) <= fleetJoinAllyChance)
                            {
                                Game.M.map[i, j].naval.group[counter].buildQueueTime = Game.M.daysPerTurn;
                                Game.M.map[i, j].naval.group[counter].owner = surrenderedON;
                                Game.M.buildQueue[surrenderedON].Add(Game.M.map[i, j].naval.group[counter]);
                                Game.M.map[i, j].naval.group.RemoveAt(counter);
                            }
                            else
                            {
                                Game.M.country[surrenderingNation].gameStats.NavalLoss(Game.M.map[i, j].naval.group[counter].health);
                                Game.M.map[i, j].naval.ReturnToForcePool(counter);
                                Game.M.map[i, j].naval.group.RemoveAt(counter); // and destroys other ships if required
                            }
                        }
                    }
                }
            }

            // A surrendering major's merchant marine and escorts are added to surrenderedON and
            // zeroed.
            if (Game.M.country[surrenderingNation].politics.majorOrMinor)
            {
                Game.M.country[surrenderedON].merchantMarine += Game.M.country[surrenderingNation].merchantMarine;
                Game.M.country[surrenderedON].escorts += Game.M.country[surrenderingNation].escorts;
                Game.M.country[surrenderingNation].merchantMarine = 0;
                Game.M.country[surrenderingNation].escorts = 0;
            }

            // Ships in mid air . . .
            EscortArea.ReassignEscortsToMajorPowerControl(surrenderingNation, surrenderedON);

            if (majorOrMinor) // if major that surrendered, arises in coop, just AI does it in VS
            {
                // Active countries from index 9 upward whose Controller is the surrendered major
                // are handed to surrenderedON, with their shipping transferred.
                for (Int32 i = 9; i < Game.M.maxCountries; i++)
                {
                    if (Game.M.country[i].active && Game.M.country[i].Controller == surrenderingNation) // handles model of minor countries
                    {
                        Game.M.country[i].politics.majorControl = surrenderedON;
                        UpdateMapWithMinorControllerAndGetMM_ES(i);
                    }
                }
            }

            Game.M.buildQueue[surrenderingNation].Clear();
        }

        Map.SetZoC();

        // After a surrender above, !surrendered blocks this; a country still fighting with morale
        // at or below moralBreak announces that it will negotiate.
        if (Game.M.country[surrenderingNation].politics.MayNegotiateSurrender() && !surrendered)
        {
            if (Game.M.country[surrenderingNation].IsItMyTurn())
            {
                ReportManager.GlobalAdd(GUIX.YellowColor("<b>" + Game.M.country[surrenderingNation].name + "'s government has sent out diplomats to negotiate a surrender.</b>"));
            }
            MessageManager.SendGUIMessage(Game.M.country[surrenderingNation].name + " is willing to negotiate surrender terms." + "\nGo to the War Panel to accept surrender.");
        }

        return sReturn;
    }

    public Boolean MayNegotiateSurrender()
    {
        // Needs a positive threshold, so -1 (endless) and 0 never negotiate; e.g. moral 10 with
        // moralBreak 15 qualifies.
        return (moral <= moralBreak && !surrendered && moralBreak > 0);
    }

    /// <summary>
    /// Called on the target's Politics. A neutral minor may first be swayed toward the instigator;
    /// otherwise, or if that roll fails, a second roll may push it away. Every path past the
    /// opening guard sends a report.
    /// </summary>
    public void Intimidate(Int32 instigator, Boolean useDiplomat, Int32 targetNation)
    {
        if (entryLevel == 100 || surrendered)
        {
            return;
        }

        if (useDiplomat)
        {
            // The diplomat is spent before any roll, so a failed or ignored attempt still costs
            // it.
            Game.M.country[instigator].politics.diplomats--;
        }

        Boolean nothingHappened = true;

        // The chance is 10 + instigator power − 2 × target power, never below 5; e.g. instigator 6
        // against target 3 gives 10 + 6 − 6 = 10%.
        if (!majorOrMinor && alliance == Neutral && UnityEngine.Random.Range(0, 100) < Math.Max(5, 10 + Game.M.country[instigator].politics.diplomacyPower - (diplomacyPower * 2)))
        {
            // because of the large risk of a "fail" it is guaranteed a positive outcome
            Int32 entrySway = UnityEngine.Random.Range((Game.M.country[instigator].politics.diplomacyPower * 2) - diplomacyPower, (Game.M.country[instigator].politics.diplomacyPower * 3) - diplomacyPower);
            // The integer Range excludes its upper end, so power 6 against 3 gives 9..14; the
            // floor of 1 stops a weak instigator from producing a zero or negative sway.
            entrySway = Math.Max(1, entrySway);

            // Loyalty and the 33 entry mark pick only the report wording; ChangeEntry itself
            // inverts the sway when loyalties differ.
            if (Game.M.country[targetNation].politics.loyalty != Game.M.country[instigator].politics.loyalty) // sway to wrong ideology
            {
                if (Game.M.country[targetNation].politics.entryLevel > 33)
                {
                    String sReport = Game.M.country[instigator].name + " sends aid to a rival political party in " + Game.M.country[targetNation].name + "\nwhich has gained influence over the current government..." + "\n" + GUIX.GoldColor(entrySway + "%") + " status shift";
                    MessageManager.SendGUIMessage(sReport);
                    ReportManager.GlobalAdd(sReport);
                }
                else
                {
                    String sReport = Game.M.country[instigator].name + " uses political power to coerce " + Game.M.country[targetNation].name + "\ninto improving relations between each country..." + "\n" + GUIX.GoldColor(entrySway + "%") + " status shift";
                    MessageManager.SendGUIMessage(sReport);
                    ReportManager.GlobalAdd(sReport);
                }
            }
            else
            {
                String sReport = Game.M.country[instigator].name + " uses political power to improve relations\nwith " + Game.M.country[targetNation].name + "..." + "\n" + GUIX.GoldColor(entrySway + "%") + " status shift";
                MessageManager.SendGUIMessage(sReport);
                ReportManager.GlobalAdd(sReport);
            }

            // Passes useDiplomat false so the diplomat spent above is not charged twice;
            // ChangeEntry still makes its own InfluenceChance roll and may change nothing.
            ChangeEntry(entrySway, instigator, false, targetNation);
            nothingHappened = false;
        }

        // Reached by majors, by aligned countries and after a failed first roll alike.
        if (nothingHappened)
        {
            // The backlash chance is 20 plus the target's own power, e.g. power 4 gives 24%; the
            // negative sway is that power times 1 or 2.
            if (UnityEngine.Random.Range(0, 100) < 20 + diplomacyPower) // 20% base
            {
                Int32 entrySway = diplomacyPower * UnityEngine.Random.Range(1, 3);
                ChangeEntry(-entrySway, instigator, false, targetNation);
                String sReport = Game.M.country[instigator].name + " attempts to politically bully " + Game.M.country[targetNation].name + "\nRelations between the two countries deteriorate..." + "\n" + GUIX.LightRedColor(entrySway + "%") + " status shift";
                MessageManager.SendGUIMessage(sReport);
                ReportManager.GlobalAdd(sReport);
            }
            else
            {
                String sReport = Game.M.country[instigator].name + " attempts to politcally bully " + Game.M.country[targetNation].name + " are ignored";
                MessageManager.SendGUIMessage(sReport);
                ReportManager.GlobalAdd(sReport);
            }
        }
    }

    /// <summary>
    /// Called on the target's Politics. Returns the magnitude of sway on success, and 0 when the
    /// target is locked at 100, has surrendered or the influence roll fails.
    /// </summary>
    public Int32 ChangeEntry(Int32 sway, Int32 whoIsInfluencing, Boolean useDiplomat, Int32 targetNation)
    {
        if (entryLevel == 100 || surrendered)
        {
            return 0;
        }

        // diplomacy actions have a chance of <failing>
        // also important for AI as will use all its diplomat on all countries it is trying to influence
        if (useDiplomat)
        {
            Game.M.country[whoIsInfluencing].politics.diplomats--;
        }

        // Succeeds when the 0..99 roll is at or below the influencer's InfluenceChance; e.g. 24
        // lets 25 rolls of 100 pass.
        if (UnityEngine.Random.Range(0, 100) > Game.M.country[whoIsInfluencing].politics.InfluenceChance()) // else returns integer if hasn't <failed>
        {
            return 0;
        }
 
        // Influence from a country of the other loyalty pulls entry down, toward a possible change
        // of hands.
        if (Game.M.country[whoIsInfluencing].politics.loyalty != loyalty)
        {
            sway = -sway;
        }

        if (sway > 0)
        {
            // Gains grow with the current band of 33, and Range(1, 5) yields 1..4; e.g. entryLevel
            // 40, sway 3 and roll 2 give (1 + 1) × 6 = 12, reaching 52.
            entryLevel += (((entryLevel / 33) + 1) * (sway * UnityEngine.Random.Range(1, 5)));
        }
        else
        {
            // Losses are not multiplied by the band.
            entryLevel += (sway * UnityEngine.Random.Range(1, 5));
        }

        // A minor driven below zero passes to the influencer with the overshoot mirrored, e.g. -7
        // becomes 7 under the new loyalty; a major is clamped at 0.
        if (entryLevel < 0)
        {
            // reset entry back up
            if (!majorOrMinor) // one gonna change hands
            {
                majorControl = whoIsInfluencing;
                loyalty = Game.M.country[whoIsInfluencing].politics.loyalty;
                entryLevel = -entryLevel; // because this was already negative value
            }
            else
            {
                entryLevel = 0; // force minimum of zero for the major countries
            }
        }

        if (entryLevel > 99)
        {
            // Capping at exactly 100 locks the country against further changes.
            entryLevel = 100;

            if (majorOrMinor) // major joins the Allies or Axis
            {
                alliance = loyalty;
                ReportManager.GlobalAdd(Game.M.country[targetNation].name + " has joined the " + Game.M.country[targetNation].politics.AllianceName() + " and may now declare war.");
            }
            else // minor becomes part of the majors alliance and joins its wars
            {
                // The minor takes the influencer as controller and as alliance, then copies every
                // war the influencer is in.
                majorControl = whoIsInfluencing;
                alliance = Game.M.country[whoIsInfluencing].politics.loyalty;

                JoinWar(whoIsInfluencing, targetNation);
                ReportManager.GlobalAdd(Game.M.country[targetNation].name + " has joined the " + Game.M.country[targetNation].politics.AllianceName() + " and has declared war on the alliance's enemies");
                UpdateMapWithMinorControllerAndGetMM_ES(targetNation);
            }
        }

        Map.SetZoC();

        // Returns the magnitude of the sway passed in, not the applied change, which also includes
        // the random multiplier.
        return Math.Abs(sway);
    }

    // For GameEvents in Campaigns - bool of true means it changed alignment etc in campaign
    public Boolean ChangeEntryGameEvent(Int32 sway, Int32 targetCountryToBeChanged, Int32 majorToBeAlignedTo)
    {
        if (entryLevel == 100 || surrendered)
        {
            return false;
        }

        // Sways here are Allies-positive. For an Axis-loyal country both branches negate the sign,
        // so +10 lowers its entry by 10 and −10 raises it; an Allies-loyal country takes the sway
        // as given.
        if (loyalty == Axis)
        {
            if (sway < 0)
            {
                sway = -sway;
            }
            else
            {
                sway = -sway;
            }
        }

        entryLevel += sway;

        // Unlike ChangeEntry, going below zero flips loyalty for majors too, mirroring the
        // overshoot; a minor changes controller only when majorToBeAlignedTo is positive.
        if (entryLevel < 0)
        {
            // reset entry back up
            if (loyalty == Allies)
            {
                loyalty = Axis;
            }
            else
            {
                loyalty = Allies;
            }

            entryLevel = -entryLevel; // because this was already negative value

            if (!majorOrMinor) // one gonna change hands
            {
                if (majorToBeAlignedTo > 0)
                {
                    majorControl = majorToBeAlignedTo;
                }
            }
        }

        if (entryLevel > 99)
        {
            entryLevel = 100;

            if (!majorOrMinor) // minor becomes part of the majors alliance and joins its wars
            {
                if (majorToBeAlignedTo > 0)
                {
                    majorControl = majorToBeAlignedTo;
                    alliance = Game.M.country[majorToBeAlignedTo].politics.loyalty;
                    JoinWar(majorControl, targetCountryToBeChanged);
                }
                else // default to coop actions
                {
                    // Without an explicit major, a minor keeps its controller only if that
                    // controller shares its loyalty; otherwise, or with no controller, it gets the
                    // closest alliance major.
                    if (Game.M.country[majorControl].politics.loyalty != Game.M.country[targetCountryToBeChanged].politics.loyalty || (majorControl == 0))
                    {
                        majorControl = MapFind.ClosestAllianceMajor(targetCountryToBeChanged);
                    }
                    alliance = Game.M.country[majorControl].politics.loyalty;
                    JoinWar(majorControl, targetCountryToBeChanged);
                }

                ReportManager.GlobalAdd(Game.M.country[targetCountryToBeChanged].name + " joins the " + Game.M.allianceNames[Game.M.country[targetCountryToBeChanged].politics.alliance]);
                UpdateMapWithMinorControllerAndGetMM_ES(targetCountryToBeChanged);
            }
            else // major that switches to new alliance
            {
                alliance = loyalty;
                // && binds tighter than ||, so the declarations run for a major whose alliance
                // equals gameOpponent, or for any country in test mode; each opposite-alliance
                // country still goes through DeclareWarAI's checks.
                if (Game.M.country[targetCountryToBeChanged].politics.majorOrMinor && Game.M.gameOpponent == Game.M.country[targetCountryToBeChanged].politics.alliance || Game.IsTestMode())
                {
                    for (Int32 i = 1; i < Game.M.maxCountries; i++)
                    {
                        if (Game.M.country[targetCountryToBeChanged].IsOppositeAlliance(i))
                        {
                            DeclareWarAI(targetCountryToBeChanged, i);
                        }
                    }
                }

                ReportManager.GlobalAdd(Game.M.country[targetCountryToBeChanged].name + " joins the " + Game.M.allianceNames[Game.M.country[targetCountryToBeChanged].politics.alliance]);
            }
        }

        Map.SetZoC();

        // True whenever the sway was applied, even if no threshold was crossed.
        return true;
    }

    public static void IncreaseCounter() // point is that diplomats are acquired on a random process too
    {
        diplomatTimer += 1;

        // Once every diplomatTurnCostRatio calls, each major rolls Range(0, 20) against
        // diplomacyPower (power 5 gives 25%) and a 0..99 roll against moraleRatio, and gains a
        // diplomat if both pass and it is below maxDiplomats.
        if (diplomatTimer == Game.M.diplomatTurnCostRatio)
        {
            diplomatTimer = 0;
            // now gain one for each avail. portion
            for (Int32 i = 0; i < Game.M.country.Length; i++)
            {
                if (Game.M.country[i].politics.majorOrMinor && UnityEngine.Random.Range(0, 20) < Game.M.country[i].politics.diplomacyPower && UnityEngine.Random.Range(0, 100) < Game.M.country[i].politics.moraleRatio && Game.M.country[i].politics.diplomats < Game.M.maxDiplomats)
                {
                    Game.M.country[i].politics.diplomats += 1;
                }
            }
        }
    }

    public Boolean HasAvailableDiplomats()
    {
        return (diplomats > 0);
    }

    public void JoinAllies()
    {
        // Entry 100 makes ChangeEntry and ChangeEntryGameEvent ignore the country from then on;
        // JoinAxis mirrors this.
        entryLevel = 100;
        loyalty = Allies;
        alliance = Allies;
    }

    public void JoinAxis()
    {
        entryLevel = 100;
        loyalty = Axis;
        alliance = Axis;
    }

    public String AllianceName()
    {
        return Game.M.allianceNames[alliance];
    }

    public String MajorMinorName()
    {
        return majorOrMinor ? "Major" : "Minor";
    }

    public String LoyaltyName()
    {
        return Game.M.allianceNames[loyalty];
    }

    public String InfluenceName()
    {
        return surrendered ? "Surrendered" : diplomacyPower.ToString();
    }

    public Int32 InfluenceChance()
    {
        // A diplomacyPower outside 0..10 throws IndexOutOfRangeException.
        return powerInfluenceChance[diplomacyPower];
    }

    public static void UpdateMapWithMinorControllerAndGetMM_ES(Int32 nation)
    {
        // Recolors control-map hexes held by nation, then moves its merchant marine, escorts,
        // transports and landing craft to its Controller and zeroes its own; report lines are
        // added only for nonzero amounts.
        for (Int32 i = 0; i < Game.M.mapWidth; i++)
        {
            for (Int32 j = 0; j < Game.M.mapHeight; j++)
            {
                if (Game.M.map[i, j].control == nation)
                {
                    MapManager.ChangeSingle(MapManager.ControlMap, i, j, Game.M.map[i, j].controllerColor);
                }
            }
        }

        String reportString = String.Empty;

        if (Game.M.country[nation].merchantMarine > 0)
        {
            reportString = Game.M.country[Game.M.country[nation].Controller].name + " gains " + Game.M.country[nation].merchantMarine.ToString() + " merchant marine from " + Game.M.country[nation].name;
        }

        Game.M.country[Game.M.country[nation].Controller].merchantMarine += Game.M.country[nation].merchantMarine;
        Game.M.country[nation].merchantMarine = 0;

        if (Game.M.country[nation].escorts > 0)
        {
            reportString += "\n" + Game.M.country[Game.M.country[nation].Controller].name + " gains " + Game.M.country[nation].escorts.ToString() + " escorts from " + Game.M.country[nation].name;
        }

        Game.M.country[Game.M.country[nation].Controller].escorts += Game.M.country[nation].escorts;
        Game.M.country[nation].escorts = 0;

        if (Game.M.country[nation].transports > 0)
        {
            reportString += "\n" + Game.M.country[Game.M.country[nation].Controller].name + " gains " + Game.M.country[nation].transports.ToString() + " transports from " + Game.M.country[nation].name;
        }

        Game.M.country[Game.M.country[nation].Controller].transports += Game.M.country[nation].transports;
        Game.M.country[nation].transports = 0;

        if (Game.M.country[nation].amphibs > 0)
        {
            reportString += "\n" + Game.M.country[Game.M.country[nation].Controller].name + " gains " + Game.M.country[nation].amphibs.ToString() + " landing craft from " + Game.M.country[nation].name;
        }

        Game.M.country[Game.M.country[nation].Controller].amphibs += Game.M.country[nation].amphibs;
        Game.M.country[nation].amphibs = 0;

        if (reportString.Length > 0)
        {
            ReportManager.GlobalAdd(reportString);
        }
    }

    public static Int32 DiplomatCount()
    {
        Int32 count = 0;

        // Sums the diplomats of majors 1..maxMajors whose alliance equals moveOrderTurn, which
        // holds the alliance constant of the side to move.
        for (Int32 i = 1; i <= Game.M.maxMajors; i++)
        {
            if (Game.M.country[i].politics.alliance == Game.M.moveOrderTurn)
            {
                count += Game.M.country[i].politics.diplomats;
            }
        }

        return count;
    }

    public void DiplomatGain()
    {
        if (Options.Diplomacy)
        {
            // Half the influence chance: power 0 gives 12% and power 10 gives 32%, only with the
            // Diplomacy option on, and capped at maxDiplomats.
            if (UnityEngine.Random.Range(0f, 100f) < (powerInfluenceChance[diplomacyPower] * 0.5f))
            {
                diplomats++;
                if (diplomats > Game.M.maxDiplomats)
                {
                    diplomats = Game.M.maxDiplomats;
                }
            }
        }
    }

    public void CommandGain(Int32 logisticsRatio)
    {
        // Aligned countries always gain one increment and neutrals gain it half the time;
        // logisticsRatio is a percentage chance of a second, so a call adds at most two
        // increments.
        if (alliance > Neutral) // ALWAYS INCREASE COMMAND ONCE
        {
            command += Game.M.commandIncreasePerTurn;
        }
        else if (UnityEngine.Random.Range(0f, 1f) < 0.5f)
        {
            command += Game.M.commandIncreasePerTurn;
        }

        if (UnityEngine.Random.Range(0, 100) < logisticsRatio)
        {
            command += Game.M.commandIncreasePerTurn;
        }
    }

    // WARS Success
    private void JoinWar(Int32 majorControl, Int32 thisCountry)
    {
        // The parameter majorControl hides the field. This must run on thisCountry's own Politics:
        // it copies each war of the major into this atWar and marks each enemy as at war with
        // thisCountry.
        for (Int32 i = 1; i < Game.M.maxCountries; i++)
        {
            if (Game.M.country[majorControl].politics.atWar[i])
            {
                atWar[i] = true;
                Game.M.country[i].politics.atWar[thisCountry] = true;
            }
        }
    }
}
