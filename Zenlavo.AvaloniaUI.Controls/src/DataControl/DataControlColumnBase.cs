/*
 * Serves as the base for data control columns, exposing the header's alignment, template, content
 * and tooltip as Avalonia properties. Header content feeds a read-only ActualCaption. Each change
 * of Header recomputes it through the overridable GetActualCaption, and each change of
 * ActualCaption passes its old value to an overridable hook.
 */
using Avalonia;
using Avalonia.Controls.Templates;
using Avalonia.Layout;
using Avalonia.Reactive;

namespace Zenlavo.AvaloniaUI.Controls.DataControl {
    public abstract class DataControlColumnBase : StyledElement {
        /// <summary>
        /// Unless set, the header content is centred vertically and aligned left.
        /// </summary>
        public static readonly StyledProperty<VerticalAlignment> HeaderVerticalAlignmentProperty =
            AvaloniaProperty.Register<DataControlColumnBase, VerticalAlignment>(nameof(HeaderVerticalAlignment), VerticalAlignment.Center);
        public static readonly StyledProperty<HorizontalAlignment> HeaderHorizontalAlignmentProperty =
            AvaloniaProperty.Register<DataControlColumnBase, HorizontalAlignment>(nameof(HeaderHorizontalAlignment),
                HorizontalAlignment.Left);
        public static readonly StyledProperty<IDataTemplate> HeaderTemplateProperty =
            AvaloniaProperty.Register<DataControlColumnBase, IDataTemplate>(nameof(HeaderTemplate));
        public static readonly DirectProperty<DataControlColumnBase, object?> HeaderProperty =
            AvaloniaProperty.RegisterDirect<DataControlColumnBase, object?>(nameof(Header),
                o => o.Header, (o, v) => o.Header = v);
        /// <summary>
        /// Registered with no setter, so ActualCaption changes only through the private setter
        /// inside this class.
        /// </summary>
        public static readonly DirectProperty<DataControlColumnBase, object?> ActualCaptionProperty =
            AvaloniaProperty.RegisterDirect<DataControlColumnBase, object?>(nameof(ActualCaption),
                o => o.ActualCaption, null);

        public static readonly DirectProperty<DataControlColumnBase, object?> HeaderToolTipProperty =
            AvaloniaProperty.RegisterDirect<DataControlColumnBase, object?>(nameof(HeaderToolTip),
                o => o.HeaderToolTip, (o, v) => o.HeaderToolTip = v);

        /// <summary>
        /// The handlers fire only when SetAndRaise sees a different value, so assigning the same
        /// Header again does not recompute the caption.
        /// </summary>
        static DataControlColumnBase() {
            HeaderProperty.Changed.AddClassHandler<DataControlColumnBase>((x, e) => x.UpdateActualCaption());
            ActualCaptionProperty.Changed.AddClassHandler<DataControlColumnBase>((x, e) => x.OnActualCaptionPropertyChanged(e.OldValue));
        }

        public VerticalAlignment HeaderVerticalAlignment {
            get { return GetValue(HeaderVerticalAlignmentProperty); }
            set { SetValue(HeaderVerticalAlignmentProperty, value); }
        }

        public HorizontalAlignment HeaderHorizontalAlignment {
            get { return GetValue(HeaderHorizontalAlignmentProperty); }
            set { SetValue(HeaderHorizontalAlignmentProperty, value); }
        }

        public IDataTemplate HeaderTemplate {
            get { return GetValue(HeaderTemplateProperty); }
            set { SetValue(HeaderTemplateProperty, value); }
        }

        object? header;
        public object? Header {
            get { return header; }
            set { SetAndRaise(HeaderProperty, ref header, value); }
        }

        object? actualCaption;
        public object? ActualCaption {
            get { return actualCaption; }
            private set { SetAndRaise(ActualCaptionProperty, ref actualCaption, value); }
        }

        object? headerToolTip;
        public object? HeaderToolTip {
            get { return headerToolTip; }
            set { SetAndRaise(HeaderToolTipProperty, ref headerToolTip, value); }
        }

        /// <summary>
        /// Derived columns can override this to build the caption from more than Header; with no
        /// override the caption mirrors Header, e.g. a Header of "Name" gives an ActualCaption of
        /// "Name".
        /// </summary>
        protected virtual object? GetActualCaption() {
            return Header;
        }

        /// <summary>
        /// Runs automatically only on Header changes, so a derived column whose caption depends on
        /// other values must call this itself when those values change; until the first call,
        /// ActualCaption stays null.
        /// </summary>
        protected void UpdateActualCaption() {
            ActualCaption = GetActualCaption();
        }

        /// <summary>
        /// Called after ActualCaption has taken its new value, with the previous caption as the
        /// argument; the base version does nothing.
        /// </summary>
        protected virtual void OnActualCaptionPropertyChanged(object? oldValue) {
        }
    }
}
