/// <summary>
/// The value is the battle's coin stake: it is compared with and taken from the player's coins,
/// shown, and sent in battle messages as a number.
/// </summary>
public enum BATTLE_GOLD_TYPE
{
	FRIEND_AND_MM1 = 100,
	MM2 = 500,
	MM3 = 1000,
}
