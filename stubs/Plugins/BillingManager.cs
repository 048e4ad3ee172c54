// Stand-in for the platform billing plug-in (the store's purchase dialog). No one pays on this host:
// a purchase is cancelled and its callback gets no receipt, unless a test has set the stand-in to
// pay. A paid purchase yields the receipt "<index>|<payload>|<guid>|<sig>", sig being the lowercase
// hex HMAC-SHA256 of the rest under ReceiptKey (text asset Settings/Billing), which the game server
// stand-in checks.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

public class BillingManager
{
    public static BillingManager instance { get; } = new BillingManager();

    private bool m_bPaying;

    // Tests only.
    public void SetPaying(bool paying) { m_bPaying = paying; }

    public void Purchase(int index, string payload, string guid, Action<string> purchaseCallback)
    {
        if (!m_bPaying)
        {
            Debug.Log("Billing: purchase " + index + " cancelled, nothing paid");
            return;
        }
        string receipt = index + "|" + payload + "|" + guid;
        byte[] sig = HMACSHA256.HashData(Encoding.UTF8.GetBytes(CNetClient.ReadSetting("Settings/Billing", "ReceiptKey")), Encoding.UTF8.GetBytes(receipt));
        purchaseCallback(receipt + "|" + Convert.ToHexString(sig).ToLowerInvariant());
    }
}
