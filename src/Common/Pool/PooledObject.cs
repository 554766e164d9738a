/*
 * Tag component recording which ObjectPool spawned an instance, checked on return.
 */
using UnityEngine;

namespace Common.Pool
{
    public class PooledObject : MonoBehaviour
    {
        public ObjectPool pool;
    }
}
