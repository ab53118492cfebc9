using UnityEngine;

namespace ProGrids2
{
	/// <summary>
	/// Small helpers for transform arrays, vectors and cameras.
	/// </summary>
	public static class PGExtensions
	{
		public static bool Contains(this Transform[] t_arr, Transform t)
		{
			for(int i = 0; i < t_arr.Length; i++)
			{
				if(t_arr[i] == t)
					return true;
			}
			return false;
		}

		public static float Sum(this Vector3 v)
		{
			return v[0] + v[1] + v[2];
		}

		public static bool InFrustum(this Camera cam, Vector3 point)
		{
			Vector3 v = cam.WorldToViewportPoint(point);
			// Viewport x and y must lie within 0 to 1, and z at or above 0 keeps points behind the
			// camera out; near and far planes are not checked.
			return v.x >= 0f && v.x <= 1f && v.y >= 0f && v.y <= 1f && v.z >= 0f;
		}
	}
}
