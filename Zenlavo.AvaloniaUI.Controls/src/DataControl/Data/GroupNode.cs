/*
 * Represents one group in a hierarchy of grouped rows. Each node keeps its level, grouping field
 * and value, a link to its parent, and a calculator for each summary item. Visibility is worked
 * out by walking up the parent chain, and summary values are computed from the stored Summary
 * objects when asked for.
 */
using System.Collections.Generic;
using Zenlavo.AvaloniaUI.Controls.DataControl.Summaries;
using Zenlavo.AvaloniaUI.Controls.DataControl.Summaries.Internal;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Data {
    public class GroupNode {
        public GroupNode(int level, object groupValue, string fieldName, GroupNode parentNode, int firstVisibleIndex) {
            Level = level;
            GroupValue = groupValue;
            FieldName = fieldName;
            ParentNode = parentNode;
            FirstVisibleIndex = firstVisibleIndex;
            this.summaries = new Dictionary<SummaryItem, Summary>();
        }
        public string FieldName { get; }
        public bool IsExpanded { get; set; }
        public object GroupValue { get; }
        public int Level { get; }
        public GroupNode ParentNode { get; }
        public int FirstVisibleIndex { get; set; }
        public int ChildCount { get; set; }
        /// <summary>
        /// A root node is always visible; a nested node is visible only if every ancestor is
        /// visible and expanded.
        /// </summary>
        public bool IsVisible =>
            ParentNode == null || (ParentNode.IsVisible && ParentNode.IsExpanded);
        /// <summary>
        /// Returns null for any summary item that was never registered through AddSummary.
        /// </summary>
        public object GetSummaryValue(SummaryItem sumItem) {
            if (!summaries.TryGetValue(sumItem, out var summary))
                return null;
            return summary.GetValue();
        }
        public void AddSummary(SummaryItem sumItem, Summary summary) {
            summaries[sumItem] = summary;
        }
        readonly Dictionary<SummaryItem, Summary> summaries;
    }
}
