using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// The save file (one file under Application.persistentDataPath: the options and the flags the
/// game keeps between runs), and the screen now showing with its scene load.
/// </summary>
public class CFileControl : CControl
{
	const string SAVE_FILE = "option.sav";

	// The screen now showing.
	public CUI _ui;
	public CUI CurrentUI { get { return _ui; } }
	public CUI NGUI { get { return _ui; } }
	public CUI m_cUIManager { get { return _ui; } }
	public CUI LobbyUI { get { return _ui; } }

	// The scene load waiting to be let in.
	public AsyncOperation _async;

	public bool m_bLoadComplete = false;
	// The next start shows the splash logo again.
	public bool m_bSplashLogoNext = false;

	public bool GetIsSplashLogoNext()
	{
		return m_bSplashLogoNext;
	}

	string SavePath { get { return Path.Combine(Application.persistentDataPath, SAVE_FILE); } }

	public void SaveFile()
	{
		COptionControl option = (COptionControl)m_cClient.Control(EControlID.CI_OPTION_CONTROL);
		List<string> lines = new List<string>();
		lines.Add("sound=" + (int)option.eSound);
		lines.Add("fx=" + (int)option.eFX);
		lines.Add("vibrate=" + (int)option.eVibrate);
		lines.Add("battleInvite=" + (int)option.m_eRevengebattleInvite);
		lines.Add("language=" + option.m_strLanguage);
		lines.Add("login=" + option.bLogin);
		lines.Add("googleSignin=" + option.bGoogleSignin);
		lines.Add("facebookLogin=" + option.bFacebookLogin);
		lines.Add("feverPopup=" + option.IsFeverPopup);
		lines.Add("splashLogoNext=" + m_bSplashLogoNext);
		lines.Add("agreedAgreement=" + CDefine.AgreedAgreementVersion);
		// The web events hidden for a day: "eventPopup.<id>=<yyMMdd>".
		foreach( KeyValuePair<string, string> hidden in CSingleton<CGlobalUI>.Instance.m_dicEventPopup )
			lines.Add("eventPopup." + hidden.Key + "=" + hidden.Value);
		// The new-item marks: "newItem.<key>=<server item id>".
		foreach( KeyValuePair<int, string> mark in CSingleton<CGlobalUI>.Instance.m_dicNewItem )
			lines.Add("newItem." + mark.Key + "=" + mark.Value);
		File.WriteAllLines(SavePath, lines);
	}

	// Reads the save file back; with none, the options keep their defaults.
	public void LoadFile()
	{
		if( File.Exists(SavePath) )
		{
			Dictionary<string, string> values = new Dictionary<string, string>();
			foreach( string line in File.ReadAllLines(SavePath) )
			{
				int nSep = line.IndexOf('=');
				if( nSep > 0 )
					values[line.Substring(0, nSep)] = line.Substring(nSep + 1);
			}

			COptionControl option = (COptionControl)m_cClient.Control(EControlID.CI_OPTION_CONTROL);
			option.eSound = (COptionControl.E_SOUND)int.Parse(values["sound"]);
			option.eFX = (COptionControl.E_FX)int.Parse(values["fx"]);
			option.eVibrate = (COptionControl.E_VIBRATE)int.Parse(values["vibrate"]);
			option.m_eRevengebattleInvite = (COptionControl.e_BattleInvite)int.Parse(values["battleInvite"]);
			option.m_strLanguage = values["language"];
			option.bLogin = bool.Parse(values["login"]);
			option.bGoogleSignin = bool.Parse(values["googleSignin"]);
			option.bFacebookLogin = bool.Parse(values["facebookLogin"]);
			option.IsFeverPopup = bool.Parse(values["feverPopup"]);
			m_bSplashLogoNext = bool.Parse(values["splashLogoNext"]);
			CDefine.AgreedAgreementVersion = values.GetValueOrDefault("agreedAgreement", string.Empty);
			foreach( KeyValuePair<string, string> value in values )
				if( value.Key.StartsWith("eventPopup.") )
					CSingleton<CGlobalUI>.Instance.m_dicEventPopup[value.Key.Substring("eventPopup.".Length)] = value.Value;
				else if( value.Key.StartsWith("newItem.") )
					CSingleton<CGlobalUI>.Instance.m_dicNewItem[int.Parse(value.Key.Substring("newItem.".Length))] = value.Value;
		}
		m_bLoadComplete = true;
	}
}
