/*
 * Collection of child bands for a tree-list band, bound to its owner.
 */
using Zenlavo.AvaloniaUI.Controls.DataControl;

namespace Zenlavo.AvaloniaUI.Controls.TreeList {
    public class TreeListBandCollection : DataControlBandCollectionBase<TreeListBand> {
        public TreeListBandCollection(IBandsOwner owner) : base(owner) {}
    }
}
