/// <summary>
/// Two destroyer kinds, DIRECT as 0 and CLOSE as 1.
/// </summary>
public enum DESTROYER_TYPE
{
	DIRECT = 0,
	CLOSE = 1,
}
