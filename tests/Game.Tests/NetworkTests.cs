using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using CommonNet;
using GameServer;
using NetworkLibrary;
using NetworkLibrary.Packet;
using Xunit;
using static GameServer.CGamePacket;

public class NetworkTests : IDisposable
{
    readonly CGameServer server = new CGameServer(Path.Combine(AppContext.BaseDirectory, "seed.json"), CNetClient.ReadSetting("Settings/Billing", "ReceiptKey"));
    readonly CGameClient client;

    public NetworkTests()
    {
        server.Start(0, 0);
        client = CSingleton<CNetClient>.Instance.m_ClientGame;
        client.pConnectInfo.iPort = server.GamePort;
        client.ResetErrorPacket();
    }

    public void Dispose()
    {
        client.Disconnect();
        server.Stop();
    }

    static PKS_PACKET Next(CNetSocket socket)
    {
        for (int i = 0; i < 500; i++, Thread.Sleep(10))
        {
            PKS_PACKET packet = socket.GetPostProcessPacket();
            if (packet != null)
                return packet;
        }
        throw new TimeoutException();
    }

    T Ask<T>(Action send) where T : PKS_PACKET
    {
        send();
        return Assert.IsType<T>(Next(client));
    }

    [Fact]
    public void RequestComesBackAsItsReply()
    {
        Assert.True(CSingleton<CNetClient>.Instance.ConnectGameServer());
        client.SendC_GS_MAIN_ENTER(false);
        PKS_PACKET packet = Next(client);

        Assert.Equal((int)SUB.GS_C_MAIN_ENTER, packet.GetSUB());
        GS_C_MAIN_ENTER enter = Assert.IsType<GS_C_MAIN_ENTER>(packet);
        Assert.Equal(0, enter.sError);
        Assert.Equal((50, 3000, 2, "Bronze"), (enter.m_nCash.n, enter.m_nGold.n, enter.m_nTotalMailCnt.n, enter.m_sRankName.str));
        Assert.Equal(1001, enter.m_PackItemArray.array[0].m_nIndex.n);
        Assert.True(client.ExistLastPacket());
        Assert.False(client.ExistsErrorPacket());
    }

    [Fact]
    public void ServerErrorComesBackAsErrorPacketAndIsSentAgain()
    {
        client.Connect();
        client.SendC_GS_MAIL_LIST();
        PKS_PACKET error = Next(client);
        Assert.Equal(ErrorNum.FAIL_NOT_LOGIN, (ErrorNum)error.sError);
        Assert.True(client.ExistsErrorPacket());

        client.SendC_GS_MAIN_ENTER(false);
        Next(client);
        Assert.True(client.SendC_GS_ErrorPacket());
        Assert.False(client.ExistsErrorPacket());
        GS_C_MAIL_LIST mails = Assert.IsType<GS_C_MAIL_LIST>(Next(client));
        Assert.Equal(new long[] { 11, 12 }, Array.ConvertAll(mails.m_PackMailInfoArray.array, m => m.m_nSerial.n));
        Assert.False(client.SendC_GS_ErrorPacket());
    }

    [Fact]
    public void ReconnectAfterDisconnectWorksAndLostRequestsBecomeErrorPackets()
    {
        client.Connect();
        client.Disconnect();
        client.SendC_GS_MAIN_ENTER(false);
        Assert.Equal(ErrorNum.FAIL_NETWORK, (ErrorNum)Next(client).sError);
        Assert.True(client.ExistsErrorPacket());

        Assert.True(client.Connect());
        Assert.True(client.SendC_GS_ErrorPacket());
        Assert.IsType<GS_C_MAIN_ENTER>(Next(client));

        server.Stop();
        client.SendC_GS_DAILY_CHECK();
        Assert.Equal(ErrorNum.FAIL_NETWORK, (ErrorNum)Next(client).sError);
        Assert.True(client.ExistsErrorPacket());
    }

