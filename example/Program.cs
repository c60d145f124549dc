// The host's part: registers the scenes, starts the first one and reads commands from standard
// input, one a line, until input ends or the game quits.
using System;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		Scenes.register();
		Engine.start();
		string line;
		while (!Engine.quit && (line = Console.ReadLine()) != null)
			Commands.run(line, Console.Out);
		// As the player ends, whatever the scripts still run stops with it.
		Engine.stop();
		Environment.Exit(0);
	}
}
