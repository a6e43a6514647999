/*
 * Holds a constant value that is never null; Expr.LiteralOrNull picks NullLiteralExpressionNode
 * instead when the value is null.
 */
using System;

namespace Zenlavo.AvaloniaUI.Controls.Data.Filtering {
	sealed class LiteralExpressionNode : ExpressionNode {
		public object Value { get; }

		LiteralExpressionNode(object value) : base(NodeType.Literal) {
			// A null value throws, which keeps null literals out of this class.
			if(value == null)
				throw new ArgumentNullException("value");
			Value = value;
		}

		[Obsolete("Use " + nameof(Expr) + "." + nameof(Expr.Literal) + " instead")]
		internal static LiteralExpressionNode Create(object value) {
			return new LiteralExpressionNode(value);
		}
	}
}
