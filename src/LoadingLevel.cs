using UnityEngine;
using System.Collections;

/// <summary>
/// A timed loading bar. With the default 3 s, the value is curTime / 3 and reaches 1 once curTime
/// passes 3.
/// </summary>
public class LoadingLevel : MonoBehaviour {
	public UISlider progressBar;
	private float curTime;
	private bool isShowFullAds=false;
	
	public float totalTimeLoading = 3f;//thoi gian load

	public bool isLoadingStart= true;//co la loading canh bat dau
	
	// Use this for initialization
	void Start () 
	{
		CallRestartStart();
	}
	public void CallRestartStart()
	{
		curTime = 0;
		progressBar.value = 0;
		isShowFullAds = false;

		// The start loading screen shows a banner. In-game loading requests an interstitial so it
		// can be shown when the bar fills.
		if (!isLoadingStart) //neu khong truyen vao thi cu ve cai ban showfullRequest lai
			GoogleMobileAdsScript.RequestInterstitial();
		else
			GoogleMobileAdsScript.CreateBanner();//neu ma thang nay ta hien len de banner khi ma no chua 
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (curTime > totalTimeLoading)
		{
			progressBar.value = 1f;
			if (!isLoadingStart)
			{
				if (!isShowFullAds)
				{
					StartCoroutine(DelayShowAds());
				}//hien thi khi quaang cao 
			}
			else
			{
				Application.LoadLevel (Application.loadedLevel + 1);
			}
		}
		else
		{
			curTime += Time.deltaTime;
			progressBar.value = curTime / totalTimeLoading;
		}
	}

	IEnumerator DelayShowAds()
	{
		// This is set before the yield so that Update does not start a second coroutine during the
		// wait.
		isShowFullAds = true;
		
		GoogleMobileAdsScript.HideBanner();//an di banner
		GoogleMobileAdsScript.ShowInterstitial();//danh cho cai show ads
		
		yield return new WaitForSeconds(0.02f);
		GamePlayOnet.instance.CreateNewLevel();
		// Deactivating stops Update. CallRestartStart resets the bar and the flag when the screen
		// is reused.
		this.gameObject.SetActive(false);
	}
}
