/*
 * Static wall-clock stopwatches that log elapsed time. Begin() and End() drive one unnamed timer,
 * with -1 meaning idle. Named timers live in a dictionary. Each End logs milliseconds or seconds
 * and then resets or removes its timer, so Begin and End must be paired. A repeated Begin
 * overwrites the start time after a warning.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MAUTimer 
{
	private static DateTime epochTime = new DateTime(1970, 1, 1);
	private static double defaultStamp = -1;
	private static Dictionary<string, double> timeStamps = new Dictionary<string, double>();
	
	private static double CurrentTime
	{
		get	
		{
			// Milliseconds elapsed since epochTime on the UTC clock. Only differences between two
			// readings are used.
			return (DateTime.UtcNow - epochTime).TotalMilliseconds;
		}
	}
		
	public static void Begin()
	{
		if (defaultStamp != -1)
		{
			Debug.LogWarning("[CALVETIATimer] Estas lanzando un nuevo timer por defecto sin haber terminado el anterior");
		}
		defaultStamp = CurrentTime;
	}
	
	public static void End(bool inSeconds = false)
	{
		if (defaultStamp == -1)
		{
			Debug.LogError("[CALVETIATimer] No has lanzado ningun timer por defecto");
			return;
		}
		
		if (inSeconds)
		{
			// Divides by 1000, so 2500 ms logs as 2.5 s.
			Debug.Log("[CALVETIATimer] DefaultTimer = " + ((CurrentTime - defaultStamp)/1000.0f) + " s");
		}
		else
		{
			Debug.Log("[CALVETIATimer] DefaultTimer = " + (CurrentTime - defaultStamp) + " ms");
		}
		defaultStamp = -1.0f;
	}
	
	public static void Begin(string timerName)
	{
		if (timeStamps.ContainsKey(timerName))
		{
			Debug.LogWarning("[CALVETIATimer] Estas lanzando un nuevo timer con un nombre ya existente: " + timerName);
		}
		timeStamps[timerName] = CurrentTime;
	}
	
	public static void End(string timerName, bool inSeconds = false)
	{
		if (!timeStamps.ContainsKey(timerName))
		{
			Debug.LogError("[CALVETIATimer] No has lanzado ningun timer con nombre: " + timerName);
			return;
		}
		
		if (inSeconds)
		{
			Debug.Log("[CALVETIATimer] " + timerName + " = " + ((CurrentTime - timeStamps[timerName])/1000.0f) + " s");
		}
		else
		{
			Debug.Log("[CALVETIATimer] " + timerName + " = " + (CurrentTime - timeStamps[timerName]) + " ms");
		}
		// Removing the entry lets the name be started again without the warning.
		timeStamps.Remove(timerName);
	}
}
