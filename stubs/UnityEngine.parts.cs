// Stand-in for Unity's components, physics, input and web request (UnityEngine): not Unity's code.
// Only the members that src/ and the start call, written from those calls. Particles, sound, GUI
// textures, text and renderers only hold their values: nothing is drawn or played.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine {
	public class Camera : Behaviour {
		public float fieldOfView = 60;
		public static Camera main => GameObject.FindWithTag("MainCamera")?.GetComponent<Camera>();

		// A perspective projection: viewport x and y run 0..1 across the view, z is the depth.
		public Vector3 WorldToViewportPoint(Vector3 p) {
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			return new Vector3(0.5f + l.x / (l.z * half_height * aspect) / 2, 0.5f + l.y / (l.z * half_height) / 2, l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v) =>
			transform.position + transform.rotation * new Vector3((2 * v.x - 1) * v.z * half_height * aspect, (2 * v.y - 1) * v.z * half_height, v.z);
		float half_height => MathF.Tan(fieldOfView * Mathf.Deg2Rad / 2);
		float aspect => (float)Screen.width / Screen.height;
	}

	public class Collider : Component {
		public bool enabled = true;
	}

	public class SphereCollider : Collider {
		public float radius = 0.5f;
	}

	public class Collision {
		public GameObject gameObject;
	}

	public struct RaycastHit {
		public Collider collider;
		public float distance;
		public Transform transform => collider?.transform;
	}

	public class Rigidbody : Component {
		public float drag;
		public bool useGravity = true;
		public Vector3 velocity;
		public void AddForce(Vector3 force) => velocity += force * Time.deltaTime;
	}

	public static class Physics {
		static IEnumerable<SphereCollider> colliders => Object.FindObjectsOfType(typeof(SphereCollider)).Cast<SphereCollider>().Where(c => c && c.enabled);

		// The nearest sphere along the ray; a ray that starts inside a sphere does not hit it.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			foreach (SphereCollider c in colliders) {
				Vector3 p = c.transform.position;
				double ox = origin.x - p.x, oy = origin.y - p.y, oz = origin.z - p.z;
				double b = ox * d.x + oy * d.y + oz * d.z, inside = ox * ox + oy * oy + oz * oz - (double)c.radius * c.radius;
				double disc = b * b - inside;
				if (inside <= 0 || disc < 0) continue;
				double t = -b - Math.Sqrt(disc);
				if (t < 0 || t > maxDistance || (hitInfo.collider && t >= hitInfo.distance)) continue;
				hitInfo.collider = c;
				hitInfo.distance = (float)t;
			}
			return hitInfo.collider;
		}

		// Moves the rigidbodies, then sends OnCollisionStay to both objects of each touching pair.
		internal static void step() {
			foreach (Rigidbody rb in Object.FindObjectsOfType(typeof(Rigidbody))) {
				if (rb.useGravity) rb.velocity += new Vector3(0, -9.81f, 0) * Time.deltaTime;
				rb.velocity *= Math.Max(0, 1 - rb.drag * Time.deltaTime);
				rb.transform.position += rb.velocity * Time.deltaTime;
			}
			List<SphereCollider> all = colliders.ToList();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++) {
					Vector3 a = all[i].transform.position, b = all[j].transform.position;
					double dx = a.x - b.x, dy = a.y - b.y, dz = a.z - b.z, r = (double)all[i].radius + all[j].radius;
					if (dx * dx + dy * dy + dz * dz >= r * r) continue;
					Engine.send_all(all[i].gameObject, "OnCollisionStay", new Collision { gameObject = all[j].gameObject });
					Engine.send_all(all[j].gameObject, "OnCollisionStay", new Collision { gameObject = all[i].gameObject });
				}
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch {
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	// Keys, touches and axes are set from outside the scripts (the start, the tests) for the next
	// frame: a key goes down and stays held until released, a finger stays down until lifted.
	public static class Input {
		static HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
		static List<Touch> fingers = new List<Touch>();
		static float horizontal, vertical;

		public static bool GetKeyDown(string name) => down.Contains(name);
		public static bool GetKey(string name) => held.Contains(name);
		public static bool GetKeyUp(string name) => up.Contains(name);
		public static bool anyKey => held.Count > 0;
		public static int touchCount => fingers.Count;
		public static Touch[] touches => fingers.ToArray();
		public static float GetAxis(string name) => name == "Horizontal" ? horizontal : name == "Vertical" ? vertical : 0;

		public static void press(string name) { held.Add(name); down.Add(name); }
		public static void release(string name) { held.Remove(name); up.Add(name); }
		public static void set_axes(float h, float v) { horizontal = h; vertical = v; }

		// A finger goes down (Began) or, when already down, moves to (x, y) in pixels.
		public static void set_touch(int id, float x, float y) {
			int i = fingers.FindIndex(t => t.fingerId == id);
			var touch = new Touch { fingerId = id, position = new Vector2(x, y), phase = i < 0 ? TouchPhase.Began : TouchPhase.Moved };
			if (i < 0) fingers.Add(touch);
			else fingers[i] = touch;
		}

		public static void lift(int id) {
			int i = fingers.FindIndex(t => t.fingerId == id);
			if (i >= 0) fingers[i] = new Touch { fingerId = id, position = fingers[i].position, phase = TouchPhase.Ended };
		}

		internal static void next_frame() {
			down.Clear();
			up.Clear();
			fingers.RemoveAll(t => t.phase == TouchPhase.Ended);
			fingers = fingers.Select(t => new Touch { fingerId = t.fingerId, position = t.position, phase = TouchPhase.Stationary }).ToList();
		}

		internal static void reset() {
			held.Clear();
			next_frame();
			fingers.Clear();
			set_axes(0, 0);
		}
	}

	public static class Screen {
		public static int width = 1024, height = 768;
	}

	public enum RuntimePlatform { LinuxPlayer, IPhonePlayer }

	public static class Application {
		public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
	}

	public static class AudioListener {
		public static float volume = 1;
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
	}

	// Emit() adds a burst to particleCount; nothing else of a particle system is simulated.
	public class ParticleEmitter : Component {
		public bool emit;
		public float minEnergy, maxEnergy, minEmission, maxEmission;
		public int particleCount;
		public void Emit() => particleCount += (int)Random.Range(minEmission, maxEmission) + 1;
	}

	public class ParticleAnimator : Component {
		public bool autodestruct;
	}

	public class GUILayer : Behaviour { }

	// HitTest is by pixelInset alone, also while the object is inactive.
	public class GUITexture : Component {
		public Rect pixelInset;
		public Color color;
		public bool HitTest(Vector3 screen_position) => pixelInset.Contains(screen_position);
	}

	public class Material {
		public Color color = new Color(1, 1, 1, 1);
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material material = new Material();
	}

	public class TrailRenderer : Renderer {
		public float endWidth, startWidth, time;
	}

	public class TextMesh : Component {
		public string text;
	}

	[AttributeUsage(AttributeTargets.Method)]
	public class RPCAttribute : Attribute { }

	public class WWWForm {
		internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public void AddField(string field_name, string value) => fields.Add(new KeyValuePair<string, string>(field_name, value));
		public void AddField(string field_name, int i) => AddField(field_name, i.ToString());
	}

	// A real HTTP POST of the form; a coroutine that yields it goes on once the answer is in.
	public class WWW {
		static readonly HttpClient client = new HttpClient();
		readonly Task<string> answer;
		public WWW(string url, WWWForm form) => answer = post(url, form);
		static async Task<string> post(string url, WWWForm form) {
			HttpResponseMessage response = await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
			return await response.Content.ReadAsStringAsync();
		}
		public string text => answer.IsCompletedSuccessfully ? answer.Result : "";
		internal void wait() => Task.WhenAny(answer).Wait();
	}
}
