/// <summary>
/// The tutorial's steps. GoToNextStep moves on from the step the screen shows; the tutorial scene
/// is not in this part.
/// </summary>
public class CTutorialControl : CControl
{
	public int m_nStep = 0;

	public void GoToNextStep(object owner)
	{
		m_nStep++;
	}
}
