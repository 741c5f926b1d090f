using System;
using UnityEngine;

// The host's part: screen size (default 1080 x 1920, or the two arguments), the scenes, the frames,
// and the typed commands from standard input, each followed by the print of the scene.
if (args.Length == 2)
{
    Screen.width = int.Parse(args[0]);
    Screen.height = int.Parse(args[1]);
}
Commands.Start();
Console.Write(Commands.Print());
string line;
while ((line = Console.ReadLine()) != null)
{
    Commands.Run(line);
    Console.Write(Commands.Print());
}
