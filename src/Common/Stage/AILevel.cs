/*
 * Three serializable AI levels, from Practice at 0 to Hard at 2.
 */
using System;
using UnityEngine;

namespace Common.Stage
{
    [Serializable]
    public enum AILevel 
    {
        Practice,
        Normal,
        Hard,
    }
}
