/*
 * Chooses the text language and the audio language as short codes from fixed lists, starting from
 * the device's system language and falling back to "en". Awake first builds a map from every
 * SystemLanguage value to a code, then derives both languages from it. When the field is empty,
 * the CurrentLanguage getter can instead read a language stored in the current saved slot. Further
 * methods convert between the codes, MAULanguage and SystemLanguage, and setting the text language
 * sends a ChangeLanguage event.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MAULanguageManager : MonoBehaviour
{
    #region Private Variables
    private const string defaultLanguage = "en";

    private string currentLanguage;
    private string audioLanguage;
    /// <summary>
    /// Text codes; the audio list below is a subset, so audio falls back to "en" for languages that
    /// have text but no voice.
    /// </summary>
    private List<string> availableLanguages = new List<string> { "es", "en", "fr", "de", "it", "ru", "po", "nl" };
    private List<string> availableAudioLanguages = new List<string> { "en", "fr" };

    private Dictionary<SystemLanguage, string> systemLanguages = new Dictionary<SystemLanguage, string>();
    #endregion

    #region Properties
    public List<string> AvailableLanguages
    {
        get { return availableLanguages; }
    }

    public List<string> AvailableAudioLanguages
    {
        get { return availableAudioLanguages; }
    }

    public string CurrentLanguage
    {
        get
        {
            // The saved-slot branch only runs when the field is null or empty, since Awake already
            // fills it. Each link in the chain is checked, so a missing slot or settings object
            // falls through to the system language.
            if (string.IsNullOrEmpty(currentLanguage))
            {
                if (MAUSavedGamesManager.isLoaded && MAUSavedGamesManager.Instance.currentSlot != null && MAUSavedGamesManager.Instance.currentSlot.UserSettings != null && !string.IsNullOrEmpty(
                        MAUSavedGamesManager.Instance.currentSlot.UserSettings.currentLanguage))
                {
                    currentLanguage = MAUSavedGamesManager.Instance.currentSlot.UserSettings.currentLanguage;
                }
                else
                {
                    currentLanguage = GetSystemOrDefaultLanguage();
                }
            }
            return currentLanguage;
        }
        set
        {
            // The setter stores any string without checking it against AvailableLanguages and
            // broadcasts even when the value is unchanged.
            currentLanguage = value;
            MAUMessaging.Send(GameEvent.ChangeLanguage, value);
        }
    }

    public MAULanguage CurrentLanguageEnum
    {
        get
        {
            return GetLanguageEnum(CurrentLanguage);
        }
        set
        {
            CurrentLanguage = GetLanguageFromEnum(value);
        }
    }

    public string currentAudioLanguage
    {
        get
        {
            return audioLanguage;
        }
        set
        {
            audioLanguage = value;
        }
    }

    public MAULanguage AudioLanguageEnum
    {
        get
        {
            return GetLanguageEnum(currentAudioLanguage);
        }
        set
        {
            currentAudioLanguage = GetLanguageFromEnum(value);
        }
    }
    #endregion

    #region Initialization
    private void InitLanguages()
    {
        // Every SystemLanguage value first maps to "en", so later lookups always find a key. The
        // second loop then overwrites the entries for the available codes, for example
        // SystemLanguage.Polish to "po".
        foreach (SystemLanguage systemLanguage in System.Enum.GetValues(typeof(SystemLanguage)))
        {
            systemLanguages[systemLanguage] = defaultLanguage;
        }
        foreach (string language in availableLanguages)
        {
            systemLanguages[GetSystemLanguageEnum(language)] = language;
        }
    }
    #endregion

    private void Awake()
    {
        InitLanguages();
        currentLanguage = GetSystemOrDefaultLanguage();

        // Example: on a French system the map gives "fr", which is in the audio list, so audio is
        // "fr". On a German system the map gives "de", which is not in the audio list, so audio
        // falls back to "en" while text stays "de".
        if (systemLanguages.ContainsKey(Application.systemLanguage) && AvailableAudioLanguages.Contains(
                systemLanguages[Application.systemLanguage]))
        {
            Debug.Log("[MAULanguageManager] Idioma actual: " + Application.systemLanguage);
            currentAudioLanguage = systemLanguages[Application.systemLanguage];
        }
        else
        {
            Debug.Log("[MAULanguageManager] El guión no contiene texto para el idioma " + Application.systemLanguage +
            " se usará el idioma por defecto");
            currentAudioLanguage = defaultLanguage;
        }
    }

    private string GetSystemOrDefaultLanguage()
    {
        // If this is called before InitLanguages has run, the map is empty, so the result is "en"
        // for any system language.
        if (systemLanguages.ContainsKey(Application.systemLanguage) && AvailableLanguages.Contains(
                systemLanguages[Application.systemLanguage]))
        {
            Debug.Log("[MAULanguageManager] Idioma actual: " + Application.systemLanguage);
            return systemLanguages[Application.systemLanguage];
        }
        else
        {
            Debug.Log("[MAULanguageManager] El guión no contiene texto para el idioma " + Application.systemLanguage +
            " se usará el idioma por defecto");
            return defaultLanguage;
        }
    }

    internal int GetCurrentLanguageIndex()
    {
        // Reads the field, not the property, and returns -1 when the code is not in the list, such
        // as after CurrentLanguage was set to "br".
        return availableLanguages.IndexOf(currentLanguage);
    }

    public MAULanguage GetLanguageEnum(string language)
    {
        // Codes outside the list, including "br", map to ENGLISH. "po" maps to POLISH, and
        // GetLanguageFromEnum maps POLISH back to "po".
        switch (language)
        {
            case "en":
                return MAULanguage.ENGLISH;
            case "es":
                return MAULanguage.SPANISH;
            case "fr":
                return MAULanguage.FRENCH;
            case "de":
                return MAULanguage.GERMAN;
            case "it":
                return MAULanguage.ITALIAN;
            case "ru":
                return MAULanguage.RUSSIAN;
            case "po":
                return MAULanguage.POLISH;
            case "br":
                return MAULanguage.ENGLISH;
            case "nl":
                return MAULanguage.DUTCH;
            default:
                return MAULanguage.ENGLISH;
        }
    }

    public SystemLanguage GetSystemLanguageEnum(string language)
    {
        switch (language)
        {
            case "en":
                return SystemLanguage.English;
            case "es":
                return SystemLanguage.Spanish;
            case "fr":
                return SystemLanguage.French;
            case "de":
                return SystemLanguage.German;
            case "it":
                return SystemLanguage.Italian;
            case "ru":
                return SystemLanguage.Russian;
            case "po":
                return SystemLanguage.Polish;
            case "br":
                return SystemLanguage.English;
            case "nl":
                return SystemLanguage.Dutch;
            default:
                return SystemLanguage.English;
        }
    }

    public string GetLanguageFromEnum(MAULanguage language)
    {
        switch (language)
        {
            case MAULanguage.ENGLISH:
                return "en";
            case MAULanguage.SPANISH:
                return "es";
            case MAULanguage.FRENCH:
                return "fr";
            case MAULanguage.GERMAN:
                return "de";
            case MAULanguage.ITALIAN:
                return "it";
            case MAULanguage.RUSSIAN:
                return "ru";
            case MAULanguage.POLISH:
                return "po";
            // PORTUGUESE has no code of its own and becomes "en".
            case MAULanguage.PORTUGUESE:
                return "en";
            case MAULanguage.DUTCH:
                return "nl";
            default:
                return "en";
        }
    }

    public string GetLanguageFromEnum(SystemLanguage language)
    {
        string siLanguageString =
language.ToString(); //We have to do the next because SystemLanguage's enumerable is not uniform (Chinese* and -ish for some langauges)
        // Example: ChineseSimplified becomes "chinesesimplified", then "Chinesesimplified".
        // Enum.Parse is called with ignoreCase and throws ArgumentException when no MAULanguage
        // member has that name.
        siLanguageString = siLanguageString.ToLower();
        siLanguageString = siLanguageString.Substring(0, 1).ToUpper() + siLanguageString.Substring(1,
        siLanguageString.Length - 1);

        // For SystemLanguage.German the string becomes "German", which matches the member GERMAN
        // because case is ignored, and the result is "de".
        return GetLanguageFromEnum((MAULanguage) Enum.Parse(typeof(MAULanguage), siLanguageString, true));
    }
}
