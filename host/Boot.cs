// The host plays Unity's part: Boot presents the device and the build (Android with its expansion file), registers
// the scenes and the prefabs the game loads by name as blank placeholders, and runs the boot to the profile screen.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Threading;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    public static class Boot
    {
        public const string Identifier = "com.example.adventure";
        // The expansion file's version code: MAUKickStart swaps exactly 10 characters before ".<identifier>.obb".
        public const string ObbVersion = "1000000001";
        public const string PersistentDataVariable = "HOST_PERSISTENT_DATA";
        public const float BootSeconds = 60f;

        public static string DefaultPersistentDataPath => Path.Combine(AppContext.BaseDirectory, "PersistentData");

        // Resets the engine and presents everything the boot needs: the settings, the KickStart scene, the other scenes
        // (blank), and the prefabs. persistentDataPath: the folder for saves (null: the default under the build output).
        public static void Setup(string persistentDataPath = null)
        {
            EndSaveThreads();
            Engine.Reset();
            Statics.Reload();
            string persistent = Path.GetFullPath(persistentDataPath ?? DefaultPersistentDataPath);
            string data = Path.Combine(Path.GetDirectoryName(persistent.TrimEnd('/', '\\')), "Data");
            Directory.CreateDirectory(persistent);
            Directory.CreateDirectory(data);
            Application.platform = RuntimePlatform.Android;
            Application.identifier = Identifier;
            Application.persistentDataPath = persistent.Replace('\\', '/');
            // As Unity has it on Android with an expansion file: dataPath is the main expansion file itself.
            Application.dataPath = Path.Combine(data, "main." + ObbVersion + "." + Identifier + ".obb").Replace('\\', '/');
            Application.streamingAssetsPath = "jar:file://" + Application.dataPath + "!/assets";
            Application.systemLanguage = SystemLanguage.English;
            Input.SetTouchSupported(true);
            Resources.RootFolder = FindResources();
            WritePatchFile(persistent, data);
            // The credits pause their video 3 s in and roll over it, so its blank file plays longer than the others.
            MediaPlayer.Durations["VX_Hans"] = 6f;
            Scenes.Register();
            Prefabs.Register();
        }

        // Loads KickStart and runs frames until the profile screen shows its slots (at most BootSeconds simulated
        // seconds). Returns whether it did.
        public static bool RunToProfileScreen()
        {
            SceneManager.LoadScene("KickStart");
            return Engine.RunUntil(ProfileScreenShown, (int)(BootSeconds / Engine.FixedStep));
        }

        // The slots once MAUMain has laid them out and unlocked the input.
        public static bool ProfileScreenShown()
        {
            return MAUMain.isInitialized && MAUMain.isShowing && MAUWorld.Instance != null && !MAUWorld.Instance.LockInput;
        }

        // The slots the profile screen shows, in order: "NEW GAME" (its text) for the empty one, "SLOT n (SAVED)".
        public static List<string> ProfileSlots()
        {
            List<string> slots = new List<string>();
            if (MAUMain.Instance == null)
            {
                return slots;
            }
            PropertyInfo shown = typeof(MAUMain).GetProperty("buttonsToShow", BindingFlags.Instance | BindingFlags.NonPublic);
            foreach (MAUProfileButton button in (List<MAUProfileButton>)shown.GetValue(MAUMain.Instance))
            {
                slots.Add(button.isSlotLoaded ? "SLOT " + button.m_slotIndex + " (SAVED)" : button.m_text.text);
            }
            return slots;
        }

        // A game booted before in the process may still save on its worker threads, which read the statics; they end
        // before the statics are put back.
        private static void EndSaveThreads()
        {
            if (MAUSavedGamesManager.Instance == null)
            {
                return;
            }
            foreach (string name in new[] { "m_thread", "m_threadWriting" })
            {
                FieldInfo field = typeof(MAUSavedGamesManager).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
                (field.GetValue(MAUSavedGamesManager.Instance) as Thread)?.Join();
            }
        }

        // A fresh install: while the persistent folder has no movies, the patch expansion file beside the main one holds
        // the blank movies that MoviesPaths lists (assets/<path>), for the game's boot to extract.
        private static void WritePatchFile(string persistent, string data)
        {
            string movies = Path.Combine(persistent, "Movies");
            if (Directory.Exists(movies) && Directory.GetFiles(movies, "*", SearchOption.AllDirectories).Length > 0)
            {
                return;
            }
            string patch = Path.Combine(data, "patch." + ObbVersion + "." + Identifier + ".obb");
            File.Delete(patch);
            string[] lines = File.ReadAllLines(Path.Combine(Resources.RootFolder, "MoviesPaths.txt"));
            using (ZipArchive zip = ZipFile.Open(patch, ZipArchiveMode.Create))
            {
                for (int i = 1; i < lines.Length; i++)
                {
                    if (lines[i].Trim().Length > 0)
                    {
                        zip.CreateEntry("assets/" + lines[i].Trim());
                    }
                }
            }
            Console.WriteLine("[Host] Fresh install: the patch expansion file " + patch);
        }

        // The copy beside the host's build output, else the repository's Resources/ found walking up.
        private static string FindResources()
        {
            foreach (string start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
            {
                for (DirectoryInfo dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    string candidate = Path.Combine(dir.FullName, "Resources");
                    if (File.Exists(Path.Combine(candidate, "GameScripts", "Script.xml")))
                    {
                        return candidate;
                    }
                }
            }
            throw new DirectoryNotFoundException("The game's Resources folder was not found.");
        }
    }
}
