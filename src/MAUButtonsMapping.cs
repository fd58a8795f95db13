/*
 * Turns gamepad input into GamepadButtonPressed and GamepadButtonReleased messages sent through
 * MAUMessaging, each time CheckGamepadButtons is called. Each public Button_* or stick method
 * picks a platform version: XboxOne builds use their own set, and all other platforms use the
 * Common set. The Common set polls Unity's Input by the axis and button names read from the shared
 * mapping object. Face and shoulder buttons turn their down and up frames straight into messages.
 * The Dpad and both sticks become four-way direction presses with hysteresis and write the shared
 * gamePadDirPressed field, while the triggers keep their own state in triggerButtonPressed.
 */
using UnityEngine;
using UnityEngine.UI;

public static class MAUButtonsMapping
{
	/// <summary>
	/// Single mapping instance whose getters run again on each read, so the returned names follow
	/// the current gamepad type and platform without rebuilding anything.
	/// </summary>
	static MAUDefaultButtonsMapping m_ButtonsMapping = new MAUDefaultButtonsMapping();
	public static MAUDefaultButtonsMapping Mapping
	{
		get
		{
			return m_ButtonsMapping;
		}
	}

	/// <summary>
	/// Written by DpadButton and both stick methods alike, so the last one to press or release in a
	/// frame decides its value, and a release from any one source sets None even if another source
	/// is still held.
	/// </summary>
	static MAUGamePadButton gamePadDirPressed = MAUGamePadButton.None;							//The current pressed gamepad direction, from the Dpad or one of the 2 joysticks (None if no direction is pressed)	
	public static MAUGamePadButton GamePadDirPressed	// getter only (setter is private), for retrieving a dpad button code from other classes
	{
		get{return gamePadDirPressed;}
	}
		
	/// <summary>
	/// Only None, LT or RT are written here by this class, and a release message carries whatever
	/// value it holds once both triggers read zero or less.
	/// </summary>
	public static MAUGamePadButton triggerButtonPressed = MAUGamePadButton.None;			//Track the current pressed trigger button (None if none pressed)

	/// <summary>
	/// Latch flags for the three direction sources: each is true from the frame a press message is
	/// sent until the matching release, so one push yields a single press instead of one per frame.
	/// </summary>
	static bool dpadButtonPressed = false; 
	static bool rightAxisPressed = false;
	static bool leftAxisPressed = false;

	/// <summary>
	/// Kept so the release message names the same direction as the press, since by release time the
	/// axis is near zero and no longer shows which way was pushed.
	/// </summary>
	static MAUGamePadButton	lastDpadButtonPressed;			// backup the last DPad button pressed

	static MAUGamePadButton lastRightAxisDpadButtonPressed;		// backup the last Right_Axis_As_Dpad Button

	static MAUGamePadButton lastLeftAxisDpadButtonPressed;		// backup the last Left_Axis_As_Dpad Button

	public static void CheckGamepadButtons()
	{
		// With a full-screen viewport only Accept and Cancel are polled, and this runs before the
		// LockInput and semaphore checks, so those two still work while input is locked.
		if (MAUViewportManager.Instance.CurrentViewport != null && MAUViewportManager.Instance.CurrentViewport.IsFullScreen)
		{
			Button_Accept();
			Button_Cancel();
		}
		else
		{

			if (MAUWorld.Instance.LockInput || !MAUWorld.Instance.InputSemaphoreIsGreen)
				return;

			// Character, Inventory, Cancel and Accept are checked in this priority, and each
			// returns true on its down or up frame; the first that fires ends this call, so a
			// Cancel release skips Accept, Start, the sticks and the triggers in that frame.
			if (Button_Character())
				return;
			if (Button_Inventory())
				return;
			if (Button_Cancel())
				return;
			if (Button_Accept())
				return;
			Button_Start();
			Button_StoryBoard();
			Button_LB();
			Button_RB();
			LeftJoystick();
			RightJoystick();
			// The three direction sources run in this order, so if several change state in the
			// same frame, the left stick's write to gamePadDirPressed is the one that remains.
			DpadButton();
			DpadButtonRightJoystick();
			DpadButtonLeftJoystick();
			Triggers();
		}
	}


