/*
 * Builds Avalonia editors and data templates in code for a property grid of logical elements. Each
 * builder takes an IServiceProvider, which supplies a name scope and lets markup-extension
 * converters resolve. Editors that need view-model data bind through CreatePropertyBinding, which
 * targets the element named "Property". Template builders wrap the editor builders in
 * FuncDataTemplate or FuncControlTemplate and register each created control's name in the
 * template's name scope. The tree list from BuildItemsSelector binds its items to an ancestor
 * GridComboBoxEditor, like the one BuildAttentionDevicesEditor creates.
 */
using System;
using System.ComponentModel;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.UI.Converters;
using TallaRen.Vesta.Configurator.Controls.Editors;
using TallaRen.Vesta.Configurator.Services.Converters;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Xaml.Interactions.Core;
using Avalonia.Xaml.Interactivity;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.TreeList;

namespace TallaRen.Vesta.Configurator.Templates {

    internal sealed partial class LogicalElementPropertyGrid : UserControl
    {
        
        private partial class EditorBuilders
        {
            /// <summary>
            /// Makes a binding whose source is the element named "Property", resolved through
            /// ElementName. When the provider offers an INameScope, it is held through a
            /// WeakReference so the name can be looked up without the binding keeping the scope
            /// alive. If no scope is offered, NameScope stays unset.
            /// </summary>
            private static Binding CreatePropertyBinding(IServiceProvider param, string path)
            {
                var binding = new Binding(path) { ElementName = "Property" };
                if (param.GetService(typeof(INameScope)) is INameScope nameScope)
                {
                    binding.NameScope = new WeakReference<INameScope?>(nameScope);
                }
                return binding;
            }

            public static object BuildItemsSelector(IServiceProvider param)
            {
                // Multi-select tree list of elements. Its rows come from the nearest
                // GridComboBoxEditor in the logical tree, so it shows data only once placed inside
                // such an editor.
                var treeList = new TreeListControl
                {
                    Name = "PART_ItemsSelector"
                };
                treeList.Bind(DataControlBase.ItemsSourceProperty, new Binding("ItemsSource")
                {
                    RelativeSource = new RelativeSource(RelativeSourceMode.FindAncestor)
                    {
                        AncestorType = typeof(GridComboBoxEditor),
                        Tree = TreeType.Logical
                    }
                });
                // These defaults are set at BindingPriority.Template, so a local value set later
                // on the same property overrides them.
                treeList.SetValue(TreeListControl.AllowColumnMovingProperty, false, BindingPriority.Template);
                // The hierarchy is formed by matching each row's ParentGuid to another row's
                // ElementGuid.
                treeList.KeyFieldName = "ElementGuid";
                treeList.ParentFieldName = "ParentGuid";
                treeList.SetValue(DataControlBase.SelectionModeProperty, RowSelectionMode.Multiple, BindingPriority.Template);
                treeList.SetValue(TreeListControlBase.ShowNodeCheckBoxesProperty, true, BindingPriority.Template);
                treeList.SetValue(TreeListControlBase.ShowNodeImagesProperty, true, BindingPriority.Template);
                // The image selector is read as an observable of the "ImageSelector" resource, so
                // it updates if that resource changes or first becomes reachable after the control
                // is attached.
                treeList.Bind(TreeListControlBase.NodeImageSelectorProperty, treeList.GetResourceObservable("ImageSelector"));

                // Forwards the CustomColumnSort event, with its event args, to CustomSortCommand
                // on the DataContext of the "Property" element. This is where rows of the
                // Custom-sorted address column get their order.
                var customSortTrigger = new EventTriggerBehavior();
                customSortTrigger.SetValue(EventTriggerBase.EventNameProperty, "CustomColumnSort", BindingPriority.Template);
                var customSortAction = new InvokeCommandAction();
                customSortAction.Bind(InvokeCommandActionBase.CommandProperty, CreatePropertyBinding(param, "DataContext.CustomSortCommand"));
                customSortAction.PassEventArgsToCommand = true;
                customSortTrigger.Actions.Add(customSortAction);
                Interaction.GetBehaviors(treeList).Add(customSortTrigger);

                var addressColumn = new TreeListColumn
                {
                    Header = ResManager.Address,
                    FieldName = "AddressString"
                };
                // With 0.5* here and 1* for the type column, the address column takes one third of
                // the width and the type column two thirds.
                addressColumn.SetValue(ColumnBase.WidthProperty, new GridLength(0.5, GridUnitType.Star), BindingPriority.Template);
                addressColumn.SetValue(ColumnBase.ReadOnlyProperty, true, BindingPriority.Template);
                // The cast to SortMode? matches the nullable type of the property. Together with
                // the ascending direction, the initial order is left to the custom sort command.
                addressColumn.SetValue(ColumnBase.SortModeProperty, (SortMode?)SortMode.Custom, BindingPriority.Template);
                addressColumn.SortDirection = ListSortDirection.Ascending;
                treeList.Columns.Add(addressColumn);

                var typeColumn = new TreeListColumn
                {
                    Header = ResManager.Type,
                    FieldName = "Name"
                };
                typeColumn.SetValue(ColumnBase.ReadOnlyProperty, true, BindingPriority.Template);
                typeColumn.SetValue(ColumnBase.WidthProperty, new GridLength(1.0, GridUnitType.Star), BindingPriority.Template);
                treeList.Columns.Add(typeColumn);

