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
            Resources.RegisterPrefab("UI/VeilCamera", Veil);
            Resources.RegisterPrefab("UI/Canvas_UI", CanvasUI);
            Resources.RegisterPrefab("UI/UIEventSystem", go => go.AddComponent<EventSystem>());
            Resources.RegisterPrefab("3DItems/ItemViewport", ItemViewport);
            // The 3D items of Resources/Inventory/Inventory.xml (isinfoitem="false"): blank.
            Resources.RegisterPrefab("3DItems/Key", go => { });
            Resources.RegisterPrefab("Sound/MAUSoundController", SoundController);
            Resources.RegisterPrefab("Sound/VoicePrefab", Voice);
            Resources.RegisterPrefab("Sound/KickStart_Sound", KickStartSound);
            for (char block = 'A'; block <= 'N'; block++)
            {
                char bank = block;
                Resources.RegisterPrefab("Sound/" + block + "_Sound", go => BlockSound(go, bank));
            }
            Resources.RegisterPrefab("Movies/MAUVideoPlayer_AVPro", VideoPlayer);
            Resources.RegisterAsset("MasterMixer", new AudioMixer { name = "MasterMixer" });
            Resources.RegisterAsset("UI/CALVETIAMenuButtonController", ButtonController(s => new MAUMenuButtonFSM { state = s },
                MAUMenuElement.State.Unfocus, MAUMenuElement.State.Focus, MAUMenuElement.State.Pressed, MAUMenuElement.State.Disabled));
            Resources.RegisterAsset("UI/MAUUIButtonTextWithButtonsController", ButtonController(s => new MAUUIButtonTextWithButtonsFSM { state = s },
                MAUUIButtonTextWithButtons.State.Unfocus, MAUUIButtonTextWithButtons.State.Focus, MAUUIButtonTextWithButtons.State.Pressed,
                MAUUIButtonTextWithButtons.State.Disabled));
            Resources.RegisterPrefab("UI/Menu/CheckBox", go => Rect(go).AddComponent<MAUMenuCheckBox>().checkMark = Placeholder.Make("CheckMark", go.transform));
            Resources.RegisterPrefab("UI/Menu/CheckIcon", go => Rect(go).AddComponent<MAUMenuCheck>());
            Resources.RegisterPrefab("UI/StoryBoardElement", go => Placeholder.Fill(Rect(go).AddComponent<MAUStoryBoardElement>().gameObject));
            Resources.RegisterPrefab("UI/InventoryTemplate", InventoryBar<MAUInventory>);
            Resources.RegisterPrefab("UI/InventoryTemplate_4_3", InventoryBar<MAUInventory_4_3>);
            Resources.RegisterPrefab("UI/InventoryItem", InventoryItem);
        }

        // A button's animator controller: one trigger and one state per button state (the first, Unfocus, is the entry
        // state), each reached from any state by its trigger and carrying the behaviour that reports it to the button.
        private static RuntimeAnimatorController ButtonController<T>(Func<T, StateMachineBehaviour> behaviour, params T[] states) where T : Enum
        {
            RuntimeAnimatorController controller = new RuntimeAnimatorController();
            foreach (T state in states)
            {
                string name = state.ToString();
                controller.parameters.Add(new AnimatorControllerParameter { name = name, type = AnimatorControllerParameterType.Trigger });
                controller.states.Add(new RuntimeAnimatorController.State { name = name, behaviours = { behaviour(state) } });
                controller.transitions.Add(new RuntimeAnimatorController.Transition { to = name, parameter = name });
            }
            return controller;
        }

        private static GameObject Rect(GameObject go)
        {
            go.AddComponent<RectTransform>();
            return go;
        }

        // The world with its required components and the singletons that live on it.
        private static void World(GameObject go)
        {
            go.AddComponent<MAUWorld>();
            go.AddComponent<MAUProgress>();
            go.AddComponent<MAUResolutionManager>();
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
            MAUMenuWindowManager menu = Placeholder.Build("MenuWindowManager", go.transform, typeof(MAUMenuWindowManager)).GetComponent<MAUMenuWindowManager>();
            Calls.Add(menu.buttonBack.AddComponent<Button>(), menu, nameof(MAUMenuWindowManager.OnButtonBackPressed));
            Calls.Add(menu.buttonClose.AddComponent<Button>(), menu, nameof(MAUMenuWindowManager.OnButtonClosePressed));
            Menu.Windows(Placeholder.Make("Windows", menu.transform).transform);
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
            Calls.Add(controller.m_InventoryButton.AddComponent<Button>(), controller, nameof(MAUUIController.OnInventoryButton));
            Calls.Add(controller.m_HotspotsButton.AddComponent<Button>(), controller, nameof(MAUUIController.OnHotspotHelperButton));
            Calls.Add(controller.m_OptionsButton.AddComponent<Button>(), controller, nameof(MAUUIController.OnOptionsButton));
            Transform skip = controller.m_skipVideoRoot.transform;
            Calls.Add(Placeholder.Make("SkipVideoButton", skip, typeof(Button)).GetComponent<Button>(), controller, nameof(MAUUIController.OnSkipVideoButton));
            Calls.Add(Placeholder.Make("PauseVideoButton", skip, typeof(Button)).GetComponent<Button>(), controller, nameof(MAUUIController.OnPauseVideoButton));
            Calls.Add(Placeholder.Make("ResumeVideoButton", skip, typeof(Button)).GetComponent<Button>(), controller, nameof(MAUUIController.OnPauseVideoButton));
            StoryBoard(controller.StoryBoard);
            MAUConversationOptionController option = controller.ConversationController.m_OptionTemplate.GetComponent<MAUConversationOptionController>();
            Calls.Add(option.button, controller.ConversationController, nameof(MAUConversationController.OnOptionClick), option.gameObject);
        }

        // The storyboard's grid buttons (2 to 6 columns), each with the image it fades, and its close button.
        private static void StoryBoard(MAUStoryBoard board)
        {
            for (int i = 0; i < board.gridButtons.Length; i++)
            {
                Placeholder.Make("ImageOff", board.gridButtons[i].transform, typeof(Image));
                Calls.Add(board.gridButtons[i].AddComponent<Button>(), board, nameof(MAUStoryBoard.OnClickGridElement), i + 2);
            }
            Calls.Add(board.closeButtonGO.AddComponent<Button>(), board, nameof(MAUStoryBoard.Hide));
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

        // The sound controller with the channels the code plays by name from any block: the music of the audio window's
        // sound test and of the credits, and the test's steps.
        private static void SoundController(GameObject go)
        {
            go.AddComponent<MAUSoundController>();
            foreach (string music in new[] { "JohnKid", "Scriptorium", "Caytir", "Amsterdam", "PaulineSax", "Hans" })
            {
                Channel(go, music, typeof(MAUChannelMusic));
            }
            Channel(go, "StepTest", typeof(MAUChannelFX));
        }

        // A channel with its clip; a music channel plays its clip as its one fragment.
        private static void Channel(GameObject go, string name, Type channel)
        {
            GameObject sound = Placeholder.Make(name, go.transform, typeof(AudioSource), channel);
            AudioClip clip = Resources.Load<AudioClip>("Sound/" + name);
            sound.GetComponent<AudioSource>().clip = clip;
            if (sound.GetComponent<MAUChannel>() is MAUChannelMusic music)
            {
                music.fragments = new[] { clip };
            }
        }

        // The channels that a block's scripts play by name (MAUSL.PlaySound, PlaySoundOnce, FadeSound, StopSound).
        private static readonly (char Block, string Name, Type Channel)[] BlockChannels =
        {
            ('A', "Gines", typeof(MAUChannelMusic)), ('A', "NightAmbience", typeof(MAUChannelAmbience)), ('A', "A_MOVER_ALCANTARILLA_A03", typeof(MAUChannelFX)),
            ('B', "B01_Pauline", typeof(MAUChannelMusic)), ('B', "B01_Ducha", typeof(MAUChannelFX)), ('B', "B_BEEP_MSG_RECIBIDO", typeof(MAUChannelFX)),
            ('E', "Ursus", typeof(MAUChannelMusic)), ('E', "Ambiente_Choirs", typeof(MAUChannelAmbience)), ('E', "Ambiente_Ventisca", typeof(MAUChannelAmbience)),
            ('I', "Amanda", typeof(MAUChannelMusic)), ('I', "Parque", typeof(MAUChannelAmbience)),
            ('J', "Scotland", typeof(MAUChannelMusic)), ('J', "Valle", typeof(MAUChannelAmbience)),
            ('N', "N03_Baxter", typeof(MAUChannelMusic)), ('N', "N03_LittleVic", typeof(MAUChannelMusic)), ('N', "Paris", typeof(MAUChannelAmbience)),
            ('N', "D_TELEFONILLO_CALLE", typeof(MAUChannelFX)),
        };

        // A block's sound bank (Sound/<block>_Sound): the reverb zone the reverb commands set, and the block's channels.
        private static void BlockSound(GameObject go, char block)
        {
            go.AddComponent<AudioReverbZone>();
            foreach ((char b, string name, Type channel) in BlockChannels)
            {
                if (b == block)
                {
                    Channel(go, name, channel);
                }
            }
        }

        // The sound bank of the KickStart "block": the choir the profile screen plays.
        private static void KickStartSound(GameObject go)
        {
            Channel(go, "Choirs", typeof(MAUChannelFX));
        }

        // One speaking character: its voice, voice channel and audio source.
        private static void Voice(GameObject go)
        {
            go.AddComponent<AudioSource>();
            go.AddComponent<MAUChannelVoice>();
            go.AddComponent<MAUVoice>();
        }

        // UI/InventoryTemplate: the bar with the two player buttons, the items and info items scroll views with their
        // contents, and the events wall. The players' area is measured from its bottom left corner (pivot 0, 0); each
        // button's circle (its place and width) is that of the two-player layout, player 1 selected.
        private static void InventoryBar<T>(GameObject go) where T : MAUInventory
        {
            T bar = Rect(go).AddComponent<T>();
            GameObject players = Placeholder.Make("Players", go.transform, typeof(CanvasGroup));
            bar.Players = players.AddComponent<MAUInventoryPlayers>();
            bar.Players.Inventory = bar;
            bar.PlayersRect = players.GetComponent<RectTransform>();
            bar.PlayersRect.pivot = Vector2.zero;
            bar.Players.playerButton = new MAUPlayerButton[2];
            for (int i = 0; i < bar.Players.playerButton.Length; i++)
            {
                MAUPlayerButton button = Placeholder.Make("Player" + (i + 1), players.transform, typeof(Image), typeof(MAUPlayerButton)).GetComponent<MAUPlayerButton>();
                button.playerId = i + 1;
                button.Selected = i == 0;
                RectTransform rect = button.GetComponent<RectTransform>();
                rect.sizeDelta = button.Selected ? button.normalSizeSelected : button.normalSizeUnselected;
                rect.anchoredPosition = button.Selected ? new Vector2(-12f, 8f) : new Vector2(44f, -36f);
                bar.Players.playerButton[i] = button;
            }
            bar.inventoryScrollRect = Placeholder.Make("ItemsScroll", go.transform, typeof(MAUScrollRect)).GetComponent<MAUScrollRect>();
            bar.m_ItemsScroll = bar.inventoryScrollRect.GetComponent<RectTransform>();
            bar.m_ItemsScrollContent = bar.inventoryScrollRect.content.gameObject;
            bar.infoItemsScrollRect = Placeholder.Make("InfoItemsScroll", go.transform, typeof(MAUScrollRect)).GetComponent<MAUScrollRect>();
            bar.infoItemsScrollRect.isInfoItem = true;
            bar.m_InfoItemsScroll = bar.infoItemsScrollRect.GetComponent<RectTransform>();
            bar.m_InfoItemsScrollContent = bar.infoItemsScrollRect.content.gameObject;
            bar.eventsWall = Placeholder.Make("EventsWall", go.transform);
            bar.eventsWall.SetActive(false);
        }

        // UI/InventoryItem: the slot's image with its icon, forbidden mark, bounding box and info balloon.
        private static void InventoryItem(GameObject go)
        {
            Rect(go).AddComponent<Image>();
            MAUInventoryItem item = go.AddComponent<MAUInventoryItem>();
            item.m_UIImageObject = Placeholder.Make("Icon", go.transform, typeof(Image)).GetComponent<Image>();
            item.m_UIForbiddenImageObject = Placeholder.Make("Forbidden", go.transform, typeof(Image)).GetComponent<Image>();
            item.boundingBoxImage = Placeholder.Make("BoundingBox", go.transform, typeof(Image)).GetComponent<Image>();
            item.m_infobox = Placeholder.Make("InfoBox", go.transform, typeof(Image)).GetComponent<Image>();
            item.m_infoText = Placeholder.Make("InfoText", item.m_infobox.transform, typeof(Text)).GetComponent<Text>();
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
