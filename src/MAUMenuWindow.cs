using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class MAUMenuWindow : MonoBehaviour 
{
	//------------------------

	// Note: External references. Defined by the Window Manager.
	public MAUMenuWindowManager.Window previousWindow;
	public bool delegateDefaultGamepadEvents;
	public bool rebuildOnShow;
	public bool switchFocusableRowsAndColumns;
	public WindowFocusableElements focusableElements;

	//------------------------

	// Note: Internal references proper to the window (and its windows)
	
	/// <summary>
	/// MenuElements are all the menu elements that are not MenuAnimations. Samples include images, texts, or others.
	/// Note that a MenuElement can contain other MenuElements.
	/// This variable include al MenuElements that this window its containing.
	/// </summary>
	protected HashSet<MAUMenuElement> windowElements = new HashSet<MAUMenuElement>();
	
	/// <summary>
	/// MenuAnimations are elements that show or hide with an animation.
	/// This variable include all the windows animations that this window its containing.
	/// </summary>
	protected HashSet<MAUMenuAnimation> windowAnimations = new HashSet<MAUMenuAnimation>();
	
	//------------------------
	
	Dictionary<UnityEngine.UI.Button, UnityEngine.UI.ColorBlock> buttonsColors;
	Dictionary<UnityEngine.UI.Image, Color> imagesColors;
	Dictionary<UnityEngine.UI.Text, Color> textColors;
	UnityEngine.UI.LayoutGroup[] layouts;
	
	public string Name 
	{ 
		get { return gameObject.name; }
	}
	
	public bool IsShowing
	{
		get { return gameObject.activeInHierarchy; }
	}
	
	public bool AnimationInProgress
	{
		// The window counts as animating while any animation has called WaitForMe without a
		// matching DontWaitForMe.
		get { return (waitingForAnimations.Count != 0); }
	}

	public bool Initialized
	{
		get { return initialized; }
	}
	
	protected bool initialized = false;

	private HashSet<MAUMenuAnimation> waitingForAnimations = new HashSet<MAUMenuAnimation>();
	
	private MAUMenuWindowManager windowManager;
	
	public MAUMenuWindowManager WindowManager
	{
		get { return windowManager; } 
		set { windowManager = value; }
	}

	private RectTransform rectTransform;

	public RectTransform RectTransform
	{
		get { return rectTransform; }
	}
		
	/// <summary>
	/// The first step of the build window begins with a cheking if is not necessary to start from frash
	/// (by a confrontation of variables with nulls).
	/// In this case we are doing it because need first to set the window active and configure the variable values.
	/// </summary>
	public void BuildWindow_Step1()
	{
		// The capture runs only while any cache is null, so the colours saved on the first build
		// are the ones Step2 restores on every later rebuild. Capturing again would record the
		// cleared colours and leave the UI invisible.
		if (buttonsColors == null || imagesColors == null || textColors == null || layouts == null)
		{		
		    // The object is activated before searching so that the layout groups run this frame.
		    // The search itself also includes inactive children.
		    gameObject.SetActive(true);
			
			buttonsColors = new Dictionary<UnityEngine.UI.Button, UnityEngine.UI.ColorBlock>();
			imagesColors = new Dictionary<UnityEngine.UI.Image, Color>();
			textColors = new Dictionary<UnityEngine.UI.Text, Color>();
			
			foreach (UnityEngine.UI.Button button in gameObject.GetComponentsInChildren<UnityEngine.UI.Button>(true))
			{
				// The original block must be stored before it is cleared, because Step2 writes
				// this stored value back.
				buttonsColors.Add(button, button.colors);
				
				UnityEngine.UI.ColorBlock block = button.colors;
				// Only these four states are cleared. Any other field of the block keeps its value
				// for the frame in which the layout is computed.
				block.disabledColor = Color.clear;
				block.highlightedColor = Color.clear;
				block.normalColor = Color.clear;
				block.pressedColor = Color.clear;
				button.colors = block;
			}
			
			foreach (UnityEngine.UI.Image image in gameObject.GetComponentsInChildren<UnityEngine.UI.Image>(true))
			{
				imagesColors.Add(image, image.color);
				image.color = Color.clear;
			}
			
			foreach (UnityEngine.UI.Text text in gameObject.GetComponentsInChildren<UnityEngine.UI.Text>(true))
			{
				textColors.Add(text, text.color);
				text.color = Color.clear;
			}
			
			// Layout groups are enabled only for this frame, so that Unity computes child
			// positions while everything is drawn clear.
			layouts = gameObject.GetComponentsInChildren<UnityEngine.UI.LayoutGroup>(true);
			
			for (int i = 0; i < layouts.Length; ++i)
			{
			    layouts[i].enabled = true;
			}
		}
		else
		{
			// Note: Prevention frame with all clear. All elements only have colors.
			
			foreach (KeyValuePair<UnityEngine.UI.Button, UnityEngine.UI.ColorBlock> kvp in buttonsColors)
			{
				// Every pass re-clears the same buttons recorded on the first build; buttons added
				// to the hierarchy after that are never recorded or restored by the build steps.
				UnityEngine.UI.ColorBlock block = kvp.Key.colors;
				block.disabledColor = Color.clear;
				block.highlightedColor = Color.clear;
				block.normalColor = Color.clear;
				block.pressedColor = Color.clear;
				kvp.Key.colors = block;
			}
			
			foreach (KeyValuePair<UnityEngine.UI.Image, Color> kvp in imagesColors)
			{
				kvp.Key.color = Color.clear;
			}
			
			foreach (KeyValuePair<UnityEngine.UI.Text, Color> kvp in textColors)
			{
				kvp.Key.color = Color.clear;
			}
			
			for (int i = 0; i < layouts.Length; ++i)
			{
			    layouts[i].enabled = true;
			}
		}
	}
	
	/// <summary>
	/// Second step of the window build. Non of values are unknown at this point.
	/// This is possible because after one frame (1 prevention frame of one UI rebuild)
	/// Unity has calculated all the positions based on stretched and smart settings methods.
	/// </summary>
	public void BuildWindow_Step2()
	{
		for (int i = 0; i < layouts.Length; ++i)
		{
			// The group is disabled first so that it does not overwrite the positions set below on
			// its next rebuild.
			layouts[i].enabled = false;
			
			// The height is read before the children move. Every active child is then shifted by
			// half of this height.
			float height = layouts[i].GetComponent<RectTransform>().GetHeight();
			
			Transform t = null;
			RectTransform rect = null;
			
			for (int j = 0; j < layouts[i].transform.childCount; ++j)
			{
    			t = layouts[i].transform.GetChild(j);
    			
    			if (t != null && t.gameObject.activeInHierarchy)
    			{
    				rect = t.GetComponent<RectTransform>();
    				// The horizontal position is reset to zero while the vertical one is kept,
    				// which centres each child horizontally. For example, with height 200 and a
    				// child at y -40, the child ends at x 0 and y 60.
    				rect.SetPivotAndAnchors(new Vector2(0.5f, 0.5f));
    				rect.anchoredPosition = new Vector2(0, rect.anchoredPosition.y);
    	
    				rect.anchoredPosition += new Vector2(0, height / 2);
    			}
			}
		}
		
		foreach (MAUMenuAnimation animation in windowAnimations)
		{
			// Animations are reset after the children move, so that they start from the final
			// layout.
			animation.Reset();
		}
		
		// ---
		
		foreach (KeyValuePair<UnityEngine.UI.Image, Color> kvp in imagesColors)
		{
			kvp.Key.color = kvp.Value;
		}
		
		foreach (KeyValuePair<UnityEngine.UI.Button, UnityEngine.UI.ColorBlock> kvp in buttonsColors)
		{
		    kvp.Key.colors = kvp.Value;
		}
		
		foreach (KeyValuePair<UnityEngine.UI.Text, Color> kvp in textColors)
		{
			kvp.Key.color = kvp.Value;
		}

		// ---
		
		gameObject.SetActive(false);
	}
	
	//------------------------
	//--Window Script--
	
	/// <summary>
	/// Summiert die MenuElemente dieses Fensters zusammen und fügt sie in ein Hashset ein.
	/// </summary>
	private void FindWindowElements()
	{
		MAUMenuElement[] elements = this.GetComponentsInChildren<MAUMenuElement>(true);
		
		foreach (MAUMenuElement element in elements)
		{
			windowElements.Add(element);
		}
	}
	
	/// <summary>
	/// Summiert die MenuAnimation Elemente dieses Fensters zusammen und fügt sie in ein Hashset ein.
	/// </summary>
	private void FindWindowAnimations()
	{
		MAUMenuAnimation[] animations = this.GetComponentsInChildren<MAUMenuAnimation>(true);
		
		foreach (MAUMenuAnimation animation in animations)
		{
			windowAnimations.Add(animation);
		}
	}
	
	/// <summary>
	/// Fenster initialisieren.
	/// </summary>
	public virtual void Initialize()
	{
		// Initialize runs once. A repeated call does nothing, so elements added to the hierarchy
		// later are not collected.
		if (!initialized)
		{	
			rectTransform = GetComponent<RectTransform>();
			
			FindWindowElements();
			FindWindowAnimations();
			
			// Each element and animation is initialized while the window is active.
			gameObject.SetActive(true);
			
			foreach (MAUMenuElement element in windowElements)
			{
				element.ParentWindow = this;
				element.Initialize();
			}
			
			foreach (MAUMenuAnimation animation in windowAnimations)
			{
				animation.Initialize();
			}
			
			// The window stays active after initialization.
			gameObject.SetActive(true);
			
			initialized = true;
		}
	}
	
	/// <summary>
	/// Called on build time when rebuild window.
	/// </summary>
	public virtual void BeforeRebuild()
	{
		
	}
	
	/// <summary>
	/// Called on start time when the window show.
	/// </summary>
	public virtual void BeforeShow()
	{
		
	}
	
	/// <summary>
	/// Shows the window. Active elements and animations receive the show event.
	/// </summary>
	public virtual void Show()
	{
		foreach (MAUMenuElement element in windowElements)
		{
			// Elements that are inactive or disabled are skipped and get no show event, so a
			// window built while inactive sends no events.
			if (element.isActiveAndEnabled)
			{
				element.OnShow();
			}
		}
		
		foreach (MAUMenuAnimation animation in windowAnimations)
		{
			if (animation.isActiveAndEnabled)
			{
				animation.OnShow();
			}
		}
	}
	
	/// <summary>
	/// Called when the show has finishes.
	/// </summary>
	public virtual void ShowEnds()
	{	
		foreach (MAUMenuElement element in windowElements)
		{
			if (element.isActiveAndEnabled)
			{
				element.OnShowEnds();
			}
		}
		
		// Focus and the back hint are applied only in gamepad mode. Mouse and touch input do not
		// use the focus grid.
		if (MAUWorld.Instance.InputMode == MAUInputMode.GamePad)
		{
			focusableElements.FocusCurrentElement();
		
			// These window types never show the back hint. Keep this list equal to the one in
			// OnInputModeChanged.
			if (!(this is MAUMenuWindowCredits) && 
				!(this is MAUMenuWindowDemoFinalWindow) &&
				!(this is MAUMenuWindowWeb))
			{
				MAUFloatingTextManager.Instance.ShowText
				(
					MAUWorld.Instance.Script.GetGeneralStringText("Back"),
					50, 
					MAUConstants.REFERENCE_RESOLUTION_HEIGHT - 50, 
					MAUFloatingText.TextPivot.LeftDown, 
					TextAlignment.Center, 
					0.05f
				);
			}
		}
	}
	
	/// <summary>
	/// Hides the window. Active elements and animations receive the hide event.
	/// </summary>
	public virtual void Hide()
	{
		foreach (MAUMenuElement element in windowElements)
		{
			if (element.isActiveAndEnabled)
			{
				element.OnHide();
			}
		}
		
		foreach (MAUMenuAnimation animation in windowAnimations)
		{
			if (animation.isActiveAndEnabled)
			{
				animation.OnHide();
			}
		}
		
		// Hiding a window removes every floating text, not only the back hint.
		MAUFloatingTextManager.Instance.HideAll(0.05f);
	}
	
	/// <summary>
	/// Called when the hide has finishes.
	/// </summary>
	public virtual void HideEnds()
	{
		foreach (MAUMenuElement element in windowElements)
		{
			if (element.isActiveAndEnabled)
			{
				element.OnHideEnds();
			}
		}
	}
	
	/// <summary>
	/// Zeigt das Fenster an. Das heißt es schaltet die aktion auf active.
	/// </summary>
	public void EnableWindow()
	{
		gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Versteckt das Fenster. Das heißt es schaltet die aktion auf deaktive.
	/// </summary>
	public void DisableWindow()
	{
		gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Fügt ein animiertes Element zu den Animationen hinzu, auf die das Fenster wartet.
	/// </summary>
	/// <param name="animation">Animiertes element in diesen Fenster.</param>
	public void WaitForMe(MAUMenuAnimation animation)
	{
		// Registering twice is ignored, so a single DontWaitForMe always releases an animation.
		if (waitingForAnimations.Contains(animation))
		{
			return;
		}
		
		waitingForAnimations.Add(animation);
	}
	
	/// <summary>
	/// Entfernt ein Animation Menuelement aus dem Waitingelement.
	/// </summary>
	/// <param name="animation">Animiertes element in diesen Fenster.</param>
	public void DontWaitForMe(MAUMenuAnimation animation)
	{
		waitingForAnimations.Remove(animation);
	}
	
	/// <summary>
	/// Get the event when a gamepad button gets pressed.
	/// </summary>
	/// <param name="button">Target Button</param>
	public virtual void OnGamepadButtonPressed (MAUGamePadButton button) 
	{
		switch (button) 
		{
			case MAUGamePadButton.Accept:
				focusableElements.PressCurrentElement ();
				break;
			
			case MAUGamePadButton.DPadDown:
				// When rows and columns are switched, each D-pad direction is mapped to the
				// perpendicular axis of the grid, so Down moves right and Up moves left.
				focusableElements.FocusNextElement(switchFocusableRowsAndColumns ? WindowFocusableElements.Direction.Right : WindowFocusableElements.Direction.Down);
				break;
			
			case MAUGamePadButton.DPadRight:
				focusableElements.FocusNextElement(switchFocusableRowsAndColumns ? WindowFocusableElements.Direction.Down : WindowFocusableElements.Direction.Right);
				break;
			
			case MAUGamePadButton.DPadUp:
				focusableElements.FocusNextElement(switchFocusableRowsAndColumns ? WindowFocusableElements.Direction.Left : WindowFocusableElements.Direction.Up);
				break;
			
			case MAUGamePadButton.DPadLeft:
				focusableElements.FocusNextElement(switchFocusableRowsAndColumns ? WindowFocusableElements.Direction.Up : WindowFocusableElements.Direction.Left);
				break;
		}
	}
	
	/// <summary>
	/// Get the event when a gamepad button gets released.
	/// </summary>
	/// <param name="button">Target Button</param>
	public virtual void OnGamepadButtonReleased (MAUGamePadButton button) { }
	
	/// <summary>
	/// Get the event when a the input mode is changed.
	/// </summary>
	/// <param name="inputMode">New Input Mode</param>
	public virtual void OnInputModeChanged (MAUInputMode inputMode)
	{
		switch (inputMode) 
		{
			case MAUInputMode.Mouse:
				focusableElements.UnfocusCurrentElement ();
				MAUFloatingTextManager.Instance.HideAll(0.05f);
				break;
			
			case MAUInputMode.GamePad:
				focusableElements.FocusCurrentElement ();
				
				if (!(this is MAUMenuWindowCredits) && 
					!(this is MAUMenuWindowDemoFinalWindow) &&
					!(this is MAUMenuWindowWeb))
				{
					MAUFloatingTextManager.Instance.ShowText
					(
						MAUWorld.Instance.Script.GetGeneralStringText("Back"),
						50, 
						MAUConstants.REFERENCE_RESOLUTION_HEIGHT - 50, 
						MAUFloatingText.TextPivot.LeftDown, 
						TextAlignment.Center, 
						0.05f
					);
				}
				break;
			
			case MAUInputMode.Touch:
				focusableElements.UnfocusCurrentElement ();
				MAUFloatingTextManager.Instance.HideAll(0.05f);
			    break;
		}
	}

	/// <summary>
	/// Basic structure of a focusable element matrix organized by rows and colums. The focus is done top to bottom.
	/// </summary>
	[System.Serializable]
	public class WindowFocusableElements 
	{
		/// <summary>
		/// Window's focusable matrix elements organized by columns. Each columnd needs to have at least one focusable element.
		/// </summary>
		public WindowVerticalFocusableElements[] elementColumns;

		/// <summary>
		/// Index of the currrent column.
		/// </summary>
		private int currentColumn = 0;

		/// <summary>
		/// Index of the current row.
		/// </summary>
		private int currentRow = 0;

		/// <summary>
		/// Directions that exists on a matrix.
		/// </summary>
		public enum Direction { Left, Right, Up, Down }

		/// <summary>
		/// Gets the current focused element.
		/// </summary>
		/// <value>The current element.</value>
		public MAUMenuButton CurrentElement 
		{
			// This returns null when the grid is empty or the position is out of range.
			get { return ElementExists (currentColumn, currentRow) ? elementColumns [currentColumn].elements [currentRow] : null; }
		}

		/// <summary>
		/// Focuses the next element based on the direction given.
		/// </summary>
		/// <param name="direction">Direction to move focus.</param>
		public void FocusNextElement (Direction direction) 
		{
			if (elementColumns == null || elementColumns.Length == 0)
				return;

			int nextColumn = -1;
			int nextRow = -1;

			switch (direction) 
			{
				case Direction.Left:
				case Direction.Right:
					GetNextColumnElement (direction, currentColumn, currentRow, ref nextColumn, ref nextRow);
					break;
				case Direction.Up:
				case Direction.Down:
					GetNextRowElement (direction, currentColumn, currentRow, ref nextColumn, ref nextRow);
					break;
			}

			// A value of -1 means no other usable element was found in that direction. Focus then
			// stays where it is.
			if (nextColumn == -1 || nextRow == -1)
				return;
			
			if (ElementExists (nextColumn, nextRow)) 
			{
				UnfocusCurrentElement();
				currentColumn = nextColumn;
				currentRow = nextRow;
				FocusCurrentElement();
			}
		}

		/// <summary>
		/// Gets the next enableed element on the given column going from top to bottom.
		/// </summary>
		/// <param name="currentColumn">Column where to find the element</param>
		/// <param name="currentRow">Current row index.</param>
		/// <param name="nextColumn">Out parameter containing the given column.</param>
		/// <param name="nextRow">Out parameter containing the finnaly row index found.</param>
		private void GetNextRowElement (Direction direction, int currentColumn, int currentRow, ref int nextColumn, ref int nextRow, bool includeCurrentRow = false) 
		{

			if (direction != Direction.Up && direction != Direction.Down) 
			{
				nextRow = -1;
				return;	
			}

			nextColumn = currentColumn;
			nextRow = currentRow;

			if (includeCurrentRow) {
				// With includeCurrentRow the start row is accepted as it is when it is usable. The
				// side search uses this to land on row 0 of a column.
				if (elementColumns [currentColumn].elements [nextRow].isActiveAndEnabled && elementColumns [currentColumn].elements [nextRow].CurrentState != MAUMenuElement.State.Disabled)
					return;
			}

			nextRow = Mod (nextRow + (direction == Direction.Up ? -1 : 1), elementColumns [currentColumn].elements.Length);

			// The search wraps around the column and skips elements that are inactive or in the
			// Disabled state. It stops when it returns to the starting row.
			while (nextRow != currentRow && (!elementColumns[currentColumn].elements[nextRow].isActiveAndEnabled || elementColumns[currentColumn].elements[nextRow].CurrentState == MAUMenuElement.State.Disabled)) {
				nextRow = Mod(nextRow + (direction == Direction.Up ? -1 : 1), elementColumns[currentColumn].elements.Length);
			}

			// Returning to the start row means no other element qualifies. In a column of one
			// element, Up and Down therefore always give -1.
			if (nextRow == currentRow) {
				nextRow = -1;
			}
		}

		/// <summary>
		/// Gets the next enableed element on the given column going from left to right.
		/// </summary>
		/// <param name="currentColumn">Column where to find the element</param>
		/// <param name="currentRow">Current row index.</param>
		/// <param name="nextColumn">Out parameter containing the given column.</param>
		/// <param name="nextRow">Out parameter containing the finnaly row index found.</param>
		private void GetNextColumnElement (Direction direction, int currentColumn, int currentRow, ref int nextColumn, ref int nextRow) 
		{
			if (direction != Direction.Left && direction != Direction.Right) 
			{
				nextColumn = nextRow = -1;
				return;	
			}

			nextColumn = currentColumn;
			nextColumn = Mod (nextColumn + (direction == Direction.Left ? -1 : 1), elementColumns.Length);

			int tmp_currentColumn = nextColumn;
			int tmp_currentRow = 0;
			// In the column moved to, the search begins at row 0, the first usable element from
			// the top; the current row index is not kept across columns.
			GetNextRowElement (Direction.Down, tmp_currentColumn, tmp_currentRow, ref nextColumn, ref nextRow, true);
				
			while (nextColumn != currentColumn && nextRow == -1) {
				nextColumn = Mod (nextColumn + (direction == Direction.Left ? -1 : 1), elementColumns.Length);

				tmp_currentColumn = nextColumn;
				tmp_currentRow = 0;
				GetNextRowElement (Direction.Down, tmp_currentColumn, tmp_currentRow, ref nextColumn, ref nextRow, true);
			}

			// Wrapping back to the start column means no other column has a usable element, so
			// focus does not move.
			if (nextColumn == currentColumn || nextRow == -1) {
				nextColumn = nextRow = -1;	
				return;
			}
		}

		/// <summary>
		/// Focus the element with the given specific position on the matrix.
		/// </summary>
		/// <param name="column">Element column index.</param>
		/// <param name="row">Element row index.</param>
		public void FocusElement (int column, int row) 
		{
			if (!ElementExists (column, row))
				return;
			
			UnfocusCurrentElement();
			
			this.currentColumn = column;
			this.currentRow = row;
			
			FocusCurrentElement();
		}

		/// <summary>
		/// Calls on focus event to current element on selection.
		/// </summary>
		public void FocusCurrentElement () 
		{
			if (!ElementExists (currentColumn, currentRow))
				return;
			
			elementColumns[currentColumn].elements[currentRow].OnFocus();
		}

		/// <summary>
		/// Calls on unfocus event to current element on selection.
		/// </summary>
		public void UnfocusCurrentElement () 
		{
			if (!ElementExists (currentColumn, currentRow))
				return;
			
			elementColumns[currentColumn].elements[currentRow].OnUnfocus();
		}

		/// <summary>
		/// Calls on unfocus event to all elements on the matrix.
		/// </summary>
		public void UnfocusAllElement () 
		{
			for (int i = 0; i < elementColumns.Length; i++) 
			{
				for (int j = 0; j < elementColumns [i].elements.Length; j++) 
				{
					// Elements in the Disabled state and null entries are skipped. Unlike the
					// single-element methods, this checks for null.
					if (elementColumns [i].elements [j] != null && elementColumns [i].elements [j].CurrentState != MAUMenuElement.State.Disabled)
						elementColumns [i].elements [j].OnUnfocus();
				}
			}
		}

		/// <summary>
		/// Calls on click event to the current element on the matrix.
		/// </summary>
		public void PressCurrentElement () 
		{
			if (!ElementExists (currentColumn, currentRow))
				return;
			
			elementColumns[currentColumn].elements[currentRow].OnClick();
			// The element is refocused after the click, so it keeps the focus look once it has
			// been pressed.
			elementColumns[currentColumn].elements[currentRow].OnFocus();
		}

		/// <summary>
		/// Determines whether an element exists in the given position on the matrix or not.
		/// </summary>
		/// <returns><c>true</c> if this instance has element exists the specified index; otherwise, <c>false</c>.</returns>
		/// <param name="column">Target Column</param>
		/// <param name="row">Target Row</param>
		private bool ElementExists(int column, int row) 
		{
			if (elementColumns == null || elementColumns.Length == 0 || column < 0 || row < 0)
				return false;
			
			// Only the indices are checked here. A null entry inside elements still counts as
			// existing.
			if (column >= elementColumns.Length || elementColumns [column] == null || elementColumns [column].elements.Length == 0 || row >= elementColumns [column].elements.Length)
				return false;
			
			return true;
		}

		/// <summary>
		/// Wraps a negative value once by the absolute value of b and returns the remainder.
		/// </summary>
		/// <param name="a">Target to operate on.</param>
		/// <param name="b">Parameter to modulate.</param>
		private int Mod (int a, int b) 
		{
			// Mod adds b once to a negative value, which is enough for steps of -1. For example,
			// Mod(-1, 4) gives 3 and Mod(4, 4) gives 0. When b is 0 the modulo throws.
			b = Mathf.Abs(b);
			
			if (a < 0) 
			{
				a += b;
			}
			
			return a % b;
		}
	}

	/// <summary>
	/// Wrapper for basic container of vertical focusable elements on the matrix matrix.
	/// </summary>
	[System.Serializable]
	public class WindowVerticalFocusableElements 
	{
		public MAUMenuButton[] elements;
	}	
}
