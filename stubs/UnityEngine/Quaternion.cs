// Stand-in for the Unity engine: Quaternion, rotations with Unity's Euler order and conventions.
using System;

namespace UnityEngine
{
	public struct Quaternion
	{
		public const float kEpsilon = 0.000001F;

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
			get { return new Quaternion(0F, 0F, 0F, 1F); }
		}

		public Vector3 eulerAngles
		{
			get { return MakePositive(ToEulerRad(this) * Mathf.Rad2Deg); }
			set { this = Euler(value); }
		}

		public Quaternion normalized
		{
			get { return Normalize(this); }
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
			float x = rotation.x * 2F;
			float y = rotation.y * 2F;
			float z = rotation.z * 2F;
			float xx = rotation.x * x;
			float yy = rotation.y * y;
			float zz = rotation.z * z;
			float xy = rotation.x * y;
			float xz = rotation.x * z;
			float yz = rotation.y * z;
			float wx = rotation.w * x;
			float wy = rotation.w * y;
			float wz = rotation.w * z;

			Vector3 res;
			res.x = (1F - (yy + zz)) * point.x + (xy - wz) * point.y + (xz + wy) * point.z;
			res.y = (xy + wz) * point.x + (1F - (xx + zz)) * point.y + (yz - wx) * point.z;
			res.z = (xz - wy) * point.x + (yz + wx) * point.y + (1F - (xx + yy)) * point.z;
			return res;
		}

		static bool IsEqualUsingDot(float dot)
		{
			return dot > 1.0f - kEpsilon;
		}

		public static bool operator ==(Quaternion lhs, Quaternion rhs)
		{
			return IsEqualUsingDot(Dot(lhs, rhs));
		}

		public static bool operator !=(Quaternion lhs, Quaternion rhs)
		{
			return !(lhs == rhs);
		}

		public static float Dot(Quaternion a, Quaternion b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
		}

		public static float Angle(Quaternion a, Quaternion b)
		{
			float dot = Mathf.Min(Mathf.Abs(Dot(a, b)), 1.0F);
			return IsEqualUsingDot(dot) ? 0.0f : Mathf.Acos(dot) * 2.0F * Mathf.Rad2Deg;
		}

		public static Quaternion Inverse(Quaternion rotation)
		{
			return new Quaternion(-rotation.x, -rotation.y, -rotation.z, rotation.w);
		}

		public static Quaternion Normalize(Quaternion q)
		{
			float mag = Mathf.Sqrt(Dot(q, q));
			if (mag < Mathf.Epsilon)
			{
				return identity;
			}
			return new Quaternion(q.x / mag, q.y / mag, q.z / mag, q.w / mag);
		}

		public static Quaternion Euler(float x, float y, float z)
		{
			return FromEulerRad(new Vector3(x, y, z) * Mathf.Deg2Rad);
		}

		public static Quaternion Euler(Vector3 euler)
		{
			return FromEulerRad(euler * Mathf.Deg2Rad);
		}

		public static Quaternion AngleAxis(float angle, Vector3 axis)
		{
			float mag = axis.magnitude;
			if (mag <= 0.000001F)
			{
				return identity;
			}
			float halfAngle = angle * Mathf.Deg2Rad * 0.5F;
			float s = (float)Math.Sin(halfAngle);
			return new Quaternion(axis.x / mag * s, axis.y / mag * s, axis.z / mag * s, (float)Math.Cos(halfAngle));
		}

		public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
		{
			float fromMag = fromDirection.magnitude;
			float toMag = toDirection.magnitude;
			if (fromMag < Vector3.kEpsilon || toMag < Vector3.kEpsilon)
			{
				return identity;
			}
			return MatrixToQuaternion(FromToMatrix(fromDirection / fromMag, toDirection / toMag));
		}

