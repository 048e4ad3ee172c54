// Stand-in for the Kakao SDK for Unity: every request goes, as a KakaoParamBase, to the project's own
// KakaoPluginEditor, which answers through KakaoResponseHandler. The local user and the friends it
// answers with are read from the text asset Kakao/Account (src/Resources/Kakao/Account.json). The token is kept
// on the device, in a file under the save folder, so a later start finds it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;

public class KakaoNativeExtension
{
    public class CKakaoManager
    {
        public static KakaoNativeExtension Instance() { return KakaoNativeExtension.Instance; }
    }

    public static KakaoNativeExtension Instance { get; } = new KakaoNativeExtension();

    // The token cache is kept on the device (under the save folder), as the SDK keeps it between starts.
    private static string TokenPath { get { return Path.Combine(Application.persistentDataPath, "kakao_token"); } }
    private readonly KakaoPluginBase m_plugin = new KakaoPluginEditor();

    public static bool hasValidTokenCache() { return File.Exists(TokenPath); }

    public static void updateTokenCache(string accessToken, string refreshToken)
    {
        if (string.IsNullOrEmpty(accessToken)) File.Delete(TokenPath);
        else File.WriteAllText(TokenPath, accessToken);
    }

    public void Init(KakaoResponseHandler.CompleteDelegate onInitComplete, KakaoResponseHandler.CompleteDelegate onTokens)
    {
        KakaoResponseHandler.self.initComplete = onInitComplete;
        KakaoResponseHandler.self.tokens = onTokens;
        m_plugin.request(new KakaoParamBase(KakaoAction.Init));
    }

    public void Authorized(Action<bool> onAuthorized)
    {
        KakaoResponseHandler.self.authorized = onAuthorized;
        m_plugin.request(new KakaoParamBase(KakaoAction.Authorized));
    }

    // The error delegates are taken as the SDK takes them; the editor back end never reports an error.
    public void Login(KakaoResponseHandler.CompleteDelegate onComplete, KakaoResponseHandler.ErrorDelegate onError)
    {
        KakaoResponseHandler.self.loginComplete = onComplete;
        m_plugin.request(new KakaoParamBase(KakaoAction.Login));
    }

    public void LocalUser(KakaoResponseHandler.CompleteDelegate onComplete, KakaoResponseHandler.ErrorDelegate onError)
    {
        KakaoResponseHandler.self.localUserComplete = delegate { KakaoLocalUser.Instance = ReadAccount<KakaoLocalUser>("LocalUser"); onComplete(); };
        m_plugin.request(new KakaoParamBase(KakaoAction.LocalUser));
    }

    public void Friends(KakaoResponseHandler.CompleteDelegate onComplete, KakaoResponseHandler.ErrorDelegate onError)
    {
        KakaoResponseHandler.self.friendsComplete = delegate { KakaoFriends.Instance = ReadAccount<KakaoFriends>("Friends"); onComplete(); };
        m_plugin.request(new KakaoParamBase(KakaoAction.Friends));
    }

    public void Logout(KakaoResponseHandler.CompleteDelegate onComplete, KakaoResponseHandler.ErrorDelegate onError)
    {
        KakaoResponseHandler.self.logoutComplete = onComplete;
        m_plugin.request(new KakaoParamBase(KakaoAction.Logout));
    }

    public void Unregister(KakaoResponseHandler.CompleteDelegate onComplete, KakaoResponseHandler.ErrorDelegate onError)
    {
        KakaoResponseHandler.self.unregisterComplete = onComplete;
        m_plugin.request(new KakaoParamBase(KakaoAction.Unregister));
    }

    // KakaoPluginEditor logs the request and answers no link message; here the message reaches a friend who has
    // KakaoTalk and has not blocked the game's messages, and fails for anyone else, as the SDK answers.
    public void SendLinkMessage(string templateId, string receiverId, string imageURL, string executeUrl, Dictionary<string, string> metaInfo,
        KakaoResponseHandler.CompleteDelegate onComplete, KakaoResponseHandler.ErrorDelegate onError)
    {
        m_plugin.request(new KakaoParamBase(KakaoAction.SendLinkMessage, new { templateId, receiverId, imageURL, executeUrl, metaInfo }));
        KakaoFriends.Friend friend = KakaoFriends.Instance.arrGameFriend.Concat(KakaoFriends.Instance.arrMobileFriend).FirstOrDefault(f => f.UserID == receiverId);
        if (friend != null && friend.UserHasTalk && !friend.Blocked) onComplete();
        else onError("MessageBlocked", "the receiver takes no message from this game");
    }

    private static T ReadAccount<T>(string part)
    {
        TextAsset asset = (TextAsset)Resources.Load("Kakao/Account");
        return JsonDocument.Parse(asset.text).RootElement.GetProperty(part).Deserialize<T>(new JsonSerializerOptions { IncludeFields = true });
    }
}

public abstract class KakaoPluginBase
{
    public abstract void request(KakaoParamBase p);
}

public class KakaoParamBase
{
    private readonly KakaoAction m_action;
    private readonly object m_param;

    public KakaoParamBase(KakaoAction action, object param = null)
    {
        m_action = action;
        m_param = param;
    }

    public KakaoAction getAction() { return m_action; }

    public string getParamString() { return JsonSerializer.Serialize(new { action = m_action.ToString(), param = m_param }); }
}

// Holds the listeners of the requests in flight; the back end calls them.
public class KakaoResponseHandler
{
    public delegate void CompleteDelegate();
    public delegate void ErrorDelegate(string strErrorCode, string strErrorDescription);

    public static readonly KakaoResponseHandler self = new KakaoResponseHandler();

    public CompleteDelegate initComplete, tokens, loginComplete, localUserComplete, friendsComplete;
    public CompleteDelegate postStoryComplete, logoutComplete, unregisterComplete;
    public Action<bool> authorized;
}

public class KakaoLocalUser
{
    public static KakaoLocalUser Instance { get; internal set; } = new KakaoLocalUser();
    public static KakaoLocalUser LocalUser { get { return Instance; } }

    public string m_strUserId;
    public string m_strNickName;

    public string id { get { return m_strUserId; } }
    public string NickName { get { return m_strNickName; } }
}

public class KakaoFriends
{
    public class Friend
    {
        public string UserID;
        public string NickName;
        public string ProfileImageURL;
        public bool UserHasTalk;
        public bool Blocked;
    }

    public static KakaoFriends Instance { get; internal set; } = new KakaoFriends();

    // Friends who play the game, and the other friends, who can be invited.
    public List<Friend> arrGameFriend = new List<Friend>();
    public List<Friend> arrMobileFriend = new List<Friend>();
}
