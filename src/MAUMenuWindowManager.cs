using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// Cabecera para los controladores de interfaces graficas de usuario 
/// (ventanas y botones).
/// </summary>
public class MAUMenuWindowManager : MonoBehaviour
{
	#region Nested types

	/// <summary>
	/// Fuente y tamaño asociados a un lenguaje.
	/// </summary>
	[Serializable]
	public class MAULaguageFont
	{
		[SerializeField]
		public MAULanguage language;
		[SerializeField]
		public Font font;
		[SerializeField]
		public int size = 48;
	}

	/// <summary>
	/// Callback de finalizacion de los creditos finales.
	/// </summary>
	/// <param name="completed">Si los creditos finales concluyeron naturalmente o fueron saltados por el usuario</param>
	public delegate void OnEndCreditsFinished(bool completed);

	/// <summary>
	/// Ventanas del menu.
	/// </summary>
	public enum Window
	{
		NONE = 0,
		Main = 1,
		Story = 2,
		Language = 3,
		Audio = 4,
		Graphics = 5,
		Controls = 6,
		Web = 7,
		Credits = 8,
		Settings = 9,
		DemoFinalWindow = 10,
		ControlsPC = 11,
		Demo = 12,
	}

	#endregion


	#region Working variables for debug

	public Font defaultFont;
	public Material textMaterial;

	#endregion


	#region Fields

	private Window currentWindow;
	private bool transitionInProgress;
	private bool initialized;
	public MAULaguageFont[] languageFonts;
	public bool MustSave;
	public MAUMenuWindow nextWindow;
	private bool showingEndCredits;
	private OnEndCreditsFinished onEndCreditsFinished;
	public GameObject buttonClose;
	private bool showingButtonClose;
	public GameObject buttonBack;
	private bool showingButtonBack;
	public Image inputLocker;
	private RectTransform rectTransform;
	public int defaultFontSize = 48;
	private Dictionary<Window, MAUMenuWindow> windows = new Dictionary<Window, MAUMenuWindow>();
	public Dictionary<MAULanguage, MAULaguageFont> fontDictionary = new Dictionary<MAULanguage, MAULaguageFont>();

	#endregion


	#region Properties

	/// <summary>
	/// Indica si el menu esta visible.
	/// </summary>
	public bool IsShowing
	{
		get { return gameObject.activeInHierarchy; }
	}

	/// <summary>
	/// Ultima ventana mostrada (si no hay ninguna como resultado es Window.NONE).
	/// </summary>
	public Window CurrentWindow
	{
		get { return currentWindow; }
	}

	/// <summary>
	/// Indica si ya hay una transicion de ventanas en curso.
	/// </summary>
	public bool TransitionInProgress
	{
		get { return transitionInProgress; }
	}

	/// <summary>
	/// Indica si ya estan hechas todas las preparaciones del menu.
	/// </summary>
	public bool Initialized
	{
		get { return initialized; }
	}

	/// <summary>
	/// Se indica si se debe volver el menu principal al cerrar en lugar de volver al estado de juego anterior.
	/// Tb indica el estado de si se esta yendo al menu principal.
	/// </summary>
	public bool GoingToMainMenu { get; set; }

	public bool IsShowingEndCredits
	{
		get { return showingEndCredits; }
	}

	/// <summary>
	/// Determine if the player input should be locked.
	/// </summary>
	public bool IsInputLocked
	{
		get { return inputLocker.raycastTarget; }
	}

	/// <summary>
	/// Devuelve el RectTransform de este componente.
	/// </summary>
	public RectTransform RectTransform
	{
		get { return rectTransform; }
	}

	#endregion


	/// <summary>
	/// Encuentra las ventanas y las indexa en el componente a traves de los elementos hijos.
	/// </summary>
	private void FindWindows()
	{
		MAUMenuWindow[] foundWindows = GetComponentsInChildren<MAUMenuWindow>(true);
		foreach (MAUMenuWindow window in foundWindows)
		{
			Window parsedWindow;
			try
			{
				// The MAUMenuWindow Name must match a Window enum member exactly. Windows with no
				// match are logged and left out, and GetMenuWindow returns null for them. A
				// duplicate name makes Add throw ArgumentException, which is logged the same way
				// and keeps the first window.
				parsedWindow = (Window)Enum.Parse(typeof(Window), window.Name);
				windows.Add(parsedWindow, window);
			}
			catch (ArgumentException)
			{
				Debug.LogError("[MAUWindowManager] No existe un enumerado Window con nombre valido para la MAUMenuWindow: " + window.Name);
			}
		}
	}

