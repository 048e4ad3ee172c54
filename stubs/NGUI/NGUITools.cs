// Stand-in for NGUI (the UI library is not here): NGUITools and ByteReader, with the members the game calls.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
    static AudioSource mSource;

    /// <summary>Plays the clip once through one shared audio source, as NGUI does through the listener.</summary>
    public static AudioSource PlaySound(AudioClip clip, float volume, float pitch)
    {
        if (clip == null || volume <= 0.01f) return null;
        if (mSource == null)
        {
            GameObject go = new GameObject("NGUITools.PlaySound");
            UnityEngine.Object.DontDestroyOnLoad(go);
            mSource = go.AddComponent<AudioSource>();
        }
        mSource.clip = clip;
        mSource.Play();
        return mSource;
    }

    public static void SetActive(GameObject go, bool state)
    {
        if (go != null) go.SetActive(state);
    }

    /// <summary>The first T on the object or on one of its parents.</summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
        {
            T comp = t.gameObject.GetComponent<T>();
            if (comp != null) return comp;
        }
        return null;
    }
}

/// <summary>Reads a text asset line by line; blank lines are skipped.</summary>
public class ByteReader
{
    readonly string[] mLines;
    int mIndex;

    public ByteReader(TextAsset asset)
    {
        mLines = (asset != null ? asset.text : string.Empty).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
    }

    public bool canRead { get { return mIndex < mLines.Length; } }

    public string ReadLine() { return canRead ? mLines[mIndex++] : null; }

    /// <summary>`key = value` lines; `//` lines are comments and `\n` in a value is a line break.</summary>
    public Dictionary<string, string> ReadDictionary()
    {
        Dictionary<string, string> dict = new Dictionary<string, string>();
        for (string line = ReadLine(); line != null; line = ReadLine())
        {
            if (line.StartsWith("//")) continue;
            string[] split = line.Split(new[] { '=' }, 2);
            if (split.Length == 2) dict[split[0].Trim()] = split[1].Trim().Replace("\\n", "\n");
        }
        return dict;
    }
}
