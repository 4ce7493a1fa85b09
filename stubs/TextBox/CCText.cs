// Stand-in for the third-party TextBox text component: only the members this project calls.
// It keeps its settings; the text mesh that the real component builds is not made.
using UnityEngine;

namespace TextBox {
	public class CCFont : Object {
	}
	
	public class CCText : MonoBehaviour {
		public CCFont Font;
		public Color Color = Color.white;
		public float Size = 1f;
		public float Width;
		public string Text = "";
		public float KernMult = 1f;
		
		// the real component draws through its object's renderer
		void Awake() {
			gameObject.AddComponent<MeshRenderer>();
		}
		
		public void UpdateText() {
		}
	}
}
