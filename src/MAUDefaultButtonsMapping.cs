/*
 * Supplies the Unity Input Manager axis and button names that MAUButtonsMapping polls. Each getter
 * starts from an Xbox-style name and replaces it only when MAUGamePad reports gamepad support
 * enabled and the current type is PS4. In that case the platform picks a PS4-console name, a Mac
 * name for a few inputs, or a PC name. Names are rebuilt on every read, so a change of gamepad
 * type or enabled state applies at the next poll, and all getters are virtual so a subclass can
 * replace single names.
 */
using UnityEngine;

public class MAUDefaultButtonsMapping
{
	/// <summary>
	/// Sets up no state; every value comes from the getters at the time they are read.
	/// </summary>
	public MAUDefaultButtonsMapping()
	{
	}

	public virtual string ButtonAccept
	{
		get
		{
			string button = "XBox_Button_A";
			// With gamepad support disabled the Xbox name is returned on every platform, PS4
			// included.
			if (MAUGamePad.Instance.GamepadEnabled 
			&& MAUGamePad.currentGamepadType == MAUGamePad.MAUGamePadType.PS4)
			{
				// RuntimePlatform.PS4 is the console build; any other platform using a PS4 pad,
				// desktop or editor, gets the DS4_PC name.
				if(Application.platform == RuntimePlatform.PS4)
				{
					button = "PS4_Button_X";
				}
				else
				{
					button = "DS4_PC_Button_X";
				}
			}
			return button;
		}
	}

	public virtual string ButtonCancel
	{
		get
		{
			string button = "XBox_Button_B";
			if (MAUGamePad.Instance.GamepadEnabled 
			&& MAUGamePad.currentGamepadType == MAUGamePad.MAUGamePadType.PS4)
			{
				if(Application.platform == RuntimePlatform.PS4)
				{
					button = "PS4_Button_O";
				}
				else
				{
					button = "DS4_PC_Button_O";
				}
			}
			return button;
		}
	}

	public virtual string ButtonViewCharacter
	{
		get
		{
			string button = "XBox_Button_Y";
			if (MAUGamePad.Instance.GamepadEnabled 
			&& MAUGamePad.currentGamepadType == MAUGamePad.MAUGamePadType.PS4)
			{
				if(Application.platform == RuntimePlatform.PS4)
				{
					button = "PS4_Button_Triangle";
				}
				else
				{
					button = "DS4_PC_Button_Triangle";
				}
			}
			return button;
		}
	}

	public virtual string ButtonChangeCharacter
	{
		get
		{
			string button = "XBox_Button_X";
			if (MAUGamePad.Instance.GamepadEnabled 
			&& MAUGamePad.currentGamepadType == MAUGamePad.MAUGamePadType.PS4)
			{
				if(Application.platform == RuntimePlatform.PS4)
				{
					button = "PS4_Button_Square";
				}
				else
				{
					button = "DS4_PC_Button_Square";
				}
			}
			return button;
		}
	}

