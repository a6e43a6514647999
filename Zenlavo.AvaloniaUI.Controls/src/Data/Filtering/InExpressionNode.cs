/*
 * Node for "A In (B, C, ...)": LeftOperand is the value tested and Operands is the list it is
 * checked against.
 */
using System;
using System.Collections.Immutable;

namespace Zenlavo.AvaloniaUI.Controls.Data.Filtering {
	sealed class InExpressionNode : ExpressionNode {
		public ExpressionNode LeftOperand { get; }
		public ImmutableArray<ExpressionNode> Operands { get; }

		/// <summary>
		/// No checks: a null left operand or an empty list is stored as given.
		/// </summary>
		InExpressionNode(ExpressionNode leftOperand, ImmutableArray<ExpressionNode> operands) : base(NodeType.In) {
			LeftOperand = leftOperand;
			Operands = operands;
		}

		[Obsolete("Use " + nameof(Expr) + "." + nameof(Expr.In) + " instead")]
		internal static InExpressionNode Create(ExpressionNode leftOperand, ImmutableArray<ExpressionNode> operands) {
			return new InExpressionNode(leftOperand, operands);
		}
	}
}
