/// <summary>
/// cDestroyController's destroy type is never assigned, so it stays NONE (0) and the start-up
/// moves booster, skipped only in HURA_TYPE, adds its moves.
/// </summary>
public enum DESTROY_TYPE
{
	NONE = 0,
	HURA_TYPE = 1,
}
