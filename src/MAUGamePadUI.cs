/*
 * Keeps one gamepad button marker for each scene hotspot and decides which marker is active.
 * AddHotspot clones the template under this object and places it: exits sit above a cloned arrow,
 * and other hotspots use a custom or projected screen position. It then files the marker by the
 * hotspot's owner and by the hotspot. The ActiveDefault variants and ActiveNext only consider
 * markers filed under the All owner or under the current player's owner. Whenever they change
 * ActiveUIHotspot, they broadcast ActiveGamepadHotspotUI so every marker can swap its sprite and
 * scale. LateUpdate moves tracking markers to follow their hotspots, and Clear destroys everything
 * and empties the map.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Xml.Serialization;

public class MAUGamePadUI : MonoBehaviour
{
  // Editor
  public MAUGamePadUIHotspot gamePadUIHotspotTemplate;
  /// <summary>
  /// The highlighted marker. Within this class it is set by the ActiveDefault methods and
  /// ActiveNext, which broadcast each new value. The ActiveDefault methods set it to null when they
  /// find no new visible candidate.
  /// </summary>
  public MAUGamePadUIHotspot ActiveUIHotspot;

  public MAUGamePadUIHotspot miniATemplate;

  public GameObject exitArrowTemplate;

  private MAUGamePadUIHotspot miniA;
  /// <summary>
  /// Cloned from miniATemplate on first read, activated and sized to 48 by 48. A destroyed Unity
  /// object compares equal to null, so reading after destruction clones a fresh one.
  /// </summary>
  public MAUGamePadUIHotspot MiniA
  {
    get 
    {
      if (miniA == null)
      {
        miniA = Object.Instantiate<MAUGamePadUIHotspot>(miniATemplate);
        miniA.gameObject.SetActive(true);
        miniA.name = "MiniA";
        miniA.rect.SetWidth(48);
        miniA.rect.SetHeight(48);
      }
      return miniA;
    }
  }

  public MAUGamePadUIHotspot inventoryY;

  /// <summary>
  /// Markers keyed by hotspot owner, then by hotspot. Adding the same hotspot twice throws from
  /// Dictionary.Add.
  /// </summary>
  Dictionary<MAUSceneObjectOwner, Dictionary<MAUHotspot, MAUGamePadUIHotspot>> uiHotspots = new Dictionary<MAUSceneObjectOwner, Dictionary<MAUHotspot, MAUGamePadUIHotspot>>();

  // Use this for initialization
  void Start()
  {
  }

  // Update is called once per frame
  void Update()
  {
  }

  /// <summary>
  /// Runs after the frame's Update calls, so it projects positions as they stand after those
  /// updates. Tracking only happens while MAUViewportManager has no current viewport. Only visible
  /// markers whose hotspot sets TrackButtonHotspotPosition are moved, to the projected world
  /// position plus the tracking offset.
  /// </summary>
  void LateUpdate()
  {
    if (MAUViewportManager.Instance.CurrentViewport == null)
    {
      foreach (var key in uiHotspots)
      {
        foreach (var key2 in key.Value)
        {
          if (key2.Value.Visible && key2.Key.TrackButtonHotspotPosition)
          {
            key2.Value.UpdatePosition(MAUResolutionManager.GetCalcFinalScreenPosition(key2.Key.transform.position) + new Vector3(key2.Key.trackingButtonOffset.x, key2.Key.trackingButtonOffset.y, 0));
          }
        }
      }

    }
  }

  /// <summary>
  /// Destroys each marker and its exit arrow, if any, then empties the inner and outer
  /// dictionaries. Unity's Destroy is deferred to the end of the frame.
  /// </summary>
  public void Clear()
  {
    foreach (var key in uiHotspots)
    {
      foreach (var key2 in key.Value)
      {
        if (key2.Value.arrowImage != null)
        {
          Destroy(key2.Value.arrowImage.gameObject);
        }
        Destroy(key2.Value.gameObject);
      }
      key.Value.Clear();
    }
    uiHotspots.Clear();
  }

  /// <summary>
  /// A null hotspot is ignored. The clone is parented here and given a back reference, then placed
  /// by one of three rules and filed under hotspotOwner. That owner's inner dictionary is created
  /// on first use.
  /// </summary>
  public void AddHotspot(MAUHotspot hotspot)
  {
    if (hotspot == null)
    {
      return;
    }
    MAUGamePadUIHotspot uiHotspot = Instantiate(gamePadUIHotspotTemplate);
    uiHotspot.transform.SetParent(transform);
    uiHotspot.name = hotspot.FullName;
    uiHotspot.gamePadUI = this;

    if (hotspot.IsExit)
    {
      // intentar añadir flecha aquí
      GameObject arrowGameObject = Instantiate<GameObject>(exitArrowTemplate);
      arrowGameObject.name = hotspot.FullName + "_Arrow";
      arrowGameObject.SetActive(true);
      arrowGameObject.transform.SetParent(transform);
      RectTransform arrow = arrowGameObject.GetComponent<RectTransform>();
      arrow.SetDefaultScale();
      // The arrow gets the same HalfExtraBottomSpace lift that SetPosition adds to markers.
      arrow.anchoredPosition = hotspot.exitArrowPosition + new Vector2(0, MAUResolutionManager.HalfExtraBottomSpace);
      arrow.Rotate(new Vector3(0, 0, hotspot.exitArrowAngle));

      // Mathf.Lerp clamps its t to 0..1, so the angle between up and the arrow's right axis maps
      // 0° to -8, 45° to 0, and 90° or more to 8. The marker then sits on top of the arrow. For
      // example, an arrow at y 100 and height 40, a template height of 50 and an angle of 90 give
      // 8+100+20+25 = 153. The marker height is read before SetPosition resizes it to 50.
      float heightOffset = Mathf.Lerp(-8, 8, Vector2.Angle(Vector2.up, arrow.right) / 90);
      heightOffset += arrow.anchoredPosition.y + arrow.GetHeight() / 2 + uiHotspot.rect.GetHeight() / 2;
      // The lift is subtracted here because SetPosition adds it back.
      uiHotspot.SetPosition(new Vector2(arrow.anchoredPosition.x, heightOffset - MAUResolutionManager.HalfExtraBottomSpace), new Vector2(50, 50));
      uiHotspot.arrowImage = arrowGameObject.GetComponent<Image>();

      MAUActionOpenScene openSceneHotspot = hotspot.GetComponent<MAUActionOpenScene>();
      // First three characters of the MAUActionOpenScene's OpenScene, or empty if the component is
      // absent or the name is shorter. Show sends it with ShowSmallExitThumb.
      uiHotspot.exitName = openSceneHotspot == null || openSceneHotspot.OpenScene.Length < 3 ? string.Empty : openSceneHotspot.OpenScene.Substring(0, 3);
    }
    else if (hotspot.OverrideButtonHotspotPosition)
    {
      // Non-exit markers use the hotspot's custom screen position when it is overridden. Otherwise
      // they use its world position projected by MAUResolutionManager.
      uiHotspot.SetPosition(hotspot.customButtonHotspotPosition);
    }
    else
    {
      uiHotspot.SetPosition(MAUResolutionManager.GetCalcFinalScreenPosition(hotspot.transform.position));
    }

    if (!uiHotspots.ContainsKey(hotspot.hotspotOwner))
    {
      uiHotspots.Add(hotspot.hotspotOwner, new Dictionary<MAUHotspot, MAUGamePadUIHotspot>());
    }
    uiHotspots[hotspot.hotspotOwner].Add(hotspot, uiHotspot);

  }

  /// <summary>
  /// Returns the marker for the hotspot from the All owner or the current player's owner. Markers
  /// filed under other owners are not found, and a miss logs an error and returns null.
  /// </summary>
  public MAUGamePadUIHotspot GetHotspot(MAUHotspot hotspot)
  {

    foreach (var key in uiHotspots)
    {
      // The explicit cast compares CurrentPlayerControl by numeric value against the owner keys.
      if (key.Key == MAUSceneObjectOwner.All || key.Key == (MAUSceneObjectOwner)MAUWorld.Instance.CurrentPlayerControl)
      {
        if (key.Value.ContainsKey(hotspot))
        {
          return key.Value[hotspot];
        }
      }
    }

    Debug.LogError("[MAUGamePadUI] No se ha encontrado " + hotspot.FullName);
    return null;
  }

  /// <summary>
  /// Keeps a visible active marker and returns the default. Otherwise it activates and broadcasts
  /// the first visible marker, in dictionary order, that differs from the current one. If there is
  /// none, it clears the selection and returns null.
  /// </summary>
  public MAUHotspot ActiveDefault_OLD(MAUHotspot defaultHotspot)
  {
    if (ActiveUIHotspot != null && ActiveUIHotspot.Visible)
    {
      return defaultHotspot;
    }

    foreach (var key in uiHotspots)
    {
      if (key.Key == MAUSceneObjectOwner.All || key.Key == (MAUSceneObjectOwner)MAUWorld.Instance.CurrentPlayerControl)
      {
        foreach (var key2 in key.Value)
        {
          if (key2.Value.Visible && key2.Value != ActiveUIHotspot)
          {
            ActiveUIHotspot = key2.Value;

            Debug.Log("[MAUGamePadUI] Active: " + ActiveUIHotspot.name);
            MAUMessaging.Send(GameEvent.ActiveGamepadHotspotUI, new object[] {ActiveUIHotspot});
            return key2.Key;
          }
        }
      }
    }

    ActiveUIHotspot = null;
    return null;
  }

  /// <summary>
  /// A visible active marker plus a non-null default returns the default unchanged. Otherwise it
  /// picks the visible marker whose hotspot's PlayerPosition is nearest the player on the ground
  /// plane, with Y dropped. For example, a player at (0,5,0) and a PlayerPosition of (3,0,4) are 5
  /// apart. The strict less-than keeps the first marker found on a tie.
  /// </summary>
  public MAUHotspot ActiveDefault(MAUHotspot defaultHotspot)
  {
    MAUGamePadUIHotspot closestUIHotspot = null;
    MAUHotspot closestHotspot = null;

    if (ActiveUIHotspot != null && ActiveUIHotspot.Visible && defaultHotspot != null)
    {
      return defaultHotspot;
    }

    Vector3 playerPosition = new Vector3(MAUWorld.Instance.CurrentPlayerGameObject.transform.position.x, 0, MAUWorld.Instance.CurrentPlayerGameObject.transform.position.z);
    float distance = System.Single.PositiveInfinity;

    foreach (var key in uiHotspots)
    {
      if (key.Key == MAUSceneObjectOwner.All || key.Key == (MAUSceneObjectOwner)MAUWorld.Instance.CurrentPlayerControl)
      {
        foreach (var key2 in key.Value)
        {
          Vector3 position = key2.Key.PlayerPosition;
          float distanceToPlayer = Vector3.Distance(playerPosition, new Vector3(position.x, 0, position.z));
          if (distanceToPlayer < distance && key2.Value.Visible)
          {
            closestUIHotspot = key2.Value;
            closestHotspot = key2.Key;
            distance = distanceToPlayer;
          }
        }
      }
    }

    // If the nearest marker is already the active one, control reaches the end. ActiveUIHotspot is
    // cleared and null is returned, as when nothing is visible.
    if (closestUIHotspot != null && closestUIHotspot != ActiveUIHotspot)
    {
      ActiveUIHotspot = closestUIHotspot;

      Debug.Log("[MAUGamePadUI] Active: " + ActiveUIHotspot.name);
      MAUMessaging.Send(GameEvent.ActiveGamepadHotspotUI, new object[] {ActiveUIHotspot});
      return closestHotspot;
    }

    ActiveUIHotspot = null;
    return null;
  }

  /// <summary>
  /// Same contract as ActiveDefault, but it takes the first visible marker in dictionary order and
  /// ignores distance.
  /// </summary>
  public MAUHotspot ActiveDefaultNoPlayer(MAUHotspot defaultHotspot)
  {
    MAUGamePadUIHotspot activeUIHotspot = null;
    MAUHotspot activeHotspot = null;

    if (ActiveUIHotspot != null && ActiveUIHotspot.Visible && defaultHotspot != null)
    {
      return defaultHotspot;
    }

    bool inLoop = false;
    foreach (var key in uiHotspots)
    {
      if (key.Key == MAUSceneObjectOwner.All || key.Key == (MAUSceneObjectOwner)MAUWorld.Instance.CurrentPlayerControl)
      {
        foreach (var key2 in key.Value)
        {
          if (key2.Value.Visible)
          {
            activeUIHotspot = key2.Value;
            activeHotspot = key2.Key;
            inLoop = true;
            break;
          }
        }
      }

      // inLoop carries the inner break out of the outer loop.
      if (inLoop)
      {
        break;
      }
    }

    if (activeUIHotspot != null && activeUIHotspot != ActiveUIHotspot)
    {
      ActiveUIHotspot = activeUIHotspot;

      Debug.Log("[MAUGamePadUI] Active: " + ActiveUIHotspot.name);
      MAUMessaging.Send(GameEvent.ActiveGamepadHotspotUI, new object[] {ActiveUIHotspot});
      return activeHotspot;
    }

    ActiveUIHotspot = null;
    return null;
  }

  /// <summary>
  /// Moves the selection for a D-pad press, returning the default when nothing is active.
  /// Candidates are visible markers other than the active one, from the All and current-player
  /// owners. With two or more, a directional region and the right stick choose first. A single
  /// candidate, or an empty region, falls back to a per-axis search.
  /// </summary>
  public MAUHotspot ActiveNext(MAUGamePadButton dPadButton, MAUHotspot defaultHotspot)
  {
    if (ActiveUIHotspot == null)
    {
      return defaultHotspot;
    }

    List<KeyValuePair<MAUHotspot, MAUGamePadUIHotspot>> visibleHotspots = new List<KeyValuePair<MAUHotspot, MAUGamePadUIHotspot>>();
    foreach (var key in uiHotspots)
    {
      if (key.Key == MAUSceneObjectOwner.All || key.Key == (MAUSceneObjectOwner)MAUWorld.Instance.CurrentPlayerControl)
      {
        foreach (var key2 in key.Value)
        {
          if (key2.Value.Visible && key2.Value != ActiveUIHotspot)
          {
            // A destroyed hotspot compares equal to null under Unity's equality, so its marker is
            // hidden instead of offered.
            if (key2.Key == null)
            {
              key2.Value.Show(false);
            }
            else
            {
              visibleHotspots.Add(key2);
            }
          }
        }
      }
    }

    KeyValuePair<MAUHotspot, MAUGamePadUIHotspot>? bestHotspot = null;
    if (visibleHotspots.Count > 1 && ActiveUIHotspot != null)
    {
      float screenWidth = MAUConstants.REFERENCE_RESOLUTION_WIDTH;
      float screenHeight = MAUConstants.REFERENCE_RESOLUTION_HEIGHT;

      Rect nextRect = new Rect();
      // A 75-unit band beyond the active marker is excluded from the region.
      float offset = 75;
      switch (dPadButton)
      {
      case MAUGamePadButton.DPadUp:
        // Regions use a Y-flipped space because candidates are tested at screenHeight minus y.
        // With the active marker at y 200 and reference height H, DPadUp keeps flipped y below
        // H-275, that is anchored y above 275.
        nextRect = new Rect(0, 0, screenWidth, screenHeight - ActiveUIHotspot.rect.anchoredPosition.y - offset);
        break;
      case MAUGamePadButton.DPadRight:
        nextRect = new Rect(ActiveUIHotspot.rect.anchoredPosition.x + offset, 0, screenWidth - ActiveUIHotspot.rect.anchoredPosition.x - offset, screenHeight);
        break;
      case MAUGamePadButton.DPadDown:
        nextRect = new Rect(0, screenHeight - ActiveUIHotspot.rect.anchoredPosition.y + offset, screenWidth, ActiveUIHotspot.rect.anchoredPosition.y - offset);
        break;
      case MAUGamePadButton.DPadLeft:
        nextRect = new Rect(0, 0, ActiveUIHotspot.rect.anchoredPosition.x - offset, screenWidth);
        break;
      }

      List<KeyValuePair<MAUHotspot, MAUGamePadUIHotspot>> nextVisibleHotspots = new List<KeyValuePair<MAUHotspot, MAUGamePadUIHotspot>>();
      string test3 = string.Empty;
      foreach (var key in visibleHotspots)
      {
        Vector2 p = new Vector2(key.Value.rect.anchoredPosition.x, screenHeight - key.Value.rect.anchoredPosition.y);
        if (nextRect.Contains(p))
        {
          nextVisibleHotspots.Add(key);
          test3 += key.Key.Name + " ";
        }
      }

      // The negated raw right-stick axes, scaled by 600, give a segment from the active marker.
      // Each region candidate is scored by its squared distance to that segment, and the lowest
      // score wins.
      float deltaX = -Input.GetAxisRaw(MAUButtonsMapping.Mapping.AxisRightHorizontal);
      float deltaY = -Input.GetAxisRaw(MAUButtonsMapping.Mapping.AxisRightVertical);
      Vector2 p1 = new Vector2(ActiveUIHotspot.rect.anchoredPosition.x, ActiveUIHotspot.rect.anchoredPosition.y);
      Vector2 p2 = new Vector2(ActiveUIHotspot.rect.anchoredPosition.x + (deltaX * 600), ActiveUIHotspot.rect.anchoredPosition.y + (deltaY * 600));

      float distanceBest = float.MaxValue;
      MAUHotspot closestHotspot = null;
      foreach (var key in nextVisibleHotspots)
      {
        float distanceHotspot = MAUUtils.SqrDistanceToDiscrete2DLine(p1, p2, key.Value.rect.anchoredPosition);
        if (distanceHotspot < distanceBest)
        {
          distanceBest = distanceHotspot;
          closestHotspot = key.Key;
          bestHotspot = key;
        }
      }
    }

    // One candidate is taken whatever the direction. Otherwise, along the pressed axis, it takes
    // the nearest marker strictly ahead. If none is ahead, it takes the farthest strictly behind,
    // which wraps the selection around. Markers level with the active one on that axis are never
    // chosen.
    if (!bestHotspot.HasValue)
    {
      if (visibleHotspots.Count == 1)
      {
        bestHotspot = visibleHotspots[0];
      }
      else if (visibleHotspots.Count > 1)
      {
        float minDistance = float.MaxValue;
        float maxDistance = float.MinValue;
        switch (dPadButton)
        {
        case MAUGamePadButton.DPadUp:
          foreach (var key in visibleHotspots)
          {
            if (key.Value == null)
            {
              continue;
            }
            // Up means a larger anchored y. With the active marker at y 200, candidates at 260 and
            // 400 yield 260.
            float distance = key.Value.rect.anchoredPosition.y - ActiveUIHotspot.rect.anchoredPosition.y;
            if (distance > 0 && distance < minDistance)
            {
              minDistance = distance;
              bestHotspot = key;
            }
          }
          // Nothing is above, so the search wraps to the lowest marker below.
          if (!bestHotspot.HasValue)
          {
            foreach (var key in visibleHotspots)
            {
              if (key.Value == null)
              {
                continue;
              }
              float distance = ActiveUIHotspot.rect.anchoredPosition.y - key.Value.rect.anchoredPosition.y;
              if (distance > 0 && distance > maxDistance)
              {
                maxDistance = distance;
                bestHotspot = key;
              }
            }
          }
          break;
        // Mirrors DPadUp with the sign flipped: nearest below, else the highest above.
        case MAUGamePadButton.DPadDown:
          foreach (var key in visibleHotspots)
          {
            if (key.Value == null)
            {
              continue;
            }
            float distance = ActiveUIHotspot.rect.anchoredPosition.y - key.Value.rect.anchoredPosition.y;
            if (distance > 0 && distance < minDistance)
            {
              minDistance = distance;
              bestHotspot = key;
            }
          }
          if (!bestHotspot.HasValue)
          {
            foreach (var key in visibleHotspots)
            {
              if (key.Value == null)
              {
                continue;
              }
              float distance = key.Value.rect.anchoredPosition.y - ActiveUIHotspot.rect.anchoredPosition.y;
              if (distance > 0 && distance > maxDistance)
              {
                maxDistance = distance;
                bestHotspot = key;
              }
            }
          }
          break;
        // Right and Left repeat the same search on x.
        case MAUGamePadButton.DPadRight:
          foreach (var key in visibleHotspots)
          {
            if (key.Value == null)
            {
              continue;
            }
            float distance = key.Value.rect.anchoredPosition.x - ActiveUIHotspot.rect.anchoredPosition.x;
            if (distance > 0 && distance < minDistance)
            {
              minDistance = distance;
              bestHotspot = key;
            }
          }
          if (!bestHotspot.HasValue)
          {
            foreach (var key in visibleHotspots)
            {
              if (key.Value == null)
              {
                continue;
              }
              float distance = ActiveUIHotspot.rect.anchoredPosition.x - key.Value.rect.anchoredPosition.x;
              if (distance > 0 && distance > maxDistance)
              {
                maxDistance = distance;
                bestHotspot = key;
              }
            }
          }
          break;
        case MAUGamePadButton.DPadLeft:
          foreach (var key in visibleHotspots)
          {
            if (key.Value == null)
            {
              continue;
            }
            float distance = ActiveUIHotspot.rect.anchoredPosition.x - key.Value.rect.anchoredPosition.x;
            if (distance > 0 && distance < minDistance)
            {
              minDistance = distance;
              bestHotspot = key;
            }
          }
          if (!bestHotspot.HasValue)
          {
            foreach (var key in visibleHotspots)
            {
              if (key.Value == null)
              {
                continue;
              }
              float distance = key.Value.rect.anchoredPosition.x - ActiveUIHotspot.rect.anchoredPosition.x;
              if (distance > 0 && distance > maxDistance)
              {
                maxDistance = distance;
                bestHotspot = key;
              }
            }
          }
          break;
        }
      }
    }

    // On a miss, ActiveUIHotspot is left unchanged and the default is returned.
    if (bestHotspot.HasValue)
    {
      ActiveUIHotspot = bestHotspot.Value.Value;
      Debug.Log("[MAUGamePadUI] Active: " + ActiveUIHotspot.name);
      MAUMessaging.Send(GameEvent.ActiveGamepadHotspotUI, new object[] {ActiveUIHotspot});
      return bestHotspot.Value.Key;
    }

    return defaultHotspot;
  }

  /// <summary>
  /// Hides every marker of every owner. The markers stay in the map and ActiveUIHotspot is left as
  /// it was.
  /// </summary>
  public void HideAll()
  {
    foreach (var key in uiHotspots)
    {
      foreach (var key2 in key.Value)
      {
        key2.Value.Show(false);
      }
    }
  }
}
