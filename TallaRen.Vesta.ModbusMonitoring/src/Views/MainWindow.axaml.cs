/*
 * Registers this window's modal-dialog routine with the shared action manager, so other code can
 * open a dialog owned by the window, which stays blurred until the dialog closes.
 */
using Avalonia.Input;
using Avalonia.Media;
using TallaRen.Vesta.Common.UI.Managers;
using TallaRen.Vesta.Common.Enums;
using Zenlavo.AvaloniaUI.Controls.Common;

namespace TallaRen.Vesta.ModbusMonitoring.Views
{
    internal sealed partial class MainWindow : MxWindow
    {
        public MainWindow()
        {
            InitializeComponent();
            // The cast fixes the delegate type stored under this action key.
            ActionManager.Register(EActionManager.ShowWindowDialog, (Func<MxWindow, Task<bool>>)ShowWindowDialog);
        }

        async Task<bool> ShowWindowDialog(MxWindow dialog)
        {
            Effect = new BlurEffect() { Radius = 5 };
            bool result = await dialog.ShowDialog<bool>(this);
            // Runs only after the dialog closes, removing the blur.
            Effect = null;
            return result;
        }
    }
}
