/*
 * Serializable record of an index, an action id, integer move coordinates and a finished flag.
 */
using UnityEngine;
namespace Common.Network {
[System.Serializable]
public class LastLocalOperation
{
    public int elfIndex;
    public int actionId;
    public int moveX;
    public int moveY;
    public bool isFinished;
}
}
