// The host plays Unity's part: Calls stands in for the listeners a prefab's buttons get in Unity's inspector (persistent
// calls, which the engine stand-in does not keep): serialized with the prefab, it adds them as runtime listeners on Awake.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace Host
{
    public class Calls : MonoBehaviour
    {
        [Serializable]
        public class Call
        {
            public Component source;
            public string evt;
            public MonoBehaviour target;
            public string method;
            public string argument;
            public UnityEngine.Object reference;
        }

        public List<Call> calls = new List<Call>();

        // On the source's object: the source's event (a Button's onClick, a MAUMenuButton's onClick, onFocus or
        // onUnfocus, a MAUMenuSlider's onValueChanged) calls target.method() or target.method(argument), the argument
        // converted to the parameter's type (a slider's event passes the slider; a copied call holds "" for none). An
        // object argument is passed as it is (in a copy of the prefab, the copy's own object).
        public static void Add(Component source, MonoBehaviour target, string method, object argument = null, string evt = "onClick")
        {
            Calls holder = source.GetComponent<Calls>() ?? source.gameObject.AddComponent<Calls>();
            UnityEngine.Object reference = argument as UnityEngine.Object;
            string text = argument == null || reference != null ? null : Convert.ToString(argument, CultureInfo.InvariantCulture);
            holder.calls.Add(new Call { source = source, evt = evt, target = target, method = method, argument = text, reference = reference });
        }

        private void Awake()
        {
            foreach (Call call in calls)
            {
                Call c = call;
                Type type = c.source.GetType();
                switch (type.GetProperty(c.evt)?.GetValue(c.source) ?? type.GetField(c.evt).GetValue(c.source))
                {
                    case UnityEvent plain:
                        plain.AddListener(() => Run(c, null));
                        break;
                    case UnityEvent<BaseEventData> trigger:
                        trigger.AddListener(data => Run(c, null));
                        break;
                    case UnityEvent<MAUMenuSlider> slider:
                        slider.AddListener(value => Run(c, value));
                        break;
                }
            }
        }

        private static void Run(Call call, object value)
        {
            MethodInfo method = call.target.GetType().GetMethod(call.method);
            ParameterInfo[] parameters = method.GetParameters();
            object[] arguments = new object[parameters.Length];
            for (int i = 0; i < arguments.Length; i++)
            {
                arguments[i] = i > 0 ? Type.Missing : value ?? call.reference ?? (string.IsNullOrEmpty(call.argument) ? Type.Missing
                    : Convert.ChangeType(call.argument, parameters[0].ParameterType, CultureInfo.InvariantCulture));
            }
            method.Invoke(call.target, BindingFlags.DoNotWrapExceptions, null, arguments, null);
        }
    }
}
