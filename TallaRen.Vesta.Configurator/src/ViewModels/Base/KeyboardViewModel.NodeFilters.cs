/*
 * Decides which tree-list nodes stay visible when choosing logical elements for a keyboard's LEDs
 * and keys. Command handlers pass the selected LED's mode or key's action to static predicates.
 * These test the node's LogicalElement by its group's exit type or by its device's type and group.
 * Nodes whose content is not a LogicalElement keep their current visibility.
 */
namespace TallaRen.Vesta.Configurator.ViewModels.Base;

using Common.Extensions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Zenlavo.AvaloniaUI.Controls.TreeList;
using Microsoft.EntityFrameworkCore;
using TallaRen.Vesta.Common.Enums;
using Vesta.DB.Entities.Devices;
using Vesta.DB.Entities;
using TallaRen.Vesta.Common.Helpers;

public sealed partial class KeyboardViewModel : ElementNavBarViewModel
{
    [RelayCommand]
    private void GroupLedNodeFilter(TreeListCustomNodeFilterEventArgs e)
    {
        // With no LED selected the mode is null, which leaves the node's visibility unchanged.
        e.Visible = GroupLedNodeVisible(e, SelectedLed?.Mode);
    }

    internal static bool GroupLedNodeVisible(TreeListCustomNodeFilterEventArgs e, ELedMode? mode)
    {
        // Non-element nodes, or no mode, return the incoming e.Visible rather than forcing a
        // value.
        if (e.Node.Content is not LogicalElement element || mode is null)
        {
            return e.Visible;
        }

        // Entry and Access show only Entry groups. Exit and Resetting show all others, and
        // ungrouped elements too, since a null Type compares unequal to Entry. Any other mode
        // keeps e.Visible.
        return mode switch
        {
            ELedMode.Entry => element.Group?.Type == EZoneExitType.Entry,
            ELedMode.Access => element.Group?.Type == EZoneExitType.Entry,
            ELedMode.Exit => element.Group?.Type != EZoneExitType.Entry,
            ELedMode.Resetting => element.Group?.Type != EZoneExitType.Entry,
            _ => e.Visible
        };
    }

    [RelayCommand]
    private void GroupKeyNodeFilter(TreeListCustomNodeFilterEventArgs e)
    {
        e.Visible = GroupKeyNodeVisible(e, SelectedKey?.Action);
    }

    internal static bool GroupKeyNodeVisible(TreeListCustomNodeFilterEventArgs e, EKeyAction? mode)
    {
        if (e.Node.Content is not LogicalElement element || mode is null)
        {
            return e.Visible;
        }

        // Key actions mirror the LED rules. Entry and Exit show non-Entry or ungrouped elements,
        // while DisarmExit and SwapExit show only Entry groups.
        return mode switch
        {
            EKeyAction.Entry or EKeyAction.Exit => element.Group?.Type != EZoneExitType.Entry,
            EKeyAction.DisarmExit or EKeyAction.SwapExit => element.Group?.Type == EZoneExitType.Entry,
            _ => e.Visible
        };
    }

    /// <summary>
    /// Unlike the group predicates, a null or unlisted mode hides every LogicalElement, because the
    /// switch falls through to false.
    /// </summary>
    internal static bool ExitLedNodeVisible(TreeListCustomNodeFilterEventArgs e, ELedMode? mode)
    {
        if (e.Node.Content is not LogicalElement element)
        {
            return e.Visible;
        }

        // Every listed mode first requires an ExitKeyboardDevice device type, then narrows
        // further. For example, AccessError shows Zj or Emoljn devices or any Zoned device type.
        return mode switch
        {
            ELedMode.AccessExit or ELedMode.Exit =>
                element.Device.DeviceType.ExitKeyboardDevice &&
                element.Device.Type is not
                    (EDeviceType.Exit or
                    EDeviceType.Calm or
                    EDeviceType.Shock) &&
                element.Device.Type is not EDeviceType.Ctbm,
            ELedMode.Lift =>
                element.Device.DeviceType.ExitKeyboardDevice &&
                Device.GetGroup(element.Device.Type) is not
                    (EDeviceGroup.Jay or
                    EDeviceGroup.JayRom485 or
                    EDeviceGroup.Dal),
            ELedMode.AccessError =>
                element.Device.DeviceType.ExitKeyboardDevice &&
                (element.Device.Type is EDeviceType.Zj or EDeviceType.Emoljn ||
                element.Device.DeviceType.Mode == EDeviceMode.Zoned),
            ELedMode.PowerConsumption =>
                element.Device.DeviceType.ExitKeyboardDevice && element.Device.Type is not (EDeviceType.Emoljn or EDeviceType.Zj),
            ELedMode.Invert or ELedMode.AccessCommandEnabled =>
                element.Device.DeviceType.ExitKeyboardDevice,
            _ => false
        };
    }
}
