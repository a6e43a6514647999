/*
 * Templated control that exposes the ColumnHeaderPanel named PART_HeadersPanel from its template;
 * HeadersPanel is null until a template is applied or if the template lacks that part.
 */
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Layout;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals
{
    public class ColumnHeadersControl : TemplatedControl
    {
        const string HeadersPanelElementName = "PART_HeadersPanel";
        protected override void OnApplyTemplate(TemplateAppliedEventArgs e)
        {
            base.OnApplyTemplate(e);
            HeadersPanel = e.NameScope.Find<ColumnHeaderPanel>(HeadersPanelElementName);
        }
        public ColumnHeaderPanel HeadersPanel { get; private set; }
    }
}
