// The host plays Unity's part: Calls stands in for the listeners a prefab's buttons get in Unity's inspector (persistent
// calls, which the engine stand-in does not keep): serialized with the prefab, it adds them as runtime listeners on Awake.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    public class Calls : MonoBehaviour
    {
        [Serializable]
        public class Call
        {
            public Button button;
            public MonoBehaviour target;
            public string method;
            public int argument;
            public bool withArgument;
        }

        public List<Call> calls = new List<Call>();

        // On the button's object: clicking it calls target.method() or target.method(argument).
        public static void Add(Button button, MonoBehaviour target, string method, int? argument = null)
        {
            Calls holder = button.GetComponent<Calls>() ?? button.gameObject.AddComponent<Calls>();
            holder.calls.Add(new Call { button = button, target = target, method = method, argument = argument ?? 0, withArgument = argument.HasValue });
        }

        private void Awake()
        {
            foreach (Call call in calls)
            {
                Call c = call;
                if (c.withArgument)
                {
                    Action<int> action = (Action<int>)Delegate.CreateDelegate(typeof(Action<int>), c.target, c.method);
                    c.button.onClick.AddListener(() => action(c.argument));
                }
                else
                {
                    c.button.onClick.AddListener((UnityEngine.Events.UnityAction)Delegate.CreateDelegate(typeof(UnityEngine.Events.UnityAction), c.target, c.method));
                }
            }
        }
    }
}
