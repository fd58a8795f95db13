/*
 * Static publish/subscribe hub keyed by GameEvent. Listeners are stored per event with a priority
 * and a one-shot flag. Send calls them from Highest to Lowest priority and stops as soon as a
 * callback returns true. While any Send is running, sendingMessage is above zero, so AddListener
 * and RemoveListener only queue their change. ProcessPendingListeners applies those changes once
 * the outermost Send has finished. Send also skips and later drops listeners whose Unity target
 * was destroyed, when IsOtherBlockCallback accepts their type name.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

// Para anadir un nuevo mensaje basta con crear la linea en la entrada correspondiente del enumerado GameEvent

public static class MAUMessaging
{	
	public delegate bool Callback(GameEvent gameEvent, params object[] param);
	
	/// <summary>
	/// Send walks these values in ascending order of their underlying value, so Highest runs first
	/// and Lowest last.
	/// </summary>
	public enum Priority
	{
		Highest,
		High,
		Medium,
		Low,
		Lowest,
	}
	
	private class Listener
	{
		public Callback callback;
		public Priority priority;
		public bool oneShot;
	}

	private static Dictionary<GameEvent, List<Listener>> eventTable = new Dictionary<GameEvent, List<Listener>>();
	private static int sendingMessage = 0;
	
	// Para evitar mods mientras se esta propagando
	private static Dictionary<Callback, GameEvent> listenersPendingToBeRemoved = new Dictionary<Callback, GameEvent>();
	/// <summary>
	/// Each deferred AddListener gets its own entry, even for the same callback, because this queue
	/// is keyed by Listener object. The removal queue above is keyed by callback, so a second
	/// deferred removal of the same callback replaces the first.
	/// </summary>
	private static Dictionary<Listener, GameEvent> listenersPendingToBeAdded = new Dictionary<Listener, GameEvent>();
	private static List<Listener> orphanListeners = new List<Listener>(); // listeners huerfanos, son de un bloque ayudante que no esta cargado y no se han desregistrado

	public static void AddListener(GameEvent gameEvent, Callback handler, bool oneShot = false)
	{
		AddListener(gameEvent, handler, Priority.Medium, oneShot);
	}
	
	public static void AddListener(GameEvent gameEvent, Callback handler, Priority priority, bool oneShot = false)
	{
		Listener listener = new Listener();
		listener.callback = handler;
		listener.priority = priority;
		listener.oneShot = oneShot;

		if (sendingMessage > 0)
		{
			listenersPendingToBeAdded[listener] = gameEvent;
		}
		else
		{
			AddListener(gameEvent, listener);
		}
	}

	private static void AddListener(GameEvent gameEvent, Listener listener)
	{
		List<Listener> listenerList;
		if (eventTable.TryGetValue(gameEvent, out listenerList) == false)
		{
			eventTable.Add(gameEvent, new List<Listener>());
			listenerList = eventTable[gameEvent];
		}

		// Listeners are appended, so those of equal priority run in registration order, and the
		// same handler may be registered more than once.
		listenerList.Add(listener);
	}
	
	/// <summary>
	/// Only the first listener with this callback is removed, so a handler registered twice needs
	/// two calls.
	/// </summary>
	public static void RemoveListener(GameEvent gameEvent, Callback handler)
	{
		if (sendingMessage > 0)
		{
			listenersPendingToBeRemoved[handler] = gameEvent;
		}
		else
		{
			List<Listener> listenerList;
			if (eventTable.TryGetValue(gameEvent, out listenerList) == false)
			{
				return;
			}
			
			Listener listener = null;
			foreach(Listener l in listenerList)
			{
				if (l.callback == handler)
				{
					listener = l;
					break;
				}
			}
			
			if (listener != null)
			{
				listenerList.Remove(listener);
			}
		}
	}

    /// <summary>
    /// True for names starting with "AI". Also true when the first character differs from the
    /// loaded block and the next two are digits. With block 'A' loaded, "B01InGameScreen" gives
    /// true and "A01InGameScreen" gives false. "MAUMenu" gives false because its 'A' is not a
    /// digit.
    /// </summary>
    private static bool IsOtherBlockCallback(string name)
    {
        // Caso especial para listener de IA, siempre es valido
        if (name.StartsWith("AI"))
        {
            return true;
        }

        char currentBlock = name[0];
        if (currentBlock != MAUWorld.Instance.CurrentLoadedBlock) // si es el bloque actualmente cargado, no nos importa
        {
            // Es del tipo X00InGameScreen, lo que esperamos
            if (char.IsNumber(name[1]) && char.IsNumber(name[2]))
            {
                return true;
            }
        }

        return false;
    }

	public static bool Send(GameEvent gameEvent, params object[] param)
	{
		List<Listener> listenerList = new List<Listener>();
		if (eventTable.TryGetValue(gameEvent, out listenerList) == false)
		{
			return false;
		}

		sendingMessage++;
		
		bool stop = false;
		try
		{
			foreach(object priorityObj in Enum.GetValues(typeof(Priority)))
			{
				Priority priority = (Priority)priorityObj;
				// The whole list is scanned once per priority, so each listener is checked five
				// times but called only in the pass for its own priority.
				foreach(Listener listener in listenerList)
				{
                    // Un listener de un objeto Unity destruido de otro bloque queda huerfano
                    if (listener.callback.Target is UnityEngine.Object && (listener.callback.Target as UnityEngine.Object) == null &&
                        IsOtherBlockCallback(listener.callback.Method.ReflectedType.ToString()))
                    {
                        if (!orphanListeners.Contains(listener))
                        {
                            orphanListeners.Add(listener);
                            UnityEngine.Debug.LogError("[CALVETIAMessaging] Listener huerfano: {" + gameEvent.ToString() + "} " + listener.callback.Method.ReflectedType.ToString() + "::" + listener.callback.Method.ToString());
                        }

                        continue; // skip this listener
                    }

					if (listener.priority == priority)
					{
						stop = listener.callback(gameEvent, param);

						if (listener.oneShot)
						{
							// Send has raised sendingMessage, so this only queues the removal; the
							// listener leaves the list after the outermost Send ends.
							RemoveListener(gameEvent, listener.callback);
						}
					
						if (stop)
						{
							break;
						}
					}
				}
			
				if (stop)
				{
					break;
				}
			}

            // Orphans are removed directly here, after the loops, even when a callback stopped the
            // dispatch.
            if (orphanListeners.Count > 0)
            {
                foreach (var orphaned in orphanListeners)
                {
                    eventTable[gameEvent].Remove(orphaned);
                }
                orphanListeners.Clear();
            }

		}
		finally
		{
			// This sits in finally so that an exception from a callback still lowers the counter
			// and applies the queued changes.
			sendingMessage--;
			ProcessPendingListeners();
		}
		
		return stop;
	}

	/// <summary>
	/// Does nothing inside a nested Send. At depth zero it applies queued removals first, then
	/// queued additions.
	/// </summary>
	private static void ProcessPendingListeners()
	{
		if (sendingMessage == 0)
		{
			if (listenersPendingToBeRemoved.Count > 0)
			{
				foreach(KeyValuePair<Callback, GameEvent> entry in listenersPendingToBeRemoved)
				{
					RemoveListener(entry.Value, entry.Key);
				}
				UnityEngine.Debug.Log("[CALVETIAMessaging] Removed " + listenersPendingToBeRemoved.Count + " pending listeners");
				listenersPendingToBeRemoved.Clear();
			}

			if (listenersPendingToBeAdded.Count > 0)
			{
				foreach(KeyValuePair<Listener, GameEvent> entry in listenersPendingToBeAdded)
				{
					AddListener(entry.Value, entry.Key);
				}
				UnityEngine.Debug.Log("[CALVETIAMessaging] Added " + listenersPendingToBeAdded.Count + " pending listeners");
				listenersPendingToBeAdded.Clear();
			}
		}
	}
}
