// Stand-in for the Unity engine (UnityEngine): Input, Touch and TouchPhase. Nothing reads a device:
// the host feeds touches and the pointer position through Engine.TouchBegin/TouchMove/TouchEnd and
// Engine.SetMousePosition; a touch begun before a frame is Began in that frame, Stationary or Moved
// in later ones, Ended in the frame after TouchEnd, then gone. The pointer follows the last touch.
// A key fed through Engine.KeyDown(key) is down (GetKeyDown) in the next frame alone.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		internal static List<Touch> s_Touches = new List<Touch>();
		internal static Vector3 s_MousePosition;

		public static int touchCount
		{
			get { return s_Touches.Count; }
		}

		public static Touch GetTouch(int index)
		{
			return s_Touches[index];
		}

		public static Vector3 mousePosition
		{
			get { return s_MousePosition; }
		}

		internal static List<KeyCode> s_KeysDown = new List<KeyCode>();

		public static bool GetKeyDown(KeyCode key)
		{
			return s_KeysDown.Contains(key);
		}
	}

	public enum KeyCode
	{
		None,
		Escape,
		Return
	}

	public struct Touch
	{
		internal int m_FingerId;
		internal Vector2 m_Position;
		internal TouchPhase m_Phase;

		public int fingerId
		{
			get { return m_FingerId; }
		}

		public Vector2 position
		{
			get { return m_Position; }
		}

		public TouchPhase phase
		{
			get { return m_Phase; }
		}
	}

	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public static partial class Engine
	{
		class TouchEvent
		{
			public int FingerId;
			public Vector2 Position;
			public TouchPhase Phase;
		}

		static List<TouchEvent> s_TouchEvents = new List<TouchEvent>();

		public static void SetMousePosition(Vector2 position)
		{
			Input.s_MousePosition = new Vector3(position.x, position.y, 0f);
		}

		public static void TouchBegin(int fingerId, Vector2 position)
		{
			QueueTouch(fingerId, position, TouchPhase.Began);
		}

		public static void TouchMove(int fingerId, Vector2 position)
		{
			QueueTouch(fingerId, position, TouchPhase.Moved);
		}

		public static void TouchEnd(int fingerId)
		{
			QueueTouch(fingerId, new Vector2(float.NaN, float.NaN), TouchPhase.Ended);
		}

		static List<KeyCode> s_KeyEvents = new List<KeyCode>();

		public static void KeyDown(KeyCode key)
		{
			s_KeyEvents.Add(key);
		}

		static void QueueTouch(int fingerId, Vector2 position, TouchPhase phase)
		{
			TouchEvent e = new TouchEvent();
			e.FingerId = fingerId;
			e.Position = position;
			e.Phase = phase;
			s_TouchEvents.Add(e);
		}

		static void ResetInput()
		{
			s_TouchEvents.Clear();
			s_KeyEvents.Clear();
			Input.s_KeysDown.Clear();
			Input.s_Touches.Clear();
			Input.s_MousePosition = new Vector3(0f, 0f, 0f);
		}

		// Applies what the host fed since the last frame. One event per finger a frame: a begin and an
		// end fed together give Began in this frame and Ended in the next.
		static void BeginInputFrame()
		{
			Input.s_KeysDown.Clear();
			Input.s_KeysDown.AddRange(s_KeyEvents);
			s_KeyEvents.Clear();
			List<Touch> touches = Input.s_Touches;
			for (int i = touches.Count - 1; i >= 0; i--)
			{
				Touch t = touches[i];
				if (t.m_Phase == TouchPhase.Ended || t.m_Phase == TouchPhase.Canceled)
				{
					touches.RemoveAt(i);
				}
				else
				{
					t.m_Phase = TouchPhase.Stationary;
					touches[i] = t;
				}
			}
			HashSet<int> done = new HashSet<int>();
			List<TouchEvent> later = new List<TouchEvent>();
			foreach (TouchEvent e in s_TouchEvents)
			{
				if (!done.Add(e.FingerId))
				{
					later.Add(e);
					continue;
				}
				int index = touches.FindIndex(delegate (Touch t) { return t.m_FingerId == e.FingerId; });
				Touch touch = index >= 0 ? touches[index] : new Touch();
				touch.m_FingerId = e.FingerId;
				touch.m_Phase = e.Phase;
				if (!float.IsNaN(e.Position.x))
				{
					touch.m_Position = e.Position;
					Input.s_MousePosition = new Vector3(e.Position.x, e.Position.y, 0f);
				}
				if (index >= 0)
				{
					touches[index] = touch;
				}
				else if (e.Phase != TouchPhase.Ended)
				{
					touches.Add(touch);
				}
			}
			s_TouchEvents = later;
		}
	}
}
