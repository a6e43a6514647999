/*
 * Two-operand node whose operation comes from the NodeType argument, so one class serves the
 * arithmetic, bitwise, shift and relational kinds listed in ExpressionNode.ValidateType.
 */
using System;

namespace Zenlavo.AvaloniaUI.Controls.Data.Filtering {
	sealed class BinaryExpressionNode : ExpressionNode {
		public ExpressionNode LeftOperand { get; }
		public ExpressionNode RightOperand { get; }

		/// <summary>
		/// Neither operand is checked for null here, unlike UnaryExpressionNode.
		/// </summary>
		BinaryExpressionNode(NodeType operation, ExpressionNode leftOperand, ExpressionNode rightOperand) : base(operation) {
			LeftOperand = leftOperand;
			RightOperand = rightOperand;
		}

		[Obsolete("Use " + nameof(Expr) + "." + nameof(Expr.MakeBinary) + " instead")]
		internal static BinaryExpressionNode Create(NodeType operation, ExpressionNode leftOperand, ExpressionNode rightOperand) {
			return new BinaryExpressionNode(operation, leftOperand, rightOperand);
		}
	}
}
