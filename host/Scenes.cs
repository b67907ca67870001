// The three scenes, built in code as the engine would load them from scene files: 0.Loading,
// 1.Menu and 2.GamePlay, with every field of every script wired. Art and sound are blank
// placeholders: a sprite or a clip is only its name.
using System;
using System.Linq;
using UnityEngine;

namespace GameHost
{
    /// <summary>
    /// Buttons made here reach their handlers only by method name and target object. If a handler
    /// is renamed in the game's scripts, or a script moves to another object, the matching string
    /// or target must change here too.
    /// </summary>
    public static class Scenes
    {
        /// <summary>
        /// There are thirty-six names, index 0 to 35. BuildGamePlay passes them on as listNames and
        /// builds listClips from them in the same order. Levels caps indexEnd at 35, the last index
        /// here.
        /// </summary>
        public static readonly string[] FruitNames =
        {
            "Apple", "Apricot", "Avocado", "Banana", "Blackberry", "Blueberry", "Cherry", "Coconut", "Cranberry",
            "Date", "Dragonfruit", "Durian", "Fig", "Grape", "Grapefruit", "Guava", "Kiwi", "Lemon",
            "Lime", "Lychee", "Mango", "Melon", "Mulberry", "Nectarine", "Orange", "Papaya", "Passionfruit",
            "Peach", "Pear", "Persimmon", "Pineapple", "Plum", "Pomegranate", "Raspberry", "Strawberry", "Watermelon",
        };

        /// <summary>
        /// Each builder is passed as a delegate, not called. Host calls Register before
        /// PlayerLoop.LoadScene(0), and its own comment says that this load gives 0.Loading.
        /// </summary>
        public static void Register()
        {
            PlayerLoop.RegisterScene("0.Loading", BuildLoading);
            PlayerLoop.RegisterScene("1.Menu", BuildMenu);
            PlayerLoop.RegisterScene("2.GamePlay", BuildGamePlay);
        }

        /// Level i: direction i, an even number of columns, types 0..11+2i (at most 35), sizes
        /// growing every five levels, maxTime in minutes and a bonnusTimes of its own.
        public static LevelDetail[] Levels()
        {
            // There are fifteen levels, so i / 5 takes only the values 0, 1 and 2 and gives three
            // board sizes.
            LevelDetail[] levels = new LevelDetail[15];
            for (int i = 0; i < levels.Length; i++)
            {
                // Worked values: i = 0 gives 4 rows, 6 columns, indexEnd 11, maxTime 1 and
                // bonnusTimes 20. i = 7 gives 5, 8, 25, 4.5 and 34. i = 14 gives 6, 10, 35 (39
                // capped), 8 and 48. The column count is 6 plus an even step, so row × col is
                // always even (24, 40 or 60 cells). The direction is i cast to the enum, so level
                // i takes the enum value numbered i.
                levels[i] = new LevelDetail
                {
                    level = i,
                    directionType = (LevelDetail.DirectionMove)i,
                    row = 4 + i / 5,
                    col = 6 + 2 * (i / 5),
                    indexStart = 0,
                    indexEnd = Math.Min(35, 11 + 2 * i),
                    maxTime = 1f + i * 0.5f,
                    bonnusTimes = 20f + 2f * i,
                };
            }
            return levels;
        }

        /// <summary>
        /// The start screen's bar runs for 3 seconds. Its progressBar is a child of the same
        /// object, so it shows and hides with it.
        /// </summary>
        static void BuildLoading()
        {
            GameObject loading = Obj("Loading");
            LoadingLevel bar = loading.AddComponent<LoadingLevel>();
            bar.isLoadingStart = true;
            bar.totalTimeLoading = 3f;
            bar.progressBar = Obj("progressBar", loading).AddComponent<UISlider>();
            // RewardAds gets a root object of its own, not one under the loading bar. The stub's
            // LoadAd fails on an empty unit id, and this one is not empty.
            Obj("RewardAds").AddComponent<RewardAds>().rewardUnitId = "reward-unit";
        }

