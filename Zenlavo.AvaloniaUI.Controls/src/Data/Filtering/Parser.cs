/*
 * Turns the Scanner's tokens into an ExpressionNode tree. Parse reads the first token and calls
 * ParseCoalesce, and each precedence level calls the next tighter one for its operands. The field
 * current always holds the one lookahead token; Accept and Expect consume it, and Next throws on
 * an illegal token. Call Parse before reading RootNode, which stays null when the text holds no
 * tokens.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;

namespace Zenlavo.AvaloniaUI.Controls.Data.Filtering {
	/// <summary>
	/// Recursive-descent parser of the filter language that ToStringHelper writes. Precedence, from
	/// loosest to tightest: ?? ; || OR ; &amp;&amp; AND ; ! NOT (prefix) ; "is [not] null" (postfix) ;
	/// == = != &lt;&gt; ; &lt; &gt; &lt;= &gt;= ; IN (...) BETWEEN (a, b) ; | ; ^ ; &amp; ; &lt;&lt; &gt;&gt; ;
	/// ~ (prefix, takes an additive operand) ; + - ; * / % ; unary + - ; operands (literals,
	/// [property], name, function(args), [collection][predicate].Aggregate(args), (expression)).
	/// A text that does not follow the grammar throws a FormatException naming line and column.
	/// </summary>
	internal class Parser {
		readonly Scanner scanner;
		/// <summary>
		/// Lookahead token: each parse method starts with it on its own first token and leaves it
		/// on the first token it did not use.
		/// </summary>
		Token current;

		public Parser(Scanner scanner) {
			this.scanner = scanner;
		}

		public ExpressionNode RootNode { get; private set; }

		public void Parse() {
			Next();
			// Whitespace-only text holds no expression.
			if(Kind == TokenType.End) {
				RootNode = null;
				return;
			}
			var node = ParseCoalesce();
			// Leftover tokens are an error; for "a = 1 b" the message points at b.
			if(Kind != TokenType.End)
				throw Error("end of expression expected");
			RootNode = node;
		}

		TokenType Kind => (TokenType)current.kind;

		void Next() {
			current = scanner.Scan();
			if(Kind == TokenType.Illegal)
				throw Error("illegal character or literal");
		}

		/// <summary>
		/// Consumes the token only when it matches, so callers can try alternatives in turn.
		/// </summary>
		bool Accept(TokenType kind) {
			if(Kind != kind)
				return false;
			Next();
			return true;
		}

		void Expect(TokenType kind, string what) {
			if(!Accept(kind))
				throw Error(what + " expected");
		}

		/// <summary>
		/// The position is that of current, the token where parsing stopped.
		/// </summary>
		FormatException Error(string message) {
			return new FormatException($"Filter syntax error at line {current.line}, column {current.col}: {message}.");
		}

		/// <summary>
		/// Builds one flat group instead of nested binary nodes. "a || b OR c" gives a single
		/// LogicalOr group of three operands, because op1 and op2 are two spellings of the same
		/// operator. A lone operand is returned without a group.
		/// </summary>
		ExpressionNode ParseGroup(NodeType type, Func<ExpressionNode> operand, TokenType op1, TokenType op2) {
			var first = operand();
			if(Kind != op1 && Kind != op2)
				return first;
			var operands = ImmutableArray.CreateBuilder<ExpressionNode>();
			operands.Add(first);
			while(Accept(op1) || Accept(op2))
				operands.Add(operand());
			return GroupExpressionNode.Create(type, operands.ToImmutable());
		}

		ExpressionNode ParseCoalesce() =>
			ParseGroup(NodeType.Coalesce, ParseOr, TokenType.MissingValueBinaryOperator, TokenType.MissingValueBinaryOperator);

		ExpressionNode ParseOr() => ParseGroup(NodeType.LogicalOr, ParseAnd, TokenType.LogicalOr, TokenType.Or);

		ExpressionNode ParseAnd() => ParseGroup(NodeType.LogicalAnd, ParseNot, TokenType.LogicalAnd, TokenType.And);

		ExpressionNode ParseNot() {
			if(Accept(TokenType.LogicalNot) || Accept(TokenType.Not))
				return Expr.Not(ParseNot());
			return ParseIsNull();
		}

		ExpressionNode ParseIsNull() {
			var node = ParseRelEqual();
			// Postfix tests can chain: "x is null is not null" wraps twice. Both NOT and ! are
			// accepted after "is".
			while(Accept(TokenType.IsUnaryPostfixOperator)) {
				bool isNot = Accept(TokenType.Not) || Accept(TokenType.LogicalNot);
				Expect(TokenType.NullLiteral, "'null'");
				node = isNot ? Expr.IsNotNull(node) : Expr.IsNull(node);
			}
			return node;
		}

		ExpressionNode ParseRelEqual() {
			var node = ParseRelCompare();
			while(true) {
				NodeType type;
				if(Accept(TokenType.Equal))
					type = NodeType.RelationalEqual;
				else if(Accept(TokenType.NotEqual))
					type = NodeType.RelationalNotEqual;
				else
					return node;
				// Folds to the left: "a = b != c" becomes (a = b) != c.
				node = Expr.MakeBinary(type, node, ParseRelCompare());
			}
		}

		ExpressionNode ParseRelCompare() {
			var node = ParseInBetween();
			while(true) {
				NodeType type;
				if(Accept(TokenType.Less))
					type = NodeType.RelationalLess;
				else if(Accept(TokenType.Greater))
					type = NodeType.RelationalGreater;
				else if(Accept(TokenType.LessOrEqual))
					type = NodeType.RelationalLessOrEqual;
				else if(Accept(TokenType.GreaterOrEqual))
					type = NodeType.RelationalGreaterOrEqual;
				else
					return node;
				node = Expr.MakeBinary(type, node, ParseInBetween());
			}
		}

		ExpressionNode ParseInBetween() {
			var node = ParseBinary(0);
			while(true) {
				if(Accept(TokenType.InComparisonBinaryOperator)) {
					Expect(TokenType.OpenBracket, "'('");
					// Any number of items is accepted, including none: "x IN ()" gives an empty
					// list.
					node = Expr.In(node, ParseList(TokenType.CloseBracket, "')'"));
				}
				else if(Accept(TokenType.BetweenBinaryOperator)) {
					// "x BETWEEN (a, b)" means a <= x <= b.
					Expect(TokenType.OpenBracket, "'('");
					var bounds = ParseList(TokenType.CloseBracket, "')'");
					if(bounds.Length != 2)
						throw Error("BETWEEN takes two bounds");
					// The same node object is placed in both comparisons. "x BETWEEN (1, 5)"
					// becomes x >= 1 AND x <= 5, and "x BETWEEN (1)" fails the count check above.
					node = Expr.AndAlso(
						Expr.MakeBinary(NodeType.RelationalGreaterOrEqual, node, bounds[0]),
						Expr.MakeBinary(NodeType.RelationalLessOrEqual, node, bounds[1]));
				}
				else if(Kind == TokenType.CompareLikeBinaryOperator)
					throw Error("LIKE is not supported");
				else
					return node;
			}
		}

		/// <summary>
		/// Left-associative binary levels from | (level 0) down to * / % (level 5).
		/// </summary>
		static readonly (TokenType Token, NodeType Node)[][] BinaryLevels = [
			[(TokenType.BitwiseOr, NodeType.BitwiseOr)],
			[(TokenType.BitwiseXor, NodeType.BitwiseXor)],
			[(TokenType.BitwiseAnd, NodeType.BitwiseAnd)],
			[(TokenType.ShiftLeft, NodeType.LeftShift), (TokenType.ShiftRight, NodeType.RightShift)],
			[(TokenType.Add, NodeType.Plus), (TokenType.Subtract, NodeType.Minus)],
			[(TokenType.Multiply, NodeType.Times), (TokenType.Divide, NodeType.Slash), (TokenType.Remainder, NodeType.Mod)],
		];
		/// <summary>
		/// Must stay equal to the index of the + - row in BinaryLevels.
		/// </summary>
		const int AddSubLevel = 4;

		/// <summary>
		/// Each level parses its operands at the next level and folds to the left: "8 - 3 - 2"
		/// becomes (8 - 3) - 2. Once past the last row, it falls through to unary operators.
		/// </summary>
		ExpressionNode ParseBinary(int level) {
			if(level == BinaryLevels.Length)
				return ParseUnary();
			// ~ binds looser than + and -, so it takes a whole additive expression: ~a + b is ~(a + b).
			if(level == AddSubLevel && Accept(TokenType.BitwiseNot))
				return Expr.MakeUnary(NodeType.BitwiseNot, ParseBinary(AddSubLevel));
			// After a ~ at the additive level the call returns to the shift level, so "~a << 1" is
			// (~a) << 1.
			var node = ParseBinary(level + 1);
			while(true) {
				NodeType? type = null;
				// The first token of this row that matches decides the node type.
				foreach(var (token, nodeType) in BinaryLevels[level]) {
					if(Accept(token)) {
						type = nodeType;
						break;
					}
				}
				if(type == null)
					return node;
				node = Expr.MakeBinary(type.Value, node, ParseBinary(level + 1));
			}
		}

		ExpressionNode ParseUnary() {
			if(Accept(TokenType.Subtract))
				return Expr.MakeUnary(NodeType.UnaryMinus, ParseUnary());
			if(Accept(TokenType.Add))
				return Expr.MakeUnary(NodeType.UnaryPlus, ParseUnary());
			// ~ in operand position also takes a whole additive expression: "a * ~b + c" becomes a
			// * ~(b + c).
			if(Accept(TokenType.BitwiseNot))
				return Expr.MakeUnary(NodeType.BitwiseNot, ParseBinary(AddSubLevel));
			// An operand-position NOT goes through ParseNot, so "a + NOT b = c" becomes a + NOT(b
			// = c).
			if(Accept(TokenType.LogicalNot) || Accept(TokenType.Not))
				return Expr.Not(ParseNot());
			return ParsePrimary();
		}

		ExpressionNode ParsePrimary() {
			// Kept before Next moves on, so its literal value or name can still be read.
			var token = current;
			switch(Kind) {
				case TokenType.Literal:
					Next();
					return Expr.LiteralOrNull(token.LiteralValue);
				case TokenType.NullLiteral:
					Next();
					return Expr.NullLiteral();
				case TokenType.BoolLiteralTrue:
					Next();
					return Expr.Literal(true);
				case TokenType.BoolLiteralFalse:
					Next();
					return Expr.Literal(false);
				case TokenType.OpenBracket: {
					Next();
					// Parentheses restart at the loosest level, so any expression fits inside.
					var inner = ParseCoalesce();
					Expect(TokenType.CloseBracket, "')'");
					return inner;
				}
				case TokenType.Identifier:
				case TokenType.QuotedIdentifier:
				case TokenType.At:
					Next();
					return ParseNamed(token.IdentName);
				case TokenType.Param:
					throw Error("parameters are not supported");
				case TokenType.End:
					throw Error("operand expected");
				default:
					throw Error("unexpected token");
			}
		}

		ExpressionNode ParseNamed(string name) {
			// A name followed by "(" is a function call. The call check runs before the
			// dotted-path loop, so a dotted name cannot be called.
			if(Accept(TokenType.OpenBracket))
				return Expr.Function(name, ParseList(TokenType.CloseBracket, "')'"));
			// A dotted path such as [Order].[Date] or Order.Date names one property.
			while(Kind == TokenType.Dot) {
				Next();
				if(Kind != TokenType.Identifier && Kind != TokenType.QuotedIdentifier && Kind != TokenType.At)
					throw Error("property name expected after '.'");
				// "[Order].[Date]" yields the single name "Order.Date".
				name += "." + current.IdentName;
				Next();
			}
			var property = Expr.Property(name);
			if(!Accept(TokenType.OpenSquareBracket))
				return property;
			// Aggregate: [Collection][predicate] or [Collection][predicate].Name(args)
			ExpressionNode predicate = Kind == TokenType.CloseSquareBracket ? null : ParseCoalesce();
			Expect(TokenType.CloseSquareBracket, "']'");
			string aggregateName = null;
			IEnumerable<ExpressionNode> arguments = null;
			// Without ".Name(args)", for example "[Items][Qty > 0]", the aggregate name and
			// arguments stay null.
			if(Accept(TokenType.Dot)) {
				if(Kind != TokenType.Identifier && Kind != TokenType.QuotedIdentifier && Kind != TokenType.At)
					throw Error("aggregate name expected");
				aggregateName = current.IdentName;
				Next();
				Expect(TokenType.OpenBracket, "'('");
				arguments = ParseList(TokenType.CloseBracket, "')'");
			}
			return Expr.Aggregate(property, predicate, aggregateName, arguments);
		}

		/// <summary>
		/// Reads comma-separated expressions up to close; "()" gives an empty list. A trailing
		/// comma, as in "(a,)", sends ")" to ParsePrimary, which reports an unexpected token.
		/// </summary>
		ImmutableArray<ExpressionNode> ParseList(TokenType close, string closeText) {
			var items = ImmutableArray.CreateBuilder<ExpressionNode>();
			if(Accept(close))
				return items.ToImmutable();
			do {
				items.Add(ParseCoalesce());
			} while(Accept(TokenType.Comma));
			Expect(close, closeText);
			return items.ToImmutable();
		}
	}
}
