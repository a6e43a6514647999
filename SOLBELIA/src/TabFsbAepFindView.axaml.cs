/*
 * Avalonia user control that saves and restores its DockManager layout at a given path through
 * SaveTools, and reports a fixed file name.
 */
using Avalonia.Controls;
using SyvaRa;

namespace SOLBELIA;

public partial class TabFsbAepFindView : UserControl, IDockManagerSave {
  public TabFsbAepFindView() {
    InitializeComponent();
  }

  public void Save(string path) {
    SaveTools.SaveDock(DockManager, path);
  }

  public void Load(string path) {
    SaveTools.LoadDock(DockManager, path);
  }

  public string GetFileName() {
    return "TabFsbAepFindView";
  }
}
