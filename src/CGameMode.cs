/*
 * Holds the state of the current play session: game mode id, stage index, boss and dungeon flags,
 * gold and experience gained, match result and the turn phase. SetMapType records the map type, a
 * consumption byte and a bot flag, and from them derives the PvP and multi-raid flags.
 * IsMultiRaidGame, NeedPVPNetWork and bPVPMode only read those flags, so SetMapType must run for a
 * new map before they are queried. ClearMode resets the stage flags and hero power but leaves
 * gold, experience, turn state and result fields untouched.
 */
using UnityEngine;

public class CGameMode
{
    public int nGameMode = 10001; //10000 : SinglePlay
    public int nStageIndex;
    /// <summary>
    /// roomIndex and m_gameStage are two names for nStageIndex, so writing through either one
    /// changes what all three return.
    /// </summary>
    public int roomIndex { get { return nStageIndex; } set { nStageIndex = value; } }
    public int m_gameStage { get { return nStageIndex; } set { nStageIndex = value; } }
    public byte byHero_Power = 1; // 네트워크로 받은 유져의 Power

    // 인게임에 들어가면 계속 유지해야 할 변수들.
    public long nGainGold;
    public long nGainExp;
    public bool bBossStage = false;
    public bool bSurvivalmode; //부대전멘버 거점필드 모드
    public bool bRaidPartyMode; //부대전멘버 거점필드 모드
    public bool bLeaveDungeon;
    public bool bEventDungeon;
    // The match's outcome as the game scene leaves it (CResultUI reports it); mNextMap is the map the result offers next.
    public bool mWin;
    public int mRating;
    public int mReviveCount;
    public int mContinueCount;
    public int mNextMap;

    //턴생성 구체적 타입.
    public enum e_TurnType
    {
        ready_defense,
        sync_defense,
        begin_defense,
        defense,

        ready_attack,
        sync_attack,
        begin_attack,
        attack,

        /// <summary>
        /// count comes after the eight phases, so it equals 8; eUser and eBoss below reuse the
        /// values of ready_attack and ready_defense and add no new values.
        /// </summary>
        count,

        eUser = ready_attack,
        eBoss = ready_defense,
    }
    /// <summary>
    /// Starts at ready_defense, the same value as eBoss, and turnType reads and writes this same
    /// field.
    /// </summary>
    public e_TurnType e_TurnMode = e_TurnType.ready_defense;
    public e_TurnType turnType { get { return e_TurnMode; } set { e_TurnMode = value; } }
    public int nMakeTurnCount = 0;
    public int turnCount { get { return nMakeTurnCount; } set { nMakeTurnCount = value; } }
    public bool forceUserTurn;

    bool m_bPVPMode = false;

    public const float GROUND_SPACE = 5f;
    public const float AIR_SPACE = 2.5f;
    public const float SCAN_SPACE = 3f;

    public const float DECREASE_HP_PER_SEC = 0.3f;
    public const float REGEN_HP = 12f;

    public const int GAUGE_LEVEL = 8;

    bool m_bBotGame = false;

    stMapInfo.e_Type m_eMapType;
    byte m_byConsume;

    bool m_bPVEMultiRaidGame = false;


    public void OnDestroy()
    {
    }

    public void Init()
    {
    }

    public void ClearMode()
    {
        bBossStage = false;
        bSurvivalmode = false;
        bRaidPartyMode = false;
        bLeaveDungeon = false;
        bEventDungeon = false;
        byHero_Power = 1;
    }

    public bool bPVPMode
    {
        get { return m_bPVPMode; }
    }

    public bool GetBotGame()
    {
        return m_bBotGame;
    }

    public void SetMapType(stMapInfo.e_Type eMapType, byte byConsume = 0, bool bBotGame = false)
    {
        m_eMapType = eMapType;
        m_byConsume = byConsume;
        m_bBotGame = bBotGame;

        // Map types not listed here leave m_bPVPMode and m_bPVEMultiRaidGame at whatever the
        // previous call set.
        switch( m_eMapType )
        {
            case stMapInfo.e_Type.normal:
            case stMapInfo.e_Type.survival:
                m_bPVEMultiRaidGame = false;
                m_bPVPMode = false;
                break;
            case stMapInfo.e_Type.pvp:
            case stMapInfo.e_Type.pve_normal:
            case stMapInfo.e_Type.pve_gauge:
            case stMapInfo.e_Type.pve_cooltime:
                if( m_bBotGame )
                {
                    // In a bot game, PvP mode turns on only when the account rank is zero or
                    // below: rank 0 gives true, rank 5 gives false.
                    m_bPVPMode = (CSingleton<CClient>.instance.pcaAccountInfo.m_nAccount.m_nRank <= 0);
                    m_bPVEMultiRaidGame = false;
                }
                else
                {
                    m_bPVPMode = false;
                    // A consume value of 2 or more marks a multi-raid game; for example, pve_gauge
                    // with byConsume 2 sets the flag, while byConsume 1 clears it.
                    if( 2 <= m_byConsume )
                        m_bPVEMultiRaidGame = true;
                    else
                        m_bPVEMultiRaidGame = false;
                }
            break;
        }
    }

    public stMapInfo.e_Type GetMapType()
    {
        return m_eMapType;
    }

    public bool IsMultiRaidGame()
    {
        bool bRet = false;

        if( m_bPVEMultiRaidGame )
        {
            // The flag alone is not enough: a pvp map with byConsume 2 sets m_bPVEMultiRaidGame,
            // yet this method still returns false for it.
            if( m_eMapType == stMapInfo.e_Type.pve_normal || m_eMapType == stMapInfo.e_Type.pve_gauge || 
                m_eMapType == stMapInfo.e_Type.pve_cooltime )
            {
                bRet = true;
            }
        }

        return bRet;
    }

    public bool NeedPVPNetWork()
    {
        // Unlike IsMultiRaidGame this skips the map type check, so the pvp map with byConsume 2
        // returns true here.
        return m_bPVEMultiRaidGame;
    }
}
