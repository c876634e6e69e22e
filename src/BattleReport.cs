/*
 * Stores a battle report at map cell x, y. PrepareToShow puts its text into the shared static Log,
 * Clear empties Log, and PurgeAndMove makes the current reports the shown list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class BattleReport
{
    static public string Log = string.Empty;

    public int x;
    public int y;
    public string text;
    public string title;

    public string LogTitle()
    {
		return Utility.String(x.ToString(), ", ", y.ToString()," ", title);
	}

    public bool ShowByMouse()
    {
        if (Mouse.X == this.x && Mouse.Y == this.y)
        {
            return true;
        }
        return false;
    }

    public void PrepareToShow()
    {
        BattleReport.Log = Utility.String(text);
    }

    public static void Clear()
    {
        BattleReport.Log = string.Empty;
    }

    public static void PurgeAndMove()
    {
        // The new list copies the entries, so clearing battleReportsCurrent on the next line
        // leaves battleReports filled.
        Game.M.battleReports = new List<BattleReport>(Game.M.battleReportsCurrent);
        Game.M.battleReportsCurrent.Clear();
    }

}
