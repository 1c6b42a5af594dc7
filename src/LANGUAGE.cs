/// <summary>
/// Saved as an int and used as the index into the language codes {"EN", "VN"}.
/// </summary>
public enum LANGUAGE
{
	ENGLISH = 0,
	VIETNAM = 1,
}
