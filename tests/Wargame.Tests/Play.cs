using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the program as its start does: the scenes of Scenes, the menu first, typed commands through the
/// engine stand-in's loop. Every run writes under a temporary HOME.
/// </summary>
public static class Play
{
	public static readonly string Home = Path.Combine(Path.GetTempPath(), "wargame-tests-" + Guid.NewGuid().ToString("N"));

	static Play()
	{
		Directory.CreateDirectory(Home);
		Environment.SetEnvironmentVariable("HOME", Home);
		Environment.SetEnvironmentVariable("MONO_IOMAP", "all");
		// Mono reads the documents folder from the HOME it started with.
		Game.MyGames = Game.MyGames.Replace(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), Home);
		Scenes.Register();
	}

	/// <summary>Starts the menu afresh and runs the commands; returns what `screen` printed.</summary>
	public static string Menu(params string[] commands)
	{
		Host.Reset();
		// A new start: message popups left open by an earlier run in this process stack no further.
		Host.Execute("set MessagePopupGUI.stackIt 0");
		Host.LoadScene("menu");
		return Commands(commands);
	}

	/// <summary>The menu behind the expiry check, as a user's run begins.</summary>
	public static string MenuBehindCheck(params string[] commands)
	{
		Menu("frames 1", "set MenuMain.validSerial true", "frames 1");
		return Commands(commands);
	}

	public static string Commands(params string[] commands)
	{
		StringWriter output = new StringWriter();
		TextWriter old = Host.Out;
		Host.Out = output;
		try
		{
			foreach (string c in commands)
			{
				if (!Host.Execute(c))
				{
					output.WriteLine("<ended>");
					break;
				}
			}
		}
		finally
		{
			Host.Out = old;
		}
		return output.ToString();
	}
}
