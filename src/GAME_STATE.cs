/// <summary>
/// NONE is 0: cMain's state has no initialiser and reads NONE while loading.
/// </summary>
public enum GAME_STATE
{
	NONE = 0,
	SPLASHSCREEN = 1,
	WORLDMAP = 2,
	GAMEPLAY = 3,
}
