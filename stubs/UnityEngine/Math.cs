// Engine stand-in: vector, rotation, colour and rectangle value types, Mathf, Random and Gradient.
using System;
using System.Globalization;

namespace UnityEngine
{
    public struct Vector2 : IEquatable<Vector2>
    {
        public const float kEpsilon = 0.00001f;

        public float x;
        public float y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero
        {
            get { return new Vector2(0f, 0f); }
        }

        public static Vector2 one
        {
            get { return new Vector2(1f, 1f); }
        }

        public static Vector2 up
        {
            get { return new Vector2(0f, 1f); }
        }

        public static Vector2 down
        {
            get { return new Vector2(0f, -1f); }
        }

        public static Vector2 left
        {
            get { return new Vector2(-1f, 0f); }
        }

        public static Vector2 right
        {
            get { return new Vector2(1f, 0f); }
        }

        public float sqrMagnitude
        {
            get { return x * x + y * y; }
        }

        public float magnitude
        {
            get { return (float)Math.Sqrt(sqrMagnitude); }
        }

        public static Vector2 Scale(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x * b.x, a.y * b.y);
        }

        public Vector2 normalized
        {
            get
            {
                Vector2 v = this;
                v.Normalize();
                return v;
            }
        }

        public void Normalize()
        {
            float mag = magnitude;
            if (mag > kEpsilon)
            {
                this = this / mag;
            }
            else
            {
                this = zero;
            }
        }

        public static float Distance(Vector2 a, Vector2 b)
        {
            return (a - b).magnitude;
        }

        public static float SqrMagnitude(Vector2 a)
        {
            return a.sqrMagnitude;
        }

        public static float Dot(Vector2 lhs, Vector2 rhs)
        {
            return lhs.x * rhs.x + lhs.y * rhs.y;
        }

        public static Vector2 Lerp(Vector2 a, Vector2 b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
        }

