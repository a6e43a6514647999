/*
 * Templated search bar with a search editor and an optional close button. When the template is
 * applied, it finds both template parts by name and attaches a palette mixin to the close button,
 * disposing the previous attachment if the template is reapplied. The CloseClick command only
 * raises RequestClose, leaving the owner to hide the panel. IsPartOfPanel lets the owner tell
 * whether an input source belongs to the editor or the close button.
 */
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Threading;
using CommunityToolkit.Mvvm.Input;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Zenlavo.AvaloniaUI.Themes;
using System;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals {
    public partial class SearchPanel : TemplatedControl {
        /// <summary>
        /// Direct property backed by the searchText field, registered with a one-way default
        /// binding mode.
        /// </summary>
        public static readonly DirectProperty<SearchPanel, string> SearchTextProperty
            = AvaloniaProperty.RegisterDirect<SearchPanel, string>(nameof(SearchText), o => o.SearchText, (o, v) => o.SearchText = v, null, Avalonia.Data.BindingMode.OneWay);

        public static readonly StyledProperty<HorizontalAlignment> HorizontalContentAlignmentProperty
            = ContentControl.HorizontalContentAlignmentProperty.AddOwner<SearchPanel>();

        public static readonly StyledProperty<int> SearchDelayProperty =
            AvaloniaProperty.Register<SearchPanel, int>(nameof(SearchDelay), 500);
        public static readonly StyledProperty<bool> ShowCloseButtonProperty
            = AvaloniaProperty.Register<SearchPanel, bool>(nameof(ShowCloseButton));


        /// <summary>
        /// Template part names that OnApplyTemplate looks up; a template without them leaves
        /// SearchEditor or CloseButton null.
        /// </summary>
        internal const string SearchEditorElementName = "PART_SearchEditor";
        internal const string CloseButtonElementName = "PART_CloseButton";


        private const int DefaultSearchDelay = 500;

        private IDisposable? closeButtonDisposable;
        private string? searchText;


        public string? SearchText {
            get { return searchText; }
            set { SetAndRaise(SearchTextProperty, ref searchText, value); }
        }

        public HorizontalAlignment HorizontalContentAlignment {
            get => GetValue(HorizontalContentAlignmentProperty);
            set => SetValue(HorizontalContentAlignmentProperty, value);
        }

        public int SearchDelay {
            get => GetValue(SearchDelayProperty);
            set => SetValue(SearchDelayProperty, value);
        }

        public bool ShowCloseButton {
            get => GetValue(ShowCloseButtonProperty);
            set => SetValue(ShowCloseButtonProperty, value);
        }

        public event Action? RequestClose;

        protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
            base.OnApplyTemplate(e);
            SearchEditor = e.NameScope.Find<ButtonEditor>(SearchEditorElementName);
            CloseButton = e.NameScope.Find<Button>(CloseButtonElementName);

            // The earlier attachment is disposed first, so reapplying a template does not leave a
            // mixin attached to an old button.
            closeButtonDisposable?.Dispose();
            if (CloseButton != null)
                closeButtonDisposable = SetPaletteMixin.Attach(CloseButton, null, null, false);
        }

        protected internal ButtonEditor? SearchEditor { get; private set; }
        protected internal Button? CloseButton { get; private set; }

        public void FocusSearchEditor() {
            // Focus is skipped when it is already inside the panel, so focus on the close button
            // or editor is not moved.
            if (!IsKeyboardFocusWithin)
                (SearchEditor as InputElement)?.Focus();
        }

        /// <summary>
        /// RelayCommand generates a CloseClickCommand property that the template can bind to.
        /// </summary>
        [RelayCommand]
        public void CloseClick() {
            RequestClose?.Invoke();
        }

        internal bool IsPartOfPanel(Interactive? source) {
            // Returns true when source lies within the logical tree of either template part, and
            // false for a null source.
            return source != null && (LogicalTreeHelper.IsLogicalChildOf(source, SearchEditor) || LogicalTreeHelper.IsLogicalChildOf(source, CloseButton));
        }
    }

}
