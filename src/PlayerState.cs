/*
 * Lists player states, including the transitional appearing and hiding states.
 */
using UnityEngine;

public enum PlayerState
{
	passive,
	active,
	isAppearing,
	isHiding,
	hidden
}
