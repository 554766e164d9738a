/*
 * Match operation kinds; None is 0, so an unset field reads as None.
 */
using UnityEngine;

namespace Common.Network
{
	public enum MatchOperationActionID
	{
		None,
		Move,
		Jump,
		GoBack,
		Punch
	}
}
