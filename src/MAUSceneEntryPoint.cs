/*
 * Moves a player to a scene entry marker and plays its arrival sequence. Each marker registers
 * with MAUSceneSettings once that singleton exists. LaunchEntryPoint then moves the chosen player
 * here and starts either a plain walk or the entry animation, plus an optional sound and extra
 * scene animations running in parallel. Static per-player flags expose, through isExecutingAnim,
 * whether any entry animation is still running.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[ExecuteInEditMode]
[RequireComponent(typeof(MAUEditorLabel))]
public class MAUSceneEntryPoint : MonoBehaviour {

	static bool isExecutingAnimP1 = false;
	static bool isExecutingAnimP2 = false;
	public static bool isExecutingAnim { get { return (isExecutingAnimP1 || isExecutingAnimP2);}}

	public int m_EntryID;
	public int EntryID {get { return m_EntryID;}}

	public string m_InitialPlayerAnimState = string.Empty;
	public string InitialPlayerAnimState {get { return m_InitialPlayerAnimState;}}

	public SceneAnimationInfo[] m_OtherAnimsToPlay;
	public SceneAnimationInfo[] OtherAnimsToPlay {get { return m_OtherAnimsToPlay;}}

	public Transform m_walkToPointAfterAnim;

	public string m_onEntryPlaySFX = string.Empty;

	public bool m_onEndGiveControlP1 = true;
	public bool m_onEndGiveControlP2 = true;

	public void LaunchEntryPoint( int playerID){
		
		// Any ID other than 1 selects player two.
		MAUPlayer player = (playerID == 1)? MAUSceneSettings.Instance.PlayerOne : MAUSceneSettings.Instance.m_PlayerTwo;
		player.transform.position = this.transform.position;
		player.transform.localRotation = this.transform.localRotation;

		if( player.agent != null)
		{
			// Warps the agent too, so it continues from the new position rather than the old one.
			player.agent.Warp( player.transform.position);
		}

		// With no entry state the player only walks, if a target is set. Otherwise
		// ExecuteEntryAnim plays the state and then does the walk itself.
		if( string.IsNullOrEmpty(InitialPlayerAnimState)){
			if( m_walkToPointAfterAnim)
			{
				StartCoroutine( MAUSL.Character_Goto_Coroutine( player, m_walkToPointAfterAnim));
			}
		}else{
			StartCoroutine( ExecuteEntryAnim( playerID));
		}	

		if(!string.IsNullOrEmpty( m_onEntryPlaySFX))
		{
			MAUSL.PlaySoundOnce( MAUSoundType.FX, m_onEntryPlaySFX);
		}

		if( m_OtherAnimsToPlay != null){
			for( int iIndex = 0; iIndex < m_OtherAnimsToPlay.Length; ++iIndex){
				// All coroutines start at once, so each delay counts from launch, not from the
				// previous animation.
				StartCoroutine( LaunchOtherAnimation( iIndex));
			}
		}
	}

	IEnumerator Start () {
		// The settings singleton may not exist yet, so registration waits for it frame by frame.
		while( MAUSceneSettings.Instance == null)
			yield return null;
		MAUSceneSettings.Instance.m_entryPoints.Add (this);

	}

	void Update () {
	}
	
	void OnDrawGizmos(){
		Gizmos.color = Color.yellow;
		Gizmos.DrawCube( transform.position, Vector3.one * 1f);
	}

	IEnumerator ExecuteEntryAnim( int playerID) {

		if( playerID == 1)
			isExecutingAnimP1 = true;
		else
			isExecutingAnimP2 = true;

		MAUPlayer player = (playerID == 1)? MAUSceneSettings.Instance.PlayerOne : MAUSceneSettings.Instance.m_PlayerTwo;

		#region Player Incident

		// We create a new incident to launch again the player incident because I am modifying the scriptable object in execution time
		string strIncidentKey = MAUWorld.Instance.CurrentLoadedScene + "_" + player.gameObject.name;

		// strIncidentKey joins the loaded scene name and the player object's name. An existing
		// incident under it is reused; otherwise a new one with an empty list is made.
		MAUIncidentAnimation playerIncidentAnimation = null;
		if( MAUWorld.Instance.HasIncident( strIncidentKey)){
			playerIncidentAnimation = MAUWorld.Instance.GetIncident( strIncidentKey) as MAUIncidentAnimation;
		}

		if( playerIncidentAnimation == null)
			playerIncidentAnimation = new MAUIncidentAnimation( strIncidentKey, new List<string>());

		if( playerIncidentAnimation != null){
			playerIncidentAnimation.AnimationStateHash = Animator.StringToHash( InitialPlayerAnimState);
			playerIncidentAnimation.AnimationStateNormalizedTime = 0f;
		}else{
			Debug.LogError( "ERROR! Player incident animation not created!! Some animations could not be played!");
		}
		#endregion

		// Plays on layer 0, and the walk starts only after this coroutine finishes.
		yield return StartCoroutine( MAUSL.SetAnimState_Coroutine( player.animator, InitialPlayerAnimState, 0));

		if( m_walkToPointAfterAnim != null)
		{
			yield return StartCoroutine( MAUSL.Character_Goto_Coroutine( player, m_walkToPointAfterAnim));
		}
		
		if( playerID == 1)
			isExecutingAnimP1 = false;
		else
			isExecutingAnimP2 = false;

		// && binds tighter than ||, so each line is a whole condition: the finishing player's
		// give-control flag must be set and that player must be the one in control.
		if( m_onEndGiveControlP1 && playerID == 1 && playerID == MAUWorld.Instance.CurrentPlayerControl ||
		   m_onEndGiveControlP2 && playerID == 2 && playerID == MAUWorld.Instance.CurrentPlayerControl)
		{
			MAUSL.UnlockInputAndShowCursor();
		}
	
	}

	IEnumerator LaunchOtherAnimation( int index){

		var info = m_OtherAnimsToPlay[index];

		// A non-positive delay still waits 0.01 s, so the animation starts at least one frame
		// after launch.
		if( info.m_delay > 0)
			yield return new WaitForSeconds(info.m_delay);
		else
			yield return new WaitForSeconds(.01f);


		yield return StartCoroutine( MAUSL.SetAnimState_Coroutine( info.m_animatorName, info.m_stateName, info.m_stateLayer));
	}
}
