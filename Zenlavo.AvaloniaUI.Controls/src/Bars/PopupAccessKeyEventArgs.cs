/*
 * Event arguments for two previews: a hot key binding that can be cancelled, and an access key
 * that comes with the raw key event.
 */
using System;

namespace Zenlavo.AvaloniaUI.Controls.Bars;
public class PreviewHotKeyEventArgs : EventArgs {
	public Internal.MxKeyBinding KeyBinding { get; set; }
	public bool Cancel { get; set; }
}
public class PreviewAccessKeyEventArgs : EventArgs {
	public Avalonia.Input.KeyEventArgs KeyEventArgs { get; internal set; }
	public string AccessKey { get; set; }
}
