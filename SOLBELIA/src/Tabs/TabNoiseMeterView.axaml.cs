/*
 * Passes this Avalonia control's DockManager to SyvaRa.SaveTools to save or restore its dock
 * layout at a given path.
 */
using Avalonia.Controls;

namespace SOLBELIA.Tabs;

public partial class TabNoiseMeterView : UserControl, IDockManagerSave
{
    public TabNoiseMeterView()
    {
        InitializeComponent();
    }

    public void Save(string path)
    {
        SyvaRa.SaveTools.SaveDock(DockManager, path);
    }

    public void Load(string path)
    {
        SyvaRa.SaveTools.LoadDock(DockManager, path);
    }

    public string GetFileName()
    {
        // nameof gives the class name at compile time, so renaming the class changes the returned
        // name.
        return nameof(TabNoiseMeterView);
    }
}
