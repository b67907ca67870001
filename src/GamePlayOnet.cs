/*
 * Runs a tile-matching board game on a grid. Two tiles of the same value are removed when a route
 * of at most three straight segments joins them through empty cells. The playable area is wrapped
 * in a ring of empty border cells, made by growing row and col by two, so routes can pass around
 * the outside. Board state lives in curLevel.map, indexed [row][column], and every Vector2 here
 * uses x for the row and y for the column. A click flows SelectOneItem → CheckPath → checkTwoPoint
 * (which stores the route in pathResult) → ShowPath and ActionToAddScore, which clears the cells,
 * may slide the remaining tiles, redraws them and schedules CheckWin. Progress, the board and the
 * remaining time are kept in PlayerPrefs so a session can resume, while isPause and isLoading gate
 * Update and the result windows.
 */
using UnityEngine;
using System.Collections;

public class GamePlayOnet : MonoBehaviour
{
    /// <summary>
    /// Set in Start, so other scripts can reach the running instance through the class.
    /// </summary>
    public static GamePlayOnet instance;
    /// <summary>
    /// Index into listLevel of the level that CreateNewLevel builds. LoadGame sets it from the
    /// saved PassLevel, and SetCurrentLevel sets it to the number of the level it loads.
    /// </summary>
    public int idxTestLevel;
    public HUDGame hudGame;
    public CompletedGame completedGame;
    public FailedGame failedGame;
    public PauseGame pausedGame;
    public GameOver overGame;
    public RewardWindow rewardWindow;
    public GameObject loadingWindow;
    /// <summary>
    /// Working copy of the level being played. Its row and col include the empty border ring, and
    /// its map holds tile values, with DEFAULT_MIN in empty cells.
    /// </summary>
    LevelDetail curLevel;
    public LevelDetail[] listLevel;
    public ItemDetail items;
    public SoundGame soundGame;
    public Transform listItems;
    public GameObject pathPrefab;
    public GameObject pointPrefab;
    [HideInInspector]
    public Vector2[] pathResult;
    /// <summary>
    /// Marks an empty map cell and also serves as the "no point" coordinate, so any value of zero
    /// or more in the map is a tile.
    /// </summary>
    const int DEFAULT_MIN = -1;
    /// <summary>
    /// Base cell size. DrawMap rescales both values to fit the current level, and ShowPath reuses
    /// the scaled values, so ShowPath lines up with the tiles only after DrawMap has run for the
    /// same level.
    /// </summary>
    float CellWidth = 100f;
    float CellHeight = 100f;
    /// <summary>
    /// Remaining time and full level time, both in seconds. Update shows their ratio on the HUD
    /// time line.
    /// </summary>
    float curTimeLevel;
    float maxTimeLevel;
    /// <summary>
    /// Seconds without a match before Update checks for a board with no possible pair. RecheckSwap
    /// also waits this long after a shuffle.
    /// </summary>
    const int TIME_RESEARCH = 3;
    /// <summary>
    /// A value of zero keeps the idle timer stopped. A match sets it to the frame's delta time, and
    /// from then on Update adds frame time until it passes TIME_RESEARCH.
    /// </summary>
    float lastTimeSwap;
    private bool isPause;
    bool isLoading;
    bool isLoadAds;
    /// <summary>
    /// Time.time of the last match, used for the quick-match score bonus.
    /// </summary>
    float timeLastAdScore;

    #region DefaultMonoBehaviour
    /// <summary>
    /// Saved progress is loaded before ShowLoading, so idxTestLevel and the HUD counters already
    /// hold saved values when the next board is built.
    /// </summary>
    void Start()
    {
        instance = this;
        TurnOnOffSound();
        if (PlayerPrefs.HasKey ("PassLevel")) {
            LoadGame ();
        }
        ShowLoading ();
    }

    /// <summary>
    /// Setting isLoading makes Update return early and makes the result and pause windows ignore
    /// calls until CreateNewLevel clears the flag.
    /// </summary>
    void ShowLoading ()
	{
		loadingWindow.SetActive (true);
		loadingWindow.SendMessage ("CallRestartStart");
		hudGame.hudWindow.SetActive (false);
		isLoading = true;
        isPause = false;
	}

    /// <summary>
    /// Builds the board once loading is done. SetCurrentLevel must run first so curLevel has its
    /// size, time and value range before ResetNewLevel fills and draws the map.
    /// </summary>
    public void CreateNewLevel()
    {
        isPause = false;
        isLoading = false;        
        hudGame.hudWindow.SetActive(true);
        SetCurrentLevel (idxTestLevel);
        ResetNewLevel ();
    }

    /// <summary>
    /// A LockSound value of 1 enables audio. Any other value disables it, including the 0 that
    /// GetInt returns when the key is missing.
    /// </summary>
    void TurnOnOffSound()
    {
        int active = PlayerPrefs.GetInt("LockSound");
        if (active == 1)
        {
            TurnOnOrOffAudioSource(1);
        }
        else
        {
           TurnOnOrOffAudioSource(0);
        }
    }

    /// <summary>
    /// Affects only the AudioSources found under this object at the time of the call.
    /// </summary>
    void TurnOnOrOffAudioSource(int volum)
    {
        AudioSource[] audios = gameObject.GetComponentsInChildren<AudioSource>();
        foreach (AudioSource aSource in audios)
        {
            if (volum == 1)
            {
                aSource.enabled = true;
            }
            else
            {
                aSource.enabled = false;
            }
        }
    }

    void Update()
    {
        //If game finished, do nothing!
        if (isPause||isLoading)
        {
            if (Input.GetKeyUp(KeyCode.Escape)){
                BtnClickHome();
            }
            return;
        }
        //Counting Time to Play...
        if (curTimeLevel > 0)
        {
            curTimeLevel -= Time.deltaTime;
            // The slider runs from 1 at full time down to 0 when time is used up.
            hudGame.timeLine.value = curTimeLevel / maxTimeLevel;
            // The idle timer runs only after a match has started it, because zero means stopped.
            if (lastTimeSwap > 0)
            {
                lastTimeSwap += Time.deltaTime;
            }
            //Reshuffle after over 3s when no pair can be matched...
            if (lastTimeSwap > TIME_RESEARCH)
            {
                lastTimeSwap = 0;
                // Only a board with tiles left and no possible pair is reshuffled; an empty board
                // is left for CheckWin. The timer stays at zero after this check until the next
                // match restarts it.
                if (!IsSearchAllItem(false) && listItems.GetComponentsInChildren<ItemScript>().Length > 0)
                {
                    ButtonClickSwap();
                }                
            }
        }
        else
        {
            // Running out of time opens the failed or game-over window, and both set isPause, so
            // this branch runs for only one frame.
            curTimeLevel = 0;
            hudGame.timeLine.value = 0;
            ShowFailedGame();
        }
    }

    #endregion

    #region GameLevelProcess
    public void ResetNewLevel()
    {
        // Restores a saved board only when both DataMap and PassLevel exist; otherwise it makes a
        // new random board.
        PlayLevelSound(soundGame.clipLevelLoaded);
        if (PlayerPrefs.HasKey("DataMap") && PlayerPrefs.HasKey("PassLevel"))
        {
            // Starts from an all-empty grid, so the border stays empty and any saved entry that
            // fails to parse leaves its cell empty.
            FillMap(true);
            LoadAllDataMap();
            // A board saved after its last pair and before the win check is empty: check it again.
            StartCoroutine(CheckWin());
        }
        else
        {
            // FillMap writes the values in order, and RandomMap then scatters them across the
            // interior.
            FillMap();
            RandomMap();
        }
        DrawMap();
    }

