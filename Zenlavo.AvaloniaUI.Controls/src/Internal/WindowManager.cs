/*
 * Tracks the active desktop window and makes dialogs modal by disabling the other windows. The
 * lazily created Default instance registers class handlers for window opened, closed and IsActive
 * changes. Once an opened window raises its own Opened event, a window shown as a dialog disables
 * every other currently enabled window through the platform SetEnabled method, reached by
 * reflection, and remembers that list; closing the dialog re-enables only that list. A provider
 * chosen once per operating system decides whether a window counts as enabled: Win32 on Windows,
 * X11 window-manager hints on Linux, and always true elsewhere. Dispose removes the class
 * handlers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Disposables;
using System.Reflection;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Interactivity;
using Avalonia.Platform;
using Avalonia.Threading;

namespace Zenlavo.AvaloniaUI.Controls.Internal {
    public class WindowManager : IWindowManager, IDisposable {
        /// <summary>
        /// Lazy uses the parameterless constructor, so the first read of Default creates the
        /// instance and registers its handlers.
        /// </summary>
        static Lazy<WindowManager> @default = new Lazy<WindowManager>();
        public static WindowManager Default => @default.Value;

        /// <summary>
        /// Both members are looked up by name once per process; IsDialog and SetWindowsState depend
        /// on them being found.
        /// </summary>
        static readonly FieldInfo showingAsDialogField = typeof(Window).GetField("_showingAsDialog", BindingFlags.NonPublic | BindingFlags.Instance);
        static readonly MethodInfo setEnabledMethod = typeof(IWindowImpl).GetMethod("SetEnabled", BindingFlags.Instance | BindingFlags.Public);
        static readonly IWindowInfoProvider provider;

        /// <summary>
        /// The last window to report IsActive as true, or the replacement chosen when it closed.
        /// </summary>
        Window activeWindow;

        static WindowManager() {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows)) {
                provider = new WinWindowInfoProvider();
            } else if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux)) {
                provider = new X11WindowInfoProvider();
            } else {
                provider = new DefaultWindowInfoProvider();
            }
        }

        internal static bool IsWindowEnabled(Window window) {
            return provider.IsWindowEnabled(window);
        }

        static Window GetAppMainWindow() {
            return (Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime)?.MainWindow;
        }

        static Window GetAppActiveWindow() {
            return (Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime)?.Windows.FirstOrDefault(x => x.IsActive);
        }

        static IEnumerable<Window> GetAllWindows() {
            return (Application.Current?.ApplicationLifetime as IClassicDesktopStyleApplicationLifetime)?.Windows
                ?? Enumerable.Empty<Window>();
        }

        /// <summary>
        /// Falls back to whichever lifetime window is active, then the main window; all three can
        /// be null without a desktop lifetime.
        /// </summary>
        public Window ActiveWindow => this.activeWindow ?? GetAppActiveWindow() ?? GetAppMainWindow();

        readonly List<IDisposable> handlers = new List<IDisposable>();
        /// <summary>
        /// Ensures each window goes through AddWindow at most once while it is open.
        /// </summary>
        readonly HashSet<Window> capturedWindows = new HashSet<Window>();
        /// <summary>
        /// Maps a dialog to the windows it disabled, which are re-enabled when it closes.
        /// </summary>
        readonly Dictionary<Window, IList<Window>> disabledWindows = new Dictionary<Window, IList<Window>>();

        public WindowManager() {
            handlers.Add(Window.WindowOpenedEvent.AddClassHandler<Window>(WindowOpened));
            handlers.Add(Window.WindowClosedEvent.AddClassHandler<Window>(WindowClosed));
            handlers.Add(Window.IsActiveProperty.Changed.AddClassHandler<Window>(IsActivePropertyChanged));
        }

        public void Dispose() {
            foreach(IDisposable disposable in handlers)
                disposable.Dispose();
        }

        static bool IsDialog(Window window) => (bool)showingAsDialogField.GetValue(window);

        void SetWindowsState(IEnumerable<Window> windows, bool enabled) {
            foreach(Window window in windows) {
                var impl = window.PlatformImpl;
                // A window with no platform implementation is skipped.
                if(impl != null)
                    setEnabledMethod.Invoke(impl, new object[] { enabled });
            }
        }

        void AddWindow(Window window) {
            if(IsDialog(window)) {
                // Only windows still enabled are disabled and recorded. With main window M, dialog
                // D1 records [M]; a nested D2 then records [D1] because M is already disabled;
                // closing D2 re-enables only D1. DefaultWindowInfoProvider reports every window as
                // enabled, so there each dialog records all the others.
                var allWindows = GetAllWindows().Where(x => x != window && IsWindowEnabled(x)).ToList();
                SetWindowsState(allWindows, false);
                // Dictionary.Add throws on a repeated key; capturedWindows keeps a dialog from
                // being added twice.
                disabledWindows.Add(window, allWindows);
            }
        }

        void WindowOpened(object? sender, RoutedEventArgs e) {
            if(sender is Window window) {
                IDisposable? openedEventHandler = null;
                // The dialog check waits for the window's own Opened event, taken once, and the
                // subscription then disposes itself.
                openedEventHandler =
                    Observable.FromEventPattern(x => window.Opened += x, x => window.Opened -= x)
                    .Take(1)
                    .Subscribe(_ => {
                        openedEventHandler.Dispose();
                        if(capturedWindows.Add(window))
                            AddWindow(window);
                    });
            }
        }

        void WindowClosed(object? sender, RoutedEventArgs e) {
            if(sender is Window window) {
                capturedWindows.Remove(window);
                // Closing a window that disabled nothing leaves the other windows untouched.
                if(disabledWindows.Remove(window, out var disabled))
                    SetWindowsState(disabled, true);
                // The replacement is the closed window's owner, else the first window that counts
                // as enabled, else the main window.
                if(this.activeWindow == window)
                    this.activeWindow = window.Owner as Window ??
                        GetAllWindows().FirstOrDefault(IsWindowEnabled) ??
                        GetAppMainWindow();
            }
        }

        void IsActivePropertyChanged(Window sender, AvaloniaPropertyChangedEventArgs e) {
            var newValue = e.NewValue;
            // Only a change to true is recorded; losing activation leaves activeWindow unchanged
            // until another window activates or this one closes.
            if(newValue is bool && (bool)newValue)
                this.activeWindow = sender;
        }


        internal interface IWindowInfoProvider {
            bool IsWindowEnabled(Window window);
        }


        class DefaultWindowInfoProvider : IWindowInfoProvider {
            public bool IsWindowEnabled(Window window) {
                return true;
            }
        }
        class WinWindowInfoProvider : IWindowInfoProvider {
            [DllImport("User32.dll")]
            static extern bool IsWindowEnabled(HandleRef hWnd);
            public bool IsWindowEnabled(Window window) {
                var impl = window.PlatformImpl;
                var platformHandle = window.TryGetPlatformHandle();
                // HandleRef keeps the implementation reachable during the native call; a window
                // without an implementation or handle counts as disabled.
                return impl != null && platformHandle != null && IsWindowEnabled(new HandleRef(impl, platformHandle.Handle));
            }
        }

        class X11WindowInfoProvider : IWindowInfoProvider {
            /// <summary>
            /// Flag bits and structure layout follow Xlib's XWMHints; only InputHint and input are
            /// read.
            /// </summary>
            [Flags]
            enum XWMHintsFlags {
                InputHint = (1 << 0),          /* input */
                StateHint = (1 << 1),          /* initial_state */
                IconPixmapHint = (1 << 2),     /* icon_pixmap */
                IconWindowHint = (1 << 3),     /* icon_window */
                IconPositionHint = (1 << 4),   /* icon_{x,y} */
                IconMaskHint = (1 << 5),       /* icon_mask */
                WindowGroupHint = (1 << 6),    /* window_group */
                AllHints = (InputHint | StateHint | IconPixmapHint |
                            IconWindowHint | IconPositionHint | IconMaskHint | WindowGroupHint)
            }

            enum XInitialState {
                DontCareState = 0, /* don't know or care */
                NormalState = 1,/* most applications want to start this way */
                ZoomState = 2,  /* application wants to start zoomed */
                IconicState = 3,/* application wants to start as an icon */
                InactiveState = 4,      /* application believes it is seldom used; */
                /* some wm's may put it on inactive menu */
            }

            /// <summary>
            /// Field order and types must match the native structure, because PtrToStructure copies
            /// it by layout.
            /// </summary>
            struct XWMHints {
                public nint flags;         /* marks which fields in this structure are defined */
                public int input;                   /* does this application rely on the window manager to
			                         get keyboard input? */
                public XInitialState initial_state; /* initial window state */
                public nint icon_pixmap;   /* pixmap to be used as icon */
                public nint icon_window;   /* window to be used as icon */
                public int icon_x;                  /* initial position of icon */
                public int icon_y;                  /* initial position of icon */
                public nint icon_mask;     /* icon mask bitmap */
                public nint window_group;  /* id of related window group */
            }

            [DllImport("libX11.so.6")]
            public static extern IntPtr XGetWMHints(IntPtr display, IntPtr window);
            [DllImport("libX11.so.6")]
            public static extern int XFree(IntPtr data);

            /// <summary>
            /// Cached for all instances and filled on the first call that has a platform
            /// implementation.
            /// </summary>
            static FieldInfo? x11InfoField;
            static PropertyInfo? displayProperty;
            public bool IsWindowEnabled(Window window) {
                var impl = window.PlatformImpl;
                var platformHandle = window.TryGetPlatformHandle();
                if(impl != null && displayProperty == null) {
                    // Reads the implementation's private "_x11" field and that object's Display
                    // property to get the X display pointer.
                    x11InfoField = impl.GetType().GetField("_x11", BindingFlags.NonPublic | BindingFlags.Instance);
                    displayProperty = x11InfoField!.GetValue(impl)!.GetType().GetProperty("Display", BindingFlags.Public | BindingFlags.Instance);
                }
                return
                    impl != null && platformHandle != null
                    && GetEnabledViaWMHints(
                                    (nint)displayProperty.GetValue(x11InfoField!.GetValue(impl)!)!,
                                    platformHandle.Handle
                                    );
            }

            /// <summary>
            /// Returns false only when hints exist, InputHint is set and input is zero: flags 0x1
            /// with input 0 gives false, flags 0x4 gives true. No hints also gives true. The native
            /// block is freed right after its contents are copied.
            /// </summary>
            bool GetEnabledViaWMHints(IntPtr x11Display, IntPtr windowHandle) {
                var hintsPtr = XGetWMHints(x11Display, windowHandle);
                if(hintsPtr != IntPtr.Zero) {
                    var hints = Marshal.PtrToStructure<XWMHints>(hintsPtr);
                    XFree(hintsPtr);
                    if(((int)hints.flags.ToInt64() & (int)XWMHintsFlags.InputHint) != 0) {
                        return hints.input != 0;
                    }
                }
                return true;
            }
        }
    }
}
