/*
 * A tree-view cell that keeps the indent control's palette in step with row selection and the
 * theme. It recomputes the palette when the row's selection or actual theme variant changes, and
 * after each layout update. Selected applies only when SVG palettes are enabled for node images
 * and the row is selected; otherwise Normal.
 */
namespace Zenlavo.AvaloniaUI.Controls.TreeList.Visuals {
    using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;
    using Zenlavo.AvaloniaUI.Themes;
    using Avalonia;
    using Avalonia.Controls;
    using Avalonia.Controls.Documents;

    public class TreeViewCellControl : TreeListCellControl {
        public TreeViewCellControl(TreeViewRowControl rowControl) : base(rowControl) {
            rowControl.PropertyChanged += OnRowControlPropertyChanged;
        }
        protected new TreeViewControl DataControl => (TreeViewControl)base.DataControl;
        void OnRowControlPropertyChanged(object sender, AvaloniaPropertyChangedEventArgs e) {
            // The theme variant is matched by property name rather than by property object.
            if(e.Property == RowControlBase.IsRowSelectedProperty ||  e.Property.Name == "ActualThemeVariant") {
                UpdatePalette();
            }
        }
        void UpdatePalette() {
            // The indent control exists only after the cell has first been laid out in the
            // hierarchy column.
            if(IndentsControl == null) return;
            SetPaletteMixin.UpdatePalette(IndentsControl, () => DataControl.UseSvgPalettesForNodeImages && RowControl.IsRowSelected ? PaletteState.Selected : PaletteState.Normal);
        }
        protected internal override void UpdateAdditionalElements() {
            // Runs first so that the indent control exists before the palette is applied.
            base.UpdateAdditionalElements();
            UpdatePalette();
        }
    }
}
