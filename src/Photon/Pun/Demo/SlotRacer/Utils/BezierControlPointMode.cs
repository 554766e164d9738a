/*
 * Three Bezier control point modes; Free is value 0 and the default.
 */
using UnityEngine;

namespace Photon.Pun.Demo.SlotRacer.Utils
{
	public enum BezierControlPointMode
	{
		Free,
		Aligned,
		Mirrored
	}
}
