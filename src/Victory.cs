/*
 * Victory holds one country's victory points and its two thresholds, major and minor. Calculate
 * credits each listed location to its controller on the Axis move-order turn. CalculateWinner
 * ranks each active country's points against its thresholds, sums alliance totals and draws the
 * result boxes. Because it calls GUI.Box, it has to run inside Unity's OnGUI pass.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Victory
{
    /// <summary>
    /// Calculate adds to victoryPoints; major and minor are only read, as thresholds, by
    /// CalculateWinner.
    /// </summary>
    public int major, minor, victoryPoints;

    public Victory() { }
    
    //--------------------------------------------------
    // Calculate Victory Locations
    //--------------------------------------------------
    public static void Calculate(List<Hex.MapXY> locations)
    {
        // On any other move-order turn the call does nothing, so points accrue only on the Axis
        // turn.
        if (Game.M.moveOrderTurn == (int)Alliance.Axis)
        {
            foreach (Hex.MapXY loc in locations)
            {
                // The control value indexes both country and victory. A major power scores in its
                // own entry, and a non-neutral minor scores in its Controller's entry. A
                // neutral-controlled location adds nothing.
                if (Game.M.country[Game.M.map[loc.x, loc.y].control].IsMajorPower()) Game.M.victory[Game.M.map[loc.x, loc.y].control].victoryPoints++;
                else if (Game.M.country[Game.M.map[loc.x, loc.y].control].IsNotNeutral()) Game.M.victory[Game.M.country[Game.M.map[loc.x, loc.y].control].Controller].victoryPoints++;
            }
        }
    }

    //--------------------------------------------------
    // Calculate Winner
    //--------------------------------------------------
    public static void CalculateWinner(float x, float y)
    {
        bool flag1 = false, flag2 = false; // check for an active ally
        string box1 = "<b>Countries</b>\n\n", box2 = "<b>Victory Points</b>\n\n", box3 = "<b>Results</b>\n\n", winner = string.Empty;
        int axisVPs = 0, alliedVPs = 0;

        // Index 0 is skipped by the ranking, the totals and the surrender checks.
        for (int i = 1; i < Game.M.victory.Length; i++)
        {
            if (Game.M.country[i].active)
            {
                // The upper tiers use strict comparisons. Points equal to major fall through to the
                // minor test, and points exactly equal to minor count as a historical result.
                if (Game.M.victory[i].victoryPoints > Game.M.victory[i].major)
                {
                    box1 = Utility.String(box1, Game.M.country[i].name, "\n");
                    box2 = Utility.String(box2, Game.M.victory[i].victoryPoints.ToString(), "\n");
                    box3 = Utility.String(box3, "Individual Major Victory\n");
                }
                else if (Game.M.victory[i].victoryPoints > Game.M.victory[i].minor)
                {
                    box1 = Utility.String(box1, Game.M.country[i].name, "\n");
                    box2 = Utility.String(box2, Game.M.victory[i].victoryPoints.ToString(), "\n");
                    box3 = Utility.String(box3, "Individual Minor Victory\n");
                }
                else if (Game.M.victory[i].victoryPoints <= Game.M.victory[i].minor && Game.M.victory[i].victoryPoints > Game.M.victory[i].minor * 0.9f)
                {
                    box1 = Utility.String(box1, Game.M.country[i].name, "\n");
                    box2 = Utility.String(box2, Game.M.victory[i].victoryPoints.ToString(), "\n");
                    box3 = Utility.String(box3, "<color=grey>Individual Historical Result</color>\n");
                }
                else
                {
                    box1 = Utility.String(box1, Game.M.country[i].name, "\n");
                    box2 = Utility.String(box2, Game.M.victory[i].victoryPoints.ToString(), "\n");
                    box3 = Utility.String(box3, "<color=grey>Individual Worse than Historical Result</color>\n");
                }

                // Any alliance value other than Axis goes into the Allied total.
                if (Game.M.country[i].politics.alliance == (int)Alliance.Axis) axisVPs += Game.M.victory[i].victoryPoints;
                else alliedVPs += Game.M.victory[i].victoryPoints;
            }

            // Inactive countries still count here. A side can win only if at least one of its
            // countries has not surrendered.
            if (!Game.M.country[i].politics.surrendered && Game.M.country[i].politics.alliance == (int)Alliance.Axis) flag1 = true;
            if (!Game.M.country[i].politics.surrendered && Game.M.country[i].politics.alliance == (int)Alliance.Allies) flag2 = true;
        }

        box1 = Utility.String(box1, "\n<b>Axis total VPs:\nAllies total VPs:</b>\n");
        box2 = Utility.String(box2, "\n", GUIX.GoldColor(axisVPs), "\n", GUIX.GoldColor(alliedVPs), "\n");

        // Both comparisons are strict, so at most one side wins. On a tie winner stays empty and
        // the banner box is blank.
        if ((flag1) && (axisVPs > alliedVPs)) winner = Utility.String("<size=30>Scenario Victory ", winner, Game.M.allianceNames[(int)Alliance.Axis], "</size>");
        if ((flag2) && (alliedVPs > axisVPs)) winner = Utility.String("<size=30>Scenario Victory ", winner, Game.M.allianceNames[(int)Alliance.Allies], "</size>");

        // The three column boxes share one origin and overlap, with text starting 250 and 500
        // pixels apart.
        GUI.Box(new Rect(x, y, 800, 600), box1);
        GUI.Box(new Rect(x + 250, y, 550, 600), box2);
        GUI.Box(new Rect(x + 500, y, 550, 600), box3);
        GUI.Box(new Rect(x, y + 300, 800, 25), GUIX.GoldColor(winner));
        if (Game.IsPBEM()) GUI.Box(new Rect(x, y + 550, 800, 25), "Press " + GUIX.GoldColor("End Turn") + " to send the final turn to your opponent");
    }
}