	/// <summary>
	/// Inicializa el menu dejandolo listo para la muestra. Se recomienda llamar a este metodo desde 
	/// el Awake() del objeto Unity que posea este componente.
	/// </summary>
	public void Initialize()
	{
		// Repeat calls are ignored. Note that initialized is set only when the coroutine ends, so
		// a second call before then starts it again.
		if (!initialized)
		{
			gameObject.SetActive(true);

			rectTransform = GetComponent<RectTransform>();

			StartCoroutine(InitializeCoroutine());
		}
	}

	/// <summary>
	/// Co-rutina que realiza la inicializacion del menu en varios pasos.
	/// </summary>
	/// <returns>Sub-rutina de inicializacion.</returns>
	private IEnumerator InitializeCoroutine()
	{
		Transform windowsTransform = transform.Find("Windows");
		windowsTransform.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, MAUResolutionManager.HalfExtraBottomSpace);

		for(int i = 0; i < languageFonts.Length; i++)
		{
			// The first entry for a language wins. Later duplicates are logged and skipped.
			if(fontDictionary.ContainsKey(languageFonts[i].language))
			{
				Debug.LogError("[MAUMenuWindowManager][InitializeCoroutine] Ya existe una fuente para el lenguage: " + languageFonts[i].language.ToString());
				continue;
			}

			fontDictionary.Add(languageFonts[i].language, languageFonts[i]);
		}

		// Buscamos y almacenamos las ventanas en el menu
		FindWindows();

		// 1er paso construir las ventanas
		foreach (KeyValuePair<Window, MAUMenuWindow> window in windows)
		{
			window.Value.WindowManager = this;
			window.Value.BuildWindow_Step1();
		}

		// 1 frame
		yield return null;

		foreach (KeyValuePair<Window, MAUMenuWindow> window in windows)
		{
			// 2do paso construir las ventanas que lo necesiten
			window.Value.BuildWindow_Step2();

			window.Value.Initialize();

			// cada ventana es desactivada al final de su inicializacion
			window.Value.gameObject.SetActive(false);
		}

		// fin del menu de opciones
		gameObject.SetActive(false);

		// inicializar el bloqueador de input
		inputLocker.gameObject.SetActive(true);
		inputLocker.color = Color.clear;
		inputLocker.raycastTarget = false;

		SubscribeContinuousDisplacement();

		Debug.Log("[MAUMenuWindowManager] Initialized");

