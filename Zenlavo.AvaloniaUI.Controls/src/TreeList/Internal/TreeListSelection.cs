/*
 * Stores the selected tree nodes for the multi-select controller. It reports them in Id order and
 * passes every selection change back to the controller, which updates the control's selected items
 * and notifies the control.
 */
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Zenlavo.AvaloniaUI.Controls.DataControl;

namespace Zenlavo.AvaloniaUI.Controls.TreeList.Internal
{
    public class TreeListSelection(TreeListMultipleSelectionController selectionController) : SelectionDataBase<TreeListNode>(selectionController)
    {
        protected new TreeListMultipleSelectionController SelectionController => (TreeListMultipleSelectionController)base.SelectionController;
        protected new TreeListControlBase DataControl => (TreeListControlBase)base.DataControl;
        /// <summary>
        /// Select-all and similar range operations work only on the visible nodes, so nodes under
        /// collapsed parents are left out.
        /// </summary>
        protected override IEnumerable<TreeListNode> GetAllVisibleItems() => DataControl.VisibleNodes;


        public override IEnumerable<TreeListNode> GetSelectedItems()
        {
            // The order follows node Id, not the order in which nodes were selected.
            return Selection.Keys.OrderBy(x => x.Id);
        }

        protected override void OnSelectionChangedCore(CollectionChangeAction changeType, TreeListNode item)
        {
            SelectionController.OnSelectionChanged(changeType, item);
        }


    }
}
