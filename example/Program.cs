using System;
using System.Globalization;

// Starts the game: loads its scene and plays the commands typed on standard input, one a line,
// printing what the screen and speakers show after each.
CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
var scene = GameScene.Load();
Console.WriteLine(scene.Report());
for (string line; (line = Console.ReadLine()) != null;)
{
    if (line.Trim().Length > 0)
    {
        Console.WriteLine("> " + line.Trim());
        Console.WriteLine(scene.Run(line));
    }
}
