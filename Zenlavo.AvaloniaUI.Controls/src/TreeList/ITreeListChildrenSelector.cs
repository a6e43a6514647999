/*
 * Lets a tree list ask, per data item, for its child items; HasChildren defaults to true, so every
 * item counts as expandable unless overridden.
 */
using System.Collections;
using System.Collections.Generic;
using Zenlavo.AvaloniaUI.Controls.Common;
using Avalonia.Controls;
using Zenlavo.AvaloniaUI.Controls.DataControl.Data;
using System.Collections.Immutable;

namespace Zenlavo.AvaloniaUI.Controls.TreeList {
    public interface ITreeListChildrenSelector {
        IEnumerable SelectChildren(object item);
        bool HasChildren(object item) { return true; }
    }
}
