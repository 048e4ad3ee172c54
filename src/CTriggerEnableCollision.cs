/// <summary>
/// A trigger that turns a unit's collision part on or off at a set time.
/// </summary>
public class CTriggerEnableCollision
{
	// When it fires: the time given plus the delay.
	public float m_fTime;

	int m_nUnitID;
	CCollisionProcess.e_CollisionPart m_ePart;
	bool m_bEnable;

	public CTriggerEnableCollision( float fTime, float fDelay, int nUnitID, CCollisionProcess.e_CollisionPart ePart, bool bEnable )
	{
		m_fTime		= fTime + fDelay;
		m_nUnitID	= nUnitID;
		m_ePart		= ePart;
		m_bEnable	= bEnable;
	}

	// An ID no unit of the scene has is passed over.
	public void Execute()
	{
		CUnit unit = ( (CUnitManager)CManager.Get( CManager.EManagerID.MI_UNIT_MANAGER ) ).GetUnit( m_nUnitID );
		if( unit != null )
			unit.EnableCollision( m_ePart, m_bEnable );
	}
}
