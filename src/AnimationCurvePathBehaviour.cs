/*
 * Holds a box collider and three per-axis animation curves that describe a path inside the box's
 * bounds; DoSomething has an empty body.
 */
using UnityEngine;

public class AnimationCurvePathBehaviour : MonoBehaviour {
    public BoxCollider boxToMap;
    public AnimationCurve xCurve = new AnimationCurve();
    public AnimationCurve yCurve = new AnimationCurve();
    public AnimationCurve zCurve = new AnimationCurve();

    public void DoSomething() {
        
    }
}
