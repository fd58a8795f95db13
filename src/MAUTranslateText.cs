/*
 * Sets the Text to the info message keyed by translate, in the variant for the current input mode.
 * It also applies the language font, on Start and on each enable.
 */
using UnityEngine;

[RequireComponent(typeof(UnityEngine.UI.Text))]
public class MAUTranslateText : MonoBehaviour 
{
	public string translate;

	private UnityEngine.UI.Text text;

	void Awake()
	{
		text = GetComponent<UnityEngine.UI.Text>();
	}

	void Start()
	{
		Translate ();
	}

	void OnEnable()
	{
		Translate ();
	}

	void Translate()
	{
		if(text != null){
			text.font = MAUWorld.Instance.UIController.GetLanguageFont();
			text.text = MAUInfoMsg.infoMsgRows[translate][MAUWorld.Instance.InputMode.ToString()]
				.GetTranslatedText(string.Empty);
		}
	}
}
