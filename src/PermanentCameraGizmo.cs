/*
 * Caches the required Camera component on the first GetCamera call and reuses it.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class PermanentCameraGizmo : MonoBehaviour 
{
	Camera cam;
    public Camera GetCamera()
    {
        if(cam==null)
		{
			cam = GetComponent<Camera>();
		}
		return cam;
    }
}
