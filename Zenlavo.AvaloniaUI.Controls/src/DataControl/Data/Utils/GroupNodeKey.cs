/*
 * Builds an equality key for a group from the group values along its path to the root, so separate
 * GroupNode instances with the same value path compare equal and hash alike.
 */
using System;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Data.Utils {
    class GroupNodeKey {
        public GroupNodeKey(GroupNode groupNode) {
            // Values are stored by level: a level-2 node whose parents hold A and B yields [A, B,
            // value]. This assumes levels count up from 0 at the root without gaps.
            values = new object[groupNode.Level + 1];
            while(groupNode != null) {
                values[groupNode.Level] = groupNode.GroupValue;
                groupNode = groupNode.ParentNode;
            }
        }
        public override bool Equals(object obj) {
            if(!(obj is GroupNodeKey otherKey))
                return false;
            if(values.Length != otherKey.values.Length)
                return false;
            for(int i = 0; i < values.Length; i++)
                if(!Equals(values[i], otherKey.values[i]))
                    return false;
            return true;
        }
        public override int GetHashCode() {
            if(values.Length == 0)
                return base.GetHashCode();
            // The hash is cached on first use, which relies on the values never changing after
            // construction.
            if(!hash.HasValue) {
                hash = (values[0]?.GetHashCode() ?? 0);
                for(int i = 1; i < values.Length; i++) {
                    hash = HashCode.Combine(hash, values[i]);
                }
            }
            return hash.Value;
        }
        object[] values;
        int? hash;
    }
}
