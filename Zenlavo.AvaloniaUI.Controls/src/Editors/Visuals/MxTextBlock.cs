/*
 * Draws one line made of an optional prefix, an optional image, an optional hosted control, the
 * main text (plain Text or Inlines) and an optional suffix, laid out left to right in that order.
 * Property changes reset the cached run and paragraph properties and then rebuild or drop the
 * cached TextLayout objects. MeasureOverride recreates any layout that is null and records the
 * available width and height in maxWidth and availableHeight, which later invalidation paths reuse
 * to rebuild layouts without a new measure pass. ArrangeOverride and Render both start from
 * GetRenderPosition and advance through the segments in the same order, so the hosted control
 * lands in the gap that Render skips.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Reflection;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Documents;
using Avalonia.Layout;
using Avalonia.Markup.Xaml.MarkupExtensions;
using Avalonia.Media;
using Avalonia.Media.TextFormatting;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.Editors.Visuals {
    public class MxTextBlock : Control {
        /// <summary>
        /// Resource key bound dynamically to PrefixSuffixForeground the first time a non-null
        /// prefix or suffix is set; see UpdatePrefixSuffix.
        /// </summary>
        internal const string PrefixSuffixForegroundResourceName = "Text/Neutral/Tertiary";
        public static readonly StyledProperty<string> TextProperty;
        public static readonly StyledProperty<IImage> ImageProperty;
        public static readonly StyledProperty<Size> ImageSizeProperty;
        public static readonly StyledProperty<string> PrefixProperty;
        public static readonly StyledProperty<string> SuffixProperty;
        public static readonly StyledProperty<IBrush> PrefixSuffixForegroundProperty;
        public static readonly StyledProperty<HorizontalAlignment> HorizontalContentAlignmentProperty;
        public static readonly StyledProperty<Control?> CustomContentProperty;
        public static readonly StyledProperty<Thickness> CustomContentMarginProperty;
        public static readonly DirectProperty<MxTextBlock, InlineCollection?> InlinesProperty;
        public static readonly StyledProperty<TextDecorationCollection?> TextDecorationsProperty;
        /// <summary>
        /// These four are built lazily through the private properties below; nulling them in
        /// OnPropertyChanged makes the next access rebuild them from the current font values.
        /// </summary>
        private TextParagraphProperties? textParagraphProperties;
        private TextParagraphProperties? prefixSuffixTextParagraphProperties;
        private TextRunProperties? textRunProperties;
        private TextRunProperties? prefixSuffixTextRunProperties;
        /// <summary>
        /// Reused across layouts: UpdateTextSourceIfNeeded swaps new text or runs into the existing
        /// instance when its kind matches the current mode, and replaces it otherwise.
        /// </summary>
        private ITextSource? textSource;
        private TextLayout? textLayout;
        private TextLayout? prefixLayout;
        private TextLayout? suffixLayout;
        private InlineCollection? inlines;
        /// <summary>
        /// Width and height from the last MeasureOverride call. A positive infinity width means the
        /// control sizes to its content, so text changes need a new measure rather than only a
        /// repaint.
        /// </summary>
        private double maxWidth;
        private double availableHeight;
        /// <summary>
        /// Kept so the dynamic resource binding is created only once per instance.
        /// </summary>
        private IDisposable? prefixSuffixForegroundBinding;
        /// <summary>
        /// Set when Render runs before measure is valid, so that MeasureOverride requests the
        /// repaint that was skipped.
        /// </summary>
        private bool invalidateVisualAfterMeasure;
        /// <summary>
        /// Cached handle to the non-public BuildTextRun method of Inline. The failed flag is set if
        /// the lookup throws, and from then on Inlines are ignored and plain Text is used.
        /// </summary>
        private MethodInfo? buildTextRunMethod;
        private bool failed;
        /// <summary>
        /// ImageSize defaults to NaN in both dimensions, which DrawImageIfNeeded treats as no
        /// requested size. A change to CustomContentMargin drops the text layout and remeasures
        /// because it alters the width left for text, while ImageSize and
        /// HorizontalContentAlignment changes only repaint.
        /// </summary>
        static MxTextBlock() {
            TextProperty = AvaloniaProperty.Register<MxTextBlock, string?>("Text", null);
            ImageProperty = AvaloniaProperty.Register<MxTextBlock, IImage>("Image");
            ImageSizeProperty = AvaloniaProperty.Register<MxTextBlock, Size>("ImageSize", new Size(double.NaN, double.NaN));
            PrefixProperty = AvaloniaProperty.Register<MxTextBlock, string?>("Prefix");
            SuffixProperty = AvaloniaProperty.Register<MxTextBlock, string?>("Suffix");
            CustomContentProperty = AvaloniaProperty.Register<MxTextBlock, Control?>("CustomContent");
            CustomContentMarginProperty = AvaloniaProperty.Register<MxTextBlock, Thickness>("CustomContentMargin");
            PrefixSuffixForegroundProperty = AvaloniaProperty.Register<MxTextBlock, IBrush?>("PrefixSuffixForeground");
            HorizontalContentAlignmentProperty = AvaloniaProperty.Register<MxTextBlock, HorizontalAlignment>("HorizontalContentAlignment", HorizontalAlignment.Stretch);
            InlinesProperty = AvaloniaProperty.RegisterDirect<MxTextBlock, InlineCollection?>("Inlines", (MxTextBlock o) => o.Inlines, (MxTextBlock o, InlineCollection? v) => o.Inlines = v);
            // Shares the TextDecorations property of Inline, and the value is passed into
            // GenericTextRunProperties in CreateTextRunProperties.
            TextDecorationsProperty = Inline.TextDecorationsProperty.AddOwner<MxTextBlock>();
            TextProperty.Changed.AddClassHandler<MxTextBlock>((x, e) => x.OnTextChanged());
            InlinesProperty.Changed.AddClassHandler<MxTextBlock>((x, e) => x.OnInlinesChanged((InlineCollection?)e.OldValue));
            ImageProperty.Changed.AddClassHandler<MxTextBlock>((x, e) => x.OnImageChanged());
            ImageSizeProperty.Changed.AddClassHandler<MxTextBlock>((x, e) => x.InvalidateVisual());
            PrefixProperty.Changed.AddClassHandler<MxTextBlock>((x, e) => x.OnPrefixChanged());
            SuffixProperty.Changed.AddClassHandler<MxTextBlock>((x, e) => x.OnSuffixChanged());
            CustomContentProperty.Changed.AddClassHandler<MxTextBlock>((x, e) => x.OnCustomContentChanged((Control?)e.OldValue));
            CustomContentMarginProperty.Changed.AddClassHandler<MxTextBlock>((x, e) => { x.textLayout = null; x.InvalidateMeasure(); });
            HorizontalContentAlignmentProperty.Changed.AddClassHandler<MxTextBlock>((x, e) => x.InvalidateVisual());
        }
        /// <summary>
        /// Assigning through the property raises InlinesProperty.Changed, which hooks
        /// CollectionChanged on the new collection.
        /// </summary>
        public MxTextBlock() {
            Inlines = new InlineCollection();
        }
        public string? Text {
            get { return GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
        public IImage? Image {
            get { return GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }
        public Size ImageSize {
            get { return GetValue(ImageSizeProperty); }
            set { SetValue(ImageSizeProperty, value); }
        }
        public string? Prefix {
            get { return GetValue(PrefixProperty); }
            set { SetValue(PrefixProperty, value); }
        }
        public string? Suffix {
            get { return GetValue(SuffixProperty); }
            set { SetValue(SuffixProperty, value); }
        }
        public Control? CustomContent {
            get { return GetValue(CustomContentProperty); }
            set { SetValue(CustomContentProperty, value); }
        }
        public Thickness CustomContentMargin {
            get { return GetValue(CustomContentMarginProperty); }
            set { SetValue(CustomContentMarginProperty, value); }
        }
        public IBrush? PrefixSuffixForeground {
            get { return GetValue(PrefixSuffixForegroundProperty); }
            set { SetValue(PrefixSuffixForegroundProperty, value); }
        }
        public HorizontalAlignment HorizontalContentAlignment {
            get { return GetValue(HorizontalContentAlignmentProperty); }
            set { SetValue(HorizontalContentAlignmentProperty, value); }
        }
        public InlineCollection? Inlines {
            get => inlines;
            set => SetAndRaise(InlinesProperty, ref inlines, value);
        }
        public TextDecorationCollection? TextDecorations {
            get { return GetValue(TextDecorationsProperty); }
            set { SetValue(TextDecorationsProperty, value); }
        }
        internal TextLayout? TextLayout => textLayout;
        private FontFamily FontFamily => TextElement.GetFontFamily(this);
        private FontStyle FontStyle => TextElement.GetFontStyle(this);
        private FontWeight FontWeight => TextElement.GetFontWeight(this);
        private FontStretch FontStretch => TextElement.GetFontStretch(this);
        private double FontSize => TextElement.GetFontSize(this);
        private IBrush? Foreground => TextElement.GetForeground(this);
        private TextWrapping TextWrapping => TextBlock.GetTextWrapping(this);
        private TextTrimming TextTrimming => TextBlock.GetTextTrimming(this);
        /// <summary>
        /// Font values and the brush are captured when first accessed; OnPropertyChanged clears
        /// these caches when any of them changes.
        /// </summary>
        private TextRunProperties TextRunProperties => textRunProperties ??= CreateTextRunProperties(Foreground);
        private TextRunProperties PrefixSuffixTextRunProperties => prefixSuffixTextRunProperties ??= CreateTextRunProperties(PrefixSuffixForeground);
        private TextParagraphProperties TextParagraphProperties => textParagraphProperties ??= CreateTextParagraphProperties(TextRunProperties);
        private TextParagraphProperties PrefixSuffixTextParagraphProperties => prefixSuffixTextParagraphProperties ??= CreateTextParagraphProperties(PrefixSuffixTextRunProperties);
        private TextRunProperties CreateTextRunProperties(IBrush? foreground) {
            return new GenericTextRunProperties(new Typeface(FontFamily, FontStyle, FontWeight, FontStretch),
                    FontSize, TextDecorations, foreground);
        }
        /// <summary>
        /// Paragraph alignment is fixed to left, and horizontal placement is done by
        /// GetRenderPosition instead.
        /// </summary>
        private TextParagraphProperties CreateTextParagraphProperties(TextRunProperties textRunProperties) {
            return new GenericTextParagraphProperties(FlowDirection,
                TextAlignment.Left, true, false, textRunProperties,
                TextWrapping, double.NaN, 0, 0);
        }
        /// <summary>
        /// The width left for the main text is the available width minus every other segment.
        /// Example: available 200, prefix 30, suffix 20, a 16-wide image and a 40-wide hosted
        /// control with margins 4 and 4 leave 200 - 30 - 20 - 16 - 48 = 86. Prefix and suffix
        /// widths come from the cached layouts, and the hosted control width from its DesiredSize,
        /// so both must be current.
        /// </summary>
        private TextLayout CreateTextLayout(Size availableSize) {
            UpdateTextSourceIfNeeded(availableSize);
            double width = availableSize.Width;
            width -= GetPrefixWidth();
            width -= GetSuffixWidth();
            width -= Image?.Size.Width ?? 0d;
            if (CustomContent != null) {
                width -= CustomContent.DesiredSize.Width + CustomContentMargin.Left + CustomContentMargin.Right;
            }
            return new TextLayout(textSource, TextParagraphProperties, TextTrimming, width);
        }
        /// <summary>
        /// Uses plain Text when there are no inlines or the reflection lookup has failed; otherwise
        /// builds one run list from every inline.
        /// </summary>
        private void UpdateTextSourceIfNeeded(Size blockSize) {
            if (Inlines is null || Inlines.Count == 0 || failed) {
                UpdateSimpleTextSource();
                return;
            }
            // The lookup runs once per instance and is cached in buildTextRunMethod.
            if (buildTextRunMethod == null) {
                try {
                    buildTextRunMethod = typeof(Inline).GetMethod("BuildTextRun", BindingFlags.NonPublic | BindingFlags.Instance);
                } catch(Exception) {
                    failed = true;
                    UpdateSimpleTextSource();
                    return;
                }
            }
            // Each inline appends its own runs to the shared list, with the block size passed as
            // the second argument.
            var runs = new List<TextRun>();
            foreach (var inline in inlines!) {
                buildTextRunMethod!.Invoke(inline, new object?[] { runs, blockSize });
            }
            // An existing InlinesTextSource is updated in place rather than replaced.
            if(textSource is InlinesTextSource src) {
                src.TextRuns = runs;
            } else {
                textSource = new InlinesTextSource(runs);
            }
        }
        private void UpdateSimpleTextSource() {
            if (textSource is SimpleTextSource src) {
                src.SetText(Text);
            } else {
                textSource = new SimpleTextSource(Text, TextRunProperties);
            }
        }
        /// <summary>
        /// Font changes discard the run properties and the text source because both capture
        /// typeface, size, decorations and brush when created. Font and paragraph changes both
        /// rebuild the main, prefix and suffix layouts at once from the last measured size,
        /// resetting each paragraph-properties cache just before the layouts that read it, and then
        /// repaint.
        /// </summary>
        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            base.OnPropertyChanged(change);
            if (IsFontProperty(change.Property)) {
                textRunProperties = null;
                prefixSuffixTextRunProperties = null;
                textSource = null;
            }

            if (IsFontProperty(change.Property) || IsTextProperty(change.Property)) {
                textParagraphProperties = null;
                textLayout = CreateTextLayout(new Size(maxWidth, availableHeight));
                prefixSuffixTextParagraphProperties = null;
                prefixLayout = CreatePrefixSuffixTextLayoutIfNeeded(Prefix);
                suffixLayout = CreatePrefixSuffixTextLayoutIfNeeded(Suffix);
                InvalidateVisual();
            }
        }
        /// <summary>
        /// Includes both foreground brushes and the decorations, since they are baked into
        /// TextRunProperties.
        /// </summary>
        private bool IsFontProperty(AvaloniaProperty property) {
            return property == TextElement.FontFamilyProperty
                || property == TextElement.FontStyleProperty
                || property == TextElement.FontWeightProperty
                || property == TextElement.FontStretchProperty
                || property == TextElement.FontSizeProperty
                || property == TextElement.ForegroundProperty
                || property == PrefixSuffixForegroundProperty
                || property == TextDecorationsProperty;
        }
        /// <summary>
        /// Properties that affect paragraph settings or trimming but not run properties.
        /// </summary>
        private bool IsTextProperty(AvaloniaProperty property) {
            return property == TextBlock.TextAlignmentProperty ||
                property == FlowDirectionProperty ||
                property == TextBlock.TextWrappingProperty ||
                property == TextBlock.TextTrimmingProperty;
        }
        private void OnTextChanged() {
            InvalidateTextLayout();
        }
        /// <summary>
        /// When sized to content, a change can alter the desired width, so a remeasure is
        /// requested; with a bounded width the control keeps its size and only repaints.
        /// </summary>
        void InvalidateMeasureOrVisual() {
            if(IsMeasureValid && double.IsPositiveInfinity(maxWidth)) {
                InvalidateMeasure();
            } else {
                InvalidateVisual();
            }
        }
        /// <summary>
        /// The hosted control is arranged after the image, so a change in image width moves it.
        /// </summary>
        void OnImageChanged() {
            InvalidateTextLayout();
            if(CustomContent != null) {
                InvalidateArrange();
            }
        }
        private void OnPrefixChanged() {
            UpdatePrefixSuffix(x => prefixLayout = x, Prefix);
        }
        private void OnSuffixChanged() {
            UpdatePrefixSuffix(x => suffixLayout = x, Suffix);
        }
        /// <summary>
        /// The first non-null prefix or suffix binds the foreground to the theme resource, and
        /// later calls reuse that binding. When measure is valid, the layout is rebuilt now so that
        /// InvalidateTextLayout sees the new prefix or suffix width. Otherwise it is nulled, and
        /// MeasureOverride rebuilds it.
        /// </summary>
        void UpdatePrefixSuffix(Action<TextLayout?> setTextLayout, string? textValue) {
            if(prefixSuffixForegroundBinding is null && textValue is not null) {
                var bindingBase = new DynamicResourceExtension(PrefixSuffixForegroundResourceName);
                prefixSuffixForegroundBinding = this.Bind(PrefixSuffixForegroundProperty, bindingBase);
            }
            if(IsMeasureValid) {
                setTextLayout(CreatePrefixSuffixTextLayoutIfNeeded(textValue));
                InvalidateTextLayout();
            } else {
                setTextLayout(null);
                InvalidateTextLayout();
            }
            InvalidateMeasureOrVisual();
        }
        /// <summary>
        /// Null or empty text gives no layout, which the width and draw helpers treat as zero
        /// width. Width and height are unbounded, so a prefix or suffix never wraps or trims.
        /// </summary>
        TextLayout? CreatePrefixSuffixTextLayoutIfNeeded(string? textValue) {
            if(string.IsNullOrEmpty(textValue)) {
                return null;
            }
            return new TextLayout(new SimpleTextSource(textValue!, PrefixSuffixTextRunProperties),
                PrefixSuffixTextParagraphProperties, null, double.PositiveInfinity, double.PositiveInfinity);
        }
        /// <summary>
        /// There are three cases. Before a valid measure, the layout is only dropped for
        /// MeasureOverride to rebuild. When sized to content, it is dropped and remeasured because
        /// the width may change. With a bounded width, it is rebuilt at once and remeasured only if
        /// its height moves by more than 0.5, for example from 16 to 32 after wrapping onto a
        /// second line; otherwise the control just repaints.
        /// </summary>
        void InvalidateTextLayout() {
            if(IsMeasureValid) {
                if(double.IsPositiveInfinity(maxWidth)) {
                    textLayout = null;
                    InvalidateMeasure();
                } else {
                    double textHeight = textLayout!.Height;
                    textLayout = CreateTextLayout(new Size(maxWidth, availableHeight));
                    if(!Avalonia.Utilities.MathUtilities.AreClose(textLayout.Height, textHeight, 0.5)) {
                        InvalidateMeasure();
                    } else {
                        InvalidateVisual();
                    }
                }
            } else {
                textLayout = null;
            }
        }
        /// <summary>
        /// Setting the logical parent and adding a visual child makes the hosted control take part
        /// in layout and rendering. Dropping the text layout makes its width be recomputed around
        /// the control's size on the next measure.
        /// </summary>
        private void OnCustomContentChanged(Control? oldValue) {
            if(CustomContent != null) {
                ((ISetLogicalParent)CustomContent).SetParent(this);
                VisualChildren.Add(CustomContent);
            }
            if(oldValue != null) {
                ((ISetLogicalParent)oldValue).SetParent(null);
                VisualChildren.Remove(oldValue);
            }
            textLayout = null;
            InvalidateMeasure();
        }
        /// <summary>
        /// Desired width is the sum of all segments, with the text width rounded up including its
        /// trailing overhang. Desired height is the larger of the hosted control height and the
        /// text height. The hosted control is measured before the text layout is built because
        /// CreateTextLayout subtracts its DesiredSize.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize) {
            if(prefixLayout is null) { prefixLayout = CreatePrefixSuffixTextLayoutIfNeeded(Prefix); }
            if(suffixLayout is null) { suffixLayout = CreatePrefixSuffixTextLayoutIfNeeded(Suffix); }
            double totalWidth = GetPrefixWidth();
            totalWidth += GetSuffixWidth();
            totalWidth += Image?.Size.Width ?? 0;
            double textHeight = 0d;
            if(CustomContent != null) {
                CustomContent.Measure(new Size(double.PositiveInfinity, availableSize.Height));
                totalWidth += CustomContent.DesiredSize.Width + CustomContentMargin.Left + CustomContentMargin.Right;
                textHeight = CustomContent.DesiredSize.Height;
            }
            // Rebuilt when missing or when the available width differs from the previous measure.
            if(textLayout is null || maxWidth != availableSize.Width) {
                textLayout = CreateTextLayout(availableSize);
            }
            totalWidth += Math.Ceiling(textLayout.Width + textLayout.OverhangTrailing);
            textHeight = Math.Max(textHeight, textLayout.Height);
            maxWidth = availableSize.Width;
            availableHeight = availableSize.Height;
            if(this.invalidateVisualAfterMeasure) {
                InvalidateVisual();
                this.invalidateVisualAfterMeasure = false;
            }
            // With a bounded width the control claims all of it, and GetRenderPosition aligns the
            // content inside that width.
            return double.IsPositiveInfinity(maxWidth) ? new Size(totalWidth, textHeight) : new Size(availableSize.Width, textHeight);
        }
        /// <summary>
        /// Places the hosted control after the start offset, the prefix, the image and its left
        /// margin, matching the order Render draws in, and gives it the full height.
        /// </summary>
        protected override Size ArrangeOverride(Size finalSize) {
            if(CustomContent != null) {
                double renderPosition = GetRenderPosition(finalSize.Width);
                renderPosition += GetPrefixWidth();
                if(Image is not null) {
                    renderPosition += Image.Size.Width;
                }
                renderPosition += CustomContentMargin.Left;
                CustomContent.Arrange(new Rect(new Point(renderPosition, 0), new Size(CustomContent.DesiredSize.Width, finalSize.Height)));
            }
            return finalSize;
        }
        /// <summary>
        /// Each part is rounded up separately. Example: leading overhang 0.4, width 24.3, trailing
        /// overhang 0.2 and Margin.Left 4 give 1 + ceil(28.5) = 30. The control's own left margin
        /// is counted as the gap after the prefix.
        /// </summary>
        double GetPrefixWidth() {
            return prefixLayout is null ? 0 : Math.Ceiling(prefixLayout.OverhangLeading)
                + Math.Ceiling(prefixLayout.Width + prefixLayout.OverhangTrailing + Margin.Left);
        }
        /// <summary>
        /// Computed the same way as the prefix width, with Margin.Right included instead of
        /// Margin.Left.
        /// </summary>
        double GetSuffixWidth() {
            return suffixLayout is null ? 0 : Math.Ceiling(suffixLayout.OverhangLeading)
                + Math.Ceiling(suffixLayout.Width + suffixLayout.OverhangTrailing + Margin.Right);
        }
        /// <summary>
        /// Draws the prefix, then the image, skips space for the hosted control, then draws the
        /// main text and the suffix. Filling the bounds with a transparent brush makes pointer hit
        /// testing cover the empty space too.
        /// </summary>
        public override void Render(DrawingContext context) {
            if(!IsMeasureValid) {
                invalidateVisualAfterMeasure = true;
                return;
            }
            double totalWidth = GetRenderPosition(Bounds.Width);
            Rect backgroundRect = new Rect(new Point(0, 0), Bounds.Size);
            context.DrawRectangle(Brushes.Transparent, null, backgroundRect);
            totalWidth = DrawTextLayoutIfNeeded(context, totalWidth, prefixLayout, Margin.Left);
            totalWidth = DrawImageIfNeeded(context, totalWidth, Image, ImageSize);
            if(CustomContent != null) {
                totalWidth += CustomContent.DesiredSize.Width + CustomContentMargin.Left + CustomContentMargin.Right;
            }
            if(textLayout != null) {
                totalWidth = DrawTextLayoutIfNeeded(context, totalWidth, textLayout, Margin!.Right);
            }
            totalWidth = DrawTextLayoutIfNeeded(context, totalWidth, suffixLayout, 0);
        }
        /// <summary>
        /// Left and Stretch start at zero. Otherwise the free space is the width minus every
        /// segment; Right uses all of it, and Center halves it and rounds up. Example: width 200
        /// with segments totalling 120 gives 80 for Right and 40 for Center.
        /// </summary>
        double GetRenderPosition(double totalWidth) {
            double renderPosition = 0d;
            if(HorizontalContentAlignment is HorizontalAlignment.Left or HorizontalAlignment.Stretch) {
                return renderPosition;
            }
            renderPosition = totalWidth - Math.Ceiling(textLayout!.Width + textLayout.OverhangTrailing);
            if(prefixLayout != null) {
                renderPosition -= Math.Ceiling(prefixLayout.OverhangLeading)
                    + Math.Ceiling(prefixLayout.Width + prefixLayout.OverhangTrailing + Margin.Left);
            }
            if(suffixLayout != null) {
                renderPosition -= Math.Ceiling(suffixLayout.OverhangLeading)
                    + Math.Ceiling(suffixLayout.Width + suffixLayout.OverhangTrailing + Margin.Right);
            }
            if(Image != null) {
                renderPosition -= Image.Size.Width;
            }
            if(CustomContent != null) {
                renderPosition -= CustomContent.DesiredSize.Width + CustomContentMargin.Left + CustomContentMargin.Right;
            }
            if(HorizontalContentAlignment == HorizontalAlignment.Center) {
                renderPosition = Math.Ceiling(renderPosition / 2d);
            }
            return renderPosition;
        }
        /// <summary>
        /// Centers the layout vertically and returns the offset after it, using the same rounding
        /// as GetPrefixWidth so drawn and measured widths agree.
        /// </summary>
        double DrawTextLayoutIfNeeded(DrawingContext context, double hOffset, TextLayout? renderText, double padding) {
            if(renderText != null) {
                hOffset += Math.Ceiling(renderText.OverhangLeading);
                renderText.Draw(context, new Point(hOffset, (Bounds.Height - renderText.Height) / 2));
                hOffset += Math.Ceiling(renderText.Width + renderText.OverhangTrailing + padding);
            }
            return hOffset;
        }
        /// <summary>
        /// When ImageSize has a width, the image is shifted left by half the difference between its
        /// natural width and that width, but it is drawn at its natural size and the offset still
        /// advances by its natural width. Example: natural width 24 and ImageSize width 16 shift it
        /// 4 to the left.
        /// </summary>
        double DrawImageIfNeeded(DrawingContext context, double hOffset, IImage? image, Size imageSize) {
            Point imageRenderPosition = new Point();
            if(image != null) {
                double excessWidth = double.IsNaN(imageSize.Width) ? 0 : (image.Size.Width - imageSize.Width) / 2;
                imageRenderPosition = new Point(hOffset - excessWidth, (Bounds.Height - Image!.Size.Height) / 2);
                context.DrawImage(Image, new Rect(imageRenderPosition, Image.Size));
                hOffset += Image.Size.Width;
            }
            return hOffset;
        }
        /// <summary>
        /// Moves the CollectionChanged handler from the old collection to the new one, so only the
        /// current collection triggers relayout.
        /// </summary>
        private void OnInlinesChanged(InlineCollection? oldValue) {
            if(oldValue is not null) {
                oldValue.CollectionChanged -= Inlines_CollectionChanged;
            }
            if(Inlines is not null) {
                Inlines.CollectionChanged += Inlines_CollectionChanged;
            }
            AddInlinesToLogicalTree();
            InvalidateTextLayout();
        }
        /// <summary>
        /// Logical children are set to exactly the current inlines, which places them in this
        /// control's logical tree.
        /// </summary>
        private void AddInlinesToLogicalTree() {
            LogicalChildren.Clear();
            if(Inlines != null) {
                LogicalChildren.AddRange(Inlines);
            }
        }
        private void Inlines_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e) {
            AddInlinesToLogicalTree();
            InvalidateTextLayout();
        }
        /// <summary>
        /// Serves the Text string from any index as a single run with fixed properties; null text
        /// is stored as empty.
        /// </summary>
        class SimpleTextSource : ITextSource {
            private string? text;
            private readonly TextRunProperties defaultProperties;
            public SimpleTextSource(string? text, TextRunProperties defaultProperties) {
                SetText(text);
                this.defaultProperties = defaultProperties;
            }
            public void SetText(string? text) {
                this.text = text ?? string.Empty;
            }
            /// <summary>
            /// An index at or past the end returns an end-of-paragraph run, so empty text gives a
            /// paragraph with no characters.
            /// </summary>
            public TextRun? GetTextRun(int textSourceIndex) {
                if(textSourceIndex > text!.Length) {
                    return new TextEndOfParagraph();
                }
                var runText = text.AsMemory(textSourceIndex);
                if(runText.IsEmpty) {
                    return new TextEndOfParagraph();
                }
                return new TextCharacters(runText, defaultProperties);
            }
        }
        /// <summary>
        /// Maps a character index onto a flat list of runs by walking the list and summing run
        /// lengths.
        /// </summary>
        class InlinesTextSource : ITextSource {
            public InlinesTextSource(IReadOnlyList<TextRun> textRuns) {
                this.TextRuns = textRuns;
            }
            public IReadOnlyList<TextRun> TextRuns { get; set; }
            /// <summary>
            /// Example: with runs of lengths 5 and 3 and index 6, the first run is skipped and the
            /// offset becomes 5, then the second run contains the index, so its characters from
            /// position 1 onward are returned. Zero-length runs are skipped, non-character runs are
            /// returned whole, and an index past the total length gives an end-of-paragraph run.
            /// </summary>
            public TextRun? GetTextRun(int textSourceIndex) {
                int offset = 0;
                foreach(var run in TextRuns) {
                    if(run.Length == 0) { continue; }
                    if(textSourceIndex >= offset + run.Length) {
                        offset += run.Length;
                        continue;
                    }
                    if(run is not TextCharacters cs) {
                        return run;
                    }
                    int start = Math.Max(0, textSourceIndex - offset);
                    return new TextCharacters(cs.Text.Slice(start), cs.Properties);
                }
                return new TextEndOfParagraph();
            }
        }
    }
}
