/// <summary>
/// The value is a sorting order on the "GUI" layer: above the board tiles (22) and the glass (23),
/// below the covering map items (28) and the other effects (30).
/// </summary>
public enum BOARD_GEM_LAYOUT
{
	GEM_EFFECT = 26,
}
