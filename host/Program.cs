// The console host's start: plays the engine's part for the game's scripts.
// Usage: dotnet run --project host [-- PREFS_FILE], then one command a line on standard input.
using System;
using UnityEngine;

namespace GameHost
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string prefsFile = args.Length > 0 ? args[0] : null;
            if (prefsFile != null) PlayerPrefs.LoadFrom(prefsFile);
            new Host(Console.Out).Run(Console.In);
            if (prefsFile != null) PlayerPrefs.SaveTo(prefsFile);
        }
    }
}
