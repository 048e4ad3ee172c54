/*
 * Loads a key-to-text table for the chosen language from a text asset and serves lookups from it,
 * falling back to the English asset when the named one is missing. Initialize picks the language
 * from the saved option or the system language, finds the two UI fonts by name once, and preloads
 * an English table. Get returns the English entry only for Korean with bForceEnglish set and
 * otherwise uses the current table, returning null for unknown keys. ResetFont switches a label
 * between the two fonts and scales it so repeated switching keeps its size. Load broadcasts
 * OnLocalize so live UI can refresh its text.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CLocalization : MonoBehaviour
{
	/// <summary>
	/// Table for the current language; Load rebuilds it on every call, and Get reads it for all
	/// lookups that are not forced to English.
	/// </summary>
	private static Dictionary<string, string> mLanguage;
    /// <summary>
    /// Second English table kept apart from mLanguage, so forced-English lookups still work while
    /// Korean is the current language.
    /// </summary>
    private static Dictionary<string, string> mEnglish;
	/// <summary>
	/// The asset currently in use; its name is what language reports, so after a fallback it is
	/// English rather than the name requested.
	/// </summary>
	private static TextAsset mAsset;

    public static UIFont m_pUINotoSansFont;
    public static UIFont m_pUISAFBFont;

	/// <summary>
	/// Returns an empty string until some Load call has found an asset.
	/// </summary>
	public static string language
	{
		get
		{
			if (mAsset == null)
            {
				return "";
            }
            else
            {
				return mAsset.name;
            }
		}
	}
	public static string CurrentLanguage { get { return language; } }

    public static void Initialize()
    {
        COptionControl optionControl = (COptionControl)CSingleton<CClient>.instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
        // An empty saved language means no choice has been stored, so the system language is used
        // instead.
        if (optionControl.m_strLanguage == string.Empty)
        {
            // SystemLanguage.ToString gives the enum name, for example Korean or English, which
            // becomes part of the asset path under Localization/.
            Load(Application.systemLanguage.ToString());
        }
        else
        {
            Load(optionControl.m_strLanguage);
        }

        // The font search runs only while the NotoSans font is unset; once it is found, later
        // Initialize calls skip the scan.
        if (m_pUINotoSansFont == null)
        {
            // FindObjectsOfTypeAll also returns loaded assets that are not in a scene, so fonts
            // are found even if no label uses them yet.
            UIFont[] uiFontList = Resources.FindObjectsOfTypeAll(typeof(UIFont)) as UIFont[];
            for (int i = 0, imax = uiFontList.Length; i < imax; ++i)
            {
                UIFont uiFont = uiFontList[i];
                if (uiFont.name == "SAF_B")
                {
                    m_pUISAFBFont = uiFont;
                }

                if (uiFont.name == "NotoSans_Font")
                {
                    m_pUINotoSansFont = uiFont;
                }
            }
        }

        // 영문화를 위해 미리 영문번역을 준비한다.
        if (mEnglish != null)
        {
            mEnglish.Clear();
            mEnglish = null;
        }
        
        // Loaded on each Initialize call, separate from whatever Load chose, so mEnglish is ready
        // for Get with bForceEnglish.
        UnityEngine.Object englishAsset = ResourceSwitcher.Load("Localization/" + "English", typeof(TextAsset));
        if (englishAsset != null)
        {
            ByteReader reader = new ByteReader((englishAsset as TextAsset));
            if (reader != null)
            {
                mEnglish = reader.ReadDictionary();
            }
        }
    }

	/// <summary>
	/// Load the specified asset and use its values for the localization.
	/// </summary>

	public static void Load (string Language)
    {
        // Replaces mAsset before anything else, so the asset is reloaded even when the same
        // language is requested again.
        mAsset = ResourceSwitcher.Load("Localization/" + Language, typeof(TextAsset)) as TextAsset;
		// The old table is cleared and dropped first, so on failure no stale entries from the
		// previous language remain.
		if (mLanguage != null)
		{
			mLanguage.Clear(); 
			mLanguage = null;
		}

        // A missing language asset falls back to English; for example, requesting French with no
        // Localization/French asset loads English.
        if (mAsset == null)
        {
            mAsset = ResourceSwitcher.Load("Localization/" + "English", typeof(TextAsset)) as TextAsset;
        }

        if (mAsset != null)
		{
			ByteReader reader = new ByteReader(mAsset);
			if (reader != null)
            {
				mLanguage = reader.ReadDictionary();
            }
			// Sent only when an asset was found, so UI objects get OnLocalize only after mLanguage
			// has been rebuilt.
			UIRoot.Broadcast("OnLocalize");
		}
	}

    /// <summary>
    /// The font is chosen by the current language, not by what the label shows, and it changes only
    /// when the label's font differs from the target.
    /// </summary>
    public static void ResetFont(UILabel label, bool bForceEnglish)
    {
        if (language == "Korean" && bForceEnglish == false)
        {
            // Comparing names before assigning stops the scale change from being applied twice to
            // a label that already uses this font.
            if (label.font.name != m_pUINotoSansFont.name)
            {
                label.font = m_pUINotoSansFont;

                Vector3 v3ChangeScale = label.transform.localScale;
                // NotoSans labels are shrunk to 85 percent; switching back multiplies by 1/0.85,
                // so a label at scale 1 goes to 0.85 and returns to 1.
                v3ChangeScale.x = v3ChangeScale.x * 0.85f;
                v3ChangeScale.y = v3ChangeScale.y * 0.85f;
                label.transform.localScale = v3ChangeScale;
            }
        }
        else
        {
            if (label.font.name != m_pUISAFBFont.name)
            {
                label.font = m_pUISAFBFont;
                        
                Vector3 v3ChangeScale = label.transform.localScale;
                v3ChangeScale.x = v3ChangeScale.x * (1 / 0.85f);
                v3ChangeScale.y = v3ChangeScale.y * (1 / 0.85f);
                label.transform.localScale = v3ChangeScale;
            }
        }
    }

	/// <summary>
	/// Localize the specified value.
	/// </summary>

	static public string Localize (string key)
    {
		// Always passes bForceEnglish false, so this returns the current-language entry.
		return Get(key);
	}

	/// <summary>
	/// Get the value of the specified key. If the key is missing, null is returned.
	/// </summary>

    static public string Get(string key, bool bForceEnglish = false)
    {
        string ret;

        // bForceEnglish only matters when the current language is Korean; for any other language
        // the current table answers even if it is set.
        if (language == "Korean" && bForceEnglish == true)
        {
            return (mEnglish.TryGetValue(key, out ret)) ? ret : null;
        }
        else
        {
            // TryGetValue leaves ret null for an unknown key, so a missing entry yields null
            // rather than an exception.
            return (mLanguage.TryGetValue(key, out ret)) ? ret : null;
        }
    }
}
