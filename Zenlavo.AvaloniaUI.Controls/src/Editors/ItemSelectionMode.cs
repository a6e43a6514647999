namespace Zenlavo.AvaloniaUI.Controls.Editors
{
    /// <summary>
    /// Whether one item or several can be selected at a time.
    /// </summary>
    public enum ItemSelectionMode {
        Single, Multiple,
        /// <summary>The Configurator's grid combo box name for Single: one item picked from the list.</summary>
        List = Single,
        /// <summary>The Configurator's grid combo box name for Multiple: items ticked with check boxes.</summary>
        Checkbox = Multiple
    }
}
