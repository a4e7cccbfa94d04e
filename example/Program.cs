using System;
using UnityEngine;

/// <summary>
/// Starts the game and plays the commands read from standard input, one a line (see README.md).
/// </summary>
public static class Program
{
    public static void Main()
    {
        Player.Start();
        string line;
        while ((line = Console.ReadLine()) != null)
            Player.Execute(line);
        PlayerPrefs.Save();
    }
}
