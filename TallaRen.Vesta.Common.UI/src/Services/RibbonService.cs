/*
 * Keeps an attached RibbonControl and can force it to lay itself out again.
 */
using TallaRen.Vesta.Common.UI.Services.Interfaces;
using Zenlavo.AvaloniaUI.Controls.Ribbon;

namespace TallaRen.Vesta.Common.UI.Services;

public sealed class RibbonService : IRibbonService
{
    private RibbonControl? ribbonControl;

    internal void Attach(RibbonControl ribbon)
    {
        ribbonControl = ribbon;
    }
    
    public void ForceUpdateRibbonLayout()
    {
        if (ribbonControl == null)
            return;

        // Shrinking the width to zero, running a layout pass, then restoring the old width makes
        // the ribbon measure its content again.
        var originalWidth = ribbonControl.Width;
        ribbonControl.Width = 0;
        ribbonControl.UpdateLayout();
        ribbonControl.Width = originalWidth;
    }
}
