// Stand-in for the Unity engine: Rect, Bounds, Ray and Plane.
using System;

namespace UnityEngine
{
	public struct Rect
	{
		float m_XMin;
		float m_YMin;
		float m_Width;
		float m_Height;

		public Rect(float x, float y, float width, float height)
		{
			m_XMin = x;
			m_YMin = y;
			m_Width = width;
			m_Height = height;
		}

		public Rect(Vector2 position, Vector2 size)
		{
			m_XMin = position.x;
			m_YMin = position.y;
			m_Width = size.x;
			m_Height = size.y;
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

		public Vector2 center
		{
			get { return new Vector2(x + m_Width / 2f, y + m_Height / 2f); }
			set
			{
				m_XMin = value.x - m_Width / 2f;
				m_YMin = value.y - m_Height / 2f;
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
			get { return m_XMin; }
			set
			{
				float oldxmax = xMax;
				m_XMin = value;
				m_Width = oldxmax - m_XMin;
			}
		}

		public float yMin
		{
			get { return m_YMin; }
			set
			{
				float oldymax = yMax;
				m_YMin = value;
				m_Height = oldymax - m_YMin;
			}
		}

		public float xMax
		{
			get { return m_Width + m_XMin; }
			set { m_Width = value - m_XMin; }
		}

		public float yMax
		{
			get { return m_Height + m_YMin; }
			set { m_Height = value - m_YMin; }
		}

		public bool Contains(Vector2 point)
		{
			return (point.x >= xMin) && (point.x < xMax) && (point.y >= yMin) && (point.y < yMax);
		}

		public bool Contains(Vector3 point)
		{
			return (point.x >= xMin) && (point.x < xMax) && (point.y >= yMin) && (point.y < yMax);
		}

		public override string ToString()
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
		}
	}

	public struct Bounds
	{
		Vector3 m_Center;
		Vector3 m_Extents;

		public Bounds(Vector3 center, Vector3 size)
		{
			m_Center = center;
			m_Extents = size * 0.5F;
		}

		public Vector3 center
		{
			get { return m_Center; }
			set { m_Center = value; }
		}

		public Vector3 size
		{
			get { return m_Extents * 2.0F; }
			set { m_Extents = value * 0.5F; }
		}

		public Vector3 extents
		{
			get { return m_Extents; }
			set { m_Extents = value; }
		}

		public Vector3 min
		{
			get { return center - extents; }
			set { SetMinMax(value, max); }
		}

		public Vector3 max
		{
			get { return center + extents; }
			set { SetMinMax(min, value); }
		}

		void SetMinMax(Vector3 min, Vector3 max)
		{
			m_Extents = (max - min) * 0.5F;
			m_Center = min + m_Extents;
		}

		public bool Contains(Vector3 point)
		{
			if (point.x < m_Center.x - m_Extents.x) return false;
			if (point.x > m_Center.x + m_Extents.x) return false;
			if (point.y < m_Center.y - m_Extents.y) return false;
			if (point.y > m_Center.y + m_Extents.y) return false;
			if (point.z < m_Center.z - m_Extents.z) return false;
			if (point.z > m_Center.z + m_Extents.z) return false;
			return true;
		}

		public bool Intersects(Bounds bounds)
		{
			return (min.x <= bounds.max.x) && (max.x >= bounds.min.x) &&
				(min.y <= bounds.max.y) && (max.y >= bounds.min.y) &&
				(min.z <= bounds.max.z) && (max.z >= bounds.min.z);
		}

		public void Encapsulate(Vector3 point)
		{
			Vector3 lo = min;
			Vector3 hi = max;
			SetMinMax(
				new Vector3(Mathf.Min(lo.x, point.x), Mathf.Min(lo.y, point.y), Mathf.Min(lo.z, point.z)),
				new Vector3(Mathf.Max(hi.x, point.x), Mathf.Max(hi.y, point.y), Mathf.Max(hi.z, point.z)));
		}

