/*
 * Three spline walking modes; Once is value 0 and the default.
 */
using UnityEngine;

namespace Common.Movement
{
	public enum SplineWalkerMode
	{
		Once,
		Loop,
		PingPong
	}
}
