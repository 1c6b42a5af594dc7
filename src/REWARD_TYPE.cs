/// <summary>
/// The kind of a REWARD_DATA, whose m_Total gives the amount.
/// </summary>
public enum REWARD_TYPE
{
	GOLD = 0,
	ENERGY = 1,
	RUNE = 2,
	BOOK = 3,
}