		public void Encapsulate(Bounds bounds)
		{
			Encapsulate(bounds.center - bounds.extents);
			Encapsulate(bounds.center + bounds.extents);
		}

		public Vector3 ClosestPoint(Vector3 point)
		{
			float sqrDistance;
			return CalculateClosestPoint(point, out sqrDistance);
		}

		public float SqrDistance(Vector3 point)
		{
			float sqrDistance;
			CalculateClosestPoint(point, out sqrDistance);
			return sqrDistance;
		}

		Vector3 CalculateClosestPoint(Vector3 point, out float sqrDistance)
		{
			Vector3 closest = point - m_Center;
			sqrDistance = 0.0f;
			for (int i = 0; i < 3; i++)
			{
				float extent = m_Extents[i];
				if (closest[i] < -extent)
				{
					float delta = closest[i] + extent;
					sqrDistance += delta * delta;
					closest[i] = -extent;
				}
				else if (closest[i] > extent)
				{
					float delta = closest[i] - extent;
					sqrDistance += delta * delta;
					closest[i] = extent;
				}
			}
			if (sqrDistance == 0.0F)
			{
				return point;
			}
			return closest + m_Center;
		}

		public bool IntersectRay(Ray ray)
		{
			float distance;
			return IntersectRay(ray, out distance);
		}

		public bool IntersectRay(Ray ray, out float distance)
		{
			float tmin = float.NegativeInfinity;
			float tmax = float.PositiveInfinity;
			Vector3 p = m_Center - ray.origin;
			Vector3 direction = ray.direction;
			distance = 0.0F;
			for (int i = 0; i < 3; i++)
			{
				float f = 1.0F / direction[i];
				float t0 = (p[i] + m_Extents[i]) * f;
				float t1 = (p[i] - m_Extents[i]) * f;
				if (t0 < t1)
				{
					if (t0 > tmin) tmin = t0;
					if (t1 < tmax) tmax = t1;
				}
				else
				{
					if (t1 > tmin) tmin = t1;
					if (t0 < tmax) tmax = t0;
				}
				if (tmin > tmax) return false;
				if (tmax < 0.0F) return false;
			}
			distance = tmin > 0.0F ? tmin : 0.0F;
			return true;
		}

		public override string ToString()
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "Center: {0}, Extents: {1}", m_Center, m_Extents);
		}
	}

	public struct Ray
	{
		Vector3 m_Origin;
		Vector3 m_Direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			m_Origin = origin;
			m_Direction = direction.normalized;
		}

		public Vector3 origin
		{
			get { return m_Origin; }
			set { m_Origin = value; }
		}

		public Vector3 direction
		{
			get { return m_Direction; }
			set { m_Direction = value.normalized; }
		}

		public Vector3 GetPoint(float distance)
		{
			return m_Origin + m_Direction * distance;
		}

		public override string ToString()
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "Origin: {0}, Dir: {1}", m_Origin, m_Direction);
		}
	}

	public struct Plane
	{
		Vector3 m_Normal;
		float m_Distance;

		public Plane(Vector3 inNormal, Vector3 inPoint)
		{
			m_Normal = Vector3.Normalize(inNormal);
			m_Distance = -Vector3.Dot(m_Normal, inPoint);
		}

		public Vector3 normal
		{
			get { return m_Normal; }
			set { m_Normal = value; }
		}

		public float distance
		{
			get { return m_Distance; }
			set { m_Distance = value; }
		}

		public bool Raycast(Ray ray, out float enter)
		{
			float vdot = Vector3.Dot(ray.direction, m_Normal);
			float ndot = -Vector3.Dot(ray.origin, m_Normal) - m_Distance;
			if (Mathf.Approximately(vdot, 0.0f))
			{
				enter = 0.0F;
				return false;
			}
			enter = ndot / vdot;
			return enter > 0.0F;
		}

		public override string ToString()
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "(normal:({0:F1}, {1:F1}, {2:F1}), distance:{3:F1})", m_Normal.x, m_Normal.y, m_Normal.z, m_Distance);
		}
	}
}
