/*
 * Window whose code-behind only builds its controls from the paired markup on construction.
 */
using Zenlavo.AvaloniaUI.Controls.Common;

namespace TallaRen.Vesta.Configurator.Views.Windows;

public sealed partial class SearchDeviceWindow : MxWindow
{
    #region Constructors

    public SearchDeviceWindow()
    {
        InitializeComponent();
    }

    #endregion
}
