/*
 * A single shared Instance stands for the null literal; Expr.NullLiteral and Create both return
 * it, so no second instance is made here.
 */
using System;
using System.ComponentModel;

namespace Zenlavo.AvaloniaUI.Controls.Data.Filtering {
	sealed class NullLiteralExpressionNode : ExpressionNode {
		public static NullLiteralExpressionNode Instance { get; } = new NullLiteralExpressionNode();

		NullLiteralExpressionNode() : base(NodeType.NullLiteral) {
		}

		/// <summary>
		/// Hidden from editor and property browsers so that callers reach the instance through
		/// Expr.NullLiteral.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
		[Obsolete("Use " + nameof(Expr) + "." + nameof(Expr.NullLiteral) + " instead")]
		internal static NullLiteralExpressionNode Create() {
			return Instance;
		}
	}
}