		public static Quaternion LookRotation(Vector3 forward)
		{
			return LookRotation(forward, Vector3.up);
		}

		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			float mag = forward.magnitude;
			// An all-zero forward gives identity here without any message, while Unity also logs
			// that the look rotation viewing vector is zero.
			if (mag < Vector3.kEpsilon)
			{
				return identity;
			}
			Vector3 z = forward / mag;
			Vector3 x = Vector3.Cross(upwards, z);
			float xMag = x.magnitude;
			if (xMag >= Vector3.kEpsilon)
			{
				x = x / xMag;
				Vector3 y = Vector3.Cross(z, x);
				if (Math.Abs(y.sqrMagnitude - 1.0F) <= 0.000001F)
				{
					float[,] m = new float[3, 3];
					m[0, 0] = x.x;
					m[1, 0] = x.y;
					m[2, 0] = x.z;
					m[0, 1] = y.x;
					m[1, 1] = y.y;
					m[2, 1] = y.z;
					m[0, 2] = z.x;
					m[1, 2] = z.y;
					m[2, 2] = z.z;
					return MatrixToQuaternion(m);
				}
			}
			return MatrixToQuaternion(FromToMatrix(Vector3.forward, z));
		}

		public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
		{
			return LerpUnclampedInternal(a, b, Mathf.Clamp01(t));
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t)
		{
			return SlerpUnclampedInternal(a, b, Mathf.Clamp01(t));
		}

		public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
		{
			float angle = Angle(from, to);
			if (angle == 0.0f)
			{
				return to;
			}
			return SlerpUnclampedInternal(from, to, Mathf.Min(1.0f, maxDegreesDelta / angle));
		}

		static Quaternion LerpUnclampedInternal(Quaternion a, Quaternion b, float t)
		{
			Quaternion tmp;
			if (Dot(a, b) < 0.0F)
			{
				tmp = new Quaternion(
					a.x + t * (-b.x - a.x),
					a.y + t * (-b.y - a.y),
					a.z + t * (-b.z - a.z),
					a.w + t * (-b.w - a.w));
			}
			else
			{
				tmp = new Quaternion(
					a.x + t * (b.x - a.x),
					a.y + t * (b.y - a.y),
					a.z + t * (b.z - a.z),
					a.w + t * (b.w - a.w));
			}
			return Normalize(tmp);
		}

		static Quaternion SlerpUnclampedInternal(Quaternion a, Quaternion b, float t)
		{
			float dot = Dot(a, b);
			Quaternion tmp;
			if (dot < 0.0f)
			{
				dot = -dot;
				tmp = new Quaternion(-b.x, -b.y, -b.z, -b.w);
			}
			else
			{
				tmp = b;
			}
			if (dot < 0.95f)
			{
				float angle = (float)Math.Acos(dot);
				float sinadiv = 1.0f / (float)Math.Sin(angle);
				float sinat = (float)Math.Sin(angle * t);
				float sinaomt = (float)Math.Sin(angle * (1.0f - t));
				tmp = new Quaternion(
					(a.x * sinaomt + tmp.x * sinat) * sinadiv,
					(a.y * sinaomt + tmp.y * sinat) * sinadiv,
					(a.z * sinaomt + tmp.z * sinat) * sinadiv,
					(a.w * sinaomt + tmp.w * sinat) * sinadiv);
				return Normalize(tmp);
			}
			return LerpUnclampedInternal(a, tmp, t);
		}

		static Quaternion FromEulerRad(Vector3 euler)
		{
			float cX = (float)Math.Cos(euler.x / 2.0f);
			float sX = (float)Math.Sin(euler.x / 2.0f);
			float cY = (float)Math.Cos(euler.y / 2.0f);
			float sY = (float)Math.Sin(euler.y / 2.0f);
			float cZ = (float)Math.Cos(euler.z / 2.0f);
			float sZ = (float)Math.Sin(euler.z / 2.0f);
			Quaternion qX = new Quaternion(sX, 0.0F, 0.0F, cX);
			Quaternion qY = new Quaternion(0.0F, sY, 0.0F, cY);
			Quaternion qZ = new Quaternion(0.0F, 0.0F, sZ, cZ);
			return (qY * qX) * qZ;
		}

		static Vector3 ToEulerRad(Quaternion q)
		{
			float x = q.x * 2.0F;
			float y = q.y * 2.0F;
			float z = q.z * 2.0F;
			float xx = q.x * x;
			float yy = q.y * y;
			float zz = q.z * z;
			float xy = q.x * y;
			float xz = q.x * z;
			float yz = q.y * z;
			float wx = q.w * x;
			float wy = q.w * y;
			float wz = q.w * z;

			float m00 = 1.0f - (yy + zz);
			float m10 = xy + wz;
			float m01 = xy - wz;
			float m11 = 1.0f - (xx + zz);
			float m02 = xz + wy;
			float m12 = yz - wx;
			float m22 = 1.0f - (xx + yy);

			Vector3 v;
			if (m12 < 0.999999F)
			{
				if (m12 > -0.999999F)
				{
					v.x = (float)Math.Asin(-m12);
					v.y = (float)Math.Atan2(m02, m22);
					v.z = (float)Math.Atan2(m10, m11);
				}
				else
				{
					v.x = Mathf.PI * 0.5F;
					v.y = (float)Math.Atan2(m01, m00);
					v.z = 0.0F;
				}
			}
			else
			{
				v.x = -Mathf.PI * 0.5F;
				v.y = (float)Math.Atan2(-m01, m00);
				v.z = 0.0F;
			}
			return v;
		}

		static float MakePositive(float angle)
		{
			float negativeFlip = -0.0001f * Mathf.Rad2Deg;
			float positiveFlip = 360.0f + negativeFlip;
			if (angle < negativeFlip)
			{
				angle += 360.0f;
			}
			else if (angle > positiveFlip)
			{
				angle -= 360.0f;
			}
			return angle;
		}

		static Vector3 MakePositive(Vector3 euler)
		{
			return new Vector3(MakePositive(euler.x), MakePositive(euler.y), MakePositive(euler.z));
		}

		static float[,] FromToMatrix(Vector3 from, Vector3 to)
		{
			float[,] m = new float[3, 3];
			Vector3 v = Vector3.Cross(from, to);
			float e = Vector3.Dot(from, to);
			float f = e < 0 ? -e : e;
			if (f > 1.0f - 0.000001f)
			{
				Vector3 ax = new Vector3(Math.Abs(from.x), Math.Abs(from.y), Math.Abs(from.z));
				Vector3 axis;
				if (ax.x < ax.y)
				{
					axis = ax.x < ax.z ? new Vector3(1, 0, 0) : new Vector3(0, 0, 1);
				}
				else
				{
					axis = ax.y < ax.z ? new Vector3(0, 1, 0) : new Vector3(0, 0, 1);
				}
				Vector3 u = axis - from;
				Vector3 w = axis - to;
				float c1 = 2.0f / Vector3.Dot(u, u);
				float c2 = 2.0f / Vector3.Dot(w, w);
				float c3 = c1 * c2 * Vector3.Dot(u, w);
				for (int i = 0; i < 3; i++)
				{
					for (int j = 0; j < 3; j++)
					{
						m[i, j] = -c1 * u[i] * u[j] - c2 * w[i] * w[j] + c3 * w[i] * u[j];
					}
					m[i, i] += 1.0f;
				}
			}
			else
			{
				float h = 1.0f / (1.0f + e);
				float hvx = h * v.x;
				float hvz = h * v.z;
				float hvxy = hvx * v.y;
				float hvxz = hvx * v.z;
				float hvyz = hvz * v.y;
				m[0, 0] = e + hvx * v.x;
				m[0, 1] = hvxy - v.z;
				m[0, 2] = hvxz + v.y;
				m[1, 0] = hvxy + v.z;
				m[1, 1] = e + h * v.y * v.y;
				m[1, 2] = hvyz - v.x;
				m[2, 0] = hvxz - v.y;
				m[2, 1] = hvyz + v.x;
				m[2, 2] = e + hvz * v.z;
			}
			return m;
		}

		static Quaternion MatrixToQuaternion(float[,] m)
		{
			float[] q = new float[4];
			float trace = m[0, 0] + m[1, 1] + m[2, 2];
			if (trace > 0.0f)
			{
				float root = (float)Math.Sqrt(trace + 1.0f);
				q[3] = 0.5f * root;
				root = 0.5f / root;
				q[0] = (m[2, 1] - m[1, 2]) * root;
				q[1] = (m[0, 2] - m[2, 0]) * root;
				q[2] = (m[1, 0] - m[0, 1]) * root;
			}
			else
			{
				int i = 0;
				if (m[1, 1] > m[0, 0])
				{
					i = 1;
				}
				if (m[2, 2] > m[i, i])
				{
					i = 2;
				}
				int j = (i + 1) % 3;
				int k = (j + 1) % 3;
				float root = (float)Math.Sqrt(m[i, i] - m[j, j] - m[k, k] + 1.0f);
				q[i] = 0.5f * root;
				root = 0.5f / root;
				q[3] = (m[k, j] - m[j, k]) * root;
				q[j] = (m[j, i] + m[i, j]) * root;
				q[k] = (m[k, i] + m[i, k]) * root;
			}
			return Normalize(new Quaternion(q[0], q[1], q[2], q[3]));
		}

		public override bool Equals(object other)
		{
			if (!(other is Quaternion))
			{
				return false;
			}
			return Equals((Quaternion)other);
		}

		public bool Equals(Quaternion other)
		{
			return x.Equals(other.x) && y.Equals(other.y) && z.Equals(other.z) && w.Equals(other.w);
		}

		public override int GetHashCode()
		{
			return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1);
		}

		public override string ToString()
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1}, {3:F1})", x, y, z, w);
		}
	}
}
