using Avalonia;
using Avalonia.Controls;
using Avalonia.Data;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Configurator.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.TreeList;

namespace TallaRen.Vesta.Configurator.Controls.Selectors;

/// <summary>
/// The popup of a script condition's type picker (ScriptGridUserControl.axaml): the list of the
/// condition types of the GridComboBoxEditor it sits in, as a tree of groups (Id/ParentId).
/// ConditionType is the condition's current type, kept focused in the list.
/// </summary>
internal sealed class PluginTypeSelector : ContentControl
{
    public static readonly StyledProperty<object?> ConditionTypeProperty =
        AvaloniaProperty.Register<PluginTypeSelector, object?>(nameof(ConditionType));

    private readonly TreeListControl itemsSelector;

    public PluginTypeSelector()
    {
        itemsSelector = new TreeListControl
        {
            Name = "PART_ItemsSelector",
            AllowColumnMoving = false,
            ShowColumnHeaders = false,
            KeyFieldName = "Id",
            ParentFieldName = "ParentId",
            AutoExpandAllNodes = true,
            ShowExpandButtons = false
        };
        itemsSelector.Bind(DataControlBase.ItemsSourceProperty, new Binding("ItemsSource")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(GridComboBoxEditor) }
        });
        itemsSelector.Columns.Add(new TreeListColumn
        {
            Header = ResManager.Name,
            FieldName = "Name",
            Width = new GridLength(1d, GridUnitType.Star),
            ReadOnly = true
        });
    }

    public object? ConditionType
    {
        get => GetValue(ConditionTypeProperty);
        set => SetValue(ConditionTypeProperty, value);
    }

    /// <summary>
    /// Whatever the template hands in as Content (the popup itself), the list is what shows.
    /// </summary>
    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
    {
        base.OnPropertyChanged(change);
        if (change.Property == ContentProperty && !ReferenceEquals(change.NewValue, itemsSelector))
            SetCurrentValue(ContentProperty, itemsSelector);
    }
}
