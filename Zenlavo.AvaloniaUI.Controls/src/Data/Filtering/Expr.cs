using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Linq.Expressions;
using Zenlavo.AvaloniaUI.Controls.Data.Filtering.Internal;

namespace Zenlavo.AvaloniaUI.Controls.Data.Filtering {
	/// <summary>
	///   Provides factory methods to create <see cref="Zenlavo.AvaloniaUI.Controls.Data.Filtering.ExpressionNode"/> instances.
	/// </summary>
	internal static class Expr {
		/// <summary>
		/// Tag written for a user value that no UserValueToString handler claims; the value's
		/// invariant-culture text becomes the data.
		/// </summary>
		const string TagToString = "ToString";

		/// <summary>
		///   Parses the specified filtering expression, creating an expression node structure as result.
		/// </summary>
		/// <param name="expression">A textual filtering expression to parse.</param>
		/// <returns>An <see cref="Zenlavo.AvaloniaUI.Controls.Data.Filtering.ExpressionNode"/> instance representing the parsed expression.</returns>
		public static ExpressionNode Parse(string expression) {
			// Null or empty text yields null rather than a node, so callers must treat a null
			// result as "no filter". Whitespace-only text still goes to the parser.
			if(string.IsNullOrEmpty(expression)) {
				return null;
			}
			// The result is read from RootNode only after Parse() has run.
			var parser = new Parser(new Scanner(expression));
			parser.Parse();
			return parser.RootNode;
		}

		// Conversions
		/// <summary>
		/// Creates a string containing expression specified by the provided expression tree node.
		/// </summary>
		/// <param name="node">An <see cref="Zenlavo.AvaloniaUI.Controls.Data.Filtering.ExpressionNode"/> instance specifying expected expression to create.</param>
		/// <returns>A <see cref="string"/> containing expression.</returns>
		public static string ToString(ExpressionNode node) {
			return ToStringHelper.ToString(node);
		}

		/// <summary>
		///   Converts a <see cref="Zenlavo.AvaloniaUI.Controls.Data.Filtering.ExpressionNode"/> to string representation.
		/// </summary>
		/// <param name="node">An <see cref="Zenlavo.AvaloniaUI.Controls.Data.Filtering.ExpressionNode"/> instance to convert.</param>
		/// <returns>A <see cref="string"/> containing expression.</returns>
		public static string SafeToString(this ExpressionNode node) {
			// As an extension method this can be called on a null reference without a
			// NullReferenceException at the call site. What null renders as is decided by
			// ToStringHelper.
			return ToString(node);
		}

		/// <summary>
		///   Converts a <see cref="Zenlavo.AvaloniaUI.Controls.Data.Filtering.ExpressionNode"/> to string representation.
		/// </summary>
		/// <param name="node">An <see cref="Zenlavo.AvaloniaUI.Controls.Data.Filtering.ExpressionNode"/> instance to convert.</param>
		/// <returns>A <see cref="string"/> containing expression.</returns>
		public static string ToStringSafe(this ExpressionNode node) {
			// Same as SafeToString; both names reach the same helper.
			return ToString(node);
		}

		// Operands
		/// <summary>
		/// Creates a <see cref="PropertyExpressionNode"/> object with a specified property name.
		/// </summary>
		/// <param name="name">A <see cref="string"/> value that specifies the property name.</param>
		/// <returns>A <see cref="Zenlavo.AvaloniaUI.Controls.Data.Filtering.PropertyExpressionNode"/> instance.</returns>
		public static PropertyExpressionNode Property(string name) {
			return PropertyExpressionNode.Create(name);
		}

		/// <summary>
		/// Creates a <see cref="LiteralExpressionNode"/> object with a specified literal value.
		/// </summary>
		/// <param name="value">A <see cref="object"/> value that specifies the literal value.</param>
		/// <returns>A <see cref="Zenlavo.AvaloniaUI.Controls.Data.Filtering.LiteralExpressionNode"/> instance.</returns>
		public static LiteralExpressionNode Literal(object value) {
			return LiteralExpressionNode.Create(value);
		}

		/// <summary>
		/// Creates a <see cref="NullLiteralExpressionNode"/> object.
		/// </summary>
		/// <returns>A <see cref="Zenlavo.AvaloniaUI.Controls.Data.Filtering.NullLiteralExpressionNode"/> instance.</returns>
		public static NullLiteralExpressionNode NullLiteral() {
			return NullLiteralExpressionNode.Instance;
		}

		/// <summary>
		///   Returns a <see cref="NullLiteralExpressionNode"/> instance if the provided value is null;
		///   otherwise returns a <see cref="LiteralExpressionNode"/> wrapping the provided value.
		/// </summary>
		/// <returns>A <see cref="ExpressionNode"/> instance.</returns>
		public static ExpressionNode LiteralOrNull(object value) {
			// LiteralExpressionNode rejects null in its constructor, so a null value must map to
			// the shared NullLiteral instance.
			return (value != null) ? Literal(value) : NullLiteral();
		}

