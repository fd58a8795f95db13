// The host plays Unity's part: Menu builds the in-game menu's windows in Canvas_UI's MenuWindowManager/Windows, each
// named after a MAUMenuWindowManager.Window and carrying its MAUMenuWindow class: the buttons of the focus columns the
// window walks (sliding in and out where the window sets their animations), the named buttons, sliders, check boxes,
// images and texts its code dereferences, and the handlers the prefab wires to them (Calls). Web (it opens a scene's
// viewport Web_VP), Credits (its roll's length set) and Demo (the paywall viewport) hold only their fields.
using UnityEngine;
using UnityEngine.UI;
using Window = MAUMenuWindowManager.Window;

namespace Host
{
    public static class Menu
    {
        // The subtitle languages in the order of MAULanguage (the language window focuses them by that index), with
        // their codes; the game has no Portuguese texts, so its button stays hidden. Voices: English and French.
        private static readonly string[] Codes = { "en", "fr", "de", "es", "it", "nl", null, "po", "ru" };

        public static void Windows(Transform windows)
        {
            MainWindow(windows);
            Settings(windows);
            Audio(windows);
            Language(windows);
            Graphics(windows);
            Controls(windows, "Controls", Window.Settings);
            Controls(windows, "ControlsPC", Window.Main);
            Placeholder.Fill(Create<MAUMenuWindowWeb>(windows, "Web", Window.Main).gameObject);
            MAUMenuWindowCredits credits = Create<MAUMenuWindowCredits>(windows, "Credits", Window.Main);
            credits.time = 20f;
            Placeholder.Fill(credits.gameObject);
            Placeholder.Fill(Create<MAUMenuWindowDemoFinalWindow>(windows, "DemoFinalWindow", Window.NONE).gameObject);
            Placeholder.Fill(Create<MAUMenuWindowDemo>(windows, "Demo", Window.NONE).gameObject);
        }

        // Continue, Story, the windows it opens (Web only while its incidents hold), main menu and exit.
        private static void MainWindow(Transform windows)
        {
            MAUMenuWindowMain main = Create<MAUMenuWindowMain>(windows, "Main", Window.NONE);
            MAUMenuButton continueButton = Button(main.transform, "Continue", main, nameof(MAUMenuWindowMain.OnClickContinueButton));
            MAUMenuButton story = Button(main.transform, "Story", main, nameof(MAUMenuWindowMain.OnClickStoryButton));
            MAUMenuButton[] opens = new MAUMenuButton[6];
            Window[] targets = { Window.Settings, Window.Language, Window.Audio, Window.Graphics, Window.Credits, Window.Web };
            for (int i = 0; i < opens.Length; i++)
            {
                opens[i] = Button(main.transform, targets[i].ToString());
                opens[i].gameObject.AddComponent<MAUMenuButtonActionOpenMenu>().windowToOpen = targets[i];
            }
            main.webButton = opens[5].gameObject.AddComponent<MAUEnableDisableCheckingIncidentImproved>();
            Column(main, Sliding(continueButton, story, opens[0], opens[1], opens[2], opens[3], opens[4], opens[5],
                Button(main.transform, "MainMenu", main, nameof(MAUMenuWindowMain.OnClickMainMenu)),
                Button(main.transform, "Exit", main, nameof(MAUMenuWindowMain.OnClickExitGame))));
        }

        // The tutorial, radial veil and vibration check boxes (the window sets their handlers), and the controls.
        private static void Settings(Transform windows)
        {
            MAUMenuWindowSettings settings = Create<MAUMenuWindowSettings>(windows, "Settings", Window.Main);
            settings.buttonTutorial = CheckBox(settings.transform, "Tutorial");
            settings.buttonVPFocus = CheckBox(settings.transform, "VPFocus");
            settings.buttonGamepadVibration = CheckBox(settings.transform, "GamepadVibration");
            Column(settings, Sliding(settings.buttonTutorial, settings.buttonVPFocus, settings.buttonGamepadVibration,
                Button(settings.transform, "Controls", settings, nameof(MAUMenuWindowSettings.OnClickControls))));
        }

