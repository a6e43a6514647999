using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Zenlavo.AvaloniaUI.Controls.Bars.Internal;
namespace Zenlavo.AvaloniaUI.Controls.Bars.Utils;
/// <summary>
/// Turns items into Toolbar containers. A Toolbar item serves as its own container. Any other item
/// is built through a matching data template, or as a plain Toolbar, and is then marked as
/// generated with the item as its DataContext.
/// </summary>
public class ToolbarContainerGenerator : ContainerGeneratorBase {
	public ToolbarContainerGenerator(ItemsControl owner) : base(owner) {
	}
	protected override Control OnCreateContainer(object item) {
		if(item is Toolbar toolbar)
			return toolbar;
		else {
			IDataTemplate dt = Owner.FindDataTemplate(item, null);
			Toolbar bar = null;
			if(dt != null)
				bar = dt.Build(item) as Toolbar;
			// A template that builds something other than a Toolbar also falls back to a plain
			// Toolbar.
			if(bar is null)
				bar = new Toolbar();
			bar.IsGeneratedContainer = true;
			bar.DataContext = item;
			return bar;
		}
	}
	protected override void OnClearContainer(Control container) {
		base.OnClearContainer(container);
		var toolbar = container as Toolbar;
		// Only generated containers are detached from the manager, so toolbars supplied directly
		// as items keep theirs.
		if(toolbar != null && toolbar.IsGeneratedContainer)
			toolbar.Manager = null;
	}
}
