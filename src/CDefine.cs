using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's shared constants and helpers.
/// </summary>
public class CDefine
{
	// Scene names.
	public static string PATCH_SCENE_NAME = "Patch";
	public static string INIT_SCENE_NAME = "Init";
	public static string APP_TITLESCENE = "Title";
	public static string sceneMainMenu = "Lobby";
	public static string sceneGame = "Game";
	public static string sceneInven = "Inven";
	public static string ksRewardFileName = "Reward";
	public static string ksLotteryFileName = "Lottery";
	public static string sceneResult = "Result";
	public static string sceneLoading = "Loading";
	public static string sceneTutorial = "Tutorial";
	public static string sceneSelectMission = "SelectMission";
	public static string sceneTitle { get { return APP_TITLESCENE; } }
	public static string LOBBY_SCENE_NAME { get { return sceneMainMenu; } }
	public static string ksInvenFileName { get { return sceneInven; } }

	// The suffix of the name a popup is registered under.
	public static int popupSerial = 9999;
	public static int PopupSuffix { get { return popupSerial; } }
	public static int FramePopupUI { get { return popupSerial; } }
	public static int m_nPopupCount2 { get { return popupSerial; } }
	public static int POST_BUTTON { get { return popupSerial; } }

	// Screen sizes the UI is laid out for.
	public static Vector2 DEVICE_MIN_SCREEN_SIZE = new Vector2(1280, 720);
	public static int DEVICE_SCREEN_WIDTH = 1280;
	public static Vector2 UI_DESIGN_SIZE = new Vector2(1280, 720);
	public static int UITypeChild = 1;

	// An option that is on (COptionControl's ON values are 0).
	public const int ON = 0;

	public const int DUNGEON_TYPE_NORMAL = 0;

	public enum ErroCode_Result
	{
		ERR_SUCCESS = 0,
	}

	// The sprite of each item grade.
	public static string[] cfItemKindNameTable = { "grade_0", "grade_1", "grade_2", "grade_3", "grade_4", "grade_5", "grade_6" };

	// Seconds for one life to charge.
	public static int lifeChargeTime = 600;

	// The rookie package is offered up to this chapter of the player.
	public static int ROOKIEPACKAGE_ACTIVE_SEARCH_PLACE = 3;

	public static int SalesPackgeDime;
	public static int SalesPackgePrice;
	public static int moneyKind;

	public static System.Random random = new System.Random();

	public static bool is_KakaoInit = false;

	// The agreement version the player has to accept, and the one accepted; empty asks for none.
	public static string CollectedAgreementVersion = string.Empty;
	public static string AgreedAgreementVersion = string.Empty;
	// The changed agreement's text, Base64; both are set from the version file.
	public static string ChangedAgreementMessage = string.Empty;

	public static bool VersionIsCollected()
	{
		return AgreedAgreementVersion == CollectedAgreementVersion;
	}

	// Whether the app goes on to another scene; not once it is closing.
	public static bool DV()
	{
		return CSingleton<CPatchData>.Instance.IsCloseApp() == false;
	}

	// gain as a share of need (0 to 1); 1 when nothing is needed (a bar at the last level is full,
	// a step of no length is done: the result screen's bars end when the match changed nothing).
	public static float CalPercent(float need, float gain)
	{
		if( need <= 0 )
			return 1.0f;
		return Mathf.Clamp01(gain / need);
	}

	// Cuts the value down to the given number of decimals.
	public static float FloorPoint(float fValue, float fPoint)
	{
		float fScale = (float)System.Math.Pow(10.0, fPoint);
		return (float)System.Math.Floor(fValue * fScale) / fScale;
	}

	public static void DebugLog(string strLog)
	{
		Debug.Log(strLog);
	}

	public static void DebugLog(int nLog)
	{
		DebugLog(nLog.ToString());
	}

	public static void Log(string strLog)
	{
		DebugLog(strLog);
	}
}
