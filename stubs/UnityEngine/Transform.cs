// Stand-in for UnityEngine's Transform: the parent chain, local values, and world values computed through it.
using System.Collections.Generic;

namespace UnityEngine {
	public class Transform : Component {
		Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		// As in Unity, setting the parent keeps the world position, rotation and scale.
		public Transform parent {
			get { return _parent; }
			set {
				if (ReferenceEquals(value, _parent)) return;
				bool was = gameObject.activeInHierarchy;
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				SetParentRaw(value);
				position = p;
				rotation = r;
				Vector3 ps = value is null ? Vector3.one : value.lossyScale;
				localScale = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
				if (was != gameObject.activeInHierarchy) EngineHost.ActiveChanged(gameObject, !was);
			}
		}
		internal void SetParentRaw(Transform value) {
			if (_parent is not null) _parent.children.Remove(this);
			_parent = value;
			if (value is not null) value.children.Add(this);
		}
		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }

		public Transform root { get { return _parent is null ? this : _parent.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		// A child by name, or by a path such as "a/b".
		public Transform FindChild(string name) {
			Transform t = this;
			foreach (string part in name.Split('/')) {
				t = t.children.Find(c => c.name == part);
				if (t is null) return null;
			}
			return t;
		}

		public Vector3 position {
			get { return _parent is null ? localPosition : _parent.TransformPoint(localPosition); }
			set { localPosition = _parent is null ? value : _parent.InverseTransformPoint(value); }
		}
		public Quaternion rotation {
			get { return _parent is null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent is null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}
		public Vector3 eulerAngles { set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return _parent is null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 TransformPoint(Vector3 point) {
			Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, point);
			return _parent is null ? p : _parent.TransformPoint(p);
		}
		public Vector3 InverseTransformPoint(Vector3 point) {
			Vector3 p = Quaternion.Inverse(localRotation) * ((_parent is null ? point : _parent.InverseTransformPoint(point)) - localPosition);
			return new Vector3(Div(p.x, localScale.x), Div(p.y, localScale.y), Div(p.z, localScale.z));
		}

		// Moves along the object's own axes, as Unity's default Space.Self.
		public void Translate(Vector3 translation) { position += rotation * translation; }
	}
}