	public virtual string ButtonDpadUpDown
	{
		get
		{
			string button = "XBox_DPadUpDown";
			// The enabled and type checks are nested here but give the same result as the combined
			// test used elsewhere, with the Xbox type keeping the default name.
			if (MAUGamePad.Instance.GamepadEnabled)
			{
				if (MAUGamePad.currentGamepadType == MAUGamePad.MAUGamePadType.PS4)
				{
					if (Application.platform == RuntimePlatform.PS4)
					{
						button = "PS4_DPadVertical";
					}
					else if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor)
					{
						button = "DS4_MAC_DPadVertical";
					}
					else
					{
						button = "DS4_PC_DPadVertical";
					}
				}
				else if (MAUGamePad.currentGamepadType == MAUGamePad.MAUGamePadType.Xbox)
				{
					// nothing to change
				}
			}
			return button;
		}
	}

	public virtual string ButtonDpadLeftRight
	{
		get
		{
			// No Mac branch here, so on macOS the horizontal Dpad axis uses the PC name while the
			// vertical one uses the Mac name.
			string button = "XBox_DPadLeftRight";
			if (MAUGamePad.Instance.GamepadEnabled)
			{
				if (MAUGamePad.currentGamepadType == MAUGamePad.MAUGamePadType.PS4)
				{
					if (Application.platform == RuntimePlatform.PS4)
					{
						button = "PS4_DPadHorizontal";
					}
					else
					{
						button = "DS4_PC_DPadHorizontal";
					}
				}
				else if (MAUGamePad.currentGamepadType == MAUGamePad.MAUGamePadType.Xbox)
				{
					// nothing to change
				}
			}
			return button;
		}
	}


	public virtual string ButtonTriggerLeft
	{
		get
		{
			// Trigger names are read with Input.GetAxis in Triggers_Common, as analog values, not
			// as buttons.
			string button = "XBox_Button_Trigger_Left";
			if (MAUGamePad.Instance.GamepadEnabled 
			&& MAUGamePad.currentGamepadType == MAUGamePad.MAUGamePadType.PS4)
			{
				if(Application.platform == RuntimePlatform.PS4)
				{
					button = "PS4_Button_L2";
				}
				else if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor)
				{
					button = "DS4_MAC_Button_L2";
				}
				else
				{
					button = "DS4_PC_Button_L2";
				}
			}
			return button;
		}
	}

	public virtual string ButtonTriggerRight
	{
		get
		{
			string button = "XBox_Button_Trigger_Right";
			if (MAUGamePad.Instance.GamepadEnabled 
			&& MAUGamePad.currentGamepadType == MAUGamePad.MAUGamePadType.PS4)
			{
				if(Application.platform == RuntimePlatform.PS4)
				{
					button = "PS4_Button_R2";
				}
				else if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor)
				{
					button = "DS4_MAC_Button_R2";
				}
				else
				{
					button = "DS4_PC_Button_R2";
				}
			}
			return button;
		}
	}

	public virtual string ButtonLeft
	{
		get
		{
			// Polled by Button_LB_Common and reported as LB.
			string button = "XBox_Button_Left";
			if (MAUGamePad.Instance.GamepadEnabled 
			&& MAUGamePad.currentGamepadType == MAUGamePad.MAUGamePadType.PS4)
			{
				if(Application.platform == RuntimePlatform.PS4)
				{
					button = "PS4_Button_L1";
				}
				else
				{
					button = "DS4_PC_Button_L1";
				}
			}
			return button;
		}
	}

	public virtual string ButtonRight
	{
		get
		{
			// Polled by Button_RB_Common and reported as RB.
			string button = "XBox_Button_Right";
			if (MAUGamePad.Instance.GamepadEnabled 
			&& MAUGamePad.currentGamepadType == MAUGamePad.MAUGamePadType.PS4)
			{
				if(Application.platform == RuntimePlatform.PS4)
				{
					button = "PS4_Button_R1";
				}
				else
				{
					button = "DS4_PC_Button_R1";
				}
			}
			return button;
		}
	}

	public virtual string ButtonLeftJoystick
	{
		get
		{
			string button = "XBox_Button_Left_Joystick";
			if (MAUGamePad.Instance.GamepadEnabled 
			&& MAUGamePad.currentGamepadType == MAUGamePad.MAUGamePadType.PS4)
			{
				if(Application.platform == RuntimePlatform.PS4)
				{
					button = "PS4_Button_L3";
				}
				else
				{
					button = "DS4_PC_Button_L3";
				}
			}
			return button;
		}
	}

	public virtual string ButtonRightJoystick
	{
		get
		{
			string button = "XBox_Button_Right_Joystick";
			if (MAUGamePad.Instance.GamepadEnabled 
			&& MAUGamePad.currentGamepadType == MAUGamePad.MAUGamePadType.PS4)
			{
				if(Application.platform == RuntimePlatform.PS4)
				{
					button = "PS4_Button_R3";
				}
				else
				{
					button = "DS4_PC_Button_R3";
				}
			}
			return button;
		}
	}

	public virtual string ButtonStart
	{
		get
		{
			string button = "XBox_Start";
			if (MAUGamePad.Instance.GamepadEnabled 
			&& MAUGamePad.currentGamepadType == MAUGamePad.MAUGamePadType.PS4)
			{
				if(Application.platform == RuntimePlatform.PS4)
				{
					button = "PS4_Button_Options";
				}
				else
				{
					button = "DS4_PC_Button_Options";
				}
			}
			return button;
		}
	}

	public virtual string ButtonStoryBoard
	{
		get
		{
			// Polled by Button_StoryBoard_Common and reported as StoryBoard; PS4 pads use the
			// touchpad button for it.
			string button = "XBox_Back";
			if (MAUGamePad.Instance.GamepadEnabled 
			&& MAUGamePad.currentGamepadType == MAUGamePad.MAUGamePadType.PS4)
			{
				if(Application.platform == RuntimePlatform.PS4)
				{
					button = "PS4_Button_TouchPad";
				}
				else
				{
					button = "DS4_PC_Button_TouchPad";
				}
			}
			return button;
		}
	}

	public virtual string AxisRightHorizontal
	{
		get
		{
			// Right stick axes feed DpadButtonRightJoystick_Common, which turns them into
			// direction presses.
			string axis = "XBox_RightHorizontal";
			if (MAUGamePad.Instance.GamepadEnabled 
			&& MAUGamePad.currentGamepadType == MAUGamePad.MAUGamePadType.PS4)
			{
				if(Application.platform == RuntimePlatform.PS4)
				{
					axis = "PS4_RightJoystickHorizontal";
				}
				else
				{
					axis = "DS4_PC_RightJoystickHorizontal";
				}
			}
			return axis;
		}
	}

	public virtual string AxisRightVertical
	{
		get
		{
			string axis = "XBox_RightVertical";
			if (MAUGamePad.Instance.GamepadEnabled 
			&& MAUGamePad.currentGamepadType == MAUGamePad.MAUGamePadType.PS4)
			{
				if(Application.platform == RuntimePlatform.PS4)
				{
					axis = "PS4_RightJoystickVertical";
				}
				else if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor)
				{
					axis = "DS4_MAC_RightJoystickVertical";
				}
				else
				{
					axis = "DS4_PC_RightJoystickVertical";
				}
			}
			return axis;
		}
	}

	public virtual string AxisLeftHorizontal
	{
		get
		{
			// Left stick names are fixed and do not depend on gamepad type, enabled state or
			// platform.
			string axis = "LeftJoystickX";
			return axis;
		}
	}

	public virtual string AxisLeftVertical
	{
		get
		{
			string axis = "LeftJoystickY";
			return axis;
		}
	}
}
