using UnityEngine;

public class AnimationCurvePathFollowerBehaviour : MonoBehaviour {
    public AnimationCurvePathBehaviour path;
    public float duration = 5f;

    void Start () {
        // The start point is the box minimum plus the curve values at time 0, scaled by the box
        // size. For example, a yCurve value of 0.5 on a box 4 tall gives min.y + 2.
        var point = path.boxToMap.bounds.min + new Vector3(path.xCurve.Evaluate(0) * path.boxToMap.bounds.size.x,
            path.yCurve.Evaluate(0) * path.boxToMap.bounds.size.y,
            path.zCurve.Evaluate(0) * path.boxToMap.bounds.size.z);
        // Only sets the start position; Update does nothing.
        transform.position = point;
	}
	
	void Update () {

	}
}
