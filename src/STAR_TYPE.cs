/// <summary>
/// STAR_0..STAR_3 are 0..3: the star list is saved as these ints and read back by value, and a
/// better result is a greater value. STAR_LOCK lies below STAR_0 (a locked level).
/// </summary>
public enum STAR_TYPE
{
	STAR_LOCK = -1,
	STAR_0 = 0,
	STAR_1 = 1,
	STAR_2 = 2,
	STAR_3 = 3,
}
