using UnityEngine;

/// <summary>
/// The touch state of the frame, read by the screens. CClient.Update refreshes it once a frame;
/// the touches come from CInput.Touch.cs.
/// </summary>
public partial class CInput
{
	Vector2 m_vStartPosition;
	float m_fLastTouchTime = 0.0f;
	bool m_bTouchBegan = false;

	// A touch released this frame closes a help panel.
	public bool isHelpTouch;
	public bool isAndroidBackButton;

	partial void UpdateTouch();

	public void Update()
	{
		UpdateTouch();
		isAndroidBackButton = Input.GetKeyDown(KeyCode.Escape);
	}

	public bool IsCanScreen()
	{
		return m_bTouchBegan;
	}

	public Vector2 GetStartPosition()
	{
		return m_vStartPosition;
	}

	public float GetLastTouchTime()
	{
		return m_fLastTouchTime;
	}
}
