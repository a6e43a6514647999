/*
 * Builds the concrete mask for each kind of creation arguments, handing the arguments straight to
 * a new DateTimeMask or NumericMask and returning it as ITextEditMask.
 */
#nullable enable

using Zenlavo.AvaloniaUI.Controls.Editors.Masks.Internal;

namespace Zenlavo.AvaloniaUI.Controls.Editors.Masks {
    internal static class MaskFactory {
        public static ITextEditMask CreateDateTimeMask(DateTimeMaskCreationArgs args) {
            var engine = new DateTimeMask(args);

            return engine;
        }

        public static ITextEditMask CreateNumericMask(NumericMaskCreationArgs args) {
            var provider = new NumericMask(args);

            return provider;
        }
    }
}
