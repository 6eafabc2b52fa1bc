// A plain stand-in for the Unity engine: the types and members that the scripts call, and the frame loop
// (Application.Frame). No renderer, audio or physics solver: what is drawn or played is kept for the host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

public enum KeyCode { Space, LeftControl, P, I, O, T, Escape, LeftArrow, RightArrow }
public enum TouchPhase { Began }

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public class RequireComponent : Attribute {
	/// <summary>
	/// The type is ignored in this stub, unlike Unity, which adds the required component.
	/// </summary>
	public RequireComponent(Type type) {}
}

public class HideInInspector : Attribute {}

public struct Vector2 {
	public float x, y;
	public static readonly Vector2 zero = new Vector2(0, 0), up = new Vector2(0, 1);
	public Vector2(float x, float y) { this.x = x; this.y = y; }
	public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
	public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
	public static Vector2 operator *(Vector2 a, float f) { return new Vector2(a.x * f, a.y * f); }
	public static Vector2 operator *(float f, Vector2 a) { return a * f; }
}

public struct Rect {
	public float x, y, width, height;
	public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	public Vector2 position { set { x = value.x; y = value.y; } }
	public Vector2 size { set { width = value.x; height = value.y; } }
	public bool Contains(Vector2 p) { return p.x >= x && p.x < x + width && p.y >= y && p.y < y + height; }
}

public struct Color {
	public float r, g, b, a;
	public static readonly Color black = new Color { a = 1 }, white = new Color { r = 1, g = 1, b = 1, a = 1 };
}

public struct Touch {
	public Vector2 position;
	public TouchPhase phase;
}

public static class Time {
	public static float time, deltaTime, timeScale = 1;
}

public static class Screen {
	public static int width, height;
}

public static class Mathf {
	public static float Clamp(float value, float min, float max) { return Math.Max(min, Math.Min(max, value)); }
}

public static class Random {
	static System.Random random = new System.Random();
	public static float value { get { return (float)random.NextDouble(); } }
	public static float Range(float min, float max) { return min + (max - min) * value; }
}

public static class Debug {
	public static void Log(object message) { Console.WriteLine(message); }
}

public static class LayerMask {
	public static string[] names = new string[32];
	public static int NameToLayer(string name) { return Array.IndexOf(names, name); }
}

// The host says which keys are down this frame, the key of each button, and the touches.
public static class Input {
	public static List<KeyCode> keys = new List<KeyCode>();
	public static Dictionary<string, KeyCode> buttons = new Dictionary<string, KeyCode>();
	public static List<Touch> touches = new List<Touch>();
	public static bool anyKey { get { return keys.Count > 0; } }
	public static int touchCount { get { return touches.Count; } }
	public static bool GetKey(KeyCode key) { return keys.Contains(key); }
	/// <summary>
	/// True on every frame the key is listed, unlike Unity, where GetKeyDown and GetButtonDown are
	/// true only in the frame the key goes down.
	/// </summary>
	public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
	public static bool GetButtonDown(string name) { return buttons.ContainsKey(name) && keys.Contains(buttons[name]); }
	public static Touch GetTouch(int index) { return touches[index]; }
	/// <summary>
	/// The axis name is ignored here and the result jumps straight to -1, 0 or 1 from the arrows,
	/// unlike Unity, which reads the named axis from its input settings and smooths it.
	/// </summary>
	public static float GetAxis(string name) { return (GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) ? 1 : 0); }
}

public static class GUI {
	public static Color color = Color.white;
	public static List<KeyValuePair<Rect, Color>> drawn = new List<KeyValuePair<Rect, Color>>();
	public static void DrawTexture(Rect position, Texture image) { drawn.Add(new KeyValuePair<Rect, Color>(position, color)); }
}

public static class Physics2D {
	/// <summary>
	/// Tests the box around the segment rather than the segment itself and returns a bool, where
	/// Unity returns a RaycastHit2D for the first collider crossed.
	/// </summary>
	public static bool Linecast(Vector2 start, Vector2 end, int layerMask) {
		Vector2 half = (end - start) * 0.5f, extents = new Vector2(Math.Abs(half.x), Math.Abs(half.y));
		return Application.Live<Collider2D>().Exists(c => (layerMask & 1 << c.gameObject.layer) != 0 && c.Overlaps(start + half, extents));
	}
}