		// Collapsing group expressions
		/// <summary>
		///   Collapses specifed operands into a single <see cref="ExpressionNode"/> connected with a group operation.
		/// </summary>
		/// <param name="type">A <see cref="NodeType"/> specifying the group operation to perform.</param>
		/// <param name="operands">An <see cref="ImmutableArray{T}"/> of <see cref="ExpressionNode"/> instances to be connected in a group.</param>
		/// <returns>A single <see cref="ExpressionNode"/> containing specified operands connected in a group.</returns>
		public static ExpressionNode CombineGroup(NodeType type, ImmutableArray<ExpressionNode> operands) {
			// One operand is returned as is, because a group needs at least two. An empty array
			// falls through to GroupExpressionNode.Create, which throws the
			// invalid-number-of-arguments exception.
			if(operands.Length == 1)
				return operands[0];
			// Operands must be non-null here, since Type is read directly. A same-type operand
			// sends the whole set through the flattening overload, so AndAlso([AndAlso(a, b), c])
			// becomes And(a, b, c) and not a nested group.
			foreach(var operand in operands) {
				if(operand.Type == type)
					return Expr.CombineGroup(type, operands.AsEnumerable());
			}
			// No operand needs flattening, so the array is stored without copying.
			return GroupExpressionNode.Create(type, operands);
		}

		/// <summary>
		///   Collapses specifed operands into a single <see cref="ExpressionNode"/> connected with a group operation.
		/// </summary>
		/// <param name="type">A <see cref="NodeType"/> specifying the group operation to perform.</param>
		/// <param name="operands">An <see cref="IEnumerable{T}"/> of <see cref="ExpressionNode"/> instances to be connected in a group.</param>
		/// <returns>A single <see cref="ExpressionNode"/> containing specified operands connected in a group.</returns>
		public static ExpressionNode CombineGroup(NodeType type, IEnumerable<ExpressionNode> operands) {
			// CombineGroupSafe returns null only when no non-null operand remains. Null operands
			// are therefore skipped here too, and the method throws only when all of them are null
			// or the sequence is empty.
			return CombineGroupSafe(type, operands)
				?? throw new InvalidOperationException("empty 'operands' collection provided");
		}

		/// <summary>
		///   Same as <see cref="Zenlavo.AvaloniaUI.Controls.Data.Filtering.Expr.CombineGroup(NodeType, IEnumerable{ExpressionNode})"/>, but <see langword="null"/> operands are skipped and
		/// a collection without non-null operands makes the method return <see langword="null"/>, while
		/// <see cref="Zenlavo.AvaloniaUI.Controls.Data.Filtering.Expr.CombineGroup(NodeType, IEnumerable{ExpressionNode})"/> will throw an error in such a case.
		/// </summary>
		public static ExpressionNode CombineGroupSafe(NodeType type, IEnumerable<ExpressionNode> operands) {
			// Only one level is unpacked. A same-type group nested inside a group of another type
			// stays a single operand: AndAlso(Or(a, And(b, c)), d) keeps the inner And.
			var builder = ImmutableArray.CreateBuilder<ExpressionNode>();
			foreach(var operand in operands) {
				if(operand != null) {
					if(operand.Type == type) {
						// LogicalAnd, LogicalOr and Coalesce nodes are carried by
						// GroupExpressionNode, so the cast holds for an operand of the same type.
						builder.AddRange(operand.As<GroupExpressionNode>().Operands);
					}
					else {
						builder.Add(operand);
					}
				}
			}
			// Zero operands give null and one gives that operand. A group is created only for two
			// or more, which matches the GroupExpressionNode constructor check.
			int operandCount = builder.Count;
			if(operandCount == 0)
				return null;
			if(operandCount == 1)
				return builder[0];
			// Operand order is kept. For example, And(And(a, b), c, null, d) becomes And(a, b, c,
			// d).
			return GroupExpressionNode.Create(type, builder.ToImmutable());
		}

		/// <summary>
		///   Collapses specifed operands into a single <see cref="ExpressionNode"/> connected with a group operation.
		/// </summary>
		/// <param name="type">A <see cref="NodeType"/> specifying the group operation to perform.</param>
		/// <param name="a">The first group operand.</param>
		/// <param name="b">The second group operand.</param>
		/// <returns>A single <see cref="ExpressionNode"/> containing specified operands connected in a group.</returns>
		public static ExpressionNode CombineGroup(NodeType type, ExpressionNode a, ExpressionNode b) {
			// Neither operand may be null, since Type is read directly; use CombineGroupSafe when
			// one may be missing.
			bool isAGroup = (a.Type == type);
			bool isBGroup = (b.Type == type);

			ExpressionNode result;
			// Each branch keeps left-to-right order and flattens only the side that already has
			// the requested type. For example, a = And(x, y) and b = z give And(x, y, z), while a
			// = x and b = And(y, z) give And(x, y, z).
			if(!isAGroup && !isBGroup) {
				result = GroupExpressionNode.Create(type, ImmutableArray.Create(a, b));
			}
			else if(isAGroup && isBGroup) {
				// Both sides are groups of this type, so their operand lists are concatenated:
				// And(w, x) and And(y, z) give And(w, x, y, z).
				result = GroupExpressionNode.Create(type, a.As<GroupExpressionNode>().Operands.Concat(b.As<GroupExpressionNode>().Operands).ToImmutableArray());
			}
			else if(isAGroup) {
				result = GroupExpressionNode.Create(type, a.As<GroupExpressionNode>().Operands.Append(b).ToImmutableArray());
			}
			else {
				result = GroupExpressionNode.Create(type, b.As<GroupExpressionNode>().Operands.Prepend(a).ToImmutableArray());
			}

			return result;
		}

