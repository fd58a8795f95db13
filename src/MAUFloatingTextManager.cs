/*
 * Keeps two pools of floating texts, plain and gradient, each made of a list of every instance
 * ever created and a stack of the ones free for reuse. The public ShowText overloads build a color
 * and pass everything to _ShowText, which pops or instantiates from the chosen pool and forwards
 * the call to the text itself. Within this class, texts go back on a stack only through
 * ReturnFloatingText. Awake sets the static Instance, and ResetAll destroys every instance and
 * empties both pools; it also runs in OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
// Singleton accessible floating text manager
public class MAUFloatingTextManager : MonoBehaviour {
    public Transform floatingTextPrefab;
    public Transform floatingTextGradientPrefab;

    /// <summary>
    /// Holds every plain text ever created, whether shown or free, so HideAll and ResetAll can
    /// reach them; availableTexts holds only the free ones.
    /// </summary>
    private List<MAUFloatingText> existingTexts = new List<MAUFloatingText>();
    private Stack<MAUFloatingText> availableTexts = new Stack<MAUFloatingText>();

    private List<MAUFloatingText> existingGradientTexts = new List<MAUFloatingText>();
    private Stack<MAUFloatingText> availableGradientTexts = new Stack<MAUFloatingText>();

    public static MAUFloatingTextManager Instance {
        get { return instance; }
    }

    private static MAUFloatingTextManager instance = null;


    void Awake() {
        // Instance points to the last manager that ran Awake, so a second manager replaces the
        // first.
        instance = this;
    }
    void OnDestroy() {
        ResetAll();
    }


    MAUFloatingText GetFloatingText() {
        if (availableTexts.Count > 0) {
            return availableTexts.Pop();
        } else {
            // With no free text left, a new copy is created as a child of this manager. Local
            // scale is reset because SetParent keeps world scale by default and could leave an odd
            // local scale. The copy is recorded in existingTexts but not pushed, since it is
            // handed out in use.
            GameObject prefabObj = Instantiate(floatingTextPrefab.gameObject) as GameObject;
            prefabObj.transform.SetParent(transform);
            prefabObj.transform.localScale = Vector3.one;

            MAUFloatingText tmpText = prefabObj.GetComponent<MAUFloatingText>();
            existingTexts.Add(tmpText);
            return tmpText;
        }
    }
    MAUFloatingText GetFloatingText_Gradient() {
        if (availableGradientTexts.Count > 0) {
            return availableGradientTexts.Pop();
        } else {
            GameObject prefabObj = Instantiate(floatingTextGradientPrefab.gameObject) as GameObject;
            prefabObj.transform.SetParent(transform);
            prefabObj.transform.localScale = Vector3.one;

            MAUFloatingText tmpText = prefabObj.GetComponent<MAUFloatingText>();
            existingGradientTexts.Add(tmpText);
            return tmpText;
        }
    }
    public void ReturnFloatingText(MAUFloatingText text) {
        // The pool is chosen from the runtime type of the text's Text component, not from the
        // getter that made it. The Contains check stops one object being pushed twice, which would
        // later hand it to two callers.
        if (text.Text is MAUUITextWithButtons_Gradient) {
            if (!availableGradientTexts.Contains(text))
                availableGradientTexts.Push(text);
        } else {
            if (!availableTexts.Contains(text))
                availableTexts.Push(text);
        }
    }

    public MAUFloatingText ShowText(string text, int posX, int posY,
        MAUFloatingText.TextPivot pivot = MAUFloatingText.TextPivot.LeftUp,
        TextAlignment alignment = TextAlignment.Center,
        float aniTime = 0.05f,
        int? fontSize = null,
        float? lineSpacing = null,
        bool gradient = false) {

        return _ShowText(text, Color.white, posX, posY, pivot, alignment, aniTime, fontSize, lineSpacing, gradient);
    }
    public MAUFloatingText ShowText(string text, float alpha, int posX, int posY,
        MAUFloatingText.TextPivot pivot = MAUFloatingText.TextPivot.LeftUp,
        TextAlignment alignment = TextAlignment.Center,
        float aniTime = 0.05f,
        int? fontSize = null,
        float? lineSpacing = null,
        bool gradient = false) {

        // Alpha only changes the white color, so 0.5 gives (1, 1, 1, 0.5).
        return _ShowText(text, new Color(1f, 1f, 1f, alpha), posX, posY, pivot, alignment, aniTime, fontSize, lineSpacing, gradient);
    }
    public MAUFloatingText ShowText(string text, Color color, int posX, int posY,
        MAUFloatingText.TextPivot pivot = MAUFloatingText.TextPivot.LeftUp,
        TextAlignment alignment = TextAlignment.Center,
        float aniTime = 0.05f,
        int? fontSize = null,
        float? lineSpacing = null,
        bool gradient = false) {

        return _ShowText(text, color, posX, posY, pivot, alignment, aniTime, fontSize, lineSpacing, gradient);
    }
    private MAUFloatingText _ShowText(string text, Color color, int posX, int posY,
        MAUFloatingText.TextPivot pivot = MAUFloatingText.TextPivot.LeftUp,
        TextAlignment alignment = TextAlignment.Center,
        float aniTime = 0.05f,
        int? fontSize = null,
        float? lineSpacing = null,
        bool gradient = false) {

        // The gradient flag picks the pool, so a gradient text is taken from its own prefab and
        // stack.
        MAUFloatingText floatingText = gradient ? GetFloatingText_Gradient() : GetFloatingText();
        floatingText.ShowText(text, color, posX, posY, pivot, alignment, aniTime, fontSize, lineSpacing);
        return floatingText;
    }

    public void HideText(MAUFloatingText floatingText) {
        // A null argument is ignored.
        if (floatingText == null) return;

        floatingText.HideText(0.05f, true);
    }
    public void HideAll(float aniTime = 0.05f) {
        foreach (MAUFloatingText floatingText in existingTexts) {
            // Texts that are not showing are skipped, and each shown one is hidden over aniTime.
            if (floatingText.IsShowing) {
                floatingText.HideText(aniTime, true);
            }
        }
        foreach (MAUFloatingText floatingText in existingGradientTexts) {
            if (floatingText.IsShowing) {
                floatingText.HideText(aniTime, true);
            }
        }
    }
    public void ResetAll() {
        // Stacks and lists are replaced rather than cleared. Entries that are already destroyed
        // compare equal to null and are skipped.
        availableTexts = new Stack<MAUFloatingText>();
        foreach (MAUFloatingText floatingText in existingTexts) {
            if (floatingText != null)
                GameObject.Destroy(floatingText.gameObject);
        }
        existingTexts = new List<MAUFloatingText>();

        availableGradientTexts = new Stack<MAUFloatingText>();
        foreach (MAUFloatingText floatingText in existingGradientTexts) {
            if (floatingText != null)
                GameObject.Destroy(floatingText.gameObject);
        }
        existingGradientTexts = new List<MAUFloatingText>();
    }
}
