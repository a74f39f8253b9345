/*
 * Stage modes are numbered 1 to 3, so a zero default matches none.
 */
using UnityEngine;

public enum STAGE_MODE 
{
	CountDown = 1,
	Defence = 2,
	Search = 3
}
