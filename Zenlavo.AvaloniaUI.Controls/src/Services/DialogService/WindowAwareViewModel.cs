/*
 * Binds a view model to one Avalonia window at a time. Attach stores the window and hooks its
 * Closing event. If the class carries a ViewLocatorAttribute, Attach then creates the named view
 * as Content, and finally it calls AttachCore. Detach calls DetachCore, unhooks the event and
 * forgets the window. Subclasses close the window with a result through CloseWindow and can veto a
 * close by overriding CanCloseWindow.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using Avalonia.Controls;
using Zenlavo.Common.Contracts.Internal.Mvvm;

namespace Zenlavo.AvaloniaUI.Controls.Services.DialogService {
    public class WindowAwareViewModel : ViewModelBase, IWindowAwareViewModel {
        [ObservableProperty]
        string title = string.Empty;
        [ObservableProperty]
        object content;
        [ObservableProperty] 
        string windowStyleClasses;
        Window? window;
        /// <summary>
        /// Computed from the stored window on each read; no change notification is raised when it
        /// flips.
        /// </summary>
        public bool IsVisible => window != null;

        public WindowAwareViewModel() { }
        public WindowAwareViewModel(string title) { Title = title; }

        protected bool AllowSelectView {
            get {
                var attr = TypeDescriptor.GetAttributes(this).OfType<ViewLocatorAttribute>();
                return attr.Any();
            }
        }
        object SelectView() {
            // Single requires exactly one ViewLocatorAttribute, and AllowSelectView has already
            // ruled out none. Activator.CreateInstance needs the view type to have a public
            // parameterless constructor.
            var attr = TypeDescriptor.GetAttributes(this).OfType<ViewLocatorAttribute>().Single();
            WindowStyleClasses = attr.StyleClasses;
            return Activator.CreateInstance(attr.ViewType);
        }

        void IWindowAwareViewModel.Attach(Window window) => AttachImpl(window);
        void AttachImpl(Window window) {
            this.window = window;
            SubscribeWindow();
            if (AllowSelectView) {
                Content = SelectView();
            }
            // Runs last so overrides see Content and the Closing hook already in place.
            AttachCore();
        }
        void SubscribeWindow() {
            window!.Closing += OnWindowClosing;
        }
        void UnsubscribeWindow() {
            window!.Closing -= OnWindowClosing;
        }
        void OnWindowClosing(object sender, WindowClosingEventArgs e) {
            // Setting Cancel keeps the window open whenever CanCloseWindow returns false,
            // including closes started through CloseWindow.
            e.Cancel = !CanCloseWindow();
        }
        protected virtual bool CanCloseWindow() {
            return true;
        }

        protected void CloseWindow(DialogResult result) {
            // Does nothing when no window is attached.
            window?.Close(result);
        }

        protected virtual void AttachCore() { }

        void IWindowAwareViewModel.Detach() {
            // Detach is only valid after Attach, since UnsubscribeWindow dereferences the stored
            // window.
            DetachCore();
            UnsubscribeWindow();
            window = null;
        }

        protected virtual void DetachCore() { }

        [ExcludeFromCodeCoverage]
        public string Title {
            get {
                return title;
            }
            [MemberNotNull(nameof(title))]
            set {
                if (title != value) {
                    title = value;
                    OnPropertyChanged("Title");
                }
            }
        }
        [ExcludeFromCodeCoverage]
        public object Content {
            get {
                return content;
            }
            set {
                if (content != value) {
                    content = value;
                    OnPropertyChanged("Content");
                }
            }
        }
        [ExcludeFromCodeCoverage]
        public string WindowStyleClasses
        {
            get
            {
                return windowStyleClasses;
            }
            set
            {
                if (windowStyleClasses != value)
                {
                    windowStyleClasses = value;
                    OnPropertyChanged("WindowStyleClasses");
                }
            }
        }
    }
}
