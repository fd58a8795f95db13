/*
 * Opens and lays out windows that hold items to be used together, placing them beside the current
 * viewport. OpenItemToUseWithWindow either fills the last question-mark window or creates a new
 * one from the template, then SetTargetPosition places the windows by count and by which viewport
 * sides have room. CloseAllItemToUseWithWindows restores the items, hides the windows with
 * staggered delays, clears MAUWorld.Instance.UsingItems and broadcasts the closure. Update opens a
 * question-mark window once ShowQuestionMark is set and no dialog is showing. A skipped dialog
 * closes everything when no counted rows remain.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MAUUseWindowController : MonoBehaviour {

	public MAUItemToUseWith itemToUseWithTemplate;
    public bool ShowQuestionMark;

    public bool AvoidCloseItemsWhenDialogsEnds;

    /// <summary>
    /// AvailableSidesOfViewport returns only NONE, BOTH, LEFT or RIGHT.
    /// </summary>
    private enum AvailableSides { NONE, BOTH, LEFT, RIGHT, LEFT_R_L, LEFT_R_L_R };
	
    private MAUItemToUseWith currentItemToUseWith;
    private List<MAUItemToUseWith> itemsToUseWith = new List<MAUItemToUseWith>();

    private AvailableSides currentAvailableSides = AvailableSides.BOTH;

    public bool ShowingItems { get { return itemsToUseWith.Count > 0; } }
    public MAUItemToUseWith CurrentItemToUseWith { get { return currentItemToUseWith; } }

    void Start(){
		
		MAUMessaging.AddListener(GameEvent.DialogSkipped, OnDialogSkipped, MAUMessaging.Priority.Lowest);
	}

	void OnDestroy () {
		 MAUMessaging.RemoveListener(GameEvent.DialogSkipped, OnDialogSkipped);	
	}

    void Update () {

        if (!MAUDialogManager.Instance.IsShowingDialog && ShowQuestionMark) {
            OpenItemToUseWithWindow(null, 0);
            ShowQuestionMark = false;
        }
    }

    /// <summary>
    /// The left side fits if the viewport's x is at least the non-overlap size past the safe zone's
    /// left edge. For example, with a safe x of 20 and a size of 100, x must be at least 120. The
    /// right side fits if the viewport's right edge plus that size stays within xMax.
    /// </summary>
    private AvailableSides AvailableSidesOfViewport() {

        bool leftAvailable = false;
        bool rightAvailable = false;

        if (MAUViewportManager.Instance.CurrentViewport.OriginalX >= MAUConstants.ITEMTOUSEWITH_NOT_OVERLAP_SIZE + MAUViewportManager.Instance.ViewportsPositionSafeZone.x) {
            leftAvailable = true;
        }

        if (MAUViewportManager.Instance.CurrentViewport.OriginalX + MAUViewportManager.Instance.CurrentViewport.OriginalWidth + MAUConstants.ITEMTOUSEWITH_NOT_OVERLAP_SIZE <= MAUViewportManager.Instance.ViewportsPositionSafeZone.xMax) {
            rightAvailable = true;
        }

        if (leftAvailable) {
            if (rightAvailable) {
                return AvailableSides.BOTH;
            }
            else {
                return AvailableSides.LEFT;
            }
        }
        else {
            if (rightAvailable) {
                return AvailableSides.RIGHT;
            }
        }

        return AvailableSides.NONE;
    }

	public void CloseAllItemToUseWithWindows() {

		if (itemsToUseWith.Count > 0){

            for (int i = 0; i < itemsToUseWith.Count; i++) {

                if (itemsToUseWith[i].InventoryItem != null) {
                    itemsToUseWith[i].InventoryItem.Restore();
                }
                
                // Hide delays count down from the first window. With three windows the delays are
                // 0.2, 0.1 and 0, so the newest hides first.
                itemsToUseWith[i].Hide(0.1f * (itemsToUseWith.Count - i - 1));
            }

            itemsToUseWith.Clear();

            MAUViewportButtonsController VpButtonController = MAUWorld.Instance.UIController.ViewportUI.ViewportButtonsController;

            // For character viewports, the viewport buttons stay hidden and the close button is
            // shown instead.
            if (MAUViewportManager.Instance.CurrentViewportSettings != null && MAUViewportManager.Instance.CurrentViewportSettings.IsCharacterViewport) {
                VpButtonController.Show(false);
                MAUWorld.Instance.UIController.ViewportUI.ViewportButtonsControllerClose.Show();
            }

            MAUWorld.Instance.UsingItems.Clear();
            currentItemToUseWith = null;

            MAUMessaging.Send(GameEvent.ItemsToUseWithWindowsClosed, null);
        }
	}


    public void OpenItemToUseWithWindow(MAUInventoryItem item, int _itemsNeeded) {
        
		MAUItemToUseWith itemToUseWith = null;		
				
		// Only the first window computes side availability and hides the viewport buttons and tip;
		// later windows reuse that side choice.
		if (itemsToUseWith.Count == 0) {
			currentAvailableSides = AvailableSidesOfViewport();
            MAUWorld.Instance.UIController.ViewportUI.ViewportButtonsController.Hide(false, true);
            MAUWorld.Instance.UIController.ViewportUI.ViewportTip.Hide(true);
		}

		if(itemsToUseWith.Count > 0){
			MAUTutorial.Instance.flags.userCompleteMultipleAction = true;
		}
		
		bool questionMarkTransition = false;
		// With two or more windows open, a trailing question-mark window is reused for the new
		// item instead of adding another. A question mark in the only window is not reused.
		if (itemsToUseWith.Count > 1) {
			if (itemsToUseWith[itemsToUseWith.Count - 1].ShowingQuestionMark) {
				itemToUseWith = itemsToUseWith[itemsToUseWith.Count - 1];
				questionMarkTransition = true;
			}
		}
		
		if(itemToUseWith == null){
            itemToUseWith = Instantiate(itemToUseWithTemplate) as MAUItemToUseWith;
			itemToUseWith.gameObject.SetActive(true);
            itemToUseWith.transform.SetParent(transform);
            itemToUseWith.transform.localScale = Vector3.one;
            itemToUseWith.transform.localPosition = Vector3.zero;

            itemsToUseWith.Add(itemToUseWith);
		}
		
		// A null item names the window with "QM".
		itemToUseWith.name = "ItemToUseWith_" + (item != null ? item.Key : "QM");
        itemToUseWith.SetInventoryItem(item);
        currentItemToUseWith = itemToUseWith;
		
		SetTargetPosition(itemToUseWith, questionMarkTransition);
	}
	
	
    private void SetTargetPosition(MAUItemToUseWith item, bool itemOverQuestionMark) {
        
		// The count includes the new window. With BOTH sides, windows 1 and 2 sit at left and
		// right middle; windows 3 and 4 push the earlier window on that side to the top and take
		// the bottom. With one side, a second window stacks the pair, and a third logs an error
		// without being placed. NONE places nothing.
		if (currentAvailableSides == AvailableSides.BOTH) {
			
			switch(itemsToUseWith.Count) {
			case 1:	
			{
				item.Show(new Vector2(Left(), Middle()), itemOverQuestionMark);
				break;
			}
			case 2:
			{
				item.Show(new Vector2(Right(), Middle()), itemOverQuestionMark);
				break;
			}
			case 3:
			{
				itemsToUseWith[0].Move(new Vector2(Left(), Top()));
				item.Show(new Vector2(Left(), Bottom()), itemOverQuestionMark);
				break;
			}		
			case 4:
			{
				itemsToUseWith[1].Move(new Vector2(Right(), Top()));
				item.Show(new Vector2(Right(), Bottom()), itemOverQuestionMark);
				break;
			}			
			}
			
        }
		else if (currentAvailableSides == AvailableSides.LEFT) {

			switch(itemsToUseWith.Count) {
			case 1:	
			{
				item.Show(new Vector2(Left(), Middle()), itemOverQuestionMark);
				break;
			}
			case 2:
			{
				itemsToUseWith[0].Move(new Vector2(Left(), Top()));
				item.Show(new Vector2(Left(), Bottom()), itemOverQuestionMark);
				break;
			}	
			default:
			Debug.LogError("[MAUUseWindowController] Solo hay un lado disponible.");
			break;	
			}
		
		}
        else if (currentAvailableSides == AvailableSides.RIGHT) {

			switch(itemsToUseWith.Count) {
			case 1:	
			{
				item.Show(new Vector2(Right(), Middle()), itemOverQuestionMark);
				break;
			}
			case 2:
			{
				itemsToUseWith[0].Move(new Vector2(Right(), Top()));
				item.Show(new Vector2(Right(), Bottom()), itemOverQuestionMark);
				break;
			}	
			default:
			Debug.LogError("[MAUUseWindowController] Solo hay un lado disponible.");
			break;	
			}
		
		}

	}
	
	private float Left() {
		return MAUViewportManager.Instance.CurrentViewport.OriginalX - MAUConstants.ITEMTOUSEWITH_WINDOW_MOVE_SIZE;
	}
	
	private float Right() {
		return MAUViewportManager.Instance.CurrentViewport.OriginalX + MAUViewportManager.Instance.CurrentViewport.OriginalWidth + MAUConstants.ITEMTOUSEWITH_WINDOW_MOVE_SIZE;
	}
	
	private float Top() {
		return Middle() + MAUConstants.ITEMTOUSEWITH_VERTICAL_DISTANCE_TO_CENTER;
	}
	
	private float Middle() {
		// Flips the viewport centre into bottom-based UI space. For example, with height 768,
		// OriginalY 100, OriginalHeight 200 and BottomSpace 0, the result is 768-8-100-100=560.
		return MAUConstants.REFERENCE_RESOLUTION_HEIGHT - 8f - MAUViewportManager.Instance.CurrentViewport.OriginalY - MAUViewportManager.Instance.CurrentViewport.OriginalHeight / 2 + MAUResolutionManager.BottomSpace;
	}

    private float Bottom() {
		return Middle() - MAUConstants.ITEMTOUSEWITH_VERTICAL_DISTANCE_TO_CENTER;
	}
	
	private bool OnDialogSkipped(GameEvent gameEvent, params object[] param){

		int dialogRowsLeft = 0;
		 // param[1] is read as the queue of remaining rows. Rows in the skip list or spoken by
		 // "MAUSL" are not counted.
		 if(param.Length >= 2){
                Queue<MAUScriptRow> rows = (Queue<MAUScriptRow>)param[1];
                foreach(MAUScriptRow row in rows){
                    if(!MAUDialogManager.Instance.SkipPhraseList.Contains(row.PharseID) && row.Character != "MAUSL"){
						dialogRowsLeft++;
					}
                }
        }

		// Windows close only if no items are in use, windows are open, no counted rows remain and
		// closing is not suppressed.
		if (MAUWorld.Instance.UsingItems.Count == 0 && ShowingItems && dialogRowsLeft == 0 && !AvoidCloseItemsWhenDialogsEnds) {
			CloseAllItemToUseWithWindows();
		}

		return false;
	}

	/// <summary>
	/// Compares references; a null item matches question-mark windows.
	/// </summary>
	public bool IsItemOpened (MAUInventoryItem item) {

        foreach (MAUItemToUseWith itemToUseWith in itemsToUseWith) {
            if (itemToUseWith.InventoryItem == item) {
                return true;
            }
        }

        return false;
    }
}
