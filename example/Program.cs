// The host's frame loop: builds the scene, then runs commands read one a line from standard input
// (click NAME, drag DX, release, wait SECONDS, pause, quit) and prints the screen after each.
using System;
using System.Globalization;
using UnityEngine;

var scene = Scene.Build();
Engine.Run(0.05f);
Console.WriteLine(scene.Screen());

string line;
while ((line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) continue;
    Console.WriteLine("> " + line.Trim());
    float number = 0f;
    if (words.Length > 1) float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out number);
    switch (words[0])
    {
        case "click":
            if (words.Length < 2 || !scene.Click(words[1])) Console.WriteLine("no such button shown");
            Engine.Frame();
            break;
        case "drag": Engine.Touch(TouchPhase.Moved, new Vector2(number, 0)); Engine.Frame(); break;
        case "release": Engine.Touch(TouchPhase.Ended, Vector2.zero); Engine.Frame(); break;
        case "wait": Engine.Run(number); break;
        case "pause": Engine.Pause(true); break;
        case "quit": Engine.Quit(); return;
        default: Console.WriteLine("commands: click NAME, drag DX, release, wait SECONDS, pause, quit"); continue;
    }
    Console.WriteLine(scene.Screen());
}
Engine.Quit();
