/*
 * Tests for the simulated frame clock and the messaging bus: a veil's delayed fade-out, listener
 * priority and consumption, one-shot listeners, a throwing listener, and listeners changed during
 * a send. Each test calls TestGame.Setup first, then advances frames with Engine.Step or
 * Engine.Run.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LoopTests
{
    [Fact]
    public void VeilStartsItsDelayedFadeOutOnlyOnceTheDelayHasPassedOnTheClock()
    {
        TestGame.Setup();
        MAUVeil veil = Object.Instantiate(Resources.Load<GameObject>("UI/VeilCamera")).GetComponent<MAUVeil>();
        Material fade = veil.meshRendererFade.sharedMaterial;
        // An immediate fade-in plus one frame leaves the fade material at alpha 0, the baseline
        // for the delay checks.
        veil.FadeIn(0f);
        Engine.Step();
        Assert.Equal(0f, fade.color.a);

        // One second is 30 frames of the simulated clock.
        veil.FadeOut(0.5f, 1f);
        // After 29 frames the one-second delay, 30 frames, has not passed, so alpha is still 0.
        Engine.Run(29);
        Assert.Equal(0f, fade.color.a);
        // Three more frames reach frame 32, two past the delay; the range only requires the fade
        // to be under way, not finished.
        Engine.Run(3);
        Assert.InRange(fade.color.a, 0.1f, 0.9f);
    }

    [Fact]
    public void MessagingRunsListenersByPriorityUntilOneConsumesTheEvent()
    {
        TestGame.Setup();
        List<string> calls = new List<string>();
        MAUMessaging.Callback low = (e, p) => { calls.Add("low"); return false; };
        // Returns its first parameter, so the value given to Send decides whether this listener
        // consumes the event.
        MAUMessaging.Callback high = (e, p) => { calls.Add("high"); return (bool)p[0]; };
        MAUMessaging.Callback once = (e, p) => { calls.Add("once"); return false; };
        MAUMessaging.AddListener(GameEvent.Click, low, MAUMessaging.Priority.Low);
        MAUMessaging.AddListener(GameEvent.Click, high, MAUMessaging.Priority.High);
        // The trailing true registers this listener as one-shot, at the top priority.
        MAUMessaging.AddListener(GameEvent.Click, once, MAUMessaging.Priority.Highest, true);

        // With false nobody consumes the event, so Send returns false and all three run from
        // Highest down to Low.
        Assert.False(MAUMessaging.Send(GameEvent.Click, false));
        Assert.Equal(new[] { "once", "high", "low" }, calls);

        // The one-shot listener is gone, and a consumed event never reaches the lower priority.
        calls.Clear();
        Assert.True(MAUMessaging.Send(GameEvent.Click, true));
        Assert.Equal(new[] { "high" }, calls);
    }

    [Fact]
    public void AListenerThatThrowsDoesNotHoldBackLaterListenerChanges()
    {
        TestGame.Setup();
        List<string> calls = new List<string>();
        MAUMessaging.Callback faulty = (e, p) => throw new System.InvalidOperationException("faulty");
        MAUMessaging.AddListener(GameEvent.Click, faulty);
        // The exception escapes from Send to the caller.
        Assert.Throws<System.InvalidOperationException>(() => MAUMessaging.Send(GameEvent.Click));

        // A later remove, add and send must still work after the failed send.
        MAUMessaging.RemoveListener(GameEvent.Click, faulty);
        MAUMessaging.AddListener(GameEvent.Click, (e, p) => { calls.Add("later"); return false; });
        MAUMessaging.Send(GameEvent.Click);
        Assert.Equal(new[] { "later" }, calls);
    }

    [Fact]
    public void ListenersAddedOrRemovedDuringASendChangeOnlyLaterSends()
    {
        TestGame.Setup();
        List<string> calls = new List<string>();
        MAUMessaging.Callback late = (e, p) => { calls.Add("late"); return false; };
        MAUMessaging.Callback last = (e, p) => { calls.Add("last"); return false; };
        // Declared before it is assigned so the lambda can pass itself to RemoveListener.
        MAUMessaging.Callback first = null;
        first = (e, p) =>
        {
            calls.Add("first");
            MAUMessaging.RemoveListener(GameEvent.Click, first);
            MAUMessaging.RemoveListener(GameEvent.Click, last);
            MAUMessaging.AddListener(GameEvent.Click, late);
            return false;
        };
        MAUMessaging.AddListener(GameEvent.Click, first);
        MAUMessaging.AddListener(GameEvent.Click, last);

        // During this send, first removes itself and last and adds late, yet last still runs and
        // late does not.
        MAUMessaging.Send(GameEvent.Click);
        Assert.Equal(new[] { "first", "last" }, calls);

        calls.Clear();
        MAUMessaging.Send(GameEvent.Click);
        Assert.Equal(new[] { "late" }, calls);
    }
}
