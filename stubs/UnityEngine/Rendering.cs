// Stand-in for the Unity engine's cameras, meshes, materials and text assets: only the members
// this project calls. Nothing is drawn: a Mesh keeps the arrays it is given, a Camera maps points
// (orthographic, looking down +Z) between world, viewport and screen.
using System;

namespace UnityEngine {
	public class Camera : Behaviour {
		public float orthographicSize = 5f;
		public Rect rect = new Rect(0, 0, 1, 1);
		public RenderTexture targetTexture;
		
		// width over height of the part of the screen the camera draws to
		public float aspect {
			get { return (rect.width * Screen.width) / (rect.height * Screen.height); }
		}
		
		public Vector3 WorldToScreenPoint(Vector3 p) {
			p = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float vx = p.x / (2 * orthographicSize * aspect) + .5f;
			float vy = p.y / (2 * orthographicSize) + .5f;
			return new Vector3((rect.x + vx * rect.width) * Screen.width, (rect.y + vy * rect.height) * Screen.height, p.z);
		}
		
		public Vector3 ViewportToWorldPoint(Vector3 v) {
			Vector3 local = new Vector3((v.x - .5f) * 2 * orthographicSize * aspect, (v.y - .5f) * 2 * orthographicSize, v.z);
			return transform.position + transform.rotation * local;
		}
	}
	
	public class RenderTexture : Object {
	}
	
	public class Mesh : Object {
		Vector3[] meshVertices;
		Vector2[] meshUV;
		Color[] meshColors;
		int[] meshTriangles;
		
		// as in Unity, each array is copied in and out
		public Vector3[] vertices { get { return Copy(meshVertices); } set { meshVertices = Copy(value); } }
		public Vector2[] uv { get { return Copy(meshUV); } set { meshUV = Copy(value); } }
		public Color[] colors { get { return Copy(meshColors); } set { meshColors = Copy(value); } }
		public int[] triangles { get { return Copy(meshTriangles); } set { meshTriangles = Copy(value); } }
		
		static T[] Copy<T>(T[] a) {
			return a == null ? new T[0] : (T[])a.Clone();
		}
	}
	
	public class MeshFilter : Component {
		public Mesh mesh;
	}
	
	public class MeshRenderer : Component {
		Material shared;
		bool instanced;
		public bool castShadows = true;
		public bool receiveShadows = true;
		
		public Material sharedMaterial {
			get { return shared; }
			set { shared = value; instanced = false; }
		}
		
		// As in Unity, reading material gives this renderer its own copy of the shared material.
		public Material material {
			get {
				if(!instanced && shared != null) {
					shared = new Material(shared);
					instanced = true;
				}
				return shared;
			}
			set { sharedMaterial = value; }
		}
	}
	
	public class Material : Object {
		public Color color = Color.white;
		
		public Material() {
		}
		
		public Material(Material source) {
			name = source.name;
			color = source.color;
		}
	}
	
	public class TextMesh : Component {
		public string text = "";
		public float characterSize = 1f;
		public Font font;
	}
	
	public class Font : Object {
		public Font(string name) {
			this.name = name;
		}
	}
	
	public class TextAsset : Object {
		public string text { get; private set; }
		
		public TextAsset(string text) {
			this.text = text;
		}
	}
}
