/// <summary>
/// NONE is 0, the unset value; the other four are numbered 1 to 4.
/// </summary>
public enum MOVE_TIME_TYPE
{
	NONE = 0,
	MOVES = 1,
	TIME = 2,
	X2 = 3,
	FREEZE_MOVES = 4,
}
