// Stand-in for the Unity engine (UnityEngine): Transform, the hierarchy (parent, children, Find) and
// the local and world position, rotation and scale of a GameObject, with Unity's formulas
// (world = parent's world transform applied to the local position, rotation and scale).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_Parent;
		internal List<Transform> m_Children = new List<Transform>();
		Vector3 m_LocalPosition = new Vector3(0f, 0f, 0f);
		Quaternion m_LocalRotation = new Quaternion(0f, 0f, 0f, 1f);
		Vector3 m_LocalScale = new Vector3(1f, 1f, 1f);

		// ---- hierarchy ----

		public Transform parent
		{
			get { return m_Parent; }
			set { SetParent(value, true); }
		}

		internal void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == m_Parent)
			{
				return;
			}
			for (Transform p = parent; p != null; p = p.m_Parent)
			{
				if (p == this)
				{
					Debug.LogError("Cannot make '" + name + "' a child of itself");
					return;
				}
			}
			bool wasActive = m_GameObject.activeInHierarchy;
			Vector3 pos = position;
			Quaternion rot = rotation;
			Vector3 scale = lossyScale;
			if (m_Parent != null)
			{
				m_Parent.m_Children.Remove(this);
			}
			m_Parent = parent;
			if (parent != null)
			{
				parent.m_Children.Add(this);
			}
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				Vector3 ps = parent == null ? new Vector3(1f, 1f, 1f) : parent.lossyScale;
				m_LocalScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
			}
			if (wasActive != m_GameObject.activeInHierarchy)
			{
				Engine.RefreshActivation(m_GameObject);
			}
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.m_Parent != null)
				{
					t = t.m_Parent;
				}
				return t;
			}
		}

		public int childCount
		{
			get { return m_Children.Count; }
		}

		public Transform GetChild(int index)
		{
			if (index < 0 || index >= m_Children.Count)
			{
				throw new UnityException("Transform child out of bounds");
			}
			return m_Children[index];
		}

		public IEnumerator GetEnumerator()
		{
			return m_Children.ToArray().GetEnumerator();
		}

		// Finds a child by name or by a path of names ("a/b/c"), inactive children included.
		// On a placeholder object a missing child is made, blank, under that name.
		public Transform Find(string name)
		{
			if (name == null)
			{
				return null;
			}
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				if (part.Length == 0)
				{
					continue;
				}
				Transform next = null;
				if (part == "..")
				{
					next = t.m_Parent;
				}
				else
				{
					foreach (Transform child in t.m_Children)
					{
						if (child.m_GameObject.name == part)
						{
							next = child;
							break;
						}
					}
					if (next == null && t.m_GameObject.m_Placeholder)
					{
						next = Engine.MakePlaceholderChild(t, part);
					}
				}
				if (next == null)
				{
					return null;
				}
				t = next;
			}
			return t;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		// ---- local values ----

		public Vector3 localPosition
		{
			get { return m_LocalPosition; }
			set { m_LocalPosition = value; }
		}

		public Quaternion localRotation
		{
			get { return m_LocalRotation; }
			set { m_LocalRotation = Rot.Normalize(value); }
		}

		public Vector3 localScale
		{
			get { return m_LocalScale; }
			set { m_LocalScale = value; }
		}

		// ---- world values ----

		public Vector3 position
		{
			get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
			set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_Parent == null ? m_LocalRotation : Rot.Mul(m_Parent.rotation, m_LocalRotation); }
			set
			{
				Quaternion v = Rot.Normalize(value);
				m_LocalRotation = m_Parent == null ? v : Rot.Normalize(Rot.Mul(Rot.Inverse(m_Parent.rotation), v));
			}
		}

		public Vector3 eulerAngles
		{
			get { return Rot.ToEuler(rotation); }
			set { rotation = Rot.FromEuler(value); }
		}

		internal Vector3 lossyScale
		{
			get
			{
				if (m_Parent == null)
				{
					return m_LocalScale;
				}
				Vector3 ps = m_Parent.lossyScale;
				return new Vector3(ps.x * m_LocalScale.x, ps.y * m_LocalScale.y, ps.z * m_LocalScale.z);
			}
		}

		public Vector3 forward
		{
			get { return Rot.Apply(rotation, new Vector3(0f, 0f, 1f)); }
		}

		public Vector3 right
		{
			get { return Rot.Apply(rotation, new Vector3(1f, 0f, 0f)); }
		}

		public Vector3 up
		{
			get { return Rot.Apply(rotation, new Vector3(0f, 1f, 0f)); }
		}

		// ---- conversions ----

		internal Vector3 TransformPoint(Vector3 point)
		{
			Vector3 scaled = new Vector3(point.x * m_LocalScale.x, point.y * m_LocalScale.y, point.z * m_LocalScale.z);
			Vector3 p = Rot.Add(m_LocalPosition, Rot.Apply(m_LocalRotation, scaled));
			return m_Parent == null ? p : m_Parent.TransformPoint(p);
		}

		internal Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = m_Parent == null ? point : m_Parent.InverseTransformPoint(point);
			Vector3 r = Rot.Apply(Rot.Inverse(m_LocalRotation), Rot.Sub(p, m_LocalPosition));
			return new Vector3(Div(r.x, m_LocalScale.x), Div(r.y, m_LocalScale.y), Div(r.z, m_LocalScale.z));
		}

		public Vector3 TransformDirection(Vector3 direction)
		{
			return Rot.Apply(rotation, direction);
		}

		// ---- turning ----

		public void LookAt(Vector3 worldPosition)
		{
			LookAt(worldPosition, new Vector3(0f, 1f, 0f));
		}

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 d = Rot.Sub(worldPosition, position);
			if (d.x * d.x + d.y * d.y + d.z * d.z < 1e-10f)
			{
				return;
			}
			rotation = Quaternion.LookRotation(d, worldUp);
		}

		static float Div(float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}

		// Quaternion and vector arithmetic used above, on the plain x, y, z, w fields.
		internal static class Rot
		{
			public static Vector3 Add(Vector3 a, Vector3 b)
			{
				return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
			}

			public static Vector3 Sub(Vector3 a, Vector3 b)
			{
				return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
			}

			public static Quaternion Mul(Quaternion a, Quaternion b)
			{
				return new Quaternion(
					a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
					a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
					a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
					a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
			}

			public static Quaternion Inverse(Quaternion q)
			{
				float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
				if (n == 0f)
				{
					return new Quaternion(0f, 0f, 0f, 1f);
				}
				return new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
			}

			public static Quaternion Normalize(Quaternion q)
			{
				float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
				if (n < 1e-6f)
				{
					return new Quaternion(0f, 0f, 0f, 1f);
				}
				return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
			}

			public static Vector3 Apply(Quaternion q, Vector3 v)
			{
				float x2 = q.x * 2f, y2 = q.y * 2f, z2 = q.z * 2f;
				float xx = q.x * x2, yy = q.y * y2, zz = q.z * z2;
				float xy = q.x * y2, xz = q.x * z2, yz = q.y * z2;
				float wx = q.w * x2, wy = q.w * y2, wz = q.w * z2;
				return new Vector3(
					(1f - (yy + zz)) * v.x + (xy - wz) * v.y + (xz + wy) * v.z,
					(xy + wz) * v.x + (1f - (xx + zz)) * v.y + (yz - wx) * v.z,
					(xz - wy) * v.x + (yz + wx) * v.y + (1f - (xx + yy)) * v.z);
			}

			public static Quaternion AngleAxis(float degrees, Vector3 axis)
			{
				float len = (float)Math.Sqrt(axis.x * axis.x + axis.y * axis.y + axis.z * axis.z);
				if (len < 1e-6f)
				{
					return new Quaternion(0f, 0f, 0f, 1f);
				}
				float half = degrees * (float)Math.PI / 360f;
				float s = (float)Math.Sin(half) / len;
				return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(half));
			}

			// Unity's order: rotate about z, then x, then y.
			public static Quaternion FromEuler(Vector3 e)
			{
				Quaternion qx = AngleAxis(e.x, new Vector3(1f, 0f, 0f));
				Quaternion qy = AngleAxis(e.y, new Vector3(0f, 1f, 0f));
				Quaternion qz = AngleAxis(e.z, new Vector3(0f, 0f, 1f));
				return Mul(Mul(qy, qx), qz);
			}

			public static Vector3 ToEuler(Quaternion q)
			{
				q = Normalize(q);
				float sinX = 2f * (q.w * q.x - q.y * q.z);
				float x, y, z;
				if (Math.Abs(sinX) >= 0.99999f)
				{
					x = (float)(Math.Sign(sinX) * Math.PI / 2.0);
					y = (float)Math.Atan2(2f * (q.w * q.y - q.x * q.z), 1f - 2f * (q.y * q.y + q.z * q.z));
					z = 0f;
				}
				else
				{
					x = (float)Math.Asin(sinX);
					y = (float)Math.Atan2(2f * (q.w * q.y + q.x * q.z), 1f - 2f * (q.x * q.x + q.y * q.y));
					z = (float)Math.Atan2(2f * (q.w * q.z + q.x * q.y), 1f - 2f * (q.x * q.x + q.z * q.z));
				}
				return new Vector3(Deg360(x), Deg360(y), Deg360(z));
			}

			static float Deg360(float radians)
			{
				float d = radians * 180f / (float)Math.PI;
				d %= 360f;
				if (d < 0f)
				{
					d += 360f;
				}
				if (d >= 359.9995f)
				{
					d = 0f;
				}
				return d;
			}
		}
	}

	public class UnityException : Exception
	{
		public UnityException()
		{
		}

		public UnityException(string message) : base(message)
		{
		}
	}
}
