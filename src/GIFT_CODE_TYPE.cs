/// <summary>
/// Two gift code kinds, with GOLD as 0 and RUNE as 1.
/// </summary>
public enum GIFT_CODE_TYPE
{
	GOLD = 0,
	RUNE = 1,
}