		/// <summary>
		///   Same as <see cref="Zenlavo.AvaloniaUI.Controls.Data.Filtering.Expr.CombineGroup(NodeType, ExpressionNode, ExpressionNode)"/>, but if either of specified operands is <see langword="null"/>,
		/// the method returns the other operand as is.
		/// </summary>
		public static ExpressionNode CombineGroupSafe(NodeType type, ExpressionNode a, ExpressionNode b) {
			// If both are null, the result is null.
			if(a == null) return b;
			if(b == null) return a;
			return CombineGroup(type, a, b);
		}


		// -------------- Logical operations

		// --- And

		/// <summary>
		///   Collapses specifed operands into a single <see cref="ExpressionNode"/> connected with a logical AND group operation.
		/// </summary>
		/// <param name="operands">An <see cref="ImmutableArray{T}"/> of <see cref="ExpressionNode"/> instances to be connected with a logical AND operation.</param>
		/// <returns>A single <see cref="ExpressionNode"/> containing specified operands connected in a group  with a logical AND operation.</returns>
		public static ExpressionNode AndAlso(ImmutableArray<ExpressionNode> operands) {
			return CombineGroup(NodeType.LogicalAnd, operands);
		}

		/// <summary>
		///   Collapses specifed operands into a single <see cref="ExpressionNode"/> connected with a logical AND group operation.
		/// </summary>
		/// <param name="operands">An <see cref="IEnumerable{T}"/> of <see cref="ExpressionNode"/> instances to be connected with a logical AND operation.</param>
		/// <returns>A single <see cref="ExpressionNode"/> containing specified operands connected in a group  with a logical AND operation.</returns>
		public static ExpressionNode AndAlso(IEnumerable<ExpressionNode> operands) {
			return CombineGroup(NodeType.LogicalAnd, operands);
		}

		/// <summary>
		///   Collapses specifed operands into a single <see cref="ExpressionNode"/> connected with a logical AND group operation.
		/// </summary>
		/// <param name="operands">An array of <see cref="ExpressionNode"/> instances to be connected with a logical AND operation.</param>
		/// <returns>A single <see cref="ExpressionNode"/> containing specified operands connected in a group  with a logical AND operation.</returns>
		public static ExpressionNode AndAlso(params ExpressionNode[] operands) {
			// The cast selects the IEnumerable overload, which skips null elements and flattens
			// same-type groups; an all-null array throws.
			return CombineGroup(NodeType.LogicalAnd, (IEnumerable<ExpressionNode>)operands);
		}

		/// <summary>
		///   Collapses specifed operands into a single <see cref="ExpressionNode"/> connected with a logical AND group operation.
		/// </summary>
		/// <param name="a">An <see cref="ExpressionNode"/> instance to be connected with a logical AND operation.</param>
		/// <param name="b">Another <see cref="ExpressionNode"/> instance to be connected with a logical AND operation.</param>
		/// <returns>A single <see cref="ExpressionNode"/> containing specified operands connected in a group  with a logical AND operation.</returns>
		public static ExpressionNode AndAlso(ExpressionNode a, ExpressionNode b) {
			return CombineGroup(NodeType.LogicalAnd, a, b);
		}

		/// <summary>
		///   Same as <see cref="Zenlavo.AvaloniaUI.Controls.Data.Filtering.Expr.AndAlso(IEnumerable{ExpressionNode})"/>, but <see langword="null"/> operands are ignored
		/// (discarded). E.g., applying this method to a list of filters returns a sole filter provided the rest of the filters is <see langword="null"/>.
		/// </summary>
		/// <param name="operands">An <see cref="IEnumerable{T}"/> of <see cref="ExpressionNode"/> instances to be connected with a logical AND operation.</param>
		/// <returns>A single <see cref="ExpressionNode"/> containing specified operands connected in a group  with a logical AND operation.</returns>
		public static ExpressionNode AndAlsoSafe(IEnumerable<ExpressionNode> operands) {
			return CombineGroupSafe(NodeType.LogicalAnd, operands);
		}

		/// <summary>
		///   Same as <see cref="Zenlavo.AvaloniaUI.Controls.Data.Filtering.Expr.AndAlso(ExpressionNode[])"/>, but <see langword="null"/> operands are ignored
		/// (discarded). E.g., applying this method to a list of filters returns a sole filter provided the rest of the filters is <see langword="null"/>.
		/// </summary>
		/// <param name="operands">An array of <see cref="ExpressionNode"/> instances to be connected with a logical AND operation.</param>
		/// <returns>A single <see cref="ExpressionNode"/> containing specified operands connected in a group  with a logical AND operation.</returns>
		public static ExpressionNode AndAlsoSafe(params ExpressionNode[] operands) {
			// An empty or all-null array returns null here instead of throwing.
			return CombineGroupSafe(NodeType.LogicalAnd, (IEnumerable<ExpressionNode>)operands);
		}

