using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the game's sounds by name; Data/Sound gives each name its clip. Music and effects play on
/// their own sources, which the options mute.
/// </summary>
public class CSoundControl : CControl
{
	// The screen the sounds play for.
	public CUI m_cUI;

	List<stSoundTable> m_lstSound = new List<stSoundTable>();
	AudioSource m_cMusicSource;
	AudioSource m_cEffectSource;

	public override void Init()
	{
		m_lstSound.Clear();
		int nId = 0;
		foreach( Dictionary<string, string> row in LoadTable("Data/Sound") )
			m_lstSound.Add(new stSoundTable { id = nId++, data = row });
	}

	AudioClip Clip(string strName)
	{
		stSoundTable sound = m_lstSound.Find(s => s.data["name"] == strName);
		return sound.data == null ? null : ResourceSwitcher.Load("Sound/" + sound.data["file"], typeof(AudioClip)) as AudioClip;
	}

	AudioSource Source(bool bEffect)
	{
		if( m_cEffectSource == null )
		{
			GameObject go = new GameObject("CSoundControl");
			m_cMusicSource = go.AddComponent<AudioSource>();
			m_cEffectSource = go.AddComponent<AudioSource>();
		}
		return bEffect ? m_cEffectSource : m_cMusicSource;
	}

	// Plays the sound on the effect source.
	public void Play(string strName, float fVolume)
	{
		AudioSource source = Source(true);
		source.clip = Clip(strName);
		source.Play();
	}

	// Plays the sound on the music source, in place of what played there.
	public void AudioSourceSinglePlay(string strName)
	{
		AudioSource source = Source(false);
		source.clip = Clip(strName);
		source.Play();
	}

	public void SetMute(bool bMute, bool bEffect)
	{
		Source(bEffect).mute = bMute;
	}
}
