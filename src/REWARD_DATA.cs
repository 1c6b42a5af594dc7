/// <summary>
/// One reward of a level: what is given and how much.
/// </summary>
public struct REWARD_DATA
{
	public REWARD_TYPE m_RewardType;
	public int m_Total;
}
