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
}
