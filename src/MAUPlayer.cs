/*
 * Moves a player character over a NavMesh, turns it, fades it for teleports and keeps its animator
 * state across scene loads. MoveTo sets an agent destination and puts the character in a waiting
 * state. Update then runs one step of the ControlPlayerState state machine each frame: wait for
 * the path, walk or fade out and warp, then arrive. After that it turns the body along the
 * velocity. Arrival runs OnArriveCorroutine, which turns the character toward the hotspot,
 * launches it and fires the one-shot arrival callback. LateUpdate bends the head bone toward a
 * look target and writes every animator parameter into an incident record, which FirstRun reads
 * back on the first frame after a scene loads.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using System.Collections.Generic;


public class MAUPlayer : MonoBehaviour {
  /// <summary>
  /// Signature of the arrival and finish-looking callbacks; each one is stored in a field and
  /// cleared when it fires.
  /// </summary>
  public delegate void OnPlayerArrive();
  /// <summary>
  /// Entries have the form "name|value". FirstRun applies only entries whose value is TRUE or
  /// FALSE, in any case. These are replaced by the saved incident settings when an incident record
  /// already exists.
  /// </summary>
  public string[] m_InitialAnimatorSettings;
  /// <summary>
  /// While set, Update runs FirstRun instead of the movement step and LateUpdate does nothing, so
  /// the restored animator state is applied before any head override or save.
  /// </summary>
  private bool bFirstRun = true;
  public float m_MaxAngleHeadLookAt = 90.0f;
  public Transform m_HeadBone;
  public float m_HeadRotationSpeed = 4.0f;
  public bool m_OverrideNavmeshAgentRotation = true;
  public float m_RotationSpeed = 5.0f;
  public bool m_IsStatic = false;
  /// <summary>
  /// The head bone rotation written by the previous LateUpdate, and the start point of every head
  /// lerp. This smooths the head over several frames instead of snapping it to the animated pose.
  /// </summary>
  private Quaternion m_LastHeadRotation = Quaternion.identity;
  private bool bFirstRunAnimationStarted = false;
  private Animator m_Animator;
  private UnityEngine.AI.NavMeshAgent m_NavMeshAgent;
  private bool m_bMovementLocked = false;
  /// <summary>
  /// The hotspot being walked to or faced. Stop clears it, as do a launch, the end of a turn that
  /// has a callback, and MoveTo unless it is asked to keep it.
  /// </summary>
  private MAUHotspot m_GoToHotspot;
  private MAUHotspot m_DelayedHotspot;
  /// <summary>
  /// Set by TeleportTo just after MoveTo. MustTeleport reads it in WaitingForPath2, and it is
  /// cleared there once a path longer than stopDistance is accepted.
  /// </summary>
  private bool forceTeleport = false;
  private bool teleportLocked = false;
  /// <summary>
  /// Set for one second by LockMovementSomeTime after each hotspot request, which blocks
  /// GamePadMoveTo during that time.
  /// </summary>
  private bool gamepadMovementLocked = false;
  private Transform m_LookAt;
  private MAUIncidentAnimation m_IncidentAnimation;
  private MAUNavMeshNoStopArea m_NavMeshNoStopArea;
  private OnPlayerArrive onPlayerArrive;
  private OnPlayerArrive onPlayerFinishLookingAt;
  /// <summary>
  /// Walking counts as arrived once the remaining distance is at or below this value. It is also
  /// copied into the agent's stoppingDistance.
  /// </summary>
  public float stopDistance = 0.1f;
  public float timeBeforeOpenHotspotAfterWalk = 0.3f;
  public PlayerState playerState = PlayerState.Idle;
  /// <summary>
  /// Yaw-only target rotation used by both turning states. It is filled by OnArriveCorroutine or by
  /// LookAtHotspot.
  /// </summary>
  private Quaternion lookAtAfterWalk;
  private float currentPathLength;
  /// <summary>
  /// Scales the agent speed, the Speed parameter and the animator speed. It goes back to 1 when
  /// input is locked or the stick is released.
  /// </summary>
  private float gamepadSpeedMultiplier = 1f;
  /// <summary>
  /// Base speed, copied from the agent in Start. Update rewrites agent.speed from this value every
  /// frame, so setting agent.speed directly does not last.
  /// </summary>
  private float m_movementSpeed;
  /// <summary>
  /// Seconds of walking needed before a teleport is allowed. Example: a 12-unit path at speed 3
  /// takes 4 s, which is more than 2, so a teleport may happen.
  /// </summary>
  public float minTimeToTeleport = 2.0f;
  public float teleportFadeOutTime = 0.7f;
  public MAUEasingType teleportFadeOutEase = MAUEasingType.CubicEaseIn;
  public float teleportFadeInTime = 0.7f;
  public MAUEasingType teleportFadeInEase = MAUEasingType.CubicEaseIn;
  private Vector3 currentTargetPosition;
  private Vector3[] currentPathCorners;
  /// <summary>
  /// The fade tween that is running; null when no fade is active.
  /// </summary>
  private MAUAnimatedFloat aniAlpha = null;
  /// <summary>
  /// Result of the last MustTeleport call. It lets a double-click during Walking start a fade-out.
  /// </summary>
  private bool allowTeleportInCurrentPath = false;
  /// <summary>
  /// A double-click seen before the walk starts. MustTeleport uses it up, and arrival resets it.
  /// </summary>
  private bool doubleClick = false;
  private bool clockWiseRotation;
  /// <summary>
  /// These three fields together tilt the character for one frame. Update saves the upright
  /// rotation in lastPlayerRotation and applies the tilt toward nextNormal. The next Update puts
  /// the saved rotation back before it does anything else.
  /// </summary>
  private bool overrideNextNormal;
  private Vector3 nextNormal;
  private Quaternion? lastPlayerRotation;
  private bool lastPlayerRotationSaved = false;
  /// <summary>
  /// Position at the start of the last Update. GamePadMoveTo compares against it to tell whether
  /// the character really moved.
  /// </summary>
  private Vector3 lastPlayerPosition = Vector3.zero;
  private bool m_LockXZRotation = true;

  // if isStatic is active this character won't interact with scene
  public bool IsStatic { get { return m_IsStatic; } set { m_IsStatic = value; } }

  // Others objects access
  public Animator animator
  {
    // Fetches the Animator on first use and keeps it. Unity's null check on a destroyed component
    // causes a new fetch.
    get
    {
      if (m_Animator == null)
      {
        m_Animator = GetComponent<Animator>();
      }

      return m_Animator;
    }
  }
  public UnityEngine.AI.NavMeshAgent agent
  {
    get
    {
      if (m_NavMeshAgent == null)
      {
        m_NavMeshAgent = GetComponent<UnityEngine.AI.NavMeshAgent>();
      }

      return m_NavMeshAgent;
    }
  }
  public bool IsMovementLocked { get { return m_bMovementLocked; } set { m_bMovementLocked = value; } }
  public MAUHotspot HotspotTarget { get { return m_GoToHotspot; } }
  public MAUHotspot DelayedHotspot { get { return m_DelayedHotspot; } }

  public bool IsTeleportLocked { get { return teleportLocked; } }

  public float MovementSpeed { get { return m_movementSpeed; } set { m_movementSpeed = value; } }

  public bool LockXZRotation { get { return m_LockXZRotation; } set { m_LockXZRotation = value; } }

  private bool OverridingNormal { get { return overrideNextNormal && !(playerState == PlayerState.LookingAt); } }

  void Awake()
  {
    // Caches the materials in Awake so the fades in ControlPlayerState have materials to read from
    // the first frame on.
    CacheAllMaterials();
  }
  // Use this for initialization
  void Start()
  {
    // Takes the agent's speed as the base speed that Update scales each frame.
    if (agent != null) { MovementSpeed = agent.speed;}
    if (m_HeadBone != null)
    {
      m_LastHeadRotation = m_HeadBone.localRotation;
    }

    m_NavMeshNoStopArea = GetComponent<MAUNavMeshNoStopArea>();

    if (m_OverrideNavmeshAgentRotation)
    {
      // Turning off agent rotation lets the Lerp in Update be the only thing that sets the
      // character's facing.
      agent.updateRotation = false;
    }

    // Listens for double-clicks that can trigger a teleport; the listener is removed again in
    // OnDestroy.
    MAUMessaging.AddListener(GameEvent.DoubleClick, OnDoubleClick);

    if (animator != null)
    {
      animator.SetBool("SpinningR", false);
      animator.SetBool("SpinningL", false);
    }
  }

  void OnDestroy()
  {
    MAUMessaging.RemoveListener(GameEvent.DoubleClick, OnDoubleClick);
  }

  void Update()
  {
    if (bFirstRun)
    {
      FirstRun();
      bFirstRun = false;
    }
    else
    {
      if (this.agent != null)
      {
        // Recorded before this frame's movement, so GamePadMoveTo sees how far the character moved
        // over the last frame.
        lastPlayerPosition = transform.position;

        // Undoes the one-frame tilt from the last Update so that the rotation steps below start
        // from the upright rotation.
        if (lastPlayerRotation != null)
        {
          transform.localRotation = (Quaternion)lastPlayerRotation;
          lastPlayerRotation = null;
        }

        // Locked input clears any gamepad speed boost so it does not carry over.
        if (MAUWorld.Instance.LockInput || !MAUWorld.Instance.InputSemaphoreIsGreen)
        {
          gamepadSpeedMultiplier = 1f;
        }

        agent.speed = MovementSpeed * gamepadSpeedMultiplier;
        animator.SetFloat("Speed", (agent.velocity.magnitude * gamepadSpeedMultiplier));
        animator.speed = gamepadSpeedMultiplier;
        // Without a gamepad, the animation speed follows the real speed of the agent. Example:
        // agent.speed 3 and velocity 1.5 give an animator speed of 0.5, so the steps slow down
        // with the body at corners.
        if (!MAUGamePad.Instance.GamepadEnabled)
        {
          if (agent.hasPath && playerState == PlayerState.Walking)
          {
            animator.speed = agent.velocity.magnitude / agent.speed;
          }
          else
          {
            animator.speed = 1;
          }
        }

        ControlPlayerState();

        if (agent.hasPath)
        {
          if (agent.velocity.normalized != Vector3.zero)
          {
            if (m_NavMeshAgent.velocity.normalized != Vector3.zero)
            {
              // Turns only when sqrMagnitude is above 0.02, a speed of about 0.14, so near-zero
              // velocities while stopping do not swing the facing.
              if (m_NavMeshAgent.velocity.sqrMagnitude > 0.02f)
              {
                // Projecting onto the ground plane keeps the body upright on slopes; the other
                // branch lets it pitch along the velocity.
                if (m_LockXZRotation)
                {
                  transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.LookRotation(Vector3.ProjectOnPlane(m_NavMeshAgent.velocity.normalized, Vector3.up)), m_RotationSpeed * Time.deltaTime);
                }
                else
                {
                  transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.LookRotation(agent.velocity.normalized), m_RotationSpeed * Time.deltaTime);
                }
              }
            }
          }
          else if (LockXZRotation)
          {
            // Keeps only the yaw and removes any pitch or roll.
            Vector3 rot = new Vector3(0, transform.localRotation.eulerAngles.y, 0);
            transform.localRotation = Quaternion.Euler(rot);
          }
        }
        else if (LockXZRotation)
        {
          Vector3 rot = new Vector3(0, transform.localRotation.eulerAngles.y, 0);
          transform.localRotation = Quaternion.Euler(rot);
        }

        // Applied after every other rotation step and saved for undoing next frame. A caller must
        // therefore call OverrideNextNormal every frame to keep the tilt.
        if (overrideNextNormal)
        {
          lastPlayerRotation = transform.localRotation;
          overrideNextNormal = false;

          Quaternion toNormalQuaternion = Quaternion.FromToRotation(Vector3.up, nextNormal);
          transform.localRotation = toNormalQuaternion * transform.localRotation;
        }
      }

      // Stops walking while the inventory is showing or no inventory manager exists. This is
      // skipped only when the aspect ratio is 4:3 and the special 4:3 behaviour is enabled.
      if (MAUInventoryManager.Instance == null || (MAUInventoryManager.Instance != null && MAUInventoryManager.Instance.IsShowing))
      {
        if (MAUResolutionManager.aspectRatio != AspectRatio._4_3 || !MAUConstants.SPECIAL_BEHAVIOUR_4_3)
        {
          Stop();
        }
      }
    }
  }

  /// <summary>
  /// Turns each rotation's forward vector into a compass yaw with Atan2(x, z), where +Z is 0 and +X
  /// is 90. DeltaAngle then gives the signed shortest difference. Example: from yaw 350 to yaw 20
  /// gives +30, so the result is true.
  /// </summary>
  bool IsRotationClockWise(Quaternion A, Quaternion B)
  {
    Vector3 vectorA = A * Vector3.forward;
    Vector3 vectorB = B * Vector3.forward;
    float angleA = Mathf.Atan2(vectorA.x, vectorA.z) * Mathf.Rad2Deg;
    float angleB = Mathf.Atan2(vectorB.x, vectorB.z) * Mathf.Rad2Deg;
    // Only the sign of the result is used to pick the turn animation.
    float angleC = Mathf.DeltaAngle(angleA, angleB);
    return angleC > 0;
  }

  /// <summary>
  /// Advances the movement state by one step per frame. The walking and fade states also update the
  /// material alpha here.
  /// </summary>
  void ControlPlayerState()
  {
    switch (playerState)
    {
      case PlayerState.Idle:
      {

      }
      break;
      case PlayerState.WaitingForPath1:
      {
        // One frame goes by here, so the path state is first read in WaitingForPath2, a frame
        // after SetDestination.
        playerState = PlayerState.WaitingForPath2;
      }
      break;
      case PlayerState.WaitingForPath2:
      {
        // Nothing happens until the path is computed. An empty path, for an unreachable target, or
        // one already within stopDistance counts as arrival straight away.
        if (agent.pathPending == false)
        {
          if (agent.hasPath == true)
          {
            if (agent.remainingDistance > stopDistance)
            {
              agent.stoppingDistance = stopDistance;

              if (MustTeleport())
              {
                // The fade-out starts from the current alpha of the first cached material, so a
                // fade that was cut off goes on without a jump.
                aniAlpha = new MAUAnimatedFloat(materialsCache[0].color.a, 0.0f, teleportFadeOutTime, teleportFadeOutEase);
                playerState = PlayerState.TeleportFadeOut;
              }
              else
              {
                SetAlphaValue(1.0f);
                playerState = PlayerState.Walking;

                animator.SetBool("SpinningR", false);
                animator.SetBool("SpinningL", false);
              }
              forceTeleport = false;
            }
            else
            {
              OnArrive();
            }
          }
          else
          {
            OnArrive();
          }
        }
      }
      break;
      case PlayerState.Walking:
      {
        // If a fade-in was cut off, it carries on here; otherwise (no fade, or a fade-out) a fade
        // back to full alpha is created, and the alpha is stepped here.
        if (materialsCache[0].color.a < 1.0f)
        {
          if (aniAlpha == null || aniAlpha.IsDone || aniAlpha.EndValue < 1.0f)
          {
            aniAlpha = new MAUAnimatedFloat(materialsCache[0].color.a, 1.0f, teleportFadeOutTime, teleportFadeOutEase);
          }
          SetAlphaValue(aniAlpha.Value);
        }

        // A non-exit hotspot waits timeBeforeOpenHotspotAfterWalk before it opens; an exit or a
        // plain move arrives with no delay.
        if (agent.remainingDistance <= stopDistance)
        {
          if (m_GoToHotspot != null && !m_GoToHotspot.IsExit)
          {
            OnArrive(timeBeforeOpenHotspotAfterWalk);
          }
          else
          {
            OnArrive();
          }
        }
      }
      break;
      case PlayerState.LookingAtAfterWalking:
      {
        // Lerp with a factor of m_RotationSpeed times deltaTime closes a fixed share of the
        // remaining angle each frame. For example, 5 × 0.016 closes 8% per frame, so the loop ends
        // once the angle is under 1 degree.
        this.transform.rotation = Quaternion.Lerp(this.transform.rotation, lookAtAfterWalk, m_RotationSpeed * Time.deltaTime);

        if (Quaternion.Angle(this.transform.rotation, lookAtAfterWalk) < 1.0f)
        {
          if (onPlayerFinishLookingAt != null)
          {
            // The hotspot is cleared before the callback runs, but only when a callback was
            // registered.
            m_GoToHotspot = null;
            onPlayerFinishLookingAt();
            onPlayerFinishLookingAt = null;
          }

          playerState = PlayerState.Idle;
        }
      }
      break;
      case PlayerState.LookingAt:
      {
        // Starts the turn animation only if neither of the two turn states is already playing on
        // layer 0.
        if (!m_Animator.GetCurrentAnimatorStateInfo(0).IsName("Giro Derecha"))
        {
          if (!m_Animator.GetCurrentAnimatorStateInfo(0).IsName("Giro Izquierda"))
          {
            if (clockWiseRotation)
            {
              m_Animator.SetBool("SpinningR", true);
            }
            else
            {
              m_Animator.SetBool("SpinningL", true);
            }
          }
        }

        // Same exponential turn as LookingAtAfterWalking; the turn flags are cleared when it ends.
        this.transform.rotation = Quaternion.Lerp(this.transform.rotation, lookAtAfterWalk, m_RotationSpeed * Time.deltaTime);

        if (Quaternion.Angle(this.transform.rotation, lookAtAfterWalk) < 1.0f)
        {
          if (onPlayerFinishLookingAt != null)
          {
            m_GoToHotspot = null;
            onPlayerFinishLookingAt();
            onPlayerFinishLookingAt = null;
          }

          playerState = PlayerState.Idle;
          animator.SetBool("SpinningR", false);
          animator.SetBool("SpinningL", false);
        }
      }
      break;
      case PlayerState.TeleportFadeOut:
      {
        if (aniAlpha != null)
        {
          if (!aniAlpha.IsDone)
          {
            SetAlphaValue(aniAlpha.Value);
          }
          else
          {
            // With no hotspot or a non-exit hotspot, the character fades back in. An exit hotspot
            // goes straight to Walking with every skinned renderer hidden; ForceFadeIn turns them
            // back on.
            if (m_GoToHotspot == null || (m_GoToHotspot != null && !m_GoToHotspot.IsExit))
            {
              aniAlpha = new MAUAnimatedFloat(0.0f, 1.0f, teleportFadeInTime, teleportFadeInEase);
              playerState = PlayerState.TeleportFadeIn;
            }
            else
            {
              playerState = PlayerState.Walking;
              aniAlpha = null;
              animator.SetBool("SpinningR", false);
              animator.SetBool("SpinningL", false);
              SkinnedMeshRenderer[] SMR = GetComponentsInChildren<SkinnedMeshRenderer>();

              if (SMR != null)
              {
                for (int i = 0; i < SMR.Length; i++)
                {
                  if (SMR[i] != null)
                  {
                    SMR[i].enabled = false;
                  }
                }
              }
            }

            // Lands where about teleportFadeInTime of walking is left. Example: path length 20,
            // speed 4 and fade 0.7 give 17.2 units along the path, with 2.8 left. FindPointAt is
            // called before ResetPath, so its fallback to pathEndPosition still sees the old path.
            Vector3 teleportPosition = FindPointAt(currentPathLength - agent.speed * teleportFadeInTime);
            agent.ResetPath();
            this.transform.position = teleportPosition;
            // The path is reset and the agent warped before SetDestination, so the new path starts
            // from the landing point.
            agent.Warp(teleportPosition);
            agent.SetDestination(currentTargetPosition);
            // Faces the target in a straight line at once. The direction keeps its height part,
            // and Update flattens it later when LockXZRotation is set.
            this.transform.rotation = Quaternion.LookRotation((currentTargetPosition - this.transform.position).normalized);
          }
        }
      }
      break;
      case PlayerState.TeleportFadeIn:
      {
        if (aniAlpha != null)
        {
          if (!aniAlpha.IsDone)
          {
            SetAlphaValue(aniAlpha.Value);
          }
          else
          {
            aniAlpha = null;
            this.playerState = PlayerState.Walking;
            animator.SetBool("SpinningR", false);
            animator.SetBool("SpinningL", false);
          }
        }
      }
      break;
    }
  }

  /// <summary>
  /// Makes the character fully opaque and turns back on every skinned renderer, including those the
  /// exit teleport hid.
  /// </summary>
  public void ForceFadeIn()
  {
    SetAlphaValue(1.0f);

    SkinnedMeshRenderer[] SMR = GetComponentsInChildren<SkinnedMeshRenderer>();

    if (SMR != null)
    {
      for (int i = 0; i < SMR.Length; i++)
      {
        if (SMR[i] != null)
        {
          SMR[i].enabled = true;
        }
      }
    }
  }

  /*
     * Utilizado para determinar el recorrido que hará el player y poder predecir su tiempo total. (Para determinar si se hará o no una teletransportacion)
     * La funcion pathlenght no es confiable por que da la distancia directa entre los puntos de la ruta y no toma en cuenta los obstáculos.
     * Esta funcion usa las coordenadas exactas de la ruta y va sumando desde el inicio al final. Toma en cuenta las 2 alturas
     * */
  private float PathLength(UnityEngine.AI.NavMeshPath path)
  {
    // Fewer than two corners means there is no segment, so the length is 0.
    if (path.corners.Length < 2)
      return 0;

    Vector3 previousCorner = path.corners[0];

    float lengthSoFar = 0.0F;
    for (int i = 1; i < path.corners.Length; i++)
    {
      Vector3 currentCorner = path.corners[i];
      lengthSoFar += Vector3.Distance(previousCorner, currentCorner);
      previousCorner = currentCorner;
    }

    return lengthSoFar;
  }

  /// <summary>
  /// Walks the corners saved by MustTeleport, adding up segment lengths, and interpolates inside
  /// the segment where the distance falls in (start, end]. Example: corners (0,0,0), (4,0,0),
  /// (4,0,6) at distance 7 use the second segment (4 to 10) at 3/6, which gives (4,0,3). A distance
  /// of 0 or less, or past the end, returns the end of the agent's path.
  /// </summary>
  private Vector3 FindPointAt(float pointAtDistance)
  {
    if (currentPathCorners != null)
    {
      if (currentPathCorners.Length < 2)
      {
        return agent.pathEndPosition;
      }

      Vector3 previousCorner = currentPathCorners[0];

      float startDistance = 0;
      float endDistance = 0;

      for (int i = 1; i < currentPathCorners.Length; i++)
      {
        Vector3 currentCorner = currentPathCorners[i];

        startDistance = endDistance;
        endDistance += Vector3.Distance(previousCorner, currentCorner);


        if (pointAtDistance > startDistance && pointAtDistance <= endDistance)
        {
          float segmentDistance = endDistance - startDistance;
          float relDist = pointAtDistance - startDistance;
          return Vector3.Lerp(previousCorner, currentCorner, relDist / segmentDistance);
        }

        previousCorner = currentCorner;
      }
    }

    return agent.pathEndPosition;
  }

  /// <summary>
  /// StartCoroutine needs an active object. On an inactive one none of the arrival handling runs,
  /// including the callback.
  /// </summary>
  private void OnArrive(float delayLaunchHotspot = 0.0f)
  {
    if (gameObject.activeSelf)
    {
      StartCoroutine(OnArriveCorroutine(delayLaunchHotspot));
    }
  }

  /// <summary>
  /// Because coroutines run until their first yield, the state is Idle and the path reset before
  /// OnArrive returns.
  /// </summary>
  private IEnumerator OnArriveCorroutine(float delayLaunchHotspot = 0.0f)
  {
    playerState = PlayerState.Idle;

    if (agent != null && agent.isActiveAndEnabled)
    {
      agent.ResetPath();
    }

    if (m_GoToHotspot != null)
    {
      Debug.Log("[MAUPlayer] Arrive to hotspot: " + m_GoToHotspot.FullName);
      playerState = PlayerState.LookingAtAfterWalking;

      Vector3 playerPositionHS = m_GoToHotspot.PlayerPosition;
      playerPositionHS.y = transform.position.y;

      // Within 1 unit, measured flat, of the hotspot's stand position, the character takes the
      // hotspot's set yaw. Farther away it faces the hotspot object itself.
      if (Vector3.Distance(playerPositionHS, transform.position) < 1.0f)
      {
        lookAtAfterWalk = Quaternion.Euler(0.0f, m_GoToHotspot.PlayerRotation.eulerAngles.y, 0.0f);
      }
      else
      {
        Vector3 targetPosition = m_GoToHotspot.transform.position;
        targetPosition.y = transform.position.y;

        Vector3 orientation = Quaternion.LookRotation((targetPosition - transform.position).normalized).eulerAngles;
        lookAtAfterWalk = Quaternion.Euler(0.0f, orientation.y, 0.0f);
      }

      // Control old delay time
      yield return new WaitForSeconds(delayLaunchHotspot);

      // Checked again after the wait, because Stop, MoveTo or a finished turn can clear the
      // hotspot in the meantime.
      if (m_GoToHotspot != null)
      {
        LaunchHotspot(m_GoToHotspot);
        m_GoToHotspot = null;
      }
    }

    // The arrival callback is cleared before it runs, so each MoveTo callback fires at most once.
    if (onPlayerArrive != null)
    {
      OnPlayerArrive arriveCallback = onPlayerArrive;
      onPlayerArrive = null;
      arriveCallback();
    }

    // Clears a double-click that no path used up, so it cannot teleport a later walk.
    doubleClick = false;
  }

  /// <summary>
  /// The incident key is the scene name, "_" and the object name. With no saved record, a new one
  /// takes a snapshot of the current animator. With a saved record, its state is cross-faded in at
  /// once and its settings become the initial settings. Both cases then apply the bool entries.
  /// </summary>
  private void FirstRun()
  {
    // First time the player is loaded
    if (MAUWorld.Instance.HasIncident(SceneManager.GetActiveScene().name + "_" + this.gameObject.name))
    {
      m_IncidentAnimation = MAUWorld.Instance.GetIncident(SceneManager.GetActiveScene().name + "_" + this.gameObject.name) as MAUIncidentAnimation;
    }

    if (m_IncidentAnimation == null)
    {
      m_IncidentAnimation = new MAUIncidentAnimation(SceneManager.GetActiveScene().name + "_" + this.gameObject.name, new List<string>());
      m_IncidentAnimation.AnimationStateHash = animator.GetCurrentAnimatorStateInfo(0).fullPathHash;
      m_IncidentAnimation.AnimationSettings = new string[animator.parameters.Length];
      SaveAnimatorSettings();
    }
    else
    {
      if (m_IncidentAnimation.AnimationSettings.Length != animator.parameters.Length)
      {
        // A changed parameter count replaces the saved entries with an empty array, so nothing is
        // restored from it.
        m_IncidentAnimation.AnimationSettings = new string[animator.parameters.Length];
      }

      if (!bFirstRunAnimationStarted)
      {
        m_InitialAnimatorSettings = m_IncidentAnimation.AnimationSettings;
        if (animator.HasState(0, m_IncidentAnimation.AnimationStateHash))
        {
          animator.CrossFade(m_IncidentAnimation.AnimationStateHash, 0.0f);
        }
        bFirstRunAnimationStarted = true;
      }
    }

    for (int i = 0; i < m_InitialAnimatorSettings.Length; i++)
    {
      if (string.IsNullOrEmpty(m_InitialAnimatorSettings[i]))
      {
        continue;
      }

      // Only entries with exactly two parts and a bool value are applied. Saved float and int
      // entries, and trigger entries such as "name|" with an empty value, are skipped.
      string[] animatorSettings = m_InitialAnimatorSettings[i].Split('|');

      if (animatorSettings.Length == 2)
      {
        if (animatorSettings[1].ToUpper() == "TRUE" || animatorSettings[1].ToUpper() == "FALSE")
        {
          animator.SetBool(animatorSettings[0], bool.Parse(animatorSettings[1]));
        }
      }

    }
  }

  /// <summary>
  /// Renderer.materials returns per-renderer instances, so alpha changes here touch only this
  /// character.
  /// </summary>
  private List<Material> materialsCache = new List<Material>();

  /// <summary>
  /// Writes alpha into each cached material's _Color and skips materials that already hold the
  /// value.
  /// </summary>
  private void SetAlphaValue(float _fValue)
  {
    for (int i = 0; i < materialsCache.Count; i++)
    {
      Color tempColor = materialsCache[i].GetColor("_Color");
      if (tempColor.a != _fValue)
      {
        tempColor.a = _fValue;
        materialsCache[i].SetColor("_Color", tempColor);
      }
    }
  }

  /// <summary>
  /// Checks only direct children of this transform, while ForceFadeIn and the exit teleport use
  /// GetComponentsInChildren, which also searches deeper.
  /// </summary>
  public void CacheAllMaterials()
  {
    for (int i = 0; i < transform.childCount; i++)
    {
      if (transform.GetChild(i).gameObject.GetComponent<SkinnedMeshRenderer>())
      {
        SkinnedMeshRenderer SMR = transform.GetChild(i).gameObject.GetComponent<SkinnedMeshRenderer>();
        for (int j = 0; j < SMR.materials.Length; j++)
        {
          materialsCache.Add(SMR.materials[j]);
        }
      }
    }
  }

  /// <summary>
  /// Runs after the animation has posed the bones for this frame, so the head rotation set here
  /// sits on top of the animated pose.
  /// </summary>
  void LateUpdate()
  {
    if (bFirstRun)
    {
      return;
    }

    if (m_HeadBone != null)
    {
      bool bCalculateLookAt = false;
      Quaternion originalBoneRotation = m_HeadBone.localRotation;

      if (m_LookAt != null)
      {
        Vector3 targetPosition = m_LookAt.position;
        // The target is flattened to the character's height, so the limit angle measures only the
        // horizontal angle away from forward.
        targetPosition.y = transform.position.y;

        float fAngle = Vector3.Angle(targetPosition - transform.position, transform.forward);

        // If target we look at is behind us. Move head to original orientation
        if (fAngle < m_MaxAngleHeadLookAt)
        {
          m_HeadBone.localRotation = m_LastHeadRotation;
          // The bone starts from last frame's rotation and is aimed at the real, unflattened
          // target position with right as its up hint. It is then turned 90 degrees about its own
          // up axis.
          m_HeadBone.LookAt(m_LookAt.position, Vector3.right);

          // This refers to the head bone itself, so Rotate changes the bone directly.
          Transform bakedAnimationTransform = m_HeadBone.transform;
          bakedAnimationTransform.Rotate(m_HeadBone.up, 90.0f);

          Quaternion rotation = Quaternion.Lerp(m_LastHeadRotation, bakedAnimationTransform.localRotation, m_HeadRotationSpeed * Time.deltaTime);
          // Only the eased x angle follows the target; y and z come from this frame's animated
          // pose.
          m_HeadBone.localRotation = Quaternion.Euler(rotation.eulerAngles.x, originalBoneRotation.eulerAngles.y, originalBoneRotation.eulerAngles.z);
          m_LastHeadRotation = m_HeadBone.localRotation;
        }
        else
        {
          bCalculateLookAt = true;
        }
      }
      else
      {
        bCalculateLookAt = true;
      }

      // Calculate next head orientation
      if (bCalculateLookAt)
      {
        // Interpolate from head orientation by animation to new one
        Transform bakedAnimationTransform = m_HeadBone.transform;
        // Here the bone still holds this frame's animated pose, so the head eases from last
        // frame's rotation back toward the animation.
        m_HeadBone.localRotation = Quaternion.Lerp(m_LastHeadRotation, bakedAnimationTransform.localRotation, m_HeadRotationSpeed * Time.deltaTime);
        m_LastHeadRotation = m_HeadBone.localRotation;
      }
    }

    // Runs every frame, so the incident record always holds the newest animator state for FirstRun
    // to restore.
    SaveAnimatorSettings();
  }

  /// <summary>
  /// Stores the current state hash and each parameter as "name|value". Example: a true bool gives
  /// "Sitting|True", which FirstRun's upper-case check accepts, and a float 0.5 gives "Speed|0.5".
  /// </summary>
  private void SaveAnimatorSettings()
  {
    if (animator == null || m_IncidentAnimation == null) { return; }

    m_IncidentAnimation.AnimationStateHash = animator.GetCurrentAnimatorStateInfo(0).fullPathHash;

    // Save animator bool parameters
    int i = 0;
    if (m_IncidentAnimation.AnimationSettings.Length != animator.parameters.Length)
    {
      m_IncidentAnimation.AnimationSettings = new string[animator.parameters.Length];
    }

    // Index i follows the parameter order, which must match the array length resized above; trigger
    // parameters are saved as just "name|".
    foreach (UnityEngine.AnimatorControllerParameter paramter in animator.parameters)
    {
      string animatorSetting = paramter.name + "|";

      if (paramter.type == AnimatorControllerParameterType.Bool)
      {
        animatorSetting += animator.GetBool(paramter.name);
      }
      else if (paramter.type == AnimatorControllerParameterType.Float)
      {
        animatorSetting += animator.GetFloat(paramter.name);
      }
      else if (paramter.type == AnimatorControllerParameterType.Int)
      {
        animatorSetting += animator.GetInteger(paramter.name);
      }

      m_IncidentAnimation.AnimationSettings[i] = animatorSetting;

      i += 1;
    }
  }

  /// <summary>
  /// During the scene-entry animation the call does nothing, and the callback is neither stored nor
  /// fired. Otherwise the callback is stored, and a locked move (unless _bForce), a missing agent
  /// or a failed SetDestination arrives at once. _bForce warps straight to the target.
  /// </summary>
  public void MoveTo(Vector3 _vPos, bool _bKeepGoToHotspot = false, bool _bForce = false, bool _bForceHeight = false, OnPlayerArrive _onPlayerArrive = null)
  {
    if (MAUSceneEntryPoint.isExecutingAnim)
    {
      return;
    }

    onPlayerArrive = _onPlayerArrive;

    if ((!_bForce && IsMovementLocked) || agent == null || !agent.isActiveAndEnabled)
    {
      OnArrive();
      return;
    }

    agent.updatePosition = true;

    if (!_bKeepGoToHotspot)
    {
      m_GoToHotspot = null;

      MAUWorld.Instance.UIController.Cursor.HideExitArrow();
    }

    agent.ResetPath();

    // A target on the no-stop area is moved onto another area before the destination is set.
    RectifyTarget(ref _vPos);

    if (!_bForce)
    {
      // _bForceHeight replaces the target height with the character's current height.
      currentTargetPosition = new Vector3(_vPos.x, (_bForceHeight) ? this.transform.position.y : _vPos.y, _vPos.z);


      if (agent.SetDestination(currentTargetPosition))
      {
        playerState = PlayerState.WaitingForPath1;
      }
      else
      {
        OnArrive();
      }
    }
    else
    {
      transform.position = _vPos;
      agent.Warp(transform.position);
      OnArrive();
    }
  }

  /// <summary>
  /// Steers by setting a destination targetDistanceMultiplier units along the stick direction each
  /// call. Speed goes from 0.5 up to maxSpeedMultiplier with stick strength; Lerp clamps, so
  /// strength 0.5 with a max of 1.2 gives 0.85. The state becomes Walking only if the character
  /// moved more than 0.01, measured flat, since the last frame.
  /// </summary>
  public void GamePadMoveTo(Vector3 delta, float maxSpeedMultiplier = 1.2f, float targetDistanceMultiplier = 1f)
  {
    if (MAUSceneEntryPoint.isExecutingAnim)
      return;

    if (playerState == PlayerState.LookingAt)
    {
      return;
    }

    if (gamepadMovementLocked)
      return;

    if (agent != null)
    {
      if (agent.isOnNavMesh && !m_bMovementLocked && m_GoToHotspot == null)
      {
        Vector3 normalizedDirection = delta.normalized;

        if (!IsMovementLocked && normalizedDirection.magnitude > 0.01f)
        {
          if (DistanceToWithoutHeight(lastPlayerPosition) > 0.01f)
          {
            playerState = PlayerState.Walking;

            animator.SetBool("SpinningR", false);
            animator.SetBool("SpinningL", false);
          }
          else
          {
            playerState = PlayerState.Idle;
          }

          agent.SetDestination(transform.position + normalizedDirection * targetDistanceMultiplier);
          gamepadSpeedMultiplier = Mathf.Lerp(0.5f, maxSpeedMultiplier, delta.magnitude);
        }
        else
        {
          // When the stick is released, a moving character is stopped by making its current
          // position the destination.
          if (agent.velocity.magnitude > 0.01f)
          {
            agent.SetDestination(transform.position); // stop
            playerState = PlayerState.Idle;
          }
          gamepadSpeedMultiplier = 1f;
        }
      }
    }
  }

  /// <summary>
  /// Position and rotation are saved and put back around the controller swap so the character stays
  /// where it is.
  /// </summary>
  public void ChangeRuntimeAnimator(RuntimeAnimatorController newAnimator)
  {
    if (newAnimator != null && animator != null)
    {
      Vector3 position = transform.position;
      Quaternion rotation = transform.rotation;
      animator.runtimeAnimatorController = newAnimator;
      transform.position = position;
      transform.rotation = rotation;
    }
  }

  /// <summary>
  /// Turns the area index into a one-bit mask. A target within 1 unit of the no-stop area is moved
  /// to the nearest point within twice the agent height on any other area. If that second search
  /// fails, the target stays unchanged.
  /// </summary>
  private void RectifyTarget(ref Vector3 targetPosition)
  {
    UnityEngine.AI.NavMeshHit hitinfo;
    if (m_NavMeshNoStopArea != null)
    {
      int noWalkableArea = 1 << UnityEngine.AI.NavMesh.GetAreaFromName(m_NavMeshNoStopArea.m_NoStopAreaName);

      // Check if target is inside a nowalkable navmesh area
      if (UnityEngine.AI.NavMesh.SamplePosition(targetPosition, out hitinfo, 1.0f, noWalkableArea))
      {
        // Try to rectify position
        int walkableArea = ~noWalkableArea;
        if (UnityEngine.AI.NavMesh.SamplePosition(targetPosition, out hitinfo, agent.height * 2f, walkableArea))
        {
          targetPosition = hitinfo.position;
        }
      }
    }
  }

  public void TeleportTo(Vector3 _vPos, bool _bForce = false, bool _bForceHeight = false, OnPlayerArrive _onPlayerArrive = null)
  {
    MoveTo(_vPos, false, _bForce, _bForceHeight, _onPlayerArrive);
    // Setting the flag after MoveTo still works, because MustTeleport runs frames later in
    // WaitingForPath2. The path must still exceed minTimeToTeleport.
    forceTeleport = true;
  }

  public void TeleportTo(GameObject _goTarget, bool _bForce = false, bool _bForceHeight = false, OnPlayerArrive _onPlayerArrive = null)
  {
    // Copies the target's local rotation before moving to its position.
    transform.localRotation = _goTarget.transform.localRotation;
    TeleportTo(_goTarget.transform.position, _bForce, _bForceHeight, _onPlayerArrive);
  }

  /// <summary>
  /// Acts only while Walking; waiting and fading states go on.
  /// </summary>
  public void Stop()
  {
    if (playerState == PlayerState.Walking)
    {
      MAUWorld.Instance.UIController.Cursor.HideExitArrow();
      m_GoToHotspot = null;

      if (agent != null && agent.enabled && agent.isOnNavMesh)
        agent.ResetPath();

      playerState = PlayerState.Idle;
    }
  }

  public void LockMovement(bool _bLock)
  {
    m_bMovementLocked = _bLock;
  }

  public void LockTeleport(bool _bLock)
  {
    teleportLocked = _bLock;
  }

  /// <summary>
  /// Ignored while movement is locked. Otherwise it blocks the gamepad for a second, enters
  /// LookingAt and sets a yaw-only rotation toward the hotspot object. The sign of the turn picks
  /// the left or right animation.
  /// </summary>
  public void LookAtHotspot(MAUHotspot _hotspot, OnPlayerArrive _onPlayerFinishLookingAt = null)
  {
    Debug.Log("[MAUPlayer] LookAtHotspot: " + _hotspot.FullName);

    if (IsMovementLocked)
    {
      return;
    }

    StartCoroutine(LockMovementSomeTime(1.0f));

    onPlayerFinishLookingAt = _onPlayerFinishLookingAt;

    m_GoToHotspot = _hotspot;
    playerState = PlayerState.LookingAt;

    Vector3 playerPositionHS = m_GoToHotspot.PlayerPosition;
    playerPositionHS.y = transform.position.y;

    // Ask hotspot for the target and look at it
    Vector3 targetPosition = m_GoToHotspot.transform.position;
    targetPosition.y = transform.position.y;

    Vector3 orientation = Quaternion.LookRotation((targetPosition - transform.position).normalized).eulerAngles;
    lookAtAfterWalk = Quaternion.Euler(0.0f, orientation.y, 0.0f);
    clockWiseRotation = IsRotationClockWise(this.transform.rotation, lookAtAfterWalk);
  }

  /// <summary>
  /// A hotspot that needs no walk opens at once and its callback runs directly. Otherwise MoveTo
  /// keeps the hotspot so arrival can launch it, and a gamepad exit also locks input.
  /// </summary>
  public void GoToHotspot(MAUHotspot _hotspot, OnPlayerArrive _onPlayerArrive = null)
  {
    Debug.Log("[MAUPlayer] GoToHotspot: " + _hotspot.FullName);

    if (IsMovementLocked)
    {
      return;
    }

    StartCoroutine(LockMovementSomeTime(1.0f));

    if (!_hotspot.walkToThisHotspot)
    {
      LaunchHotspot(_hotspot);

      if (_onPlayerArrive != null)
      {
        _onPlayerArrive();
      }
    }
    else
    {
      onPlayerArrive = _onPlayerArrive;
      m_GoToHotspot = _hotspot;

      MoveTo(m_GoToHotspot.PlayerPosition, true, false, _hotspot.ForceHeightInPath, _onPlayerArrive);

      if (MAUGamePad.Instance.GamepadEnabled && m_GoToHotspot.IsExit)
      {
        MAUSL.LockInputAndHideCursor();
      }
    }

  }

  /// <summary>
  /// Uses Unity's destroyed-object check to skip clearing the flag if the component is gone.
  /// </summary>
  private IEnumerator LockMovementSomeTime(float time)
  {
    this.gamepadMovementLocked = true;
    yield return new WaitForSeconds(time);

    if (this == null) yield break;
    this.gamepadMovementLocked = false;
  }

  /// <summary>
  /// A delayed hotspot is stored and opened later through Invoke, which finds LaunchDelayedHotspot
  /// by name. Its anim entries are "name|bool" with an optional third bool that locks input;
  /// "Kneel|true|true", for example, sets Kneel and locks input. Hotspots with no delay open at
  /// once.
  /// </summary>
  public void LaunchHotspot(MAUHotspot _hotspot)
  {
    if (_hotspot.IsExit)
    {
      MAUSL.LockInputAndHideCursor();
    }

    if (_hotspot.DelayOpenInSeconds > 0)
    {
      if (_hotspot.FullName.ToLower().Contains("exit"))
      {
        MAUWorld.Instance.Veil.FadeOut(0.3f, _hotspot.DelayOpenInSeconds - 0.3f);
        MAUWorld.Instance.UIController.Cursor.HideAndLock(false);
      }

      m_DelayedHotspot = _hotspot;
      Invoke("LaunchDelayedHotspot", _hotspot.DelayOpenInSeconds);

      if (_hotspot.UpdatePlayerAnimParameters != null)
      {
        for (int i = 0; i < _hotspot.UpdatePlayerAnimParameters.Length; i++)
        {
          string[] parameter = _hotspot.UpdatePlayerAnimParameters[i].Split('|');
          animator.SetBool(parameter[0], bool.Parse(parameter[1]));

          if (parameter.Length > 2)
          {
            if (bool.Parse(parameter[2]) == true)
            {
              MAUSL.LockInputAndHideCursor();
            }
          }
        }
      }
    }
    else
    {

      MAUHotspotManager.Instance.OpenHotspot(_hotspot, true);
    }
  }

  /// <summary>
  /// Opens the stored hotspot and may freeze the screen. It can flip back the bools that
  /// LaunchHotspot set, reading only the first two parts of each entry, and can cross-fade to a
  /// reset state. The slot is cleared at the end so a second call does nothing.
  /// </summary>
  public void LaunchDelayedHotspot()
  {
    if (m_DelayedHotspot != null)
    {
      MAUHotspotManager.Instance.OpenHotspot(m_DelayedHotspot, true);

      if (m_DelayedHotspot.FreezeScreenAfterDelay)
      {
        MAUWorld.Instance.Veil.FreezeScreen();
      }

      if (m_DelayedHotspot.m_ResetAnimParameters)
      {
        if (m_DelayedHotspot.UpdatePlayerAnimParameters != null)
        {
          for (int i = 0; i < m_DelayedHotspot.UpdatePlayerAnimParameters.Length; i++)
          {
            string[] parameter = m_DelayedHotspot.UpdatePlayerAnimParameters[i].Split('|');
            animator.SetBool(parameter[0], !bool.Parse(parameter[1]));
          }
        }
      }

      if (m_DelayedHotspot.m_ResetAnimToState != string.Empty)
      {
        int stateHash = Animator.StringToHash(m_DelayedHotspot.m_ResetAnimToState);
        m_Animator.CrossFade(stateHash, 0.0f);
      }
      m_DelayedHotspot = null;
    }
  }

  /// <summary>
  /// Passing null sends the head back to the animated pose in LateUpdate.
  /// </summary>
  public void HeadLookAt(Transform _lookAt)
  {
    m_LookAt = _lookAt;
  }

  /// <summary>
  /// In the editor, draws a red sphere of radius 1 where the current path ends.
  /// </summary>
  void OnDrawGizmos()
  {
    Gizmos.color = Color.red;
    if (agent != null)
    {
      if (agent.hasPath)
      {
        Gizmos.DrawSphere(agent.pathEndPosition, 1);
      }
    }
  }

  /// <summary>
  /// The teleport lock blocks unless teleport is forced. The length and corners saved here are what
  /// FindPointAt uses later. Past the time limit, a forced teleport always wins. Next, with
  /// AlwaysTeleportToHotspot, the hotspot's own setting decides. Only without that does a pending
  /// double-click, used up here, cause a teleport.
  /// </summary>
  private bool MustTeleport()
  {
    if (teleportLocked && !forceTeleport)
    {
      allowTeleportInCurrentPath = false;
      return false;
    }

    currentPathLength = PathLength(agent.path);
    currentPathCorners = agent.path.corners;
    float pathTimeNeeded = currentPathLength / agent.speed;

    allowTeleportInCurrentPath = (pathTimeNeeded > minTimeToTeleport);

    if (allowTeleportInCurrentPath)
    {
      if (forceTeleport)
      {
        return true;
      }

      if (m_GoToHotspot != null && MAUWorld.Instance.AlwaysTeleportToHotspot)
      {
        return m_GoToHotspot.canTeleport;
      }
      else if (doubleClick)
      {
        doubleClick = false;
        return true;
      }
    }

    return false;
  }

  /// <summary>
  /// Before walking, a double-click is saved for MustTeleport. While walking, it starts a fade-out
  /// from full alpha if the current path allowed teleporting. Other states ignore it.
  /// </summary>
  bool OnDoubleClick(GameEvent gameEvent, object[] param)
  {
    if (MAUWorld.Instance.UseDoubleClickToTeleport)
    {
      switch (playerState)
      {
        case PlayerState.Idle:
        case PlayerState.WaitingForPath1:
        case PlayerState.WaitingForPath2:
          doubleClick = true;
          break;
        case PlayerState.Walking:

          if (allowTeleportInCurrentPath)
          {
            aniAlpha = new MAUAnimatedFloat(1.0f, 0.0f, teleportFadeOutTime, teleportFadeOutEase);
            playerState = PlayerState.TeleportFadeOut;
          }
          break;
      }
    }

    return false;
  }

  public float DistanceTo(Vector3 target)
  {
    return Vector3.Distance(transform.position, target);
  }

  /// <summary>
  /// Replaces the target's height with the character's own, so only horizontal distance counts.
  /// </summary>
  public float DistanceToWithoutHeight(Vector3 target)
  {
    return DistanceTo(new Vector3(target.x, transform.position.y, target.z));
  }

  /// <summary>
  /// A value arms a tilt for the next Update only; null cancels it and drops the saved upright
  /// rotation.
  /// </summary>
  public void OverrideNextNormal(Vector3? normal)
  {
    if (normal.HasValue)
    {
      overrideNextNormal = true;
      nextNormal = normal.Value;
    }
    else
    {
      overrideNextNormal = false;
      lastPlayerRotation = null;
    }
  }
}
