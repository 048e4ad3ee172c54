/*
 * Holds the state of a text label built from 12-by-12 glyphs. Each instance keeps its own layout
 * settings and cached results for its text. All instances share static tables, split into initial,
 * medial, final and symbol parts.
 */
using System.Collections.Generic;
using UnityEngine;

public partial class Gulim12Text : TextLabel {
	public bool isVisible = true;
	public string text = string.Empty;
	public Gulim12Text.FontAlign align;
	public Gulim12Text.VerticalFontAlign verticalAlign;
	public Color color = new Color(0f, 0f, 0f, 1f);
	public int maxWidth = 1000;
	private float textureWidth = 512f;
	private float textureHeight = 256f;
	private const float glyphWidth = 12f;
	private const float glyphHeight = 12f;
	public Material fontMaterial;
	public int option;
	private int charCount;
	private float textWidth;
	private string cachedText;
	private Gulim12Text.KSSM[] codes;
	/// <summary>
	/// These tables are static, so every label shares one copy of them.
	/// </summary>
	private static short[] initialOffsets;
	private static byte[,,] initialGlyphs;
	private static short[] medialOffsets;
	private static byte[,,] medialGlyphs;
	private static short[] finalOffsets;
	private static byte[,,] finalGlyphs;
	private static byte[] initialMap;
	private static byte[] medialMap;
	private static byte[] finalMap;
	private static byte[] symbolMap;
	private static Dictionary<char, byte> initialIndex;
	private static Dictionary<char, byte> medialIndex;
	private static Dictionary<char, byte> finalIndex;
	private static Dictionary<char, byte> symbolIndex;
}
