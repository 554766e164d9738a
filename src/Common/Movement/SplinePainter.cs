/*
 * Builds cubic Bézier spline objects between two GameObjects. Each call instantiates splinePrefab
 * under defaultParent and resets its BezierSpline. It then converts both world positions into the
 * spline object's local space and writes four control points. PaintLinear gives a straight
 * segment, and PaintParabola lifts the middle points sideways to make an arc. The caller receives
 * the new object; SplineWalker destroys it when done.
 */
using UnityEngine;
namespace Common.Movement {
public class SplinePainter: MonoBehaviour
{
    /// <summary>
    /// Searches the scene on every call.
    /// </summary>
    public static SplinePainter GetInstance()
    {
        return FindObjectOfType<SplinePainter>();
    }
    public GameObject defaultParent;
    public GameObject splinePrefab;
    public GameObject PaintLinear(GameObject a, GameObject b)
    {
        GameObject splineObject = GetSpline();
        BezierSpline spline = splineObject.GetComponent<BezierSpline>();

        spline.Reset();
        Vector3 localA = splineObject.transform.InverseTransformPoint(a.transform.position);
        Vector3 localB = splineObject.transform.InverseTransformPoint(b.transform.position);
        // The inner points duplicate the endpoints, so nothing pulls the curve off the straight
        // line from a to b.
        spline.SetControlPoint(0, localA);
        spline.SetControlPoint(1, localA);
        spline.SetControlPoint(3, localB);
        spline.SetControlPoint(2, localB);
        return splineObject;
    }
    public GameObject PaintParabola(GameObject a, GameObject b, float height)
    {
        GameObject splineObject = GetSpline();
        BezierSpline spline = splineObject.GetComponent<BezierSpline>();

        spline.Reset();
        Vector3 localA = splineObject.transform.InverseTransformPoint(a.transform.position);
        Vector3 localB = splineObject.transform.InverseTransformPoint(b.transform.position);
        Vector3 middle = (localA+localB)/2;
        // Adding 90 degrees to the a-to-b direction gives the perpendicular. For a=(0,0),
        // b=(100,0), the angle is 0, so middleLocal becomes (50, 1.414*height).
        float rotationNumber = AngleBetweenVector2(new Vector2(localA.x,localA.y),new Vector2(localB.x,localB.y));
        float deltaX = Mathf.Cos((90+rotationNumber)*Mathf.Deg2Rad)*height*1.414f;
        float deltaY = Mathf.Sin((90+rotationNumber)*Mathf.Deg2Rad)*height*1.414f;

        Vector3 middleLocal = new Vector3(middle.x+deltaX, middle.y+deltaY,middle.z);

        // Each handle runs from its endpoint toward middleLocal, with the same length as the
        // sideways offset.
        float bigeerRadius = height*1.414f;
        float aAngel = AngleBetweenVector2(new Vector2(localA.x,localA.y),new Vector2(middleLocal.x,middleLocal.y));
        float ax = Mathf.Cos(aAngel*Mathf.Deg2Rad)*bigeerRadius;
        float ay = Mathf.Sin(aAngel*Mathf.Deg2Rad)*bigeerRadius;
        Vector3 localC = new Vector3(localA.x+ax, localA.y+ay,localA.z);

        float bAngel = AngleBetweenVector2(new Vector2(localB.x,localB.y),new Vector2(middleLocal.x,middleLocal.y));
        float bx = Mathf.Cos(bAngel*Mathf.Deg2Rad)*bigeerRadius;
        float by = Mathf.Sin(bAngel*Mathf.Deg2Rad)*bigeerRadius;
        Vector3 localD = new Vector3(localB.x+bx, localB.y+by,localB.z);

        spline.SetControlPoint(0, localA);
        spline.SetControlPoint(1, localC);
        spline.SetControlPoint(3, localB);
        spline.SetControlPoint(2, localD);
        return splineObject;
    }
    /// <summary>
    /// Returns the direction of base-to-target in degrees from +x, in [-180,180]. Vector2.Angle is
    /// unsigned, so the sign is negative when target lies below base.
    /// </summary>
    float AngleBetweenVector2 (Vector2 baseVec, Vector2 targetVec)
    {
        Vector2 from_to = targetVec - baseVec;
        float sign = ( targetVec.y < baseVec.y )? -1.0f : 1.0f;
        return Vector2.Angle ( Vector2.right, from_to ) * sign;
    }

    GameObject GetSpline()
    {
        GameObject splineObject = Instantiate(splinePrefab);
        // Passing false keeps the prefab's local transform relative to the new parent.
        splineObject.transform.SetParent(defaultParent.transform, false);
        return splineObject;
    }
}
}