                return treeList;
            }
            public static object BuildTwoDigitEditorTemplate(IServiceProvider param)
            {
                // The template matches any data. Every build creates a fresh SpinEditor and
                // registers it under its fixed name "PART_Editor", so lookups of that part in the
                // template's scope find it.
                return new FuncDataTemplate(_ => true, (_, nameScope) =>
                {
                    var editor = (Control)BuildTwoDigitEditor(param);
                    nameScope.Register(editor.Name, editor);
                    return editor;
                });
            }
            public static object BuildTwoDigitEditor(IServiceProvider param)
            {
                // The limits 0 to 99 allow at most two digits.
                return new SpinEditor
                {
                    Name = "PART_Editor",
                    Minimum = 0m,
                    Maximum = 99m
                };
            }
            public static object BuildComboBoxItemTemplate(IServiceProvider param)
            {
                // Nothing is registered in the scope here, because the TextBlock has no name.
                return new FuncDataTemplate(_ => true, (_, _) => (Control)BuildComboBoxItem(param));
            }
            public static object BuildComboBoxItem(IServiceProvider param)
            {
                var textBlock = new TextBlock();
                // A binding with no path uses the item's DataContext itself, so each item value is
                // shown as the text EnumNameConverter gives for it.
                textBlock.Bind(TextBlock.TextProperty, new Binding
                {
                    Converter = (IValueConverter)new EnumNameConverter().ProvideValue(param)
                });
                return textBlock;
            }
            public static object BuildAlgorithmEditor(IServiceProvider param)
            {
                var editor = new ComboBoxEditor
                {
                    Name = "PART_Editor",
                    IsTextEditable = false
                };
                // The item list is the selected logical element passed through
                // RayAlgorithmConverter. It is recomputed whenever the path
                // DataContext.SelectedLogicalElement reports a change.
                var itemsBinding = CreatePropertyBinding(param, "DataContext.SelectedLogicalElement");
                itemsBinding.Converter = (IValueConverter)new RayAlgorithmConverter().ProvideValue(param);
                editor.Bind(ComboBoxEditor.ItemsSourceProperty, itemsBinding);
                editor.SetValue(BaseEditor.DisplayTextConverterProperty, (IValueConverter)new EnumNameConverter().ProvideValue(param));
                editor.Bind(ComboBoxEditor.ItemTemplateProperty, editor.GetResourceObservable("ComboBoxItem"));
                return editor;
            }
            public static object BuildReaskEditor(IServiceProvider param)
            {
                var editor = new ComboBoxEditor
                {
                    Name = "PART_Editor",
                    IsTextEditable = false
                };
                // Items are taken directly from Ray.Reasks of the selected element, so a change at
                // any step of that path refreshes the list.
                editor.Bind(ComboBoxEditor.ItemsSourceProperty, CreatePropertyBinding(param, "DataContext.SelectedLogicalElement.Ray.Reasks"));
                editor.SetValue(BaseEditor.DisplayTextConverterProperty, (IValueConverter)new EnumNameConverter().ProvideValue(param));
                editor.Bind(ComboBoxEditor.ItemTemplateProperty, editor.GetResourceObservable("ComboBoxItem"));
                return editor;
            }
            public static object BuildReaskTimeEditor(IServiceProvider param)
            {
                // Only Maximum and Increment are set: values step by 5 up to 60 from the
                // SpinEditor's default minimum, and DelayTextConverter formats the shown text.
                var editor = new SpinEditor
                {
                    Name = "PART_Editor",
                    Maximum = 60m,
                    Increment = 5m
                };
                editor.SetValue(BaseEditor.DisplayTextConverterProperty, (IValueConverter)new DelayTextConverter().ProvideValue(param));
                return editor;
            }
            public static object BuildAttentionDevicesEditor(IServiceProvider param)
            {
                // A multi-select drop-down over the attention devices, showing each chosen item by
                // its AddressString.
                var editor = new GridComboBoxEditor
                {
                    Name = "PART_Editor",
                    DisplayMember = "AddressString",
                    IsTextEditable = false,
                    PopupMaxWidth = 600.0,
                    SelectionMode = ItemSelectionMode.Multiple,
                    NullValueButtonPosition = ComponentPlacement.Inside
                };
                editor.Bind(GridComboBoxEditor.ItemsSourceProperty, CreatePropertyBinding(param, "DataContext.AttentionDevices"));

                var popup = new GridComboBoxPopupControl();
                editor.PopupContent = popup;
                popup.SelectionMode = ItemSelectionMode.Multiple;
                popup.CheckBoxFieldName = "IsNoFakeAndNoPanelZone";
                // The popup's content is rebuilt each time the template is applied. Its name is
                // registered only when set, because scope registration needs a name.
                popup.Template = new FuncControlTemplate<GridComboBoxPopupControl>((_, nameScope) =>
                {
                    var content = (Control)BuildAttentionDevicesSelector(param);
                    if (content.Name != null)
                    {
                        nameScope.Register(content.Name, content);
                    }
                    return content;
                });

                return editor;
            }
        }
    }
}
