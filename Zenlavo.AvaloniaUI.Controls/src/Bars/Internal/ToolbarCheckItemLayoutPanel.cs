/*
 * Lays out a toolbar check item, keeping a check box or radio button child in step with the item's
 * style, alignment and checked state. Each measure first copies the style and alignment from the
 * item, then adds, swaps or drops the child and records its size in CheckBoxSize before the base
 * measure runs. Outside menus a ToolbarCheckItemLayoutCalculator lays the item out. When arranging
 * in a toolbar, the child is placed at CheckBoxBounds, which this class never sets itself.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal {
    /// <summary>
    /// Layout panel of a ToolbarCheckItem: outside menus it shows a check box (or radio button,
    /// by CheckBoxStyle) placed before or after the glyph and caption like an editor. With
    /// CheckBoxStyle None the item only shows its pressed state.
    /// </summary>
    public class ToolbarCheckItemLayoutPanel : ToolbarItemLayoutPanel {
        public static readonly StyledProperty<Thickness> CheckBoxMarginProperty =
            AvaloniaProperty.Register<ToolbarCheckItemLayoutPanel, Thickness>(nameof(CheckBoxMargin));

        /// <summary>
        /// Backing fields for the two properties below; MeasureOverride writes them directly,
        /// skipping the setters and their InvalidateMeasure calls during measure.
        /// </summary>
        CheckBoxStyle checkBoxStyle;
        CheckBoxAlignment checkBoxAlignment;

        public Thickness CheckBoxMargin {
            get => GetValue(CheckBoxMarginProperty);
            set => SetValue(CheckBoxMarginProperty, value);
        }
        public CheckBoxStyle CheckBoxStyle {
            get => checkBoxStyle;
            set {
                // Returning early on an equal value avoids rebuilding the child and remeasuring.
                if(checkBoxStyle == value) return;
                checkBoxStyle = value;
                UpdateElementCheckBox();
                InvalidateMeasure();
            }
        }
        public CheckBoxAlignment CheckBoxAlignment {
            get => checkBoxAlignment;
            set {
                if(checkBoxAlignment == value) return;
                checkBoxAlignment = value;
                InvalidateMeasure();
            }
        }
        /// <summary>
        /// Before puts the check box left of the content, After puts it right.
        /// </summary>
        protected internal EditorAlignment CheckAlignment => CheckBoxAlignment == CheckBoxAlignment.After ? EditorAlignment.Right : EditorAlignment.Left;
        protected internal Size CheckBoxSize { get; set; }
        protected internal Rect CheckBoxBounds { get; set; }
        protected internal ToggleButton? ElementCheckBox { get; private set; }
        protected ToolbarCheckItem? CheckItem => Item as ToolbarCheckItem;
        /// <summary>
        /// No box is shown in a menu or with style None.
        /// </summary>
        bool ShowCheckBox => CheckBoxStyle != CheckBoxStyle.None && !IsInMenu;

        /// <summary>
        /// A missing item counts as unchecked.
        /// </summary>
        protected internal void UpdateCheck() {
            if(ElementCheckBox != null)
                ElementCheckBox.IsChecked = CheckItem?.IsChecked ?? false;
        }
        protected virtual void UpdateElementCheckBox() {
            bool radio = CheckBoxStyle == CheckBoxStyle.RadioButton;
            // The existing box is dropped when it should no longer show, or when its kind no
            // longer matches the style; switching to RadioButton style removes a ToolbarCheckBox
            // here so the next block can add a ToolbarRadioButton.
            if(ElementCheckBox != null && (!ShowCheckBox || (ElementCheckBox is ToolbarRadioButton) != radio)) {
                Children.Remove(ElementCheckBox);
                ElementCheckBox = null;
            }
            if(ShowCheckBox && ElementCheckBox == null) {
                ElementCheckBox = radio ? new ToolbarRadioButton() : new ToolbarCheckBox();
                ElementCheckBox.Name = "PART_CheckBox";
                // The item handles the clicks; the box only shows the state.
                ElementCheckBox.IsHitTestVisible = false;
                // Not focusable, so keyboard focus stays with the item rather than the box.
                ElementCheckBox.Focusable = false;
                Children.Add(ElementCheckBox);
            }
            // Runs even when the child is unchanged, so a newly created box starts with the item's
            // current state.
            UpdateCheck();
        }
        protected override Size MeasureOverride(Size availableSize) {
            if(CheckItem != null) {
                // The item is the source of truth, so its values overwrite whatever the setters
                // stored.
                checkBoxStyle = CheckItem.GetCheckBoxStyle();
                checkBoxAlignment = CheckItem.CheckBoxAlignment;
            }
            UpdateElementCheckBox();
            // Taken before base.MeasureOverride so the size is ready when the base measure runs.
            CheckBoxSize = CalcElementSize(ElementCheckBox, ShowCheckBox, availableSize);
            return base.MeasureOverride(availableSize);
        }
        protected override ToolbarItemLayoutCalculatorBase CreateLayoutCalculator() {
            // Items held in a menu keep the base calculator, matching ShowCheckBox being false in
            // menus.
            if(Item != null && Item.HolderType == ToolbarItemsHolderType.Menu)
                return base.CreateLayoutCalculator();
            return new ToolbarCheckItemLayoutCalculator(this);
        }
        protected override Size ArrangeOverrideInToolbar(Size finalSize) {
            var result = base.ArrangeOverrideInToolbar(finalSize);
            // When hidden, the box has already been removed, so there is nothing to arrange.
            if(ShowCheckBox)
                ElementCheckBox?.Arrange(CheckBoxBounds);
            return result;
        }
    }
}
