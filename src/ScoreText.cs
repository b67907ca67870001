/*
 * Floating label that shows a score or item name, rises and fades, then hides itself after
 * timeLife seconds.
 */
using UnityEngine;

public class ScoreText : MonoBehaviour
{
    public TweenAlpha tweenAl;
    public TweenScale tweenScale;
    public UISprite spriteItem;
    public float timeLife=3f;
    UILabel lblText;
    float curTime;
    Vector3 startLocation;
	// Use this for initialization
	void Start ()
	{
	    lblText = this.gameObject.GetComponent<UILabel>();
        this.gameObject.SetActive(false);
        // The tween lengths match timeLife, so the fade and scale end when the label hides.
        tweenAl.duration = timeLife;
        tweenScale.duration = timeLife;
        startLocation = this.transform.localPosition;
	}

    public void ShowEffect(string score, Vector3 pos,string stname="")
    {
        // A zero vector means no position was given, so the label goes back to where it stood at
        // Start.
        if (pos.magnitude > 0)
        {
            this.transform.localPosition = pos;
        }
        else
        {
            this.transform.localPosition = startLocation;
        }
        lblText.text = score;
        // A positive curTime makes Update move and time the label; starting just above zero
        // switches that on.
        curTime = 0.01f;
        this.gameObject.SetActive(true);
        tweenAl.ResetToBeginning();
        tweenAl.PlayForward();

        tweenScale.ResetToBeginning();
        tweenScale.PlayForward();
        if (spriteItem)
        {
            spriteItem.spriteName = stname;
        }
    }

    private void ShowSprite()
    {

    }

	// Update is called once per frame
	void Update () {
	    if (curTime > 0)
	    {
	        curTime += Time.deltaTime;
            this.transform.localPosition += new Vector3(0, 1, 0);
         
	    }
	    if (curTime > timeLife)
	    {
	        curTime = 0;
	        this.gameObject.SetActive(false);
	    }
	}
}
