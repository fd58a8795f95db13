/*
 * Holds the game's version and date strings, whose built-in defaults Initialize replaces once from
 * the "version" text resource.
 */
using UnityEngine;

public static class MAUVersion
{
    private static string version = "1.0";
    private static string date = "201612141702";
    private static bool initialized = false;

    /// <summary>
    /// Prefixes the stored text with "v", so "1.0" reads as "v1.0".
    /// </summary>
    public static string Version     { get { return "v" + MAUVersion.version; } }
    public static string Date        { get { return MAUVersion.date; } }
	public static bool   Initialized { get { return MAUVersion.initialized; } }

    /// <summary> 
	/// Inicializa MAUVersion
	/// </summary> 
	public static void Initialize()
    {
        if(!MAUVersion.initialized)
        {
            MAUVersion.LoadVersion();
            MAUVersion.initialized = true;
        }
    }

    public static void SaveVersion(string version, string date)
    {
    }

    /// <summary> 
	/// Carga la versión del juego
	/// </summary> 
    private static void LoadVersion()
    {        
        TextAsset xmlData = Resources.Load<TextAsset>("version");

        if (xmlData != null)
        {
            // The resource must hold "version#date" with exactly one '#'. A missing resource or
            // any other shape keeps the defaults, and Initialized becomes true either way.
            string[] splitVersion = xmlData.text.Split(new char[] { '#' });

            if (splitVersion.Length == 2)
            {
                MAUVersion.version = splitVersion[0];
                MAUVersion.date = splitVersion[1];
            }
        }
    }
}
