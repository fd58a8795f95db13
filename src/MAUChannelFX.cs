/*
 * FX channel that only sets soundType to FX after the base Awake, so it answers FX-typed sound
 * events.
 */
using UnityEngine;

public class MAUChannelFX : MAUChannel
{
	public override void Awake()
    {
        base.Awake();
		soundType = MAUSoundType.FX;
    }
}
