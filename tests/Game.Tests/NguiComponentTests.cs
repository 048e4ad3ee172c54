/*
 * Drives three NGUI widgets on bare game objects and checks their effect frame by frame or after a
 * sent message. The first is a sprite animation that picks its frames by name prefix, the second
 * an object that follows a checkbox's state, and the third a button sound that depends on the
 * effects option. FrameDriver.Step advances time. The results are read back from the sprite name,
 * the target's active flag or the last clip played, and each test destroys the objects it made.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class NguiComponentTests
{
    [Fact]
    public void SpriteAnimationStepsThroughThePrefixedFramesAtItsRate()
    {
        Time.timeScale = 1f;
        var atlas = new GameObject("atlas").AddComponent<UIAtlas>();
        // The names are added out of order, with another prefix mixed in. The expected sequence
        // below holds only the "run" sprites, in name order.
        foreach (string name in new[] { "run03", "idle01", "run01", "run02", "idle02" })
            atlas.spriteList.Add(new UIAtlas.Sprite { name = name });
        var go = new GameObject("anim");
        var sprite = go.AddComponent<UISprite>();
        sprite.atlas = atlas;
        var anim = go.AddComponent<UISpriteAnimation>();
        anim.namePrefix = "run";
        anim.framesPerSecond = 10;
        anim.loop = false;

        var shown = new List<string>();
        // With 0.07 s steps the elapsed time is 0.07, 0.14, 0.21, 0.28, 0.35, 0.42 and 0.49.
        // Nothing is shown before 0.1 s. Frame one appears at 0.14, frame two at 0.21 and frame
        // three at 0.35. Past 0.4 the animation has no frame left and, since it does not loop,
        // stops.
        for (int i = 0; i < 7; i++)
        {
            FrameDriver.Step(0.07f);   // a frame is due every 0.1 s
            shown.Add(sprite.spriteName);
        }
        Assert.Equal(new[] { null, "run01", "run02", "run02", "run03", "run03", "run03" }, shown);
        Assert.False(anim.isPlaying);   // not looping: stops after its last frame

        anim.Reset();
        anim.loop = true;
        FrameDriver.Step(0.11f);
        FrameDriver.Step(0.11f);
        anim.namePrefix = "idle";   // two frames, while the third of "run" is next
        // The frame list is rebuilt from the new prefix and has only two entries, so the next
        // index is past its end. With looping on, the step wraps to the first idle frame.
        FrameDriver.Step(0.11f);
        Assert.Equal("idle01", sprite.spriteName);
        Object.DestroyImmediate(go);
        Object.DestroyImmediate(atlas.gameObject);
    }

    [Fact]
    public void CheckboxControlledObjectShowsAndHidesItsTargetOnActivate()
    {
        var target = new GameObject("target");
        var go = new GameObject("checkbox");
        go.AddComponent<UICheckbox>();   // starts checked
        var controlled = go.AddComponent<UICheckboxControlledObject>();
        controlled.target = target;

        go.SendMessage("OnClick");   // unchecks: the checkbox sends OnActivate(false)
        Assert.False(target.activeSelf);
        go.SendMessage("OnClick");
        Assert.True(target.activeSelf);

        controlled.inverse = true;
        controlled.enabled = false;
        controlled.enabled = true;   // OnEnable syncs with the checked box, inverted
        Assert.False(target.activeSelf);
        Object.DestroyImmediate(go);
        Object.DestroyImmediate(target);
    }

    /// <summary>
    /// Gives the clip last set on the AudioSource of the object named NGUITools.PlaySound, or null
    /// when no sound has been played yet.
    /// </summary>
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
        // The default trigger is the click, so the first clip plays on OnClick.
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
        // With effects off the hover plays nothing, so the last clip played is still the earlier
        // one.
        Assert.NotSame(sound.audioClip, Played());
        // The option lives in a shared singleton, so it is set back on for later tests.
        option.eFX = COptionControl.E_FX.FX_ON;
        Object.DestroyImmediate(go);
    }
}
