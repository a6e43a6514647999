/*
 * Only on Windows, watches every window of type TWindow. When one is maximized, its scaled client
 * height exceeds the screen's working area, and its position is negative on either axis, it is
 * repositioned for that screen through the native helper. Each call adds another subscription.
 */
using Avalonia.Controls;
using Avalonia.Platform;

namespace Zenlavo.AvaloniaUI.Controls.Utils;

public static class MaximizedWindowMixin {
	public static void Attach<TWindow>() where TWindow : Window {
		if (!OperatingSystem.IsWindows())
			return;

		Window.WindowStateProperty.Changed.Subscribe(x => {
			if (x.Sender is TWindow window && window.WindowState == WindowState.Maximized) {
				Screen scr = window.Screens.ScreenFromWindow(window);
				// ClientSize is in device-independent units, so it is scaled first: a height of
				// 1000 at scaling 1.5 gives 1500, which exceeds a 1440 working area.
				if (scr != null && scr.WorkingArea.Height < window.ClientSize.Height * scr.Scaling) {
					if (window.Position.X < 0 || window.Position.Y < 0)
						NativeHelper.SetWindowPos(window.TryGetPlatformHandle()!.Handle, scr);
				}
			}
		});
	}
}
