/// <summary>
/// One value of an ARGUMENTS list; only the field its f_Add overload sets is meaningful.
/// </summary>
public struct ARGUMENTS_VALUE
{
	public string m_String;
	public int m_Int;
	public float m_Float;
	public bool m_Bool;
	public Vector2i m_Position;
}
