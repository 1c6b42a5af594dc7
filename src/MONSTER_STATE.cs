/// <summary>
/// The value is the monster Animator's int parameter "switch" (cMonsterEffectController), so the
/// monster animator controllers key their states on these numbers; IDLE is 0, the entry state.
/// </summary>
public enum MONSTER_STATE
{
	IDLE = 0,
	HURT = 1,
	STUNED = 2,
	PLAY_SKILL = 3,
	USER_LOSE = 4,
	MONSTER_DEAD = 5,
	COUNT_DOWN = 6,
}
