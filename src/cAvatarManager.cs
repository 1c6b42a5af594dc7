/*
 * Caches one Sprite per Facebook ID, so the first texture given for an ID is the one that is kept;
 * callers can check for or fetch a cached avatar without a texture.
 */
using UnityEngine;
using System.Collections.Generic;

public class cAvatarManager
{
  private Dictionary<string, Sprite> m_AvatarDict = new Dictionary<string, Sprite>();
  /// <summary>
  /// A hit returns the cached sprite and ignores the new texture. A miss wraps the whole texture
  /// with a centred pivot and the global pixels-per-unit.
  /// </summary>
  public Sprite f_Public_CreateAvatar(string facebookID, Texture2D texture)
  {
    if (m_AvatarDict.ContainsKey(facebookID))
    {
      return m_AvatarDict[facebookID];
    }
    else
    {
      Sprite sprite = Sprite.Create(
        texture,
        new Rect(0, 0, texture.width, texture.height),
        new Vector2(.5f, .5f),
        cGlobalSettings.Instance.m_PixelPerUnit
        );
      m_AvatarDict.Add(facebookID, sprite);

      return sprite;
    }
  }
  /// <summary>
  /// fullUserID is not used; the cache is keyed by facebookID alone.
  /// </summary>
  public Sprite f_Public_CreateAvatar(string facebookID, string fullUserID, Texture2D texture)
  {
    return f_Public_CreateAvatar(facebookID, texture);
  }
  public bool f_Public_HasAvatar(string facebookID)
  {
    if (m_AvatarDict.ContainsKey(facebookID))
    {
      return true;
    }
    else
    {
      return false;
    }
  }
  public Sprite f_Public_GetAvatar(string facebookID)
  {
    if (m_AvatarDict.ContainsKey(facebookID))
    {
      return m_AvatarDict[facebookID];
    }
    else
    {
      // A null result means no avatar has been created for this ID yet.
      return null;
    }
  }
}
