using UnityEngine;

/// <summary>
/// Facial-expression tracks of the voiced lines, the companion of MAULipSync: PrepareAssets runs on
/// the main thread at start-up and Load right after it (on a worker thread in KickStart), and
/// MAUVoice asks GetExpressions for each line it plays.
///
/// The format of the expression data is not known from this code and no such data is shipped, so
/// nothing is read: every line gets an empty track and characters keep their layer weights.
/// </summary>
public static class MAUExpressionsData
{
    private static readonly MAUKeyFrame[] s_noExpressions = new MAUKeyFrame[0];

    private static bool s_loaded = false;

    public static void PrepareAssets()
    {
    }

    public static void Load()
    {
        if (!s_loaded)
        {
            s_loaded = true;
            Debug.Log("[MAUExpressionsData] No expression data: voiced lines play without expression changes.");
        }
    }

    /// <summary>
    /// Keyframes of a line in time order; empty when there are none.
    /// </summary>
    public static MAUKeyFrame[] GetExpressions(string audioKey, string language)
    {
        return s_noExpressions;
    }
}
