/*
 * Avalonia user control that writes its DockManager layout to a given path and reads it back
 * through SaveTools.
 */
using Avalonia;
using Avalonia.Controls;
using Zenlavo.AvaloniaUI.Controls;
using SyvaRa;

namespace SOLBELIA;

public partial class TabFsbAepResearchView : UserControl, IDockManagerSave {


    public TabFsbAepResearchView() {
        InitializeComponent();
    }

    public void Save(string path) {
        SaveTools.SaveDock(DockManager, path);
    }

    public void Load(string path) {
        SaveTools.LoadDock(DockManager, path);
    }

    /// <summary>
    /// Returns a fixed string identical to the class name.
    /// </summary>
    public string GetFileName() {
        return "TabFsbAepResearchView";
    }

}
