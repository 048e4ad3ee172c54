using UnityEngine;

/// <summary>
/// Marks a collider of a unit's model as one of its collision parts (the weapon ...).
/// </summary>
public class CCollisionProcess : MonoBehaviour
{
	public enum e_CollisionPart
	{
		WEAPON,
	}

	public e_CollisionPart collisionPart;
}
