/*
 * Adds two attached behaviours to TextBlock and MxTextBlock. ShowTooltipWhenTrimming hooks
 * LayoutUpdated so that after each layout pass the tooltip holds the full text when a text line
 * was collapsed by trimming, and is cleared otherwise. HighlightedText is inherited down the tree
 * and rebuilds the control's Inlines so each case-insensitive match becomes a Run painted with
 * brushes looked up from resources. Those brushes are cached in one static field shared by all
 * controls, and the lookup waits until a control is attached to the visual tree.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Media;
using Avalonia.Media.TextFormatting;
using Avalonia.VisualTree;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.Editors.Visuals;
using Visuals = Zenlavo.AvaloniaUI.Controls.Editors.Visuals;
using Zenlavo.AvaloniaUI.Controls.Utils;
using System.Reactive.Linq;

namespace Zenlavo.AvaloniaUI.Controls.Common {
    public class TextBlockHelper : AvaloniaObject {
        public static readonly AttachedProperty<bool> ShowTooltipWhenTrimmingProperty = AvaloniaProperty.RegisterAttached<TextBlockHelper, Control, bool>("ShowTooltipWhenTrimming");
        /// <summary>
        /// Inherited, so setting it on a container reaches the TextBlock or MxTextBlock controls
        /// below it, and OnHighlightedTextChanged ignores every other control type.
        /// </summary>
        public static readonly AttachedProperty<string> HighlightedTextProperty =
            AvaloniaProperty.RegisterAttached<TextBlockHelper, Control, string>("HighlightedText", inherits: true);

        const string highlightBackgroundBrushResourceName = "HighlightedTextBlockBackgroundBrush";
        const string highlightForegroundBrushResourceName = "HighlightedTextBlockForegroundBrush";
        /// <summary>
        /// Cached background and foreground brushes shared by all controls;
        /// UpdateHighlightAppearance fills it once and skips the lookup while it holds a value.
        /// </summary>
        internal static (IBrush background, IBrush foreground)? highlightAppearance;

        public static void SetShowTooltipWhenTrimming(Control control, bool value) {
            control.SetValue(ShowTooltipWhenTrimmingProperty, value);
        }
        public static bool GetShowTooltipWhenTrimming(Control control) {
            return control.GetValue(ShowTooltipWhenTrimmingProperty);
        }
        public static void SetHighlightedText(Control control, string value) {
            control?.SetValue(HighlightedTextProperty, value);
        }
        public static string GetHighlightedText(Control control) {
            return control?.GetValue(HighlightedTextProperty);
        }
        /// <summary>
        /// Hooks the class-level Changed streams, so a change to either property on any control
        /// runs the handlers below.
        /// </summary>
        static TextBlockHelper() {
            ShowTooltipWhenTrimmingProperty.Changed.Subscribe(x => OnShowTooltipWhenTrimmingChanged(x));
            HighlightedTextProperty.Changed.Subscribe(x => OnHighlightedTextChanged(x));
        }

        static void OnShowTooltipWhenTrimmingChanged(AvaloniaPropertyChangedEventArgs<bool> e) {
            var control = (Control)e.Sender;
            // Changed fires only when the value really changes, so toggling keeps at most one
            // LayoutUpdated handler per control.
            if(e.NewValue.Value)
                control.LayoutUpdated += TextBlock_LayoutUpdated;
            else
                control.LayoutUpdated -= TextBlock_LayoutUpdated;
            // Turning the property on sets the tooltip to the text at once, and the next layout
            // pass replaces it with the result of the trimming check; turning it off clears the
            // tooltip.
            UpdateToolTip(control, e.NewValue.Value);
        }
        static void TextBlock_LayoutUpdated(object? sender, EventArgs e) {
            var control = (Control)sender;
            UpdateToolTip(control, IsTextTrimmed(control));
        }
        static void UpdateToolTip(Control control, bool isTextTrimmed) {
            string text = isTextTrimmed ? GetText(control) : null;
            AvaloniaPropertyHelper.SetStyleValue(control, ToolTip.TipProperty, text);
        }
        static bool IsTextTrimmed(Control control) {
            // Expects a TextBlock or MxTextBlock. A null layout counts as not trimmed.
            TextLayout textLayout = ((control as TextBlock)?.TextLayout) ?? ((Visuals.MxTextBlock)control).TextLayout;
            if(textLayout == null)
                return false;
            // Trimming shows up as a collapsed line, and one collapsed line is enough.
            foreach(TextLine textLine in textLayout.TextLines)
                if(textLine.HasCollapsed)
                    return true;
            return false;
        }

        static void OnHighlightedTextChanged(AvaloniaPropertyChangedEventArgs<string> e) {
            if(e.Sender is not (TextBlock or MxTextBlock))
                return;
            Control control = (Control)e.Sender;
            // The handler is removed first so repeated changes never stack it, and it is added
            // back only while there is something to highlight, so that Text changes are followed.
            control.PropertyChanged -= Control_PropertyChanged;
            if(!string.IsNullOrEmpty(e.NewValue.Value))
                control.PropertyChanged += Control_PropertyChanged;
            UpdateHighlightAppearanceOrSubscribe(control, e.NewValue.Value);
            UpdateInlines(control);
        }
        static void Control_AttachedToVisualTree(object? sender, VisualTreeAttachmentEventArgs e) {
            var control = (Control)sender;
            control.AttachedToVisualTree -= Control_AttachedToVisualTree;
            UpdateHighlightAppearance(control);
            UpdateInlines(control);
        }
        static void Control_PropertyChanged(object? sender, AvaloniaPropertyChangedEventArgs e) {
            // Only a text change matters here, because the match and the inlines must be computed
            // again for the new text.
            if(e.Property == TextBlock.TextProperty || e.Property == Visuals.MxTextBlock.TextProperty) {
                var control = (Control)e.Sender;
                UpdateHighlightAppearanceOrSubscribe(control, GetHighlightedText(control));
                UpdateInlines(control);
            }
        }
        static void UpdateHighlightAppearanceOrSubscribe(Control control, string highlightedText) {
            // No brush lookup is needed unless the text contains the highlight.
            if(HasHighlightedText(control, highlightedText)) {
                // Resources are found through the control's ancestors, so the lookup waits until
                // the control is attached.
                if(control.IsAttachedToVisualTree()) {
                    UpdateHighlightAppearance(control);
                }
                else {
                    // Removing before adding keeps one handler, and Control_AttachedToVisualTree
                    // unhooks itself after it runs.
                    control.AttachedToVisualTree -= Control_AttachedToVisualTree;
                    control.AttachedToVisualTree += Control_AttachedToVisualTree;
                }
            }
        }
        static void UpdateHighlightAppearance(Control control) {
            if(highlightAppearance == null)
                highlightAppearance = (control.FindResource(highlightBackgroundBrushResourceName) as IBrush, control.FindResource(highlightForegroundBrushResourceName) as IBrush);
        }
        static void UpdateInlines(Control control) {
            InlineCollection targetCollection = null;
            if(control is TextBlock) {
                targetCollection = ((TextBlock)control).Inlines;
            }
            else  if(control is Visuals.MxTextBlock) {
                targetCollection = ((Visuals.MxTextBlock)control).Inlines;
            }
            string highlightedText = GetHighlightedText(control);
            // Inlines are rebuilt only when there is a match and at least one brush was found;
            // otherwise any existing inlines are cleared.
            if(HasHighlightedText(control, highlightedText) && HighlightAppearanceValid() && targetCollection != null) {
                targetCollection.Clear();
                // Each match gets a Run with whichever cached brushes are non-null, and
                // CreateInlines turns the text between matches into plain Runs.
                targetCollection.AddRange(CreateInlines(GetText(control), highlightedText, x => {
                    Run inline = new Run(x);
                    var background = highlightAppearance.Value.background;
                    if(background != null)
                        inline.Background = background;
                    var foreground = highlightAppearance.Value.foreground;
                    if(foreground != null)
                        inline.Foreground = foreground;
                    return inline;
                }));
            }
            else {
                if(targetCollection != null && targetCollection.Any()) {
                    targetCollection?.Clear();
                }

            }
        }
        static bool HasHighlightedText(Control control, string highlightedText) {
            string text = GetText(control);
            // The match is current-culture and case-insensitive, the same comparison CreateInlines
            // uses to split the text.
            return !string.IsNullOrEmpty(highlightedText) && !string.IsNullOrEmpty(text) && text.Contains(highlightedText, StringComparison.CurrentCultureIgnoreCase);
        }
        static string GetText(Control control) {
            if(control is TextBlock textBlock)
                return textBlock.Text;
            return ((Visuals.MxTextBlock)control).Text;
        }
        static bool HighlightAppearanceValid() {
            // Valid when at least one of the two brushes was found in resources.
            return highlightAppearance != null && (highlightAppearance.Value.background != null || highlightAppearance.Value.foreground != null);
        }
        /// <summary>
        /// Splits the text into plain Runs and highlighted inlines. For text "Hello hello" and
        /// highlight "LL": a match at 2 gives Run "He" and highlighted "ll", and position becomes
        /// 4. A match at 8 gives Run "o he" and "ll", and position becomes 10. With no further
        /// match, the last character becomes Run "o". Highlighted pieces keep the casing of the
        /// text. Each match advances position by the highlight's length, so callers pass a
        /// non-empty highlight.
        /// </summary>
        internal static List<Inline> CreateInlines(string text, string highlightedText, Func<string, Inline> createSelectedInline) {
            List<Inline> inlines = new List<Inline>();
            int highlightedTextLength = highlightedText.Length;
            int textLength = text.Length;
            int position = 0;
            int searchPosition;
            do {
                searchPosition = text.IndexOf(highlightedText, position, StringComparison.CurrentCultureIgnoreCase);
                if(searchPosition >= 0) {
                    // Skips an empty Run when a match starts right where the previous one ended.
                    if(searchPosition != position) {
                        inlines.Add(new Run(text.Substring(position, searchPosition - position)));
                    }
                    inlines.Add(createSelectedInline(text.Substring(searchPosition, highlightedTextLength)));
                    position = searchPosition + highlightedTextLength;
                }
                else {
                    int textAfterSearchedTextLength = textLength - position;
                    if(textAfterSearchedTextLength > 0) {
                        inlines.Add(new Run(text.Substring(position, textAfterSearchedTextLength)));
                    }
                }
            } while(searchPosition >= 0);
            return inlines;
        }
    }
}
