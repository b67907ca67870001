using UnityEngine;
using System.Collections;

/// <summary>
/// One fruit tile. It handles its selected highlight, its removal effect and a short blink, and pos
/// keeps the grid place given through SetPos.
/// </summary>
public class ItemScript : MonoBehaviour
{

    public GameObject selectedObj;//hien trang thai dang chon
	public GameObject effectPrefab;//hien hieu ung khi chon dung
	public TweenAlpha tAlpha;//tieu bien lam nhay qua
    public TweenScale tScale;//tieu bien phong to qua
	
    private Vector2 pos;

   	private bool isBlink = false;
	private float timeBlink;
	private const float TIMEBLINKMAX = 0.3f;
	private int countBlink = 0;
	public UISprite sprite;//hien thi cai hinh anh cua qua anh trong inpha 

	/// <summary>
	/// Set on press and cleared on release, which comes whether or not a click follows (a drag off
	/// the tile ends with no click). A repeated press before the release therefore reports this
	/// tile to GamePlayOnet once, not twice.
	/// </summary>
	private bool isPressed;//click 2 lan se bi loi , chi truyen 1 lan thi dung o ham OnPress

	// Use this for initialization
	void Start ()
	{
		sprite = this.gameObject.GetComponent<UISprite>();
	}
	public void SetPos(Vector2 p)
	{
		pos = p;
	}
	public Vector2 GetPos()
	{
		return pos;
	}
	
	void OnPress(bool isDown)
	{
        if (isPressed == isDown) return;
        isPressed = isDown;
        if (!isDown) return;
		ToggleSelected (true);
		GamePlayOnet.instance.SelectOneItem (this.gameObject);
	}
	
	void OnClick()
	{
        isPressed = false;
	}


	public void ToggleSelected(bool isShowSelected)
	{
		selectedObj.SetActive (isShowSelected);
	}

    public void DestroyMe()//Cam hieu ung va xoa no 
	{
		GameObject effectObj = (GameObject)GameObject.Instantiate (effectPrefab,this.transform.position,Quaternion.identity);
		// The parent is set before localPosition, so the offset below is measured in the tile's
		// parent space.
		effectObj.transform.parent = this.transform.parent;
		effectObj.transform.localPosition = this.transform.localPosition + new Vector3 (0, 0, -1);//xuat hien phia truoc 
		// The effect lives for 1 second. The tile itself goes at the end of this frame.
		Destroy (effectObj, 1);
		Destroy (this.gameObject);
	}
     
	public void ShowEffects()
	{
		tAlpha.enabled = true;
		tAlpha.ResetToBeginning();
		tAlpha.PlayForward();
		
		tScale.enabled = true;
		tScale.ResetToBeginning();
		tScale.PlayForward();
		StartCoroutine(TurnOffEffects());
	}

	private IEnumerator TurnOffEffects()
	{
		yield return new WaitForSeconds(2f);
		tAlpha.enabled = false;
		tScale.enabled = false;
	}

	/// <summary>
	/// Each blink cycle hides the sprite for 0.3 s, shows it until 0.6 s, then counts one. After 3
	/// cycles (about 1.8 s) it stops with the sprite visible.
	/// </summary>
	public void StartBlink()
	{
		isBlink = true;
		timeBlink = 0;
		countBlink = 0;
	}

	void Update()
	{
		if (isBlink)
		{
			timeBlink += Time.deltaTime;

			if (timeBlink < TIMEBLINKMAX)
			{
				sprite.enabled = false;
			}
			else if (timeBlink >  2 * TIMEBLINKMAX)
			{
				timeBlink = 0;
				countBlink++;
			}
			else
			{
				sprite.enabled = true;
			}

			if (countBlink >= 3)
			{
				isBlink = false;
				timeBlink = 0;
				sprite.enabled = true;
				countBlink = 0;
			}
		}
	}
}
