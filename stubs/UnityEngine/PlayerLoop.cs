// The engine's plain stand-in (UnityEngine): the player loop that the start calls to run frames (lifecycle, coroutines, invokes, OnGUI, destroys, level loads).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class PlayerLoop
	{
		// Game seconds that one frame advances Time.time by.
		public static float frameTime = 1f / 30f;
		// What the GUI drew in the Repaint pass of the last frame.
		public static List<DrawnControl> drawn = new List<DrawnControl>();
		// Set by Application.Quit.
		public static bool quit;

		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Invocation> invocations = new List<Invocation>();
		internal static List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static List<AsyncOperation> levelQueue = new List<AsyncOperation>();
		internal static Dictionary<int, Action> levels = new Dictionary<int, Action>();
		internal static bool inFrame;
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static Dictionary<string, Type> types = new Dictionary<string, Type>();

		public static void RunFrames(int n) { for (int i = 0; i < n && !quit; i++) RunFrame(); }

		public static void RunFrame()
		{
			inFrame = true;
			try
			{
				Time.frameCount++;
				// Each frame advances Time.time by exactly frameTime here, while Unity measures
				// the real time since the last frame.
				Time.deltaTime = frameTime;
				Time.time += Time.deltaTime;
				List<Event> events = Input.BeginFrame();
				MonoBehaviour[] all = behaviours.ToArray();
				foreach (MonoBehaviour mb in all)
					if (Runs(mb) && !mb.started) { mb.started = true; Call(mb, "Start", null); }
				// FixedUpdate runs exactly once a frame here, while Unity runs it zero or more
				// times a frame, as the fixed timestep requires.
				foreach (MonoBehaviour mb in all) if (Runs(mb) && mb.started) Call(mb, "FixedUpdate", null);
				foreach (MonoBehaviour mb in all) if (Runs(mb) && mb.started) Call(mb, "Update", null);
				RunInvokes();
				RunCoroutines();
				foreach (MonoBehaviour mb in all) if (Runs(mb) && mb.started) Call(mb, "LateUpdate", null);
				RunGUI(events);
				RunDestroys();
				while (levelQueue.Count > 0)
				{
					AsyncOperation l = levelQueue[0];
					levelQueue.RemoveAt(0);
					LoadLevel(l);
				}
				behaviours.RemoveAll(mb => mb.destroyed);
			}
			finally { inFrame = false; }
		}

		// Pauses or resumes the application as a device would: OnApplicationPause(bool) on every live behaviour.
		public static void Pause(bool paused) { Broadcast("OnApplicationPause", paused); }

		// Destroys every object and forgets coroutines, invokes, queued input and level loads (for a fresh start in one process).
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) if (go.m_transform.parent == null) go.DestroyNow();
			objects.Clear(); behaviours.Clear(); coroutines.Clear(); invocations.Clear(); destroyQueue.Clear(); levelQueue.Clear();
			drawn.Clear(); quit = false;
			Input.Reset();
		}

		// The texts of the controls drawn in the last frame, in drawing order.
		public static List<string> DrawnTexts()
		{
			List<string> r = new List<string>();
			foreach (DrawnControl d in drawn) r.Add(d.text);
			return r;
		}

		static bool Runs(MonoBehaviour mb)
		{
			return !mb.destroyed && mb.awoken && mb.enabled && (mb.m_gameObject == null || mb.m_gameObject.activeInHierarchy);
		}

		static void RunInvokes()
		{
			foreach (Invocation inv in invocations.ToArray())
			{
				if (inv.cancelled || inv.time > Time.time) continue;
				if (inv.owner.destroyed) { invocations.Remove(inv); continue; }
				if (inv.repeat > 0) inv.time += inv.repeat; else invocations.Remove(inv);
				Call(inv.owner, inv.method, null);
			}
		}

		static void RunCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed || (c.owner.m_gameObject != null && !c.owner.m_gameObject.activeInHierarchy)) { c.done = true; continue; }
				if (c.Ready()) Step(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			Coroutine c = new Coroutine();
			c.owner = owner; c.routine = routine; c.method = method;
			coroutines.Add(c);
			Step(c);
			return c;
		}

		static void Step(Coroutine c)
		{
			try
			{
				if (!c.routine.MoveNext()) { c.done = true; return; }
			}
			catch (Exception e) { c.done = true; Debug.LogException(e); return; }
			object w = c.routine.Current;
			if (w is IEnumerator) w = StartCoroutine(c.owner, (IEnumerator)w, null);
			c.wait = w;
			c.resumeFrame = Time.frameCount + 1;
			if (w is WaitForSeconds) c.resumeTime = Time.time + ((WaitForSeconds)w).seconds;
		}

		static void RunGUI(List<Event> events)
		{
			List<MonoBehaviour> gui = new List<MonoBehaviour>();
			foreach (MonoBehaviour mb in behaviours.ToArray()) if (Runs(mb) && FindMethod(mb.GetType(), "OnGUI", 0) != null) gui.Add(mb);
			// Lower GUI.depth is in front: it gets input first and is painted last.
			List<MonoBehaviour> front = new List<MonoBehaviour>(gui);
			StableSort(front, 1);
			foreach (Event e in events)
			{
				if (e.type == EventType.MouseDown) GUI.hot = null;
				foreach (MonoBehaviour mb in front) if (Runs(mb)) GUICall(mb, e);
			}
			drawn.Clear();
			StableSort(gui, -1);
			// OnGUI gets only the queued input events and this one Repaint, with no Layout event
			// before each one as Unity sends, so GUILayout code never sees a Layout pass.
			Event repaint = new Event();
			repaint.type = EventType.Repaint;
			repaint.screenMouse = Input.guiMouse;
			GUI.recording = true;
			try { foreach (MonoBehaviour mb in gui) if (Runs(mb)) GUICall(mb, repaint); }
			finally { GUI.recording = false; }
		}

		static void StableSort(List<MonoBehaviour> list, int sign)
		{
			for (int i = 1; i < list.Count; i++)
				for (int j = i; j > 0 && sign * (list[j - 1].guiDepth - list[j].guiDepth) > 0; j--)
				{ MonoBehaviour t = list[j]; list[j] = list[j - 1]; list[j - 1] = t; }
		}

		static void GUICall(MonoBehaviour mb, Event e)
		{
			Event.current = e;
			GUI.BeginCall(mb.guiDepth);
			Call(mb, "OnGUI", null);
			mb.guiDepth = GUI.depth;
		}

		static void RunDestroys()
		{
			foreach (KeyValuePair<Object, float> d in destroyQueue.ToArray())
			{
				if (d.Value > Time.time) continue;
				destroyQueue.Remove(d);
				if (d.Key) d.Key.DestroyNow();
			}
		}

		// Unity loads a level at the end of the frame; asked outside a frame, it loads at once.
		internal static AsyncOperation LoadLevel(int level, bool additive)
		{
			AsyncOperation op = new AsyncOperation();
			op.level = level; op.additive = additive;
			if (inFrame) levelQueue.Add(op); else LoadLevel(op);
			return op;
		}

		static void LoadLevel(AsyncOperation op)
		{
			int level = op.level;
			bool additive = op.additive;
			op.done = true;
			Action builder;
			if (!levels.TryGetValue(level, out builder)) { Debug.LogError("Level " + level + " couldn't be loaded because no builder is registered for it"); return; }
			if (!additive)
			{
				foreach (GameObject go in objects.ToArray())
					if (!go.destroyed && go.m_transform.parent == null && !go.keepOnLoad) go.DestroyNow();
				Application.loadedLevel = level;
			}
			try { builder(); }
			catch (Exception e) { Debug.LogException(e); }
			Broadcast("OnLevelWasLoaded", level);
		}

		internal static void Broadcast(string message, object arg)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.destroyed && mb.awoken) Call(mb, message, new object[] { arg });
		}

		internal static void ActivityChanged(GameObject go)
		{
			if (go.asset || !go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray()) Awaken(c);
			foreach (Transform child in go.m_transform.children.ToArray()) ActivityChanged(child.gameObject);
		}

		internal static Component AddComponent(GameObject go, Type type, bool init)
		{
			if (type == typeof(Transform)) return go.transform;
			if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract) { Debug.LogError("AddComponent: " + type + " is no concrete component class"); return null; }
			Component c;
			try { c = (Component)Activator.CreateInstance(type, true); }
			catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
			c.m_gameObject = go;
			go.components.Add(c);
			if (c is MonoBehaviour && !go.asset) behaviours.Add((MonoBehaviour)c);
			if (init)
			{
				Serializer.Fill(c, go);
				Serializer.ApplyPrefab(c);
				Awaken(c);
			}
			return c;
		}

		internal static void Awaken(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null || mb.awoken || mb.destroyed || mb.m_gameObject.asset || !mb.m_gameObject.activeInHierarchy) return;
			mb.awoken = true;
			// Only Awake is called here, while Unity also calls OnEnable right after Awake on an
			// enabled behaviour; this stub calls OnEnable nowhere.
			Call(mb, "Awake", null);
		}

		internal static void ComponentDestroyed(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null) return;
			foreach (Coroutine co in coroutines) if (co.owner == mb) co.done = true;
			invocations.RemoveAll(i => i.owner == mb);
			// Only OnDestroy is called here, while Unity calls OnDisable first on a behaviour that
			// is enabled and active.
			if (mb.awoken) Call(mb, "OnDestroy", null);
		}

		// Calls a method by name on a component, whatever its visibility; an IEnumerator result runs as a coroutine.
		// Exceptions are logged as Unity logs them, and the frame goes on.
		internal static bool Call(Component target, string name, object[] args)
		{
			MethodInfo m = FindMethod(target.GetType(), name, args == null ? 0 : args.Length);
			if (m == null && args != null && args.Length == 1) { m = FindMethod(target.GetType(), name, 0); args = null; }
			if (m == null) return false;
			try
			{
				object r = m.Invoke(target, args);
				if (r is IEnumerator && target is MonoBehaviour) StartCoroutine((MonoBehaviour)target, (IEnumerator)r, name);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return true;
		}

		internal static bool CallMessage(Component target, string name, object value)
		{
			return Call(target, name, value == null ? null : new object[] { value });
		}

		internal static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			string key = type.FullName + ":" + name + ":" + argCount;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t.Assembly != typeof(PlayerLoop).Assembly && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition) { found = m; break; }
			methods[key] = found;
			return found;
		}

		// A class by name, as GetComponent("Name") and AddComponent("Name") find it in the loaded assemblies.
		internal static Type FindType(string name)
		{
			Type found;
			if (types.TryGetValue(name, out found)) return found;
			Assembly[] asms = AppDomain.CurrentDomain.GetAssemblies();
			foreach (Assembly a in asms)
			{
				found = a.GetType(name, false);
				if (found != null) break;
			}
			if (found == null)
				foreach (Assembly a in asms)
				{
					Type[] ts;
					try { ts = a.GetTypes(); }
					catch (ReflectionTypeLoadException e) { ts = e.Types; }
					catch (Exception) { continue; }
					foreach (Type t in ts)
						if (t != null && t.Name == name && typeof(Component).IsAssignableFrom(t)) { found = t; break; }
					if (found != null) break;
				}
			if (found != null) types[name] = found;
			return found;
		}

		internal class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float time, repeat;
			public bool cancelled;
		}
	}

	// One control that the GUI drew: its kind (Label, Button, Toggle, TextField...), text and rect on the screen.
	public class DrawnControl
	{
		public string kind;
		public string text;
		public Rect rect;
		public override string ToString() { return kind + " \"" + text + "\" " + rect; }
	}
}
