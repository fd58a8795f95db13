// Stand-in of the Unity engine: RuntimeAnimatorController. Unity compiles its controllers from editor assets; the
// stand-in lets a controller be declared in code instead (all of it stand-in only): parameters, layers, states (with
// their length, speed and StateMachineBehaviours) and transitions. A blank controller has one layer,
// "Base Layer", and nothing else. The first state declared on a layer is its default state.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        [Serializable]
        public class Layer
        {
            public string name = "Base Layer";
            public float defaultWeight = 1f;
        }

        [Serializable]
        public class State
        {
            public string name;
            public int layer;
            public float length = 1f;
            public float speed = 1f;
            public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        }

        public enum ConditionMode { If, IfNot, Greater, Less, Equals, NotEqual }

        // From the state named `from` (null: from any other state) to the state `to`, when the condition on `parameter`
        // holds (a trigger is consumed) and, if exitTime >= 0, the state's normalizedTime has reached exitTime. A
        // transition needs a parameter, an exit time or both.
        [Serializable]
        public class Transition
        {
            public string from;
            public string to;
            public string parameter;
            public ConditionMode mode = ConditionMode.If;
            public float threshold;
            public float exitTime = -1f;
        }

        public List<AnimatorControllerParameter> parameters = new List<AnimatorControllerParameter>();
        public List<Layer> layers = new List<Layer> { new Layer() };
        public List<State> states = new List<State>();
        public List<Transition> transitions = new List<Transition>();

        [NonSerialized] private HashSet<long> m_Played;

        public RuntimeAnimatorController() { }

        // (layer, state hash) of the states played with this controller.
        internal HashSet<long> played { get { return m_Played ??= new HashSet<long>(); } }

        internal State FindState(int layer, int hash)
        {
            if (layer < 0 || layer >= layers.Count) return null;
            string layerName = layers[layer].name;
            foreach (State s in states)
            {
                if (s.layer != layer || s.name == null) continue;
                if (Animator.StringToHash(s.name) == hash || Animator.StringToHash(layerName + "." + s.name) == hash) return s;
            }
            return null;
        }
    }
}
