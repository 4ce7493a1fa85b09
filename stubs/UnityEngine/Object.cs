// Stand-in for the Unity engine's object model (Object, GameObject, Component, Transform,
// behaviours): only the members this project calls. It is not the engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		string objectName;
		
		public virtual string name {
			get { return objectName; }
			set { objectName = value; }
		}
		
		// Unity objects test as false when missing.
		public static implicit operator bool(Object o) {
			return !ReferenceEquals(o, null);
		}
	}
	
	public class GameObject : Object {
		// every object of the scene, for the frame loop in Engine
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		bool activeSelf = true;
		
		public GameObject(string name) {
			this.name = name;
			AddComponent<Transform>();
			all.Add(this);
		}
		
		public Transform transform {
			get { return (Transform)components[0]; }
		}
		
		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		
		public void SetActive(bool value) {
			activeSelf = value;
		}
		
		/// <summary>
		/// As in Unity, Awake runs at once when the object is active.
		/// </summary>
		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			if(activeInHierarchy) {
				Engine.Call(c, "Awake");
			}
			return c;
		}
		
		public T GetComponent<T>() where T : Component {
			foreach(Component c in components) {
				if(c is T) {
					return (T)c;
				}
			}
			return null;
		}
	}
	
	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		
		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}
		
		public Transform transform {
			get { return gameObject.transform; }
		}
		
		// Unity 4 shortcut to the object's camera
		public Camera camera {
			get { return GetComponent<Camera>(); }
		}
		
		public T GetComponent<T>() where T : Component {
			return gameObject.GetComponent<T>();
		}
	}
	
	public class Behaviour : Component {
		public bool enabled = true;
	}
	
	public class MonoBehaviour : Behaviour {
		// each routine with the frame it was started in
		internal readonly List<KeyValuePair<IEnumerator, int>> coroutines = new List<KeyValuePair<IEnumerator, int>>();
		
		/// <summary>
		/// Runs the routine up to its first yield now; from the next frame on, Engine.Step resumes
		/// it once a frame.
		/// </summary>
		public void StartCoroutine(IEnumerator routine) {
			if(routine.MoveNext()) {
				coroutines.Add(new KeyValuePair<IEnumerator, int>(routine, Engine.frame));
			}
		}
	}
	
	/// <summary>
	/// Position, rotation and scale under a parent; world values go through the parents.
	/// </summary>
	public class Transform : Component {
		Transform parentTransform;
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);
		
		// As in Unity, a new parent keeps the world position.
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 p = position;
				parentTransform = value;
				position = p;
			}
		}
		
		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}
		
		public Quaternion rotation {
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
		}
		
		Vector3 TransformPoint(Vector3 p) {
			return position + rotation * LossyScale(p, false);
		}
		
		Vector3 InverseTransformPoint(Vector3 p) {
			return LossyScale(Quaternion.Inverse(rotation) * (p - position), true);
		}
		
		Vector3 LossyScale(Vector3 p, bool inverse) {
			for(Transform t = this; t != null; t = t.parentTransform) {
				p = inverse
					? new Vector3(p.x / t.localScale.x, p.y / t.localScale.y, p.z / t.localScale.z)
					: new Vector3(p.x * t.localScale.x, p.y * t.localScale.y, p.z * t.localScale.z);
			}
			return p;
		}
	}
	
	[AttributeUsage(AttributeTargets.Class)]
	public class AddComponentMenu : Attribute {
		public AddComponentMenu(string menuName) {
		}
	}
	
	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute {
	}
}
