/*
 * Builds a one- or two-line caption for a ribbon item. Any change to Content, IsArrowVisible,
 * AllowWrapContent or IsLarge reruns OnContentChanged. It writes FirstLine and SecondLine through
 * their direct properties, so listeners are notified. Only large items with string content and
 * wrapping allowed are split, at the whitespace nearest the middle. All other content goes whole
 * onto FirstLine.
 */
using System;
using System.Text;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Zenlavo.AvaloniaUI.Controls.Bars.Internal;

namespace Zenlavo.AvaloniaUI.Controls.Ribbon.Internal
{
    public class RibbonItemContentControl : ToolbarItemContentControl
    {
        public static readonly new DirectProperty<RibbonItemContentControl, object> FirstLineProperty =
            AvaloniaProperty.RegisterDirect<RibbonItemContentControl, object>(nameof(FirstLine),
                                                                              o => o.FirstLine,
                                                                              (o, v) => o.FirstLine = v);

        public static readonly new DirectProperty<RibbonItemContentControl, object> SecondLineProperty =
            AvaloniaProperty.RegisterDirect<RibbonItemContentControl, object>(nameof(SecondLine),
                                                                              o => o.SecondLine,
                                                                              (o, v) => o.SecondLine = v);

        public static readonly new DirectProperty<RibbonItemContentControl, bool> AllowWrapContentProperty =
            AvaloniaProperty.RegisterDirect<RibbonItemContentControl, bool>(nameof(AllowWrapContent),
                                                                            o => o.AllowWrapContent,
                                                                            (o, v) => o.AllowWrapContent = v, unsetValue: true);

        /// <summary>
        /// Starts as true to match the property's unsetValue, so wrapping is on by default.
        /// </summary>
        bool allowWrapContent = true;

        public bool AllowWrapContent
        {
            get { return allowWrapContent; }
            set { SetAndRaise(AllowWrapContentProperty, ref allowWrapContent, value); }
        }

        object secondLine;

        public object SecondLine
        {
            get { return secondLine; }
            set { SetAndRaise(SecondLineProperty, ref secondLine, value); }
        }

        object firstLine;

        public object FirstLine
        {
            get { return firstLine; }
            set { SetAndRaise(FirstLineProperty, ref firstLine, value); }
        }


        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);
            // These four properties are everything the split logic reads, so a change to any of
            // them must redo it.
            if (change.Property == ContentProperty ||
                change.Property == IsArrowVisibleProperty ||
                change.Property == AllowWrapContentProperty ||
                change.Property == IsLargeProperty)
            {
                OnContentChanged(change);
            }
        }

        void OnContentChanged(AvaloniaPropertyChangedEventArgs change)
        {
            // Small items show the content unchanged on one line, and SecondLine is null here
            // rather than empty.
            if (!IsLarge)
            {
                FirstLine = Content;
                SecondLine = null;
                return;
            }
            var text = Content as string;
            if (text != null && AllowWrapContent)
            {
                SplitTextIfNeeded(text);
                return;
            }
            // Content that is not a string, or text with wrapping turned off, is shown whole on
            // the first line.
            FirstLine = Content;
            SecondLine = null;
        }

        const int MinimumCharCountToSplit = 4;
        const string EmptyLineString = "";

        /// <summary>
        /// Picks the whitespace index i that minimizes |(length + arrow) - 2i|, the gap closest to
        /// the middle, with a visible arrow counted as one extra character in the second half. Ties
        /// keep the earlier gap, and text with no whitespace gives -1. Example: "Insert New Table
        /// Row" has 20 chars and spaces at 6, 10 and 16, which score 8, 0 and 12, so 10 wins.
        /// </summary>
        int GetSplitPositionIndex(string text)
        {
            int splitPosition = -1;
            int arrowLength = IsArrowVisible ? 1 : 0;
            for (int i = 0; i < text.Length; i++)
            {
                if (char.IsWhiteSpace(text[i]))
                {
                    if (splitPosition == -1)
                    {
                        splitPosition = i;
                    }
                    else
                    {
                        int oldDelta = Math.Abs(text.Length - splitPosition + arrowLength - splitPosition);
                        if (Math.Abs(text.Length - i + arrowLength - i) < oldDelta)
                        {
                            splitPosition = i;
                        }
                    }
                }
            }
            return splitPosition;
        }

        void SplitTextIfNeeded(string text)
        {
            int splitPosition = GetSplitPositionIndex(text);
            // Also catches -1. A gap before index 4, as in "Add Row" splitting at 3, keeps the
            // whole text on the first line, and SecondLine becomes an empty string instead of
            // null.
            if (splitPosition < MinimumCharCountToSplit)
            {
                FirstLine = Content;
                SecondLine = EmptyLineString;
                return;
            }
            var firstLineBuilder = new StringBuilder();
            var secondLineBuilder = new StringBuilder();
            // The split character itself is dropped, and each line skips leading whitespace until
            // its first visible character.
            for (int i = 0; i < text.Length; i++)
            {
                if (i < splitPosition)
                {
                    if (firstLineBuilder.Length != 0 || !char.IsWhiteSpace(text[i]))
                    {
                        firstLineBuilder.Append(text[i]);
                    }
                }
                else if (i > splitPosition)
                {
                    if (secondLineBuilder.Length != 0 || !char.IsWhiteSpace(text[i]))
                    {
                        secondLineBuilder.Append(text[i]);
                    }
                }
            }
            // A tail under three characters does not get its own line. "Save As" splits at 4 but
            // leaves only "As", so the full text stays on the first line.
            if (secondLineBuilder.Length < 3)
            {
                FirstLine = text;
                SecondLine = EmptyLineString;
                return;
            }
            FirstLine = firstLineBuilder.ToString();
            SecondLine = secondLineBuilder.ToString();
        }

        protected internal ToolbarItemArrowControl ArrowControl { get; private set; }

        protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
        {
            base.OnApplyTemplate(e);
            // The arrow part is looked up only if the arrow is visible when the template is
            // applied; otherwise ArrowControl is null.
            ArrowControl = IsArrowVisible ? (ToolbarItemArrowControl)e.NameScope.Find("PART_Arrow") : null;
        }
    }
}
