// Stand-in for NGUI's tweens (UITweener, TweenPosition, TweenScale, TweenRotation, TweenColor, TweenFOV):
// each moves its value from `from` to `to` over `duration` seconds of game time, one step per Update.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Style { Once, Loop, PingPong }
    public Style style = Style.Once;
    public float duration = 1f;
    public GameObject eventReceiver;
    public string callWhenFinished;
    float factor;
    float direction = 1f;

    protected abstract void Sample(float f);

    void Update()
    {
        factor += direction * (duration > 0f ? Time.deltaTime / duration : 1f);
        if (style == Style.Loop && factor > 1f) factor -= Mathf.Floor(factor);
        else if (style == Style.PingPong && (factor > 1f || factor < 0f))
        {
            factor = Mathf.Clamp01(factor > 1f ? 2f - factor : -factor);
            direction = -direction;
        }
        else if (style == Style.Once && factor >= 1f)
        {
            Sample(1f);
            enabled = false;
            if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
                eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
            return;
        }
        Sample(factor);
    }

    // Adds or reuses the tween on go and restarts it; the caller then sets from and to and calls Play.
    protected static T Begin<T>(GameObject go, float duration) where T : UITweener, new()
    {
        T comp = go.GetComponent<T>();
        if (comp == null) comp = go.AddComponent<T>();
        comp.duration = duration;
        comp.factor = 0f;
        comp.direction = 1f;
        return comp;
    }

    // A tween of no duration lands on `to` at once.
    protected void Play()
    {
        enabled = duration > 0f;
        if (!enabled) Sample(1f);
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    protected override void Sample(float f) { transform.localPosition = Vector3.Lerp(from, to, f); }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition c = Begin<TweenPosition>(go, duration);
        c.from = go.transform.localPosition;
        c.to = pos;
        c.Play();
        return c;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one, to = Vector3.one;
    protected override void Sample(float f) { transform.localScale = Vector3.Lerp(from, to, f); }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale c = Begin<TweenScale>(go, duration);
        c.from = go.transform.localScale;
        c.to = scale;
        c.Play();
        return c;
    }
}

// from and to are Euler angles, as NGUI keeps them.
public class TweenRotation : UITweener
{
    public Vector3 from, to;
    protected override void Sample(float f) { transform.localRotation = Quaternion.Slerp(Quaternion.Euler(from), Quaternion.Euler(to), f); }

    public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
    {
        TweenRotation c = Begin<TweenRotation>(go, duration);
        c.from = go.transform.localRotation.eulerAngles;
        c.to = rot.eulerAngles;
        c.Play();
        return c;
    }
}

// Colours the first widget on this object or its children.
public class TweenColor : UITweener
{
    public Color from = Color.white, to = Color.white;
    protected override void Sample(float f)
    {
        UIWidget w = GetComponentInChildren<UIWidget>();
        if (w != null) w.color = Color.Lerp(from, to, f);
    }
}

public class TweenFOV : UITweener
{
    public float from = 60f, to = 60f;
    protected override void Sample(float f) { GetComponent<Camera>().fieldOfView = Mathf.Lerp(from, to, f); }

    public static TweenFOV Begin(GameObject go, float duration, float to)
    {
        TweenFOV c = Begin<TweenFOV>(go, duration);
        c.from = go.GetComponent<Camera>().fieldOfView;
        c.to = to;
        c.Play();
        return c;
    }
}
