using System;
using System.Collections.Generic;
using System.IO;
using Xunit;

/// <summary>
/// Enters a game as a user does: the test campaign, New Game behind the expiry check, a side, Start,
/// and the new-turn report closed. What the engine logs (exceptions included) is kept in Log.
/// </summary>
public static class GameRun
{
	public const string Campaign = "tc-game";

	static StringWriter log = new StringWriter();

	/// <summary>The error log (exceptions the stand-in caught) since the last NewGame or Load.</summary>
	public static string Log { get { return log.ToString(); } }

	/// <summary>No exception was logged since the game started.</summary>
	public static void NoErrors()
	{
		Assert.DoesNotContain("Exception", Log);
	}

	/// <summary>
	/// side: "Axis", "Allies" or "Hotseat" (the menu's side grid), or "Test" (F8, the computer on
	/// both sides). Axis moves first, so with "Allies" the computer's turn runs first. Returns what
	/// `screen` printed in the given commands, run once the report is closed.
	/// </summary>
	public static string NewGame(string side, params string[] then)
	{
		Start(side);
		if (side != "Test")
		{
			Play.Commands("click \"Close Panel\"");
		}
		return Play.Commands(then);
	}

	/// <summary>As NewGame, but leaves the new-turn report open; returns the screen.</summary>
	public static string Start(string side)
	{
		TestCampaign.Make(Campaign);
		List<string> c = new List<string> { "click \"New Game\"", "frames 2" };
		if (side == "Test")
		{
			c.Add("key F8");
		}
		c.Add("click " + Campaign);
		if (side != "Test")
		{
			c.Add("click " + side);
		}
		c.AddRange(new[] { "click Start", "frames 20" });
		Fresh();
		Play.MenuBehindCheck(c.ToArray());
		// Against the computer as the Allies, its Axis turn runs first.
		for (int i = 0; i < 600 && side == "Allies" && Game.IsAITurn(); i++)
		{
			Play.Commands("wait 1");
		}
		return Play.Commands("screen");
	}

	/// <summary>Load Game: starts the saved game of that name (from the menu) and closes the report.</summary>
	public static string Load(string name, params string[] then)
	{
		Fresh();
		Play.MenuBehindCheck("click \"Load Game\"", "frames 2", "click " + name, "click Start", "frames 20", "click \"Close Panel\"");
		return Play.Commands(then);
	}

	/// <summary>
	/// A new log for the game about to start. A game left during the computer's turn, or with its end
	/// panel open (only a test can leave it so), keeps watch mode and the panel on.
	/// </summary>
	static void Fresh()
	{
		log = new StringWriter();
		Console.SetError(log);
		Game.WatchMode = false;
		GameMenu.VictoryCalculate = false;
	}
}
