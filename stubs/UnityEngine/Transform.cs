// Stand-in for the Unity engine (UnityEngine.Transform, RectTransform), written for these scripts: the object
// hierarchy with local and world position, rotation and scale; RectTransform layout values without drawing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Vector3 _localPosition;
		internal Quaternion _localRotation = Quaternion.identity;
		internal Vector3 _localScale = Vector3.one;
		[NonSerialized] internal Transform _parent;
		[NonSerialized] internal readonly List<Transform> _children = new List<Transform>();

		public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
		public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }
		public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }

		/// <summary>
		/// Private here, unlike Unity's public lossyScale. It multiplies local scales axis by axis
		/// and ignores rotation, whereas Unity derives it from the world matrix, so rotated parents
		/// give other values.
		/// </summary>
		Vector3 lossyScale { get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); } }

		public Vector3 position
		{
			get { return _parent == null ? _localPosition : _parent.position + _parent.rotation * Vector3.Scale(_parent.lossyScale, _localPosition); }
			set { _localPosition = _parent == null ? value : Divide(Inverse(_parent.rotation) * (value - _parent.position), _parent.lossyScale); }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
			set { _localRotation = _parent == null ? value : Inverse(_parent.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		static Quaternion Inverse(Quaternion q) { return new Quaternion(-q.x, -q.y, -q.z, q.w); }
		static float Divide(float a, float b) { return b == 0f ? 0f : a / b; }
		static Vector3 Divide(Vector3 v, Vector3 s) { return new Vector3(Divide(v.x, s.x), Divide(v.y, s.y), Divide(v.z, s.z)); }

		public Transform parent { get { return _parent; } set { SetParent(value); } }
		public int childCount { get { return _children.Count; } }

		public void SetParent(Transform parent) { SetParent(parent, true); }

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			Vector3 worldPosition = position;
			Quaternion worldRotation = rotation;
			Vector3 worldScale = lossyScale;
			if (_parent != null)
				_parent._children.Remove(this);
			_parent = parent;
			if (parent != null)
				parent._children.Add(this);
			if (worldPositionStays)
			{
				position = worldPosition;
				rotation = worldRotation;
				_localScale = parent == null ? worldScale : Divide(worldScale, parent.lossyScale);
			}
			Engine.Refresh(gameObject);
		}

		/// <summary>On a placeholder object an index past the end adds blank children.</summary>
		public Transform GetChild(int index)
		{
			// On any other object an index past the end throws ArgumentOutOfRangeException from
			// the list, where Unity throws its own child-out-of-bounds exception.
			while (gameObject._placeholder && index >= _children.Count)
				new GameObject("Child" + _children.Count, true).transform.SetParent(this, false);
			return _children[index];
		}

		/// <summary>A child by name or by path "child/grandchild", inactive ones included.</summary>
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				t = t._children.Find(c => c.name == part);
				if (t == null)
					return null;
			}
			return t;
		}
	}

	/// <summary>Layout values only. The size is sizeDelta plus the anchors' share of the parent's size;
	/// anchoredPosition is the local position.</summary>
	public sealed class RectTransform : Transform
	{
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);

		public Vector2 anchoredPosition
		{
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		public Rect rect
		{
			get
			{
				RectTransform p = parent as RectTransform;
				Vector2 size = p == null ? sizeDelta
					: sizeDelta + new Vector2(p.rect.width * (anchorMax.x - anchorMin.x), p.rect.height * (anchorMax.y - anchorMin.y));
				return new Rect(-pivot.x * size.x, -pivot.y * size.y, size.x, size.y);
			}
		}

		public Vector2 offsetMin
		{
			get { return anchoredPosition - new Vector2(sizeDelta.x * pivot.x, sizeDelta.y * pivot.y); }
			set
			{
				Vector2 d = value - offsetMin;
				sizeDelta = sizeDelta - d;
				anchoredPosition = anchoredPosition + new Vector2(d.x * (1f - pivot.x), d.y * (1f - pivot.y));
			}
		}

		public Vector2 offsetMax
		{
			get { return anchoredPosition + new Vector2(sizeDelta.x * (1f - pivot.x), sizeDelta.y * (1f - pivot.y)); }
			set
			{
				Vector2 d = value - offsetMax;
				sizeDelta = sizeDelta + d;
				anchoredPosition = anchoredPosition + new Vector2(d.x * pivot.x, d.y * pivot.y);
			}
		}
	}
}
