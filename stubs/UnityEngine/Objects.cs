// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform and RectTransform, with the messages that EngineHost sends.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	public class Object
	{
		string objectName = "";
		public virtual string name { get { return objectName; } set { objectName = value; } }

		/// <summary>Copies a GameObject with its children and components; references inside the
		/// copy point at the copy. Other objects are copied field by field.</summary>
		public static Object Instantiate(Object original)
		{
			GameObject go = original as GameObject;
			// A component passed here comes back as a bare field copy attached to no object. Unity
			// instead copies the component's whole GameObject and returns the copy's matching
			// component.
			if (go == null) return (Object)Clone(original);
			var map = new Dictionary<object, object>();
			GameObject copy = CloneTree(go, map);
			copy.name = go.name + "(Clone)";
			foreach (object c in map.Values.OfType<Component>().ToList()) RemapFields(c, map);
			EngineHost.Activated(copy);
			return copy;
		}

		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

		public static Object[] FindObjectsOfType(Type type)
		{
			// Only components are searched, so asking for GameObject gives an empty array, whereas
			// Unity returns the active GameObjects.
			return EngineHost.SceneObjects.Where(g => g.activeInHierarchy)
				.SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();
		}

		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
		internal static object Clone(object o) { return memberwiseClone.Invoke(o, null); }

		static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
			go.tag = src.tag;
			go.activeSelfValue = src.activeSelf;
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (Component c in src.components) {
				if (c is Transform) continue;
				// Every field is copied shallowly, so lists are shared with the source. Unity
				// copies only serialized data and gives the copy its own lists.
				Component k = (Component)Clone(c);
				k.Attach(go);
				k.Cloned();
				map[c] = k;
			}
			foreach (Transform child in src.transform.children.ToList()) {
				GameObject cc = CloneTree(child.gameObject, map);
				cc.transform.SetParentLocal(go.transform);
			}
			return go;
		}

		static void RemapFields(object o, Dictionary<object, object> map)
		{
			for (Type t = o.GetType(); t != typeof(Component) && t != null; t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object v = f.GetValue(o);
					object m;
					if (v is Object && map.TryGetValue(v, out m)) f.SetValue(o, m);
					else if (v is Object[] arr) {
						Array copy = (Array)arr.Clone();
						for (int i = 0; i < copy.Length; i++)
							if (copy.GetValue(i) != null && map.TryGetValue(copy.GetValue(i), out m)) copy.SetValue(m, i);
						f.SetValue(o, copy);
					}
				}
			}
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfValue = true;
		internal bool isAsset;
		public string tag = "Untagged";
		public Transform transform { get; private set; }
		public GameObject gameObject { get { return this; } }

		/// <summary>A new object in the loaded scene; a component type of RectTransform gives it a
		/// RectTransform, the others are added.</summary>
		public GameObject(string name, params Type[] comps)
		{
			this.name = name;
			transform = comps.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			transform.Attach(this);
			EngineHost.Created(this);
			foreach (Type t in comps.Where(t => t != typeof(RectTransform))) AddComponent(t);
		}

		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy {
			get { return activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (value == activeSelfValue) return;
			bool before = activeInHierarchy;
			activeSelfValue = value;
			// Deactivating sends no message here, while Unity calls OnDisable on the object's
			// enabled behaviours.
			if (!before && activeInHierarchy) EngineHost.Activated(this, true);
		}

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type t)
		{
			Component c = (Component)Activator.CreateInstance(t, true);
			c.Attach(this);
			if (activeInHierarchy) EngineHost.Activated(this);
			return c;
		}

		/// <summary>The first active object of that name, or null.</summary>
		public static GameObject Find(string name)
		{
			// Compares the whole name only, whereas Unity also accepts a path of parent and child
			// names separated by slashes.
			return EngineHost.SceneObjects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; private set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		internal virtual void Attach(GameObject go)
		{
			gameObject = go;
			go.components.Add(this);
		}

		/// <summary>After Instantiate copied this component: parts of its own state are made anew.</summary>
		internal virtual void Cloned() { }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }

		/// <summary>This object's component, else the first on an active child, depth first.</summary>
		public T GetComponentInChildren<T>()
		{
			T own = GetComponent<T>();
			if (own != null) return own;
			foreach (Transform c in transform.children) {
				if (!c.gameObject.activeInHierarchy) continue;
				T found = c.GetComponentInChildren<T>();
				if (found != null) return found;
			}
			return default(T);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent) {
				T found = t.GetComponent<T>();
				if (found != null) return found;
			}
			return default(T);
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field, so setting it calls nothing, whereas Unity calls OnEnable or OnDisable
		/// when enabled changes.
		/// </summary>
		public bool enabled = true;
		internal bool awoken, started;
		internal override void Cloned() { awoken = started = false; }
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>Calls the named method after the given seconds of scaled time.</summary>
		public void Invoke(string methodName, float time) { EngineHost.AddInvoke(this, methodName, time); }
		public bool IsInvoking() { return EngineHost.HasInvoke(this, null); }
		public bool IsInvoking(string methodName) { return EngineHost.HasInvoke(this, methodName); }
	}

	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentValue;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		/// <summary>Setting the parent keeps the world position and rotation.</summary>
		public Transform parent {
			get { return parentValue; }
			set {
				Vector3 p = position;
				Quaternion r = rotation;
				SetParentLocal(value);
				position = p;
				rotation = r;
			}
		}

		internal void SetParentLocal(Transform p)
		{
			if (parentValue != null) parentValue.children.Remove(this);
			parentValue = p;
			if (p != null) p.children.Add(this);
		}

		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public Transform root { get { return parentValue == null ? this : parentValue.root; } }

		public Vector3 position {
			// Parent scale is ignored here, so, unlike in Unity, a scaled parent does not stretch
			// its children's offsets.
			get { return parentValue == null ? localPosition : parentValue.position + parentValue.rotation * localPosition; }
			set { localPosition = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * (value - parentValue.position); }
		}
		public Quaternion rotation {
			get { return parentValue == null ? localRotation : parentValue.rotation * localRotation; }
			set { localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		/// <summary>The descendant at a path of child names such as "Armature/Ball_P", inactive ones
		/// included; null when missing.</summary>
		public Transform FindChild(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/')) {
				t = t.children.FirstOrDefault(c => c.name == part);
				if (t == null) return null;
			}
			return t;
		}

		public void LookAt(Vector3 worldPosition)
		{
			if (worldPosition - position != Vector3.zero) rotation = Quaternion.LookRotation(worldPosition - position);
		}

		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 anchoredPosition {
			// Maps straight to localPosition, whereas Unity measures anchoredPosition from the
			// anchors' reference point.
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
	}
}