        public static Vector2 operator +(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x + b.x, a.y + b.y);
        }

        public static Vector2 operator -(Vector2 a, Vector2 b)
        {
            return new Vector2(a.x - b.x, a.y - b.y);
        }

        public static Vector2 operator -(Vector2 a)
        {
            return new Vector2(-a.x, -a.y);
        }

        public static Vector2 operator *(Vector2 a, float d)
        {
            return new Vector2(a.x * d, a.y * d);
        }

        public static Vector2 operator *(float d, Vector2 a)
        {
            return new Vector2(a.x * d, a.y * d);
        }

        public static Vector2 operator /(Vector2 a, float d)
        {
            return new Vector2(a.x / d, a.y / d);
        }

        // As in Unity: equal when the difference is shorter than kEpsilon.
        public static bool operator ==(Vector2 lhs, Vector2 rhs)
        {
            return (lhs - rhs).sqrMagnitude < kEpsilon * kEpsilon;
        }

        public static bool operator !=(Vector2 lhs, Vector2 rhs)
        {
            return !(lhs == rhs);
        }

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y, 0f);
        }

        public bool Equals(Vector2 other)
        {
            return x.Equals(other.x) && y.Equals(other.y);
        }

        public override bool Equals(object other)
        {
            return other is Vector2 && Equals((Vector2)other);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(x, y);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
        }
    }

    public struct Vector3 : IEquatable<Vector3>
    {
        public const float kEpsilon = 0.00001f;

        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public Vector3(float x, float y)
        {
            this.x = x;
            this.y = y;
            z = 0f;
        }

        public static Vector3 Scale(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        public static Vector3 zero
        {
            get { return new Vector3(0f, 0f, 0f); }
        }

        public static Vector3 one
        {
            get { return new Vector3(1f, 1f, 1f); }
        }

        public static Vector3 up
        {
            get { return new Vector3(0f, 1f, 0f); }
        }

        public static Vector3 down
        {
            get { return new Vector3(0f, -1f, 0f); }
        }

        public static Vector3 left
        {
            get { return new Vector3(-1f, 0f, 0f); }
        }

        public static Vector3 right
        {
            get { return new Vector3(1f, 0f, 0f); }
        }

        public static Vector3 forward
        {
            get { return new Vector3(0f, 0f, 1f); }
        }

        public float sqrMagnitude
        {
            get { return x * x + y * y + z * z; }
        }

        public float magnitude
        {
            get { return (float)Math.Sqrt(sqrMagnitude); }
        }

        public Vector3 normalized
        {
            get
            {
                Vector3 v = this;
                v.Normalize();
                return v;
            }
        }

        public void Normalize()
        {
            float mag = magnitude;
            if (mag > kEpsilon)
            {
                this = this / mag;
            }
            else
            {
                this = zero;
            }
        }

        public static float Distance(Vector3 a, Vector3 b)
        {
            return (a - b).magnitude;
        }

        public static float Dot(Vector3 lhs, Vector3 rhs)
        {
            return lhs.x * rhs.x + lhs.y * rhs.y + lhs.z * rhs.z;
        }

        public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        public static Vector3 operator +(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator -(Vector3 a)
        {
            return new Vector3(-a.x, -a.y, -a.z);
        }

        public static Vector3 operator *(Vector3 a, float d)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static Vector3 operator *(float d, Vector3 a)
        {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }

        public static Vector3 operator /(Vector3 a, float d)
        {
            return new Vector3(a.x / d, a.y / d, a.z / d);
        }

        // As in Unity: equal when the difference is shorter than kEpsilon.
        public static bool operator ==(Vector3 lhs, Vector3 rhs)
        {
            return (lhs - rhs).sqrMagnitude < kEpsilon * kEpsilon;
        }

        public static bool operator !=(Vector3 lhs, Vector3 rhs)
        {
            return !(lhs == rhs);
        }

        public bool Equals(Vector3 other)
        {
            return x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z);
        }

        public override bool Equals(object other)
        {
            return other is Vector3 && Equals((Vector3)other);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(x, y, z);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
        }
    }

    public struct Quaternion : IEquatable<Quaternion>
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity
        {
            get { return new Quaternion(0f, 0f, 0f, 1f); }
        }

        /// <summary>
        /// A rotation of angle degrees about axis.
        /// </summary>
        public static Quaternion AngleAxis(float angle, Vector3 axis)
        {
            Vector3 n = axis.normalized;
            if (n == Vector3.zero)
            {
                return identity;
            }

            double half = angle * Mathf.Deg2Rad * 0.5;
            float s = (float)Math.Sin(half);
            return new Quaternion(n.x * s, n.y * s, n.z * s, (float)Math.Cos(half));
        }

        /// <summary>
        /// As in Unity: z degrees about z, then x degrees about x, then y degrees about y.
        /// </summary>
        public static Quaternion Euler(float x, float y, float z)
        {
            return AngleAxis(y, Vector3.up) * AngleAxis(x, Vector3.right) * AngleAxis(z, Vector3.forward);
        }

        public static Quaternion Euler(Vector3 euler)
        {
            return Euler(euler.x, euler.y, euler.z);
        }

        public static Quaternion Inverse(Quaternion rotation)
        {
            float n = rotation.x * rotation.x + rotation.y * rotation.y + rotation.z * rotation.z + rotation.w * rotation.w;
            if (n <= 0f)
            {
                return identity;
            }

            return new Quaternion(-rotation.x / n, -rotation.y / n, -rotation.z / n, rotation.w / n);
        }

        /// <summary>
        /// The angles in degrees, each in [0, 360), in Unity's z-x-y order (see Euler).
        /// </summary>
        public Vector3 eulerAngles
        {
            get
            {
                float m00 = 1f - 2f * (y * y + z * z);
                float m02 = 2f * (x * z + y * w);
                float m10 = 2f * (x * y + z * w);
                float m11 = 1f - 2f * (x * x + z * z);
                float m12 = 2f * (y * z - x * w);
                float m20 = 2f * (x * z - y * w);
                float m22 = 1f - 2f * (x * x + y * y);

                double ax;
                double ay;
                double az;
                if (Math.Abs(m12) < 0.999999f)
                {
                    ax = Math.Asin(-m12);
                    ay = Math.Atan2(m02, m22);
                    az = Math.Atan2(m10, m11);
                }
                else
                {
                    // Looking straight up or down: only y + z or y - z is defined; z is taken as 0.
                    ax = m12 < 0f ? Math.PI / 2 : -Math.PI / 2;
                    ay = Math.Atan2(-m20, m00);
                    az = 0;
                }

                return new Vector3(NormalizeAngle(ax), NormalizeAngle(ay), NormalizeAngle(az));
            }
            set
            {
                this = Euler(value);
            }
        }

        private static float NormalizeAngle(double radians)
        {
            float degrees = (float)(radians * Mathf.Rad2Deg) % 360f;
            if (degrees < 0f)
            {
                degrees += 360f;
            }

            return degrees >= 360f ? 0f : degrees;
        }

        public static Quaternion operator *(Quaternion lhs, Quaternion rhs)
        {
            return new Quaternion(
                lhs.w * rhs.x + lhs.x * rhs.w + lhs.y * rhs.z - lhs.z * rhs.y,
                lhs.w * rhs.y + lhs.y * rhs.w + lhs.z * rhs.x - lhs.x * rhs.z,
                lhs.w * rhs.z + lhs.z * rhs.w + lhs.x * rhs.y - lhs.y * rhs.x,
                lhs.w * rhs.w - lhs.x * rhs.x - lhs.y * rhs.y - lhs.z * rhs.z);
        }

        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            // v' = v + w t + q x t, where t = 2 (q x v) and q is the vector part.
            float tx = 2f * (rotation.y * point.z - rotation.z * point.y);
            float ty = 2f * (rotation.z * point.x - rotation.x * point.z);
            float tz = 2f * (rotation.x * point.y - rotation.y * point.x);
            return new Vector3(
                point.x + rotation.w * tx + (rotation.y * tz - rotation.z * ty),
                point.y + rotation.w * ty + (rotation.z * tx - rotation.x * tz),
                point.z + rotation.w * tz + (rotation.x * ty - rotation.y * tx));
        }

        // As in Unity: equal when the rotations are the same within a small tolerance.
        public static bool operator ==(Quaternion lhs, Quaternion rhs)
        {
            float dot = lhs.x * rhs.x + lhs.y * rhs.y + lhs.z * rhs.z + lhs.w * rhs.w;
            return dot > 0.999999f;
        }

        public static bool operator !=(Quaternion lhs, Quaternion rhs)
        {
            return !(lhs == rhs);
        }

        public bool Equals(Quaternion other)
        {
            return x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z) && w.Equals(other.w);
        }

        public override bool Equals(object other)
        {
            return other is Quaternion && Equals((Quaternion)other);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(x, y, z, w);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "({0:F5}, {1:F5}, {2:F5}, {3:F5})", x, y, z, w);
        }
    }

    /// <summary>Used as a type only (Gizmos.matrix, Transform.localToWorldMatrix); nothing is drawn.</summary>
    public struct Matrix4x4
    {
        /// <summary>
        /// Unity's identity has ones on its diagonal, but this stub's matrix holds no elements, so
        /// identity is only the struct's default value and carries no transform.
        /// </summary>
        public static Matrix4x4 identity
        {
            get { return new Matrix4x4(); }
        }
    }

    public struct Color : IEquatable<Color>
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white
        {
            get { return new Color(1f, 1f, 1f, 1f); }
        }

        public static Color red
        {
            get { return new Color(1f, 0f, 0f, 1f); }
        }

        public static Color green
        {
            get { return new Color(0f, 1f, 0f, 1f); }
        }

        public static Color blue
        {
            get { return new Color(0f, 0f, 1f, 1f); }
        }

        public static Color magenta
        {
            get { return new Color(1f, 0f, 1f, 1f); }
        }

        // Unity's yellow is not pure: (1, 0.92, 0.016).
        public static Color yellow
        {
            get { return new Color(1f, 0.921568632f, 0.0156862754f, 1f); }
        }

        public static Color gray
        {
            get { return new Color(0.5f, 0.5f, 0.5f, 1f); }
        }

        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        // As in Unity: equal when the channels differ by less than a small tolerance.
        public static bool operator ==(Color lhs, Color rhs)
        {
            float dr = lhs.r - rhs.r;
            float dg = lhs.g - rhs.g;
            float db = lhs.b - rhs.b;
            float da = lhs.a - rhs.a;
            return dr * dr + dg * dg + db * db + da * da < 9.99999944E-11f;
        }

        public static bool operator !=(Color lhs, Color rhs)
        {
            return !(lhs == rhs);
        }

        public bool Equals(Color other)
        {
            return r.Equals(other.r) && g.Equals(other.g) && b.Equals(other.b) && a.Equals(other.a);
        }

        public override bool Equals(object other)
        {
            return other is Color && Equals((Color)other);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(r, g, b, a);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
        }
    }

    public struct Color32 : IEquatable<Color32>
    {
        public byte r;
        public byte g;
        public byte b;
        public byte a;

        public Color32(byte r, byte g, byte b, byte a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static implicit operator Color32(Color c)
        {
            return new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
        }

        public static implicit operator Color(Color32 c)
        {
            return new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
        }

        private static byte ToByte(float channel)
        {
            return (byte)Math.Round(Mathf.Clamp01(channel) * 255f);
        }

        public bool Equals(Color32 other)
        {
            return r == other.r && g == other.g && b == other.b && a == other.a;
        }

        public override bool Equals(object other)
        {
            return other is Color32 && Equals((Color32)other);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(r, g, b, a);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "RGBA({0}, {1}, {2}, {3})", r, g, b, a);
        }
    }

    public struct Rect : IEquatable<Rect>
    {
        private float m_XMin;
        private float m_YMin;
        private float m_Width;
        private float m_Height;

        public Rect(float x, float y, float width, float height)
        {
            m_XMin = x;
            m_YMin = y;
            m_Width = width;
            m_Height = height;
        }

        public static Rect zero
        {
            get { return new Rect(0f, 0f, 0f, 0f); }
        }

        public float x
        {
            get { return m_XMin; }
            set { m_XMin = value; }
        }

        public float y
        {
            get { return m_YMin; }
            set { m_YMin = value; }
        }

        public float width
        {
            get { return m_Width; }
            set { m_Width = value; }
        }

        public float height
        {
            get { return m_Height; }
            set { m_Height = value; }
        }

        public Vector2 position
        {
            get { return new Vector2(m_XMin, m_YMin); }
            set
            {
                m_XMin = value.x;
                m_YMin = value.y;
            }
        }

        public Vector2 size
        {
            get { return new Vector2(m_Width, m_Height); }
            set
            {
                m_Width = value.x;
                m_Height = value.y;
            }
        }

        public float xMin
        {
            get { return Math.Min(m_XMin, m_XMin + m_Width); }
        }

        public float xMax
        {
            get { return Math.Max(m_XMin, m_XMin + m_Width); }
        }

        public float yMin
        {
            get { return Math.Min(m_YMin, m_YMin + m_Height); }
        }

        public float yMax
        {
            get { return Math.Max(m_YMin, m_YMin + m_Height); }
        }

        public Vector2 min
        {
            get { return new Vector2(xMin, yMin); }
        }

        public Vector2 max
        {
            get { return new Vector2(xMax, yMax); }
        }

        public static bool operator ==(Rect lhs, Rect rhs)
        {
            return lhs.m_XMin == rhs.m_XMin && lhs.m_YMin == rhs.m_YMin && lhs.m_Width == rhs.m_Width && lhs.m_Height == rhs.m_Height;
        }

        public static bool operator !=(Rect lhs, Rect rhs)
        {
            return !(lhs == rhs);
        }

        public bool Equals(Rect other)
        {
            return m_XMin.Equals(other.m_XMin) && m_YMin.Equals(other.m_YMin) && m_Width.Equals(other.m_Width) && m_Height.Equals(other.m_Height);
        }

        public override bool Equals(object other)
        {
            return other is Rect && Equals((Rect)other);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(m_XMin, m_YMin, m_Width, m_Height);
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", m_XMin, m_YMin, m_Width, m_Height);
        }
    }

    public struct Bounds : IEquatable<Bounds>
    {
        private Vector3 m_Center;
        private Vector3 m_Extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            m_Center = center;
            m_Extents = size * 0.5f;
        }

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public Vector3 size
        {
            get { return m_Extents * 2f; }
            set { m_Extents = value * 0.5f; }
        }

        public Vector3 extents
        {
            get { return m_Extents; }
            set { m_Extents = value; }
        }

        public Vector3 min
        {
            get { return m_Center - m_Extents; }
        }

        public Vector3 max
        {
            get { return m_Center + m_Extents; }
        }

        /// <summary>
        /// The point itself when inside (edges included), otherwise the nearest point on the box.
        /// </summary>
        public Vector3 ClosestPoint(Vector3 point)
        {
            Vector3 lo = min;
            Vector3 hi = max;
            return new Vector3(
                Mathf.Clamp(point.x, lo.x, hi.x),
                Mathf.Clamp(point.y, lo.y, hi.y),
                Mathf.Clamp(point.z, lo.z, hi.z));
        }

        public bool Contains(Vector3 point)
        {
            Vector3 lo = min;
            Vector3 hi = max;
            return point.x >= lo.x && point.x <= hi.x
                && point.y >= lo.y && point.y <= hi.y
                && point.z >= lo.z && point.z <= hi.z;
        }

        public static bool operator ==(Bounds lhs, Bounds rhs)
        {
            return lhs.m_Center == rhs.m_Center && lhs.m_Extents == rhs.m_Extents;
        }

        public static bool operator !=(Bounds lhs, Bounds rhs)
        {
            return !(lhs == rhs);
        }

        public bool Equals(Bounds other)
        {
            return m_Center.Equals(other.m_Center) && m_Extents.Equals(other.m_Extents);
        }

        public override bool Equals(object other)
        {
            return other is Bounds && Equals((Bounds)other);
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(m_Center, m_Extents);
        }

        public override string ToString()
        {
            return "Center: " + m_Center + ", Extents: " + m_Extents;
        }
    }

    public static class Mathf
    {
        public const float Infinity = float.PositiveInfinity;
        public const float Deg2Rad = (float)(Math.PI / 180.0);
        public const float Rad2Deg = (float)(180.0 / Math.PI);

        public static float Abs(float f)
        {
            return Math.Abs(f);
        }

        public static int Abs(int value)
        {
            return Math.Abs(value);
        }

        public static float Clamp(float value, float min, float max)
        {
            if (value < min)
            {
                return min;
            }

            if (value > max)
            {
                return max;
            }

            return value;
        }

        public static int Clamp(int value, int min, int max)
        {
            if (value < min)
            {
                return min;
            }

            if (value > max)
            {
                return max;
            }

            return value;
        }

        public static float Clamp01(float value)
        {
            return Clamp(value, 0f, 1f);
        }

        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Clamp01(t);
        }

        public static float LerpUnclamped(float a, float b, float t)
        {
            return a + (b - a) * t;
        }

        /// <summary>
        /// Goes from 0 up to length and back down as t grows.
        /// </summary>
        public static float PingPong(float t, float length)
        {
            float l2 = length * 2f;
            float r = t - (float)Math.Floor(t / l2) * l2;
            return length - Math.Abs(r - length);
        }

        public static float Pow(float f, float p)
        {
            return (float)Math.Pow(f, p);
        }

        // Unity rounds halves to the even number.
        public static float Round(float f)
        {
            return (float)Math.Round(f);
        }

        public static int RoundToInt(float f)
        {
            return (int)Math.Round(f);
        }

        public static int CeilToInt(float f)
        {
            return (int)Math.Ceiling(f);
        }

        public static int FloorToInt(float f)
        {
            return (int)Math.Floor(f);
        }

        // Unity answers 1 for zero.
        public static float Sign(float f)
        {
            return f >= 0f ? 1f : -1f;
        }

        public static float Sqrt(float f)
        {
            return (float)Math.Sqrt(f);
        }

        public static float Max(float a, float b)
        {
            return a > b ? a : b;
        }

        public static int Max(int a, int b)
        {
            return a > b ? a : b;
        }

        public static float Min(float a, float b)
        {
            return a < b ? a : b;
        }

        public static int Min(int a, int b)
        {
            return a < b ? a : b;
        }

        // As in Unity: 0 for no values.
        public static float Min(params float[] values)
        {
            if (values.Length == 0)
            {
                return 0f;
            }

            float m = values[0];
            for (int i = 1; i < values.Length; i++)
            {
                if (values[i] < m)
                {
                    m = values[i];
                }
            }

            return m;
        }
    }

    public static class Random
    {
        private static readonly object s_Lock = new object();
        /// <summary>
        /// Unity's Random uses its own generator, which Random.InitState can reseed. This stub has
        /// no way to set the seed, so a sequence of numbers cannot be replayed.
        /// </summary>
        private static System.Random s_Random = new System.Random();

        /// <summary>
        /// A number in [0, 1], both ends included.
        /// </summary>
        public static float value
        {
            get
            {
                lock (s_Lock)
                {
                    return s_Random.Next(0, 16777217) / 16777216f;
                }
            }
        }

        /// <summary>
        /// A number between minInclusive and maxInclusive, both ends included.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive)
        {
            return minInclusive + (maxInclusive - minInclusive) * value;
        }

        /// <summary>
        /// A number from minInclusive up to maxExclusive, which is never returned unless it equals
        /// minInclusive. With min greater than max the result lies in (max, min].
        /// </summary>
        public static int Range(int minInclusive, int maxExclusive)
        {
            lock (s_Lock)
            {
                if (minInclusive < maxExclusive)
                {
                    return s_Random.Next(minInclusive, maxExclusive);
                }

                if (minInclusive > maxExclusive)
                {
                    return (int)(minInclusive - s_Random.NextInt64(0, (long)minInclusive - maxExclusive));
                }

                return minInclusive;
            }
        }
    }

    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    public class Gradient
    {
        private GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        private GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        // Keys are kept sorted by time.
        public GradientColorKey[] colorKeys
        {
            get { return (GradientColorKey[])m_ColorKeys.Clone(); }
            set
            {
                GradientColorKey[] keys = (GradientColorKey[])value.Clone();
                Array.Sort(keys, (p, q) => p.time.CompareTo(q.time));
                m_ColorKeys = keys;
            }
        }

        public GradientAlphaKey[] alphaKeys
        {
            get { return (GradientAlphaKey[])m_AlphaKeys.Clone(); }
            set
            {
                GradientAlphaKey[] keys = (GradientAlphaKey[])value.Clone();
                Array.Sort(keys, (p, q) => p.time.CompareTo(q.time));
                m_AlphaKeys = keys;
            }
        }

        /// <summary>
        /// The colour at time (0..1), blended linearly between the keys on either side.
        /// </summary>
        public Color Evaluate(float time)
        {
            Color c = Color.white;
            int n = m_ColorKeys.Length;
            if (n > 0)
            {
                if (time <= m_ColorKeys[0].time)
                {
                    c = m_ColorKeys[0].color;
                }
                else if (time >= m_ColorKeys[n - 1].time)
                {
                    c = m_ColorKeys[n - 1].color;
                }
                else
                {
                    for (int i = 1; i < n; i++)
                    {
                        if (time <= m_ColorKeys[i].time)
                        {
                            GradientColorKey k0 = m_ColorKeys[i - 1];
                            GradientColorKey k1 = m_ColorKeys[i];
                            float span = k1.time - k0.time;
                            float t = span > 0f ? (time - k0.time) / span : 1f;
                            c = Color.Lerp(k0.color, k1.color, t);
                            break;
                        }
                    }
                }
            }

            float alpha = 1f;
            int m = m_AlphaKeys.Length;
            if (m > 0)
            {
                if (time <= m_AlphaKeys[0].time)
                {
                    alpha = m_AlphaKeys[0].alpha;
                }
                else if (time >= m_AlphaKeys[m - 1].time)
                {
                    alpha = m_AlphaKeys[m - 1].alpha;
                }
                else
                {
                    for (int i = 1; i < m; i++)
                    {
                        if (time <= m_AlphaKeys[i].time)
                        {
                            GradientAlphaKey k0 = m_AlphaKeys[i - 1];
                            GradientAlphaKey k1 = m_AlphaKeys[i];
                            float span = k1.time - k0.time;
                            float t = span > 0f ? (time - k0.time) / span : 1f;
                            alpha = Mathf.LerpUnclamped(k0.alpha, k1.alpha, t);
                            break;
                        }
                    }
                }
            }

            c.a = alpha;
            return c;
        }
    }
}
