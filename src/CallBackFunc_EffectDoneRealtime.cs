/// <summary>
/// Called while an effect runs, once for each board position it reaches.
/// </summary>
public delegate void CallBackFunc_EffectDoneRealtime(Vector2i position);
