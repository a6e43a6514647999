/*
 * A module initializer registers the runtime license owner and key for the Zenlavo Avalonia
 * controls as soon as this assembly loads.
 */
using Zenlavo.AvaloniaUI.Controls.License;
using System.Runtime.CompilerServices;

namespace SyvaRa
{
    public class LicenseProvider
    {
        [ModuleInitializer]
        public static void RegisterLicense()
        {
            ControlsLicenseManager.SetRuntimeLicenseOwner(
                new LicenseProvider(),
                "Sample Licensee",
                "LICENSE_KEY_PLACEHOLDER"
            );
        }
    }
}
