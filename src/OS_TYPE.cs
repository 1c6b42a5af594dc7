/// <summary>
/// Spelled as the cross-promote list's store names.
/// </summary>
public enum OS_TYPE
{
	android = 0,
	ios = 1,
	wp = 2,
}
