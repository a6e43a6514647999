using System;
using System.Globalization;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Headless;
using Avalonia.Headless.XUnit;
using Avalonia.Input;
using Avalonia.Threading;
using Avalonia.VisualTree;
using Xunit;
using Zenlavo.AvaloniaUI.Controls.Editors;

namespace Controls.Tests.Editors;

public class EditorMaskTests {
    // A DateTime mask formats the value part by part (day, month name, year) for display.
    [AvaloniaFact]
    public void DateTimeMask_ShowsValueInMaskPattern() {
        var editor = new TextEditor { MaskType = MaskType.DateTime, Mask = "dd MMMM yyyy", MaskCulture = CultureInfo.InvariantCulture };
        Assert.Equal("05 March 2024", editor.GetDisplayText(new DateTime(2024, 3, 5)));
    }

    // Up on a two-digit year part steps the full year: 2024 becomes 2025, not year 25.
    [AvaloniaFact]
    public void UpOnTwoDigitYear_StepsTheFullYear() {
        var editor = new TextEditor { MaskType = MaskType.DateTime, Mask = "dd.MM.yy", MaskCulture = CultureInfo.InvariantCulture, EditorValue = new DateTime(2024, 3, 5) };
        var window = new Window { Content = editor };
        window.Show();
        Dispatcher.UIThread.RunJobs();
        editor.GetVisualDescendants().OfType<TextBox>().First().Focus();
        window.KeyPress(Key.End, RawInputModifiers.None, PhysicalKey.End, null);
        window.KeyPress(Key.Up, RawInputModifiers.None, PhysicalKey.ArrowUp, null);
        Dispatcher.UIThread.RunJobs();
        Assert.Equal(new DateTime(2025, 3, 5), editor.EditorValue);
    }
}
