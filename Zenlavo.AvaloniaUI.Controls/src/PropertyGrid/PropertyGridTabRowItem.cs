using Avalonia;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.PropertyGrid.Visuals;
using Avalonia.Controls.Templates;
using Avalonia.Controls;
using Avalonia.Metadata;
using Avalonia.Data;
using Avalonia.Collections;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Avalonia.LogicalTree;

namespace Zenlavo.AvaloniaUI.Controls.PropertyGrid {
}
