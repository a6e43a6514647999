/*
 * Makes a value key for a group from the whole path of group values, from the top level down to
 * the node, so that equal paths match even when the GroupNode instances differ. Equality compares
 * the path element by element, and the hash is computed once and cached.
 */
using Zenlavo.AvaloniaUI.Controls.DataControl.Data;
namespace Zenlavo.AvaloniaUI.Controls.DataControl.Data.Utils {
    class GroupNodeKey {
        object[] values;
        int? hash;
        public GroupNodeKey(GroupNode groupNode) {
            // Each parent is taken to sit one level above its child, down to level 0; a node at
            // level 2 with path "A" > "B" > "C" yields ["A","B","C"].
            this.values = new object[groupNode.Level + 1];
            for (; groupNode != null; groupNode = groupNode.ParentNode) {
                this.values[groupNode.Level] = groupNode.GroupValue;
            }
        }

        public override bool Equals(object obj) {
            var nodeKey = obj as GroupNodeKey;
            if(nodeKey == null)
                return false;
            if(this.values.Length != nodeKey.values.Length) {
                return false;
            }
            for (int i = 0; i < this.values.Length; i++) {
                if(!object.Equals(this.values[i], nodeKey.values[i])) {
                    return false;
                }
            }
            return true;
        }

        public override int GetHashCode() {
            if (this.values.Length == 0)
                return base.GetHashCode();
            if(!hash.HasValue) {
                // A null group value hashes as 0; caching is valid because the array is never
                // changed after construction.
                hash = this.values[0]?.GetHashCode() ?? 0;
                for(int i = 1;i < this.values.Length;i++) {
                    hash = System.HashCode.Combine(hash, this.values[i]);
                }
            }
            return hash.Value;
        }
    }
}
