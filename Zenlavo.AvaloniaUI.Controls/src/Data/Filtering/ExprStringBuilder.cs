/*
 * Wraps Expr's ExpressionNode trees in a Node struct so expressions can be built fluently with
 * static factories and extension methods, then printed with ToString, which hands the wrapped tree
 * to Expr.SafeToString. Property, Literal and NullLiteral make leaf nodes. The combinators turn
 * their Node operands back into ExpressionNodes and pass them to Expr's AndAlso, OrElse, Coalesce,
 * MakeUnary, MakeBinary, Function and In builders. The *Value overloads wrap a plain object with
 * Literal and then call the matching Node-to-Node operator. No state is shared: each call returns
 * a new Node.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.Data.Filtering {
	/// <summary>
	/// A (convenience) class for writing expression strings with a fluent-interface
	/// 
	/// As it's name implies, the primary output from the code written with this is
	/// an expression string in the Zenlavo criteria/expression serialzation format.
	/// 
	/// Sample usage:
	/// 
	/// var expr = AndAlso(Field("Field1").NotEqualValue(1), OrElse(Field("Field1").LessThanValue(2), Field("Field2").GreaterThanValue(1))).ToString();
	/// </summary>
	public static class ExprStringBuilder {
		/// <summary>
		/// Expression string produced by this API
		/// </summary>
		public readonly struct Node {
			/// <summary>
			/// Internal, so outside callers can only combine Nodes and print them; a default(Node)
			/// holds null here, which is then passed on to Expr as it is.
			/// </summary>
			internal readonly ExpressionNode Expression;

			internal Node(ExpressionNode expression) {
				Expression = expression;
			}

			/// <summary>
			/// Goes through the static ToString, so node.ToString() and
			/// ExprStringBuilder.ToString(node) always give the same text.
			/// </summary>
			public override string ToString() => ExprStringBuilder.ToString(this);
		}

		public static string ToString(Node asStringNode) => Expr.SafeToString(asStringNode.Expression);

		public static Node Property(string name) => new Node(Expr.Property(name));
		/// <summary>
		/// Field is only an alias of Property and builds the same node.
		/// </summary>
		public static Node Field(string name) => Property(name);

		public static Node Literal(object value) => new Node(Expr.LiteralOrNull(value));
		/// <summary>
		/// Constant is only an alias of Literal; the object reaches Expr.LiteralOrNull unchanged.
		/// </summary>
		public static Node Constant(object value) => Literal(value);

		public static Node NullLiteral() => new Node(Expr.NullLiteral());
		/// <summary>
		/// Null is only an alias of NullLiteral.
		/// </summary>
		public static Node Null() => NullLiteral();

		/// <summary>
		/// Its own ImmutableArray overload means the struct is not boxed to IEnumerable. Like the
		/// other two overloads it is lazy, so operands are read only when Expr enumerates the
		/// result.
		/// </summary>
		private static IEnumerable<ExpressionNode> Unbox(ImmutableArray<Node> operands) {
			foreach (var node in operands) { yield return node.Expression; }
		}

		private static IEnumerable<ExpressionNode> Unbox(Node[] operands) {
			foreach (var node in operands) { yield return node.Expression; }
		}

		/// <summary>
		/// Select is deferred as well, so a one-shot sequence given here is read only once Expr
		/// consumes it.
		/// </summary>
		private static IEnumerable<ExpressionNode> Unbox(IEnumerable<Node> operands) => 
			operands.Select(n => n.Expression);

		/// <summary>
		/// Each n-ary combinator has ImmutableArray, params, IEnumerable and two-operand extension
		/// forms. A static call AndAlso(x, y) binds to the two-operand form, because C# prefers a
		/// normal-form match over an expanded params match; AndAlso(x, y, z) uses the params form.
		/// </summary>
		public static Node AndAlso(ImmutableArray<Node> operands) => new Node(Expr.AndAlso(Unbox(operands)));
		public static Node AndAlso(params Node[] operands) => new Node(Expr.AndAlso(Unbox(operands)));
		public static Node AndAlso(IEnumerable<Node> operands) => new Node(Expr.AndAlso(Unbox(operands)));
		public static Node AndAlso(this Node a, Node b) => new Node(Expr.AndAlso(a.Expression, b.Expression));

		/// <summary>
		/// Same four forms as AndAlso, built through Expr.OrElse.
		/// </summary>
		public static Node OrElse(ImmutableArray<Node> operands) => new Node(Expr.OrElse(Unbox(operands)));
		public static Node OrElse(params Node[] operands) => new Node(Expr.OrElse(Unbox(operands)));
		public static Node OrElse(IEnumerable<Node> operands) => new Node(Expr.OrElse(Unbox(operands)));
		public static Node OrElse(this Node a, Node b) => new Node(Expr.OrElse(a.Expression, b.Expression));

		/// <summary>
		/// Same four forms again, built through Expr.Coalesce.
		/// </summary>
		public static Node Coalesce(ImmutableArray<Node> operands) => new Node(Expr.Coalesce(Unbox(operands)));
		public static Node Coalesce(params Node[] operands) => new Node(Expr.Coalesce(Unbox(operands)));
		public static Node Coalesce(IEnumerable<Node> operands) => new Node(Expr.Coalesce(Unbox(operands)));
		public static Node Coalesce(this Node a, Node b) => new Node(Expr.Coalesce(a.Expression, b.Expression));

		public static Node Not(this Node arg) => new Node(Expr.Not(arg.Expression));
		public static Node IsNull(this Node arg) => new Node(Expr.IsNull(arg.Expression));
		public static Node IsNotNull(this Node arg) => new Node(Expr.IsNotNull(arg.Expression));
		/// <summary>
		/// The unary helpers differ only in the NodeType given to Expr.MakeUnary; Negate uses
		/// UnaryMinus.
		/// </summary>
		public static Node Negate(this Node arg) => new Node(Expr.MakeUnary(NodeType.UnaryMinus, arg.Expression));
		public static Node BitwiseNot(this Node arg) => new Node(Expr.MakeUnary(NodeType.BitwiseNot, arg.Expression));
		public static Node UnaryPlus(this Node arg) => new Node(Expr.MakeUnary(NodeType.UnaryPlus, arg.Expression));

		/// <summary>
		/// All binary helpers call Expr.MakeBinary with a passed first and b second, so
		/// a.Subtract(b) keeps a as the left operand.
		/// </summary>
		public static Node BitwiseAnd(this Node a, Node b) => new Node(Expr.MakeBinary(NodeType.BitwiseAnd,  a.Expression, b.Expression));
		public static Node BitwiseOr(this Node a, Node b) => new Node(Expr.MakeBinary(NodeType.BitwiseOr,  a.Expression, b.Expression));
		public static Node BitwiseXor(this Node a, Node b) => new Node(Expr.MakeBinary(NodeType.BitwiseXor,  a.Expression, b.Expression));
		public static Node Add(this Node a, Node b) => new Node(Expr.MakeBinary(NodeType.Plus, a.Expression, b.Expression));
		public static Node Subtract(this Node a, Node b) => new Node(Expr.MakeBinary(NodeType.Minus, a.Expression, b.Expression));
		public static Node Multiply(this Node a, Node b) => new Node(Expr.MakeBinary(NodeType.Times, a.Expression, b.Expression));
		public static Node Divide(this Node a, Node b) => new Node(Expr.MakeBinary(NodeType.Slash, a.Expression, b.Expression));
		public static Node Modulo(this Node a, Node b) => new Node(Expr.MakeBinary(NodeType.Mod, a.Expression, b.Expression));
		public static Node LeftShift(this Node a, Node b) => new Node(Expr.MakeBinary(NodeType.LeftShift, a.Expression, b.Expression));
		public static Node RightShift(this Node a, Node b) => new Node(Expr.MakeBinary(NodeType.RightShift, a.Expression, b.Expression));

		/// <summary>
		/// Comparisons build Relational* node types in the same a-then-b order.
		/// </summary>
		public static Node Equal(this Node a, Node b) => new Node(Expr.MakeBinary(NodeType.RelationalEqual, a.Expression, b.Expression));
		public static Node NotEqual(this Node a, Node b) => new Node(Expr.MakeBinary(NodeType.RelationalNotEqual, a.Expression, b.Expression));
		public static Node GreaterThan(this Node a, Node b) => new Node(Expr.MakeBinary(NodeType.RelationalGreater, a.Expression, b.Expression));
		public static Node GreaterThanOrEqual(this Node a, Node b) => new Node(Expr.MakeBinary(NodeType.RelationalGreaterOrEqual, a.Expression, b.Expression));
		public static Node LessThan(this Node a, Node b) => new Node(Expr.MakeBinary(NodeType.RelationalLess, a.Expression, b.Expression));
		public static Node LessThanOrEqual(this Node a, Node b) => new Node(Expr.MakeBinary(NodeType.RelationalLessOrEqual, a.Expression, b.Expression));

		// Overloads for use with "live" values on the rhs
		public static Node BitwiseAndValue(this Node a, object value) => a.BitwiseAnd(Literal(value));
		public static Node BitwiseOrValue(this Node a, object value) => a.BitwiseOr(Literal(value));
		public static Node BitwiseXorValue(this Node a, object value) => a.BitwiseXor(Literal(value));

		/// <summary>
		/// For example, Field("Price").AddValue(5) is the same as Field("Price").Add(Literal(5)).
		/// </summary>
		public static Node AddValue(this Node a, object value) => a.Add(Literal(value));
		public static Node SubtractValue(this Node a, object value) => a.Subtract(Literal(value));
		public static Node MultiplyValue(this Node a, object value) => a.Multiply(Literal(value));
		public static Node DivideValue(this Node a, object value) => a.Divide(Literal(value));
		public static Node ModuloValue(this Node a, object value) => a.Modulo(Literal(value));
		public static Node LeftShiftValue(this Node a, object value) => a.LeftShift(Literal(value));
		public static Node RightShiftValue(this Node a, object value) => a.RightShift(Literal(value));

		/// <summary>
		/// EqualValue(null) still goes through Literal, so Expr.LiteralOrNull decides how null is
		/// represented.
		/// </summary>
		public static Node EqualValue(this Node a, object value) => a.Equal(Literal(value));
		public static Node NotEqualValue(this Node a, object value) => a.NotEqual(Literal(value));
		public static Node GreaterThanValue(this Node a, object value) => a.GreaterThan(Literal(value));
		public static Node GreaterThanOrEqualValue(this Node a, object value) => a.GreaterThanOrEqual(Literal(value));
		public static Node LessThanValue(this Node a, object value) => a.LessThan(Literal(value));
		public static Node LessThanOrEqualValue(this Node a, object value) => a.LessThanOrEqual(Literal(value));

		/// <summary>
		/// The name is passed to Expr.Function unchanged; the arguments keep their order.
		/// </summary>
		public static Node Function(string name, ImmutableArray<Node> args) => new Node(Expr.Function(name, Unbox(args)));
		public static Node Function(string name, IEnumerable<Node> args) => new Node(Expr.Function(name, Unbox(args)));
		public static Node Function(string name, params Node[] args) => new Node(Expr.Function(name, Unbox(args)));

		/// <summary>
		/// left is the value being tested, and args is the candidate set passed lazily to Expr.In.
		/// </summary>
		public static Node In(this Node left, ImmutableArray<Node> args) => new Node(Expr.In(left.Expression, Unbox(args)));
		public static Node In(this Node left, IEnumerable<Node> args) => new Node(Expr.In(left.Expression, Unbox(args)));
		public static Node In(this Node left, params Node[] args) => new Node(Expr.In(left.Expression, Unbox(args)));

		/// <summary>
		/// Each raw value becomes a literal only when Expr enumerates. A List&lt;int&gt; does not
		/// convert to IEnumerable&lt;object&gt;, so InValues(listOfInts) binds to the params
		/// overload with the list as a single value.
		/// </summary>
		public static Node InValues(this Node left, IEnumerable<object> values) => new Node(Expr.In(left.Expression, 
			values.Select(x => Expr.LiteralOrNull(x))
			));
		/// <summary>
		/// AsEnumerable is needed here: an object[] would otherwise bind back to this params
		/// overload and recurse without end.
		/// </summary>
		public static Node InValues(this Node left, params object[] values) => left.InValues(values.AsEnumerable());
	}
}
