using UnityEngine;

/// <summary>
/// One game of the cross-promote list: name, store ("ios", "android" or "wp"), the landscape and
/// portrait image URLs, the store link, and the downloaded image once there is one.
/// </summary>
public struct CROSS_PROMOTE_INFO
{
	public string m_GameName;
	public string m_Store;
	public string m_LandScape;
	public string m_Portrait;
	public string m_Link;
	public Texture2D m_Texture2D;
}
