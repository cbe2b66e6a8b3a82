// Stand-in for the Unity engine: Transform (hierarchy, local and world position, rotation and scale).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		Vector3 lp;
		Quaternion lr = Quaternion.identity;
		Vector3 ls = Vector3.one;
		Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();

		/// <summary>Setting the parent keeps the world position, rotation and scale.</summary>
		public Transform parent
		{
			get { return _parent; }
			set
			{
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				Attach(value);
				position = p;
				rotation = r;
				ls = _parent == null ? s : Div(s, _parent.lossyScale);
			}
		}

		internal void Attach(Transform p)
		{
			for (Transform t = p; t != null; t = t._parent) if (t == this) return;
			if (_parent != null) _parent.children.Remove(this);
			_parent = p;
			if (p != null) p.children.Add(this);
		}
		internal void SetLocal(Vector3 position, Quaternion rotation, Vector3 scale) { lp = position; lr = rotation; ls = scale; }

		internal Transform root { get { Transform t = this; while (t._parent != null) t = t._parent; return t; } }
		/// <summary>
		/// Runs over a copy taken when the loop starts, so children added or removed during the
		/// loop do not change it; Unity's enumerator reads the live child list by index.
		/// </summary>
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		/// <summary>A child by name, or by path below this transform ("Arm/Hand"); inactive ones too.</summary>
		internal Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				if (part.Length == 0) continue;
				Transform next = null;
				foreach (Transform c in t.children) if (c.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Quaternion localRotation { get { return lr; } set { lr = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }

		public Vector3 position
		{
			get { return _parent == null ? lp : _parent.TransformPoint(lp); }
			set { lp = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation
		{
			get { return _parent == null ? lr : _parent.rotation * lr; }
			set { lr = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } }
		/// <summary>
		/// Multiplies the scales axis by axis and ignores rotation; Unity's value also takes
		/// account of rotated parents with non-uniform scale.
		/// </summary>
		internal Vector3 lossyScale { get { return _parent == null ? ls : Vector3.Scale(_parent.lossyScale, ls); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 p = lp + lr * Vector3.Scale(ls, position);
			return _parent == null ? p : _parent.TransformPoint(p);
		}
		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 p = _parent == null ? position : _parent.InverseTransformPoint(position);
			return Div(Quaternion.Inverse(lr) * (p - lp), ls);
		}
		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
		public Vector3 InverseTransformDirection(Vector3 direction) { return Quaternion.Inverse(rotation) * direction; }

		static Vector3 Div(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0f ? 0f : a.x / b.x, b.y == 0f ? 0f : a.y / b.y, b.z == 0f ? 0f : a.z / b.z);
		}

		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = worldPosition - position;
			if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, worldUp);
		}

		/// <summary>Unity 3: turns about an axis in local space by an angle in radians.</summary>
		public void RotateAroundLocal(Vector3 axis, float angle) { lr = lr * Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis); }
	}
}
