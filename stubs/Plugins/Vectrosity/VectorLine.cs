// Stand-in for Vectrosity (Vectrosity.VectorLine, LineType, Joins): a line that keeps what is set on
// it (name, points, material, width, type, joins, active) and draws nothing. SetCamera makes the
// vector camera as Vectrosity does: a camera object of its own on the vector layer, placed where the
// given one is and drawn after it, which GetCamera returns.
using UnityEngine;

namespace Vectrosity
{
	public enum LineType
	{
		Continuous,
		Discrete,
	}

	public enum Joins
	{
		Fill,
		Weld,
		None,
	}

	public class VectorLine
	{
		/// <summary>
		/// The layer that the vector camera draws (Vectrosity's default, 31).
		/// </summary>
		public static int vectorLayer = 31;

		private static Camera s_Camera;

		public VectorLine(string name, Vector2[] points, Material material, float width, LineType lineType, Joins joins)
		{
			this.name = name;
			points2 = points;
			this.material = material;
			lineWidth = width;
			this.lineType = lineType;
			this.joins = joins;
			active = true;
		}

		public string name { get; set; }

		public Material material { get; set; }

		public float lineWidth { get; set; }

		public LineType lineType { get; private set; }

		public Joins joins { get; private set; }

		public bool active { get; set; }

		public Vector2[] points2 { get; private set; }

		public static void SetCamera(Camera camera, bool useOrtho)
		{
			if (s_Camera == null)
			{
				GameObject go = new GameObject("VectorCam");
				s_Camera = go.AddComponent<Camera>();
			}
			s_Camera.gameObject.layer = vectorLayer;
			if (camera != null)
			{
				s_Camera.transform.position = camera.transform.position;
				s_Camera.transform.rotation = camera.transform.rotation;
				s_Camera.depth = camera.depth + 1;
			}
		}

		public static Camera GetCamera()
		{
			return s_Camera;
		}

		public static void Destroy(ref VectorLine line)
		{
			if (line != null)
			{
				line.active = false;
			}
			line = null;
		}

		public void Resize(Vector2[] newPoints)
		{
			points2 = newPoints;
		}

		/// <summary>
		/// Nothing is drawn.
		/// </summary>
		public void Draw()
		{
		}
	}
}
