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

	// The initial, medial and final jamo indexes of a syllable (5 bits each in the KSSM code).
	public struct KSSM
	{
		public byte initial;
		public byte medial;
		public byte final;
	}
}
