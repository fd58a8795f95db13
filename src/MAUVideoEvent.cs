/*
 * Holds one timed video event's time, receiver, function name, parameter and sent flag.
 */
using System;
using UnityEngine;

[Serializable]
public class MAUVideoEvent
{
    public float Time;
    public GameObject Receiver;
    public string Function = string.Empty;
    public string Parameter = string.Empty;
    public bool Sent;
}
