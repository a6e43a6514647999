/*
 * Extension helpers for walking expression trees: casting a node to a concrete type, and listing a
 * node's direct children in a fixed order for recursive traversals.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.Data.Filtering.Internal;

internal static class ExpInternalHelper {
    /// <summary>
    /// Plain cast, so a node of another type throws InvalidCastException rather than giving null.
    /// </summary>
    public static T As<T>(this ExpressionNode @this) where T : ExpressionNode =>
        (T)@this;

    public static R As<T, R>(this ExpressionNode @this, Func<T, R> func) where T : ExpressionNode
        => func(@this.As<T>());
    
    /// <summary>
    /// Returns direct children only; node kinds not matched below, such as properties and literals,
    /// are leaves with an empty child list.
    /// </summary>
    public static IEnumerable<ExpressionNode> GetChildNodes(this ExpressionNode @this) {
        IEnumerable<ExpressionNode> ret;

        switch(@this) {
            case UnaryExpressionNode un:
                ret = [un.Operand]; break;
            case BinaryExpressionNode bin:
                ret = [bin.LeftOperand, bin.RightOperand]; break;
            case GroupExpressionNode gn:
                ret = gn.Operands; break;
            case FunctionExpressionNode f:
                ret = f.Operands; break;
            case InExpressionNode inNode:
                // The left operand comes before the list of candidate values.
                ret = inNode.Operands.Prepend(inNode.LeftOperand); break;
            case AggregateExpressionNode aggregate:
                // Order is collection, then predicate when present, then aggregate arguments.
                ret = safePrepend(aggregate.AggregateArguments, aggregate.Predicate).Prepend(aggregate.CollectionNode); break;
            default:
                ret = Enumerable.Empty<ExpressionNode>(); break;
        }
            
            
        return ret;

    }
    
    internal static IEnumerable<ExpressionNode> safePrepend(IEnumerable<ExpressionNode> coll, ExpressionNode? item) {
        if(item != null)
            return coll.Prepend(item);
        return coll;
    }
}
