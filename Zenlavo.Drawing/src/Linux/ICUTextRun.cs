/*
 * Immutable record of one stretch of text in a single script. It holds the run's offset and length
 * in the source, the text view, its line-break entries and whether it is non-visual, exactly as
 * the constructor receives them.
 */
using System.Collections.Generic;
using Zenlavo.Drawing.Internal;
using Zenlavo.Drawing.Linux.Interop;

namespace Zenlavo.Drawing.Linux;

public class ICUTextRun
{
    public int Offset { get; }

    public int Length { get; }

    public StringView Text { get; }

    public UScriptCode Script { get; }

    public IList<LineBreakpoint> Breakpoints { get; }

    public bool IsNonVisual { get; }

    public ICUTextRun(StringView text, int offset, int length, IList<LineBreakpoint> breakpoints, UScriptCode script, bool isNonVisual)
    {
        Offset = offset;
        Length = length;
        Text = text;
        Script = script;
        Breakpoints = breakpoints;
        IsNonVisual = isNonVisual;
    }
}
