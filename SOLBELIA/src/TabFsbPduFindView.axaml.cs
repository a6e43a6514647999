/*
 * User control that writes its DockManager layout to a path and restores it from one, both through
 * SaveTools.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using SyvaRa;
using ParnasData;
using ObdeTra;

namespace SOLBELIA;

public partial class TabFsbPduFindView : UserControl, IDockManagerSave
{
	public TabFsbPduFindView()
	{
		InitializeComponent();
	}

    public void Save(string path) => SaveTools.SaveDock(DockManager, path);
    public void Load(string path) => SaveTools.LoadDock(DockManager, path);

    /// <summary>
    /// Returns the class name as a string, so renaming the class changes this value.
    /// </summary>
    public string GetFileName() => nameof(TabFsbPduFindView);
}
