using UnityEngine;

/// <summary>
/// A unit's look: its model object, made from the prefab at pathName.
/// </summary>
public class CVisual
{
	public GameObject objVisual;
	public string pathName;

	// The object the model moves and turns by.
	public GameObject modelParent { get { return objVisual; } }

	public void Init( string pathName )
	{
		this.pathName = pathName;
	}
}
