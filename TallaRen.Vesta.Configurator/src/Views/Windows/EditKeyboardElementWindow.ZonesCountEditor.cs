/*
 * Builds, in code, the selector that lists elements as a checkable tree inside a grid combo box
 * editor, with one column each for name, address, and LED and key zone counts. CreateItemsSelector
 * takes its rows from the ItemsSource of the enclosing GridComboBoxEditor. It sends the custom
 * sort of the address column to a command on the window's "EditKeyboard" element. The two count
 * columns use CreateZonesCountEditor, one cell editor per row.
 */
using System;
using System.ComponentModel;
using Avalonia.Controls;
using Avalonia.Input;
using TallaRen.Vesta.Common;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.TreeList;
using Zenlavo.AvaloniaUI.Controls.TreeList.Data;
using Avalonia;
using Avalonia.Interactivity;
using Avalonia.Xaml.Interactivity;
using Avalonia.Xaml.Interactions.Core;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.Templates;
using Common.UI.Views.TreeLists;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.Editors.Repositories;
using Avalonia.Controls.Templates;
using Avalonia.Data;

namespace TallaRen.Vesta.Configurator.Views.Windows
{
    internal sealed partial class EditKeyboardElementWindow : MxWindow
    {
        /// <summary>
        /// Each call returns a new tree list, so each template instance gets its own control; the
        /// combo box editor can find it by the name "PART_ItemsSelector".
        /// </summary>
        private TreeListControl CreateItemsSelector(INameScope nameScope)
        {
            var treeList = new TreeListControl { Name = "PART_ItemsSelector" };
            // With a null scope the control is still built but is not registered, so a lookup by
            // name in that scope will not find it.
            nameScope?.Register("PART_ItemsSelector", treeList);

            // FindAncestor walks up the visual tree at runtime, so rows appear only once the tree
            // list sits inside a GridComboBoxEditor.
            treeList.Bind(DataControlBase.ItemsSourceProperty, new Binding("ItemsSource")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
                {
                    AncestorType = typeof(GridComboBoxEditor)
                }
            });
            // Template priority lets a local value set later on the control replace these
            // defaults.
            treeList.SetValue(TreeListControl.AllowColumnMovingProperty, false, BindingPriority.Template);
            // Rows link into a tree by these fields: a row whose ParentGuid equals another row's
            // ElementGuid is shown as that row's child.
            treeList.KeyFieldName = "ElementGuid";
            treeList.ParentFieldName = "ParentGuid";
            treeList.SetValue(TreeListControlBase.ShowNodeCheckBoxesProperty, true, BindingPriority.Template);
            treeList.SetValue(DataControlBase.SelectionModeProperty, RowSelectionMode.Multiple, BindingPriority.Template);
            treeList.SetValue(TreeListControlBase.ShowNodeImagesProperty, true, BindingPriority.Template);
            treeList.SetValue(TreeListControlBase.NodeImageSelectorProperty, this.FindResource("ImageSelector"), BindingPriority.Template);

            // PassEventArgsToCommand hands the CustomColumnSort event args to the command, so the
            // command sees which rows are being compared.
            var sortAction = new InvokeCommandAction { PassEventArgsToCommand = true };
            // The command is found through the window's own name scope, not the template's,
            // because "EditKeyboard" is registered there.
            sortAction.Bind(InvokeCommandAction.CommandProperty, new Binding("DataContext.CustomSortCommand")
            {
                ElementName = "EditKeyboard",
                NameScope = new WeakReference<INameScope?>(NameScope.GetNameScope(this))
            });
            var sortTrigger = new EventTriggerBehavior();
            sortTrigger.SetValue(EventTriggerBehavior.EventNameProperty, "CustomColumnSort", BindingPriority.Template);
            sortTrigger.Actions.Add(sortAction);
            Interaction.GetBehaviors(treeList).Add(sortTrigger);

            var nameColumn = new TreeListColumn
            {
                Header = ResManager.DeviceAndRay,
                FieldName = "Name"
            };
            nameColumn.SetValue(ColumnBase.WidthProperty, new GridLength(1, GridUnitType.Star), BindingPriority.Template);
            nameColumn.SetValue(ColumnBase.ReadOnlyProperty, true, BindingPriority.Template);
            treeList.Columns.Add(nameColumn);

            var addressColumn = new TreeListColumn
            {
                Header = ResManager.Address,
                FieldName = "AddressString"
            };
            addressColumn.SetValue(ColumnBase.ReadOnlyProperty, true, BindingPriority.Template);
            addressColumn.SetValue(ColumnBase.WidthProperty, new GridLength(0.5, GridUnitType.Star), BindingPriority.Template);
            // With Custom sort mode the tree list does not compare address strings itself; the
            // order comes from the CustomColumnSort trigger above.
            addressColumn.SetValue(ColumnBase.SortModeProperty, (SortMode?)SortMode.Custom, BindingPriority.Template);
            // Sorting starts ascending on address, so the list opens already ordered by the custom
            // comparison.
            addressColumn.SortDirection = ListSortDirection.Ascending;
            treeList.Columns.Add(addressColumn);

            var ledsColumn = new TreeListColumn
            {
                Header = ResManager.LinkLedsCount,
                FieldName = "LedsDevices"
            };
            ledsColumn.SetValue(ColumnBase.WidthProperty, new GridLength(1, GridUnitType.Star), BindingPriority.Template);
            // The lambda ignores the row item passed to it; the editor's binding resolves against
            // the cell's DataContext instead.
            ledsColumn.SetValue(ColumnBase.CellTemplateProperty,
                new FuncDataTemplate<object>((_, scope) => CreateZonesCountEditor("Row.LedsZones.Count", scope)),
                BindingPriority.Template);
            treeList.Columns.Add(ledsColumn);

            var keysColumn = new TreeListColumn
            {
                Header = ResManager.LinkKeysCount,
                FieldName = "KeysDevices"
            };
            keysColumn.SetValue(ColumnBase.WidthProperty, new GridLength(1, GridUnitType.Star), BindingPriority.Template);
            keysColumn.SetValue(ColumnBase.CellTemplateProperty,
                new FuncDataTemplate<object>((_, scope) => CreateZonesCountEditor("Row.KeysZones.Count", scope)),
                BindingPriority.Template);
            treeList.Columns.Add(keysColumn);

            return treeList;
        }

        /// <summary>
        /// A null scope just skips registration. The path passed in, such as "Row.LedsZones.Count",
        /// is read relative to the cell's DataContext.
        /// </summary>
        private static Control CreateZonesCountEditor(string countPath, INameScope nameScope)
        {
            var editor = new TextEditor { Name = "PART_Editor" };
            nameScope?.Register("PART_Editor", editor);
            // The binding's mode is left at its default.
            editor.Bind(BaseEditor.EditorValueProperty, new Binding(countPath));
            return editor;
        }
    }
}