    string Receipt(int index, string key)
    {
        string text = index + "|payload|" + Guid.NewGuid();
        return text + "|" + Convert.ToHexString(HMACSHA256.HashData(Encoding.UTF8.GetBytes(key), Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
    }

    [Fact]
    public void CashIsGrantedOnlyForASignedReceiptAndOnlyOnce()
    {
        client.Connect();
        client.SendC_GS_MAIN_ENTER(false);
        Next(client);
        string signed = Receipt(1, CNetClient.ReadSetting("Settings/Billing", "ReceiptKey")), forged = Receipt(1, "other key");
        Action<string> buy = r => client.SendC_GS_SHOP_CASH(1, "guid-1", 0, "", "order", "product", "time", "payload", r, "KRW", "1000");

        GS_C_SHOP_CASH reply = Ask<GS_C_SHOP_CASH>(() => buy(forged));
        Assert.Equal(ErrorNum.FAIL_SHOP_CASH_RECEIPT, (ErrorNum)reply.sError);
        Assert.Equal("guid-1", reply.receipt.str);
        Assert.Equal(150, Ask<GS_C_SHOP_CASH>(() => buy(signed)).cash.n);
        Assert.Equal(ErrorNum.FAIL_SHOP_CASH_RECEIPT, (ErrorNum)Ask<GS_C_SHOP_CASH>(() => buy(signed)).sError);
        Assert.Equal(150, server.m_State.cash);

        GS_C_PURCHASE_PACKAGE package = Ask<GS_C_PURCHASE_PACKAGE>(() => client.SendC_GS_SHOP_CASH(65537, "guid-2", 0, "", "", "", "", "", Receipt(65537, CNetClient.ReadSetting("Settings/Billing", "ReceiptKey")), "", ""));
        Assert.Equal((450, 13000, 1), (package.cash.n, package.gold.n, package.list.array.Length));
    }

    [Fact]
    public void ServerAppliesEachRequestToThePlayer()
    {
        client.Connect();
        client.SendC_GS_MAIN_ENTER(false);
        Next(client);

        GS_C_SHOP_GOLD gold = Ask<GS_C_SHOP_GOLD>(() => client.SendC_GS_SHOP_GOLD(1));
        Assert.Equal((40, 4000), (gold.cash.n, gold.gold.n));
        GS_C_MAIL_ITEM mail = Ask<GS_C_MAIL_ITEM>(() => client.SendC_GS_MAIL_ITEM(11));
        Assert.Equal(3001, mail.m_PackItemArray.array[0].m_nIndex.n);
        Assert.Equal(ErrorNum.FAIL_NOT_FOUND, (ErrorNum)Ask<GS_C_MAIL_ITEM>(() => client.SendC_GS_MAIL_ITEM(11)).sError);
        Assert.Single(server.m_State.mails);
        Assert.Contains(server.m_State.items, i => i.index == 3001);

        Assert.Equal((0, 140), ResultCash(Ask<GS_C_KAKAO_GIFT_COUPON>(() => client.SendC_GS_KAKAO_GIFT_COUPON("WELCOME100"))));
        Assert.Equal((2, 140), ResultCash(Ask<GS_C_KAKAO_GIFT_COUPON>(() => client.SendC_GS_KAKAO_GIFT_COUPON("WELCOME100"))));
        Assert.Equal((1, 140), ResultCash(Ask<GS_C_KAKAO_GIFT_COUPON>(() => client.SendC_GS_KAKAO_GIFT_COUPON("NONE"))));

        GS_C_PICK_LOTTERY pick = Ask<GS_C_PICK_LOTTERY>(() => client.SendC_GS_PICK_LOTTERY(0));
        Assert.True(server.m_State.picked[pick.m_iPickup.n]);
        Assert.Equal(130 + server.m_State.lottery[pick.m_iPickup.n].cash, pick.m_I_CASH.n);

        GS_C_GAME_RESULT result = Ask<GS_C_GAME_RESULT>(() => client.SendC_GS_GAME_RESULT(true, 3, 4, 0, 0, 0, 0, 1, 0));
        Assert.Equal((140, 70, 1270), (result.n32AddGold.n, result.n32AddExp.n, result.n32TotalExp.n));
        Assert.Equal(300, Ask<GS_C_ADMIN_LEVEL>(() => client.SendC_GS_ADMIN_LEVEL(3)).m_nExp.n);
        Assert.Equal(7, Ask<GS_C_ADMIN_LIFE>(() => client.SendC_GS_ADMIN_LIFE(7)).life.n);
    }

    static (int, int) ResultCash(GS_C_KAKAO_GIFT_COUPON reply)
    {
        return (reply.ps_result.n, reply.ps_cash.n);
    }

    [Fact]
    public void AcceptedInvitationLeadsToThePvPServerLogin()
    {
        CSingleton<CNetClient>.Instance.ConnectGameServer();
        client.SendC_GS_MAIN_ENTER(false);
        Next(client);
        client.SendC_GS_PVP_RES_INVITE_FRIEND(new System.Collections.Generic.List<int>(), 5, 1);
        Assert.Equal(0, Assert.IsType<GS_C_PVP_RES_INVITE_FRIEND>(Next(client)).sResult.n);
        GS_C_PVP_CREATE_ROOM room = Assert.IsType<GS_C_PVP_CREATE_ROOM>(Next(client));

        PVPServer.CPVPClient pvp = (PVPServer.CPVPClient)CSingleton<CNetClient>.Instance.GetClient(CNetClient.E_CLIENT.CLIENT_PVP);
        pvp.pConnectInfo.strIP = room.pvp_ip_address.str;
        pvp.pConnectInfo.iPort = room.pvp_port.n;
        Assert.True(CSingleton<CNetClient>.Instance.ConnectPVPServer());
        Assert.Equal(101, Assert.IsType<PVPServer.CPVPPacket.PVP_C_RES_LOGIN>(Next(pvp)).roomIndex.n);
        pvp.Disconnect();
    }

    [Fact]
    public void HttpServesPatchFilesImagesAndUploads()
    {
        CHttpServer http = TestHost.StartHttp(server, "patch.local", "images.example", "upload.example");

        Assert.Equal("<version number=\"2\"><file name=\"ui.bundle\" size=\"11\"/></version>", new UnityEngine.WWW("http://patch.local/patch/version.xml").text);
        Assert.Equal("ui bundle 2", new UnityEngine.WWW("http://patch.local/patch/ui.bundle").text);
        Assert.NotEmpty(new UnityEngine.WWW("http://images.example/images/shop/monthly_pack.jpg").bytes);

        UnityEngine.WWWForm form = new UnityEngine.WWWForm();
        form.AddBinaryData("file", new byte[] { 1, 2, 3 }, "shot.png", "image/png");
        string[] links = new UnityEngine.WWW("http://upload.example/api/fileup/upload.php", form).text.Split("__sep__");
        Assert.Equal(3, links.Length);
        Assert.Equal(new byte[] { 1, 2, 3 }, new UnityEngine.WWW(links[0]).bytes);
        http.Stop();
    }
}
