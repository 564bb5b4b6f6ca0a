// Stand-in for the Unity engine's objects and components (Unity is not on these machines):
// only the members that the game's scripts and the Player call.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		string objectName;
		internal bool destroyed;

		public virtual string name {
			get { return objectName; }
			set { objectName = value; }
		}

		// False for null and for destroyed objects, as in the engine.
		public static implicit operator bool(Object o) {
			return o != null && !o.destroyed;
		}

		public static void Destroy(Object obj) {
			Engine.destroyQueue.Add(obj);
		}

		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? ((Component)target).gameObject;
			go.kept = true;
		}

		// Copies the prefab's components with their fields; the copy is named "NAME(Clone)".
		public static Object Instantiate(Object original) {
			// Only a GameObject can be copied here; any other Object fails this cast, whereas
			// Unity also accepts a component and returns its copy.
			GameObject prefab = (GameObject)original;
			GameObject copy = new GameObject(prefab.name + "(Clone)", false);
			copy.tag = prefab.tag;
			List<Component> created = new List<Component>();
			foreach (Component c in prefab.components) {
				// MemberwiseClone copies fields shallowly, so references to the prefab's own
				// objects still point at the prefab; Unity points them at the matching parts of
				// the copy.
				Component clone = c.Clone(copy);
				if (clone is Transform) {
					copy.transform = (Transform)clone;
				}
				copy.components.Add(clone);
				created.Add(clone);
			}
			Engine.objects.Add(copy);
			foreach (Component c in created) {
				Engine.Created(c);
			}
			return copy;
		}

		public static Object[] FindObjectsOfType(Type type) {
			List<Object> found = new List<Object>();
			foreach (GameObject go in Engine.objects) {
				if (go.active && type == typeof(GameObject)) {
					found.Add(go);
				} else if (go.active) {
					found.AddRange(go.components.FindAll(c => type.IsInstanceOfType(c)));
				}
			}
			return found.ToArray();
		}

		internal virtual void Kill() {
			destroyed = true;
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object {
		public string tag = "Untagged";
		internal bool active = true;
		internal bool kept;
		internal readonly List<Component> components = new List<Component>();
		public Transform transform;

		public GameObject(string name) : this(name, true) {
		}

		// A prefab is kept out of the scene: Instantiate copies it in.
		internal GameObject(string name, bool inScene) {
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			if (inScene) {
				Engine.objects.Add(this);
			}
		}

		public static GameObject Prefab(string name) {
			return new GameObject(name, false);
		}

		public GameObject gameObject {
			get { return this; }
		}

		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			Engine.Created(c);
			return c;
		}

		public Component GetComponent(Type type) {
			return components.Find(c => type.IsInstanceOfType(c));
		}

		public T GetComponent<T>() where T : Component {
			return (T)GetComponent(typeof(T));
		}

		public AudioSource audio {
			get { return GetComponent<AudioSource>(); }
		}

		public Renderer renderer {
			get { return GetComponent<Renderer>(); }
		}

		public GUITexture guiTexture {
			get { return GetComponent<GUITexture>(); }
		}

		public void SetActive(bool value) {
			active = value;
		}

		public static GameObject Find(string name) {
			return Engine.objects.Find(go => go.active && go.name == name);
		}

		public static GameObject[] FindGameObjectsWithTag(string tag) {
			return Engine.objects.FindAll(go => go.active && go.tag == tag).ToArray();
		}

		/// <summary>
		/// options is ignored in this stub, whereas Unity with RequireReceiver reports an error
		/// when no script has the method.
		/// </summary>
		public void SendMessage(string methodName, SendMessageOptions options) {
			SendMessage(methodName, (object)null);
		}

		// Calls the method on every script of the object, with or without its argument.
		public void SendMessage(string methodName, object value) {
			foreach (Component c in components.ToArray()) {
				if (c is MonoBehaviour) {
					Engine.Call((MonoBehaviour)c, methodName, value);
				}
			}
		}

		internal override void Kill() {
			base.Kill();
			Engine.objects.Remove(this);
			foreach (Component c in components) {
				c.destroyed = true;
			}
		}
	}

	public class Component : Object {
		public GameObject gameObject;

		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public Transform transform {
			get { return gameObject.transform; }
		}

		public AudioSource audio {
			get { return gameObject.audio; }
		}

		public Renderer renderer {
			get { return gameObject.renderer; }
		}

		public GUITexture guiTexture {
			get { return gameObject.guiTexture; }
		}

		public GUIText guiText {
			get { return gameObject.GetComponent<GUIText>(); }
		}

		public NetworkView networkView {
			get { return gameObject.GetComponent<NetworkView>(); }
		}

		public Component GetComponent(Type type) {
			return gameObject.GetComponent(type);
		}

		public void SendMessage(string methodName, object value) {
			gameObject.SendMessage(methodName, value);
		}

		internal Component Clone(GameObject owner) {
			Component c = (Component)MemberwiseClone();
			c.gameObject = owner;
			return c;
		}

		internal override void Kill() {
			base.Kill();
			gameObject.components.Remove(this);
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine) {
			Engine.StartCoroutine(this, routine);
			return new Coroutine();
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate) {
			Engine.InvokeRepeating(this, methodName, time, repeatRate);
		}

		public void CancelInvoke() {
			Engine.CancelInvoke(this, null);
		}

		public void CancelInvoke(string methodName) {
			Engine.CancelInvoke(this, methodName);
		}

		public static void print(object message) {
			Debug.Log(message);
		}
	}

	public sealed class Coroutine {
	}

	public class Transform : Component {
		/// <summary>
		/// A plain field with no parent hierarchy here, whereas Unity's position is a property
		/// derived from the parents.
		/// </summary>
		public Vector3 position;
		public Vector3 localScale = new Vector3(1, 1, 1);
	}

	public class Renderer : Component {
		public bool enabled = true;
	}

	public class MeshRenderer : Renderer {
	}

	// A box of the given size around the transform's position.
	public class Collider : Component {
		public bool isTrigger;
		public Vector3 size = new Vector3(1, 1, 1);

		internal bool Overlaps(Collider other) {
			Vector3 a = transform.position, b = other.transform.position;
			return Math.Abs(a.x - b.x) * 2 < size.x + other.size.x
				&& Math.Abs(a.y - b.y) * 2 < size.y + other.size.y
				&& Math.Abs(a.z - b.z) * 2 < size.z + other.size.z;
		}
	}

	// No clip: Play prints the name of the sound's object.
	public class AudioSource : Behaviour {
		public void Play() {
			Engine.Print("sound: " + name);
		}
	}

	public class Camera : Behaviour {
		public static Camera main {
			get {
				// No check on enabled here: Unity's main skips a disabled camera, but this stub
				// returns the camera of the first active object tagged MainCamera.
				GameObject[] cameras = GameObject.FindGameObjectsWithTag("MainCamera");
				return cameras.Length > 0 ? cameras[0].GetComponent<Camera>() : null;
			}
		}
	}

	public class GUITexture : Behaviour {
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;
		public Texture texture;
	}

	public class GUIText : Behaviour {
		public string text = string.Empty;
		public int fontSize;
		public Color color = new Color(1, 1, 1, 1);
	}

	public class Texture : Object {
	}

	// A blank placeholder: it holds the bytes it was made of, no pixels.
	public class Texture2D : Texture {
		public byte[] bytes = new byte[0];
	}
}
