using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace ObdeTra
{
    /// <summary>
    /// Reflection bindings read DataContext; the grid is disabled while All.Count is zero.
    /// </summary>
    public class SwitchesView : UserControl
    {

    public SwitchesView()
        {
            // Loads the XAML layout; without this call the view stays empty.
            InitializeComponent();
        }
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Avalonia.Generators.NameGenerator.InitializeComponentCodeGenerator", "11.3.6.0")]
        [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverageAttribute]
        public void InitializeComponent(bool loadXaml = true)
        {
            if (loadXaml)
            {
                global::Avalonia.Markup.Xaml.AvaloniaXamlLoader.Load(this);
            }
        }
    }
}
