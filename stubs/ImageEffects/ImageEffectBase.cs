// Stand-in for Unity's Standard Assets image effect base class ImageEffectBase: holds the effect's
// shader and the material made from it. Rendering is not done here.
using UnityEngine;

public class ImageEffectBase : MonoBehaviour
{
	/// <summary>
	/// The shader that the effect renders with.
	/// </summary>
	public Shader shader;

	private Material m_Material;

	/// <summary>
	/// A material made from shader on first use, kept for the effect's life.
	/// </summary>
	protected Material material
	{
		get
		{
			if (m_Material == null)
			{
				m_Material = new Material(shader);
				m_Material.hideFlags = HideFlags.HideAndDontSave;
			}
			return m_Material;
		}
	}
}
