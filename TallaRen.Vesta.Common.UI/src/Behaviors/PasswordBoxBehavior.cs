/*
 * Turns the TextBox inside a ButtonEditor into a masked field once the editor has loaded. It masks
 * each character with '*' and tags the TextBox with a style class.
 */
using Avalonia.Interactivity;
using Avalonia.Xaml.Interactivity;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Avalonia.Controls;

namespace TallaRen.Vesta.Common.UI.Behaviors;

public sealed class PasswordBoxBehavior : Behavior<ButtonEditor>
{
    private const string RevealButtonClassName = "revealPasswordButton";
    private const char PasswordChar = '*';
    private const bool ShowRevealButton = true;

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
        // Searched on Loaded, after the editor's visual tree exists; without a TextBox the editor
        // is left unchanged.
        TextBox? textBox = VisualTreeHelper.FindVisualChild<TextBox?>(AssociatedObject!);

        if (textBox is null)
        {
            return;
        }

        textBox.PasswordChar = PasswordChar;
        // Adding the class lets styles target this TextBox through the selector class
        // revealPasswordButton.
        textBox.Classes.Add(RevealButtonClassName);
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