public static class Application {
	public static int loadedLevel = -1;
	public static bool hasQuit;
	public static Action<int> sceneBuilder;
	internal static List<GameObject> scene = new List<GameObject>();
	internal static List<IEnumerator> startedThisFrame = new List<IEnumerator>();
	static int levelToLoad = -1;

	public static void LoadLevel(int index) { levelToLoad = index; }
	public static void Quit() { hasQuit = true; }

	public static void Frame() {
		// Every frame lasts a fixed 0.02 s times timeScale and FixedUpdate runs once per frame,
		// unlike Unity's varying frame time and separate fixed step.
		Time.deltaTime = 0.02f * Time.timeScale;
		Time.time += Time.deltaTime;
		startedThisFrame.Clear();
		foreach(MonoBehaviour b in Live<MonoBehaviour>().FindAll(b => !b.started)) {
			b.started = true;
			Call(b, "Start", null);
		}
		Send("Update");
		if(Time.timeScale > 0) {
			Send("FixedUpdate");
			Contacts();
		}
		foreach(MonoBehaviour b in Live<MonoBehaviour>()) {
			foreach(IEnumerator routine in b.routines.ToArray()) {
				WaitForSeconds wait = routine.Current as WaitForSeconds;
				if(!startedThisFrame.Contains(routine) && (wait == null || Time.time >= wait.until) && !routine.MoveNext()) {
					b.routines.Remove(routine);
				}
			}
		}
		GUI.drawn.Clear();
		Send("OnGUI");
		scene.RemoveAll(g => g.destroyed);
		if(levelToLoad >= 0) {
			scene.Clear();
			loadedLevel = levelToLoad;
			levelToLoad = -1;
			sceneBuilder(loadedLevel);
		}
	}

	static void Send(string method) {
		Live<MonoBehaviour>().ForEach(b => Call(b, method, null));
	}

	// Colliders that start to overlap tell the scripts on both objects.
	static void Contacts() {
		List<Collider2D> colliders = Live<Collider2D>();
		foreach(Collider2D a in colliders) {
			List<Collider2D> now = colliders.FindAll(b => b.gameObject != a.gameObject && a.Overlaps(b.transform.position, b.Extents()));
			foreach(Collider2D b in now.Except(a.touching)) {
				if(a.isTrigger || b.isTrigger) {
					a.gameObject.SendMessage("OnTriggerEnter2D", b);
				}
				else {
					a.gameObject.SendMessage("OnCollisionEnter2D", new Collision2D { gameObject = b.gameObject });
				}
			}
			a.touching = now;
		}
	}

	internal static List<T> Live<T>() where T : Component {
		return scene.Where(g => g.activeSelf && !g.destroyed).SelectMany(g => g.components).OfType<T>().Where(c => c.enabled).ToList();
	}

	internal static void Call(Component c, string method, object value) {
		MethodInfo m = c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		if(m != null) {
			m.Invoke(c, m.GetParameters().Length == 0 ? null : new object[] { value });
		}
	}
}

public class GameObject {
	public string name, tag = "Untagged";
	public int layer;
	public bool activeSelf = true, destroyed;
	public Transform transform;
	internal List<Component> components = new List<Component>();

	public GameObject(string name) {
		this.name = name;
		Application.scene.Add(this);
		transform = AddComponent<Transform>();
	}

	public T AddComponent<T>() where T : Component, new() {
		T c = new T();
		c.gameObject = this;
		components.Add(c);
		if(c is MonoBehaviour) {
			Application.Call(c, "Awake", null);
		}
		return c;
	}

	public T GetComponent<T>() where T : Component { return (T)components.Find(c => c is T); }
	public void SetActive(bool value) { activeSelf = value; }
	public static GameObject Find(string name) { return Application.scene.Find(g => g.name == name && g.activeSelf && !g.destroyed); }

	public void SendMessage(string method, object value = null) {
		foreach(MonoBehaviour b in components.OfType<MonoBehaviour>().ToList()) {
			Application.Call(b, method, value);
		}
	}
}

public class Component {
	public GameObject gameObject;
	public bool enabled = true;
	public Transform transform { get { return gameObject.transform; } }
	public AudioSource audio { get { return GetComponent<AudioSource>(); } }
	public Renderer renderer { get { return GetComponent<Renderer>(); } }
	public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
	public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
	public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
	public bool CompareTag(string tag) { return gameObject.tag == tag; }
	public static void Destroy(GameObject obj) { obj.destroyed = true; }

