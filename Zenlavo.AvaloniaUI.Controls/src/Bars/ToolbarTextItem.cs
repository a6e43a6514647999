/*
 * A toolbar text item with three properties, ShowBorder, BorderTemplate and SizeMode. Each
 * property affects measure, and changing any of them invalidates the layout panel. The base
 * toolbar item reads them back through the GetShowBorder, GetCustomBorderTemplate and GetSizeMode
 * overrides, and a selected item always reports a border.
 */
using Avalonia;
using Avalonia.Controls.Templates;
using Avalonia.Layout;

namespace Zenlavo.AvaloniaUI.Controls.Bars {
    public class ToolbarTextItem : ToolbarItem
    {
        public static readonly DirectProperty<ToolbarTextItem, bool> ShowBorderProperty =
           AvaloniaProperty.RegisterDirect<ToolbarTextItem, bool>
            (nameof(ShowBorder), o => o.ShowBorder, (o, value) => o.ShowBorder = value,
                defaultBindingMode: Avalonia.Data.BindingMode.OneWay, unsetValue: true);

        public static readonly StyledProperty<IControlTemplate> BorderTemplateProperty =
                        AvaloniaProperty.Register<ToolbarTextItem, IControlTemplate>(nameof(BorderTemplate),
                        null,
                        defaultBindingMode: Avalonia.Data.BindingMode.OneWay);

        public static readonly DirectProperty<ToolbarTextItem, ToolbarItemSizeMode> SizeModeProperty
            = AvaloniaProperty.RegisterDirect<ToolbarTextItem, ToolbarItemSizeMode>(nameof(SizeMode), o => o.SizeMode, (o, value) => o.SizeMode = value,
                defaultBindingMode: Avalonia.Data.BindingMode.OneWay, unsetValue: ToolbarItemSizeMode.Content);

        static ToolbarTextItem() {
            // Registered once for the type, so changing any of these three properties remeasures
            // the item.
            AffectsMeasure<ToolbarTextItem>(ShowBorderProperty, BorderTemplateProperty, SizeModeProperty);
        }

        /// <summary>
        /// Starts true, matching the property's unset value.
        /// </summary>
        bool showBorder = true;
        public ToolbarTextItem() {
        }
        public bool ShowBorder {
            get { return showBorder; }
            set { SetAndRaise(ShowBorderProperty, ref this.showBorder, value); }
        }
        public ToolbarItemSizeMode SizeMode {
            get { return sizeMode; }
            set { SetAndRaise(SizeModeProperty, ref this.sizeMode, value); }
        }
        public IControlTemplate BorderTemplate {
            get { return  GetValue(BorderTemplateProperty); }
            set { SetValue(BorderTemplateProperty, value); }
        }
        ToolbarItemSizeMode sizeMode;
        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            base.OnPropertyChanged(change);
            if(change.Property == ShowBorderProperty) {
                OnShowBorderChanged();
            }
            else if(change.Property == BorderTemplateProperty) {
                OnBorderTemplateChanged();
            }
            else if(change.Property == SizeModeProperty) {
                OnSizeModeChanged();
            }
        }
        protected override void OnIsSelectedChanged() {
            // Selection changes the reported border only when ShowBorder is false, because
            // GetShowBorder then flips from false to true. With ShowBorder true the result stays
            // true, so no relayout is needed.
            if(!ShowBorder)
                InvalidateLayoutPanel();
            base.OnIsSelectedChanged();
        }
        protected virtual void OnSizeModeChanged() {
            InvalidateLayoutPanel();
        }
        protected virtual void OnBorderTemplateChanged() {
            InvalidateLayoutPanel();
        }
        protected virtual void OnShowBorderChanged() {
            InvalidateLayoutPanel();
        }
        protected internal override bool? GetShowBorder() {
            // Selection overrides ShowBorder. Although the return type is nullable, this override
            // never returns null.
            if (IsSelected) return true;
            return ShowBorder;
        }
        protected internal override IControlTemplate GetCustomBorderTemplate() {
            // A null template is passed through as is, and the caller decides what to draw.
            return BorderTemplate;
        }
        protected internal override ToolbarItemSizeMode GetSizeMode() {
            return SizeMode;
        }
    }
}
