// The engine's plain stand-in (UnityEngine): Component, Behaviour, MonoBehaviour (coroutines, invokes) and the yield instructions.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject { get { return m_gameObject; } }
		public Transform transform { get { return m_gameObject == null ? null : m_gameObject.transform; } }
		public override string name
		{
			get { return m_gameObject == null ? base.name : m_gameObject.name; }
			set { if (m_gameObject == null) base.name = value; else m_gameObject.name = value; }
		}
		public string tag { get { return m_gameObject.tag; } set { m_gameObject.tag = value; } }
		public bool active { get { return m_gameObject.active; } set { m_gameObject.active = value; } }
		public Renderer renderer { get { return m_gameObject.renderer; } }
		public Camera camera { get { return m_gameObject.camera; } }

		public Component GetComponent(Type type) { return m_gameObject.GetComponent(type); }
		public Component GetComponent(string className) { return m_gameObject.GetComponent(className); }

		/// <summary>
		/// Destroying a Transform does nothing here, silently; Unity refuses it and logs an error.
		/// </summary>
		internal override void DestroyNow()
		{
			if (destroyed || this is Transform) return;
			PlayerLoop.ComponentDestroyed(this);
			destroyed = true;
			if (m_gameObject != null) m_gameObject.components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		bool m_enabled = true;
		/// <summary>
		/// Setting enabled only stores the flag here; Unity also calls OnEnable or OnDisable when
		/// the value changes on an active object.
		/// </summary>
		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		internal int guiDepth;

		public Coroutine StartCoroutine(IEnumerator routine) { return PlayerLoop.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			int before = PlayerLoop.coroutines.Count;
			if (!PlayerLoop.Call(this, methodName, value == null ? null : new object[] { value }))
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			return PlayerLoop.coroutines.Count > before ? PlayerLoop.coroutines[before] : null;
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in PlayerLoop.coroutines) if (c.owner == this) c.done = true;
		}

		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, 0); }
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			PlayerLoop.Invocation i = new PlayerLoop.Invocation();
			i.owner = this; i.method = methodName; i.time = Time.time + time; i.repeat = repeatRate;
			PlayerLoop.invocations.Add(i);
		}
		public void CancelInvoke() { CancelInvoke(null); }
		public void CancelInvoke(string methodName)
		{
			foreach (PlayerLoop.Invocation i in PlayerLoop.invocations)
				if (i.owner == this && (methodName == null || i.method == methodName)) i.cancelled = true;
			PlayerLoop.invocations.RemoveAll(i => i.cancelled);
		}
		public bool IsInvoking() { return IsInvoking(null); }
		public bool IsInvoking(string methodName)
		{
			foreach (PlayerLoop.Invocation i in PlayerLoop.invocations)
				if (i.owner == this && !i.cancelled && (methodName == null || i.method == methodName)) return true;
			return false;
		}
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string method;
		internal object wait;
		internal bool done;
		internal int resumeFrame;
		internal float resumeTime;

		internal bool Ready()
		{
			if (wait is Coroutine) return ((Coroutine)wait).done;
			if (wait is WWW) return ((WWW)wait).isDone;
			if (wait is AsyncOperation) return ((AsyncOperation)wait).isDone;
			if (wait is WaitForSeconds) return Time.time >= resumeTime;
			return Time.frameCount >= resumeFrame;
		}
	}

	public sealed class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>
	/// Only isDone is given here; Unity's AsyncOperation also reports progress.
	/// </summary>
	public class AsyncOperation
	{
		internal bool done, additive;
		internal int level;
		public bool isDone { get { return done; } }
	}
}
