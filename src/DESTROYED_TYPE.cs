/// <summary>
/// What a near hit removed: GEM the gem, PLUS_SNOW only snow.
/// </summary>
public enum DESTROYED_TYPE
{
	GEM = 0,
	PLUS_SNOW = 1,
}
