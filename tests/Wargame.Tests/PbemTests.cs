using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Xunit;

/// <summary>
/// The play-by-e-mail jobs as two players run them from the menu, behind the expiry check, each in
/// his own folder (as his own HOME), against the stand-in server listening in-process on a free port
/// for the length of one test.
/// </summary>
public class PbemTests : IDisposable
{
	static string campaign;
	readonly HttpListener server = new HttpListener();
	readonly string home, myGames, url;

	public PbemTests()
	{
		home = Path.Combine(Play.Home, "pbem-" + Guid.NewGuid().ToString("N"));
		myGames = Game.MyGames;
		url = Environment.GetEnvironmentVariable("PBEM_URL");
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		server.Prefixes.Add("http://127.0.0.1:" + port + "/");
		server.Start();
		new Thread(() => PbemServer.Program.Serve(server)) { IsBackground = true }.Start();
		Environment.SetEnvironmentVariable("PBEM_URL", "http://127.0.0.1:" + port + "/");
	}

	public void Dispose()
	{
		server.Close();
		Environment.SetEnvironmentVariable("PBEM_URL", url);
		Game.MyGames = myGames;
	}

	/// <summary>
	/// Runs the menu as the player, in his own folder. Message popups left open by earlier runs
	/// (each shorter than their 5 s) would push new ones off the screen, so their stack starts again.
	/// </summary>
	string As(string player, params string[] commands)
	{
		Game.MyGames = myGames.Replace(Play.Home, Path.Combine(home, player));
		return Play.MenuBehindCheck(new[] { "set MessagePopupGUI.stackIt 0" }.Concat(commands).ToArray());
	}

	/// <summary>Registers the player from the Multiplayer panel (his folder gets the test campaign first).</summary>
	string Register(string player)
	{
		As(player, "frames 1");
		if (campaign == null)
		{
			TestCampaign.Make("Duel");
			campaign = Game.DefaultCampaignPath + "Duel.scn";
		}
		else
		{
			File.Copy(campaign, Game.DefaultCampaignPath + "Duel.scn", true);
		}
		return As(player, "click Multiplayer", "field 3 " + player, "field 4 secret", "field 5 " + player + "@example.org", "click Register", "frames 2", "screen");
	}

	/// <summary>Logs in from the Multiplayer panel, then runs the commands on the PBEM screen.</summary>
	string Pbem(string player, params string[] commands)
	{
		return As(player, new[] { "click Multiplayer", "field 1 " + player, "field 2 secret", "click Login", "frames 2" }.Concat(commands).ToArray());
	}

	string Challenge(string player, string password, string side)
	{
		return Pbem(player, "click Duel", "click " + side, "field 1 \"" + password + "\"", "click \"Create Challenge\"", "frames 2", "screen");
	}

	/// <summary>alice challenges as the Axis, who move first in the campaign, and bob accepts.</summary>
	void NewGame()
	{
		Register("alice");
		Register("bob");
		Challenge("alice", "", "Axis");
		Pbem("bob", "click \"Accept challenge\"", "frames 2");
	}

	/// <summary>alice starts the game, writes a message and ends her turn; the menu then uploads it.</summary>
	string EndTurn(string message)
	{
		return Pbem("alice", "click \"Start your multiplayer game\"", "frames 12", "click \"Close Panel\"", "click Reports", "click Message", "field 1 " + message,
			"click \"End Turn\"", "click Yes", "frames 10", "set MenuMain.validSerial true", "frames 5", "screen");
	}

	/// <summary>bob downloads his turn ("Start Turn") and runs the commands in the game.</summary>
	string Download(params string[] commands)
	{
		return Pbem("bob", new[] { "click \"Start Turn\"", "frames 15", "click \"Close Panel\"" }.Concat(commands).ToArray());
	}

	string Resign(string player)
	{
		return Pbem(player, "click \"Resign Game\"", "click Yes", "frames 12", "screen");
	}

	[Fact]
	public void Register_MakesAnAccountOnce()
	{
		Assert.Contains("Registration successful.", Register("alice"));
		Assert.Contains("That username is already in use", As("alice", "click Multiplayer", "field 3 alice", "field 4 other", "field 5 a2@example.org", "click Register", "frames 2", "screen"));
	}

