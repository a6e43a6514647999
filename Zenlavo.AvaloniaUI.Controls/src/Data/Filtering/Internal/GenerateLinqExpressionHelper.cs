/*
 * Turns a parsed filter tree of ExpressionNode objects into a System.Linq.Expressions tree. Core
 * walks the nodes recursively, reads properties through the caller's callback, maps operators onto
 * Expression factories and folds And/Or groups into balanced short-circuit chains. Equality,
 * ordering and In share builders that choose one of three paths: a culture string comparer, a
 * run-time untyped comparison for object operands, or a numeric promotion table that gives both
 * sides one type. Function calls are looked up by case-insensitive name in the Functions registry.
 * Most calls go through MakeLiftedInvocationCore, which stores nullable arguments in block
 * variables and yields null when any of them is null.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Frozen;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;

namespace Zenlavo.AvaloniaUI.Controls.Data.Filtering.Internal
{
    /// <summary>
    /// Per-call state lives in Core. The static members hold the numeric promotion table, the
    /// function registry and the shared builders for equality, comparison, null tests and
    /// conversions.
    /// </summary>
    internal static class GenerateLinqExpressionHelper
    {
        /// <summary>
        /// Entry point. Only node is validated; the getter and settings are handed to a fresh Core
        /// unchecked. The getter is first used when a Property node is reached, and the settings
        /// when an equality, comparison, In or function node is reached.
        /// </summary>
        public static Expression Generate(ExpressionNode node, Func<string, Expression>? propertyAccessGetter, ExpressionNodeToLinqExpressionSettings? settings)
        {
            ArgumentNullException.ThrowIfNull(node);
            // A new Core per call keeps the getter and settings of separate calls apart.
            var core = new Core(propertyAccessGetter!, settings!);
            return core.Generate(node);
        }

        /// <summary>
        /// Bounds of the numeric promotion table. SByte through Decimal are eleven consecutive
        /// TypeCode values (5 through 15), so the table is an 11 by 11 grid indexed by the left and
        /// right type codes.
        /// </summary>
        private const TypeCode _BinaryNumericPromotionsBase = TypeCode.SByte;
        private const TypeCode _BinaryNumericPromotionsEnd = TypeCode.Decimal;

        /// <summary>
        /// Per-call translator. Generate dispatches on the node kind, and each Mk method first
        /// generates its child nodes through Generate and then combines the resulting expressions.
        /// The walk is therefore a depth-first recursion whose depth follows the nesting of the
        /// filter.
        /// </summary>
        private class Core
        {
            /// <summary>
            /// Maps a property name from a Property node to the expression that reads it. The type
            /// of that expression decides which equality, comparison and conversion path the
            /// builders take for the operand.
            /// </summary>
            private Func<string, Expression> PropertyAccessGetter { get; }
            /// <summary>
            /// Culture and case options, read while the tree is built. The builders embed the
            /// resulting cultures, comparers and CompareInfo objects as constants, so later changes
            /// to the settings do not reach an expression that is already built.
            /// </summary>
            private ExpressionNodeToLinqExpressionSettings Settings { get; }

            public Core(Func<string, Expression> propertyAccessGetter, ExpressionNodeToLinqExpressionSettings settings)
            {
                this.PropertyAccessGetter = propertyAccessGetter;
                this.Settings = settings;
            }
            /// <summary>
            /// Each arm casts the node to its concrete kind with ExpInternalHelper.As and builds
            /// one LINQ node. A literal becomes a constant typed by the runtime type of its value;
            /// a null literal becomes Constant(null), whose type is object. Unlike equality,
            /// comparison and In, the unary, arithmetic and bitwise arms apply no numeric
            /// promotion, and the Expression factories throw when the operand types have no such
            /// operator. Any other node type throws.
            /// </summary>
            public Expression Generate(ExpressionNode node)
            {
                var t = node.Type;
                return t switch
                {
                    NodeType.Literal => Expression.Constant(ExpInternalHelper.As<LiteralExpressionNode>(node).Value),
                    NodeType.NullLiteral => Expression.Constant(null),
                    NodeType.Property => PropertyAccessGetter(ExpInternalHelper.As<PropertyExpressionNode>(node).Name),
                    NodeType.LogicalAnd => MkLogicalAnd(ExpInternalHelper.As<GroupExpressionNode>(node)),
                    NodeType.LogicalOr => MkLogicalOr(ExpInternalHelper.As<GroupExpressionNode>(node)),
                    NodeType.LogicalNot => MkLogicalNot(ExpInternalHelper.As<UnaryExpressionNode>(node)),
                    NodeType.BitwiseNot => MkBitwiseNot(ExpInternalHelper.As<UnaryExpressionNode>(node)),
                    NodeType.UnaryPlus => Expression.UnaryPlus(Generate(ExpInternalHelper.As<UnaryExpressionNode>(node).Operand)),
                    NodeType.UnaryMinus => Expression.Negate(Generate(ExpInternalHelper.As<UnaryExpressionNode>(node).Operand)),
                    NodeType.IsNull => MkIsNullOp(ExpInternalHelper.As<UnaryExpressionNode>(node).Operand, false),
                    NodeType.Plus => MkAdd(ExpInternalHelper.As<BinaryExpressionNode>(node)),
                    NodeType.Minus => MkSub(ExpInternalHelper.As<BinaryExpressionNode>(node)),
                    NodeType.Times => MkMul(ExpInternalHelper.As<BinaryExpressionNode>(node)),
                    NodeType.Slash => MkDiv(ExpInternalHelper.As<BinaryExpressionNode>(node)),
                    NodeType.Mod => MkMod(ExpInternalHelper.As<BinaryExpressionNode>(node)),
                    NodeType.BitwiseAnd => MkBitwiseAnd(ExpInternalHelper.As<BinaryExpressionNode>(node)),
                    NodeType.BitwiseOr => MkBitwiseOr(ExpInternalHelper.As<BinaryExpressionNode>(node)),
                    NodeType.BitwiseXor => MkBitwiseXor(ExpInternalHelper.As<BinaryExpressionNode>(node)),
                    NodeType.LeftShift => MkBitwiseShiftLeft(ExpInternalHelper.As<BinaryExpressionNode>(node)),
                    NodeType.RightShift => MkBitwiseShiftRight(ExpInternalHelper.As<BinaryExpressionNode>(node)),
                    NodeType.RelationalEqual => MkEquals(ExpInternalHelper.As<BinaryExpressionNode>(node)),
                    NodeType.RelationalNotEqual => MkNotEquals(ExpInternalHelper.As<BinaryExpressionNode>(node)),
                    NodeType.RelationalLess => MkLess(ExpInternalHelper.As<BinaryExpressionNode>(node)),
                    NodeType.RelationalGreater => MkGreater(ExpInternalHelper.As<BinaryExpressionNode>(node)),
                    NodeType.RelationalLessOrEqual => MkLessOrEqual(ExpInternalHelper.As<BinaryExpressionNode>(node)),
                    NodeType.RelationalGreaterOrEqual => MkGreaterOrEqual(ExpInternalHelper.As<BinaryExpressionNode>(node)),
                    NodeType.In => MkIn(ExpInternalHelper.As<InExpressionNode>(node)),
                    NodeType.Function => MkFunction(ExpInternalHelper.As<FunctionExpressionNode>(node)),

                    _ => throw ExprExceptionsHelper.NewUnexpectedNodeTypeException(t)
                };
            }
            /// <summary>
            /// Combines the operands of an And or Or group with combinator, and treats an empty
            /// group as an internal error. If any operand is not bool, every operand is converted
            /// to bool? so the combinator sees one type on both sides. A group made only of plain
            /// bool operands stays bool.
            /// </summary>
            private Expression MkLogicalGroupCore(IEnumerable<Expression> operandsSource, Func<Expression, Expression, Expression> combinator)
            {

                // Materialized once, because the source is a lazy Select over Generate and the
                // array is rewritten in place below.
                var operands = operandsSource.ToArray();
                int opCount = operands.Length;
                if (opCount == 0)
                    throw new InvalidOperationException("internal error: 'operands sequence contains no elements");

                // The outer loop only looks for the first non-bool operand. The inner loop then
                // converts all of them, and break ends the search. MakeConvertOptional leaves
                // operands already of type bool? untouched and wraps plain bool in a Convert node.
                foreach (var op in operands)
                    if (op.Type != typeof(bool))
                    {
                        for (int i = 0; i < opCount; i++)
                        {
                            operands[i] = MakeConvertOptional<bool?>(operands[i]);
                        }
                        break;
                    }

                // Builds a balanced tree for five or more operands, so depth grows with the log of
                // the count instead of linearly. The first recursive call takes the larger half.
                // For 5 operands lcount is 2 and rcount is 3, giving ((o0 op o1) op o2) op (o3 op
                // o4); for 7, a four-operand block is followed by a three-operand block. Operands
                // keep their source order, so short-circuit evaluation still runs left to right.
                Expression WideCore(int low, int count)
                {
                    // The top-level call passes at least five, and the halves of five or more are
                    // at least two, so this guard only catches broken internal use.
                    if (count < 2)
                        throw new InvalidOperationException($"internal error: count ({count}) < 2");

                    switch (count)
                    {
                        case 2:
                            var exp12 = combinator(operands[low], operands[low + 1]);
                            return exp12;
                        case 3:
                            var exp123 = combinator(combinator(operands[low], operands[low + 1]), operands[low + 2]);
                            return exp123;
                        case 4:
                            var exp1234 = combinator(combinator(operands[low], operands[low + 1]), combinator(operands[low + 2], operands[low + 3]));
                            return exp1234;
                    }

                    int lcount = count / 2;
                    int rcount = count - lcount;
                    var lexp = WideCore(low, rcount);
                    var rexp = WideCore(low + rcount, lcount);
                    var andExp = combinator(lexp, rexp);
                    return andExp;
                }

                // One operand is returned as it stands, after any bool? conversion above. Two to
                // four operands are combined inline, with the same shapes WideCore uses.
                return opCount switch
                {
                    1 => operands[0],
                    2 => combinator(operands[0], operands[1]),
                    3 => combinator(combinator(operands[0], operands[1]), operands[2]),
                    4 => combinator(combinator(operands[0], operands[1]), combinator(operands[2], operands[3])),
                    _ => WideCore(0, opCount),
                };
            }
            /// <summary>
            /// AndAlso and OrElse short-circuit, so later operands of a group are not evaluated
            /// once the result is decided. With bool? operands the lifted three-valued forms apply:
            /// null AND false is false, but null AND true is null.
            /// </summary>
            private Expression MkLogicalAnd(GroupExpressionNode node) => MkLogicalGroupCore(node.Operands.Select(Generate), Expression.AndAlso);
            private Expression MkLogicalOr(GroupExpressionNode node) => MkLogicalGroupCore(node.Operands.Select(Generate), Expression.OrElse);
            /// <summary>
            /// Is-null test on a generated operand; isNot turns it into an is-not-null test.
            /// </summary>
            private Expression MkIsNullOp(ExpressionNode operand, bool isNot) => MakeIsNull(Generate(operand), isNot);
            /// <summary>
            /// A Not directly over an IsNull node becomes a single is-not-null test instead of a
            /// Not wrapped around the test. Any other operand goes to Expression.Not, which takes
            /// bool, bool? or integral operands; on integers it is a bitwise complement.
            /// </summary>
            private Expression MkLogicalNot(UnaryExpressionNode node)
            {
                var operand = node.Operand;
                if (operand.Type == NodeType.IsNull)
                    return MkIsNullOp(ExpInternalHelper.As<UnaryExpressionNode>(operand).Operand, true);
                return Expression.Not(Generate(operand));
            }
            /// <summary>
            /// OnesComplement accepts only integral operands and their nullable forms; other types
            /// throw when the tree is built.
            /// </summary>
            private Expression MkBitwiseNot(UnaryExpressionNode node) => Expression.OnesComplement(Generate(node.Operand));

            /// <summary>
            /// Both operands are generated, left first, before coreTyped runs. No conversion is
            /// inserted, so Expression's own rules decide which pairs of types are accepted.
            /// </summary>
            private static Expression MkBinaryCommonCore(Expression l, Expression r, Func<Expression, Expression, Expression> coreTyped) => coreTyped(l, r);
            /// <summary>
            /// Add, Subtract, Multiply, Divide and Modulo need matching operand types. An int
            /// property plus a long literal throws InvalidOperationException while building. Add
            /// also does not join strings; the Concat function does that.
            /// </summary>
            private Expression MkAdd(BinaryExpressionNode node) => MkBinaryCommonCore(Generate(node.LeftOperand), Generate(node.RightOperand), (l, r) => Expression.Add(l, r));
            private Expression MkSub(BinaryExpressionNode node) => MkBinaryCommonCore(Generate(node.LeftOperand), Generate(node.RightOperand), (l, r) => Expression.Subtract(l, r));
            private Expression MkMul(BinaryExpressionNode node) => MkBinaryCommonCore(Generate(node.LeftOperand), Generate(node.RightOperand), (l, r) => Expression.Multiply(l, r));
            private Expression MkDiv(BinaryExpressionNode node) => MkBinaryCommonCore(Generate(node.LeftOperand), Generate(node.RightOperand), (l, r) => Expression.Divide(l, r));
            private Expression MkMod(BinaryExpressionNode node) => MkBinaryCommonCore(Generate(node.LeftOperand), Generate(node.RightOperand), (l, r) => Expression.Modulo(l, r));

            /// <summary>
            /// Bitwise And, Or and ExclusiveOr work on integral or bool operands of one type. On
            /// bool they evaluate both sides, unlike LogicalAnd and LogicalOr.
            /// </summary>
            private Expression MkBitwiseAnd(BinaryExpressionNode node) => MkBinaryCommonCore(Generate(node.LeftOperand), Generate(node.RightOperand), (l, r) => Expression.And(l, r));
            private Expression MkBitwiseOr(BinaryExpressionNode node) => MkBinaryCommonCore(Generate(node.LeftOperand), Generate(node.RightOperand), (l, r) => Expression.Or(l, r));
            private Expression MkBitwiseXor(BinaryExpressionNode node) => MkBinaryCommonCore(Generate(node.LeftOperand), Generate(node.RightOperand), (l, r) => Expression.ExclusiveOr(l, r));
            /// <summary>
            /// Shifts need an integral left operand and an int right operand, so a long shift count
            /// throws when the tree is built.
            /// </summary>
            private Expression MkBitwiseShiftLeft(BinaryExpressionNode node) => MkBinaryCommonCore(Generate(node.LeftOperand), Generate(node.RightOperand), (l, r) => Expression.LeftShift(l, r));
            private Expression MkBitwiseShiftRight(BinaryExpressionNode node) => MkBinaryCommonCore(Generate(node.LeftOperand), Generate(node.RightOperand), (l, r) => Expression.RightShift(l, r));

            /// <summary>
            /// A null literal on the right turns = and &lt;&gt; into an is-null or is-not-null test
            /// with a plain bool result. Any other pair, including a null literal on the left, goes
            /// to MakeEquals, whose constant-null check yields a null bool? instead.
            /// </summary>
            private Expression MkEquals(BinaryExpressionNode node, bool isNot)
            {
                var r = node.RightOperand;
                return r.Type != NodeType.NullLiteral
                    ? GenerateLinqExpressionHelper.MakeEquals(Generate(node.LeftOperand), Generate(r), Settings, isNot)
                    : MkIsNullOp(node.LeftOperand, isNot);
            }
            private Expression MkEquals(BinaryExpressionNode node) => MkEquals(node, false);
            private Expression MkNotEquals(BinaryExpressionNode node) => MkEquals(node, true);
            /// <summary>
            /// Ordering operators go through MakeCompare, which produces a three-way compare result
            /// and applies the operator against zero; for example, a &lt; b becomes Compare(a, b)
            /// &lt; 0.
            /// </summary>
            private Expression MkLess(BinaryExpressionNode node) => MakeCompare(Generate(node.LeftOperand), Generate(node.RightOperand), Settings, (a, b) => Expression.LessThan(a, b));
            private Expression MkLessOrEqual(BinaryExpressionNode node) => MakeCompare(Generate(node.LeftOperand), Generate(node.RightOperand), Settings, (a, b) => Expression.LessThanOrEqual(a, b));
            private Expression MkGreater(BinaryExpressionNode node) => MakeCompare(Generate(node.LeftOperand), Generate(node.RightOperand), Settings, (a, b) => Expression.GreaterThan(a, b));
            private Expression MkGreaterOrEqual(BinaryExpressionNode node) => MakeCompare(Generate(node.LeftOperand), Generate(node.RightOperand), Settings, (a, b) => Expression.GreaterThanOrEqual(a, b));

            /// <summary>
            /// Builds the test for x IN (v1, v2, ...), evaluating the operand once into a block
            /// variable. Literal items whose runtime type fits the operand type are gathered into a
            /// frozen set and checked with one Contains call. Other items are compared one by one
            /// through MakeEquals. Null items make a null operand count as a match.
            /// </summary>
            private Expression MkIn(InExpressionNode node)
            {
                // The operand is generated before the empty-list check. For an empty list the
                // result is the constant false, and the generated expression is dropped.
                var arg = Generate(node.LeftOperand);
                if (node.Operands.Length == 0)
                    return Expression.Constant(false);

                var argTypeOpt = arg.Type;
                var isNullableValueType = NullableHelper.IsNullableValueType(argTypeOpt);
                // trueArgType is what NullableHelper.GetBoxedType returns. The assignment from
                // Nullable.Value further down needs it to be the underlying type T of a T?
                // operand.
                var trueArgType = NullableHelper.GetBoxedType(argTypeOpt);
                var isObjectType = argTypeOpt == typeof(object);
                // Set by any null literal in the list. Null items are handled by the null checks
                // at the end, not by the set or the equality tests.
                var containsNullable = false;

                List<object?>? constValues = null;
                List<ExpressionNode>? nonConstValues = null;
                foreach (var v in node.Operands)
                    switch (v.Type)
                    {
                        case NodeType.NullLiteral:
                            containsNullable = true;
                            break;
                        case NodeType.Literal:
                            {
                                // For an object operand every literal takes the one-by-one path,
                                // so each is compared by MakeEquals with its run-time rules rather
                                // than by a set lookup.
                                if (!isObjectType)
                                {
                                    var vval = ExpInternalHelper.As<LiteralExpressionNode>(v).Value;
                                    // Only an exact or assignable type goes into the set. With a
                                    // long operand, an int literal 5 fails IsAssignableFrom and is
                                    // compared through MakeEquals, where the promotion table
                                    // widens both sides to long.
                                    if (trueArgType.IsAssignableFrom(vval.GetType()))
                                    {
                                        (constValues ??= new List<object?>()).Add(vval);
                                        break;
                                    }
                                }
                                (nonConstValues ??= new List<ExpressionNode>()).Add(v);
                                break;
                            }
                        default:
                            (nonConstValues ??= new List<ExpressionNode>()).Add(v);
                            break;
                    }

                // A list made only of null literals reduces to an is-null test on the operand.
                if (constValues is null && nonConstValues is null)
                    return MakeIsNull(arg, false);

                // The predicates below read argTemp instead of the operand, so the operand
                // expression runs once.
                var argTemp = Expression.Variable(trueArgType);
                var typesInCollection = new List<Expression>();
                // For reference operands the null match is one more OR branch. Nullable value
                // operands are tested through HasValue outside the predicate, because argTemp of
                // the underlying type cannot hold null. For a non-nullable value type this branch
                // is the constant false.
                if (containsNullable && !isNullableValueType)
                    typesInCollection.Add(MakeIsNull(argTemp));

                // The set's element type is argTemp's type, and duplicate literals collapse into
                // one entry.
                if (constValues is not null)
                    typesInCollection.Add(MkCoreValuesIn(constValues, argTemp));

                // MakeEquals may return bool? when lifting adds null checks, so MakeBool turns
                // null into false before the items are OR-ed together.
                if (nonConstValues is not null)
                    typesInCollection.Add(MkLogicalGroupCore(
                        nonConstValues.Select(a => MakeBool(MakeEquals(argTemp, Generate(a), Settings))),
                        Expression.OrElse));

                // Calls MakeFrozenSetContains closed over the operand's type. The delegate is
                // bound to the <int> instantiation only to obtain a MethodInfo;
                // GetGenericMethodDefinition and MakeGenericMethod(arg.Type) then give the
                // instantiation for, say, string or long. That instantiation is invoked by
                // reflection with the value list and the operand.
                Expression MkCoreValuesIn(List<object?> values, Expression arg)
                {
                    Func<List<object?>, Expression, Expression> core = MakeFrozenSetContains<int>;
                    Expression? result = (Expression)core.Method.GetGenericMethodDefinition().MakeGenericMethod(arg.Type).Invoke(null, [values, arg])!;
                    return result;
                }

                // typesInCollection has one to three entries here, since at least one of the set
                // path and the one-by-one path is present.
                var predicate = MkLogicalGroupCore(typesInCollection, Expression.OrElse);
                // With a null item, a null operand yields true. A reference operand reaches the
                // ReferenceEquals branch inside predicate. A nullable value operand is caught by
                // the HasValue test before Value is read.
                if (containsNullable)
                {
                    if (!isNullableValueType)
                        return Expression.Block(new[] { argTemp }, Expression.Assign(argTemp, arg), predicate);

                    // The operand goes into its own nullable-typed variable first, so HasValue and
                    // Value read the same evaluation.
                    var castedArg = Expression.Variable(argTypeOpt);
                    return Expression.Block(new[] { castedArg }, Expression.Assign(castedArg, arg),
                        Expression.OrElse(MakeIsNull(castedArg), Expression.Block(new[] { argTemp }, Expression.Assign(argTemp, Expression.Property(castedArg, "Value")), predicate)));
                }
                else
                {
                    // Without a null item, a null operand yields false because the not-null test
                    // guards the predicate. For a non-nullable value type MakeIsNotNull is the
                    // constant true.
                    if (!isNullableValueType)
                        return Expression.Block(new[] { argTemp }, Expression.Assign(argTemp, arg), Expression.AndAlso(MakeIsNotNull(argTemp), predicate));

                    // Same two-variable shape as above, but AndAlso makes a missing value fail the
                    // test.
                    var castedArg = Expression.Variable(argTypeOpt);
                    return Expression.Block(new[] { castedArg }, Expression.Assign(castedArg, arg),
                        Expression.AndAlso(MakeIsNotNull(castedArg), Expression.Block(new[] { argTemp }, Expression.Assign(argTemp, Expression.Property(castedArg, "Value")), predicate)));
                }
            }
            /// <summary>
            /// All arguments are generated in order before the registry is consulted, so an unknown
            /// function name is reported after its arguments have been translated.
            /// </summary>
            private Expression MkFunction(FunctionExpressionNode node) => MakeFunction(node.Name, node.Operands.Select(a => Generate(a)).ToArray(), Settings);

            /// <summary>
            /// Builds set.Contains(arg) with a FrozenSet&lt;T&gt; embedded as a constant.
            /// Cast&lt;T&gt; unboxes or casts each collected value; MkIn passes only values it
            /// found assignable to T. Contains is found by name on the frozen set type, with arg as
            /// its only argument.
            /// </summary>
            private static Expression MakeFrozenSetContains<T>(List<object?> values, Expression arg)
            {
                return Expression.Call(Expression.Constant(values.Cast<T>().ToFrozenSet()), "Contains", Type.EmptyTypes, arg);
            }
        }

        /// <summary>
        /// Registry of callable filter functions. Each entry maps a name to a builder that receives
        /// already generated argument expressions plus the settings and returns the call
        /// expression, checking the argument count itself. FunctionsInfo is filled from
        /// CoreFunctionsList during type initialization.
        /// </summary>
        public static class Functions
        {
            /// <summary>
            /// Registry entry. CanonicalName keeps the spelling used at registration, while lookups
            /// in FunctionsInfo ignore case.
            /// </summary>
            public sealed class Info
            {
                public string CanonicalName { get; }
                /// <summary>
                /// Builder called by MakeFunctionImpl with the generated arguments and the
                /// settings. Builders report an unsupported argument count or argument type by
                /// throwing.
                /// </summary>
                public Func<Expression[], ExpressionNodeToLinqExpressionSettings, Expression> Generate { get; }
                private Info(string canonicalName, Func<Expression[], ExpressionNodeToLinqExpressionSettings, Expression> generate)
                {
                    this.CanonicalName = canonicalName;
                    this.Generate = generate;
                }
                public static Info Create(string canonicalName, Func<Expression[], ExpressionNodeToLinqExpressionSettings, Expression> generate) => new Info(canonicalName, generate);
            }

            /// <summary>
            /// Keys compare case-insensitively under the invariant culture, so Upper, UPPER and
            /// upper find one entry. TryAdd keeps the first builder when a name repeats in the
            /// list.
            /// </summary>
            private static ConcurrentDictionary<string, Info> InitFunctionsInfo()
            {
                var funInfo = new ConcurrentDictionary<string, Info>(StringComparer.InvariantCultureIgnoreCase);
                foreach (var (name, info) in CoreFunctionsList())
                    funInfo.TryAdd(name, info);
                return funInfo;
            }

            /// <summary>
            /// Yields (name, builder) pairs in registration order. FromMethodOfDelegate entries
            /// take a MethodInfo from a delegate and register under its method name unless a name
            /// is given; an instance method such as string.Trim becomes a function whose first
            /// argument is the target string. IsNullOrEmpty is registered with
            /// liftNonNullableArgsOnly set, so a null string reaches the method and gives true
            /// rather than a null result.
            /// </summary>
            private static IEnumerable<(string, Info)> CoreFunctionsList()
            {
                yield return FnIif();
                yield return FnIsNull();

                // string functions
                yield return FromMethodOfDelegate<Func<string?, bool>>(string.IsNullOrEmpty, true);
                // The delegate is bound to an empty string only to pick the parameterless Trim
                // overload. The registered function trims its single argument, and a null argument
                // gives null.
                yield return FromMethodOfDelegate<Func<string>>("".Trim);
                // Microsoft.VisualBasic Strings.Len, registered as Len. This entry does not set
                // liftNonNullableArgsOnly, so a null string never reaches Len and the result is
                // null instead of a count.
                yield return FromMethodOfDelegate<Func<string?, int>>(Strings.Len);
                yield return FnSubstring();
                yield return FnUpper();
                yield return FnLower();
                yield return FnConcat();
                // Registered as Ascii. A string argument is turned into its first character by
                // ConvertArgToInvokeType before AscW returns the character code.
                yield return FromMethodOfDelegate<Func<char, int>>("Ascii", Strings.AscW);
                yield return FnChar();
                yield return FnToStr();
                yield return FnReplace();
                // Microsoft.VisualBasic StrReverse, registered as Reverse.
                yield return FromMethodOfDelegate<Func<string?, string>>("Reverse", Strings.StrReverse);
                // Instance Insert. The arguments are (text, startIndex, value), and the text
                // becomes the call target.
                yield return FromMethodOfDelegate<Func<int, string, string>>("".Insert);
                yield return FnCharIndex();
                yield return FnRemove();

                // math functions
                yield return FnAbs();
                yield return FromMethodOfDelegate<Func<double, double>>(Math.Sqrt);
                yield return FromMethodOfDelegate<Func<double, double>>(Math.Cos);
                yield return FromMethodOfDelegate<Func<double, double>>(Math.Sin);
                yield return FromMethodOfDelegate<Func<double, double>>("Atn", Math.Atan);
                yield return FromMethodOfDelegate<Func<double, double>>(Math.Exp);
                yield return FnLog();
                yield return FnRnd();
                yield return FromMethodOfDelegate<Func<double, double>>(Math.Tan);
                // Registered as Power, calling Math.Pow(x, y).
                yield return FromMethodOfDelegate<Func<double, double, double>>("Power", Math.Pow);
                yield return FnSign();
                yield return FnRound();
                yield return FnCeiling();
                yield return FnFloor();
                yield return FnMax();
                yield return FnMin();
                yield return FromMethodOfDelegate<Func<double, double>>(Math.Acos);
                yield return FromMethodOfDelegate<Func<double, double>>(Math.Asin);
                yield return FromMethodOfDelegate<Func<double, double, double>>("Atn2", Math.Atan2);
                // BigMul multiplies two ints into a long, so the product of two large ints does
                // not overflow.
                yield return FromMethodOfDelegate<Func<int, int, long>>(Math.BigMul);
                yield return FromMethodOfDelegate<Func<double, double>>(Math.Cosh);
                yield return FromMethodOfDelegate<Func<double, double>>(Math.Log10);
                yield return FromMethodOfDelegate<Func<double, double>>(Math.Sinh);
                yield return FromMethodOfDelegate<Func<double, double>>(Math.Tanh);

                yield return FnPadLeft();
                yield return FnPadRight();
                yield return FnStartsWith();
                yield return FnEndsWith();
                yield return FnContains();

                {
                    // Each MethodInfo is the Convert.ToXxx(object) overload. ToNumTypeCore uses it
                    // for arguments that are not value types, such as a string or object property.
                    var toInt32MI = new Func<object?, int>(Convert.ToInt32).Method;
                    yield return From("ToInt", (args, s) => ToNumTypeCore<int>(toInt32MI, args, s));
                    var toInt64MI = new Func<object?, long>(Convert.ToInt64).Method;
                    yield return From("ToLong", (args, s) => ToNumTypeCore<long>(toInt64MI, args, s));
                    var toSingleMI = new Func<object?, float>(Convert.ToSingle).Method;
                    yield return From("ToFloat", (args, s) => ToNumTypeCore<float>(toSingleMI, args, s));
                    var toDoubleMI = new Func<object?, double>(Convert.ToDouble).Method;
                    yield return From("ToDouble", (args, s) => ToNumTypeCore<double>(toDoubleMI, args, s));
                    var toDecimalMI = new Func<object?, decimal>(Convert.ToDecimal).Method;
                    yield return From("ToDecimal", (args, s) => ToNumTypeCore<decimal>(toDecimalMI, args, s));
                }

                // Pi takes no arguments and becomes the constant Math.PI.
                yield return From("Pi", (args, s) =>
                {
                    if (args.Length != 0)
                        throw ExprExceptionsHelper.NewInvalidNumberOfArgumentsException("Pi", args.Length, 0);
                    return Expression.Constant(Math.PI);
                });
            }

            /// <summary>
            /// Iif(c1, v1, c2, v2, ..., default) takes an odd number of arguments and folds them
            /// from the right into nested conditionals. With five arguments lastI is 4: the result
            /// starts as args[4], then becomes c2 ? v2 : args[4], then c1 ? v1 : (that). Each
            /// condition goes through MakeBool, so a null condition counts as false. The value
            /// arguments get no conversion, so Expression.Condition needs them to share one type.
            /// </summary>
            private static (string, Info) FnIif()
            {
                return From("Iif", (args, _) =>
                {
                    int lastI = args.Length - 1;
                    // With zero arguments lastI is -1, whose low bit is set, so that case throws
                    // too. A single argument is returned unchanged.
                    if ((lastI & 1) != 0)
                        throw ExprExceptionsHelper.NewIifInvalidNumberOfArgumentsException(args.Length);

                    var result = args[lastI];
                    for (var i = lastI - 2; i >= 0; i -= 2)
                        result = Expression.Condition(MakeBool(args[i]), args[i + 1], result);

                    return result;
                });
            }
            /// <summary>
            /// IsNull(x) is an is-null test. IsNull(a, b, c) folds left into Coalesce(Coalesce(a,
            /// b), c) and returns the first non-null value. Coalesce needs a nullable or reference
            /// left side, so Expression throws for a non-nullable first argument.
            /// </summary>
            private static (string, Info) FnIsNull()
            {
                return From("IsNull", (args, _) =>
                {
                    return args.Length switch
                    {
                        var _ when args.Length > 1 => args.Aggregate((d, n) => Expression.Coalesce(d, n)),
                        var _ when args.Length == 1 => MakeIsNull(args.Single()!),
                        _ => throw ExprExceptionsHelper.NewInvalidNumberOfArgumentsException("IsNull", args.Length, 1)
                    };
                });
            }
            /// <summary>
            /// Substring(text, start) or Substring(text, start, length) calls the instance
            /// overloads with the text as target; a null text gives null.
            /// </summary>
            private static (string, Info) FnSubstring()
            {
                var substring2MethodInfo = new Func<int, string>("".Substring).Method;
                var substring3MethodInfo = new Func<int, int, string>("".Substring).Method;

                return From("Substring", (args, s) =>
                {
                    return args.Length switch
                    {
                        2 => MakeLiftedMethodCall(substring2MethodInfo, args, s),
                        3 => MakeLiftedMethodCall(substring3MethodInfo, args, s),
                        _ => throw ExprExceptionsHelper.NewInvalidNumberOfArgumentsException("Substring", args.Length, 2, 3)
                    };
                });
            }
            /// <summary>
            /// Upper calls a lambda through MakeLiftedDelegateInvocation, with the settings culture
            /// passed as a constant argument. liftNonNullableArgsOnly lets a null string reach the
            /// lambda, whose ?. operator returns null.
            /// </summary>
            private static (string, Info) FnUpper()
            {
                return From("Upper", (args, s) =>
                {
                    if (args.Length != 1)
                        throw ExprExceptionsHelper.NewInvalidNumberOfArgumentsException("Upper", args.Length, 1);
                    return MakeLiftedDelegateInvocation("Upper", (string? str, CultureInfo culture) => str?.ToUpper(culture), [args[0], Expression.Constant(s.GetCulture())], s, true);
                });
            }
            private static (string, Info) FnLower()
            {
                return From("Lower", (args, s) =>
                {
                    if (args.Length != 1)
                        throw ExprExceptionsHelper.NewInvalidNumberOfArgumentsException("Lower", args.Length, 1);
                    // Same shape as Upper, using ToLower with the settings culture.
                    return MakeLiftedDelegateInvocation("Lower", (string? str, CultureInfo culture) => str?.ToLower(culture), [args[0], Expression.Constant(s.GetCulture())], s, true);
                });
            }
            /// <summary>
            /// Concat accepts any number of arguments. The fixed 2-, 3- and 4-string overloads are
            /// lifted with liftNonNullableArgsOnly, so nullable arguments reach them as null
            /// strings, which string.Concat treats as empty, rather than making the result null;
            /// Concat(1, null) gives "1". Non-string arguments are turned into text through
            /// ConvertToString with the settings culture.
            /// </summary>
            private static (string, Info) FnConcat()
            {
                var concat2MI = new Func<string, string, string>(string.Concat).Method;
                var concat3MI = new Func<string, string, string, string>(string.Concat).Method;
                var concat4MI = new Func<string, string, string, string, string>(string.Concat).Method;
                var concatArrMI = new Func<string[], string>(string.Concat).Method;

                return From("Concat", (args, s) =>
                {
                    // Zero arguments give an empty string, and one argument gives its text with
                    // null replaced by "". More than four are packed into a string[] for the array
                    // overload, each converted with null checks, so a null element stays null.
                    return args.Length switch
                    {
                        0 => Expression.Constant(string.Empty),
                        1 => Expression.Coalesce(ConvertToString(args[0], s), Expression.Constant(string.Empty)),
                        2 => MakeLiftedMethodCall(concat2MI, args, s, true),
                        3 => MakeLiftedMethodCall(concat3MI, args, s, true),
                        4 => MakeLiftedMethodCall(concat4MI, args, s, true),
                        _ => MakeLiftedMethodCall(concatArrMI, [Expression.NewArrayInit(typeof(string), args.Select(a => ConvertToString(a, s)))], s, true)
                    };
                });
            }
            /// <summary>
            /// Char(n) casts an int code to a char; for example, 65 gives 'A'.
            /// </summary>
            private static (string, Info) FnChar()
            {
                static char Char(int ch)
                {
                    return (char)ch;
                }

                return FromMethodOfDelegate<Func<int, char>>("Char", Char, false);
            }
            /// <summary>
            /// ToStr formats its one argument with ConvertToString with null checks on, so a null
            /// argument gives a null string.
            /// </summary>
            private static (string, Info) FnToStr()
            {
                return From("ToStr", (args, s) =>
                {
                    return (args.Length == 1)
                        ? ConvertToString(args[0], s)
                        : throw ExprExceptionsHelper.NewInvalidNumberOfArgumentsException("ToStr", args.Length, 1);
                });
            }
            /// <summary>
            /// Replace(text, old, new) calls the four-parameter string.Replace, appending the
            /// settings' IgnoreCase flag and culture as constants.
            /// </summary>
            private static (string, Info) FnReplace()
            {
                var mi = new Func<string, string, bool, CultureInfo, string>("".Replace).Method;

                return From("Replace", (args, s) => args.Length switch
                {
                    3 => MakeLiftedMethodCall(mi, [args[0], args[1], args[2], Expression.Constant(s.IgnoreCase), Expression.Constant(s.GetCulture())], s),
                    _ => throw ExprExceptionsHelper.NewInvalidNumberOfArgumentsException("Replace", args.Length, 3)
                });
            }
            /// <summary>
            /// CharIndex(text, value[, start[, count]]) calls CompareInfo.IndexOf, which returns -1
            /// when value is not found. The invariant culture's CompareInfo here only selects the
            /// three overloads. At build time the settings culture's CompareInfo is passed as the
            /// call target, being the prepended first argument of these instance methods.
            /// </summary>
            private static (string, Info) FnCharIndex()
            {
                var compareInfo = CultureInfo.InvariantCulture.CompareInfo;
                var mi2 = new Func<string, string, CompareOptions, int>(compareInfo.IndexOf).Method;
                var mi3 = new Func<string, string, int, CompareOptions, int>(compareInfo.IndexOf).Method;
                var mi4 = new Func<string, string, int, int, CompareOptions, int>(compareInfo.IndexOf).Method;

                return From("CharIndex", (args, s) =>
                {
                    var compareInfo = Expression.Constant(s.GetCulture().CompareInfo);
                    var compareOptions = Expression.Constant(s.GetCompareOptionsIgnoreCase());
                    return args.Length switch
                    {
                        2 => MakeLiftedMethodCall("CharIndex", mi2, [compareInfo, args[0], args[1], compareOptions], s),
                        3 => MakeLiftedMethodCall("CharIndex", mi3, [compareInfo, args[0], args[1], args[2], compareOptions], s),
                        4 => MakeLiftedMethodCall("CharIndex", mi4, [compareInfo, args[0], args[1], args[2], args[3], compareOptions], s),
                        _ => throw ExprExceptionsHelper.NewInvalidNumberOfArgumentsException("CharIndex", args.Length, 2, 4)
                    };
                });
            }

            /// <summary>
            /// Remove(text, start[, count]), with the text as call target.
            /// </summary>
            private static (string, Info) FnRemove()
            {
                var mi2 = new Func<int, string>("".Remove).Method;
                var mi3 = new Func<int, int, string>("".Remove).Method;

                return From("Remove", (args, s) =>
                {
                    return args.Length switch
                    {
                        2 => MakeLiftedMethodCall(mi2, args, s),
                        3 => MakeLiftedMethodCall(mi3, args, s),
                        _ => throw ExprExceptionsHelper.NewInvalidNumberOfArgumentsException("Remove", args.Length, 2, 3)
                    };
                });
            }

            /// <summary>
            /// Abs keeps the argument's type. Unsigned integers are returned unchanged, and signed
            /// and floating types go through the matching Math.Abs or MathF.Abs overload. An object
            /// argument is dispatched at run time by Abs(object) and returns object. Other types
            /// throw while the tree is built.
            /// </summary>
            private static (string, Info) FnAbs()
            {
                var untypedMI = new Func<object?, object?>(Abs).Method;
                var int8MI = new Func<sbyte, sbyte>(Math.Abs).Method;
                var int16MI = new Func<short, short>(Math.Abs).Method;
                var int32MI = new Func<int, int>(Math.Abs).Method;
                var int64MI = new Func<long, long>(Math.Abs).Method;
                var singleMI = new Func<float, float>(MathF.Abs).Method;
                var doubleMI = new Func<double, double>(Math.Abs).Method;
                var decimalMI = new Func<decimal, decimal>(Math.Abs).Method;

                return From("Abs", (args, s) =>
                {
                    if (args.Length != 1)
                        throw ExprExceptionsHelper.NewInvalidNumberOfArgumentsException("Abs", args.Length, 1);

                    var arg = args[0];

                    var argType = arg.Type;
                    if (argType == typeof(object))
                        return MakeLiftedMethodCall("Abs", untypedMI, args, s);

                    var typeCode = Type.GetTypeCode(NullableHelper.GetBoxedType(argType));
                    return typeCode switch
                    {
                        TypeCode.Byte or TypeCode.UInt16 or TypeCode.UInt32 or TypeCode.UInt64 => arg,

                        TypeCode.SByte => MakeLiftedMethodCall(int8MI, args, s),
                        TypeCode.Int16 => MakeLiftedMethodCall(int16MI, args, s),
                        TypeCode.Int32 => MakeLiftedMethodCall(int32MI, args, s),
                        TypeCode.Int64 => MakeLiftedMethodCall(int64MI, args, s),
                        TypeCode.Single => MakeLiftedMethodCall(singleMI, args, s),
                        TypeCode.Double => MakeLiftedMethodCall(doubleMI, args, s),
                        TypeCode.Decimal => MakeLiftedMethodCall(decimalMI, args, s),

                        _ => throw ExprExceptionsHelper.NewInvalidFunctionArgumentType("Abs", argType),
                    };
                });
            }

            /// <summary>
            /// Log(x) is the natural logarithm; Log(x, base) uses Math.Log(a, newBase).
            /// </summary>
            private static (string, Info) FnLog()
            {
                var log1MethodInfo = new Func<double, double>(Math.Log).Method;
                var log2MethodInfo = new Func<double, double, double>(Math.Log).Method;
                return From("Log", (args, s) =>
                {
                    return args.Length switch
                    {
                        1 => MakeLiftedMethodCall(log1MethodInfo, args, s),
                        2 => MakeLiftedMethodCall(log2MethodInfo, args, s),
                        _ => throw ExprExceptionsHelper.NewInvalidNumberOfArgumentsException("Log", args.Length, 1, 2),
                    };
                });
            }

            private static (string, Info) FnRnd()
            {
                return FromNotImplemented("Rnd");
            }

            /// <summary>
            /// Sign gives an int, or int? when lifted. ulong has no Math.Sign overload, so it
            /// becomes x == 0 ? 0 : 1 through MakeLiftedInvocationCore. Object arguments are
            /// dispatched at run time by Sign(object). Other numeric types go through the captured
            /// MethodInfos, their argument converted to the method's parameter type.
            /// </summary>
            private static (string, Info) FnSign()
            {
                var untypedMI = new Func<object?, int>(Sign).Method;
                var int32MI = new Func<double, int>(Math.Sign).Method;
                var int64MI = new Func<double, int>(Math.Sign).Method;
                var singleMI = new Func<float, int>(MathF.Sign).Method;
                var doubleMI = new Func<double, int>(Math.Sign).Method;
                var decimalMI = new Func<decimal, int>(Math.Sign).Method;

                return From("Sign", (args, s) =>
                {
                    if (args.Length != 1)
                        throw ExprExceptionsHelper.NewInvalidNumberOfArgumentsException("Sign", args.Length, 1);

                    var argType = args[0].Type;

                    if (argType == typeof(object))
                        return MakeLiftedMethodCall("Sign", untypedMI, args, s);

                    var typeCode = Type.GetTypeCode(NullableHelper.GetBoxedType(argType));
                    return typeCode switch
                    {
                        TypeCode.SByte or TypeCode.Byte or TypeCode.Int16 or TypeCode.UInt16 or TypeCode.Int32 => MakeLiftedMethodCall(int32MI, args, s),
                        TypeCode.UInt32 or TypeCode.Int64 => MakeLiftedMethodCall(int64MI, args, s),
                        TypeCode.UInt64 => MakeLiftedInvocationCore("Sign", [typeof(ulong)],
                                                                    args => Expression.Condition(Expression.Equal(args[0], Expression.Constant((ulong)0)), Expression.Constant(0), Expression.Constant(1)), args, s),
                        TypeCode.Single => MakeLiftedMethodCall(singleMI, args, s),
                        TypeCode.Double => MakeLiftedMethodCall(doubleMI, args, s),
                        TypeCode.Decimal => MakeLiftedMethodCall(decimalMI, args, s),

                        _ => throw ExprExceptionsHelper.NewInvalidFunctionArgumentType("Sign", argType),
                    };
                });
            }

            /// <summary>
            /// Round(x) means Round(x, 0). Integer arguments are returned unchanged and the digits
            /// argument is ignored. float, double and decimal use the MathF and Math overloads,
            /// which round midpoints to even, so Round(2.5) is 2 and Round(3.5) is 4.
            /// </summary>
            private static (string, Info) FnRound()
            {
                var untypedMI = new Func<object?, int, object>(Round).Method;
                var singleMI = new Func<float, int, float>(MathF.Round).Method;
                var doubleMI = new Func<double, int, double>(Math.Round).Method;
                var decimalMI = new Func<decimal, int, decimal>(Math.Round).Method;

                return From("Round", (args, s) =>
                {
                    if (args.Length == 1)
                        args = [args[0], Expression.Constant(0)];
                    else
                    if (args.Length != 2)
                        throw ExprExceptionsHelper.NewInvalidNumberOfArgumentsException("Round", args.Length, 1, 2);

                    var arg = args[0];
                    var argType = arg.Type;

                    if (argType == typeof(object))
                        return MakeLiftedMethodCall("Round", untypedMI, args, s);

                    var typeCode = Type.GetTypeCode(NullableHelper.GetBoxedType(argType));
                    return typeCode switch
                    {
                        TypeCode.SByte or TypeCode.Byte or TypeCode.Int16 or TypeCode.UInt16 or TypeCode.Int32 or TypeCode.UInt32 or TypeCode.Int64 or TypeCode.UInt64 => arg,

                        TypeCode.Single => MakeLiftedMethodCall(singleMI, args, s),
                        TypeCode.Double => MakeLiftedMethodCall(doubleMI, args, s),
                        TypeCode.Decimal => MakeLiftedMethodCall(decimalMI, args, s),

                        _ => throw ExprExceptionsHelper.NewInvalidFunctionArgumentType("Round", argType),
                    };
                });
            }

            private static (string, Info) FnCeiling()
            {
                return FromNotImplemented("Ceiling");
            }

            private static (string, Info) FnFloor()
            {
                return FromNotImplemented("Floor");
            }

            private static (string, Info) FnMax()
            {
                return FromNotImplemented("Max");
            }

            private static (string, Info) FnMin()
            {
                return FromNotImplemented("Min");
            }

            /// <summary>
            /// PadLeft(text, width[, padChar]). A string given as padChar is converted to its first
            /// character.
            /// </summary>
            private static (string, Info) FnPadLeft()
            {
                var mi2 = new Func<int, string>("".PadLeft).Method;
                var mi3 = new Func<int, char, string>("".PadLeft).Method;

                return From("PadLeft", (args, s) =>
                {
                    return args.Length switch
                    {
                        2 => MakeLiftedMethodCall("PadLeft", mi2, args, s),
                        3 => MakeLiftedMethodCall("PadLeft", mi3, args, s),
                        _ => throw ExprExceptionsHelper.NewInvalidNumberOfArgumentsException("PadLeft", args.Length, 2, 3)
                    };
                });
            }

            /// <summary>
            /// Mirror of PadLeft, using PadRight.
            /// </summary>
            private static (string, Info) FnPadRight()
            {
                var mi2 = new Func<int, string>("".PadRight).Method;
                var mi3 = new Func<int, char, string>("".PadRight).Method;

                return From("PadRight", (args, s) =>
                {
                    return args.Length switch
                    {
                        2 => MakeLiftedMethodCall("PadRight", mi2, args, s),
                        3 => MakeLiftedMethodCall("PadRight", mi3, args, s),
                        _ => throw ExprExceptionsHelper.NewInvalidNumberOfArgumentsException("PadRight", args.Length, 2, 3)
                    };
                });
            }

            /// <summary>
            /// StartsWith(text, prefix) uses CompareInfo.IsPrefix with the settings culture and its
            /// case options. Both parameters are typed string, so other types are converted to text
            /// first, and a null on either side yields null through the lifting.
            /// </summary>
            private static (string, Info) FnStartsWith()
            {
                var compareInfo = CultureInfo.InvariantCulture.CompareInfo;
                var mi = new Func<string, string, CompareOptions, bool>(compareInfo.IsPrefix).Method;

                return From("StartsWith", (args, s) =>
                {
                    var compareInfo = Expression.Constant(s.GetCulture().CompareInfo);
                    var compareOptions = Expression.Constant(s.GetCompareOptionsIgnoreCase());
                    return args.Length switch
                    {
                        2 => MakeLiftedInvocationCore("StartsWith", [typeof(string), typeof(string)],
                                                      a => Expression.Call(compareInfo, mi, a[0], a[1], compareOptions), args, s),
                        _ => throw ExprExceptionsHelper.NewInvalidNumberOfArgumentsException("StartsWith", args.Length, 2)
                    };
                });
            }

            private static (string, Info) FnEndsWith()
            {
                var compareInfo = CultureInfo.InvariantCulture.CompareInfo;
                var mi = new Func<string, string, CompareOptions, bool>(compareInfo.IsSuffix).Method;

                return From("EndsWith", (args, s) =>
                {
                    var compareInfo = Expression.Constant(s.GetCulture().CompareInfo);
                    var compareOptions = Expression.Constant(s.GetCompareOptionsIgnoreCase());
                    return args.Length switch
                    {
                        2 => MakeLiftedInvocationCore("EndsWith", [typeof(string), typeof(string)],
                                                      a => Expression.Call(compareInfo, mi, a[0], a[1], compareOptions), args, s),
                        _ => throw ExprExceptionsHelper.NewInvalidNumberOfArgumentsException("EndsWith", args.Length, 2)
                    };
                });
            }

            /// <summary>
            /// Contains(text, part) is CompareInfo.IndexOf(...) &gt;= 0 with the settings culture
            /// and case options. An empty part is found at index 0 and therefore gives true.
            /// </summary>
            private static (string, Info) FnContains()
            {
                var compareInfo = CultureInfo.InvariantCulture.CompareInfo;
                var mi = new Func<string, string, CompareOptions, int>(compareInfo.IndexOf).Method;

                return From("Contains", (args, s) =>
                {
                    var compareInfo = Expression.Constant(s.GetCulture().CompareInfo);
                    var compareOptions = Expression.Constant(s.GetCompareOptionsIgnoreCase());

                    return args.Length switch
                    {
                        2 => MakeLiftedInvocationCore("Contains", [typeof(string), typeof(string)],
                                                      args => Expression.GreaterThanOrEqual(
                                                                        Expression.Call(compareInfo, mi, args[0], args[1], compareOptions),
                                                                        Expression.Constant(0)), args, s),
                        _ => throw ExprExceptionsHelper.NewInvalidNumberOfArgumentsException("Contains", args.Length, 2)
                    };
                });
            }

            private static Expression ToNumTypeCore<T>(MethodInfo convertMethodInfo, Expression[] args, ExpressionNodeToLinqExpressionSettings settings)
                where T : struct
            {
                if (!(args.Length == 1 && (args[0].Type).IsValueType))
                    return MakeLiftedMethodCall(convertMethodInfo, args, settings);
                var arg = args[0];
                return MakeConvertOptional(arg, NullableHelper.CanAcceptNull(arg.Type) ? typeof(T?) : typeof(T));
            }

            /// <summary>
            /// The name serves both as the registry key and as the Info canonical name.
            /// </summary>
            private static (string, Info) From(string name, Func<Expression[], ExpressionNodeToLinqExpressionSettings, Expression> genFunc)
            {
                return (name, Info.Create(name, genFunc));
            }
            private static (string, Info) FromNotImplemented(string name)
            {
                return From(name, (_, _) => throw new NotImplementedException("Function " + name + " not implemented yet"));
            }
            /// <summary>
            /// Registers a MethodInfo as a lifted call, passing liftNonNullableArgsOnly on to
            /// MakeLiftedInvocationCore.
            /// </summary>
            private static (string, Info) FromMethod(string name, MethodInfo methodInfo, bool liftNonNullableArgsOnly = false)
            {
                return From(name, (args, settings) => MakeLiftedMethodCall(name, methodInfo, args, settings, liftNonNullableArgsOnly));
            }
            /// <summary>
            /// Uses the CLR method name, so Math.Sqrt registers as Sqrt and Strings.Len as Len.
            /// </summary>
            private static (string, Info) FromMethod(MethodInfo methodInfo, bool liftNonNullableArgsOnly = false)
            {
                return FromMethod(methodInfo.Name, methodInfo, liftNonNullableArgsOnly);
            }
            private static (string, Info) FromMethodOfDelegate(Delegate d, bool liftNonNullableArgsOnly = false)
            {
                return FromMethod(d.Method, liftNonNullableArgsOnly);
            }
            private static (string, Info) FromMethodOfDelegate(string name, Delegate d, bool liftNonNullableArgsOnly = false)
            {
                return FromMethod(name, d.Method, liftNonNullableArgsOnly);
            }
            /// <summary>
            /// The generic overloads give a method group such as Math.Sqrt a target delegate type,
            /// which selects the overload whose MethodInfo is registered.
            /// </summary>
            private static (string, Info) FromMethodOfDelegate<T>(T d, bool liftNonNullableArgsOnly = false)
                where T : Delegate
            {
                return FromMethodOfDelegate((Delegate)d, liftNonNullableArgsOnly);
            }
            private static (string, Info) FromMethodOfDelegate<T>(string name, T d, bool liftNonNullableArgsOnly = false)
                where T : Delegate
            {
                return FromMethodOfDelegate(name, (Delegate)d, liftNonNullableArgsOnly);
            }

            /// <summary>
            /// Looks the name up ignoring case and lets the entry build the call; an unregistered
            /// name throws.
            /// </summary>
            internal static Expression MakeFunctionImpl(string name, Expression[] args, ExpressionNodeToLinqExpressionSettings settings)
            {
                if (FunctionsInfo.TryGetValue(name, out var info))
                    return info.Generate(args, settings);
                throw ExprExceptionsHelper.NewUnknownFunctionException(name);
            }

            /// <summary>
            /// Filled once by InitFunctionsInfo during type initialization, which also resolves
            /// every MethodInfo captured by the builders.
            /// </summary>
            public static ConcurrentDictionary<string, Info> FunctionsInfo { get; } = InitFunctionsInfo();

            /// <summary>
            /// Run-time Abs for object arguments. Unsigned and null values are returned as they
            /// are. Signed and floating values go through Math.Abs or MathF.Abs and come back boxed
            /// as their own type. Anything else, such as a string, throws.
            /// </summary>
            internal static object? Abs(object? arg)
            {
                return arg switch
                {
                    null or byte or ushort or uint or ulong => arg,
                    sbyte v => Math.Abs(v),
                    short v => Math.Abs(v),
                    int v => Math.Abs(v),
                    long v => Math.Abs(v),
                    float v => MathF.Abs(v),
                    double v => Math.Abs(v),
                    decimal v => Math.Abs(v),
                    _ => throw ExprExceptionsHelper.NewInvalidFunctionArgumentValue("Abs", arg),
                };
            }

            /// <summary>
            /// Run-time Sign for object arguments. ulong has no Math.Sign overload, so 0 maps to 0
            /// and anything else to 1. A null or non-numeric value throws.
            /// </summary>
            internal static int Sign(object? arg)
            {
                return arg switch
                {
                    sbyte v => Math.Sign(v),
                    byte v => Math.Sign(v),
                    short v => Math.Sign(v),
                    ushort v => Math.Sign(v),
                    int v => Math.Sign(v),
                    uint v => Math.Sign(v),
                    long v => Math.Sign(v),
                    ulong v => v == 0 ? 0 : 1,
                    float v => MathF.Sign(v),
                    double v => Math.Sign(v),
                    decimal v => Math.Sign(v),
                    _ => throw ExprExceptionsHelper.NewInvalidFunctionArgumentValue("Sign", arg),
                };
            }

            /// <summary>
            /// Run-time Round for object arguments. Integers and null pass through; floating values
            /// are rounded to precision digits and returned boxed.
            /// </summary>
            internal static object? Round(object? arg, int precision)
            {
                return arg switch
                {
                    null or sbyte or byte or short or ushort or int or uint or long or ulong => arg,
                    float v => MathF.Round(v, precision),
                    double v => Math.Round(v, precision),
                    decimal v => Math.Round(v, precision),
                    _ => throw ExprExceptionsHelper.NewInvalidFunctionArgumentValue("Round", arg),
                };
            }
        }

        /// <summary>
        /// Constant tests look only at ConstantExpression nodes, so a property that is null at run
        /// time never counts as a constant null.
        /// </summary>
        private static bool IsConst(Expression arg) => arg is ConstantExpression;
        private static bool IsConst(Expression arg, out object? val)
        {
            if (arg is ConstantExpression cExp)
            {
                val = cExp.Value;
                return true;
            }

            val = null;
            return false;
        }
        /// <summary>
        /// Used by MakeEquals and MakeCompare to turn a comparison with a literal null into a
        /// constant null bool?.
        /// </summary>
        private static bool IsConstNull(Expression arg)
        {
            return IsConst(arg, out var value) && value is null;
        }
        /// <summary>
        /// Lets MakeLiftedInvocationCore pass a non-null literal straight through, without a
        /// variable or a null check.
        /// </summary>
        private static bool IsConstNotNull(Expression arg)
        {
            return IsConst(arg, out var value) && value is not null;
        }

        private static Expression MakeFunction(string name, Expression[] args, ExpressionNodeToLinqExpressionSettings settings)
        {
            return Functions.MakeFunctionImpl(name, args, settings);
        }

        #region lifting delegate invocations

        /// <summary>
        /// Delegate form of the lifting. The parameter types are the delegate's generic arguments
        /// minus the last one, which is the return type, so Func&lt;string, CultureInfo, string&gt;
        /// gives [string, CultureInfo]. The delegate is embedded as a constant and called with
        /// Expression.Invoke.
        /// </summary>
        private static Expression MakeLiftedDelegateInvocationBase(string funcDisplayName, Delegate func, Expression[] args, ExpressionNodeToLinqExpressionSettings settings, bool liftNonNullableArgsOnly = false)
        {
            return MakeLiftedInvocationCore(funcDisplayName, func, f => [.. f.GetType().GetGenericArguments()[..^1]], (f, a) => Expression.Invoke(Expression.Constant(f), a), args, settings, liftNonNullableArgsOnly);
        }

        /// <summary>
        /// Typed overloads for zero to five parameters let lambdas be passed without naming a
        /// delegate type, and ensure a Func&lt;...&gt; whose generic arguments the base method
        /// reads.
        /// </summary>
        private static Expression MakeLiftedDelegateInvocation<T>(string funcDisplayName, Func<T> func, Expression[] args, ExpressionNodeToLinqExpressionSettings settings, bool liftNonNullableArgsOnly = false)
        {
            return MakeLiftedDelegateInvocationBase(funcDisplayName, func, args, settings, liftNonNullableArgsOnly);
        }

        private static Expression MakeLiftedDelegateInvocation<A, T>(string funcDisplayName, Func<A, T> func, Expression[] args, ExpressionNodeToLinqExpressionSettings settings, bool liftNonNullableArgsOnly = false)
        {
            return MakeLiftedDelegateInvocationBase(funcDisplayName, func, args, settings, liftNonNullableArgsOnly);
        }

        private static Expression MakeLiftedDelegateInvocation<A, B, T>(string funcDisplayName, Func<A, B, T> func, Expression[] args, ExpressionNodeToLinqExpressionSettings settings, bool liftNonNullableArgsOnly = false)
        {
            return MakeLiftedDelegateInvocationBase(funcDisplayName, func, args, settings, liftNonNullableArgsOnly);
        }

        private static Expression MakeLiftedDelegateInvocation<A, B, C, T>(string funcDisplayName, Func<A, B, C, T> func, Expression[] args, ExpressionNodeToLinqExpressionSettings settings, bool liftNonNullableArgsOnly = false)
        {
            return MakeLiftedDelegateInvocationBase(funcDisplayName, func, args, settings, liftNonNullableArgsOnly);
        }

        private static Expression MakeLiftedDelegateInvocation<A, B, C, D, T>(string funcDisplayName, Func<A, B, C, D, T> func, Expression[] args, ExpressionNodeToLinqExpressionSettings settings, bool liftNonNullableArgsOnly = false)
        {
            return MakeLiftedDelegateInvocationBase(funcDisplayName, func, args, settings, liftNonNullableArgsOnly);
        }

        private static Expression MakeLiftedDelegateInvocation<A, B, C, D, E, T>(string funcDisplayName, Func<A, B, C, D, E, T> func, Expression[] args, ExpressionNodeToLinqExpressionSettings settings, bool liftNonNullableArgsOnly = false)
        {
            return MakeLiftedDelegateInvocationBase(funcDisplayName, func, args, settings, liftNonNullableArgsOnly);
        }
        #endregion

        #region lifting method invocations

        /// <summary>
        /// MethodInfo form of the lifting. For an instance method the declaring type is put in
        /// front of the parameter types, so args[0] becomes the call target. string.Substring(int)
        /// therefore needs [string, int] and is emitted as args[0].Substring(args[1]).
        /// </summary>
        private static Expression MakeLiftedMethodCall(string funcDisplayName, MethodInfo func, Expression[] args, ExpressionNodeToLinqExpressionSettings settings, bool liftNonNullableArgsOnly = false)
        {
            return MakeLiftedInvocationCore(funcDisplayName, func,
                                            mi =>
                                            {
                                                var parameterTypes = from p in mi.GetParameters()
                                                                     select p.ParameterType;
                                                return [.. (mi.IsStatic ? parameterTypes : parameterTypes.Prepend(mi.DeclaringType!))];
                                            },
                                            (mi, b) => mi.IsStatic ? Expression.Call(mi, b) : Expression.Call(b.First(), mi, b[1..]), args, settings, liftNonNullableArgsOnly);
        }
        private static Expression MakeLiftedMethodCall(MethodInfo mi, Expression[] args, ExpressionNodeToLinqExpressionSettings settings, bool liftNonNullableArgsOnly = false)
        {
            return MakeLiftedMethodCall(mi.Name, mi, args, settings, liftNonNullableArgsOnly);
        }
        #endregion

        #region lifting lambda functions invocations

        /// <summary>
        /// LambdaExpression form. The parameter types come from the lambda's parameters, and the
        /// call is Expression.Invoke on the lambda itself.
        /// </summary>
        private static Expression MakeLiftedLambdaInvocationBase(string funcDisplayName, LambdaExpression func, Expression[] args, ExpressionNodeToLinqExpressionSettings settings, bool liftNonNullableArgsOnly = false)
        {
            return MakeLiftedInvocationCore(funcDisplayName,
                                            func,
                                            le => le.Parameters.Select(p => p.Type).ToArray(),
                                            (le, a) => Expression.Invoke(le, a), args, settings, liftNonNullableArgsOnly);
        }
        private static Expression MakeLiftedLambdaInvocation<T>(string funcDisplayName, Expression<Func<T>> func, Expression[] args, ExpressionNodeToLinqExpressionSettings settings, bool liftNonNullableArgsOnly = false)
        {
            return MakeLiftedLambdaInvocationBase(funcDisplayName, func, args, settings, liftNonNullableArgsOnly);
        }

        private static Expression MakeLiftedLambdaInvocation<A, T>(string funcDisplayName, Expression<Func<A, T>> func, Expression[] args, ExpressionNodeToLinqExpressionSettings settings, bool liftNonNullableArgsOnly = false)
        {
            return MakeLiftedLambdaInvocationBase(funcDisplayName, func, args, settings, liftNonNullableArgsOnly);
        }

        private static Expression MakeLiftedLambdaInvocation<A, B, T>(string funcDisplayName, Expression<Func<A, B, T>> func, Expression[] args, ExpressionNodeToLinqExpressionSettings settings, bool liftNonNullableArgsOnly = false)
        {
            return MakeLiftedLambdaInvocationBase(funcDisplayName, func, args, settings, liftNonNullableArgsOnly);
        }

        private static Expression MakeLiftedLambdaInvocation<A, B, C, T>(string funcDisplayName, Expression<Func<A, B, C, T>> func, Expression[] args, ExpressionNodeToLinqExpressionSettings settings, bool liftNonNullableArgsOnly = false)
        {
            return MakeLiftedLambdaInvocationBase(funcDisplayName, func, args, settings, liftNonNullableArgsOnly);
        }

        private static Expression MakeLiftedLambdaInvocation<A, B, C, D, T>(string funcDisplayName, Expression<Func<A, B, C, D, T>> func, Expression[] args, ExpressionNodeToLinqExpressionSettings settings, bool liftNonNullableArgsOnly = false)
        {
            return MakeLiftedLambdaInvocationBase(funcDisplayName, func, args, settings, liftNonNullableArgsOnly);
        }

        private static Expression MakeLiftedLambdaInvocation<A, B, C, D, E, T>(string funcDisplayName, Expression<Func<A, B, C, D, E, T>> func, Expression[] args, ExpressionNodeToLinqExpressionSettings settings, bool liftNonNullableArgsOnly = false)
        {
            return MakeLiftedLambdaInvocationBase(funcDisplayName, func, args, settings, liftNonNullableArgsOnly);
        }
        #endregion

        /// <summary> form Call(Expression(ConstantExpression(<paramref name="func"/>), ... args) </summary>
        private static Expression MakeLiftedInvocationCore<T>(string funcDisplayName, T func, Func<T, Type[]> getArgTypes, Func<T, Expression[], Expression> makeCallFunc, Expression[] args, ExpressionNodeToLinqExpressionSettings settings, bool liftNonNullableArgsOnly)
        {
            // argTypes comes from getArgTypes, whatever kind of callable T is. A count mismatch
            // throws with the display name, which is how most function builders reject a wrong
            // number of arguments.
            var argTypes = getArgTypes(func);
            if (args.Length != argTypes.Length)
                throw ExprExceptionsHelper.NewInvalidNumberOfArgumentsException(funcDisplayName, args.Length, argTypes.Length);

            // general plan
            // if argType.CanAcceptNull
            //      tempargvar=arg
            //      tempargvar!=null ? call : null
            // else
            //      call

            var nullCheck = new List<ParameterExpression>();
            // nullCheck collects the block variables and argChecks the matching assignments, one
            // pair for each argument that needs a run-time null test; the two lists stay in step.
            var argChecks = new List<Expression>();
            var newargs = new Expression[argTypes.Length];
            // Each argument is handled in one of four ways. A type that cannot hold null is passed
            // as is, and so is a non-null constant. With liftNonNullableArgsOnly, an argument
            // whose target parameter also accepts null is passed as is and may arrive as null.
            // Every other nullable argument is stored in a variable and tested before the call.
            for (int i = 0; i < args.Length; ++i)
            {
                var argType = argTypes[i];
                var arg = args[i];
                var argvartype = arg.Type;

                Expression callArg;
                bool isNotNullableArg;
                if (NullableHelper.CanAcceptNull(argvartype))
                {
                    if (IsConstNotNull(arg))
                    {
                        callArg = arg;
                        isNotNullableArg = true;
                    }
                    else
                    if (liftNonNullableArgsOnly && NullableHelper.CanAcceptNull(argType))
                    {
                        callArg = arg;
                        isNotNullableArg = false;
                    }
                    else
                    {
                        var argvar = Expression.Variable(argvartype);
                        nullCheck.Add(argvar);
                        argChecks.Add(Expression.Assign(argvar, arg));

                        callArg = argvar;
                        isNotNullableArg = true;
                    }
                }
                else
                {
                    callArg = arg;
                    isNotNullableArg = true;
                }
                // isNotNullableArg tells the converter the value is known to be non-null, either
                // as a constant, as a non-nullable type, or because the guard tested it, so the
                // converter can skip its own null handling. For pass-through arguments the flag is
                // false and the converter keeps its null checks.
                newargs[i] = ConvertArgToInvokeType(callArg, argType, settings, isNotNullableArg);
            }

            // makeCallFunc sees only the converted arguments and variables, not the original
            // expressions of tested arguments; those are evaluated once, in the assignments inside
            // the guard.
            var invocation = makeCallFunc(func, newargs);
            // When no argument needed a test, the plain call is the result and keeps its own,
            // possibly non-nullable, type.
            if (nullCheck.Count == 0)
                return invocation;
            else
            {
                // The guard's else branch is Constant(null, coerced.Type), so the call result is
                // converted to the type from NullableHelper.GetUnboxedType, and that type has to
                // accept null for the block to build.
                var coerced = MakeConvertOptional(invocation, NullableHelper.GetUnboxedType(invocation.Type));
                // The assignments run inside the test, left to right, joined with AndAlso. Once
                // one argument is null, the later ones are not evaluated and the call is skipped.
                // For Substring(Name, 2), Name is assigned to a string variable and tested against
                // null, and the result is var.Substring(2) or null.
                var nullChecksCore = argChecks.Select(ass => MakeIsNotNull(ass)).Aggregate((a, n) => Expression.AndAlso(a, n));
                // The block scopes the variables to this expression, so nested lifted calls each
                // get their own.
                var e = Expression.Block(nullCheck, Expression.Condition(nullChecksCore, coerced, Expression.Constant(null, coerced.Type)));
                return e;
            }
        }

        /// <summary>
        /// Variant for hand-built calls. argTypes is given directly and the callable is a dummy
        /// null, so makeCallFunc can build any expression from the converted arguments.
        /// </summary>
        private static Expression MakeLiftedInvocationCore(string funcDisplayName, Type[] argTypes, Func<Expression[], Expression> makeCallFunc, Expression[] args, ExpressionNodeToLinqExpressionSettings settings, bool liftNonNullableArgsOnly = false)
        {
            return MakeLiftedInvocationCore(funcDisplayName, (object?)null, _ => argTypes, (_, a) => makeCallFunc(a), args, settings, liftNonNullableArgsOnly);
        }

        #region convert invocation types

        /// <summary>
        /// Converts a value expression to string with the settings culture. Strings pass through,
        /// and plain value types are formatted directly. For nullable value types and reference
        /// types a null gives a null string, unless skipArgNullChecks says the value is known not
        /// to be null.
        /// </summary>
        private static Expression ConvertToString(Expression arg, ExpressionNodeToLinqExpressionSettings settings, bool skipArgNullChecks = false)
        {
            // IFormattable values are formatted with ToString(null, culture), found through the
            // interface map, so explicit implementations are reached too; 1.5 under a culture with
            // a comma decimal separator becomes "1,5". Other types use their parameterless
            // ToString, found by name.
            Expression CallToString(Expression target, ExpressionNodeToLinqExpressionSettings s)
            {
                var t = target.Type;
                if (typeof(IFormattable).IsAssignableFrom(t))
                {
                    var iMap = t.GetInterfaceMap(typeof(IFormattable));
                    return Expression.Call(target, iMap.TargetMethods.Single(), Expression.Constant(null, typeof(string)), Expression.Constant(s.GetCulture()));
                }
                return Expression.Call(target, nameof(ToString), Type.EmptyTypes);
            }
            var argType = arg.Type;
            if (argType == typeof(string))
                return arg;

            if (argType.IsValueType && NullableHelper.IsNullableValueType(argType))
            {
                // With checks skipped, Value is read directly; the caller vouches that a value is
                // present.
                if (skipArgNullChecks)
                    return CallToString(Expression.Property(arg, nameof(Nullable<int>.Value)), settings);
                // The variable is assigned inside the HasValue test and read by GetValueOrDefault
                // afterwards, so the operand is evaluated once.
                var conditional = Expression.Variable(argType);
                return Expression.Block(new[] { conditional }, Expression.Condition(MakeIsNotNull(Expression.Assign(conditional, arg)), CallToString(Expression.Call(conditional, nameof(Nullable<int>.GetValueOrDefault), Type.EmptyTypes), settings), Expression.Constant(null, typeof(string))));
            }
            else if (argType.IsValueType || skipArgNullChecks)
                return CallToString(arg, settings);
            else
            {
                // Reference types: a null gives a null string; otherwise ToString runs on the
                // stored value.
                var conditional = Expression.Variable(argType);
                return Expression.Block(new[] { conditional }, Expression.Condition(MakeIsNull(Expression.Assign(conditional, arg)), Expression.Constant(null, typeof(string)), CallToString(conditional, settings)));
            }
        }

        /// <summary>
        /// Adapts an argument to a parameter type before a lifted call. Equal types pass through,
        /// and any string target goes through ConvertToString. A string aimed at char or char?
        /// gives its first character, and an object value goes through FromObjectCore. Everything
        /// else gets Expression.Convert, which throws at build time when no conversion exists.
        /// </summary>
        private static Expression ConvertArgToInvokeType(Expression arg, Type dstType, ExpressionNodeToLinqExpressionSettings settings, bool skipArgNullChecks)
        {
            // Reads index 0 through the string's Chars indexer. When nulls are not ruled out, the
            // string is first stored in a variable and tested with MakeIsNull.
            Expression FromStringToChar(Expression str, bool skipStrNullChecks)
            {
                var stringIndexerPropertyInfo = typeof(string).GetProperty("Chars");
                if (skipStrNullChecks)
                    return Expression.MakeIndex(str, stringIndexerPropertyInfo ?? throw new InvalidOperationException("internal error: failed to get Chars indexer"), [Expression.Constant(0)]);
                else
                {
                    var conditional = Expression.Variable(typeof(string));
                    return Expression.Block(new[] { conditional },
                        Expression.Condition(MakeIsNull(Expression.Assign(conditional, str)),
                            Expression.Constant(null, typeof(char?)),
                            Expression.MakeIndex(conditional, stringIndexerPropertyInfo ?? throw new InvalidOperationException("internal error: failed to get Chars indexer"), [Expression.Constant(0)])
                        )
                    );
                }
            }

            // Run-time object-to-char helper for values known not to be null. A string gives its
            // first character; any other value must be a boxed char.
            static char Unchecked(object? obj)
            {
                if (obj is string strObj)
                    return strObj[0];
                return (char)obj!;
            }

            // Nullable counterpart: a string gives its first character, null gives null, and other
            // values are unboxed to char?.
            static char? CheckedChar(object? obj)
            {
                return obj is string sObj ? sObj[0] : (char?)obj;
            }

            // Picks CheckedChar or Unchecked, depending on whether nulls are ruled out, and calls
            // it as a static method with the object.
            Expression FromObjectToChar(Expression obj, bool skipNullChecks)
            {
                if (skipNullChecks)
                {
                    Func<object?, char> uncheckedFunc = Unchecked;
                    return Expression.Call(uncheckedFunc.Method, obj);
                }
                else
                {
                    Func<object?, char?> checkedFunc = CheckedChar;
                    return Expression.Call(checkedFunc.Method, obj);
                }
            }

            // Maps the target type code to the Convert.ToXxx(object) method of that name, so a
            // boxed int aimed at a double parameter is converted by value instead of being unboxed
            // as the wrong type. Char targets use the helpers above.
            Expression FromObjectCore(Expression obj, Type type, bool skipNullChecks)
            {
                switch (Type.GetTypeCode(NullableHelper.GetBoxedType(type)))
                {
                    case TypeCode.SByte: return ConvertToCore("ToSByte", obj, type, skipNullChecks);
                    case TypeCode.Byte: return ConvertToCore("ToByte", obj, type, skipNullChecks);
                    case TypeCode.Int16: return ConvertToCore("ToInt16", obj, type, skipNullChecks);
                    case TypeCode.UInt16: return ConvertToCore("ToUInt16", obj, type, skipNullChecks);
                    case TypeCode.Int32: return ConvertToCore("ToInt32", obj, type, skipNullChecks);
                    case TypeCode.UInt32: return ConvertToCore("ToUInt32", obj, type, skipNullChecks);
                    case TypeCode.Int64: return ConvertToCore("ToInt64", obj, type, skipNullChecks);
                    case TypeCode.UInt64: return ConvertToCore("ToUInt64", obj, type, skipNullChecks);
                    case TypeCode.Single: return ConvertToCore("ToSingle", obj, type, skipNullChecks);
                    case TypeCode.Double: return ConvertToCore("ToDouble", obj, type, skipNullChecks);
                    case TypeCode.Decimal: return ConvertToCore("ToDecimal", obj, type, skipNullChecks);
                    case TypeCode.Char: return FromObjectToChar(obj, skipNullChecks);

                    // Any other target, such as DateTime or bool, is cast from object with
                    // Expression.Convert, which unboxes or casts.
                    default:
                        return Expression.Convert(obj, type);
                }

                // Expression.Call picks the Convert overload by name and by the argument's static
                // type, which is object here, so the object overload is used.
                Expression ConvertToCore(string convertMethodName, Expression value, Type valueType, bool skipValueNullChecks)
                {
                    if (NullableHelper.CanAcceptNull(valueType))
                    {
                        var temparg = Expression.Variable(typeof(object));
                        return Expression.Block(new[] { temparg },
                            Expression.Condition(MakeIsNull(Expression.Assign(temparg, value)),
                                Expression.Constant(null, valueType),
                                Expression.Call(typeof(Convert), convertMethodName, Type.EmptyTypes, temparg)
                            )
                        );
                    }
                    else
                        return Expression.Call(typeof(Convert), convertMethodName, Type.EmptyTypes, value);
                }
            }

            var argType = arg.Type;
            if (argType == dstType)
                return arg;

            // String targets are handled first, so any argument type, object included, is
            // formatted with the settings culture rather than cast.
            if (dstType == typeof(string))
                return ConvertToString(arg, settings, skipArgNullChecks);

            if (argType == typeof(string))
            {
                if (dstType == typeof(char) || dstType == typeof(char?))
                    return FromStringToChar(arg, skipArgNullChecks);
            }

            // Only object-typed values take the Convert-based path; other mismatches, such as int
            // to double, fall through to Expression.Convert.
            if (argType == typeof(object))
                return FromObjectCore(arg, dstType, skipArgNullChecks);

            // call convert and hope the best
            return Expression.Convert(arg, dstType);
        }

        #endregion

        #region make main functions(misc, equals, compare etc)

        /// <summary>
        /// Wraps a in Not when mkNot is set; on bool? the lifted Not keeps null as null.
        /// </summary>
        public static Expression NotIf(Expression a, bool mkNot)
        {
            return mkNot ? Expression.Not(a) : a;
        }
        /// <summary>
        /// Is-not-null form of MakeIsNull.
        /// </summary>
        public static Expression MakeIsNotNull(Expression e)
        {
            return MakeIsNull(e, true);
        }

        /// <summary>
        /// Null test for an expression of any type. A nullable value type reads HasValue, negated
        /// for is-null. Any other value type can never be null, so the result is the constant
        /// isNotNull. Reference types call object.ReferenceEquals against null, which bypasses any
        /// == operator the type defines.
        /// </summary>
        public static Expression MakeIsNull(Expression arg, bool isNotNull = false)
        {
            var argType = arg.Type;
            return argType.IsValueType // + includes enums and structs
                    ? NullableHelper.IsNullableValueType(argType)
                        ? NotIf(Expression.Property(arg, nameof(Nullable<int>.HasValue)), !isNotNull)
                        : Expression.Constant(isNotNull)
                    : NotIf(Expression.Call(typeof(object), nameof(object.ReferenceEquals), null, arg, Expression.Constant(null)), isNotNull);
        }

        /// <summary>
        /// Returns arg unchanged when it already has the target type, so no redundant Convert node
        /// is added.
        /// </summary>
        public static Expression MakeConvertOptional(Expression arg, Type dstType) => arg.Type == dstType ? arg : Expression.Convert(arg, dstType);
        public static Expression MakeConvertOptional<T>(Expression arg) => MakeConvertOptional(arg, typeof(T));

        private static Expression MakeBoolOrNullableBool(Expression a)
        {
            return a.Type != typeof(bool)
                ? MakeConvertOptional<bool?>(a)
                : a;
        }
        private static (Expression a, Expression b) MakeBoolOrNullableBool2(Expression a, Expression b)
        {
            return a.Type != typeof(bool) || b.Type != typeof(bool)
                ? (MakeConvertOptional<bool?>(a), MakeConvertOptional<bool?>(b))
                : (a, b);
        }
        /// <summary>
        /// Turns a bool? result into bool by coalescing null to coalesceConst, false by default.
        /// Used wherever a three-valued result has to drive a condition or an OrElse chain.
        /// </summary>
        public static Expression MakeBool(Expression arg, bool coalesceConst = false)
        {
            return arg.Type == typeof(bool)
                ? arg
                : Expression.Coalesce(MakeConvertOptional<bool?>(arg), Expression.Constant(coalesceConst));
        }

        /// <summary>
        /// Common type for comparing two numeric values: the row is the left TypeCode and the
        /// column the right, both in SByte..Decimal order. Empty marks pairs with no common type,
        /// such as a signed integer with UInt64, and Single with Decimal maps to Double. Entries
        /// are Int32, UInt32, Int64, UInt64, Single, Double, Decimal or Empty, so byte and short
        /// operands compare as int.
        /// </summary>
        private static readonly TypeCode[] _BinaryNumericPromotionData = [
                    //         SByte, Byte, Int16, UInt16, Int32, UInt32, Int64, UInt64, Single, Double, Decimal
                    /*SByte*/ TypeCode.Int32, TypeCode.Int32, TypeCode.Int32, TypeCode.Int32, TypeCode.Int32, TypeCode.Int64, TypeCode.Int64, TypeCode.Empty, TypeCode.Single, TypeCode.Double, TypeCode.Decimal,
                    /*Byte*/ TypeCode.Int32, TypeCode.Int32, TypeCode.Int32, TypeCode.Int32, TypeCode.Int32, TypeCode.UInt32, TypeCode.Int64, TypeCode.UInt64, TypeCode.Single, TypeCode.Double, TypeCode.Decimal,
                    /*Short*/ TypeCode.Int32, TypeCode.Int32, TypeCode.Int32, TypeCode.Int32, TypeCode.Int32, TypeCode.Int64, TypeCode.Int64, TypeCode.Empty, TypeCode.Single, TypeCode.Double, TypeCode.Decimal,
                    /*UShort*/ TypeCode.Int32, TypeCode.Int32, TypeCode.Int32, TypeCode.Int32, TypeCode.Int32, TypeCode.UInt32, TypeCode.Int64, TypeCode.UInt64, TypeCode.Single, TypeCode.Double, TypeCode.Decimal,

                    /*Int   */ TypeCode.Int32, TypeCode.Int32, TypeCode.Int32, TypeCode.Int32, TypeCode.Int32, TypeCode.Int64, TypeCode.Int64, TypeCode.Empty, TypeCode.Single, TypeCode.Double, TypeCode.Decimal,
                    /*UInt  */ TypeCode.Int64, TypeCode.UInt32, TypeCode.Int64, TypeCode.UInt32, TypeCode.Int64, TypeCode.UInt32, TypeCode.Int64, TypeCode.UInt64, TypeCode.Single, TypeCode.Double, TypeCode.Decimal,
                    /*Long  */ TypeCode.Int64, TypeCode.Int64, TypeCode.Int64, TypeCode.Int64, TypeCode.Int64, TypeCode.Int64, TypeCode.Int64, TypeCode.Empty, TypeCode.Single, TypeCode.Double, TypeCode.Decimal,
                    /*ULong */ TypeCode.Empty, TypeCode.UInt64, TypeCode.Empty, TypeCode.UInt64, TypeCode.Empty, TypeCode.UInt64, TypeCode.Empty, TypeCode.UInt64, TypeCode.Single, TypeCode.Double, TypeCode.Decimal,

                    /*Float */ TypeCode.Single, TypeCode.Single, TypeCode.Single, TypeCode.Single, TypeCode.Single, TypeCode.Single, TypeCode.Single, TypeCode.Single, TypeCode.Single, TypeCode.Double, TypeCode.Double,
                    /*Double*/ TypeCode.Double, TypeCode.Double, TypeCode.Double, TypeCode.Double, TypeCode.Double, TypeCode.Double, TypeCode.Double, TypeCode.Double, TypeCode.Double, TypeCode.Double, TypeCode.Double,
                    /*Decimal*/ TypeCode.Decimal, TypeCode.Decimal, TypeCode.Decimal, TypeCode.Decimal, TypeCode.Decimal, TypeCode.Decimal, TypeCode.Decimal, TypeCode.Decimal, TypeCode.Double, TypeCode.Double, TypeCode.Decimal,
        ];
        private static bool TryGetBinaryNumericPromotion(TypeCode l, TypeCode r, out TypeCode promotionCode)
        {
            return (promotionCode = GetBinaryNumericPromotion(l, r)) != TypeCode.Empty;
        }
        /// <summary>
        /// Derives promotions by rules. A Double side wins, and signed integers with UInt64 have no
        /// common type. Single and Decimal meet at Double, and UInt32 with a signed 8-, 16- or
        /// 32-bit value widens to Int64. For example, (Int16, UInt32) falls under the
        /// SByte/Int16/Int32 case and gives Int64.
        /// </summary>
        private static TypeCode _GetBinaryNumericPromotionSource(TypeCode l, TypeCode r)
        {
            if (l < TypeCode.Char || l > _BinaryNumericPromotionsEnd || r < TypeCode.Char || r > _BinaryNumericPromotionsEnd)
                return TypeCode.Empty;

            switch (l)
            {
                case TypeCode.Double:
                    return TypeCode.Double;
                case TypeCode.UInt64:
                    return r switch
                    {
                        TypeCode.SByte or TypeCode.Int16 or TypeCode.Int32 or TypeCode.Int64 => TypeCode.Empty,
                        TypeCode.Single => TypeCode.Single,
                        TypeCode.Double => TypeCode.Double,
                        TypeCode.Decimal => TypeCode.Decimal,
                        _ => TypeCode.UInt64,
                    };
                case TypeCode.Int64:
                    return r switch
                    {
                        TypeCode.UInt64 => TypeCode.Empty,
                        TypeCode.Single => TypeCode.Single,
                        TypeCode.Double => TypeCode.Double,
                        TypeCode.Decimal => TypeCode.Decimal,
                        _ => TypeCode.Int64,
                    };
                case TypeCode.SByte:
                case TypeCode.Int16:
                case TypeCode.Int32:
                    return r switch
                    {
                        TypeCode.UInt32 or TypeCode.Int64 => TypeCode.Int64,
                        TypeCode.UInt64 => TypeCode.Empty,
                        TypeCode.Single => TypeCode.Single,
                        TypeCode.Double => TypeCode.Double,
                        TypeCode.Decimal => TypeCode.Decimal,
                        _ => TypeCode.Int32,
                    };
            }

            if (r == TypeCode.Double)
                return TypeCode.Double;

            switch (l)
            {
                case TypeCode.Single:
                    return r == TypeCode.Decimal ? TypeCode.Double : TypeCode.Single;
                case TypeCode.Decimal:
                    return r == TypeCode.Single ? TypeCode.Double : TypeCode.Decimal;
            }

            switch (r)
            {
                case TypeCode.Int64: return TypeCode.Int64;
                case TypeCode.Single: return TypeCode.Single;
                case TypeCode.Decimal: return TypeCode.Decimal;
            }

            if (l == TypeCode.UInt32)
            {
                return r switch
                {
                    TypeCode.SByte or TypeCode.Int16 or TypeCode.Int32 => TypeCode.Int64,   // extended conversions, required for abs etc.
                    TypeCode.UInt64 => TypeCode.UInt64,
                    _ => TypeCode.UInt32,
                };
            }

            return r switch
            {
                TypeCode.UInt32 => TypeCode.UInt32,
                TypeCode.UInt64 => TypeCode.UInt64,
                _ => TypeCode.Int32,
            };
        }
        private static string _GenerateFastGetBinaryNumericPromotionSource()
        {
            var range = Enumerable.Range((int)TypeCode.SByte, TypeCode.Decimal - TypeCode.SByte + 1).Select(x => (TypeCode)x);
            var lineSum = string.Concat(
                        range.Select(l => string.Join(", ", range.Select(r => $"{nameof(TypeCode)}.{_GetBinaryNumericPromotionSource(l, r)}")) + ",\n"));

            return lineSum;
        }
        /// <summary>
        /// Looks the pair up in _BinaryNumericPromotionData. Codes outside SByte..Decimal, such as
        /// Boolean, Char, String, DateTime or Object, give Empty, which callers treat as "no
        /// numeric promotion".
        /// </summary>
        private static TypeCode GetBinaryNumericPromotion(TypeCode l, TypeCode r)
        {
            if (l < _BinaryNumericPromotionsBase || r < _BinaryNumericPromotionsBase || l > _BinaryNumericPromotionsEnd || r > _BinaryNumericPromotionsEnd)
                return TypeCode.Empty;
            // Row-major index. With SByte = 5, the pair (Int32 = 9, Double = 14) gives (9 - 5) *
            // 11 + (14 - 5) = 53, the Double entry of the Int row.
            var i = ((int)l - (int)_BinaryNumericPromotionsBase) * (int)(_BinaryNumericPromotionsEnd - _BinaryNumericPromotionsBase + 1) + ((int)r - (int)_BinaryNumericPromotionsBase);
            return _BinaryNumericPromotionData[i];
        }

        /// <summary>
        /// Equality with optional negation; Not on a bool? result keeps null as null.
        /// </summary>
        public static Expression MakeEquals(Expression a, Expression b, ExpressionNodeToLinqExpressionSettings settings, bool isNot)
        {
            return NotIf(MakeEquals(a, b, settings), isNot);
        }

        /// <summary>
        /// Chooses how two expressions are compared for equality, by static type. A literal null on
        /// either side gives a constant null bool?. A string on either side uses the settings'
        /// culture string comparer, with the other side formatted as text. object on either side
        /// defers to UntypedEquals at run time. Equal underlying types use
        /// EqualityComparer&lt;T&gt;.Default, and different numeric types are first converted to
        /// the promoted type. Lifted results become null when a tested operand is null.
        /// </summary>
        public static Expression MakeEquals(Expression a, Expression b, ExpressionNodeToLinqExpressionSettings settings)
        {

            // Run-time fallback. The culture and comparer are computed now and passed as
            // constants, and the call is lifted so null operands do not reach UntypedEquals.
            Expression UntypedEquals(Expression left, Expression right, ExpressionNodeToLinqExpressionSettings s)
            {
                var cultureInfo = s.GetCulture();
                var strComparer = cultureInfo.CompareInfo.GetStringComparer(s.GetCompareOptionsIgnoreCase());
                var equalsMethod = new Func<object?, object?, CultureInfo, StringComparer, bool>(GenerateLinqExpressionHelper.UntypedEquals).Method;
                return MakeLiftedMethodCall("==", equalsMethod, [left, right, Expression.Constant(cultureInfo), Expression.Constant(strComparer)], s);
            }
            Expression MakeEqualityComparerEqualsForType(Type type, Expression left, Expression right, ExpressionNodeToLinqExpressionSettings s)
            {
                var eqComparerType = typeof(EqualityComparer<>).MakeGenericType([type]);
                return MakeEqualsCoreTypedEqualityComparer(type, eqComparerType, left, right, s);
            }
            // Checked before anything else, so null = x gives a null bool? rather than a test.
            if (IsConstNull(a) || IsConstNull(b))
                return Expression.Constant(null, typeof(bool?));
            var l = a.Type;
            var r = b.Type;

            var le = l;
            var re = r;

            {
                var tl = le;
                var tr = re;
                // Comparing a string property with the int literal 5 converts 5 to "5" with the
                // settings culture and compares the two with the comparer, honouring the case
                // option.
                if (tl == typeof(string) || tr == typeof(string))
                {
                    var cultureInfo = settings.GetCulture();
                    var strComparer = cultureInfo.CompareInfo.GetStringComparer(settings.GetCompareOptionsIgnoreCase());
                    var mi = new Func<string, string, bool>(strComparer.Equals).Method;
                    return MakeLiftedMethodCall("==(string,string)", mi, [Expression.Constant(strComparer), a, b], settings);
                }
                else
                if (tl == typeof(object) || tr == typeof(object))
                    return UntypedEquals(a, b, settings);
                else
                {
                    var le2 = NullableHelper.GetBoxedType(le);
                    var re2 = NullableHelper.GetBoxedType(re);
                    var ut = le2;
                    var ut2 = re2;
                    // Equal types after NullableHelper.GetBoxedType, such as two values of one
                    // enum, go to EqualityComparer of that type.
                    if (ut == ut2)
                    {
                        return MakeEqualityComparerEqualsForType(ut, a, b, settings);
                    }
                    else
                    {
                        // For different types, the promotion table picks a common type and the
                        // lifting converts both sides to it; an int property and a long literal
                        // compare as long, a double and a decimal as double. Pairs with no
                        // promotion, such as DateTime with DateTimeOffset or int with ulong, fall
                        // back to EqualityComparer<object> on boxed values.
                        return GetBinaryNumericPromotion(Type.GetTypeCode(ut), Type.GetTypeCode(ut2)) switch
                        {
                            TypeCode.Decimal => MakeEquals<decimal>(a, b, settings),
                            TypeCode.Double => MakeEquals<double>(a, b, settings),
                            TypeCode.Single => MakeEquals<float>(a, b, settings),
                            TypeCode.UInt64 => MakeEquals<ulong>(a, b, settings),
                            TypeCode.Int64 => MakeEquals<long>(a, b, settings),
                            TypeCode.UInt32 => MakeEquals<uint>(a, b, settings),
                            TypeCode.Int32 => MakeEquals<int>(a, b, settings),
                            _ => MakeEquals<object>(a, b, settings),
                        };
                    }
                }
            }
        }

        /// <summary>
        /// Adapts a binary comparison factory such as Expression.LessThan into a function applied
        /// to the three-way result and the constant 0.
        /// </summary>
        public static Expression MakeCompare(Expression a, Expression b, ExpressionNodeToLinqExpressionSettings settings, Func<Expression, Expression, Expression> properCompareExpression)
        {
            return MakeCompare(a, b, settings, exp => properCompareExpression(exp, Expression.Constant(0)));
        }

        /// <summary>
        /// Ordering counterpart of MakeEquals, with the same dispatch. Constant null gives a null
        /// bool?, strings use the culture comparer's Compare, and object operands use
        /// UntypedCompare at run time. Equal types use Comparer&lt;T&gt;.Default, and mixed numeric
        /// types compare in the promoted type. spaceshipToBoolResultFunc turns the int result into
        /// the final bool.
        /// </summary>
        public static Expression MakeCompare(Expression a, Expression b, ExpressionNodeToLinqExpressionSettings settings, Func<Expression, Expression> spaceshipToBoolResultFunc)
        {
            // Lifted like UntypedEquals, so null operands do not reach UntypedCompare. The
            // comparison with zero sits inside the lifted call.
            Expression UntypedCompare(Expression left, Expression right, ExpressionNodeToLinqExpressionSettings settings, Func<Expression, Expression> spaceshipToBoolResultFunc)
            {
                var cultureInfo = settings.GetCulture();
                var strComparer = cultureInfo.CompareInfo.GetStringComparer(settings.GetCompareOptionsIgnoreCase());
                return MakeLiftedInvocationCore("<=>", [typeof(object), typeof(object), typeof(CultureInfo), typeof(StringComparer)],
                    aa => spaceshipToBoolResultFunc(Expression.Call(null, new Func<object?, object?, CultureInfo, StringComparer, int>(GenerateLinqExpressionHelper.UntypedCompare).Method, aa)),
                    [left, right, Expression.Constant(cultureInfo), Expression.Constant(strComparer)], settings);
            }

            Expression MakeComparerCompareForType(Type type, Expression left, Expression right, ExpressionNodeToLinqExpressionSettings s, Func<Expression, Expression> spaceshipToBoolResultFunc)
            {
                var comparerType = typeof(Comparer<>).MakeGenericType([type]);
                return MakeEqualTypedComparerCompare(type, comparerType, left, right, s, spaceshipToBoolResultFunc);
            }

            if (IsConstNull(a) || IsConstNull(b))
                return Expression.Constant(null, typeof(bool?));

            var l = a.Type;
            var r = b.Type;

            {
                var le = l;
                var re = r;
                Type tl = le;
                Type tr = re;
                // Name < 'm' becomes comparer.Compare(Name, "m") < 0 with the settings culture; a
                // null Name gives null.
                if (tl == typeof(string) || tr == typeof(string))
                {
                    var cultureInfo = settings.GetCulture();
                    var strComparer = cultureInfo.CompareInfo.GetStringComparer(settings.GetCompareOptionsIgnoreCase());
                    var mi = new Func<string, string, int>(strComparer.Compare).Method;
                    return MakeLiftedInvocationCore("<=>", [typeof(string), typeof(string)], aa => spaceshipToBoolResultFunc(Expression.Call(Expression.Constant(strComparer), mi, aa[0], aa[1])), [a, b], settings);
                }
                else
                    if (tl == typeof(object) || tr == typeof(object))
                    return UntypedCompare(a, b, settings, spaceshipToBoolResultFunc);
                else
                {
                        var le2 = NullableHelper.GetBoxedType(le);
                        var re2 = NullableHelper.GetBoxedType(re);
                        var ut = le2;
                        var ut2 = re2;
                        // With equal types Comparer<T>.Default is used, so enums compare by
                        // underlying value and other types through their IComparable<T> or
                        // IComparable implementation.
                        if (ut == ut2)
                        {
                            return MakeComparerCompareForType(ut, a, b, settings, spaceshipToBoolResultFunc);
                        }
                        else
                        {
                            // Mixed numeric types compare in the promoted type; short with float
                            // compares as float. Pairs with no promotion fall back to
                            // Comparer<object>, which relies on the values' IComparable.
                            return GetBinaryNumericPromotion(Type.GetTypeCode(ut), Type.GetTypeCode(ut2)) switch
                            {
                                TypeCode.Decimal => MakeCompare<decimal>(a, b, settings, spaceshipToBoolResultFunc),
                                TypeCode.Double => MakeCompare<double>(a, b, settings, spaceshipToBoolResultFunc),
                                TypeCode.Single => MakeCompare<float>(a, b, settings, spaceshipToBoolResultFunc),
                                TypeCode.UInt64 => MakeCompare<ulong>(a, b, settings, spaceshipToBoolResultFunc),
                                TypeCode.Int64 => MakeCompare<long>(a, b, settings, spaceshipToBoolResultFunc),
                                TypeCode.UInt32 => MakeCompare<uint>(a, b, settings, spaceshipToBoolResultFunc),
                                TypeCode.Int32 => MakeCompare<int>(a, b, settings, spaceshipToBoolResultFunc),
                                _ => MakeCompare<object>(a, b, settings, spaceshipToBoolResultFunc),
                            };
                        }
                    }
            }

        }


        #endregion


        #region Core Generation Methods

        /// <summary>
        /// Emits EqualityComparer&lt;T&gt;.Default.Equals(a, b). Both arguments are converted to t,
        /// nullable ones are tested first, and Equals is found by name on the comparer type.
        /// </summary>
        private static Expression MakeEqualsCoreTypedEqualityComparer(Type t, Type eqComparerType, Expression a, Expression b, ExpressionNodeToLinqExpressionSettings settings)
        {
            return MakeLiftedInvocationCore("==",
                    [t, t],
                    aa => Expression.Call(Expression.Property(null, eqComparerType, nameof(EqualityComparer<int>.Default)), nameof(EqualityComparer<int>.Equals), Type.EmptyTypes, aa),
                    [a, b],
                    settings);
        }

        private static Expression MakeEquals<T>(Expression a, Expression b, ExpressionNodeToLinqExpressionSettings settings)
        {
            return MakeEqualsCoreTypedEqualityComparer(typeof(T), typeof(EqualityComparer<T>), a, b, settings);
        }

        /// <summary>
        /// Emits Comparer&lt;T&gt;.Default.Compare(a, b) the same way. The int result passes
        /// through spaceshipToBoolResultFunc inside the lifted call, so a null operand skips the
        /// whole comparison.
        /// </summary>
        private static Expression MakeEqualTypedComparerCompare(Type t, Type comparerType, Expression a, Expression b, ExpressionNodeToLinqExpressionSettings settings, Func<Expression, Expression> spaceshipToBoolResultFunc)
        {
            return MakeLiftedInvocationCore("<=>",
                    [t, t],
                    aa => spaceshipToBoolResultFunc(Expression.Call(Expression.Property(null, comparerType, nameof(Comparer<int>.Default)), nameof(Comparer<int>.Compare), Type.EmptyTypes, aa)),
                    [a, b],
                    settings);
        }

        private static Expression MakeCompare<T>(Expression a, Expression b, ExpressionNodeToLinqExpressionSettings settings, Func<Expression, Expression> spaceshipToBoolResultFunc)
        {
            return MakeEqualTypedComparerCompare(typeof(T), typeof(Comparer<T>), a, b, settings, spaceshipToBoolResultFunc);
        }
        /// <summary>
        /// Run-time equality for object-typed operands, reached through the lifted call in
        /// MakeEquals. If either value is a string, both are formatted with the culture and
        /// compared with the comparer, so 5 equals "5". Otherwise the promotion table decides: int
        /// 5 and long 5 are equal as Int64, and int 5 and double 5.0 as Double. Types outside the
        /// table fall back to Equals on the boxed objects.
        /// </summary>
        internal static bool UntypedEquals(object? x, object? y, CultureInfo ci, StringComparer strComparer)
        {
            var xType = x.GetType();
            var yType = y.GetType();
            var l = xType;
            var r = yType;
            {
                var tl = l;
                var tr = r;
                if (tl == typeof(string) || tr == typeof(string))
                {
                    return strComparer.Equals(GetStr(x, ci), GetStr(y, ci));
                }
                else
                {
                    // Enums report their underlying integral TypeCode, so a boxed enum value is
                    // compared numerically with a number of the same value.
                    return GetBinaryNumericPromotion(Type.GetTypeCode(l), Type.GetTypeCode(r)) switch
                    {
                        TypeCode.Decimal => EqualityComparer<decimal>.Default.Equals(Convert.ToDecimal(x), Convert.ToDecimal(y)),
                        TypeCode.Double => EqualityComparer<double>.Default.Equals(Convert.ToDouble(x), Convert.ToDouble(y)),
                        TypeCode.Single => EqualityComparer<float>.Default.Equals(Convert.ToSingle(x), Convert.ToSingle(y)),
                        TypeCode.UInt64 => EqualityComparer<ulong>.Default.Equals(Convert.ToUInt64(x), Convert.ToUInt64(y)),
                        TypeCode.Int64 => EqualityComparer<long>.Default.Equals(Convert.ToInt64(x), Convert.ToInt64(y)),
                        TypeCode.UInt32 => EqualityComparer<uint>.Default.Equals(Convert.ToUInt32(x), Convert.ToUInt32(y)),
                        TypeCode.Int32 => EqualityComparer<int>.Default.Equals(Convert.ToInt32(x), Convert.ToInt32(y)),
                        _ => EqualityComparer<object>.Default.Equals(x, y)
                    };
                }
            }

            // IFormattable values are formatted with the culture and no format string; other
            // values use ToString().
            static string GetStr(object? obj, CultureInfo ci)
            {
                return obj is IFormattable obj_f ? obj_f.ToString(null, ci) : obj.ToString();
            }
        }
        /// <summary>
        /// Run-time ordering counterpart of UntypedEquals. Strings compare as culture-formatted
        /// text, and numeric pairs in their promoted type, so int 2 against double 2.5 compares as
        /// doubles and gives a negative result. Other types go through
        /// Comparer&lt;object&gt;.Default.
        /// </summary>
        internal static int UntypedCompare(object? x, object? y, CultureInfo ci, StringComparer strComparer)
        {
            var xType = x.GetType();
            var yType = y.GetType();
            var l = xType;
            var r = yType;

            {
                var tl = l;
                var tr = r;
                // When either side is a string the ordering is by text: 10 against "9" compares
                // "10" with "9" and comes first.
                if (tl == typeof(string) || tr == typeof(string))
                {
                    return strComparer.Compare(GetStr(x, ci), GetStr(y, ci));
                }
                else
                {
                    // Callers compare the result with 0, so only its sign matters.
                    return GetBinaryNumericPromotion(Type.GetTypeCode(l), Type.GetTypeCode(r)) switch
                    {
                        TypeCode.Decimal => Comparer<decimal>.Default.Compare(Convert.ToDecimal(x), Convert.ToDecimal(y)),
                        TypeCode.Double => Comparer<double>.Default.Compare(Convert.ToDouble(x), Convert.ToDouble(y)),
                        TypeCode.Single => Comparer<float>.Default.Compare(Convert.ToSingle(x), Convert.ToSingle(y)),
                        TypeCode.UInt64 => Comparer<ulong>.Default.Compare(Convert.ToUInt64(x), Convert.ToUInt64(y)),
                        TypeCode.Int64 => Comparer<long>.Default.Compare(Convert.ToInt64(x), Convert.ToInt64(y)),
                        TypeCode.UInt32 => Comparer<uint>.Default.Compare(Convert.ToUInt32(x), Convert.ToUInt32(y)),
                        TypeCode.Int32 => Comparer<int>.Default.Compare(Convert.ToInt32(x), Convert.ToInt32(y)),
                        _ => Comparer<object>.Default.Compare(x, y)
                    };
                }
            }

            static string GetStr(object? obj, CultureInfo ci)
            {
                return obj is IFormattable obj_f ? obj_f.ToString(null, ci) : obj.ToString();
            }
        }
        #endregion
    }
}
