// The start: plays Unity's part for the game's scripts and takes typed commands, one a line.
// Usage: dotnet run --project example [seed [screen width and height]]
// CYRUS_PREFS may point the saved settings at another file.
using System;
using System.IO;
using UnityEngine;

var seed = args.Length > 0 ? int.Parse(args[0]) : Environment.TickCount;
var prefs = Environment.GetEnvironmentVariable("CYRUS_PREFS")
    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Cyrus", "PlayerPrefs.txt");
var session = new Session(seed, prefs);
if (args.Length > 2) (Screen.width, Screen.height) = (int.Parse(args[1]), int.Parse(args[2]));
Console.WriteLine($"seed {seed}. Commands: wait S | press ACTION | hold ACTION X Y | mouse X Y | click OBJECT METHOD | slider OBJECT V | toggle OBJECT on|off | look");
Console.WriteLine(session.Status());
for (string line; !Host.quit && (line = Console.ReadLine()) != null;)
    if (line.Trim().Length > 0) Console.WriteLine(session.Do(line));
