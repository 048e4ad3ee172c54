using System.Collections;

/// <summary>
/// The inventory screen (its scene is not in this build): its list and new-item mark.
/// </summary>
public class CInvenPartUI : CUI
{
	public IEnumerator InitScroll()
	{
		yield return null;
		ExistNewItem();
	}

	public void ExistNewItem()
	{
		ActiveUI("new_item", CSingleton<CGlobalUI>.Instance.NewItems.Count > 0);
	}
}