        /// <summary>
        /// Every menu button targets menuObj, which carries StartMenuManagerStar. Each click
        /// therefore reaches that script as functionName, with the button's own object as the
        /// argument.
        /// </summary>
        static void BuildMenu()
        {
            GameObject menuObj = Obj("Menu");
            StartMenuManagerStar menu = menuObj.AddComponent<StartMenuManagerStar>();
            Obj("menuMusic", menuObj).AddComponent<AudioSource>().clip = new AudioClip("menuMusic");

            menu.gameWindow = Obj("gameWindow");
            // Buttons "0" and "1" send the same BtnClickPlay, so the handler can tell them apart
            // only by the name of the object it receives.
            Button("0", menu.gameWindow, menuObj, "BtnClickPlay");
            Button("1", menu.gameWindow, menuObj, "BtnClickPlay");
            menu.btnContinue = Button("Continue", menu.gameWindow, menuObj, "BtnClickContinue");
            Button("Help", menu.gameWindow, menuObj, "BtnClickHelp");
            Button("HighScore", menu.gameWindow, menuObj, "BtnClickHighScore");
            // The Sound button gets a child sprite, SoundLock, and the script keeps that child's
            // object, not the button itself.
            menu.SoundLock = Sprite("SoundLock", Button("Sound", menu.gameWindow, menuObj, "BtnClickSound")).gameObject;
            Button("Exit", menu.gameWindow, menuObj, "BtnClickExit");

            // Windows built with active false start hidden. Their children are made active, so
            // they appear with the window once it is activated.
            menu.helpWindow = Obj("helpWindow", null, false);
            Button("Close", menu.helpWindow, menuObj, "BtnCloseHelp");

            GameObject high = Obj("highScoreWindow", null, false);
            // HightScore is built as a plain object, not a component; it holds the window and four
            // labels, and the labels are children of that window.
            menu.highScore = new HightScore
            {
                highScoreWindow = high,
                lblLatestLevel = Label("lblLatestLevel", high),
                lblLatestScore = Label("lblLatestScore", high),
                lblBestLevel = Label("lblBestLevel", high),
                lblBestScore = Label("lblBestScore", high),
            };
            // This Close also sends BtnCloseHelp, the same method as the help window's Close.
            // Host.FindButton takes the first active object with a given name, and both windows
            // start hidden.
            Button("Close", high, menuObj, "BtnCloseHelp");
        }

        /// <summary>
        /// Every gameplay button targets root, the object that holds GamePlayOnet. The windows
        /// below are separate roots, so showing or hiding one does not touch the HUD.
        /// </summary>
        static void BuildGamePlay()
        {
            GameObject root = Obj("GamePlay");
            GamePlayOnet game = root.AddComponent<GamePlayOnet>();
            // The three AudioSources are children of root. The nine clips are only names, so
            // playing one prints just its name.
            game.soundGame = new SoundGame
            {
                clipSelection = new AudioClip("selection"),
                clipCorrect = new AudioClip("correct"),
                clipWrong = new AudioClip("wrong"),
                clipLevelCompleted = new AudioClip("levelCompleted"),
                clipGameOver = new AudioClip("gameOver"),
                clipLevelFailed = new AudioClip("levelFailed"),
                clipLevelLoaded = new AudioClip("levelLoaded"),
                clipLevelSwap = new AudioClip("levelSwap"),
                clipTrue = new AudioClip("true"),
                actionSound = Obj("actionSound", root).AddComponent<AudioSource>(),
                levelSound = Obj("levelSound", root).AddComponent<AudioSource>(),
                itemSound = Obj("itemSound", root).AddComponent<AudioSource>(),
            };

            GameObject hud = Obj("hudWindow");
            // lblNameItem is a floating label with a child sprite, spriteItem, and the wiring runs
            // both ways: the HUD holds the label, and the label holds the sprite.
            ScoreText nameItem = FloatingLabel("lblNameItem", hud);
            nameItem.spriteItem = Sprite("spriteItem", nameItem.gameObject);
            game.hudGame = new HUDGame
            {
                hudWindow = hud,
                txtlevel = Label("txtlevel", hud),
                txtsearch = Label("txtsearch", hud),
                txtswap = Label("txtswap", hud),
                txtscore = Label("txtscore", hud),
                timeLine = Obj("timeLine", hud).AddComponent<UISlider>(),
                scoreText = FloatingLabel("ScoreText", hud),
                lblNameItem = nameItem,
                lblMode = Label("lblMode", hud),
                packageName = "com.example.fruitpairs",
            };
            Button("Pause", hud, root, "BtnClickPause");
            Button("Search", hud, root, "ButtonClickSearch");
            Button("Swap", hud, root, "ButtonClickSwap");
            Button("Reward", hud, root, "BtnShowRewardWindow");
            // listItems is a child of the HUD. Host.AppendBoard prints the board only while
            // listItems is active in the hierarchy, so the board disappears whenever hudWindow is
            // hidden.
            game.listItems = Obj("listItems", hud).transform;

            GameObject completed = Obj("completedWindow", null, false);
            game.completedGame = new CompletedGame
            {
                completedWindow = completed,
                txtTitle = Label("txtTitle", completed),
                txtScore = Label("txtScore", completed),
                txtDescription = Label("txtDescription", completed),
                btnNext = Button("Next", completed, root, "BtnClickNextLevel"),
            };
            Button("Home", completed, root, "BtnClickHome");

            GameObject failed = Obj("failedWindow", null, false);
            game.failedGame = new FailedGame
            {
                failedWindow = failed,
                txtTitle = Label("txtTitle", failed),
                txtScore = Label("txtScore", failed),
                txtDescription = Label("txtDescription", failed),
            };
            // Button names repeat across windows; this scene has three Home buttons. Host tells
            // them apart only by which window is active.
            Button("Replay", failed, root, "BtnClickReplay");
            Button("Home", failed, root, "BtnClickHome");

            GameObject paused = Obj("pausedWindow", null, false);
            game.pausedGame = new PauseGame { pausedWindow = paused, txtlevel = Label("txtlevel", paused), txtScore = Label("txtScore", paused) };
            Button("Continue", paused, root, "BtnClickContinuePause");
            Button("Rate", paused, root, "BtnClickRate");
            Button("Home", paused, root, "BtnClickHome");

            GameObject over = Obj("gameOverWindow", null, false);
            game.overGame = new GameOver { gameOverWindow = over, txtlevel = Label("txtlevel", over), txtScore = Label("txtScore", over) };
            Button("Home", over, root, "BtnClickHome");

            GameObject reward = Obj("rewardWindow", null, false);
            game.rewardWindow = new RewardWindow { rewardWindowUI = reward, txtNotification = Label("txtNotification", reward) };
            Button("Watch", reward, root, "BtnClickWatchVideoReward");
            Button("Close", reward, root, "BtnClickCloseRewardWindow");

            // The in-game loading window holds its own LoadingLevel, with isLoadingStart false.
            // totalTimeLoading is left at the script's default, not set to the start screen's 3
            // seconds.
            game.loadingWindow = Obj("loadingWindow", null, false);
            LoadingLevel bar = game.loadingWindow.AddComponent<LoadingLevel>();
            bar.isLoadingStart = false;
            bar.progressBar = Obj("progressBar", game.loadingWindow).AddComponent<UISlider>();

            // Prefabs: under an inactive root, never started, only cloned.
            GameObject prefabs = Obj("Prefabs", null, false);
            // The tile prefab carries ItemScript, its UISprite and both tweens on one object. With
            // the stub tweens' default to values, once played, alpha runs from 0 to 1 and scale
            // from (0,0,1) to (1,1,1).
            GameObject item = Obj("item", prefabs);
            ItemScript itemScript = item.AddComponent<ItemScript>();
            itemScript.sprite = item.AddComponent<UISprite>();
            itemScript.tAlpha = item.AddComponent<TweenAlpha>();
            itemScript.tAlpha.from = 0f;
            itemScript.tScale = item.AddComponent<TweenScale>();
            itemScript.tScale.from = new Vector3(0, 0, 1);
            itemScript.selectedObj = Sprite("selected", item).gameObject;
            // The selection marker starts hidden. Host prints * after a tile whose selected child
            // is active.
            itemScript.selectedObj.SetActive(false);
            // The effect, path and point sprites sit directly under the inactive Prefabs root, not
            // under the tile.
            itemScript.effectPrefab = Sprite("effect", prefabs).gameObject;
            game.pathPrefab = Sprite("path", prefabs).gameObject;
            game.pointPrefab = Sprite("point", prefabs).gameObject;
            // listNames and listClips hold the same 36 entries in the same order, so index k names
            // and sounds the same fruit.
            game.items = new ItemDetail
            {
                itemPrefab = item,
                lineRenderMat = new Material("line"),
                listNames = FruitNames,
                listClips = FruitNames.Select(n => new AudioClip(n)).ToArray(),
            };
            game.listLevel = Levels();
        }

