// The host plays Unity's part: Prefabs registers the prefabs the game loads by name (Resources.Load) as blank
// placeholders: the game's components the code looks up on them, and blank children for the fields it dereferences.
using System;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using RenderHeads.Media.AVProVideo;

namespace Host
{
    public static class Prefabs
    {
        public static void Register()
        {
            Resources.RegisterPrefab("MAUv1/MAUWorld", World);
            Resources.RegisterPrefab("MAUv1/CALVETIAWorld", World);
            Resources.RegisterPrefab("UI/VeilCamera", Veil);
            Resources.RegisterPrefab("UI/Canvas_UI", CanvasUI);
            Resources.RegisterPrefab("UI/UIEventSystem", go => go.AddComponent<EventSystem>());
            Resources.RegisterPrefab("3DItems/ItemViewport", ItemViewport);
            Resources.RegisterPrefab("Sound/MAUSoundController", go => go.AddComponent<MAUSoundController>());
            Resources.RegisterPrefab("Sound/VoicePrefab", Voice);
            Resources.RegisterPrefab("Sound/KickStart_Sound", KickStartSound);
            for (char block = 'A'; block <= 'N'; block++)
            {
                Resources.RegisterPrefab("Sound/" + block + "_Sound", go => { });
            }
            Resources.RegisterPrefab("Movies/MAUVideoPlayer_AVPro", VideoPlayer);
            Resources.RegisterAsset("MasterMixer", new AudioMixer { name = "MasterMixer" });
        }

        // The world with its required components and the singletons that live on it.
        private static void World(GameObject go)
        {
            go.AddComponent<MAUWorld>();
            go.AddComponent<MAUProgress>();
            go.AddComponent<MAUPlatformManager>();
        }

        // The veil: its own camera (the one it renders with), and the veil and fade quads.
        private static void Veil(GameObject go)
        {
            MAUVeil veil = go.AddComponent<MAUVeil>();
            veil.orthoCamera = go.AddComponent<Camera>();
            veil.meshRendererVeil = Placeholder.Make("VeilQuad", go.transform, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
            veil.meshRendererFade = Placeholder.Make("FadeQuad", go.transform, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
        }

        // The whole UI: MAUUIController and what it, the menus and the profile screen (MAUMain) dereference.
        private static void CanvasUI(GameObject go)
        {
            go.AddComponent<RectTransform>();
            go.AddComponent<Canvas>();
            go.AddComponent<GraphicRaycaster>();
            Placeholder.Make("Camera", go.transform, typeof(Camera));
            Placeholder.Build("InventoryManager", go.transform, typeof(MAUInventoryManager));
            Placeholder.Build("FloatingTextManager", go.transform, typeof(MAUFloatingTextManager));
            MAUMain main = Placeholder.Build("Main", go.transform, typeof(MAUMain)).GetComponent<MAUMain>();
            main.gameObject.SetActive(false);
            Calls.Add(main.buttonExitGame.AddComponent<Button>(), main, nameof(MAUMain.OnShowExitDialog));
            Calls.Add(main.m_fade.gameObject.AddComponent<Button>(), main, nameof(MAUMain.OnFadeRaycastHit));
            Placeholder.Make("Windows", Placeholder.Build("MenuWindowManager", go.transform, typeof(MAUMenuWindowManager)).transform);
            MAUUIController controller = go.AddComponent<MAUUIController>();
            controller.main = main;
            controller.MenuWindowManager = go.GetComponentInChildren<MAUMenuWindowManager>(true);
            controller.infoDialogCanvas = InfoDialog<MAUDialogCanvasInfo>(go.transform, "InfoDialogCanvas");
            controller.infoGamepadDialogCanvas = InfoDialog<MAUDialogCanvasInfoGamepad>(go.transform, "InfoGamepadDialogCanvas");
            Placeholder.Fill(go);
            for (int i = 0; i < main.m_buttonSlots.Count; i++)
            {
                MAUProfileButton slot = main.m_buttonSlots[i];
                slot.m_slotIndex = i + 1;
                Calls.Add(slot.gameObject.AddComponent<Button>(), main, nameof(MAUMain.SelectSlot), i + 1);
                Calls.Add(slot.m_deleteIcon.AddComponent<Button>(), main, nameof(MAUMain.DeleteSlot), i + 1);
            }
        }

        // A YES/NO info box: the header inside its own frame (the code hides the frame), and the Yes and No buttons
        // with their labels, one pair for mouse and touch, one for the gamepad.
        private static T InfoDialog<T>(Transform canvas, string name) where T : MAUDialogCanvasInfo
        {
            T info = Placeholder.Make(name, canvas, typeof(T)).GetComponent<T>();
            info.textHeader = Placeholder.Make("TextHeader", Placeholder.Make("Header", info.transform).transform, typeof(MAUUITextWithButtons)).GetComponent<MAUUITextWithButtons>();
            info.buttonsYesNo = Placeholder.Make("ButtonsYesNo", info.transform);
            info.buttonsYesNoGamepad = Placeholder.Make("ButtonsYesNoGamepad", info.transform);
            info.yesTextButtons = new[] { Label(info.buttonsYesNo, "Yes", info, nameof(MAUDialogCanvasInfo.OnButtonYesPressed)), Label(info.buttonsYesNoGamepad, "Yes") };
            info.noTextButtons = new[] { Label(info.buttonsYesNo, "No", info, nameof(MAUDialogCanvasInfo.OnButtonNoPressed)), Label(info.buttonsYesNoGamepad, "No") };
            Placeholder.Fill(info.gameObject);
            info.gameObject.SetActive(false);
            return info;
        }

        private static MAUUITextWithButtons Label(GameObject parent, string name, MonoBehaviour target = null, string method = null)
        {
            GameObject label = Placeholder.Make(name, parent.transform, typeof(MAUUITextWithButtons));
            if (target != null)
            {
                Calls.Add(label.AddComponent<Button>(), target, method);
            }
            return label.GetComponent<MAUUITextWithButtons>();
        }

        // The inventory item viewer's viewport.
        private static void ItemViewport(GameObject go)
        {
            go.AddComponent<MAUViewport3D>();
            go.AddComponent<MAUInventoryItemViewer>();
            Placeholder.Fill(go);
        }

        // The sound bank of the KickStart "block": the choir the profile screen plays.
        private static void KickStartSound(GameObject go)
        {
            GameObject choirs = Placeholder.Make("Choirs", go.transform, typeof(AudioSource), typeof(MAUChannelFX));
            choirs.GetComponent<AudioSource>().clip = Resources.Load<AudioClip>("Sound/Choirs");
        }

        // One speaking character: its voice, voice channel and audio source.
        private static void Voice(GameObject go)
        {
            go.AddComponent<AudioSource>();
            go.AddComponent<MAUChannelVoice>();
            go.AddComponent<MAUVoice>();
        }

        // A pooled video player: the AVPro media player shown on the object's mesh, the FX, music and voice audio
        // sources (in that order) and its orthographic camera.
        private static void VideoPlayer(GameObject go)
        {
            go.AddComponent<MeshRenderer>();
            go.AddComponent<AudioSource>();
            go.AddComponent<AudioSource>();
            go.AddComponent<AudioSource>();
            go.AddComponent<MediaPlayer>();
            go.AddComponent<ApplyToMesh>();
            MAUVideoPlayer_AVPro player = go.AddComponent<MAUVideoPlayer_AVPro>();
            player.mediaplayer = go.GetComponent<MediaPlayer>();
            player.orthoCamera = Placeholder.Make("Camera", go.transform, typeof(Camera)).GetComponent<Camera>();
        }
    }
}
