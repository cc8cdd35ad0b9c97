/*
 * Sets terrain material parameters derived from the mesh bounds and the transform's scale. They
 * are recomputed on Start, which also runs in the editor, and whenever recalculateShaderParameters
 * is called.
 */
using UnityEngine;

[RequireComponent(typeof(Collider))]
[RequireComponent(typeof(Renderer))]
[RequireComponent(typeof(MeshFilter))]
[ExecuteInEditMode]
public class MeshTerrain : MonoBehaviour {
	
	public Color colorSunny = new Color(.5f, .5f, .5f);
	public float additionalColorFactor = 1.0f;
	
	public void recalculateShaderParameters() 
	{
		Bounds bounds = GetComponent<MeshFilter>().sharedMesh.bounds;
		
		// Holds the offset and the inverse size so that (x - min.x) / size.x runs from 0 to 1
		// across the bounds; with min.x = -50 and size.x = 100, x = 0 gives 0.5.
		Vector4 _ControlOffsetScale = new Vector4(bounds.min.x, bounds.min.y, 1 / bounds.size.x, 1 / bounds.size.y); 
		var renderer = GetComponent<Renderer>();
		// These writes change the shared material, so every renderer that uses it is affected.
		if(renderer.sharedMaterial != null ) {
			renderer.sharedMaterial.SetVector("_ControlOffsetScale", _ControlOffsetScale);
			// Each layer's tiling is multiplied by the object's local X and Y scale, with two
			// layers packed per vector as xy and zw.
			renderer.sharedMaterial.SetVector("_Splat01Scale", new Vector4(
				renderer.sharedMaterial.GetTextureScale("_Splat0").x * this.transform.localScale.x, 
				renderer.sharedMaterial.GetTextureScale("_Splat0").y * this.transform.localScale.y,
				renderer.sharedMaterial.GetTextureScale("_Splat1").x * this.transform.localScale.x,
				renderer.sharedMaterial.GetTextureScale("_Splat1").y * this.transform.localScale.y));
			
			renderer.sharedMaterial.SetVector("_Splat23Scale", new Vector4(
				renderer.sharedMaterial.GetTextureScale("_Splat2").x * this.transform.localScale.x, 
				renderer.sharedMaterial.GetTextureScale("_Splat2").y * this.transform.localScale.y,
				renderer.sharedMaterial.GetTextureScale("_Splat3").x * this.transform.localScale.x,
				renderer.sharedMaterial.GetTextureScale("_Splat3").y * this.transform.localScale.y));
			
			renderer.sharedMaterial.SetColor("_Color", this.colorSunny);
			
			renderer.sharedMaterial.SetFloat("_AdditionalColorFactor", additionalColorFactor);
		}
	}
	
	void Start () 
	{	
		recalculateShaderParameters();
		if (gameObject.isStatic)
			Debug.LogWarning("Mesh terrain should not be static --- it messes up vertex coords, wastes memory, and is USELESS for terrain (nothing shares terrain material)");
	}	
}
