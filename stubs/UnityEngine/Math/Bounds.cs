// Stand-in for UnityEngine.Bounds: real math, as the scripts compute with it.
using System;

namespace UnityEngine
{
	public struct Bounds
	{
		Vector3 m_Center;
		Vector3 m_Extents;

		public Bounds(Vector3 center, Vector3 size) { m_Center = center; m_Extents = size * 0.5f; }

		public Vector3 center { get { return m_Center; } set { m_Center = value; } }
		public Vector3 size { get { return m_Extents * 2f; } set { m_Extents = value * 0.5f; } }
		public Vector3 extents { get { return m_Extents; } set { m_Extents = value; } }
		public Vector3 min { get { return m_Center - m_Extents; } }
		public Vector3 max { get { return m_Center + m_Extents; } }

		public void SetMinMax(Vector3 min, Vector3 max)
		{
			m_Extents = (max - min) * 0.5f;
			m_Center = min + m_Extents;
		}

		// Faces inclusive.
		public bool Contains(Vector3 point)
		{
			Vector3 lo = min, hi = max;
			return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
		}

		public void Encapsulate(Vector3 point) { SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point)); }

		public void Encapsulate(Bounds bounds)
		{
			Encapsulate(bounds.min);
			Encapsulate(bounds.max);
		}

		// Touching boxes intersect.
		// distance: along the ray (in units of its unit direction) to where it enters the box,
		// 0 if the origin is inside; 0 and false if the ray misses.
		public bool IntersectRay(Ray ray, out float distance)
		{
			Vector3 o = ray.origin, d = ray.direction, lo = min, hi = max;
			double tMin = double.NegativeInfinity, tMax = double.PositiveInfinity;
			for (int i = 0; i < 3; i++)
			{
				double oi = i == 0 ? o.x : i == 1 ? o.y : o.z;
				double di = i == 0 ? d.x : i == 1 ? d.y : d.z;
				double l = i == 0 ? lo.x : i == 1 ? lo.y : lo.z;
				double h = i == 0 ? hi.x : i == 1 ? hi.y : hi.z;
				if (Math.Abs(di) < 1e-12)
				{
					if (oi < l || oi > h) { distance = 0f; return false; }
					continue;
				}
				double t1 = (l - oi) / di, t2 = (h - oi) / di;
				if (t1 > t2) { double s = t1; t1 = t2; t2 = s; }
				if (t1 > tMin) tMin = t1;
				if (t2 < tMax) tMax = t2;
			}
			if (tMax < tMin || tMax < 0) { distance = 0f; return false; }
			distance = (float)Math.Max(tMin, 0.0);
			return true;
		}

		public static bool operator ==(Bounds a, Bounds b) { return a.m_Center == b.m_Center && a.m_Extents == b.m_Extents; }
		public static bool operator !=(Bounds a, Bounds b) { return !(a == b); }
		public override bool Equals(object other) { return other is Bounds && m_Center.Equals(((Bounds)other).m_Center) && m_Extents.Equals(((Bounds)other).m_Extents); }
		public override int GetHashCode() { return m_Center.GetHashCode() ^ (m_Extents.GetHashCode() << 2); }

		public override string ToString() { return "Center: " + m_Center + ", Extents: " + m_Extents; }
	}
}
