/*
 * Exposes the tree list's bulk node actions as commands alongside the base data-control commands.
 * Each command calls the matching method on the tree list passed to the constructor, the same
 * control handed to the base.
 */
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.Common.Contracts.Internal.Mvvm;
using System.Windows.Input;

namespace Zenlavo.AvaloniaUI.Controls.TreeList;

public class TreeListCommands : DataControlCommands {
    public ICommand ExpandAllNodes { get; }
    public ICommand CollapseAllNodes { get; }
    public ICommand CheckAllNodes { get; }
    public ICommand UncheckAllNodes { get; }

    public TreeListCommands(TreeListControlBase treeList) : base(treeList) {
        ExpandAllNodes = new DelegateCommand(() => treeList.ExpandAllNodes());
        CollapseAllNodes = new DelegateCommand(() => treeList.CollapseAllNodes());
        CheckAllNodes = new DelegateCommand(() => treeList.CheckAllNodes());
        UncheckAllNodes = new DelegateCommand(() => treeList.UncheckAllNodes());
    }
}
