using System;

/// <summary>
/// What a hit did, as the dungeon room messages send it: a set of flags in one short.
/// </summary>
[Flags]
public enum eDamageCondition : short
{
	NONE = 0,
	ATTACK = 1 << 0,
	COUNTATTACK = 1 << 1,
	Critical = 1 << 2,
	Blow = 1 << 3,
	Stun = 1 << 4,
	Frozen = 1 << 5,
	Burn = 1 << 6,
	Slow = 1 << 7,
	/// <summary>The hit killed the target.</summary>
	Dead = 1 << 8,
	/// <summary>The target was already dead.</summary>
	Deaded = 1 << 9,
	Invincibe = 1 << 10,
}
