/*
 * Single-operand node for LogicalNot, UnaryPlus, UnaryMinus, BitwiseNot and IsNull;
 * Expr.IsNotNull(x) builds Not(IsNull(x)).
 */
using System;

namespace Zenlavo.AvaloniaUI.Controls.Data.Filtering {
	sealed class UnaryExpressionNode : ExpressionNode {
		public ExpressionNode Operand { get; }

		UnaryExpressionNode(NodeType operation, ExpressionNode operand) : base(operation) {
			// A null operand throws, so every unary node has an operand.
			if(operand == null)
				throw new ArgumentNullException("operand");
			Operand = operand;
		}

		[Obsolete("Use " + nameof(Expr) + "." + nameof(Expr.MakeUnary) + " instead")]
		internal static UnaryExpressionNode Create(NodeType operation, ExpressionNode operand) {
			return new UnaryExpressionNode(operation, operand);
		}
	}
}
