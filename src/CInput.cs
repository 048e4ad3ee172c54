using UnityEngine;

/// <summary>
/// The touch state of the frame, read by the screens. CClient.Update refreshes it once a frame.
/// </summary>
public class CInput
{
	Vector2 m_vStartPosition;
	float m_fLastTouchTime = 0.0f;
	bool m_bTouchBegan = false;

	// A touch released this frame closes a help panel.
	public bool isHelpTouch;
	public bool isAndroidBackButton;

	// A touch is the first mouse button: where and when it went down, and whether it came up.
	public void Update()
	{
		m_bTouchBegan = Input.GetMouseButtonDown(0);
		if( m_bTouchBegan )
		{
			m_vStartPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			m_fLastTouchTime = Time.time;
		}
		isHelpTouch = Input.GetMouseButtonUp(0);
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
