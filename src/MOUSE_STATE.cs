/// <summary>
/// Two pointer states; IDLE, value 0, is what an unset field holds.
/// </summary>
public enum MOUSE_STATE
{
	IDLE = 0,
	CLICKED = 1,
}
