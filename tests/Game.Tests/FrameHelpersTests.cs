/*
 * Tests of the frame helpers: CPeriodUpdate in time mode and count mode, CFPS driven by
 * FrameDriver frames, and CKeyboard building text from key-down events.
 */
using UnityEngine;
using Xunit;

public class FrameHelpersTests
{
    [Fact]
    public void PeriodInTimeModeKeepsRateInsideCatchUpWindowAndResetsAfterIt()
    {
        var period = new CPeriodUpdate(1f);
        Assert.False(period.IsNowUpdateTime(0.5f));
        Assert.True(period.IsNowUpdateTime(1.1f));   // inside 1.2: next is due at 2
        Assert.True(period.IsNowUpdateTime(2.0f));
        Assert.False(period.IsNowUpdateTime(2.9f));
        Assert.True(period.IsNowUpdateTime(5.0f));   // past the window: restarts from 5
        Assert.False(period.IsNowUpdateTime(5.9f));
    }

    [Fact]
    public void PeriodInCountModeFiresEveryNthCall()
    {
        var period = new CPeriodUpdate(3);
        Assert.Equal(new[] { false, false, true, false, false, true },
            new[] { period.IsNowUpdateTime(), period.IsNowUpdateTime(), period.IsNowUpdateTime(),
                    period.IsNowUpdateTime(), period.IsNowUpdateTime(), period.IsNowUpdateTime() });
    }

    [Fact]
    public void FpsCountsFramesOfTheDriverPerInterval()
    {
        var fps = new CFPS();
        for (int i = 0; i < 7; i++)
        {
            FrameDriver.Step(0.25f);
            fps.Update();
        }
        Assert.Equal(4f, fps.Fps);   // the window closes on the fifth frame, past one second: five frames in 1.25 s
        Assert.Equal(7, fps.AccumulateFrames);
    }

    static void Press(CKeyboard keyboard, KeyCode key, bool shift = false)
    {
        // Update reads the key from Event.current, so the event must be set before each call.
        Event.current = new Event { type = EventType.KeyDown, keyCode = key, shift = shift };
        keyboard.Update();
    }

    [Fact]
    public void KeyboardBuildsTextFromKeyDownsUpToItsLength()
    {
        GUIUtility.keyboardControl = 0;
        var keyboard = new CKeyboard { nMaxLength = 3 };
        Press(keyboard, KeyCode.H, true);
        Press(keyboard, KeyCode.I);
        Press(keyboard, KeyCode.Backspace);
        Press(keyboard, KeyCode.Alpha1, true);
        Press(keyboard, KeyCode.Keypad7);
        Press(keyboard, KeyCode.Z);
        Assert.Equal("H!7", keyboard.strInput);

        var closed = new CKeyboard();
        // A keyboard left at its defaults takes no keys.
        Press(closed, KeyCode.A);
        Assert.Equal("", closed.strInput);
    }
}
