/*
 * When the animator enters a state, this behaviour forwards it to the MAUUIButtonTextWithButtons
 * on the animator's object. The state field chooses which handler runs.
 */
using UnityEngine;

public class MAUUIButtonTextWithButtonsFSM : StateMachineBehaviour 
{
	/// <summary>
	/// This is set on each animator state in the controller.
	/// </summary>
	public MAUUIButtonTextWithButtons.State state;
	MAUUIButtonTextWithButtons menuButton;

	public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		base.OnStateEnter(animator, stateInfo, layerIndex);

		// The lookup is cached after it succeeds. If the component is missing, the field stays
		// null and the error is logged on every state entry.
		if (menuButton == null)
		{
			menuButton = animator.GetComponent<MAUUIButtonTextWithButtons>();
			if (menuButton == null)
			{
				Debug.LogError ("[CALVETIAMenuButtonFSM] El objeto " + animator.gameObject.name + " no tiene componente CALVETIAMenuButton");
			}
		}

		if (menuButton != null)
		{
			// Manda la información de el cambio de estado a FOCUS, UNFOCUS, PRESSED ... a su estado actual
			switch (state)
			{
				case MAUUIButtonTextWithButtons.State.Focus:
					menuButton.OnFocus();
					break;

				case MAUUIButtonTextWithButtons.State.Unfocus:
					menuButton.OnUnfocus();
					break;

				case MAUUIButtonTextWithButtons.State.Pressed:
					menuButton.OnPressed();
					break;

				case MAUUIButtonTextWithButtons.State.Disabled:
					menuButton.OnDisabled();
					break;
			}
		}
	}
}
