/// <summary>
/// Level data names these by string ("none", "collect_map_items", ...).
/// </summary>
public enum TARGET_TYPE
{
	NONE = 0,
	COLLECT_GEMS = 1,
	COLLECT_MAP_ITEMS = 2,
	BRING_DOWN_ITEM = 3,
	SCORE_TARGET = 4,
	TIME = 5,
}