	public static bool Button_Accept()
	{
		// Every dispatcher follows this pattern: XboxOne uses the _XboxOne version, and every
		// other platform, PS4 included, uses _Common.
		if(Application.platform == RuntimePlatform.XboxOne)		// XB1
			return	Button_Accept_XboxOne();
		return Button_Accept_Common();
	}

	public static bool Button_Cancel()
	{
		if(Application.platform == RuntimePlatform.XboxOne)	// XB1
			return	Button_Cancel_XboxOne();
		return Button_Cancel_Common();
	}

	public static bool Button_Inventory()
	{
		if(Application.platform == RuntimePlatform.XboxOne)	// XB1
			return	Button_Inventory_XboxOne();
		return Button_Inventory_Common();
	}

	public static bool Button_Character()
	{
		if(Application.platform == RuntimePlatform.XboxOne)	// XB1
			return	Button_Character_XboxOne();
		return Button_Character_Common();
	}

	public static void Button_Start()
	{
		if(Application.platform == RuntimePlatform.XboxOne)	// XB1
		{Button_Start_XboxOne();return;}
		Button_Start_Common();
	}

	public static void Button_StoryBoard()
	{
		if(Application.platform == RuntimePlatform.XboxOne)	// XB1
		{Button_StoryBoard_XboxOne();return;}
		Button_StoryBoard_Common();
	}

	public static void Button_LB()
	{
		if(Application.platform == RuntimePlatform.XboxOne)	// XB1
		{Button_LB_XboxOne();return;}
		Button_LB_Common();
	}

	public static void Button_RB()
	{
		if(Application.platform == RuntimePlatform.XboxOne)	// XB1
		{Button_RB_XboxOne();return;}
		Button_RB_Common();
	}

	public static void LeftJoystick()
	{
		LeftJoystick_Common();
	}

	public static void RightJoystick()
	{
		RightJoystick_Common();
	}

		
	public static void DpadButton()
	{
		// Applies hysteresis to the pad vector: a press fires when its length rises above 0.5, a
		// release only when it falls below 0.2, and lengths in between change nothing, so jitter
		// near one threshold cannot produce repeated press/release pairs.
		Vector2 posVectorDpad = Vector2.zero;
		if(Application.platform == RuntimePlatform.XboxOne)	// XB1
		{posVectorDpad = DpadButton_XboxOne();}
		else posVectorDpad = DpadButton_Common();

		// what to do depending on the Dpad direction and press state
		if (posVectorDpad.magnitude > 0.5f && dpadButtonPressed == false)
		{
			dpadButtonPressed = true;
			// left/right
			if( Mathf.Abs(posVectorDpad.x) > Mathf.Abs(posVectorDpad.y))
			{
				// The larger axis decides the direction; for (0.3, -0.6) |y| wins and y<0 gives
				// Bottom, and a tie such as (0.5, 0.5) falls to the up/down branch and gives Top.
				lastDpadButtonPressed = posVectorDpad.x < 0  ? MAUGamePadButton.Left : MAUGamePadButton.Right	;	//Left : Right button
				MAUMessaging.Send(GameEvent.GamepadButtonPressed, lastDpadButtonPressed);
			}
			//up down
			else
			{
				lastDpadButtonPressed = posVectorDpad.y < 0  ? MAUGamePadButton.Bottom : MAUGamePadButton.Top	;	//Bottom : Top button
				MAUMessaging.Send( GameEvent.GamepadButtonPressed, lastDpadButtonPressed );

			}
			gamePadDirPressed = lastDpadButtonPressed;			//set the static const for other classes to know the direction of the key pressed
		}
		else if(posVectorDpad.magnitude < 0.2f && dpadButtonPressed == true)
		{
			dpadButtonPressed = false;
			gamePadDirPressed = MAUGamePadButton.None;					// none Key is pressed
			MAUMessaging.Send(GameEvent.GamepadButtonReleased, lastDpadButtonPressed);
		}

	}

	public static void DpadButtonRightJoystick()
	{
		DpadButtonRightJoystick_Common();
	}

	public static void DpadButtonLeftJoystick()
	{
		DpadButtonLeftJoystick_Common();
	}

