/*
 * Empty MonoBehaviour that only hosts the PvP info countdown coroutines.
 */
using UnityEngine;

namespace ChessBattleScene
{
    namespace PvPInfoMenu
    {
        public class Timer : MonoBehaviour
        {

        }
    }
}
