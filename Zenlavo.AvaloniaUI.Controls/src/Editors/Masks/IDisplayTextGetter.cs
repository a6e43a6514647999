/*
 * Supplies a function that turns a value into its display string.
 */
using System;

namespace Zenlavo.AvaloniaUI.Controls.Editors.Masks {
    public interface IDisplayTextGetter {
        Func<object, string> GetGetDisplayTextFunc();
    }
}
