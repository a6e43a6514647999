/*
 * Builds, in code, the Avalonia controls for the property grid's device pickers: a non-editable
 * multi-select combo box editor, its popup, and a checkbox tree list of devices whose link-zone
 * column draws each cell as a text-only progress bar. Each builder brackets its property setup
 * between BeginInit and EndInit, sets fixed values at Template priority, and returns the finished
 * control. Every builder receives the same IServiceProvider. It is used to resolve reflection
 * bindings and the static resource, and to register part names in the current name scope, so named
 * elements such as "Property" must be reachable through it.
 */
using System;
using System.ComponentModel;
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Configurator.Controls.Editors;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Markup.Xaml.XamlIl.Runtime;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Xaml.Interactions.Core;
using Avalonia.Xaml.Interactivity;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.TreeList;

namespace TallaRen.Vesta.Configurator.Templates
{
    internal sealed partial class LogicalElementPropertyGrid : UserControl
    {
        private partial class EditorBuilders
        {
            /// <summary>
            /// The tree list takes its ItemsSource from the nearest ancestor GridComboBoxEditor, so
            /// rows appear only when it is hosted inside such an editor's popup.
            /// </summary>
            public static object BuildFireDevicesSelector(IServiceProvider c)
            {
                var treeList = new TreeListControl();
                ((ISupportInitialize)treeList).BeginInit();
                // Registered as PART_ItemsSelector so the owning template can look the tree up by
                // name.
                RegisterName(c, treeList, "PART_ItemsSelector");
                treeList.Bind(DataControlBase.ItemsSourceProperty, CreateBinding(c, "$parent[editors:GridComboBoxEditor].ItemsSource"));
                treeList.SetValue(TreeListControl.AllowColumnMovingProperty, false, BindingPriority.Template);
                // Together with ParentFieldName, this builds the hierarchy: a row whose ParentGuid
                // equals another row's ElementGuid is shown as that row's child.
                treeList.KeyFieldName = "ElementGuid";
                treeList.ParentFieldName = "ParentGuid";
                treeList.SetValue(DataControlBase.SelectionModeProperty, RowSelectionMode.Multiple, BindingPriority.Template);
                treeList.SetValue(TreeListControlBase.ShowNodeCheckBoxesProperty, true, BindingPriority.Template);
                treeList.SetValue(TreeListControlBase.ShowNodeImagesProperty, true, BindingPriority.Template);
                // The ImageSelector resource is resolved through the provider at build time, so it
                // must be reachable from the template's resource scope.
                var imageSelector = new StaticResourceExtension("ImageSelector").ProvideValue(c);
                treeList.SetValue((AvaloniaProperty)TreeListControlBase.NodeImageSelectorProperty, imageSelector, BindingPriority.Template);

                // Raises CustomColumnSort through a command rather than sorting by value. Because
                // PassEventArgsToCommand is set, the command receives the event args and can
                // decide the order.
                var sortTrigger = new EventTriggerBehavior();
                ((ISupportInitialize)sortTrigger).BeginInit();
                sortTrigger.SetValue(EventTriggerBase.EventNameProperty, "CustomColumnSort", BindingPriority.Template);
                var sortAction = new InvokeCommandAction();
                ((ISupportInitialize)sortAction).BeginInit();
                // With an element name, the path is read from the element named "Property", not
                // from the tree's own DataContext.
                sortAction.Bind(InvokeCommandActionBase.CommandProperty, CreateBinding(c, "DataContext.CustomSortCommand", "Property"));
                sortAction.PassEventArgsToCommand = true;
                ((ISupportInitialize)sortAction).EndInit();
                sortTrigger.Actions.Add(sortAction);
                ((ISupportInitialize)sortTrigger).EndInit();
                // The trigger takes effect only once it is attached to the tree's behavior
                // collection.
                Interaction.GetBehaviors(treeList).Add(sortTrigger);

                var addressColumn = new TreeListColumn();
                ((ISupportInitialize)addressColumn).BeginInit();
                addressColumn.Header = ResManager.Address;
                addressColumn.FieldName = "AddressString";
                // The star widths are 0.5, 1, 0.5 and 0.5, giving a total of 2.5. Address
                // therefore gets 20% of the width, Type 40%, and the other two columns 20% each.
                addressColumn.SetValue(ColumnBase.WidthProperty, new GridLength(0.5, GridUnitType.Star), BindingPriority.Template);
                // Custom sort mode plus an initial ascending direction means the first ordering
                // already goes through CustomSortCommand.
                addressColumn.SetValue(ColumnBase.SortModeProperty, (SortMode?)SortMode.Custom, BindingPriority.Template);
                addressColumn.SortDirection = ListSortDirection.Ascending;
                ((ISupportInitialize)addressColumn).EndInit();
                treeList.Columns.Add(addressColumn);

                var typeColumn = new TreeListColumn();
                ((ISupportInitialize)typeColumn).BeginInit();
                typeColumn.Header = ResManager.Type;
                typeColumn.FieldName = "Name";
                typeColumn.SetValue(ColumnBase.WidthProperty, new GridLength(1, GridUnitType.Star), BindingPriority.Template);
                ((ISupportInitialize)typeColumn).EndInit();
                treeList.Columns.Add(typeColumn);

