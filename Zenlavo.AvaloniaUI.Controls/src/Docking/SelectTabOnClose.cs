/*
 * Three choices for which tab becomes selected; MostRecentlyOpened is the default value.
 */
namespace Zenlavo.AvaloniaUI.Controls.Docking {
    public enum SelectTabOnClose {
        MostRecentlyOpened,
        Previous,
        Next
    }
}
