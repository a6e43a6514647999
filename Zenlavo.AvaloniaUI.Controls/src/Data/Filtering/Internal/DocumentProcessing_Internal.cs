/*
 * Converts filter expression trees back into text in two styles. ToString walks the tree through
 * CoreToString, where each node returns its text together with a precedence rank, and the parent
 * uses that rank to decide whether the child needs parentheses. Literal values, property names and
 * function names each have their own escaping rules. DebugToString uses the same node switch but a
 * coarser rank scale, so it parenthesizes any nested binary or group expression. NullableHelper is
 * a separate set of Type helpers that map value types to and from their Nullable<T> forms.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Zenlavo.AvaloniaUI.Controls.Data.Filtering.Internal
{
    /// <summary>
    /// Type helpers for moving between a value type T and Nullable&lt;T&gt;. Reference types pass
    /// through each method unchanged.
    /// </summary>
    internal static class NullableHelper
    {
        public static Type GetUnderlyingType(Type t)
        {
            return Nullable.GetUnderlyingType(t);
        }

        public static bool IsNullableValueType(Type t)
        {
            return NullableHelper.GetUnderlyingType(t) != null;
        }

        /// <summary>
        /// True for reference types and Nullable&lt;T&gt;, false for plain value types; e.g. string
        /// gives true, int? gives true, int gives false.
        /// </summary>
        public static bool CanAcceptNull(Type t)
        {
            return !t.IsValueType || NullableHelper.IsNullableValueType(t);
        }

        /// <summary>
        /// MakeGenericType enforces the struct constraint, so this is reached only with
        /// non-nullable value types via GetUnboxedType.
        /// </summary>
        private static Type MakeNullableValueType(Type t)
        {
            return typeof(Nullable<>).MakeGenericType([t]);
        }

        /// <summary>
        /// Strips one Nullable layer: int? becomes int, while int and string come back unchanged.
        /// </summary>
        public static Type GetBoxedType(Type t)
        {
            if (!t.IsValueType)
            {
                return t;
            }
            return NullableHelper.GetUnderlyingType(t) ?? t;
        }

        /// <summary>
        /// The inverse of GetBoxedType: int becomes int?, while int? and string come back
        /// unchanged.
        /// </summary>
        public static Type GetUnboxedType(Type t)
        {
            if (!NullableHelper.CanAcceptNull(t))
            {
                return NullableHelper.MakeNullableValueType(t);
            }
            return t;
        }
    }

    /// <summary>
    /// Prints expression nodes as text with minimal parentheses (ToString) or with simpler, more
    /// heavily parenthesized output (DebugToString).
    /// </summary>
    internal static class ToStringHelper
    {
        /// <summary>
        /// Ordered from tightest binding (Solid) to loosest (Empty). The formatters compare ranks
        /// with &lt;, &lt;= and &gt;=, so member order decides parenthesization, and inserting or
        /// moving a member changes the output.
        /// </summary>
        private enum Priority
        {
            Solid,
            PlusMinus,
            MulDivMod,
            AddSub,
            BNot,
            /// <summary>
            /// Rank of a binary expression whose right operand is a bare ~ expression. It ranks
            /// looser than the arithmetic ranks, so an enclosing arithmetic operator wraps the
            /// whole expression instead of continuing after the ~.
            /// </summary>
            MulOrAddWithLastUnenclosedBNot,
            BShift,
            BAnd,
            BXor,
            BOr,
            InBetween,
            RelCompare,
            RelEqual,
            IsNull,
            Not,
            /// <summary>
            /// Rank of a binary expression whose right operand is a bare ! expression. It sits just
            /// below And, so &amp;&amp; and || may still join it unwrapped, but any tighter
            /// operator parenthesizes it.
            /// </summary>
            BinaryOpWithLastUnenclosedNot,
            And,
            Or,
            Coalesce,
            Empty,
        }

        /// <summary>
        /// Coarse ranks for debug output: Solid is never wrapped, PrefixUnary and PostfixUnary are
        /// left bare only in the operand slot that allows them, and Fragile is always wrapped when
        /// nested.
        /// </summary>
        private enum DebugPriority
        {
            Solid,
            PrefixUnary,
            PostfixUnary,
            Fragile,
            Empty,
        }

        public const string NullLiteralString = "null";
        /// <summary>
        /// Returns text plus rank. A null node yields an empty string ranked Empty, the loosest
        /// rank, so a parent that compares ranks wraps it.
        /// </summary>
        private static (string Formatted, Priority priority) CoreToString(ExpressionNode? node)
        {
            if (node is null)
            {
                return (string.Empty, Priority.Empty);
            }

            switch (node.Type)
            {
                case NodeType.Literal:
                    {
                        LiteralExpressionNode ln = ExpInternalHelper.As<LiteralExpressionNode>(node);
                        return (FormatLiteralValue(ln.Value), Priority.Solid);
                    }
                case NodeType.NullLiteral:
                    {
                        return (NullLiteralString, Priority.Solid);
                    }
                case NodeType.LogicalNot:
                    {
                        return FormatLogicalNot(node);
                    }
                case NodeType.LogicalAnd:
                    {
                        return FormatGroup(node, "&&", Priority.And);
                    }
                case NodeType.LogicalOr:
                    {
                        return FormatGroup(node, "||", Priority.Or);
                    }
                case NodeType.Coalesce:
                    {
                        return FormatGroup(node, "??", Priority.Coalesce);
                    }
                case NodeType.UnaryPlus:
                    {
                        return FormatUnarySign(node, "+");
                    }
                case NodeType.UnaryMinus:
                    {
                        return FormatUnarySign(node, "-");
                    }
                case NodeType.BitwiseNot:
                    {
                        return FormatBitwiseNot(node);
                    }
                case NodeType.BitwiseAnd:
                    {
                        return FormatBinary(node, "&", Priority.BAnd);
                    }
                case NodeType.BitwiseOr:
                    {
                        return FormatBinary(node, "|", Priority.BOr);
                    }
                case NodeType.BitwiseXor:
                    {
                        return FormatBinary(node, "^", Priority.BXor);
                    }
                case NodeType.Plus:
                    {
                        return FormatBinary(node, "+", Priority.AddSub);
                    }
                case NodeType.Minus:
                    {
                        return FormatBinary(node, "-", Priority.AddSub);
                    }
                case NodeType.Times:
                    {
                        return FormatBinary(node, "*", Priority.MulDivMod);
                    }
                case NodeType.Slash:
                    {
                        return FormatBinary(node, "/", Priority.MulDivMod);
                    }
                case NodeType.Mod:
                    {
                        return FormatBinary(node, "%", Priority.MulDivMod);
                    }
                case NodeType.RelationalEqual:
                    {
                        return FormatBinary(node, "==", Priority.RelEqual);
                    }
                case NodeType.RelationalNotEqual:
                    {
                        return FormatBinary(node, "!=", Priority.RelEqual);
                    }
                case NodeType.RelationalLess:
                    {
                        return FormatBinary(node, "<", Priority.RelCompare);
                    }
                case NodeType.RelationalGreater:
                    {
                        return FormatBinary(node, ">", Priority.RelCompare);
                    }
                case NodeType.RelationalLessOrEqual:
                    {
                        return FormatBinary(node, "<=", Priority.RelCompare);
                    }
                case NodeType.RelationalGreaterOrEqual:
                    {
                        return FormatBinary(node, ">=", Priority.RelCompare);
                    }
                case NodeType.LeftShift:
                    {
                        return FormatBinary(node, "<<", Priority.BShift);
                    }
                case NodeType.RightShift:
                    {
                        return FormatBinary(node, ">>", Priority.BShift);
                    }
                case NodeType.Property:
                    {
                        PropertyExpressionNode pn = ExpInternalHelper.As<PropertyExpressionNode>(node);
                        return (FormatPropertyName(pn.Name), Priority.Solid);
                    }
                case NodeType.Function:
                    {
                        return FormatFunction(node);
                    }
                case NodeType.IsNull:
                    {
                        return FormatIsNull(node, isNot: false);
                    }
                case NodeType.In:
                    {
                        return FormatIn(node);
                    }
                case NodeType.Aggregate:
                    {
                        return FormatAggregate(node);
                    }
                default:
                    {
                        // Any node type not listed here throws, including types added later
                        // without a case.
                        throw ExprExceptionsHelper.NewUnexpectedNodeTypeException(node.Type);
                    }
            }
        }

        public static string ToString(ExpressionNode? node)
        {
            return CoreToString(node).Formatted;
        }

        /// <summary>
        /// FormatDouble uses these characters to tell whether the printed double already shows a
        /// decimal point or an exponent.
        /// </summary>
        static readonly char[] DotEEArr = ['.', 'e', 'E'];
        /// <summary>
        /// Prints a CLR value as a literal. Each type gets a distinct shape or suffix so the type
        /// can be read back from the text.
        /// </summary>
        public static string FormatLiteralValue(object? value)
        {
            // DBNull is treated like null.
            if (value is null || value is DBNull)
            {
                return NullLiteralString;
            }
            else if (value is bool bl)
            {
                return bl ? "True" : "False";
            }
            else if (value is string st)
            {
                // Strings are single-quoted with inner quotes doubled, e.g. it's becomes 'it''s'.
                return "'" + st.Replace("'", "''") + "'";
            }
            else if (value is char c)
            {
                // Chars take a c suffix, e.g. x becomes 'x'c. The quote character itself becomes
                // the doubled form ''''c.
                return c == '\'' ? "''''c" : "'" + c.ToString(CultureInfo.InvariantCulture) + "'c";
            }
            else if (value is Guid g)
            {
#pragma warning disable CA1305 // Specify IFormatProvider  // .ToString() should not change on both Framework and .NET  // -V3106
                // Guids use the default hyphenated format inside braces.
                return "{" + g.ToString() + "}";
#pragma warning restore CA1305 // Specify IFormatProvider  // -V3106
            }
            else if (value is DateTime dt)
            {
                // DateTime values go inside # delimiters, in a format picked by DecideDtFmt.
                return InSharps(dt.ToString(DecideDtFmt(dt), CultureInfo.InvariantCulture));
            }
            else if (value is TimeSpan ts)
            {
                return InSharps(ts.ToString("c", CultureInfo.InvariantCulture));
            }
            else if (value is DateTimeOffset dto)
            {
                return InSharps(dto.ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF zzz", CultureInfo.InvariantCulture));
            }
            else if (value is DateOnly d)
            {
                // DateOnly and TimeOnly use #! ... !# delimiters, which separates them from the #
                // form used for DateTime, TimeSpan and DateTimeOffset.
                return InSharpBangs(d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            }
            else if (value is TimeOnly to)
            {
                return InSharpBangs(to.ToString(DecideTOFmt(to), CultureInfo.InvariantCulture));
            }
            else if (value is byte b)
            {
                // Integral types other than int carry a suffix: 5b, 5sb, 5s, 5us, 5u, 5L, 5UL, and
                // decimals end in m.
                return b.ToString(CultureInfo.InvariantCulture) + "b";
            }
            else if (value is sbyte sb)
            {
                return sb.ToString(CultureInfo.InvariantCulture) + "sb";
            }
            else if (value is short s)
            {
                return s.ToString(CultureInfo.InvariantCulture) + "s";
            }
            else if (value is ushort us)
            {
                return us.ToString(CultureInfo.InvariantCulture) + "us";
            }
            else if (value is int i)
            {
                // Only int.MinValue gets a suffix, giving -2147483648i. Every other int is bare,
                // e.g. 42.
                return i == int.MinValue ? i.ToString(CultureInfo.InvariantCulture) + "i" : i.ToString(CultureInfo.InvariantCulture);
            }
            else if (value is uint ui)
            {
                return ui.ToString(CultureInfo.InvariantCulture) + "u";
            }
            else if (value is long l)
            {
                return l.ToString(CultureInfo.InvariantCulture) + "L";
            }
            else if (value is ulong ul)
            {
                return ul.ToString(CultureInfo.InvariantCulture) + "UL";
            }
            else if (value is decimal m)
            {
                return m.ToString(CultureInfo.InvariantCulture) + "m";
            }
            else if (value is float f)
            {
                return FormatSingle(f);
            }
            else if (value is double dbl)
            {
                return FormatDouble(dbl);
            }
            else
            {
                // Any other type is formatted by Expr.DoUserValueToStringCore.
                return Expr.DoUserValueToStringCore(value);
            }

            static string InSharps(string str)
            {
                // An empty string, or one starting with ! or #, gets a space after the opening #.
                // That keeps the opening distinct from the #! form and from a doubled ##. Inner #
                // characters are doubled.
                bool xx = str.Length == 0 || str[0] == '!' || str[0] == '#';
                return (xx ? "# " : "#") + str.Replace("#", "##") + "#";
            }

            static string InSharpBangs(string str)
            {
                // Inner # characters are doubled, e.g. 12:00 becomes #!12:00!#.
                return "#!" + str.Replace("#", "##") + "!#";
            }

            // Midnight values print as a date only, e.g. 2020-01-02. Values whose millisecond part
            // is zero print to the second. All others print five fractional digits.
            static string DecideDtFmt(DateTime by)
            {
                if (by.TimeOfDay == TimeSpan.Zero)
                {
                    return "yyyy-MM-dd";
                }
                else if (by.Millisecond == 0)
                {
                    return "yyyy-MM-dd HH:mm:ss";
                }
                else
                {
                    return "yyyy-MM-dd HH:mm:ss.fffff";
                }
            }

            static string DecideTOFmt(TimeOnly ch)
            {
                if (ch.Millisecond == 0)
                {
                    return "HH:mm:ss";
                }
                else
                {
                    return "HH:mm:ss.fffff";
                }
            }

            static string FormatSingle(float ci)
            {
                // NaN and the infinities have no literal form and raise an exception.
                if (!float.IsFinite(ci))
                {
                    throw ExprExceptionsHelper.NewUnsupportedLiteralValueException(ci);
                }
                // G9 gives enough digits for a float to round-trip, and the f suffix marks the
                // type, e.g. 0.1f becomes 0.100000001f.
                string resw = ci.ToString("G9", CultureInfo.InvariantCulture) + "f";
                return resw;
            }

            static string FormatDouble(double cw)
            {
                if (!double.IsFinite(cw))
                {
                    throw ExprExceptionsHelper.NewUnsupportedLiteralValueException(cw);
                }
                string resx = cw.ToString("G17", CultureInfo.InvariantCulture);
                // Doubles have no suffix, so whole values without a point or exponent get ".0" to
                // avoid reading as an int: 3.0 prints as "3" and becomes "3.0". By contrast 1e20
                // prints as "1E+20", which already contains E and is left alone.
                if (double.IsInteger(cw) && resx.AsSpan().IndexOfAny(DotEEArr) < 0)
                {
                    resx += ".0";
                }
                return resx;
            }
        }


        static readonly char[] PropertyEscapeCharsArr = [']', '\\', '\n', '\r', '\t'];
        /// <summary>
        /// Wraps the name in brackets. Null or empty names throw. Names without ], \ or control
        /// characters skip the escaping pass, e.g. Name becomes [Name].
        /// </summary>
        public static string FormatPropertyName(string propertyName)
        {
            if (string.IsNullOrEmpty(propertyName))
            {
                throw ExprExceptionsHelper.NewPropertyNameIsNullOrEmptyException();
            }
            if (propertyName.AsSpan().IndexOfAny(PropertyEscapeCharsArr) < 0)
            {
                return '[' + propertyName + ']';
            }
            // Backslash is replaced first. Otherwise the backslashes added by the later escapes
            // would be doubled again. Example: a]b becomes [a\]b].
            return '[' + propertyName.Replace("\\", "\\\\").Replace("]", "\\]").Replace("\n", "\\n").Replace("\r", "\\r").Replace("\t", "\\t") + ']';
        }

        /// <summary>
        /// The first char must be able to start an identifier and every later char must be able to
        /// continue one. An empty string returns false because nonFirst never becomes true.
        /// </summary>
        public static bool IsValidUnicodeAnnex31Identifier(string name)
        {
            bool nonFirst = false;
            foreach (char c in name)
            {
                if (nonFirst)
                {
                    if (!LexerHelper.CanContinueUnicodeIdentifier(c))
                    {
                        return false;
                    }
                }
                else
                {
                    if (!LexerHelper.CanStartUnicodeIdentifier(c))
                    {
                        return false;
                    }
                    nonFirst = true;
                }
            }
            return nonFirst;
        }

        /// <summary>
        /// Names that are not identifiers fall back to bracketed property syntax, e.g. my fn
        /// becomes [my fn]. Identifiers that are keywords get an @ prefix.
        /// </summary>
        public static string FormatFunctionName(string name)
        {
            if (!IsValidUnicodeAnnex31Identifier(name))
            {
                return FormatPropertyName(name);
            }
            if (LexerHelper.IsKeyword(name))
            {
                return '@' + name;
            }
            return name;
        }

        public static string DebugToString(ExpressionNode? node)
        {
            return CoreDebugToString(node).Formatted;
        }

        /// <summary>
        /// Uses the same node switch as CoreToString, but the ranks are only used by
        /// DebugFormatOperand to decide wrapping.
        /// </summary>
        static (string Formatted, DebugPriority priority) CoreDebugToString(ExpressionNode? node)
        {
            if (node is null)
            {
                return (string.Empty, DebugPriority.Empty);
            }

            switch (node.Type)
            {
                case NodeType.Literal:
                    {
                        LiteralExpressionNode ln = ExpInternalHelper.As<LiteralExpressionNode>(node);
                        return (FormatLiteralValue(ln.Value), DebugPriority.Solid);
                    }
                case NodeType.NullLiteral:
                    {
                        return (NullLiteralString, DebugPriority.Solid);
                    }
                case NodeType.LogicalNot:
                    {
                        return DebugFormatPrefix(node, "!");
                    }
                case NodeType.LogicalAnd:
                    {
                        return DebugFormatGroup(node, "&&");
                    }
                case NodeType.LogicalOr:
                    {
                        return DebugFormatGroup(node, "||");
                    }
                case NodeType.Coalesce:
                    {
                        return DebugFormatGroup(node, "??");
                    }
                case NodeType.UnaryPlus:
                    {
                        return DebugFormatPrefix(node, "+");
                    }
                case NodeType.UnaryMinus:
                    {
                        return DebugFormatPrefix(node, "-");
                    }
                case NodeType.BitwiseNot:
                    {
                        return DebugFormatPrefix(node, "~");
                    }
                case NodeType.BitwiseAnd:
                    {
                        return DebugFormatBinary(node, "&");
                    }
                case NodeType.BitwiseOr:
                    {
                        return DebugFormatBinary(node, "|");
                    }
                case NodeType.BitwiseXor:
                    {
                        return DebugFormatBinary(node, "^");
                    }
                case NodeType.Plus:
                    {
                        return DebugFormatBinary(node, "+");
                    }
                case NodeType.Minus:
                    {
                        return DebugFormatBinary(node, "-");
                    }
                case NodeType.Times:
                    {
                        return DebugFormatBinary(node, "*");
                    }
                case NodeType.Slash:
                    {
                        return DebugFormatBinary(node, "/");
                    }
                case NodeType.Mod:
                    {
                        return DebugFormatBinary(node, "%");
                    }
                case NodeType.RelationalEqual:
                    {
                        return DebugFormatBinary(node, "==");
                    }
                case NodeType.RelationalNotEqual:
                    {
                        return DebugFormatBinary(node, "!=");
                    }
                case NodeType.RelationalLess:
                    {
                        return DebugFormatBinary(node, "<");
                    }
                case NodeType.RelationalGreater:
                    {
                        return DebugFormatBinary(node, ">");
                    }
                case NodeType.RelationalLessOrEqual:
                    {
                        return DebugFormatBinary(node, "<=");
                    }
                case NodeType.RelationalGreaterOrEqual:
                    {
                        return DebugFormatBinary(node, ">=");
                    }
                case NodeType.LeftShift:
                    {
                        return DebugFormatBinary(node, "<<");
                    }
                case NodeType.RightShift:
                    {
                        return DebugFormatBinary(node, ">>");
                    }
                case NodeType.Property:
                    {
                        PropertyExpressionNode pn = ExpInternalHelper.As<PropertyExpressionNode>(node);
                        return (FormatPropertyName(pn.Name), DebugPriority.Solid);
                    }
                case NodeType.Function:
                    {
                        return DebugFormatFunction(node);
                    }
                case NodeType.IsNull:
                    {
                        UnaryExpressionNode un = ExpInternalHelper.As<UnaryExpressionNode>(node);
                        // The operand stays bare only if it is Solid or itself a postfix form,
                        // e.g. [A] is null is null. A binary operand is wrapped: ([A] + 1) is
                        // null.
                        return (DebugFormatOperand(un.Operand, DebugPriority.PostfixUnary) + " is null", DebugPriority.PostfixUnary);
                    }
                case NodeType.In:
                    {
                        return DebugFormatIn(node);
                    }
                case NodeType.Aggregate:
                    {
                        return DebugFormatAggregate(node);
                    }
                default:
                    {
                        throw ExprExceptionsHelper.NewUnexpectedNodeTypeException(node.Type);
                    }
            }
        }

        /// <summary>
        /// A ! applied directly to an is-null node folds into "x is not null". Tight operands
        /// attach directly, e.g. ![A] or !-1. Ranks InBetween through IsNull get "! " with a space.
        /// Everything else is parenthesized, e.g. !([A] &amp;&amp; [B]).
        /// </summary>
        static (string Formatted, Priority priority) FormatLogicalNot(ExpressionNode node)
        {
            UnaryExpressionNode xnode = ExpInternalHelper.As<UnaryExpressionNode>(node);
            if (xnode.Operand.Type == NodeType.IsNull)
            {
                return FormatIsNull(xnode.Operand, isNot: true);
            }
            (string ophf, Priority opph) = CoreToString(xnode.Operand);
            string phstr;
            if (opph == Priority.Solid || opph == Priority.PlusMinus || opph == Priority.BNot || opph == Priority.Not)
            {
                phstr = '!' + ophf;
            }
            else if (opph >= Priority.InBetween && opph <= Priority.IsNull)
            {
                phstr = "! " + ophf;
            }
            else
            {
                phstr = "!(" + ophf + ')';
            }
            return (phstr, Priority.Not);
        }

        /// <summary>
        /// A ! operand keeps the Not rank in the result, so enclosing binary operators still see
        /// that a bare ! sits inside. Any other operand tighter than or equal to BNot attaches
        /// directly. Looser operands are parenthesized, e.g. ~([A] + 1).
        /// </summary>
        static (string Formatted, Priority priority) FormatBitwiseNot(ExpressionNode node)
        {
            UnaryExpressionNode un = ExpInternalHelper.As<UnaryExpressionNode>(node);
            (string ophf, Priority opph) = CoreToString(un.Operand);
            if (opph == Priority.Solid || opph == Priority.PlusMinus || opph == Priority.BNot)
            {
                return ('~' + ophf, Priority.BNot);
            }
            else if (opph == Priority.Not)
            {
                return ('~' + ophf, Priority.Not);
            }
            else
            {
                return ("~(" + ophf + ')', Priority.BNot);
            }
        }

        /// <summary>
        /// As with ~, the BNot and Not ranks of the operand pass through so enclosing operators
        /// know a bare ~ or ! follows. Example: -~[A] keeps rank BNot.
        /// </summary>
        static (string Formatted, Priority priority) FormatUnarySign(ExpressionNode node, string prefix)
        {
            UnaryExpressionNode un = ExpInternalHelper.As<UnaryExpressionNode>(node);
            (string ophf, Priority opph) = CoreToString(un.Operand);
            if (opph == Priority.Solid || opph == Priority.PlusMinus)
            {
                return (prefix + ophf, Priority.PlusMinus);
            }
            if (opph == Priority.BNot || opph == Priority.Not)
            {
                return (prefix + ophf, opph);
            }
            return (prefix + '(' + ophf + ')', Priority.PlusMinus);
        }

        /// <summary>
        /// The operand is wrapped only when it ranks looser than IsNull, e.g. ([A] &amp;&amp; [B])
        /// is null but [A] + 1 is null.
        /// </summary>
        static (string Formatted, Priority priority) FormatIsNull(ExpressionNode node, bool isNot)
        {
            UnaryExpressionNode un = ExpInternalHelper.As<UnaryExpressionNode>(node);
            (string ophf, Priority opph) = CoreToString(un.Operand);
            string wn = opph <= Priority.IsNull ? ophf : '(' + ophf + ')';
            return (isNot ? wn + " is not null" : wn + " is null", Priority.IsNull);
        }

        /// <summary>
        /// Left-associative. The left operand stays bare when it ranks the same or tighter, and the
        /// right only when strictly tighter. So (a - b) - c prints as a - b - c, while a - (b - c)
        /// keeps its parentheses. Likewise a + b as the left of * becomes (a + b) * c.
        /// </summary>
        static (string Formatted, Priority priority) FormatBinary(ExpressionNode node, string infix, Priority priority)
        {
            BinaryExpressionNode bne = ExpInternalHelper.As<BinaryExpressionNode>(node);
            (string lefta, Priority leftp) = CoreToString(bne.LeftOperand);
            string left = leftp <= priority ? lefta : '(' + lefta + ')';
            string right;
            Priority rightp;
            (string rihta, Priority ritgp) = CoreToString(bne.RightOperand);
            if (ritgp >= priority)
            {
                // A looser right operand that is a bare ! or ~ is not wrapped. Instead the
                // result's rank is raised to a marker rank so any enclosing tighter operator wraps
                // the whole expression.
                switch (ritgp)
                {
                    case Priority.Not:
                        {
                            right = rihta;
                            rightp = Priority.BinaryOpWithLastUnenclosedNot;
                        }
                        break;
                    case Priority.BNot:
                        {
                            right = rihta;
                            rightp = Priority.MulOrAddWithLastUnenclosedBNot;
                        }
                        break;
                    default:
                        {
                            right = '(' + rihta + ')';
                            rightp = priority;
                        }
                        break;
                }
            }
            else
            {
                right = rihta;
                rightp = priority;
            }
            return ($"{left} {infix} {right}", rightp);
        }

        /// <summary>
        /// All operands of the group are joined with the infix, surrounded by spaces.
        /// </summary>
        static (string Formatted, Priority priority) FormatGroup(ExpressionNode node, string infix, Priority priority)
        {
            ImmutableArray<ExpressionNode> gne = ExpInternalHelper.As<GroupExpressionNode>(node).Operands;
            return (string.Join(" " + infix + " ", FormatGroupOperands(gne, priority)), priority);
        }

        /// <summary>
        /// Wraps an operand whose rank is equal to or looser than the group. So a nested &amp;&amp;
        /// inside &amp;&amp; is parenthesized, while &amp;&amp; inside || is not: a &amp;&amp; b ||
        /// c.
        /// </summary>
        static IEnumerable<string> FormatGroupOperands(ImmutableArray<ExpressionNode> operands, Priority priority)
        {
            foreach (ExpressionNode eo in operands)
            {
                (string op, Priority opp) = CoreToString(eo);
                if (opp < priority)
                {
                    yield return op;
                }
                else
                {
                    yield return '(' + op + ')';
                }
            }
        }

        /// <summary>
        /// Comma-separated with no wrapping, since commas and the surrounding parentheses already
        /// delimit each item.
        /// </summary>
        internal static string FormatOperandList(IEnumerable<ExpressionNode> nodes)
        {
            return string.Join(", ", nodes.Select(n => CoreToString(n).Formatted));
        }

        /// <summary>
        /// The left operand stays bare when it ranks InBetween or tighter, giving e.g. [A] + 1 IN
        /// (1, 2).
        /// </summary>
        static (string Formatted, Priority priority) FormatIn(ExpressionNode node)
        {
            InExpressionNode inn = (InExpressionNode)node;
            (string lfa, Priority lfp) = CoreToString(inn.LeftOperand);
            string lf = lfp <= Priority.InBetween ? lfa : '(' + lfa + ')';
            string rf = FormatOperandList(inn.Operands);
            return (lf + " IN (" + rf + ")", Priority.InBetween);
        }

        static (string Formatted, Priority priority) FormatFunction(ExpressionNode node)
        {
            FunctionExpressionNode fn = ExpInternalHelper.As<FunctionExpressionNode>(node);
            return (FormatFunctionName(fn.Name) + '(' + FormatOperandList(fn.Operands) + ')', Priority.Solid);
        }

        /// <summary>
        /// With no arguments and an empty name or Exists (matched case-insensitively), this prints
        /// the short form [Coll][pred]. Otherwise it prints [Coll][pred].Name(args).
        /// </summary>
        static (string Formatted, Priority priority) FormatAggregate(ExpressionNode node)
        {
            AggregateExpressionNode agn = ExpInternalHelper.As<AggregateExpressionNode>(node);
            string opxq = FormatPropertyName(agn.CollectionNode.Name);
            string opxw = CoreToString(agn.Predicate).Formatted;
            string aggrname = agn.AggregateName;
            return (agn.AggregateArguments.Length == 0 && (string.IsNullOrEmpty(aggrname) || string.Equals("Exists", aggrname, StringComparison.OrdinalIgnoreCase))
                ? opxq + '[' + opxw + ']'
                : $"{opxq}[{opxw}].{FormatFunctionName(aggrname)}({FormatOperandList(agn.AggregateArguments)})", Priority.Solid);
        }

        /// <summary>
        /// The operand stays bare only if it is Solid or another prefix form, so -!x prints bare
        /// but -([A] is null) is wrapped.
        /// </summary>
        static (string Formatted, DebugPriority priority) DebugFormatPrefix(ExpressionNode node, string prefix)
        {
            UnaryExpressionNode un = ExpInternalHelper.As<UnaryExpressionNode>(node);
            return (prefix + DebugFormatOperand(un.Operand, DebugPriority.PrefixUnary), DebugPriority.PrefixUnary);
        }

        /// <summary>
        /// The left operand may be a bare postfix form and the right a bare prefix form. Any nested
        /// binary or group is wrapped whatever its precedence, e.g. ([a] + [b]) + [c].
        /// </summary>
        static (string Formatted, DebugPriority priority) DebugFormatBinary(ExpressionNode node, string infix)
        {
            BinaryExpressionNode bne = ExpInternalHelper.As<BinaryExpressionNode>(node);
            string left = DebugFormatOperand(bne.LeftOperand, DebugPriority.PostfixUnary);
            string right = DebugFormatOperand(bne.RightOperand, DebugPriority.PrefixUnary);
            return ($"{left} {infix} {right}", DebugPriority.Fragile);
        }

        /// <summary>
        /// The first operand may be a bare postfix form, the last a bare prefix form, and middle
        /// ones must be Solid. A single operand has index 0 and gets the postfix allowance.
        /// </summary>
        static (string Formatted, DebugPriority priority) DebugFormatGroup(ExpressionNode node, string infix)
        {
            ImmutableArray<ExpressionNode> gne = ExpInternalHelper.As<GroupExpressionNode>(node).Operands;
            int lastIndex = gne.Length - 1;
            return (string.Join(" " + infix + " ", gne.Select((n, i) => DebugFormatOperand(n, i == 0 ? DebugPriority.PostfixUnary : i == lastIndex ? DebugPriority.PrefixUnary : DebugPriority.Solid))), DebugPriority.Fragile);
        }

        internal static string DebugFormatOperandList(IEnumerable<ExpressionNode> nodes)
        {
            return string.Join(", ", nodes.Select(n => CoreDebugToString(n).Formatted));
        }

        static (string Formatted, DebugPriority priority) DebugFormatIn(ExpressionNode node)
        {
            InExpressionNode inn = ExpInternalHelper.As<InExpressionNode>(node);
            return (DebugFormatOperand(inn.LeftOperand, DebugPriority.PostfixUnary) + " IN (" + DebugFormatOperandList(inn.Operands) + ")", DebugPriority.PostfixUnary);
        }

        static (string Formatted, DebugPriority priority) DebugFormatFunction(ExpressionNode node)
        {
            FunctionExpressionNode fn = ExpInternalHelper.As<FunctionExpressionNode>(node);
            return (FormatFunctionName(fn.Name) + '(' + DebugFormatOperandList(fn.Operands) + ')', DebugPriority.Solid);
        }

        static (string Formatted, DebugPriority priority) DebugFormatAggregate(ExpressionNode node)
        {
            AggregateExpressionNode agn = ExpInternalHelper.As<AggregateExpressionNode>(node);
            string opxq = FormatPropertyName(agn.CollectionNode.Name);
            string opxw = CoreDebugToString(agn.Predicate).Formatted;
            string aggrname = agn.AggregateName;
            return (agn.AggregateArguments.Length == 0 && (string.IsNullOrEmpty(aggrname) || string.Equals("Exists", aggrname, StringComparison.OrdinalIgnoreCase))
                ? opxq + '[' + opxw + ']'
                : $"{opxq}[{opxw}].{FormatFunctionName(aggrname)}({DebugFormatOperandList(agn.AggregateArguments)})", DebugPriority.Solid);
        }

        /// <summary>
        /// Wraps the text unless it is Solid or matches the one class this position allows.
        /// </summary>
        static string DebugFormatOperand(ExpressionNode node, DebugPriority notEncloseClass = DebugPriority.Solid)
        {
            (string xopkh, DebugPriority adhp) = CoreDebugToString(node);
            return adhp == DebugPriority.Solid || adhp == notEncloseClass ? xopkh : '(' + xopkh + ')';
        }
    }
}
