/*
 * Drives the main menu as a user does: through Play.Menu, where the expiry check is in force, and
 * through Play.MenuBehindCheck, past it. The tests cover the expiry message and the end of the
 * run, the button column, options kept across starts, Credits, the Editor, New Game's campaign
 * list and Load Game.
 */
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests
{
	[Fact]
	public void StartSaysBetaExpiredAndQuits()
	{
		// With the check in force, the menu shows only the expiry message, and after six seconds
		// the run ends, marked by "<ended>".
		string shown = Play.Menu("frames 2", "screen", "wait 6");
		Assert.Contains("Beta has expired", shown);
		Assert.DoesNotContain("New Game", shown);
		Assert.EndsWith("<ended>", shown.Trim());
	}

	[Fact]
	public void BehindTheCheckTheMenuShowsItsButtonsAndStays()
	{
		string shown = Play.MenuBehindCheck("wait 6", "screen");
		foreach (string b in new[] { "New Game", "Load Game", "Multiplayer", "Editor", "Options", "Credits", "Quit" })
		{
			// Looks back 40 characters from each button's name for its Button entry at 910, so all
			// seven stand at the same horizontal place.
			Assert.Contains("Button (910,", shown.Substring(shown.IndexOf("\"" + b + "\"") - 40));
		}
		Assert.DoesNotContain("<ended>", shown);
	}

	[Fact]
	public void OptionsAreSavedAndKeptOnTheNextStart()
	{
		string shown = Play.MenuBehindCheck("click Options", "click \"Tooltips On\"", "click \"Centering Off\"", "click Save", "screen");
		Assert.Contains("\"Tooltips Off\"", shown);
		// A new start begins from the defaults before the file is read.
		Options.Centering = false;
		shown = Play.MenuBehindCheck("click Options", "screen");
		Assert.Contains("\"Tooltips Off\"", shown);
		Assert.Contains("\"Centering On\"", shown);
		// Clicks both options back and saves, so later starts read the first choices again.
		Play.MenuBehindCheck("click Options", "click \"Tooltips Off\"", "click \"Centering On\"", "click Save");
	}

	[Fact]
	public void CreditsShowAndCloseAndQuitEnds()
	{
		string shown = Play.MenuBehindCheck("click Credits", "screen", "click \"Close Panel\"", "screen");
		// Finds the first "Credits" after "Close Panel", splitting the output into the open
		// panel's screen and the closed one's.
		int closed = shown.IndexOf("\"Credits\"", shown.IndexOf("Close Panel"));
		Assert.Contains("Coding", shown.Substring(0, closed));
		Assert.DoesNotContain("Coding", shown.Substring(closed));
		Assert.EndsWith("<ended>", Play.Commands("click Quit", "frames 1").Trim());
	}

	[Fact]
	public void EditorOpensTheEditorScene()
	{
		Play.MenuBehindCheck("click Editor", "click Create", "frames 20");
		Assert.Equal("editor", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void NewGameListsTheCampaignsAndStartOpensTheGame()
	{
		TestCampaign.Make("tc-menu");
		// The description file in the campaign's folder is what the list shows beside the name.
		System.IO.File.WriteAllText(Game.DefaultCampaignPath + @"tc-menu\scenarioDescription.txt", "A short test war.\nSix turns.");
		string shown = Play.MenuBehindCheck("click \"New Game\"", "frames 2", "screen", "click tc-menu", "click Hotseat", "screen", "click Start", "frames 20");
		Assert.Contains("\"tc-menu\"", shown);
		Assert.Contains("A short test war.", shown);
		Assert.Equal("game", SceneManager.GetActiveScene().name);
		Assert.Equal(Game.opponentHotSeat, Game.M.gameOpponent);
		Assert.Equal("tc-menu", Game.M.originalCampaignName);
	}

	[Fact]
	public void LoadGameListsTheSavedGamesAndOpensOne()
	{
		GameRun.NewGame("Hotseat");
		Game.SaveGame("menu-load");
		Game.SaveGame("menu-scn");
		// A refused delete (a name with "scn") is not carried over to the next selected row.
		string shown = Play.MenuBehindCheck("click \"Load Game\"", "frames 2", "screen", "click menu-scn", "click Delete", "frames 2", "click menu-load", "frames 2");
		Assert.Contains("\"menu-load\"", shown);
		// The save survives the refused delete and the click on the other row.
		Assert.True(System.IO.File.Exists(Game.DefaultSaveGamePath + "menu-load" + Game.SaveGameExt));
		Game.M = new Data();
		GameRun.Load("menu-load");
		Assert.Equal("game", SceneManager.GetActiveScene().name);
		Assert.Equal(TestCampaign.Width, Game.M.mapWidth);
	}
}
