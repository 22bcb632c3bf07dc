using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The host: loads the first scene, then takes one command a line (click NAME, select NAME N,
/// key K, wait SECONDS), runs a frame, or that many seconds, and prints the screen.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        EngineHost.LoadScene("Splash");
        Console.Write(EngineHost.Screen(DescribeFind));
        string line;
        while (!EngineHost.HasQuit && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            string argument = string.Join(' ', words.Skip(1));
            float seconds = 0;
            string error = words[0] switch
            {
                "click" => EngineHost.Click(argument),
                "select" when words.Length > 2 && int.TryParse(words[^1], out int index) => EngineHost.Select(string.Join(' ', words[1..^1]), index),
                "key" when words.Length == 2 => Press(words[1]),
                "wait" when float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds) && seconds > 0 => null,
                _ => "Commands: click NAME, select NAME N, key K, wait SECONDS"
            };
            if (error != null)
            {
                Console.WriteLine(error);
                continue;
            }
            EngineHost.RunSeconds(seconds);
            Console.Write(EngineHost.Screen(DescribeFind));
        }
        if (EngineHost.HasQuit)
        {
            Console.WriteLine("The game has quit.");
        }
    }

    private static string Press(string key)
    {
        EngineHost.Press(key);
        return null;
    }

    private static string DescribeFind(GameObject gameObject) =>
        gameObject.GetComponent<DiscoveryController>() != null ? $"{gameObject.name} at {gameObject.transform.position}" : null;
}
