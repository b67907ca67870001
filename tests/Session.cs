// Test helper: a host session on a fresh world and empty PlayerPrefs, driven by typed commands,
// whose printed output the tests read.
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

        public static T Find<T>() { return PlayerLoop.All<T>().First(); }
    }
}
