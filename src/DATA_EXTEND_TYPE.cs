/// <summary>
/// Saved as an int ("extend_data"). NONE is 0, the value of a first run.
/// </summary>
public enum DATA_EXTEND_TYPE
{
	NONE = 0,
	LOCAL = 1,
	FACEBOOK = 2,
}
