using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: the scenes go to the engine stand-in, the menu opens, and the player loop takes its
/// commands from standard input or from the file named on the command line.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		Scenes.Register();
		Host.LoadScene("menu");
		if (args.Length > 0)
		{
			using (StreamReader input = new StreamReader(args[0]))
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
