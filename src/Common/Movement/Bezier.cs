/*
 * Evaluates quadratic and cubic Bézier curves and their first derivatives from Bernstein weights,
 * with t clamped to the range 0 to 1 before use, except in the quadratic derivative.
 */
namespace Common.Movement {
	using UnityEngine;

	//貝茲定律
	public static class Bezier {
		//移動量
		public static Vector3 GetPoint(Vector3 p0, Vector3 p1, Vector3 p2, float t) {
			t = Mathf.Clamp01(t);
			float oneMinusT = 1f - t;
			// At t = 0.5 the weights are 0.25, 0.5 and 0.25, and at t = 0 the result is p0.
			return oneMinusT * oneMinusT * p0 + 2f * oneMinusT * t * p1 + t * t * p2;
		}

		//導函數
		public static Vector3 GetFirstDerivative(Vector3 p0, Vector3 p1, Vector3 p2, float t) {
			// Gives the tangent vector; at t = 0 it equals 2(p1 - p0).
			return 2f * (1f - t) * (p1 - p0) + 2f * t * (p2 - p1);
		}

		public static Vector3 GetPoint(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t) {
			t = Mathf.Clamp01(t);
			float oneMinusT = 1f - t;
			// At t = 0.5 the weights are 1/8, 3/8, 3/8 and 1/8, and at t = 1 the result is p3.
			return oneMinusT * oneMinusT * oneMinusT * p0 + 3f * oneMinusT * oneMinusT * t * p1 + 3f * oneMinusT * t * t * p2 + t * t * t * p3;
		}

		public static Vector3 GetFirstDerivative(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float t) {
			t = Mathf.Clamp01(t);
			float oneMinusT = 1f - t;
			// At t = 0 this is 3(p1 - p0), and at t = 1 it is 3(p3 - p2).
			return 3f * oneMinusT * oneMinusT * (p1 - p0) + 6f * oneMinusT * t * (p2 - p1) + 3f * t * t * (p3 - p2);
		}
	}
}
