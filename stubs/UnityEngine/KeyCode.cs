// Stand-in of the Unity engine: KeyCode (Unity's values).
namespace UnityEngine
{
    /// <summary>
    /// Holds only some of Unity's keys; A, D and S are absent.
    /// </summary>
    public enum KeyCode
    {
        Return = 13,
        Escape = 27,
        Space = 32,
        B = 98,
        C = 99,
        E = 101,
        F = 102,
        G = 103,
        H = 104,
        I = 105,
        J = 106,
        M = 109,
        N = 110,
        O = 111,
        P = 112,
        Q = 113,
        R = 114,
        T = 116,
        U = 117,
        V = 118,
        W = 119,
        X = 120,
        Y = 121,
        Z = 122,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        F2 = 283,
        F9 = 290,
        LeftShift = 304,
        LeftControl = 306,
        LeftAlt = 308
    }
}
