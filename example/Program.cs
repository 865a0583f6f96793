// The start: runs the game from its Menu scene and reads typed commands from standard input:
// `click PATH`, `type PATH TEXT`, `wait SECONDS`. After each it prints the screen.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static int Main()
    {
        World.Boot();
        Host.Run(0.5f);
        Console.Write(World.Screen());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            Console.WriteLine("> " + line.Trim());
            switch (words[0])
            {
                case "click" when words.Length > 1:
                    if (!World.Click(words[1])) Console.WriteLine("no active object at " + words[1]);
                    break;
                case "type" when words.Length > 1:
                    var field = World.Find(words[1])?.GetComponent<InputField>();
                    if (field == null) Console.WriteLine("no input field at " + words[1]);
                    else field.text = words.Length > 2 ? words[2] : "";
                    break;
                case "wait" when words.Length > 1:
                    Host.Run(float.Parse(words[1], CultureInfo.InvariantCulture));
                    break;
                default:
                    Console.WriteLine("commands: click PATH, type PATH TEXT, wait SECONDS");
                    break;
            }
            Host.Run(0.3f);
            Console.Write(World.Screen());
        }
        return 0;
    }
}
