/*
 * Represents an aggregate test over a collection property: it holds the collection node, a
 * predicate, the aggregate's name and its argument list. The private constructor is reached
 * through the internal Create, which Expr.Aggregate calls after putting ExistsName in place of a
 * null name and an empty array in place of null arguments.
 */
using System;
using System.Collections.Immutable;

namespace Zenlavo.AvaloniaUI.Controls.Data.Filtering {
	sealed class AggregateExpressionNode : ExpressionNode {
		/// <summary>
		/// Used by Expr.Aggregate as the aggregate name when the caller passes null.
		/// </summary>
		public const string ExistsName = "Exists";

		public PropertyExpressionNode CollectionNode { get; }
		public ExpressionNode Predicate { get; }
		public string AggregateName { get; }
		public ImmutableArray<ExpressionNode> AggregateArguments { get; }

		/// <summary>
		/// Stores every value as given, with no null or count checks.
		/// </summary>
		AggregateExpressionNode(PropertyExpressionNode collectionNode, ExpressionNode predicate, string aggregateName, ImmutableArray<ExpressionNode> aggregateArguments) : base(NodeType.Aggregate) {
			CollectionNode = collectionNode;
			Predicate = predicate;
			AggregateName = aggregateName;
			AggregateArguments = aggregateArguments;
		}

		[Obsolete("Use " + nameof(Expr) + "." + nameof(Expr.Aggregate) + " instead")]
		internal static AggregateExpressionNode Create(PropertyExpressionNode collectionNode, ExpressionNode predicate, string aggregateName, ImmutableArray<ExpressionNode> aggregateArguments) {
			return new AggregateExpressionNode(collectionNode, predicate, aggregateName, aggregateArguments);
		}
	}
}
