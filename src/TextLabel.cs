using UnityEngine;

/// <summary>
/// Base of the text label components.
/// </summary>
public class TextLabel : MonoBehaviour
{
}
