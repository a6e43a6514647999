/*
 * Dialog window that closes itself, returning true, as soon as a wired selection-changed event
 * fires.
 */
using Avalonia.Controls;
using Zenlavo.AvaloniaUI.Controls.Common;

namespace TallaRen.Vesta.Configurator.Views.Windows;

internal sealed partial class StartPathWindow : MxWindow
{
    public StartPathWindow()
    {
        InitializeComponent();
    }
    
    private void SelectingItemsControl_OnSelectionChanged(object? sender, SelectionChangedEventArgs e)
    {
        // Closes on any selection change, including one that only removes items, because the
        // handler never inspects e.
        Close(true);
    }
}
