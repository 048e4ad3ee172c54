using UnityEngine;

/// <summary>
/// Disable or enable the chosen object(s) based on the state of the checkbox.
/// </summary>

public class UICheckboxControlledObject : MonoBehaviour
{
	public GameObject target;
	public bool inverse = false;

	/// <summary>
	/// Set the initial state.
	/// </summary>

	void OnEnable ()
	{
		UICheckbox cb = GetComponent<UICheckbox>();
		// Syncs the target with the checkbox's current state whenever this component is enabled.
		if (cb != null) OnActivate(cb.isChecked);
	}

	/// <summary>
	/// If the checkbox is clicked, update the target objects.
	/// </summary>

	void OnActivate (bool isChecked)
	{
		if (target != null)
		{
			// With inverse set, a checked box hides the target.
			NGUITools.SetActive(target, inverse ? !isChecked : isChecked);
			// The enclosing panel is refreshed so it reflects the change.
			UIPanel panel = NGUITools.FindInParents<UIPanel>(target);
			if (panel != null) panel.Refresh();
		}
	}
}
