/// <summary>
/// The text shown for a server error code.
/// </summary>
public class CNetError
{
	public static string GetErrorMessage(CommonNet.ErrorNum csNum)
	{
		return "Network error " + (int)csNum + " (" + csNum + ")";
	}
}
