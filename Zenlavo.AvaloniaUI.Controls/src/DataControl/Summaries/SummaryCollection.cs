using System.Collections.ObjectModel;

namespace Zenlavo.AvaloniaUI.Controls.DataControl {
    /// <summary>
    /// The summary items of a data control (total or group summaries).
    /// </summary>
    public class SummaryCollection : Collection<SummaryItem> {
    }
}
