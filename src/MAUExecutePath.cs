/*
 * Walks the object carrying a MAUNonPlayer through the children of a path transform, in child
 * order, one awaited move after another. ExecutePath builds a MAUPath cursor over those children,
 * can teleport onto the first point, and starts PathCoroutine. For each point, PathCoroutine waits
 * for MoveTo_Coroutine, fires the point's MAUExecutePathPoint OnArrive, then advances the cursor.
 * At the end it invokes onPathCompleted with null data. currentCoroutine marks a walk in progress,
 * so a new ExecutePath stops the old walk and the current move first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class MAUExecutePath : MonoBehaviour
{
  /// <summary>
  /// Cursor over a path's children, captured when it is built; currentPoint starts at 0 and equals
  /// PathLength once finished, when CurrentPoint returns null.
  /// </summary>
  private class MAUPath
  {
    private Transform[] points;

    private int currentPoint;

    public int PathLength
    {
      get
      {
        return points.Length;
      }
    }

    public Transform CurrentPoint
    {
      get
      {
        if (currentPoint < PathLength)
        {
          return points[currentPoint];
        }

        return null;
      }
    }

    public bool IsFinished
    {
      get
      {
        return currentPoint >= PathLength;
      }
    }

    public MAUPath(Transform path)
    {
      points = new Transform[path.childCount];
      for (int i = 0; i < path.childCount; i++)
      {
        points[i] = path.GetChild(i).transform;
      }
    }

    /// <summary>
    /// Advances at most to PathLength and returns the new point, or null past the last: for three
    /// children, successive calls return points 1, 2, then null.
    /// </summary>
    public Transform NextPoint()
    {
      if (points.Length == 0)
      {
        return null;
      }
      if (!IsFinished)
      {
        currentPoint++;
      }
      return CurrentPoint;
    }
  }

  public EventTrigger.TriggerEvent onPathCompleted;

  private MAUNonPlayer nonPlayer;

  private NavMeshAgent nonPlayerAgent;

  private MAUPath currentPath;

  private Coroutine currentCoroutine;

  private void Awake()
  {
    nonPlayer = GetComponent<MAUNonPlayer>();
    nonPlayerAgent = GetComponent<NavMeshAgent>();
    // Without a CALVETIANonPlayer the component disables itself, and ExecutePath checks again.
    if (nonPlayer == null)
    {
      base.enabled = false;
    }
  }

  private void OnDestroy()
  {
    if (currentCoroutine != null)
    {
      StopCoroutine("PathCoroutine");
      currentCoroutine = null;
    }
  }

  public void ExecutePath(Transform path, bool forceFirstPoint = false)
  {
    if (nonPlayer == null)
    {
      base.enabled = false;
      return;
    }

    // A path still being walked is dropped with its current move, so only the new one advances.
    if (currentCoroutine != null)
    {
      StopAllCoroutines();
      nonPlayer.Stop();
    }

    currentPath = new MAUPath(path);
    if (forceFirstPoint)
    {
      // With the agent and the MAUNonPlayer both off, the transform is set directly to the first
      // point's position and rotation, and both are turned back on there.
      nonPlayer.enabled = false;
      nonPlayerAgent.enabled = false;
      nonPlayerAgent.transform.position = currentPath.CurrentPoint.position;
      nonPlayerAgent.transform.rotation = currentPath.CurrentPoint.rotation;
      nonPlayerAgent.enabled = true;
      nonPlayer.enabled = true;
      ExecuteCurrentPointOnArrive();
      // The walk starts from the next point, so the first one's arrival fires once.
      currentPath.NextPoint();
    }

    currentCoroutine = StartCoroutine(PathCoroutine());
  }

  private IEnumerator PathCoroutine()
  {
    if (currentPath == null)
    {
      yield break;
    }

    while (!currentPath.IsFinished)
    {
      // Each point waits for the nested move coroutine to end before its arrival event fires and
      // the cursor advances.
      yield return StartCoroutine(nonPlayer.MoveTo_Coroutine(currentPath.CurrentPoint.position));
      ExecuteCurrentPointOnArrive();
      currentPath.NextPoint();
    }

    // Reached only after the last point's arrival; the event gets null data.
    if (onPathCompleted != null)
    {
      onPathCompleted.Invoke(null);
    }

    currentCoroutine = null;
  }

  private void ExecuteCurrentPointOnArrive()
  {
    if (currentPath == null || currentPath.CurrentPoint == null)
    {
      return;
    }

    MAUExecutePathPoint component = currentPath.CurrentPoint.GetComponent<MAUExecutePathPoint>();
    if (component != null)
    {
      component.OnArrive();
    }
  }
}
