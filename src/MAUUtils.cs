/*
 * Static helpers: serializable Vector3 and Quaternion wrappers, incident status checks, every
 * ordering of a string list, aspect-ratio and viewport-offset lookups, hotspot creation, XML
 * output, 2D point-to-line distances, and export of achievement texts to a localization file. Most
 * of these helpers are independent. CalcViewportsOffset relies on GetAspectRatio, and
 * SqrDistanceToDiscrete2DLine relies on SqrDistanceTo2DLine.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml;
using System.IO;
using System.Xml.Serialization;

public static class MAUUtils
{
    [System.Serializable]
    public struct Vector3Serializer
    {
        /// <summary>
        /// Copies the vector into three private floats and rebuilds it on read, so the struct holds
        /// only plain floats.
        /// </summary>
        public Vector3 V3
        {
            get { return new Vector3(x, y, z); }
            set 
            {
                x = value.x;
                y = value.y;
                z = value.z;
            }
        }

        private float x;
        private float y;
        private float z;
    }

    [System.Serializable]
    public struct QuaternionSerializer
    {
        /// <summary>
        /// Uses the same scheme with four floats; a default instance reads back as (0,0,0,0), not
        /// Quaternion.identity.
        /// </summary>
        public Quaternion Q
        {
            get { return new Quaternion(x, y, z, w); }
            set 
            {
                x = value.x;
                y = value.y;
                z = value.z;
                w = value.w;
            }
        }

        private float x;
        private float y;
        private float z;
        private float w;
    }

    public static Vector2 LastClickPosition = Vector2.zero;

    // string with format: "incident|status"
    public static bool CheckIncident(string _strIncidentAndStatus)
    {
        // Expects "name|status". For example, "Door|Open" checks whether incident Door has status
        // Open, while text with no '|' or with more than one returns false.
        string[] incidentAndStatus = _strIncidentAndStatus.Split(new char[] { '|' });

        if (incidentAndStatus.Length == 2)
        {
            return CheckIncident(incidentAndStatus[0], incidentAndStatus[1]);
        }

        return false;
    }

    public static bool CheckIncident(string _strIncidentName, string _strIncidentStatus)
    {
        MAUIIncident incident;
        incident = MAUWorld.Instance.GetIncident(_strIncidentName);

        if (incident != null)
        {
            return incident.CurrentStatus.Equals(_strIncidentStatus);
        }

        return false;
    }

    /// <summary>
    /// Returns every ordering of all the inputs joined with '&amp;'. For example, {"a","b","c"}
    /// gives 6 strings in the order "a&amp;b&amp;c", "a&amp;c&amp;b", "b&amp;a&amp;c" and so on; n
    /// inputs give n! strings.
    /// </summary>
    public static string[] GetAllPossileStringCombinations(string[] _vStrings, bool _bRemoveIndividuals)
    {
        // -- Nos quedamos con los indices
        int[] indices = new int[_vStrings.Length];
        // The two static fields carry state into the recursion and are reset to null afterwards,
        // so two calls must not overlap.
        vCombinationsIndexUsed = new bool[_vStrings.Length];

        for (int i = 0; i < indices.Length; i++)
        {
            indices[i] = i;
        }

        // -- Hacemos el setup para las llamadas recursivas
        vCombinations = new List<List<int>>();
        List<int> currentComb = new List<int>();

        GetCombination(indices, 0, currentComb);

        // -- Hacemos los strings a partir de los indices
        List<string> finalArray = new List<string>();

        foreach (List<int> comb in vCombinations)
        {
            string finalString = string.Empty;

            foreach (int id in comb)
            {
                finalString += "&" + _vStrings[id];
            }

            // Each part was added with a leading '&', so the first character is dropped: "&a&b"
            // becomes "a&b".
            finalString = finalString.Remove(0, 1);
            finalArray.Add(finalString);
        }

        // -- Limpiamos
        vCombinationsIndexUsed = null;
        vCombinations = null;

        return finalArray.ToArray();
    }

    private static bool[] vCombinationsIndexUsed = null;
    private static List<List<int>> vCombinations = null;
    
    /// <summary>
    /// Backtracking step in which _iIndex is the depth reached. At full depth it stores a copy,
    /// because the same list keeps changing as the recursion unwinds. Otherwise each unused index
    /// is marked, appended and explored, then removed and unmarked so the next branch starts clean.
    /// </summary>
    private static void GetCombination(int[] _vArray, int _iIndex, List<int> _vCurrentComb)
    {
        // -- Salida
        if (_iIndex >= _vArray.Length)
        {
            vCombinations.Add(new List<int>(_vCurrentComb));
        }
        else
        {
            for (int i = 0; i < _vArray.Length; i++)
            {
                if (!vCombinationsIndexUsed[i])
                {
                    vCombinationsIndexUsed[i] = true;
                    _vCurrentComb.Add(_vArray[i]);

                    GetCombination(_vArray, (_iIndex + 1), _vCurrentComb);

                    _vCurrentComb.RemoveAt(_vCurrentComb.Count - 1);
                    vCombinationsIndexUsed[i] = false;
                }
            }
        }
    }

    public static Vector2 GetAspectRatio()
    {
        // Examples: 1920x1080 (1.78) gives 16:9, 1680x1050 (1.6) gives 16:10, 1440x960 (1.5) gives
        // 3:2 and 1024x768 (1.33) gives 4:3. Any ratio of 1.7 or more, even 2.33, counts as 16:9.
        float ar = (float)Screen.width / (float)Screen.height;

        if(ar >= 1.7f)
        {
            return new Vector2(16.0f, 9.0f);
        }
        else if(ar >= 1.6f)
        {
            return new Vector2(16.0f, 10.0f);
        }
        else if(ar >= 1.5f)
        {
            return new Vector2(3.0f, 2.0f);
        }
        
        return new Vector2(4.0f, 3.0f);
    }

    public static Vector2 CalcViewportsOffset()
    {
        Vector2 aspectRatio = GetAspectRatio();
        Vector2 offset = Vector2.zero;

        // Only the y offset is set, and only for 16:9 and 16:10; 3:2 and 4:3 return zero.
        if (Mathf.Approximately(aspectRatio.x, 16.0f) && Mathf.Approximately(aspectRatio.y, 9.0f))
        {
            // Resolución de 16:9
            offset.y = MAUConstants.VIEWPORTS_VERTICAL_OFFSET_16_9;
        }
        else if (Mathf.Approximately(aspectRatio.x, 16.0f) && Mathf.Approximately(aspectRatio.y, 10.0f))
        {
            // Resolución de 16:10
            offset.y = MAUConstants.VIEWPORTS_VERTICAL_OFFSET_16_10;
        }

        return offset;
    }

    public static float ConvertRGBToFloat(int _iColorValue)
    {
        // Maps a 0-255 channel to 0-1; for example, 128 gives about 0.502, and values outside the
        // range are not clamped.
        return ((float)_iColorValue / 255.0f);
    }

    /// <summary>
    /// Returns the new hotspot object first and the viewport second. The viewport gets a random
    /// position with each coordinate between 4000 and 5000. Every MAUHotspot inside it, including
    /// inactive ones, is given the new hotspot as its parent and the same screen code. Both objects
    /// are cached only while MAUWorld is loaded.
    /// </summary>
    public static List<GameObject> InstantiateHotspot(string _strHotspotName, string _strScreenCode, Object _viewportPrefab)
    {
        List<GameObject> listResult = new List<GameObject>();

        GameObject go = new GameObject(_strHotspotName);
        MAUHotspot hotspot = go.AddComponent<MAUHotspot>();
        hotspot.ScreenCode = _strScreenCode;
        hotspot.ForceCreateIncident = true; // Necesario para que cuando se use StartIncident en el siguiente frame exista el incidente
        hotspot.IsHiddenOnUI = true;

        GameObject viewport = Object.Instantiate(_viewportPrefab) as GameObject;
        viewport.name = _strHotspotName + "Viewport";
        viewport.transform.position = new Vector3(Random.Range(4000.0f, 5000.0f), Random.Range(4000.0f, 5000.0f), Random.Range(4000.0f, 5000.0f));

        // Parentesco hotspots
        MAUHotspot[] refHotspots = viewport.GetComponentsInChildren<MAUHotspot>(true);
        for (int i = 0; i < refHotspots.Length; i++)
        {
            refHotspots[i].m_ParentHotspot = hotspot;
            refHotspots[i].ScreenCode = _strScreenCode;
        }

        if (MAUWorld.isLoaded)
        {
            MAUWorld.Instance.CacheGameObject(go);
            MAUWorld.Instance.CacheGameObject(viewport);
        }

        listResult.Add(go);
        listResult.Add(viewport);

        return listResult;
    }

    public static float GetAnimationClipLengthInSeconds(AnimationClip _clip)
    {
        if (_clip != null)
        {
            return _clip.length;
        }

        return -1.0f;
    }

    /// <summary>
    /// Serializes with the static type T rather than the runtime type, producing indented text with
    /// an XML declaration; if the writer cannot be created, it logs an error and returns an empty
    /// string.
    /// </summary>
    public static string ToXML<T>(this T value)
    {
        //serializer object
        StringWriter textWriter = new StringWriter();
        string xmlString = string.Empty;

        XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));

        XmlWriterSettings xmlWriterSettings = new XmlWriterSettings()
        {
            Indent = true
        };
        
        XmlWriter xmlwriter = XmlWriter.Create(textWriter, xmlWriterSettings);

        if (xmlwriter != null)
        {
            xmlwriter.WriteStartDocument();
            xmlSerializer.Serialize(xmlwriter, value);
            xmlwriter.WriteEndDocument();
            xmlString = textWriter.ToString();
        }
        else
        {
            Debug.LogError("[MAUUtils] Error making XML!");
        }

        return xmlString;
    }

    public static bool IsNumberOdd(int _iNumber)
    {
        // In C# the remainder keeps the sign, so -3 % 2 is -1, and the != 0 test still reports
        // negative odd numbers as odd.
        return ((_iNumber % 2) != 0);
    }

    public static bool IsNumberEven(int _iNumber)
    {
        return !IsNumberOdd(_iNumber);
    }

    // Given A and B are the line, calculate the segment 2D distance to C
    public static float SqrDistanceToDiscrete2DLine(Vector2 A, Vector2 B, Vector2 C)
    {
        // percentage is where C projects onto AB, with 0 at A and 1 at B. With A(0,0) and B(2,0),
        // the point C(3,1) gives 6/4 = 1.5, which lies past B, so the result is |BC|² = 2; C(1,1)
        // gives 0.5 and the perpendicular result.
        float distSeg = ((C.x - A.x) * (B.x - A.x)) + ((C.y - A.y) * (B.y - A.y));
        float distLine = ((B.x - A.x) * (B.x - A.x)) + ((B.y - A.y) * (B.y - A.y));
        float percentage = distSeg / distLine;

        if (percentage > 1)
        {
            return Mathf.Pow(Vector2.Distance(B, C), 2);
        }

        if (percentage < 0)
        {
            return Mathf.Pow(Vector2.Distance(A, C), 2);
        }

        return SqrDistanceTo2DLine(A, B, C);
    }

    public static float SqrDistanceTo2DLine(Vector2 A, Vector2 B, Vector2 C)
    {
        // Squaring the cross product of AB and AC and dividing by |AB|² gives the squared distance
        // to the infinite line. For A(0,0), B(2,0) and C(1,1), that is 4/4 = 1.
        float normal = ((B.x - A.x) * (C.y - A.y)) - ((B.y - A.y) * (C.x - A.x));
        normal *= normal;

        float module = ((B.x - A.x) * (B.x - A.x)) + ((B.y - A.y) * (B.y - A.y));

        return (normal / module);
    }

    /// <summary>
    /// Builds quoted, brace-nested key-value text with one block per language and writes it to the
    /// working directory. Each block reads the first 72 script rows, so at least 72 rows must
    /// exist. Title rows become _NAME tokens and Description rows become _DESC tokens, and a title
    /// shares its number with the description that follows it.
    /// </summary>
    public static void CreateAchievementsTextJSONFileForSteam()
    {
        List<MAUScriptRow> achievementsRows = MAUWorld.Instance.Script.GetRows("X80", "OnOpen");
        string jsonFormat = "\"lang\"\n{\n";

        int index1 = 1;
        int index2 = 0;

        string[] languages = {"english", "german", "french", "italian", "spanish", "russian", "polish", "dutch"};
        string[] shortCodes = {"en", "de", "fr", "it", "es", "ru", "po", "nl"};

        for (int i = 0; i < languages.Length; i++)
        {
            jsonFormat += "\t\"" + languages[i] + "\"\n\t{\n";
            jsonFormat += "\t\t\"Tokens\"\n\t\t{\n";

            for (int j = 0; j < 72; j++)
            {
                MAUScriptRow row = achievementsRows[j];

                if (row.Action == "Title")
                {
                    jsonFormat += "\t\t\t\"NEW_ACHIEVEMENT_" + index1 + "_" + index2 + "_NAME\"\t" + "\"" + row.GetTranslatedTextWithQuotes(shortCodes[i]) + "\"" + "\n";
                }

                if (row.Action == "Description")
                {
                    jsonFormat += "\t\t\t\"NEW_ACHIEVEMENT_" + index1 + "_" + index2 + "_DESC\"\t" + "\"" + row.GetTranslatedTextWithQuotes(shortCodes[i]) + "\"" + "\n";
                    // The counter skips 18, wraps from 32 to the next group and skips 2 in the
                    // second group, so the tokens run 1_0 to 1_17, 1_19 to 1_31, then 2_0, 2_1,
                    // 2_3 and on. The counters restart for each language.
                    index2++;

                    if (index2 == 18)
                    {
                        index2++;
                    }

                    if (index2 == 32)
                    {
                        index1++;
                        index2 = 0;
                    }

                    if (index1 == 2 && index2 == 2)
                    {
                        index2++;
                    }
                }
            }

            jsonFormat += "\t\t}\n\t}\n";

            index1 = 1;
            index2 = 0;
        }

        jsonFormat += "}\n";

        System.IO.File.WriteAllText("465280_loc_all.vdf", jsonFormat);
    }
}
