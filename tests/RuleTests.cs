/*
 * Exercises the tile-matching rules end to end: each test loads a known board through
 * Session.Game, sends tap, wait and click commands, and then checks either the printed output or
 * the live board. The path test counts the lines drawn for one match, the drift test builds a
 * board by formula for each level and compares the whole board after one match, and the last two
 * tests read the score and swap counters.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    public class RuleTests
    {
        /// Level 0 (no drift). Board rows top first, split by '|'; the tapped pair is of type 0; legs
        /// is the number of straight lines drawn.
        [Theory]
        [InlineData(". . . . . .|. . . . . .|. . . . . .|0 . . 0 . .", 1, 1, 1, 4, 1)]
        [InlineData(". . 0 . . .|. . . . . .|. . . . . .|. . 0 . . .", 1, 3, 4, 3, 1)]
        [InlineData(". . . . . .|. . . 0 . .|. . . . . .|0 . . . . .", 1, 1, 3, 4, 2)]
        [InlineData(". . . . . .|. . . 0 . .|. . . . . .|0 . . 5 . .", 3, 4, 1, 1, 2)]
        [InlineData(". . . . . .|5 . . 0 . .|. . . . . .|0 . . 5 . .", 1, 1, 3, 4, 3)]
        [InlineData(". 5 0 . . .|. . . . . .|. . . . . .|. 0 5 . . .", 1, 2, 4, 3, 3)]
        [InlineData("0 . . . . .|. . . . . .|5 . . . . .|0 . . . . .", 1, 1, 4, 1, 3)]
        [InlineData(". . . . . 0|. . . . . .|. . . . . 5|. . . . 5 0", 1, 6, 4, 6, 3)]
        [InlineData("0 5 . 0 . .|. . . . . .|. . . . . .|. . . . . .", 4, 1, 4, 4, 3)]
        [InlineData(". . . . . .|. . . . . .|5 . . . . .|0 5 . 0 . .", 1, 1, 1, 4, 3)]
        public void PathsOfOneToThreeLinesMatch(string board, int r1, int c1, int r2, int c2, int legs)
        {
            // Level 0 is used so the tiles do not drift, and the board string is split into
            // top-first rows, which is the form Session.Game takes.
            Session s = Session.Game(0, board.Split('|'));
            // Do returns only the output printed since the previous read, so the text covers just
            // these two taps.
            string text = s.Do("tap " + r1 + " " + c1, "tap " + r2 + " " + c2);
            // Only the first line after the last "sprites:" is read, and each " path" on it counts
            // as one drawn leg; LastIndexOf returns -1 when "sprites:" is absent, and Substring
            // then throws.
            Assert.Equal(legs, Regex.Matches(text.Substring(text.LastIndexOf("sprites:")).Split('\n')[0], " path").Count);
            // After a match, both tapped cells must have no tile left.
            Assert.Null(GameHost.Host.FindTile(r1, c1));
            Assert.Null(GameHost.Host.FindTile(r2, c2));
        }

        /// Level i drifts by direction i (1, BotToTop, is the job test's). The board has the pair at
        /// (2,3) and (2,4) and a diagonal pattern of other tiles.
        [Theory]
        [InlineData(2, ". 6 . . 9 .|. . . . . 0|21 . . . . .|. 12 33 . 15 .")]
        [InlineData(3, ". 6 . . 9 .|. . 33 . . 0|21 . . . . .|. 12 . . 15 .")]
        [InlineData(4, ". 6 33 . 9 .|. . . . . 0|21 . . . . .|. 12 . . 15 .")]
        [InlineData(5, "15 . . 18 . . 21 .|. 6 . . 9 . . 12|. . 33 . . 0 . .|. . . . . . 21 27|. 12 . . 15 . . 18")]
        [InlineData(6, "15 . . 18 . . 21 .|. 6 . . 9 . . 12|. . 33 . . 0 . .|21 27 . . . . . .|. 12 . . 15 . . 18")]
        [InlineData(7, "15 . . 18 . . 21 .|. 6 . . 9 . . 12|. . 33 . . 0 . .|. . . . 21 27 . .|. 12 . . 15 . . 18")]
        [InlineData(8, "15 . . 18 . . 21 .|. 6 . . 9 . . 12|. . 33 . . 0 . .|21 . . . . . . 27|. 12 . . 15 . . 18")]
        [InlineData(9, "15 . . 18 . . 21 .|. 6 . . 9 . . 12|. . 33 . . 0 . .|. . . . . . 21 27|. 12 . . 15 . . 18")]
        [InlineData(10, ". . 27 . . 30 . . 33 .|15 . . 18 . . 21 . . 24|. 6 . . 9 . . 12 . .|. . 33 . . 0 . . 3 .|21 27 30 . . . . . . .|. 12 . . 15 . . 18 . .")]
        [InlineData(11, ". . . . . 30 . . 33 .|15 . . . . . 21 . . 24|. 6 . . 9 . . 12 . .|. . . . . 0 . . 3 .|21 . 27 . . . 27 . . 30|. 12 33 18 15 . . 18 . .")]
        [InlineData(12, ". . 27 18 . 30 . . 33 .|15 . 33 . . . 21 . . 24|. 6 . . 9 . . 12 . .|. . . . . 0 . . 3 .|21 . . . . . 27 . . 30|. 12 . . 15 . . 18 . .")]
        [InlineData(13, "15 27 18 30 . . . 21 33 24|. . . . . . . . . .|. . . . . . . . . .|. . . . . . . . . .|6 9 . . . . . . . 12|21 12 33 15 0 . 27 18 3 30")]
        [InlineData(14, ". . . . . . . . . .|. . . 15 27 30 21 33 24 .|21 6 33 18 9 0 27 12 3 30|. . . . 12 15 18 . . .|. . . . . . . . . .|. . . . . . . . . .")]
        public void EachDirectionDriftsTheTiles(int level, string expected)
        {
            // Every fifth level adds one row and two columns; for example, level 7 gives 5 rows
            // and 8 columns, and level 12 gives 6 rows and 10 columns.
            int rows = 4 + level / 5, cols = 6 + 2 * (level / 5);
            string[] board = Enumerable.Range(0, rows).Select(i => string.Join(" ", Enumerable.Range(1, cols).Select(c =>
            {
                // i counts from the top, so r is the 1-based row number from the bottom, and the
                // top line gets r equal to rows.
                int r = rows - i;
                // The type-0 pair sits at row 2, columns 3 and 4; any other cell with (r + c)
                // divisible by 3 gets type (r*10 + c) % 36, so r=1, c=2 gives 12 and r=4, c=2
                // gives 6.
                return r == 2 && (c == 3 || c == 4) ? "0" : (r + c) % 3 == 0 ? "" + (r * 10 + c) % 36 : ".";
            }))).ToArray();
            // The two tiles are adjacent, so they match, and removing them causes the level's
            // drift.
            Session.Game(level, board).Do("tap 2 3", "tap 2 4");
            // Rows prints the board in the same top-first form as the expected string.
            Assert.Equal(expected, string.Join("|", Session.Rows()));
        }

        [Fact]
        public void MatchWithinTwoSecondsAddsComboBonus()
        {
            // The bottom row holds two adjacent pairs, one of type 0 and one of type 1.
            Session s = Session.Game(0, new[] { ". . . . . .", ". . . . . .", ". . . . . .", "0 0 1 1 . ." });
            // The second match follows 0.5 seconds after the first, which is within the two-second
            // combo window.
            string text = s.Do("tap 1 1", "tap 1 2", "wait 0.5", "tap 1 3", "tap 1 4");
            Assert.Contains("txtscore: 34\nScoreText: +24", text);
        }

        [Fact]
        public void SwapIsChargedOnceBetweenMatches()
        {
            Session s = Session.Game(0, new[] { ". . . . . .", ". . . . . .", ". . . . . .", "0 0 0 0 . ." });
            // Session.Game starts with 5 swaps, so the first click charges one.
            Assert.Contains("txtswap: 4", s.Do("click Swap"));
            // A second click before any match is not charged again.
            Assert.Contains("txtswap: 4", s.Do("click Swap"));
            // A match in between lets the next click charge again.
            Assert.Contains("txtswap: 3", s.Do("tap 1 1", "tap 1 2", "click Swap"));
        }
    }
}
