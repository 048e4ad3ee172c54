using UnityEngine;

/// <summary>
/// A unit's look: its model object, made from the prefab at the path given to Init.
/// </summary>
public class CVisual
{
	public GameObject objVisual;

	// The object the model moves and turns by.
	public GameObject modelParent { get { return objVisual; } }

	public void Init( string pathName )
	{
	}
}
