// Stand-in for the Unity engine: built-in components (Camera, Renderer, Rigidbody, colliders, particles, audio) and Physics.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		public static Camera main
		{
			get
			{
				foreach (var g in Engine.objects)
					if (g.tag == "MainCamera" && g.Live)
					{
						var c = g.GetComponent<Camera>();
						if (c != null && c.enabled) return c;
					}
				return null;
			}
		}

		float Aspect { get { return Screen.height == 0 ? 1 : (float)Screen.width / Screen.height; } }

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			var d = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			// Always projects orthographically from orthographicSize, unlike Unity, which uses a
			// perspective projection unless the camera is set to orthographic.
			return new Vector3((d.x / (orthographicSize * Aspect) + 1) * 0.5f * Screen.width, (d.y / orthographicSize + 1) * 0.5f * Screen.height, d.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			var d = new Vector3((position.x / Screen.width * 2 - 1) * orthographicSize * Aspect, (position.y / Screen.height * 2 - 1) * orthographicSize, position.z);
			return transform.position + transform.rotation * d;
		}
	}

	public class Renderer : Component
	{
		bool on = true;
		Material[] mats = new Material[0];
		[NonSerialized] bool instanced;

		public bool enabled { get { return on; } set { on = value; } }
		public Material sharedMaterial
		{
			get { return mats.Length > 0 ? mats[0] : null; }
			set { if (mats.Length == 0) mats = new Material[1]; mats[0] = value; instanced = false; }
		}
		public Material[] sharedMaterials { get { return (Material[])mats.Clone(); } set { mats = value == null ? new Material[0] : (Material[])value.Clone(); instanced = false; } }
		public Material material
		{
			get
			{
				var m = sharedMaterial;
				if (!instanced && m != null) { mats[0] = m = new Material(m) { name = m.name + " (Instance)" }; instanced = true; }
				return m;
			}
			set { sharedMaterial = value; instanced = true; }
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		/// <summary>
		/// Acts as if mass were 1, and nothing here moves the body by its velocity, unlike Unity's
		/// physics step.
		/// </summary>
		public void AddForce(Vector3 force) { velocity += force * Time.fixedDeltaTime; }
		public void MovePosition(Vector3 position) { transform.position = position; }
	}

	public class Collider : Component
	{
		bool on = true;
		public bool enabled { get { return on; } set { on = value; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size { get; set; } = Vector3.one;
		public Vector3 center { get; set; }
	}

	public class Collision { }

	public static class Physics
	{
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			var hits = new List<Collider>();
			foreach (var g in Engine.objects.ToArray())
			{
				if (!g.Live || (layerMask & (1 << g.layer)) == 0) continue;
				foreach (var c in g.comps)
				{
					var col = c as Collider;
					// Only the distance from the object's position counts, not the collider's
					// shape or size, unlike Unity, which tests the collider volumes against the
					// sphere.
					if (col != null && !col.destroyed && col.enabled && Vector3.Distance(g.transform.position, position) <= radius) hits.Add(col);
				}
			}
			return hits.ToArray();
		}
	}

	public class ParticleSystem : Component
	{
		public void Stop() { }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		[NonSerialized] bool playing;
		[NonSerialized] double startedAt;

		public bool isPlaying { get { return playing && (loop || clip == null || Time.timeD < startedAt + clip.length); } }
		public void Play()
		{
			playing = true; startedAt = Time.timeD;
			Engine.Out.WriteLine("♪ " + (clip == null ? "(no clip)" : clip.name));
		}
		public void Stop()
		{
			if (isPlaying) Engine.Out.WriteLine("♪ stop " + (clip == null ? "(no clip)" : clip.name));
			playing = false;
		}
	}
}
