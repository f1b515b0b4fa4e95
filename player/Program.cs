// The player's start: `Player [SCENE]` runs the game from SCENE (Branding when none is given) and
// takes its commands from standard input.
using System;

static class Program
{
	static void Main(string[] args)
	{
		new PlayerSession(args.Length > 0 ? args[0] : "Branding", Console.Out).Run(Console.In);
	}
}
