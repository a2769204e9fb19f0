// Stand-in for Unity's math types (UnityEngine: Vector2, Vector3, Quaternion, Color, Rect, Mathf,
// Random, Time): not Unity's code. Only the members that src/ and the start call, written from those
// calls; System.Numerics does the rotations. Unity's axes are kept: left-handed, y up, z forward.
using System;
using N = System.Numerics;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
		public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator *(float d, Vector3 a) => a * d;
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
		// As in Unity, == holds for vectors closer than 1e-5.
		public static bool operator ==(Vector3 a, Vector3 b) => (a - b).magnitude < 1e-5f;
		public static bool operator !=(Vector3 a, Vector3 b) => !(a == b);
		public override bool Equals(object o) => o is Vector3 v && this == v;
		public override int GetHashCode() => (x, y, z).GetHashCode();
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp(t, 0, 1);
		public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		public static Vector3 Cross(Vector3 a, Vector3 b) => new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
		public override string ToString() => string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z);
		internal N.Vector3 num => new N.Vector3(x, y, z);
	}

	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero => new Vector2(0, 0);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
		public static Vector2 Lerp(Vector2 a, Vector2 b, float t) { t = Mathf.Clamp(t, 0, 1); return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t); }
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
	}

	public struct Quaternion {
		public float x, y, z, w;
		Quaternion(N.Quaternion q) { x = q.X; y = q.Y; z = q.Z; w = q.W; }
		N.Quaternion num => new N.Quaternion(x, y, z, w);
		public static Quaternion identity => new Quaternion(N.Quaternion.Identity);
		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.num * b.num);
		public static Vector3 operator *(Quaternion q, Vector3 v) { N.Vector3 r = N.Vector3.Transform(v.num, q.num); return new Vector3(r.X, r.Y, r.Z); }
		public static Quaternion Inverse(Quaternion q) => new Quaternion(N.Quaternion.Inverse(q.num));
		public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => new Quaternion(N.Quaternion.Lerp(a.num, b.num, Mathf.Clamp(t, 0, 1)));
		static N.Quaternion axis(float x, float y, float z, float degrees) => N.Quaternion.CreateFromAxisAngle(new N.Vector3(x, y, z), degrees * Mathf.Deg2Rad);
		// Unity's order: z first, then x, then y, about the parent's axes.
		public static Quaternion Euler(float x, float y, float z) => new Quaternion(axis(0, 1, 0, y) * axis(1, 0, 0, x) * axis(0, 0, 1, z));
		public Vector3 eulerAngles {
			get {
				Vector3 f = this * Vector3.forward, u = this * Vector3.up, r = this * new Vector3(1, 0, 0);
				float ex = MathF.Asin(Math.Clamp(-f.y, -1, 1)), ey, ez = 0;
				if (MathF.Abs(f.y) > 0.9999f) ey = MathF.Atan2(-r.z, r.x);
				else { ey = MathF.Atan2(f.x, f.z); ez = MathF.Atan2(r.y, u.y); }
				return new Vector3(degrees(ex), degrees(ey), degrees(ez));
			}
		}
		static float degrees(float radians) => (radians * Mathf.Rad2Deg % 360 + 360) % 360;
		public static Quaternion LookRotation(Vector3 forward) {
			Vector3 f = forward.normalized, r = Vector3.Cross(Vector3.up, f).normalized;
			if (r == Vector3.zero) r = new Vector3(1, 0, 0);
			Vector3 u = Vector3.Cross(f, r);
			return new Quaternion(N.Quaternion.Normalize(N.Quaternion.CreateFromRotationMatrix(new N.Matrix4x4(r.x, r.y, r.z, 0, u.x, u.y, u.z, 0, f.x, f.y, f.z, 0, 0, 0, 0, 1))));
		}
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public struct Rect {
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public bool Contains(Vector3 p) => p.x >= x && p.x < x + width && p.y >= y && p.y < y + height;
	}

	public static class Mathf {
		public const float PI = MathF.PI, Deg2Rad = PI / 180, Rad2Deg = 180 / PI;
		public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0, 1);
		public static float MoveTowards(float current, float target, float max_delta) => MathF.Abs(target - current) <= max_delta ? target : current + MathF.Sign(target - current) * max_delta;
		public static float Sin(float f) => MathF.Sin(f);
	}

	public static class Random {
		/// <summary>
		/// The seed is fixed at 1 and Engine.reset sets it again, so runs repeat, unlike Unity,
		/// which starts each run from a different random state.
		/// </summary>
		internal static System.Random rng = new System.Random(1);
		public static int Range(int min, int max) => max > min ? rng.Next(min, max) : min;
		/// <summary>
		/// The maximum is never returned here, unlike Unity's float Range, which includes it.
		/// </summary>
		public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
		public static float value => (float)rng.NextDouble();
	}

	public static class Time {
		/// <summary>
		/// Every frame lasts exactly 1/60 s here, unlike Unity, where deltaTime is the measured
		/// length of the last frame.
		/// </summary>
		public static float deltaTime => 1 / 60f;
		public static float time => (float)Engine.now;
	}
}
