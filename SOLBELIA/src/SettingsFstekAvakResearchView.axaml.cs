/*
 * Avalonia user control whose constructor only loads its markup-defined layout via
 * InitializeComponent.
 */
using Avalonia.Controls;

namespace SOLBELIA
{
    public partial class SettingsFstekAvakResearchView : UserControl
    {
        public SettingsFstekAvakResearchView()
        {
            InitializeComponent();
        }
    }
}