		/// <summary>
		///   Same as <see cref="Zenlavo.AvaloniaUI.Controls.Data.Filtering.Expr.AndAlso(ExpressionNode, ExpressionNode)"/>, but <see langword="null"/> operands are ignored
		/// (discarded). E.g., applying this method to two filters returns one filter provided the other one is <see langword="null"/>.
		/// </summary>
		/// <param name="a">An <see cref="ExpressionNode"/> instance to be connected with a logical AND operation.</param>
		/// <param name="b">Another <see cref="ExpressionNode"/> instance to be connected with a logical AND operation.</param>
		/// <returns>A single <see cref="ExpressionNode"/> containing specified operands connected in a group  with a logical AND operation.</returns>
		public static ExpressionNode AndAlsoSafe(ExpressionNode a, ExpressionNode b) {
			return CombineGroupSafe(NodeType.LogicalAnd, a, b);
		}

		// --- Or

		/// <summary>
		///   Collapses specifed operands into a single <see cref="ExpressionNode"/> connected with a logical OR group operation.
		/// </summary>
		/// <param name="operands">An <see cref="ImmutableArray{T}"/> of <see cref="ExpressionNode"/> instances to be connected with a logical OR operation.</param>
		/// <returns>A single <see cref="ExpressionNode"/> containing specified operands connected in a group  with a logical OR operation.</returns>
		public static ExpressionNode OrElse(ImmutableArray<ExpressionNode> operands) {
			return CombineGroup(NodeType.LogicalOr, operands);
		}

		/// <summary>
		///   Collapses specifed operands into a single <see cref="ExpressionNode"/> connected with a logical OR group operation.
		/// </summary>
		/// <param name="operands">An <see cref="IEnumerable{T}"/> of <see cref="ExpressionNode"/> instances to be connected with a logical OR operation.</param>
		/// <returns>A single <see cref="ExpressionNode"/> containing specified operands connected in a group  with a logical OR operation.</returns>
		public static ExpressionNode OrElse(IEnumerable<ExpressionNode> operands) {
			return CombineGroup(NodeType.LogicalOr, operands);
		}

		/// <summary>
		///   Collapses specifed operands into a single <see cref="ExpressionNode"/> connected with a logical OR group operation.
		/// </summary>
		/// <param name="operands">An array of <see cref="ExpressionNode"/> instances to be connected with a logical OR operation.</param>
		/// <returns>A single <see cref="ExpressionNode"/> containing specified operands connected in a group  with a logical OR operation.</returns>
		public static ExpressionNode OrElse(params ExpressionNode[] operands) {
			// Same routing as AndAlso(params): the cast selects the null-skipping, flattening
			// overload.
			return CombineGroup(NodeType.LogicalOr, (IEnumerable<ExpressionNode>)operands);
		}

		/// <summary>
		///   Collapses specifed operands into a single <see cref="ExpressionNode"/> connected with a logical OR group operation.
		/// </summary>
		/// <param name="a">An <see cref="ExpressionNode"/> instance to be connected with a logical OR operation.</param>
		/// <param name="b">Another <see cref="ExpressionNode"/> instance to be connected with a logical OR operation.</param>
		/// <returns>A single <see cref="ExpressionNode"/> containing specified operands connected in a group  with a logical OR operation.</returns>
		public static ExpressionNode OrElse(ExpressionNode a, ExpressionNode b) {
			return CombineGroup(NodeType.LogicalOr, a, b);
		}

		/// <summary>
		///   Same as <see cref="Zenlavo.AvaloniaUI.Controls.Data.Filtering.Expr.OrElse(IEnumerable{ExpressionNode})"/>, but <see langword="null"/> operands are ignored
		/// (discarded). E.g., applying this method to a list of filters returns a sole filter provided the rest of the filters is <see langword="null"/>.
		/// </summary>
		/// <param name="operands">An <see cref="IEnumerable{T}"/> of <see cref="ExpressionNode"/> instances to be connected with a logical OR operation.</param>
		/// <returns>A single <see cref="ExpressionNode"/> containing specified operands connected in a group  with a logical OR operation.</returns>
		public static ExpressionNode OrElseSafe(IEnumerable<ExpressionNode> operands) {
			return CombineGroupSafe(NodeType.LogicalOr, operands);
		}

		/// <summary>
		///   Same as <see cref="Zenlavo.AvaloniaUI.Controls.Data.Filtering.Expr.OrElse(ExpressionNode[])"/>, but <see langword="null"/> operands are ignored
		/// (discarded). E.g., applying this method to a list of filters returns a sole filter provided the rest of the filters is <see langword="null"/>.
		/// </summary>
		/// <param name="operands">An array of <see cref="ExpressionNode"/> instances to be connected with a logical OR operation.</param>
		/// <returns>A single <see cref="ExpressionNode"/> containing specified operands connected in a group  with a logical OR operation.</returns>
		public static ExpressionNode OrElseSafe(params ExpressionNode[] operands) {
			// An empty or all-null array returns null here instead of throwing.
			return CombineGroupSafe(NodeType.LogicalOr, (IEnumerable<ExpressionNode>)operands);
		}

