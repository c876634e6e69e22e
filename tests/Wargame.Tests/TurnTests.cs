using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The turn cycle: End Turn and the turn calculation, the computer's turn, weather and supply, and
/// the end of the game; then the rules they rest on.
/// </summary>
public class TurnTests
{
	const string EndTurn = "click \"End Turn\"";
	static readonly System.DateTime Start = new System.DateTime(1939, 9, 1);

	/// <summary>Ends the turn and returns the next side's screen with its new-turn report.</summary>
	static string Pass()
	{
		return Play.Commands(EndTurn, "click Yes", "frames 30", "screen");
	}

	static void WaitForTheComputer()
	{
		for (int i = 0; i < 300 && Object.FindObjectOfType<AI>() != null; i++)
		{
			Play.Commands("wait 1");
		}
	}

	[Fact]
	public void HotseatTurnPassesToTheOtherSide()
	{
		string no = GameRun.NewGame("Hotseat", "set Options.AutoSave true", EndTurn, "click No", "screen");
		string save = Play.Commands(EndTurn, "click Save", "screen");
		Assert.Contains("\"Save game with the file name above\"", save);
		// A scripted message dated before today fires when the turn ends.
		File.WriteAllText(Game.DefaultCampaignPath + Game.CampaignFileDirectory + "_events.txt",
			"$Message\nif_Date=8/31/1939\nlifespan=once\ntext=Border incident\n$End\n");
		string error = string.Empty;
		Game.M.gameEvent = GameEvent.PullEvents(ref error);
		string autosave = Game.DefaultSaveGamePath + "autosave" + Game.SaveGameExt;
		File.Delete(autosave);

		string france = Pass();
		Assert.DoesNotContain("End turn, are you sure?", no);
		Assert.Equal(2, Game.M.moveOrderTurn);
		Assert.Equal(Start, Game.M.gameNowDate);
		Assert.Contains("Border incident", france);
		Assert.Empty(Game.M.gameEvent);
		Assert.True(File.Exists(autosave));

		Play.Commands("click \"Close Panel\"");
		string germany = Pass();
		Assert.Equal(1, Game.M.moveOrderTurn);
		Assert.Equal(Start.AddDays(7), Game.M.gameNowDate);
		Assert.Contains("September 8, 1939", germany);
		Assert.DoesNotContain("Exception", GameRun.Log);
	}

	[Theory]
	[InlineData("Axis", 1)]
	[InlineData("Allies", 2)]
	public void ComputerTurnCompletesAndHandsBack(string side, int human)
	{
		// Against the Allies the computer has already played its first turn.
		GameRun.NewGame(side, EndTurn, "click Yes", "frames 5");
		Assert.True(Game.IsAITurn());
		string paused = Play.Commands("key F9", "frames 5", "screen");
		Assert.Contains("End Turn", paused);
		Play.Commands("key F9", "key F12", "key F11", "key F1", "frames 5", "key F11");
		Assert.Equal(1, Game.M.strategy[human == 1 ? TestCampaign.Allies : TestCampaign.Axis].Plan);

		WaitForTheComputer();
		string report = Play.Commands("screen");
		Assert.Equal(human, Game.M.moveOrderTurn);
		Assert.Equal(Start.AddDays(7), Game.M.gameNowDate);
		Assert.Contains("Close Panel", report);
		Assert.DoesNotContain("Exception", GameRun.Log);
	}

	[Fact]
	public void ComputerTestPlaysBothSidesForTwoTurns()
	{
		GameRun.NewGame("Test");
		for (int i = 0; i < 300 && Game.M.numOfGameTurnsPassed < 2; i++)
		{
			Play.Commands("wait 1");
		}
		Assert.Equal(2, Game.M.numOfGameTurnsPassed);
		Assert.NotNull(Object.FindObjectOfType<AI>());
		Assert.DoesNotContain("Exception", GameRun.Log);
	}

	[Fact]
	public void EndDateEndsTheGame()
	{
		TestCampaign.Turns = 2;
		try
		{
			GameRun.NewGame("Hotseat");
		}
		finally
		{
			TestCampaign.Turns = 6;
		}
		string screen = Pass();
		for (int i = 0; i < 10 && !GameMenu.VictoryCalculate; i++)
		{
			Play.Commands("click \"Close Panel\"");
			screen = Pass();
		}
		Assert.True(GameMenu.VictoryCalculate);
		Assert.True(Game.M.gameNowDate > Game.M.gameEndDate);
		Assert.Contains("Axis total VPs", screen);
		Play.Commands("click \"Close Panel\"");
		Assert.False(GameMenu.VictoryCalculate);
	}

	[Fact]
	public void WeatherAndSupplyChangeAsTheTurnPasses()
	{
		// Rain all September shows on the map and shortens supply: France's corps at the front is
		// cut off, uses up its supplies and then loses strength.
		GameRun.NewGame("Hotseat");
		Game.M.weatherZone[3, Start.Month - 1].rainChance = 99;
		Unit corps = Game.M.map[TestCampaign.AlliedCorps[0], TestCampaign.AlliedCorps[1]].land;
		int health = corps.health;
		string france = string.Empty;
		for (int turn = 0; turn < 4; turn++)
		{
			france = Pass();
			Play.Commands("click \"Close Panel\"");
			Pass();
			Play.Commands("click \"Close Panel\"");
		}
		Assert.Contains("Corps has <color=red>NO</color> supply source", france);
		Assert.True(corps.health < health);
		string map = Play.Commands("hover " + TestCampaign.Point(10, 4), "frames 10", "screen");
		Assert.Contains("Clear (Rain)", map);
	}

	[Fact]
	public void ACapitalTakenCountsForVictory()
	{
		// Paris falls to Germany: France, left without morale, surrenders, so the computer has no
		// turn to play and the game ends; the objective scores for Germany when its turn comes.
		GameRun.NewGame("Axis");
		int[] paris = TestCampaign.AlliedCapital;
		Game.M.victoryObjective.Add(Hex.ConvertMapXY(paris[0], paris[1]));
		Game.M.map[paris[0], paris[1]].control = TestCampaign.Axis;
		// Points equal to the minor threshold are a historical result.
		Game.M.victory[TestCampaign.Axis].minor = 1;
		Game.M.victory[TestCampaign.Axis].major = 2;
		Pass();
		Assert.Null(Object.FindObjectOfType<AI>());
		Assert.True(GameMenu.VictoryCalculate);
		string end = Pass();
		Assert.Equal(1, Game.M.victory[TestCampaign.Axis].victoryPoints);
		Assert.Equal(0, Game.M.victory[TestCampaign.Allies].victoryPoints);
		Assert.Contains("Scenario Victory Axis", end);
		Assert.Contains("Individual Historical Result", end);
	}
}