                var loadingTextColumn = new TreeListColumn();
                ((ISupportInitialize)loadingTextColumn).BeginInit();
                loadingTextColumn.Header = ResManager.TextForLoading;
                loadingTextColumn.FieldName = "TextForLoading";
                loadingTextColumn.SetValue(ColumnBase.WidthProperty, new GridLength(0.5, GridUnitType.Star), BindingPriority.Template);
                ((ISupportInitialize)loadingTextColumn).EndInit();
                treeList.Columns.Add(loadingTextColumn);

                var linkZoneColumn = new TreeListColumn();
                ((ISupportInitialize)linkZoneColumn).BeginInit();
                linkZoneColumn.Header = ResManager.LogicalElementContDevice;
                linkZoneColumn.FieldName = "LinkZoneCount";
                linkZoneColumn.SetValue(ColumnBase.WidthProperty, new GridLength(0.5, GridUnitType.Star), BindingPriority.Template);
                // The cell content is built lazily by BuildLinkZoneCountCell, so each cell gets
                // its own progress bar.
                var cellTemplate = new DataTemplate
                {
                    Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<Control>(BuildLinkZoneCountCell, c)
                };
                linkZoneColumn.SetValue(ColumnBase.CellTemplateProperty, cellTemplate, BindingPriority.Template);
                ((ISupportInitialize)linkZoneColumn).EndInit();
                treeList.Columns.Add(linkZoneColumn);

                ((ISupportInitialize)treeList).EndInit();
                return treeList;
            }

            /// <summary>
            /// The background and foreground are transparent, so only the formatted progress text
            /// is visible. The bindings use the "Row." prefix, which reads LinkZoneCount and
            /// MaxLogicalElement from the cell's row object.
            /// </summary>
            public static object BuildLinkZoneCountCell(IServiceProvider c)
            {
                var progressBar = new ProgressBar();
                ((ISupportInitialize)progressBar).BeginInit();
                progressBar.SetValue(TemplatedControl.BackgroundProperty, new ImmutableSolidColorBrush(Colors.Transparent), BindingPriority.Template);
                progressBar.SetValue(TemplatedControl.ForegroundProperty, new ImmutableSolidColorBrush(Colors.Transparent), BindingPriority.Template);
                progressBar.Bind(RangeBase.ValueProperty, CreateBinding(c, "Row.LinkZoneCount"));
                progressBar.Bind(RangeBase.MaximumProperty, CreateBinding(c, "Row.MaxLogicalElement"));
                // Visibility is bound to the same MaxLogicalElement value that sets the maximum.
                progressBar.Bind(Visual.IsVisibleProperty, CreateBinding(c, "Row.MaxLogicalElement"));
                progressBar.SetValue(ProgressBar.ShowProgressTextProperty, true, BindingPriority.Template);
                progressBar.SetValue(ProgressBar.ProgressTextFormatProperty, ResManager.ProgressBarText, BindingPriority.Template);
                ((ISupportInitialize)progressBar).EndInit();
                return progressBar;
            }

            /// <summary>
            /// Builds a multi-select editor that shows each chosen item by AddressString and cannot
            /// be typed into. Its popup is limited to 600 wide, and its items come from
            /// DataContext.DefectDevices of the element named "Property".
            /// </summary>
            public static object BuildDefectDevicesEditor(IServiceProvider c)
            {
                var editor = new GridComboBoxEditor();
                ((ISupportInitialize)editor).BeginInit();
                RegisterName(c, editor, "PART_Editor");
                editor.DisplayMember = "AddressString";
                editor.IsTextEditable = false;
                editor.PopupMaxWidth = 600;
                editor.SelectionMode = ItemSelectionMode.Multiple;
                editor.NullValueButtonPosition = ComponentPlacement.Inside;
                editor.Bind(GridComboBoxEditor.ItemsSourceProperty, CreateBinding(c, "DataContext.DefectDevices", "Property"));

                // The popup is attached to the editor before its own EndInit. Its selection mode
                // matches the editor's, and IsNoFakeAndNoPanelZone supplies the checkbox state for
                // each item.
                var popup = new GridComboBoxPopupControl();
                ((ISupportInitialize)popup).BeginInit();
                editor.PopupContent = popup;
                popup.SelectionMode = ItemSelectionMode.Multiple;
                popup.CheckBoxFieldName = "IsNoFakeAndNoPanelZone";
                // The popup's control tree is produced by BuildDefectDevicesSelector each time the
                // template is applied.
                popup.Template = new ControlTemplate
                {
                    Content = XamlIlRuntimeHelpers.DeferredTransformationFactoryV2<Control>(BuildDefectDevicesSelector, c)
                };
                ((ISupportInitialize)popup).EndInit();

                ((ISupportInitialize)editor).EndInit();
                return editor;
            }

            /// <summary>
            /// Resolves the path by reflection at runtime. Without an element name, the binding
            /// uses the target's default source. For example, CreateBinding(c,
            /// "DataContext.CustomSortCommand", "Property") reads DataContext.CustomSortCommand
            /// from the element named "Property".
            /// </summary>
            private static Binding CreateBinding(IServiceProvider c, string path, string elementName = null)
            {
                var extension = new ReflectionBindingExtension(path);
                if (elementName != null)
                    extension.ElementName = elementName;
                return extension.ProvideValue(c);
            }

            /// <summary>
            /// The Name is always set, but registration happens only when the provider supplies an
            /// INameScope. Without one, lookups by name through that scope will not find the
            /// element.
            /// </summary>
            private static void RegisterName(IServiceProvider c, StyledElement element, string name)
            {
                element.Name = name;
                (c.GetService(typeof(INameScope)) as INameScope)?.Register(name, element);
            }
        }
    }
}
