/*
 * Declares the panel type that the splitter looks up as its visual parent; all of its behavior
 * comes from SplitPanelBase.
 */
using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Utilities;
using Zenlavo.AvaloniaUI.Controls.Common.Internal;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.Common.Internal {
    public class SplitContainerLayoutPanel : SplitPanelBase {

    }
}
