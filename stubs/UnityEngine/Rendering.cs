// Stand-in for the Unity engine: textures, materials, shaders, renderers, lights, particles, GL,
// Graphics, GUIText, Gizmos, terrain and cloth. Nothing is drawn: state is kept so it reads back.
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public enum TextureFormat { RGB24 = 3, ARGB32 = 5 }
	public enum TextureWrapMode { Repeat, Clamp }

	public class Font : Object
	{
		public Font(string name) { this.name = name; }
	}

	public class Texture : Object
	{
		internal int w, h;
		public virtual int width { get { return w; } }
		public virtual int height { get { return h; } }
		public TextureWrapMode wrapMode;
	}

	/// <summary>A texture whose pixels are kept (bottom row first, as Unity).</summary>
	public class Texture2D : Texture
	{
		Color[] pixels;
		public TextureFormat format { get; private set; }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.format = format;
			w = Mathf.Max(0, width);
			h = Mathf.Max(0, height);
			pixels = new Color[w * h];
		}

		public override int width { get { return w; } }
		public override int height { get { return h; } }

		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < w && y < h) pixels[y * w + x] = color;
		}

		public Color[] GetPixels() { return (Color[])pixels.Clone(); }

		public void SetPixels(Color[] colors) { SetPixels(0, 0, w, h, colors); }
		private void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			if (colors == null || colors.Length < blockWidth * blockHeight)
				throw new System.ArgumentException("SetPixels: the array holds " + (colors == null ? 0 : colors.Length) + " colours, " + blockWidth * blockHeight + " are needed");
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					SetPixel(x + i, y + j, colors[j * blockWidth + i]);
		}

		/// <summary>
		/// Apply does nothing here, as the pixels are only kept in memory; in Unity it uploads the
		/// changed pixels to the graphics card.
		/// </summary>
		public void Apply() { }
		public void Apply(bool updateMipmaps) { }

		/// <summary>Copies (as blank pixels) what the active render texture holds, and its name; as Unity, reports a read beyond either texture.</summary>
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
		{
			RenderTexture from = RenderTexture.active;
			if ((from != null && (source.xMax > from.width || source.yMax > from.height)) || destX + (int)source.width > w || destY + (int)source.height > h)
				Debug.LogError("Trying to read pixels out of bounds");
			// Unity's ReadPixels leaves the texture's name unchanged; this stub takes the active
			// render texture's name.
			if (RenderTexture.active != null) name = RenderTexture.active.name;
			for (int j = 0; j < (int)source.height; j++)
				for (int i = 0; i < (int)source.width; i++)
					SetPixel(destX + i, destY + j, Color.clear);
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;

		private RenderTexture(int width, int height) { w = width; h = height; }

		/// <summary>
		/// Each call makes a new texture and ReleaseTemporary keeps nothing, whereas Unity pools
		/// temporary render textures and can hand a released one back.
		/// </summary>
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return new RenderTexture(width, height); }
		public static void ReleaseTemporary(RenderTexture temp) { }
	}

	public class Shader : Object
	{
		internal List<string> properties = new List<string>();
		/// <summary>
		/// Always true in this stub; in Unity it depends on whether the graphics hardware can run
		/// the shader.
		/// </summary>
		public bool isSupported { get { return true; } }

		Shader(string name) { this.name = name; }

		/// <summary>Any name is found; a built-in shader has a _Color (or _TintColor for particles) and a _MainTex.</summary>
		public static Shader Find(string name)
		{
			// Unity returns null for a shader name it cannot find; here one is always made.
			Shader s = new Shader(name);
			s.properties.Add(name != null && name.Contains("Particles") ? "_TintColor" : "_Color");
			s.properties.Add("_MainTex");
			return s;
		}

		/// <summary>A shader from ShaderLab source: its name and declared properties are read.</summary>
		internal static Shader FromSource(string source)
		{
			Match m = Regex.Match(source ?? "", "Shader\\s*\"([^\"]*)\"");
			Shader s = new Shader(m.Success ? m.Groups[1].Value : "");
			Match props = Regex.Match(source ?? "", "Properties\\s*\\{(.*?)\\}\\s*SubShader", RegexOptions.Singleline);
			if (props.Success)
				foreach (Match p in Regex.Matches(props.Groups[1].Value, "(_\\w+)\\s*\\("))
					s.properties.Add(p.Groups[1].Value);
			return s;
		}
	}

	/// <summary>Material properties are kept by name and read back.</summary>
	public class Material : Object
	{
		Shader _shader;
		Dictionary<string, object> values = new Dictionary<string, object>();
		Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
		Dictionary<string, Vector2> scales = new Dictionary<string, Vector2>();

		public Material(Shader shader) { _shader = shader; name = shader != null ? shader.name : ""; }
		public Material(string contents) { _shader = Shader.FromSource(contents); name = _shader.name; }
		public Material(Material source)
		{
			name = source.name;
			_shader = source._shader;
			CopyPropertiesFromMaterial(source);
		}

		public Shader shader { get { return _shader; } }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 mainTextureScale { get { return GetTextureScale("_MainTex"); } set { SetTextureScale("_MainTex", value); } }

		public bool HasProperty(string propertyName)
		{
			return values.ContainsKey(propertyName) || (_shader != null && _shader.properties.Contains(propertyName));
		}

		T Get<T>(string propertyName, T otherwise)
		{
			object v;
			return values.TryGetValue(propertyName, out v) && v is T ? (T)v : otherwise;
		}

		public void SetColor(string propertyName, Color color) { values[propertyName] = color; }
		public Color GetColor(string propertyName) { return Get(propertyName, Color.white); }
		public void SetFloat(string propertyName, float value) { values[propertyName] = value; }
		public void SetTexture(string propertyName, Texture texture) { values[propertyName] = texture; }
		private void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
		private Vector2 GetTextureOffset(string propertyName) { Vector2 v; return offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero; }
		public void SetTextureScale(string propertyName, Vector2 scale) { scales[propertyName] = scale; }
		private Vector2 GetTextureScale(string propertyName) { Vector2 v; return scales.TryGetValue(propertyName, out v) ? v : Vector2.one; }

		public void CopyPropertiesFromMaterial(Material mat)
		{
			if (mat == null) return;
			foreach (KeyValuePair<string, object> kv in mat.values) values[kv.Key] = kv.Value;
			foreach (KeyValuePair<string, Vector2> kv in mat.offsets) offsets[kv.Key] = kv.Value;
			foreach (KeyValuePair<string, Vector2> kv in mat.scales) scales[kv.Key] = kv.Value;
		}

		/// <summary>
		/// Always true and draws nothing here; in Unity it can return false when the pass should
		/// not be rendered.
		/// </summary>
		public bool SetPass(int pass) { return true; }
	}

	public class Mesh : Object
	{
		public Bounds bounds;
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] sharedMaterials = new Material[0];
		[System.NonSerialized] bool instanced;	// a clone makes its own copies

		public Material sharedMaterial
		{
			get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; }
			set
			{
				if (sharedMaterials.Length == 0) sharedMaterials = new Material[1];
				sharedMaterials[0] = value;
				instanced = false;
			}
		}

		/// <summary>This renderer's own copy of its materials, made on first use (as Unity).</summary>
		private Material[] materials
		{
			get
			{
				if (!instanced)
				{
					if (sharedMaterials.Length == 0) sharedMaterials = new Material[] { new Material(Shader.Find("Diffuse")) };
					for (int i = 0; i < sharedMaterials.Length; i++)
						sharedMaterials[i] = sharedMaterials[i] != null ? new Material(sharedMaterials[i]) : new Material(Shader.Find("Diffuse"));
					instanced = true;
				}
				return sharedMaterials;
			}
		}

		public Material material
		{
			get { return materials[0]; }
			set
			{
				if (sharedMaterials.Length == 0) sharedMaterials = new Material[1];
				sharedMaterials[0] = value;
				instanced = false;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer { }

	/// <summary>Keeps its points.</summary>
	public class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[2];

		public void SetVertexCount(int count) { System.Array.Resize(ref positions, Mathf.Max(0, count)); }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	public class Light : Behaviour { }

	/// <summary>Particles are not simulated.</summary>
	public class ParticleEmitter : Component
	{
		public bool emit = true;
	}

	public static class Graphics
	{
		/// <summary>
		/// Empty here, whereas Unity draws source into dest through the material's shader.
		/// </summary>
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
	}

	public static class GL
	{
		public const int QUADS = 7;
		/// <summary>
		/// Every GL call in this stub is empty; in Unity these issue immediate-mode drawing
		/// commands.
		/// </summary>
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadOrtho() { }
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Color(Color c) { }
		public static void Vertex(Vector3 v) { }
	}

	public static class Gizmos
	{
		public static Color color = Color.white;
		/// <summary>
		/// The drawing calls are empty here; Unity draws gizmos in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
	}

	/// <summary>Needed on a camera for GUIText and GUITexture to show; does nothing here.</summary>
	public class GUILayer : Behaviour { }

	/// <summary>Text placed in viewport coordinates by its transform; its screen rect is estimated.</summary>
	public class GUIText : Behaviour
	{
		public string text = "";
		public Font font;
		public int fontSize;
		public Vector2 pixelOffset;
		Material _material;

		public Material material
		{
			get { if (_material == null) _material = new Material(Shader.Find("GUI/Text Shader")); return _material; }
		}

		public Rect GetScreenRect(Camera camera)
		{
			float size = fontSize > 0 ? fontSize : 16;
			string[] lines = (text ?? "").Split('\n');
			float w = 0f;
			foreach (string line in lines) w = Mathf.Max(w, line.Length * size * 0.6f);
			float h = lines.Length * size * 1.3f;
			Rect view = camera != null ? camera.pixelRect : new Rect(0, 0, Screen.width, Screen.height);
			Vector3 p = transform.position;
			float x = view.x + p.x * view.width + pixelOffset.x;
			float y = view.y + p.y * view.height + pixelOffset.y;
			y -= h;
			return new Rect(x, y, w, h);
		}
	}

	/// <summary>Heights on a grid, normalized 0..1, indexed [y, x] as Unity; y runs along the terrain's z.</summary>
	public class TerrainData : Object
	{
		float[,] heights = new float[33, 33];
		public Vector3 size = new Vector3(1000f, 600f, 1000f);

		private int heightmapWidth { get { return heights.GetLength(1); } }
		private int heightmapHeight { get { return heights.GetLength(0); } }

		private float GetHeight(int x, int y)
		{
			x = Mathf.Clamp(x, 0, heightmapWidth - 1);
			y = Mathf.Clamp(y, 0, heightmapHeight - 1);
			return heights[y, x] * size.y;
		}

		/// <summary>The height at a normalized position (0..1 on each side), bilinear between samples.</summary>
		internal float GetInterpolatedHeight(float x, float y)
		{
			float fx = Mathf.Clamp01(x) * (heightmapWidth - 1), fy = Mathf.Clamp01(y) * (heightmapHeight - 1);
			int ix = Mathf.FloorToInt(fx), iy = Mathf.FloorToInt(fy);
			float tx = fx - ix, ty = fy - iy;
			float a = Mathf.Lerp(GetHeight(ix, iy), GetHeight(ix + 1, iy), tx);
			float b = Mathf.Lerp(GetHeight(ix, iy + 1), GetHeight(ix + 1, iy + 1), tx);
			return Mathf.Lerp(a, b, ty);
		}

		public void SetHeights(int xBase, int yBase, float[,] values)
		{
			for (int j = 0; j < values.GetLength(0); j++)
				for (int i = 0; i < values.GetLength(1); i++)
					heights[yBase + j, xBase + i] = values[j, i];
		}
	}

	public class Terrain : Behaviour
	{
		public TerrainData terrainData;

		public Vector3 GetPosition() { return transform.position; }

		/// <summary>The terrain's height below a world position, relative to the terrain's own position.</summary>
		public float SampleHeight(Vector3 worldPosition)
		{
			if (terrainData == null) return 0f;
			Vector3 local = worldPosition - transform.position;
			Vector3 s = terrainData.size;
			return terrainData.GetInterpolatedHeight(s.x != 0f ? local.x / s.x : 0f, s.z != 0f ? local.z / s.z : 0f);
		}
	}

	public class SkinnedCloth : Component { }
}