	public static void Triggers()
	{
		Triggers_Common();
	}
		
// ####################### Platform Common functions ################################
	static bool Button_Accept_Common()
	{
		// GetButtonDown and GetButtonUp are each true only on the frame the state changes, so a
		// held button sends one press and one release, and true is returned on either of those
		// frames.
		if (Input.GetButtonDown(m_ButtonsMapping.ButtonAccept))
		{
			MAUMessaging.Send( GameEvent.GamepadButtonPressed, MAUGamePadButton.Accept );
			return true;
		}
		else if (Input.GetButtonUp(m_ButtonsMapping.ButtonAccept))
		{
			MAUMessaging.Send( GameEvent.GamepadButtonReleased, MAUGamePadButton.Accept);
			return true;
		}
		return false;
	}

	static bool Button_Cancel_Common()
	{
		if (Input.GetButtonDown(m_ButtonsMapping.ButtonCancel)) {
			MAUMessaging.Send( GameEvent.GamepadButtonPressed, MAUGamePadButton.Cancel );
			return true;
		} 

		if (Input.GetButtonUp(m_ButtonsMapping.ButtonCancel))
		{
			MAUMessaging.Send( GameEvent.GamepadButtonReleased, MAUGamePadButton.Cancel );
			return true;
		}
		return false;
	}

	static bool Button_Inventory_Common()
	{
		// Reads the ViewCharacter mapping and reports ViewCharacter, while Button_Character_Common
		// below reads ChangeCharacter.
		if (Input.GetButtonDown(m_ButtonsMapping.ButtonViewCharacter))
		{
			MAUMessaging.Send( GameEvent.GamepadButtonPressed, MAUGamePadButton.ViewCharacter );
			return true;
		} 
		else if (Input.GetButtonUp(m_ButtonsMapping.ButtonViewCharacter))
		{
			MAUMessaging.Send(GameEvent.GamepadButtonReleased, MAUGamePadButton.ViewCharacter );
			return true;
		}
		return false;
	}

	static bool Button_Character_Common()
	{
		if (Input.GetButtonDown(m_ButtonsMapping.ButtonChangeCharacter))
		{
			MAUMessaging.Send( GameEvent.GamepadButtonPressed, MAUGamePadButton.ChangeCharacter );
			return true;
		} 
		else if (Input.GetButtonUp(m_ButtonsMapping.ButtonChangeCharacter))
		{
			MAUMessaging.Send(GameEvent.GamepadButtonReleased, MAUGamePadButton.ChangeCharacter );
			return true;
		}
		return false;
	}


	static void Button_Start_Common()
	{
		// Unlike the four methods above, down and up are checked independently and nothing is
		// returned, so these never stop CheckGamepadButtons from polling the rest.
		if (Input.GetButtonDown(m_ButtonsMapping.ButtonStart)) 
		{
			MAUMessaging.Send( GameEvent.GamepadButtonPressed, MAUGamePadButton.Start);
		}
		if (Input.GetButtonUp(m_ButtonsMapping.ButtonStart)) 
		{
			MAUMessaging.Send( GameEvent.GamepadButtonReleased, MAUGamePadButton.Start );
		}
	}

	static void Button_StoryBoard_Common()
	{
		if (Input.GetButtonDown(m_ButtonsMapping.ButtonStoryBoard)) {
			MAUMessaging.Send( GameEvent.GamepadButtonPressed, MAUGamePadButton.StoryBoard );
		}
		if (Input.GetButtonUp(m_ButtonsMapping.ButtonStoryBoard)) {
			MAUMessaging.Send( GameEvent.GamepadButtonReleased, MAUGamePadButton.StoryBoard );
		}
	}

	static void Button_LB_Common()
	{
		if(Input.GetButtonDown(m_ButtonsMapping.ButtonLeft))
		{
			MAUMessaging.Send( GameEvent.GamepadButtonPressed , MAUGamePadButton.LB);
		}
		if(Input.GetButtonUp(m_ButtonsMapping.ButtonLeft))
		{
			MAUMessaging.Send(GameEvent.GamepadButtonReleased, MAUGamePadButton.LB);
		}
	}

	static void Button_RB_Common()
	{
		if (Input.GetButtonDown(m_ButtonsMapping.ButtonRight))
		{
			MAUMessaging.Send( GameEvent.GamepadButtonPressed , MAUGamePadButton.RB);
		}
		if (Input.GetButtonUp(m_ButtonsMapping.ButtonRight)) 
		{
			MAUMessaging.Send(GameEvent.GamepadButtonReleased,  MAUGamePadButton.RB);
		}
	}

