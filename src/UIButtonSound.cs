/*
 * Plays a sound for a UI event that matches the chosen trigger, only while the component is
 * enabled and the client's option control reports effects on. Each event handler fetches that
 * option control from the client singleton, tests its trigger case, then plays the clip at the set
 * volume and pitch.
 */
using UnityEngine;

public class UIButtonSound : MonoBehaviour 
{
	public AudioClip	audioClip;
	public Trigger		trigger		= Trigger.OnClick;
	public float		volume		= 1f;
	public float		pitch		= 1f;

	public enum Trigger
	{
		OnClick,
		OnMouseOver,
		OnMouseOut,
		OnPress,
		OnRelease,
	}
	
	void OnHover (bool isOver)
	{
		// The lookup runs before the enabled check, so it happens on every hover event.
		COptionControl	pControl = (COptionControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_OPTION_CONTROL );

		if (enabled)
		{
			// && binds before ||, so entering matches OnMouseOver and leaving matches OnMouseOut.
			if ( isOver && trigger == Trigger.OnMouseOver || !isOver && trigger == Trigger.OnMouseOut )
			{
				if ( COptionControl.EEffectYN.EFFECT_YN == pControl.Effect )
					NGUITools.PlaySound(audioClip, volume, pitch);
			}
		}
	}
	void OnPress (bool isPressed)
	{
		COptionControl	pControl = (COptionControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_OPTION_CONTROL );

		if (enabled)
		{
			if ( isPressed && trigger == Trigger.OnPress || !isPressed && trigger == Trigger.OnRelease)
			{
				if ( COptionControl.EEffectYN.EFFECT_YN == pControl.Effect )
					NGUITools.PlaySound(audioClip, volume, pitch);
			}
		}
	}
	void OnClick ()
	{
		COptionControl	pControl = (COptionControl)CSingleton<CClient>.Instance.Control( CControl.EControlID.CI_OPTION_CONTROL );

		if (enabled && trigger == Trigger.OnClick )
		{
			if ( COptionControl.EEffectYN.EFFECT_YN == pControl.Effect )
				NGUITools.PlaySound(audioClip, volume, pitch);
		}
	}
}
