/*
 * Image effect that copies each rendered frame to the destination through the base class material.
 */
using UnityEngine;
using UnityStandardAssets.ImageEffects;

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Lets Hunt/Null Effect")]
public class NullEffect : ImageEffectBase {
    void OnRenderImage(RenderTexture source, RenderTexture destination) {
        material.mainTexture = source;
        Graphics.Blit(source, destination, material);
    }

}
