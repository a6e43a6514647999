/*
 * Platform checks used by controls: a Windows build comparison, a desktop-lifetime test and a
 * transparency probe. The last two can be forced through disposable override scopes for code that
 * needs fixed answers.
 */
using Avalonia.Controls;
using System;
namespace Zenlavo.AvaloniaUI.Controls.Utils
{
    internal static class PlatformHelper
    {
        public const string Windows11_21H2 = "10.0.22000.0";
        /// <summary>
        /// Compares full version numbers, so 10.0.22621.0 passes the Windows 11 check and
        /// 10.0.19045.0 does not. Any OS other than Windows fails.
        /// </summary>
        public static bool IsWindowsVersionOrLater(string version)
        {
            return OperatingSystem.IsWindows() && Environment.OSVersion.Version >= new Version(version);
        }
        static bool? isDesktopOverride;
        static bool? supportsTransparencyOverride;
        public static bool IsWindows11 { get => IsWindowsVersionOrLater(Windows11_21H2); }
        public static bool IsDesktop()
        {
            if (isDesktopOverride.HasValue)
                return isDesktopOverride.Value;
            // With no Application at all, this reports desktop.
            return Avalonia.Application.Current == null || Avalonia.Application.Current.ApplicationLifetime is Avalonia.Controls.ApplicationLifetimes.IClassicDesktopStyleApplicationLifetime;
        }
        static bool? supportTransparency;
        public static bool SupportsTransparency
        {
            get
            {
                if (supportsTransparencyOverride.HasValue)
                    return supportsTransparencyOverride.Value;
                // The settings flag is read on every call, so turning it off takes effect even
                // after the probe result has been cached.
                if (!MxSettings.Default.EnableWindowTransparency)
                    return false;
                if (!supportTransparency.HasValue)
                {
                    if (Avalonia.Controls.Design.IsDesignMode || !IsDesktop())
                    {
                        supportTransparency = true;
                    }
                    else
                    {
                        // Probes by creating a window that requests Transparent and checking
                        // whether the platform granted anything above None. The answer is cached
                        // in supportTransparency.
                        var window = new Avalonia.Controls.Window()
                        {
                            TransparencyLevelHint = new WindowTransparencyLevel[] { WindowTransparencyLevel.Transparent },
                        };
                        supportTransparency = window.ActualTransparencyLevel != WindowTransparencyLevel.None;
                    }
                }
                return supportTransparency.Value;
            }
        }
        internal static IDisposable OverrideSupportTransparency(bool value)
        {
            return DisposeScope<bool?>.Override(() => supportsTransparencyOverride, v => supportsTransparencyOverride = v, value);
        }
        internal static IDisposable OverrideIsDesktop(bool value)
        {
            return DisposeScope<bool?>.Override(() => isDesktopOverride, v => isDesktopOverride = v, value);
        }
    }
}
