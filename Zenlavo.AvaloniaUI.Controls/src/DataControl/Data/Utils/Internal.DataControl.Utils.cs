/*
 * Declares GroupNodeState, an internal mutable value struct pairing a group node's expanded and
 * selected flags.
 */
using Zenlavo.AvaloniaUI.Controls.DataControl.Data.Utils;
using Zenlavo.AvaloniaUI.Controls.DataControl.Internal;
using Zenlavo.AvaloniaUI.Controls.Internal;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Data.Utils {
    struct GroupNodeState {
        public bool IsExpanded;
        public bool IsSelected;
    }

}
