/*
 * Window for customizing toolbars, bound to a view model built from a ToolbarManager, which
 * ViewModel reads back from DataContext.
 */
using Zenlavo.AvaloniaUI.Controls.Common;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Customization {
    public partial class CustomizationWindow : MxWindow {
        public CustomizationWindow() {
            InitializeComponent();
        }
        public CustomizationWindow(ToolbarManager manager) : this() {
            DataContext = new CustomizationWindowViewModel(manager);
        }

        /// <summary>
        /// Yields null after the parameterless constructor unless DataContext is set later; a
        /// DataContext of another type makes the cast throw.
        /// </summary>
        internal CustomizationWindowViewModel ViewModel { get { return (CustomizationWindowViewModel)DataContext; } }
    }
}
