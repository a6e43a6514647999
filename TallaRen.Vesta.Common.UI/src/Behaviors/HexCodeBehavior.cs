/*
 * Limits key input in a TextEditor to hexadecimal characters. Once the editor loads, the behavior
 * finds its inner TextBox and swallows key presses whose symbol is not a hex digit.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Xaml.Interactivity;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.Utils;
using System.Text.RegularExpressions;

namespace TallaRen.Vesta.Common.UI.Behaviors;

public sealed class HexCodeBehavior : Behavior<TextEditor>
{
    /// <summary>
    /// Matches any character outside 0-9, A-F and a-f. One match anywhere in a key symbol rejects
    /// the key.
    /// </summary>
    public static readonly Regex HexCodeRegex = new("[^A-Fa-f0-9]");

    protected override void OnAttached()
    {
        base.OnAttached();

        if (AssociatedObject is not null)
        {
            AssociatedObject.Loaded += OnLoaded;
        }
    }

    private void OnLoaded(object? sender, RoutedEventArgs e)
    {
        // Runs on Loaded, when the editor's visual tree exists; if no TextBox is found, no filter
        // is installed.
        TextBox? textBox = VisualTreeHelper.FindVisualChild<TextBox?>(AssociatedObject!);

        if (textBox is null)
        {
            return;
        }

        textBox.KeyDown += OnKeyDown;
    }

    private static void OnKeyDown(object? sender, KeyEventArgs e)
    {
        // For example, KeySymbol "G" matches, so Handled is set and the TextBox ignores the key,
        // while "a" or "7" passes through. A null KeySymbol is not blocked.
        if (e.KeySymbol is not null && HexCodeRegex.IsMatch(e.KeySymbol))
        {
            e.Handled = true;
        }
    }

    protected override void OnDetaching()
    {
        base.OnDetaching();

        if (AssociatedObject is not null)
        {
            AssociatedObject.Loaded -= OnLoaded;
        }
    }
}
