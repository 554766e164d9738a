using System.Collections;
using UnityEngine;

namespace Common.Tool
{
    /// <summary>
    /// Object lifetime helpers for effects.
    /// </summary>
    public class ObjectTool
    {
        private static ObjectTool instance;

        public static ObjectTool GetInstance()
        {
            if (instance == null)
            {
                instance = new ObjectTool();
            }
            return instance;
        }

        /// <summary>
        /// Destroys the object after the given seconds; the wait runs on the host behaviour.
        /// </summary>
        public void DestroyAfterTime(MonoBehaviour host, GameObject obj, float seconds)
        {
            host.StartCoroutine(DestroyLater(obj, seconds));
        }

        private IEnumerator DestroyLater(GameObject obj, float seconds)
        {
            yield return new WaitForSeconds(seconds);
            Object.Destroy(obj);
        }
    }
}
