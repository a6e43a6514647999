/*
 * Converts an event's args object, given its Interactive sender, into another object.
 */
using System;
using Avalonia;
using Avalonia.Interactivity;

namespace Zenlavo.AvaloniaUI.Controls.Utils
{
    public interface IEventArgsConverter
    {
        object Convert(Interactive sender, object eventArgs);
    }
}
