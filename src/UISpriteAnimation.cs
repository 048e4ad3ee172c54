using System;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Sprite animation used by the UI. Attaches itself to the specified sprite and animates it by cycling through sprites
/// that have names starting with the specified pattern.
/// </summary>

[RequireComponent(typeof(UISprite))]
public class UISpriteAnimation : MonoBehaviour
{
	// Sprite component being animated
	UISprite _sprite;

	// Time accumulated since the last frame change
	float _delta = 0f;

	// Index into frame sequence
	int _index = 0;

	[SerializeField] int _framesPerSecond = 30;
	// Sprites in this animation will have names starting with this value
	[SerializeField] string _namePrefix = string.Empty;

	// Looping means that the animation will automatically restart once finished
	[SerializeField] bool _loop = true;

	/// <summary>
	/// Number of frames in the animation.
	/// </summary>

	public int frames { get { return _spriteNames.Count; } }

	bool _active = true;

	// Cached list of sprites to animate
	List<string> _spriteNames = new List<string>();

	/// <summary>
	/// Framerate in frames per second. Increase for faster animation.
	/// </summary>

	public int framesPerSecond { get { return _framesPerSecond; } set { _framesPerSecond = value; } }

	/// <summary>
	/// Sprite prefix. All sprites starting with this value will be used in the animation.
	/// </summary>

	public string namePrefix { get { return _namePrefix; } set { if (_namePrefix != value) { _namePrefix = value; RebuildSpriteList(); } } }

	/// <summary>
	/// If set to 'true', animation will automatically loop back to the beginning after it has reached the end.
	/// </summary>

	public bool loop { get { return _loop; } set { _loop = value; } }

	/// <summary>
	/// Is the animation still playing?
	/// </summary>

	public bool isPlaying { get { return _active; } }

	// Rebuild the sprite list first thing
	void Start() { RebuildSpriteList(); }

	// Advance the animation by one frame whenever enough time has passed
	void Update()
	{
		// With fewer than two frames nothing animates, and a rate of zero or less is skipped,
		// which keeps the division below from seeing zero.
		if (_active && _spriteNames.Count > 1 && Application.isPlaying && _framesPerSecond > 0f)
		{
			_delta += Time.deltaTime;
			var frameTime = 1f / _framesPerSecond;

			if (frameTime < _delta)
			{
				// Carry the leftover time into the next frame so the average rate holds. At 30 fps
				// one frame lasts about 0.033 s, so a _delta of 0.05 leaves about 0.017. At most
				// one frame advances per Update.
				_delta = (frameTime > 0f) ? _delta - frameTime : 0f;

				if (_active)
				{
					_sprite.spriteName = _spriteNames[_index];
					_sprite.MakePixelPerfect();
				}

				if (++_index >= _spriteNames.Count)
				{
					_index = 0;
					// A non-looping animation stops here after its last frame has been shown.
					_active = loop;
				}
			}
		}
	}

	// Rebuild the list of sprite names matching the prefix
	void RebuildSpriteList()
	{
		// Fetched here because the namePrefix setter can run before Start.
		if (_sprite == null) _sprite = GetComponent<UISprite>();
		_spriteNames.Clear();
		if (_sprite != null && _sprite.atlas != null)
		{
			List<UIAtlas.Sprite> sprites = _sprite.atlas.spriteList;
			for (int i = 0, lenght = sprites.Count; i < lenght; i++)
			{
				var sprite = sprites[i];
				if (string.IsNullOrEmpty(_namePrefix) || sprite.name.StartsWith(_namePrefix))
				{
					_spriteNames.Add(sprite.name);
				}
			}
			// The default string order means numbered frames need equal-width digits, e.g. frame02
			// before frame10.
			_spriteNames.Sort();
		}
		// A shorter list starts again from its first frame.
		if (_index >= _spriteNames.Count) _index = 0;
	}

	/// <summary>
	/// Reset the animation to the beginning.
	/// </summary>

	public void Reset()
	{
		_active = true;
		_index = 0;

		if (_sprite != null && _spriteNames.Count > 0)
		{
			_sprite.spriteName = _spriteNames[_index];
			_sprite.MakePixelPerfect();
		}
	}
}
