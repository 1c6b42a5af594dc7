/// <summary>
/// One goal of a level: its kind and its number (a count, a score or a time). A value type, so
/// each goal added to a level's list keeps its own kind and number.
/// </summary>
public struct TARGET_DATA
{
	public TARGET_TYPE m_Type;
	public int m_Number;
}
