// The engine's plain stand-in (UnityEngine): assets (TextAsset, Texture2D, Font) and Resources.Load from the repo's Resources/ folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		// Size of the blank texture that stands in for missing art.
		public static int blankSize = 64;

		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class TextAsset : Object
	{
		byte[] m_bytes;
		internal TextAsset(byte[] bytes) { m_bytes = bytes; }
		public byte[] bytes { get { return m_bytes; } }
		public string text { get { return new StreamReader(new MemoryStream(m_bytes), Encoding.UTF8, true).ReadToEnd(); } }
	}

	public class Font : Object { }

	public static class Resources
	{
		static string m_root;
		static Dictionary<string, Object> cache = new Dictionary<string, Object>();

		// Extensions of the data files that Load answers with a TextAsset, in the order they are tried.
		public static string[] dataExtensions = { ".txt", ".json", ".bytes", ".xml" };

		// The asset database's part: what a path without a data file is, by its leading folders
		// (what Unity knows from the missing asset). Any other path is a prefab: a placeholder GameObject.
		public static Dictionary<string, Type> assetTypes = new Dictionary<string, Type>
		{
			{ "Textures/", typeof(Texture2D) },
			{ "Effect/Rain/RainFx/", typeof(Mesh) },
		};

		// Folder that Load reads: UNITY_RESOURCES_ROOT, else the Resources folder beside Game.sln found by
		// walking up from the current directory, then from this assembly's directory.
		public static string root
		{
			get
			{
				if (m_root == null) m_root = Environment.GetEnvironmentVariable("UNITY_RESOURCES_ROOT");
				if (string.IsNullOrEmpty(m_root)) m_root = FindRoot(Environment.CurrentDirectory) ?? FindRoot(AppDomain.CurrentDomain.BaseDirectory) ?? Path.Combine(Environment.CurrentDirectory, "Resources");
				return m_root;
			}
			set { m_root = value; cache.Clear(); }
		}

		static string FindRoot(string dir)
		{
			for (DirectoryInfo d = new DirectoryInfo(dir); d != null; d = d.Parent)
				if (Directory.Exists(Path.Combine(d.FullName, "Resources")) && File.Exists(Path.Combine(d.FullName, "Game.sln")))
					return Path.Combine(d.FullName, "Resources");
			return null;
		}

		public static Object Load(string path) { return Load(path, null); }

		public static Object Load(string path, Type type)
		{
			string key = path + "|" + type;
			Object o;
			if (cache.TryGetValue(key, out o) && o) return o;
			o = Create(path, type);
			if (o != null) { o.name = path.Substring(path.LastIndexOf('/') + 1); cache[key] = o; }
			return o;
		}

		static Object Create(string path, Type type)
		{
			if (type == null || type == typeof(Object) || type == typeof(TextAsset))
				foreach (string ext in dataExtensions)
				{
					string file = Path.Combine(root, path + ext);
					if (File.Exists(file)) return new TextAsset(File.ReadAllBytes(file));
				}
			if (type == null || type == typeof(Object))
			{
				type = typeof(GameObject);
				foreach (KeyValuePair<string, Type> p in assetTypes) if (path.StartsWith(p.Key)) type = p.Value;
			}
			if (type == typeof(GameObject))
			{
				GameObject go = new GameObject(path.Substring(path.LastIndexOf('/') + 1), true);
				go.placeholder = true;
				return go;
			}
			if (type == typeof(Texture) || type == typeof(Texture2D)) return new Texture2D(Texture2D.blankSize, Texture2D.blankSize);
			if (typeof(Object).IsAssignableFrom(type) && !typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && type != typeof(TextAsset))
				return (Object)Activator.CreateInstance(type, true);
			return null;
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (KeyValuePair<string, Object> p in new List<KeyValuePair<string, Object>>(cache))
				if (ReferenceEquals(p.Value, assetToUnload)) cache.Remove(p.Key);
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			cache.Clear();
			AsyncOperation op = new AsyncOperation();
			op.done = true;
			return op;
		}
	}
}
