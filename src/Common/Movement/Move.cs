/*
 * Moves the transform in a straight line, in world space, from where it stood to a target over
 * moveTime seconds. Setting stop pauses the move and clearing it resumes it. SetTargetPosition
 * restarts the interpolation from the current position. MoveTo is a coroutine that waits, then
 * sets the duration and target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Common.Movement {
public class Move:MonoBehaviour {
  private Vector3 startPosition;
  private Vector3 targetPosition;
  private float moveTime = 0.65f;
  private float t;
  private bool stop;
  private void Update()
  {
    if(stop)
    {
      return;
    }
    // Lerp clamps, so once t passes 1 the object stays at the target.
    t += Time.deltaTime / moveTime;
    this.transform.position = Vector3.Lerp(startPosition, targetPosition, t);
  }
  public void SetPosition(Vector3 position)
  {
    // The incoming z is replaced by the current z, so only x and y change.
    position.z = this.transform.position.z;
    this.transform.position = position;
  }

  public void SetTargetPosition(Vector3 position)
  {
    t = 0;
    position.z = this.transform.position.z;
    startPosition = this.transform.position;
    targetPosition = position;
  }
  public IEnumerator MoveTo(Vector3 position, float time,float delay)
  {
    // Uses the scene controller's Wait when one exists, otherwise a plain WaitForSeconds.
    if(ChessBattleScene.MainController.GetInstance()!=null)
    {
      yield return ChessBattleScene.MainController.GetInstance().Wait(delay);
    }
    else
    {
      yield return new WaitForSeconds(delay);
    }
    moveTime = time;
    SetTargetPosition(position);
  }
    public void StopMove()
    {
      stop = true;
    }
    public void ContinueMove()
    {
        stop = false;    }
}
}
