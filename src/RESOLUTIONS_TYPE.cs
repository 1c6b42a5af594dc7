/// <summary>
/// Numbered as their names say.
/// </summary>
public enum RESOLUTIONS_TYPE
{
	R03_640_960 = 3,
	R17_UNKNOWN = 17,
}
