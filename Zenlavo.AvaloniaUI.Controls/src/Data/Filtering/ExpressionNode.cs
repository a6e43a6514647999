/*
 * Abstract base of the filter tree: each node fixes its NodeType once in the constructor, and
 * subclasses add their own operands. ToString goes through Expr.SafeToString, so printing any node
 * yields the textual filter form. A debug-only check pairs each NodeType with the subclass that
 * must carry it.
 */
using System;
using System.Diagnostics;

namespace Zenlavo.AvaloniaUI.Controls.Data.Filtering {
	abstract class ExpressionNode {
		public NodeType Type { get; }

		protected ExpressionNode(NodeType type) {
			Type = type;
		}

		public override string ToString() {
			return Expr.SafeToString(this);
		}

		/// <summary>
		/// Because of Conditional("DEBUG"), calls to this method are compiled away in builds
		/// without DEBUG, so the check costs nothing in release. For example, a node of type
		/// LogicalAnd that is not a GroupExpressionNode throws.
		/// </summary>
		[Conditional("DEBUG")]
		void ValidateType() {
			switch(Type) {
				case NodeType.Literal:
					EnsureBasetype<LiteralExpressionNode>();
					break;

				case NodeType.NullLiteral:
					EnsureBasetype<NullLiteralExpressionNode>();
					break;

				case NodeType.LogicalNot:
				case NodeType.UnaryPlus:
				case NodeType.UnaryMinus:
				case NodeType.BitwiseNot:
				case NodeType.IsNull:
					EnsureBasetype<UnaryExpressionNode>();
					break;

				case NodeType.LogicalAnd:
				case NodeType.LogicalOr:
				case NodeType.Coalesce:
					EnsureBasetype<GroupExpressionNode>();
					break;

				case NodeType.BitwiseAnd:
				case NodeType.BitwiseOr:
				case NodeType.BitwiseXor:
				case NodeType.Plus:
				case NodeType.Minus:
				case NodeType.Times:
				case NodeType.Slash:
				case NodeType.Mod:
				case NodeType.RelationalEqual:
				case NodeType.RelationalNotEqual:
				case NodeType.RelationalLess:
				case NodeType.RelationalGreater:
				case NodeType.RelationalLessOrEqual:
				case NodeType.RelationalGreaterOrEqual:
				case NodeType.LeftShift:
				case NodeType.RightShift:
					EnsureBasetype<BinaryExpressionNode>();
					break;

				case NodeType.In:
					EnsureBasetype<InExpressionNode>();
					break;

				case NodeType.Property:
					EnsureBasetype<PropertyExpressionNode>();
					break;

				case NodeType.Function:
					EnsureBasetype<FunctionExpressionNode>();
					break;

				case NodeType.Aggregate:
					EnsureBasetype<AggregateExpressionNode>();
					break;
				// Any NodeType without a case above lands here, so a newly added node kind needs a
				// case in this switch.
				default:
					throw new InvalidOperationException($"internal error: unexpected operation '{Type}'");
			}
		}

		/// <summary>
		/// The check uses "is", so a subclass of T passes; on failure the message names the runtime
		/// class, the operation and the expected class.
		/// </summary>
		void EnsureBasetype<T>() where T : ExpressionNode {
			if(this is T)
				return;
			throw new InvalidOperationException($"internal error: invalid node type '{GetType()}' for operation '{Type}'. '{typeof(T)}' expected");
		}
	}
}
