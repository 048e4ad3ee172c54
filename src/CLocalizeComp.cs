using System;
using UnityEngine;

/// <summary>
/// Sets a label's text or a sprite's name from a localization key, and binds again when the
/// language changes.
/// </summary>
public class CLocalizeComp : MonoBehaviour
{
    public string m_strKey; //Key String
    public bool m_bForceEnglish; //번역을 강제적용안함.(영문일때고정)
    public bool m_bFixedFont; //폰트고정
    private bool m_bStart;
    private string m_strLanguage; //현재 언어(언어가 변경되면 다시 바인딩)

    void Start()
    {
        m_bStart = true;
        Localize();
    }

    void OnLocalize()
    {
        // Skips the work when the widget is already bound to the current language.
        if (!string.Equals(m_strLanguage, CLocalization.language))
        {
            Localize();
        }
    }

	void OnEnable()
	{
        // OnEnable runs before Start on the first enable. Only later enables localize from here.
        if (m_bStart == true)
        {
            Localize();
        }
    }

    public void Localize() //Key님 언어번역
    {
        // An empty key or a missing translation leaves the widget and the stored language
        // unchanged, so the next OnLocalize tries again.
        string value = (!string.IsNullOrEmpty(m_strKey)) ? CLocalization.Get(m_strKey, m_bForceEnglish) : null; //번역한값
        
        if (value != null)
        {
            UIWidget widget = GetComponent<UIWidget>();
            UILabel lbl = widget as UILabel; //이컴포넌트에 level로서 매달려 있다면. //인식은 UIWidget이고 실체는 UILabel이지만.. {다이나믹 캐스팅}을 사용해야 레벨로서 매달려있을때는 nul을 반환한다.//slove; as연산자를 이용해야 한다 {다이나믹 캐스팅}
            UISprite sprite = widget as UISprite; //이컴포넌트에 level로서 매달려 있다면.

            if (lbl != null) //Widget은 UIWidget을 상속받고 그 파생으로서 UILabel이 있는것이다.
            {
                //UILabel 특수성
                UIInput input = NGUITools.FindInParents<UIInput>(lbl.gameObject);

                // If this label is used for input, then the label's value must be set first as in insures that the caret is positioned correctly afterwards
                if (input != null && input.label == lbl)
                {
                    input.value = value;
                }
                else
                {
                    lbl.text = value;
                }

                if( m_bFixedFont == false )
                    CLocalization.ResetFont(lbl, m_bForceEnglish);
            }
            else if (sprite != null)
            {
                sprite.spriteName = value;

                // Resizes the sprite to the pixel size of the new sprite.
                sprite.MakePixelPerfect();
            }
            
            m_strLanguage = CLocalization.language;
        }
    }
}
