/// <summary>
/// Text from bytes in the Unicode (UTF-16) encoding.
/// </summary>
public static class StringExtension
{
	public static string ConvertListBytesToStringByUniEncoding(byte[] bytes)
	{
		return System.Text.Encoding.Unicode.GetString(bytes);
	}
}
