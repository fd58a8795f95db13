// Stand-in of the Unity engine: Animator. Parameters are kept by name hash; each layer has a current state whose
// normalizedTime advances on the clock by deltaTime * speed * state speed / state length (1 s unless the controller
// declares it). Play/CrossFade change the state at once; the state's StateMachineBehaviours (per-animator copies of
// those the controller declares) get OnStateExit/OnStateEnter at the next update, then OnStateUpdate and OnStateMove
// each update. The controller's declared transitions (stand-in only) are followed. A trigger that no transition
// consumes reads false after the next update.
using System;
using System.Collections.Generic;
using State = UnityEngine.RuntimeAnimatorController.State;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private static readonly uint[] s_Crc = BuildCrcTable();
        private static readonly Dictionary<int, string> s_Names = new Dictionary<int, string>();

        [SerializeField] private RuntimeAnimatorController m_Controller;
        [SerializeField] private Avatar m_Avatar;
        [SerializeField] private bool m_ApplyRootMotion;
        [SerializeField] private AnimatorCullingMode m_CullingMode = AnimatorCullingMode.AlwaysAnimate;
        [SerializeField] private AnimatorUpdateMode m_UpdateMode = AnimatorUpdateMode.Normal;
        [SerializeField] private float m_Speed = 1f;

        [NonSerialized] private bool m_Bound;
        [NonSerialized] private RuntimeAnimatorController m_BoundController;
        [NonSerialized] private Dictionary<int, float> m_Values;
        [NonSerialized] private HashSet<int> m_Triggers;
        [NonSerialized] private LayerState[] m_Layers;
        [NonSerialized] private HashSet<long> m_Played;
        [NonSerialized] private Dictionary<State, StateMachineBehaviour[]> m_Behaviours;

        private sealed class LayerState
        {
            public string name;
            public float weight;
            public bool hasState;
            public State state;
            public int fullHash, shortHash;
            public float normalizedTime;
            public bool enterPending, exitPending;
            public State exitState;
            public AnimatorStateInfo exitInfo;
        }

        public RuntimeAnimatorController runtimeAnimatorController
        {
            get { return m_Controller; }
            set { m_Controller = value; m_Bound = false; }
        }

        public Avatar avatar { get { return m_Avatar; } set { m_Avatar = value; } }
        public bool applyRootMotion { get { return m_ApplyRootMotion; } set { m_ApplyRootMotion = value; } }
        public AnimatorCullingMode cullingMode { get { return m_CullingMode; } set { m_CullingMode = value; } }
        public AnimatorUpdateMode updateMode { get { return m_UpdateMode; } set { m_UpdateMode = value; } }
        public float speed { get { return m_Speed; } set { m_Speed = value; } }

        // CRC-32 of the UTF-8 bytes: stable across runs.
        public static int StringToHash(string name)
        {
            name ??= string.Empty;
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in System.Text.Encoding.UTF8.GetBytes(name)) crc = s_Crc[(crc ^ b) & 0xFF] ^ (crc >> 8);
            int hash = (int)~crc;
            lock (s_Names) s_Names[hash] = name;
            return hash;
        }

        private static uint[] BuildCrcTable()
        {
            uint[] table = new uint[256];
            for (uint n = 0; n < 256; n++)
            {
                uint c = n;
                for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                table[n] = c;
            }
            return table;
        }

        #region Parameters

        public AnimatorControllerParameter[] parameters
        {
            get { return m_Controller == null ? Array.Empty<AnimatorControllerParameter>() : m_Controller.parameters.ToArray(); }
        }

        /// <summary>
        /// Any name or id is accepted here. A parameter the controller does not declare reads as 0
        /// or false, and setting it stores it, where Unity warns that the parameter does not exist.
        /// </summary>
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { Bind(); return m_Triggers.Contains(id) || GetValue(id) != 0f; }
        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { Bind(); m_Values[id] = value ? 1f : 0f; }
        public float GetFloat(string name) { Bind(); return GetValue(StringToHash(name)); }
        public void SetFloat(string name, float value) { Bind(); m_Values[StringToHash(name)] = value; }
        public int GetInteger(string name) { Bind(); return (int)GetValue(StringToHash(name)); }
        public void SetInteger(string name, int value) { Bind(); m_Values[StringToHash(name)] = value; }
        public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
        public void SetTrigger(int id) { Bind(); m_Triggers.Add(id); }
        public void ResetTrigger(string name) { ResetTrigger(StringToHash(name)); }
        public void ResetTrigger(int id) { Bind(); m_Triggers.Remove(id); }

        private float GetValue(int id) { return m_Values.TryGetValue(id, out float v) ? v : 0f; }

        #endregion

        #region Layers and states

        public int layerCount { get { Bind(); return m_Layers.Length; } }
        public string GetLayerName(int layerIndex) { Bind(); return ValidLayer(layerIndex) ? m_Layers[layerIndex].name : null; }
        public float GetLayerWeight(int layerIndex) { Bind(); return ValidLayer(layerIndex) ? m_Layers[layerIndex].weight : 0f; }

        public void SetLayerWeight(int layerIndex, float weight)
        {
            Bind();
            if (ValidLayer(layerIndex)) m_Layers[layerIndex].weight = weight;
        }

        private bool ValidLayer(int layerIndex) { return layerIndex >= 0 && layerIndex < m_Layers.Length; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Bind();
            return ValidLayer(layerIndex) && m_Layers[layerIndex].hasState ? Info(m_Layers[layerIndex]) : default;
        }

        // A state the controller declares, or one that has been played with this controller.
        public bool HasState(int layerIndex, int stateID)
        {
            Bind();
            if (!ValidLayer(layerIndex)) return false;
            if (m_Controller != null && m_Controller.FindState(layerIndex, stateID) != null) return true;
            return PlayedSet().Contains(LayerKey(layerIndex, stateID));
        }

        public void Play(string stateName) { Play(StringToHash(stateName), -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer, float normalizedTime) { Play(StringToHash(stateName), layer, normalizedTime); }

        // A normalizedTime of -Infinity keeps the state running if it is already the current one, else starts it at 0.
        public void Play(int stateNameHash, int layer, float normalizedTime)
        {
            Bind();
            if (m_Layers.Length == 0) return;
            if (layer < 0)
            {
                layer = 0;
                if (m_Controller != null)
                {
                    for (int i = 0; i < m_Layers.Length; i++)
                    {
                        if (m_Controller.FindState(i, stateNameHash) != null) { layer = i; break; }
                    }
                }
            }
            if (!ValidLayer(layer)) return;
            LayerState l = m_Layers[layer];
            Resolve(layer, stateNameHash, out State decl, out int full, out int shortHash);
            if (float.IsNegativeInfinity(normalizedTime))
            {
                if (l.hasState && l.fullHash == full) return;
                normalizedTime = 0f;
            }
            // A state the controller does not declare is still entered here, with no clip and
            // speed 1. Unity instead warns that the state could not be found and keeps the current
            // state.
            SetState(layer, decl, full, shortHash, normalizedTime);
        }


        // The stand-in does not blend: the state changes at once.
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
        {
            Play(stateHashName, layer, normalizedTimeOffset);
        }

        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration) { CrossFadeInFixedTime(StringToHash(stateName), fixedTransitionDuration, -1, 0f); }

        public void CrossFadeInFixedTime(int stateHashName, float fixedTransitionDuration, int layer = -1, float fixedTimeOffset = 0f)
        {
            Bind();
            int target = layer < 0 ? 0 : layer;
            State decl = m_Controller != null ? m_Controller.FindState(target, stateHashName) : null;
            float length = decl != null && decl.length > 0 ? decl.length : 1f;
            Play(stateHashName, layer, fixedTimeOffset / length);
        }

        private void Resolve(int layer, int hash, out State decl, out int full, out int shortHash)
        {
            string layerName = m_Layers[layer].name;
            decl = m_Controller != null ? m_Controller.FindState(layer, hash) : null;
            if (decl != null)
            {
                full = StringToHash(layerName + "." + decl.name);
                shortHash = StringToHash(decl.name);
                return;
            }
            string name;
            lock (s_Names) s_Names.TryGetValue(hash, out name);
            full = shortHash = hash;
            if (name == null) return;
            if (name.StartsWith(layerName + ".", StringComparison.Ordinal)) shortHash = StringToHash(name.Substring(layerName.Length + 1));
            else full = StringToHash(layerName + "." + name);
        }

        private void SetState(int layer, State decl, int full, int shortHash, float normalizedTime)
        {
            LayerState l = m_Layers[layer];
            if (l.hasState && !l.enterPending)
            {
                l.exitPending = true;
                l.exitState = l.state;
                l.exitInfo = Info(l);
            }
            l.hasState = true;
            l.state = decl;
            l.fullHash = full;
            l.shortHash = shortHash;
            l.normalizedTime = normalizedTime;
            l.enterPending = true;
            HashSet<long> played = PlayedSet();
            played.Add(LayerKey(layer, full));
            played.Add(LayerKey(layer, shortHash));
        }

        private AnimatorStateInfo Info(LayerState l)
        {
            State s = l.state;
            return new AnimatorStateInfo(l.fullHash, l.shortHash, l.normalizedTime);
        }

        private static long LayerKey(int layer, int hash) { return ((long)layer << 32) | (uint)hash; }

        // States played are remembered by the controller (so a new animator with it knows them), else by the animator.
        private HashSet<long> PlayedSet() { return m_Controller != null ? m_Controller.played : (m_Played ??= new HashSet<long>()); }

        #endregion

        #region Update

        // Sets parameters, layers and default states up again whenever the controller changed (Unity rebinds too).
        private void Bind()
        {
            if (m_Bound && ReferenceEquals(m_BoundController, m_Controller)) return;
            m_Bound = true;
            m_BoundController = m_Controller;
            m_Values = new Dictionary<int, float>();
            m_Triggers = new HashSet<int>();
            m_Behaviours = new Dictionary<State, StateMachineBehaviour[]>();
            RuntimeAnimatorController c = m_Controller;
            if (c == null)
            {
                m_Layers = Array.Empty<LayerState>();
                return;
            }
            foreach (AnimatorControllerParameter p in c.parameters)
            {
                if (p.type == AnimatorControllerParameterType.Float) m_Values[p.nameHash] = p.defaultFloat;
                else if (p.type == AnimatorControllerParameterType.Int) m_Values[p.nameHash] = p.defaultInt;
                else if (p.type == AnimatorControllerParameterType.Bool) m_Values[p.nameHash] = p.defaultBool ? 1f : 0f;
            }
            m_Layers = new LayerState[c.layers.Count];
            for (int i = 0; i < m_Layers.Length; i++)
            {
                m_Layers[i] = new LayerState { name = c.layers[i].name, weight = i == 0 ? 1f : c.layers[i].defaultWeight };
                // The layer starts in the first state the controller's list gives for it, not in a
                // separately marked default state as in Unity. Its OnStateEnter waits for the
                // first update.
                foreach (State s in c.states)
                {
                    if (s.layer != i || s.name == null) continue;
                    SetState(i, s, StringToHash(m_Layers[i].name + "." + s.name), StringToHash(s.name), 0f);
                    break;
                }
            }
        }

        internal override void EngineUpdate(float deltaTime)
        {
            base.EngineUpdate(deltaTime);
            Bind();
            int[] toConsume = new int[m_Triggers.Count];
            m_Triggers.CopyTo(toConsume);
            for (int i = 0; i < m_Layers.Length; i++)
            {
                LayerState l = m_Layers[i];
                FirePending(l, i);
                if (!l.hasState) continue;
                float length = l.state != null && l.state.length > 0 ? l.state.length : 1f;
                // The time advances on the deltaTime given to this update, whatever updateMode and
                // cullingMode say, and applyRootMotion moves nothing. In Unity, UnscaledTime
                // ignores Time.timeScale, culling can pause the animation, and root motion moves
                // the transform.
                l.normalizedTime += deltaTime * m_Speed * (l.state != null ? l.state.speed : 1f) / length;
                if (FollowTransition(l, i)) FirePending(l, i);
                StateMachineBehaviour[] behaviours = BehavioursOf(l.state);
                foreach (StateMachineBehaviour b in behaviours) b.OnStateUpdate(this, Info(l), i);
                foreach (StateMachineBehaviour b in behaviours) b.OnStateMove(this, Info(l), i);
            }
            // Unity keeps a trigger set until a transition consumes it or ResetTrigger is called.
            // A trigger set during this update, for example by a behaviour, is not in the copy and
            // lasts one more update.
            foreach (int id in toConsume) m_Triggers.Remove(id);
        }

        private void FirePending(LayerState l, int layer)
        {
            if (!l.enterPending) return;
            l.enterPending = false;
            if (l.exitPending)
            {
                l.exitPending = false;
                foreach (StateMachineBehaviour b in BehavioursOf(l.exitState)) b.OnStateExit(this, l.exitInfo, layer);
            }
            foreach (StateMachineBehaviour b in BehavioursOf(l.state)) b.OnStateEnter(this, Info(l), layer);
        }

        private bool FollowTransition(LayerState l, int layer)
        {
            if (m_Controller == null) return false;
            foreach (RuntimeAnimatorController.Transition t in m_Controller.transitions)
            {
                if (t == null || t.to == null) continue;
                int toHash = StringToHash(t.to);
                State to = m_Controller.FindState(layer, toHash);
                if (to == null) continue;
                if (t.from == null ? l.shortHash == toHash : l.shortHash != StringToHash(t.from)) continue;
                bool hasCondition = !string.IsNullOrEmpty(t.parameter);
                if (!hasCondition && t.exitTime < 0) continue;
                if (t.exitTime >= 0 && l.normalizedTime < t.exitTime) continue;
                if (hasCondition && !Holds(t)) continue;
                if (hasCondition) m_Triggers.Remove(StringToHash(t.parameter));
                SetState(layer, to, StringToHash(l.name + "." + to.name), toHash, 0f);
                return true;
            }
            return false;
        }

        private bool Holds(RuntimeAnimatorController.Transition t)
        {
            int id = StringToHash(t.parameter);
            float v = GetValue(id);
            switch (t.mode)
            {
                case RuntimeAnimatorController.ConditionMode.If: return m_Triggers.Contains(id) || v != 0f;
                case RuntimeAnimatorController.ConditionMode.IfNot: return !m_Triggers.Contains(id) && v == 0f;
                case RuntimeAnimatorController.ConditionMode.Greater: return v > t.threshold;
                case RuntimeAnimatorController.ConditionMode.Less: return v < t.threshold;
                case RuntimeAnimatorController.ConditionMode.Equals: return v == t.threshold;
                default: return v != t.threshold;
            }
        }

        // Each animator works with its own copies of the controller's behaviours, as in Unity.
        private StateMachineBehaviour[] BehavioursOf(State state)
        {
            if (state == null || state.behaviours == null || state.behaviours.Count == 0) return Array.Empty<StateMachineBehaviour>();
            if (!m_Behaviours.TryGetValue(state, out StateMachineBehaviour[] copies))
            {
                copies = new StateMachineBehaviour[state.behaviours.Count];
                for (int i = 0; i < copies.Length; i++) copies[i] = state.behaviours[i] == null ? null : Instantiate(state.behaviours[i]);
                copies = Array.FindAll(copies, b => b != null);
                m_Behaviours[state] = copies;
            }
            return copies;
        }

        #endregion
    }
}
