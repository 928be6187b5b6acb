// Stand-in for the Unity engine: Vector2, Vector3 and Vector4.
using System;

namespace UnityEngine
{
	public struct Vector3
	{
		public const float kEpsilon = 0.00001F;
		public const float kEpsilonNormalSqrt = 1e-15F;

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
			this.z = 0F;
		}

		public float this[int index]
		{
			get
			{
				switch (index)
				{
					case 0: return x;
					case 1: return y;
					case 2: return z;
					default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
				}
			}
			set
			{
				switch (index)
				{
					case 0: x = value; break;
					case 1: y = value; break;
					case 2: z = value; break;
					default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
				}
			}
		}

		public static Vector3 zero { get { return new Vector3(0F, 0F, 0F); } }
		public static Vector3 one { get { return new Vector3(1F, 1F, 1F); } }
		public static Vector3 up { get { return new Vector3(0F, 1F, 0F); } }
		public static Vector3 down { get { return new Vector3(0F, -1F, 0F); } }
		public static Vector3 forward { get { return new Vector3(0F, 0F, 1F); } }
		public static Vector3 back { get { return new Vector3(0F, 0F, -1F); } }
		public static Vector3 right { get { return new Vector3(1F, 0F, 0F); } }
		public static Vector3 left { get { return new Vector3(-1F, 0F, 0F); } }

		public float magnitude
		{
			get { return (float)Math.Sqrt(x * x + y * y + z * z); }
		}

		public float sqrMagnitude
		{
			get { return x * x + y * y + z * z; }
		}

		public Vector3 normalized
		{
			get { return Normalize(this); }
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

		public static Vector3 Normalize(Vector3 value)
		{
			float mag = value.magnitude;
			if (mag > kEpsilon)
			{
				return value / mag;
			}
			return zero;
		}

		public static float Distance(Vector3 a, Vector3 b)
		{
			float diffX = a.x - b.x;
			float diffY = a.y - b.y;
			float diffZ = a.z - b.z;
			return (float)Math.Sqrt(diffX * diffX + diffY * diffY + diffZ * diffZ);
		}

		public static float Dot(Vector3 lhs, Vector3 rhs)
		{
			return lhs.x * rhs.x + lhs.y * rhs.y + lhs.z * rhs.z;
		}

		public static Vector3 Cross(Vector3 lhs, Vector3 rhs)
		{
			return new Vector3(
				lhs.y * rhs.z - lhs.z * rhs.y,
				lhs.z * rhs.x - lhs.x * rhs.z,
				lhs.x * rhs.y - lhs.y * rhs.x);
		}

		public static float Angle(Vector3 from, Vector3 to)
		{
			float denominator = (float)Math.Sqrt(from.sqrMagnitude * to.sqrMagnitude);
			if (denominator < kEpsilonNormalSqrt)
			{
				return 0F;
			}
			float dot = Mathf.Clamp(Dot(from, to) / denominator, -1F, 1F);
			return (float)Math.Acos(dot) * Mathf.Rad2Deg;
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Vector3(
				a.x + (b.x - a.x) * t,
				a.y + (b.y - a.y) * t,
				a.z + (b.z - a.z) * t);
		}

		public static Vector3 ClampMagnitude(Vector3 vector, float maxLength)
		{
			float sqrmag = vector.sqrMagnitude;
			if (sqrmag > maxLength * maxLength)
			{
				float mag = (float)Math.Sqrt(sqrmag);
				float normalizedX = vector.x / mag;
				float normalizedY = vector.y / mag;
				float normalizedZ = vector.z / mag;
				return new Vector3(normalizedX * maxLength, normalizedY * maxLength, normalizedZ * maxLength);
			}
			return vector;
		}

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			float toVectorX = target.x - current.x;
			float toVectorY = target.y - current.y;
			float toVectorZ = target.z - current.z;
			float sqdist = toVectorX * toVectorX + toVectorY * toVectorY + toVectorZ * toVectorZ;
			if (sqdist == 0 || (maxDistanceDelta >= 0 && sqdist <= maxDistanceDelta * maxDistanceDelta))
			{
				return target;
			}
			float dist = (float)Math.Sqrt(sqdist);
			return new Vector3(
				current.x + toVectorX / dist * maxDistanceDelta,
				current.y + toVectorY / dist * maxDistanceDelta,
				current.z + toVectorZ / dist * maxDistanceDelta);
		}

