// Stand-in for NGUI (the UI library is not here): widgets, atlas, font, panel, root and camera. Nothing is drawn;
// each widget keeps what is set on it.
using System.Collections.Generic;
using UnityEngine;

public class UIWidget : MonoBehaviour
{
    public Color color = Color.white;
    public Texture mainTexture;

    /// <summary>Snaps the widget to whole pixels; nothing is drawn here, so there are no pixels to snap to.</summary>
    public virtual void MakePixelPerfect() { }

    /// <summary>Tells the widget its parent changed; a widget here belongs to no draw list to move between.</summary>
    public void ParentHasChanged() { }
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
    public UIFont font;
    // The label's printed width and height.
    public float lineWidth, lineHeight;
}

public class UISprite : UIWidget
{
    public enum Type { Simple }
    public enum FillDirection { Radial360 }

    public string spriteName;
    public Type type = Type.Simple;
    public float fillAmount = 1f;
    public UIAtlas atlas;
    public FillDirection fillDirection = FillDirection.Radial360;
    public bool invert;
}

public class UISlicedSprite : UISprite { }

public class UITexture : UIWidget { }

public class UIAtlas : MonoBehaviour
{
    public class Sprite
    {
        public string name;
    }

    public List<Sprite> spriteList = new List<Sprite>();
}

public class UIFont : MonoBehaviour { }

public class UIPanel : MonoBehaviour
{
    public float alpha = 1f;
    public Vector4 baseClipRegion;

    /// <summary>Rebuilds the panel's draw calls; nothing is drawn here.</summary>
    public void Refresh() { }
}

public class UIRoot : MonoBehaviour
{
    static readonly List<UIRoot> mRoots = new List<UIRoot>();

    void Awake() { mRoots.Add(this); }
    void OnDestroy() { mRoots.Remove(this); }

    /// <summary>Sends the message to every object under every root.</summary>
    public static void Broadcast(string funcName)
    {
        foreach (UIRoot root in mRoots.ToArray())
            if (root != null) root.gameObject.BroadcastMessage(funcName, null, SendMessageOptions.DontRequireReceiver);
    }
}

public class UICamera : MonoBehaviour
{
    /// <summary>The camera of the last event handled: the UI camera that looks at the input each frame.</summary>
    public static Camera currentCamera;

    void Update() { currentCamera = GetComponent<Camera>(); }
}
