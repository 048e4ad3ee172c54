// Stand-in for NGUI (the UI library is not here): buttons, button messages, checkbox, slider, input, popup list,
// joystick, grid and draggable panel. They answer the messages NGUI's input sends (OnClick, OnPress ...).
using System.Collections.Generic;
using UnityEngine;

public class UIButton : MonoBehaviour
{
    /// <summary>The disabled color (the only spelling the code calls).</summary>
    public Color disabledColor = new Color(0.5f, 0.5f, 0.5f, 1f);
    bool mEnabled = true, mStarted;
    Color mDefaultColor;

    /// <summary>Is the button held down (the game's own member).</summary>
    public bool isPressed { get; private set; }

    /// <summary>Is the button enabled; a change fades the widget to its own or the disabled color.</summary>
    public bool isEnabled
    {
        get { return mEnabled; }
        set { if (mEnabled != value) { mEnabled = value; UpdateColor(value, false); } }
    }

    void OnPress(bool isPressed) { this.isPressed = isPressed; }

    public void UpdateColor(bool shouldBeEnabled, bool immediate)
    {
        UIWidget w = GetComponent<UIWidget>();
        if (w == null) return;
        if (!mStarted) { mStarted = true; mDefaultColor = w.color; }
        TweenColor.Begin(gameObject, immediate ? 0f : 0.15f, shouldBeEnabled ? mDefaultColor : disabledColor);
    }
}

public class UIButtonMessage : MonoBehaviour
{
    public enum Trigger { OnClick, OnLongPress }

    public GameObject target;
    public string functionName;
    public Trigger trigger = Trigger.OnClick;
    /// <summary>What the game stores on the button for its handler to read back.</summary>
    public object data;

    void OnClick() { if (enabled && trigger == Trigger.OnClick) Send(); }
    void OnLongPress() { if (enabled && trigger == Trigger.OnLongPress) Send(); }

    /// <summary>Calls functionName on the target with this button's GameObject.</summary>
    void Send()
    {
        if (string.IsNullOrEmpty(functionName)) return;
        if (target == null) target = gameObject;
        target.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}

public class UICheckbox : MonoBehaviour
{
    public UIWidget checkSprite;
    /// <summary>How long the check mark takes to fade in or out (the game's own member).</summary>
    public float checkSpriteTweenTime = 0.2f;
    bool mChecked = true;

    /// <summary>A change fades the check mark and sends OnActivate(state) to this object.</summary>
    public bool isChecked
    {
        get { return mChecked; }
        set
        {
            if (mChecked == value) return;
            mChecked = value;
            if (checkSprite != null)
            {
                Color c = checkSprite.color;
                c.a = value ? 1f : 0f;
                TweenColor.Begin(checkSprite.gameObject, checkSpriteTweenTime, c);
            }
            gameObject.SendMessage("OnActivate", value, SendMessageOptions.DontRequireReceiver);
        }
    }

    void OnClick() { if (enabled) isChecked = !isChecked; }
}

public class UISlider : MonoBehaviour
{
    float mValue = 1f;

    /// <summary>The slider's value, kept within 0..1.</summary>
    public float sliderValue { get { return mValue; } set { mValue = value < 0f ? 0f : value > 1f ? 1f : value; } }
}

public class UIInput : MonoBehaviour
{
    public UILabel label;
    string mValue = string.Empty;

    /// <summary>The typed text; the label shows it.</summary>
    public string value
    {
        get { return mValue; }
        set { mValue = value; if (label != null) label.text = value; }
    }

    // A line typed on the label (its own child label when none is set) is submitted as NGUI's Enter does: OnSubmit
    // with the line to the input's object.
    void Update()
    {
        if (label == null) label = gameObject.GetComponentInChildren<UILabel>();
        if (label == null || label.text == mValue) return;
        mValue = label.text;
        gameObject.SendMessage("OnSubmit", mValue, SendMessageOptions.DontRequireReceiver);
    }
}

public class UIPopupList : MonoBehaviour
{
    public List<string> items = new List<string>();
    /// <summary>The chosen item.</summary>
    public string value;
}

/// <summary>The game's own joystick widget: where the stick stands and how many taps it had.</summary>
public class UIJoystick : MonoBehaviour
{
    public Vector2 position;
    public int tapCount;
}

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f, cellHeight = 200f;
    /// <summary>Set to lay the active children out in a row, cellWidth apart, on the next frame.</summary>
    public bool repositionNow;

    void Update()
    {
        if (!repositionNow) return;
        repositionNow = false;
        int i = 0;
        foreach (Transform t in GetComponentsInChildren<Transform>(true))
        {
            if (t.parent != transform || !t.gameObject.activeSelf) continue;
            float z = t.localPosition.z;
            t.localPosition = new Vector3(cellWidth * i, 0f, z);
            ++i;
        }
    }
}

public class UIDraggablePanel : MonoBehaviour
{
    /// <summary>Where the panel has been dragged to (the game's own member).</summary>
    public Vector3 lastPosition { get { return transform.localPosition; } }

    /// <summary>Moves the panel to the position and its clip region the opposite way, so the content scrolls.</summary>
    public void MoveAbsoluteUser(Vector3 pos) { Move(transform, pos); }

    internal static void Move(Transform t, Vector3 pos)
    {
        Vector3 before = t.localPosition;
        t.localPosition = pos;
        UIPanel panel = t.GetComponent<UIPanel>();
        if (panel == null) return;
        Vector4 clip = panel.baseClipRegion;
        clip.x -= pos.x - before.x;
        clip.y -= pos.y - before.y;
        panel.baseClipRegion = clip;
    }

    /// <summary>Springs the content back inside the clip region; widgets have no size here, so it always is.</summary>
    public void RestrictWithinBounds(string name, bool instant, bool horizontal) { }
}
