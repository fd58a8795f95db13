/// <summary>
/// Languages of the menus, fonts and flags, mapped to the language codes by MAULanguageManager.
/// In the order of the language buttons (MAUMenuWindowLanguage); DEFAULT is the flag shown when
/// no language was chosen.
/// </summary>
public enum MAULanguage
{
    ENGLISH,
    FRENCH,
    GERMAN,
    SPANISH,
    ITALIAN,
    DUTCH,
    PORTUGUESE,
    POLISH,
    RUSSIAN,
    DEFAULT,
}
