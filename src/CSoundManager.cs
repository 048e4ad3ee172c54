using UnityEngine;

/// <summary>
/// Plays the units' motion sounds: the clip Sound/&lt;sound name&gt;_&lt;motion&gt; in place of the
/// one playing.
/// </summary>
public class CSoundManager : CManager
{
	AudioSource m_cMotionSource;

	public void PlayMotionSound( string strSoundName, string strMotion, bool bLoop )
	{
		if( m_cMotionSource == null )
			m_cMotionSource = gameObject.AddComponent<AudioSource>();

		m_cMotionSource.clip = ResourceSwitcher.Load( "Sound/" + strSoundName + "_" + strMotion, typeof( AudioClip ) ) as AudioClip;
		m_cMotionSource.loop = bLoop;
		m_cMotionSource.Play();
	}
}
