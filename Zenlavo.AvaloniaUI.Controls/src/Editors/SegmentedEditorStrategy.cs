/*
 * Handles Left and Right key presses on a selecting items control by moving focus and selection to
 * the previous or next interactive item. The search starts from the focused container's item, or
 * from the selected item if no container has focus, and EditorsDataHelper walks the items through
 * a callback that records the matching container.
 */
using System;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.Editors {
    public class SegmentedEditorStrategy {
        public static void LeftRightNavigate(KeyEventArgs e, SelectingItemsControl itemsPresenter) {
            IFocusManager focusManager = itemsPresenter?.GetFocusManager();
            // Returns without handling the event when the control is missing or disabled, has no
            // focus manager, or the key is not Left or Right.
            if (itemsPresenter == null || !itemsPresenter.IsEffectivelyEnabled || focusManager == null || e.Key != Key.Left && e.Key != Key.Right)
                return;
            Control currentContainer = itemsPresenter.GetRealizedContainers().FirstOrDefault(x => focusManager.GetFocusedElement() == x);
            object current = currentContainer != null ? itemsPresenter.ItemFromContainer(currentContainer) : itemsPresenter.SelectedItem;
            Control newItemContainer = null;
            // Items with no realized container are rejected, so only realized, interactive items
            // can become the target.
            Func<object, bool> lookUpAction = item => {
                Control container = itemsPresenter.ContainerFromItem(item);
                if (container != null && ComboBoxEditorStrategy.IsInteractiveContainer(container)) {
                    newItemContainer = container;
                    return true;
                }
                return false;
            };
            if (e.Key == Key.Left) {
                EditorsDataHelper.FindPreviousItem(itemsPresenter.Items, current, lookUpAction);
            }
            else {
                EditorsDataHelper.FindNextItem(itemsPresenter.Items, current, lookUpAction);
            }
            // Only ListBoxItem containers take focus and selection.
            if (newItemContainer is ListBoxItem listBoxItem) {
                listBoxItem.Focus(NavigationMethod.Directional, e.KeyModifiers);
                listBoxItem.IsSelected = true;
            }
            // Marked handled even when no new container was found.
            e.Handled = true;
        }
    }
}
