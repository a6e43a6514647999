/*
 * Container that, once its template is applied, exposes the template's band headers panel, or null
 * when the template has none.
 */
using Avalonia.Controls.Primitives;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals {
    public class BandHeadersControl : TemplatedControl {
        const string BandHeadersPanelElementName = "PART_BandHeadersPanel";

        protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
            base.OnApplyTemplate(e);
            BandHeadersPanel = e.NameScope.Find<BandHeadersPanel>(BandHeadersPanelElementName);
        }

        public BandHeadersPanel? BandHeadersPanel { get; private set; }
    }
}
