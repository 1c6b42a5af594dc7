/// <summary>
/// The skill a level may unlock and the chance of it.
/// </summary>
public struct SKILL_REWARD_DATA
{
	public int m_SkillID;
	public float m_Percent;
	public bool m_IsUnlockSkill;
}
