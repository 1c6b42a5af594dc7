/// <summary>
/// Its single member NONE is 0, the value every unset field holds.
/// </summary>
public enum SERVER_LOGIN_STATE
{
	NONE = 0,
}
