using UnityEngine;

namespace Common.Movement
{
    /// <summary>
    /// A cubic Bezier curve over four control points kept in the object's local space; points and
    /// directions are given in world space.
    /// </summary>
    public class BezierSpline : MonoBehaviour
    {
        public Vector3[] points;

        public void Reset()
        {
            points = new Vector3[4];
        }

        public void SetControlPoint(int index, Vector3 point)
        {
            points[index] = point;
        }

        public Vector3 GetPoint(float t)
        {
            return transform.TransformPoint(Bezier.GetPoint(points[0], points[1], points[2], points[3], t));
        }

        public Vector3 GetDirection(float t)
        {
            Vector3 velocity = transform.TransformPoint(Bezier.GetFirstDerivative(points[0], points[1], points[2], points[3], t)) - transform.position;
            return velocity.normalized;
        }
    }
}
