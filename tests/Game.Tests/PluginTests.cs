using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Xunit;

public class PluginTests
{
    [Fact]
    public void KakaoLoginAndLogoutAreAnsweredByTheEditorBackEndAsThePatchSceneCallsThem()
    {
        var log = new List<string>();
        KakaoNativeExtension sdk = KakaoNativeExtension.CKakaoManager.Instance();
        KakaoResponseHandler.ErrorDelegate error = (code, message) => log.Add("error");
        sdk.Init(() => sdk.Authorized(authorized => log.Add("authorized " + authorized)),
            () => log.Add("tokens " + KakaoNativeExtension.hasValidTokenCache()));
        sdk.Login(() => sdk.LocalUser(() => sdk.Friends(() => log.Add("friends of " + KakaoLocalUser.Instance.m_strNickName), error), error), error);
        Assert.Equal(new[] { "authorized False", "tokens True", "friends of Haneul" }, log);
        Assert.Equal(2, KakaoFriends.Instance.arrGameFriend.Count);

        log.Clear();
        KakaoNativeExtension.Instance.Logout(() => log.Add("logout"), error);
        Assert.Equal(new[] { "tokens False", "logout" }, log);
    }

    [Fact]
    public void PurchaseIsAnsweredUnpaidUnlessATestPays()
    {
        var receipts = new List<string>();
        BillingManager.instance.Purchase(3, "payload", "guid-1", receipts.Add);
        Assert.Empty(receipts);

        BillingManager.instance.SetPaying(true);
        BillingManager.instance.Purchase(3, "payload", "guid-1", receipts.Add);
        BillingManager.instance.SetPaying(false);
        string key = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources/Settings/Billing.txt")).Split('=')[1].Trim();
        string sig = Convert.ToHexString(HMACSHA256.HashData(Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes("3|payload|guid-1"))).ToLowerInvariant();
        Assert.Equal(new[] { "3|payload|guid-1|" + sig }, receipts);
    }
}
