/*
 * Moves a NavMeshAgent character through a first-in, first-out queue of named states, of which
 * only "MoveTo" is acted on here. AddState queues states and, when the character is not walking,
 * pops the front one. MoveTo_Coroutine walks until the path is complete and within stopDistance;
 * then OnArrive and Stop clear the path, reset the isWalking flag and pop the next state.
 * UpdateTarget steers without the queue, while Update and LateUpdate animate the body and the
 * head.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.AI;

[RequireComponent(typeof(NavMeshAgent))]
public class MAUNonPlayer : MonoBehaviour
{
	/// <summary>
	/// A queued action: a name that LaunchState switches on, and the arguments it reads from
	/// m_params.
	/// </summary>
	public class CharaState
    {
        public string m_name;
        public object[] m_params;

        public CharaState(string name, params object[] parameters)
        {
            m_name = name;
            m_params = parameters;
        }

        /// <summary>
        /// Picked over the params form for a single argument, so a lone value such as a boxed
        /// Vector3 lands in m_params[0].
        /// </summary>
        public CharaState(string name, object param)
        {
            m_name = name;
            m_params = new object[] { param };
        }
    }

    /// <summary>
    /// Reads the animator flag, which the queue also treats as its busy flag; it needs the Animator
    /// fetched in Start.
    /// </summary>
    public bool isWalking
    {
        get { return Animator.GetBool("isWalking"); }
    }

    // Debug variables
    public string[] m_InitialAnimatorSettings;

    public int statesCount
    {
        get { return m_statesQueue.Count; }
    }

    #region Head motion
    public Transform m_HeadBone;
    /// <summary>
    /// Horizontal angle in degrees between the body's forward and the look target; beyond it, the
    /// head eases back instead.
    /// </summary>
    public float m_MaxAngleHeadLookAt = 90;
    public float m_HeadRotationSpeed = 4;
    #endregion

    #region Agent settings
    public bool m_OverrideNavmeshAgentRotation = true;
    public bool m_LockXZRotation = true;
    public float m_RotationSpeed = 10;
    #endregion

    private Animator m_Animator;
    public Animator Animator
    {
        get { return m_Animator; }
    }

    private NavMeshAgent m_NavMeshAgent;
    public NavMeshAgent Agent
    {
        get { return m_NavMeshAgent; }
    }

    /// <summary>
    /// Head rotation written last frame; each frame lerps from it, so the head moves gradually
    /// toward its goal.
    /// </summary>
    private Quaternion m_LastHeadRotation = Quaternion.identity;
    private Transform m_LookAt;
    // Stop distance
    public float stopDistance = 0.1f;

	MAUNavMeshNoStopArea m_NavMeshNoStopArea;


	private float currentPathLength = 0;
    /// <summary>
    /// Starts empty; while it holds fewer than two corners, FindPointAt returns the agent's path
    /// end.
    /// </summary>
    private Vector3[] currentPathCorners = new Vector3[0];
    private Vector3 currentTargetPosition;
    private Vector3 lastPlayerPosition;

    internal List<CharaState> m_statesQueue = new List<CharaState>();
    internal CharaState m_currentState;

    public virtual void MoveTo(Vector3 _vPos)
    {
        AddState(new CharaState("MoveTo", _vPos));
    }

    public virtual IEnumerator MoveTo_Coroutine(Vector3 _vPos)
    {
        // When the character is already walking, the coroutine ends without OnArrive, so the
        // popped state does nothing and the queue waits for the next Stop.
        if (m_NavMeshAgent != null && m_Animator != null && isWalking == false)
        {
            m_NavMeshAgent.updatePosition = true;
            m_NavMeshAgent.ResetPath();

            // Rectificamos el punto de destino para que esté correcto
            RectifyTarget(ref _vPos);

            // Ignore the y axis of the target so we don't continously recalc the path.
            currentTargetPosition = new Vector3(_vPos.x, transform.position.y, _vPos.z);
            // If no destination can be set, the loop is skipped and OnArrive runs at once, which
            // moves on to the next state.
            if (m_NavMeshAgent.SetDestination(currentTargetPosition))
            {
                Animator.SetBool("isWalking", true);

                //Wait for the path to complete or to be at the end of the path.
                while (true)
                {
                    // Both conditions must hold, so a partial or invalid path keeps the loop
                    // yielding every frame. With stopDistance 0.1, standing 0.08 horizontally from
                    // the rectified target ends the loop, whatever the height gap.
                    if (
                        m_NavMeshAgent.pathStatus == NavMeshPathStatus.PathComplete &&
                        DistanceToWithoutHeight(_vPos) <= stopDistance
                        )
                    {
                        break;
                    }
                    yield return null;
                }
            }
            OnArrive();
        }
    }

	/// <summary>
	/// Actualiza la posición a la que se quiere acercar usando el NavMesh agent.
	/// Este método NO inicia el movimiento a través del sistema de estados
	/// </summary>
	/// <param name="target"></param>
	public void UpdateTarget(Vector3 target)
    {
        // MAUFollowerNonPlayer calls this every LateUpdate, so each call rectifies the target
        // again and plans the path from scratch.
        if (m_NavMeshAgent != null && m_NavMeshAgent.isOnNavMesh)
        {
            // Rectificamos el punto de destino para que esté correcto
            RectifyTarget(ref target);

            m_NavMeshAgent.updatePosition = true;
            m_NavMeshAgent.ResetPath();

            // Ignore the y axis of the target so we don't continously recalc the path.
            currentTargetPosition = new Vector3(target.x, transform.position.y, target.z);
            m_NavMeshAgent.SetDestination(currentTargetPosition);

            // A target more than 0.001 away horizontally sets walking. At the point itself, a
            // walking character is stopped, which also pops the next queued state.
            if(DistanceToWithoutHeight(currentTargetPosition) > 0.001f)
            {
                Animator.SetBool("isWalking", true);
            }
            else
            {
                if(isWalking)
                {
                    Stop();
                }
            }
        }
    }

    public void AddState(string name, object parameter)
    {
        AddState(new CharaState(name, parameter));
    }

    /// <summary>
    /// A state is popped right away only when not walking; while moving, added states wait for
    /// Stop to launch them.
    /// </summary>
    public void AddState(params CharaState[] states)
    {
        // All states are appended before any launch, so AddState(A, B) while idle runs A and
        // leaves B until A's Stop.
        for (int i = 0; i < states.Length; i++)
        {
            m_statesQueue.Add(states[i]);
        }

        // A null Animator means Start has not run. The state is still popped, but MoveTo_Coroutine
        // does nothing without the components.
        if (m_Animator == null || !isWalking)
        {
            OnEndState();
        }
    }

    internal void OnEndState()
    {
        if (m_statesQueue.Count > 0)
        {
            m_currentState = m_statesQueue[0];
            m_statesQueue.RemoveAt(0);
            LaunchState();
        }
    }

    public void CancelState()
    {

    }

	public void ClearStates()
    {

    }

    public virtual void LaunchState()
    {
        // Names other than "MoveTo" are popped without effect here unless an override handles
        // them.
        switch (m_currentState.m_name)
        {
            case "MoveTo":
                StartCoroutine(MoveTo_Coroutine((Vector3)m_currentState.m_params[0]));
                break;
        }
    }

	/// <summary>
	/// Stop current state
	/// </summary>
	public void Stop()
    {
        // Stop clears the path before ending the current state and starting the next one, so a new
        // MoveTo keeps its path.
        Animator.SetBool("isWalking", false);

        // ResetPath is only valid on an enabled agent placed on a NavMesh, hence the guards.
        if (m_NavMeshAgent != null && m_NavMeshAgent.enabled && m_NavMeshAgent.isOnNavMesh)
        {
            m_NavMeshAgent.ResetPath();
        }

        OnEndState();
    }

    internal virtual void Start()
    {
        m_Animator = GetComponent<Animator>();
        m_NavMeshAgent = GetComponent<NavMeshAgent>();
		if(GetComponent<MAUNavMeshNoStopArea>())
		{
			m_NavMeshNoStopArea = GetComponent<MAUNavMeshNoStopArea>();
		}


        lastPlayerPosition = transform.position;
    }

    internal virtual void Update()
    {
        if (m_NavMeshAgent != null)
        {
            // Control de animación
            if (m_NavMeshAgent.hasPath)
            {
                // Plays the walk at the agent's speed fraction: a velocity of 1.5 with speed 3
                // gives half-speed animation.
                Animator.speed = m_NavMeshAgent.velocity.magnitude / m_NavMeshAgent.speed;
            }
            else
            {
                Animator.speed = 1;
            }

            // Control de rotación
            if (m_NavMeshAgent.hasPath && m_OverrideNavmeshAgentRotation == true)
            {
                m_NavMeshAgent.updateRotation = false;
                // Girate hacia delante de el camino
                if (m_NavMeshAgent.velocity.normalized != Vector3.zero)
                {
                    if (m_LockXZRotation)
                    {
                        // Eliminamos la componente Y del vector velocity para que nos de la rotación teniendo en cuenta en el plano XZ
                        transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.LookRotation(Vector3.ProjectOnPlane(m_NavMeshAgent.velocity.normalized, Vector3.up)), m_RotationSpeed * Time.deltaTime);
                    }
                    else
                    {
                        transform.localRotation = Quaternion.Lerp(transform.localRotation, Quaternion.LookRotation(m_NavMeshAgent.velocity.normalized), m_RotationSpeed * Time.deltaTime);
                    }
                }
            }
        }
    }       

    internal virtual void LateUpdate()
    {
        lastPlayerPosition = transform.position;

        // Actualizamos el head look-at
        UpdateHeadLookAt();
    }

    internal void RectifyTarget(ref Vector3 targetPosition)
    {
        NavMeshHit navHit;
		if (m_NavMeshNoStopArea != null)
		{
			// Bit mask of the named area alone: area index 3 gives 1 << 3 = 8, and
			// noAreaExistentMask then holds every other area.
			int areaMask = 1 << NavMesh.GetAreaFromName(m_NavMeshNoStopArea.m_NoStopAreaName);

			// Only a target within 1 unit of a NoStop area is moved, to the nearest point on any
			// other area within twice the agent height; if none is found, the target stays.
			if (NavMesh.SamplePosition(targetPosition, out navHit, 1.0f, areaMask))
			{
				int noAreaExistentMask = ~areaMask;

				if (NavMesh.SamplePosition(targetPosition, out navHit, m_NavMeshAgent.height * 2, noAreaExistentMask))
				{
					targetPosition = navHit.position;
				}
			}
		}
    }

    internal float PathLength(NavMeshPath path)
    {
        // Fewer than two corners means there is no segment, hence 0. Corners (0,0,0), (3,0,0),
        // (3,4,0) give 3 + 4 = 7.
        if (path.corners.Length < 2)
        {
            return 0;
        }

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

    internal Vector3 FindPointAt(float pointAtDistance)
    {
        if (currentPathCorners != null)
        {
            if (currentPathCorners.Length < 2)
            {
                return m_NavMeshAgent.pathEndPosition;
            }

            Vector3 previousCorner = currentPathCorners[0];
            float startAccummulatedDistance = 0;
            float endAccummulatedDistance = 0.0F;
            for (int i = 1; i < currentPathCorners.Length; i++)
            {
                Vector3 currentCorner = currentPathCorners[i];

                startAccummulatedDistance = endAccummulatedDistance;
                endAccummulatedDistance += Vector3.Distance(previousCorner, currentCorner);


                // A segment matches when the distance falls in (start, end], so zero-length
                // segments never match and the division cannot be by zero. With segments of 3 and
                // 4, distance 5 falls in (3, 7] at ratio 2 / 4, the second segment's midpoint.
                if (pointAtDistance > startAccummulatedDistance && pointAtDistance <= endAccummulatedDistance)
                {
                    float distanceBetweenPoints = endAccummulatedDistance - startAccummulatedDistance;
                    float relativeDistance = pointAtDistance - startAccummulatedDistance;

                    return Vector3.Lerp(previousCorner, currentCorner, relativeDistance / distanceBetweenPoints);
                }

                previousCorner = currentCorner;
            }
        }
        // Distances of 0 or less, or past the path's total length, fall through to the path end.
        return m_NavMeshAgent.pathEndPosition;
    }
    
    internal virtual void OnArrive()
    {
        if (m_NavMeshAgent != null)
        {
            m_NavMeshAgent.ResetPath();
        }

        Stop();
    }

    private void UpdateHeadLookAt()
    {
        if (m_HeadBone != null)
        {
            bool force = false;

            var lastHeadRotation = m_HeadBone.localRotation; // Guardamos la rotacion actual del hueso

            if (m_LookAt != null)
            {
                var lookAtPos = m_LookAt.position;
                lookAtPos.y = transform.position.y;
                var angle = Vector3.Angle(lookAtPos - transform.position, transform.forward);
                if (angle < m_MaxAngleHeadLookAt)
                {
                    m_HeadBone.localRotation = m_LastHeadRotation; // El ultimo valor seteado
                    m_HeadBone.LookAt(m_LookAt.position, Vector3.right);
                    // newT is the head bone itself, not a copy, so Rotate turns the bone and its
                    // localRotation becomes the adjusted look pose.
                    var newT = m_HeadBone.transform;
                    newT.Rotate(m_HeadBone.up, 90f);
                    var q = Quaternion.Lerp(m_LastHeadRotation, newT.localRotation, m_HeadRotationSpeed * Time.deltaTime);
                    // Only the eased x angle is kept; y and z come from the pose read at the start
                    // of this method.
                    m_HeadBone.localRotation = Quaternion.Euler(q.eulerAngles.x, lastHeadRotation.eulerAngles.y, lastHeadRotation.eulerAngles.z);
                    m_LastHeadRotation = m_HeadBone.localRotation;
                }
                else
                {
                    force = true;
                }
            }
            else
            {
                force = true;
            }

            // With no target, or beyond m_MaxAngleHeadLookAt, the head eases from its last
            // rotation back toward the bone's current pose.
            if (force)
            {
                var newT = m_HeadBone.transform;
                m_HeadBone.localRotation = Quaternion.Lerp(m_LastHeadRotation, newT.localRotation, m_HeadRotationSpeed * Time.deltaTime);
                m_LastHeadRotation = m_HeadBone.localRotation;
            }
        }
    }

	/// <summary>
	/// Makes the chara look at the Transform's position.
	/// This method does not set a new state
	/// </summary>
	/// <param name="point"></param>
	public void LookAt(Transform point)
    {
        m_LookAt = point;
    }

    public float DistanceTo(Vector3 target)
    {
        return Vector3.Distance(transform.position, target);
    }

    public float DistanceToWithoutHeight(Vector3 target)
    {
        // Compares at the body's own height: from (0,0,0), target (3,10,4) gives 5.
        return DistanceTo(new Vector3(target.x, transform.position.y, target.z));
    }
}
