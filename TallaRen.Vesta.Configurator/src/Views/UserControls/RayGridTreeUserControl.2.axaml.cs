using Avalonia.Controls;

namespace TallaRen.Vesta.Configurator.Views.UserControls
{
    internal sealed partial class RayGridTreeUserControl : UserControl
    {
    }
}