	public T GetComponentInChildren<T>() where T : Component {
		return GetComponent<T>() ?? transform.children.Select(child => child.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
	}
}

public class Transform : Component {
	public Vector2 localPosition;
	internal Transform parent;
	internal List<Transform> children = new List<Transform>();
	/// <summary>
	/// Always world up here, ignoring rotation, unlike Unity.
	/// </summary>
	public Vector2 up { get { return Vector2.up; } }
	public Vector2 position { get { return parent == null ? localPosition : parent.position + localPosition; } }
	public void SetParent(Transform p) { parent = p; p.children.Add(this); }
	public Transform FindChild(string name) { return children.Find(t => t.gameObject.name == name); }
	public void Translate(float x, float y, float z) { localPosition = localPosition + new Vector2(x, y); }
}

public class MonoBehaviour : Component {
	public bool useGUILayout = true;
	internal bool started;
	internal List<IEnumerator> routines = new List<IEnumerator>();

	public void StartCoroutine(IEnumerator routine) {
		if(routine.MoveNext()) {
			routines.Add(routine);
			Application.startedThisFrame.Add(routine);
		}
	}

	public void StopCoroutine(string methodName) { routines.RemoveAll(r => r.GetType().Name.StartsWith("<" + methodName + ">")); }
}

public class WaitForSeconds {
	internal float until;
	public WaitForSeconds(float seconds) { until = Time.time + seconds; }
}

public class Texture {}

public class Texture2D : Texture {
	public Texture2D(int width, int height) {}
	/// <summary>
	/// SetPixels and Apply do nothing here; Unity stores the pixels and uploads them.
	/// </summary>
	public void SetPixels(Color[] colors) {}
	public void Apply(bool updateMipmaps) {}
}

public class Sprite {
	public Texture2D texture;
}

public class Material {
	public Vector2 mainTextureOffset;
	public Texture mainTexture;
}

public class Renderer : Component {
	public Material material = new Material();
	public string sortingLayerName = "Default";
	public int sortingOrder;
}

public class SpriteRenderer : Renderer {
	public Sprite sprite;
}

public class TrailRenderer : Renderer {}

public class ParticleSystem : Component {
	public int emitted;
	public void Emit(int count) { emitted += count; }
}

public class AudioClip {
	public string name;
}

public class AudioSource : Component {
	public static List<string> played = new List<string>();
	public AudioClip clip;
	public float volume = 1;
	public void Play() { played.Add(clip.name); }
	public void PlayOneShot(AudioClip clip) { played.Add(clip.name); }
}

public class Animator : Component {
	Dictionary<string, bool> values = new Dictionary<string, bool>();
	public void SetBool(string name, bool value) { values[name] = value; }
}

/// <summary>
/// Velocity and gravityScale are only stored: nothing moves the body, unlike Unity's physics, which
/// applies gravity and velocity each physics step.
/// </summary>
public class Rigidbody2D : Component {
	public Vector2 velocity;
	public float gravityScale = 1;
	public void AddForce(Vector2 force) { velocity = velocity + force * Time.deltaTime; }
	public void AddRelativeForce(Vector2 force) { AddForce(force); }
}

// Colliders meet as boxes of their extents around their object's position.
public class Collider2D : Component {
	public bool isTrigger;
	internal List<Collider2D> touching = new List<Collider2D>();
	internal virtual Vector2 Extents() { return Vector2.zero; }

	internal bool Overlaps(Vector2 center, Vector2 extents) {
		Vector2 reach = Extents() + extents, distance = center - transform.position;
		return Math.Abs(distance.x) < reach.x && Math.Abs(distance.y) < reach.y;
	}
}

public class CircleCollider2D : Collider2D {
	public float radius = 0.5f;
	internal override Vector2 Extents() { return new Vector2(radius, radius); }
}

public class BoxCollider2D : Collider2D {
	public Vector2 size = new Vector2(1, 1);
	internal override Vector2 Extents() { return size * 0.5f; }
}

public class Collision2D {
	public GameObject gameObject;
}
}

namespace UnityEngine.UI {

public class Text : Component {
	public string text;
}
}
