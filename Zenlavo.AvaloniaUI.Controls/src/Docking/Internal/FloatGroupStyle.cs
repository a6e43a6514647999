/*
 * Internal choice between Single and Group floating layouts; Single is the default value.
 */
namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal {
    enum FloatGroupStyle {
        Single,
        Group
    }
}
