using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the triggers made for later and fires each when its time comes.
/// </summary>
public class CTriggerManager : CManager
{
	List<CTriggerEnableCollision> m_lstTrigger = new List<CTriggerEnableCollision>();

	public void CreateTrigger( CTriggerEnableCollision trigger )
	{
		m_lstTrigger.Add( trigger );
	}

	void Update()
	{
		foreach( CTriggerEnableCollision trigger in m_lstTrigger.FindAll( t => t.m_fTime <= Time.time ) )
		{
			m_lstTrigger.Remove( trigger );
			trigger.Execute();
		}
	}
}
