// Stand-in for the NGUI kit's tweens (UITweener, TweenAlpha, TweenScale): a factor that runs from 0
// to 1 over duration seconds of game time once played forward.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    float factor;
    bool playing;

    public void ResetToBeginning()
    {
        factor = 0f;
        Apply(0f);
    }

    public void PlayForward() { playing = true; }

    public void Update()
    {
        if (!playing) return;
        factor = duration > 0f ? System.Math.Min(1f, factor + Time.deltaTime / duration) : 1f;
        Apply(factor);
        if (factor >= 1f) playing = false;
    }

    protected abstract void Apply(float f);
}

public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    protected override void Apply(float f)
    {
        UIWidget w = GetComponent<UIWidget>();
        if (w != null) w.alpha = from + (to - from) * f;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = new Vector3(1, 1, 1);
    public Vector3 to = new Vector3(1, 1, 1);

    protected override void Apply(float f)
    {
        transform.localScale = from + (to - from) * f;
    }
}
