/*
 * Lets other code open modal dialogs over this window through ActionManager, under two keys
 * registered in the constructor. The bool variant shows the dialog directly, while the typed
 * variant reaches a generic helper by reflection using the runtime type. Both blur this window
 * until the dialog closes.
 */
using System;
using System.Reflection;
using System.Threading.Tasks;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.UI;
using TallaRen.Vesta.Common.UI.Managers;
using TallaRen.Vesta.Configurator.ViewModels;
using TallaRen.Vesta.Configurator.ViewModels.UserControls;
using Avalonia.Controls;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.TreeList;

namespace TallaRen.Vesta.Configurator.Views.Windows;

public sealed partial class MainWindow : MxWindow
{
    public MainWindow()
    {
        InitializeComponent();

        ActionManager.Register(EActionManager.ShowWindow, new Func<Window, Task<bool>>(ShowWindowDialog));
        
        ActionManager.Register(EActionManager.ShowWindowWithResult, new Func<Window, Type, Task<object?>>(ShowWindowWithResultWrapper));
    }

    private void OnFocusedNodeChanged(object sender, TreeListFocusedNodeChangedEventArgs e)
    {
        // Headers are not pages, so focusing one passes focus on to the following node.
        if (e.Node?.Content is HeaderViewModel)
        {
            pageSelector.MoveNextNode();
        }
    }

    private async Task<bool> ShowWindowDialog(Window dialog)
    {
        Effect = new BlurEffect() { Radius = 5 };
        dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        var result = await dialog.ShowDialog<bool>(this);
        Effect = null;
        return result;
    }

    private async Task<object?> ShowWindowWithResultWrapper(Window dialog, Type resultType)
    {
        var method = GetType().GetMethod(nameof(ShowWindowWithResultDialogGeneric), BindingFlags.NonPublic | BindingFlags.Instance);
        if (method == null)
        {
            return null;
        }
        try
        {
            var genericMethod = method.MakeGenericMethod(resultType);
            // T is known only at runtime, so the returned Task<T> is awaited as a plain Task and
            // its Result is read through dynamic.
            var task = (Task)genericMethod.Invoke(this, [dialog])!;
            await task.ConfigureAwait(false);
            return ((dynamic)task).Result;
        }
        catch (Exception ex)
        {
            // Failures in reflection or in the dialog are logged and reported as null, the same
            // value returned when the method is not found.
            App.Logger.Error(ex);
            return null;
        }
    }

    private async Task<T?> ShowWindowWithResultDialogGeneric<T>(Window dialog)
    {
        Effect = new BlurEffect() { Radius = 5 };
        dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;
        // A dialog whose Parent is a Window is owned by that window; otherwise this window owns
        // it.
        var result = await dialog.ShowDialog<T>(dialog.Parent is Window owner ? owner : this);
        Effect = null;

        return result;
    }
}
