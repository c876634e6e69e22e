using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// A scripted game event (Game.M.gameEvent), the twin of the AI script Campaign. The editor's
/// "Load All Scripts" reads them from the campaign folder, in the AI script layout: a header line,
/// key=value lines and $End, with the AI scripts' condition keys (if_Date, if_Flag, if_Country,
/// if_Alliance, if_Entry, if_Surrender, xyControl, lifespan, flag, actionCountry, targetCountry).
/// Headers: $Entry moves targetCountry's entry by sway toward actionCountry, $War has actionCountry
/// declare war on targetCountry, $Message does only the common part: when an event fires its text
/// goes to the reports of both sides and its flag is set.
/// </summary>
[Serializable]
public class GameEvent
{
	// No caller names the events file; the name follows the AI scripts' "_name.txt" files.
	const string FileName = "_events.txt";
	const string Sway = "sway";
	const string Text = "text";
	const int CEntry = 1;
	const int CWar = 2;
	static readonly string[] commands = { "None", "$Entry", "$War", "$Message" };
	// Index = value: alliance numbers and lifespan codes as the AI scripts use them.
	static readonly string[] alliances = { Campaign.Neutral, Campaign.Axis, Campaign.Allies };
	static readonly string[] lifeSpans = { string.Empty, Campaign.Once, Campaign.TillTrigger, Campaign.Continuous };

	int command;
	int lifeSpan = -1;
	DateTime if_date = Game.M.gameStartDate;
	int actionCountry;
	int targetCountry;
	int if_Country = -1;
	int if_flag = -1;
	int flag = -1;
	int if_entryCheck = -1;
	int if_Alliance = -1;
	int if_Surrender = -1;
	List<Hex.MapXY> if_XYControl = new List<Hex.MapXY>();
	int sway;
	string text = string.Empty;
	bool fired;
	bool resolved;

	public bool Resolved { get { return resolved; } }

	static string FilePath { get { return Game.DefaultCampaignPath + Game.CampaignFileDirectory + FileName; } }

	public static bool FileExists { get { return File.Exists(FilePath); } }

	/// <summary>
	/// Reads the events file. Problems are logged to _eventErrors.txt and set errorText.
	/// </summary>
	public static List<GameEvent> PullEvents(ref string errorText)
	{
		List<GameEvent> events = new List<GameEvent>();
		GameEvent e = null;
		bool error = false;
		string debug = "##Start Debug Events";
		foreach (string line in File.ReadAllLines(FilePath))
		{
			if (line.Length == 0 || line[0] == '/' || line[0] == '#')
			{
				continue;
			}
			// Spaces are stripped except from a text value.
			string[] parse = line.Split(new char[] { '=' }, 2);
			string key = Utility.RemoveWhitespace(parse[0]);
			string value = parse.Length < 2 ? string.Empty : (key == Text ? parse[1].Trim() : Utility.RemoveWhitespace(parse[1]));
			string problem = null;
			if (e == null)
			{
				e = new GameEvent();
				e.command = Array.IndexOf(commands, key);
				if (e.command < 1)
				{
					e = null;
					problem = "Error No Command Line";
				}
			}
			else if (key == Campaign.EndText)
			{
				if (e.lifeSpan < 1)
				{
					debug = Utility.String(debug, "\nMissing Lifespan - ", line);
				}
				events.Add(e);
				e = null;
			}
			else
			{
				try
				{
					problem = e.Read(key, value) ? null : "Error Unrecognized Command";
				}
				catch
				{
					problem = "Error Formatting";
				}
			}
			if (problem != null)
			{
				error = true;
				debug = Utility.String(debug, "\n", problem, " - ", line);
			}
		}
		debug = Utility.String(debug, "\n##End Debug Events");
		Debug.Log(debug);
		if (error)
		{
			errorText = "<color=red>Error in event scripts</color>";
		}
		File.WriteAllText(Game.MyGames + "_eventErrors.txt", debug);
		return events;
	}

	bool Read(string key, string value)
	{
		switch (key)
		{
			case Campaign.ActionCountry: actionCountry = Convert.ToInt32(value); break;
			case Campaign.TargetCountry: targetCountry = Convert.ToInt32(value); break;
			case Campaign.If_Country: if_Country = Convert.ToInt32(value); break;
			case Campaign.If_Flag: if_flag = Convert.ToInt32(value); break;
			case Campaign.Flag: flag = Convert.ToInt32(value); break;
			case Campaign.If_Entry: if_entryCheck = Convert.ToInt32(value); break;
			case Campaign.If_Alliance: if_Alliance = Array.IndexOf(alliances, value); break;
			case Campaign.If_Surrender: if_Surrender = value == Campaign.True ? Campaign.CheckTrueSurrender : Campaign.CheckFalseSurrender; break;
			case Campaign.LifeSpan: lifeSpan = Array.IndexOf(lifeSpans, value); break;
			case Sway: sway = Convert.ToInt32(value); break;
			case Text: text = value; break;
			case Campaign.If_Date:
				// month/day/year
				string[] d = value.Split('/');
				if_date = new DateTime(Convert.ToInt32(d[2]), Convert.ToInt32(d[0]), Convert.ToInt32(d[1]));
				break;
			case Campaign.XYControl:
				// x,y,alliance of the hex's controller
				string[] xy = value.Split(',');
				if_XYControl.Add(Hex.ConvertMapXY(Convert.ToInt32(xy[0]), Convert.ToInt32(xy[1]), Array.IndexOf(alliances, xy[2])));
				break;
			default:
				return false;
		}
		return true;
	}