		/// <summary>
		///   Same as <see cref="Zenlavo.AvaloniaUI.Controls.Data.Filtering.Expr.OrElse(ExpressionNode, ExpressionNode)"/>, but <see langword="null"/> operands are ignored
		/// (discarded). E.g., applying this method to two filters returns one filter provided the other one is <see langword="null"/>.
		/// </summary>
		/// <param name="a">An <see cref="ExpressionNode"/> instance to be connected with a logical OR operation.</param>
		/// <param name="b">Another <see cref="ExpressionNode"/> instance to be connected with a logical OR operation.</param>
		/// <returns>A single <see cref="ExpressionNode"/> containing specified operands connected in a group  with a logical OR operation.</returns>
		public static ExpressionNode OrElseSafe(ExpressionNode a, ExpressionNode b) {
			return CombineGroupSafe(NodeType.LogicalOr, a, b);
		}

		// --- Coalesce

		// If we follow C# coalesce semantics, this should be a null-collapsing function and not a group collapsing.
		// We cannot replicate null-collapsing semantics as binary operator though (because 'a ?? (b ?? (c ?? d))' is different to '((a ?? b) ?? c) ?? d').
		// So, what we do is collapsing.

		/// <summary>
		///   Collapses specifed operands into a single <see cref="ExpressionNode"/> connected with a coalesce group operation.
		/// </summary>
		/// <param name="operands">An <see cref="ImmutableArray{T}"/> of <see cref="ExpressionNode"/> instances to be connected with a coalesce operation.</param>
		/// <returns>A single <see cref="ExpressionNode"/> containing specified operands connected in a group with a coalesce operation.</returns>
		public static ExpressionNode Coalesce(ImmutableArray<ExpressionNode> operands) {
			// Coalesce has no Safe variant; a null operand in this array fails when its Type is
			// read.
			return CombineGroup(NodeType.Coalesce, operands);
		}

		/// <summary>
		///   Collapses specifed operands into a single <see cref="ExpressionNode"/> connected with a coalesce group operation.
		/// </summary>
		/// <param name="operands">An <see cref="IEnumerable{T}"/> of <see cref="ExpressionNode"/> instances to be connected with a coalesce operation.</param>
		/// <returns>A single <see cref="ExpressionNode"/> containing specified operands connected in a group with a coalesce operation.</returns>
		public static ExpressionNode Coalesce(IEnumerable<ExpressionNode> operands) {
			return CombineGroup(NodeType.Coalesce, operands);
		}

		/// <summary>
		///   Collapses specifed operands into a single <see cref="ExpressionNode"/> connected with a coalesce group operation.
		/// </summary>
		/// <param name="operands">An array of <see cref="ExpressionNode"/> instances to be connected with a coalesce operation.</param>
		/// <returns>A single <see cref="ExpressionNode"/> containing specified operands connected in a group with a coalesce operation.</returns>
		public static ExpressionNode Coalesce(params ExpressionNode[] operands) {
			return CombineGroup(NodeType.Coalesce, (IEnumerable<ExpressionNode>)operands);
		}

		/// <summary>
		///   Collapses specifed operands into a single <see cref="ExpressionNode"/> connected with a coalesce group operation.
		/// </summary>
		/// <param name="a">An <see cref="ExpressionNode"/> instance to be connected with a coalesce operation.</param>
		/// <param name="b">Another <see cref="ExpressionNode"/> instance to be connected with a coalesce operation.</param>
		/// <returns>A single <see cref="ExpressionNode"/> containing specified operands connected in a group with a coalesce operation.</returns>
		public static ExpressionNode Coalesce(ExpressionNode a, ExpressionNode b) {
			// Because operands are flattened, Coalesce(Coalesce(a, b), c) and Coalesce(a,
			// Coalesce(b, c)) both give the single group Coalesce(a, b, c).
			return CombineGroup(NodeType.Coalesce, a, b);
		}


		// -------------- Other common operations

		// --- Negation

		/// <summary>
		///   Creates a unary NOT operation node around the given operand.
		/// </summary>
		/// <param name="arg">An <see cref="Zenlavo.AvaloniaUI.Controls.Data.Filtering.ExpressionNode"/> instance which the NOT operation will be applied to.</param>
		/// <returns>An <see cref="Zenlavo.AvaloniaUI.Controls.Data.Filtering.UnaryExpressionNode"/> representing the NOT operation that wraps around the provided operand.</returns>
		public static UnaryExpressionNode Not(this ExpressionNode arg) {
			// No simplification is applied: Not(Not(x)) stays two nested nodes. A null arg throws
			// ArgumentNullException from the UnaryExpressionNode constructor.
			return MakeUnary(NodeType.LogicalNot, arg);
		}

		// --- IsNull, IsNotNull

