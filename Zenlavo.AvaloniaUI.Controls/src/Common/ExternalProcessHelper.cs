/*
 * Opens a URI or path with the operating system's default handler: shell execution on Windows,
 * xdg-open on Linux and open on macOS. It does nothing for null or empty input or on other
 * platforms, and it swallows any failure to start.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;


namespace Zenlavo.AvaloniaUI.Controls.Common
{
    internal static class ExternalProcessHelper
    {
        public static void Launch(string uri)
        {
            if (string.IsNullOrEmpty(uri))
                return;
            try
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    Process.Start(new ProcessStartInfo(uri) { UseShellExecute = true });
                    return;

                }
                string xdgCommand = RuntimeInformation.IsOSPlatform(OSPlatform.Linux) ? "xdg-open" :
                                     RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? "open" : null;
                if (!string.IsNullOrEmpty(xdgCommand))
                {
                    var startInfo = new ProcessStartInfo(xdgCommand);
                    // Passed through ArgumentList so the URI reaches the launcher as one argument
                    // without manual quoting.
                    startInfo.ArgumentList.Add(uri);
                    Process.Start(startInfo);
                }
            }
            catch { }
        }
    }
}
