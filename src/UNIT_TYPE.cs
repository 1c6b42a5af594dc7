/// <summary>
/// Classifies units as static or dynamic sprites, prefabs or particles, with explicit values zero
/// to three.
/// </summary>
public enum UNIT_TYPE
{
	STATIC_SPRITE = 0,
	DYNAMIC_SPRITE = 1,
	PREFAB = 2,
	PARTICLE = 3,
}
