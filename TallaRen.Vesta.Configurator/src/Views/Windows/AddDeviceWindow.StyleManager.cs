using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.Common.Documents;

namespace TallaRen.Vesta.Configurator.Views.Windows
{
    public sealed partial class AddDeviceWindow : MxWindow
    {
        public AddDeviceWindow()
        {
            StyleManager = new ControlStyleManager(StyleManager.ControlThemeKey, GlobalThemeColorsName.Default,
                GlobalThemeBaseSizeName.Default);
            InitializeComponent();
#if DEBUG
            this.AttachDevTools();
#endif
        }
    }
}
