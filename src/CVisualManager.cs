using UnityEngine;

/// <summary>
/// Changes how unit models look.
/// </summary>
public class CVisualManager : CManager
{
	// Sets the alpha of the colour property on every skinned mesh of the model.
	public void SetSkinnedMeshTextureAlpha( GameObject modelObject, string strProperty, float fAlpha )
	{
		foreach( SkinnedMeshRenderer renderer in modelObject.GetComponentsInChildren<SkinnedMeshRenderer>( true ) )
		{
			Color color = renderer.material.GetColor( strProperty );
			color.a = fAlpha;
			renderer.material.SetColor( strProperty, color );
		}
	}
}
