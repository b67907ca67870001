// Stand-in for the NGUI kit's widgets (UIWidget, UISprite, UILabel, UISlider) and its button
// message: only the members the game's scripts and the console host call. There is no atlas or
// renderer here; a sprite is only its name.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public int width = 100;
    public int height = 100;
    public float alpha = 1f;

    /// Without an atlas there is no pixel size to take, so the size stays.
    public void MakePixelPerfect() { }

    public void CalculateBounds() { }
}

public class UISprite : UIWidget
{
    public string spriteName;
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
}

public class UISlider : MonoBehaviour
{
    public float value;
}

/// A button: when clicked it sends functionName to target, with the button's own object as the
/// value, so a handler such as BtnClickPlay(GameObject) can read the button's name.
public class UIButtonMessage : MonoBehaviour
{
    public GameObject target;
    public string functionName;

    void OnClick()
    {
        target.SendMessage(functionName, gameObject);
    }
}
