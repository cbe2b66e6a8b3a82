/*
 * Image effect that multiplies the camera image by a vertical color gradient. The gradient is a
 * texture one pixel wide, rebuilt lazily whenever top, bottom or gradientSize differ from the
 * cached copies. A single static material, compiled from the embedded shader source, multiplies
 * the source texture by it during a blit. Start disables the component when image effects or the
 * shader are not supported.
 */
using UnityEngine;

[AddComponentMenu("Image Effects/GradientMultiplier")]
[ExecuteInEditMode]
public class GradientMultiplier : MonoBehaviour {
	private Texture2D _grad;
	
	public Color top;
	public Color bottom;
	public int gradientSize = 32;

	Texture2D gradient {
		get {
			if(top != _gt || bottom != _gb || _grad == null || _gs != gradientSize) {
				if(_grad != null) {
					DestroyImmediate(_grad);
				}
				_grad = new Texture2D(1, gradientSize, TextureFormat.ARGB32, false);
				Color[] colors = new Color[gradientSize];
				for(int i = 0;  i < gradientSize; i++) {
					// Row 0 is bottom and the last row is top; with gradientSize 32, row 16 uses t
					// = 16/31, about 0.52.
					colors[i] = Color.Lerp(bottom, top, (float)i / (float)(gradientSize - 1));
				}
				_grad.SetPixels(colors);
				_grad.Apply();
				_gt = top;
				_gb = bottom;
				_gs = gradientSize;
			}
			return _grad;
		}
	}
	
	private static Material m_Material;
	protected static Material material 
	{
		get {
			if(m_Material == null) {
				m_Material = new Material(matString);
				m_Material.hideFlags = HideFlags.HideAndDontSave;
				m_Material.shader.hideFlags = HideFlags.HideAndDontSave;
			}
			return m_Material;
		}
	}
	
	/// <summary>
	/// The material is static and shared by every instance, so disabling any one destroys it for
	/// all; the next access to material builds it again.
	/// </summary>
	protected void OnDisable() {
		if(m_Material) {
			DestroyImmediate(m_Material.shader);
			DestroyImmediate(m_Material);
		}
	}
	
	protected void Start() {
		if(!SystemInfo.supportsImageEffects)
		{
			enabled = false;
			return;	
		}
		if(!material.shader.isSupported)
		{
			enabled = false;
			return;	
		}
	}
	
	// Called by camera to apply image effect
	public void OnRenderImage (RenderTexture source, RenderTexture destination) {
		material.SetTexture("_Gradient", gradient);
		Graphics.Blit (source, destination, material);
	}

	/// <summary>
	/// These hold the inputs of the last built gradient and are compared against top, bottom and
	/// gradientSize to decide when to rebuild.
	/// </summary>
	private Color _gt = Color.clear;
	private Color _gb = Color.clear;
	private int _gs = -1;

	private static string matString = "Shader \"GradientBlend\" {\n\tProperties\n\t{ \n\t\t_MainTex\t(\"\", any)\t= \"\" {} \n\t\t_Gradient\t(\"\", any)\t= \"\" {}\n\t}\n\tSubShader \n\t{\n\t\tPass \n\t\t{\n\t\t\tZTest Always Cull Off ZWrite Off Fog { Mode Off }\n\t\t\tSetTexture [_MainTex] {combine texture}\n\t\t\tSetTexture [_Gradient] {combine texture * previous}\n\t\t}\n\t}\n\tFallback off\n}";
			
}
