// Test helper: a host session on a fresh world and empty PlayerPrefs, driven by typed commands,
// whose printed output the tests read.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GameHost;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class Session
    {
        readonly StringWriter output = new StringWriter();
        int read;
        public readonly Host Host;

        public Session()
        {
            PlayerPrefs.DeleteAll();
            Host = new Host(output);
        }

        /// Runs the commands and returns what they printed.
        public string Do(params string[] commands)
        {
            foreach (string c in commands) Host.Execute(c);
            string all = output.ToString();
            string text = all.Substring(read);
            read = all.Length;
            return text;
        }

        /// Starts on the menu, past the loading screen.
        public static Session AtMenu()
        {
            Session s = new Session();
            s.Do("wait 3.1");
            return s;
        }

        /// Resumes a saved game, as the menu's Continue does, on a known board given top row
        /// first ("." for an empty cell), then waits out the in-game loading bar.
        public static Session Game(int level, string[] rowsTopFirst, int search = 5, int swap = 5, int mode = 1)
        {
            Session s = new Session();
            PlayerPrefs.SetInt("PassLevel", level);
            PlayerPrefs.SetInt("Search", search);
            PlayerPrefs.SetInt("Swap", swap);
            PlayerPrefs.SetInt("Mode", mode);
            PlayerPrefs.SetString("DataMap", string.Join(" ", rowsTopFirst.Reverse()
                .SelectMany(r => r.Split(' ')).Select(c => c == "." ? "-1" : c)));
            s.Do("wait 3.1", "click Continue", "wait 3.5");
            return s;
        }

        public static GamePlayOnet Play { get { return Find<GamePlayOnet>(); } }

        /// The live board, top row first, in the same form as Game takes.
        public static string[] Rows()
        {
            LevelDetail level = Play.listLevel[Play.idxTestLevel];
            Dictionary<(int, int), ItemScript> tiles = Host.Tiles();
            List<string> rows = new List<string>();
            for (int r = level.row; r >= 1; r--)
            {
                rows.Add(string.Join(" ", Enumerable.Range(1, level.col)
                    .Select(c => tiles.TryGetValue((r, c), out ItemScript t) ? t.name : ".")));
            }
            return rows.ToArray();
        }

        public static T Find<T>() { return PlayerLoop.All<T>().First(); }
    }
}
