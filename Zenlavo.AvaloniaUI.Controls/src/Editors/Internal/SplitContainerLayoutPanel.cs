/*
 * Split panel whose behaviour comes entirely from SplitPanelBase.
 */
using Zenlavo.AvaloniaUI.Controls.Common.Internal;

namespace Zenlavo.AvaloniaUI.Controls.Editors.Internal;

public class SplitContainerLayoutPanel : SplitPanelBase {
    public SplitContainerLayoutPanel() {
    }
}
