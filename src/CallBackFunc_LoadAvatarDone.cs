/*
 * Callback for a loaded avatar: Facebook id, full user id, texture.
 */
using UnityEngine;

public delegate void CallBackFunc_LoadAvatarDone(string facebookID, string fullUserID, Texture2D texture);
