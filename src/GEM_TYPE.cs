/// <summary>
/// The seven basic colours come first, 0..6, in the order cDataManager builds its basic gem list
/// (YELLOW, GREEN, ORANGE, RED, PURPLE, BLUE, CYAN); a level with K gem kinds uses the first K. YELLOW
/// is 0 because cells a tutorial board leaves unset keep the default value and must be a real gem.
/// Then each colour's bomb, horizontal and vertical forms, the other board pieces, and NONE (-1).
/// </summary>
public enum GEM_TYPE
{
	YELLOW = 0,
	GREEN = 1,
	ORANGE = 2,
	RED = 3,
	PURPLE = 4,
	BLUE = 5,
	CYAN = 6,
	YELLOW_BOMB = 7,
	GREEN_BOMB = 8,
	ORANGE_BOMB = 9,
	RED_BOMB = 10,
	PURPLE_BOMB = 11,
	BLUE_BOMB = 12,
	CYAN_BOMB = 13,
	YELLOW_HORIZON = 14,
	GREEN_HORIZON = 15,
	ORANGE_HORIZON = 16,
	RED_HORIZON = 17,
	PURPLE_HORIZON = 18,
	BLUE_HORIZON = 19,
	CYAN_HORIZON = 20,
	YELLOW_VERTICAL = 21,
	GREEN_VERTICAL = 22,
	ORANGE_VERTICAL = 23,
	RED_VERTICAL = 24,
	PURPLE_VERTICAL = 25,
	BLUE_VERTICAL = 26,
	CYAN_VERTICAL = 27,
	MAGIC = 28,
	BUSH = 29,
	CACTUS_BOMB = 30,
	ICE_SPIRIT = 31,
	BRING_DOWN_ITEM1 = 32,
	BRING_DOWN_ITEM2 = 33,
	NONE = -1,
}
