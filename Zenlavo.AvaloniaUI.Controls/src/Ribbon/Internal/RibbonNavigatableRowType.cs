/*
 * Navigable rows of a ribbon: quick access toolbar, pages area and four group rows.
 */
namespace Zenlavo.AvaloniaUI.Controls.Ribbon.Internal {
    public enum RibbonNavigatableRowType {
        QuickAccessToolbar,
        PagesArea,
        GroupRow1,
        GroupRow2,
        GroupRow3,
        GroupRow4
    }
}
