using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Lets Hunt/Blur Selective")]
public class BlurEffectSelective : MonoBehaviour
{
	public Shader blurShader = null;
	public Shader selectiveShader = null;
	private static Material m_blurMaterial = null;
	private static Material m_selectiveMaterial = null;

	public Texture2D SelectiveBlurTex;

	public int iterations = 3;

	public float blurSpread = 0.6f;

	public float blurFactor = 1;
	
	protected Material blurMaterial
	{
		get
		{
			if( m_blurMaterial == null )
			{
				m_blurMaterial = new Material( blurShader );
				m_blurMaterial.hideFlags = HideFlags.HideAndDontSave;
			}

			return m_blurMaterial;
		}
	}

	protected Material selectiveMaterial
	{
		get
		{
			if( m_selectiveMaterial == null )
			{
				m_selectiveMaterial = new Material( selectiveShader );
				m_selectiveMaterial.hideFlags = HideFlags.HideAndDontSave;
			}

			return m_selectiveMaterial;
		}
	}

	protected void OnDisable()
	{
		if( m_blurMaterial )
		{
			DestroyImmediate( m_blurMaterial );
		}
		
		if( m_selectiveMaterial )
		{
			DestroyImmediate( m_selectiveMaterial );
		}
	}

	protected void Start()
	{
		if( !SystemInfo.supportsImageEffects )
		{
			enabled = false;
			return;
		}
		
		if( !blurShader || !blurMaterial.shader.isSupported )
		{
			enabled = false;
			return;
		}
		
		if( !selectiveShader || !selectiveMaterial.shader.isSupported )
		{
			enabled = false;
			return;
		}
	}

	public void FourTapCone (RenderTexture source, RenderTexture dest, int iteration)
	{
		float off = 0.5f + iteration*blurSpread;
		Graphics.BlitMultiTap (source, dest, blurMaterial,
		                      new Vector2(-off, -off),
		                      new Vector2(-off,  off),
		                      new Vector2( off,  off),
		                      new Vector2( off, -off)
		);
	}

	void DownSample4x (RenderTexture source, RenderTexture dest)
	{
		float off = 1.0f;
		Graphics.BlitMultiTap (source, dest, blurMaterial,
		                      new Vector2(-off, -off),
		                      new Vector2(-off,  off),
		                      new Vector2( off,  off),
		                      new Vector2( off, -off)
		);
	}

	void OnRenderImage (RenderTexture source, RenderTexture destination)
	{
		RenderTexture buffer = RenderTexture.GetTemporary(source.width/4, source.height/4, 0);
		RenderTexture buffer2 = RenderTexture.GetTemporary(source.width/4, source.height/4, 0);

		DownSample4x (source, buffer);

		bool oddEven = true;
		for(int i = 0; i < iterations; i++)
		{
			if (oddEven)
				FourTapCone (buffer, buffer2, i);
			else
				FourTapCone (buffer2, buffer, i);
			oddEven = !oddEven;
		}
		
		RenderTexture workBuff = (oddEven) ? buffer : buffer2;

		selectiveMaterial.SetTexture ("_SelectiveBlurTex", SelectiveBlurTex);
		// Not sure why, but this copies offset exactly.
		// Just don't blur with tiling.
		selectiveMaterial.SetTextureOffset ("_SelectiveBlurTex", blurMaterial.GetTextureOffset("_MainTex"));
		selectiveMaterial.SetTextureScale ("_SelectiveBlurTex", blurMaterial.GetTextureScale("_MainTex"));

		selectiveMaterial.SetTexture ("_OriginalTex", source);
		// Not sure why, but this copies offset exactly.
		// Just don't blur with tiling.
		selectiveMaterial.SetTextureOffset ("_OriginalTex", blurMaterial.GetTextureOffset("_MainTex"));
		selectiveMaterial.SetTextureScale ("_OriginalTex", blurMaterial.GetTextureScale("_MainTex"));

		selectiveMaterial.SetFloat ("_BlurFactor", blurFactor);

		Graphics.Blit (workBuff, destination, selectiveMaterial);

		RenderTexture.ReleaseTemporary(buffer);
		RenderTexture.ReleaseTemporary(buffer2);
	}
}
