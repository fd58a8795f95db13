/*
 * Animator state behaviour that forwards the entry into its state to the MAUMenuButton on the
 * Animator's GameObject. It calls the On method that matches the state field set on this
 * behaviour.
 */
using UnityEngine;

public class MAUMenuButtonFSM : StateMachineBehaviour
{
    public MAUMenuElement.State state;

    private MAUMenuButton menuButton;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);

        // The button is looked up on first entry and cached. If it is missing, an error is logged
        // and the next entry looks it up again.
        if(menuButton == null)
        {
            menuButton = animator.GetComponent<MAUMenuButton>();
            if (menuButton == null)
            {
                Debug.LogError("[CALVETIAMenuButtonFSM] El objeto " + animator.gameObject.name + " no tiene componente CALVETIAMenuButton");
            }
        }

        if (menuButton != null)
        {
            switch (state)
            {
                case MAUMenuElement.State.Focus:
                    menuButton.OnFocus();
                    break;
                case MAUMenuElement.State.Unfocus:
                    menuButton.OnUnfocus();
                    break;
                case MAUMenuElement.State.Pressed:
                    menuButton.OnPressed();
                    break;
                case MAUMenuElement.State.Disabled:
                    menuButton.OnDisabled();
                    break;
            }
        }
    }
}