	[Fact]
	public void Login_RefusesAWrongPasswordAndOpensThePbemScreen()
	{
		Register("alice");
		string shown = As("alice", "click Multiplayer", "field 1 alice", "field 2 wrong", "click Login", "frames 2", "screen");
		Assert.Contains("The username & password do not match", shown);
		Assert.DoesNotContain("PBEM Challenges", shown);
		Assert.Contains("<b>PBEM Challenges</b> (alice)", Pbem("alice", "screen"));
	}

	[Fact]
	public void CreateChallenge_WithAndWithoutPassword()
	{
		Register("alice");
		Challenge("alice", "pass1", "Axis");
		string shown = Challenge("alice", "", "Allies");
		Assert.Contains("\"1 - Duel\"", shown);
		Assert.Contains("\"2 - Duel\"", shown);
		Assert.Single(shown.Split('\n'), line => line.Contains("Password Locked"));
		Assert.Contains("Challenge created.", shown);
	}

	[Fact]
	public void AcceptChallenge_RefusesAWrongPasswordThenMakesTheGame()
	{
		Register("alice");
		Register("bob");
		Challenge("alice", "pass1", "Axis");
		string shown = Pbem("bob", "click \"Accept challenge\"", "field 2 wrong", "click \"Accept challenge\"", "frames 2",
			"click \"Accept challenge\"", "field 2 pass1", "click \"Accept challenge\"", "frames 2", "screen");
		Assert.Contains("Incorrect password", shown);
		Assert.Contains("Challenge accepted", shown);
		Assert.Contains("\"Axis - alice\"", shown);
	}

	[Fact]
	public void EndTurn_UploadsTheTurnToTheOpponent()
	{
		NewGame();
		string shown = EndTurn("Your move, bob.");
		Assert.Contains("Upload successful", shown);
		Assert.Contains("\"Allies - bob\"", shown);
	}

	[Fact]
	public void Download_ShowsTheOpponentsMessage()
	{
		NewGame();
		EndTurn("Your move, bob.");
		string shown = Download("click Reports", "click Message", "screen");
		Assert.Contains("tooltip \"Message from opponent\"", shown);
		Assert.Contains("Opponent Message</color>\\nYour move, bob.", shown);

		// A turn that can't be unpacked leaves the one downloaded before (kept when the game was over).
		string kept = Game.DefaultSaveGamePath + "pbemDownload" + Game.SaveGameExt;
		File.WriteAllText(kept, "last turn");
		Assert.ThrowsAny<Exception>(() => Game.ConvertStringToBinarySaveGameFile("pbemDownload", "not a turn"));
		Assert.Equal("last turn", File.ReadAllText(kept));
	}

	[Fact]
	public void SaveToPbem_UploadsAndTheTurnStaysToDownloadAgain()
	{
		NewGame();
		EndTurn("Your move, bob.");
		string shown = Download("click Save", "click \"Save to PBEM\"", "frames 10", "set MenuMain.validSerial true", "frames 5", "screen");
		Assert.Contains("Upload successful", shown);
		Assert.Contains("\"Allies - bob\"", shown);
		Assert.Contains("tooltip \"End Turn\"", Download("screen"));
	}

	[Fact]
	public void Resign_OnOwnTurn()
	{
		NewGame();
		Assert.Contains("Game Resigned", Resign("alice"));
		Assert.DoesNotContain("\"1 - Duel\"", Pbem("bob", "screen"));
	}

	[Fact]
	public void Resign_OnTheOpponentsTurn()
	{
		NewGame();
		Assert.Contains("Game Resigned", Resign("bob"));
		Assert.DoesNotContain("\"1 - Duel\"", Pbem("alice", "screen"));
	}

	[Fact]
	public void CancelChallenge_RemovesOwnOpenChallenge()
	{
		Register("alice");
		Assert.Contains("\"1 - Duel\"", Challenge("alice", "", "Axis"));
		Assert.DoesNotContain("\"1 - Duel\"", Pbem("alice", "click \"Cancel challenge\"", "frames 2", "screen"));
	}
}
