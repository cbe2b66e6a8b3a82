// Stand-in for the Unity engine: Camera, with real projection maths (nothing is rendered).
namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3 }

	/// <summary>
	/// Unity conventions: the camera looks down its +Z, screen and viewport origins are bottom-left,
	/// and the z of a projected point is its distance along the view axis.
	/// </summary>
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		private bool orthographic;
		private float orthographicSize = 5f;
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0f);
		public RenderTexture targetTexture;

		public bool isOrthoGraphic { get { return orthographic; } set { orthographic = value; } }

		/// <summary>The first enabled camera tagged "MainCamera" on an active object.</summary>
		public static Camera main
		{
			get
			{
				foreach (Object o in Object.FindObjectsOfType(typeof(Camera)))
				{
					Camera c = (Camera)o;
					if (c.enabled && c.gameObject.tag == "MainCamera") return c;
				}
				return null;
			}
		}

		/// <summary>The camera rendering now: nothing renders here, so the main camera.</summary>
		public static Camera current { get { return main; } }

		/// <summary>The viewport in pixels: the target texture's size, or the screen's.</summary>
		internal Rect pixelRect
		{
			get
			{
				float w = targetTexture != null ? targetTexture.width : Screen.width;
				float h = targetTexture != null ? targetTexture.height : Screen.height;
				return new Rect(0f, 0f, w, h);
			}
		}

		private float aspect
		{
			get
			{
				Rect r = pixelRect;
				return r.height > 0f ? r.width / r.height : 1f;
			}
		}

		/// <summary>Half the size of the view at that distance (perspective) or in all (orthographic).</summary>
		Vector2 HalfExtent(float distance)
		{
			float hh = orthographic ? orthographicSize : distance * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(hh * aspect, hh);
		}

		private Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			Vector2 half = HalfExtent(orthographic ? 1f : local.z);
			float x = half.x != 0f ? local.x / half.x : 0f;
			float y = half.y != 0f ? local.y / half.y : 0f;
			return new Vector3(x * 0.5f + 0.5f, y * 0.5f + 0.5f, local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector2 half = HalfExtent(position.z);
			Vector3 local = new Vector3((position.x - 0.5f) * 2f * half.x, (position.y - 0.5f) * 2f * half.y, position.z);
			return transform.position + transform.rotation * local;
		}

		private Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }

		/// <summary>Nothing is drawn; a target texture takes as its name the texts of the GUITexts the camera sees.</summary>
		public void Render()
		{
			if (targetTexture == null) return;
			var texts = new System.Collections.Generic.List<string>();
			foreach (GUIText t in Object.FindObjectsOfType(typeof(GUIText)))
				if (t.enabled && (cullingMask & (1 << t.gameObject.layer)) != 0 && !texts.Contains(t.text)) texts.Add(t.text);
			targetTexture.name = string.Join(" ", texts);
		}
	}
}
