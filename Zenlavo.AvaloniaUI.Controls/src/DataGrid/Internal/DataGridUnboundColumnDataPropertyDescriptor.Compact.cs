/*
 * Presents an unbound data grid column as a PropertyDescriptor, so descriptor-based code can read
 * and write its values. Each get and set passes the component and the column name to the grid's
 * GetUnboundData or SetUnboundData.
 */
using System;
using Zenlavo.AvaloniaUI.Controls.DataGrid.Editors;
using Zenlavo.AvaloniaUI.Controls.Editors;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Zenlavo.AvaloniaUI.Controls.Core;
using Avalonia;

namespace Zenlavo.AvaloniaUI.Controls.DataGrid.Internal {
	public class DataGridUnboundColumnDataPropertyDescriptor : PropertyDescriptor {
		public DataGridUnboundColumnDataPropertyDescriptor(DataGridControl dataGrid, string columnName, Type columnType)
			: base(columnName, null) {
			this.DataGrid = dataGrid;
			PropertyType = columnType;
		}
		public override bool IsReadOnly => false;
		public override Type PropertyType { get; }
		public override string Category => string.Empty;
		/// <summary>
		/// Any object is accepted as a component.
		/// </summary>
		public override Type ComponentType => typeof(object);
		protected DataGridControl DataGrid { get; }
		public override object GetValue(object component) {
			return DataGrid.GetUnboundData(component, Name);
		}
		public override void SetValue(object component, object value) {
			DataGrid.SetUnboundData(component, Name, value);
		}
		/// <summary>
		/// Reset is not supported: ResetValue does nothing and CanResetValue returns false.
		/// </summary>
		public override void ResetValue(object component) { }
		public override bool CanResetValue(object component) { return false; }
		public override bool ShouldSerializeValue(object component) { return false; }
	}
}
