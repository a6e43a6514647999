/*
 * Builds one line-break entry per UTF-16 code unit of the text using an ICU line break iterator.
 * Each entry starts as NoBreak with its whitespace flag. Each boundary the iterator reports then
 * sets the condition on the code unit just before it: Possible for soft rule statuses, Mandatory
 * for hard ones, and NoBreak otherwise. Example: for "a b", the boundary at 2 marks index 1, the
 * space, as Possible.
 */
using System.Collections.Generic;
using Zenlavo.Drawing.Internal;
using Zenlavo.Drawing.Linux.Interop;

namespace Zenlavo.Drawing.Linux;

public static class ICULineBreakAnalyzer
{
    public static IList<LineBreakpoint> GetBreakpoints(string text)
    {
        var breakpoints = new LineBreakpoint[text.Length];
        for (var i = 0; i < text.Length; i++)
            breakpoints[i] = new LineBreakpoint(BreakCondition.NoBreak, char.IsWhiteSpace(text[i]));
        using (UBreakIterator breakIterator = new UBreakIterator(text))
        {
            int position;
            // Next returns -1 once no boundaries remain. For empty text it returns -1 at once, and
            // the result is an empty list.
            while ((position = breakIterator.Next()) != -1)
            {
                ULineBreakTag ruleStatus = breakIterator.GetRuleStatus();
                BreakCondition breakCondition;
                if (ruleStatus >= ULineBreakTag.SOFT && ruleStatus < ULineBreakTag.SOFT_LIMIT)
                    breakCondition = BreakCondition.Possible;
                else if (ruleStatus >= ULineBreakTag.HARD && ruleStatus < ULineBreakTag.HARD_LIMIT)
                    breakCondition = BreakCondition.Mandatory;
                else
                    breakCondition = BreakCondition.NoBreak;

                // position - 1 places the break on the last code unit before the boundary, keeping
                // that entry's whitespace flag.
                var lineBreakpoint = breakpoints[position - 1];
                breakpoints[position - 1] = new LineBreakpoint(breakCondition, lineBreakpoint.IsWhitespace);
            }
        }

        return breakpoints;
    }
}
