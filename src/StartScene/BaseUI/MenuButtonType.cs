/*
 * Menu button kinds, with None as value 0 and the default.
 */
using UnityEngine;

namespace StartScene.BaseUI
{
    public enum MenuButtonType
    {
        None,
        Setting,
        Elf,
        Friend,
        Home,
        Shop,
    }
}
