/// <summary>
/// Horizontal anchor side; LEFT, value 0, is what an unset field holds.
/// </summary>
public enum ANCHOR_X_SIDE
{
	LEFT = 0,
	RIGHT = 1,
}
