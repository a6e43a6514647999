/*
 * Empty common base that lets date-time and numeric mask arguments share one type.
 */
#nullable enable


namespace Zenlavo.AvaloniaUI.Controls.Editors.Masks {
    internal abstract class MaskWithStateBaseCreationArgs {

    }
}
