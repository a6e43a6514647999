/*
 * Groups small shared declarations: a sort order for enum members, and the split layout panel
 * contract (definitions, layout scale and measure invalidation). For the filtering code it adds an
 * evaluation stub interface and the NodeType list of expression node kinds.
 */
using Avalonia.Collections;
using System.Collections.Generic;
using Avalonia.Controls;
using Avalonia;

namespace Zenlavo.AvaloniaUI.Controls.Common {
    public enum EnumMembersSortMode {
        Default,
        DisplayName,
        DisplayNameDescending,
        DisplayNameLength,
        DisplayNameLengthDescending
    }
}
namespace Zenlavo.AvaloniaUI.Controls.Common.Internal
{

    public interface ISplitLayoutPanel
    {
        IReadOnlyList<LayoutDefinition> Definitions { get; }
        double LayoutScale { get; }
        public void InvalidateMeasure();
    }
}


namespace Zenlavo.AvaloniaUI.Controls.Data.Filtering {
    /// <summary>
    /// One generic contract serves any argument and result type pair, each implementer fixing both.
    /// </summary>
    internal interface IEvalRowStub<TArg, TResult> {
        TResult Eval(TArg argument);
    }

    /// <summary>
    /// Members have no explicit values, so each takes its position from zero (Literal is 0,
    /// Aggregate is 29). Inserting a member renumbers every one after it.
    /// </summary>
    internal enum NodeType {
        Literal,
        NullLiteral,
        LogicalNot,
        LogicalAnd,
        LogicalOr,
        Coalesce,
        UnaryPlus,
        UnaryMinus,
        BitwiseNot,
        BitwiseAnd,
        BitwiseOr,
        BitwiseXor,
        Plus,
        Minus,
        Times,
        Slash,
        Mod,
        RelationalEqual,
        RelationalNotEqual,
        RelationalLess,
        RelationalGreater,
        RelationalLessOrEqual,
        RelationalGreaterOrEqual,
        In,
        LeftShift,
        RightShift,
        Property,
        Function,
        IsNull,
        Aggregate
    }


}