        /// <summary>
        /// The parent is set before SetActive. An object made with active true still shows only
        /// while its parents are active, and Host's activeInHierarchy checks read exactly that.
        /// </summary>
        static GameObject Obj(string name, GameObject parent = null, bool active = true)
        {
            GameObject o = new GameObject(name);
            if (parent != null) o.transform.parent = parent.transform;
            o.SetActive(active);
            return o;
        }

        static UILabel Label(string name, GameObject parent)
        {
            return Obj(name, parent).AddComponent<UILabel>();
        }

        static UISprite Sprite(string name, GameObject parent)
        {
            UISprite sprite = Obj(name, parent).AddComponent<UISprite>();
            // With no atlas, the sprite name is just the object's name.
            sprite.spriteName = name;
            return sprite;
        }

        /// <summary>
        /// Returns the button's object, not its UIButtonMessage. The stub's OnClick sends
        /// functionName to target, with this object as the argument.
        /// </summary>
        static GameObject Button(string name, GameObject parent, GameObject target, string functionName)
        {
            GameObject button = Obj(name, parent);
            UIButtonMessage message = button.AddComponent<UIButtonMessage>();
            message.target = target;
            message.functionName = functionName;
            return button;
        }

        /// <summary>
        /// The UILabel shares its object with both tweens, so TweenAlpha finds it through
        /// GetComponent&lt;UIWidget&gt;. With the defaults, alpha goes from 1 to 0 and scale from
        /// (1,1,1) to (2,2,1), so the text fades out while doubling in width and height.
        /// </summary>
        static ScoreText FloatingLabel(string name, GameObject parent)
        {
            GameObject o = Obj(name, parent);
            o.AddComponent<UILabel>();
            ScoreText text = o.AddComponent<ScoreText>();
            text.tweenAl = o.AddComponent<TweenAlpha>();
            text.tweenAl.to = 0f;
            text.tweenScale = o.AddComponent<TweenScale>();
            text.tweenScale.to = new Vector3(2, 2, 1);
            return text;
        }
    }
}
