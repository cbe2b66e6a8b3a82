// Stand-in for the Unity engine: Camera, with real projection maths (nothing is rendered).
namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

	/// <summary>
	/// Unity conventions: the camera looks down its +Z, screen and viewport origins are bottom-left,
	/// and the z of a projected point is its distance along the view axis.
	/// </summary>
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public float depth;
		public int cullingMask = -1;
		public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
		public Color backgroundColor = new Color(0.192f, 0.302f, 0.475f, 0f);
		public RenderTexture targetTexture;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		float _aspect = -1f;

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

		public static Camera[] allCameras
		{
			get
			{
				System.Collections.Generic.List<Camera> list = new System.Collections.Generic.List<Camera>();
				foreach (Object o in Object.FindObjectsOfType(typeof(Camera)))
					if (((Camera)o).enabled) list.Add((Camera)o);
				return list.ToArray();
			}
		}

		/// <summary>The viewport in pixels: the target texture's size, or the screen's.</summary>
		public Rect pixelRect
		{
			get
			{
				float w = targetTexture != null ? targetTexture.width : Screen.width;
				float h = targetTexture != null ? targetTexture.height : Screen.height;
				return new Rect(rect.x * w, rect.y * h, rect.width * w, rect.height * h);
			}
			set
			{
				float w = targetTexture != null ? targetTexture.width : Screen.width;
				float h = targetTexture != null ? targetTexture.height : Screen.height;
				rect = new Rect(value.x / w, value.y / h, value.width / w, value.height / h);
			}
		}
		public float pixelWidth { get { return pixelRect.width; } }
		public float pixelHeight { get { return pixelRect.height; } }

		public float aspect
		{
			get
			{
				if (_aspect > 0f) return _aspect;
				Rect r = pixelRect;
				return r.height > 0f ? r.width / r.height : 1f;
			}
			set { _aspect = value; }
		}
		public void ResetAspect() { _aspect = -1f; }

		/// <summary>Half the size of the view at distance 1 (perspective) or in all (orthographic).</summary>
		Vector2 HalfExtent(float distance)
		{
			float hh = orthographic ? orthographicSize : distance * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(hh * aspect, hh);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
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

		public Vector3 ViewportToScreenPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(r.x + position.x * r.width, r.y + position.y * r.height, position.z);
		}

		public Vector3 ScreenToViewportPoint(Vector3 position)
		{
			Rect r = pixelRect;
			return new Vector3(r.width != 0f ? (position.x - r.x) / r.width : 0f, r.height != 0f ? (position.y - r.y) / r.height : 0f, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position) { return ViewportToScreenPoint(WorldToViewportPoint(position)); }
		public Vector3 ScreenToWorldPoint(Vector3 position) { return ViewportToWorldPoint(ScreenToViewportPoint(position)); }

		/// <summary>A ray from the near plane through the viewport point.</summary>
		public Ray ViewportPointToRay(Vector3 position)
		{
			Vector3 origin = ViewportToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			Vector3 dir = orthographic ? transform.rotation * Vector3.forward : (origin - transform.position).normalized;
			return new Ray(origin, dir);
		}

		public Ray ScreenPointToRay(Vector3 position) { return ViewportPointToRay(ScreenToViewportPoint(position)); }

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
