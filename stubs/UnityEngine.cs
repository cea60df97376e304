// Stand-in for the Unity engine, which is not rebuilt here: only the members this project calls,
// and the engine's part it needs. AddComponent calls Awake, the next frame calls Start once, and
// each frame moves every running coroutine one step. Scenes and prefabs are not written, so
// AddComponent wires each empty engine-typed field with a blank object named after the field;
// missing art is a blank placeholder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
	public class Object
	{
		private string m_name;

		internal bool m_destroyed;

		public virtual string name
		{
			get { return this.m_name; }
			set { this.m_name = value; }
		}

		public static implicit operator bool(Object obj)
		{
			return !(obj is null) && !obj.m_destroyed;
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return Object.Instantiate<T>(original, null, false);
		}

		/// <summary>
		/// Makes a new object of the original's type and name, wired as AddComponent wires it.
		/// </summary>
		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			GameObject gameObject = new GameObject(original.name);
			if (parent != null)
			{
				gameObject.transform.SetParent(parent, worldPositionStays);
			}
			return (T)(original is GameObject ? gameObject : (Object)gameObject.AddComponent(original.GetType()));
		}

		/// <summary>
		/// Removes a GameObject and its children at once.
		/// </summary>
		public static void Destroy(Object obj)
		{
			GameObject gameObject = (GameObject)obj;
			gameObject.transform.detach();
			gameObject.kill();
		}

		public static void DontDestroyOnLoad(Object target)
		{
			((GameObject)target).m_kept = true;
		}
	}

	public class GameObject : Object
	{
		private readonly List<Component> m_components = new List<Component>();

		internal bool m_kept;

		public GameObject(string name)
		{
			this.name = name;
			this.activeSelf = true;
			SceneManager.Roots.Add(this);
			this.transform = this.AddComponent<RectTransform>();
		}

		public Transform transform { get; private set; }

		public bool activeSelf { get; private set; }

		public void SetActive(bool value)
		{
			this.activeSelf = value;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)this.AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			this.m_components.Add(component);
			for (Type t = type; t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					Type fieldType = field.FieldType;
					if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && field.GetValue(component) == null
						&& (typeof(Component).IsAssignableFrom(fieldType) || fieldType == typeof(GameObject) || fieldType == typeof(Sprite) || fieldType == typeof(AudioClip)))
					{
						field.SetValue(component, GameObject.Blank(fieldType, field.Name, this.transform));
					}
				}
			}
			type.GetMethod("Awake", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(component, null);
			if (component is MonoBehaviour behaviour)
			{
				MonoBehaviour.s_Starting.Add(behaviour);
			}
			return component;
		}

		public T GetComponent<T>()
		{
			return this.m_components.OfType<T>().FirstOrDefault();
		}

		/// <summary>
		/// An active object of that name, searched through the active objects of the scene.
		/// </summary>
		public static GameObject Find(string name)
		{
			return SceneManager.Roots.Select(root => GameObject.find(root.transform, name)).FirstOrDefault(found => found != null);
		}

		private static GameObject find(Transform transform, string name)
		{
			if (!transform.gameObject.activeSelf)
			{
				return null;
			}
			if (transform.gameObject.name == name)
			{
				return transform.gameObject;
			}
			return transform.children.Select(child => GameObject.find(child, name)).FirstOrDefault(found => found != null);
		}

		/// <summary>
		/// A blank for what a scene or prefab would hold: an engine component or GameObject as a child of
		/// parent; a component of the project's own as a prefab asset, in no scene; a named Sprite or AudioClip.
		/// </summary>
		internal static Object Blank(Type type, string name, Transform parent)
		{
			if (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type))
			{
				Object asset = (Object)Activator.CreateInstance(type);
				asset.name = name;
				return asset;
			}
			GameObject gameObject = new GameObject(name);
			if (type.Namespace == null || !type.Namespace.StartsWith("UnityEngine"))
			{
				SceneManager.Roots.Remove(gameObject);
			}
			else if (parent != null)
			{
				gameObject.transform.SetParent(parent, false);
			}
			if (type == typeof(Button))
			{
				gameObject.AddComponent<Image>();
			}
			if (type == typeof(GameObject))
			{
				return gameObject;
			}
			if (typeof(Transform).IsAssignableFrom(type))
			{
				return gameObject.transform;
			}
			return gameObject.AddComponent(type);
		}

		internal void kill()
		{
			this.m_destroyed = true;
			foreach (Component component in this.m_components)
			{
				component.m_destroyed = true;
			}
			foreach (Transform child in this.transform.children)
			{
				child.gameObject.kill();
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform
		{
			get { return this.gameObject.transform; }
		}

		public override string name
		{
			get { return this.gameObject.name; }
			set { this.gameObject.name = value; }
		}

		public T GetComponent<T>()
		{
			return this.gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal static readonly List<MonoBehaviour> s_Starting = new List<MonoBehaviour>();

		private static readonly List<KeyValuePair<MonoBehaviour, IEnumerator>> s_Routines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();

		/// <summary>
		/// Runs the routine to its first yield; each frame then moves it one step.
		/// </summary>
		public void StartCoroutine(IEnumerator routine)
		{
			if (routine.MoveNext())
			{
				MonoBehaviour.s_Routines.Add(new KeyValuePair<MonoBehaviour, IEnumerator>(this, routine));
			}
		}

		/// <summary>
		/// Runs one frame: Start once on each new component, then one step of every coroutine whose
		/// object still exists. What these start waits for the next frame.
		/// </summary>
		public static void RunFrame()
		{
			MonoBehaviour[] starting = MonoBehaviour.s_Starting.ToArray();
			MonoBehaviour.s_Starting.Clear();
			foreach (MonoBehaviour behaviour in starting)
			{
				if (behaviour)
				{
					behaviour.GetType().GetMethod("Start", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
				}
			}
			foreach (KeyValuePair<MonoBehaviour, IEnumerator> routine in MonoBehaviour.s_Routines.ToArray())
			{
				if (!routine.Key || !routine.Value.MoveNext())
				{
					MonoBehaviour.s_Routines.Remove(routine);
				}
			}
		}
	}

	public class Transform : Component
	{
		public readonly List<Transform> children = new List<Transform>();

		public Vector3 localScale = Vector3.one;

		public Vector3 position;

		public Transform parent { get; private set; }

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			this.detach();
			this.parent = parent;
			if (parent == null)
			{
				SceneManager.Roots.Add(this.gameObject);
				return;
			}
			parent.children.Add(this);
		}

		internal void detach()
		{
			if (this.parent != null)
			{
				this.parent.children.Remove(this);
				return;
			}
			SceneManager.Roots.Remove(this.gameObject);
		}
	}

	public class RectTransform : Transform
	{
	}

	public struct Vector3
	{
		public static readonly Vector3 zero = new Vector3(0f, 0f, 0f);

		public static readonly Vector3 one = new Vector3(1f, 1f, 1f);

		public float x;

		public float y;

		public float z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	public class Sprite : Object
	{
	}

	public class AudioClip : Object
	{
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public class Camera : Behaviour
	{
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }

		public bool loop;

		/// <summary>
		/// There is no sound device here, so nothing is played.
		/// </summary>
		public void Play()
		{
		}
	}

	public class WaitForEndOfFrame
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}

	public static class Resources
	{
		/// <summary>
		/// A TextAsset is the file at that path under Resources/ beside the program; anything else is a
		/// blank named by its path.
		/// </summary>
		public static T Load<T>(string path) where T : Object
		{
			if (typeof(T) == typeof(TextAsset))
			{
				return new TextAsset { name = path, text = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json")) } as T;
			}
			return (T)GameObject.Blank(typeof(T), path, null);
		}
	}

	/// <summary>
	/// Kept in memory for the run.
	/// </summary>
	public static class PlayerPrefs
	{
		private static readonly Dictionary<string, string> s_Strings = new Dictionary<string, string>();

		public static string GetString(string key, string defaultValue)
		{
			string value;
			return PlayerPrefs.s_Strings.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetString(string key, string value)
		{
			PlayerPrefs.s_Strings[key] = value;
		}

		public static void DeleteAll()
		{
			PlayerPrefs.s_Strings.Clear();
		}
	}

	public enum SystemLanguage
	{
		Chinese,
		English
	}

	public static class Application
	{
		public static SystemLanguage systemLanguage
		{
			get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "zh" ? SystemLanguage.Chinese : SystemLanguage.English; }
		}
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		private UnityAction m_calls;

		public void AddListener(UnityAction call)
		{
			this.m_calls += call;
		}

		public void Invoke()
		{
			this.m_calls?.Invoke();
		}
	}
}

namespace UnityEngine.UI
{
	public class Image : Behaviour
	{
		public Sprite sprite { get; set; }
	}

	public class Text : Behaviour
	{
		public string text { get; set; } = "";
	}

	public class Button : Behaviour
	{
		public Events.UnityEvent onClick { get; } = new Events.UnityEvent();
	}

	public class ScrollRect : Behaviour
	{
		public RectTransform content;
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>
		/// The scene's root objects, those kept across scenes among them, for the host to show.
		/// </summary>
		public static readonly List<GameObject> Roots = new List<GameObject>();

		public static string ActiveScene;

		/// <summary>
		/// The host builds the scene of that name.
		/// </summary>
		public static Action<string> sceneLoaded;

		public static void LoadScene(string sceneName)
		{
			foreach (GameObject root in SceneManager.Roots.ToArray())
			{
				if (!root.m_kept)
				{
					Object.Destroy(root);
				}
			}
			SceneManager.ActiveScene = sceneName;
			SceneManager.sceneLoaded?.Invoke(sceneName);
		}
	}
}
