/*
 * Gives a menu image button language-specific focus and unfocus sprites plus a text width. Awake
 * registers this component with the sibling MAUMenuButtonImage and indexes the serialized entries
 * by language. UpdateButtonLanguage later picks the entry for the given language, or for the
 * current one, and passes its values to the button's UpdateButtonGraphics.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(MAUMenuButtonImage))]
public class MAUMenuButtonLanguage : MonoBehaviour
{
    private MAUMenuButtonImage button;

    [Serializable]
    public class ButtonLanguage
    {
        public MAULanguage language;
        public Sprite unfocusSprite;
        public Sprite focusSprite;
        public int textWidth;
    }

    public ButtonLanguage[] buttonLanguages;
    /// <summary>
    /// Filled in Awake. When two entries share a language, the first is kept and the later one is
    /// only logged.
    /// </summary>
    private Dictionary<MAULanguage, ButtonLanguage> languagesDict = new Dictionary<MAULanguage, ButtonLanguage>();

    #region Construction

    private void Awake()
    {
        this.button = GetComponent<MAUMenuButtonImage>();

        this.button.SetButtonLanguage(this);

        foreach (ButtonLanguage buttonLang in this.buttonLanguages)
        {
            if (this.languagesDict.ContainsKey(buttonLang.language))
            {
                Debug.LogError("[CALVETIAMenuButtonLanguage] El boton " + this.name + " tiene repetido el lenguaje " + buttonLang.language.ToString());
            }
            else
            {
                this.languagesDict.Add(buttonLang.language, buttonLang);
            }
        }
    }

    #endregion
    

    public void UpdateButtonLanguage(MAULanguage? language = null)
    {
        MAULanguage languageToUse = language != null ? language.Value : MAUWorld.Instance.LanguageManager.CurrentLanguageEnum;

        if (!this.languagesDict.ContainsKey(languageToUse))
        {
            // With no entry for the language, both sprites are passed as null and the text width
            // as 0.
            button.UpdateButtonGraphics(null, null, 0);
        }
        else
        {
            // The focus sprite goes first and the unfocus sprite second, the reverse of the field
            // order.
            button.UpdateButtonGraphics(this.languagesDict[languageToUse].focusSprite, this.languagesDict[languageToUse].unfocusSprite, this.languagesDict[languageToUse].textWidth);
        }
    }
}