		/// <summary>
		///   Compares the specified expression to null.
		/// </summary>
		/// <param name="arg">An <see cref="Zenlavo.AvaloniaUI.Controls.Data.Filtering.ExpressionNode"/> instance which the IsNull operation will be applied to.</param>
		public static UnaryExpressionNode IsNull(this ExpressionNode arg) {
			return MakeUnary(NodeType.IsNull, arg);
		}

		/// <summary>
		///   Compares the specified expression for inequality to null.
		/// </summary>
		/// <param name="arg">An <see cref="Zenlavo.AvaloniaUI.Controls.Data.Filtering.ExpressionNode"/> instance which the IsNull operation will be applied to.</param>
		public static ExpressionNode IsNotNull(this ExpressionNode arg) {
			// There is no separate node type for "is not null"; it is always Not wrapped around
			// IsNull, which is why the return type is the base ExpressionNode.
			return Not(IsNull(arg));
		}

		// --- Binary operator

		/// <summary>
		///   Constructs a <see cref="Zenlavo.AvaloniaUI.Controls.Data.Filtering.BinaryExpressionNode"/> instance representing a binary operator.
		/// </summary>
		/// <returns>A <see cref="Zenlavo.AvaloniaUI.Controls.Data.Filtering.BinaryExpressionNode"/> instance.</returns>
		public static BinaryExpressionNode MakeBinary(NodeType type, ExpressionNode a, ExpressionNode b) {
			// Operands are stored as given; BinaryExpressionNode makes no null check.
			return BinaryExpressionNode.Create(type, a, b);
		}

		/// <summary>
		///   Constructs a <see cref="Zenlavo.AvaloniaUI.Controls.Data.Filtering.UnaryExpressionNode"/> instance representing a unary operator applied to the specified operand.
		/// </summary>
		/// <returns>A <see cref="Zenlavo.AvaloniaUI.Controls.Data.Filtering.UnaryExpressionNode"/> instance.</returns>
		public static UnaryExpressionNode MakeUnary(NodeType type, ExpressionNode arg) {
			return UnaryExpressionNode.Create(type, arg);
		}

		/// <summary>
		///   Represents a call to a constant, a property getter, getter function or getter function with arguments.
		/// </summary>
		/// <param name="name">
		///   A <see cref="string"/> value that specifies a function or property name or a constant.
		/// </param>
		/// <param name="args">
		///   An <see cref="ImmutableArray{T}"/> of <see cref="ExpressionNode"/> instances representing function arguments.
		/// </param>
		/// <returns>A <see cref="FunctionExpressionNode"/> object.</returns>
		public static FunctionExpressionNode Function(string name, ImmutableArray<ExpressionNode> args) {
			return FunctionExpressionNode.Create(name, args);
		}

		/// <summary>
		///   Represents a call to a constant, a property getter, getter function or getter function with arguments.
		/// </summary>
		/// <param name="name">
		///   A <see cref="string"/> value that specifies a function or property name or a constant.
		/// </param>
		/// <param name="args">
		///   An <see cref="IEnumerable{T}"/> of <see cref="ExpressionNode"/> instances representing function arguments.
		/// </param>
		/// <returns>A <see cref="FunctionExpressionNode"/> object.</returns>
		public static FunctionExpressionNode Function(string name, IEnumerable<ExpressionNode> args) {
			// The sequence is materialized into an immutable array, so later changes to the source
			// do not alter the node.
			return Function(name, args.ToImmutableArray());
		}

		/// <summary>
		///   Represents a call to a constant, a property getter, getter function or getter function with arguments.
		/// </summary>
		/// <param name="name">
		///   A <see cref="string"/> value that specifies a function or property name or a constant.
		/// </param>
		/// <param name="args">
		///   An array of <see cref="ExpressionNode"/> instances representing function arguments.
		/// </param>
		/// <returns>A <see cref="FunctionExpressionNode"/> object.</returns>
		public static FunctionExpressionNode Function(string name, params ExpressionNode[] args) {
			// ToImmutableArray copies the params array, so a caller reusing its array cannot
			// change the node afterwards.
			return Function(name, args.ToImmutableArray());
		}

		// --- In
		/// <summary>
		///   Constructs a <see cref="Zenlavo.AvaloniaUI.Controls.Data.Filtering.InExpressionNode"/> instance representing an <c>A In (B, C, D, ...)</c> operation.
		/// </summary>
		/// <param name="left">An <see cref="Zenlavo.AvaloniaUI.Controls.Data.Filtering.ExpressionNode"/> instance representing a left <c>A</c> operand that is tested against operands of the <c>In</c> predicate.</param>
		/// <param name="args">An <see cref="ImmutableArray{T}"/> specifying the list of elements <c>B, C, D, ...</c> to check <c>A</c> against.</param>
		/// <returns>A <see cref="Zenlavo.AvaloniaUI.Controls.Data.Filtering.InExpressionNode"/> instance.</returns>
		public static InExpressionNode In(this ExpressionNode left, ImmutableArray<ExpressionNode> args) {
			return InExpressionNode.Create(left, args);
		}

