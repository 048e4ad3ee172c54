using UnityEngine;

/// <summary>
/// A unit's model in the scene and the resource it came from.
/// </summary>
public class CVisual
{
	public GameObject objVisual;
	public string m_strPath;

	public void Init(string pathName)
	{
		m_strPath = pathName;
	}
}
