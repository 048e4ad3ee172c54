/// <summary>
/// What the patch step learned about this run of the app.
/// </summary>
public class CPatchData
{
	// Whether the app is to close rather than go on (nothing in this part sets it); a server wait then
	// retries instead of warning.
	public bool m_bCloseApp = false;

	public bool IsCloseApp()
	{
		return m_bCloseApp;
	}
}
