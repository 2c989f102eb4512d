// Stand-in for UnityEngine.Transform and RectTransform: the hierarchy with local and world position, rotation and scale.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

	public class Transform : Component, IEnumerable {
		Vector3 _localPosition;
		Quaternion _localRotation = Quaternion.identity;
		Vector3 _localScale = Vector3.one;
		[NonSerialized] internal Transform parent_;
		[NonSerialized] internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
		public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }
		public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }
		public Vector3 localEulerAngles { get { return _localRotation.eulerAngles; } set { _localRotation = Quaternion.Euler(value); } }

		public Vector3 position {
			get { return parent_ == null ? _localPosition : parent_.TransformPoint(_localPosition); }
			set { _localPosition = parent_ == null ? value : parent_.InverseTransformPoint(value); }
		}
		public Quaternion rotation {
			get { return parent_ == null ? _localRotation : parent_.rotation * _localRotation; }
			set { _localRotation = parent_ == null ? value : Quaternion.Inverse(parent_.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 lossyScale { get { return parent_ == null ? _localScale : Vector3.Scale(parent_.lossyScale, _localScale); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
		public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }

		public Vector3 TransformPoint(Vector3 p) {
			Vector3 v = _localPosition + _localRotation * Vector3.Scale(_localScale, p);
			return parent_ == null ? v : parent_.TransformPoint(v);
		}
		public Vector3 InverseTransformPoint(Vector3 p) {
			Vector3 v = (parent_ == null ? p : parent_.InverseTransformPoint(p)) - _localPosition;
			v = Quaternion.Inverse(_localRotation) * v;
			return new Vector3(div(v.x, _localScale.x), div(v.y, _localScale.y), div(v.z, _localScale.z));
		}
		static float div(float a, float b) { return b == 0f ? 0f : a / b; }
		public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

		public void LookAt(Transform target) { LookAt(target.position, Vector3.up); }
		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }
		public void LookAt(Vector3 worldPosition, Vector3 worldUp) {
			Vector3 d = worldPosition - position;
			if(d != Vector3.zero) rotation = Quaternion.LookRotation(d, worldUp);
		}

		public Transform parent { get { return parent_; } set { SetParent(value, true); } }
		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays) {
			if(p == (object)parent_) return;
			Vector3 pos = position; Quaternion rot = rotation; Vector3 scale = lossyScale;
			Scene.changeActivity(gameObject, () => {
				if(parent_ != null) parent_.children.Remove(this);
				parent_ = p;
				if(p != null) p.children.Add(this);
			});
			if(!worldPositionStays) return;
			position = pos; rotation = rot;
			Vector3 ps = p == null ? Vector3.one : p.lossyScale;
			_localScale = new Vector3(div(scale.x, ps.x), div(scale.y, ps.y), div(scale.z, ps.z));
		}
		public Transform root { get { return parent_ == null ? this : parent_.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public int GetSiblingIndex() { return parent_ == null ? 0 : parent_.children.IndexOf(this); }
		public Transform Find(string path) {
			Transform t = this;
			foreach(string part in path.Split('/')) {
				t = t.children.Find(c => !c.destroyed && c.name == part);
				if(t == null) return null;
			}
			return t;
		}
		public Transform FindChild(string path) { return Find(path); }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}

	public class RectTransform : Transform {
		/// <summary>
		/// Here this is just the x and y of localPosition, with no anchors or pivot. In Unity it is
		/// measured from the anchor reference point, so the two agree only when the anchors sit at
		/// the parent's pivot.
		/// </summary>
		public Vector2 anchoredPosition {
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
		public Vector2 sizeDelta = new Vector2(100f, 100f);
	}
}
