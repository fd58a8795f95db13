/*
 * Adds a second, forced display track to the inventory panel for the 4:3 UI behaviour. Both tracks
 * move the same rect by m_fOffsetY, where 0 is fully shown and inventoryOffsetY fully hidden, with
 * the rect sitting that far below m_DefaultPosition. The normal track follows state with
 * animationInventory and sends the inventory messages; the forced track follows state43 with
 * forceAnimationInventory and sends none. While ForceShow is on, the normal track stops moving the
 * rect, and turning it off makes state43 catch up with state.
 */
using UnityEngine;

public class MAUInventory_4_3 : MAUInventory
{
    public MAUInventory_4_3()
    {
    }

    protected MAUAnimatedFloat forceAnimationInventory;

    bool m_ForceShow;
    /// <summary>
    /// Acts only when the value changes. Example: setting true while state43 is Hidden starts a
    /// slide up; setting false while state is Hidden and state43 Visible snaps the rect down
    /// through SetState43(Hidden), while a Showing state makes the forced track animate instead.
    /// </summary>
    public bool ForceShow
    {
        get
        {
            return m_ForceShow;
        }

        set
        {
            bool changed = m_ForceShow != value;
            m_ForceShow = value;

            if (changed)
            {
                if (m_ForceShow)
                {
                    if (state43 == UIElementState.Hidding || state43 == UIElementState.Hidden)
                        SetState43(UIElementState.Showing);
                }
                else
                {
                    if (state != state43)
                        SetState43(state);
                }
            }
        }
    }

    /// <summary>
    /// Forced-track state, starting Hidden.
    /// </summary>
    UIElementState state43 = UIElementState.Hidden;

    /// <summary>
    /// When the normal animation finishes, InventoryAnimationEnd goes out before SetState and
    /// Opened or Closed after it, so the InventoryStatusChange from SetState falls between them.
    /// Offsets are clamped to [0, inventoryOffsetY] before positioning.
    /// </summary>
    protected override void ControlState()
    {
        if (state == UIElementState.Showing || state == UIElementState.Hidding)
        {
            if (animationInventory.IsDone)
            {
                MAUMessaging.Send(GameEvent.InventoryAnimationEnd);

                SetState(state == UIElementState.Showing ? UIElementState.Visible : UIElementState.Hidden);

                if (state == UIElementState.Hidden)
                    MAUMessaging.Send(GameEvent.InventoryClosed);
                else
                    MAUMessaging.Send(GameEvent.InventoryOpened);
            }
            else
            {
                float value = animationInventory.Value;

                // While forced, the normal animation still ends and changes state but does not
                // move the rect.
                if (m_ForceShow == false)
                {
                    m_fOffsetY = Mathf.Clamp(value, 0, inventoryOffsetY);
                    thisRect.anchoredPosition = m_DefaultPosition + new Vector2(0, -m_fOffsetY);
                }
            }
        }
        
        if (state43 == UIElementState.Showing || state43 == UIElementState.Hidding)
        {
            if (forceAnimationInventory.IsDone)
            {
                SetState43(state43 == UIElementState.Showing ? UIElementState.Visible : UIElementState.Hidden);
            }
            else
            {
                m_fOffsetY = Mathf.Clamp(forceAnimationInventory.Value, 0, inventoryOffsetY);
                thisRect.anchoredPosition = m_DefaultPosition + new Vector2(0, -m_fOffsetY);
            }
        }

    }

    public override void SetState(UIElementState newState)
    {
        // InventoryAnimationBegin goes out only when leaving a resting state, so reversing a
        // running slide does not resend it.
        if ((newState == UIElementState.Hidding || newState == UIElementState.Showing) && (state == UIElementState.Hidden || state == UIElementState.Visible))
            MAUMessaging.Send(GameEvent.InventoryAnimationBegin);

        state = newState;

        MAUMessaging.Send(GameEvent.InventoryStatusChange, state);

        if (state == UIElementState.Visible)
        {
            if (m_ForceShow == false)
            {
                m_fOffsetY = 0;
                thisRect.anchoredPosition = m_DefaultPosition + new Vector2(0, -m_fOffsetY);
            }
        }
        else if (state == UIElementState.Hidden)
        {
            if (m_ForceShow == false)
            {
                m_fOffsetY = inventoryOffsetY;
                thisRect.anchoredPosition = m_DefaultPosition + new Vector2(0, -m_fOffsetY);
            }

            // Hiding with the events wall active also deactivates it and returns the player
            // buttons to their stored mode.
            if (eventsWall.activeInHierarchy)
            {
                eventsWall.SetActive(false);
                Players.RestoreButtonsMode();
            }

        }
        else if (state == UIElementState.Hidding)
        {
            // Slides start from the current offset, so a reversal partway through continues from
            // where the panel is.
            animationInventory = new MAUAnimatedFloat(
                m_fOffsetY,
                inventoryOffsetY,
                MAUInventoryManager.Instance.animationInventoryHideTime,
                MAUInventoryManager.Instance.animationInventoryHideEase
            );

        }
        else if (state == UIElementState.Showing)
        {
            animationInventory = new MAUAnimatedFloat(
                m_fOffsetY,
                0,
                MAUInventoryManager.Instance.animationInventoryShowTime,
                MAUInventoryManager.Instance.animationInventoryShowEase
            );
        }
    }

    /// <summary>
    /// Mirror of SetState for the forced track, without messages and without the ForceShow check.
    /// </summary>
    void SetState43(UIElementState newState43)
    {
        state43 = newState43;
     
        if (state43 == UIElementState.Visible)
        {
            m_fOffsetY = 0;
            thisRect.anchoredPosition = m_DefaultPosition + new Vector2(0, -m_fOffsetY);
        }
        else if (state43 == UIElementState.Hidden)
        {
            m_fOffsetY = inventoryOffsetY;
            thisRect.anchoredPosition = m_DefaultPosition + new Vector2(0, -m_fOffsetY);
        }
        else if (state43 == UIElementState.Hidding)
        {
            forceAnimationInventory = new MAUAnimatedFloat(
                   m_fOffsetY,
                   inventoryOffsetY,
                   MAUInventoryManager.Instance.animationInventoryHideTime,
                   MAUInventoryManager.Instance.animationInventoryHideEase
               );
        }
        else if (state43 == UIElementState.Showing)
        {
            forceAnimationInventory = new MAUAnimatedFloat(
                m_fOffsetY,
                0,
                MAUInventoryManager.Instance.animationInventoryShowTime,
                MAUInventoryManager.Instance.animationInventoryShowEase
            ); 
        }
    }

    /// <summary>
    /// A click above m_fMinYToClose closes the inventory when IsShowing holds and no viewport is
    /// open. While forced, clicks at or below that line return true; every other click returns
    /// false.
    /// </summary>
    protected override bool OnClick(GameEvent gameEvent, params object[] param)
    {
        if (IsShowing && !MAUViewportManager.Instance.HasViewportsOpened)
        {
            if (MAUResolutionManager.GetMousePositionUsingReferenceResolution().y > m_fMinYToClose)
            {
                AutoClose();
            }
        }
        
        if (ForceShow)
            if (MAUResolutionManager.GetMousePositionUsingReferenceResolution().y <= m_fMinYToClose)
                return true;

        return false;
    }
}