	/// <summary>
	/// Checked on the acting country's turn (every turn for country 0): fires when the date has
	/// passed and the conditions hold. once ends after the first turn past its date, tillTrigger
	/// after it has fired, continuous never.
	/// </summary>
	public void Process()
	{
		if (resolved || actionCountry != 0 && (!Game.M.country[actionCountry].IsItMyTurn() || Game.M.country[actionCountry].politics.surrendered))
		{
			return;
		}
		if (ConditionsHold())
		{
			fired = true;
			if (command == CEntry)
			{
				Game.M.country[targetCountry].politics.ChangeEntryGameEvent(sway, targetCountry, actionCountry);
			}
			if (command == CWar)
			{
				Politics.DeclareWarAI(actionCountry, targetCountry);
			}
			if (text.Length > 0)
			{
				ReportManager.GlobalAdd(text);
			}
			if (flag > -1)
			{
				Game.M.eventFlag[flag] = true;
			}
		}
		resolved = lifeSpan == Campaign.COnce && if_date < Game.M.gameNowDate || lifeSpan == Campaign.CTillTrigger && fired;
	}

	bool ConditionsHold()
	{
		if (if_date >= Game.M.gameNowDate || if_flag > -1 && !Game.M.eventFlag[if_flag])
		{
			return false;
		}
		if (if_Country > -1)
		{
			Politics p = Game.M.country[if_Country].politics;
			if (!Game.M.country[if_Country].active || if_Alliance > -1 && p.alliance != if_Alliance || p.entryLevel < if_entryCheck
				|| if_Surrender == Campaign.CheckTrueSurrender && !p.surrendered || if_Surrender == Campaign.CheckFalseSurrender && p.surrendered)
			{
				return false;
			}
		}
		foreach (Hex.MapXY xy in if_XYControl)
		{
			if (Game.M.country[Game.M.map[xy.x, xy.y].control].politics.alliance != xy.g)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// The editor's view of the event, with its values editable.
	/// </summary>
	public void ListScriptAI(float x, float y, int index)
	{
		const float ys = 20f;
		GUI.Box(new Rect(x, y, 500f, 20f), Utility.String("ID: ", index.ToString(), " -> ", commands[command], "   ", if_date.ToString("MMMM d, yyyy")));
		if_Country = Edit(if_Country, "if_Country", x, y + ys * 2f, 1, Game.M.maxCountries - 1);
		if_flag = Edit(if_flag, "if_Flag", x, y + ys * 3f, 0, 31);
		flag = Edit(flag, "flag", x, y + ys * 4f, 0, 31);
		if_entryCheck = Edit(if_entryCheck, "if_Entry", x, y + ys * 5f, 0, 100);
		if_Alliance = Edit(if_Alliance, "if_Alliance", x, y + ys * 6f, 0, 2);
		if_Surrender = Edit(if_Surrender, "if_Surrender (1 true, 2 false)", x, y + ys * 7f, 1, 2);
		lifeSpan = Edit(lifeSpan, "lifespan (1 once, 2 tillTrigger, 3 continuous)", x, y + ys * 8f, 1, 3);
		GUI.Box(new Rect(x + 50f, y + ys * 10f, 300f, 20f), "Action Country - " + Game.M.country[actionCountry].name);
		actionCountry = GUIX.ButtonIncDec(actionCountry, x, y + ys * 10f, true, 0, Game.M.maxCountries - 1);
		GUI.Box(new Rect(x + 50f, y + ys * 11f, 300f, 20f), "Target Country - " + Game.M.country[targetCountry].name);
		targetCountry = GUIX.ButtonIncDec(targetCountry, x, y + ys * 11f, true, 0, Game.M.maxCountries - 1);
		GUI.Box(new Rect(x + 50f, y + ys * 12f, 300f, 20f), "sway - " + sway);
		sway = GUIX.ButtonIncDec(sway, x, y + ys * 12f, true, -100, 100);
		GUI.Box(new Rect(x, y + ys * 14f, 700f, 40f), Utility.String("xyControl hexes ", if_XYControl.Count.ToString(), "\ntext - ", text));
	}

	// A value below 0 is not set in the script and is not shown.
	static int Edit(int value, string label, float x, float y, int least, int most)
	{
		if (value < 0)
		{
			return value;
		}
		GUI.Box(new Rect(x + 50f, y, 300f, 20f), Utility.String(label, " - ", value.ToString()));
		return GUIX.ButtonIncDec(value, x, y, true, least, most);
	}
}
