// The engine's plain stand-in (UnityEngine): Transform, the hierarchy and its position math.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return m_parent; }
			set
			{
				// As in Unity, the world position and rotation stay.
				Vector3 pos = position;
				Quaternion rot = rotation;
				if (m_parent != null) m_parent.children.Remove(this);
				m_parent = value;
				if (value != null) value.children.Add(this);
				// Only position and rotation are kept: localScale stays as it was, so the world
				// scale follows the new parent, while Unity also adjusts localScale to keep the
				// world scale.
				position = pos;
				rotation = rot;
				if (m_gameObject != null) PlayerLoop.ActivityChanged(m_gameObject);
			}
		}

		public Transform root { get { Transform t = this; while (t.m_parent != null) t = t.m_parent; return t; } }
		// A placeholder (a missing prefab's object) has the children asked of it: placeholders too (a prefab's
		// animation sprite is read through its first child's renderer).
		public Transform GetChild(int index)
		{
			while (index >= children.Count && m_gameObject != null && m_gameObject.placeholder)
			{
				GameObject child = new GameObject(m_gameObject.name + "_" + children.Count, m_gameObject.asset);
				child.placeholder = true;
				child.m_transform.parent = this;
			}
			// An index out of range on an object that is not a placeholder throws
			// ArgumentOutOfRangeException here, while Unity throws a UnityException.
			return children[index];
		}
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 m = Matrix4x4.TRS(localPosition, localRotation, localScale);
				return m_parent == null ? m : m_parent.localToWorldMatrix * m;
			}
		}
		public Matrix4x4 worldToLocalMatrix { get { return localToWorldMatrix.inverse; } }

		public Vector3 position
		{
			get { return m_parent == null ? localPosition : m_parent.localToWorldMatrix.MultiplyPoint3x4(localPosition); }
			set { localPosition = m_parent == null ? value : m_parent.worldToLocalMatrix.MultiplyPoint3x4(value); }
		}
		public Quaternion rotation
		{
			get { return m_parent == null ? localRotation : m_parent.rotation * localRotation; }
			set { localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children) if (!c.destroyed && c.name == part) { next = c; break; }
				if (next == null && t.m_gameObject.placeholder)
				{
					// A placeholder stands in for a prefab: it has the child that the code asks for.
					GameObject child = new GameObject(part, t.m_gameObject.asset);
					child.placeholder = true;
					child.m_transform.parent = t;
					next = child.m_transform;
				}
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		public Transform FindChild(string name) { return Find(name); }

		public void Translate(Vector3 translation, Space relativeTo) { position += relativeTo == Space.World ? translation : rotation * translation; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z), Space.Self); }

		public void Rotate(float x, float y, float z) { localRotation = localRotation * Quaternion.Euler(x, y, z); }
		public void Rotate(Vector3 axis, float angle, Space relativeTo)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			if (relativeTo == Space.Self) localRotation = localRotation * q; else rotation = q * rotation;
		}

		public Vector3 TransformPoint(Vector3 p) { return localToWorldMatrix.MultiplyPoint3x4(p); }
		public Vector3 InverseTransformPoint(Vector3 p) { return worldToLocalMatrix.MultiplyPoint3x4(p); }
	}
}
