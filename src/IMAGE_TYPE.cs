/// <summary>
/// Its only member, LandScape, is 0, so an unset value reads as LandScape.
/// </summary>
public enum IMAGE_TYPE
{
	LandScape = 0,
}
