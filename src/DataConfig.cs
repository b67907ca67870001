using UnityEngine;

/// <summary>
/// Per-level settings edited in the Inspector. Fields marked HideInInspector cannot be edited
/// there, so they keep the values set here or in code.
/// </summary>
[System.Serializable]
public class LevelDetail
{
    public int level;
    public int indexStart =0;//toa do bat dau
    public int indexEnd = 10;//toa do ket thuc
    public float maxTime = 5f;//thoi gian de nhat cac o
    public float bonnusTimes=2f;//so thoi gian bonnus tang len
    /// <summary>
    /// None is 0, so a level whose direction was never set gets no movement direction.
    /// </summary>
    public DirectionMove directionType = DirectionMove.None;

    [HideInInspector]
    public int [][] map = null;
	
    [HideInInspector]
    public int FIX_ROW = 6;//2 dung theo route 1
	
    [HideInInspector]
    public int FIX_COL = 11;//2 dung theo route 1
	
    public int row = 8;//so dong cua map
    public int col = 11;//so cot cua map

    /// <summary>
    /// The numbers are explicit. Unity stores enums as their int value, so renumbering a member
    /// changes the direction of every saved level that uses it.
    /// </summary>
    public enum DirectionMove
    {
        None = 0,
        BotToTop = 1,
        TopToBot = 2,
        BotTopToMid = 3,
        MidToBotTop = 4,
        LeftToRight = 5,
        RightToLeft = 6,
        LeftRightToMid = 7,
        MidToLeftRight = 8,
        TopToLeft_BotToRight = 9,
        TopToRight_BotToLeft = 10,
        RightToTop_LeftToBot = 11,
        RightToBot_LeftToTop = 12,
        Mid_To_LeftRightBotTop = 13,
        LeftRightBotTop_To_Mid = 14,
    }
}

[System.Serializable]
public class ItemDetail
{
    public GameObject itemPrefab;
    public Material lineRenderMat;
    public string[] listNames;
    public AudioClip[] listClips;
    public int totalItem = 36;
}

[System.Serializable]
public class HUDGame
{
    public GameObject hudWindow;
    public int search = 5;
    public int swap = 5;
    public int score =0;
    public int mode=0;

    public UILabel txtlevel;
    public UILabel txtsearch;
    public UILabel txtswap;
    public UILabel txtscore;
    public UISlider timeLine;//thanh chay thoi gian
    public ScoreText lblNameItem;
    public ScoreText scoreText;
    public UILabel lblMode;
    public string packageName;
}

[System.Serializable]
public class RewardWindow//bang thuong
{
    public GameObject rewardWindowUI;
    public UILabel txtNotification;//loi nhac nhien qua man
}

[System.Serializable]
public class CompletedGame
{
    public GameObject completedWindow;
    public UILabel txtTitle;
    public UILabel txtScore;
    public UILabel txtDescription;

    public GameObject btnNext;
}

[System.Serializable]
public class FailedGame
{
	public GameObject failedWindow;
    public UILabel txtTitle;
    public UILabel txtScore;
    public UILabel txtDescription;


}
[System.Serializable]
public class GameOver
{
    public GameObject gameOverWindow;
    public UILabel txtlevel;
    public UILabel txtScore;
}

[System.Serializable]
public class PauseGame
{
    public GameObject pausedWindow;//bang pause
    public UILabel txtlevel;//label hien thi level
    public UILabel txtScore;//label hien thi so diem
}

[System.Serializable]
public class SoundGame
{
    public AudioClip clipSelection;
    public AudioClip clipCorrect;
    public AudioClip clipWrong;
    public AudioClip clipLevelCompleted;
    public AudioClip clipGameOver;
    public AudioClip clipLevelFailed;
    public AudioClip clipLevelLoaded;
    public AudioClip clipLevelSwap;
    public AudioClip clipTrue;//am thanh dung o trong game

    public AudioSource actionSound;
    public AudioSource levelSound;
    public AudioSource itemSound;
}
