// Stand-in for the NGUI widgets, a renderer that is not rebuilt here: each keeps what it would show,
// and nothing is drawn.
using UnityEngine;

public class UILabel : MonoBehaviour
{
    public string text;
}

public class UISlider : MonoBehaviour
{
    public float value;
}

public class UI2DSprite : MonoBehaviour
{
    public Sprite sprite2D;
}

// Keeps the tween's state only: nothing animates, so playing forward lands at the end.
public class TweenScale : MonoBehaviour
{
    public float tweenFactor;

    public void PlayForward()
    {
        tweenFactor = 1;
    }

    public void ResetToBeginning()
    {
        tweenFactor = 0;
    }
}
