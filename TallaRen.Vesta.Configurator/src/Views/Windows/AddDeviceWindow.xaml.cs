/*
 * Sorts device-type rows in a tree list by group, then by device priority, then by ordinal text of
 * the compared cell values, with lower numbers first at each level.
 */
using System;
using TallaRen.Vesta.Configurator.Models;
using TallaRen.Vesta.Configurator.ViewModels.Windows;
using TallaRen.Vesta.Vesta.DB.EntitiesHelper;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.TreeList;

namespace TallaRen.Vesta.Configurator.Views.Windows;

public sealed partial class AddDeviceWindow : MxWindow
{
    private void OnCustomColumnSort(object sender, TreeListCustomColumnSortEventArgs e)
    {
        // If either row does not hold a DeviceTypeNode, the handler returns without setting
        // e.Result.
        if (e.Node1.Content is not DeviceTypeNode deviceTypeNodeFirst || e.Node2.Content is not DeviceTypeNode deviceTypeNodeSecond)
            return;
        
        if (deviceTypeNodeFirst.Group == deviceTypeNodeSecond.Group)
        {
            int firstDevicePriority = DeviceHelper.GetDevicePriority(deviceTypeNodeFirst.Type);
            int secondDevicePriority = DeviceHelper.GetDevicePriority(deviceTypeNodeSecond.Type);
            if (firstDevicePriority == secondDevicePriority)
            {
                int result1 = String.Compare(e.Value1.ToString(), e.Value2.ToString(), StringComparison.Ordinal);
                // Reduces the ordinal difference to -1, 0 or 1, so "B" against "A" gives 1.
                e.Result = result1 == 0 ? 0 : result1 > 0 ? 1 : -1;
            }
            else
            {
                // The priorities differ here, so only 1 or -1 comes out: priority 2 against 5
                // gives -1.
                e.Result = firstDevicePriority - secondDevicePriority > 0 ? 1 : -1;
            }
        }
        else
        {
            // The groups differ here, so the smaller numeric group value sorts first.
            e.Result = (int)deviceTypeNodeFirst.Group - (int)deviceTypeNodeSecond.Group > 0 ? 1 : -1;
        }
    }
}
