/*
 * Holds the state shared by the CUI screens and the small handlers that use it. The state covers
 * two aliases over _langPath, the popup list, suffix counters for effects, package-popup flags,
 * the design size, and data classes for timed fade, impact, move, rotate and fill effects. Most
 * methods first call a selector, SetUI or SetUIButtonMessage, and act only when it returns true.
 * When it does, they work on the field it is relied on to have set, _target or
 * _uiButtonMessage_target. Most popup handlers close the top popup with RemovePopupUI before they
 * record a choice or change scene.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class CUI : MonoBehaviour
{
	#region ## 필드 별칭 ##
	// 화면 이름: the screens and CGlobalUI name _langPath in their own way.
	protected string m_strSceneName { get { return _langPath; } set { _langPath = value; } }
	/// <summary>
	/// Both aliases read and write the same _langPath, so a value set through one is at once seen
	/// through the other.
	/// </summary>
	public string sceneName { get { return _langPath; } set { _langPath = value; } }
	#endregion

	// 팝업 리스트 (oldest first)
	protected List<string> _popupList = new List<string>();

	// Suffix counters for the effects added with bPlusList / bActive.
	protected int _rotatingCount;
	protected int _fadeCount;
	protected int _impactCount;
	protected int _movingCount;

	// 패키지: rookie and monthly popup requests, the monthly claim's unlock time and current day.
	protected bool _showRookiePackagePopup;
	protected bool _showMonthlyPackagePopup;
	protected DateTime _monthlyPackageUnlockTime;
	protected int _monthlyPackageDay;

	// Set by the screens before InitUI.
	protected Vector2 m_uiDesignSize;
	protected int m_nCurWidth;
	protected int mType;

	/// <summary>
	/// BackBtnDisableCount adds signed amounts to this counter, so each positive call needs a
	/// matching negative one to bring it back to zero.
	/// </summary>
	protected int m_nBackBtnDisableCount;

	#region ## UI 효과 클래스 ##
	/// <summary>
	/// The nine anchors run row by row, so E_TOP_LEFT is 0, E_MID_CENTER is 4 and E_BOT_RIGHT is 8,
	/// with E_TARGET last as 9.
	/// </summary>
	public enum E_MOVING_UI_POSITION
	{
		E_TOP_LEFT, E_TOP_CENTER, E_TOP_RIGHT,
		E_MID_LEFT, E_MID_CENTER, E_MID_RIGHT,
		E_BOT_LEFT, E_BOT_CENTER, E_BOT_RIGHT,
		E_TARGET,
	}

	public class CAnimationUI
	{
		public string _strUI_GO_NAME;
		public string _strAnimationName;

		public CAnimationUI(string strUI_GO_NAME, string strAnimationName)
		{
			_strUI_GO_NAME = strUI_GO_NAME;
			_strAnimationName = strAnimationName;
		}
	}

	/// <summary>
	/// Each effect class below is plain data: a target component, a start and end time, and the
	/// target's original colour, scale, position or rotation.
	/// </summary>
	public class CFadeUI
	{
		public Component _compTarget;
		public float _nStartTime;
		public float _nEndTime;
		public bool _bFadeIn;
		public bool _bActiveLaunch;
		public Color _colorOriginal;
	}

	public class CImpactUI
	{
		public Component _compTarget;
		public float _nStartTime;
		public float _nEndTime;
		public byte _byteActionType;
		public float _nRange;
		public bool _bState;
		public bool _bActiveLaunch;
		public Vector3 _originalScale;
	}

	public class CMovingUI
	{
		public Component _compTarget;
		public float _nStartTime;
		public float _nEndTime;
		public E_MOVING_UI_POSITION _eMovePos;
		public float _nRangePixel;
		public bool _bMoveIn;
		public bool _bActive;
		public bool _bActiveLaunch;
		public Vector3 _originalPosition;
		public Vector3 _targetPosition;
	}

	public class CRotatingUI
	{
		public Component _compTarget;
		public float _nStartTime;
		public float _nEndTime;
		public Vector3 _originalRotation;
		public bool _bVisibleBeforeStart;
		public bool _bOrderX;
		public bool _bOrderY;
		public bool _bOrderZ;
		public bool _bReverse;
		public byte _byteDegreeX;
		public byte _byteDegreeY;
		public byte _byteDegreeZ;
	}

	public class CUISpriteFillAmount
	{
		public Component _compTarget;
		public float _nStartTime;
		public float _nEndTime;
		public float _fBeforeFillAmount;
		public float _fChangeFillAmount;
	}

	public class CActiveUI
	{
		public bool _bActive;
		public bool _bSetChild;
		public float _nActiveTime;
	}

	public class COriginalUIInfo
	{
		public Vector3 _position;
		public Vector3 _scale;
		public Color _color;

		public COriginalUIInfo(Vector3 position, Vector3 scale, Color color)
		{
			_position = position;
			_scale = scale;
			_color = color;
		}
	}
	#endregion

	/// <summary>
	/// Shows or hides the named UI at once; with setChild every child, inactive ones included,
	/// follows it.
	/// </summary>
	public void ActiveUI(string UI_Name, bool active = true, bool setChild = true)
	{
		// When SetUI fails nothing is changed; otherwise _target is taken as the named UI.
		if (this.SetUI(UI_Name) == false)
			return;

		this._target.gameObject.SetActive(active);
		if (setChild == true)
		{
			// Passing true also returns components on inactive objects, and the list includes the
			// target's own components. Every object carries a Transform, which is a Component, so
			// every object in the tree is reached. An object with several components is set once
			// for each of them.
			Component[] childAry = this._target.GetComponentsInChildren<Component>(true);
			for (int i = 0; i < childAry.Length; ++i)
				childAry[i].gameObject.SetActive(active);
		}
	}

	// 버튼 메시지의 대상과 함수를 바꾼다.
	public void EditButtonLinkScript(string UI_Name, MonoBehaviour script, UIButtonMessage.Trigger trigger = UIButtonMessage.Trigger.OnClick)
	{
		// Relinking happens only when SetUIButtonMessage finds a message for that trigger; a null
		// script throws on script.gameObject.
		if (this.SetUIButtonMessage(UI_Name, trigger))
			this._uiButtonMessage_target.target = script.gameObject;
	}

	public void EditButtonLinkFunction(string UI_Name, string functionName, UIButtonMessage.Trigger trigger = UIButtonMessage.Trigger.OnClick)
	{
		if (this.SetUIButtonMessage(UI_Name, trigger))
			this._uiButtonMessage_target.functionName = functionName;
	}

	public void RevertUIData(string UI_Name)
	{
		this.SetUIData(UI_Name, null);
	}

	// 로딩화면을 띄우고 다음 씬을 읽는다.
	public void LoadingScene()
	{
		// The scene name must already be in CMiscManager.Instance.m_strLoadLevel; the running
		// operation is kept in _asyncOperation.
		_asyncOperation = Application.LoadLevelAsync(CMiscManager.Instance.m_strLoadLevel);
	}

	public virtual void onProcessGS_C_SHARE_REWARD()
	{
		RemovePopupUI();
	}

	protected void AutoSaveUpTick()
	{
		((CFileControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL)).SaveFile();
	}

	// 뒤로가기 버튼 막기: positive while a share is running.
	protected void BackBtnDisableCount(int count)
	{
		// Callers pass negative counts to undo earlier positive ones.
		m_nBackBtnDisableCount += count;
	}

	#region ## 이름으로 연결된 핸들러 ##
	protected void Close_AllPopup()
	{
		// This only ends because RemovePopupUI eventually makes RestPopupUI return false; if it
		// did not, the loop would never stop.
		while (RestPopupUI())
			RemovePopupUI();
	}

	protected void OverLapCancleGoTitle()
	{
		RemovePopupUI();
		// Disagreement is recorded before the title scene starts loading through the LoadScene
		// coroutine.
		CSingleton<CGlobalUI>.Instance.SetVersionAgreement(CommonData.eCheckVersion.eDisagreement);
		StartCoroutine(LoadScene(CDefine.APP_TITLESCENE));
	}

	protected void AgreementCancleGoLogin()
	{
		RemovePopupUI();
		CSingleton<CGlobalUI>.Instance.SetVersionAgreement(CommonData.eCheckVersion.eDisagreement);
		CSingleton<CTitleMenu>.Instance.ManageOnTitleBtn();
	}

	protected void AgreementOKGoLogin()
	{
		RemovePopupUI();
		CSingleton<CGlobalUI>.Instance.SetVersionAgreement(CommonData.eCheckVersion.eAgreement);
		// The version agreed to is kept: the next start asks no more.
		CDefine.AgreedAgreementVersion = CDefine.CollectedAgreementVersion;
		((CFileControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_FILE_CONTROL)).SaveFile();
		CSingleton<CTitleMenu>.Instance.ManageOnTitleBtn();
	}

	protected void Btt_popup_set_app_quit()
	{
		ApplicationQuit();
	}

	protected IEnumerator LoginWaitAfterImpact()
	{
		// Waits one frame, so WaitForLoginServerPopup runs on the next frame rather than inside
		// the caller.
		yield return null;
		WaitForLoginServerPopup();
	}

	protected void EH_btn_GoPlayReadyScene()
	{
		RemovePopupUI();
		EH_btn_GoSelectMission();
	}

	// The OK button of warning_popup carries the action to run.
	protected void EH_btn_warning_popup_OK(object sender)
	{
		// The sender's GameObject name is the key for GetUIData. A stored value that is not a
		// System.Action makes this cast throw. The popup's own OK handling runs before the stored
		// action.
		System.Action action = (System.Action)GetUIData(((GameObject)sender).name);
		EH_btn_popup_set_ok_OK();
		if (action != null)
			action();
	}
	#endregion
}