    /// <summary>
    /// Builds one sprite per non-empty interior cell, so callers destroy the old sprites first.
    /// Each object's name is the tile value as text, which SelectOneItem compares and
    /// ActionToAddScore and Note2ObjectSearched parse back. SetPos stores the object's grid cell.
    /// </summary>
    void DrawMap(bool isShowEffect = true)
    {
        // Resets to the base size before scaling, so repeated calls do not compound the scale.
        CellWidth = 100f;
        CellHeight = 100f;
        int i;
        int j;
        float maxCellWidth = CellWidth * curLevel.FIX_COL;
        float maxCellHeight = CellHeight * curLevel.FIX_ROW;
        // The fixed area is shared among the interior cells. For example, FIX_COL 8 gives an 800
        // wide area, and col 10 (8 interior columns) gives CellWidth 800 / 8 = 100.
        CellWidth = maxCellWidth / (curLevel.col - 2);       
        CellHeight = maxCellHeight / (curLevel.row - 2);
        int startX, starY;
        // With CellWidth 100 and col 10, startX is -450, so column 1 sits at -350 and column 8 at
        // 350.
        startX = (int)(-(CellWidth * ((curLevel.col - 1) / 2f)));

        starY = (int)(-(CellHeight * (curLevel.row / 2f)));

        // Only interior cells are drawn, so the border ring never has sprites.
        for (i = 1; i < curLevel.row - 1; i++)
        {
            for (j = 1; j < curLevel.col - 1; j++)
            {
                if (curLevel.map[i][j] == DEFAULT_MIN)
                {
                    continue;
                }
                GameObject newItem = Instantiate (items.itemPrefab, transform.position, Quaternion.identity) as GameObject;
                newItem.name = string.Empty + curLevel.map [i] [j];
                newItem.transform.parent = listItems;
                // The column sets local x and the row sets local y, so a higher row index is drawn
                // higher up.
                newItem.transform.localPosition = new Vector3(startX + j * CellWidth, starY + i * CellHeight, 0f);

                UISprite uiSprite = newItem.GetComponent<UISprite>();
                uiSprite.spriteName = "item" + curLevel.map[i][j];
                uiSprite.MakePixelPerfect();
                uiSprite.width = (int)CellWidth;
                uiSprite.height = (int)CellHeight;
                uiSprite.CalculateBounds();
                ItemScript itemS = newItem.GetComponent<ItemScript>();
                itemS.SetPos (new Vector2(i,j));
                if (isShowEffect)
                {
                    itemS.ShowEffects();
                }
            }
        }
    }