        // The sound test's play and pause buttons, then one row a volume (ButtonMusic...) with its slider and its - and +
        // buttons (MusicMinus, MusicPlus...).
        private static void Audio(Transform windows)
        {
            MAUMenuWindowAudio audio = Create<MAUMenuWindowAudio>(windows, "Audio", Window.Main);
            MAUMenuButton play = Button(audio.transform, "ButtonPlay", audio, nameof(MAUMenuWindowAudio.OnClickAudioTest));
            MAUMenuButton pause = Button(audio.transform, "ButtonPause", audio, nameof(MAUMenuWindowAudio.OnClickAudioTest));
            audio.buttonPlay = play.gameObject;
            audio.buttonPause = pause.gameObject;
            audio.musicSlider = Volume(audio, "Music", out MAUMenuButton music);
            audio.effectsSlider = Volume(audio, "Effects", out MAUMenuButton effects);
            audio.voicesSlider = Volume(audio, "Voices", out MAUMenuButton voices);
            Placeholder.Fill(audio.gameObject);
            Column(audio, play, pause, music, effects, voices);
        }

        private static MAUMenuSlider Volume(MAUMenuWindowAudio audio, string name, out MAUMenuButton row)
        {
            row = Button(audio.transform, "Button" + name);
            Button(audio.transform, name + "Minus", audio, nameof(MAUMenuWindowAudio.DecrementSliderValue), "Button" + name);
            Button(audio.transform, name + "Plus", audio, nameof(MAUMenuWindowAudio.IncrementSliderValue), "Button" + name);
            MAUMenuSlider slider = Placeholder.Build(name + "Slider", audio.transform, typeof(MAUMenuSlider)).GetComponent<MAUMenuSlider>();
            Calls.Add(slider, audio, "On" + name + "ValueChanged", null, nameof(MAUMenuSlider.onValueChanged));
            return slider;
        }

        // Two button groups, ButtonSubtitles<LANGUAGE> and ButtonVoices<LANGUAGE> (focus, unfocus and click report the
        // language's code), their flags (no art: no sprites) and the voice buttons.
        private static void Language(Transform windows)
        {
            MAUMenuWindowLanguage language = Create<MAUMenuWindowLanguage>(windows, "Language", Window.Main);
            language.groupSubtitles = Group(language.transform, "GroupSubtitles");
            language.groupVoices = Group(language.transform, "GroupVoices");
            MAUMenuButton[] subtitles = new MAUMenuButton[Codes.Length];
            language.subtitlesFlags = new MAUMenuWindowLanguage.LanguageFlag[Codes.Length];
            for (int i = 0; i < Codes.Length; i++)
            {
                subtitles[i] = LanguageButton(language, language.groupSubtitles, "Subtitles", (MAULanguage)i);
                language.subtitlesFlags[i] = new MAUMenuWindowLanguage.LanguageFlag { flagLanguage = (MAULanguage)i };
            }
            language.voicesButtons = new[] { LanguageButton(language, language.groupVoices, "Voices", MAULanguage.ENGLISH),
                LanguageButton(language, language.groupVoices, "Voices", MAULanguage.FRENCH) };
            language.voicesFlags = new[] { new MAUMenuWindowLanguage.LanguageFlag { flagLanguage = MAULanguage.ENGLISH },
                new MAUMenuWindowLanguage.LanguageFlag { flagLanguage = MAULanguage.FRENCH } };
            Placeholder.Fill(language.gameObject);
            Column(language, Sliding(subtitles));
            Column(language, Sliding(language.voicesButtons));
        }

        private static MAUMenuButton LanguageButton(MAUMenuWindowLanguage window, MAUMenuButtonGroup group, string kind, MAULanguage language)
        {
            string code = Codes[(int)language];
            MAUMenuButton button = Button(group.transform, "Button" + kind + language, window, "OnClick" + kind + "Element", code);
            Calls.Add(button, window, "OnFocus" + kind + "Element", code, nameof(MAUMenuButton.onFocus));
            Calls.Add(button, window, "OnUnfocus" + kind + "Element", code, nameof(MAUMenuButton.onUnfocus));
            button.gameObject.SetActive(code != null);
            return button;
        }

