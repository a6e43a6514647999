/*
 * A window with no code-behind logic; its content comes from its paired XAML.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Media;
using Avalonia.Media.Immutable;

namespace TallaRen.Vesta.Monitoring.Views
{
    internal sealed partial class SameAddressWindow : Zenlavo.AvaloniaUI.Controls.Common.MxWindow
    {
        /// <summary>
        /// Controls declared in the XAML exist only after InitializeComponent runs.
        /// </summary>
        public SameAddressWindow() => InitializeComponent();
    }
}
