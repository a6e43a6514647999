/*
 * A BaseEditor whose real editor, when it is a ListBox, shows ItemsSource and keeps three values
 * in step: the list box selection, SelectedItem and EditorValue, where EditorValue is the selected
 * item's ValueMember property, or its "Id" for enum sources. SubscribeComponents pushes the source
 * and selection into the list box and hooks its events, and UnsubscribeComponents undoes exactly
 * those hooks. Three lockers stop the sync from echoing. RealEditorPropertyChangedLocker covers
 * writes into the list box. EditorValueChangedLocker covers value updates made from the selection,
 * and ParameterChangedLocker covers selection updates made from the value. Apart from the sync, it
 * copies its secondary appearance class onto every item container and turns hit testing off when
 * read-only or inplace-inactive.
 */
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.Internal;
using Zenlavo.AvaloniaUI.Controls.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.Editors
{
    public class SegmentedEditor : BaseEditor
    {
        /// <summary>
        /// Shares ComboBoxEditor's property identity but is stored in the itemsSource field, so
        /// changes are raised through SetAndRaise.
        /// </summary>
        public static readonly DirectProperty<SegmentedEditor, IEnumerable> ItemsSourceProperty = ComboBoxEditor.ItemsSourceProperty.AddOwner<SegmentedEditor>(
            o => o.ItemsSource,
            (o, v) => o.ItemsSource = v);

        /// <summary>
        /// Data validation is enabled here and AllowDataValidation also admits it, so binding
        /// errors on the selection can be reported on this editor.
        /// </summary>
        public static readonly DirectProperty<SegmentedEditor, object> SelectedItemProperty = SelectingItemsControl.SelectedItemProperty.AddOwner<SegmentedEditor>(
            o => o.SelectedItem,
            (o, v) => o.SelectedItem = v, enableDataValidation: true);

        public static readonly StyledProperty<GridLength> StartItemWidthProperty =
            AvaloniaProperty.Register<SegmentedEditor, GridLength>(nameof(StartItemWidth), defaultValue: GridLength.Star);

        public static readonly StyledProperty<IDataTemplate> ItemTemplateProperty = ItemsControl.ItemTemplateProperty.AddOwner<SegmentedEditor>();

        /// <summary>
        /// Names the item property whose value becomes EditorValue; for enum sources
        /// ActualValueMember replaces it with "Id".
        /// </summary>
        public static readonly StyledProperty<string> ValueMemberProperty = ComboBoxEditor.ValueMemberProperty.AddOwner<SegmentedEditor>();
        public static readonly StyledProperty<string> DisplayMemberProperty = ComboBoxEditor.DisplayMemberProperty.AddOwner<SegmentedEditor>();

        /// <summary>
        /// The list box's items panel, found by name once containers exist and cached. Its Children
        /// changes re-apply the appearance class, and it is cleared on unsubscribe.
        /// </summary>
        private Panel itemsPanel;
        /// <summary>
        /// Built from DisplayMember and used only when ItemTemplate is null; stays null while
        /// DisplayMember is empty.
        /// </summary>
        private IDataTemplate defaultItemTemplate;
        /// <summary>
        /// Starts as an empty list, not null.
        /// </summary>
        private IEnumerable itemsSource = new AvaloniaList<object>();
        private object selectedItem;

        public SegmentedEditor()
        {
            // A change to this editor's own classes must be mirrored onto every item container.
            Classes.CollectionChanged += (s, e) => UpdateChildrenAppearance();
        }

        protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
        {
            base.OnApplyTemplate(e);

            // The default template is rebuilt first because UpdateItemTemplate falls back to it.
            UpdateDefaultItemTemplate();
            UpdateItemTemplate();
            UpdateHitTestVisibility();
        }

        protected override void UnsubscribeComponents()
        {
            base.UnsubscribeComponents();
            // Removes exactly the handlers SubscribeComponents attached, using the same method
            // groups.
            if (realEditor is ListBox listBox)
            {
                listBox.ContainerPrepared -= ListBoxOnContainerPrepared;
                listBox.RemoveHandler(PointerPressedEvent, OnListBoxPointerPressed);
                listBox.PropertyChanged -= ListBoxOnPropertyChanged;
            }
            if (itemsPanel != null)
            {
                itemsPanel.Children.CollectionChanged -= OnListBoxItemCollectionChanged;
                // Cleared so the next prepared container looks the panel up again in the current
                // template.
                itemsPanel = null;
            }
        }

        protected override bool IsActiveMode => true;

        protected override void SubscribeComponents()
        {
            base.SubscribeComponents();
            // Source and selection are pushed before ListBoxOnPropertyChanged is attached, and
            // under the locker in any case.
            UpdateRealEditorItemsSource();
            if (realEditor is ListBox listBox)
            {
                listBox.ContainerPrepared += ListBoxOnContainerPrepared;
                // Tunnel routing lets this editor inspect the press before it reaches the items.
                listBox.AddHandler(PointerPressedEvent, OnListBoxPointerPressed, RoutingStrategies.Tunnel);
                listBox.PropertyChanged += ListBoxOnPropertyChanged;
            }
        }

        private void ListBoxOnPropertyChanged(object sender, AvaloniaPropertyChangedEventArgs e)
        {
            // Only selection changes not made by this class flow back. Writes made under
            // RealEditorPropertyChangedLocker are ignored, so they don't loop.
            if (e.Property == SelectingItemsControl.SelectedItemProperty && !RealEditorPropertyChangedLocker.IsLocked)
            {
                SelectedItem = e.NewValue;
            }
        }

        private void ListBoxOnContainerPrepared(object sender, ContainerPreparedEventArgs e)
        {
            // The lookup waits for the first prepared container; until the panel is found, each
            // prepared container retries it.
            if (itemsPanel == null)
            {
                itemsPanel = VisualTreeHelper.FindVisualChild(realEditor, "PART_RealEditorItemsPanel") as Panel;
                if (itemsPanel != null)
                {
                    itemsPanel.Children.CollectionChanged += OnListBoxItemCollectionChanged;
                }
            }
        }

        private void OnListBoxPointerPressed(object? sender, PointerEventArgs e)
        {
            // A right-button press is marked handled before it reaches the items, so handlers
            // there that skip handled events never see it.
            if (e.GetCurrentPoint(this).Properties.IsRightButtonPressed)
            {
                e.Handled = true;
            }
        }

        private void UpdateRealEditorItemsSource()
        {
            AvaloniaObject realEditor = RealEditor;
            if (realEditor is ListBox listBox)
            {
                // Assigning ItemsSource may change the list box selection. The lock keeps that
                // change from being copied back into SelectedItem.
                RealEditorPropertyChangedLocker.DoLockedAction(
                    () =>
                    {
                        listBox.ItemsSource = ItemsSource;
                        listBox.SelectedItem = SelectedItem;
                    });
            }
        }

        private void UpdateItemTemplate()
        {
            if (realEditor is ListBox listBox)
            {
                // An explicit ItemTemplate wins, then the DisplayMember default, otherwise null.
                listBox.ItemTemplate = ItemTemplate ?? defaultItemTemplate;
            }
        }

        private void UpdateDefaultItemTemplate()
        {
            defaultItemTemplate = string.IsNullOrEmpty(DisplayMember)
                                      ? null
                                      : new DisplayValueDefaultTemplate { DisplayPropertyName = DisplayMember };
        }

        private void OnListBoxItemCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateChildrenAppearance();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // Base handling runs first, then left/right navigation is delegated. The list box
            // argument is null when the real editor is not a ListBox.
            SegmentedEditorStrategy.LeftRightNavigate(e, RealEditor as ListBox);
        }

        protected override bool AllowDataValidation(AvaloniaProperty property)
        {
            return base.AllowDataValidation(property) || property == SelectedItemProperty;
        }

        private bool IsEnumSource()
        {
            return EnumItemsSource.IsEnumItemsSource(ItemsSource);
        }

        /// <summary>
        /// Enum sources are always matched by "Id", whatever ValueMember says.
        /// </summary>
        internal string ActualValueMember => IsEnumSource() ? "Id" : ValueMember;

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);
            if (change.Property == DisplayMemberProperty)
            {
                UpdateDefaultItemTemplate();
                UpdateItemTemplate();
            }
            else if (change.Property == ItemTemplateProperty)
            {
                UpdateItemTemplate();
            }
            else if (change.Property == SelectedItemProperty)
            {
                // Skipped while TryUpdateSelectedItem is setting the selection from EditorValue,
                // so value → selection → value does not loop.
                if (!ParameterChangedLocker.IsLocked)
                {
                    TryUpdateEditorValueFromSelectedItem();
                }
                if (realEditor is ListBox listBox)
                {
                    // Mirrors the selection into the list box under the lock so
                    // ListBoxOnPropertyChanged does not echo it.
                    RealEditorPropertyChangedLocker.DoLockedAction(() => listBox.SelectedItem = SelectedItem);
                }
            }
            else if (change.Property == ValueMemberProperty || change.Property == EditorValueTypeProperty)
            {
                // A new value member or value type changes how items match the value, so the
                // selection and value are reconciled again.
                SyncEditorValueWithSelection();
            }
            else if (change.Property == EditorValueProperty && !EditorValueChangedLocker.IsLocked)
            {
                // Only outside EditorValue changes reach here. Changes made from the selection are
                // locked out, and the matching item is then looked up.
                TryUpdateSelectedItem(null);
            }
            else if (change.Property == ReadOnlyProperty || change.Property == EditorModeProperty)
            {
                UpdateHitTestVisibility();
            }
            else if (change.Property == ItemsSourceProperty)
            {
                // The source is replaced first so the re-sync below searches the new items.
                CheckAndUpdateItemsSource(change.OldValue);
                SyncEditorValueWithSelection();
            }
        }

        /// <summary>
        /// Case by case: non-enum → enum or non-enum → non-enum updates the list box before the
        /// ":enumSelector" pseudo-class is set. Enum → non-enum updates it after. Enum → enum
        /// updates it both before and after.
        /// </summary>
        private void CheckAndUpdateItemsSource(object oldItems)
        {
            var isEnumSource = IsEnumSource();
            var oldItemsIsEnum = EnumItemsSource.IsEnumItemsSource(oldItems);
            if (isEnumSource || !oldItemsIsEnum)
            {
                UpdateRealEditorItemsSource();
            }
            PseudoClasses.Set(":enumSelector", isEnumSource);
            if (oldItemsIsEnum)
            {
                UpdateRealEditorItemsSource();
            }
        }

        private void TryUpdateEditorValueFromSelectedItem()
        {
            EditorValueChangedLocker.DoLockedAction(() =>
            {
                // Only a selection that is null or found in ItemsSource changes EditorValue; any
                // other item leaves the value as it was.
                if (EditorsDataHelper.SourceContainsItem(ItemsSource, SelectedItem) || SelectedItem == null)
                {
                    TryUpdateValueProperty();
                }
            });
        }

        private void TryUpdateSelectedItem(object newItem = null)
        {
            ParameterChangedLocker.DoLockedAction(
                () =>
                {
                    // A null argument means searching ItemsSource for the item whose
                    // ActualValueMember matches EditorValue under EditorValueType.
                    object newSelectedItem = newItem ?? EditorsDataHelper.FindItem(
                                                 ItemsSource, ActualValueMember, EditorValueType, EditorValue);
                    object oldSelectedItem = newSelectedItem;
                    SelectedItem = newSelectedItem;
                    return oldSelectedItem;
                });
        }

        private void TryUpdateValueProperty()
        {
            // Example: item {Id = 3, Name = "B"} with ValueMember "Id" yields 3. When the member
            // lookup gives null, the item itself becomes the value.
            object value = BaseEditorReflectionHelper.GetPropertyValue(SelectedItem, ActualValueMember) ?? SelectedItem;
            TryUpdateEditorValue(value);
        }

        private void SyncEditorValueWithSelection()
        {
            // If a match is found it is selected. With no match but a selection, the selection's
            // value overwrites EditorValue. If both are null, nothing changes.
            var newItem = EditorsDataHelper.FindItem(ItemsSource, ActualValueMember, EditorValueType, EditorValue);
            if (newItem != null)
            {
                TryUpdateSelectedItem(newItem);
            }
            else if (SelectedItem != null)
            {
                TryUpdateValueProperty();
            }
        }

        private void UpdateHitTestVisibility()
        {
            if (realEditor != null)
            {
                // Clicks reach the list box only when the editor is editable and not
                // inplace-inactive.
                realEditor.IsHitTestVisible = EditorMode != EditorMode.InplaceInactive && !ReadOnly;
            }
        }

        private void UpdateChildrenAppearance()
        {
            // Does nothing until itemsPanel has been found.
            itemsPanel?.Children.ForEach(
                c =>
                {
                    UpdateChildrenClass(c, secondaryAppearanceClass);
                });
        }

        private void UpdateChildrenClass(Control control, string className)
        {
            // The class is added only when this editor has it and the child lacks it, and removed
            // only in the reverse case; otherwise the child is untouched.
            if (Classes.Contains(className) && !control.Classes.Contains(className))
            {
                control.Classes.Add(className);
            }
            else if (!Classes.Contains(className) && control.Classes.Contains(className))
            {
                control.Classes.Remove(className);
            }
        }

        public IEnumerable ItemsSource
        {
            get => itemsSource;
            // SetAndRaise raises only on a real change, and that raise triggers OnPropertyChanged.
            set => SetAndRaise(ItemsSourceProperty, ref itemsSource, value);
        }

        public object SelectedItem
        {
            get => selectedItem;
            set => SetAndRaise(SelectedItemProperty, ref selectedItem, value);
        }

        public GridLength StartItemWidth
        {
            get => GetValue(StartItemWidthProperty);
            set => SetValue(StartItemWidthProperty, value);
        }

        public IDataTemplate ItemTemplate
        {
            get => GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public string ValueMember
        {
            get => GetValue(ValueMemberProperty);
            set => SetValue(ValueMemberProperty, value);
        }

        public string DisplayMember
        {
            get => GetValue(DisplayMemberProperty);
            set => SetValue(DisplayMemberProperty, value);
        }

        /// <summary>
        /// Held while TryUpdateSelectedItem sets SelectedItem, so that the change does not push
        /// back into EditorValue.
        /// </summary>
        private readonly Locker ParameterChangedLocker = new Locker();
    }
}
