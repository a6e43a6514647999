/*
 * Avalonia window code-behind whose constructor only loads the layout declared in its markup.
 */
using Avalonia.Controls;
using Zenlavo.AvaloniaUI.Controls.Common;

using TallaRen.Vesta.Common;

namespace TallaRen.Vesta.Configurator.Views.Windows;

    sealed partial class EditDeviceWindow : MxWindow
    {
        public EditDeviceWindow() {
            // Builds the controls from the matching .axaml file; without it the window shows
            // nothing.
            InitializeComponent();
        }
    }
