/*
 * A headered content control keeps four header alignment settings and a ShowHeader flag as styled
 * properties. It mirrors ShowHeader into the :showHeader pseudoclass so styles can react to it.
 * The pseudoclass is set when the template is applied and again whenever ShowHeader changes.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Layout;

namespace Zenlavo.AvaloniaUI.Controls.Editors {
    public class GroupBox : HeaderedContentControl {
        /// <summary>
        /// Both horizontal alignments default to Left and both vertical ones to Stretch; this class
        /// only stores the four values and never reads them.
        /// </summary>
        public static readonly StyledProperty<HorizontalAlignment> HeaderHorizontalAlignmentProperty =
            AvaloniaProperty.Register<GroupBox, HorizontalAlignment>
                (nameof(HeaderHorizontalAlignment), HorizontalAlignment.Left);
        public static readonly StyledProperty<HorizontalAlignment> HeaderHorizontalContentAlignmentProperty =
            AvaloniaProperty.Register<GroupBox, HorizontalAlignment>
                (nameof(HeaderHorizontalContentAlignment), HorizontalAlignment.Left);
        public static readonly StyledProperty<VerticalAlignment> HeaderVerticalAlignmentProperty =
            AvaloniaProperty.Register<GroupBox, VerticalAlignment>
                (nameof(HeaderVerticalAlignment), VerticalAlignment.Stretch);
        public static readonly StyledProperty<VerticalAlignment> HeaderVerticalContentAlignmentProperty =
            AvaloniaProperty.Register<GroupBox, VerticalAlignment>
                (nameof(HeaderVerticalContentAlignment), VerticalAlignment.Stretch);
        /// <summary>
        /// Defaults to true, so the :showHeader pseudoclass is on unless ShowHeader is turned off.
        /// </summary>
        public static readonly StyledProperty<bool> ShowHeaderProperty =
            AvaloniaProperty.Register<GroupBox, bool>(nameof(ShowHeader), true);

        /// <summary>
        /// Pseudoclass name passed to PseudoClasses.Set; Avalonia pseudoclass names begin with a
        /// colon.
        /// </summary>
        protected const string showHeader = ":showHeader";

        public HorizontalAlignment HeaderHorizontalAlignment {
            get { return GetValue(HeaderHorizontalAlignmentProperty); }
            set { SetValue(HeaderHorizontalAlignmentProperty, value); }
        }
        public HorizontalAlignment HeaderHorizontalContentAlignment {
            get { return GetValue(HeaderHorizontalContentAlignmentProperty); }
            set { SetValue(HeaderHorizontalContentAlignmentProperty, value); }
        }
        public VerticalAlignment HeaderVerticalAlignment {
            get { return GetValue(HeaderVerticalAlignmentProperty); }
            set { SetValue(HeaderVerticalAlignmentProperty, value); }
        }
        public VerticalAlignment HeaderVerticalContentAlignment {
            get { return GetValue(HeaderVerticalContentAlignmentProperty); }
            set { SetValue(HeaderVerticalContentAlignmentProperty, value); }
        }
        public bool ShowHeader {
            get { return GetValue(ShowHeaderProperty); }
            set { SetValue(ShowHeaderProperty, value); }
        }

        protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
            base.OnApplyTemplate(e);
            // A property left at its default raises no change notification, so this call is what
            // sets the pseudoclass for the initial value.
            UpdateShowHeaderPseudoclass();
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            base.OnPropertyChanged(change);
            if (change.Property == ShowHeaderProperty)
                UpdateShowHeaderPseudoclass();
        }

        void UpdateShowHeaderPseudoclass() {
            // Adds the pseudoclass when ShowHeader is true and removes it when false.
            PseudoClasses.Set(showHeader, ShowHeader);
        }
    }
}
