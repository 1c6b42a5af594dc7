/// <summary>
/// Callback type taking an asset bundle command and an error text.
/// </summary>
public delegate void CallBackFunc_AssetBundleCommand(ASSET_BUNDLE_CALLBACK_COMMAND command, string error);
