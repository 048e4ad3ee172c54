/// <summary>
/// A player's fighting figures, worked out from the player's level and equipped items.
/// </summary>
public class CPlayerInfo
{
	public const float MIN_ACC = 0.0f;
	public const float MAX_ACC = 100.0f;

	public float m_fHP;
	public float m_fAddHP;
	public float m_fATK;
	public float m_fAddATK;
	public float m_fDEF;
	public float m_fPDEF;
	public float m_fACC;
	public float m_fCRI;
	public float m_fCriDamage;
	public float m_fEnergyRecharge;
	public float m_fHPRecharge;
	public float m_fSlow;
	public float ATT { get { return m_fATK; } }
	public float DEF { get { return m_fDEF; } }

	// The result of the last match.
	public int btModeType;
	public int btUseRevKit;
	public int dwUsingRevID;
	public int dwDScore;
	public int nKill;
	public int nDeath;
	public int nHandDeviceType;
}
