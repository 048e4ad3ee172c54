// Stand-in for NGUI (the UI library is not here): the tweens of a camera's field of view and size and of a sound's
// volume.
using UnityEngine;

public class TweenFOV : UITweener
{
    public float from = 60f, to = 60f;

    protected override void OnUpdate(float factor) { Camera c = GetComponent<Camera>(); if (c != null) c.fieldOfView = Lerp(from, to, factor); }
}

public class TweenOrthoSize : UITweener
{
    public float from = 1f, to = 1f;

    protected override void OnUpdate(float factor) { Camera c = GetComponent<Camera>(); if (c != null) c.orthographicSize = Lerp(from, to, factor); }
}

public class TweenVolume : UITweener
{
    public float from = 1f, to = 1f;

    protected override void OnUpdate(float factor) { AudioSource s = GetComponent<AudioSource>(); if (s != null) s.volume = Lerp(from, to, factor); }
}
