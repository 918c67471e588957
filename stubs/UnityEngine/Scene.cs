// The engine's plain stand-in (UnityEngine): camera, renderer, mesh, particles, inert (no rendering), and the one physics query (a ray against box colliders).
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public Rect rect = new Rect(0, 0, 1, 1);
		public float orthographicSize = 5, nearClipPlane = 0.3f;

		// The enabled camera tagged "MainCamera" (Unity's rule); null when there is none.
		public static Camera main
		{
			get
			{
				foreach (GameObject go in PlayerLoop.objects)
					if (!go.destroyed && go.activeInHierarchy && go.tag == "MainCamera")
						foreach (Component c in go.components) if (c is Camera && ((Camera)c).enabled) return (Camera)c;
				return null;
			}
		}

		public Rect pixelRect { get { return new Rect(rect.x * Screen.width, rect.y * Screen.height, rect.width * Screen.width, rect.height * Screen.height); } }

		public Ray ScreenPointToRay(Vector3 p)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), transform.rotation * Vector3.forward);
		}

		// Orthographic mapping around the camera's position (enough for the plain stand-in).
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Rect px = pixelRect;
			float h = orthographicSize, w = px.height > 0 ? h * px.width / px.height : h;
			Vector3 local = new Vector3(((p.x - px.x) / px.width * 2 - 1) * w, ((p.y - px.y) / px.height * 2 - 1) * h, p.z);
			return transform.TransformPoint(local);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Rect px = pixelRect;
			float h = orthographicSize, w = px.height > 0 ? h * px.width / px.height : h;
			Vector3 local = transform.InverseTransformPoint(p);
			return new Vector3(px.x + (local.x / w + 1) / 2 * px.width, px.y + (local.y / h + 1) / 2 * px.height, local.z);
		}
	}

	public class Renderer : Component
	{
		bool m_enabled = true;
		Material m_material;
		public bool enabled { get { return m_enabled; } set { m_enabled = value; } }
		public Material material { get { if (m_material == null) m_material = new Material(); return m_material; } set { m_material = value; } }
	}

	public class AudioSource : Behaviour
	{
		// Silent: nothing is played.
		public bool mute;
		public float volume = 1;
		public void Play() { }
	}

	public class Material : Object
	{
		public Texture mainTexture;
		public void SetTextureScale(string propertyName, Vector2 scale) { }
	}

	public class Mesh : Object { }

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}

	public class ParticleSystem : Component
	{
		public float emissionRate;
	}

	public struct RaycastHit
	{
		public Transform transform;
	}

	public class Collider : Component { }

	// A box of this size (world units) around its object's position; the stand-in's boxes are not turned.
	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
	}

	public static class Physics
	{
		// No physics but the ray query: the nearest box along the ray, ahead of its origin, of an active object.
		public static bool Raycast(Ray ray, out RaycastHit hit)
		{
			hit = new RaycastHit();
			float nearest = float.MaxValue, enter;
			foreach (GameObject go in PlayerLoop.objects)
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				foreach (Component c in go.components)
					if (c is BoxCollider && !c.destroyed && Enter(ray, go.transform.position, ((BoxCollider)c).size / 2, out enter) && enter < nearest)
					{
						nearest = enter;
						hit.transform = go.transform;
					}
			}
			return hit.transform != null;
		}

		// The slab test: where the ray enters the box (centre c, half sizes e), if it meets it at all.
		static bool Enter(Ray ray, Vector3 c, Vector3 e, out float enter)
		{
			float[] o = { ray.origin.x - c.x, ray.origin.y - c.y, ray.origin.z - c.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z }, h = { e.x, e.y, e.z };
			float leave = float.MaxValue;
			enter = 0;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-6f)
				{
					if (Math.Abs(o[i]) > h[i]) return false;
					continue;
				}
				float t1 = (-h[i] - o[i]) / d[i], t2 = (h[i] - o[i]) / d[i];
				enter = Math.Max(enter, Math.Min(t1, t2));
				leave = Math.Min(leave, Math.Max(t1, t2));
			}
			return enter <= leave;
		}
	}

	public static class RenderSettings
	{
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1);
	}
}
