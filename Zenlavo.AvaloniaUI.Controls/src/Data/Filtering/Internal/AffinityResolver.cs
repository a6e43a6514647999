/*
 * Splits a filter expression into per-field parts. A top-level AND tree is flattened into its
 * conjuncts, and each conjunct is keyed by the single property name it references. Conjuncts that
 * share a key are then recombined with Expr.AndAlso. Split is the entry point, SplitRecursive does
 * the flattening, and getTheOnlyPropertyName walks each conjunct through EnumerateRecursive, which
 * follows GetChildNodes.
 */
using System.Collections.Generic;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.Data.Filtering.Internal;

internal static class AffinityResolver {
    /// <summary>
    /// Yields the node itself before its descendants, in depth-first pre-order; a null node or null
    /// child yields nothing.
    /// </summary>
    private static IEnumerable<ExpressionNode> EnumerateRecursive(ExpressionNode node) {
        if(node == null)
            yield break;
        yield return node;
        foreach(var c in node.GetChildNodes())
            foreach(var n in EnumerateRecursive(c))
                yield return n;
    }
    public static IReadOnlyList<(string FieldName, ExpressionNode ExpressionNode)> Split(ExpressionNode expression) {
        if(expression == null)
            return System.Array.Empty<(string, ExpressionNode)>();
        // Conjuncts whose key is null, because they mention no property or several, are grouped
        // together under a null field name.
        return expression.SplitRecursive()
                         .GroupBy(t => t.Item1, t => t.Item2)
                         .Select(g => (g.Key, Expr.AndAlso(g)))
                         .ToArray();
    }
    internal static IEnumerable<(string, ExpressionNode)> SplitRecursive(this ExpressionNode? expression) {
        ExpressionNode ret;
        if(expression == null)
            return Enumerable.Empty<(string, ExpressionNode)>();
        // Only AND groups are flattened, and recursively, so nested ANDs give their leaves; an OR
        // group or any other node stays whole as one conjunct.
        if(expression is GroupExpressionNode grNode && expression.Type == NodeType.LogicalAnd) {
            return grNode.Operands.SelectMany(subNode => subNode.SplitRecursive());
        } else {
            ret = expression;
        }
        var keyName = getTheOnlyPropertyName(ret);
        return [(keyName!, ret)];
    }
    /// <summary>
    /// Returns the name when every property node in the subtree has that same name, e.g. A &gt; 1
    /// And A &lt; 5 gives A; A = B or a tree with no property gives null, stopping at the first
    /// differing name.
    /// </summary>
    internal static string? getTheOnlyPropertyName(ExpressionNode node) {
        string? theOnlyPropertyName = null;
        foreach(var n in EnumerateRecursive(node)) {
            if(n is PropertyExpressionNode prop) {
                var name = prop.Name;
                if(theOnlyPropertyName == null)
                    theOnlyPropertyName = name;
                else if(theOnlyPropertyName != name)
                    return null;
            }
        }
        return theOnlyPropertyName;
    }
}
