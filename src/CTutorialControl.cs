/// <summary>
/// The tutorial's steps. GoToNextStep moves on from the step the screen shows.
/// </summary>
public class CTutorialControl : CControl
{
	public int m_nStep = 0;
	public object m_cStepOwner;

	public void GoToNextStep(object owner)
	{
		m_cStepOwner = owner;
		m_nStep++;
	}
}
