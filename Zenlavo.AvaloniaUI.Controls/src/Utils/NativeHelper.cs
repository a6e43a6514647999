/*
 * Native interop for placing a window on Windows and for telling, from its display string, whether
 * the X11 display on Linux is a forwarded one.
 */
using System;
using System.Runtime.InteropServices;
using Avalonia;
using Avalonia.Platform;
namespace Zenlavo.AvaloniaUI.Controls.Utils
{
    internal static class NativeHelper
    {
        static bool? isX11Forwarding;
        const string LibX11Name = "libX11.so.6";
        [DllImport("user32.dll", SetLastError = true)]
        static extern int SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint uFlags);
        [DllImport(LibX11Name)]
        static extern IntPtr XOpenDisplay([MarshalAs(UnmanagedType.LPUTF8Str)] string displayName);
        [DllImport(LibX11Name)]
        static extern IntPtr XDisplayString(IntPtr display);
        [System.Flags]
        enum SetWindowPosFlags : uint
        {
            ShowWindow = 0x0040,
        }
        public static void SetWindowPos(IntPtr hWnd, Screen screen)
        {
            // A zero insert-after handle with no no-Z-order flag places the window at the top of
            // the Z order while it fills the screen's working area.
            SetWindowPos(hWnd, default(IntPtr), screen.WorkingArea.X, screen.WorkingArea.Y, screen.WorkingArea.Width, screen.WorkingArea.Height, (uint)SetWindowPosFlags.ShowWindow);
        }
        /// <summary>
        /// Computed on first access and cached for the rest of the process.
        /// </summary>
        public static bool IsX11Forwarding => isX11Forwarding ??= GetIsX11Forwarding();
        static bool GetIsX11Forwarding()
        {
            if (!OperatingSystem.IsLinux())
            {
                return false;
            }
            IntPtr intPtr = XOpenDisplay(null);
            if (intPtr != IntPtr.Zero)
            {
                string text = Marshal.PtrToStringAnsi(XDisplayString(intPtr));
                if (!string.IsNullOrEmpty(text))
                {
                    // For example, a display string of localhost:10.0 gives true, while :0 gives
                    // false.
                    return text.Contains("localhost");
                }
                return false;
            }
            return false;
        }
    }
}
