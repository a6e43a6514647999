namespace Zenlavo.AvaloniaUI.Controls.DataControl {
    /// <summary>
    /// One total or group summary: the field it summarises, how (SummaryType), and optionally the
    /// column whose footer shows it (ShowInColumn; empty means the column of FieldName).
    /// Custom items get their value from the CustomSummary event.
    /// </summary>
    public class SummaryItem {
        public string? FieldName { get; set; }
        public SummaryItemType SummaryType { get; set; }
        public string? ShowInColumn { get; set; }
        public bool IsCustom => SummaryType == SummaryItemType.Custom;
    }
}
