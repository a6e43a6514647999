/*
 * Dialog for naming a new toolbar: it makes its own view model, handles that model's OK and cancel
 * requests by setting DialogResult and closing, and exposes the name.
 */
using System;
using Zenlavo.AvaloniaUI.Controls.Common;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Customization {
	public partial class AddNewToolbarWindow : MxWindow {
		public AddNewToolbarWindow() {
			InitializeComponent();
			DataContext = new AddNewToolbarViewModel();
		}
		AddNewToolbarViewModel ViewModel { get; set; }
		/// <summary>
		/// Detaches from the old view model first so it can no longer close this window; a
		/// non-matching DataContext leaves ViewModel null and nothing subscribed.
		/// </summary>
		protected override void OnDataContextChanged(EventArgs e) {
			base.OnDataContextChanged(e);
			if(ViewModel != null)
				UnsubscribeEvents();
			ViewModel = DataContext as AddNewToolbarViewModel;
			if(ViewModel != null)
				SubscribeEvents();
		}
		void SubscribeEvents() {
			ViewModel.RequestCancel += OnRequestCancel;
			ViewModel.RequestOk += OnRequestOk;
		}
		void UnsubscribeEvents() {
			ViewModel.RequestCancel -= OnRequestCancel;
			ViewModel.RequestOk -= OnRequestOk;
		}
		void OnRequestOk() {
			DialogResult = true;
			Close();
		}
		void OnRequestCancel() {
			DialogResult = false;
			Close();
		}
		public bool DialogResult { get; set; }
		/// <summary>
		/// Without a view model, get returns null and set is dropped.
		/// </summary>
		public string? ToolbarName {
			get { return ViewModel?.ToolbarName; }
			set {
				if(ViewModel != null)
					ViewModel.ToolbarName = value;
			}
		}
	}
}
