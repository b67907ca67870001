/*
 * xUnit tests that play the game through a Session: each Do call runs text commands such as "tap
 * row column", "click name", "wait seconds" and "key name" and returns the log they produced,
 * which the asserts search for HUD lines, sounds, ad lines and window buttons. Session.Game starts
 * a level, counted from 0, on a fixed board given as rows of fruit numbers with "." for empty
 * cells, and Session.Rows reads the board back in the same form. Taps count rows from the last
 * string upward and columns from the left, both from 1, so "tap 1 2" hits the second cell of the
 * last row. The HUD's timeLine and swap are read through Session.Play, and saved progress through
 * PlayerPrefs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class GameTests
    {
        /// <summary>
        /// Only two tiles, both fruit 0, side by side at the left of the bottom row, so "tap 1 1"
        /// then "tap 1 2" empties the board and reaches the end of the level in two taps.
        /// </summary>
        static readonly string[] OnePair = { ". . . . . .", ". . . . . .", ". . . . . .", "0 0 . . . ." };

        /// <summary>
        /// Splits every row into cells, drops the empty ones and sorts what is left as strings, so
        /// two boards with the same tiles in different places give the same text: rows "0 1 ." and
        /// "1 0 ." both give "0 0 1 1".
        /// </summary>
        static string Sorted(string[] rows) { return string.Join(" ", rows.SelectMany(r => r.Split(' ')).Where(c => c != ".").OrderBy(c => c)); }

        [Fact]
        public void Job8_LevelStartShowsAdsThenDealsPairs()
        {
            Session s = Session.AtMenu();
            string text = s.Do("click 0", "wait 3.5");
            Assert.Contains("ads: interstitial requested", text);
            Assert.Contains("ads: banner hidden\nads: interstitial shown", text);
            Assert.Contains("txtlevel: 1/15\ntxtsearch: 5\ntxtswap: 5\ntxtscore: 0\nlblMode: Easy\ntimeLine: 1.00", text);
            string[] tiles = Session.Rows().SelectMany(r => r.Split(' ')).ToArray();
            // A 4 by 6 board holds 24 cells, so every cell must get an active tile.
            Assert.Equal(24, PlayerLoop.All<ItemScript>().Count(t => t.gameObject.activeInHierarchy));
            Assert.DoesNotContain(".", tiles);
            // Each fruit number must appear an even number of times and be at most 11, so the
            // dealt tiles can all be paired off.
            Assert.All(tiles.GroupBy(t => t), g => Assert.True(g.Count() % 2 == 0 && int.Parse(g.Key) <= 11));
        }

        [Fact]
        public void Job9_MatchRemovesPairScoresAndRejectsWrongTaps()
        {
            string[] board = { ". . . . . 5", ". 6 . . . .", "6 5 6 . . .", "0 0 6 1 3 ." };
            Session s = Session.Game(0, board);
            // Three refused attempts: the two 5 tiles at row 2 column 2 and row 4 column 6, a 1
            // next to a 3 in the bottom row, and the same 1 tapped twice; each must play the wrong
            // sound and leave the board unchanged.
            foreach (string[] taps in new[] { new[] { "tap 2 2", "tap 4 6" }, new[] { "tap 1 4", "tap 1 5" }, new[] { "tap 1 4", "tap 1 4" } })
            {
                string wrong = s.Do(taps);
                Assert.Contains("sound wrong", wrong);
                // Only the text after the last "==" is checked, so a "*" printed earlier in the
                // same log does not fail the test.
                Assert.DoesNotContain("*", wrong.Substring(wrong.LastIndexOf("==")));
                Assert.Equal(board, Session.Rows());
            }
            s.Do("wait 10");
            float before = Session.Play.hudGame.timeLine.value;
            // The two 0 tiles at the left of the bottom row are the pair that is accepted.
            string text = s.Do("tap 1 1", "tap 1 2");
            Assert.Contains("sound Apple", text);
            Assert.Contains("lblNameItem: Apple", text);
            Assert.Contains("txtscore: 10\nScoreText: +10", text);
            Assert.Contains("sprites: spriteItem point point path effect effect", text);
            // The gain is measured from the value read after the 10-second wait, so a match adds
            // between 0.07 and 0.09 to the timeline.
            Assert.InRange(Session.Play.hudGame.timeLine.value - before, 0.07f, 0.09f);
            Assert.Equal(". . 6 1 3 .", Session.Rows()[3]);
            // The two effect sprites are still shown 0.3 seconds after the match; after another
            // 0.8 seconds no effect is left.
            Assert.Contains("sprites: spriteItem effect effect\n", s.Do("wait 0.3"));
            Assert.DoesNotContain("effect", s.Do("wait 0.8"));

            // Pressed, then released off the tile: no click follows, and the tile still answers.
            GameObject dragged = GameHost.Host.FindTile(1, 3).gameObject;
            dragged.SendMessage("OnPress", true);
            dragged.SendMessage("OnPress", false);
            // These taps must end with the 6 at row 1 column 3 removed, showing that the tile
            // pressed and released earlier can still be matched.
            s.Do("tap 2 2", "tap 1 3", "tap 2 3");
            Assert.Equal(". . . 1 3 .", Session.Rows()[3]);
        }

        [Fact]
        public void Job10_DriftFollowsTheLevelDirection()
        {
            string[] board = { ". . . . . .", ". . 2 . . .", ". . 0 0 . .", ". . 3 4 . ." };
            // On level index 1 the remaining tiles of each column pack toward the first row: the 2
            // moves from row string 1 to 0, the 3 from 3 to 1 and the 4 from 3 to 0.
            Session.Game(1, board).Do("tap 2 3", "tap 2 4");
            Assert.Equal(new[] { ". . 2 4 . .", ". . 3 . . .", ". . . . . .", ". . . . . ." }, Session.Rows());
            // On level index 0 the same match leaves every other tile where it was.
            Session.Game(0, board).Do("tap 2 3", "tap 2 4");
            Assert.Equal(new[] { ". . . . . .", ". . 2 . . .", ". . . . . .", ". . 3 4 . ." }, Session.Rows());
        }

        [Fact]
        public void Job11_LevelCompletedSavesAndNextDealsNextLevel()
        {
            // The third and fourth arguments set the search and swap counts; after the win they
            // are saved as 3 and 3, one more than the 2 and 2 given here.
            Session s = Session.Game(0, OnePair, 2, 2);
            string text = s.Do("tap 1 1", "tap 1 2", "wait 3.1");
            Assert.Contains("txtTitle: Completed Level 1\ntxtScore: Score: 10\ntxtDescription: Next level: 2\nRow: 4\nCollumn: 6\n\nbuttons: Next Home", text);
            // Best level and best score take the new values 1 and 10 because nothing better was
            // stored.
            Assert.Equal(new[] { 1, 10, 3, 3, 1, 10 }, new[] { "PassLevel", "Score", "Search", "Swap", "BestPassLevel", "BestScore" }.Select(PlayerPrefs.GetInt));
            Assert.Contains("txtlevel: 2/15\ntxtsearch: 3\ntxtswap: 3", s.Do("click Next", "wait 3.5"));

            // Paused before the win check, in the game or through Home and the menu's Continue.
            s = Session.Game(1, OnePair);
            // Pausing right after the last match must not lose the win: it appears once the game
            // is resumed, either from the pause window or through Home and the menu's Continue.
            Assert.Contains("txtTitle: Completed Level 2", s.Do("tap 1 1", "tap 1 2", "click Pause", "wait 3.1", "click Continue", "wait 0.1"));
            s = Session.Game(1, OnePair);
            Assert.Contains("txtTitle: Completed Level 2", s.Do("tap 1 1", "tap 1 2", "click Pause", "click Home", "wait 0.1", "click Continue", "wait 6.6"));

            // Level index 14 is the last of the 15 levels, on a board of 6 rows of 10; winning it
            // shows only Home, removes the saved PassLevel and stores 14 as the best level.
            s = Session.Game(14, new[] { "0 0 . . . . . . . ." }.Concat(Enumerable.Repeat(". . . . . . . . . .", 5)).ToArray());
            text = s.Do("tap 6 1", "tap 6 2", "wait 3.1");
            Assert.Contains("txtTitle: Completed Game", text);
            Assert.EndsWith("buttons: Home\n", text);
            Assert.False(PlayerPrefs.HasKey("PassLevel"));
            Assert.Equal(14, PlayerPrefs.GetInt("BestPassLevel"));
        }

        [Fact]
        public void Job12_TimeOutFailsSpendsSwapThenGameOver()
        {
            // Search 5 and swap 2; with nothing tapped, the level must not fail within 61 seconds
            // but must fail by 121.
            Session s = Session.Game(0, OnePair, 5, 2, 0);
            Assert.DoesNotContain("Failed", s.Do("wait 61"));
            Assert.Contains("txtTitle: Failed Level 1", s.Do("wait 60"));
            // Replay spends one swap, from 2 to 1, and restarts with a full timeline.
            string text = s.Do("click Replay", "wait 3.5");
            Assert.Contains("txtswap: 1", text);
            Assert.InRange(Session.Play.hudGame.timeLine.value, 0.99f, 1f);

            // With swap 0, after the 0 pair only the two 1 tiles at columns 3 and 6 are left; 91
            // seconds later the game-over window shows level 2 and score 10, the best score is
            // saved and no progress is kept.
            s = Session.Game(1, new[] { ". . . . . .", ". . . . . .", ". . . . . .", "0 0 1 . . 1" }, 5, 0);
            text = s.Do("tap 1 1", "tap 1 2", "wait 91");
            Assert.Contains("txtlevel: Level: 2\ntxtScore: Score: 10\nbuttons: Home", text);
            Assert.Equal(10, PlayerPrefs.GetInt("BestScore"));
            Assert.False(PlayerPrefs.HasKey("PassLevel"));
        }

        [Fact]
        public void Job13_PauseSavesBoardAndTimeContinueAndHomeRestore()
        {
            Session s = Session.Game(1, new[] { ". . . . . .", ". . 2 . . .", ". . 0 0 . .", ". . 3 4 2 ." });
            // The board is read after a match and a one-second wait so that the restored board can
            // be compared with it.
            s.Do("tap 2 3", "tap 2 4", "wait 1");
            string[] board = Session.Rows();
            Assert.Contains("txtlevel: Level: 2\ntxtScore: Score: 10\nbuttons: Continue Rate Home", s.Do("click Pause"));
            float paused = Session.Play.hudGame.timeLine.value;
            s.Do("wait 2");
            // The timeline stays frozen while the pause window is open and falls again after
            // Continue.
            Assert.Equal(paused, Session.Play.hudGame.timeLine.value);
            s.Do("click Continue", "wait 1");
            Assert.True(Session.Play.hudGame.timeLine.value < paused);
            s.Do("click Pause");
            paused = Session.Play.hudGame.timeLine.value;
            // Home, then the menu's Continue, must bring back the same board and a timeline at
            // most 0.01 below the value read at pause.
            s.Do("click Home", "wait 0.1", "click Continue", "wait 3.5");
            Assert.Equal(board, Session.Rows());
            Assert.InRange(Session.Play.hudGame.timeLine.value, paused - 0.01f, paused);
        }

        [Fact]
        public void Job14_SearchBlinksAPairOrSwapsWhenNone()
        {
            string[] board = { ". . . . . .", ". . . . . .", ". . . . . .", "0 . . . . 0" };
            Session s = Session.Game(0, board);
            string text = s.Do("click Search");
            Assert.Contains("txtsearch: 4", text);
            // In the printed bottom row, which starts with its number 1, both 0 tiles at columns 1
            // and 6 carry a "~" mark after Search, and the count drops from 5 to 4.
            Assert.Contains("  1   0~  .   .   .   .   0~", text);
            // The marks are gone within 2 seconds.
            Assert.DoesNotContain("~", s.Do("wait 2"));

            // With the search count set to 0, Search marks nothing.
            s = Session.Game(0, board, 0);
            Assert.DoesNotContain("~", s.Do("click Search", "wait 0.1"));

            string[] noPair = { "0 1 . . . .", "1 0 . . . .", ". . . . . .", ". . . . . ." };
            // On this board Search leaves its count at 5, spends a swap instead (5 to 4) and plays
            // the levelSwap sound.
            text = Session.Game(0, noPair).Do("click Search");
            Assert.Contains("txtsearch: 5\ntxtswap: 4", text);
            Assert.Contains("sound levelSwap", text);
        }

        [Fact]
        public void Job15_SwapReshufflesAndRunsOut()
        {
            string[] board = { "0 1 2 3 4 5", "5 4 3 2 1 0", "6 7 8 9 10 11", "11 10 9 8 7 6" };
            Session s = Session.Game(0, board);
            // One swap is spent (5 to 4) and the reshuffled board holds the same tiles, compared
            // through Sorted.
            Assert.Contains("txtswap: 4", s.Do("click Swap"));
            Assert.Equal(Sorted(board), Sorted(Session.Rows()));

            // With no swaps left, Swap ends in the game-over window whose only button is Home.
            Assert.Contains("buttons: Home", Session.Game(0, board, 5, 0).Do("click Swap"));
            // With one swap, using it still leaves a board on which the 0 pair can be matched and
            // the level won.
            Assert.Contains("txtTitle: Completed Level 1", Session.Game(0, OnePair, 5, 1).Do("click Swap", "tap 1 1", "tap 1 2", "wait 3.1"));

            s = Session.Game(0, new[] { "0 1 . . . .", "1 0 . . 2 2", ". . . . . .", ". . . . . ." });
            // After the 2 pair is cleared the game reshuffles by itself, with no levelSwap sound
            // within 2.9 seconds but one by 3.1, spending one swap (5 to 4).
            Assert.DoesNotContain("levelSwap", s.Do("tap 3 5", "tap 3 6", "wait 2.9"));
            Assert.Contains("sound levelSwap", s.Do("wait 0.2"));
            Assert.Equal(4, Session.Play.hudGame.swap);
        }

        [Fact]
        public void Job16_RewardWindowGrantsASwapOrSaysVideoIsLoading()
        {
            Session s = Session.Game(0, OnePair);
            string text = s.Do("click Reward");
            // The reward window opens with an empty notification and adds Watch and Close to the
            // buttons.
            Assert.Contains("txtNotification: \n", text);
            Assert.Contains("buttons: Pause Search Swap Reward Watch Close", text);
            Session.Find<RewardAds>().rewardUnitId = string.Empty;
            text = s.Do("click Watch");
            Assert.Contains("txtNotification: You have just been awarded a life", text);
            Assert.Contains("txtswap: 6", text);
            // A second Watch only reports that the video is loading, and the swap count stays at
            // the 6 granted by the first.
            Assert.Contains("txtNotification: Video is loading...You can't watch it!", s.Do("click Watch"));
            Assert.Equal(6, Session.Play.hudGame.swap);
            float before = Session.Play.hudGame.timeLine.value;
            // Closing the window removes Watch and lets the timeline fall again.
            Assert.DoesNotContain("Watch", s.Do("click Close", "wait 1"));
            Assert.True(Session.Play.hudGame.timeLine.value < before);
        }

        [Fact]
        public void Job17_RateOpensTheStorePage()
        {
            // Rate from the pause window logs an OpenURL line for the game's store page.
            string text = Session.Game(0, OnePair).Do("click Pause", "click Rate");
            Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=com.example.fruitpairs", text);
        }

        [Fact]
        public void Job18_HomeAndEscapeLoadTheMenu()
        {
            Session s = Session.Game(0, OnePair);
            // Escape during play does not load the menu, but after Pause it does.
            Assert.DoesNotContain("load 1.Menu", s.Do("key Escape", "wait 0.1"));
            Assert.Contains("load 1.Menu", s.Do("click Pause", "key Escape"));
            // Escape also loads the menu one second into loading a level from the menu's Hard
            // button.
            Assert.Contains("load 1.Menu", s.Do("click 1", "wait 1", "key Escape"));
            Assert.Contains("load 1.Menu", s.Do("click 1", "wait 3.5", "click Pause", "click Home"));
        }
    }
}
