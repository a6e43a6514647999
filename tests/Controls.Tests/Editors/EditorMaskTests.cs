using System;
using System.Globalization;
using Avalonia.Headless.XUnit;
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
}
