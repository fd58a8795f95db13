using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TweenTests
{
    [Fact]
    public void MenuFadeAnimationShowsItsImageAndThenReleasesItsWindow()
    {
        TestGame.Setup();
        MAUMenuWindow window = new GameObject("Settings").AddComponent<MAUMenuWindow>();
        GameObject title = new GameObject("Title");
        title.transform.SetParent(window.transform);
        Image image = title.AddComponent<Image>();
        title.AddComponent<MAUMenuElement>();
        title.AddComponent<MAUMenuAnimationFadeOnShowHide>().onShowAnimationTime = 0.5f;
        window.Initialize();
        Assert.Equal(0f, image.color.a);

        // The window manager waits while AnimationInProgress, then calls ShowEnds.
        float start = Time.time;
        window.Show();
        Assert.True(window.AnimationInProgress);
        Assert.True(Engine.RunUntil(() => !window.AnimationInProgress, 60));
        Assert.Equal(1f, image.color.a);
        Assert.InRange(Time.time - start, 0.5f, 0.6f);
    }

    [Fact]
    public void VeilShowsAndClearsItsFadeToTheirEndValues()
    {
        TestGame.Setup();
        Camera main = TestGame.CreateMainCamera();
        MAUVeil veil = Object.Instantiate(Resources.Load<GameObject>("UI/VeilCamera")).GetComponent<MAUVeil>();
        Engine.Step();

        // A length that is no whole number of frames, as at any real frame rate.
        veil.SetVisible(true, 0.25f);
        veil.FadeIn(0.25f);
        Assert.True(Engine.RunUntil(() => veil.State == UIElementState.Visible, 60));
        Engine.Step();

        // Once shown, the veil's captured frame stands in for the scene: the main camera is off.
        Assert.False(main.enabled);
        AssertColor(new Color(0.4f, 0.4f, 0.4f, 1f), veil.meshRendererVeil.sharedMaterial.color);
        AssertColor(Color.clear, veil.meshRendererFade.sharedMaterial.color);
    }

    [Fact]
    public void FocusedProfileSlotGrowsToItsSelectedSizeThenItsTweenCallsBack()
    {
        TestGame.BootToProfileScreen();
        MAUProfileButton slot = MAUMain.Instance.m_buttonSlots[0];
        Assert.False(MAUMain.Instance.m_fade.raycastTarget);

        // The focus tween's onFinished (EventDelegate, one shot) hands the slot on to MAUMain.OnFocusedSlot.
        TestGame.Play("click Slot1");
        Assert.True(Engine.RunUntil(() => MAUMain.Instance.m_fade.raycastTarget, 30));
        Assert.Equal(slot.m_buttonSelected, ((RectTransform)slot.transform).sizeDelta);
        Assert.Empty(slot.GetComponent<TweenScale>().onFinished);
    }

    private static void AssertColor(Color expected, Color actual)
    {
        Assert.Equal(expected.r, actual.r, 3);
        Assert.Equal(expected.g, actual.g, 3);
        Assert.Equal(expected.b, actual.b, 3);
        Assert.Equal(expected.a, actual.a, 3);
    }
}
