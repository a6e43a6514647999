/*
 * Exposes a popup menu items panel's scroll state as ICommand for scroll buttons. CanExecute reads
 * CanScrollUp or CanScrollDown live and Execute calls ScrollUp or ScrollDown, ignoring the
 * parameter; RaiseChanged must be called when that state changes, since CanExecuteChanged is
 * raised only from there.
 */
using System;
using System.Windows.Input;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal {
    public abstract class MenuScrollCommandBase : ICommand {
        public MenuScrollCommandBase(PopupMenuItemsLayoutPanel panel) {
            Panel = panel;
        }
        public PopupMenuItemsLayoutPanel Panel { get; private set; }
        /// <summary>
        /// Explicit implementation over a private event, so handlers attach only through the
        /// ICommand interface.
        /// </summary>
        event EventHandler ICommand.CanExecuteChanged {
            add {
                this.canExecuteChanged += value;
            }
            remove {
                this.canExecuteChanged -= value;
            }
        }
        private event EventHandler canExecuteChanged;
        /// <summary>
        /// Does nothing when no handler is attached.
        /// </summary>
        protected internal void RaiseChanged() {
            if(canExecuteChanged != null)
                canExecuteChanged(this, EventArgs.Empty);
        }
        bool ICommand.CanExecute(object parameter) {
            return CanExecuteCore;
        }
        void ICommand.Execute(object parameter) {
            ExecuteCore(parameter);
        }
        protected abstract bool CanExecuteCore { get; }
        protected abstract void ExecuteCore(object parameter);
    }
    
    public class MenuScrollUpCommand : MenuScrollCommandBase {
        public MenuScrollUpCommand(PopupMenuItemsLayoutPanel panel) 
            : base(panel) { }
        protected override bool CanExecuteCore {
            get { return Panel.CanScrollUp;  }
        }
        protected override void ExecuteCore(object parameter) {
            Panel.ScrollUp();
        }
    }
    public class MenuScrollDownCommand : MenuScrollCommandBase {
        public MenuScrollDownCommand(PopupMenuItemsLayoutPanel panel) 
            : base(panel) { }
        protected override bool CanExecuteCore {
            get { return Panel.CanScrollDown; }
        }
        protected override void ExecuteCore(object parameter) {
            Panel.ScrollDown();
        }
    }
}
