using System;
using System.Collections;
using System.IO;
using System.Reflection;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.Audio;

/// <summary>
/// Test set-up: what the engine would give the game's classes (a clean loop, the prefabs the game loads by
/// name, built as their prefabs are) and the first steps of MAUWorld's start.
/// </summary>
public static class TestGame
{
    /// <summary>
    /// Resets the engine and the game's statics the tests touch: MAUMessaging's listener tables (it offers no
    /// reset) and an empty persistent data folder of this test run.
    /// </summary>
    public static void Reset()
    {
        Engine.Reset();
        foreach (FieldInfo field in typeof(MAUMessaging).GetFields(BindingFlags.NonPublic | BindingFlags.Static))
        {
            object value = field.GetValue(null);
            if (value is IDictionary table)
            {
                table.Clear();
            }
            else if (value is IList list)
            {
                list.Clear();
            }
            else if (value is int)
            {
                field.SetValue(null, 0);
            }
        }
        string persistent = Path.Combine(Path.GetTempPath(), "mau-tests-" + Environment.ProcessId);
        if (Directory.Exists(persistent))
        {
            Directory.Delete(persistent, true);
        }
        Application.persistentDataPath = persistent;
    }

    /// <summary>
    /// A MAUWorld whose full boot (its Start) does not run: it is disabled after Awake made it the Instance,
    /// and the steps of Start that the tests need are run as Start runs them.
    /// </summary>
    public static MAUWorld CreateWorld()
    {
        RegisterVeilPrefab();
        RegisterSoundControllerPrefab(new AudioMixer());
        RegisterVideoPlayerPrefab();

        MAUWorld world = new GameObject("MAUWorld").AddComponent<MAUWorld>();
        world.enabled = false;
        RunStartStep(world, "InitializeLanguageManager");
        RunStartStep(world, "InitializeVideoManager");
        world.Veil = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UI/VeilCamera")).GetComponent<MAUVeil>();
        world.SoundController = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Sound/MAUSoundController")).GetComponent<MAUSoundController>();
        return world;
    }

    private static void RunStartStep(MAUWorld world, string method)
    {
        typeof(MAUWorld).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(world, null);
    }

    /// <summary>
    /// UI/VeilCamera: an orthographic camera with MAUVeil and its two quads (veil and fade), each with its
    /// own material.
    /// </summary>
    public static void RegisterVeilPrefab()
    {
        Resources.RegisterPrefab("UI/VeilCamera", root =>
        {
            Camera camera = root.AddComponent<Camera>();
            camera.orthographic = true;
            MAUVeil veil = root.AddComponent<MAUVeil>();
            veil.orthoCamera = camera;
            veil.meshRendererVeil = AddQuad(root, "Veil");
            veil.meshRendererFade = AddQuad(root, "Fade");
        });
    }

    private static MeshRenderer AddQuad(GameObject parent, string name)
    {
        GameObject quad = new GameObject(name);
        quad.transform.SetParent(parent.transform);
        MeshRenderer renderer = quad.AddComponent<MeshRenderer>();
        renderer.sharedMaterial = new Material();
        return renderer;
    }

    /// <summary>
    /// Sound/MAUSoundController: the sound controller with the master mixer.
    /// </summary>
    public static void RegisterSoundControllerPrefab(AudioMixer mixer)
    {
        Resources.RegisterPrefab("Sound/MAUSoundController", root =>
        {
            root.AddComponent<MAUSoundController>().audioMixer = mixer;
        });
    }

    /// <summary>
    /// Movies/MAUVideoPlayer_AVPro: the quad with its three audio sources (FX, music, voice), AVPro's
    /// MediaPlayer and ApplyToMesh, and the player's orthographic camera as a child.
    /// </summary>
    public static void RegisterVideoPlayerPrefab()
    {
        Resources.RegisterPrefab("Movies/MAUVideoPlayer_AVPro", root =>
        {
            root.AddComponent<MeshRenderer>();
            root.AddComponent<AudioSource>();
            root.AddComponent<AudioSource>();
            root.AddComponent<AudioSource>();
            MediaPlayer mediaPlayer = root.AddComponent<MediaPlayer>();
            root.AddComponent<ApplyToMesh>();
            GameObject cameraObject = new GameObject("Camera");
            cameraObject.transform.SetParent(root.transform);
            Camera camera = cameraObject.AddComponent<Camera>();
            camera.orthographic = true;
            MAUVideoPlayer_AVPro player = root.AddComponent<MAUVideoPlayer_AVPro>();
            player.mediaplayer = mediaPlayer;
            player.orthoCamera = camera;
        });
    }

    /// <summary>
    /// The scene's main camera (tagged MainCamera), which the veil and the video players switch off and on.
    /// </summary>
    public static Camera CreateMainCamera()
    {
        GameObject cameraObject = new GameObject("Main Camera");
        cameraObject.tag = "MainCamera";
        return cameraObject.AddComponent<Camera>();
    }
}
