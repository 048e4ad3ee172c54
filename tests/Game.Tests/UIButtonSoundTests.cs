using UnityEngine;
using Xunit;

public class UIButtonSoundTests
{
    static AudioClip Played() { return GameObject.Find("NGUITools.PlaySound")?.GetComponent<AudioSource>().clip; }

    [Fact]
    public void ButtonSoundPlaysOnItsTriggerOnlyWithTheEffectOptionOn()
    {
        var option = (COptionControl)CSingleton<CClient>.Instance.Control(CControl.EControlID.CI_OPTION_CONTROL);
        option.eFX = COptionControl.E_FX.FX_ON;
        var go = new GameObject("button");
        var sound = go.AddComponent<UIButtonSound>();
        var click = sound.audioClip = new AudioClip();
        go.SendMessage("OnClick");
        Assert.Same(click, Played());

        sound.trigger = UIButtonSound.Trigger.OnMouseOver;
        sound.audioClip = new AudioClip();
        go.SendMessage("OnClick");           // not its trigger
        go.SendMessage("OnHover", false);    // leaving is OnMouseOut
        Assert.Same(click, Played());
        go.SendMessage("OnHover", true);
        Assert.Same(sound.audioClip, Played());

        option.eFX = COptionControl.E_FX.FX_OFF;
        sound.audioClip = new AudioClip();
        go.SendMessage("OnHover", true);
        Assert.NotSame(sound.audioClip, Played());
        option.eFX = COptionControl.E_FX.FX_ON;
        Object.DestroyImmediate(go);
    }
}
