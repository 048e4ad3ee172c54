using System.Collections;
using UnityEngine;

/// <summary>
/// Destroys its object once the delay has passed (effects that remove themselves).
/// </summary>
public class CDelayDestroy : MonoBehaviour
{
	public float m_fDelay = 2f;

	IEnumerator Start()
	{
		yield return new WaitForSeconds(m_fDelay);
		Destroy(gameObject);
	}
}
