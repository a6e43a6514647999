/*
 * After the base class raises its change events, forwards each collection change to the owning
 * list view's OnSortInfoCollectionChanged.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
namespace Zenlavo.AvaloniaUI.Controls.ListView.Data {
	public class ListViewSortInfoCollection : ObservableCollection<ListViewSortInfo> {
		public ListViewSortInfoCollection(ListViewControl owner) {
			Owner = owner;
		}
		private ListViewControl Owner { get; }
		protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e) {
			base.OnCollectionChanged(e);
			Owner.OnSortInfoCollectionChanged(e);
		}
	}
}
