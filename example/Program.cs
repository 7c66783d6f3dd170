using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.InputSystem;

// The host: builds the scenes, starts the game on the title, feeds each typed input line at its time
// ("1 <Keyboard>/space 1", "5 <Gamepad>/leftStick 0,1", or a time alone) and runs until the last one.
Scenes.Register();
Engine.Start("MenuScene");
string line;
while ((line = Console.ReadLine()) != null)
{
    var words = line.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) continue;
    Engine.RunUntil(double.Parse(words[0], CultureInfo.InvariantCulture));
    if (words.Length < 3) continue;
    var value = Array.ConvertAll(words[2].Split(','), v => float.Parse(v, CultureInfo.InvariantCulture));
    InputSystem.Feed(words[1], new Vector2(value[0], value.Length > 1 ? value[1] : 0));
}
