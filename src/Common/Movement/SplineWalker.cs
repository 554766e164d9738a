/*
 * Drives this object along a BezierSpline, with progress going from 0 to 1 over duration seconds.
 * In Once mode it stops at the end, in Loop mode it wraps, and in any other mode it bounces back
 * and forth. Move, MoveLinear and MoveParabola hand it a spline, usually one just built by
 * SplinePainter. The walker then owns that spline and destroys its GameObject when it is replaced,
 * reset, finished in Once mode, or when the walker itself is destroyed. Update does nothing while
 * stop is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Common.Movement {
public class SplineWalker : MonoBehaviour {

    private BezierSpline spline;
    /// <summary>
    /// Starts stopped, so nothing moves until Move is called.
    /// </summary>
    private bool stop = true;

    private bool lookForward;

    private float duration;
    private SplineWalkerMode mode;
    private bool goingForward = true;
    private float progress;

    public void Move(BezierSpline pSpline, bool pLookForward, float pDurition, SplineWalkerMode pMode)
    {
      Stop();
      progress = 0f;
      // Passing the same spline again restarts it instead of destroying it.
      if(spline != pSpline)
      {
        ClearSpline();
        spline = pSpline;
      }
      lookForward = pLookForward;
      duration = pDurition;
      mode = pMode;
      Continue();
    }

    public bool IsStop()
    {
      return stop;
    }
    public void Continue()
    {
      stop = false;
    }
    public void Stop()
    {
      stop = true;
    }

    public void Reset()
    {
      stop = true;
      ClearSpline();
      spline = null;
      duration = 0;
      progress = 0f;
      lookForward = false;
      goingForward = true;
      mode = SplineWalkerMode.Once;
    }

    void OnDestroy()
    {
      ClearSpline();
    }

    void Update()
    {
      if (stop)
      {
        return;
      }
      if (spline == null)
      {
        stop = true;
        return;
      }
      // A zero duration leaves the walker running but motionless, and avoids dividing by zero.
      if(duration == 0)
      {
        return;
      }
      if (goingForward)
      {
        progress += Time.deltaTime / duration;
        if (progress > 1f)
        {
          if (mode == SplineWalkerMode.Once)
          {
            progress = 1f;
          }
          else if (mode == SplineWalkerMode.Loop)
          {
            // Wraps around. For example, 1.1 becomes 0.1.
            progress -= 1f;
          }
          else
          {
            // Reflects off the end. For example, 1.1 becomes 0.9 and the walker then moves
            // backward.
            progress = 2f - progress;
            goingForward = false;
          }
        }
      }
      else
      {
        progress -= Time.deltaTime / duration;
        if (progress < 0f)
        {
          // Reflects off the start. For example, -0.05 becomes 0.05.
          progress = -progress;
          goingForward = true;
        }
      }
      Vector3 position = spline.GetPoint(progress);
      transform.position = position;
      if (lookForward)
      {
        // Aims at a point one direction vector ahead, so the object faces along the curve.
        Look(position+spline.GetDirection(progress));
      }
      // Once mode finishes on the frame that reaches 1, after placing the object exactly on the
      // end point.
      if(progress >=1&& mode == SplineWalkerMode.Once)
      {
        Stop();
        ClearSpline();
      }
    }
    void ClearSpline()
    {
      if(spline != null && spline.gameObject != null)
      {
        Destroy(spline.gameObject);
        spline = null;
      }
    }
    void Look(Vector3 target)
    {
      // Points the object's local +x axis at the target.
      transform.right = target - transform.position;
    }
    public void MoveParabola(GameObject start, GameObject end, bool pLookForward, float pDurition, SplineWalkerMode pMode, float delay)
    {
      StartCoroutine(MoveParabolaWithDelay(start, end, pLookForward, pDurition, pMode, delay));
    }


    IEnumerator MoveParabolaWithDelay(GameObject start, GameObject end, bool pLookForward, float pDurition, SplineWalkerMode pMode, float delay)
    {
      if(ChessBattleScene.MainController.GetInstance()!=null)
      {
          yield return ChessBattleScene.MainController.GetInstance().Wait(delay);
      }
      else
      {
        yield return new WaitForSeconds(delay);
      }
      MoveParabola( start,  end,  pLookForward,  pDurition,   pMode);
    }
    public void MoveParabola(GameObject start, GameObject end, bool pLookForward, float pDurition, SplineWalkerMode pMode)
    {
      // Measured in the start's own space, where the start is the origin.
      Vector3 startLocalPosition = Vector3.zero;
      Vector3 endLocalPosition = start.transform.InverseTransformPoint(end.transform.position);
      float dis = Vector3.Distance(startLocalPosition, endLocalPosition);
      // PaintParabola multiplies height by 1.414 again, so the sideways bulge is about the
      // distance itself. With dis 100, height is 70.7 and the bulge is 100. With dis 300, height
      // is capped at 150, so the bulge is about 212.
      float height = dis/1.414f;
      if(height>150)
      {
        height=150;
      }
      GameObject splineObject = SplinePainter.GetInstance().PaintParabola(start, end, height);
      BezierSpline aBezier = splineObject.GetComponent<BezierSpline> ();
      this.Move(aBezier, pLookForward, pDurition, pMode);
    }
    public void MoveLinear(GameObject start, GameObject end, bool pLookForward, float pDurition, SplineWalkerMode pMode)
    {
      GameObject splineObject = SplinePainter.GetInstance().PaintLinear(start, end);
      BezierSpline aBezier = splineObject.GetComponent<BezierSpline> ();
      this.Move(aBezier, pLookForward, pDurition, pMode);
    }
    public void SetPositionByObject(GameObject target)
    {
      // Stops and destroys any current spline before snapping to the target.
      this.Reset();
      gameObject.transform.position = target.transform.position;
    }

 }
}
