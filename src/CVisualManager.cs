using UnityEngine;

/// <summary>
/// The look of the models in the scene.
/// </summary>
public class CVisualManager : CManager
{
	// Sets the alpha of a colour of every skinned mesh of the model.
	public void SetSkinnedMeshTextureAlpha(GameObject model, string strProperty, float fAlpha)
	{
		foreach( SkinnedMeshRenderer renderer in model.GetComponentsInChildren<SkinnedMeshRenderer>(true) )
		{
			Color color = renderer.material.GetColor(strProperty);
			color.a = fAlpha;
			renderer.material.SetColor(strProperty, color);
		}
	}
}
