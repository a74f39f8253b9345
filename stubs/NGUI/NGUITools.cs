// Stand-in for NGUI (2.x API): NGUITools, NGUI's helper functions, with those
// the code and these stand-ins use.
using System.Text;
using UnityEngine;

public static class NGUITools
{
	/// <summary>Random whole number from min to max, both included.</summary>
	public static int RandomRange(int min, int max)
	{
		if (min >= max)
		{
			return min;
		}
		return Random.Range(min, max + 1);
	}

	/// <summary>The text without NGUI's colour codes ("[RRGGBB]" and "[-]").</summary>
	public static string StripSymbols(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return text;
		}
		StringBuilder sb = new StringBuilder(text.Length);
		int i = 0;
		while (i < text.Length)
		{
			if (text[i] == '[')
			{
				if (i + 2 < text.Length && text[i + 1] == '-' && text[i + 2] == ']')
				{
					i += 3;
					continue;
				}
				if (i + 7 < text.Length && text[i + 7] == ']' && IsHex(text, i + 1, 6))
				{
					i += 8;
					continue;
				}
			}
			sb.Append(text[i]);
			i++;
		}
		return sb.ToString();
	}

	static bool IsHex(string text, int start, int count)
	{
		for (int i = start; i < start + count; i++)
		{
			char c = text[i];
			bool hex = (c >= '0' && c <= '9') || (c >= 'a' && c <= 'f') || (c >= 'A' && c <= 'F');
			if (!hex)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>First T on the object or one of its parents, or null. Looks without adding anything.</summary>
	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null)
		{
			return null;
		}
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T[] found = t.GetComponents<T>();
			if (found != null && found.Length > 0)
			{
				return found[0];
			}
		}
		return null;
	}

	/// <summary>First T on the object itself, or null. Looks without adding anything.</summary>
	internal static T Peek<T>(GameObject go) where T : Component
	{
		if (go == null)
		{
			return null;
		}
		T[] found = go.GetComponents<T>();
		return (found != null && found.Length > 0) ? found[0] : null;
	}

	/// <summary>New empty child object of the parent, on the parent's layer, at its origin.</summary>
	public static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject();
		if (parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	/// <summary>
	/// Rectangle that the active widgets under root cover, in root's local space (x right, y up), from each
	/// widget's local scale times relativeSize placed by its pivot; rotations are ignored. False (and an
	/// empty rectangle at the origin) if there is no widget.
	/// </summary>
	internal static bool CalculateRelativeBounds(Transform root, out Vector2 min, out Vector2 max)
	{
		min = Vector2.zero;
		max = Vector2.zero;
		bool any = false;
		UIWidget[] widgets = root.GetComponentsInChildren<UIWidget>();
		foreach (UIWidget w in widgets)
		{
			if (w == null || !w.enabled)
			{
				continue;
			}
			Vector2 size = w.relativeSize;
			Vector2 offset = w.pivotOffset;
			Vector2 a = ToRoot(w.cachedTransform, root, new Vector2(offset.x * size.x, offset.y * size.y));
			Vector2 b = ToRoot(w.cachedTransform, root, new Vector2((offset.x + 1f) * size.x, (offset.y - 1f) * size.y));
			Vector2 lo = Vector2.Min(a, b);
			Vector2 hi = Vector2.Max(a, b);
			if (!any)
			{
				min = lo;
				max = hi;
				any = true;
			}
			else
			{
				min = Vector2.Min(min, lo);
				max = Vector2.Max(max, hi);
			}
		}
		return any;
	}

	/// <summary>A point in t's local space, in root's local space (positions and scales only).</summary>
	internal static Vector2 ToRoot(Transform t, Transform root, Vector2 p)
	{
		for (; t != null && t != root; t = t.parent)
		{
			Vector3 s = t.localScale;
			Vector3 pos = t.localPosition;
			p = new Vector2(pos.x + s.x * p.x, pos.y + s.y * p.y);
		}
		return p;
	}
}