		public static Vector3 Scale(Vector3 a, Vector3 b)
		{
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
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

		public static bool operator ==(Vector3 lhs, Vector3 rhs)
		{
			float diffX = lhs.x - rhs.x;
			float diffY = lhs.y - rhs.y;
			float diffZ = lhs.z - rhs.z;
			float sqrmag = diffX * diffX + diffY * diffY + diffZ * diffZ;
			return sqrmag < kEpsilon * kEpsilon;
		}

		public static bool operator !=(Vector3 lhs, Vector3 rhs)
		{
			return !(lhs == rhs);
		}

		public override bool Equals(object other)
		{
			if (!(other is Vector3))
			{
				return false;
			}
			return Equals((Vector3)other);
		}

		public bool Equals(Vector3 other)
		{
			return x == other.x && y == other.y && z == other.z;
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2);
		}

		public override string ToString()
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}

	public struct Vector2
	{
		public const float kEpsilon = 0.00001F;
		public const float kEpsilonNormalSqrt = 1e-15F;

		public float x;
		public float y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero { get { return new Vector2(0F, 0F); } }
		public static Vector2 one { get { return new Vector2(1F, 1F); } }
		public static Vector2 up { get { return new Vector2(0F, 1F); } }
		public static Vector2 down { get { return new Vector2(0F, -1F); } }
		public static Vector2 left { get { return new Vector2(-1F, 0F); } }
		public static Vector2 right { get { return new Vector2(1F, 0F); } }

		public float magnitude
		{
			get { return (float)Math.Sqrt(x * x + y * y); }
		}

		public float sqrMagnitude
		{
			get { return x * x + y * y; }
		}

		public Vector2 normalized
		{
			get
			{
				Vector2 v = new Vector2(x, y);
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
			float diffX = a.x - b.x;
			float diffY = a.y - b.y;
			return (float)Math.Sqrt(diffX * diffX + diffY * diffY);
		}

		public static float Dot(Vector2 lhs, Vector2 rhs)
		{
			return lhs.x * rhs.x + lhs.y * rhs.y;
		}

		public static float Angle(Vector2 from, Vector2 to)
		{
			float denominator = (float)Math.Sqrt(from.sqrMagnitude * to.sqrMagnitude);
			if (denominator < kEpsilonNormalSqrt)
			{
				return 0F;
			}
			float dot = Mathf.Clamp(Dot(from, to) / denominator, -1F, 1F);
			return (float)Math.Acos(dot) * Mathf.Rad2Deg;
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

		public static bool operator ==(Vector2 lhs, Vector2 rhs)
		{
			float diffX = lhs.x - rhs.x;
			float diffY = lhs.y - rhs.y;
			return (diffX * diffX + diffY * diffY) < kEpsilon * kEpsilon;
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
			return new Vector3(v.x, v.y, 0);
		}

		public override bool Equals(object other)
		{
			if (!(other is Vector2))
			{
				return false;
			}
			return Equals((Vector2)other);
		}

		public bool Equals(Vector2 other)
		{
			return x == other.x && y == other.y;
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ (y.GetHashCode() << 2);
		}

		public override string ToString()
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
		}
	}

	public struct Vector4
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Vector4(float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static implicit operator Vector4(Vector3 v)
		{
			return new Vector4(v.x, v.y, v.z, 0.0F);
		}

		public static implicit operator Vector3(Vector4 v)
		{
			return new Vector3(v.x, v.y, v.z);
		}

		public override string ToString()
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
		}
	}
}