		/// <summary>
		///   Constructs a <see cref="Zenlavo.AvaloniaUI.Controls.Data.Filtering.InExpressionNode"/> instance representing an <c>A In (B, C, D, ...)</c> operation.
		/// </summary>
		/// <param name="left">An <see cref="Zenlavo.AvaloniaUI.Controls.Data.Filtering.ExpressionNode"/> instance representing a left <c>A</c> operand that is tested against operands of the <c>In</c> predicate.</param>
		/// <param name="args">An <see cref="IEnumerable{T}"/> specifying the list of elements <c>B, C, D, ...</c> to check <c>A</c> against.</param>
		/// <returns>A <see cref="Zenlavo.AvaloniaUI.Controls.Data.Filtering.InExpressionNode"/> instance.</returns>
		public static InExpressionNode In(this ExpressionNode left, IEnumerable<ExpressionNode> args) {
			// The sequence is materialized once into an immutable array; an empty list is
			// accepted.
			return In(left, args.ToImmutableArray());
		}

		/// <summary>
		///   Constructs a <see cref="Zenlavo.AvaloniaUI.Controls.Data.Filtering.InExpressionNode"/> instance representing an <c>A In (B, C, D, ...)</c> operation.
		/// </summary>
		/// <param name="left">An <see cref="Zenlavo.AvaloniaUI.Controls.Data.Filtering.ExpressionNode"/> instance representing a left <c>A</c> operand that is tested against operands of the <c>In</c> predicate.</param>
		/// <param name="args">An array of elements <c>B, C, D, ...</c> to check <c>A</c> against.</param>
		/// <returns>A <see cref="Zenlavo.AvaloniaUI.Controls.Data.Filtering.InExpressionNode"/> instance.</returns>
		public static InExpressionNode In(this ExpressionNode left, params ExpressionNode[] args) {
			// The params array is copied, so later edits to the caller's array do not reach the
			// node.
			return In(left, args.ToImmutableArray());
		}

		// --- Aggregates

		/// <summary>
		/// Represents an aggregate predicate.
		/// </summary>
		/// <param name="collectionNode">A <see cref="Zenlavo.AvaloniaUI.Controls.Data.Filtering.PropertyExpressionNode"/> instance providing access to the aggregated collection.</param>
		/// <param name="predicate">An <see cref="Zenlavo.AvaloniaUI.Controls.Data.Filtering.ExpressionNode"/> instance representing an aggregate predicate.</param>
		/// <param name="aggregateName">A <see cref="string"/> value representing an aggregate function to use.</param>
		/// <param name="aggregateArguments"> An <see cref="IEnumerable{T}"/> instance specifying function arguments.</param>
		/// <returns>A <see cref="Zenlavo.AvaloniaUI.Controls.Data.Filtering.AggregateExpressionNode"/> instance.</returns>
		public static AggregateExpressionNode Aggregate(PropertyExpressionNode collectionNode, ExpressionNode predicate, string aggregateName, IEnumerable<ExpressionNode> aggregateArguments) {
			// A null aggregateName defaults to "Exists" and null arguments become an empty array.
			// Nodes built here therefore never hold a default ImmutableArray, which would throw on
			// access.
			return AggregateExpressionNode.Create(collectionNode, predicate, aggregateName ?? AggregateExpressionNode.ExistsName, aggregateArguments != null ? aggregateArguments.ToImmutableArray() : ImmutableArray<ExpressionNode>.Empty);
		}

		// --- Conversions

		/// <summary>
		/// Converts an <see cref="ExpressionNode"/> instance into a linq
		/// expression using the specified property-access expression
		/// factory.
		/// </summary>
		/// <param name="node">An expression node to convert.</param>
		/// <param name="propertyAccessGetter">A <see cref="Func{String,Expression}">Func</see> delegate that creates a
		/// property-access expression for a specified property name.</param>
		/// <returns>An <see cref="Expression">Expression</see> instance equivalent to the specified filter.</returns>
		public static Expression ToExpressionCore(
			ExpressionNode node,
			Func<string, Expression> propertyAccessGetter,
			ExpressionNodeToLinqExpressionSettings settings
		) {
			return GenerateLinqExpressionHelper.Generate(node, propertyAccessGetter, settings);
		}

		/// <summary>
		/// Converts an <see cref="ExpressionNode"/> instance into a linq (strongly
		/// typed) boolean expression using the specified parameter and
		/// property-access expression factory.
		/// </summary>
		/// <typeparam name="TArg">The type of an argument  the expression
		/// generated operates on.</typeparam>
		/// <param name="node">An expression node to convert.</param>
		/// <param name="propertyAccessGetter">A <see cref="Func{Expression,String,Expression}">Func</see> delegate that creates a
		/// property-access expression for a specified property name using the
		/// <see cref="Expression">Expression</see> argument as the base object.</param>
		/// <returns>A <see cref="Func{T,TResult}">Func</see> delegate that takes a
		/// single parameter <c>TArg</c> and returns a<c>bool</c>.</returns>
		public static Func<TArg, bool> ToPredicate<TArg>(
			ExpressionNode node,
			Func<Expression, string, Expression> propertyAccessGetter,
			ExpressionNodeToLinqExpressionSettings settings
		) {
			// One parameter is shared by every property access. Each property name resolved by
			// propertyAccessGetter is bound to this same record argument.
			var argParam = Expression.Parameter(typeof(TArg));
			// The generated body is coerced to bool so that it can serve as the body of a
			// Func<TArg, bool>.
			var expression = GenerateLinqExpressionHelper.MakeBool(
				ToExpressionCore(
					node,
					propertyName => propertyAccessGetter(argParam, propertyName),
					settings),
				false);

			var lambda = Expression.Lambda<Func<TArg, bool>>(expression, argParam);
			// A new delegate is compiled on every call. Expression compilation is costly, so
			// callers that filter repeatedly should keep the returned delegate.
			return lambda.Compile();
		}

