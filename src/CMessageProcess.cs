using UnityEngine;

/// <summary>
/// Writes a message into a label a few letters at a time, breaking lines to the label's width.
/// </summary>
public class CMessageProcess
{
	public class CCounter
	{
		public int m_nCount;
	}

	// The label, its parent, the message, the letters written each update and the delay before.
	public UILabel m_label;
	public Transform m_parent;
	public string m_strMessage = string.Empty;
	public int m_nLettersPerUpdate = 1;
	public float m_fDelay;
	// The next letter to write, the letters on the line so far, and the text before the message.
	public int m_nLetterIndex;
	public CCounter m_lineCounter = new CCounter();
	public string m_strEmptyText = string.Empty;

	int m_nLineLetters = 0;

	// The letters a line holds: the width over the letter size, less the margin letters.
	public void SetFontInterval(int nWidth, float fFontSize, int nMargin)
	{
		m_nLineLetters = System.Math.Max(1, (int)(nWidth / fFontSize) - nMargin);
	}

	public void ResetMessageText(bool bKeep)
	{
		if( bKeep == false )
			m_label.text = string.Empty;
		m_nLetterIndex = 0;
		m_lineCounter.m_nCount = 0;
	}

	// The text the label starts from: the given text, or the label's own.
	public string GetEmptyMessageText(string strText)
	{
		return strText != null ? strText : m_label.text;
	}

	// Writes the next letters; false once the whole message is written.
	public bool UpdateMessage()
	{
		if( m_nLetterIndex >= m_strMessage.Length )
			return false;
		for( int i = 0; i < m_nLettersPerUpdate && m_nLetterIndex < m_strMessage.Length; ++i )
		{
			char letter = m_strMessage[m_nLetterIndex++];
			if( letter == '\n' || m_lineCounter.m_nCount >= m_nLineLetters )
			{
				m_label.text += "\n";
				m_lineCounter.m_nCount = 0;
				if( letter == '\n' )
					continue;
			}
			m_label.text += letter;
			m_lineCounter.m_nCount++;
		}
		return true;
	}
}
