/*
 * Draws the campaign settings page of the editor with Unity's immediate-mode GUI. Every edited
 * setting is written straight back into a field reached through Game.M, so there is no apply step
 * and no copy is kept between calls. CampaignData first edits three dates (start, now and end).
 * Each date is built from day, month and year steppers and is stored only when the combination
 * passes Utility.IsDateTime. It then lays out two columns of rows, one row per numeric setting,
 * and each row draws a label, the current value and a GUIX.ButtonIncDec stepper with its own
 * bounds. Besides Game.M, it uses the EditorMenu fields moveOrderHolder, anyGC, monthName,
 * dataBoxXIndent and dataBoxYIndent.
 */
using UnityEngine;
using System;
using UnityEngine.SceneManagement;

public partial class EditorMenu : MonoBehaviour {
    /// <summary>
    /// Every value is re-read from Game.M at the top, so the method can run on every GUI pass
    /// without keeping state of its own. A click changes data only because the value returned by
    /// ButtonIncDec is assigned back to the same field or local it was given.
    /// </summary>
    private void CampaignData()
    {
        // The parts of all three dates are copied into locals at the start of each call. The
        // steppers change these locals, and a date is rebuilt from them only when the combination
        // is valid, so a half-edited date never reaches Game.M.
        int yearM = Game.M.gameStartDate.Year;
        int monthM = Game.M.gameStartDate.Month;
        int dayM = Game.M.gameStartDate.Day;
        int yearA = Game.M.gameNowDate.Year;
        int monthA = Game.M.gameNowDate.Month;
        int dayA = Game.M.gameNowDate.Day;
        int yearEnd = Game.M.gameEndDate.Year;
        int monthEnd = Game.M.gameEndDate.Month;
        int dayEnd = Game.M.gameEndDate.Day;
        // Vertical pitch of the stats rows. Row n sits at startYStats + 19 × n, so the last
        // left-column row (n = 36) is 684 pixels below the first.
        int lineYSpace = 19;
        // Top of the date block. The Start/Now/End header row sits at dconst, and the day, month
        // and year rows sit at dconst + 20, + 40 and + 60. With dataBoxYIndent = 100 these are 77,
        // 97, 117 and 137.
        float dconst = dataBoxYIndent - 23;
        // First stats row, 60 below dataBoxYIndent. With dataBoxYIndent = 100 it is 160, while the
        // 20-high year row of the date block ends at 137 + 20 = 157, leaving a 3 pixel gap. Moving
        // dconst or startYStats on its own can make the two blocks overlap.
        float startYStats = 60f + dataBoxYIndent;

        // The rows below reach down to dataBoxYIndent + 763, because the last left-column row sits
        // at startYStats + 684 and is 19 high.
        GUIBackgroundLargeWH("Campaign Data", 800, 825);//CAMPAIGN DATA**
        // One 60-high box spans the three date rows and labels them for all three dates. The
        // Start, Now and End columns sit to its right, at offsets of about +75, +275 and +470.
        GUI.Box(new Rect(dataBoxXIndent, dconst + 20, 100, 60), "Day\nMonth\nYear");
        GUI.Box(new Rect(dataBoxXIndent + 75, dconst, 65, 20), "<b>Start</b>");
        // The value boxes read Game.M directly rather than the locals, and they are drawn before
        // the stepper runs. A click is therefore shown on the next GUI pass, not in this one.
        GUI.Box(new Rect(dataBoxXIndent + 95, dconst + 20, 40, 20), Game.M.gameStartDate.Day.ToString());
        // The day is stepped within 1 to 31 whatever the month. A day the month does not have,
        // such as 31 with month 4, is handled by the validity check below, not by these bounds.
        dayM = GUIX.ButtonIncDec(dayM, dataBoxXIndent + 120, dconst + 20, true, 1, 31);
        // monthName is indexed by the 1-based month, so it needs at least 13 entries, with index
        // 12 holding the name for month 12.
        GUI.Box(new Rect(dataBoxXIndent + 75, dconst + 40, 100, 20), monthName[Game.M.gameStartDate.Month]);
        monthM = GUIX.ButtonIncDec(monthM, dataBoxXIndent + 120, dconst + 40, true, 1, 12);
        GUI.Box(new Rect(dataBoxXIndent + 75, dconst + 60, 80, 20), Game.M.gameStartDate.Year.ToString());
        // Years are stepped within 1900 to 2000. The Now and End dates use the same bounds.
        yearM = GUIX.ButtonIncDec(yearM, dataBoxXIndent + 120, dconst + 60, true, 1900, 2000);
        // The parts are joined month first, e.g. "4/31/1940", and the DateTime is built only when
        // Utility.IsDateTime accepts that string. The DateTime constructor throws
        // ArgumentOutOfRangeException for a day past the end of its month. If such a string is
        // rejected, the stored date stays at, say, 30 April, and the next pass re-reads 30.
        // Stepping the day past 30 then does nothing until the month is changed to one with 31
        // days.
        if (Utility.IsDateTime(monthM + "/" + dayM + "/" + yearM))
        {
            // Start, Now and End are each stored on their own. Nothing here keeps Start before Now
            // or Now before End.
            Game.M.gameStartDate = new DateTime(yearM, monthM, dayM);
        }
        else
        {
            yearM = Game.M.gameStartDate.Year;
            monthM = Game.M.gameStartDate.Month;
            dayM = Game.M.gameStartDate.Day;
        }
        // The Now date repeats the Start pattern 200 pixels to the right, with its steppers at
        // +320 instead of +120.
        GUI.Box(new Rect(dataBoxXIndent + 275, dconst, 65, 20), "<b>Now</b>");
        GUI.Box(new Rect(dataBoxXIndent + 295, dconst + 20, 40, 20), Game.M.gameNowDate.Day.ToString());
        dayA = GUIX.ButtonIncDec(dayA, dataBoxXIndent + 320, dconst + 20, true, 1, 31);
        GUI.Box(new Rect(dataBoxXIndent + 275, dconst + 40, 100, 20), monthName[Game.M.gameNowDate.Month]);
        monthA = GUIX.ButtonIncDec(monthA, dataBoxXIndent + 320, dconst + 40, true, 1, 12);
        GUI.Box(new Rect(dataBoxXIndent + 275, dconst + 60, 80, 20), Game.M.gameNowDate.Year.ToString());
        yearA = GUIX.ButtonIncDec(yearA, dataBoxXIndent + 320, dconst + 60, true, 1900, 2000);
        // Same gate as for the start date: gameNowDate changes only when the month/day/year string
        // is accepted, and otherwise keeps its previous value.
        if (Utility.IsDateTime(monthA + "/" + dayA + "/" + yearA))
        {
            Game.M.gameNowDate = new DateTime(yearA, monthA, dayA);
        }
        else
        {
            yearA = Game.M.gameNowDate.Year;
            monthA = Game.M.gameNowDate.Month;
            dayA = Game.M.gameNowDate.Day;
        }
        // The End header and day value sit at +470 and +495, while its month and year boxes sit at
        // +475. Its steppers are at +520, the same 25-pixel step right of the day value as in the
        // other two columns.
        GUI.Box(new Rect(dataBoxXIndent + 470, dconst, 65, 20), "<b>End</b>");
        GUI.Box(new Rect(dataBoxXIndent + 495, dconst + 20, 40, 20), Game.M.gameEndDate.Day.ToString());
        dayEnd = GUIX.ButtonIncDec(dayEnd, dataBoxXIndent + 520, dconst + 20, true, 1, 31);
        GUI.Box(new Rect(dataBoxXIndent + 475, dconst + 40, 100, 20), monthName[Game.M.gameEndDate.Month]);
        monthEnd = GUIX.ButtonIncDec(monthEnd, dataBoxXIndent + 520, dconst + 40, true, 1, 12);
        GUI.Box(new Rect(dataBoxXIndent + 475, dconst + 60, 80, 20), Game.M.gameEndDate.Year.ToString());
        yearEnd = GUIX.ButtonIncDec(yearEnd, dataBoxXIndent + 520, dconst + 60, true, 1900, 2000);
        // Same gate for the end date: an invalid combination leaves gameEndDate as it was for this
        // call.
        if (Utility.IsDateTime(monthEnd + "/" + dayEnd + "/" + yearEnd))
        {
            Game.M.gameEndDate = new DateTime(yearEnd, monthEnd, dayEnd);
        }
        else
        {
            yearEnd = Game.M.gameEndDate.Year;
            monthEnd = Game.M.gameEndDate.Month;
            dayEnd = Game.M.gameEndDate.Day;
        }
        // Left settings column. Each row has its 200-wide label at dataBoxXIndent, its stepper at
        // +205 and its value box at +250, and row n sits 19 × n below startYStats.
        GUI.Box(new Rect(dataBoxXIndent, startYStats, 200, lineYSpace), "Days in a Turn:");//campaign data**
        GUI.Box(new Rect(dataBoxXIndent + 250, startYStats, 30, lineYSpace), "" + Game.M.daysPerTurn);
        // The stepper result goes straight into Game.M.daysPerTurn, so the new turn length takes
        // effect in this call. It is stepped within 1 to 30.
        Game.M.daysPerTurn = GUIX.ButtonIncDec(Game.M.daysPerTurn, dataBoxXIndent + 205, startYStats, true, 1, 30);

        GUI.Box(new Rect(dataBoxXIndent, startYStats + lineYSpace, 200, lineYSpace), "Max AA guns in hex:");
        GUI.Box(new Rect(dataBoxXIndent + 250, startYStats + lineYSpace, 150, lineYSpace), Game.M.maxAA.ToString());
        // The cap on AA guns in a hex is stepped within 0 to 100, so zero is a value the page
        // offers.
        Game.M.maxAA = GUIX.ButtonIncDec(Game.M.maxAA, dataBoxXIndent + 205, startYStats + lineYSpace, true, 0, 100);

        GUI.Box(new Rect(dataBoxXIndent, startYStats + (lineYSpace * 2), 200, lineYSpace), "AFV Rugged Move Penalty:");
        GUI.Box(new Rect(dataBoxXIndent + 250, startYStats + (lineYSpace * 2), 200, lineYSpace), Game.M.AFVUrbanMovePenalty.ToString());
        // The field AFVUrbanMovePenalty is the one the editor labels as the rugged move penalty.
        // The label is what the page shows; the field is what gets written. It is stepped within 0
        // to 20.
        Game.M.AFVUrbanMovePenalty = GUIX.ButtonIncDec(Game.M.AFVUrbanMovePenalty, dataBoxXIndent + 205, startYStats + (lineYSpace * 2), true, 0, 20);

        GUI.Box(new Rect(dataBoxXIndent, startYStats + (lineYSpace * 3), 200, lineYSpace), "HQ Effectiveness Bonus:");
        GUI.Box(new Rect(dataBoxXIndent + 250, startYStats + (lineYSpace * 3), 150, lineYSpace), Game.M.maxHQ_SupplyIncrease + "%");
        // Shown with a percent sign and stepped within 1 to 9, so the page offers a bonus of 1% to
        // 9% and never 0.
        Game.M.maxHQ_SupplyIncrease = GUIX.ButtonIncDec(Game.M.maxHQ_SupplyIncrease, dataBoxXIndent + 205, startYStats + (lineYSpace * 3), true, 1, 9);

        GUI.Box(new Rect(dataBoxXIndent, startYStats + (lineYSpace * 4), 200, lineYSpace), "ZOC Move Cost:");
        GUI.Box(new Rect(dataBoxXIndent + 250, startYStats + (lineYSpace * 4), 150, lineYSpace), "+" + Game.M.ZoCMoveCost);
        // Shown with a leading plus: a value of 2 reads "+2". It is stepped within 0 to 9.
        Game.M.ZoCMoveCost = GUIX.ButtonIncDec(Game.M.ZoCMoveCost, dataBoxXIndent + 205, startYStats + (lineYSpace * 4), true, 0, 9);

        GUI.Box(new Rect(dataBoxXIndent, startYStats + (lineYSpace * 5), 200, lineYSpace), "River Attacker Modifier:");
        GUI.Box(new Rect(dataBoxXIndent + 250, startYStats + (lineYSpace * 5), 150, lineYSpace), Game.M.riverModifier + "%");
        Game.M.riverModifier = GUIX.ButtonIncDec(Game.M.riverModifier, dataBoxXIndent + 205, startYStats + (lineYSpace * 5), true, 0, 100);

        GUI.Box(new Rect(dataBoxXIndent, startYStats + (lineYSpace * 6), 200, lineYSpace), "Strategic Resource Bonus:");
        GUI.Box(new Rect(dataBoxXIndent + 250, startYStats + (lineYSpace * 6), 150, lineYSpace), Game.M.strategicResourceModifier + "%");
        // Shown as a percentage and stepped within 1 to 10.
        Game.M.strategicResourceModifier = GUIX.ButtonIncDec(Game.M.strategicResourceModifier, dataBoxXIndent + 205, startYStats + (lineYSpace * 6), true, 1, 10);

        GUI.Box(new Rect(dataBoxXIndent, startYStats + (lineYSpace * 7), 200, lineYSpace), "Rail Repair Rate:");
        GUI.Box(new Rect(dataBoxXIndent + 250, startYStats + (lineYSpace * 7), 150, lineYSpace), Game.M.railRepairRate.ToString());
        Game.M.railRepairRate = GUIX.ButtonIncDec(Game.M.railRepairRate, dataBoxXIndent + 205, startYStats + (lineYSpace * 7), true, 1, 10);

        GUI.Box(new Rect(dataBoxXIndent, startYStats + (lineYSpace * 8), 200, lineYSpace), "Unit Supply Attrition:");
        GUI.Box(new Rect(dataBoxXIndent + 250, startYStats + (lineYSpace * 8), 200, lineYSpace), Game.M.supplyTurnLoss + " per Turn");
        // Shown as a per-turn amount: 5 reads "5 per Turn". It is stepped within 1 to 100.
        Game.M.supplyTurnLoss = GUIX.ButtonIncDec(Game.M.supplyTurnLoss, dataBoxXIndent + 205, startYStats + (lineYSpace * 8), true, 1, 100);

        GUI.Box(new Rect(dataBoxXIndent, startYStats + (lineYSpace * 9), 200, lineYSpace), "Captured Production Penalty:");
        // Displayed as a ratio, so a value of 3 reads "3:1". The stepper's lower bound is 1 and
        // its upper bound is 20.
        GUI.Box(new Rect(dataBoxXIndent + 250, startYStats + (lineYSpace * 9), 150, lineYSpace), Game.M.capturedResourceDivider + ":1");
        Game.M.capturedResourceDivider = GUIX.ButtonIncDec(Game.M.capturedResourceDivider, dataBoxXIndent + 205, startYStats + (lineYSpace * 9), true, 1, 20);

        GUI.Box(new Rect(dataBoxXIndent, startYStats + (lineYSpace * 10), 200, lineYSpace), "Move Order Game Start:");
        // moveOrderHolder indexes allianceNames before the stepper runs, so it must already be a
        // valid index when this row is first drawn.
        GUI.Box(new Rect(dataBoxXIndent + 250, startYStats + (lineYSpace * 10), 150, lineYSpace), Game.M.allianceNames[moveOrderHolder].ToString());
        // The upper bound is allianceNames.Length − 1, so with three names the choice runs from 1
        // to 2 and index 0 is never offered. Only the EditorMenu field moveOrderHolder changes
        // here; this method does not copy it into Game.M.
        moveOrderHolder = GUIX.ButtonIncDec(moveOrderHolder, dataBoxXIndent + 205, startYStats + (lineYSpace * 10), true, 1, Game.M.allianceNames.Length - 1);

        // AnyGC is called right before the box that draws anyGC. Each "?" row makes its own call
        // with its own text before drawing.
        AnyGC(GUIX.GoldColor("<b>?</b>"), "Chance for double damage");
        // The help mark sits in a 20-pixel box just left of the label column, at dataBoxXIndent −
        // 20, on the same row.
        GUI.Box(new Rect(dataBoxXIndent - 20, startYStats + (lineYSpace * 11), 20, 20), anyGC);
        GUI.Box(new Rect(dataBoxXIndent, startYStats + (lineYSpace * 11), 200, lineYSpace), "Naval Bomb Penetration:");
        GUI.Box(new Rect(dataBoxXIndent + 250, startYStats + (lineYSpace * 11), 150, lineYSpace), Game.M.shipCrit1 + "%");
        // Stepped within 1 to 50 and shown as a percentage.
        Game.M.shipCrit1 = GUIX.ButtonIncDec(Game.M.shipCrit1, dataBoxXIndent + 205, startYStats + (lineYSpace * 11), true, 1, 50);

        // Second help mark, for row 12. It gets its own AnyGC call before its box is drawn, just
        // like row 11.
        AnyGC(GUIX.GoldColor("<b>?</b>"), "Chance for a 2nd double damage");
        GUI.Box(new Rect(dataBoxXIndent - 20, startYStats + (lineYSpace * 12), 20, 20), anyGC);
        GUI.Box(new Rect(dataBoxXIndent, startYStats + (lineYSpace * 12), 200, lineYSpace), "Naval Secondary Explosions:");
        GUI.Box(new Rect(dataBoxXIndent + 250, startYStats + (lineYSpace * 12), 150, lineYSpace), Game.M.shipCrit2 + "%");
        Game.M.shipCrit2 = GUIX.ButtonIncDec(Game.M.shipCrit2, dataBoxXIndent + 205, startYStats + (lineYSpace * 12), true, 1, 50);

        GUI.Box(new Rect(dataBoxXIndent, startYStats + (lineYSpace * 13), 200, lineYSpace), "Naval Port Sink Chance:");
        GUI.Box(new Rect(dataBoxXIndent + 250, startYStats + (lineYSpace * 13), 150, lineYSpace), Game.M.destroyShipInPort + "%");
        // The port sink chance uses the same 1 to 50 percentage bounds as the two critical-hit
        // rows above.
        Game.M.destroyShipInPort = GUIX.ButtonIncDec(Game.M.destroyShipInPort, dataBoxXIndent + 205, startYStats + (lineYSpace * 13), true, 1, 50);

        GUI.Box(new Rect(dataBoxXIndent, startYStats + (lineYSpace * 14), 200, lineYSpace), "Combat Randomness:");
        // The display is five times the stored value: luck 4 reads "+/- 20%". The 0 to 20 stepper
        // range therefore covers 0% to 100%, while the stored value stays in steps of one.
        GUI.Box(new Rect(dataBoxXIndent + 250, startYStats + (lineYSpace * 14), 150, lineYSpace), "+/- " + Game.M.luck * 5 + "%");
        Game.M.luck = GUIX.ButtonIncDec(Game.M.luck, dataBoxXIndent + 205, startYStats + (lineYSpace * 14), true, 0, 20);

        GUI.Box(new Rect(dataBoxXIndent, startYStats + (lineYSpace * 15), 200, lineYSpace), "Supply Truck Unit Supply Gain:");
        GUI.Box(new Rect(dataBoxXIndent + 250, startYStats + (lineYSpace * 15), 150, lineYSpace), Game.M.supplyLorry.ToString());
        // Truck supply gain is stepped within 0 to 4, while the tanker row in the right column
        // uses 1 to 4.
        Game.M.supplyLorry = GUIX.ButtonIncDec(Game.M.supplyLorry, dataBoxXIndent + 205, startYStats + (lineYSpace * 15), true, 0, 4);

        GUI.Box(new Rect(dataBoxXIndent, startYStats + (lineYSpace * 16), 200, lineYSpace), "Max Port Supply Range:");//campaign data**
        GUI.Box(new Rect(dataBoxXIndent + 250, startYStats + (lineYSpace * 16), 150, lineYSpace), Game.M.portSupplyRange.ToString());
        Game.M.portSupplyRange = GUIX.ButtonIncDec(Game.M.portSupplyRange, dataBoxXIndent + 205, startYStats + (lineYSpace * 16), true, 0, 100);

        GUI.Box(new Rect(dataBoxXIndent, startYStats + (lineYSpace * 17), 200, lineYSpace), "Research Start Year:");//campaign data**
        GUI.Box(new Rect(dataBoxXIndent + 250, startYStats + (lineYSpace * 17), 150, lineYSpace), Game.M.researchStartYear.ToString());
        // This year is stepped within 0 to 2000, a wider range than the 1900 to 2000 used by the
        // date steppers above.
        Game.M.researchStartYear = GUIX.ButtonIncDec(Game.M.researchStartYear, dataBoxXIndent + 205, startYStats + (lineYSpace * 17), true, 0, 2000);

        GUI.Box(new Rect(dataBoxXIndent, startYStats + (lineYSpace * 18), 200, lineYSpace), "Resource Repair:");
        GUI.Box(new Rect(dataBoxXIndent + 250, startYStats + (lineYSpace * 18), 150, lineYSpace), Game.M.resourceRepair + " per turn");
        Game.M.resourceRepair = GUIX.ButtonIncDec(Game.M.resourceRepair, dataBoxXIndent + 205, startYStats + (lineYSpace * 18), true, 1, 20);

        GUI.Box(new Rect(dataBoxXIndent, startYStats + (lineYSpace * 19), 200, lineYSpace), "Naval Night Mission Range:");
        GUI.Box(new Rect(dataBoxXIndent + 250, startYStats + (lineYSpace * 19), 150, lineYSpace), Game.M.nightMissionRange + " Hexes");
        Game.M.nightMissionRange = GUIX.ButtonIncDec(Game.M.nightMissionRange, dataBoxXIndent + 205, startYStats + (lineYSpace * 19), true, 0, 100);

        GUI.Box(new Rect(dataBoxXIndent, startYStats + (lineYSpace * 20), 200, lineYSpace), "Supply Attack Range Nav/Air:");
        // The second figure is the stored range doubled: 6 reads "6 | 12 Hexes". Only the single
        // value is stored, so the air range always follows the naval one.
        GUI.Box(new Rect(dataBoxXIndent + 250, startYStats + (lineYSpace * 20), 150, lineYSpace), Game.M.raiderSupplyDamageRange + " | " + Game.M.raiderSupplyDamageRange * 2 + " Hexes");
        Game.M.raiderSupplyDamageRange = GUIX.ButtonIncDec(Game.M.raiderSupplyDamageRange, dataBoxXIndent + 205, startYStats + (lineYSpace * 20), true, 0, 100);

        GUI.Box(new Rect(dataBoxXIndent, startYStats + (lineYSpace * 21), 200, lineYSpace), "Raider Supply Damage:");
        GUI.Box(new Rect(dataBoxXIndent + 250, startYStats + (lineYSpace * 21), 150, lineYSpace), Game.M.raiderSupplyDamage.ToString());
        // Stepped within 0 to 9.
        Game.M.raiderSupplyDamage = GUIX.ButtonIncDec(Game.M.raiderSupplyDamage, dataBoxXIndent + 205, startYStats + (lineYSpace * 21), true, 0, 9);

        GUI.Box(new Rect(dataBoxXIndent, startYStats + (lineYSpace * 22), 200, lineYSpace), "Naval Combat Exper. Gain:");//campaign data**
        GUI.Box(new Rect(dataBoxXIndent + 250, startYStats + (lineYSpace * 22), 200, lineYSpace), Game.M.navalExperienceGain + "%");
        // The naval, land and air experience gains on the next three rows all share the 0 to 20
        // percentage bounds.
        Game.M.navalExperienceGain = GUIX.ButtonIncDec(Game.M.navalExperienceGain, dataBoxXIndent + 205, startYStats + (lineYSpace * 22), true, 0, 20);

        GUI.Box(new Rect(dataBoxXIndent, startYStats + (lineYSpace * 23), 200, lineYSpace), "Land Combat Exper. Gain:");//campaign data**
        GUI.Box(new Rect(dataBoxXIndent + 250, startYStats + (lineYSpace * 23), 200, lineYSpace), Game.M.landExperienceGain + "%");
        Game.M.landExperienceGain = GUIX.ButtonIncDec(Game.M.landExperienceGain, dataBoxXIndent + 205, startYStats + (lineYSpace * 23), true, 0, 20);

        GUI.Box(new Rect(dataBoxXIndent, startYStats + (lineYSpace * 24), 200, lineYSpace), "Air Combat Exper. Gain:");//campaign data**
        GUI.Box(new Rect(dataBoxXIndent + 250, startYStats + (lineYSpace * 24), 200, lineYSpace), Game.M.airExperienceGain + "%");
        Game.M.airExperienceGain = GUIX.ButtonIncDec(Game.M.airExperienceGain, dataBoxXIndent + 205, startYStats + (lineYSpace * 24), true, 0, 20);

        GUI.Box(new Rect(dataBoxXIndent, startYStats + (lineYSpace * 25), 200, lineYSpace), "Odds Retreat Bonus 4:1+:");
        GUI.Box(new Rect(dataBoxXIndent + 250, startYStats + (lineYSpace * 25), 200, lineYSpace), Game.M.retreatModifierOdds + "%");
        // Stepped within 0 to 50 and shown as a percentage.
        Game.M.retreatModifierOdds = GUIX.ButtonIncDec(Game.M.retreatModifierOdds, dataBoxXIndent + 205, startYStats + (lineYSpace * 25), true, 0, 50);

        GUI.Box(new Rect(dataBoxXIndent, startYStats + (lineYSpace * 26), 200, lineYSpace), "Max Entrenchment:");
        GUI.Box(new Rect(dataBoxXIndent + 250, startYStats + (lineYSpace * 26), 200, lineYSpace), Game.M.maxEntrech.ToString());
        // Entrenchment levels are stepped only within 0 to 2. The next row's bonus is shown per
        // level.
        Game.M.maxEntrech = GUIX.ButtonIncDec(Game.M.maxEntrech, dataBoxXIndent + 205, startYStats + (lineYSpace * 26), true, 0, 2);

        GUI.Box(new Rect(dataBoxXIndent, startYStats + (lineYSpace * 27), 200, lineYSpace), "Entrenchment Bonus:");
        GUI.Box(new Rect(dataBoxXIndent + 250, startYStats + (lineYSpace * 27), 200, lineYSpace), Game.M.entrechBonus + "% per level");
        // Shown as a per-level percentage, e.g. 10 reads "10% per level". It is stepped within 0
        // to 25.
        Game.M.entrechBonus = GUIX.ButtonIncDec(Game.M.entrechBonus, dataBoxXIndent + 205, startYStats + (lineYSpace * 27), true, 0, 25);

        GUI.Box(new Rect(dataBoxXIndent, startYStats + (lineYSpace * 28), 200, lineYSpace), "Command Point Gain/turn:");
        GUI.Box(new Rect(dataBoxXIndent + 250, startYStats + (lineYSpace * 28), 200, lineYSpace), Game.M.commandIncreasePerTurn + " per turn");
        Game.M.commandIncreasePerTurn = GUIX.ButtonIncDec(Game.M.commandIncreasePerTurn, dataBoxXIndent + 205, startYStats + (lineYSpace * 28), true, 0, 10);

        GUI.Box(new Rect(dataBoxXIndent, startYStats + (lineYSpace * 29), 200, lineYSpace), "Blizzard Effectiveness Penalty:");
        // Shown as a negative effectiveness: 30 reads "-30% Effect.". The stored value stays
        // positive, within 0 to 100.
        GUI.Box(new Rect(dataBoxXIndent + 250, startYStats + (lineYSpace * 29), 200, lineYSpace), "-" + Game.M.blizzardSupplyLoss + "% Effect.");
        Game.M.blizzardSupplyLoss = GUIX.ButtonIncDec(Game.M.blizzardSupplyLoss, dataBoxXIndent + 205, startYStats + (lineYSpace * 29), true, 0, 100);

        GUI.Box(new Rect(dataBoxXIndent, startYStats + (lineYSpace * 30), 200, lineYSpace), "Low Manpower Exp. Min.:");//campaign data**
        GUI.Box(new Rect(dataBoxXIndent + 250, startYStats + (lineYSpace * 30), 200, lineYSpace), Game.M.lowManpowerExperienceModifier + "%");
        Game.M.lowManpowerExperienceModifier = GUIX.ButtonIncDec(Game.M.lowManpowerExperienceModifier, dataBoxXIndent + 205, startYStats + (lineYSpace * 30), true, 0, 100);

        GUI.Box(new Rect(dataBoxXIndent, startYStats + (lineYSpace * 31), 200, lineYSpace), "Low Manpower:");//campaign data**
        GUI.Box(new Rect(dataBoxXIndent + 250, startYStats + (lineYSpace * 31), 200, lineYSpace), Game.M.lowManpower + "% of max");
        // Shown as a share of the maximum: 25 reads "25% of max". It is stepped within 0 to 100.
        Game.M.lowManpower = GUIX.ButtonIncDec(Game.M.lowManpower, dataBoxXIndent + 205, startYStats + (lineYSpace * 31), true, 0, 100);

        GUI.Box(new Rect(dataBoxXIndent, startYStats + (lineYSpace * 32), 200, lineYSpace), "Port Defense Minimum.:");//campaign data**
        GUI.Box(new Rect(dataBoxXIndent + 250, startYStats + (lineYSpace * 32), 200, lineYSpace), Game.M.portMinDefense.ToString());
        // Port minimum defence and the carriers-per-fleet row below are both stepped within 1 to
        // 9.
        Game.M.portMinDefense = GUIX.ButtonIncDec(Game.M.portMinDefense, dataBoxXIndent + 205, startYStats + (lineYSpace * 32), true, 1, 9);

        GUI.Box(new Rect(dataBoxXIndent, startYStats + (lineYSpace * 33), 200, lineYSpace), "Interdict Chance Air Strike:");//campaign data**
        GUI.Box(new Rect(dataBoxXIndent + 250, startYStats + (lineYSpace * 33), 200, lineYSpace), Game.M.interdictionChance + "%");
        Game.M.interdictionChance = GUIX.ButtonIncDec(Game.M.interdictionChance, dataBoxXIndent + 205, startYStats + (lineYSpace * 33), true, 0, 100);

        GUI.Box(new Rect(dataBoxXIndent, startYStats + (lineYSpace * 34), 200, lineYSpace), "Interdict OP Loss:");//campaign data**
        // Shown as a fraction, so 4 reads "1/4". The stepper's lower bound is 1 and its upper
        // bound is 20.
        GUI.Box(new Rect(dataBoxXIndent + 250, startYStats + (lineYSpace * 34), 200, lineYSpace), "1/" + Game.M.interdictionMoveLoss);
        Game.M.interdictionMoveLoss = GUIX.ButtonIncDec(Game.M.interdictionMoveLoss, dataBoxXIndent + 205, startYStats + (lineYSpace * 34), true, 1, 20);

        GUI.Box(new Rect(dataBoxXIndent, startYStats + (lineYSpace * 35), 200, lineYSpace), "Maximum Carriers in fleet:");//campaign data**
        GUI.Box(new Rect(dataBoxXIndent + 250, startYStats + (lineYSpace * 35), 200, lineYSpace), Game.M.maxCVPerFleet.ToString());
        Game.M.maxCVPerFleet = GUIX.ButtonIncDec(Game.M.maxCVPerFleet, dataBoxXIndent + 205, startYStats + (lineYSpace * 35), true, 1, 9);

        GUI.Box(new Rect(dataBoxXIndent, startYStats + (lineYSpace * 36), 200, lineYSpace), "Carrier Air Repair Rate:");//campaign data**
        GUI.Box(new Rect(dataBoxXIndent + 250, startYStats + (lineYSpace * 36), 200, lineYSpace), Game.M.CVAirRepairRate.ToString());
        // Stepped within 1 to 99, unlike the 1 to 100 used by most rows.
        Game.M.CVAirRepairRate = GUIX.ButtonIncDec(Game.M.CVAirRepairRate, dataBoxXIndent + 205, startYStats + (lineYSpace * 36), true, 1, 99);


        // Right settings column. Each row has its label at +350, its stepper at +555 and its value
        // at +600. Rows are counted from startYStats again, so right row n lines up with left row
        // n. This column has 36 rows (0 to 35) against the left column's 37.
        GUI.Box(new Rect(dataBoxXIndent + 350, startYStats, 200, lineYSpace), "Time for Research:");//campaign data**
        GUI.Box(new Rect(dataBoxXIndent + 600, startYStats, 75, lineYSpace), Game.M.researchTimeCost + " Days");
        // Research time is shown in days and stepped within 1 to 1000, the widest range on the
        // page.
        Game.M.researchTimeCost = GUIX.ButtonIncDec(Game.M.researchTimeCost, dataBoxXIndent + 555, startYStats, true, 1, 1000);

        GUI.Box(new Rect(dataBoxXIndent + 350, startYStats + lineYSpace, 200, lineYSpace), "Research Success Chance:");
        GUI.Box(new Rect(dataBoxXIndent + 600, startYStats + lineYSpace, 30, lineYSpace), "" + Game.M.researchAdvanceChance + "%");
        Game.M.researchAdvanceChance = GUIX.ButtonIncDec(Game.M.researchAdvanceChance, dataBoxXIndent + 555, startYStats + lineYSpace, true, 1, 100);

        GUI.Box(new Rect(dataBoxXIndent + 350, startYStats + (lineYSpace * 2), 200, lineYSpace), "Max Start Research Invest:");
        GUI.Box(new Rect(dataBoxXIndent + 600, startYStats + (lineYSpace * 2), 150, lineYSpace), Game.M.researchMaxInvestment + " Initial max");
        // Shown with the suffix "Initial max" and stepped within 1 to 100.
        Game.M.researchMaxInvestment = GUIX.ButtonIncDec(Game.M.researchMaxInvestment, dataBoxXIndent + 555, startYStats + (lineYSpace * 2), true, 1, 100);

        GUI.Box(new Rect(dataBoxXIndent + 350, startYStats + (lineYSpace * 3), 200, lineYSpace), "Naval Health Repair Cost:");//campaign data**
        // branchRepair is indexed 1, 2 and 3 for the naval, land and air rows, so it needs at
        // least four entries. Index 0 is not edited on this page. Each entry is stepped within 5
        // to 100.
        GUI.Box(new Rect(dataBoxXIndent + 600, startYStats + (lineYSpace * 3), 200, lineYSpace), Game.M.kind.branchRepair[1] + "%");
        Game.M.kind.branchRepair[1] = GUIX.ButtonIncDec(Game.M.kind.branchRepair[1], dataBoxXIndent + 555, startYStats + (lineYSpace * 3), true, 5, 100);

        GUI.Box(new Rect(dataBoxXIndent + 350, startYStats + (lineYSpace * 4), 200, lineYSpace), "Land Health Repair Cost:");//campaign data**
        GUI.Box(new Rect(dataBoxXIndent + 600, startYStats + (lineYSpace * 4), 200, lineYSpace), Game.M.kind.branchRepair[2] + "%");
        Game.M.kind.branchRepair[2] = GUIX.ButtonIncDec(Game.M.kind.branchRepair[2], dataBoxXIndent + 555, startYStats + (lineYSpace * 4), true, 5, 100);

        GUI.Box(new Rect(dataBoxXIndent + 350, startYStats + (lineYSpace * 5), 200, lineYSpace), "Air Health Repair Cost:");//campaign data**
        GUI.Box(new Rect(dataBoxXIndent + 600, startYStats + (lineYSpace * 5), 200, lineYSpace), Game.M.kind.branchRepair[3] + "%");
        Game.M.kind.branchRepair[3] = GUIX.ButtonIncDec(Game.M.kind.branchRepair[3], dataBoxXIndent + 555, startYStats + (lineYSpace * 5), true, 5, 100);

        GUI.Box(new Rect(dataBoxXIndent + 350, startYStats + (lineYSpace * 6), 200, lineYSpace), "Oil Unit Upkeep:");
        // Read as units per oil: 5 reads "5 units per 1 oil". The lower bound of 0 is within the
        // stepper range.
        GUI.Box(new Rect(dataBoxXIndent + 600, startYStats + (lineYSpace * 6), 200, lineYSpace), Game.M.unitOilUpkeep + " units per 1 oil");
        Game.M.unitOilUpkeep = GUIX.ButtonIncDec(Game.M.unitOilUpkeep, dataBoxXIndent + 555, startYStats + (lineYSpace * 6), true, 0, 100);

        GUI.Box(new Rect(dataBoxXIndent + 350, startYStats + (lineYSpace * 7), 200, lineYSpace), "Naval Search/Retreat Range:");
        GUI.Box(new Rect(dataBoxXIndent + 600, startYStats + (lineYSpace * 7), 200, lineYSpace), Game.M.searchPlaneFogOfWarRange + " Hexes");
        // The field searchPlaneFogOfWarRange is the one shown as the naval search/retreat range,
        // in hexes from 0 to 100.
        Game.M.searchPlaneFogOfWarRange = GUIX.ButtonIncDec(Game.M.searchPlaneFogOfWarRange, dataBoxXIndent + 555, startYStats + (lineYSpace * 7), true, 0, 100);

        GUI.Box(new Rect(dataBoxXIndent + 350, startYStats + (lineYSpace * 8), 200, lineYSpace), "Naval Bombardment Land:");
        // Read as "+1 for N Surface Value": 10 reads "+1 for 10 Surface Value". The stepper's
        // lower bound is 1.
        GUI.Box(new Rect(dataBoxXIndent + 600, startYStats + (lineYSpace * 8), 200, lineYSpace), "+1 for " + Game.M.navalBombardmentDivider + " Surface Value");
        Game.M.navalBombardmentDivider = GUIX.ButtonIncDec(Game.M.navalBombardmentDivider, dataBoxXIndent + 555, startYStats + (lineYSpace * 8), true, 1, 100);

        GUI.Box(new Rect(dataBoxXIndent + 350, startYStats + (lineYSpace * 9), 200, lineYSpace), "Fleet Move Points:");//campaign data**
        GUI.Box(new Rect(dataBoxXIndent + 600, startYStats + (lineYSpace * 9), 30, lineYSpace), "" + Game.M.fleetMovement);
        Game.M.fleetMovement = GUIX.ButtonIncDec(Game.M.fleetMovement, dataBoxXIndent + 555, startYStats + (lineYSpace * 9), true, 1, 100);

        GUI.Box(new Rect(dataBoxXIndent + 350, startYStats + (lineYSpace * 10), 200, lineYSpace), "Raider Evade Bonus:");//campaign data**
        // Shown as a negative reconnaissance level: 2 reads "-2 reconnaissance level". It is
        // stepped within 0 to 100.
        GUI.Box(new Rect(dataBoxXIndent + 600, startYStats + (lineYSpace * 10), 200, lineYSpace), "-" + Game.M.navalEvadeMissionBonus + " reconnaissance level");
        Game.M.navalEvadeMissionBonus = GUIX.ButtonIncDec(Game.M.navalEvadeMissionBonus, dataBoxXIndent + 555, startYStats + (lineYSpace * 10), true, 0, 100);

        GUI.Box(new Rect(dataBoxXIndent + 350, startYStats + (lineYSpace * 11), 200, lineYSpace), "AA Accuracy:");//campaign data**
        GUI.Box(new Rect(dataBoxXIndent + 600, startYStats + (lineYSpace * 11), 30, lineYSpace), Game.M.AAhit + "%");
        Game.M.AAhit = GUIX.ButtonIncDec(Game.M.AAhit, dataBoxXIndent + 555, startYStats + (lineYSpace * 11), true, 0, 100);

        GUI.Box(new Rect(dataBoxXIndent + 350, startYStats + (lineYSpace * 12), 200, lineYSpace), "Armor/Anti-Tank Retreat Mod.:");
        GUI.Box(new Rect(dataBoxXIndent + 600, startYStats + (lineYSpace * 12), 30, lineYSpace), Game.M.retreatModifier + "%");
        Game.M.retreatModifier = GUIX.ButtonIncDec(Game.M.retreatModifier, dataBoxXIndent + 555, startYStats + (lineYSpace * 12), true, 0, 100);

        GUI.Box(new Rect(dataBoxXIndent + 350, startYStats + (lineYSpace * 13), 200, lineYSpace), "Air vs Port Attack Bonus:");//campaign data**
        GUI.Box(new Rect(dataBoxXIndent + 600, startYStats + (lineYSpace * 13), 30, lineYSpace), Game.M.portAttackHitBonus + "%");
        Game.M.portAttackHitBonus = GUIX.ButtonIncDec(Game.M.portAttackHitBonus, dataBoxXIndent + 555, startYStats + (lineYSpace * 13), true, 1, 100);

        GUI.Box(new Rect(dataBoxXIndent + 350, startYStats + (lineYSpace * 14), 200, lineYSpace), "Surface vs CV spot penalty:");//campaign data**
        // The field nightFleetAction is the one the editor labels as the surface vs carrier spot
        // penalty. It is stepped within 0 to 100 percent.
        GUI.Box(new Rect(dataBoxXIndent + 600, startYStats + (lineYSpace * 14), 200, lineYSpace), Game.M.nightFleetAction + "%");
        Game.M.nightFleetAction = GUIX.ButtonIncDec(Game.M.nightFleetAction, dataBoxXIndent + 555, startYStats + (lineYSpace * 14), true, 0, 100);

        GUI.Box(new Rect(dataBoxXIndent + 350, startYStats + (lineYSpace * 15), 200, lineYSpace), "Air Eff. Loss for Rail Move:");
        GUI.Box(new Rect(dataBoxXIndent + 600, startYStats + (lineYSpace * 15), 200, lineYSpace), Game.M.strategicAirMoveSuppressionLoss + "%");
        // Capped at 90 rather than 100. The bombing, per-damage and unit effectiveness-loss rows
        // at 22, 23 and 25 use the same 0 to 90 bounds.
        Game.M.strategicAirMoveSuppressionLoss = GUIX.ButtonIncDec(Game.M.strategicAirMoveSuppressionLoss, dataBoxXIndent + 555, startYStats + (lineYSpace * 15), true, 0, 90);

        GUI.Box(new Rect(dataBoxXIndent + 350, startYStats + (lineYSpace * 16), 200, lineYSpace), "Air Transport Range:");//campaign data**
        GUI.Box(new Rect(dataBoxXIndent + 600, startYStats + (lineYSpace * 16), 200, lineYSpace), Game.M.airTransportRange.ToString());
        Game.M.airTransportRange = GUIX.ButtonIncDec(Game.M.airTransportRange, dataBoxXIndent + 555, startYStats + (lineYSpace * 16), true, 0, 50);

        GUI.Box(new Rect(dataBoxXIndent + 350, startYStats + (lineYSpace * 17), 200, lineYSpace), "Air Transport Unit Supply Gain:");//campaign data**
        GUI.Box(new Rect(dataBoxXIndent + 600, startYStats + (lineYSpace * 17), 200, lineYSpace), Game.M.airTransportResupply.ToString());
        Game.M.airTransportResupply = GUIX.ButtonIncDec(Game.M.airTransportResupply, dataBoxXIndent + 555, startYStats + (lineYSpace * 17), true, 0, 50);

        GUI.Box(new Rect(dataBoxXIndent + 350, startYStats + (lineYSpace * 18), 200, lineYSpace), "Maximum Diplomats:");//campaign data**
        GUI.Box(new Rect(dataBoxXIndent + 600, startYStats + (lineYSpace * 18), 200, lineYSpace), Game.M.maxDiplomats.ToString());
        Game.M.maxDiplomats = GUIX.ButtonIncDec(Game.M.maxDiplomats, dataBoxXIndent + 555, startYStats + (lineYSpace * 18), true, 0, 100);

        GUI.Box(new Rect(dataBoxXIndent + 350, startYStats + (lineYSpace * 19), 200, lineYSpace), "Diplomat Recovery:");//campaign data**
        // Shown as a turn interval: 3 reads "Every 3 Turns". The stepper's lower bound is 1.
        GUI.Box(new Rect(dataBoxXIndent + 600, startYStats + (lineYSpace * 19), 200, lineYSpace), "Every " + Game.M.diplomatTurnCostRatio + " Turns");
        Game.M.diplomatTurnCostRatio = GUIX.ButtonIncDec(Game.M.diplomatTurnCostRatio, dataBoxXIndent + 555, startYStats + (lineYSpace * 19), true, 1, 100);

        GUI.Box(new Rect(dataBoxXIndent + 350, startYStats + (lineYSpace * 20), 200, lineYSpace), "Replacement Rate Land/Air:");
        GUI.Box(new Rect(dataBoxXIndent + 600, startYStats + (lineYSpace * 20), 200, lineYSpace), Game.M.healthRepair + "%");
        // The lower bound is 10, so the replacement rate cannot be stepped below 10%.
        Game.M.healthRepair = GUIX.ButtonIncDec(Game.M.healthRepair, dataBoxXIndent + 555, startYStats + (lineYSpace * 20), true, 10, 100);

        GUI.Box(new Rect(dataBoxXIndent + 350, startYStats + (lineYSpace * 21), 200, lineYSpace), "Tanker Unit Supply Gain:");
        GUI.Box(new Rect(dataBoxXIndent + 600, startYStats + (lineYSpace * 21), 150, lineYSpace), Game.M.supplyTanker.ToString());
        // Tanker supply gain is stepped within 1 to 4, while the truck row in the left column
        // allows 0.
        Game.M.supplyTanker = GUIX.ButtonIncDec(Game.M.supplyTanker, dataBoxXIndent + 555, startYStats + (lineYSpace * 21), true, 1, 4);

        GUI.Box(new Rect(dataBoxXIndent + 350, startYStats + (lineYSpace * 22), 200, lineYSpace), "Max Bombing Effect. Loss:");
        GUI.Box(new Rect(dataBoxXIndent + 600, startYStats + (lineYSpace * 22), 150, lineYSpace), Game.M.suppressionAirMax + "%");
        Game.M.suppressionAirMax = GUIX.ButtonIncDec(Game.M.suppressionAirMax, dataBoxXIndent + 555, startYStats + (lineYSpace * 22), true, 0, 90);

        GUI.Box(new Rect(dataBoxXIndent + 350, startYStats + (lineYSpace * 23), 200, lineYSpace), "Effect. Loss per Damage:");//campaign data**
        GUI.Box(new Rect(dataBoxXIndent + 600, startYStats + (lineYSpace * 23), 150, lineYSpace), Game.M.suppressionGain + "%");
        Game.M.suppressionGain = GUIX.ButtonIncDec(Game.M.suppressionGain, dataBoxXIndent + 555, startYStats + (lineYSpace * 23), true, 0, 90);

        GUI.Box(new Rect(dataBoxXIndent + 350, startYStats + (lineYSpace * 24), 200, lineYSpace), "Air Chance damage land:");//campaign data**
        GUI.Box(new Rect(dataBoxXIndent + 600, startYStats + (lineYSpace * 24), 150, lineYSpace), Game.M.airDamageLandAir + "%");
        Game.M.airDamageLandAir = GUIX.ButtonIncDec(Game.M.airDamageLandAir, dataBoxXIndent + 555, startYStats + (lineYSpace * 24), true, 0, 100);

        GUI.Box(new Rect(dataBoxXIndent + 350, startYStats + (lineYSpace * 25), 200, lineYSpace), "Max Unit Effect. Loss:");//campaign data**
        GUI.Box(new Rect(dataBoxXIndent + 600, startYStats + (lineYSpace * 25), 150, lineYSpace), Game.M.suppressionMax + "%");
        Game.M.suppressionMax = GUIX.ButtonIncDec(Game.M.suppressionMax, dataBoxXIndent + 555, startYStats + (lineYSpace * 25), true, 0, 90);

        GUI.Box(new Rect(dataBoxXIndent + 350, startYStats + (lineYSpace * 26), 200, lineYSpace), "Tech Upgrade Cost:");//campaign data**
        GUI.Box(new Rect(dataBoxXIndent + 600, startYStats + (lineYSpace * 26), 150, lineYSpace), Game.M.techUpgradeCost + "% per level");
        Game.M.techUpgradeCost = GUIX.ButtonIncDec(Game.M.techUpgradeCost, dataBoxXIndent + 555, startYStats + (lineYSpace * 26), true, 0, 100);

        GUI.Box(new Rect(dataBoxXIndent + 350, startYStats + (lineYSpace * 27), 200, lineYSpace), "Effect. Recovery/map supply:");//campaign data**
        GUI.Box(new Rect(dataBoxXIndent + 600, startYStats + (lineYSpace * 27), 150, lineYSpace), Game.M.suppressionRecoveryPerSupplyLevel + "% per level");
        // Recovery per map supply level is stepped only within 0 to 10 percent per level.
        Game.M.suppressionRecoveryPerSupplyLevel = GUIX.ButtonIncDec(Game.M.suppressionRecoveryPerSupplyLevel, dataBoxXIndent + 555, startYStats + (lineYSpace * 27), true, 0, 10);

        GUI.Box(new Rect(dataBoxXIndent + 350, startYStats + (lineYSpace * 28), 200, lineYSpace), "ZERO Unit Supply Loss:");//campaign data**
        GUI.Box(new Rect(dataBoxXIndent + 600, startYStats + (lineYSpace * 28), 150, lineYSpace), Game.M.suppressionLossOutOfSupply + "% Effect. per turn");
        // Shown as effectiveness lost per turn: 5 reads "5% Effect. per turn". It is stepped
        // within 0 to 100.
        Game.M.suppressionLossOutOfSupply = GUIX.ButtonIncDec(Game.M.suppressionLossOutOfSupply, dataBoxXIndent + 555, startYStats + (lineYSpace * 28), true, 0, 100);

        GUI.Box(new Rect(dataBoxXIndent + 350, startYStats + (lineYSpace * 29), 200, lineYSpace), "Base Effectiveness Recovery:");//campaign data**
        GUI.Box(new Rect(dataBoxXIndent + 600, startYStats + (lineYSpace * 29), 150, lineYSpace), Game.M.suppressionRecoveryBase + "% per turn");
        Game.M.suppressionRecoveryBase = GUIX.ButtonIncDec(Game.M.suppressionRecoveryBase, dataBoxXIndent + 555, startYStats + (lineYSpace * 29), true, 0, 100);

        GUI.Box(new Rect(dataBoxXIndent + 350, startYStats + (lineYSpace * 30), 200, lineYSpace), "Max Escorts per convoy route:");//campaign data**
        GUI.Box(new Rect(dataBoxXIndent + 600, startYStats + (lineYSpace * 30), 150, lineYSpace), Game.M.escortASW.ToString());
        Game.M.escortASW = GUIX.ButtonIncDec(Game.M.escortASW, dataBoxXIndent + 555, startYStats + (lineYSpace * 30), true, 1, 100);

        GUI.Box(new Rect(dataBoxXIndent + 350, startYStats + (lineYSpace * 31), 200, lineYSpace), "Port Size Unit Supply Amount:");
        GUI.Box(new Rect(dataBoxXIndent + 600, startYStats + (lineYSpace * 31), 150, lineYSpace), Game.M.portSizeSupplyAmount.ToString() + " stockpile per size");
        // Shown as stockpile per port size: 4 reads "4 stockpile per size". It is stepped within 1
        // to 100.
        Game.M.portSizeSupplyAmount = GUIX.ButtonIncDec(Game.M.portSizeSupplyAmount, dataBoxXIndent + 555, startYStats + (lineYSpace * 31), true, 1, 100);

        GUI.Box(new Rect(dataBoxXIndent + 350, startYStats + (lineYSpace * 32), 200, lineYSpace), "Supply Interdiction Sinks:");//campaign data**
        GUI.Box(new Rect(dataBoxXIndent + 600, startYStats + (lineYSpace * 32), 150, lineYSpace), Game.M.portSupplyChanceTransportSinks + "% to sink transport");
        Game.M.portSupplyChanceTransportSinks = GUIX.ButtonIncDec(Game.M.portSupplyChanceTransportSinks, dataBoxXIndent + 555, startYStats + (lineYSpace * 32), true, 0, 100);

        GUI.Box(new Rect(dataBoxXIndent + 350, startYStats + (lineYSpace * 33), 200, lineYSpace), "Garrison Production Value:");//campaign data**
        GUI.Box(new Rect(dataBoxXIndent + 600, startYStats + (lineYSpace * 33), 150, lineYSpace), Game.M.garrisonLorryMultiple + "%");
        Game.M.garrisonLorryMultiple = GUIX.ButtonIncDec(Game.M.garrisonLorryMultiple, dataBoxXIndent + 555, startYStats + (lineYSpace * 33), true, 0, 100);

        GUI.Box(new Rect(dataBoxXIndent + 350, startYStats + (lineYSpace * 34), 200, lineYSpace), "Garrison Log./Supply Saved:");//campaign data**
        // Shown as a fraction like the interdiction row in the left column: 2 reads "1/2". It is
        // stepped within 1 to 10.
        GUI.Box(new Rect(dataBoxXIndent + 600, startYStats + (lineYSpace * 34), 150, lineYSpace), "1/" + Game.M.garrisonLogisticsSaved);
        Game.M.garrisonLogisticsSaved = GUIX.ButtonIncDec(Game.M.garrisonLogisticsSaved, dataBoxXIndent + 555, startYStats + (lineYSpace * 34), true, 1, 10);

        // Last row of the right column (row 35), one row above the left column's last row at 36.
        GUI.Box(new Rect(dataBoxXIndent + 350, startYStats + (lineYSpace * 35), 200, lineYSpace), "Garrison Combat Penalty:");//campaign data**
        GUI.Box(new Rect(dataBoxXIndent + 600, startYStats + (lineYSpace * 35), 150, lineYSpace), Game.M.garrisonAttackPenalty + "% Attacking");
        Game.M.garrisonAttackPenalty = GUIX.ButtonIncDec(Game.M.garrisonAttackPenalty, dataBoxXIndent + 555, startYStats + (lineYSpace * 35), true, 0, 100);
    }
}
