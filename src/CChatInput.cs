using UnityEngine;

/// <summary>
/// The chat window's input (ChatWindow's ChatInput, beside NGUI's UIInput): a submitted line goes after the clock's time
/// string as a new line of ChatTextListUILabel, where the screen's UpdateChatText reads it, and the input is cleared.
/// </summary>
public class CChatInput : MonoBehaviour
{
	void OnSubmit(string text)
	{
		CUI ui = NGUITools.FindInParents<CUI>(gameObject);
		string chat = ui.GetUILabelText("ChatTextListUILabel");
		ui.EditUILabelText("ChatTextListUILabel", (chat == string.Empty ? chat : chat + '\n') + CSingleton<CClock>.Instance.GetTimeString() + text);
		GetComponent<UIInput>().value = string.Empty;
	}
}
