/// <summary>
/// Board directions; CENTER, value 0, is what an unset field holds.
/// </summary>
public enum DIRECTION
{
	CENTER = 0,
	UP = 1,
	DOWN = 2,
	LEFT = 3,
	RIGHT = 4,
}
