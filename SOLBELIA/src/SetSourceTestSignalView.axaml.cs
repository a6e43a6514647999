/*
 * Avalonia user control that exposes a list of test-signal source types and the currently selected
 * type as styled properties, so XAML can bind and style both; the constructor loads the control's
 * markup.
 */
using System.Collections.ObjectModel;
using CommunityToolkit.Mvvm.ComponentModel;
using Avalonia;
using Avalonia.Controls;

namespace SOLBELIA;

public partial class SetSourceTestSignalView : UserControl
{
    /// <summary>
    /// The default is the one TypeSourceTestSignal.All collection, so every instance that never
    /// sets this property reads that same collection object.
    /// </summary>
    public static readonly StyledProperty<ObservableCollection<TypeSourceTestSignal>> TypeSourceTestSignalListProperty =
        AvaloniaProperty.Register<SetSourceTestSignalView, ObservableCollection<TypeSourceTestSignal>>(
            "TypeSourceTestSignalList", TypeSourceTestSignal.All);
    
    public ObservableCollection<TypeSourceTestSignal> TypeSourceTestSignalList
    {
        get => GetValue(TypeSourceTestSignalListProperty);
        // Going through SetValue lets bindings and property-change notifications see the new
        // value.
        set => SetValue(TypeSourceTestSignalListProperty, value);
    }
    
    /// <summary>
    /// Until a value is set or bound, the selection reads as Sound.
    /// </summary>
    public static readonly StyledProperty<TypeSourceTestSignal> SelectedTypeSourceTestSignalProperty =
        AvaloniaProperty.Register<SetSourceTestSignalView, TypeSourceTestSignal>(
            "SelectedTypeSourceTestSignal", TypeSourceTestSignal.Sound);
    
    public TypeSourceTestSignal SelectedTypeSourceTestSignal
    {
        get => GetValue(SelectedTypeSourceTestSignalProperty);
        set => SetValue(SelectedTypeSourceTestSignalProperty, value);
    }
    
    public SetSourceTestSignalView()
    {
        // Builds the child controls declared in the matching XAML file.
        InitializeComponent();
    }
}
