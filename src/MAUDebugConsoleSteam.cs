/*
 * Holds the settings of an on-screen debug console: a color and a print switch for each of normal,
 * warning, error, exception and assert messages, a 30-message cap, lists for messages, their GUI
 * objects and colors, and a log-file switch.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using UnityEngine.UI;

public class MAUDebugConsoleSteam : MonoBehaviour
{
    public Color normal = Color.white;
    public Color warning = Color.yellow;
    public Color error = Color.red;
    public Color exception = Color.red;
    public Color assert = Color.red;

    public GameObject DebugGui;

    public bool m_printNormal = false;
    public bool m_printWarning = false;
    public bool m_printError = true;
    public bool m_printException = true;
    public bool m_printAssert = true;

    public int maxMessages = 30;
    public ArrayList messages = new ArrayList();
    public ArrayList guis = new ArrayList();
    public ArrayList colors = new ArrayList();

    private StreamWriter logFile;
    private bool showing = false;
    public bool logFileEnabled = true;

    /// <summary>
    /// Deactivating its own GameObject in Awake keeps its components from updating until something
    /// activates it again.
    /// </summary>
    void Awake()
    {
        gameObject.SetActive(false);
    }
}
