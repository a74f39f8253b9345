// Stand-in for the Unity engine (UnityEngine): the part of Engine that calls into scripts: the
// lifecycle and SendMessage calls by method name, coroutines and Invoke. Not a Unity type.
// An exception thrown by a script is written as one line (Debug.LogException) and the frame goes on,
// as in Unity; a coroutine that throws ends.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Engine
	{
		internal enum WaitKind
		{
			Frame,
			Seconds,
			EndOfFrame,
			Fixed,
			Child,
			Async,
			Www
		}

		static List<Coroutine> s_Coroutines = new List<Coroutine>();
		static List<InvokeEntry> s_Invokes = new List<InvokeEntry>();
		static Dictionary<Type, Dictionary<string, MethodInfo[]>> s_Methods = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();

		class InvokeEntry
		{
			public MonoBehaviour Owner;
			public string Method;
			public float Due;
			public bool Cancelled;
		}

		// ---- calling scripts by name ----

		// The instance methods of that name on the script's own classes (most derived first), public or not.
		static MethodInfo[] MethodsNamed(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!s_Methods.TryGetValue(type, out byName))
			{
				byName = new Dictionary<string, MethodInfo[]>();
				s_Methods[type] = byName;
			}
			MethodInfo[] found;
			if (byName.TryGetValue(name, out found))
			{
				return found;
			}
			List<MethodInfo> list = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1)
					{
						list.Add(m);
					}
				}
				if (list.Count > 0)
				{
					break;
				}
			}
			found = list.ToArray();
			byName[name] = found;
			return found;
		}

		static MethodInfo PickMethod(MethodInfo[] methods, object arg, bool hasArg)
		{
			MethodInfo none = null;
			MethodInfo one = null;
			foreach (MethodInfo m in methods)
			{
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length == 0)
				{
					if (none == null)
					{
						none = m;
					}
				}
				else if (one == null || (arg != null && ps[0].ParameterType.IsInstanceOfType(arg)))
				{
					one = m;
				}
			}
			if (hasArg)
			{
				return one ?? none;
			}
			return none ?? one;
		}

		static object Call(MonoBehaviour target, MethodInfo m, object arg)
		{
			object[] args = null;
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 1)
			{
				args = new object[] { ConvertArg(arg, ps[0].ParameterType) };
			}
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			catch (ArgumentException e)
			{
				Debug.LogException(e);
			}
			return null;
		}

		static object ConvertArg(object arg, Type type)
		{
			if (arg == null)
			{
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			}
			if (type.IsInstanceOfType(arg))
			{
				return arg;
			}
			if (arg is IConvertible && typeof(IConvertible).IsAssignableFrom(type) && !type.IsEnum)
			{
				try
				{
					return Convert.ChangeType(arg, type);
				}
				catch (Exception)
				{
				}
			}
			return arg;
		}

		// Calls a lifecycle method (Awake, Start, Update, ...) if the script has one. Returns its result.
		internal static object CallLifecycle(MonoBehaviour mb, string name, object arg)
		{
			MethodInfo m = PickMethod(MethodsNamed(mb.GetType(), name), arg, arg != null);
			if (m == null)
			{
				return null;
			}
			return Call(mb, m, arg);
		}

		// SendMessage: calls the method on every script of the object (enabled or not) that has it; a
		// method returning IEnumerator is started as a coroutine. Returns whether any script had it.
		internal static bool SendMessageTo(GameObject go, string methodName, object value)
		{
			if (go == null || go.m_Destroyed || !go.activeInHierarchy || string.IsNullOrEmpty(methodName))
			{
				return false;
			}
			bool received = false;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb == null || mb.m_Destroyed)
				{
					continue;
				}
				MethodInfo m = PickMethod(MethodsNamed(mb.GetType(), methodName), value, value != null);
				if (m == null)
				{
					continue;
				}
				received = true;
				object result = Call(mb, m, value);
				IEnumerator routine = result as IEnumerator;
				if (routine != null && m.ReturnType == typeof(IEnumerator))
				{
					StartCoroutine(mb, routine, methodName);
				}
			}
			return received;
		}

		internal static IEnumerator CallForRoutine(MonoBehaviour mb, string methodName, object value)
		{
			MethodInfo m = PickMethod(MethodsNamed(mb.GetType(), methodName), value, value != null);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return Call(mb, m, value) as IEnumerator;
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			if (routine == null)
			{
				throw new NullReferenceException("routine is null");
			}
			if (owner.m_Destroyed || owner.m_GameObject == null)
			{
				return null;
			}
			if (!owner.m_GameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			return StartRoutine(owner, routine, methodName);
		}

		static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine co = new Coroutine();
			co.m_Owner = owner;
			co.m_Routine = routine;
			co.m_MethodName = methodName;
			s_Coroutines.Add(co);
			Step(co);
			return co;
		}

		static void Step(Coroutine co)
		{
			if (co.m_Done || co.m_Running)
			{
				return;
			}
			co.m_Running = true;
			bool more;
			object current = null;
			try
			{
				more = co.m_Routine.MoveNext();
				if (more)
				{
					current = co.m_Routine.Current;
				}
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				more = false;
			}
			co.m_Running = false;
			if (co.m_Done)
			{
				return;
			}
			if (!more)
			{
				Finish(co);
				return;
			}
			SetWait(co, current);
		}

		static void SetWait(Coroutine co, object y)
		{
			co.m_YieldFrame = Time.s_FrameCount;
			co.m_WaitOn = null;
			co.m_Wait = WaitKind.Frame;
			if (y == null)
			{
				return;
			}
			WaitForSeconds seconds = y as WaitForSeconds;
			if (seconds != null)
			{
				co.m_Wait = WaitKind.Seconds;
				co.m_ResumeAt = Time.s_Time + seconds.m_Seconds;
				return;
			}
			if (y is WaitForEndOfFrame)
			{
				co.m_Wait = WaitKind.EndOfFrame;
				return;
			}
			if (y is WaitForFixedUpdate)
			{
				co.m_Wait = WaitKind.Fixed;
				return;
			}
			Coroutine child = y as Coroutine;
			if (child == null && y is IEnumerator)
			{
				if (co.m_Owner.m_Destroyed)
				{
					return;
				}
				child = StartRoutine(co.m_Owner, (IEnumerator)y, null);
			}
			if (child != null)
			{
				if (!child.m_Done)
				{
					co.m_Wait = WaitKind.Child;
					if (child.m_Waiters == null)
					{
						child.m_Waiters = new List<Coroutine>();
					}
					child.m_Waiters.Add(co);
				}
				return;
			}
			if (y is AsyncOperation)
			{
				co.m_Wait = WaitKind.Async;
				co.m_WaitOn = y;
				return;
			}
			if (y is WWW)
			{
				co.m_Wait = WaitKind.Www;
				co.m_WaitOn = y;
			}
		}

		static void Finish(Coroutine co)
		{
			co.m_Done = true;
			List<Coroutine> waiters = co.m_Waiters;
			co.m_Waiters = null;
			if (waiters == null)
			{
				return;
			}
			foreach (Coroutine w in waiters)
			{
				if (!w.m_Done && w.m_Wait == WaitKind.Child)
				{
					Step(w);
				}
			}
		}

		static bool Ready(Coroutine co, WaitKind phase)
		{
			switch (co.m_Wait)
			{
				case WaitKind.EndOfFrame:
					return phase == WaitKind.EndOfFrame;
				case WaitKind.Fixed:
					return phase == WaitKind.Fixed;
				case WaitKind.Child:
					return false;
			}
			if (phase != WaitKind.Frame || co.m_YieldFrame >= Time.s_FrameCount)
			{
				return false;
			}
			switch (co.m_Wait)
			{
				case WaitKind.Seconds:
					return Time.s_Time >= co.m_ResumeAt;
				case WaitKind.Async:
					return ((AsyncOperation)co.m_WaitOn).isDone;
				case WaitKind.Www:
					return ((WWW)co.m_WaitOn).isDone;
			}
			return true;
		}

		static void RunCoroutines(WaitKind phase)
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (co.m_Done)
				{
					continue;
				}
				MonoBehaviour owner = co.m_Owner;
				if (owner.m_Destroyed || owner.m_GameObject == null || !owner.m_GameObject.activeInHierarchy)
				{
					co.m_Done = true;
					continue;
				}
				if (Ready(co, phase))
				{
					Step(co);
				}
			}
			s_Coroutines.RemoveAll(IsDone);
		}

		static bool IsDone(Coroutine co)
		{
			return co.m_Done;
		}

		internal static void StopCoroutines(MonoBehaviour owner, string methodName)
		{
			foreach (Coroutine co in s_Coroutines)
			{
				if (ReferenceEquals(co.m_Owner, owner) && co.m_MethodName == methodName)
				{
					co.m_Done = true;
				}
			}
		}

		internal static void StopAllCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine co in s_Coroutines)
			{
				if (ReferenceEquals(co.m_Owner, owner))
				{
					co.m_Done = true;
				}
			}
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour owner, string methodName, float time)
		{
			if (MethodsNamed(owner.GetType(), methodName).Length == 0)
			{
				Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + methodName + " couldn't be called.");
				return;
			}
			InvokeEntry e = new InvokeEntry();
			e.Owner = owner;
			e.Method = methodName;
			e.Due = Time.s_Time + (time > 0f ? time : 0f);
			s_Invokes.Add(e);
		}

		internal static void CancelInvoke(MonoBehaviour owner, string methodName)
		{
			foreach (InvokeEntry e in s_Invokes)
			{
				if (ReferenceEquals(e.Owner, owner) && (methodName == null || e.Method == methodName))
				{
					e.Cancelled = true;
				}
			}
		}

		static void RunInvokes()
		{
			foreach (InvokeEntry e in s_Invokes.ToArray())
			{
				if (e.Cancelled)
				{
					continue;
				}
				if (e.Owner.m_Destroyed)
				{
					e.Cancelled = true;
					continue;
				}
				if (Time.s_Time < e.Due)
				{
					continue;
				}
				e.Cancelled = true;
				CallLifecycle(e.Owner, e.Method, null);
			}
			s_Invokes.RemoveAll(IsCancelled);
		}

		static bool IsCancelled(InvokeEntry e)
		{
			return e.Cancelled;
		}
	}
}
