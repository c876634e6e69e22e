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
		bool examples = args.Length > 0 && args[0] == "--scene";
		if (examples && (args.Length < 2 || args[1] != "pbem-examples"))
		{
			Console.Error.WriteLine("Only the scene pbem-examples opens from the command line.");
			return;
		}
		int first = examples ? 2 : 0;
		Host.LoadScene(examples ? "pbem-examples" : "menu");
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
