// Stand-in for Photon PUN: MonoBehaviourPun, the base of networked components.
using UnityEngine;

namespace Photon.Pun
{
    public class MonoBehaviourPun : MonoBehaviour
    {
    }
}
