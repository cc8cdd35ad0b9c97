// Stand-in for the Unity engine: the animator controller asset, built by the host.
using System.Collections.Generic;

namespace UnityEngine {
    public class RuntimeAnimatorController : Object {
    }

    /// <summary>
    /// Unity's controller lives in UnityEditor.Animations and exists only in the editor; this one
    /// is usable at runtime.
    /// </summary>
    public class AnimatorController : RuntimeAnimatorController {
        internal readonly List<AnimatorState> states = new List<AnimatorState>();
        internal readonly List<(AnimatorState from, AnimatorState to, bool hasExitTime, AnimatorCondition[] conditions)> transitions =
            new List<(AnimatorState, AnimatorState, bool, AnimatorCondition[])>();

        // The first state added is the default state.
        public AnimatorState AddState(string name, float length = 1f) {
            var state = new AnimatorState { name = name, length = length };
            states.Add(state);
            return state;
        }

        // from null: from any state.
        public void AddTransition(AnimatorState from, AnimatorState to, bool hasExitTime, params AnimatorCondition[] conditions) {
            transitions.Add((from, to, hasExitTime, conditions));
        }
    }

    public class AnimatorState {
        public string name;
        public float length;
        public List<StateMachineBehaviour> behaviours = new List<StateMachineBehaviour>();
        public List<AnimationEvent> events = new List<AnimationEvent>();
    }

    public enum AnimatorConditionMode { If, Greater, Less }

    public struct AnimatorCondition {
        public AnimatorConditionMode mode;
        public string parameter;
        public float threshold;

        public AnimatorCondition(AnimatorConditionMode mode, string parameter, float threshold = 0) {
            this.mode = mode;
            this.parameter = parameter;
            this.threshold = threshold;
        }
    }
}
