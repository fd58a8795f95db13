/*
 * Keeps a fixed-size ring of Vector3 samples, overwriting the oldest on each add.
 */
using UnityEngine;

public class MovingAverage  
{
	protected	Vector3[]	samples;
	protected	int			currentIndex;
	
	public MovingAverage(int	numSamples)
	{		
		if(numSamples <=0)
		{
			Debug.LogError("[MovingAverage] En numero de samples debe se mayor de 0"); 
		}
		
		samples = new Vector3[numSamples];
		currentIndex = 0;
	}
	
	public Vector3 Average
	{
		get	
		{
			Vector3 sum = Vector3.zero;
			
			for(int i=0; i<samples.Length; i++)
				sum += samples[i];
			
			// Divides by the full length, so unfilled zero slots pull the average toward zero.
			return sum / (float) samples.Length;
		}	
	}
	
	public void AddSample(Vector3 val)
	{
		samples[currentIndex] = val;
		// Wraps to slot 0 after the last slot.
		if (++currentIndex == samples.Length)
			currentIndex = 0;
	}
	
	public void Clear()
	{
		for(int i=0; i<samples.Length; i++)
				samples[i] = Vector3.zero;
	}
	
	public bool LastNValuesMinThan(int nValues, float value)
	{
		// Walks back from the newest sample, wrapping from 0 to the end; a magnitude equal to
		// value still passes.
		int i = currentIndex -1;
		string debug = string.Empty;
		for(int j = 0; j < nValues; j++)
		{
			if(i < 0)
			{
				i = samples.Length -1;
			}
			debug += samples[i].magnitude + " ";
			if(samples[i].magnitude > value )
			{
				return false;
			}
			i--;
		}
		return true;
	}
}
