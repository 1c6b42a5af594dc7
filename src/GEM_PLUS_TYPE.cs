/// <summary>
/// cGem keeps each of these at most once, each with one overlay.
/// </summary>
public enum GEM_PLUS_TYPE
{
	ADD_5_SECOND = 0,
	SNOW = 1,
}
