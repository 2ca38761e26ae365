// Stand-in for the engine's math types (Unity is not rebuilt here): only what the game scripts use.
// Rotations follow the engine's conventions: euler angles in degrees, applied Z, then X, then Y.
using System;

namespace UnityEngine {
  public struct Vector2 {
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
  }

  public struct Vector3 {
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 zero => new Vector3(0, 0, 0);
    public static Vector3 forward => new Vector3(0, 0, 1);
    public static Vector3 right => new Vector3(1, 0, 0);
    public static Vector3 up => new Vector3(0, 1, 0);
    public float magnitude => (float)Math.Sqrt(Dot(this, this));
    public Vector3 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : zero;
    public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
    public static Vector3 Cross(Vector3 a, Vector3 b) =>
      new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
    public static Vector3 operator *(float f, Vector3 a) => a * f;
    public override string ToString() => FormattableString.Invariant($"({x:0.00}, {y:0.00}, {z:0.00})");
  }

  public struct Quaternion {
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    public static Quaternion identity => new Quaternion(0, 0, 0, 1);

    public static Quaternion AngleAxis(float degrees, Vector3 axis) {
      float half = degrees * Mathf.Deg2Rad / 2;
      Vector3 v = axis.normalized * (float)Math.Sin(half);
      return new Quaternion(v.x, v.y, v.z, (float)Math.Cos(half));
    }

    public static Quaternion Euler(Vector3 e) =>
      AngleAxis(e.y, Vector3.up) * AngleAxis(e.x, Vector3.right) * AngleAxis(e.z, Vector3.forward);

    public Vector3 eulerAngles {
      get {
        double pitch = Math.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1));
        double yaw = Math.Atan2(2 * (w * y + x * z), 1 - 2 * (x * x + y * y));
        double roll = Math.Atan2(2 * (w * z + x * y), 1 - 2 * (x * x + z * z));
        return new Vector3(Degrees(pitch), Degrees(yaw), Degrees(roll));
      }
    }

    static float Degrees(double radians) => (float)((radians * Mathf.Rad2Deg % 360 + 360) % 360);

    // Faces along forward with world up on top; a zero forward gives identity.
    public static Quaternion LookRotation(Vector3 forward) {
      Vector3 f = forward.normalized;
      // A zero forward gives identity silently; Unity also logs that the viewing vector is zero.
      if (f.magnitude == 0) {
        return identity;
      }
      return Euler(new Vector3(-(float)Math.Asin(f.y) * Mathf.Rad2Deg, (float)Math.Atan2(f.x, f.z) * Mathf.Rad2Deg, 0));
    }

    public static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);

    // Takes the short way from a to b.
    public static Quaternion Slerp(Quaternion a, Quaternion b, float t) {
      t = Mathf.Clamp01(t);
      float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
      if (dot < 0) {
        b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
        dot = -dot;
      }
      float wa = 1 - t, wb = t;
      if (dot < 0.9995f) {
        double angle = Math.Acos(dot), sin = Math.Sin(angle);
        wa = (float)(Math.Sin((1 - t) * angle) / sin);
        wb = (float)(Math.Sin(t * angle) / sin);
      }
      Quaternion q = new Quaternion(wa * a.x + wb * b.x, wa * a.y + wb * b.y, wa * a.z + wb * b.z, wa * a.w + wb * b.w);
      float n = (float)Math.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
      return new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
    }

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
      a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
      a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
      a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
      a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v) {
      Vector3 u = new Vector3(q.x, q.y, q.z);
      Vector3 t = Vector3.Cross(u, v) * 2;
      return v + t * q.w + Vector3.Cross(u, t);
    }
  }

  public static class Mathf {
    public const float Deg2Rad = (float)(Math.PI / 180), Rad2Deg = (float)(180 / Math.PI);
    public static float Clamp01(float v) => Math.Clamp(v, 0, 1);
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    public static float Abs(float v) => Math.Abs(v);
    public static float Max(float a, float b) => Math.Max(a, b);
    public static float Ceil(float v) => (float)Math.Ceiling(v);
  }

  public struct Rect {
    public float x, y, width, height;
    public Rect(float x, float y, float width, float height) {
      this.x = x; this.y = y; this.width = width; this.height = height;
    }
  }

  public struct Ray {
    public Vector3 origin, direction;
    public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
  }

  public static class Random {
    static readonly System.Random generator = new System.Random();
    // The upper bound is excluded.
    public static int Range(int min, int max) => generator.Next(min, max);
  }
}
