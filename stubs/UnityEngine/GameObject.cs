// The engine's plain stand-in (UnityEngine): GameObject (Find by name, components by type or class name, activity, messages).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal Transform m_transform;
		internal bool activeSelfFlag = true;
		internal bool keepOnLoad;
		// asset: loaded by Resources.Load, outside the scene (no Find, no Awake, no player loop).
		// placeholder: stands in for a missing prefab or scene object; GetComponent creates what it is asked for.
		internal bool asset, placeholder;
		/// <summary>
		/// Any string can be assigned as a tag here; Unity throws when the tag is not defined in
		/// the project's tag list.
		/// </summary>
		public string tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components) AddComponent(t);
		}

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			this.asset = asset;
			m_transform = new Transform();
			m_transform.m_gameObject = this;
			components.Add(m_transform);
			if (!asset) PlayerLoop.objects.Add(this);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_transform; } }

		/// <summary>
		/// Unity returns null when the object has no Renderer; here one is always given.
		/// </summary>
		public Renderer renderer
		{
			// No rendering: every object answers with an inert renderer, made when first asked for.
			get { Renderer r = (Renderer)GetComponent(typeof(Renderer)); return r != null ? r : (Renderer)AddComponent(typeof(Renderer)); }
		}

		public Camera camera { get { return (Camera)GetComponent(typeof(Camera)); } }

		public bool activeSelf { get { return activeSelfFlag; } }
		public bool activeInHierarchy
		{
			get { return !destroyed && activeSelfFlag && (m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy); }
		}
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (activeSelfFlag == value) return;
			activeSelfFlag = value;
			PlayerLoop.ActivityChanged(this);
		}

		public void SetActiveRecursively(bool state)
		{
			activeSelfFlag = state;
			foreach (Transform child in m_transform.children.ToArray()) child.gameObject.SetActiveRecursively(state);
			PlayerLoop.ActivityChanged(this);
		}

		public static GameObject Find(string name)
		{
			string[] path = name.TrimStart('/').Split('/');
			foreach (GameObject go in PlayerLoop.objects)
			{
				if (go.destroyed || !go.activeInHierarchy || go.name != path[0]) continue;
				if (name.StartsWith("/") && go.m_transform.parent != null) continue;
				if (path.Length == 1) return go;
				Transform t = go.m_transform.Find(name.TrimStart('/').Substring(path[0].Length + 1));
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}

		public Component AddComponent(Type type) { return PlayerLoop.AddComponent(this, type, true); }
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			if (placeholder && typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && type != typeof(Component) && type != typeof(Behaviour) && type != typeof(MonoBehaviour))
				return PlayerLoop.AddComponent(this, type, true);
			return null;
		}

		public Component GetComponent(string className)
		{
			Type t = PlayerLoop.FindType(className);
			return t == null ? null : GetComponent(t);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
				if (!c.destroyed && c is MonoBehaviour && PlayerLoop.CallMessage(c, methodName, value)) received = true;
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		internal override void DestroyNow()
		{
			if (destroyed) return;
			foreach (Transform child in m_transform.children.ToArray()) child.gameObject.DestroyNow();
			foreach (Component c in components.ToArray()) if (!(c is Transform)) c.DestroyNow();
			destroyed = true;
			m_transform.destroyed = true;
			if (m_transform.parent != null) m_transform.parent.children.Remove(m_transform);
			PlayerLoop.objects.Remove(this);
		}
	}
}
