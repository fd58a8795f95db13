/*
 * Turns a held D-pad direction into repeated callbacks: nothing on the press itself, one after
 * dispInitDelay, then one every dispDelay while the same direction stays held. For example,
 * holding right for 1.0 s with the defaults fires at about 0.7, 0.85 and 1.0 s. Listeners add a
 * condition and a callback; the whole cycle runs only in GamePad mode while the condition returns
 * true.
 */
using UnityEngine;

public class MAUGamepadContinuousDisplacement : MonoBehaviour
{
    public delegate bool UpdateCondition();
    public delegate void DisplacementCallback(MAUGamePadButton dir);

    float elapsedTime;
	MAUGamePadButton lastDir;
    DispState dispState;

	/// <summary>
	/// Seconds the direction must be held before the first callback.
	/// </summary>
	public float dispInitDelay = 0.7f;
	/// <summary>
	/// Seconds between later callbacks; the timer resets to zero on each one, so intervals are
	/// never shorter than this.
	/// </summary>
	public float dispDelay = 0.15f;

    private UpdateCondition updateCondition;
    private DisplacementCallback displacementCallback;

    enum DispState
    {
        Stop,
        InitWait,
        Wait
    }

    public void AddListener(UpdateCondition condition, DisplacementCallback dispCallback)
    {
        // Multicast delegates: when several conditions are added, the value returned by the last
        // one decides, and every callback added is invoked.
        updateCondition += condition;
        displacementCallback += dispCallback;
    }

    public void RemoveListener(UpdateCondition condition, DisplacementCallback dispCallback)
    {
        updateCondition -= condition;
        displacementCallback -= dispCallback;
    }

	void Update () 
    {
        // if states are not being updated, unqueue every gamePad displacement
		if (MAUWorld.Instance.InputMode == MAUInputMode.GamePad && updateCondition != null && displacementCallback != null && updateCondition() == true)
        {
			// Stop waits for a D-pad direction, InitWait runs the first delay, and Wait repeats. A
			// direction change in either waiting state returns to Stop, and the new direction is
			// picked up on the next frame.
			switch (dispState)
    		{
        		case DispState.Stop:
            		if (MAUButtonsMapping.GamePadDirPressed == MAUGamePadButton.DPadLeft ||
                		MAUButtonsMapping.GamePadDirPressed == MAUGamePadButton.DPadRight ||
                		MAUButtonsMapping.GamePadDirPressed == MAUGamePadButton.DPadUp ||
                		MAUButtonsMapping.GamePadDirPressed == MAUGamePadButton.DPadDown)
            		{
						lastDir = MAUButtonsMapping.GamePadDirPressed;
						dispState = DispState.InitWait;
                		elapsedTime = 0.0f;
            		}
            		break;

				case DispState.InitWait:
            		if (lastDir != MAUButtonsMapping.GamePadDirPressed)
            		{
						dispState = DispState.Stop;
            		}
            		else
            		{
                		elapsedTime += Time.deltaTime;
						if (elapsedTime >= dispInitDelay)
                		{
							dispState = DispState.Wait;
                    		elapsedTime = 0.0f;
							displacementCallback(lastDir);
						}
            		}
            		break;

        		case DispState.Wait:
						if (lastDir != MAUButtonsMapping.GamePadDirPressed)
            				dispState = DispState.Stop;
						else
						{
							elapsedTime += Time.deltaTime;
							if (elapsedTime >= dispDelay)
							{
								elapsedTime = 0.0f;
								displacementCallback(lastDir);
							}
						}
            			break;
    		}
        }
        else
        {
            // Any frame that fails the check resets the cycle, so the full initial delay applies
            // again.
            dispState = DispState.Stop;
        }
	}
}
