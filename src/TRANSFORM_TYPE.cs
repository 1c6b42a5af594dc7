/// <summary>
/// Five forms numbered 0 to 4, with MATCH3 as the unset value.
/// </summary>
public enum TRANSFORM_TYPE
{
	MATCH3 = 0,
	HORIZON = 1,
	VERTICAL = 2,
	BOMB = 3,
	STAR = 4,
}
