// Stand-in for iTween (iTween): the tweens that src starts (MoveTo, MoveAdd, ScaleTo) with their
// Hashtable arguments, run for real over Time on the engine stand-in. Each tween is an iTween component
// on the object it moves: it takes the object's values when it first updates, moves them each frame
// by the eased share of its time ("time", or distance / "speed", else 1 s; "ignoretimescale" uses
// unscaled time), and at the end sets the final value, sends "oncomplete" (with "oncompleteparams")
// to "oncompletetarget" or to its own object, and removes itself. Keys are read in any case. A new
// tween of the same kind on an object stops the one running there. Stop and StopByName end tweens
// where they are; PointOnPath gives a point on the curve through a path's nodes; nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeOutExpo,
		easeOutBack,
		easeInOutBack,
	}

	private enum Kind
	{
		MoveTo,
		MoveAdd,
		ScaleTo,
	}

	private const float DEFAULT_TIME = 1f;
	private const EaseType DEFAULT_EASE = EaseType.easeOutExpo;

	private static readonly List<iTween> s_Tweens = new List<iTween>();

	private Kind m_Kind;
	private Hashtable m_Args;
	private string m_Name;
	private EaseType m_Ease;
	private bool m_IgnoreTimeScale;
	private bool m_IsLocal;
	private bool m_IsStarted;
	private bool m_IsDone;
	private float m_Time;
	private float m_Elapsed;
	private Vector3 m_From;
	private Vector3 m_To;
	private Vector3[] m_Path;
	private float m_Applied;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hashTable = new Hashtable(StringComparer.OrdinalIgnoreCase);
		if (args.Length % 2 != 0)
		{
			Debug.LogError("iTween.Hash needs an even number of arguments");
			return hashTable;
		}
		for (int i = 0; i < args.Length; i += 2)
		{
			hashTable[args[i]] = args[i + 1];
		}
		return hashTable;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		launch(target, Kind.MoveTo, args);
	}

	public static void MoveAdd(GameObject target, Hashtable args)
	{
		launch(target, Kind.MoveAdd, args);
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		launch(target, Kind.ScaleTo, args);
	}

	/// <summary>
	/// Ends every tween on the object where it is, with no callback.
	/// </summary>
	public static void Stop(GameObject target)
	{
		if (target == null)
		{
			return;
		}
		iTween[] tweens = target.GetComponents<iTween>();
		for (int i = 0; i < tweens.Length; i++)
		{
			tweens[i].halt();
		}
	}

	/// <summary>
	/// Ends every tween given this "name", on any object, where it is.
	/// </summary>
	public static void StopByName(string name)
	{
		iTween[] tweens = s_Tweens.ToArray();
		for (int i = 0; i < tweens.Length; i++)
		{
			if (tweens[i] != null && tweens[i].m_Name == name)
			{
				tweens[i].halt();
			}
		}
	}

	/// <summary>
	/// The point at percent (0 to 1) along a Catmull-Rom curve through the nodes, each span
	/// between two nodes taking an equal share; the ends are extended straight.
	/// </summary>
	public static Vector3 PointOnPath(Vector3[] path, float percent)
	{
		if (path == null || path.Length == 0)
		{
			return Vector3.zero;
		}
		if (path.Length == 1)
		{
			return path[0];
		}

		int spans = path.Length - 1;
		float scaled = Mathf.Clamp01(percent) * spans;
		int index = Mathf.Min(Mathf.FloorToInt(scaled), spans - 1);
		float u = scaled - index;

		Vector3 p1 = path[index];
		Vector3 p2 = path[index + 1];
		Vector3 p0 = index > 0 ? path[index - 1] : p1 + (p1 - p2);
		Vector3 p3 = index + 2 < path.Length ? path[index + 2] : p2 + (p2 - p1);

		float u2 = u * u;
		float u3 = u2 * u;
		return 0.5f * ((2f * p1)
			+ (p2 - p0) * u
			+ (2f * p0 - 5f * p1 + 4f * p2 - p3) * u2
			+ (3f * p1 - p0 - 3f * p2 + p3) * u3);
	}

	/// <summary>
	/// Nothing is drawn.
	/// </summary>
	public static void DrawPath(Vector3[] path, Color color)
	{
	}

	private static void launch(GameObject target, Kind kind, Hashtable args)
	{
		if (target == null)
		{
			Debug.LogError("iTween: no target to tween");
			return;
		}

		// A new tween of the same kind replaces the one running on this object.
		iTween[] running = target.GetComponents<iTween>();
		for (int i = 0; i < running.Length; i++)
		{
			if (running[i].m_Kind == kind && !running[i].m_IsDone)
			{
				running[i].halt();
			}
		}

		iTween tween = target.AddComponent<iTween>();
		tween.m_Kind = kind;
		tween.m_Args = args == null ? new Hashtable(StringComparer.OrdinalIgnoreCase) : new Hashtable(args, StringComparer.OrdinalIgnoreCase);
		tween.m_Name = tween.m_Args["name"] as string;
		tween.m_Ease = readEase(tween.m_Args["easetype"]);
		tween.m_IgnoreTimeScale = readBool(tween.m_Args, "ignoretimescale", false);
		tween.m_IsLocal = readBool(tween.m_Args, "islocal", false);
		s_Tweens.Add(tween);
	}

	private void Update()
	{
		if (m_IsDone)
		{
			return;
		}
		if (!m_IsStarted)
		{
			m_IsStarted = true;
			begin();
		}

		m_Elapsed += m_IgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (m_Time <= 0f || m_Elapsed >= m_Time)
		{
			apply(1f);
			complete();
			return;
		}
		apply(ease(m_Ease, m_Elapsed / m_Time));
	}

	private void OnDestroy()
	{
		m_IsDone = true;
		s_Tweens.Remove(this);
	}

	private void begin()
	{
		Transform tf = transform;
		switch (m_Kind)
		{
			case Kind.MoveTo:
			{
				m_From = m_IsLocal ? tf.localPosition : tf.position;
				object path = m_Args["path"];
				if (path != null)
				{
					m_Path = readPath(path);
					m_To = m_Path.Length > 0 ? m_Path[m_Path.Length - 1] : m_From;
				}
				else
				{
					m_To = readTarget(m_Args["position"], m_From, false);
				}
				m_Time = readTime(pathLength());
				break;
			}
			case Kind.MoveAdd:
			{
				m_From = Vector3.zero;
				m_To = readTarget(m_Args["amount"], Vector3.zero, false);
				m_Time = readTime(m_To.magnitude);
				break;
			}
			case Kind.ScaleTo:
			{
				m_From = tf.localScale;
				m_To = readTarget(m_Args["scale"], m_From, true);
				m_Time = readTime(Vector3.Distance(m_From, m_To));
				break;
			}
		}
	}

	private void apply(float eased)
	{
		Transform tf = transform;
		switch (m_Kind)
		{
			case Kind.MoveTo:
			{
				Vector3 position = m_Path != null ? PointOnPath(m_Path, eased) : m_From + (m_To - m_From) * eased;
				if (m_IsLocal)
				{
					tf.localPosition = position;
				}
				else
				{
					tf.position = position;
				}
				look(tf);
				break;
			}
			case Kind.MoveAdd:
			{
				// Moved by the change since the last frame, along the object's own axes, so that
				// other movement of the object is kept.
				Vector3 step = m_To * (eased - m_Applied);
				tf.position = tf.position + tf.rotation * step;
				break;
			}
			case Kind.ScaleTo:
			{
				tf.localScale = m_From + (m_To - m_From) * eased;
				break;
			}
		}
		m_Applied = eased;
	}

	private void look(Transform tf)
	{
		object lookTarget = m_Args["looktarget"];
		if (lookTarget is Transform)
		{
			Transform lookTransform = (Transform)lookTarget;
			if (lookTransform != null)
			{
				tf.LookAt(lookTransform.position);
			}
		}
		else if (lookTarget is Vector3)
		{
			tf.LookAt((Vector3)lookTarget);
		}
	}

	private void complete()
	{
		m_IsDone = true;
		s_Tweens.Remove(this);

		string method = m_Args["oncomplete"] as string;
		if (!string.IsNullOrEmpty(method))
		{
			GameObject receiver = gameObject;
			object target = m_Args["oncompletetarget"];
			if (target is GameObject)
			{
				receiver = (GameObject)target;
			}
			else if (target is Component)
			{
				receiver = ((Component)target).gameObject;
			}

			if (receiver != null)
			{
				if (m_Args.ContainsKey("oncompleteparams"))
				{
					receiver.SendMessage(method, m_Args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
				}
				else
				{
					receiver.SendMessage(method, SendMessageOptions.DontRequireReceiver);
				}
			}
		}

		Destroy(this);
	}

	private void halt()
	{
		m_IsDone = true;
		s_Tweens.Remove(this);
		Destroy(this);
	}

	/// <summary>
	/// The path's nodes; with "movetopath" (the default) the move starts from where the object is.
	/// </summary>
	private Vector3[] readPath(object path)
	{
		List<Vector3> nodes = new List<Vector3>();
		if (path is Vector3[])
		{
			nodes.AddRange((Vector3[])path);
		}
		else if (path is Transform[])
		{
			Transform[] transforms = (Transform[])path;
			for (int i = 0; i < transforms.Length; i++)
			{
				nodes.Add(m_IsLocal ? transforms[i].localPosition : transforms[i].position);
			}
		}

		if (readBool(m_Args, "movetopath", true) && (nodes.Count == 0 || nodes[0] != m_From))
		{
			nodes.Insert(0, m_From);
		}
		return nodes.ToArray();
	}

	/// <summary>
	/// A Vector3, a Transform, or the current value with any of "x", "y", "z" replaced.
	/// </summary>
	private Vector3 readTarget(object value, Vector3 current, bool isScale)
	{
		if (value is Vector3)
		{
			return (Vector3)value;
		}
		if (value is Transform)
		{
			Transform tf = (Transform)value;
			if (isScale)
			{
				return tf.localScale;
			}
			return m_IsLocal ? tf.localPosition : tf.position;
		}

		Vector3 result = current;
		float number;
		if (readFloat(m_Args, "x", out number))
		{
			result.x = number;
		}
		if (readFloat(m_Args, "y", out number))
		{
			result.y = number;
		}
		if (readFloat(m_Args, "z", out number))
		{
			result.z = number;
		}
		return result;
	}

	private float pathLength()
	{
		if (m_Path == null)
		{
			return Vector3.Distance(m_From, m_To);
		}
		float length = 0f;
		for (int i = 1; i < m_Path.Length; i++)
		{
			length += Vector3.Distance(m_Path[i - 1], m_Path[i]);
		}
		return length;
	}

	private float readTime(float distance)
	{
		float number;
		if (readFloat(m_Args, "time", out number))
		{
			return number;
		}
		if (readFloat(m_Args, "speed", out number) && number > 0f)
		{
			return distance / number;
		}
		return DEFAULT_TIME;
	}

	private static bool readFloat(Hashtable args, string key, out float value)
	{
		object raw = args[key];
		if (raw == null)
		{
			value = 0f;
			return false;
		}
		value = Convert.ToSingle(raw, CultureInfo.InvariantCulture);
		return true;
	}

	private static bool readBool(Hashtable args, string key, bool defaultValue)
	{
		object raw = args[key];
		return raw == null ? defaultValue : Convert.ToBoolean(raw, CultureInfo.InvariantCulture);
	}

	private static EaseType readEase(object raw)
	{
		if (raw is EaseType)
		{
			return (EaseType)raw;
		}
		string text = raw as string;
		if (text == null)
		{
			return DEFAULT_EASE;
		}
		EaseType parsed;
		if (Enum.TryParse(text, true, out parsed))
		{
			return parsed;
		}
		Debug.LogError("iTween: unknown easetype " + text);
		return DEFAULT_EASE;
	}

	/// <summary>
	/// Robert Penner's easing equations for t from 0 to 1.
	/// </summary>
	private static float ease(EaseType type, float t)
	{
		switch (type)
		{
			case EaseType.easeOutExpo:
				return t >= 1f ? 1f : 1f - (float)Math.Pow(2.0, -10.0 * t);
			case EaseType.easeOutBack:
			{
				const float s = 1.70158f;
				t -= 1f;
				return t * t * ((s + 1f) * t + s) + 1f;
			}
			case EaseType.easeInOutBack:
			{
				const float s = 1.70158f * 1.525f;
				t *= 2f;
				if (t < 1f)
				{
					return 0.5f * (t * t * ((s + 1f) * t - s));
				}
				t -= 2f;
				return 0.5f * (t * t * ((s + 1f) * t + s) + 2f);
			}
			default:
				return t;
		}
	}
}
