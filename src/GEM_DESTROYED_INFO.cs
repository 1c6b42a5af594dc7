/*
 * Holds one destroyed-object record: f_Initiation resets it to an undestroyed yellow GEM entry,
 * and f_SetDestroyed marks it destroyed.
 */
using UnityEngine;

public struct GEM_DESTROYED_INFO
{
	public GEM_TYPE m_GemType;
	public bool m_IsDestroyed;
	public bool m_IsCollectType;		//object collect: grub, stone, trap, root, intensive blocker

	public DESTROYED_TYPE m_DestroyedType;

	public void f_Initiation() 
	{
		m_DestroyedType = DESTROYED_TYPE.GEM;
		m_GemType = GEM_TYPE.YELLOW;
		m_IsDestroyed = false;
		m_IsCollectType = false;
	}

	/// <summary>
	/// Leaves m_DestroyedType and m_IsCollectType unchanged.
	/// </summary>
	public void f_SetDestroyed(GEM_TYPE gemType) 
	{
		m_GemType = gemType;
		m_IsDestroyed = true;
	}
}
