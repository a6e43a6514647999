using Avalonia.Controls;

namespace SOLBELIA.Tabs;

/// <summary>
/// Исследуемые частоты of the noise meter: 1/1 or 1/3 octave bands (DataContext: NoiseMeter).
/// </summary>
public partial class SettingsNoiseMeterView : UserControl
{
    public SettingsNoiseMeterView()
    {
        InitializeComponent();
    }
}
