using System;
using System.Collections;
using System.Windows.Input;

namespace Zenlavo.AvaloniaUI.Controls.Ribbon.Internal {
    /// <summary>
    /// A command of a RibbonGalleryItem's buttons. The gallery calls RaiseCanExecuteChanged when
    /// its scroll position or items change.
    /// </summary>
    public abstract class RibbonGalleryItemCommand : ICommand {
        protected RibbonGalleryItemCommand(RibbonGalleryItem owner) {
            Owner = owner;
        }
        public RibbonGalleryItem Owner { get; }
        public event EventHandler CanExecuteChanged;
        public void RaiseCanExecuteChanged() {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
        public abstract bool CanExecute(object parameter);
        public abstract void Execute(object parameter);
    }
    /// <summary>
    /// Scrolls the in-ribbon gallery up; possible while it is not at the top.
    /// </summary>
    public class RibbonGalleryUpCommand : RibbonGalleryItemCommand {
        public RibbonGalleryUpCommand(RibbonGalleryItem owner) : base(owner) {
        }
        public override bool CanExecute(object parameter) {
            var scrollViewer = Owner.ListView?.ScrollViewer;
            return scrollViewer != null && scrollViewer.Offset.Y > 0;
        }
        public override void Execute(object parameter) {
            Owner.ListView?.ScrollViewer?.LineUp();
        }
    }
    /// <summary>
    /// Scrolls the in-ribbon gallery down; possible while rows remain below the visible ones.
    /// </summary>
    public class RibbonGalleryDownCommand : RibbonGalleryItemCommand {
        public RibbonGalleryDownCommand(RibbonGalleryItem owner) : base(owner) {
        }
        public override bool CanExecute(object parameter) {
            var scrollViewer = Owner.ListView?.ScrollViewer;
            return scrollViewer != null && scrollViewer.Offset.Y + scrollViewer.Viewport.Height < scrollViewer.Extent.Height;
        }
        public override void Execute(object parameter) {
            Owner.ListView?.ScrollViewer?.LineDown();
        }
    }
    /// <summary>
    /// Opens the gallery's popup; possible when the gallery has items.
    /// </summary>
    public class RibbonGalleryDropDownCommand : RibbonGalleryItemCommand {
        public RibbonGalleryDropDownCommand(RibbonGalleryItem owner) : base(owner) {
        }
        public override bool CanExecute(object parameter) {
            IEnumerable items = Owner.ActualItemsSource;
            return items != null && items.GetEnumerator().MoveNext();
        }
        public override void Execute(object parameter) {
            Owner.IsPopupOpen = true;
        }
    }
}
