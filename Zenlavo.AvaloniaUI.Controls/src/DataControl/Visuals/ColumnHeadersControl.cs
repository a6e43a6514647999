using Avalonia;
using Avalonia.Automation;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Metadata;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using System.ComponentModel.Design;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals
{
	public class ColumnHeadersControl : TemplatedControl
	{
		const string HeadersPanelElementName = "PART_HeadersPanel";
		protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
			// Set again on every template application, before base raises TemplateApplied, whose
			// handlers read it; null when the template has no ColumnHeaderPanel named PART_HeadersPanel.
			HeadersPanel = e.NameScope.Find<ColumnHeaderPanel>(HeadersPanelElementName);
			base.OnApplyTemplate(e);
		}
		public ColumnHeaderPanel? HeadersPanel { get; private set; }
	}
}
