using Avalonia.Markup.Xaml;
using Avalonia.Metadata;
using Avalonia.Styling;

[assembly: XmlnsDefinition("https://schemas.zenlavo.com/avalonia/2025/themes", "Zenlavo.AvaloniaUI.Themes.DeltaDesign")]

namespace Zenlavo.AvaloniaUI.Themes.DeltaDesign
{
    /// <summary>
    /// The control themes of Zenlavo.Avalonia.Controls on top of Fluent: one plain ControlTheme per
    /// templated control (with the PART_ elements its code looks up) and the design resources.
    /// </summary>
    public class DeltaDesignTheme : Styles
    {
        public DeltaDesignTheme()
        {
            AvaloniaXamlLoader.Load(this);
        }
    }
}
