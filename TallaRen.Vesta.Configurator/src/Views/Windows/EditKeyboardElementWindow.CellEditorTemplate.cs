/*
 * Builds the tree list shown as the selector inside a grid combo box editor of the keyboard
 * element window. BuildItemsSelector takes its items from the nearest GridComboBoxEditor ancestor
 * in the logical tree, nests them by element and parent GUIDs, and lets several rows be checked at
 * once. Sorting of the address column goes to a command on the window's data context through an
 * event trigger, and three editable columns show values through text editors made by
 * CreateCellEditorTemplate.
 */
using System;
using System.ComponentModel;
using TallaRen.Vesta.Common;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Interactivity;
using Avalonia.Threading;
using Avalonia.Xaml.Interactions.Core;
using Avalonia.Xaml.Interactivity;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.Editors.Grid;
using Zenlavo.AvaloniaUI.Controls.TreeList;

namespace TallaRen.Vesta.Configurator.Views.Windows
{
    internal sealed partial class EditKeyboardElementWindow : Zenlavo.AvaloniaUI.Controls.Common.MxWindow
    {
        /// <summary>
        /// nameScope should be the scope of the template that hosts the selector; the returned
        /// control has no items until it sits below a GridComboBoxEditor in the logical tree.
        /// </summary>
        private TreeListControl BuildItemsSelector(INameScope nameScope)
        {
            var itemsSelector = new TreeListControl
            {
                Name = "PART_ItemsSelector",
                [!DataControlBase.ItemsSourceProperty] = new Binding("ItemsSource")
                {
                    RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
                    {
                        AncestorType = typeof(GridComboBoxEditor),
                        Tree = TreeType.Logical
                    }
                },
                AllowColumnMoving = false,
                KeyFieldName = "ElementGuid",
                ParentFieldName = "ParentGuid",
                ShowNodeCheckBoxes = true,
                SelectionMode = RowSelectionMode.Multiple,
                ShowNodeImages = true
            };
            // Registering under PART_ItemsSelector lets the hosting template find this control by
            // name in nameScope.
            itemsSelector.RegisterInNameScope(nameScope);
            itemsSelector.SetValue(TreeListControlBase.NodeImageSelectorProperty, this.FindResource("ImageSelector"));

            // When the tree list raises CustomColumnSort, its event arguments go to
            // CustomSortCommand on the DataContext of the element named EditKeyboard, which is
            // looked up in this window's name scope rather than the template's.
            var customSortTrigger = new EventTriggerBehavior { EventName = "CustomColumnSort" };
            var customSortAction = new InvokeCommandAction { PassEventArgsToCommand = true };
            customSortAction.Bind(InvokeCommandAction.CommandProperty, new Binding("DataContext.CustomSortCommand")
            {
                ElementName = "EditKeyboard",
                NameScope = new WeakReference<INameScope>(Avalonia.Controls.NameScope.GetNameScope(this))
            });
            customSortTrigger.Actions.Add(customSortAction);
            Interaction.GetBehaviors(itemsSelector).Add(customSortTrigger);

            itemsSelector.Columns.Add(new TreeListColumn
            {
                Header = ResManager.Type,
                FieldName = "Name",
                Width = new GridLength(1, GridUnitType.Star),
                ReadOnly = true
            });
            // Only this column uses custom sort mode, and it starts ascending, so its ordering
            // depends on the sort command.
            itemsSelector.Columns.Add(new TreeListColumn
            {
                Header = ResManager.Address,
                FieldName = "AddressString",
                ReadOnly = true,
                Width = new GridLength(0.5, GridUnitType.Star),
                SortMode = SortMode.Custom,
                SortDirection = ListSortDirection.Ascending
            });
            itemsSelector.Columns.Add(new TreeListColumn
            {
                Header = ResManager.TextForLoading,
                FieldName = "TextForLoading",
                Width = new GridLength(1, GridUnitType.Star),
                CellTemplate = CreateCellEditorTemplate("Row.Device.TextForLoading")
            });
            itemsSelector.Columns.Add(new TreeListColumn
            {
                Header = ResManager.LinkLedsCount,
                FieldName = "LedsDevices",
                Width = new GridLength(1, GridUnitType.Star),
                CellTemplate = CreateCellEditorTemplate("Row.LedsDevices.Count")
            });
            itemsSelector.Columns.Add(new TreeListColumn
            {
                Header = ResManager.LinkKeysCount,
                FieldName = "KeysDevices",
                Width = new GridLength(1, GridUnitType.Star),
                CellTemplate = CreateCellEditorTemplate("Row.KeysDevices.Count")
            });

            return itemsSelector;
        }

        /// <summary>
        /// Each cell gets a TextEditor named PART_Editor whose value is bound to valuePath against
        /// the cell's data context; for example Row.LedsDevices.Count shows the size of the row's
        /// LedsDevices collection. The control returned by RegisterInNameScope is what the template
        /// produces.
        /// </summary>
        private static IDataTemplate CreateCellEditorTemplate(string valuePath) =>
            new FuncDataTemplate<object>((_, nameScope) => new TextEditor
            {
                Name = "PART_Editor",
                [!BaseEditor.EditorValueProperty] = new Binding(valuePath)
            }.RegisterInNameScope(nameScope));
    }
}
