using UnityEngine;

/// <summary>
/// Writes a message into a label a few letters at a time, breaking lines to the label's width.
/// </summary>
public class CMessageProcess
{
	public class CCounter
	{
		public int ࡕ;
	}

	// The label, its parent, the message, the letters written each update and the delay before.
	public UILabel ggt;
	public Transform ggu;
	public string ggq = string.Empty;
	public int ggr = 1;
	public float ggv;
	// The next letter to write, the letters on the line so far, and the text before the message.
	public int ࢄ;
	public CCounter ggw = new CCounter();
	public string ࠎ = string.Empty;

	int m_nLineLetters = 0;

	// The letters a line holds: the width over the letter size, less the margin letters.
	public void SetFontInterval(int nWidth, float fFontSize, int nMargin)
	{
		m_nLineLetters = System.Math.Max(1, (int)(nWidth / fFontSize) - nMargin);
	}

	public void ResetMessageText(bool bKeep)
	{
		if( bKeep == false )
			ggt.text = string.Empty;
		ࢄ = 0;
		ggw.ࡕ = 0;
	}

	// The text the label starts from: the given text, or the label's own.
	public string GetEmptyMessageText(string strText)
	{
		return strText != null ? strText : ggt.text;
	}

	// Writes the next letters; false once the whole message is written.
	public bool UpdateMessage()
	{
		if( ࢄ >= ggq.Length )
			return false;
		for( int i = 0; i < ggr && ࢄ < ggq.Length; ++i )
		{
			char letter = ggq[ࢄ++];
			if( letter == '\n' || ggw.ࡕ >= m_nLineLetters )
			{
				ggt.text += "\n";
				ggw.ࡕ = 0;
				if( letter == '\n' )
					continue;
			}
			ggt.text += letter;
			ggw.ࡕ++;
		}
		return true;
	}
}
