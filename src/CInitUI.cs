using UnityEngine;

/// <summary>
/// The init scene's screen, where a restart lands. It connects the game client again, trying each frame (while the
/// game server does not answer, WaitForLoginServer warns and waits again); then LoadFromFileControl goes on: to the
/// lobby after a restart from a game scene, else into the patch scene, whose load this screen prepares.
/// </summary>
public class CInitUI : CUI
{
	bool m_bConnected = false;
	bool m_bWaiting = false;

	void Awake()
	{
		InitUI();
		_asyncOperation = Application.LoadLevelAsync(CDefine.PATCH_SCENE_NAME);
		_asyncOperation.allowSceneActivation = false;
	}

	void Update()
	{
		CSingleton<CClient>.Instance.Update();
		UpdateUI();
		if (m_bConnected)
			return;

		m_bConnected = CSingleton<CNetClient>.Instance.ConnectGameServer();
		if (m_bConnected)
		{
			StopCoroutine("WaitForLoginServer");
			Close_AllPopup();
			StartCoroutine(LoadFromFileControl(0.0f));
		}
		else if (m_bWaiting == false)
		{
			m_bWaiting = true;
			WaitForLoginServerPopup();
		}
	}
}
