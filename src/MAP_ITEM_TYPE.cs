/// <summary>
/// Bit flags: cMapItemInfo keeps the types on a board cell as one int (m_Flags) and tests it
/// against literal masks, which are these bits:
///   1    = SPACE                                             the cell is a hole
///   3401 = SPACE | SAND | STONE | DESERT_ANT | ICE_1 | ICE_2  matching is blocked
///   3529 = 3401 | ROOT                                       destroying or moving the gem is blocked
///   3528 = SAND | STONE | ROOT | DESERT_ANT | ICE_1 | ICE_2   a bad map item
///   3400 = SAND | STONE | DESERT_ANT | ICE_1 | ICE_2          broken by a match beside it
///   192  = STONE | ROOT                                       nothing drops through the cell
/// The glass, the trunks and MIST are in none of them. NONE (0) is an empty editor cell. BUSH, CACTUS
/// and the editor palette's glass-under-X names never enter m_Flags: the first two have bits of their
/// own, the others are their two layers' bits together.
/// </summary>
public enum MAP_ITEM_TYPE
{
	NONE = 0,
	SPACE = 1,
	GLASS_1_LAYER = 2,
	GLASS_2_LAYER = 4,
	SAND = 8,
	TRUNK_RIGHT = 16,
	TRUNK_BOTTOM = 32,
	STONE = 64,
	ROOT = 128,
	DESERT_ANT = 256,
	MIST = 512,
	ICE_1_LAYER = 1024,
	ICE_2_LAYER = 2048,
	BUSH = 4096,
	CACTUS = 8192,
	GLASS_1_LAYER_UNDER_SAND = GLASS_1_LAYER | SAND,
	GLASS_2_LAYER_UNDER_SAND = GLASS_2_LAYER | SAND,
	GLASS_1_LAYER_UNDER_ICE_1_LAYER = GLASS_1_LAYER | ICE_1_LAYER,
	GLASS_2_LAYER_UNDER_ICE_1_LAYER = GLASS_2_LAYER | ICE_1_LAYER,
	GLASS_1_LAYER_UNDER_ICE_2_LAYER = GLASS_1_LAYER | ICE_2_LAYER,
	GLASS_2_LAYER_UNDER_ICE_2_LAYER = GLASS_2_LAYER | ICE_2_LAYER,
	GLASS_1_LAYER_UNDER_ROOT = GLASS_1_LAYER | ROOT,
	GLASS_2_LAYER_UNDER_ROOT = GLASS_2_LAYER | ROOT,
	GLASS_1_LAYER_UNDER_STONE = GLASS_1_LAYER | STONE,
	GLASS_2_LAYER_UNDER_STONE = GLASS_2_LAYER | STONE,
	GLASS_1_LAYER_UNDER_DESERT_ANT = GLASS_1_LAYER | DESERT_ANT,
	GLASS_2_LAYER_UNDER_DESERT_ANT = GLASS_2_LAYER | DESERT_ANT,
	GLASS_1_LAYER_UNDER_BUSH = GLASS_1_LAYER | BUSH,
	GLASS_2_LAYER_UNDER_BUSH = GLASS_2_LAYER | BUSH,
	GLASS_1_LAYER_UNDER_CACTUS = GLASS_1_LAYER | CACTUS,
	GLASS_2_LAYER_UNDER_CACTUS = GLASS_2_LAYER | CACTUS,
}
