/*
 * Checks a key-filtering behaviour and a status-to-brush converter under the headless platform.
 * The behaviour is attached to an editor whose template is a bare TextBox. Key-down events raised
 * on that inner box show which keys it marks as handled. The converter gets one status string and
 * is expected to return the matching brush from the application's resources.
 */
using System.Globalization;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Media;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Avalonia.Xaml.Interactivity;
using TallaRen.Vesta.Common.UI.Behaviors;
using TallaRen.Vesta.Common.UI.Converters;
using Xunit;
using Zenlavo.AvaloniaUI.Controls.Editors;

namespace CommonUI.Tests;

public class BehaviorAndConverterTests
{
    [AvaloniaFact]
    public void HexCodeBehaviorRefusesANonHexCharacter()
    {
        // A plain TextBox as template gives the behaviour an inner text box to watch once the
        // window is shown and jobs have run.
        var editor = new TextEditor { Template = new FuncControlTemplate<TextEditor>((_, _) => new TextBox()) };
        Interaction.GetBehaviors(editor).Add(new HexCodeBehavior());
        var window = new Window { Content = editor };
        window.Show();
        Dispatcher.UIThread.RunJobs();
        var textBox = editor.GetVisualDescendants().OfType<TextBox>().Single();

        var hex = new KeyEventArgs { RoutedEvent = InputElement.KeyDownEvent, KeySymbol = "a" };
        var other = new KeyEventArgs { RoutedEvent = InputElement.KeyDownEvent, KeySymbol = "g" };
        textBox.RaiseEvent(hex);
        textBox.RaiseEvent(other);

        // A handled event is a key the behaviour blocked: "a" passes through, "g" is stopped.
        Assert.False(hex.Handled);
        Assert.True(other.Handled);
        window.Close();
    }

    [AvaloniaFact]
    public void StatusToResourceConverterGivesTheStatusBrushOrTransparent()
    {
        var alarm = new SolidColorBrush(Colors.Red);
        // Put into the running application's resources under AlarmBrush, the entry the converter
        // is expected to return for the status "Alarm"; an unknown status gives
        // Brushes.Transparent.
        Application.Current!.Resources["AlarmBrush"] = alarm;
        var converter = new StatusToResourceConverter();

        Assert.Same(alarm, converter.Convert(["Alarm"], typeof(IBrush), null, CultureInfo.InvariantCulture));
        Assert.Same(Brushes.Transparent, converter.Convert(["Unknown"], typeof(IBrush), null, CultureInfo.InvariantCulture));
    }
}
