// Stand-in for the Unity engine: what an animator reports about its state and transition.
namespace UnityEngine {
    public struct AnimatorStateInfo {
        internal string name;

        public bool IsName(string name) { return this.name != null && this.name == name; }
    }

    // Transitions here take no time, so none is ever in progress.
    public struct AnimatorTransitionInfo {
        public bool IsName(string name) { return false; }
    }
}
