/*
 * Registers a license owner and key with the controls license manager when the module loads.
 */
using Zenlavo.AvaloniaUI.Controls.License;
using System.Runtime.CompilerServices;
#pragma warning disable

namespace ObdeTra;
public class LicenseProvider {
        /// <summary>
        /// The runtime calls this once, without an explicit call, before the module's other code
        /// runs.
        /// </summary>
        [ModuleInitializer]
    public static void RegisterLicense() {
        ControlsLicenseManager.SetRuntimeLicenseOwner(new LicenseProvider(), "Sample Licensee", "LICENSE_KEY_PLACEHOLDER");
    } 
}