    //Fill a Default Map 
    void FillMap(bool isDefault = false)
    {
        // Each write puts the same value into two side-by-side cells, filling the interior row by
        // row; border cells get DEFAULT_MIN.
        int i,j;
        int idxMap = 0;
        // Random.Range with ints excludes its upper bound, so the first value is from indexStart
        // to indexEnd minus one.
        idxMap = Random.Range(curLevel.indexStart, curLevel.indexEnd);
        curLevel.map = new int[curLevel.row][];
        for (i = 0; i < curLevel.row; i++)
        {
            curLevel.map[i] = new int[curLevel.col];
            for (j = 0; j < curLevel.col; j++)
            {
                // With isDefault set, the whole grid is empty, ready for LoadAllDataMap.
                if (isDefault)
                {
                    curLevel.map[i][j] = DEFAULT_MIN;
                }
                else
                {
                    if (i == 0 || j == 0 ||
                        i == curLevel.row - 1 || j == curLevel.col - 1)
                    {
                        curLevel.map[i][j] = DEFAULT_MIN;
                    }
                    else if(j + 1 < curLevel.col - 1)
                    {
                        curLevel.map[i][j] = idxMap;
                        curLevel.map[i][j + 1] = idxMap;
                        j++;
                    }
                    // idxMap advances on every pass of the column loop, border cells included, and
                    // wraps back to indexStart once it reaches indexEnd. For example, indexStart 0
                    // and indexEnd 2 give the sequence 0, 1, 2, 0.
                    if (idxMap >= curLevel.indexEnd)
                    {
                        idxMap = curLevel.indexStart;
                    }
                    else
                    {
                        idxMap++;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Swaps each interior tile with a randomly chosen interior cell. Swaps only move values, so
    /// the count of each value in the grid stays the same.
    /// </summary>
    void RandomMap()
    {
        for (int i = 1; i < curLevel.row - 1; i++)
        {
            for (int j = 1; j < curLevel.col - 1; j++)
            {
                int currentVal = curLevel.map[i][j];
                if (currentVal >= 0)
                {
                    int newI = Random.Range(1, curLevel.row - 2);                    
                    int newJ = Random.Range(1, curLevel.col - 2);
                    curLevel.map[i][j] = curLevel.map[newI][newJ];
                    curLevel.map[newI][newJ] = currentVal;
                }
            }
        }
    }

    void SaveAllDataMap()
    {
        // Level 0 is never saved, so a resumed session at that level rebuilds a fresh board.
        if (curLevel.level <= 0)
        {
            return;
        }
        int i, j, idxMap;
        string strMap = string.Empty;
        // Writes the interior cells row by row as space-separated integers, with empty cells
        // written as DEFAULT_MIN. For example, a 2×2 interior gives "3 -1 5 3 ". The remaining
        // time is saved alongside.
        for (i = 1; i < curLevel.row - 1; i++)
        {
            for (j = 1; j < curLevel.col - 1; j++)
            {
                idxMap = curLevel.map[i][j];
                strMap += idxMap + " ";
            }
        }
        strMap.Trim();
        PlayerPrefs.SetString("DataMap", strMap);
        PlayerPrefs.SetFloat("CurTimeLevel", curTimeLevel);
    }

    void LoadAllDataMap()
    {
        int i, j, idxMap;
        int convertNum;
        string strMap = PlayerPrefs.GetString("DataMap");
        string[] listSplit = strMap.Split(' ');
        for (i = 1; i < curLevel.row - 1; i++)
        {
            for (j = 1; j < curLevel.col - 1; j++)
            {
                // Reads the entries back in the order SaveAllDataMap wrote them. With col 10 (8
                // interior columns), cell i=2, j=3 reads entry 1*8 + 2 = 10.
                idxMap = ((i - 1) * (curLevel.col - 2)) + (j - 1);                
                try{
                    convertNum = int.Parse(listSplit[idxMap]);
                    curLevel.map[i][j] = convertNum;
                }catch(System.Exception e){
                    print (e);
                }
            }
        }
    }

    public void SelectOneItem(GameObject item)
    {        
        // Once two tiles are held, further clicks are ignored until the selection is cleared.
        if (firstItem && nextItem)
        {
            return;
        }
        if (firstItem == null)
        {
            firstItem = item;
            PlayActionSound(soundGame.clipSelection);
        }
        else
        {
            // Tile values are compared through the object names that DrawMap set. Clicking the
            // first tile again also lands here, and checkTwoPoint then rejects the identical
            // position.
            if (firstItem.name == item.name)
            {
                nextItem = item;
                CheckPath();
            }
            else
            {
                nextItem = item;
                PlayActionSound(soundGame.clipWrong);
                ResetSelection();
            }
        }
    }

    void CheckPath()
    {
        // checkTwoPoint stores the route in pathResult as a side effect. ShowPath must run before
        // ActionToAddScore because it reads firstItem, which ActionToAddScore clears. Clearing
        // isLastSwap means the next shuffle costs a swap again.
        Vector2 pos1 = firstItem.GetComponent<ItemScript>().GetPos();
        Vector2 pos2 = nextItem.GetComponent<ItemScript>().GetPos();
        if (checkTwoPoint(pos1, pos2))
        {
            ShowPath();
            ActionToAddScore(pos1, pos2);
            pathResult = null;
            isLastSwap = false;
        }
        else
        {
            PlayActionSound(soundGame.clipWrong);
            ResetSelection();
        }
    }

    /// <summary>
    /// Unselects and forgets both tiles, the second one first.
    /// </summary>
    void ResetSelection()
    {
        if (nextItem)
        {
            nextItem.GetComponent<ItemScript>().ToggleSelected(false);
            nextItem = null;
        }
        if (firstItem)
        {
            firstItem.GetComponent<ItemScript>().ToggleSelected(false);
            firstItem = null;
        }
    }

    /// <summary>
    /// True from a shuffle until the next match. ButtonClickSwap charges a swap only when it is
    /// false, so back-to-back shuffles cost one swap.
    /// </summary>
    bool isLastSwap;
    GameObject firstItem;
    GameObject nextItem;
    #endregion

    #region GameLevelActionDone

    void ActionToAddScore(Vector2 pos1, Vector2 pos2)
    {
        // Restarts the idle timer that Update uses to detect a board with no possible pair.
        lastTimeSwap = Time.deltaTime;
        // A match within 2 seconds of the previous one earns a bonus of (2 - elapsed) * 10,
        // truncated. For example, a gap of 0.5 s gives 15 bonus points, for 25 in total; a gap of
        // 2 s or more gives the base 10.
        float plusScoreLastTime = Time.time - timeLastAdScore;
        if (plusScoreLastTime < 2f)
        {
            plusScoreLastTime = 2f - plusScoreLastTime;
            plusScoreLastTime *= 10f;
        }
        else
        {
            plusScoreLastTime = 0f;
        }
        int addScore = 10 + (int)plusScoreLastTime;
        hudGame.score += addScore;
        hudGame.scoreText.ShowEffect("+" + addScore, (firstItem.transform.localPosition + nextItem.transform.localPosition) / 2, string.Empty);
        // The tile value parsed from the object name indexes listNames and listClips, so these
        // arrays need an entry for every value a level can use.
        if (items.listNames.Length > 0)
        {
            string curSpriteName = firstItem.GetComponent<ItemScript>().sprite.spriteName;
            hudGame.lblNameItem.ShowEffect(string.Empty + items.listNames[int.Parse(firstItem.name)], Vector3.zero, curSpriteName);
            if (items.listClips.Length > 0)
            {
                PlayItemSound(items.listClips[int.Parse(firstItem.name)]);
            }
            else
            {
                PlayActionSound(soundGame.clipCorrect);
            }
        }
        else
        {
            PlayActionSound(soundGame.clipCorrect);
        }
        timeLastAdScore = Time.time;
        // The objects are destroyed and their cells emptied before AutoMoveDirection runs, because
        // it slides tiles into empty cells.
        firstItem.GetComponent<ItemScript>().DestroyMe();
        nextItem.GetComponent<ItemScript>().DestroyMe();
        curLevel.map[(int)pos1.x][(int)pos1.y] = DEFAULT_MIN;
        curLevel.map[(int)pos2.x][(int)pos2.y] = DEFAULT_MIN;
        this.ResetSelection();
        // Adds a quarter of the level's bonus time, capped at the full time. For example,
        // bonnusTimes 8 adds 2 seconds.
        curTimeLevel += curLevel.bonnusTimes / 4f;
        if (curTimeLevel > maxTimeLevel)
        {
            curTimeLevel = maxTimeLevel;
        }        
        ShowHUD();
        AutoMoveDirection(pos1, pos2);
        StartCoroutine(CheckWin());
    }

    /// <summary>
    /// Waits for the removal effects and for play to resume after a pause, then completes the
    /// level when no tile is left.
    /// </summary>
    IEnumerator CheckWin()
    {
        yield return new WaitForSeconds(3f);
        // If a result window or the pause screen sets isPause meanwhile, the win check waits until
        // play resumes.
        while (isPause)
        {
            yield return null;
        }
        ItemScript[] list = listItems.GetComponentsInChildren<ItemScript>();
        if (list == null || list.Length == 0)
        {
            ShowCompletedGame();
        }
        yield return null;
    }

    void UpLevel()
    {
        // Finishing a level grants one search and one swap. SetCurrentLevel then saves the
        // progress, because the new index is above zero.
        hudGame.search++;
        hudGame.swap++;
        SetCurrentLevel(curLevel.level + 1);
    }

    void SetCurrentLevel(int idx)
    {
        // Mode is read again for every level. A missing key reads as 0, which selects Easy.
        hudGame.mode = PlayerPrefs.GetInt("Mode");        
        // The fields are copied into a new object, so growing row and col, scaling maxTime and
        // building the map change only curLevel.
        curLevel = new LevelDetail ();
        curLevel.level = listLevel[idx].level;        
        curLevel.row = listLevel[idx].row;
        curLevel.col = listLevel[idx].col;
		curLevel.indexStart = listLevel [idx].indexStart;
		curLevel.indexEnd = listLevel [idx].indexEnd;
		curLevel.maxTime = listLevel [idx].maxTime;
        curLevel.bonnusTimes = listLevel[idx].bonnusTimes;
        curLevel.directionType = listLevel[idx].directionType;//Auto Drop to Direction
        idxTestLevel = curLevel.level;
        if (hudGame.mode == 0)
        {
            // Easy mode doubles the time limit. For example, maxTime 3 becomes 6, which gives
            // maxTimeLevel 360 seconds.
            curLevel.maxTime *= 2f;
            hudGame.lblMode.text = "Easy";
        }
        else
        {
            hudGame.lblMode.text = "Hard";
        }
        maxTimeLevel = curLevel.maxTime * 60f;
        // A saved time is used only when it lies in the range (0, maxTimeLevel]; otherwise the
        // level starts with full time.
        if (PlayerPrefs.HasKey("CurTimeLevel"))
        {
            curTimeLevel = PlayerPrefs.GetFloat("CurTimeLevel");
        }
        else
        {
            curTimeLevel = maxTimeLevel;
        }
        if (curTimeLevel <= 0f || curTimeLevel > maxTimeLevel)
        {
            curTimeLevel = maxTimeLevel;
        }
        // Adds the empty border ring on every side that the path search routes through.
        curLevel.row += 2;
        curLevel.col += 2;        
        ShowHUD();
        // Only levels after the first save their progress here.
        if (idx > 0)
        {
            SaveGame();
        }
    }

    void SaveGame()
    {
        // Saves the run's progress so that Start can resume it through LoadGame. The best values
        // are updated too.
        PlayerPrefs.SetInt("PassLevel", curLevel.level);
        PlayerPrefs.SetInt("Score", hudGame.score);
        PlayerPrefs.SetInt("Search", hudGame.search);
        PlayerPrefs.SetInt("Swap", hudGame.swap);        
        SaveBestScore();
    }

    void LoadGame()
    {        
        // Restores the values that SaveGame wrote. The board and timer are restored separately by
        // ResetNewLevel and SetCurrentLevel.
        idxTestLevel = PlayerPrefs.GetInt("PassLevel");
        hudGame.score = PlayerPrefs.GetInt("Score");
        hudGame.search = PlayerPrefs.GetInt("Search");
        hudGame.swap = PlayerPrefs.GetInt("Swap");
    }

    void DeleteKeyLatest()
    {
        // Ends the run: clears progress, the saved board, the time and the mode. The best-score
        // keys are kept.
        PlayerPrefs.DeleteKey("PassLevel");
        PlayerPrefs.DeleteKey("Score");
        PlayerPrefs.DeleteKey("Search");
        PlayerPrefs.DeleteKey("Swap");
        PlayerPrefs.DeleteKey("DataMap");
        PlayerPrefs.DeleteKey("CurTimeLevel");
        PlayerPrefs.DeleteKey("Mode");
    }

    void SaveBestScore()
    {
        int bestLevel = PlayerPrefs.GetInt("BestPassLevel");
        int bestScore = PlayerPrefs.GetInt("BestScore");
        // If either the level or the score is higher, both stored values are replaced together.
        // For example, a best of level 5 with 900 points followed by a run at level 3 with 1000
        // points stores level 3 and 1000.
        if (bestLevel < curLevel.level || bestScore < hudGame.score)
        {
            PlayerPrefs.SetInt("BestPassLevel", curLevel.level);
            PlayerPrefs.SetInt("BestScore", hudGame.score);
        }
    }

    void ShowHUD()
    {        
        // Shows the level 1-based, out of the total number of levels.
        hudGame.txtlevel.text = string.Empty + (curLevel.level + 1) + "/" + listLevel.Length;
        hudGame.txtswap.text = string.Empty + hudGame.swap;
        hudGame.txtsearch.text = string.Empty + hudGame.search;
        hudGame.txtscore.text = string.Empty + hudGame.score;
    }
    #endregion

    #region ShowGameUI

    void ShowCompletedGame()
    {
        // While loading, no result window opens.
        if (isLoading){
            return;
        }
        //Reset Current Map
        PlayerPrefs.DeleteKey("DataMap");
        // The saved board and time are removed so the next level starts fresh with full time.
        PlayerPrefs.DeleteKey("CurTimeLevel");
        //Init next Level
        bool isend = false;
        // This is the end of the game when the next level index falls outside listLevel.
        if ((curLevel.level + 1) >= listLevel.Length)
        {
            isend = true;
        }
        DeleteAllItems();
        int curLvShow = curLevel.level + 1;
        completedGame.completedWindow.SetActive(true);
        hudGame.hudWindow.SetActive(false);
        
        if (isend)
        {
            completedGame.txtTitle.text = "Completed Game";
            completedGame.txtScore.text = "Level: " + curLvShow + "   " + "Score: " + hudGame.score;
            completedGame.txtDescription.text = "You are victory in this game! \n Great....";
            completedGame.btnNext.SetActive(false);
            SaveBestScore();
            DeleteKeyLatest();
            PlayLevelSound(soundGame.clipLevelCompleted);
        }
        else
        {
            completedGame.txtTitle.text = "Completed Level " + curLvShow;
            completedGame.txtScore.text = "Score: " + hudGame.score;
            // curLvShow equals the next level's index. It is read here, before UpLevel switches
            // curLevel.
            completedGame.txtDescription.text = "Next level: " + (curLvShow + 1) + "\nRow: " + listLevel[curLvShow].row + "\nCollumn: " + listLevel[curLvShow].col + "\n";
            completedGame.btnNext.SetActive(true);
            // UpLevel switches curLevel and saves progress. The new board is built later, after
            // the next-level button goes through loading.
            UpLevel();
            PlayLevelSound(soundGame.clipLevelCompleted);
        }
        // Stops Update, so the timer and idle checks halt while the window is open.
        isPause = true;        
    }

    void ShowFailedGame()
    {
        if (isLoading){
            return;
        }
        // Swaps double as lives: with none left the run ends; otherwise failing costs one swap.
        if (hudGame.swap == 0)
        {
            ShowGameOver();
            return;
        }
        //Reset Current Map
        PlayerPrefs.DeleteKey("DataMap");
        PlayerPrefs.DeleteKey("CurTimeLevel");
        hudGame.swap--;
        DeleteAllItems();
        int curLvShow = curLevel.level + 1;
        failedGame.failedWindow.SetActive(true);
        hudGame.hudWindow.SetActive(false);
        failedGame.txtTitle.text = "Failed Level " + curLvShow;
        failedGame.txtScore.text = "Score: " + hudGame.score;
        // curLvShow - 1 is the current level's index, so the window shows the size of the level
        // being retried.
        failedGame.txtDescription.text = "Current level: " + curLvShow + "\nRow: " + listLevel[curLvShow - 1].row+ "\nCollumn: " + listLevel[curLvShow - 1].col + "\n";
        isPause = true;
        PlayLevelSound(soundGame.clipLevelFailed);
    }

    public void BtnClickPause()
    {
        //Pause Game...
        ShowPausedGame();
    }

    /// <summary>
    /// Opens the store listing for hudGame.packageName.
    /// </summary>
    public void BtnClickRate()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + hudGame.packageName);
    }

    /// <summary>
    /// The board and remaining time are saved while paused, so leaving from here lets ResetNewLevel
    /// and SetCurrentLevel restore them next time.
    /// </summary>
    void ShowPausedGame()
    {
        if (isLoading){
            return;
        }
        int curLvShow = curLevel.level + 1;
        pausedGame.pausedWindow.SetActive(true);
        hudGame.hudWindow.SetActive(false);
        pausedGame.txtlevel.text = "Level: " + curLvShow;
        pausedGame.txtScore.text = "Score: " + hudGame.score;
        SaveAllDataMap();
        isPause = true;
    }

    /// <summary>
    /// Opening the reward window pauses the timer; closing it resumes play.
    /// </summary>
    public void BtnShowRewardWindow()
    {
        if (isLoading){
            return;
        }
        isPause = true;
        rewardWindow.rewardWindowUI.SetActive(true);
        rewardWindow.txtNotification.text = string.Empty;
    }

    void ShowGameOver()
    {
        if (isLoading){
            return;
        }
        DeleteAllItems();
        int curLvShow = curLevel.level + 1;
        overGame.gameOverWindow.SetActive(true);
        hudGame.hudWindow.SetActive(false);
        
        overGame.txtlevel.text = "Level: " + curLvShow;
        overGame.txtScore.text = "Score: " + hudGame.score;
        SaveBestScore();
        DeleteKeyLatest();
        isPause = true;
        PlayLevelSound(soundGame.clipGameOver);
    }

    public void BtnClickContinuePause()
    {
        isPause = false;
        hudGame.hudWindow.SetActive(true);
        pausedGame.pausedWindow.SetActive(false);
    }

    public void BtnClickCloseRewardWindow()
    {
        isPause = false;
        rewardWindow.rewardWindowUI.SetActive(false);
    }

    /// <summary>
    /// A false result from ShowRewardVideo means the video is not ready. An exception only shows a
    /// retry message.
    /// </summary>
    public void BtnClickWatchVideoReward()
    {
        try
        {
            if (!RewardAds.instance.ShowRewardVideo())
            {
                rewardWindow.txtNotification.text = "Video is loading...You can't watch it!";
            }
        }
        catch (System.Exception)
        {
            rewardWindow.txtNotification.text = "Please try later!";            
        }
    }

    //Run with AdDelegate
    public void AddLifeRewardVideo()
    {
        // A life is one extra swap, matching how ShowFailedGame spends swaps.
        hudGame.swap++;
        ShowHUD();
        rewardWindow.txtNotification.text = "You have just been awarded a life";
    }
    #endregion

    #region ActionUI
    /// <summary>
    /// The retry keeps the current idxTestLevel. ShowFailedGame already removed the saved board and
    /// time, so the level is rebuilt at random with full time.
    /// </summary>
    public void BtnClickReplay()
    {        
        isPause = false;
        hudGame.hudWindow.SetActive(true);
        failedGame.failedWindow.SetActive(false);
        ShowLoading ();
    }

    /// <summary>
    /// curLevel was already advanced by ShowCompletedGame; the new board is built after loading.
    /// </summary>
    public void BtnClickNextLevel()
    {
        hudGame.hudWindow.SetActive(true);
        completedGame.completedWindow.SetActive(false);
		ShowLoading ();
    }

    /// <summary>
    /// Loads the menu scene by name, without saving anything here.
    /// </summary>
    public void BtnClickHome()
    {
        Application.LoadLevel("1.Menu");
    }

    /// <summary>
    /// A search is spent only when a pair is found and highlighted. When no pair exists, the board
    /// is reshuffled instead, which may cost a swap.
    /// </summary>
    public void ButtonClickSearch()
    {
        if (hudGame.search == 0)
        {
            return;
        }
        if (IsSearchAllItem(true))
        {
            hudGame.search--;
            ShowHUD();
        }
        else
        {
            ButtonClickSwap();
        }
    }

    public void ButtonClickSwap()
    {
        // Paused or finished play is never shuffled, which also ends the chain of RecheckSwap
        // calls.
        if (isPause)
        {
            return;
        }
        if (hudGame.swap == 0)
        {
            ShowGameOver();
            return;
        }
        // Destroys all sprites, shuffles the values and redraws. The layout of empty cells stays
        // the same, because SwapingMap only exchanges tiles with other tiles.
        DeleteAllItems();        
        SwapingMap ();
		DrawMap(true);
        if (!isLastSwap)
        {
            isLastSwap = true;
            hudGame.swap--;
        }
        ShowHUD();

        soundGame.levelSound.clip = soundGame.clipLevelSwap;
        soundGame.levelSound.Play();
        // Checks again after TIME_RESEARCH seconds in case the shuffle still left no pair.
        StartCoroutine(RecheckSwap());
    }

    /// <summary>
    /// Keeps shuffling until a pair exists, the board is empty, play is paused, or swaps run out
    /// and ShowGameOver ends the run. Because isLastSwap stays true until a match, these repeats do
    /// not spend extra swaps.
    /// </summary>
    IEnumerator RecheckSwap()
    {
        yield return new WaitForSeconds(TIME_RESEARCH);
        Debug.Log("Recheck swap again!");
        if (!IsSearchAllItem(false) && listItems.GetComponentsInChildren<ItemScript>().Length > 0)
        {
            ButtonClickSwap();
        }
    }

    /// <summary>
    /// Removes only the objects that carry an ItemScript.
    /// </summary>
    private void DeleteAllItems()
    {
        ItemScript[] list = listItems.GetComponentsInChildren<ItemScript>();
        foreach (ItemScript item in list)
        {
            Destroy(item.gameObject);
        }
    }

    /// <summary>
    /// Scans the grid row by row and stops at the first tile that has a reachable partner. Each
    /// path test overwrites pathResult, so the highlighted pair is the last route stored.
    /// </summary>
    bool IsSearchAllItem(bool isShowSelection = true)
    {
        int i, j;
        int type = DEFAULT_MIN;
        int matchItems = 0;
        for (i = 0; i < curLevel.row; i++)
        {
            for (j = 0; j < curLevel.col; j++)
            {
                type = curLevel.map[i][j];
                if (type != DEFAULT_MIN)
                {
                    matchItems++;
                    Vector2 p1 = new Vector2(i, j);
                    Vector2 p2 = CheckingOneItemHasPath(p1);
                    if (p2.x >= 0)
                    {
                        if (isShowSelection)
                        {
                            Note2ObjectSearched(type, p1, p2);
                        }
                        return true;
                    }
                }
            }
        }
        
        return false;
    }

    /// <summary>
    /// Tries every other cell with the same value and returns the first one that checkTwoPoint
    /// accepts. It returns (DEFAULT_MIN, DEFAULT_MIN) when none is found, which callers detect with
    /// x &lt; 0.
    /// </summary>
    Vector2 CheckingOneItemHasPath(Vector2 p1)
    {
        int i, j;
        int x = (int)p1.x;
        int y = (int)p1.y;
        int sameType = curLevel.map[x][y];
        Vector2 p2 = new Vector2 (DEFAULT_MIN, DEFAULT_MIN);
        for (i = 0; i < curLevel.row; i++)
        {
            for (j = 0; j < curLevel.col; j++)
            {
                if (curLevel.map[i][j] == sameType)
                {
                    if (i != x || j != y)//Not same items
                    {
                        p2 = new Vector2(i, j);
                        if (checkTwoPoint (p1, p2)) {
                            return p2;
                        }
                    }
                }
            }
        }
        return new Vector2 (DEFAULT_MIN, DEFAULT_MIN);
    }

    /// <summary>
    /// Finds the sprites by matching both the value parsed from the name and the stored grid
    /// position, then starts both blinking.
    /// </summary>
    void Note2ObjectSearched(int type, Vector2 p1, Vector2 p2)
    {
        int itype;
        Vector2 ipos;
        ItemScript[] list = listItems.GetComponentsInChildren<ItemScript>();
        foreach (ItemScript item in list)
        {
            itype = int.Parse(item.name);
            ipos = item.GetPos();
            if (itype == type)
            {
                if (p1.x == ipos.x && p1.y == ipos.y)
                {
                    item.StartBlink();
                }
                if (p2.x == ipos.x && p2.y == ipos.y)
                {
                    item.StartBlink();
                }
            }            
        }
    }

    /// <summary>
    /// Walks the interior row by row and gathers tiles in threes. The first two tiles found are
    /// swapped when the third one is reached, and the third itself stays where it is.
    /// </summary>
    void SwapingMap()
    {
        int i, j, currentVal;
        Vector2 block1 = new Vector2(DEFAULT_MIN, DEFAULT_MIN);
        Vector2 block2 = new Vector2(DEFAULT_MIN, DEFAULT_MIN);
        for (i = 1; i < curLevel.row - 1; i++)
        {
            for (j = 1; j < curLevel.col - 1; j++)
            {
                currentVal = curLevel.map[i][j];
                if (currentVal >= 0)
                {
                    if (block1.x == DEFAULT_MIN)
                    {
                        block1 = new Vector2(i, j);
                        // increase / 2 is 0, 1 or 2, so after choosing the first tile the walk
                        // skips up to two cells. This varies which tiles are paired from one
                        // shuffle to the next.
                        int increase = Random.Range(0, 5);
                        j += increase / 2;
                    }
                    else if (block2.x == DEFAULT_MIN)
                    {
                        block2 = new Vector2(i, j);
                    }
                    else
                    {
                        currentVal = curLevel.map[(int)block2.x][(int)block2.y];
                        curLevel.map[(int)block2.x][(int)block2.y] = curLevel.map[(int)block1.x][(int)block1.y];
                        curLevel.map[(int)block1.x][(int)block1.y] = currentVal;

                        block1 = new Vector2(DEFAULT_MIN, DEFAULT_MIN);
                        block2 = new Vector2(DEFAULT_MIN, DEFAULT_MIN);
                    }
                }                
            }
        }
    }
    #endregion

    #region AutoMoveMap
    /// <summary>
    /// Levels without a direction leave the map as it is. Otherwise all sprites are destroyed, the
    /// map is compacted and redrawn without the appear effects.
    /// </summary>
    void AutoMoveDirection(Vector2 pos1,Vector2 pos2)
    {
        if (curLevel.directionType == LevelDetail.DirectionMove.None)
        {
            return;
        }
        DeleteAllItems();
        MoveDirection(pos1, pos2);
		DrawMap (false);
    }

    /// <summary>
    /// Vertical modes compact the columns of the two removed tiles (y1, y2), and horizontal modes
    /// compact their rows (x1, x2).
    /// </summary>
    void MoveDirection(Vector2 pos1, Vector2 pos2)
    {
        int x1 = (int)pos1.x;
        int x2 = (int)pos2.x;
        int y1 = (int)pos1.y;
        int y2 = (int)pos2.y;
        switch (curLevel.directionType)
        {
            // MoveItemBottomToTop packs tiles toward the higher row index, which DrawMap places
            // higher on screen.
            case LevelDetail.DirectionMove.BotToTop:
                MoveItemBottomToTop (1, curLevel.row - 2, y1);
                MoveItemBottomToTop (1, curLevel.row - 2, y2);
                break;

            case LevelDetail.DirectionMove.TopToBot:
                MoveItemTopToBottom(1, curLevel.row - 2, y1);
                MoveItemTopToBottom(1, curLevel.row - 2, y2);
                break;

            case LevelDetail.DirectionMove.BotTopToMid:
                // The lower half packs up toward row/2 and the upper half packs down toward it, so
                // both passes share the middle row.
                MoveItemBottomToTop(1, curLevel.row / 2, y1);
                MoveItemTopToBottom(curLevel.row / 2, curLevel.row - 2, y1);
                MoveItemBottomToTop(1, curLevel.row / 2, y2);
                MoveItemTopToBottom(curLevel.row / 2, curLevel.row - 2, y2);
                break;
                
            case LevelDetail.DirectionMove.MidToBotTop:
                MoveItemBottomToTop(curLevel.row / 2, curLevel.row - 2, y1);
                MoveItemTopToBottom(1, curLevel.row / 2, y1);
                MoveItemBottomToTop(curLevel.row / 2, curLevel.row - 2, y2);
                MoveItemTopToBottom(1, curLevel.row / 2, y2);
                break;
                
            case LevelDetail.DirectionMove.RightToBot_LeftToTop:
                // Columns in the left half (1 to col/2 - 1) pack upward and columns in the right
                // half pack downward. The loop handles a column once even when both removed tiles
                // are in it.
                for (int i = 1; i < curLevel.col / 2; i++)
                {
                    if (i == y1 || i == y2){
                        MoveItemBottomToTop(1, curLevel.row - 2, i);
                    }
                }
                for (int i = curLevel.col / 2; i < curLevel.col - 1; i++)
                {
                    if (i == y1 || i == y2){
                        MoveItemTopToBottom(1, curLevel.row - 2, i);
                    }
                }
                break;
                
            case LevelDetail.DirectionMove.RightToTop_LeftToBot:
                for (int i = 1; i < curLevel.col / 2; i++)
                {
                    if (i == y1 || i == y2){
                        MoveItemTopToBottom(1, curLevel.row - 2, i);
                    }
                }
                for (int i = curLevel.col / 2; i < curLevel.col - 1; i++)
                {
                    if (i == y1 || i == y2){
                        MoveItemBottomToTop(1, curLevel.row - 2, i);
                    }
                }
            break;

            case LevelDetail.DirectionMove.LeftToRight:
                MoveItemLeftToRight(1, curLevel.col - 2, x1);
                MoveItemLeftToRight(1, curLevel.col - 2, x2);
                break;

            case LevelDetail.DirectionMove.RightToLeft:
                MoveItemRightToLeft (1, curLevel.col - 2, x1);
                MoveItemRightToLeft (1, curLevel.col - 2, x2);
                break;

            case LevelDetail.DirectionMove.LeftRightToMid:
                MoveItemLeftToRight(1, curLevel.col / 2, x1);
                MoveItemRightToLeft(curLevel.col / 2, curLevel.col - 2, x1);
                MoveItemLeftToRight(1, curLevel.col / 2, x2);
                MoveItemRightToLeft(curLevel.col / 2, curLevel.col - 2, x2);
                break;

            case LevelDetail.DirectionMove.MidToLeftRight:
                MoveItemLeftToRight(curLevel.col / 2, curLevel.col - 2, x1);
                MoveItemRightToLeft(1, curLevel.col / 2, x1);
                MoveItemLeftToRight(curLevel.col / 2, curLevel.col - 2, x2);
                MoveItemRightToLeft(1, curLevel.col / 2, x2);
                break;

            case LevelDetail.DirectionMove.TopToRight_BotToLeft:
                // Rows below the middle pack left and rows from row/2 upward pack right, only for
                // the rows the removed tiles were in.
                for (int i = 1; i < curLevel.row / 2; i++)
                {
                    if (i == x1 || i == x2)
                    {
                        MoveItemRightToLeft(1, curLevel.col - 2, i);
                    }
                }
                for (int i = curLevel.row / 2; i < curLevel.row - 1; i++)
                {
                    if (i == x1 || i == x2)
                    {
                        MoveItemLeftToRight(1, curLevel.col - 2, i);
                    }
                }
                break;

            case LevelDetail.DirectionMove.TopToLeft_BotToRight:
                for (int i = 1; i < curLevel.row / 2; i++)
                {
                    if (i == x1 || i == x2)
                    {
                        MoveItemLeftToRight(1, curLevel.col - 2, i);
                    }
                }
                for (int i = curLevel.row / 2; i < curLevel.row - 1; i++)
                {
                    if (i == x1 || i == x2)
                    {
                        MoveItemRightToLeft(1, curLevel.col - 2, i);
                    }
                }
                break;

            case LevelDetail.DirectionMove.Mid_To_LeftRightBotTop:
                // Compacts every column and every row, not just the touched ones, pushing tiles
                // away from the middle toward the interior edges.
                for (int i = 1; i < curLevel.col - 1; i++)
                {
                    MoveItemTopToBottom(1, curLevel.row / 2, i);
                    MoveItemBottomToTop(curLevel.row / 2, curLevel.row - 2, i);
                }
                for (int i = 1; i < curLevel.row - 1; i++)
                {
                    MoveItemRightToLeft(1, curLevel.col / 2, i);
                    MoveItemLeftToRight(curLevel.col / 2, curLevel.col - 2, i);
                }
                break;

            // Compacts every column and row toward the middle, the opposite of the previous mode.
            case LevelDetail.DirectionMove.LeftRightBotTop_To_Mid:
                for (int i = 1; i < curLevel.col - 1; i++)
                {
                    MoveItemBottomToTop(1, curLevel.row / 2, i);
                    MoveItemTopToBottom(curLevel.row / 2, curLevel.row - 2, i);
                }
                for (int i = 1; i < curLevel.row - 1; i++)
                {
                    MoveItemLeftToRight(1, curLevel.col / 2, i);
                    MoveItemRightToLeft(curLevel.col / 2, curLevel.col - 2, i);
                }
                break;
        }
    }

    /// <summary>
    /// Packs the tiles of column y into the high end of rows fromX..toX, keeping their order. For
    /// example, rows 1–4 holding [A, -1, B, -1] become [-1, -1, A, B].
    /// </summary>
    void MoveItemBottomToTop(int fromX, int toX, int y)
    {
        if (fromX == toX){
            return;
        }
        int i = 0;
        int j = 0;
        for (i = toX; i > fromX; i--)
        {
            int val = curLevel.map[i][y];
            if (val == DEFAULT_MIN)
            {//No Value! Change it
                for (j = i - 1; j >= fromX; j--)
                {
                    int valj = curLevel.map[j][y];
                    if (valj != DEFAULT_MIN)
                    {
                        curLevel.map[j][y] = curLevel.map[i][y];
                        curLevel.map[i][y] = valj;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Packs the tiles of column y toward fromX, the low end, by pulling each next tile down into
    /// an empty cell.
    /// </summary>
    void MoveItemTopToBottom(int fromX, int toX, int y)
    {
        if (fromX == toX){
            return;
        }
        int i = 0;
        int j = 0;
        for (i = fromX; i < toX; i++)
        {
            int val = curLevel.map[i][y];
            if (val == DEFAULT_MIN)
            {//No Value! Change it
                for (j = i + 1; j <= toX; j++)
                {
                    int valj = curLevel.map[j][y];
                    if (valj != DEFAULT_MIN)
                    {
                        curLevel.map[j][y] = curLevel.map[i][y];
                        curLevel.map[i][y] = valj;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Packs the tiles of row x toward toY, the high-column end.
    /// </summary>
    void MoveItemLeftToRight(int fromY, int toY, int x)
    {
        if (fromY == toY){
            return;
        }
        int i = 0;
        int j = 0;
        for (i = toY; i > fromY; i--)
        {
            int val = curLevel.map[x][i];
            if (val == DEFAULT_MIN)
            {//No Value! Change it
                for (j = i - 1; j >= fromY; j--)
                {
                    int valj = curLevel.map[x][j];
                    if (valj != DEFAULT_MIN)
                    {
                        curLevel.map[x][j] = curLevel.map[x][i];
                        curLevel.map[x][i] = valj;
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Packs the tiles of row x toward fromY, the low-column end.
    /// </summary>
    void MoveItemRightToLeft(int fromY, int toY, int x)
    {
        if (fromY == toY){
            return;
        }
        int i = 0;
        int j = 0;
        for (i = fromY; i < toY; i++)
        {
            int val = curLevel.map[x][i];
            if (val == DEFAULT_MIN)
            {//No Value! Change it
                for (j = i + 1; j <= toY; j++)
                {
                    int valj = curLevel.map[x][j];
                    if (valj != DEFAULT_MIN)
                    {
                        curLevel.map[x][j] = curLevel.map[x][i];
                        curLevel.map[x][i] = valj;
                        break;
                    }
                }
            }
        }
    }
    #endregion 

    #region OneMoreLine
    /// <summary>
    /// Returns true when every cell of row x between the two columns is empty. Any value above
    /// DEFAULT_MIN blocks the line.
    /// </summary>
    bool checkLineX (int y1, int y2, int x, bool isNote = false)
	{
		if (y1 == y2 && isNote == false) {//same item!
			if (curLevel.map [x] [y1] > DEFAULT_MIN) {
				return false;
			} else {
				return true;
			}
		}
		int min = System.Math.Min (y1, y2);//y1<=y2
		int max = System.Math.Max (y1, y2);
        // With isNote set, both end cells are skipped because they hold the tiles being joined.
        // For adjacent ends this leaves an empty range, so the result is true.
        if (isNote == true)
        {
			min++;
			max--;
		}
		for (int i = min; i <= max; i++) {
			if (curLevel.map [x] [i] > DEFAULT_MIN) {
				return false;
			}
		}
		return true;		
	}

	/// <summary>
	/// The same test as checkLineX, run down column y between the two rows.
	/// </summary>
	bool checkLineY (int x1, int x2, int y, bool isNote = false)
	{ 
		if (x1 == x2 && isNote == false) {//same item!
			if (curLevel.map [x1] [y] > DEFAULT_MIN) {
				return false;
			} else {
				return true;
			}
		}
		int min = System.Math.Min (x1, x2);//x1<=x2
		int max = System.Math.Max (x1, x2);
        if (isNote == true)
        {
			min++;
			max--;
		}
		for (int i = min; i <= max; i++) {
			if (curLevel.map[i][y] > DEFAULT_MIN) {
				return false;
			}
		}
		return true;		
	}

	bool checkRectX (Vector2 p1, Vector2 p2)
	{
		// Orders the points by column and first tries the two L-shaped routes through the free
		// corners (min.x, max.y) and (max.x, min.y). Each corner cell is tested on its own because
		// the line tests skip end cells.
		Vector2 min = p1;
		Vector2 max = p2;
		if (p1.y > p2.y) {
			min = p2;
			max = p1;
		}

		//min.Y <= max.Y
		if (curLevel.map [(int)min.x] [(int)max.y] == DEFAULT_MIN && checkLineX ((int)min.y, (int)max.y, (int)min.x, true)) {
			if (checkLineY ((int)min.x, (int)max.x, (int)max.y, true)) {
				ResetPath (3, min, new Vector2 (min.x, max.y), max, new Vector2 (DEFAULT_MIN, DEFAULT_MIN));
				return true;
			}
		}
		if (curLevel.map [(int)max.x] [(int)min.y] == DEFAULT_MIN && checkLineX ((int)min.y, (int)max.y, (int)max.x, true)) {
			if (checkLineY ((int)min.x, (int)max.x, (int)min.y, true)) {
				ResetPath (3, min, new Vector2 (max.x, min.y), max, new Vector2 (DEFAULT_MIN, DEFAULT_MIN));
				return true;
			}
		}

		// Z-shaped route: along row min.x to column j, straight down column j across the rows,
		// then along row max.x to the second tile. The first column j that is fully clear is used.
		for (int j = (int)min.y + 1; j < (int)max.y; j++) {
			if (checkLineX ((int)min.y + 1, j, (int)min.x, false)) {
				if (checkLineY ((int)min.x, (int)max.x, j, false)) {
					if (checkLineX ((int)max.y - 1, j, (int)max.x, false)) {
						ResetPath (4, min, new Vector2 (min.x, j), new Vector2 (max.x, j), max);
						return true;
					}
				}
			}
		}
		return false;
	}

	bool checkRectY (Vector2 p1, Vector2 p2)
	{
		// Orders the points by row and repeats the corner tests. The Z-shaped route here turns at
		// an intermediate row j, with its middle segment running along that row.
		Vector2 min = p1;
		Vector2 max = p2;
		if (p1.x > p2.x) {
			min = p2;
			max = p1;
		} 
		if (curLevel.map [(int)min.x] [(int)max.y] == DEFAULT_MIN && checkLineX ((int)min.y, (int)max.y, (int)min.x, true)) {
			if (checkLineY ((int)min.x, (int)max.x, (int)max.y, true)) {
				ResetPath (3, min, new Vector2 (min.x, max.y), max, new Vector2 (DEFAULT_MIN, DEFAULT_MIN));
				return true;
			}
		}
		if (curLevel.map [(int)max.x] [(int)min.y] == DEFAULT_MIN && checkLineX ((int)min.y, (int)max.y, (int)max.x, true)) {
			if (checkLineY ((int)min.x, (int)max.x, (int)min.y, true)) {
				ResetPath (3, min, new Vector2 (max.x, min.y), max, new Vector2 (DEFAULT_MIN, DEFAULT_MIN));
				return true;
			}
		}
		for (int j = (int)min.x + 1; j < (int)max.x; j++) {
			if (checkLineY ((int)min.x + 1, j, (int)min.y, false)) {
				if (checkLineX ((int)min.y, (int)max.y, j, false)) {
					if (checkLineY ((int)max.x - 1, j, (int)max.y, false)) {
						ResetPath (4, min, new Vector2 (j, min.y), new Vector2 (j, max.y), max);
						return true;
					}
				}
			}
		}
		return false;
	}
	#endregion

	#region Way3Line
	/// <summary>
	/// U-shaped route out to the right: for each column beyond both tiles, up to the border column,
	/// it tests the two horizontal legs and the vertical link. For example, tiles at (2,3) and
	/// (4,5) try columns 6 and up.
	/// </summary>
	bool checkMoreRight (Vector2 p1, Vector2 p2)
	{		
		Vector2 p3;
		Vector2 p4;
		const int step = 1;
		int maxY = (int)p1.y;
		if (p1.y < p2.y) {
			maxY = (int)p2.y;
		} 
		for (int i = maxY + step; i < curLevel.col; i++) {
			p3 = new Vector2 (p1.x, i);
			p4 = new Vector2 (p2.x, i);
			// An occupied corner cell also blocks every column further out along that leg, so the
			// search stops.
			if (curLevel.map [(int)p3.x] [(int)p3.y] != DEFAULT_MIN || curLevel.map [(int)p4.x] [(int)p4.y] != DEFAULT_MIN) {
				return false;
			}
			bool t1 = checkLineX ((int)p1.y + step, (int)p3.y, (int)p3.x, false);
			bool t3 = checkLineY ((int)p3.x, (int)p4.x, (int)p4.y, false);
			bool t4 = checkLineX ((int)p2.y + step, (int)p4.y, (int)p4.x, false);
			if (t1 && t3 && t4) {
				ResetPath (4, p1, p3, p4, p2);
				return true;
			}
		}
		return false;

	}

	/// <summary>
	/// U-shaped route out to the left, trying columns from just left of both tiles down to the
	/// border column 0.
	/// </summary>
	bool checkMoreLeft (Vector2 p1, Vector2 p2)
	{
		Vector2 p3;
		Vector2 p4;		
		const int step = -1;
		int maxY = (int)p1.y;
		if (p1.y > p2.y) {
			maxY = (int)p2.y;
		} 
		for (int i = maxY + step; i > DEFAULT_MIN; i--) {
			p3 = new Vector2 (p1.x, i);
			p4 = new Vector2 (p2.x, i);
			if (curLevel.map [(int)p3.x] [(int)p3.y] != DEFAULT_MIN || curLevel.map [(int)p4.x] [(int)p4.y] != DEFAULT_MIN) {
				return false;
			}
			bool t1 = checkLineX ((int)p1.y + step, (int)p3.y, (int)p3.x, false);
			bool t3 = checkLineY ((int)p3.x, (int)p4.x, (int)p4.y, false);
			bool t4 = checkLineX ((int)p2.y + step, (int)p4.y, (int)p4.x, false);
			if (t1 && t3 && t4) {
				ResetPath (4, p1, p3, p4, p2);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// U-shaped route below both tiles, trying rows from just below the lower tile down to the
	/// border row 0.
	/// </summary>
	bool checkMoreBottom (Vector2 p1, Vector2 p2)
	{
		Vector2 p3;
		Vector2 p4;
		const int step = -1;
		int maxY = (int)p1.x;
		if (p1.x > p2.x) {
			maxY = (int)p2.x;
		} 
		for (int i = maxY + step; i > DEFAULT_MIN; i--) {
			p3 = new Vector2 (i, (int)p1.y);
			p4 = new Vector2 (i, (int)p2.y);
			if (curLevel.map [(int)p3.x] [(int)p3.y] != DEFAULT_MIN || curLevel.map [(int)p4.x] [(int)p4.y] != DEFAULT_MIN) {
				return false;
			}
			bool t1 = checkLineY ((int)p1.x + step, (int)p3.x, (int)p3.y, false);
			bool t3 = checkLineX ((int)p3.y, (int)p4.y, (int)p4.x, false);
			bool t4 = checkLineY ((int)p2.x + step, (int)p4.x, (int)p4.y, false);
			if (t1 && t3 && t4) {
				ResetPath (4, p1, p3, p4, p2);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// U-shaped route above both tiles, trying rows up to the border row row - 1.
	/// </summary>
	bool checkMoreTop (Vector2 p1, Vector2 p2)
	{
		Vector2 p3;
		Vector2 p4;
		const int step = 1;
		int maxY = (int)p1.x;
		if (p1.x < p2.x) {
			maxY = (int)p2.x;
		} 
		for (int i = maxY + step; i < curLevel.row; i++) {
			p3 = new Vector2 (i, (int)p1.y);
			p4 = new Vector2 (i, (int)p2.y);
			if (curLevel.map [(int)p3.x] [(int)p3.y] != DEFAULT_MIN || curLevel.map [(int)p4.x] [(int)p4.y] != DEFAULT_MIN) {
				return false;
			}
			bool t1 = checkLineY ((int)p1.x + step, (int)p3.x, (int)p3.y, false);
			bool t3 = checkLineX ((int)p3.y, (int)p4.y, (int)p4.x, false);
			bool t4 = checkLineY ((int)p2.x + step, (int)p4.x, (int)p4.y, false);
			if (t1 && t3 && t4) {
				ResetPath (4, p1, p3, p4, p2);
				return true;
			}
		}
		return false;
	}
	#endregion

	#region CHECK_AND_OTHER_FUNCTION
	/// <summary>
	/// Checks whether two cells can be joined, in this order: the same cell is rejected, then
	/// direct neighbours, a clear straight line, L and Z routes within the bounding box, and
	/// finally U routes left, right, top and bottom. The first success stores its route in
	/// pathResult. Tile values are not compared here; callers pass cells of the same value.
	/// </summary>
	bool checkTwoPoint (Vector2 p1, Vector2 p2)
	{
		if (p1.x == p2.x && p1.y == p2.y) {
			return false;
		}		
		Vector2 maxP = new Vector2 (DEFAULT_MIN, DEFAULT_MIN);
		//Delta X/Y
		if (p1.x == p2.x) {
			// Neighbours in the same row or column connect with nothing in between.
			if (p1.y == p2.y + 1 || p2.y == p1.y + 1) {
				ResetPath (2, p1, p2, maxP, maxP);
				return true;
			}
		}
		if (p1.y == p2.y) {
			if (p1.x == p2.x + 1 || p2.x == p1.x + 1) {
				ResetPath (2, p1, p2, maxP, maxP);
				return true;
			}
		}

		//One Line
		if (p1.x == p2.x && checkLineX ((int)p1.y, (int)p2.y, (int)p1.x, true)) {
			ResetPath (2, p1, p2, maxP, maxP);
			return true;
		}
		if (p1.y == p2.y && checkLineY ((int)p1.x, (int)p2.x, (int)p1.y, true)) {
			ResetPath (2, p1, p2, maxP, maxP);
			return true;
		}
		//Two Line
		if (checkRectX (p1, p2)) {
			return true;
		}
		if (checkRectY (p1, p2)) {
			return true;
		}
		//3 Line
		if (checkMoreLeft (p1, p2)) {
			return true;
		}
		if (checkMoreRight (p1, p2)) {
			return true;
		}
		if (checkMoreTop (p1, p2)) {
			return true;
		}
		if (checkMoreBottom (p1, p2)) {
			return true;
		}
		return false;
	}
    #endregion

    /// <summary>
    /// Stores the first num points in order. Any count other than 2, 3 or 4 leaves pathResult null.
    /// </summary>
    void ResetPath(int num,Vector2 p1,Vector2 p2,Vector2 p3,Vector2 p4)
	{
		pathResult = new Vector2[num];
		switch (num) {
            case 2:
			pathResult [0] = p1;
			pathResult [1] = p2;
			break;
            case 3:
			pathResult [0] = p1;
			pathResult [1] = p2;
			pathResult [2] = p3;
			break;
            case 4:
			pathResult [0] = p1;
			pathResult [1] = p2;
			pathResult [2] = p3;
			pathResult [3] = p4;
			break;
		default:
			pathResult = null;
			break;
		}
	}

	/// <summary>
	/// Draws each route segment as two end dots and a bar between them, all destroyed after 0.3
	/// seconds.
	/// </summary>
	void ShowPath()
	{
		if (pathResult != null) {
			int startX, starY;                        
			// Uses the same origin and cell size as DrawMap, so the route lines up with the tiles.
			startX = (int)(-(CellWidth * ((curLevel.col - 1) / 2f)));
			starY = (int)(-(CellHeight * (curLevel.row / 2f)));
            float itemWidth = CellWidth;
			float itemHeight = CellHeight;
			for (int i = 0; i < pathResult.Length - 1; i++) {
				Vector3 p1 = new Vector3 (startX + pathResult [i].y * CellWidth, starY + pathResult [i].x * CellHeight);
				Vector3 p2 = new Vector3 (startX + pathResult [i + 1].y * CellWidth, starY + pathResult [i + 1].x * CellHeight);

				//Show start pos & end pos
				UISprite uiSprite;
				GameObject startPos = Instantiate (pointPrefab, transform.position, Quaternion.identity) as GameObject;
				startPos.transform.parent = listItems.transform;
				startPos.transform.localPosition = p1;
				uiSprite = startPos.GetComponent<UISprite> ();
				uiSprite.MakePixelPerfect ();
				uiSprite.width = (int)itemWidth / 3;
				uiSprite.height = (int)itemHeight / 3;
				uiSprite.CalculateBounds ();
				// The dots show the matched tile's image. This relies on firstItem still being
				// set, which CheckPath ensures by calling ShowPath before ActionToAddScore.
				if (firstItem) {
					uiSprite.spriteName = firstItem.GetComponent<UISprite>().spriteName;
				}
				GameObject enPos = Instantiate (pointPrefab, transform.position, Quaternion.identity) as GameObject;
				enPos.transform.parent = listItems.transform;
				enPos.transform.localPosition = p2;
				uiSprite = enPos.GetComponent<UISprite> ();
				uiSprite.MakePixelPerfect ();
				uiSprite.width = (int)itemWidth / 3;
				uiSprite.height = (int)itemHeight / 3;
				uiSprite.CalculateBounds ();
				if (firstItem) {
					uiSprite.spriteName = firstItem.GetComponent<UISprite>().spriteName;
				}
				GameObject obj = Instantiate (pathPrefab, transform.position, Quaternion.identity) as GameObject;
				obj.transform.parent = listItems.transform;
				uiSprite = obj.GetComponent<UISprite> ();
				obj.transform.localPosition = ((p1 + p2) / 2f);
				uiSprite.MakePixelPerfect ();
				// A bar spans the cells between its ends plus 10. For example, a horizontal step
				// from column 3 to 6 with CellWidth 100 is 310 wide and CellHeight/10 tall.
				if (pathResult [i].y == pathResult [i + 1].y) {//same y
					uiSprite.width = (int)(itemWidth / 12);
					uiSprite.height = (int)(itemHeight * System.Math.Abs ((int)(pathResult [i].x - pathResult [i + 1].x))) + 10;
				} else {//same x
					uiSprite.width = (int)(itemWidth * System.Math.Abs ((int)(pathResult [i].y - pathResult [i + 1].y))) + 10;
					uiSprite.height = (int)(itemHeight / 10f);
				}
				uiSprite.CalculateBounds ();
				Destroy (obj, 0.3f);
				Destroy (startPos, 0.3f);
				Destroy (enPos, 0.3f);
			}
		} else {
			Debug.Log ("Path Null");
		}
	}

    #region PlayAudio Sounds
    /// <summary>
    /// Action, level and item sounds each use their own AudioSource, so they do not cut each other
    /// off. A new clip on the same source restarts that source.
    /// </summary>
    void PlayActionSound(AudioClip clip)
    {
        soundGame.actionSound.clip = clip;
        soundGame.actionSound.Play();
    }

    void PlayLevelSound(AudioClip clip)
    {
        soundGame.levelSound.clip = clip;
        soundGame.levelSound.Play();
    }

    void PlayItemSound(AudioClip clip)
    {
        soundGame.itemSound.clip = clip;
        soundGame.itemSound.Play();
    }
    #endregion
}