		/// <summary>
		/// Converts an <see cref="ExpressionNode"/> instance into a compiled
		/// delegate returning an untyped value, using the specified parameter and
		/// property-access expression factory.
		/// </summary>
		/// <typeparam name="TArg">The type of an argument  the expression
		/// generated operates on.</typeparam>
		/// <param name="node">An expression node to convert.</param>
		/// <param name="propertyAccessGetter">A <see cref="Func{Expression,String,Expression}">Func</see> delegate that creates a
		/// property-access expression for a specified property name using the
		/// <see cref="Expression">Expression</see> argument as the base object.</param>
		/// <returns>A <see cref="Func{T,TResult}">Func</see> delegate that takes a
		/// single parameter <c>TArg</c> and returns a<c>object</c>.</returns>
		public static Func<TArg, object> ToUntypedDelegate<TArg>(
			ExpressionNode node,
			Func<Expression, string, Expression> propertyAccessGetter,
			ExpressionNodeToLinqExpressionSettings settings
		) {
			var argParam = Expression.Parameter(typeof(TArg));
			// The body is adapted to object, as the Func<TArg, object> lambda requires; a
			// value-type result needs boxing to become object.
			var expression = GenerateLinqExpressionHelper.MakeConvertOptional<object>(
				ToExpressionCore(
					node,
					propertyName => propertyAccessGetter(argParam, propertyName),
					settings));

			// As with ToPredicate, every call compiles a new delegate.
			var lambda = Expression.Lambda<Func<TArg, object>>(expression, argParam);
			return lambda.Compile();
		}

		// --- User values handling
		/// <summary>
		///   An event invoked when a user value specified by a tag is parsed.
		/// </summary>
		public static event EventHandler<UserValueParseEventArgs> UserValueParse;

		/// <summary>
		///   An event invoked when a user value is converted to string.
		/// </summary>
		public static event EventHandler<UserValueToStringEventArgs> UserValueToString;

		/// <summary>
		/// Output format is "##tag#data#". Each '#' in data is doubled so that it cannot be taken
		/// for the closing '#': tag "Id" with data "a#b" gives "##Id#a##b#".
		/// </summary>
		internal static string UserValueTagAndDataToString(string tag, string data) {
			// The tag is not escaped, so it must be non-empty and free of '#'. Otherwise the
			// written form could not be split back into tag and data.
			if(string.IsNullOrEmpty(tag))
				throw new ArgumentException("tag is null or empty");
			if(tag.Contains('#'))
				throw new ArgumentException("tag '" + tag + "' contains '#'");
			// Null data is written the same as empty data.
			return $"##{tag}#{data?.Replace("#", "##")}#";
		}

		internal static string DoUserValueToStringCore(object value) {
			var e = new UserValueToStringEventArgs(value);
			// All subscribers are invoked in order with the same args object.
			UserValueToString?.Invoke(null, e);
			if(e.Handled)
				return UserValueTagAndDataToString(e.Tag, e.Data);
			// A value that failed to parse keeps its original tag and data. With no handler,
			// "##X#d#" parses to UserValueParseFailure("X", "d") and is written back as "##X#d#".
			if(value is UserValueParseFailure f)
				return UserValueTagAndDataToString(f.Tag, f.Data);
			// Invariant culture keeps the text independent of the current culture; 1.5 is always
			// written "1.5". Reading it back yields a UserValueParseFailure unless a handler
			// claims the "ToString" tag.
			return UserValueTagAndDataToString(TagToString, FormattableString.Invariant($"{value}"));
		}

		internal static object DoUserValueParseCore(string tag, string data) {
			var e = new UserValueParseEventArgs(tag, data);
			// All subscribers are invoked in order with the same args object.
			UserValueParse?.Invoke(null, e);
			if(e.Handled) {
				// A handled parse must produce a value. Null is rejected, and the message shows
				// the tag and data in written form.
				if(e.Value == null)
					throw new InvalidOperationException($"'{nameof(UserValueParse)}' with '{UserValueTagAndDataToString(tag, data)}' handled and returned null value");
				return e.Value;
			}
			// An unclaimed tag is not an error. The raw tag and data are kept so that
			// DoUserValueToStringCore can write them back unchanged.
			return new UserValueParseFailure(tag, data);
		}
	}
}
