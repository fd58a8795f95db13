/*
 * Cross-fades an on image and an off image when OnClick is called, then fades back by itself.
 * OnClick starts a 0→1 tween in GoingOn. Update writes the tween value as the alpha of onImage,
 * and its complement as the alpha of offImage. When the tween ends, the state becomes On. On the
 * next frame, On fires the end callback and starts a 1→0 tween; the state is GoingOff until that
 * finishes, then Off. OnClickInt listens for every global Click but only logs when the pointer
 * lies inside this rect.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MAUInterfaceButton : MonoBehaviour
{
	public Image onImage;
	public Image offImage;

	public float aniTime = 0.5f;
	public MAUEasingType aniEase = MAUEasingType.SineEaseIn;

	private MAUAnimatedFloat ani;

	public InterfaceButton interfaceButton;

	private InterfaceButtonState state = InterfaceButtonState.Off;

	public EventTrigger.TriggerEvent m_OnStartAnim_callback;
	public EventTrigger.TriggerEvent m_OnEndAnim_callback;

	private void Start()
	{
		MAUMessaging.AddListener(GameEvent.Click, OnClickInt);
	}

	private void OnDestroy()
	{
		MAUMessaging.RemoveListener(GameEvent.Click, OnClickInt);
	}

	void Update()
	{
		switch(state)
		{
		case InterfaceButtonState.Off:
			break;
		case InterfaceButtonState.GoingOn:
			break;
		case InterfaceButtonState.On:
			// GetPersistentEventCount counts only listeners assigned in the Inspector. Listeners
			// added at runtime alone do not trigger either callback.
			if(gameObject.activeSelf && m_OnEndAnim_callback.GetPersistentEventCount() > 0)
			{
				m_OnEndAnim_callback.Invoke(null);
			}
			state = InterfaceButtonState.GoingOff;
			ani = new MAUAnimatedFloat(1f, 0f, aniTime, aniEase);
			break;
		case InterfaceButtonState.GoingOff:
			break;
		}

		if(ani!=null)
		{
			if(!ani.IsDone)
			{
				if(onImage!=null)
				{
					onImage.color = new Color(1f,1f,1f,ani.Value);
				}
				if(offImage!=null)
				{
					offImage.color = new Color(1f,1f,1f,1-ani.Value);
				}
			}else{
				if(state==InterfaceButtonState.GoingOn)
				{
					state = InterfaceButtonState.On;
				}else if(state==InterfaceButtonState.GoingOff){
					state = InterfaceButtonState.Off;
					// The tween is dropped only after the fade-back. After the fade-in it is
					// replaced on the following frame.
					ani = null;
				}
			}
		}
	}

	public void OnClick()
	{		
		state=InterfaceButtonState.GoingOn;
		ani = new MAUAnimatedFloat(0f, 1f, aniTime, aniEase);

		if(gameObject.activeSelf && m_OnStartAnim_callback.GetPersistentEventCount() > 0)
		{
			m_OnStartAnim_callback.Invoke(null);
		}
	}

	private bool OnClickInt(GameEvent gameEvent, object[] param)
	{

		Vector2 mousePos = MAUResolutionManager.GetMousePositionUsingReferenceResolution();
		RectTransform rt = GetComponent<RectTransform>();
		// The bounds come from rt.rect, which is in the RectTransform's local space. The
		// inequalities are strict, so the edges do not count.
		if (mousePos.x > rt.rect.xMin) {
			if (mousePos.x < rt.rect.xMax) {
				if (mousePos.y > rt.rect.yMin) {
					if (mousePos.y < rt.rect.yMax) {
						Debug.Log("Click " + name);
					}
				}
			}
		}
		return false;
	}
}
