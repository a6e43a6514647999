/*
 * Flags set of chart mouse buttons, with extensions that test whether an Avalonia pointer update
 * is a press or a release of any button in the set.
 */
using System;
using Avalonia.Input;
namespace Zenlavo.AvaloniaUI.Charts;

/// <summary>
/// Each member is a separate bit, so combinations such as Left | Right can be stored and tested
/// with HasFlag.
/// </summary>
[Flags]
public enum MouseButton
{
    Left = 1,
    Middle = 2,
    Right = 4
}

internal static class MouseButtonExtensions
{
    /// <summary>
    /// Example: Left | Middle with MiddleButtonPressed gives true; with RightButtonPressed it gives
    /// false.
    /// </summary>
    public static bool IsPressed(this MouseButton buttons, PointerUpdateKind updateKind)
    {
        return buttons.HasFlag(MouseButton.Left) && updateKind == PointerUpdateKind.LeftButtonPressed ||
               buttons.HasFlag(MouseButton.Middle) && updateKind == PointerUpdateKind.MiddleButtonPressed ||
               buttons.HasFlag(MouseButton.Right) && updateKind == PointerUpdateKind.RightButtonPressed;
    }

    public static bool IsReleased(this MouseButton buttons, PointerUpdateKind updateKind)
    {
        return buttons.HasFlag(MouseButton.Left) && updateKind == PointerUpdateKind.LeftButtonReleased ||
               buttons.HasFlag(MouseButton.Middle) && updateKind == PointerUpdateKind.MiddleButtonReleased ||
               buttons.HasFlag(MouseButton.Right) && updateKind == PointerUpdateKind.RightButtonReleased;
    }
}
