/*
 * Builds in code the tree list that serves as the item selector of a grid combo box editor. It
 * takes its rows from the enclosing editor and shows them fully expanded under one read-only name
 * column, with root rows shown but not selectable.
 */
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Markup.Xaml;
using Avalonia.Styling;
using TallaRen.Vesta.Common;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.TreeList;
using Zenlavo.AvaloniaUI.Controls.TreeList.Visuals;
using TallaRen.Vesta.Configurator.Controls.Editors;

namespace TallaRen.Vesta.Configurator.Views.UserControls;

public sealed partial class ScriptGridUserControl : UserControl
{
    private TreeListControl BuildItemsSelector(INameScope nameScope)
    {
        // Id and ParentId form the hierarchy; with every node auto-expanded and no expand buttons,
        // users always see the whole tree open.
        var itemsSelector = new TreeListControl
        {
            Name = "PART_ItemsSelector",
            AllowColumnMoving = false,
            ShowColumnHeaders = false,
            KeyFieldName = "Id",
            ParentFieldName = "ParentId",
            AutoExpandAllNodes = true,
            ShowExpandButtons = false
        };
        // With a null scope the control is simply not registered by name.
        nameScope?.Register("PART_ItemsSelector", itemsSelector);

        // Rows appear only once the control sits inside a GridComboBoxEditor, whose ItemsSource
        // feeds it.
        itemsSelector.Bind(DataControlBase.ItemsSourceProperty, new Binding("ItemsSource")
        {
            RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
            {
                AncestorType = typeof(GridComboBoxEditor)
            }
        });

        var rowStyle = new Style(x => x.OfType<TreeListRowControl>());
        // The negated binding disables root rows, so only child items can be picked.
        rowStyle.Setters.Add(new Setter(InputElement.IsEnabledProperty, new Binding("!IsRoot")));
        // If the resource is missing or isn't a converter, the cast yields null and IsRoot is
        // bound unconverted.
        rowStyle.Setters.Add(new Setter(TemplatedControl.FontWeightProperty, new Binding("IsRoot")
        {
            Converter = this.FindResource("FontWeightConverter") as IValueConverter
        }));
        itemsSelector.Styles.Add(rowStyle);

        itemsSelector.Columns.Add(new TreeListColumn
        {
            Header = ResManager.Name,
            FieldName = "Name",
            Width = new GridLength(1d, GridUnitType.Star),
            ReadOnly = true
        });

        return itemsSelector;
    }
}
