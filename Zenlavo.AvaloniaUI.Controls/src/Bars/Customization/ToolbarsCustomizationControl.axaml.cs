/*
 * Binds to a ToolbarsCustomizationControlViewModel taken from DataContext, gives it the hosting
 * window as MessageOwner, and answers its add and rename requests. Each request opens an
 * AddNewToolbarWindow dialog and, if it is confirmed, posts the name change back to the view model
 * on the UI thread.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Threading;
using Zenlavo.AvaloniaUI.Controls.ListView;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Customization
{
	public partial class ToolbarsCustomizationControl : UserControl
	{
		public ToolbarsCustomizationControl()
		{
			InitializeComponent();
		}
		/// <summary>
		/// MessageOwner is set again here because a DataContext set before attachment may have
		/// found no top-level window.
		/// </summary>
		protected override void OnAttachedToVisualTree( VisualTreeAttachmentEventArgs e )
		{
			base.OnAttachedToVisualTree( e );
			if( ViewModel != null )
				ViewModel.MessageOwner = ( Window )TopLevel.GetTopLevel( this );
		}
		ToolbarsCustomizationControlViewModel ViewModel { get; set; }
		protected override void OnDataContextChanged( EventArgs e )
		{
			base.OnDataContextChanged( e );
			// Handlers come off the old view model before it is replaced, so it no longer calls
			// into this control.
			if( ViewModel != null )
				UnsubscribeEvents();
			ViewModel = DataContext as ToolbarsCustomizationControlViewModel;
			if( ViewModel != null )
			{
				ViewModel.MessageOwner = ( Window )TopLevel.GetTopLevel( this );
				SubscribeEvents();
			}
		}
		void SubscribeEvents()
		{
			ViewModel.RequestEditToolbarName += OnEditToolbarName;
			ViewModel.RequestAddNewToolbar += OnAddNewToolbar;
		}

		void OnAddNewToolbar()
		{
			var win = new AddNewToolbarWindow();
			// The continuation may run off the UI thread, so the view-model call is posted to the
			// dispatcher.
			win.ShowDialog( ( Window )TopLevel.GetTopLevel( this ) )
			   .ContinueWith( t =>
			   {
				   if( win.DialogResult )
					   Dispatcher.UIThread.Post( () =>
					   {
						   AddNewToolbar( win.ToolbarName );
					   } );
			   } );
		}
		void AddNewToolbar( string toolbarName )
		{
			ViewModel.AddToolbar( toolbarName );
		}
		void RenameToolbar( ToolbarCustomizationViewModel vm, string newToolbarName )
		{
			ViewModel.RenameToolbar( vm, newToolbarName );
		}
		void OnEditToolbarName()
		{
			// The selection is captured before the dialog opens, so the rename targets this
			// toolbar even if the selection changes meanwhile.
			var toolbar = ViewModel.SelectedToolbar;
			var win = new AddNewToolbarWindow();
			win.ToolbarName = toolbar.Toolbar.ToolbarName;
			win.ShowDialog( ( Window )TopLevel.GetTopLevel( this ) )
			   .ContinueWith( t =>
			   {
				   if( win.DialogResult )
					   Dispatcher.UIThread.Post( () =>
					   {
						   RenameToolbar( toolbar, win.ToolbarName );
					   } );
			   } );
		}
		void UnsubscribeEvents()
		{
			ViewModel.RequestEditToolbarName -= OnEditToolbarName;
			ViewModel.RequestAddNewToolbar -= OnAddNewToolbar;
		}
	}
}
