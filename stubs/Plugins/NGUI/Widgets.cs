// Stand-in for NGUI's widgets and UI components (UIWidget, UILabel, UISprite, UISlicedSprite, UITexture,
// UITextList, UISlider, UIDraggablePanel, UIAnchor, UIPanel, UIAtlas, UIButton, UIButtonMessage).
// They hold their values; nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }
    public Color color = Color.white;
    public Pivot pivot = Pivot.Center;
    public int depth;
    public float alpha { get { return color.a; } set { color.a = value; } }
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UISprite : UIWidget
{
    public UIAtlas atlas;
    public string spriteName;
}

public class UISlicedSprite : UISprite { }

public class UITexture : UIWidget
{
    public Material material;
}

public class UIAtlas : MonoBehaviour
{
    public List<string> spriteList = new List<string>();
}

public class UIPanel : MonoBehaviour { }

public class UIAnchor : MonoBehaviour
{
    public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }
    public Side side = Side.Center;
    public Vector2 relativeOffset;
}

// Keeps the lines added and shows the newest maxEntries of them in textLabel.
public class UITextList : MonoBehaviour
{
    public UILabel textLabel;
    public int maxEntries = 50;
    public List<string> lines = new List<string>();

    public void Add(string text)
    {
        lines.Add(text);
        if (lines.Count > maxEntries) lines.RemoveAt(0);
        if (textLabel != null) textLabel.text = string.Join("\n", lines);
    }
}

public class UISlider : MonoBehaviour
{
    public float sliderValue;
}

// Nothing drags here; ResetPosition puts the panel back where it started.
public class UIDraggablePanel : MonoBehaviour
{
    Vector3 start;
    bool started;

    void Awake() { start = transform.localPosition; started = true; }

    public void ResetPosition() { if (started) transform.localPosition = start; }
}

// Colours its target's widget: defaultColor when enabled, disabledColor when not.
public class UIButton : MonoBehaviour
{
    public GameObject tweenTarget;
    public Color defaultColor = Color.white;
    public Color disabledColor = Color.gray;

    public void UpdateColor(bool shouldBeEnabled, bool immediate)
    {
        UIWidget w = (tweenTarget != null ? tweenTarget : gameObject).GetComponentInChildren<UIWidget>();
        if (w != null) w.color = shouldBeEnabled ? defaultColor : disabledColor;
    }
}

// A click sends functionName (with this object as the value) to target, or to this object when target is null.
public class UIButtonMessage : MonoBehaviour
{
    public GameObject target;
    public string functionName;

    void OnClick()
    {
        if (string.IsNullOrEmpty(functionName)) return;
        (target != null ? target : gameObject).SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}
