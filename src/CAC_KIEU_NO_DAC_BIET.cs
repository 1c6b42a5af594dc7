/// <summary>
/// The special explosions of a star combo, numbered as their names say.
/// </summary>
public enum CAC_KIEU_NO_DAC_BIET
{
	COMBO4_STAR_BASIC = 4,
	COMBO5_STAR_VA_NO_NGANG_HOAC_NO_DOC = 5,
	COMBO6_STAR_VA_BOMB = 6,
	COMBO7_STAR_STAR = 7,
}
