/*
 * Two serializable sides, Blue and Red; Blue is value 0 and the default.
 */
using UnityEngine;

namespace Common.Datacache
{
    [System.Serializable]
    public enum Team
    {
        Blue,
        Red
    }
}
