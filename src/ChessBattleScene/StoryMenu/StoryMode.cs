/*
 * Two story phases, Start and End; Start is the default value.
 */
using UnityEngine;

namespace ChessBattleScene.StoryMenu
{
    public enum StoryMode
    {
        Start,
        End,
    }
}
