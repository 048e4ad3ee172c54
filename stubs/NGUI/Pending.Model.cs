// Temporary: the NGUI types the model calls, with NGUI's signatures, until the NGUI stand-in has them.
using UnityEngine;

public class UIWidget : MonoBehaviour { }

public class UILabel : UIWidget
{
	public string text { get; set; }
	public string ࡵ { get { return text; } set { text = value; } }
}
