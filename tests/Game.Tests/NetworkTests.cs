/*
 * Exercises the game client's socket against the host's server. A request sent before login or
 * while disconnected comes back as an error packet that the client keeps and can resend with
 * SendC_GS_ErrorPacket, and a result-only reply is handed out as an acknowledgement.
 */
using System;
using System.Threading;
using CommonNet;
using GameServer;
using NetworkLibrary;
using NetworkLibrary.Packet;
using Xunit;
using static GameServer.CGamePacket;

public class NetworkTests : IDisposable
{
    readonly TestHost host = new TestHost();
    CGameClient client => host.client;

    public void Dispose()
    {
        host.Dispose();
    }

    /// <summary>
    /// Polls for up to 500 tries, 10 ms apart, about five seconds in all, then throws
    /// TimeoutException.
    /// </summary>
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

    [Fact]
    public void ServerErrorComesBackAsErrorPacketAndIsSentAgain()
    {
        client.Connect();
        client.SendC_GS_MAIL_LIST();
        // The mail list is asked for before the main entry has logged in, so it fails with
        // FAIL_NOT_LOGIN and is kept for resending.
        PKS_PACKET error = Next(client);
        Assert.Equal(ErrorNum.FAIL_NOT_LOGIN, (ErrorNum)error.sError);
        Assert.True(client.ExistsErrorPacket());

        client.SendC_GS_MAIN_ENTER(false);
        Next(client);
        // After login the resend succeeds and clears the kept request; the four mails with serials
        // 11 to 14 arrive, and a second resend returns false because nothing is kept.
        Assert.True(client.SendC_GS_ErrorPacket());
        Assert.False(client.ExistsErrorPacket());
        GS_C_MAIL_LIST mails = Assert.IsType<GS_C_MAIL_LIST>(Next(client));
        Assert.Equal(new long[] { 11, 12, 13, 14 }, Array.ConvertAll(mails.m_PackMailInfoArray.array, m => m.m_nSerial.n));
        Assert.False(client.SendC_GS_ErrorPacket());
    }

    [Fact]
    public void AnAcknowledgementIsHandedOutSoTheScreensWaitForItEnds()
    {
        client.Connect();
        client.SendC_GS_MAIN_ENTER(false);
        Next(client);
        client.SendC_GS_FLAG_EGG();   // answered with its result only
        PKS_PACKET ack = Next(client);
        Assert.Equal((0, 0, true, false), (ack.GetSUB(), (int)ack.sError, client.ExistLastPacket(), client.ExistsErrorPacket()));
    }

    [Fact]
    public void ReconnectAfterDisconnectWorksAndLostRequestsBecomeErrorPackets()
    {
        client.Connect();
        client.Disconnect();
        // Sent while disconnected, the request fails with FAIL_NETWORK and is kept; after
        // reconnecting, the resend brings the main entry back.
        client.SendC_GS_MAIN_ENTER(false);
        Assert.Equal(ErrorNum.FAIL_NETWORK, (ErrorNum)Next(client).sError);
        Assert.True(client.ExistsErrorPacket());

        Assert.True(client.Connect());
        Assert.True(client.SendC_GS_ErrorPacket());
        Assert.IsType<GS_C_MAIN_ENTER>(Next(client));

        // A request that is lost when the server stops also comes back as a kept network error.
        host.server.Stop();
        client.SendC_GS_DAILY_CHECK();
        Assert.Equal(ErrorNum.FAIL_NETWORK, (ErrorNum)Next(client).sError);
        Assert.True(client.ExistsErrorPacket());
    }
}
