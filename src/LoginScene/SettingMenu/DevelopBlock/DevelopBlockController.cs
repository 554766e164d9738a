/*
 * Holds only a reference to the develop block's GameObject and has no behavior.
 */
using UnityEngine;

namespace LoginScene.SettingMenu.DevelopBlock
{
    public class DevelopBlockController : MonoBehaviour
    {
        public GameObject self;
    }
}
