// The host plays Unity's part: Scenes builds the scenes of the build as blank placeholders. KickStart holds MAUKickStart;
// every other scene (Loading, A01_Cell, Conv_*...) holds only what the world looks up in it by name or tag.
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;

namespace Host
{
    public static class Scenes
    {
        public static void Register()
        {
            SceneManager.RegisterScene("KickStart", KickStart);
            SceneManager.RegisterScene("Loading", Loading);
            SceneManager.DefaultSceneBuilder = Blank;
        }

        // "KickStart" carries MAUKickStart and its canvasInitLoad, and MAUPlatformManager, which keeps the first one
        // across scene loads with the MAUGamePad the boot adds to it; its child 0, "Root", is the menu the boot
        // activates once MAUMain starts.
        private static void KickStart()
        {
            GameObject kickStart = new GameObject("KickStart");
            Placeholder.Make("Root", kickStart.transform).SetActive(false);
            kickStart.AddComponent<MAUPlatformManager>();
            kickStart.AddComponent<MAUKickStart>();
            Placeholder.Fill(kickStart);
            MainCamera();
        }

        // The relay between the profile screen and a game: no scene settings, so a load goes on to its level.
        private static void Loading()
        {
            new GameObject("Scene");
            MainCamera();
        }

        // A conversation scene: its root, named after the scene (the world finds it by that name). A game scene: the
        // "Scene" object (scene scripts are looked up on it), the main camera, the scene settings with the player (its
        // skinned body a child, for its materials) and the player's inventory items file, and the entry points the world
        // was asked for.
        private static void Blank(string name)
        {
            if (name.StartsWith("Conv_"))
            {
                new GameObject(name);
                return;
            }
            new GameObject("Scene");
            MainCamera();
            GameObject settings = Placeholder.Make("SceneSettings", null, typeof(MAUSceneSettings));
            settings.tag = "SceneSettings";
            GameObject player = Placeholder.Make("Player", null, typeof(Animator), typeof(NavMeshAgent));
            Placeholder.Make("Body", player.transform, typeof(SkinnedMeshRenderer));
            settings.GetComponent<MAUSceneSettings>().m_PlayerOne = player.AddComponent<MAUPlayer>();
            settings.GetComponent<MAUSceneSettings>().m_InventoryItems = Resources.Load<TextAsset>("Inventory/Inventory");
            MAUWorld world = MAUWorld.Instance;
            if (world != null)
            {
                EntryPoint(world.CurrentEntryPointPlayer1);
                if (world.CurrentEntryPointPlayer2 != world.CurrentEntryPointPlayer1)
                {
                    EntryPoint(world.CurrentEntryPointPlayer2);
                }
            }
        }

        private static void EntryPoint(int id)
        {
            if (id >= 0)
            {
                Placeholder.Make("EntryPoint_" + id, null, typeof(MAUSceneEntryPoint)).GetComponent<MAUSceneEntryPoint>().m_EntryID = id;
            }
        }

        private static void MainCamera()
        {
            Placeholder.Make("Main Camera", null, typeof(Camera)).tag = "MainCamera";
        }
    }
}
