/*
 * Builds the cell editors and the device-type picker for the add-device window's grid, creating
 * every control in code. The template factories wrap editor builders in FuncDataTemplate, so each
 * cell gets its own control. Each control is registered in the template's name scope as
 * PART_Editor or PART_ItemsSelector, where the hosting control can look it up. Most editors bind
 * to paths that begin with "Row." and take limits such as minimum, maximum and mask from the row's
 * DeviceInfo. Only the device-type selector is an instance method, because it binds through the
 * window itself and hooks the window's OnCustomColumnSort handler.
 */
using System.ComponentModel;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Styling;
using Zenlavo.AvaloniaUI.Controls;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.TreeList;
using Zenlavo.AvaloniaUI.Controls.TreeList.Visuals;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.UI.Converters;

namespace TallaRen.Vesta.Configurator.Views.Windows
{
    public sealed partial class AddDeviceWindow : MxWindow
    {
        private static IDataTemplate CreateTempFireSpinTemplate()
        {
            // The data item passed to the template is ignored, so the editor gets its values only
            // through bindings and needs a data context that exposes Row.
            return new FuncDataTemplate<object>((_, scope) => CreateTempFireSpinEditor(scope));
        }

        private static Control CreateTempFireSpinEditor(INameScope scope)
        {
            var editor = new SpinEditor
            {
                Name = "PART_Editor"
            };
            // The registered name matches Name, so a lookup of "PART_Editor" in the template scope
            // finds this editor.
            scope.Register("PART_Editor", editor);

            // TwoWay with PropertyChanged writes Row.TempFire on every spin step instead of
            // waiting for the editor to lose focus.
            editor.Bind(BaseEditor.EditorValueProperty, new Binding("Row.TempFire")
            {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            editor.Bind(SpinEditor.MinimumProperty, new Binding("Row.DeviceInfo.MinTempFire"));
            editor.Bind(SpinEditor.MaximumProperty, new Binding("Row.DeviceInfo.MaxTempFire"));
            // One click moves the value by 2, so 60 becomes 62 or 58, within the bound minimum and
            // maximum.
            editor.Increment = 2m;

            return editor;
        }

        private static IDataTemplate CreateTempFireComboTemplate()
        {
            return new FuncDataTemplate<object>((_, scope) => CreateTempFireComboEditor(scope));
        }

        private static Control CreateTempFireComboEditor(INameScope scope)
        {
            var editor = new ComboBoxEditor
            {
                Name = "PART_Editor"
            };
            scope.Register("PART_Editor", editor);

            editor.Bind(BaseEditor.EditorValueProperty, new Binding("Row.TempFire")
            {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            // The user can only pick an entry from Row.Terms, not type one; the list shows each
            // item's Name and writes its Value into TempFire.
            editor.IsTextEditable = false;
            editor.DisplayMember = "Name";
            editor.ValueMember = "Value";
            editor.Bind(ComboBoxEditor.ItemsSourceProperty, new Binding("Row.Terms"));

            return editor;
        }

        private Control CreateDeviceTypeSelector(INameScope scope)
        {
            var treeList = new TreeListControl
            {
                Name = "PART_ItemsSelector"
            };
            scope.Register("PART_ItemsSelector", treeList);

            treeList.KeyFieldName = "Id";
            treeList.ParentFieldName = "ParentId";
            // Values set at Template priority act as defaults that styles or local values can
            // still override.
            treeList.SetValue(TreeListControl.ShowVerticalLinesProperty, false, BindingPriority.Template);
            treeList.SetValue(TreeListControlBase.AutoExpandAllNodesProperty, true, BindingPriority.Template);
            treeList.CustomColumnSort += OnCustomColumnSort;
            // Setting Source to this makes the path resolve against the window rather than the
            // cell's row, so the list comes from the window's DataContext.FullDeviceTypes.
            treeList.Bind(DataControlBase.ItemsSourceProperty, new Binding("DataContext.FullDeviceTypes")
            {
                Source = this
            });

            var rowStyle = new Style(x => x.OfType<TreeListRowControl>());

            var fontWeightConverter = new BoolToObjectConverter
            {
                TrueValue = FontWeight.Normal,
                FalseValue = FontWeight.Bold
            };
            rowStyle.Setters.Add(new Setter(TextBlock.FontWeightProperty, new Binding
            {
                Path = "ParentId",
                Converter = (IValueConverter)fontWeightConverter.ProvideValue(null)
            }));
            // The result is true only when ParentId is not null, so rows without a parent get
            // false.
            rowStyle.Setters.Add(new Setter(RowControlBase.IsRowSelectedProperty, new Binding("ParentId")
            {
                Converter = ObjectConverters.IsNotNull
            }));
            treeList.Styles.Add(rowStyle);

            var typeColumn = new TreeListColumn
            {
                Header = ResManager.Type
            };
            // With the sort mode set to Custom, ascending order on Name is decided by the
            // OnCustomColumnSort handler hooked above.
            typeColumn.SetValue(ColumnBase.SortModeProperty, SortMode.Custom, BindingPriority.Template);
            typeColumn.SortDirection = ListSortDirection.Ascending;
            typeColumn.FieldName = "Name";
            typeColumn.SetValue(ColumnBase.ReadOnlyProperty, true, BindingPriority.Template);
            // The star widths 0.72 and 1 split the spare width between the two columns: 0.72/1.72
            // is about 42% for Type and 58% for Name.
            typeColumn.SetValue(ColumnBase.WidthProperty, new GridLength(0.72, GridUnitType.Star), BindingPriority.Template);
            treeList.Columns.Add(typeColumn);

            var nameColumn = new TreeListColumn
            {
                Header = ResManager.Name,
                FieldName = "Description"
            };
            nameColumn.SetValue(ColumnBase.WidthProperty, new GridLength(1, GridUnitType.Star), BindingPriority.Template);
            nameColumn.SetValue(ColumnBase.ReadOnlyProperty, true, BindingPriority.Template);
            treeList.Columns.Add(nameColumn);

            return treeList;
        }

        private static Control CreateMaskedTextEditor(INameScope scope)
        {
            var editor = new TextEditor
            {
                Name = "PART_Editor"
            };
            scope.Register("PART_Editor", editor);

            // The device's info holds a regular-expression mask; Zenlavo.AvaloniaUI.Controls' editors have no such mask
            // type, so the text stays free and the view model checks the serials.
            editor.EditorValueType = typeof(string);
            // AllowNullInput lets the field be cleared, and the NullMask value bound below is then
            // shown as the watermark.
            editor.AllowNullInput = true;
            editor.Bind(TextEditor.MaskProperty, new Binding("Row.DeviceInfo.Mask"));
            editor.Bind(TextEditor.WatermarkProperty, new Binding("Row.DeviceInfo.NullMask"));

            return editor;
        }

        private static Control CreateEnumNameEditor(INameScope scope)
        {
            var editor = new TextEditor
            {
                Name = "PART_Editor"
            };
            scope.Register("PART_Editor", editor);

            // The converter turns the value into the name shown in the cell, and no EditorValue
            // binding is set here, so the editor only displays.
            editor.SetValue(BaseEditor.DisplayTextConverterProperty, new EnumNameConverter().ProvideValue(null));
            editor.ReadOnly = true;

            return editor;
        }

        private static Control CreateAddressEditor(INameScope scope)
        {
            var editor = new SpinEditor
            {
                Name = "PART_Editor"
            };
            scope.Register("PART_Editor", editor);

            editor.Bind(BaseEditor.EditorValueProperty, new Binding("Row.Address")
            {
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
            // The address runs from 1 up to Row.DeviceInfo.MaxAddress, and the editor is disabled
            // while Row.Active is false.
            editor.Minimum = 1m;
            editor.Bind(InputElement.IsEnabledProperty, new Binding("Row.Active"));
            editor.Bind(SpinEditor.MaximumProperty, new Binding("Row.DeviceInfo.MaxAddress"));

            return editor;
        }

        private static Control CreateActiveEditor()
        {
            // Unlike the other editors, this one gets no PART_Editor name and no scope
            // registration.
            var editor = new CheckEditor();

            // No Mode is given here, so this binding uses the property's default mode, while the
            // other editors force TwoWay.
            editor.Bind(BaseEditor.EditorValueProperty, new Binding("Row.Active"));
            // The checkbox shows only when the device info's EditDeviceActive is true.
            editor.Bind(Visual.IsVisibleProperty, new Binding("Row.DeviceInfo.EditDeviceActive"));
            editor.HorizontalAlignment = HorizontalAlignment.Center;

            return editor;
        }
    }
}
