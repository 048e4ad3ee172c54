/*
 * Enumerations naming the Kakao plugin operations that can be requested or reported, and the
 * plugin's view screens.
 */
using UnityEngine;

// Kakao 행동
public enum KakaoAction
{
    /// <summary>
    /// Unknown is the first member, so it is the default value of a KakaoAction.
    /// </summary>
    Unknown,
    Init,
    Authorized,
    Login,
    LocalUser,
    Friends,
    ShowMessageBlockDialog,
    SendLinkMessage,
    PostToKakaoStory,
    Logout,
    Unregister,
    Token,
    ShowAlertMessage,
    InvitationEvent,
    InvitationStates,
    InvitationHost,
    LoadGameInfo,
    LoadGameUserInfo,
    UpdateUser,
    UseHeart,
    UpdateResult,
    UpdateMultipleResults,
    LoadLeaderboard,
    BlockMessage,
    SendLinkGameMessage,
    SendInviteLinkGameMessage,
    LoadGameFriends,
    LoadGameMessages,
    AcceptGameMessage,
    AcceptAllGameMessages,
    DeleteUser
};

/**
 * 카카오플러그인 View 종류
 */
public enum KakaoViewType 
{
	/// <summary>
	/// Login is value 0 and thus the default KakaoViewType.
	/// </summary>
	Login,
	Main,
	Friends,
	Leaderboard,
	InvitationTracking,
	Messages,
    GameFriends
};
