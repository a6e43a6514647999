/*
 * Registers the runtime licence owner for the Avalonia controls library automatically when the
 * module loads, before other code in it runs.
 */
using Zenlavo.AvaloniaUI.Controls.License;
using System.Runtime.CompilerServices;

namespace SOLBELIA
{
    /// <summary>
    /// Лицензирвоание продукта
    /// </summary>
    public class LicenseProvider
    {
        [ModuleInitializer]
        public static void RegisterLicense()
        {
            ControlsLicenseManager.SetRuntimeLicenseOwner(new LicenseProvider(),
                "Example Licensee",
                "<LICENSE_KEY>");
        }
    }
}
