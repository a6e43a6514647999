/*
 * Walks a dock tree depth-first, yielding each group before its children and keeping the pending
 * items on a stack. The object is its own enumerator, so every GetEnumerator call returns this
 * same instance and shares its position. The filter is checked only on children, so a rejected
 * group hides its whole subtree. The subclass changes only which children are read, using
 * VisibleItems instead of Items.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
namespace Zenlavo.AvaloniaUI.Controls.Docking {
	class DockItemsEnumerator : IEnumerator<DockItemBase>, IEnumerable<DockItemBase> {
		readonly DockGroup root;
		readonly Stack<DockItemBase> stack;
		System.Predicate<DockItemBase> filter;
		DockItemBase current;
		readonly bool skipSelf;
		public DockItemsEnumerator(DockGroup root, System.Predicate<DockItemBase> filter = null, bool skipSelf = false) {
			stack = new Stack<DockItemBase>(8);
			this.filter = filter;
			this.root = root;
			this.skipSelf = skipSelf;
			// Starting with current set to root makes the first MoveNext expand root's children
			// instead of yielding root.
			if (skipSelf) {
				current = root;
			}
		}
		public void Dispose() {
			Reset();
			stack.Clear();
			filter = null;
		}
		object IEnumerator.Current => this.current;
		public DockItemBase Current => this.current;
		public bool MoveNext() {
			if (this.current == null) {
				this.current = this.root;
			}
			else {
				if (this.current is DockGroup group) {
					var children = GetChildren(group);
					if (children.Length > 0) {
						for (int i = 0; i < children.Length; i++) {
							// Pushing from last to first leaves the first child on top. For
							// example, children A, B, C are pushed C, B, A, and A pops next.
							var item = children[children.Length - 1 - i];
							if (this.filter == null || this.filter(item))
								this.stack.Push(item);
						}
					}
				}
				// An empty stack makes current null, which ends the walk.
				this.current = this.stack.Count > 0 ? this.stack.Pop() : null;
			}
			return this.current != null;
		}
		protected virtual DockItemBase[] GetChildren(DockGroup group) => group.Items.ToArray();
		public void Reset() {
			this.stack.Clear();
			this.current = this.skipSelf ? this.root : null;
		}
		public IEnumerator<DockItemBase> GetEnumerator() => this;
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}
	class VisibleDockItemsEnumerator : DockItemsEnumerator {
		public VisibleDockItemsEnumerator(DockGroup root, System.Predicate<DockItemBase> filter = null, bool skipSelf = false) 
			: base(root, filter, skipSelf) { }
		protected override DockItemBase[] GetChildren(DockGroup group) => group.VisibleItems.ToArray();
	}
}
