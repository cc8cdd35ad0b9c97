// Stand-in for the Unity engine: an animator running a host-built controller on one layer.
using System.Collections.Generic;

namespace UnityEngine {
    public class Animator : Behaviour {
        public RuntimeAnimatorController runtimeAnimatorController;

        float m_Speed = 1;
        readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
        readonly HashSet<string> triggers = new HashSet<string>();
        AnimatorController controller;
        AnimatorState state;
        float stateTime;

        public float speed { get { return m_Speed; } set { m_Speed = value; } }

        /// <summary>
        /// Any name is accepted, declared or not, whereas Unity warns about a parameter the
        /// controller does not have.
        /// </summary>
        public void SetTrigger(string name) { parameters[name] = 1; triggers.Add(name); }
        public void ResetTrigger(string name) { parameters[name] = 0; triggers.Add(name); }
        public void SetInteger(string name, int value) { parameters[name] = value; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) {
            return new AnimatorStateInfo { name = state != null ? state.name : null };
        }

        public AnimatorTransitionInfo GetAnimatorTransitionInfo(int layerIndex) { return new AnimatorTransitionInfo(); }

        internal static void UpdateAll(float dt) {
            foreach (Animator a in FindObjectsOfType<Animator>())
                if (a.enabled && a.runtimeAnimatorController is AnimatorController c)
                    a.Advance(c, dt);
        }

        // Turned off with its GameObject it starts over, from the default state with default parameters, as
        // Unity's does; disabling the component alone (a pause) keeps where it was.
        internal override void Sync() {
            if (gameObject.activeInHierarchy) return;
            state = null;
            parameters.Clear();
            triggers.Clear();
        }

        void Advance(AnimatorController c, float dt) {
            if (state == null || controller != c) {
                controller = c;
                state = null;
                if (c.states.Count == 0) return;
                Enter(c.states[0]);
            }
            stateTime += dt * speed;
            foreach (var t in c.transitions) {
                if (t.from != state && (t.from != null || t.to == state)) continue;
                // Exit time is compared in seconds against the state's length, whereas Unity gives
                // exit time as a normalized fraction of the state's clip.
                if (t.hasExitTime && stateTime < state.length) continue;
                bool holds = true;
                foreach (AnimatorCondition cond in t.conditions) holds &= Holds(cond);
                if (!holds) continue;
                foreach (AnimatorCondition cond in t.conditions)
                    if (cond.mode == AnimatorConditionMode.If && triggers.Contains(cond.parameter)) parameters[cond.parameter] = 0;
                Enter(t.to);
                return;
            }
        }

        bool Holds(AnimatorCondition c) {
            float v;
            parameters.TryGetValue(c.parameter, out v);
            switch (c.mode) {
                case AnimatorConditionMode.If: return v != 0;
                case AnimatorConditionMode.Greater: return v > c.threshold;
                default: return v < c.threshold;
            }
        }

        void Enter(AnimatorState s) {
            state = s;
            stateTime = 0;
            AnimatorStateInfo info = GetCurrentAnimatorStateInfo(0);
            foreach (StateMachineBehaviour b in s.behaviours) b.OnStateEnter(this, info, 0);
            // Every animation event of the state is sent the moment the state is entered, unlike
            // Unity, which sends each event at its own time in the clip.
            foreach (AnimationEvent ev in s.events) gameObject.SendMessage(ev.functionName, ev);
        }
    }
}
