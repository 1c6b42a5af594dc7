/// <summary>
/// The monster of a level: its id, its three skill ids (-1 = no skill) and the moves between two
/// skills.
/// </summary>
public struct MONSTER_SKILL_INFO
{
	public int m_MonsterID;
	public int[] m_SkillArray;
	public int m_Turn;
}
