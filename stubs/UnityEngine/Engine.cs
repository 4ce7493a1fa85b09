// Stand-in for the Unity engine's clock, screen, log, gizmos, resources and animation curves, and
// for its frame loop (Engine, which is not Unity API): only the members this project calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine {
	public static class Time {
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float timeScale = 1f;
	}
	
	public static class Screen {
		public static int width { get; private set; } = 1024;
		public static int height { get; private set; } = 768;
		
		public static void SetResolution(int width, int height, bool fullscreen) {
			Screen.width = width;
			Screen.height = height;
		}
	}
	
	public static class Debug {
		public static void LogError(object message) {
			Console.Error.WriteLine(message);
		}
	}
	
	/// <summary>
	/// Nothing is drawn: each call is kept in Lines and Icons for a caller to read.
	/// </summary>
	public static class Gizmos {
		public static Color color = Color.white;
		public static readonly List<(Vector3 from, Vector3 to, Color color)> Lines = new List<(Vector3, Vector3, Color)>();
		public static readonly List<(Vector3 center, string name)> Icons = new List<(Vector3, string)>();
		
		public static void DrawLine(Vector3 from, Vector3 to) {
			Lines.Add((from, to, color));
		}
		
		public static void DrawIcon(Vector3 center, string name) {
			Icons.Add((center, name));
		}
	}
	
	/// <summary>
	/// Text resources are the .txt files of a Resources folder beside the program.
	/// </summary>
	public static class Resources {
		public static Object Load(string path) {
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			if(!File.Exists(file)) {
				return null;
			}
			TextAsset asset = new TextAsset(File.ReadAllText(file));
			asset.name = Path.GetFileName(path);
			return asset;
		}
	}
	
	public struct Keyframe {
		public float time;
		public float value;
		public float inTangent;
		public float outTangent;
		
		public Keyframe(float time, float value, float inTangent, float outTangent) {
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}
	}
	
	/// <summary>
	/// Hermite curve through its keys; outside them it holds the first or last value.
	/// </summary>
	public class AnimationCurve {
		readonly Keyframe[] keys;
		
		public AnimationCurve(params Keyframe[] keys) {
			this.keys = keys;
		}
		
		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) {
			float slope = (valueEnd - valueStart) / (timeEnd - timeStart);
			return new AnimationCurve(new Keyframe(timeStart, valueStart, 0, slope), new Keyframe(timeEnd, valueEnd, slope, 0));
		}
		
		public float Evaluate(float time) {
			if(time <= keys[0].time) {
				return keys[0].value;
			}
			for(int i = 1; i < keys.Length; i++) {
				Keyframe a = keys[i - 1];
				Keyframe b = keys[i];
				if(time <= b.time) {
					float dt = b.time - a.time;
					float t = (time - a.time) / dt;
					float t2 = t * t;
					float t3 = t2 * t;
					return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * dt * a.outTangent
						+ (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * dt * b.inTangent;
				}
			}
			return keys[keys.Length - 1].value;
		}
	}
	
	/// <summary>
	/// Plays the engine's part: steps frames, calling the behaviours' messages by name as Unity
	/// does, and draws gizmos as the editor does. Not Unity API.
	/// </summary>
	public static class Engine {
		static readonly HashSet<Behaviour> started = new HashSet<Behaviour>();
		internal static int frame;
		
		/// <summary>
		/// One frame: Start (first frame of a behaviour), FixedUpdate, Update, coroutines,
		/// LateUpdate, on every enabled behaviour of an active object.
		/// </summary>
		public static void Step(float deltaTime) {
			frame++;
			Time.unscaledDeltaTime = deltaTime;
			Time.deltaTime = deltaTime * Time.timeScale;
			
			List<Behaviour> live = new List<Behaviour>();
			foreach(GameObject go in GameObject.all.ToArray()) {
				if(go.activeInHierarchy) {
					foreach(Component c in go.components) {
						if(c is Behaviour && ((Behaviour)c).enabled) {
							live.Add((Behaviour)c);
						}
					}
				}
			}
			
			foreach(Behaviour b in live) {
				if(b.gameObject.activeInHierarchy && started.Add(b)) {
					Call(b, "Start");
				}
			}
			Send(live, "FixedUpdate");
			Send(live, "Update");
			foreach(Behaviour b in live) {
				MonoBehaviour m = b as MonoBehaviour;
				if(m != null && m.gameObject.activeInHierarchy) {
					m.coroutines.RemoveAll(c => c.Value < frame && !c.Key.MoveNext());
				}
			}
			Send(live, "LateUpdate");
		}
		
		/// <summary>
		/// The editor's scene view: OnDrawGizmos on every behaviour of the scene, as authored.
		/// </summary>
		public static void DrawGizmos() {
			foreach(GameObject go in GameObject.all) {
				foreach(Component c in go.components) {
					Call(c, "OnDrawGizmos");
				}
			}
		}
		
		/// <summary>
		/// An empty scene: no objects, clock and gizmos cleared.
		/// </summary>
		public static void Reset() {
			GameObject.all.Clear();
			started.Clear();
			Gizmos.Lines.Clear();
			Gizmos.Icons.Clear();
			Time.timeScale = 1f;
		}
		
		static void Send(List<Behaviour> live, string message) {
			foreach(Behaviour b in live) {
				if(b.enabled && b.gameObject.activeInHierarchy) {
					Call(b, message);
				}
			}
		}
		
		// Finds the message on the type or its bases, private ones included.
		internal static void Call(Component c, string message) {
			for(Type t = c.GetType(); t != typeof(Component); t = t.BaseType) {
				MethodInfo m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				if(m != null) {
					m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, null, null);
					return;
				}
			}
		}
	}
}
