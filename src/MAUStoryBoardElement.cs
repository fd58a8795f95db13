/*
 * One tile of a storyboard grid. Configure places it in its cell and fades it in, and pointer
 * events move the shared highlight frame and toggle its shadow. A click opens the tile through
 * SelectElement and BringToFront: it moves under the storyboard and animates to selectedSize near
 * the centre. BackToGrid animates it back into the scroll content and advances the dialog. Update
 * writes each running animation into the colours, size and position. While this tile is open,
 * Update switches the cursor between highlight and close according to whether the mouse lies
 * inside the enlarged rect. Coordination goes through storyBoard's selectedElement, locked,
 * nextFocusedElement and frame.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MAUStoryBoardElement : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
	// Elementos del componente
	public MAUStoryBoard storyBoard;
	public Image image;
	
	public MAUScriptGeneralString dialogRow;
	public string savegameFile;
	
	// Animaciones
	MAUAnimatedVector2 aniSize;
	MAUAnimatedVector2 aniPosition;
	MAUAnimatedColor aniElementShadow;
	MAUAnimatedColor aniShadow;
	MAUAnimatedColor aniImage;
	
	private RectTransform rect;
	/// <summary>
	/// True when neither the size nor the position animation is running. Update uses it to clear
	/// backingToGrid.
	/// </summary>
	public bool BackToGridAnimationEnds
	{
		get { return (aniPosition == null || aniPosition.IsDone) && (aniSize == null || aniSize.IsDone); }
	}
	public RectTransform Rect { get { return rect; } }

	public int column;
	public int row;
	
	/// <summary>
	/// Used both as the open size and as the hit rectangle in CalculateMouseRect.
	/// </summary>
	Vector2 selectedSize = new Vector2(1056f, 594f); // Tamaño cuando es seleccionado

	/// <summary>
	/// Set by BackToGrid. It blocks the cursor checks while the tile shrinks back.
	/// </summary>
	bool backingToGrid = false;
	bool opened = false;
	/// <summary>
	/// Captured by BringToFront and restored by RestoreSiblingPosition.
	/// </summary>
	int siblingIndex = 0;

	public Image shadow;
	public Image elementShadow;
	
	void Awake ()
	{
		rect = GetComponent<RectTransform>();
	}

	void Start ()
	{
		// The tile starts invisible, and FadeIn animates every colour from clear.
		image.color = Color.clear;
		shadow.color = Color.clear;
		elementShadow.color = Color.clear;
	}

	/// <summary>
	/// Each animation is applied only while running, so a finished one leaves its last applied
	/// value in place.
	/// </summary>
	void Update ()
	{
		if (aniShadow != null && !aniShadow.IsDone)
			shadow.color = aniShadow.Value;

		if (aniImage != null && !aniImage.IsDone)
			image.color = aniImage.Value;

		if (aniElementShadow != null && !aniElementShadow.IsDone)
			elementShadow.color = aniElementShadow.Value;

		// Actualizacion de tamaño y posicion
		if (aniSize != null && !aniSize.IsDone)
		{
			Rect.SetWidth(aniSize.Value.x);
			Rect.SetHeight(aniSize.Value.y);
		}
		if (aniPosition != null && !aniPosition.IsDone)
			rect.anchoredPosition = aniPosition.Value;

		// Actualizar puntero de raton para cerrar o alterar el box
		if (storyBoard.locked)
			return;
		// Cursor feedback is given only for mouse and touch input.
		if (MAUWorld.Instance.InputMode == MAUInputMode.Mouse || MAUWorld.Instance.InputMode == MAUInputMode.Touch)
		{
			if (this == storyBoard.selectedElement && !backingToGrid)
			{
				// Miramos si la posicion de raton está dentro de los límites del elemento
				Vector3 ms_pos = MAUResolutionManager.GetMousePositionFromTopLeftUsingReferenceResolution();

				// The mouse position is measured from the top-left in reference units, and
				// shifting it down by twice TopSpace aligns it with the rect from
				// CalculateMouseRect.
				ms_pos.y += MAUResolutionManager.TopSpace * 2; // Compensacion por el canvas

				// The test is strict, so a point exactly on an edge counts as outside and shows
				// the close cursor.
				Rect bounds = CalculateMouseRect();
				if (ms_pos.x > bounds.xMin && ms_pos.x < bounds.xMax &&
				    ms_pos.y > bounds.yMin && ms_pos.y < bounds.yMax)
				{
					MAUWorld.Instance.UIController.Cursor.Highlight();
					MAUWorld.Instance.UIController.Cursor.HideCursorClose();
				}
				else
				{
					MAUWorld.Instance.UIController.Cursor.Unhighlight();
					MAUWorld.Instance.UIController.Cursor.ShowCursorClose();
				}
			}
		}

		// Si estamos volviendo a 'backingToGrid' mientras ya estamos animando a 'backingToGrid'
		if (backingToGrid && BackToGridAnimationEnds)
			backingToGrid = false;
	}

	/// <summary>
	/// Devuelve el "boundbox" a efectos de detectar el click sobre el recuadro desde la posición del mouse.
	/// </summary>
	/// <returns>The mouse rect.</returns>
	public Rect CalculateMouseRect()
	{
		// The rect grows right and down from the tile's anchored top-left corner, with y negated
		// because rows go down as negative anchored y. In 4:3 it is also moved by
		// ExtraBottomSpace. It always uses selectedSize, even mid-animation.
		if (MAUResolutionManager.aspectRatio == AspectRatio._4_3)
			return new Rect(new Vector2(Rect.anchoredPosition.x, -Rect.anchoredPosition.y - MAUResolutionManager.ExtraBottomSpace), selectedSize);
		return new Rect(new Vector2(Rect.anchoredPosition.x, -Rect.anchoredPosition.y), selectedSize);
	}

	public void Configure(int currentColumn, int currentRow)
	{
		// Top-left pivot and anchors make anchoredPosition the tile's corner offset. For example,
		// elementWidth 200, elementHeight 120, column 2 and row 3 give (400, -360).
		rect.pivot = new Vector2(0f, 1f);
		rect.anchorMin = new Vector2(0f, 1f);
		rect.anchorMax = new Vector2(0f, 1f);
		rect.SetWidth(storyBoard.elementWidth);
		rect.SetHeight(storyBoard.elementHeight);
		rect.localScale = Vector3.one;
		rect.anchoredPosition = new Vector2(storyBoard.elementWidth * currentColumn, storyBoard.elementHeight * -currentRow);

		this.column = currentColumn;
		this.row = currentRow;

		// Calculamos el número de fila completa
		int fullRows = (storyBoard.TotalElements / storyBoard.totalColumns);
		// iRows is the row count rounded up, for example 10 elements in 4 columns give 2 + 1 = 3.
		int remainingRows = storyBoard.TotalElements % storyBoard.totalColumns == 0 ? 0 : 1;
		int iRows = fullRows + remainingRows;
		// qOrder is the tile's index counted from the first of the last totalColumns rows. Those
		// rows fade in staggered by qOrder/8 seconds, and earlier rows appear at once. For
		// example, with 7 rows and 4 columns, row 5 column 1 gives (5-3)*4+1 = 9 and a 1.125 s
		// delay.
		int qOrder;
		if (iRows > storyBoard.totalColumns)
			qOrder = ((currentRow - (iRows - storyBoard.totalColumns)) * storyBoard.totalColumns) + currentColumn;
		else
			qOrder = (currentRow * storyBoard.totalColumns) + currentColumn;

		// Fade IN!
		if (currentRow >= iRows - storyBoard.totalColumns)
			Invoke("FadeIn", (float)qOrder / 8f);
		else
			FadeIn();
	}

	/// <summary>
	/// Configure invokes this by its name string, so renaming it silently breaks the delayed fade.
	/// </summary>
	void FadeIn()
	{
		// The shadow is only faded in when the storyboard highlights tiles, and all three fades
		// last 0.5 s.
		if (storyBoard.highlightSelectedElement)
			aniShadow = new MAUAnimatedColor(Color.clear, storyBoard.shadowedElementsColor, 0.5f);
		aniImage = new MAUAnimatedColor(Color.clear, Color.white, 0.5f);

		aniElementShadow = new MAUAnimatedColor(Color.clear, Color.white, 0.5f);
	}

	public void FadeOut()
	{
		// Keeps each colour's RGB and animates only alpha to zero, starting from the current
		// colour.
		aniShadow = new MAUAnimatedColor(shadow.color, shadow.color * new Vector4(1f, 1f, 1f, 0f), 0.5f);

		aniElementShadow = new MAUAnimatedColor(elementShadow.color, elementShadow.color * new Vector4(1f, 1f, 1f, 0f), 0.5f);
		
		aniImage = new MAUAnimatedColor(image.color, image.color * new Vector4(1f, 1f, 1f, 0f), 0.5f);
	}

	// EVENT TRIGGERS ------------------------------------
	public void OnPointerClick(PointerEventData eventData)
	{
		if(storyBoard.locked)
			return;

		SelectElement();
	}

	public void OnPointerEnter(PointerEventData eventData)
	{
		// Si hay otro elemento seleccionado, salimos
		if(storyBoard.selectedElement != null || storyBoard.locked)
		{
			// While a tile is open or the board is locked, the hover is only recorded so the
			// storyboard can focus this tile later.
			storyBoard.nextFocusedElement = this;
			return;
		}

		MAUMessaging.Send(GameEvent.UIFocusChange, gameObject);
		if (storyBoard.highlightSelectedElement && MAUWorld.Instance.InputMode != MAUInputMode.Touch)
		{
			// On mouse input the frame goes around the hovered tile and its shadow is lifted. In
			// touch mode BringToFront attaches the frame instead.
			storyBoard.frame.AttachTo(this);
			Shadow(false);
		}
	}
	
	public void OnPointerExit(PointerEventData eventData)
	{
		// Si hay otro elemento seleccionado, salimos
		if(storyBoard.selectedElement != null || storyBoard.locked)
		{
			storyBoard.nextFocusedElement = null;
			return;
		}

		MAUMessaging.Send(GameEvent.UIFocusChange, null);
		if (storyBoard.highlightSelectedElement)
			Shadow(true);
		// The frame is detached on exit even when highlighting is off.
		storyBoard.frame.Dettach();
	}
	
	public void SelectElement()
	{
		// Si hay otro elemento seleccionado, salimos
		if(storyBoard.selectedElement != null)
			return;
		
		// Si no está ya seleccionado por click, activamos. Sino nada.
		if (!opened)
		{
			// The opened check keeps an already open tile from being brought forward again.
			BringToFront();
		}
	}
	
	/// <summary>
	/// time -1 means storyBoard.aniShadowTime. Each new animation starts from the current animated
	/// colour, so reversing mid-fade has no jump. The method does nothing in touch mode.
	/// </summary>
	public void Shadow(bool active, float time = -1)
	{
		if (MAUWorld.Instance.InputMode != MAUInputMode.Touch)
		{
			if (active)
				aniShadow = new MAUAnimatedColor(aniShadow != null ? aniShadow.Value : Color.clear, storyBoard.shadowedElementsColor,
				                                 time == -1 ? storyBoard.aniShadowTime : time);
			else
				aniShadow = new MAUAnimatedColor(aniShadow != null ? aniShadow.Value : storyBoard.shadowedElementsColor, Color.clear,
				                                 time == -1 ? storyBoard.aniShadowTime : time);
		}
	}
	
	public void BringToFront()
	{
		// Guardando su posición en la jerarquía para luego poder restaurarla.
		siblingIndex = gameObject.transform.GetSiblingIndex();

		// Animación de tamaño y posicion con animation
		storyBoard.BringToFront(this);
		// SetParent makes the tile the last child, and stepping back one index keeps the previous
		// last child drawn above it.
		gameObject.transform.SetParent(storyBoard.transform);
		gameObject.transform.SetSiblingIndex(gameObject.transform.GetSiblingIndex() - 1);

		// The animation is built as Linear and then switched to bringToFrontEase. BackToGrid
		// follows the same pattern.
		aniSize = new MAUAnimatedVector2(new Vector2(rect.GetWidth(), rect.GetHeight()), selectedSize, storyBoard.bringToFrontTime, MAUEasingType.Linear);
				aniSize.EasingType = storyBoard.bringToFrontEase;

		// Centres selectedSize in the reference resolution horizontally. Vertically it is offset
		// by storyBoard.ScrollRect's anchored y and twice ExtraBottomSpace.
		float posX = (MAUConstants.REFERENCE_RESOLUTION_WIDTH - selectedSize.x) / 2.0f;
		float posY = -(MAUConstants.REFERENCE_RESOLUTION_HEIGHT - selectedSize.y) / 2.0f
			+ storyBoard.ScrollRect.anchoredPosition.y 
			- (2 * MAUResolutionManager.ExtraBottomSpace);
		Vector2 position = new Vector2(posX, posY);
		aniPosition = new MAUAnimatedVector2(rect.anchoredPosition, position, 
		                                     storyBoard.bringToFrontTime, MAUEasingType.Linear);
					aniPosition.EasingType = storyBoard.bringToFrontEase;

		opened = true;
		if (MAUWorld.Instance.InputMode == MAUInputMode.Touch)
			storyBoard.frame.AttachTo(this);
	}
	
	public void BackToGrid()
	{
		// The tile returns to the scroll content and animates back to the same cell position
		// Configure computed.
		storyBoard.BackToGrid();
		// Volvemos a la posición original
		gameObject.transform.SetParent(storyBoard.scroll.content.transform);
		// Animación de tamaño y posición
		aniSize = new MAUAnimatedVector2(new Vector2(rect.GetWidth(), rect.GetHeight()), new Vector2(storyBoard.elementWidth, storyBoard.elementHeight),
		                                 storyBoard.bringToFrontTime, MAUEasingType.Linear);
				aniSize.EasingType = storyBoard.bringToFrontEase;
		
		aniPosition = new MAUAnimatedVector2(rect.anchoredPosition, new Vector2(storyBoard.elementWidth * column, storyBoard.elementHeight * -row),
		                                     storyBoard.bringToFrontTime, MAUEasingType.Linear);
					aniPosition.EasingType = storyBoard.bringToFrontEase;

		opened = false;
		// Darkens the tile again, as it was before it was opened.
		Shadow(true);

		// Volvemos a mostrar el diálogo
		MAUSL.GoToNextDialogRow();

		if (MAUWorld.Instance.InputMode == MAUInputMode.Touch)
			storyBoard.frame.Dettach();

		// Set last, and Update clears it once both animations finish.
		backingToGrid = true;
	}

	/// <summary>
	/// siblingIndex was taken while the tile sat in the scroll content, so restoring it is only
	/// meaningful once it is back there.
	/// </summary>
	public void RestoreSiblingPosition()
	{
		gameObject.transform.SetSiblingIndex(siblingIndex);
	}
}
