/*
 * Lists two dialog modes as a serializable enum, implicitly numbered zero and one.
 */
using UnityEngine;

namespace NativeDialogModes
{
[System.Serializable]
public enum eModes {WEBVIEW_DIALOG_MODE, FAST_APP_SWITCH_SHARE_DIALOG};
}
