/// <summary>
/// Callback type that is handed one cDestroyer.
/// </summary>
public delegate void CallBackFunc_Destroyer(cDestroyer destroyer);
