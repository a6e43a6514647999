using Avalonia.Controls;
using SyvaRa;

namespace SOLBELIA;

/// <summary>
/// ФСТЭК АВАК: octave bars of the live reading, per-channel results chart and table, the three runs.
/// </summary>
public partial class TabFstekAvakResearchView : UserControl, IDockManagerSave
{
    public TabFstekAvakResearchView()
    {
        InitializeComponent();
    }

    public void Save(string path)
    {
        SaveTools.SaveDock(DockManager, path);
    }

    public void Load(string path)
    {
        SaveTools.LoadDock(DockManager, path);
    }

    public string GetFileName()
    {
        return "TabFstekAvakResearchView";
    }
}
