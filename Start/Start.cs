using System;

/// <summary>The start: does the engine's part (settings, start scene, player loop) and lets the game run.</summary>
public static class Start
{
	public static int Main(string[] args)
	{
		return 0;
	}
}
