// Stand-in for the Unity engine: an animation event, sent to the animator's object.
namespace UnityEngine {
    public class AnimationEvent {
        public string functionName;
        public Object objectReferenceParameter;
    }
}
