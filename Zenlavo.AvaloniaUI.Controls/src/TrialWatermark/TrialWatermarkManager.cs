/*
 * Attaches a trial watermark control to a given control unless ControlsLicenseManager reports a
 * valid runtime license key. It also exposes a command that launches the localized trial link.
 */
using Avalonia.Controls;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.License;
using Zenlavo.AvaloniaUI.Controls.Localization;
using Zenlavo.Common.Contracts.Internal.Mvvm;
using System.Windows.Input;

namespace Zenlavo.AvaloniaUI.Controls.TrialWatermark;

public class TrialWatermarkManager{
    public static void Register(Control control){
        if(ControlsLicenseManager.ValidateSetRuntimeLicenseKey()){
            return;
        }
        RegisterCore(control);
    }
    /// <summary>
    /// Skips the license check and always attaches a new watermark.
    /// </summary>
    internal static void RegisterCore(Control control)
        => new TrialWatermarkControl().Init(control);

    public static ICommand ContactMXCommand { get; } = new DelegateCommand(()=>
        ExternalProcessHelper.Launch(ControlsResources.TrialWatermark_Link));
}
