/// <summary>
/// Decides whether a periodic task should run now, either when a set amount of time has passed or
/// once every N calls. In time mode IsNowUpdateTime compares the given time with the last firing; a
/// normal firing advances that mark by one period to keep a steady cadence, while a gap beyond a
/// catch-up limit of 1.2 periods, capped at 20, resets it to the current time. In count mode each
/// call bumps a counter and fires every Nth call. A period or count of zero makes every call fire.
/// </summary>
public class CPeriodUpdate
{
    public enum E_UPDATE_TYPE
    {
        UPDATE_TYPE_TIME,
        UPDATE_TYPE_COUNT
    }

    float m_fUpdatePeriod;
    float m_fUpdatePeriod_Max;
    float m_PrevUpdateTime;

    int m_nUpdate_Count;
    int m_nUpdate_Counter;
    E_UPDATE_TYPE m_eUpdateType;

    public CPeriodUpdate(float fUpdatePeriod) 
    {
        UpdatePeriod(fUpdatePeriod);
        // Starting at 0 means the first firing waits until the given time reaches one period.
        m_PrevUpdateTime = 0f;

        m_eUpdateType = E_UPDATE_TYPE.UPDATE_TYPE_TIME;
    }

    /// <summary>
    /// This constructor sets only the count fields, leaving the period fields at zero.
    /// </summary>
    public CPeriodUpdate(int nUpdate_Count)
    {
        m_nUpdate_Count = nUpdate_Count;
        m_eUpdateType = E_UPDATE_TYPE.UPDATE_TYPE_COUNT;
    }

    /// <summary>
    /// Passes 0 as the time, which suits count mode where the time argument is ignored.
    /// </summary>
    public bool IsNowUpdateTime()
    {
        return IsNowUpdateTime(0f);
    }

    public bool IsNowUpdateTime(float flNowTime)
    {
        switch(m_eUpdateType)
        {
            case E_UPDATE_TYPE.UPDATE_TYPE_TIME:
                {
                    if (m_fUpdatePeriod == 0f)
                        return true;

                    if (flNowTime - m_PrevUpdateTime >= m_fUpdatePeriod)
                    {
                        // Example with period 1, so the limit is 1.2: at time 1.1 the mark moves
                        // from 0 to 1, but a next call at 2.5 finds 1.5 elapsed and sets the mark
                        // to 2.5.
                        if (flNowTime - m_PrevUpdateTime > m_fUpdatePeriod_Max)
                            m_PrevUpdateTime = flNowTime;
                        else
                            m_PrevUpdateTime += m_fUpdatePeriod;


                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            case E_UPDATE_TYPE.UPDATE_TYPE_COUNT:
                {
                    // The counter goes up before the checks, so with a count of 3 the third, sixth
                    // and later calls return true.
                    ++m_nUpdate_Counter;

                    // A count of zero fires on every call, and this check also keeps the modulo
                    // below from dividing by zero.
                    if (m_nUpdate_Count == 0)
                    {
                        m_nUpdate_Counter = 0;
                        return true;
                    }

                    if (( m_nUpdate_Count != 0 ) && ( ( m_nUpdate_Counter % m_nUpdate_Count ) == 0 ))
                    {
                        m_nUpdate_Counter = 0;
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
        }
        // Reached only if m_eUpdateType holds a value outside the two enum members.
        return true;
    }

    public float fUpdatePeriod
    {
        get { return m_fUpdatePeriod; }
        // The catch-up limit follows the new period.
        set { UpdatePeriod(value); }
    }

    public int nUpdate_Count
    {
        get { return m_nUpdate_Count; }
        set { m_nUpdate_Count = value; }
    }

    void UpdatePeriod(float fUpdatePeriod)
    {
        m_fUpdatePeriod = fUpdatePeriod;
        // The limit is 1.2 periods, up to 20: a period of 10 gives 12, while a period of 50 gives
        // 20, so each firing at that period resets to the current time.
        m_fUpdatePeriod_Max = m_fUpdatePeriod * 1.2f;

        if (m_fUpdatePeriod_Max > 20f)
            m_fUpdatePeriod_Max = 20f;
    }

    float PrevUpdateTime()
    {
        return m_PrevUpdateTime;
    }

    void PrevUpdateTime(float fPrevChecking)
    {
        m_PrevUpdateTime = fPrevChecking;
    }

    /// <summary>
    /// Moves the reference mark to the given time, so the next firing comes one full period after
    /// it.
    /// </summary>
    void ResetUpdate(float fNowTime)
    {
        m_PrevUpdateTime = fNowTime;
    }
}
