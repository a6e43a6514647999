/*
 * Avalonia user control for a docking tab that saves and restores its DockManager layout to a
 * given path through the SaveTools helpers, and reports a fixed name string.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Zenlavo.AvaloniaUI.Controls.Docking;
using Zenlavo.AvaloniaUI.Icons;
using SolriTra;
using PelriLix;
using SyvaRa;
using static SyvaRa.SaveTools;

namespace SOLBELIA.Tabs
{
    public partial class TabSpectrumAnalyzerLfView : UserControl, IDockManagerSave
    {
        public TabSpectrumAnalyzerLfView()
        {
            // This must run before Save or Load, since it builds the XAML content that the
            // DockManager field refers to.
            InitializeComponent();
        }

        public void Save(string path)
        {
            SaveDock(DockManager, path);
        }


        public void Load(string path)
        {
            LoadDock(DockManager, path);
        }

        public string GetFileName()
        {
            // Constant matching the class name.
            return "TabSpectrumAnalyzerLfView";
        }
    }
}
