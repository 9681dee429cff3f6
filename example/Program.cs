/*
 * The host's part: what the Unity player does with the game's first scene, and no more. It starts
 * the splash scene, runs frames and reads typed commands from standard input, one a line:
 *   press <object path> <method> [arg]   what a button, a touch or an animation event would send
 *   wait <seconds>                       game time passes
 *   screen                               what a player would see
 *   quit
 */
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Host.Start(args.Length > 0 ? args[0] : null);

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                continue;
            }
            Console.WriteLine("> " + line.Trim());
            switch (words[0])
            {
                case "press":
                    if (words.Length < 3)
                    {
                        Console.WriteLine("usage: press <object path> <method> [arg]");
                        break;
                    }
                    Host.Press(words[1], words[2], words.Length > 3 ? words[3] : null);
                    Host.Wait(0.1f);
                    break;
                case "wait":
                    float seconds = 1f;
                    if (words.Length > 1 && !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                    {
                        Console.WriteLine("usage: wait <seconds>");
                        break;
                    }
                    Host.Wait(seconds);
                    break;
                case "screen":
                    Console.Write(Host.Screen());
                    break;
                case "quit":
                    return;
                default:
                    Console.WriteLine("unknown command: " + words[0]);
                    break;
            }
        }
    }
}
