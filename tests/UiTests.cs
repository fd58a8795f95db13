using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class UiTests
{
    [Fact]
    public void MenuButtonFollowsThePointerAndRunsItsClickListener()
    {
        TestGame.BootToProfileScreen();
        // Pointer focus needs the mouse mode (touch has no hover), as on a desktop once the gamepad is unplugged.
        MAUMessaging.Send(GameEvent.InputModeChange, MAUInputMode.Mouse);
        Resources.RegisterAsset("UI/CALVETIAMenuButtonController", MenuButtonController());
        GameObject go = new GameObject("Play");
        go.AddComponent<RectTransform>();
        MAUMenuButton button = go.AddComponent<MAUMenuButton>();
        button.animationOverScale = 1.2f;
        // As its menu window does.
        button.Initialize();
        button.OnShow();
        int clicks = 0;
        button.AddOnClickListener(() => clicks++);

        EventSystem.Deliver(go, "enter");
        Engine.Run(5);
        Assert.Equal(MAUMenuElement.State.Focus, button.CurrentState);
        Assert.Equal(1.2f, go.transform.localScale.x, 3);

        EventSystem.Deliver(go, "down");
        Engine.Step();
        Assert.Equal(MAUMenuElement.State.Pressed, button.CurrentState);

        EventSystem.Deliver(go, "up");
        EventSystem.Deliver(go, "click");
        Engine.Step();
        Assert.Equal(1, clicks);
        Assert.Equal(MAUMenuElement.State.Focus, button.CurrentState);
    }

    /// <summary>
    /// The menu buttons' animator controller: one trigger and one state per button state, each state
    /// carrying MAUMenuButtonFSM, reached from any other state by its trigger.
    /// </summary>
    private static RuntimeAnimatorController MenuButtonController()
    {
        RuntimeAnimatorController controller = new RuntimeAnimatorController();
        MAUMenuElement.State[] states = { MAUMenuElement.State.Unfocus, MAUMenuElement.State.Focus, MAUMenuElement.State.Pressed, MAUMenuElement.State.Disabled };
        foreach (MAUMenuElement.State state in states)
        {
            string name = state.ToString();
            MAUMenuButtonFSM fsm = new MAUMenuButtonFSM();
            fsm.state = state;
            controller.parameters.Add(new AnimatorControllerParameter { name = name, type = AnimatorControllerParameterType.Trigger });
            controller.states.Add(new RuntimeAnimatorController.State { name = name, behaviours = { fsm } });
            controller.transitions.Add(new RuntimeAnimatorController.Transition { to = name, parameter = name });
        }
        return controller;
    }
}
