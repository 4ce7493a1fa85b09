// Stand-in for the Unity engine's value types and Mathf: only the members this project calls,
// with the engine's conventions (degrees in Euler angles, Z-X-Y rotation order, clamped Lerp).
using System;

namespace UnityEngine {
	public struct Vector2 {
		public float x;
		public float y;
		
		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}
		
		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public static Vector2 one { get { return new Vector2(1, 1); } }
		
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
		
		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator *(Vector2 a, float f) { return new Vector2(a.x * f, a.y * f); }
		
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		
		public override string ToString() { return "(" + x.ToString("F2") + ", " + y.ToString("F2") + ")"; }
	}
	
	public struct Vector3 {
		public float x;
		public float y;
		public float z;
		
		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}
		
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		
		public Vector3 normalized {
			get {
				float m = magnitude;
				return m > 1e-5f ? this * (1 / m) : new Vector3(0, 0, 0);
			}
		}
		
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) {
			t = Mathf.Clamp01(t);
			return a + (b - a) * t;
		}
		
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
		/// <summary>
		/// Exact comparison in this stub; in Unity, Vector3 == also returns true for vectors that
		/// are only approximately equal.
		/// </summary>
		public static bool operator ==(Vector3 a, Vector3 b) { return a.x == b.x && a.y == b.y && a.z == b.z; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals(object o) { return o is Vector3 && this == (Vector3)o; }
		public override int GetHashCode() { return HashCode.Combine(x, y, z); }
		
		public override string ToString() { return "(" + x.ToString("F2") + ", " + y.ToString("F2") + ", " + z.ToString("F2") + ")"; }
	}
	
	public struct Quaternion {
		public float x;
		public float y;
		public float z;
		public float w;
		
		public Quaternion(float x, float y, float z, float w) {
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}
		
		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }
		
		/// <summary>
		/// Degrees; Z is applied first, then X, then Y.
		/// </summary>
		public static Quaternion Euler(float x, float y, float z) {
			float h = Mathf.Deg2Rad * .5f;
			Quaternion qx = new Quaternion(Mathf.Sin(x * h), 0, 0, Mathf.Cos(x * h));
			Quaternion qy = new Quaternion(0, Mathf.Sin(y * h), 0, Mathf.Cos(y * h));
			Quaternion qz = new Quaternion(0, 0, Mathf.Sin(z * h), Mathf.Cos(z * h));
			return qy * qx * qz;
		}
		
		/// <summary>
		/// Inverse of Euler, each angle in 0..360.
		/// </summary>
		public Vector3 eulerAngles {
			get {
				float ex = (float)Math.Asin(Mathf.Clamp(2 * (w * x - y * z), -1, 1));
				float ey = Mathf.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y));
				float ez = Mathf.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z));
				return new Vector3(Degrees(ex), Degrees(ey), Degrees(ez));
			}
		}
		
		static float Degrees(float rad) {
			float d = rad * Mathf.Rad2Deg % 360f;
			return d < 0 ? d + 360f : d;
		}
		
		public static Quaternion Inverse(Quaternion q) {
			return new Quaternion(-q.x, -q.y, -q.z, q.w);
		}
		
		public static Quaternion operator *(Quaternion a, Quaternion b) {
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}
		
		public static Vector3 operator *(Quaternion q, Vector3 v) {
			Quaternion r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
			return new Vector3(r.x, r.y, r.z);
		}
	}
	
	public struct Color {
		public float r;
		public float g;
		public float b;
		public float a;
		
		public Color(float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
		
		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color yellow { get { return new Color(1, 0.92156863f, 0.015686275f, 1); } }
		
		public static Color Lerp(Color a, Color b, float t) {
			t = Mathf.Clamp01(t);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}
		
		/// <summary>
		/// Exact in this stub; Unity compares colours as Vector4 values, and that == also allows a
		/// tiny difference.
		/// </summary>
		public static bool operator ==(Color a, Color b) { return a.r == b.r && a.g == b.g && a.b == b.b && a.a == b.a; }
		public static bool operator !=(Color a, Color b) { return !(a == b); }
		public override bool Equals(object o) { return o is Color && this == (Color)o; }
		public override int GetHashCode() { return HashCode.Combine(r, g, b, a); }
		
		public override string ToString() { return "RGBA(" + r.ToString("F2") + ", " + g.ToString("F2") + ", " + b.ToString("F2") + ", " + a.ToString("F2") + ")"; }
	}
	
	public struct Rect {
		public float x;
		public float y;
		public float width;
		public float height;
		
		public Rect(float x, float y, float width, float height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
		
		public override string ToString() { return "(x:" + x.ToString("F2") + ", y:" + y.ToString("F2") + ", width:" + width.ToString("F2") + ", height:" + height.ToString("F2") + ")"; }
	}
	
	public static class Mathf {
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;
		
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static float Floor(float f) { return (float)Math.Floor(f); }
		// banker's rounding, as the engine does: 127.5 gives 128, 126.5 gives 126
		public static int RoundToInt(float f) { return (int)Math.Round(f); }
		public static float Clamp(float value, float min, float max) { return value < min ? min : value > max ? max : value; }
		public static float Clamp01(float value) { return Clamp(value, 0, 1); }
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		
		public static float InverseLerp(float a, float b, float value) {
			return a != b ? Clamp01((value - a) / (b - a)) : 0;
		}
	}
}
