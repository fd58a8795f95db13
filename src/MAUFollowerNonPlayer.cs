using UnityEngine;

public class MAUFollowerNonPlayer : MonoBehaviour
{
    /// <summary>
    /// Following is the same as this component being enabled; StopFollow disables it.
    /// </summary>
    public bool IsFollowing
    {
        get { return enabled; }
    }
    
	// Es el transform que está siguiendo en este momento
	public Transform followingPoint;

    MAUNonPlayer nonPlayer;
    void Awake()
    {
        nonPlayer = GetComponent<MAUNonPlayer>();
    }

    void Update()
    {
        // Controlamos si el nonPlayer esta desapareciendo y abortamos el seguimiento
        if (followingPoint == null || nonPlayer == null)
        {
            // A destroyed target ends the follow and stops the character, so LateUpdate doesn't
            // read a missing transform.
            StopFollow();
            return;
        }
    }

	void LateUpdate()
    {
		// Only nonPlayer is checked here; followingPoint is only known to be non-null when Update
		// ran earlier this frame.
		if (nonPlayer != null)
        {
            // Actualizamos la posición a la que intenta acercarse el no player.
			Vector3 newPosition = followingPoint.position;
			// Called every frame, which resets and recalculates the agent path each time.
			nonPlayer.UpdateTarget(newPosition);

            Debug.DrawLine(nonPlayer.transform.position, followingPoint.position, Color.magenta);
        }
    }

    #region Control functions
    public void FollowTo(Transform point)
    {
        // The target is stored before the null check; StopFollow clears it again on null.
        followingPoint = point;
        if (point == null)
        {
            StopFollow();
            return;
        }
        enabled = true;
    }

    public void FollowTo(GameObject go)
    {
        // The go argument must not be null, since its transform is read directly.
        FollowTo(go.transform);
    }

    public void StopFollow()
    {
        // Clearing the target and disabling the component stops both Update and LateUpdate from
        // running.
        followingPoint = null;
        if (nonPlayer != null)
        {
            nonPlayer.Stop();
        }

        enabled = false;
    }
    #endregion
}