	static void LeftJoystick_Common()
	{
		if (Input.GetButtonDown(m_ButtonsMapping.ButtonLeftJoystick)) 
		{
			MAUMessaging.Send( GameEvent.GamepadButtonPressed, MAUGamePadButton.LeftJoystick );
		}
		if (Input.GetButtonUp(m_ButtonsMapping.ButtonLeftJoystick)) 
		{
			MAUMessaging.Send(GameEvent.GamepadButtonReleased, MAUGamePadButton.LeftJoystick);
		}
	}

	static void RightJoystick_Common()
	{
		if (Input.GetButtonDown(m_ButtonsMapping.ButtonRightJoystick)) 
		{
			MAUMessaging.Send( GameEvent.GamepadButtonPressed, MAUGamePadButton.RightJoystick );
		}
		if (Input.GetButtonUp(m_ButtonsMapping.ButtonRightJoystick)) 
		{
			MAUMessaging.Send(GameEvent.GamepadButtonReleased, MAUGamePadButton.RightJoystick);
		}
	}


	static Vector2 DpadButton_Common()
	{
		// Returns the raw pad axes, x from the left/right axis and y from the up/down axis;
		// DpadButton decides what the vector means.
		return new Vector2(Input.GetAxis(m_ButtonsMapping.ButtonDpadLeftRight),Input.GetAxis(m_ButtonsMapping.ButtonDpadUpDown));
	}


	static void DpadButtonRightJoystick_Common()
	{
		// Same 0.5/0.2 hysteresis as DpadButton, but the sign tests are the other way round:
		// positive x gives Left and positive y gives Bottom, so for (0.7, 0.1) the press sent is
		// Left.
		Vector2 posVectorDpadRight = new Vector2(Input.GetAxis(m_ButtonsMapping.AxisRightHorizontal),Input.GetAxis(m_ButtonsMapping.AxisRightVertical));

		if (posVectorDpadRight.magnitude > 0.5f && rightAxisPressed == false)
		{
			rightAxisPressed = true;
			// left/right
			if( Mathf.Abs(posVectorDpadRight.x) > Mathf.Abs(posVectorDpadRight.y))
			{
				lastRightAxisDpadButtonPressed = posVectorDpadRight.x > 0  ? MAUGamePadButton.Left : MAUGamePadButton.Right	;	//Left : Right button
				MAUMessaging.Send(GameEvent.GamepadButtonPressed, lastRightAxisDpadButtonPressed );
			}
			else
			{
				lastRightAxisDpadButtonPressed = posVectorDpadRight.y > 0  ? MAUGamePadButton.Bottom : MAUGamePadButton.Top	;	//Bottom : Top button
				MAUMessaging.Send( GameEvent.GamepadButtonPressed, lastRightAxisDpadButtonPressed );
			}
			gamePadDirPressed = lastRightAxisDpadButtonPressed;			//set the static const for other classes to know the direction of the key pressed
		}
		else if(posVectorDpadRight.magnitude < 0.2f && rightAxisPressed == true)
		{
			rightAxisPressed = false;
			gamePadDirPressed = MAUGamePadButton.None;					// none Key is pressed
			MAUMessaging.Send(GameEvent.GamepadButtonReleased, lastRightAxisDpadButtonPressed);
		}
	}
		
