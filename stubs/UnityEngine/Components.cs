// Stand-in for the engine's built-in components: plain 2D physics, renderers, particles, camera,
// audio that prints what plays, and a plain Animator of named states.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity;
		public bool isKinematic;
		public float gravityScale = 1f;
		public bool freezeRotation;
		public float rotation
		{
			get { var z = transform.eulerAngles.z; return z > 180f ? z - 360f : z; }
			set { var e = transform.eulerAngles; transform.eulerAngles = new Vector3(e.x, e.y, value); }
		}
		/// <summary>
		/// These are empty, so sleeping or waking a body changes nothing, whereas Unity stops and
		/// restarts its simulation.
		/// </summary>
		public void Sleep() { }
		public void WakeUp() { }
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
	}
	public class BoxCollider2D : Collider2D { }
	public class CircleCollider2D : Collider2D { }

	public struct ContactPoint2D
	{
		public Vector2 point;
	}

	public class Collision2D
	{
		public GameObject gameObject;
		public ContactPoint2D[] contacts;
		public Collider2D collider => gameObject.GetComponent<Collider2D>();
		public Transform transform => gameObject.transform;
	}

	public class AreaEffector2D : Behaviour
	{
		public float forceMagnitude;
	}

	public static class Physics2D
	{
		public static float gravity = -9.81f;

		public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = -1) =>
			Engine.Objects.Where(g => g.activeInHierarchy && (layerMask & (1 << g.layer)) != 0
				&& ((Vector2)g.transform.position - point).magnitude <= radius)
				.SelectMany(g => g.GetComponents<Collider2D>()).Where(c => c.enabled).ToArray();

		internal static void Simulate(float dt)
		{
			foreach (var body in Engine.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<Rigidbody2D>()).ToArray()) {
				if (body.isKinematic || !body) continue;
				// Gravity and velocity move bodies, but nothing collides or is stopped, unlike in
				// Unity's 2D physics.
				body.velocity = new Vector2(body.velocity.x, body.velocity.y + gravity * body.gravityScale * dt);
				body.transform.position += (Vector3)(body.velocity * dt);
				if (!body.freezeRotation && body.angularVelocity != 0f) body.rotation += body.angularVelocity * dt;
			}
		}
	}

	public static class LayerMask
	{
		static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Player", "Object", "Ghost", "Ground", "Sky", "Item" };
		public static int NameToLayer(string name) => System.Array.IndexOf(layers, name);
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public string sortingLayerName = "Default";
		public int sortingOrder;
		public Material material;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		/// <summary>
		/// The size is the transform's world scale, not the sprite's extents as in Unity.
		/// </summary>
		public Bounds bounds => new Bounds(transform.position, transform.lossyScale);
	}

	public class ParticleSystemRenderer : Renderer { }

	public class ParticleSystem : Component
	{
		public float startSize = 1f, startSpeed = 5f, startLifetime = 1f;
		public int maxParticles = 1000;
		public Color startColor = Color.white;
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null);
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		float playing;
		public bool isPlaying => playing > 0f;
		public void Play()
		{
			playing = loop ? float.MaxValue : (clip != null ? clip.length : 1f);
			Engine.Print(string.Format("[sound] {0} volume {1:0.##}{2}", clip != null ? clip.name : "(none)", volume, loop ? " loop" : ""));
		}
		public void Stop() => playing = 0f;
		public void Pause() => playing = 0f;
		void Update() { if (playing > 0f && playing != float.MaxValue) playing -= Time.deltaTime; }
	}

	public struct AnimatorStateInfo
	{
		internal string state;
		public bool IsName(string name) => state == name;
		public int fullPathHash => state == null ? 0 : state.GetHashCode();
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, int> ints = new Dictionary<string, int>();
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		/// <summary>Host: the method each state's animation event calls on this object when the state ends.</summary>
		public Dictionary<string, string> stateEndEvents = new Dictionary<string, string>();
		public string entryState = "Idle";
		string state;
		float left;

		public void SetBool(string name, bool value) => bools[name] = value;
		public bool GetBool(string name) => bools.TryGetValue(name, out var v) && v;
		public void SetInteger(string name, int value) => ints[name] = value;
		public int GetInteger(string name) => ints.TryGetValue(name, out var v) ? v : 0;
		/// <summary>
		/// The trigger name becomes the current state at once and lasts one second, instead of
		/// setting a parameter that Unity's transitions consume.
		/// </summary>
		public void SetTrigger(string name) { state = name; left = 1f; }
		/// <summary>
		/// This only restarts the state already playing, whereas Unity switches to the state with
		/// that hash.
		/// </summary>
		public void Play(int stateHash, int layer = -1, float normalizedTime = 0f) { if (state != null && state.GetHashCode() == stateHash) left = 1f; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { state = state ?? entryState };

		void Update()
		{
			if (state == null) return;
			left -= Time.deltaTime;
			if (left > 0f) return;
			var ended = state;
			state = null;
			if (stateEndEvents.TryGetValue(ended, out var method)) gameObject.SendMessage(method, SendMessageOptions.DontRequireReceiver);
		}
	}
}
