// Stand-in for the EZ GUI / SpriteManager 2 component types the screens name next to NGUI's: the
// class tree the type checks in CUI rely on, and the values the CUI helpers set and read.
using UnityEngine;

/// <summary>
/// Each setter here only stores its value and each getter returns it, so nothing is drawn or
/// rebuilt. The 3D buttons and the list, scroll, screen and panel types that derive straight from
/// MonoBehaviour carry no members.
/// </summary>
public class SpriteRoot : MonoBehaviour
{
    public Color color;
    public Vector3 v3OriginalPosition;

    public Color Color { get { return color; } }

    public void SetColor(Color c) { color = c; }
}

public class AutoSpriteControlBase : SpriteRoot
{
    public object Data;
}

public class Sprite : SpriteRoot
{
    public float width, height;
    private Texture2D m_texture;

    public Texture2D GetTexture() { return m_texture; }
    public void SetTexture(Texture2D texture) { m_texture = texture; }
}

public class PackedSprite : SpriteRoot { }
public class SimpleSprite : SpriteRoot { }

public class SpriteText : MonoBehaviour
{
    public enum Anchor_Pos { }

    public Color color;
    public Vector3 v3OriginalPosition;
    public bool multiline;
    public Anchor_Pos anchor;

    public string Text { get; set; }
    public Color Color { get { return color; } }
    // Each character of the stand-in font is one unit wide.
    public float TotalWidth { get { return Text == null ? 0f : Text.Length; } }

    public void SetColor(Color c) { color = c; }
    public void SetAnchor(Anchor_Pos a) { anchor = a; }
}

public class EZUIButton : AutoSpriteControlBase
{
    public string Text { get; set; }
}

public class UIActionBtn : EZUIButton { }
public class UIBtnChangePanel : EZUIButton { }
public class UIBtnLoadScene : EZUIButton { }
public class UIBtnWWW : EZUIButton { }
public class UIListButton : EZUIButton { }
public class UIListItem : EZUIButton { }
public class UIScrollKnob : EZUIButton { }
public class UIRadioBtn : AutoSpriteControlBase { }
public class EZUIPanelTab : UIRadioBtn { }
public class UIStateToggleBtn : AutoSpriteControlBase { }
public class UITextField : AutoSpriteControlBase { }

public class EZUISlider : AutoSpriteControlBase
{
    public float Value;
}

public class UIProgressBar : AutoSpriteControlBase
{
    public float Value, width;
}

public class EZUIButton3D : MonoBehaviour { }
public class UIRadioBtn3D : MonoBehaviour { }
public class UIStateToggleBtn3D : MonoBehaviour { }
public class UIListItemContainer : MonoBehaviour { }
public class UIScrollList : MonoBehaviour { }
public class UIVirtualScreen : MonoBehaviour { }
public class UIInteractivePanel : MonoBehaviour { }
public class UIBistateInteractivePanel : MonoBehaviour { }
public class EZUIPanel : MonoBehaviour { }