		// para indicar que el window-manager esta preparado para su uso
		initialized = true;
	}

	/// <summary>
	/// Muestra el menu o alguna ventana en especial segun sea el caso.
	/// Se debe, obligatoriamente, ejecutar posterior a la inicializacion del menu.
	/// </summary>
	/// <param name="window">La ventana principal a mostrar.</param>
	public virtual void Show(Window window)
	{
		Debug.Log("[MAUMenuWindowManager] Show");

		showingEndCredits = false;

		if (transitionInProgress)
		{
			Debug.LogWarning("[MAUMenuWindowManager] No se pudo ejecutar Show() pues ya hay una transicion de ventanas en curso :/");
			return;
		}

		// World locking and sound pausing happen only when the menu opens from hidden. Switching
		// between windows while it is open skips this block.
		if (!IsShowing)
		{
			// Para bloquear inputs hasta que la transicion haya terminado
			MAUSL.LockInputAndHideCursor();

			// para apagar el ambiente y apagar música
			MAUWorld.Instance.ShowVeil(0.1f);

			MAUHotspotManager.Instance.DisableAllMainHotspots();

			// si el inventario se estuviera mostrando, apagarlo
			if (MAUInventoryManager.Instance.CurrentInventory != null)
				MAUInventoryManager.Instance.CurrentInventory.Show(false, 0);
			// bloquear el inventario
			MAUInventoryManager.Instance.Lock = true; 
			MAUSL.HideUI(); // ocultar todos los elemntos del ide
			MAUWorld.Instance.UIController.UIButtonsLocked = true;

			// mostrar el menu de opciones
			gameObject.SetActive(true);

			// para reactivar el input en el menu de opciones, pues ya terminó la transicion
			MAUSL.UnlockInputAndShowCursor();

			MAUWorld.Instance.SoundController.PauseAllSound();
		}

		StartCoroutine(ShowCoroutine(window));
	}

	/// <summary>
	/// Aqui se puede hacer lo necesario para mostrar los creditos finales,
	/// entre ellos adicionar el callback de finalizacion de creditos.
	/// </summary>
	public void ShowEndCredits(OnEndCreditsFinished callback = null)
	{
		showingEndCredits = true;

		// Para bloquear inputs hasta que la transicion haya terminado
		MAUSL.LockInputAndHideCursor();
		// Callbacks are combined with +=, and all of them are removed after the first
		// SendEndCreditsFinished.
		onEndCreditsFinished += callback;

		// para apagar el ambiente y apagar música
        MAUWorld.Instance.Veil.FadeOut(0.3f);
		MAUWorld.Instance.ShowVeil(0.1f);

		MAUHotspotManager.Instance.DisableAllMainHotspots();

		// si el inventario se estuviera mostrando, apagarlo
		if (MAUInventoryManager.Instance.CurrentInventory != null)
			MAUInventoryManager.Instance.CurrentInventory.Show(false, 0);
		// bloquear el inventario
		MAUInventoryManager.Instance.Lock = true;
		MAUSL.HideUI(); // ocultar todos los elemntos del ide
		MAUWorld.Instance.UIController.UIButtonsLocked = true;

		// mostrar el menu de opciones
		gameObject.SetActive(true);

		// para reactivar el input en el menu de opciones, pues ya terminó la transicion
		MAUSL.UnlockInputAndShowCursor();

		StartCoroutine(ShowCoroutine(Window.Credits));
	}

	/// <summary>
	/// Para indicar que terminaron los creditos finales.
	/// </summary>
	/// <param name="completed">Si los creditos finales concluyeron naturalmente o fueron saltados por el usuario</param>
	public void SendEndCreditsFinished(bool completed)
	{
		// Ignored unless credits were opened through ShowEndCredits. Show resets showingEndCredits
		// to false.
		if (showingEndCredits)
		{
			Debug.Log("[MAUMenuWindowManager] Creditos finales completados? " + completed);

			if (onEndCreditsFinished != null)
				onEndCreditsFinished(completed);

			onEndCreditsFinished = null;
		}
	}

	private IEnumerator ShowCoroutine(Window window)
	{
		// indicamos transicion de ventana en curso
		transitionInProgress = true;

		nextWindow = GetMenuWindow(window);

		if (nextWindow != null)
		{
			// de una ventana a otra la vemos ocultando solo una y mostrando la otra
			if (window == Window.Main || window == Window.DemoFinalWindow || window == Window.Credits || window == Window.Web || window == Window.Demo)
			{
				HideButtonBack();
			}

			// The outgoing window finishes hiding before the next one is built or shown.
			// HideCoroutine is called without hideMenuRoot here, so it leaves transitionInProgress
			// set and this coroutine clears it at the end.
			yield return StartCoroutine(HideCoroutine());

			UnlockInput();

			if (nextWindow.rebuildOnShow)
			{
				// Primero muevo la ventana dr donde se va a mostrar para que no se muestre y se haga 
				// haga el rebuild a escondidas
				nextWindow.RectTransform.anchoredPosition = new Vector2(10000, 10000);
				// Antes del reconstruir, llame a este metodo para que el rebuild se haga correctamente
				nextWindow.BeforeRebuild();
				// antes de mostrar volvemos a construir por si nos cambiaron la referencia de resolucion
				nextWindow.BuildWindow_Step1();
				// esperamos un frame para que la ventana se active
				yield return new WaitForEndOfFrame();
				nextWindow.EnableWindow();
				// esperamos un frame para que la ventana se active
				yield return new WaitForEndOfFrame();
				nextWindow.BuildWindow_Step2();
				// Segundo muestro de nuevo la ventana en su lugar de manera que me aseguro que el rebuild 
				// ocurra mientras no se ve el control
				nextWindow.RectTransform.anchoredPosition = new Vector2(0, 0);
			}

			nextWindow.EnableWindow();

			nextWindow.BeforeShow();
			nextWindow.Show();
			currentWindow = window;

			// Esperamos la finalizacion de la animacion de la ventana
			while (nextWindow.AnimationInProgress) yield return null;

			// Force change, because OnPointerEnter is not fired in the close button
			if (window != Window.Credits && window != Window.DemoFinalWindow && window != Window.Web && window != Window.Demo)
				ShowButtonClose();

			// The set of windows that get close and back buttons must match the conditions in
			// OnInputModeChanged.
			if (window != Window.Main && window != Window.DemoFinalWindow && window != Window.Credits && window != Window.Web && window != Window.Demo)
				ShowButtonBack();

			nextWindow.ShowEnds();

			// Cleared so that nextWindow is non-null only during a transition.
			nextWindow = null;
		}
		else
		{
			Debug.LogError("[MAUMenuWindowManager] No se ha encontrado la ventana " + window.ToString());
		}

		// indicamos transicion de ventana finalizada
		transitionInProgress = false;
	}

	/// <summary>
	/// Oculta el menu, si es que se ve.
	/// </summary>
	/// <param name="gointToStoryBoard">true si el menu va hacia el StoryBoard.</param>
	public virtual void Hide(bool gointToStoryBoard = false)
	{
		Debug.Log("[MAUMenuWindowManager] Hide");

		if (transitionInProgress)
		{
			Debug.LogWarning("[MAUMenuWindowManager] No se pudo ejecutar Hide() pues ya hay una transicion de ventanas en curso :/");
			return;
		}


		if (IsShowing)
		{
			if (CurrentWindow != Window.Graphics)
			{
				// The lock is skipped when closing from the Graphics window.
				MAUSL.LockInputAndHideCursor();
			}

			StartCoroutine(HideCoroutine(true, gointToStoryBoard));
		}
	}

	/// <summary>
	/// When hideMenuRoot is false this only hides the current window. transitionInProgress is
	/// cleared inside only when the whole menu root is hidden, so callers that pass false must
	/// clear it themselves.
	/// </summary>
	private IEnumerator HideCoroutine(bool hideMenuRoot = false, bool goingToStoryBoard = true)
	{
		// oculta la ventana actual
		MAUMenuWindow current = GetMenuWindow(CurrentWindow);

		// indicamos transicion de ventana en curso
		transitionInProgress = true;

		if (hideMenuRoot)
		{
			HideButtonClose();
			HideButtonBack();
		}

		if (current != null && current.IsShowing)
		{
			// para que la ventana se oculte
			current.Hide();

			// Esperamos la finalizacion de la animacion de la ventana
			while (current.AnimationInProgress) yield return null;

			current.HideEnds();

			current.DisableWindow();

			// Waits for any save in progress (for example one started by a closing settings
			// window) before the menu can be torn down.
			while (MAUSavedGamesManager.Instance.isSavingGame)
			{
				yield return null;
			}

		}

		// NOTA - este nivel de control contra la finalizacion de la interfaz podria quedar ignorado (bypass)
		// si se pulsa cerrar/atras muy consecutivamente durante la finalizacion de una ventana, y como 
		// consecuencia el ocultar la interfaz podria verse afectado - en la practica no se sabe si es un caso
		// posible pero vale advertirlo aca :)

		while (MAUDialogCanvasInfo.isShowingInfoDialog)
		{
			yield return null;
		}

		// ocultando la interfaz
		if (hideMenuRoot)
		{
			// GoingToMainMenu takes priority over goingToStoryBoard. Going to the main menu
			// reloads the KickStart scene instead of restoring the world state.
			if (!GoingToMainMenu)
			{
				Resources.UnloadUnusedAssets();
				// Unused assets unloaded

				gameObject.SetActive(false);


				// When heading to the story board, the veil, inventory lock, hotspots, UI buttons,
				// input and paused sound stay as Show left them, for the next screen to handle.
				if (!goingToStoryBoard)
				{
					MAUWorld.Instance.HideVeil(0.1f);
					// si el inventario se estuviera mostrando, apagarlo
					if (MAUInventoryManager.Instance.CurrentInventory != null)
						MAUInventoryManager.Instance.CurrentInventory.Show(false, 0);

					// desbloquear el inventario
					MAUInventoryManager.Instance.Lock = false;

					MAUHotspotManager.Instance.ReEnableMainHotspots();

					MAUWorld.Instance.UIController.UIButtonsLocked = false;

					MAUSL.UnlockInputAndShowCursor();

					MAUWorld.Instance.SoundController.ResumeAllSound();
				}
			}
			else
			{
				MAUTutorial.Instance.StopTutorial();
				// Reset before the scene load so the flag does not carry over to the next menu
				// opening.
				GoingToMainMenu = false;

				SceneManager.LoadScene("KickStart");

				gameObject.SetActive(false);
			}


			// indicamos transicion de ventana finalizada
			transitionInProgress = false;
		}
	}

	/// <summary>
	/// Devuelve la referencia a una ventana del menu de opciones.
	/// </summary>
	/// <param name="window">Ventana a buscar</param>
	/// <returns>La ventana correspondiente del menu.</returns>
	public MAUMenuWindow GetMenuWindow(Window window)
	{
		if (!windows.ContainsKey(window)) return null;

		return windows[window];
	}

	/// <summary>
	/// Update is called every frame if the MonoBehaviour is enabled.
	/// </summary>
	private void Update()
	{
		// Escape is ignored on the Web window, during a transition or while the world locks input.
		if (Input.GetKeyDown(KeyCode.Escape) && !transitionInProgress && !MAUWorld.Instance.LockInput && currentWindow != Window.Web)
		{
 			Hide();
		}
    }

	/// <summary>
	/// Handler for the button close.
	/// </summary>
	public void OnButtonClosePressed()
	{
		// Closing or going back from end credits returns to the main menu instead of the game.
		if (CurrentWindow == Window.Credits && IsShowingEndCredits)
		{
            MAUSL.LockInputAndHideCursor();

			// apagar los creditos finales inmediatamente. El hide es asyncrono
            MAUWorld.Instance.Veil.FadeOut(0.3f);
			MAUWorld.Instance.UIController.MenuWindowManager.GoingToMainMenu = true;
			MAUWorld.Instance.UIController.MenuWindowManager.Hide();
		}
		else if (MAUWorld.Instance.InputMode != MAUInputMode.GamePad)
		{
			if (MAUWorld.Instance.UIController.MenuWindowManager.MustSave)
			{
				MAUSavedGamesManager.Instance.SaveUserSettings();
				MAUWorld.Instance.UIController.MenuWindowManager.MustSave = false;
			}

			Hide();
		}
		else if(CurrentWindow == Window.Main)
		{
			Hide();
		}
		else
		{
			// GetMenuWindow returns null for a window that was never registered, such as NONE.
			Window prevWindow = GetMenuWindow(CurrentWindow).previousWindow;
			// NONE as previousWindow means Main is the parent.
			if (prevWindow == Window.NONE)
				Show(Window.Main);
			else
				Show(prevWindow);
		}
	}

	/// <summary>
	/// Handler for the button back.
	/// </summary>
	public void OnButtonBackPressed()
	{
		if (CurrentWindow == Window.Credits && IsShowingEndCredits)
		{
            MAUSL.LockInputAndHideCursor();

			// apagar los creditos finales inmediatamente. El hide es asyncrono
            MAUWorld.Instance.Veil.FadeOut(0.3f);
			MAUWorld.Instance.UIController.MenuWindowManager.GoingToMainMenu = true;
			MAUWorld.Instance.UIController.MenuWindowManager.Hide();
		}
		else
		{
			Window prevWindow = GetMenuWindow(CurrentWindow).previousWindow;
			if (prevWindow == Window.NONE)
				Show(Window.Main);
			else
				Show(prevWindow);
		}
	}

	#region Event handlers

	private void OnEnable()
	{
		MAUMessaging.AddListener(GameEvent.GamepadButtonPressed, OnGamepadButtonPressed, MAUMessaging.Priority.High);
		MAUMessaging.AddListener(GameEvent.GamepadButtonReleased, OnGamepadButtonReleased, MAUMessaging.Priority.High);
		MAUMessaging.AddListener(GameEvent.Click, OnClick, MAUMessaging.Priority.Highest);
		MAUMessaging.AddListener(GameEvent.GamepadPluggedIn, OnGamepadPluggedIn, MAUMessaging.Priority.High);
		MAUMessaging.AddListener(GameEvent.GamepadUnplugged, OnGamepadUnplugged, MAUMessaging.Priority.High);
	}

	private void OnDisable()
	{
		MAUMessaging.RemoveListener(GameEvent.GamepadButtonPressed, OnGamepadButtonPressed);
		MAUMessaging.RemoveListener(GameEvent.GamepadButtonReleased, OnGamepadButtonReleased);
		MAUMessaging.RemoveListener(GameEvent.Click, OnClick);
		MAUMessaging.RemoveListener(GameEvent.GamepadPluggedIn, OnGamepadPluggedIn);
		MAUMessaging.RemoveListener(GameEvent.GamepadUnplugged, OnGamepadUnplugged);
	}

	/// <summary>
	/// Listeners are removed again here because OnDisable does not run for an object that is
	/// already inactive. UnsubscribeContinuousDisplacement is called only here, matching the single
	/// subscription made in initialization.
	/// </summary>
	private void OnDestroy()
	{
		MAUMessaging.RemoveListener(GameEvent.GamepadButtonPressed, OnGamepadButtonPressed);
		MAUMessaging.RemoveListener(GameEvent.GamepadButtonReleased, OnGamepadButtonReleased);
		MAUMessaging.RemoveListener(GameEvent.Click, OnClick);
		MAUMessaging.RemoveListener(GameEvent.GamepadPluggedIn, OnGamepadPluggedIn);
		MAUMessaging.RemoveListener(GameEvent.GamepadUnplugged, OnGamepadUnplugged);

		UnsubscribeContinuousDisplacement();
	}

	#endregion


	#region Buttons handlers

	/// <summary>
	/// Displays the close button.
	/// </summary>
	/// <param name="animated">If has to be animated or not.</param>
	public void ShowButtonClose(bool animated = true)
	{
		if (MAUWorld.Instance.InputMode == MAUInputMode.GamePad)
			return;

		// The position is the top corner in local units. With a height of 1080 the shown y is 540
		// and the hidden y is 636, which is 96 higher and off screen.
		Vector3 position = new Vector3(rectTransform.GetWidth() * 0.5f, rectTransform.GetHeight() * 0.5f, 0);
		if (animated)
			TweenPositionUI.Begin(buttonClose, 0.5f, position);
		else
			buttonClose.GetComponent<RectTransform>().anchoredPosition = position;

		showingButtonClose = true;
	}

	/// <summary>
	/// Hides the close button.
	/// </summary>
	/// <param name="animated">If has to be animated or not.</param>
	public void HideButtonClose(bool animated = true)
	{
		Vector3 position = new Vector3(rectTransform.GetWidth() * 0.5f, rectTransform.GetHeight() * 0.5f + 96, 0);
		if (animated)
			TweenPositionUI.Begin(buttonClose, 0.5f, position);
		else
			buttonClose.GetComponent<RectTransform>().anchoredPosition = position;

		showingButtonClose = false;
	}

	/// <summary>
	/// Update for the close button.
	/// </summary>
	private void CloseButtonUpdate()
	{
		// The Credits window keeps its button state without hover handling.
		if (currentWindow != Window.Credits)
		{
			switch (MAUWorld.Instance.InputMode)
			{
			case MAUInputMode.Mouse:
			case MAUInputMode.Touch:

				// Mouse hover for close button
				if (MouseInUpperControlsZone() && IsInputLocked == false)
				{
					if (showingButtonClose == false)
						ShowButtonClose();
				}
				else
				{
					if (showingButtonClose == true)
						HideButtonClose();
				}

				break;

			case MAUInputMode.GamePad:

				if (showingButtonClose == true)
					HideButtonClose();

				break;
			}
		}
	}

	/// <summary>
	/// Checks if the mouse is in the close button area.
	/// </summary>
	/// <returns>If the mouse is in the close button area.</returns>
	private bool MouseInUpperControlsZone()
	{
		// The hover zone grows once the button is shown, so it does not flicker. With a reference
		// height of 1080 it appears at y >= 1078 and stays while y >= 980.
		if (showingButtonClose)
			return MAUResolutionManager.GetMousePositionUsingReferenceResolution().y >= MAUResolutionManager.WholeScreenReferenceResolution.y - 100;
		else
			return MAUResolutionManager.GetMousePositionUsingReferenceResolution().y >= MAUResolutionManager.WholeScreenReferenceResolution.y - 2;
	}

	/// <summary>
	/// Displays the back button.
	/// </summary>
	/// <param name="animated">If has to be animated or not.</param>
	public void ShowButtonBack(bool animated = true)
	{
		if (MAUWorld.Instance.InputMode == MAUInputMode.GamePad)
			return;

		Vector3 position = new Vector3(-rectTransform.GetWidth() * 0.5f, rectTransform.GetHeight() * 0.5f, 0);
		if (animated)
			TweenPositionUI.Begin(buttonBack, 0.5f, position);
		else
			buttonBack.GetComponent<RectTransform>().anchoredPosition = position;

		showingButtonBack = true;
	}

	/// <summary>
	/// Hides the back button.
	/// </summary>
	/// <param name="animated">If has to be animated or not.</param>
	public void HideButtonBack(bool animated = true)
	{
		Vector3 position = new Vector3(-rectTransform.GetWidth() * 0.5f, rectTransform.GetHeight() * 0.5f + 96, 0);
		if (animated)
			TweenPositionUI.Begin(buttonBack, 0.5f, position);
		else
			buttonBack.GetComponent<RectTransform>().anchoredPosition = position;

		showingButtonBack = false;
	}

	#endregion


	#region Gamepad support

	/// <summary>
	/// Gamepad buttons support.
	/// </summary>
	/// <param name="param">Params.</param>
	private bool OnGamepadButtonPressed(GameEvent gameEvent, object[] param)
	{
		// While the input locker is active, false lets the event continue to other listeners. A
		// malformed event, a transition or a hidden menu consumes it by returning true.
		if (IsInputLocked)
			return false;

		if (param.Length != 1 || transitionInProgress || !IsShowing)
			return true;

		MAUGamePadButton button = (MAUGamePadButton)param[0];
		switch (button)
		{
		case MAUGamePadButton.Cancel:
			// Windows that set delegateDefaultGamepadEvents handle Cancel themselves. Otherwise it
			// acts like the close button.
			if (currentWindow != Window.NONE && windows[currentWindow].delegateDefaultGamepadEvents)
				windows[currentWindow].OnGamepadButtonPressed(button);
			else
				OnButtonClosePressed();
			break;

		case MAUGamePadButton.Accept:
		case MAUGamePadButton.DPadUp:
		case MAUGamePadButton.DPadRight:
		case MAUGamePadButton.DPadDown:
		case MAUGamePadButton.DPadLeft:
			if (currentWindow != Window.NONE)
				windows[currentWindow].OnGamepadButtonPressed(button);
			break;
		}

		// The Web window lets gamepad events continue to other listeners.
		return currentWindow != Window.Web;
	}

	/// <summary>
	/// Gamepad buttons support.
	/// </summary>
	/// <param name="param">Params.</param>
	private bool OnGamepadButtonReleased(GameEvent gameEvent, object[] param)
	{
		if (IsInputLocked)
			return false;

		if (param.Length != 1 || transitionInProgress || !IsShowing)
			return true;

		MAUGamePadButton button = (MAUGamePadButton)param[0];
		switch (button)
		{
		case MAUGamePadButton.Cancel:
			if (currentWindow != Window.NONE && windows[currentWindow].delegateDefaultGamepadEvents)
				windows[currentWindow].OnGamepadButtonReleased(button);
			break;

		case MAUGamePadButton.Accept:
		case MAUGamePadButton.DPadUp:
		case MAUGamePadButton.DPadRight:
		case MAUGamePadButton.DPadDown:
		case MAUGamePadButton.DPadLeft:
			if (currentWindow != Window.NONE)
				windows[currentWindow].OnGamepadButtonReleased(button);
			break;
		}

		return currentWindow != Window.Web;
	}

	#endregion


	#region Click support

	private bool OnClick(GameEvent gameEvent, object[] param)
	{
		// Clicks pass through on the Web window, or when the input locker and an info dialog are
		// both active. Otherwise the click is consumed at Highest priority.
		if (currentWindow == Window.Web || (IsInputLocked && MAUDialogCanvasInfo.isShowingInfoDialog))
			return false;

		return true;
	}

	#endregion


	#region Language support

	/// <summary>
	/// Returns the font that uses the selected language.
	/// </summary>
	/// <param name="language">The selected language.</param>
	/// <returns>The font used with the selected language.</returns>
	public Font GetLanguageFont(MAULanguage language)
	{
		// Languages missing from languageFonts fall back to defaultFont and defaultFontSize.
		return fontDictionary.ContainsKey(language) ? fontDictionary[language].font : defaultFont;
	}

	/// <summary>
	/// Returns the font size that uses the selected language.
	/// </summary>
	/// <param name="language">The selected language.</param>
	/// <returns>The font size used with the selected language.</returns>
	public int GetLanguageFontSize(MAULanguage language)
	{
		return fontDictionary.ContainsKey(language) ? fontDictionary[language].size : defaultFontSize;
	}

	#endregion


	#region Image support

	/// <summary>
	/// Locks the input.
	/// </summary>
	public void LockInput()
	{
		// The locker becomes a raycast blocker and fades to half alpha over 0.2 seconds.
		inputLocker.raycastTarget = true;
		inputLocker.color = Color.clear;
		TweenAlphaUI tween = TweenAlphaUI.Begin(inputLocker.gameObject, 0.2f, 0.5f);
		MAUMessaging.Send(GameEvent.UIFocusChange);
	}

	/// <summary>
	/// Unlocks the input.
	/// </summary>
	public void UnlockInput()
	{
		StartCoroutine(UnlockInputCoroutine());
	}

	/// <summary>
	/// Unlocks the input.
	/// </summary>
	private IEnumerator UnlockInputCoroutine()
	{
		TweenAlphaUI tween = TweenAlphaUI.Begin(inputLocker.gameObject, 0.2f, 0);
		// raycastTarget stays on until the 0.2 second fade to zero finishes, so input is blocked
		// for the whole fade.
		while (tween.enabled)
			yield return null;

		inputLocker.raycastTarget = false;
		MAUMessaging.Send(GameEvent.UIFocusChange);
	}

	#endregion


	#region Input mode change support

	private bool OnGamepadPluggedIn(GameEvent gameEvent, object[] param)
	{
		OnInputModeChanged();

		// This event must not be consumed
		return false;
	}

	private bool OnGamepadUnplugged(GameEvent gameEvent, object[] param)
	{
		OnInputModeChanged();

		// This event must not be consumed
		return false;
	}

	/// <summary>
	/// Called when the input mode is changed, changing the UI.
	/// </summary>
	private void OnInputModeChanged()
	{
		MAUInputMode newInputMode = MAUWorld.Instance.InputMode;
		switch (newInputMode)
		{
		case MAUInputMode.Mouse:

			// Buttons close and back
			if (currentWindow != Window.Credits && currentWindow != Window.DemoFinalWindow && currentWindow != Window.Web && currentWindow != Window.Demo)
				ShowButtonClose();
			if (currentWindow != Window.Main && currentWindow != Window.DemoFinalWindow && currentWindow != Window.Credits && currentWindow != Window.Web && currentWindow != Window.Demo)
				ShowButtonBack();

			break;

		case MAUInputMode.GamePad:
			
			// Buttons close and back
			if (showingButtonClose)
				HideButtonClose();
			if (showingButtonBack)
				HideButtonBack();

			break;
		}

		if (currentWindow != Window.NONE)
			windows[currentWindow].OnInputModeChanged(newInputMode);
    }

    #endregion

    private void OnApplicationFocus(bool focusStatus)
    {
        if (focusStatus == false && IsShowing)
        {
            MAUMenuWindow currentMenu = GetMenuWindow(currentWindow);

            if (currentMenu != null && currentMenu.focusableElements != null)
                currentMenu.focusableElements.UnfocusCurrentElement();

            // Toggling the EventSystem off and on clears its current selection and pointer state
            // after focus is lost.
            EventSystem currentEventSystem = EventSystem.current;
            currentEventSystem.enabled = false;
            currentEventSystem.enabled = true;
        }
    }


    #region Gamepad continuous displacement

    /// <summary>
	/// Sets the callback for the continuous displacement.
	/// </summary>
	private void SubscribeContinuousDisplacement()
	{
		MAUGamepadContinuousDisplacement contDisplacement = GetComponent<MAUGamepadContinuousDisplacement>();
		if (contDisplacement != null)
			contDisplacement.AddListener(DisplacementUpdateCondition, DisplacementCallback);
	}

	/// <summary>
	/// Unsets the callback for the continuous displacement.
	/// </summary>
	private void UnsubscribeContinuousDisplacement()
	{
		MAUGamepadContinuousDisplacement contDisplacement = GetComponent<MAUGamepadContinuousDisplacement>();
		if (contDisplacement != null)
			contDisplacement.RemoveListener(DisplacementUpdateCondition, DisplacementCallback);
	}

	/// <summary>
	/// Update condition for the continuous displacement.
	/// </summary>
	/// <returns>If the menu is showing a window that accepts continuous displacement.</returns>
	private bool DisplacementUpdateCondition()
	{
		// The callback indexes windows[currentWindow] directly, so this condition must exclude
		// NONE.
		return IsShowing && currentWindow != Window.NONE && currentWindow != Window.Web && currentWindow != Window.Credits;
	}

	/// <summary>
	/// Displacements the callback.
	/// </summary>
	/// <param name="dir">Direction.</param>
	private void DisplacementCallback(MAUGamePadButton dir)
	{
		windows[currentWindow].OnGamepadButtonPressed(dir);
	}

	#endregion
}
