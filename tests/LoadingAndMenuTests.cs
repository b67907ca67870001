/*
 * xUnit tests for the loading screen and the menu, driven by Session text commands and checked
 * against the returned log, PlayerPrefs and the menu's AudioSource. new Session() starts from the
 * loading screen, and keys written to PlayerPrefs before the menu appears decide whether it offers
 * Continue; Session.AtMenu() gives a session on which menu buttons can be clicked at once.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class LoadingAndMenuTests
    {
        [Fact]
        public void Job1_LoadingBarFillsThenMenuLoads()
        {
            Session s = new Session();
            string text = s.Do("wait 4");
            // Within 4 seconds the loading bar passes 0.33 and reaches 1.00, the banner is
            // created, the scene 1.Menu loads, the banner is shown and the menu lists its six
            // buttons.
            Assert.Contains("progressBar: 0.33", text);
            Assert.Contains("progressBar: 1.00", text);
            Assert.Contains("ads: banner created", text);
            Assert.Contains("load 1.Menu", text);
            Assert.Contains("ads: banner shown", text);
            Assert.Contains("buttons: 0 1 Help HighScore Sound Exit", text);
        }

        [Fact]
        public void Job2_PlayStoresModeClearsProgressKeepsBest()
        {
            Session s = Session.AtMenu();
            // Stale progress keys are stored as strings so that starting a level must remove them
            // whatever their type, while the best values set below must survive.
            foreach (string key in new[] { "PassLevel", "Score", "Search", "Swap", "DataMap", "CurTimeLevel" }) PlayerPrefs.SetString(key, "1");
            PlayerPrefs.SetInt("BestPassLevel", 4);
            PlayerPrefs.SetInt("BestScore", 300);
            string text = s.Do("click 0", "wait 3.5");
            Assert.Equal(0, PlayerPrefs.GetInt("Mode"));
            Assert.Contains("lblMode: Easy", text);
            Assert.Contains("txtlevel: 1/15", text);
            Assert.Contains("txtscore: 0", text);
            Assert.DoesNotContain(new[] { "PassLevel", "Score", "Search", "Swap", "DataMap", "CurTimeLevel" }, PlayerPrefs.HasKey);
            Assert.Equal(4, PlayerPrefs.GetInt("BestPassLevel"));
            Assert.Equal(300, PlayerPrefs.GetInt("BestScore"));

            // Back to the menu through Pause and Home, then button 1 stores Mode 1 and shows Hard.
            text = s.Do("click Pause", "click Home", "wait 0.1", "click 1", "wait 3.5");
            Assert.Equal(1, PlayerPrefs.GetInt("Mode"));
            Assert.Contains("lblMode: Hard", text);
        }

        [Fact]
        public void Job3_ContinueShownOnlyWithSavedProgressAndResumesIt()
        {
            // With no saved progress the menu offers no Continue.
            Assert.DoesNotContain("Continue", Session.AtMenu().Do("wait 0.1"));

            Session s = new Session();
            PlayerPrefs.SetInt("PassLevel", 2);
            PlayerPrefs.SetInt("Score", 40);
            PlayerPrefs.SetInt("Search", 3);
            PlayerPrefs.SetInt("Swap", 4);
            // Progress written during loading makes the menu offer Continue; it resumes on level
            // 3, one past the stored PassLevel of 2, with the stored score, search and swap.
            Assert.Contains("buttons: 0 1 Continue", s.Do("wait 3.1"));
            string text = s.Do("click Continue", "wait 3.5");
            Assert.Contains("txtlevel: 3/15", text);
            Assert.Contains("txtscore: 40", text);
            Assert.Contains("txtsearch: 3", text);
            Assert.Contains("txtswap: 4", text);
        }

        [Fact]
        public void Job4_HelpOpensAndCloses()
        {
            Session s = Session.AtMenu();
            Assert.EndsWith("buttons: Close\n", s.Do("click Help"));
            Assert.Contains("buttons: 0 1 Help HighScore Sound Exit", s.Do("click Close"));
        }

        [Fact]
        public void Job5_HighScoreShowsLatestAndBest()
        {
            Session s = Session.AtMenu();
            PlayerPrefs.SetInt("PassLevel", 3);
            PlayerPrefs.SetInt("Score", 70);
            PlayerPrefs.SetInt("BestPassLevel", 5);
            PlayerPrefs.SetInt("BestScore", 90);
            string text = s.Do("click HighScore");
            // Latest values come from PassLevel and Score, best ones from BestPassLevel and
            // BestScore.
            Assert.Contains("lblLatestLevel: Level:3\nlblLatestScore: Score:70\nlblBestLevel: Level:5\nlblBestScore: Score:90\nbuttons: Close", text);
            Assert.Contains("buttons: 0 1 Help HighScore Sound Exit", s.Do("click Close"));
        }

        [Fact]
        public void Job6_SoundFlipsLockAndAudioSourcesInMenuAndGame()
        {
            Session s = Session.AtMenu();
            AudioSource music = Session.Find<AudioSource>();
            // LockSound starts at 1 with sound on; one click sets it to 0, shows the SoundLock
            // sprite and disables the music source, and a second click restores both.
            Assert.Equal(1, PlayerPrefs.GetInt("LockSound"));
            Assert.Contains("sprites: SoundLock", s.Do("click Sound"));
            Assert.Equal(0, PlayerPrefs.GetInt("LockSound"));
            Assert.False(music.enabled);
            Assert.DoesNotContain("SoundLock", s.Do("click Sound"));
            Assert.True(music.enabled);

            // A third click turns sound off again, so a Hard game's Swap still works (5 to 4) but
            // logs no sound lines.
            string text = s.Do("click Sound", "click 1", "wait 3.5", "click Swap");
            Assert.Contains("txtswap: 4", text);
            Assert.DoesNotContain("sound ", text);
        }

        [Fact]
        public void Job7_ExitButtonAndEscapeShowVideoAndQuit()
        {
            // The Exit button and the Escape key must each show the reward video, log its closed
            // event and end the host.
            foreach (string command in new[] { "click Exit", "key Escape" })
            {
                Session s = Session.AtMenu();
                string text = s.Do(command);
                Assert.Contains("ads: reward video shown", text);
                Assert.Contains("HandleRewardBasedVideoClosed event received", text);
                Assert.True(s.Host.Ended);
            }
        }
    }
}
