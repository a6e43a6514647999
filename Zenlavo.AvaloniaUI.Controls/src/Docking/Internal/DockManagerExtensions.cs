/*
 * Extension method that sets whether floating windows appear in the taskbar by assigning the dock
 * manager's property directly.
 */
using System.Runtime.CompilerServices;
using System.Timers;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Threading;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal {
	public static class DockManagerExtensions {
		public static void SetShowFloatWindowsInTaskbar(this DockManager dockManager, bool showInTaskbar) {
			dockManager.ShowFloatWindowsInTaskbar = showInTaskbar;
		}
	}
}
