using System;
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
/// It is the popup template's PART_ItemsSelector tree list itself, so the popup reads the picked
/// row from it. ConditionType is the condition's current type, kept focused in the list.
/// </summary>
internal sealed class PluginTypeSelector : TreeListControl
{
    public static readonly StyledProperty<object?> ConditionTypeProperty =
        AvaloniaProperty.Register<PluginTypeSelector, object?>(nameof(ConditionType));

    public PluginTypeSelector()
    {
        AllowColumnMoving = false;
        ShowColumnHeaders = false;
        KeyFieldName = "Id";
        ParentFieldName = "ParentId";
        AutoExpandAllNodes = true;
        ShowExpandButtons = false;
        Bind(DataControlBase.ItemsSourceProperty, new Binding("ItemsSource")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor) { AncestorType = typeof(GridComboBoxEditor), Tree = TreeType.Logical }
        });
        Columns.Add(new TreeListColumn
        {
            Header = ResManager.Name,
            FieldName = "Name",
            Width = new GridLength(1d, GridUnitType.Star),
            ReadOnly = true
        });
    }

    protected override Type StyleKeyOverride => typeof(TreeListControl);

    public object? ConditionType
    {
        get => GetValue(ConditionTypeProperty);
        set => SetValue(ConditionTypeProperty, value);
    }
}
