// The console host: it plays the engine's part. It loads 0.Loading, takes the commands wait,
// click, tap, key and quit, runs frames, and prints the screen as text after each command.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using GoogleMobileAds.Api;
using UnityEngine;

namespace GameHost
{
    public class Host
    {
        public const float FrameTime = 0.02f;
        readonly TextWriter output;

        public Host(TextWriter output)
        {
            this.output = output;
            PlayerLoop.Reset();
            RewardBasedVideoAd.Reset();
            PlayerLoop.Output = line => output.WriteLine(line);
            Scenes.Register();
            PlayerLoop.LoadScene(0);
        }

        public bool Ended { get; private set; }

        public void Run(TextReader input)
        {
            string line;
            while (!Ended && (line = input.ReadLine()) != null) Execute(line);
        }

        /// Runs one command and prints the screen; an unknown command, button or tile only says so.
        public void Execute(string line)
        {
            string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return;
            int frames = 1;
            switch (words[0])
            {
                case "quit":
                    Ended = true;
                    return;
                case "wait":
                    if (words.Length != 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) || seconds < 0)
                    {
                        output.WriteLine("usage: wait SECONDS");
                        return;
                    }
                    frames = Math.Max(1, (int)Math.Round(seconds / FrameTime));
                    break;
                case "click":
                    GameObject button = words.Length == 2 ? FindButton(words[1]) : null;
                    if (button == null)
                    {
                        output.WriteLine("no button " + string.Join(" ", words.Skip(1)));
                        return;
                    }
                    Press(button);
                    break;
                case "tap":
                    ItemScript tile = words.Length == 3 && int.TryParse(words[1], out int r) && int.TryParse(words[2], out int c) ? FindTile(r, c) : null;
                    if (tile == null)
                    {
                        output.WriteLine("no tile at " + string.Join(" ", words.Skip(1)));
                        return;
                    }
                    Press(tile.gameObject);
                    break;
                case "key":
                    if (words.Length != 2 || words[1] != "Escape")
                    {
                        output.WriteLine("unknown key " + string.Join(" ", words.Skip(1)));
                        return;
                    }
                    PlayerLoop.ReleaseKey(KeyCode.Escape);
                    break;
                default:
                    output.WriteLine("unknown command " + words[0]);
                    return;
            }
            for (int i = 1; i <= frames && !PlayerLoop.quit; i++)
            {
                PlayerLoop.Frame(FrameTime);
                if (i < frames && i % (int)Math.Round(1 / FrameTime) == 0) PrintSliders();
            }
            // A scene loaded in the last frame is shown after its own first frame, as the engine
            // draws it.
            if (PlayerLoop.SceneFrames == 0 && !PlayerLoop.quit) PlayerLoop.Frame(FrameTime);
            if (PlayerLoop.quit) Ended = true;
            PrintScreen();
        }

        /// Stands in for NGUI's camera: press, release, then click, sent to the object.
        static void Press(GameObject target)
        {
            try
            {
                target.SendMessage("OnPress", true);
                target.SendMessage("OnPress", false);
                target.SendMessage("OnClick");
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                Debug.Log("Exception: " + e.InnerException);
            }
        }

        static GameObject FindButton(string name)
        {
            return PlayerLoop.All<UIButtonMessage>().Select(b => b.gameObject)
                .FirstOrDefault(o => o.name == name && o.activeInHierarchy);
        }

        public static ItemScript FindTile(int row, int col)
        {
            return PlayerLoop.All<ItemScript>().FirstOrDefault(t => t.gameObject.activeInHierarchy
                && t.GetPos().x == row && t.GetPos().y == col);
        }

        /// The active tiles by map row and column, in one pass over the world, not one per cell;
        /// the first tile at a place wins, as in FindTile.
        public static Dictionary<(int, int), ItemScript> Tiles()
        {
            Dictionary<(int, int), ItemScript> tiles = new Dictionary<(int, int), ItemScript>();
            foreach (ItemScript tile in PlayerLoop.All<ItemScript>().Where(t => t.gameObject.activeInHierarchy))
                tiles.TryAdd(((int)tile.GetPos().x, (int)tile.GetPos().y), tile);
            return tiles;
        }

        /// During a wait, each whole second: the time and the active sliders.
        void PrintSliders()
        {
            output.WriteLine("-- t=" + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + string.Concat(ActiveSliders().Select(b => "  " + b)));
        }

        static string[] ActiveSliders()
        {
            return PlayerLoop.All<UISlider>().Where(b => b.gameObject.activeInHierarchy)
                .Select(b => b.name + ": " + b.value.ToString("0.00", CultureInfo.InvariantCulture)).ToArray();
        }

        void PrintScreen()
        {
            StringBuilder s = new StringBuilder();
            s.AppendLine("== " + PlayerLoop.SceneName + "  t=" + Time.time.ToString("0.00", CultureInfo.InvariantCulture));
            foreach (UILabel l in PlayerLoop.All<UILabel>().Where(l => l.gameObject.activeInHierarchy))
                s.AppendLine(l.name + ": " + l.text);
            foreach (string b in ActiveSliders()) s.AppendLine(b);
            string[] sprites = PlayerLoop.All<UISprite>().Where(p => p.gameObject.activeInHierarchy
                && p.GetComponent<ItemScript>() == null && (p.transform.parent == null || p.transform.parent.GetComponent<ItemScript>() == null)).Select(p => p.name).ToArray();
            if (sprites.Length > 0) s.AppendLine("sprites: " + string.Join(" ", sprites));
            s.AppendLine("buttons: " + string.Join(" ", PlayerLoop.All<UIButtonMessage>()
                .Where(b => b.gameObject.activeInHierarchy).Select(b => b.name)));
            AppendBoard(s);
            output.Write(s.ToString());
        }

        /// The board, top row first, by the map's own row and column numbers: a tile's type, "." for
        /// an empty cell, "*" after a selected tile and "~" after one hidden while it blinks.
        static void AppendBoard(StringBuilder s)
        {
            GamePlayOnet game = PlayerLoop.All<GamePlayOnet>().FirstOrDefault();
            if (game == null || !game.listItems.gameObject.activeInHierarchy) return;
            LevelDetail level = game.listLevel[game.idxTestLevel];
            Dictionary<(int, int), ItemScript> tiles = Tiles();
            s.Append("    ");
            for (int c = 1; c <= level.col; c++) s.Append(c.ToString().PadLeft(3) + " ");
            s.AppendLine();
            for (int r = level.row; r >= 1; r--)
            {
                s.Append(r.ToString().PadLeft(3) + " ");
                for (int c = 1; c <= level.col; c++)
                {
                    if (!tiles.TryGetValue((r, c), out ItemScript t))
                    {
                        s.Append("  . ");
                        continue;
                    }
                    string mark = t.selectedObj.activeSelf ? "*" : t.sprite != null && !t.sprite.enabled ? "~" : " ";
                    s.Append(t.name.PadLeft(3) + mark);
                }
                s.AppendLine();
            }
        }
    }
}
