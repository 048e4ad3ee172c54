/// <summary>
/// The checks whose popups can be raised again and again while their state lasts.
/// </summary>
public class CHECK_CONTROLLER
{
	public enum CHECK_TYPE
	{
		NOTICE,
		OVERLAP,
		NETWORK_CHECK,
	}
}
