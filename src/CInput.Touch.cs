using UnityEngine;

public partial class CInput
{
	// A touch is the first mouse button: where and when it went down, and whether it came up.
	partial void UpdateTouch()
	{
		m_bTouchBegan = Input.GetMouseButtonDown(0);
		if( m_bTouchBegan )
		{
			m_vStartPosition = new Vector2(Input.mousePosition.x, Input.mousePosition.y);
			m_fLastTouchTime = Time.time;
		}
		isHelpTouch = Input.GetMouseButtonUp(0);
	}
}
