/*
 * Produces user-facing text for a filter expression. It rebuilds the tree, swapping field names
 * and literal values for display versions taken from two optional callbacks, then renders the
 * rebuilt tree with Expr.SafeToString. The local function getDisplayTextCore recurses through each
 * node kind, and getDisplayTextRange maps it over operand lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.Data.Filtering.Internal;

internal static class ExpressionNodeDisplayTextHelper {
    public static string GetDisplayText(ExpressionNode expr, Func<string, string>? getFieldDisplayNameFunc, Func<(object Value, string FieldName), object>? getValueDisplayTextFunc) {
        if(expr == null)
            return "";
        return Expr.SafeToString(getDisplayTextCore(expr));

        ExpressionNode getDisplayTextCore(ExpressionNode node, ExpressionNode? context = null) {
            switch(node) {
                case BinaryExpressionNode bnode:
                    // The left operand is passed as context for the right, so in Price > 10 the
                    // literal 10 reaches getValueDisplayTextFunc with field name Price; In does
                    // the same for each list item.
                    return Expr.MakeBinary(bnode.Type, getDisplayTextCore(bnode.LeftOperand), getDisplayTextCore(bnode.RightOperand, bnode.LeftOperand));
                case UnaryExpressionNode unary:
                    return Expr.MakeUnary(unary.Type, getDisplayTextCore(unary.Operand));
                case FunctionExpressionNode func:
                    return Expr.Function(func.Name, getDisplayTextRange(func.Operands));
                case GroupExpressionNode group:
                    return Expr.CombineGroup(group.Type, getDisplayTextRange(group.Operands));
                case InExpressionNode inNode:
                    return Expr.In(getDisplayTextCore(inNode.LeftOperand), inNode.Operands.Select(nn => getDisplayTextCore(nn, inNode.LeftOperand)));
                case NullLiteralExpressionNode nullLiteralNode:
                    return Expr.NullLiteral();
                case PropertyExpressionNode prop:
                    var name = getFieldDisplayNameFunc?.Invoke(prop.Name);
                    // With no callback, or a null result from it, the original property node is
                    // kept.
                    return name != null ? Expr.Property(name) : prop;
                case LiteralExpressionNode lit:
                    // The field name is null when the context is absent or not a property, as for
                    // function or group operands; a null callback result falls back to the raw
                    // value.
                    var value = getValueDisplayTextFunc?.Invoke((lit.Value, (context as PropertyExpressionNode)?.Name)) ?? lit.Value;
                    return Expr.Literal(value);
                case AggregateExpressionNode agg:
                    // Aggregates are returned untouched, so fields and values inside them keep
                    // their raw form.
                    return node;
                default:
                    return node;
            }
        }
        IEnumerable<ExpressionNode> getDisplayTextRange(IEnumerable<ExpressionNode> src) {
            return src.Select(n => getDisplayTextCore(n));
        }
    }
}
