/*
 * Builds the checkable, multi-select tree list used as the drop-down selector of an icon combo box
 * editor. The selector is registered in the caller's name scope and pulls its rows from the
 * enclosing GridComboBoxEditor's ItemsSource. It shows node images and two read-only columns, Code
 * and Name.
 */
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Interaction.Common;
using TallaRen.Vesta.Interaction.Common.Models.Template;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Controls.CheckEdit;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.TreeList;

namespace TallaRen.Vesta.Configurator.Templates
{
    internal sealed partial class SectionPropertyGrid : UserControl
    {
        public SectionPropertyGrid()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds the item selector shown in the drop-down of an icon combo box editor.
        /// </summary>
        private TreeListControl CreateItemsSelector(INameScope nameScope)
        {
            var itemsSelector = new TreeListControl
            {
                Name = "PART_ItemsSelector",
                AllowColumnMoving = false,
                ShowNodeCheckBoxes = true,
                SelectionMode = RowSelectionMode.Multiple,
                ShowNodeImages = true
            };
            // The registered name matches Name, so a lookup of "PART_ItemsSelector" in this scope
            // returns this instance.
            nameScope.Register("PART_ItemsSelector", itemsSelector);

            // The ancestor lookup is resolved only once the tree list sits under a
            // GridComboBoxEditor; before that, ItemsSource stays unset.
            itemsSelector.Bind(DataControlBase.ItemsSourceProperty, new Binding("ItemsSource")
            {
                RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
                {
                    AncestorType = typeof(GridComboBoxEditor)
                }
            });
            // The resource is searched from this control outward, so "ImageSelector" must be
            // reachable from here.
            itemsSelector.SetValue(TreeListControlBase.NodeImageSelectorProperty, this.FindResource("ImageSelector"));

            // Both columns use 1*, so they split the width evenly: 400 px gives 200 each.
            itemsSelector.Columns.Add(new TreeListColumn
            {
                Header = ResManager.CodeAccessKeys,
                FieldName = "Code",
                Width = new GridLength(1, GridUnitType.Star),
                ReadOnly = true
            });
            itemsSelector.Columns.Add(new TreeListColumn
            {
                Header = ResManager.NameAccessKeys,
                FieldName = "Name",
                ReadOnly = true,
                Width = new GridLength(1, GridUnitType.Star)
            });

            return itemsSelector;
        }
    }
}
