/*
 * Plays a one-off randomized flight and then destroys the object. Start picks a random local start
 * position, scale and z rotation, then fills two parallel lists: one of waypoints and one of leg
 * durations. Update walks those lists with moveIndex, lerping from startPosition to the current
 * waypoint. Scale and rotation each lerp once over the whole moveTime, independent of the legs.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Common.Movement {
public class Fly:MonoBehaviour {
        public GameObject target;
        private float moveTime;
        private float  pt;
        private Vector3 startPosition;
        private Vector3 firstTargetPosition;
        private int moveIndex;

        private List<float> moveTimeList;
        private List<Vector3> targetPositionList;

        private float  st;
        private Vector3 startScale;
        private Vector3 targetScale;
        private float rt;
        private Vector3 startRotation;
        private Vector3 targetRotation;
        void Start () {
          moveTime = 0.77f;
          targetPositionList = new List<Vector3>();
          moveTimeList = new List<float>();
          startPosition = new Vector3(Random.Range(-500f,-200f), Random.Range(-500f,-200f),1);
          gameObject.transform.localPosition = startPosition;

          float firstTargetPositionx = startPosition.x + Random.Range(-50f,50f);
          float firstTargetPositiony = startPosition.y - Random.Range(50f,100f);
          firstTargetPosition = new Vector3(firstTargetPositionx, firstTargetPositiony,1);
          // The target's world position is passed through this object's InverseTransformVector and
          // then used directly as the final local position, with z forced to 1.
          Vector3 targetLocalPosition = gameObject.transform.InverseTransformVector(target.transform.position);
          targetLocalPosition.z = 1;
          targetPositionList.Add(firstTargetPosition);
          // The two leg times add up to moveTime: 0.77/2.5 = 0.308 s for the short hop, then 0.77
          // - 0.308 = 0.462 s to the target.
          moveTimeList.Add(moveTime/2.5f);
          targetPositionList.Add(targetLocalPosition);
          moveTimeList.Add(moveTime-moveTime/2.5f);

          float startScaleFactor = Random.Range(0.5f,1.5f);
          startScale = new Vector3(startScaleFactor, startScaleFactor,1);
          float targetScaleFactor = Random.Range(0.7f,0.8f);
          targetScale = new Vector3(targetScaleFactor, targetScaleFactor,1);
          gameObject.transform.localScale = startScale;

          startRotation = new Vector3(0, 0, Random.Range(0f,360f));
          // The end angle can be up to two full turns either way from the start angle.
          targetRotation = new Vector3(0, 0, startRotation.z + Random.Range(-720f,720f));
          gameObject.transform.eulerAngles = startRotation;
        }

        void Update () {
          // This is reached on the frame after the last leg finishes.
          if(moveIndex>=targetPositionList.Count)
          {
            Destroy(gameObject);
          }
          else
          {
            // st and rt advance at the same rate. Vector3.Lerp clamps t to [0,1], so scale and
            // rotation hold their end values once moveTime has passed.
            st += Time.deltaTime/moveTime;
            transform.localScale = Vector3.Lerp(startScale, targetScale, st);

            rt += Time.deltaTime/moveTime;
            transform.eulerAngles = Vector3.Lerp(startRotation, targetRotation, rt);

            pt += Time.deltaTime/moveTimeList[moveIndex];
            transform.localPosition= Vector3.Lerp(startPosition, targetPositionList[moveIndex], pt);
            // A leg counts as done once pt is within 0.01 of 1 or beyond it. The reached waypoint
            // then becomes the start of the next leg, so legs chain without a jump.
            if(1-pt<0.01f)
            {
              pt = 0f;
              startPosition = targetPositionList[moveIndex];
              moveIndex ++;
            }
          }



        }
    }
}
