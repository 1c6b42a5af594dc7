/// <summary>
/// Gem forms numbered 0 to 4, with BASIC as the unset value.
/// </summary>
public enum SPECIAL_GEM_TYPE
{
	BASIC = 0,
	HORIZON = 1,
	VERTICAL = 2,
	BOMB = 3,
	MAGIC = 4,
}
