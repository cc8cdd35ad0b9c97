/*
 * Offsets each layer's anchored position from its basePosition by moveMultiplier times the x and y
 * of the gyroscope's gravity, in FixedUpdate. Start destroys the component.
 */
using System;
using UnityEngine;

public class GyroLayersAnimator : MonoBehaviour {
    public LayerInfo[] layers = new LayerInfo[0];

    [Serializable]
    public class LayerInfo {
        public RectTransform transform;
        [HideInInspector]
        public Vector2 basePosition;
        public float moveMultiplier = 1;
    }

    void Start () {
        Destroy(this);
	}

    void FixedUpdate () {
        foreach(var layerInfo in layers) {
            layerInfo.transform.anchoredPosition = layerInfo.basePosition + layerInfo.moveMultiplier * (Vector2)Input.gyro.gravity;
        }
	}
}
