/*
 * Runs the start menu. It reads and writes progress and settings in PlayerPrefs, opens the help
 * and high-score windows, and loads the next scene to play. Sound state is kept in the LockSound
 * key, where 1 means on and 0 off. BtnClickSound flips that value, and TurnOnOffSound applies it
 * to the audio sources and the lock icon.
 */
using UnityEngine;
using GoogleMobileAds.Api;
[System.Serializable]
public class HightScore
{
	public GameObject highScoreWindow;	
	public UILabel lblLatestLevel;
	public UILabel lblLatestScore;	
	public UILabel lblBestLevel;
	public UILabel lblBestScore;
}

public class StartMenuManagerStar : MonoBehaviour {
	public GameObject btnContinue;
	public GameObject SoundLock;
	public GameObject gameWindow;
	public GameObject helpWindow;
	public HightScore highScore;
	
	// Use this for initialization
	void Start () 
	{
		// Continue is offered only when a previous run saved a passed level.
		if (PlayerPrefs.HasKey("PassLevel"))
		{
			btnContinue.SetActive(true);
		}
		else
		{
			btnContinue.SetActive(false);
		}

		// On first launch, sound defaults to on.
		if (!PlayerPrefs.HasKey("LockSound"))
		{
			PlayerPrefs.SetInt("LockSound", 1);
		}
		TurnOnOffSound();//tat hoac bat amw thanh
		GoogleMobileAdsScript.ShowBanner();
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (Input.GetKeyUp (KeyCode.Escape))
			BtnClickExit ();
	}

	public void BtnClickPlay(GameObject typeObj )
	{
		// The pressed button's object name carries the mode, so it must be an integer or Parse
		// throws; 0 stays 0 and any other number becomes 1.
		int modeTemp = int.Parse(typeObj.name);
		if (modeTemp == 0)
		{
			PlayerPrefs.SetInt("Mode",0);
		}
		else
		{
			PlayerPrefs.SetInt("Mode",1);
		}
	
		// Removes the previous run's saved keys so they no longer exist when the next scene loads.
		DeleteKeyLatest();
		Application.LoadLevel(Application.loadedLevel + 1);
	}
	//click continue game
	public void BtnClickContinue()
	{
		Application.LoadLevel(Application.loadedLevel + 1);
	}

	public void BtnClickHelp()
	{		
		gameWindow.SetActive(false);
		helpWindow.SetActive(true);
	}
	public void BtnClickHighScore()
	{
		gameWindow.SetActive(false);
		highScore.highScoreWindow.SetActive(true);
		// Missing keys read as 0, so a fresh install shows Level:0 and Score:0.
		highScore.lblLatestLevel.text = "Level:" + PlayerPrefs.GetInt("PassLevel");
		highScore.lblLatestScore.text = "Score:" + PlayerPrefs.GetInt("Score");
		
		highScore.lblBestLevel.text = "Level:" + PlayerPrefs.GetInt("BestPassLevel");		
		highScore.lblBestScore.text = "Score:" + PlayerPrefs.GetInt("BestScore");
	}
	public void BtnCloseHelp()
	{
		gameWindow.SetActive(true);
		helpWindow.SetActive(false);
		highScore.highScoreWindow.SetActive(false);
	}
 
	//click exit game
	public void BtnClickExit()
	{
        // The video plays to its close before the app quits; with none loaded it quits at once.
        RewardBasedVideoAd.Instance.OnAdClosed += (sender, args) => Application.Quit();
        if (!RewardAds.instance.ShowRewardVideo())
            Application.Quit();
	}
	//click on sound on/off
	public void BtnClickSound()
	{
		int status = PlayerPrefs.GetInt("LockSound");
		if (status == 1)
		{
			status = 0;
			SoundLock.SetActive(true);
		}
		else
		{
			status = 1;
			SoundLock.SetActive(false);
		}
		PlayerPrefs.SetInt("LockSound",status);
		TurnOnOffSound();
	}

	void DeleteKeyLatest()
	{
		PlayerPrefs.DeleteKey("PassLevel");
		PlayerPrefs.DeleteKey("Score");
		PlayerPrefs.DeleteKey("Search");
		PlayerPrefs.DeleteKey("Swap");
		PlayerPrefs.DeleteKey("DataMap");
		PlayerPrefs.DeleteKey("CurTimeLevel");
	}

	void TurnOnOffSound()
	{
		int status = PlayerPrefs.GetInt("LockSound");
		if (status == 1)
		{
			TurnOnOrOffAudioSource(1);
			SoundLock.SetActive(false);
		}
		else
		{
			TurnOnOrOffAudioSource(0);
			SoundLock.SetActive(true);
		}
	}
	
	private void TurnOnOrOffAudioSource(int volum)
	{
		// Collects the AudioSource components on this object and its active children; disabling
		// them silences the menu's sounds.
		AudioSource [] Sounds = this.gameObject.GetComponentsInChildren<AudioSource>();
		for (int i = 0; i < Sounds.Length; i++ )
		{
			if (volum == 1)
				Sounds[i].enabled = true;
			else Sounds[i].enabled = false;
		}
	}
}
