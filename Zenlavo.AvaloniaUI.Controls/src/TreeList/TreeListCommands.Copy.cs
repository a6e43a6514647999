/*
 * Exposes the tree list's bulk node operations as relay commands for binding, alongside the
 * commands inherited from the data-control base. Each command calls the matching method on the
 * tree list passed in, with no can-execute condition.
 */
using CommunityToolkit.Mvvm.Input;
using Zenlavo.AvaloniaUI.Controls.DataControl;

namespace Zenlavo.AvaloniaUI.Controls.TreeList;
public class TreeListCommands : DataControlCommands {
	public IRelayCommand ExpandAllNodes { get; }
	public IRelayCommand CollapseAllNodes { get; }
	public IRelayCommand CheckAllNodes { get; }
	public IRelayCommand UncheckAllNodes { get; }
	public TreeListCommands(TreeListControlBase treeList) : base(treeList) {
		ExpandAllNodes = new RelayCommand(() => treeList.ExpandAllNodes());
		CollapseAllNodes = new RelayCommand(() => treeList.CollapseAllNodes());
		CheckAllNodes = new RelayCommand(() => treeList.CheckAllNodes());
		UncheckAllNodes = new RelayCommand(() => treeList.UncheckAllNodes());
	}
}
