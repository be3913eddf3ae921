// Stand-in for NGUI (global namespace, as NGUI has it): the widgets, the event listener and the
// tweeners that the project's forms call. Widgets hold their values; the host prints them.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = new Color(1, 1, 1, 1);
    public int width = 100;
    public int height = 100;

    public float alpha
    {
        get { return color.a; }
        set { color.a = value; }
    }
}

public class UILabel : UIWidget
{
    public enum Effect { None, Shadow, Outline }

    public string text = string.Empty;
    public bool applyGradient;
    public Color gradientTop;
    public Color gradientBottom;
    public Effect effectStyle;
    public Color effectColor;
}

public class UISprite : UIWidget
{
    public string spriteName = string.Empty;
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);
    public delegate void BoolDelegate(GameObject go, bool state);

    public VoidDelegate onClick;
    public BoolDelegate onHover;
    public BoolDelegate onPress;

    public static UIEventListener Get(GameObject go)
    {
        return go.GetComponent<UIEventListener>();
    }
}

public class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }

    public Style style;
    public float duration = 1f;

    public void PlayForward()
    {
        enabled = true;
    }
}

public class TweenAlpha : UITweener
{
}

public class TweenTransform : UITweener
{
    /// <summary>Moves go to the place of to over duration (0: at once).</summary>
    public static TweenTransform Begin(GameObject go, float duration, Transform to)
    {
        DG.Tweening.DOTween.Move(go.transform, to.position, duration, true);
        return go.GetComponent<TweenTransform>();
    }
}

public class TweenPosition : UITweener
{
    /// <summary>Moves go to the local position pos over duration.</summary>
    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        DG.Tweening.DOTween.Move(go.transform, pos, duration, false);
        return go.GetComponent<TweenPosition>();
    }
}
