/*
 * Drives the language menu, where one button group picks the subtitle language and another picks
 * the voice language, each with a flag image beside it. While buttons are focused, their languages
 * are kept in two lists. Every frame, LateUpdate previews the first entry of each list and falls
 * back to the LanguageManager's current languages when a list is empty. Clicking a button writes
 * the choice to the LanguageManager and sets MustSave, which the settings window checks when it
 * finishes hiding.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class MAUMenuWindowLanguage : MAUMenuWindow {

    public MAUMenuButtonGroup groupSubtitles;
    public MAUMenuButtonGroup groupVoices;
    public Image flagSubtitles;
    public Image flagVoices;
    /// <summary>
    /// Serialized flag entries that Initialize copies into the lookup dictionaries; voicesFlags
    /// plays the same role for the voice flag image.
    /// </summary>
    public LanguageFlag[] subtitlesFlags;
    public LanguageFlag[] voicesFlags;
    /// <summary>
    /// Replacement sprites used for the DEFAULT entry when the local UTC offset has a whole-hour
    /// part of exactly one.
    /// </summary>
    public Sprite subtitlesFlagUK;
    public Sprite voicesFlagUK;
    /// <summary>
    /// Buttons whose labels are refreshed through UpdateButtonLanguage with the language being
    /// previewed.
    /// </summary>
    public MAUMenuButton[] voicesButtons;

    // diccionario para buscar las banderas de los subtitulos
    private Dictionary<MAULanguage, LanguageFlag> subtitlesFlagDict = new Dictionary<MAULanguage, LanguageFlag>();
	
	// diccionario para buscar las banderas de las voces
    private Dictionary<MAULanguage, LanguageFlag> voicesFlagDict = new Dictionary<MAULanguage, LanguageFlag>();

    // lista de idiomas focados de subtitulos
    private List<MAULanguage> focusedSubtitlesLanguage = new List<MAULanguage>();

    // lista de idiomas focados de voces
    private List<MAULanguage> focusedVoicesLanguage = new List<MAULanguage>();


    public override void Initialize()
    {
        if (!initialized)
        {
            base.Initialize();
            
            LoadFlagDictionary(subtitlesFlags, subtitlesFlagDict, true);
            LoadFlagDictionary(voicesFlags, voicesFlagDict, false);

            // Column 0 slides out to the left, with show delays spread up to 0.4 s. Column 1
            // slides to the right, with delays between 0.1 s and 0.3 s, so the two columns enter
            // staggered.
            SetButtonsAnimationDelays
            (
                0, 
                MAUMenuAnimationSlideOnShowHide.Side.Left, 
                0.0f, 
                0.4f
            );

            SetButtonsAnimationDelays
            (
                1, 
                MAUMenuAnimationSlideOnShowHide.Side.Right, 
                0.1f, 
                0.3f
            );

            initialized = true;
		}
    }


    /// <summary>
    /// Only active buttons are counted, and they are numbered from 1, so the last active button
    /// gets maxDelay and the hide delays run in reverse order. With minDelay 0, maxDelay 0.4 and
    /// four active buttons, the show delays are 0.1, 0.2, 0.3 and 0.4, and the hide delays are 0.3,
    /// 0.2, 0.1 and 0. Active buttons without a slide animation still take their place in the
    /// sequence.
    /// </summary>
    private void SetButtonsAnimationDelays(int focusableElementsColumn, MAUMenuAnimationSlideOnShowHide.Side animationSide, float minDelay, float maxDelay)
    {
        // count activated buttons
        int count = 0;

        for (int i = 0; i < focusableElements.elementColumns[focusableElementsColumn].elements.Length; i++)
        {
            if (focusableElements.elementColumns[focusableElementsColumn].elements[i].isActiveAndEnabled)
            {
                count++;
            }
        }

        // An empty or fully inactive column skips the loop, which also keeps count from being used
        // as a zero divisor.
        if (count > 0)
        {
            MAUMenuAnimationSlideOnShowHide animation = null;
            int buttonsCount = 1;

            for (int i = 0; i < focusableElements.elementColumns[focusableElementsColumn].elements.Length; i++)
            {
                if (focusableElements.elementColumns[focusableElementsColumn].elements[i].isActiveAndEnabled)
                {
                    animation = focusableElements.elementColumns[focusableElementsColumn].elements[i].GetComponent<MAUMenuAnimationSlideOnShowHide>();

                    if (animation != null)
                    {
                        animation.animationSide = animationSide;
                        animation.onShowAnimationDelay = Mathf.Lerp(minDelay, maxDelay, (float)buttonsCount / (float)count);
                        animation.onHideAnimationDelay = maxDelay - animation.onShowAnimationDelay;
                    }

                    buttonsCount++;
                }
            }
        }
    }


    private void LoadFlagDictionary(LanguageFlag[] from, Dictionary<MAULanguage, LanguageFlag> to, bool subtitlesFlags)
    {
        for (int i = 0; i < from.Length; i++)
        {
            // Duplicates are logged and dropped, so the first entry for a language wins.
            if (to.ContainsKey(from[i].flagLanguage))
            {
                Debug.LogError("[MAUMenuWindowLanguage] Hay una bandera repetida en uno de los diccionarios");
            }
            // a diferencia de los Radio-buttons de lenguaje, en uno de los Radio-Buttons de la imagen base
            // de bandera hay una sin texto, para tener u a bandera por defecto por si el usuario no ha establecido su idioma, 
            // entonces en lugar de la bandera asociada a los grupos de MAULanguage.Default insertamos las banderas
            // en los diccionarios en el MAULanguage que corresponda a la posicion UTC actual
            else if (from[i].flagLanguage == MAULanguage.DEFAULT)
            { 
                // si estamos en el huso ingles
                if (TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).Hours == 1)
                {
                    // GetUtcOffset(...).Hours keeps only the whole-hour part, so an offset of
                    // +1:30 also passes this test.
                    LanguageFlag newFlag = new LanguageFlag();

                    // insertamos la bandera correspondiente a pais calculado
                    newFlag.flagLanguage = from[i].flagLanguage;
                    // Building a new instance leaves from[i] and its serialized sprite untouched.
                    // The key stays MAULanguage.DEFAULT, as in the else branch; only the sprite
                    // changes.
                    newFlag.flagSprite = subtitlesFlags ? subtitlesFlagUK : voicesFlagUK;
                    to.Add(newFlag.flagLanguage, newFlag);
                }
                else
                {

                    // insertamos la bandera por defecto
                    to.Add(from[i].flagLanguage, from[i]);
                }
            }
            else
            {
                to.Add(from[i].flagLanguage, from[i]);
            }
        }
    }


    public override void Show()
    {
        base.Show();

        // The button name is built from the enum name, so FRENCH selects "ButtonSubtitlesFRENCH";
        // every button in the group has to follow that naming.
        groupSubtitles.SetSelected("ButtonSubtitles" + MAUWorld.Instance.LanguageManager.CurrentLanguageEnum.ToString());
        groupVoices.SetSelected("ButtonVoices" + MAUWorld.Instance.LanguageManager.AudioLanguageEnum.ToString());

        // The voice buttons start out labelled in the audio language here, while LateUpdate later
        // relabels them with the subtitle language.
        UpdateVoicesLanguage(MAUWorld.Instance.LanguageManager.AudioLanguageEnum);
        UpdateVoiceFlag(MAUWorld.Instance.LanguageManager.AudioLanguageEnum);
        UpdateSubtitlesFlag(MAUWorld.Instance.LanguageManager.CurrentLanguageEnum);

        // mantenemos sincronizadas las listas con los
        // botones focados de idiomas para que en la primera
        // actualizacion no coja ningun idioma de forma erronea
        focusedSubtitlesLanguage = new List<MAULanguage>();
        focusedVoicesLanguage = new List<MAULanguage>();
    }


    public override void ShowEnds()
    {
        base.ShowEnds();

        // colocamos el focus en la pestania correspondiente al lenguaje actual
        if (MAUWorld.Instance.InputMode == MAUInputMode.GamePad)
        {
            int focusIndex = 0;

            // Maps the current subtitle language to a row of column 0. Any language not given a
            // value here keeps row 0.
            switch (MAUWorld.Instance.LanguageManager.CurrentLanguageEnum)
            {
                case MAULanguage.FRENCH:
                    focusIndex = 1;
                    break;
                case MAULanguage.GERMAN:
                    focusIndex = 2;
                    break;
                case MAULanguage.SPANISH:
                    focusIndex = 3;
                    break;
                case MAULanguage.ITALIAN:
                    focusIndex = 4;
                    break;
                case MAULanguage.DUTCH:
                    focusIndex = 5;
                    break;
                case MAULanguage.PORTUGUESE:
                    break;
                case MAULanguage.POLISH:
                    focusIndex = 7;
                    break;
                case MAULanguage.RUSSIAN:
                    focusIndex = 8;
                    break;
            }

            focusableElements.FocusElement(0, focusIndex);
        }
    }


    public override void Hide()
    {
        base.Hide();
    }


    private void LateUpdate()
    {
        // Skips work until both this window and MAUWorld are initialized, because the fallbacks
        // read the LanguageManager.
        if (!Initialized || MAUWorld.Instance == null || !MAUWorld.Instance.isInitialized)
        {
            return;
        }

        // The voice buttons' text follows the previewed subtitle language, not the voice language.
        // Index 0 is the earliest focus that is still held.
        UpdateVoicesLanguage((focusedSubtitlesLanguage.Count > 0) ? focusedSubtitlesLanguage[0] : MAUWorld.Instance.LanguageManager.CurrentLanguageEnum);
        UpdateSubtitlesFlag((focusedSubtitlesLanguage.Count > 0) ? focusedSubtitlesLanguage[0] : MAUWorld.Instance.LanguageManager.CurrentLanguageEnum);
        UpdateVoiceFlag((focusedVoicesLanguage.Count > 0) ? focusedVoicesLanguage[0] : MAUWorld.Instance.LanguageManager.AudioLanguageEnum);
    }


    #region Button callbacks

    public void OnFocusSubtitlesElement(string languageAcronym)
    {
        MAULanguage languageEnum = MAUWorld.Instance.LanguageManager.GetLanguageEnum(languageAcronym);

        // The Contains check keeps each language in the list at most once, so a single Remove on
        // unfocus clears it. Remove on a language that is not in the list does nothing.
        if (!focusedSubtitlesLanguage.Contains(languageEnum))
        {
            focusedSubtitlesLanguage.Add(languageEnum);
        }
    }


    public void OnUnfocusSubtitlesElement(string languageAcronym)
    {
        MAULanguage languageEnum = MAUWorld.Instance.LanguageManager.GetLanguageEnum(languageAcronym);

        focusedSubtitlesLanguage.Remove(languageEnum);
    }


    public void OnClickSubtitlesElement(string languageAcronym)
    {
        // Assigning the acronym to CurrentLanguage switches the subtitle language. MustSave marks
        // the settings so they are saved when the menu is left.
        MAUWorld.Instance.LanguageManager.CurrentLanguage = languageAcronym;
        MAUWorld.Instance.UIController.MenuWindowManager.MustSave = true;

        if (MAUWorld.Instance.InputMode == MAUInputMode.GamePad)
        {
            // With a gamepad, any floating text is hidden and a "Back" hint is placed 50 units
            // from the left and 50 below the reference height, pivoted at its lower left corner.
            MAUFloatingTextManager.Instance.HideAll(0.05f);
            MAUFloatingTextManager.Instance.ShowText
            (
                MAUWorld.Instance.Script.GetGeneralStringText("Back", string.Empty),
                50,
                MAUConstants.REFERENCE_RESOLUTION_HEIGHT - 50,
                MAUFloatingText.TextPivot.LeftDown,
                TextAlignment.Center,
                0.05f
            );
        }
    }


    public void OnFocusVoicesElement(string languageAcronym)
    {
        MAULanguage languageEnum = MAUWorld.Instance.LanguageManager.GetLanguageEnum(languageAcronym);

        if (!focusedVoicesLanguage.Contains(languageEnum))
        {
            focusedVoicesLanguage.Add(languageEnum);
        }
    }


    public void OnUnfocusVoicesElement(string languageAcronym)
    {
        MAULanguage languageEnum = MAUWorld.Instance.LanguageManager.GetLanguageEnum(languageAcronym);

        focusedVoicesLanguage.Remove(languageEnum);
    }


    public void OnClickVoicesElement(string languageAcronym)
    {
        // Writes the acronym straight into the LanguageManager's currentAudioLanguage field. Once
        // no voice button is focused, LateUpdate falls back to AudioLanguageEnum for the flag.
        MAUWorld.Instance.LanguageManager.currentAudioLanguage = languageAcronym;
        MAUWorld.Instance.UIController.MenuWindowManager.MustSave = true;
    }

    #endregion


    private void UpdateVoicesLanguage(MAULanguage language)
    {
        if (voicesButtons == null)
        {
            return;
        }

        for (int i = 0; i < voicesButtons.Length; i++)
        {
            voicesButtons[i].UpdateButtonLanguage(language);
        }
    }


    private void UpdateSubtitlesFlag(MAULanguage language)
    {
        // A missing language logs an error and clears the image. Because LateUpdate calls this
        // every frame, the error repeats each frame while that language stays in view.
        if (subtitlesFlagDict.ContainsKey(language))
        {
            flagSubtitles.sprite = subtitlesFlagDict[language].flagSprite;
        }
        else
        {
            Debug.LogError("[MAUMenuWindowLanguage] No hay bandera de subtitulos para el lenguaje " + language.ToString());
            flagSubtitles.sprite = null;
        }
    }


    private void UpdateVoiceFlag(MAULanguage language)
    {
        if (voicesFlagDict.ContainsKey(language))
        {
            flagVoices.sprite = voicesFlagDict[language].flagSprite;
        }
        else
        {
            Debug.LogError("[MAUMenuWindowLanguage] No hay bandera de voces para el lenguaje " + language.ToString());
            flagVoices.sprite = null;
        }
    }


    /// <summary>
    /// Serializable so that the flag arrays can be filled in from the Inspector.
    /// </summary>
    [Serializable]
    public class LanguageFlag
    {
        public MAULanguage  flagLanguage;
        public Sprite       flagSprite;
    }
}
