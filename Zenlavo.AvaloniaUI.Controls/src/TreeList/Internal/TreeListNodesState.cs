/*
 * Records the expansion and check state of tree nodes under caller-supplied keys and reapplies it
 * later to nodes with matching keys. Save must come before Restore, and Restore clears the record
 * afterward, so a second Restore does nothing until the next Save.
 */
using System;
using System.Collections.Generic;

namespace Zenlavo.AvaloniaUI.Controls.TreeList.Internal {
	public class TreeListNodesState : IDisposable {
		public struct TreeListNodeState {
			public bool IsExpanded;
			public bool? IsChecked;
			public TreeListNodeState(bool isExpanded, bool? isChecked) {
				this.IsExpanded = isExpanded;
				this.IsChecked = isChecked;
			}
		}
		public TreeListNodesState(TreeListNodeCollection nodes, Func<TreeListNode, object> getKey) {
			this.Storage = new Dictionary<object, TreeListNodeState>();
			this.Nodes = nodes;
			this.GetKey = getKey;
		}
		protected TreeListNodeCollection Nodes { get; private set; }
		protected Func<TreeListNode, object> GetKey { get; private set; }
		Dictionary<object, TreeListNodeState> Storage { get; }
		/// <summary>
		/// This is also false when Save found no changed node, so Restore then skips entirely.
		/// </summary>
		public virtual bool IsSaved { get { return Storage.Count > 0; } }
		public virtual void Save() {
			Clear();
			foreach(TreeListNode node in new TreeListNodeIterator(Nodes, false)) {
				if(node != null && HasChangedState(node)) {
					object key = GetKey(node);
					// Nodes with a null key are skipped, and when two nodes share a key the later
					// one's state wins.
					if(key != null) Storage[key] = new TreeListNodeState(node.IsExpanded, node.IsChecked);
				}
			}
		}
		public virtual void Restore() {
			if(!IsSaved) return;
			foreach(TreeListNode node in new TreeListNodeIterator(Nodes, false)) {
				if(node != null) {
					object key = GetKey(node);
					TreeListNodeState stateInfo;
					// Nodes with no stored entry keep their current state.
					if(key != null && Storage.TryGetValue(key, out stateInfo)) {
						node.IsExpanded = stateInfo.IsExpanded;
						node.IsChecked = stateInfo.IsChecked;
					}
				}
			}
			Clear();
		}
		/// <summary>
		/// Collapsed nodes whose IsChecked is false are not stored.
		/// </summary>
		protected virtual bool HasChangedState(TreeListNode node) { return node.IsExpanded || node.IsChecked != false; }
		public virtual void Clear() {
			Storage.Clear();
		}
		public void Dispose() {
			Clear();
			Nodes = null;
			GetKey = null;
		}
	}
}
