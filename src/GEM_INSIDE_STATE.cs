/// <summary>
/// NONE and NORMAL are one value, a gem with nothing inside: the monster skills look for NONE, the
/// desert ant and the end of a bomb combo say NORMAL.
/// </summary>
public enum GEM_INSIDE_STATE
{
	NONE = 0,
	NORMAL = NONE,
	POISON = 1,
	BUSH = 2,
	CACTUS_BOMB = 3,
	ICE_SPIRIT = 4,
	BRING_DOWN_ITEM = 5,
	BOMB_COMBO_BOMB = 6,
}
