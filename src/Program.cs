using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: the scenes go to the engine stand-in, the menu opens, and the player loop takes its
/// commands from standard input or from the file named on the command line. `--scene pbem-examples`
/// first opens the multiplayer API's example panel instead, the one scene not reached from the menu.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		Scenes.Register();
		int first = args.Length > 1 && args[0] == "--scene" && args[1] == "pbem-examples" ? 2 : 0;
		if (args.Length > 0 && args[0] == "--scene" && first == 0)
		{
			Console.Error.WriteLine("Only the scene pbem-examples opens from the command line.");
			return;
		}
		Host.LoadScene(first == 0 ? "menu" : "pbem-examples");
		if (args.Length > first)
		{
			using (StreamReader input = new StreamReader(args[first]))
			{
				Host.Run(input);
			}
		}
		else
		{
			Host.Run(Console.In);
		}
	}
}
