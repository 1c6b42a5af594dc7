/// <summary>
/// Values 0..6 index cMapItemInfo's array of seven cached checks.
/// </summary>
public enum MAP_ITEM_CHECK_TYPE
{
	IS_SPACE = 0,
	IS_CAN_MATCH = 1,
	IS_CAN_DESTROY_GEM = 2,
	IS_CAN_DROP_THROUGHT = 3,
	IS_BAD_MAP_ITEM = 4,
	IS_CLOSE_DESTROY_ITEM = 5,
	IS_CAN_MOVE_TYPE_EXCEPT_TRUNK = 6,
}
