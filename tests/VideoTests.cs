/*
 * Two tests take a player from the world's video manager: one loads a streaming-assets video,
 * waits for the load callback, plays it and times the run to its finished callback; the other
 * checks that an unknown name reports a failed load.
 */
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using Xunit;

public class VideoTests
{
    [Fact]
    public void VideoPlaysThroughToItsEnd()
    {
        TestGame.BootToProfileScreen();
        MAUWorld world = MAUWorld.Instance;
        Camera main = Camera.main;
        MAUVideoPlayer player = world.VideoManager.Get();
        // Null until the load callback runs, so the wait can tell "no answer yet" apart from a
        // reported false.
        bool? loaded = null;
        bool finished = false;

        player.LoadFromStreamingAssetsSync("VX_LorvevikIntro", 1920, 1080, success => loaded = success);
        Assert.True(Engine.RunUntil(() => loaded != null, 30));
        Assert.True(loaded);

        player.onVideoFinished = () => finished = true;
        player.Play();
        Assert.True(Engine.RunUntil(() => player.IsPlaying, 30));
        Assert.False(main.enabled);
        float start = Time.time;
        Assert.True(Engine.RunUntil(() => finished, 120));
        Assert.Equal(VideoState.End, player.m_videoState);
        // The run from the first playing frame to the finished callback must last the player's
        // duration constant, with at most 0.2 s of frame slack.
        Assert.InRange(Time.time - start, MediaPlayer.PlaceholderDuration, MediaPlayer.PlaceholderDuration + 0.2f);
    }

    [Fact]
    public void MissingVideoFileReportsAFailedLoad()
    {
        TestGame.BootToProfileScreen();
        MAUVideoPlayer player = MAUWorld.Instance.VideoManager.Get();
        bool? loaded = null;

        player.LoadFromStreamingAssetsSync("VX_Missing", 1920, 1080, success => loaded = success);
        Engine.RunUntil(() => loaded != null, 30);
        Assert.False(loaded);
    }
}
