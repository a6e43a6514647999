/*
 * Adds no members to DockPane; only its type sets it apart.
 */
namespace Zenlavo.AvaloniaUI.Controls.Docking;

public class DocumentPane : DockPane {
}
