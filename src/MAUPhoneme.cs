/*
 * Holds one lip-sync mouth shape with its start and end times in seconds. It reduces its phoneme
 * number to a smaller set through a fixed 43-entry table, so phonemeNumber must be 0–42.
 */
using UnityEngine;
using System;

[Serializable]
public class MAUPhoneme
{
	public byte phonemeNumber;
	
	public float initSeconds;
	public float endSeconds;

	public MAUPhoneme() {}
	public MAUPhoneme(byte p, float i, float e) 
	{
		Set (p, i, e);
	}

	public void Set(byte p, float i, float e)
	{
		phonemeNumber = p;
		initSeconds = i;
		endSeconds = e;
	}

	static int[] SimplifiedPhoneme = { 
		2, 
		1, 1, 1, 1, 1, 1, 1, 1, 1, 
		3, 3, 4, 4, 4, 
		1, 8, 8, 8, 8, 6, 
		5, 6, 5, 6, 7, 7, 7, 
		4, 4, 4, 1, 6, 7, 8, 
		2, 6, 7, 2, 8,
		0, 0, 0
	}; 

	public int GetSimplifiedPhonemeNumber()
	{
		return SimplifiedPhoneme[phonemeNumber];
	}
}
