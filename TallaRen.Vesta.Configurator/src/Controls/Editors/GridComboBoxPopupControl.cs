/*
 * Hosts a tree list as the selection surface of a grid combo box popup, supporting single
 * selection through the focused item and multiple selection through node check boxes. A caller
 * builds the control with CreateGridComboBoxPopupControl, passes the pending selection to
 * InitSelectedItem or InitSelectedItems, and reads it back with GetSelectedItem or
 * GetSelectedItems. Selections passed in before the template is applied are held in fields and
 * replayed in OnApplyTemplate. In flat mode, check-state events enforce MaxCheckedCount and a
 * per-item boolean field; in hierarchical mode they push states down to descendants and up to
 * ancestors, and a command-driven filter decides which nodes stay visible.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Threading;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.TreeList;
using TallaRen.Vesta.Common.Interfaces;
using TallaRen.Vesta.Configurator.Controls.Helpers;

namespace TallaRen.Vesta.Configurator.Controls.Editors
{
    public sealed class GridComboBoxPopupControl : TemplatedControl
    {
        public static readonly StyledProperty<ItemSelectionMode> SelectionModeProperty = GridComboBoxEditor.SelectionModeProperty.AddOwner<GridComboBoxPopupControl>();
        public static readonly StyledProperty<bool?> ShowPredefinedSelectItemProperty = GridComboBoxEditor.ShowPredefinedSelectItemProperty.AddOwner<GridComboBoxPopupControl>();

        private bool showEmptyValueSelector;
        /// <summary>
        /// Read-only to callers; it is recomputed from SelectionMode and ShowPredefinedSelectItem
        /// whenever either of those changes.
        /// </summary>
        public static readonly DirectProperty<GridComboBoxPopupControl, bool> ShowEmptyValueSelectorProperty = AvaloniaProperty.RegisterDirect<GridComboBoxPopupControl, bool>(nameof(ShowEmptyValueSelector), o => o.ShowEmptyValueSelector);
        private bool showSelectAllChecker;
        public static readonly DirectProperty<GridComboBoxPopupControl, bool> ShowSelectAllCheckerProperty = AvaloniaProperty.RegisterDirect<GridComboBoxPopupControl, bool>(nameof(ShowSelectAllChecker), o => o.ShowSelectAllChecker);

        /// <summary>
        /// Starts as an empty list rather than null, so bindings that read Items before it is
        /// assigned see no items.
        /// </summary>
        private IEnumerable items = new Avalonia.Collections.AvaloniaList<object>();
        public static readonly DirectProperty<GridComboBoxPopupControl, IEnumerable> ItemsProperty = AvaloniaProperty.RegisterDirect<GridComboBoxPopupControl, IEnumerable>(nameof(Items), o => o.Items, (o, v) => o.Items = v);
        public static readonly StyledProperty<IDataTemplate> ItemTemplateProperty = ItemsControl.ItemTemplateProperty.AddOwner<GridComboBoxEditor>();
        public static readonly StyledProperty<bool> ReadOnlyProperty = BaseEditor.ReadOnlyProperty.AddOwner<GridComboBoxPopupControl>();

        /// <summary>
        /// Int32.MaxValue means no effective cap on how many nodes can be checked, and Take in
        /// GetSelectedItems returns everything checked.
        /// </summary>
        private int maxCheckedCount = Int32.MaxValue;
        public static readonly DirectProperty<GridComboBoxPopupControl, int> MaxCheckedCountProperty = AvaloniaProperty.RegisterDirect<GridComboBoxPopupControl, int>(nameof(MaxCheckedCount), o => o.MaxCheckedCount, (o, v) => o.MaxCheckedCount = v);
        public static readonly StyledProperty<string> CheckBoxFieldNameProperty =
            AvaloniaProperty.Register<GridComboBoxEditor, string>(nameof(CheckBoxFieldName), null);
        public static readonly StyledProperty<bool> HierarchicalSelectionModeProperty =
            AvaloniaProperty.Register<GridComboBoxEditor, bool>(nameof(HierarchicalSelectionMode), false);
        public static readonly StyledProperty<ICommand> CustomFilterCommandProperty =
            AvaloniaProperty.Register<GridComboBoxPopupControl, ICommand>(nameof(CustomFilterCommand));

        public ICommand CustomFilterCommand
        {
            get => GetValue(CustomFilterCommandProperty);
            set => SetValue(CustomFilterCommandProperty, value);
        }
        public ItemSelectionMode SelectionMode
        {
            get => GetValue(SelectionModeProperty);
            set => SetValue(SelectionModeProperty, value);
        }
        public bool? ShowPredefinedSelectItem
        {
            get => GetValue(ShowPredefinedSelectItemProperty);
            set => SetValue(ShowPredefinedSelectItemProperty, value);
        }
        public bool ShowEmptyValueSelector { get => showEmptyValueSelector; private set => SetAndRaise(ShowEmptyValueSelectorProperty, ref showEmptyValueSelector, value);}
        public bool ShowSelectAllChecker { get => showSelectAllChecker; private set => SetAndRaise(ShowSelectAllCheckerProperty, ref showSelectAllChecker, value);}
        public IEnumerable Items { get => items; set => SetAndRaise(ItemsProperty, ref items, value); }
        public IDataTemplate ItemTemplate { get => GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public bool ReadOnly { get => GetValue(ReadOnlyProperty); set => SetValue(ReadOnlyProperty, value); }

        public int MaxCheckedCount { get => maxCheckedCount; set => SetAndRaise(MaxCheckedCountProperty, ref maxCheckedCount, value); }


        public string CheckBoxFieldName
        {
            get => GetValue(CheckBoxFieldNameProperty);
            set => SetValue(CheckBoxFieldNameProperty, value);
        }

        public bool HierarchicalSelectionMode
        {
            get => GetValue(HierarchicalSelectionModeProperty);
            set => SetValue(HierarchicalSelectionModeProperty, value);
        }

        internal static Control CreateGridComboBoxPopupControl(Control treeListControl)
        {
            // The template hands back the same tree list instance every time it is built and
            // registers it under PART_ItemsSelector, the name OnApplyTemplate looks up. This lets
            // the caller configure the tree list before the popup exists.
            return new GridComboBoxPopupControl
            {
                Template = new ControlTemplate
                {
                    TargetType = typeof(Control),
                    Content = new Func<IServiceProvider, object>(_ =>
                    {
                        var nameScope = new NameScope();
                        nameScope.Register("PART_ItemsSelector", treeListControl);
                        return new TemplateResult<Control>(treeListControl, nameScope);
                    })
                }
            };
        }

        /// <summary>
        /// If the tree list is not there yet, the list and the flag are kept and SelectItemsCore
        /// applies them once OnApplyTemplate runs. Otherwise they are applied at once.
        /// </summary>
        internal void InitSelectedItems(IList newItems)
        {
            selectedItems = newItems;
            shouldSelectedItemsInitialize = true;
            if (itemsSelector is null)
                return;
            SelectItemsCore();
        }

        /// <summary>
        /// Same deferral as InitSelectedItems, but for the single focused item used in List mode.
        /// </summary>
        internal void InitSelectedItem(object item)
        {
            selectedItem = item;
            shouldSelectedItemInitialize = true;
            if (itemsSelector is null)
                return;
            SelectItemCore();
        }

        /// <summary>
        /// Keeps only visible checked nodes whose content passes IsCheckableItem, then caps the
        /// result at MaxCheckedCount in GetAllCheckedNodes order. For example, with three
        /// qualifying nodes and a cap of 2, only the first two are returned. It reads the hosted
        /// tree list directly, so it depends on the template having been applied.
        /// </summary>
        internal IEnumerable<object> GetSelectedItems() => itemsSelector.GetAllCheckedNodes()
            .Where(n => n.IsVisible)
            .Select(item => item.Content).Where(IsCheckableItem).Take(MaxCheckedCount).Cast<object>();
        /// <summary>
        /// While an initial item is still pending, the stored item is returned instead of the tree
        /// list's focus. The focus would not reflect the requested value until SelectItemCore has
        /// run.
        /// </summary>
        internal object GetSelectedItem() => shouldSelectedItemInitialize ? selectedItem : itemsSelector?.FocusedItem;

        internal void ScrollIntoView()
        {
            // Scrolling only makes sense in single-selection List mode, and only when some node
            // has focus.
            if (itemsSelector is null || SelectionMode != ItemSelectionMode.List || itemsSelector.FocusedNode is null)
                return;
            itemsSelector.ScrollIntoView(itemsSelector.FocusedNode);
        }

        protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
        {
            base.OnApplyTemplate(e);
            // Clearing the cached editor makes FindComboBox search the logical tree again after
            // the template changes.
            parentComboBox = null;
            if (itemsSelector is not null)
            {
                // Handlers are detached from the previous tree list before the new one is found,
                // so a replaced tree list no longer drives this control.
                itemsSelector.NodeCheckStateChanged -= ItemsSelector_OnNodeCheckStateChanged;
                itemsSelector.RemoveHandler(InputElement.PointerPressedEvent, OnItemsSelectorPointerPressed);
                itemsSelector.PointerReleased -= OnItemsSelectorPointerReleased;
                itemsSelector.CustomNodeFilter -= OnCustomNodeFilter;
            }

            itemsSelector = e.NameScope.Find<TreeListControl>("PART_ItemsSelector");
            if (itemsSelector is not null)
            {
                itemsSelector.NodeCheckStateChanged += ItemsSelector_OnNodeCheckStateChanged;
                // Registered through AddHandler for bubbling presses, so it also sees presses that
                // arrive bubbling up from the tree list's children.
                itemsSelector.AddHandler(InputElement.PointerPressedEvent, OnItemsSelectorPointerPressed, RoutingStrategies.Bubble);
                itemsSelector.PointerReleased += OnItemsSelectorPointerReleased;
                itemsSelector.CustomNodeFilter += OnCustomNodeFilter;
            }

            // Replays any selection that was passed in before a tree list existed.
            SelectItemCore();
            SelectItemsCore();
        }

        private void OnCustomNodeFilter(object? sender, TreeListCustomNodeFilterEventArgs e)
        {
            // Outside hierarchical mode, and for nodes whose content does not implement
            // ITreeNodeFilter, the visibility decided by the tree list is left untouched.
            if (!HierarchicalSelectionMode)
                return;

            if (e.Node.Content is not ITreeNodeFilter treeNodeFilter)
                return;

            e.Visible = IsNodeVisibleRecursive(e.Node);
        }

        /// <summary>
        /// A node is shown if the view model marks it as a final target, if its content is a
        /// visible ITreeNodeFilter final target, or if any descendant is shown. A visible leaf that
        /// is not a final target is hidden. For example, a branch hidden by the view model still
        /// appears when one of its leaves is flagged as a final target.
        /// </summary>
        private bool IsNodeVisibleRecursive(TreeListNode node)
        {
            var (isVisibleByViewModel, isFinalTargetNode) = CheckViewModelVisibility(node);

            if (!isVisibleByViewModel && !node.HasChildren)
                return false;

            if (isFinalTargetNode)
                return true;

            if (node.Content is ITreeNodeFilter { IsFinalTarget: true } && isVisibleByViewModel)
                return true;

            return node.HasChildren && node.Nodes.Any(IsNodeVisibleRecursive);
        }

        private (bool isVisible, bool isFinalTargetNode) CheckViewModelVisibility(TreeListNode node)
        {
            // Without a filter command, every node counts as visible but none counts as a final
            // target.
            if (CustomFilterCommand == null)
                return (true, false);

            var filterArgs = new TreeListCustomNodeFilterEventArgs(node, true);

            // The command receives the args object and fills them in. The result is read back from
            // Visible and from a boolean Tag on the node; any non-bool Tag counts as not a final
            // target.
            if (CustomFilterCommand.CanExecute(filterArgs))
                CustomFilterCommand.Execute(filterArgs);

            var isFinalTargetNode = filterArgs.Node.Tag is bool isFinalTarget && isFinalTarget;

            return (filterArgs.Visible, isFinalTargetNode);
        }

        private void OnItemsSelectorPointerPressed(object sender, PointerEventArgs e)
        {
            var point = e.GetCurrentPoint(this);
            // In Checkbox mode, right-button presses are marked handled, so they stop bubbling
            // past the tree list. All other presses pass through unchanged.
            if (!point.Properties.IsRightButtonPressed || SelectionMode != ItemSelectionMode.Checkbox)
                return;
            e.Handled = true;
        }

        private void OnItemsSelectorPointerReleased(object? sender, PointerReleasedEventArgs e)
        {
            // In Checkbox mode the popup stays open while the user checks several items. In the
            // other modes, releasing the pointer over the list asks the owning editor to close the
            // popup as a mouse or touch selection.
            if (SelectionMode == ItemSelectionMode.Checkbox)
                return;
            GridComboBoxEditor? comboBox = FindComboBox();
            if (comboBox is null || !comboBox.ClosePopupCommand.CanExecute(PopupCloseMode.SelectedItemChangingByMouseOrTouch))
                return;
            comboBox.ClosePopupCommand.Execute(PopupCloseMode.SelectedItemChangingByMouseOrTouch);
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);
            // Only these two properties feed the derived ShowEmptyValueSelector and
            // ShowSelectAllChecker flags, so other changes are ignored.
            if (change.Property != ShowPredefinedSelectItemProperty && 
                change.Property != SelectionModeProperty)
                return;
            UpdateShowEmptyValueSelector();
            UpdateShowSelectAllChecker();
        }
        private void ItemsSelector_OnNodeCheckStateChanged(object? sender, TreeListNodeEventArgs e)
        {
            if (HierarchicalSelectionMode)
            {
                // The cascade runs under a lock. In C#, a lock can be re-entered on the same
                // thread, so nested check events raised by the cascade do not block.
                lock (lockObject)
                {
                    if (e.Node is { HasChildren: true })
                    {
                        // A null (indeterminate) state on a parent is not pushed down. Only a
                        // definite checked or unchecked state is copied to descendants.
                        if (e.Node.IsChecked.HasValue)
                        {
                            SetDescendantsCheckState(e.Node);
                        }
                    }
                    UpdateParents(e.Node.ParentNode);
                }
            }
            else
            {
                // Unchecking needs no validation; only newly checked nodes are tested against the
                // limits below.
                if (!(e.Node.IsChecked ?? false))
                    return;

                // The count includes the node just checked, so with MaxCheckedCount 2 the third
                // check is undone. The undo is posted to the dispatcher rather than run inside the
                // event handler that reported the change.
                if (itemsSelector.GetAllCheckedNodes().Count > MaxCheckedCount)
                {
                    Dispatcher.UIThread.Post(() =>
                    {
                        e.Node.IsChecked = false;
                        itemsSelector.SelectNode(e.Node);
                        itemsSelector.RefreshData();
                    }, DispatcherPriority.Default);
                }
                if (!string.IsNullOrEmpty(CheckBoxFieldName))
                {
                    var property = GridEditorsDataHelper.GetPropertyValue(e.Node.Content, CheckBoxFieldName);

                    // Items whose configured field is exactly the bool false cannot stay checked,
                    // so the check is reverted on a later dispatcher pass.
                    if (property is bool && !(bool)property)
                    {
                        Dispatcher.UIThread.Post(() =>
                        {
                            e.Node.IsChecked = false;
                            itemsSelector.UnselectNode(e.Node);
                            itemsSelector.RefreshData();
                        }, DispatcherPriority.Default);
                    }
                }
                // Each checked node gets its own posted refresh, which runs after the reverts
                // queued above at the same priority.
                foreach (var node in itemsSelector.GetAllCheckedNodes())
                    Dispatcher.UIThread.Post(() =>
                    {
                        itemsSelector.RefreshNode(node);
                    }, DispatcherPriority.Default);
          
            }
        }

        private void UpdateParents(TreeListNode? node)
        {
            while (node != null)
            {
                // Only ancestors whose configured field reads false get a state derived from their
                // children. Other ancestors are skipped, but the walk still continues upward.
                var property = GridEditorsDataHelper.GetPropertyValue(node.Content, CheckBoxFieldName);

                if (property is bool && !(bool)property)
                {
                    // Only visible children take part. All checked gives true, all unchecked gives
                    // false, and any mix, including an indeterminate child, gives null.
                    var siblingStates = node.Nodes.Where(n => n.IsVisible).Select(n => n.IsChecked).ToList();

                    bool? parentState;
                    if (siblingStates.All(s => s == true))
                    {
                        parentState = true;
                    }
                    else if (siblingStates.All(s => s == false))
                    {
                        parentState = false;
                    }
                    else
                    {
                        parentState = null;
                    }
                    node.IsChecked = parentState;
                }

                node = node.ParentNode;
            }
        }

        private void SetDescendantsCheckState(TreeListNode node)
        {
            bool? state = node.IsChecked;

            // The iterator yields the node itself, which is excluded here. Hidden descendants keep
            // their current state.
            foreach (var child in new TreeListNodeIterator(node, false)
                         .OfType<TreeListNode>()
                         .Where(child => child != node && child.IsVisible))
            {
                var property = GridEditorsDataHelper.GetPropertyValue(node.Content, CheckBoxFieldName);

                if (property is bool && !(bool)property)
                {
                    child.IsChecked = state;
                }
            }
        }
        /// <summary>
        /// A found editor is cached until the next template change. A null result is not cached, so
        /// the search repeats on later calls.
        /// </summary>
        private GridComboBoxEditor? FindComboBox() => parentComboBox ?? (parentComboBox = this.FindLogicalAncestorOfType<GridComboBoxEditor>());
        private void SelectItemsCore()
        {
            if (!shouldSelectedItemsInitialize)
                return;
            var itemsSelector = this.itemsSelector;
            if (itemsSelector is null)
                return;
            // Clears all existing checks before the new set is applied, so the result matches the
            // list passed in exactly.
            itemsSelector.UncheckAllNodes();
            itemsSelector.RefreshData();
            // The tree list is given its own ArrayList copy of the stored list. A null list clears
            // the tree list's selection.
            itemsSelector.SelectedItems = this.selectedItems is null ? null : new System.Collections.ArrayList(this.selectedItems);
            itemsSelector.GetSelectedNodes().ForEach(item => item.IsChecked = true);
            // The first item of a non-empty list gets the focus; an empty or null list leaves
            // nothing focused.
            itemsSelector.FocusedItem = selectedItems is { Count: > 0 } ? selectedItems[0] : null;
            itemsSelector.RefreshData();
            // Dropping the stored list and the flag makes later template applications skip this
            // step until InitSelectedItems is called again.
            this.selectedItems = null;
            shouldSelectedItemsInitialize = false;
        }
        private void SelectItemCore()
        {
            if (!shouldSelectedItemInitialize)
                return;
            if (itemsSelector is null)
                return;
            itemsSelector.FocusedItem = selectedItem;
            this.selectedItem = null;
            shouldSelectedItemInitialize = false;
        }

        /// <summary>
        /// True only in List mode with ShowPredefinedSelectItem explicitly true; null counts as
        /// off.
        /// </summary>
        private void UpdateShowEmptyValueSelector() =>
            ShowEmptyValueSelector = SelectionMode == ItemSelectionMode.List &&
                                     ShowPredefinedSelectItem.HasValue && ShowPredefinedSelectItem.Value;

        /// <summary>
        /// In Checkbox mode, a null ShowPredefinedSelectItem counts as on. Only an explicit false
        /// hides the select-all checker.
        /// </summary>
        private void UpdateShowSelectAllChecker() =>
            ShowSelectAllChecker = SelectionMode == ItemSelectionMode.Checkbox &&
                                   (!ShowPredefinedSelectItem.HasValue || ShowPredefinedSelectItem.Value);

        private bool IsCheckableItem(object n)
        {
            var property = GridEditorsDataHelper.GetPropertyValue(n, CheckBoxFieldName);
            // Only an exact bool false excludes an item. A non-bool value or null keeps the item
            // checkable.
            return !(property is bool && !(bool)property);
        }

        private TreeListControl itemsSelector;
        private GridComboBoxEditor parentComboBox;

        private IList selectedItems;
        private bool shouldSelectedItemsInitialize;

        private object selectedItem;
        private bool shouldSelectedItemInitialize;
        private readonly object lockObject = new object();
    }
}
