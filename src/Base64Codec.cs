/// <summary>
/// Base64 text to bytes.
/// </summary>
public class Base64Codec
{
	public static byte[] FromBase64(string strBase64)
	{
		return System.Convert.FromBase64String(strBase64);
	}
}
