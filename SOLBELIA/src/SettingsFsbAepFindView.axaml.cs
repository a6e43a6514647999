/*
 * Avalonia user control whose constructor loads its markup-defined layout via InitializeComponent.
 */
using Avalonia.Controls;

namespace SOLBELIA;

public partial class SettingsFsbAepFindView : UserControl
{
    public SettingsFsbAepFindView()
    {
        InitializeComponent();
    }
}
