/*
 * Node for a named function call with its argument list; the Expr.Function overloads turn
 * enumerables and params arrays into an ImmutableArray before calling Create.
 */
using System;
using System.Collections.Immutable;

namespace Zenlavo.AvaloniaUI.Controls.Data.Filtering {
	sealed class FunctionExpressionNode : ExpressionNode {
		public string Name { get; }
		public ImmutableArray<ExpressionNode> Operands { get; }

		/// <summary>
		/// Name and operands are stored without checks; a call with no arguments gets an empty
		/// Operands array.
		/// </summary>
		FunctionExpressionNode(string name, ImmutableArray<ExpressionNode> operands) : base(NodeType.Function) {
			Name = name;
			Operands = operands;
		}

		[Obsolete("Use " + nameof(Expr) + "." + nameof(Expr.Function) + " instead")]
		internal static FunctionExpressionNode Create(string name, ImmutableArray<ExpressionNode> operands) {
			return new FunctionExpressionNode(name, operands);
		}
	}
}
