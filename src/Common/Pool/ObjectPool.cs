/*
 * Recycles instances of one prefab. GetObject pops a parked instance or instantiates a new one
 * tagged with a PooledObject that points back to this pool, and ReturnObject deactivates the
 * instance and stacks it again. Both calls reparent under defaultParent, so prefab and
 * defaultParent must be assigned before the first call.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Common.Pool
{
    public class ObjectPool : MonoBehaviour
    {
        public GameObject prefab;
        public GameObject defaultParent;
        private Stack<GameObject> inactiveInstances = new Stack<GameObject>();

        public GameObject GetObject()
        {
            GameObject spawnedGameObject;

            if (inactiveInstances.Count > 0)
            {
                spawnedGameObject = inactiveInstances.Pop();
            }
            else
            {
                spawnedGameObject = GameObject.Instantiate(prefab);
                PooledObject spawnedPoolMember = spawnedGameObject.AddComponent<PooledObject>();
                spawnedPoolMember.pool = this;
            }
            // Passing false keeps the instance's local position, rotation and scale instead of
            // preserving its world placement.
            spawnedGameObject.transform.SetParent(defaultParent.transform, false);
            spawnedGameObject.SetActive(true);
            return spawnedGameObject;
        }

        public void ReturnObject(GameObject toReturn)
        {
            PooledObject pooledObject = toReturn.GetComponent<PooledObject>();
            // Untagged objects, or objects tagged by another pool, are destroyed rather than
            // stacked, so this stack only holds its own spawns.
            if (pooledObject != null && pooledObject.pool == this)
            {
                toReturn.transform.SetParent(defaultParent.transform, false);
                toReturn.SetActive(false);
                inactiveInstances.Push(toReturn);
            }
            else
            {
                Debug.LogError(toReturn.name + " was returned to a pool it wasn't spawned from! Destroying.");
                Destroy(toReturn);
            }
        }
    }
}
