/// <summary>
/// Vertical anchor side; TOP, value 0, is what an unset field holds.
/// </summary>
public enum ANCHOR_Y_SIDE
{
	TOP = 0,
	BOTTOM = 1,
}
