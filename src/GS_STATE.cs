/// <summary>
/// AT_ANOTHER_GAMESTATE is 0, the state of a scene manager before its scene is entered.
/// </summary>
public enum GS_STATE
{
	AT_ANOTHER_GAMESTATE = 0,
	GAMEPLAY = 1,
}
