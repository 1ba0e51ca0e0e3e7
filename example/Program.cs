// The start: builds the scene, then reads typed lines until "quit" or the end of the input and
// prints the screen after each.
using System;

public static class Program
{
	public static void Main()
	{
		Scene scene = Scene.Build(Environment.TickCount);
		string line;
		while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			string message = scene.Run(line);
			if (message != null)
			{
				Console.WriteLine(message);
			}
			Console.WriteLine(scene.ScreenLine());
		}
	}
}
