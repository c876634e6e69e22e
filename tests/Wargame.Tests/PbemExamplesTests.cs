/*
 * Drives the multiplayer example scene through sign-in and challenge flows against a local server
 * started for each test. Each test owns a PbemTests instance: its constructor starts the server
 * and points PBEM_URL at it, and Dispose closes it. Start resets the host and loads the scene.
 * SignIn registers and then logs in with the same fields, so for a known name it simply logs in.
 * Assertions read the screen dump of uGUI texts, buttons and numbered input fields.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The multiplayer API's example panel (scene "pbem-examples", uGUI), opened as `--scene pbem-examples`
/// opens it, against the stand-in server that PbemTests starts for the length of one test.
/// </summary>
public class PbemExamplesTests : IDisposable
{
	/// <summary>
	/// Created along with the test class, so the server and PBEM_URL are set before Start loads the
	/// scene.
	/// </summary>
	readonly PbemTests server = new PbemTests();

	public void Dispose()
	{
		server.Dispose();
	}

	static void Start()
	{
		Host.Reset();
		Host.LoadScene("pbem-examples");
		Play.Commands("frames 2");
	}

	/// <summary>Registers the user from the sign-in screen (refused for a known name), then logs in.</summary>
	static string SignIn(string user)
	{
		// Field 3, Serial, stays empty; Register fails for a known name, but the Login after it
		// still runs.
		return Play.Commands("field 1 " + user, "field 2 secret", "field 4 " + user + "@example.org", "click Register", "frames 3", "click Login", "frames 3", "screen");
	}

	[Fact]
	public void SignIn_RefusesAWrongPasswordAndLogsOut()
	{
		Start();
		Assert.Contains("UI.Text \"alice\"\nUI.Button \"Logout\"", SignIn("alice"));
		// A wrong password leaves the form filled in, with no Logout button.
		string shown = Play.Commands("click Logout", "field 2 wrong", "click Login", "frames 3", "screen");
		Assert.Contains("UI.InputField#2 \"wrong\" name \"Password\"\nUI.InputField#3 \"\" name \"Serial\"", shown);
		Assert.DoesNotContain("Logout", shown);
		Assert.Contains("UI.Button \"Logout\"", Play.Commands("field 2 secret", "click Login", "frames 3", "screen"));
	}

	[Fact]
	public void Challenges_CreateCancelAcceptWithThePasswordThenATurnDownloadedAndUploaded()
	{
		Start();
		SignIn("bob");
		Play.Commands("click Logout");
		SignIn("alice");
		// Spare is made with fields 3 to 5 set. Duel reuses those values, changing only the name
		// and adding a password in field 6.
		string shown = Play.Commands("field 1 Spare", "field 3 2", "field 4 2", "field 5 1", "click \"New challenge\"", "frames 3",
			"field 1 Duel", "field 6 pass1", "click \"New challenge\"", "frames 3", "screen");
		Assert.Contains("UI.Text \"Spare ", shown);
		Assert.Contains("UI.Text \"Duel ", shown);
		shown = Play.Commands("click \"Cancel challenge\"", "frames 3", "screen", "click Logout");
		Assert.DoesNotContain("Spare", shown);
		Assert.Contains("UI.Text \"Duel ", shown);

		Assert.Contains("UI.Text \"[PWD] Duel alice ", SignIn("bob"));
		// Accepting a [PWD] challenge first asks for its password in field 7; a wrong one leaves
		// the challenge open.
		Assert.Contains("UI.InputField#7 \"\" name \"Password\"\nUI.Button \"OK\"", Play.Commands("click Accept", "screen"));
		shown = Play.Commands("field 7 wrong", "click OK", "frames 3", "screen");
		Assert.DoesNotContain("[Y]", shown);
		Assert.Contains("[PWD] Duel alice", shown);
		shown = Play.Commands("click Accept", "field 7 pass1", "click OK", "frames 3", "screen");
		Assert.Contains("UI.Text \"[Y] Duel alice [1] bob [0]\"", shown);
		Assert.DoesNotContain("[PWD]", shown);

		shown = Play.Commands("click Download", "frames 3", "screen");
		Assert.Contains("UI.Text \"Duel\"\nUI.InputField#7 \"{}\" name \"Game data\"", shown);
		// Uploading new data with fields 8 and 9 turns the flag to [N] for the uploader and [Y]
		// for the other player, whose Download then returns that data.
		shown = Play.Commands("field 7 bob moved", "field 8 alice", "field 9 1", "click Upload", "frames 3", "screen", "click Logout");
		Assert.Contains("UI.Text \"[N] Duel alice [1] bob [0]\"", shown);
		Assert.DoesNotContain("Game data", shown);
		Assert.Contains("UI.Text \"[Y] Duel alice [1] bob [0]\"", SignIn("alice"));
		Assert.Contains("UI.InputField#7 \"bob moved\" name \"Game data\"", Play.Commands("click Download", "frames 3", "screen"));
	}
}
