/*
 * Callback type that receives the loaded Sprite for its caller.
 */
using UnityEngine;

public delegate void CallBackFunc_LoadSpriteRetina(Sprite sprite);
