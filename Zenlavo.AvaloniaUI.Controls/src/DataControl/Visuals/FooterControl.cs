using Avalonia.Controls;
using Avalonia.Controls.Mixins;
using Avalonia.Controls.Primitives;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals {
    public class FooterControl : TemplatedControl {
        const string FooterPanelName = "PART_FooterPanel";

        protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
            // Found before base raises TemplateApplied, whose handlers read it. This is null if the
            // template has no part with this name.
            FooterPanel = e.NameScope.Find<FooterPanel>(FooterPanelName);
            base.OnApplyTemplate(e);
        }

        public FooterPanel FooterPanel { get; private set; }
    }
}
