/*
 * N-ary node used for LogicalAnd, LogicalOr and Coalesce. Expr.CombineGroup builds it, flattening
 * operands that already have the same type and returning a lone operand by itself rather than a
 * group.
 */
using System;
using System.Collections.Immutable;
using Zenlavo.AvaloniaUI.Controls.Data.Filtering.Internal;

namespace Zenlavo.AvaloniaUI.Controls.Data.Filtering {
	sealed class GroupExpressionNode : ExpressionNode {
		public ImmutableArray<ExpressionNode> Operands { get; }

		GroupExpressionNode(NodeType operation, ImmutableArray<ExpressionNode> operands) : base(operation) {
			// A group needs at least two operands; with fewer the helper's exception reports the
			// count against a minimum of 2 and no maximum. An empty array passed to
			// Expr.CombineGroup also ends here.
			if(operands.Length < 2)
				throw ExprExceptionsHelper.NewInvalidNumberOfArgumentsException(operation.ToString(), operands.Length, minExpected: 2, maxExpected: null);
			Operands = operands;
		}

		[Obsolete("Use " + nameof(Expr) + "." + nameof(Expr.CombineGroup) + " instead")]
		internal static GroupExpressionNode Create(NodeType operation, ImmutableArray<ExpressionNode> operands) {
			return new GroupExpressionNode(operation, operands);
		}
	}
}
