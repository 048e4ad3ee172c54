using System;
using System.Collections;
using GooglePlayGames;
using UnityEngine;

/// <summary>
/// The platform account (Game Center or Google Play through the engine's Social): sign-in,
/// achievements and the leaderboard, the permission check at start, and the package images.
/// </summary>
public class AccountManager : MonoBehaviour
{
	static AccountManager m_instance;

	public static AccountManager Instance
	{
		get
		{
			if( m_instance == null )
			{
				GameObject go = new GameObject("AccountManager");
				DontDestroyOnLoad(go);
				m_instance = go.AddComponent<AccountManager>();
			}
			return m_instance;
		}
	}
	public static AccountManager SharedManager { get { return Instance; } }

	// Splits a sign-in result: session (or id), then account.
	public static string[] accountSeparator = { "__RESULT_SEP__" };
	public static string[] ResultSeparator { get { return accountSeparator; } }
	public static bool is_Login_AccountManager = false;

	const string LEADERBOARD_ID = "leaderboard_score";
	int m_nLeaderboardScore = 0;

	public bool RookiePackageImgDownloaded = false;
	public bool MonthlyPackageImgDownloaded = false;
	// The rookie and the monthly package images.
	public Texture2D RookiePackageImg;
	public Texture2D MonthlyPackageImg;

	// Nothing is asked of the player here, so the answer comes at once; the start then signs in to Play Games.
	public void CheckPermission(MonoBehaviour target)
	{
		target.gameObject.SendMessage("onCheckPermissionResult");
		GPGSSignin();
	}

	// The Play Games sign-in; the options take its answer, as AuthAccount's.
	public void GPGSSignin()
	{
		PlayGamesLocalUser user = PlayGamesPlatform.Instance.localUser;
		user.Authenticate(success => OptionManager.Instance.AuthAccountCallback(success
			? user.id + accountSeparator[0] + user.userName
			: "failed" + accountSeparator[0]));
	}

	// Answers "<id><separator><name>", or "failed<separator>" when the sign-in fails.
	public void AuthAccount(Action<string> callback)
	{
		Social.localUser.Authenticate(success => callback(success
			? Social.localUser.id + accountSeparator[0] + Social.localUser.userName
			: "failed" + accountSeparator[0]));
	}

	public void GPGSSignout()
	{
		is_Login_AccountManager = false;
	}

	public void ReportProgress(string szUniqueName, int nPercent)
	{
		Social.ReportProgress(szUniqueName, nPercent, success => { });
	}

	public void UpdateLeaderboardScore(int delta)
	{
		m_nLeaderboardScore += delta;
		Social.ReportScore(m_nLeaderboardScore, LEADERBOARD_ID, success => { });
	}

	public void ShowLeaderboardUI()
	{
		Social.ShowLeaderboardUI();
	}

	public void ShowAchievementsUI()
	{
		Social.ShowAchievementsUI();
	}

	// Fetches the package's image again; the lobby offers the package once it is there.
	public void ResetPackageImage(GameServer.CGamePacket.E_PAID_PACKAGE_TYPE eType, string strURL)
	{
		StartCoroutine(DownloadPackageImage(eType, strURL));
	}

	IEnumerator DownloadPackageImage(GameServer.CGamePacket.E_PAID_PACKAGE_TYPE eType, string strURL)
	{
		WWW www = new WWW(strURL);
		yield return www;
		bool bDone = string.IsNullOrEmpty(www.error);
		if( eType == GameServer.CGamePacket.E_PAID_PACKAGE_TYPE.ROOKIE )
		{
			RookiePackageImg = bDone ? www.texture : null;
			RookiePackageImgDownloaded = bDone;
		}
		else
		{
			MonthlyPackageImg = bDone ? www.texture : null;
			MonthlyPackageImgDownloaded = bDone;
		}
	}
}
