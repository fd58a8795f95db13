/*
 * Each test boots, mostly through BootIntoScene, which registers a blank scene holding two 3D
 * viewports before the boot and then opens it. It then drives viewports and full-screen videos by
 * script lines, MAUSL calls or simulated keys. Engine.RunUntil waits frame by frame while the
 * tests check the viewport manager's current and opened viewports, the input semaphore and lock,
 * and the end callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Close-up viewports, full-screen videos and skipping them, driven after the host's boot
/// through the game's script lines, MAUSL calls and the player's keys.
/// </summary>
public class ViewportTests
{
    /// <summary>
    /// Name under which BootIntoScene registers its blank scene and then opens it.
    /// </summary>
    private const string Scene = "A90_Viewports";
    private const string Video = "VX_LorvevikIntro";


    [Fact]
    public void ScriptLinesOpenAndCloseASceneViewport()
    {
        BootIntoScene();
        MAUViewport3D viewport = SceneViewport("Close_VP");
        // All four events are recorded in firing order into one shared list, so the final
        // assertion checks both which events came and their sequence.
        List<GameEvent> events = Listen(GameEvent.ViewportOpenAnimationBegin, GameEvent.ViewportOpenAnimationEnds,
            GameEvent.ViewportCloseAnimationBegin, GameEvent.ViewportCloseAnimationEnds);

        MAUScriptEngine.Instance.ExecuteScript("OPENVIEWPORT(Close_VP)");
        Assert.Same(viewport, MAUViewportManager.Instance.CurrentViewport);
        // Input stays blocked while the open animation runs and is released only once the viewport
        // reports Visible.
        Assert.False(MAUWorld.Instance.InputSemaphoreIsGreen);
        Assert.True(Engine.RunUntil(() => viewport.State == UIElementState.Visible, 30));
        Assert.True(MAUWorld.Instance.InputSemaphoreIsGreen);

        MAUScriptEngine.Instance.ExecuteScript("CLOSEVIEWPORT(Close_VP)");
        // The manager forgets the viewport as soon as the close line runs, before its close
        // animation has finished.
        Assert.Null(MAUViewportManager.Instance.CurrentViewport);
        Assert.Empty(MAUViewportManager.Instance.OpenedViewports);
        Assert.True(Engine.RunUntil(() => viewport.State == UIElementState.Hidden, 30));
        Assert.False(viewport.gameObject.activeSelf);
        Assert.True(MAUWorld.Instance.InputSemaphoreIsGreen);
        Assert.Equal(new[] { GameEvent.ViewportOpenAnimationBegin, GameEvent.ViewportOpenAnimationEnds,
            GameEvent.ViewportCloseAnimationBegin, GameEvent.ViewportCloseAnimationEnds }, events);
    }

    [Fact]
    public void OpeningAViewportClosesTheOneOpenBeforeAndAnUnknownOneOpensNothing()
    {
        BootIntoScene();
        MAUViewport3D first = SceneViewport("Close_VP");
        MAUViewport3D second = SceneViewport("Other_VP");
        MAUSL.OpenViewport("Close_VP");
        Assert.True(Engine.RunUntil(() => first.State == UIElementState.Visible, 30));

        // Opening a second viewport replaces the first, both as current and as the only opened
        // entry, while the first animates closed.
        MAUSL.OpenViewport("Other_VP");
        Assert.Same(second, MAUViewportManager.Instance.CurrentViewport);
        Assert.Equal(new MAUIViewport[] { second }, MAUViewportManager.Instance.OpenedViewports.Keys);
        // An unknown name yields null and leaves the current viewport untouched.
        Assert.Null(MAUSL.OpenViewport("Missing_VP"));
        Assert.Same(second, MAUViewportManager.Instance.CurrentViewport);
        Assert.True(Engine.RunUntil(() => first.State == UIElementState.Hidden && second.State == UIElementState.Visible, 30));
        Assert.True(MAUWorld.Instance.InputSemaphoreIsGreen);
    }

    [Fact]
    public void FullScreenVideoPlaysToItsEndAndCallsBack()
    {
        BootIntoScene();
        int ends = 0;
        float start = Time.time;

        MAUViewportVideo video = MAUSL.ShowVideoFullScreen(Video, () => ends++);
        Assert.Same(video, MAUViewportManager.Instance.CurrentViewport);
        // This allows up to 120 frames; the end callback must arrive no earlier than the player's
        // duration constant and within 0.5 s after it.
        Assert.True(Engine.RunUntil(() => ends > 0, 120));
        Assert.InRange(Time.time - start, MediaPlayer.PlaceholderDuration, MediaPlayer.PlaceholderDuration + 0.5f);
        // Two extra frames let teardown finish and show that the callback does not fire a second
        // time.
        Engine.Run(2);
        Assert.Equal(1, ends);
        // This is compared with == so that Unity's overloaded equality reports the destroyed
        // component as null; Assert.Null would only see the C# reference, which is still set.
        Assert.True(video == null);
        Assert.Null(MAUViewportManager.Instance.CurrentViewport);
        Assert.Empty(MAUViewportManager.Instance.OpenedViewports);
        Assert.True(MAUWorld.Instance.InputSemaphoreIsGreen);
        Assert.False(MAUWorld.Instance.LockInput);
    }

    [Fact]
    public void AScriptLineShowsAFullScreenVideoWithItsSubtitleRowsAtTheTimesOfItsEvents()
    {
        BootIntoScene();
        MAUUIController ui = MAUWorld.Instance.UIController;

        // Resources/Movies/VJ_ClothFlaskEvents: the first row at 0.2 s, the narrator's at 1 s, cleared at 1.8 s. The
        // rows are the video's rows of Videos.xml, by index; no voice is played.
        MAUScriptEngine.Instance.ExecuteScript("SHOWVIDEOFULLSCREEN(VJ_ClothFlask)");
        MAUViewportVideo video = (MAUViewportVideo)MAUViewportManager.Instance.CurrentViewport;
        // Timing starts once playback begins, so the subtitle times below are measured from the
        // video's own start.
        Assert.True(Engine.RunUntil(() => video.VideoState == VideoState.Playing, 30));
        float start = Time.time;
        Assert.True(Engine.RunUntil(() => ui.defaultDialogCanvas.text.text == "THE CLOTH IS SOAKED.", 30));
        // The first row is due at 0.2 s, so the window runs from 0.05 s early to 0.2 s late to
        // absorb frame steps.
        Assert.InRange(Time.time - start, 0.15f, 0.4f);
        Assert.Null(GameObject.Find("Voice_JOHN"));
        Assert.True(Engine.RunUntil(() => ui.godDialogCanvas.text.text == "IT SMELLS OF GIN.", 30));
        Assert.InRange(Time.time - start, 0.95f, 1.2f);
        Assert.True(Engine.RunUntil(() => ui.godDialogCanvas.imageBalloon.enabled, 30));
        // The balloon must first appear and then disappear, with the clear due at 1.8 s.
        Assert.True(Engine.RunUntil(() => !ui.godDialogCanvas.imageBalloon.enabled, 30));
        Assert.InRange(Time.time - start, 1.75f, 2f);

        Assert.True(Engine.RunUntil(() => video.VideoState == VideoState.End, 300));
        Assert.False(MAUDialogManager.Instance.IsShowingDialog);
    }

    [Fact]
    public void MissingVideoEndsAtOnceSoItsScriptGoesOn()
    {
        BootIntoScene();
        bool done = false;

        // Then runs the MAUSL coroutine to completion before setting done, so done marks the
        // moment a script would resume.
        MAUWorld.Instance.StartCoroutine(Then(MAUSL.ShowVideoFullScreen_Coroutine("VX_Missing"), () => done = true));
        // Only 10 frames are allowed, so a missing file must end the coroutine almost at once
        // rather than wait out a video length.
        Assert.True(Engine.RunUntil(() => done, 10));
        Engine.Run(2);
        Assert.Null(MAUViewportManager.Instance.CurrentViewport);
        Assert.True(MAUWorld.Instance.InputSemaphoreIsGreen);
    }

    [Fact]
    public void AnyKeySkipsTheIntroVideoAndCountsTheSkip()
    {
        TestGame.Setup();
        SceneManager.LoadScene("KickStart");
        MAUViewportVideo intro = null;
        // The assignment inside the condition keeps the latest current viewport in intro; up to
        // 900 frames cover the boot into the intro video.
        Assert.True(Engine.RunUntil(() => (intro = MAUViewportManager.Instance?.CurrentViewport as MAUViewportVideo) != null && intro.VideoState == VideoState.Playing, 900));
        float start = Time.time;

        Host.Devices.Execute("key Space");
        // The intro must already be gone right after the key, and well before its full duration.
        Assert.True(intro == null);
        Assert.True(Time.time - start < MediaPlayer.PlaceholderDuration);
        Assert.Equal("1", MAUSL.GetCurrentIncidentState("SKIP_VIDEO_COUNTER"));
        Assert.True(Engine.RunUntil(Host.Boot.ProfileScreenShown, 1800));
    }

    [Fact]
    public void InAGameSceneAKeyShowsTheSkipButtonsOfASkippableVideoAndSkipEndsIt()
    {
        BootIntoScene();
        GameObject skipButtons = MAUWorld.Instance.UIController.m_skipVideoRoot;
        int ends = 0;
        MAUViewportVideo video = MAUSL.ShowVideoFullScreen(Video, () => ends++);
        // Skipping starts disallowed, so the first key press must not bring up the skip buttons.
        video.AllowSkip = false;
        Assert.True(Engine.RunUntil(() => video.VideoState == VideoState.Playing, 30));
        float start = Time.time;

        Host.Devices.Execute("key Space");
        Assert.False(skipButtons.activeSelf);
        video.AllowSkip = true;
        Host.Devices.Execute("key Space");
        // With skipping allowed, a key only shows the buttons; the video keeps playing until a
        // button is used.
        Assert.True(skipButtons.activeSelf);
        Assert.Equal(VideoState.Playing, video.VideoState);

        // The button ends the video at once: the end callback has run before the next line, with
        // no frame stepped.
        MAUWorld.Instance.UIController.OnSkipVideoButton();
        Assert.Equal(1, ends);
        Assert.True(Time.time - start < MediaPlayer.PlaceholderDuration);
        Assert.Equal("1", MAUSL.GetCurrentIncidentState("SKIP_VIDEO_COUNTER"));
        Engine.Run(2);
        Assert.True(video == null);
        Assert.False(skipButtons.activeSelf);
    }

    /// <summary>
    /// Boots to the profile screen, then opens a blank game scene that holds two close-up viewports, "Close_VP" and
    /// "Other_VP", each as a scene holds it: its object, named as the scripts call it, and the camera it renders with.
    /// </summary>
    private void BootIntoScene()
    {
        TestGame.Setup();
        // The default builder is captured before registering; the registered builder calls it
        // first to lay out the blank scene, then adds the viewports.
        Action<string> blank = SceneManager.DefaultSceneBuilder;
        SceneManager.RegisterScene(Scene, () =>
        {
            blank(Scene);
            foreach (string name in new[] { "Close_VP", "Other_VP" })
            {
                GameObject go = new GameObject(name);
                GameObject camera = new GameObject("Camera");
                camera.transform.SetParent(go.transform);
                go.AddComponent<MAUViewport3D>().m_Camera = camera.AddComponent<Camera>();
            }
        });
        Assert.True(Host.Boot.RunToProfileScreen());
        MAUSL.OpenScene(Scene + "|0");
        // This waits up to 600 frames, until the world reports this scene as loaded and input is
        // no longer locked.
        Assert.True(Engine.RunUntil(() => MAUWorld.Instance.CurrentLoadedScene == Scene && !MAUWorld.Instance.LockInput, 600));
    }

    /// <summary>
    /// A viewport of the scene, as the viewport manager registered it.
    /// </summary>
    private static MAUViewport3D SceneViewport(string name)
    {
        return (MAUViewport3D)MAUViewportManager.Instance.AvailableViewports[name];
    }

    private static List<GameEvent> Listen(params GameEvent[] gameEvents)
    {
        List<GameEvent> heard = new List<GameEvent>();
        foreach (GameEvent gameEvent in gameEvents)
        {
            MAUMessaging.AddListener(gameEvent, (e, param) =>
            {
                heard.Add(e);
                return false;
            });
        }
        return heard;
    }

    private static IEnumerator Then(IEnumerator routine, Action after)
    {
        // Yielding the inner IEnumerator makes Unity run it as a nested coroutine to its end
        // before after() is called.
        yield return routine;
        after();
    }
}
