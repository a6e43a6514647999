using Avalonia.Controls;
using SyvaRa;

namespace SOLBELIA;

/// <summary>
/// ФСТЭК АЭП исследование: the layout of TabFsbAepResearchView with the ФСТЭК settings.
/// </summary>
public partial class TabFstekAepResearchView : UserControl, IDockManagerSave
{
    public TabFstekAepResearchView()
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
        return "TabFstekAepResearchView";
    }
}
