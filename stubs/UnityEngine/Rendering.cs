// Stand-in for the Unity engine: textures, materials, shaders, renderers, lights, particles, GL,
// Graphics, GUIText, Gizmos, terrain and cloth. Nothing is drawn: state is kept so it reads back.
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGB565 = 7, DXT1 = 10, DXT5 = 12 }
	public enum TextureWrapMode { Repeat, Clamp }
	public enum FilterMode { Point, Bilinear, Trilinear }

	public class Font : Object
	{
		public int fontSize;	// the stand-in's own: the size text is estimated at (0: 13)
		public Material material;

		public Font() { }
		public Font(string name) { this.name = name; }
	}

	public class Texture : Object
	{
		internal int w, h;
		public virtual int width { get { return w; } set { w = value; } }
		public virtual int height { get { return h; } set { h = value; } }
		public TextureWrapMode wrapMode;
		public FilterMode filterMode = FilterMode.Bilinear;
		public int anisoLevel = 1;
		public float mipMapBias;
	}

	/// <summary>A texture whose pixels are kept (bottom row first, as Unity).</summary>
	public class Texture2D : Texture
	{
		Color[] pixels;
		public TextureFormat format { get; private set; }
		public int mipmapCount { get { return 1; } }

		public Texture2D(int width, int height) : this(width, height, TextureFormat.ARGB32, true) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipmap)
		{
			this.format = format;
			w = Mathf.Max(0, width);
			h = Mathf.Max(0, height);
			pixels = new Color[w * h];
		}

		public override int width { get { return w; } set { Resize(value, h); } }
		public override int height { get { return h; } set { Resize(w, value); } }

		int Index(int x, int y)
		{
			if (wrapMode == TextureWrapMode.Clamp) { x = Mathf.Clamp(x, 0, w - 1); y = Mathf.Clamp(y, 0, h - 1); }
			else { x = ((x % w) + w) % w; y = ((y % h) + h) % h; }
			return y * w + x;
		}

		public Color GetPixel(int x, int y) { return w == 0 || h == 0 ? Color.clear : pixels[Index(x, y)]; }
		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < w && y < h) pixels[y * w + x] = color;
		}

		public Color GetPixelBilinear(float u, float v)
		{
			if (w == 0 || h == 0) return Color.clear;
			float fx = u * w - 0.5f, fy = v * h - 0.5f;
			int x = Mathf.FloorToInt(fx), y = Mathf.FloorToInt(fy);
			float tx = fx - x, ty = fy - y;
			Color a = Color.Lerp(pixels[Index(x, y)], pixels[Index(x + 1, y)], tx);
			Color b = Color.Lerp(pixels[Index(x, y + 1)], pixels[Index(x + 1, y + 1)], tx);
			return Color.Lerp(a, b, ty);
		}

		public Color[] GetPixels() { return (Color[])pixels.Clone(); }
		public Color[] GetPixels(int miplevel) { return GetPixels(); }
		public Color[] GetPixels(int x, int y, int blockWidth, int blockHeight)
		{
			Color[] result = new Color[blockWidth * blockHeight];
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					result[j * blockWidth + i] = GetPixel(x + i, y + j);
			return result;
		}

		public void SetPixels(Color[] colors) { SetPixels(0, 0, w, h, colors); }
		public void SetPixels(Color[] colors, int miplevel) { SetPixels(colors); }
		public void SetPixels(int x, int y, int blockWidth, int blockHeight, Color[] colors)
		{
			if (colors == null || colors.Length < blockWidth * blockHeight)
				throw new System.ArgumentException("SetPixels: the array holds " + (colors == null ? 0 : colors.Length) + " colours, " + blockWidth * blockHeight + " are needed");
			for (int j = 0; j < blockHeight; j++)
				for (int i = 0; i < blockWidth; i++)
					SetPixel(x + i, y + j, colors[j * blockWidth + i]);
		}

		public void Apply() { }
		public void Apply(bool updateMipmaps) { }
		public void Apply(bool updateMipmaps, bool makeNoLongerReadable) { }

		/// <summary>Changes the size; the pixels are cleared.</summary>
		public bool Resize(int width, int height)
		{
			w = Mathf.Max(0, width);
			h = Mathf.Max(0, height);
			pixels = new Color[w * h];
			return true;
		}
		public bool Resize(int width, int height, TextureFormat format, bool hasMipMap) { this.format = format; return Resize(width, height); }

		/// <summary>Reads from the active render texture, which holds nothing: the area becomes clear.</summary>
		public void ReadPixels(Rect source, int destX, int destY) { ReadPixels(source, destX, destY, true); }
		/// <summary>Copies (as blank pixels) what the active render texture holds, and its name.</summary>
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps)
		{
			if (RenderTexture.active != null) name = RenderTexture.active.name;
			for (int j = 0; j < (int)source.height; j++)
				for (int i = 0; i < (int)source.width; i++)
					SetPixel(destX + i, destY + j, Color.clear);
		}
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active;
		public int depth;
		public bool isPowerOfTwo;
		bool created;

		public RenderTexture(int width, int height, int depth) { w = width; h = height; this.depth = depth; }

		public static RenderTexture GetTemporary(int width, int height) { return new RenderTexture(width, height, 0); }
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer) { return new RenderTexture(width, height, depthBuffer); }
		public static void ReleaseTemporary(RenderTexture temp) { if (temp != null) temp.created = false; }

		public bool Create() { created = true; return true; }
		public void Release() { created = false; }
		public bool IsCreated() { return created; }
	}

	public class Shader : Object
	{
		internal List<string> properties = new List<string>();
		public bool isSupported { get { return true; } }
		public int maximumLOD = -1;

		Shader(string name) { this.name = name; }

		/// <summary>Any name is found; a built-in shader has a _Color (or _TintColor for particles) and a _MainTex.</summary>
		public static Shader Find(string name)
		{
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
		public int renderQueue = 2000;

		public Material(Shader shader) { _shader = shader; name = shader != null ? shader.name : ""; }
		public Material(string contents) { _shader = Shader.FromSource(contents); name = _shader.name; }
		public Material(Material source)
		{
			name = source.name;
			_shader = source._shader;
			renderQueue = source.renderQueue;
			CopyPropertiesFromMaterial(source);
		}

		public Shader shader { get { return _shader; } set { _shader = value; } }

		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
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
		public float GetFloat(string propertyName) { return Get(propertyName, 0f); }
		public void SetVector(string propertyName, Vector4 vector) { values[propertyName] = vector; }
		public Vector4 GetVector(string propertyName) { return Get(propertyName, new Vector4()); }
		public void SetTexture(string propertyName, Texture texture) { values[propertyName] = texture; }
		public Texture GetTexture(string propertyName) { return Get<Texture>(propertyName, null); }
		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
		public Vector2 GetTextureOffset(string propertyName) { Vector2 v; return offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero; }
		public void SetTextureScale(string propertyName, Vector2 scale) { scales[propertyName] = scale; }
		public Vector2 GetTextureScale(string propertyName) { Vector2 v; return scales.TryGetValue(propertyName, out v) ? v : Vector2.one; }

		public void CopyPropertiesFromMaterial(Material mat)
		{
			if (mat == null) return;
			foreach (KeyValuePair<string, object> kv in mat.values) values[kv.Key] = kv.Value;
			foreach (KeyValuePair<string, Vector2> kv in mat.offsets) offsets[kv.Key] = kv.Value;
			foreach (KeyValuePair<string, Vector2> kv in mat.scales) scales[kv.Key] = kv.Value;
		}

		public bool SetPass(int pass) { return true; }
		public int passCount { get { return 1; } }
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[0];
		public int[] triangles = new int[0];
		public Bounds bounds;

		public void RecalculateBounds()
		{
			if (vertices.Length == 0) { bounds = new Bounds(Vector3.zero, Vector3.zero); return; }
			Vector3 min = vertices[0], max = vertices[0];
			foreach (Vector3 v in vertices) { min = Vector3.Min(min, v); max = Vector3.Max(max, v); }
			bounds = new Bounds((min + max) * 0.5f, max - min);
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		public Mesh mesh { get { return sharedMesh; } set { sharedMesh = value; } }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public bool castShadows = true;
		public bool receiveShadows = true;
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
		public Material[] materials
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
			set { sharedMaterials = value ?? new Material[0]; instanced = true; }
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

		/// <summary>A box at the object's position, sized by its scale.</summary>
		public Bounds bounds { get { return new Bounds(transform.position, transform.lossyScale); } }

		public bool isVisible { get { return enabled && gameObject.active; } }
	}

	public class MeshRenderer : Renderer { }

	public class SkinnedMeshRenderer : Renderer
	{
		public Mesh sharedMesh;
		public bool updateWhenOffscreen;
	}

	/// <summary>Keeps its points, widths and colours.</summary>
	public class LineRenderer : Renderer
	{
		Vector3[] positions = new Vector3[2];
		public bool useWorldSpace = true;
		public float startWidth = 1f, endWidth = 1f;
		public Color startColor = Color.white, endColor = Color.white;

		public int positionCount { get { return positions.Length; } }
		public void SetVertexCount(int count) { System.Array.Resize(ref positions, Mathf.Max(0, count)); }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
		public Vector3 GetPosition(int index) { return positions[index]; }
		public void SetWidth(float start, float end) { startWidth = start; endWidth = end; }
		public void SetColors(Color start, Color end) { startColor = start; endColor = end; }
	}

	public class Light : Behaviour
	{
		public float intensity = 1f;
		public Color color = Color.white;
		public float range = 10f;
		public float spotAngle = 30f;
		public int cullingMask = -1;
	}

	/// <summary>Particles are counted, not simulated.</summary>
	public class ParticleEmitter : Component
	{
		public bool enabled = true;
		public bool emit = true;
		public float minSize = 0.1f, maxSize = 0.1f;
		public float minEnergy = 3f, maxEnergy = 3f;
		public float minEmission = 50f, maxEmission = 50f;
		public Vector3 worldVelocity, localVelocity, rndVelocity;
		public bool useWorldSpace = true;
		int count;

		public int particleCount { get { return count; } }

		public void Emit() { Emit(Mathf.RoundToInt(Random.Range(minEmission, maxEmission))); }
		public void Emit(int count) { this.count += Mathf.Max(0, count); }
		public void Emit(Vector3 pos, Vector3 velocity, float size, float energy, Color color) { count++; }
		public void ClearParticles() { count = 0; }
	}

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat) { }
		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) { }
		public static void Blit(Texture source, Material mat) { }
		public static void DrawTexture(Rect screenRect, Texture texture) { }
		public static void DrawTexture(Rect screenRect, Texture texture, Material mat) { }
	}

	public static class GL
	{
		public const int TRIANGLES = 4, TRIANGLE_STRIP = 5, QUADS = 7, LINES = 1;
		public static void PushMatrix() { }
		public static void PopMatrix() { }
		public static void LoadOrtho() { }
		public static void LoadIdentity() { }
		public static void LoadPixelMatrix() { }
		public static void MultMatrix(Matrix4x4 mat) { }
		public static void Begin(int mode) { }
		public static void End() { }
		public static void Color(Color c) { }
		public static void Vertex(Vector3 v) { }
		public static void Vertex3(float x, float y, float z) { }
		public static void TexCoord2(float x, float y) { }
		public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
	}

	public static class Gizmos
	{
		public static Color color = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;
		public static void DrawLine(Vector3 from, Vector3 to) { }
		public static void DrawRay(Vector3 from, Vector3 direction) { }
		public static void DrawRay(Ray r) { }
		public static void DrawSphere(Vector3 center, float radius) { }
		public static void DrawWireSphere(Vector3 center, float radius) { }
		public static void DrawCube(Vector3 center, Vector3 size) { }
		public static void DrawWireCube(Vector3 center, Vector3 size) { }
		public static void DrawIcon(Vector3 center, string name) { }
	}

	/// <summary>Needed on a camera for GUIText and GUITexture to show; does nothing here.</summary>
	public class GUILayer : Behaviour { }

	/// <summary>Text placed in viewport coordinates by its transform; its screen rect is estimated.</summary>
	public class GUIText : Behaviour
	{
		public string text = "";
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public Vector2 pixelOffset;
		public TextAnchor anchor;
		public TextAnchor alignment;
		public float lineSpacing = 1f;
		public float tabSize = 4f;
		public Color color = Color.white;
		Material _material;

		public Material material
		{
			get { if (_material == null) _material = new Material(Shader.Find("GUI/Text Shader")); return _material; }
			set { _material = value; }
		}

		/// <summary>The text's rect in screen pixels (origin bottom-left), at about 0.6 of the font size a character.</summary>
		public Rect GetScreenRect() { return GetScreenRect(null); }
		public Rect GetScreenRect(Camera camera)
		{
			float size = fontSize > 0 ? fontSize : (font != null && font.fontSize > 0 ? font.fontSize : 16);
			string[] lines = (text ?? "").Split('\n');
			float w = 0f;
			foreach (string line in lines) w = Mathf.Max(w, line.Length * size * 0.6f);
			float h = lines.Length * size * 1.3f * lineSpacing;
			Rect view = camera != null ? camera.pixelRect : new Rect(0, 0, Screen.width, Screen.height);
			Vector3 p = transform.position;
			float x = view.x + p.x * view.width + pixelOffset.x;
			float y = view.y + p.y * view.height + pixelOffset.y;
			int col = (int)anchor % 3, row = (int)anchor / 3;
			x -= col * w * 0.5f;
			y -= (2 - row) * h * 0.5f;
			return new Rect(x, y, w, h);
		}

		public bool HitTest(Vector3 screenPosition) { return HitTest(screenPosition, null); }
		public bool HitTest(Vector3 screenPosition, Camera camera)
		{
			return GetScreenRect(camera).Contains(new Vector2(screenPosition.x, screenPosition.y));
		}
	}

	/// <summary>Heights on a grid, normalized 0..1, indexed [y, x] as Unity; y runs along the terrain's z.</summary>
	public class TerrainData : Object
	{
		float[,] heights = new float[33, 33];
		public Vector3 size = new Vector3(1000f, 600f, 1000f);

		public int heightmapResolution
		{
			get { return heights.GetLength(0); }
			set { heights = new float[Mathf.Max(1, value), Mathf.Max(1, value)]; }
		}
		public int heightmapWidth { get { return heights.GetLength(1); } }
		public int heightmapHeight { get { return heights.GetLength(0); } }

		public float GetHeight(int x, int y)
		{
			x = Mathf.Clamp(x, 0, heightmapWidth - 1);
			y = Mathf.Clamp(y, 0, heightmapHeight - 1);
			return heights[y, x] * size.y;
		}

		/// <summary>The height at a normalized position (0..1 on each side), bilinear between samples.</summary>
		public float GetInterpolatedHeight(float x, float y)
		{
			float fx = Mathf.Clamp01(x) * (heightmapWidth - 1), fy = Mathf.Clamp01(y) * (heightmapHeight - 1);
			int ix = Mathf.FloorToInt(fx), iy = Mathf.FloorToInt(fy);
			float tx = fx - ix, ty = fy - iy;
			float a = Mathf.Lerp(GetHeight(ix, iy), GetHeight(ix + 1, iy), tx);
			float b = Mathf.Lerp(GetHeight(ix, iy + 1), GetHeight(ix + 1, iy + 1), tx);
			return Mathf.Lerp(a, b, ty);
		}

		public float[,] GetHeights(int xBase, int yBase, int width, int height)
		{
			float[,] result = new float[height, width];
			for (int j = 0; j < height; j++)
				for (int i = 0; i < width; i++)
					result[j, i] = heights[yBase + j, xBase + i];
			return result;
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

		/// <summary>The first enabled terrain on an active object.</summary>
		public static Terrain activeTerrain
		{
			get
			{
				foreach (Object o in Object.FindObjectsOfType(typeof(Terrain)))
					if (((Terrain)o).enabled) return (Terrain)o;
				return null;
			}
		}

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

	public class SkinnedCloth : Component
	{
		public bool enabled = true;
		public float bendingStiffness = 1f, stretchingStiffness = 1f, damping;
		public bool useGravity = true;
		public Vector3 externalAcceleration, randomAcceleration;
		public float worldVelocityScale = 0.5f, worldAccelerationScale = 1f;
		public void ClearTransformMotion() { }
	}
}
