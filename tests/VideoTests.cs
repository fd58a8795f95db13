using System.IO;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using Xunit;

public class VideoTests
{
    [Fact]
    public void VideoPlaysThroughToItsEnd()
    {
        TestGame.Reset();
        string movie = Path.Combine(Application.persistentDataPath, "Movies/Mobile/VX/VX_Test.mp4");
        Directory.CreateDirectory(Path.GetDirectoryName(movie));
        File.WriteAllBytes(movie, new byte[0]);
        MAUWorld world = TestGame.CreateWorld();
        Camera main = TestGame.CreateMainCamera();
        MAUVideoPlayer player = world.VideoManager.Get();
        bool? loaded = null;
        bool finished = false;

        player.LoadFromStreamingAssetsSync("VX_Test", 1920, 1080, success => loaded = success);
        Assert.True(Engine.RunUntil(() => loaded != null, 30));
        Assert.True(loaded);

        player.onVideoFinished = () => finished = true;
        player.Play();
        Assert.True(Engine.RunUntil(() => player.IsPlaying, 30));
        Assert.False(main.enabled);
        float start = Time.time;
        Assert.True(Engine.RunUntil(() => finished, 120));
        Assert.Equal(VideoState.End, player.m_videoState);
        Assert.InRange(Time.time - start, MediaPlayer.PlaceholderDuration, MediaPlayer.PlaceholderDuration + 0.2f);
    }

    [Fact]
    public void MissingVideoFileReportsAFailedLoad()
    {
        TestGame.Reset();
        MAUWorld world = TestGame.CreateWorld();
        MAUVideoPlayer player = world.VideoManager.Get();
        bool? loaded = null;

        player.LoadFromStreamingAssetsSync("VX_Missing", 1920, 1080, success => loaded = success);
        Engine.RunUntil(() => loaded != null, 30);
        Assert.False(loaded);
    }
}