        // The quality buttons (<Quality>Button, in the order of MAUGraphicQuality) and the screen resolution with its
        // arrows.
        private static void Graphics(Transform windows)
        {
            MAUMenuWindowGraphics graphics = Create<MAUMenuWindowGraphics>(windows, "Graphics", Window.Main);
            graphics.buttonGroup = Group(graphics.transform, "ButtonGroup");
            MAUMenuButton[] qualities = new MAUMenuButton[3];
            for (int i = 0; i < qualities.Length; i++)
            {
                string quality = ((MAUGraphicQuality)i).ToString();
                qualities[i] = Button(graphics.buttonGroup.transform, quality + "Button", graphics, nameof(MAUMenuWindowGraphics.OnQualityClicked), quality);
            }
            Transform resolution = Placeholder.Make("Resolution", graphics.transform).transform;
            graphics.resolutionText = Placeholder.Make("ResolutionText", resolution, typeof(Text), typeof(MAUUIFocusable)).GetComponent<Text>();
            graphics.resolutionLeftArrow = Arrow(resolution, "ResolutionLeftArrow", graphics, nameof(MAUMenuWindowGraphics.OnResolutionDecreased));
            graphics.resolutionRightArrow = Arrow(resolution, "ResolutionRightArrow", graphics, nameof(MAUMenuWindowGraphics.OnResolutionIncreased));
            Column(graphics, qualities);
            Column(graphics, graphics.resolutionLeftArrow, graphics.resolutionRightArrow);
        }

        private static MAUMenuButtonImage Arrow(Transform parent, string name, MonoBehaviour target, string method)
        {
            MAUMenuButtonImage arrow = Placeholder.Make(name, parent, typeof(MAUMenuButtonImage)).GetComponent<MAUMenuButtonImage>();
            Calls.Add(arrow, target, method);
            return arrow;
        }

        // The controls help: its picture and the (empty) folders of its texts; ControlsPC also has the input mode
        // buttons, one column each (GamePad, Mouse, Touch).
        private static void Controls(Transform windows, string name, Window previous)
        {
            MAUMenuWindowControls controls = Create<MAUMenuWindowControls>(windows, name, previous);
            if (name == "ControlsPC")
            {
                controls.buttonGroup = Group(controls.transform, "ButtonGroup");
                foreach (string mode in new[] { "GamePad", "Mouse", "Touch" })
                {
                    MAUMenuButton button = Button(controls.buttonGroup.transform, mode + "Button", controls, "On" + mode + "Clicked");
                    Calls.Add(button, controls, nameof(MAUMenuWindowControls.RefreshInfo), mode, nameof(MAUMenuButton.onFocus));
                    Calls.Add(button, controls, nameof(MAUMenuWindowControls.OnButtonUnfocused), null, nameof(MAUMenuButton.onUnfocus));
                    Column(controls, button);
                }
            }
            Placeholder.Fill(controls.gameObject);
        }

        private static T Create<T>(Transform windows, string name, Window previous) where T : MAUMenuWindow
        {
            T window = Placeholder.Make(name, windows, typeof(T)).GetComponent<T>();
            window.previousWindow = previous;
            return window;
        }

        // A menu button; a click calls target.method(argument).
        private static MAUMenuButton Button(Transform parent, string name, MonoBehaviour target = null, string method = null, string argument = null)
        {
            MAUMenuButton button = Placeholder.Make(name, parent, typeof(MAUMenuButton)).GetComponent<MAUMenuButton>();
            if (target != null)
            {
                Calls.Add(button, target, method, argument);
            }
            return button;
        }

        private static MAUMenuButton CheckBox(Transform parent, string name)
        {
            MAUMenuButton button = Button(parent, name);
            button.isCheckBox = true;
            return button;
        }

        private static MAUMenuButtonGroup Group(Transform parent, string name)
        {
            return Placeholder.Make(name, parent, typeof(MAUMenuButtonGroup)).GetComponent<MAUMenuButtonGroup>();
        }

        // Buttons that slide in and out as their window shows and hides (the window sets their sides and delays).
        private static MAUMenuButton[] Sliding(params MAUMenuButton[] buttons)
        {
            foreach (MAUMenuButton button in buttons)
            {
                button.gameObject.AddComponent<MAUMenuAnimationSlideOnShowHide>();
            }
            return buttons;
        }

        // One more focus column (top to bottom).
        private static void Column(MAUMenuWindow window, params MAUMenuButton[] buttons)
        {
            MAUMenuWindow.WindowFocusableElements elements = window.focusableElements ??= new MAUMenuWindow.WindowFocusableElements();
            MAUMenuWindow.WindowVerticalFocusableElements[] columns = elements.elementColumns ?? new MAUMenuWindow.WindowVerticalFocusableElements[0];
            System.Array.Resize(ref columns, columns.Length + 1);
            columns[columns.Length - 1] = new MAUMenuWindow.WindowVerticalFocusableElements { elements = buttons };
            elements.elementColumns = columns;
        }
    }
}
