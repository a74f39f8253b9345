// Stand-in for the Unity engine (UnityEngine): Camera. Nothing is drawn; it keeps its settings and
// converts between world, viewport and screen points with the plain projection maths (perspective
// by fieldOfView, or orthographic), on its viewport rect of the host's screen size.
using System;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		internal float m_FieldOfView = 60f;
		internal float m_NearClipPlane = 0.3f;
		internal bool m_Orthographic;
		internal float m_OrthographicSize = 5f;
		internal float m_Depth;
		internal Rect m_Rect = new Rect(0f, 0f, 1f, 1f);

		// The first enabled camera tagged MainCamera in the scene.
		public static Camera main
		{
			get
			{
				foreach (Object o in Object.FindObjectsOfType(typeof(Camera)))
				{
					Camera c = (Camera)o;
					if (c.m_Enabled && c.gameObject.CompareTag("MainCamera"))
					{
						return c;
					}
				}
				return null;
			}
		}

		public float fieldOfView
		{
			get { return m_FieldOfView; }
			set { m_FieldOfView = value; }
		}

		public bool orthographic
		{
			get { return m_Orthographic; }
			set { m_Orthographic = value; }
		}

		public float depth
		{
			get { return m_Depth; }
			set { m_Depth = value; }
		}

		public Rect rect
		{
			get { return m_Rect; }
			set { m_Rect = value; }
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Transform t = transform;
			Vector3 p = Quaternion.Inverse(t.rotation) * (position - t.position);
			float aspect = Aspect();
			float vx;
			float vy;
			if (m_Orthographic)
			{
				vx = p.x / (m_OrthographicSize * aspect);
				vy = p.y / m_OrthographicSize;
			}
			else
			{
				float z = Math.Abs(p.z) < 1e-6f ? (p.z < 0f ? -1e-6f : 1e-6f) : p.z;
				float halfHeight = (float)Math.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
				vx = p.x / (z * halfHeight * aspect);
				vy = p.y / (z * halfHeight);
			}
			return new Vector3(0.5f + 0.5f * vx, 0.5f + 0.5f * vy, p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			Rect px = PixelRect();
			return new Vector3(px.x + v.x * px.width, px.y + v.y * px.height, v.z);
		}

		// position.z is the distance in front of the camera.
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Rect px = PixelRect();
			float vx = px.width != 0f ? (position.x - px.x) / px.width : 0f;
			float vy = px.height != 0f ? (position.y - px.y) / px.height : 0f;
			float nx = vx * 2f - 1f;
			float ny = vy * 2f - 1f;
			float aspect = Aspect();
			Vector3 p;
			if (m_Orthographic)
			{
				p = new Vector3(nx * m_OrthographicSize * aspect, ny * m_OrthographicSize, position.z);
			}
			else
			{
				float halfHeight = (float)Math.Tan(m_FieldOfView * 0.5f * Mathf.Deg2Rad);
				p = new Vector3(nx * position.z * halfHeight * aspect, ny * position.z * halfHeight, position.z);
			}
			Transform t = transform;
			return t.position + t.rotation * p;
		}

		// From the near plane through the screen point.
		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 origin = ScreenToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane));
			Transform t = transform;
			Vector3 direction = m_Orthographic ? t.rotation * Vector3.forward : origin - t.position;
			return new Ray(origin, direction);
		}

		Rect PixelRect()
		{
			float w = Screen.width;
			float h = Screen.height;
			return new Rect(m_Rect.x * w, m_Rect.y * h, m_Rect.width * w, m_Rect.height * h);
		}

		float Aspect()
		{
			Rect px = PixelRect();
			return px.height > 0f ? px.width / px.height : 1f;
		}
	}
}
