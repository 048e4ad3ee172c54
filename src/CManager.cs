using System;
using UnityEngine;

/// <summary>
/// Base of the in-game managers. The scene's Manager object holds one of each, made at first use
/// and reached by its EManagerID.
/// </summary>
public class CManager : MonoBehaviour
{
	public enum EManagerID
	{
		MI_START_INIT,
		MI_SOUND_MANAGER,
		MI_UNIT_MANAGER,
		MI_TRIGGER_MANAGER,
	}

	// The manager class of each EManagerID, in its order.
	static readonly Type[] s_managerTypes = { typeof( CVisualManager ), typeof( CSoundManager ), typeof( CUnitManager ), typeof( CTriggerManager ) };

	static GameObject s_goManager;

	public static CManager Get( EManagerID eID )
	{
		if( s_goManager == null )
			s_goManager = new GameObject( "Manager" );

		Type type = s_managerTypes[ (int)eID ];
		return (CManager)( s_goManager.GetComponent( type ) ?? s_goManager.AddComponent( type ) );
	}
}
