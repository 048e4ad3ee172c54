/// <summary>
/// The player's options: music, sound effects, vibration, language and the sign-in flags.
/// CFileControl keeps them in the save file.
/// </summary>
public class COptionControl : CControl
{
	// The ON value of each is 0 (CDefine.ON).
	public enum E_SOUND { SOUND_ON, SOUND_OFF }
	public enum E_FX { FX_ON, FX_OFF }
	public enum E_VIBRATE { VIBRATE_ON, VIBRATE_OFF }
	public enum EEffectYN { EFFECT_YN }
	public enum e_BattleInvite { eInviteOn, eInviteOff }

	public E_SOUND eSound = E_SOUND.SOUND_ON;
	public E_SOUND mOption_Sound { get { return eSound; } }
	public E_FX eFX = E_FX.FX_ON;
	public E_FX fxState { get { return eFX; } }
	public E_FX m_iFX { get { return eFX; } }
	public EEffectYN Effect { get { return (EEffectYN)eFX; } }
	public int OptionSoundEffect { get { return (int)eFX; } }
	public E_VIBRATE eVibrate = E_VIBRATE.VIBRATE_ON;
	public e_BattleInvite m_eRevengebattleInvite = e_BattleInvite.eInviteOn;

	// Empty means the system language.
	public string m_strLanguage = string.Empty;
	public string strLanguage { get { return m_strLanguage; } set { m_strLanguage = value; } }

	public bool bLogin;
	public bool bGoogleSignin;
	public bool bFacebookLogin;
	public bool IsFeverPopup;

	// Applies the music option.
	public void SetSound()
	{
		((CSoundControl)m_cClient.Control(EControlID.CI_SOUND_CONTROL)).SetMute(eSound == E_SOUND.SOUND_OFF, false);
	}

	// Applies the sound effect option.
	public void SetFX()
	{
		((CSoundControl)m_cClient.Control(EControlID.CI_SOUND_CONTROL)).SetMute(eFX == E_FX.FX_OFF, true);
	}
}
