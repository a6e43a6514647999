/*
 * A templated tooltip control shows a toolbar item's caption, hotkey and hint through three
 * bindable direct properties. When it is built through the internal constructor with isGenerated
 * set, it subscribes to the item's PropertyChanged and recomputes Title, Text and IsTextVisible
 * whenever the header, hint or hotkey properties change. The public constructor only stores the
 * item and computes nothing.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal {
    public class ToolbarItemToolTip : TemplatedControl {
        public static readonly DirectProperty<ToolbarItemToolTip, string> TitleProperty =
            AvaloniaProperty.RegisterDirect<ToolbarItemToolTip, string>(nameof(Title), o => o.Title, (o, v) => o.Title = v);
        public static readonly DirectProperty<ToolbarItemToolTip, string> TextProperty =
            AvaloniaProperty.RegisterDirect<ToolbarItemToolTip, string>(nameof(Text), o => o.Text, (o, v) => o.Text = v);
        public static readonly DirectProperty<ToolbarItemToolTip, bool> IsTextVisibleProperty =
            AvaloniaProperty.RegisterDirect<ToolbarItemToolTip, bool>(nameof(IsTextVisible), o => o.IsTextVisible, (o, v) => o.IsTextVisible = v);


        bool mIsTextVisible;
        public bool IsTextVisible {
            get => mIsTextVisible;
            set => SetAndRaise(IsTextVisibleProperty, ref mIsTextVisible, value);
        }
        string mText = string.Empty;
        public string Text {
            get => mText;
            set => SetAndRaise(TextProperty, ref mText, value);
        }
        string mTitle = string.Empty;
        public string Title {
            get => mTitle;
            set => SetAndRaise(TitleProperty, ref mTitle, value);
        }

        public ToolbarItemToolTip(ToolbarItem item) {
            Item = item;
        }
        /// <summary>
        /// Item must be assigned before UpdateToolTip runs, because that method reads Item without
        /// a check. Non-generated tooltips made here still get one initial computation, but they
        /// never refresh.
        /// </summary>
        internal ToolbarItemToolTip(ToolbarItem item, bool isGenerated) {
            IsGenerated = isGenerated;
            Item = item;
            if(IsGenerated)
                Item.PropertyChanged += ItemOnPropertyChanged;
            UpdateToolTip();
        }
        void ItemOnPropertyChanged(object sender, AvaloniaPropertyChangedEventArgs e) {
            if(!IsGenerated)
                return;
            if(e.Property == ToolbarItem.HeaderProperty || e.Property == ToolbarItem.HintProperty ||
               e.Property == ToolbarItem.HotKeyDisplayStringProperty || e.Property == ToolbarItem.HotKeyProperty) {
                UpdateToolTip();
            }
        }
        void UpdateToolTip() {
            // Header counts only when it is a string; otherwise Name is used, and a null Name
            // falls back to empty.
            string header = Item.Header as string ?? Item.Name ?? string.Empty;
            string keyString = Item.HotKeyDisplayString ?? Item.HotKey?.ToString();
            string hk = string.IsNullOrEmpty(keyString) ? string.Empty : ", " + keyString;
            // With header "Save" and key "Ctrl+S" the title is "Save, Ctrl+S". With no header it
            // is ", Ctrl+S", and with no key it is just "Save".
            Title = string.IsNullOrEmpty(header) ? hk : (header + hk);
            Text = Item.Hint;
            // Visibility follows Text, so a null or empty hint hides the hint area.
            IsTextVisible = !string.IsNullOrEmpty(Text);
        }

        public ToolbarItem Item {
            get;
            private set;
        }
        internal bool IsGenerated {
            get;
            set;
        }
        protected override Size MeasureCore(Size availableSize) {
            return base.MeasureCore(availableSize);
        }
        protected override Size ArrangeOverride(Size finalSize) {
            return base.ArrangeOverride(finalSize);
        }
    }
}