	static void DpadButtonLeftJoystick_Common()
	{
		// The left stick acts as a direction pad only while one of these menus or dialogs is
		// showing; otherwise it is not read and leftAxisPressed keeps its value, so a release
		// pending when the UI closes is sent only after one of them shows again and the stick is
		// below 0.2.
		if (MAUInventoryManager.Instance.IsShowing || MAUDialogManager.Instance.IsShowingConversation 
			|| MAUWorld.Instance.UIController.IsStoryBoardOpened || MAUMain.isShowing || 
			MAUWorld.Instance.UIController.MenuWindowManager.IsShowing)
		{
			// Reads names through the Mapping property instead of the field; both refer to the
			// same instance.
			Vector2 posVectorDpadLeft = new Vector2(Input.GetAxis(Mapping.AxisLeftHorizontal), Input.GetAxis(Mapping.AxisLeftVertical));

			if (posVectorDpadLeft.magnitude > 0.5f && leftAxisPressed == false )
			{
				leftAxisPressed = true;
				// left/right
				if (Mathf.Abs(posVectorDpadLeft.x) > Mathf.Abs(posVectorDpadLeft.y))
				{
					lastLeftAxisDpadButtonPressed = posVectorDpadLeft.x < 0 ? MAUGamePadButton.Left : MAUGamePadButton.Right;	//Left : Right button
					MAUMessaging.Send(GameEvent.GamepadButtonPressed, lastLeftAxisDpadButtonPressed);
				}
				else
				{
					lastLeftAxisDpadButtonPressed = posVectorDpadLeft.y < 0 ? MAUGamePadButton.Bottom : MAUGamePadButton.Top;	//Bottom : Top button
					MAUMessaging.Send(GameEvent.GamepadButtonPressed, lastLeftAxisDpadButtonPressed);
				}
				gamePadDirPressed = lastLeftAxisDpadButtonPressed;			//set the static const for other classes to know the direction of the key pressed
			}
			else if (posVectorDpadLeft.magnitude < 0.2f && leftAxisPressed == true )
			{
				leftAxisPressed = false;
				gamePadDirPressed = MAUGamePadButton.None;					// none Key is pressed
				MAUMessaging.Send(GameEvent.GamepadButtonReleased, lastLeftAxisDpadButtonPressed );
			}
		}
	}

	static void Triggers_Common ()
	{
		var leftValue = Input.GetAxis(m_ButtonsMapping.ButtonTriggerLeft);
		// On PS4 the right trigger axis is negated before the >0 test, so there a negative raw
		// reading counts as pressed.
		var rightValue = (Application.platform == RuntimePlatform.PS4 ? -1 : 1) * Input.GetAxis(m_ButtonsMapping.ButtonTriggerRight);

		// The left trigger has priority, and while it reads above zero the right one is ignored.
		// Switching from RT to LT or back sends a press for the new trigger with no release for
		// the old one, and one release for the current trigger is sent only when both read zero or
		// less.
		if(leftValue > 0)
		{
			if(triggerButtonPressed == MAUGamePadButton.None || triggerButtonPressed == MAUGamePadButton.RT)
			{
				triggerButtonPressed = MAUGamePadButton.LT;
				MAUMessaging.Send(GameEvent.GamepadButtonPressed, MAUGamePadButton.LT);
			}
		} else {
			if(rightValue > 0)
			{
				if(triggerButtonPressed == MAUGamePadButton.None || triggerButtonPressed == MAUGamePadButton.LT)
				{
					triggerButtonPressed = MAUGamePadButton.RT;
					MAUMessaging.Send(GameEvent.GamepadButtonPressed, MAUGamePadButton.RT);
				}
			} else {
				if(leftValue <= 0 && rightValue <= 0 && triggerButtonPressed != MAUGamePadButton.None)
				{
					MAUMessaging.Send(GameEvent.GamepadButtonReleased, triggerButtonPressed);
					triggerButtonPressed = MAUGamePadButton.None;
				}
			}
		}
	}
	
// ####################### Platform Common functions ################################

// ####################### Switch OS functions ################################
	static bool Button_Accept_Switch()
	{
		return false;
	}

	static bool Button_Cancel_Switch()
	{
		return false;
	}

	static void Triggers_Switch () { }
	
// ####################### XBox functions ################################

	static bool Button_Accept_XboxOne()
	{
		return false;
	}

	static bool Button_Cancel_XboxOne()
	{
		return false;
	}

	static bool Button_Inventory_XboxOne()
	{
		return false;
	}

	static bool Button_Character_XboxOne()
	{
		return false;
	}

	static void Button_Start_XboxOne()
	{

	}

	static void Button_StoryBoard_XboxOne()
	{

	}

	static void Button_LB_XboxOne()
	{
		
	}

	static void Button_RB_XboxOne()
	{
		
	}

	static void LeftJoystick_XboxOne()
	{
	}

	static void RightJoystick_XboxOne()
	{
		
	}


	static Vector2 DpadButton_XboxOne()
	{
		float currentX = 0;
		float currentY = 0;

		return new Vector2(currentX,currentY);
	}
	
	static void Triggers_XboxOne () { }
	// ####################### XBox functions ################################

}
