using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The units of the scene, by unique ID. Monsters are the enemies of every other unit.
/// </summary>
public class CUnitManager : CManager
{
	List<CUnit> m_lstUnit = new List<CUnit>();
	int m_nLastID = 0;

	// Takes the unit in and gives it its unique ID.
	public void AddUnit( CUnit unit )
	{
		unit.uniqueID = ++m_nLastID;
		m_lstUnit.Add( unit );
	}

	public CUnit GetUnit( int uniqueID )
	{
		return m_lstUnit.Find( u => u.uniqueID == uniqueID );
	}

	public CUnit GetUserUnit()
	{
		return m_lstUnit.Find( u => u.unitType == CUnit.e_UnitType.user );
	}

	// The nearest unit of the other side; a dead one only when bIncludeDie.
	public CUnit SearchToNearestEnemy( CUnit unit, bool bIncludeDie )
	{
		CUnit nearest = null;
		float fNearest = float.MaxValue;

		foreach( CUnit other in m_lstUnit )
		{
			if( ( other.unitType == CUnit.e_UnitType.monster ) == ( unit.unitType == CUnit.e_UnitType.monster ) )
				continue;
			if( other.unitState.isDie && !bIncludeDie )
				continue;

			float fDistance = Vector3.Distance( unit.moveInfo.position, other.moveInfo.position );
			if( fDistance < fNearest )
			{
				fNearest = fDistance;
				nearest = other;
			}
		}
		return nearest;
	}
}
