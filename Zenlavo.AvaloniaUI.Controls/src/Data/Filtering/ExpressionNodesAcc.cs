/*
 * Collects the operand nodes of an operator chain. The first two are held in fields, and a builder
 * is used from the third on. Fin returns the single node, or passes two nodes or all nodes in
 * order to the matching combiner.
 */
using System;
using System.Collections.Immutable;

namespace Zenlavo.AvaloniaUI.Controls.Data.Filtering;

internal struct ExpressionNodesAcc
{
	ExpressionNode First { get; }
	ExpressionNode Second { get; set; }
	ImmutableArray<ExpressionNode>.Builder Many { get; set; }
	public ExpressionNodesAcc(ExpressionNode first) { First = first; Second = null; Many = null; }
	public void Add(ExpressionNode next)
	{
		if (Second is null) { Second = next; return; }
		// When a third node arrives, the first two are copied into the builder so that the order
		// is kept.
		if (Many is null) { Many = ImmutableArray.CreateBuilder<ExpressionNode>(); Many.Add(First); Many.Add(Second); }
		Many.Add(next);
	}

	public ExpressionNode Fin(Func<ExpressionNode, ExpressionNode, ExpressionNode> twoArgsFinFunc, 
		Func<ImmutableArray<ExpressionNode>, ExpressionNode> moreArgsFinFunc)
	{
		if (Many is not null) return moreArgsFinFunc(Many.ToImmutable());
		if (Second is not null) return twoArgsFinFunc(First, Second);
		return First;
	}
}
