using UnityEngine;

/// <summary>
/// Where a sprite lies in its atlas: atlas name, sprite name, rectangle, pivot and alignment (an
/// int of SpriteAlignment).
/// </summary>
public struct SPRITE_INFORMATION
{
	public string m_AtlasName;
	public string m_Name;
	public Rect m_Rect;
	public Vector2 m_Pivot;
	public int m_Alignment;
}
