/*
 * Binds the shared DataController to a ListViewControl without adding behavior.
 */
using Zenlavo.AvaloniaUI.Controls.DataControl.Data;

namespace Zenlavo.AvaloniaUI.Controls.ListView.Data {
	public class ListViewDataController : DataController {
		public ListViewDataController(ListViewControl listView) : base(listView) {
		}
	}
}
