/// <summary>
/// The label's alignments, and a character in KSSM (johab) form.
/// </summary>
public partial class Gulim12Text
{
	public enum FontAlign
	{
		Left,
		Center,
		Right,
	}

	public enum VerticalFontAlign
	{
		Top,
		Middle,
		Bottom,
	}

	// A syllable in the KSSM code.
	public struct KSSM
	{
	}
}
