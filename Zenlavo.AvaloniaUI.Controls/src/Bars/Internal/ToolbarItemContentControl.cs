/*
 * Content control for a toolbar item that gives its template three display flags: whether an arrow
 * is visible, whether the item uses the large layout, and whether access keys are recognized.
 * IsArrowVisible and IsLarge are direct properties backed by fields. RecognizesAccessKey reuses
 * ContentPresenter's styled property.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal {
    public class ToolbarItemContentControl : ContentControl {
        public static readonly DirectProperty<ToolbarItemContentControl, bool> IsArrowVisibleProperty =
            AvaloniaProperty.RegisterDirect<ToolbarItemContentControl, bool>(nameof(IsArrowVisible),
                o => o.IsArrowVisible, (o, v) => o.IsArrowVisible = v);

        /// <summary>
        /// The registered default of true matches the isLarge field initializer; the two must be
        /// changed together, or the reported default will differ from the actual starting value.
        /// </summary>
        public static readonly DirectProperty<ToolbarItemContentControl, bool> IsLargeProperty =
            AvaloniaProperty.RegisterDirect<ToolbarItemContentControl, bool>(nameof(IsLarge),
                o => o.IsLarge, (o, v) => o.IsLarge = v, true);

        /// <summary>
        /// AddOwner shares ContentPresenter's property, so a template presenter can bind to it
        /// directly; for this owner the default is overridden to true.
        /// </summary>
        public static readonly StyledProperty<bool> RecognizesAccessKeyProperty =
            ContentPresenter.RecognizesAccessKeyProperty.AddOwner<ToolbarItemContentControl>(
                new StyledPropertyMetadata<bool>(true)
            );

        private bool isArrowVisible;
        private bool isLarge = true;

        public bool RecognizesAccessKey {
            get => GetValue(RecognizesAccessKeyProperty);
            set => SetValue(RecognizesAccessKeyProperty, value);
        }

        public bool IsArrowVisible {
            get => isArrowVisible;
            set => this.SetAndRaise(IsArrowVisibleProperty, ref isArrowVisible, value);
        }

        public bool IsLarge {
            get => isLarge;
            set => this.SetAndRaise(IsLargeProperty, ref isLarge, value);
        }
    }
}
