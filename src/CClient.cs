using System;
using System.Collections.Generic;

/// <summary>
/// The game's client model: one of each control, the local player and the current match. Reached
/// as CSingleton&lt;CClient&gt; (or CClient.Instance / CClient.instance).
/// </summary>
public class CClient
{
	Dictionary<CControl.EControlID, CControl> m_dicControl;

	bool m_bLoadDefaultSetting = false;
	bool m_bControlLoad = false;

	// The local player.
	public CUser m_Player = new CUser();
	public CUser user { get { return m_Player; } }
	public CUser mClient_Data { get { return m_Player; } }
	public CUser userData { get { return m_Player; } }
	public CUser m_mainPlayer { get { return m_Player; } }
	public CUser pcaAccountInfo { get { return m_Player; } }
	public CUser ControlData { get { return m_Player; } }

	// The current match: its map type, mode and stage.
	public CGameMode mCurrentZone = new CGameMode();
	public CGameMode roomInfo { get { return mCurrentZone; } }
	public CGameMode m_Map { get { return mCurrentZone; } }
	public CGameMode gameInfo { get { return mCurrentZone; } }

	// A listener for the server's buffers (nothing in this part sets or calls one); a scene change clears it.
	public Action<byte[]> Cb_OnBufferReceivedFromServer;

	public static CClient Instance { get { return CSingleton<CClient>.Instance; } }
	public static CClient instance { get { return CSingleton<CClient>.Instance; } }

	public CControl Control(CControl.EControlID eID)
	{
		if( m_dicControl == null )
		{
			m_dicControl = new Dictionary<CControl.EControlID, CControl>();
			m_dicControl.Add(CControl.EControlID.CI_FILE_CONTROL, new CFileControl());
			m_dicControl.Add(CControl.EControlID.CI_OPTION_CONTROL, new COptionControl());
			m_dicControl.Add(CControl.EControlID.CI_SOUND_CONTROL, new CSoundControl());
			m_dicControl.Add(CControl.EControlID.CI_UNIT_CONTROL, new CUnitControl());
			m_dicControl.Add(CControl.EControlID.CI_START_INIT, new CItemControl());
			m_dicControl.Add(CControl.EControlID.CI_MAP_CONTROL, new CMapControl());
			m_dicControl.Add(CControl.EControlID.CI_SHOP_CONTROL, new CShopControl());
			m_dicControl.Add(CControl.EControlID.CI_QUEST_CONTROL, new CQuestControl());
			m_dicControl.Add(CControl.EControlID.CI_MAIL_CONTROL, new CMailControl());
			m_dicControl.Add(CControl.EControlID.CI_EVENT_CONTROL, new CEventControl());
			m_dicControl.Add(CControl.EControlID.CI_SYSTEM_MESSAGE_CONTROL, new CSystemMessageControl());
			m_dicControl.Add(CControl.EControlID.CI_USER_CONTROL, new CUserControl());
			m_dicControl.Add(CControl.EControlID.CI_VISUAL_CONTROL, new CVisualControl());
			m_dicControl.Add(CControl.EControlID.CI_NOTICE_CONTROL, new CNoticeControl());
			m_dicControl.Add(CControl.EControlID.CI_DAILY_CONTROL, new CDailyControl());
			m_dicControl.Add(CControl.EControlID.CI_TUTORIAL_CONTROL, new CTutorialControl());
			foreach( CControl control in m_dicControl.Values )
				control.m_cClient = this;
		}
		return m_dicControl[eID];
	}

	/// <summary>
	/// Loads every control's tables, once: each screen's Awake calls it, and what the controls hold
	/// (the quests' progress) lives across the screens.
	/// </summary>
	public void Init()
	{
		if( m_bControlLoad )
			return;
		Control(CControl.EControlID.CI_FILE_CONTROL);
		foreach( CControl control in m_dicControl.Values )
			control.Init();
		m_bControlLoad = true;
	}

	/// <summary>
	/// Runs once a frame. The first call loads the default settings (the control tables).
	/// </summary>
	public void Update()
	{
		if( m_bLoadDefaultSetting == false )
		{
			if( m_bControlLoad == false )
				Init();
			m_bLoadDefaultSetting = true;
		}

		CSingleton<CInput>.Instance.Update();
		foreach( CControl control in m_dicControl.Values )
			control.Update();
	}

	public void OnDestroy()
	{
		if( m_dicControl == null )
			return;
		foreach( CControl control in m_dicControl.Values )
			control.OnDestroy();
	}

	public bool IsLoadDefaultSettingComplete()
	{
		return m_bLoadDefaultSetting;
	}

	public bool IsControlLoadComplete()
	{
		return m_bControlLoad;
	}

	public bool IsFileLoadComplete()
	{
		return ((CFileControl)Control(CControl.EControlID.CI_FILE_CONTROL)).m_bLoadComplete;
	}
}
