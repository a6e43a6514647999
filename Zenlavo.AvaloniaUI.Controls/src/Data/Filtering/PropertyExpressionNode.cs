/*
 * Refers to a property by its name; the name alone identifies the property within the node tree.
 */
using System;

namespace Zenlavo.AvaloniaUI.Controls.Data.Filtering {
	sealed class PropertyExpressionNode : ExpressionNode {
		public string Name { get; }

		/// <summary>
		/// The name is stored without a null or empty check.
		/// </summary>
		PropertyExpressionNode(string name) : base(NodeType.Property) {
			Name = name;
		}

		[Obsolete("Use " + nameof(Expr) + "." + nameof(Expr.Property) + " instead")]
		internal static PropertyExpressionNode Create(string name) {
			return new PropertyExpressionNode(name);
		}
	}
}
