using Zenlavo.AvaloniaUI.Controls.DataGrid;
using System.ComponentModel;

namespace Zenlavo.AvaloniaUI.Controls.DataGrid.Internal
{
    /// <summary>
    /// Represents descriptor for values in unbound columns.
    /// </summary>
    public class DataGridUnboundColumnDataPropertyDescriptor : PropertyDescriptor
    {
        /// <summary>
        /// Initializes a new instance of the DataGridUnboundColumnDataPropertyDescriptor class.
        /// </summary>
        /// <param name="dataGrid">DataGrid control.</param>
        /// <param name="columnName">Column name.</param>
        /// <param name="columnType">Column type.</param>
        public DataGridUnboundColumnDataPropertyDescriptor(DataGridControl dataGrid, string columnName, System.Type columnType) : base(columnName, null)
        {
            // No attributes are passed to the base. The column name becomes Name, which keys the
            // unbound data for each row.
            DataGrid = dataGrid;
            PropertyType = columnType;
        }

        /// <summary>
        /// Returns true in case the value of this property is fixed.
        /// </summary>
        public override bool IsReadOnly
        {
            get
            {
                // Always writable, so SetValue is always reachable.
                return false;
            }
        }

        /// <summary>
        /// Returns the type of this property value.
        /// </summary>
        public override System.Type PropertyType { get; }


        /// <summary>
        /// No category, so the property is listed without a group.
        /// </summary>
        public override string Category
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets the type of the component this property is bound to.
        /// </summary>
        public override System.Type ComponentType
        {
            get
            {
                // Declared for object, so any row object is accepted as the component.
                return typeof(object);
            }
        }

        /// <summary>
        /// Retrieves the DataGrid control.
        /// </summary>
        protected DataGridControl DataGrid { get; }

        /// <summary>
        /// Retrieves the value of a cell in an unbound column.
        /// </summary>
        /// <param name="component">The row whose cell value is to be retrieved.</param>
        public override object GetValue(object component)
        {
            // The value is looked up by the row object together with the column name.
            return DataGrid.GetUnboundData(component, Name);
        }

        /// <summary>
        /// Saves the value of a cell in an unbound column.
        /// </summary>
        /// <param name="component">The row whose cell value is to be set.</param>
        /// <param name="value">Value to set.</param>
        public override void SetValue(object component, object value)
        {
            DataGrid.SetUnboundData(component, Name, value);
        }

        /// <summary>
        /// Does nothing, in line with CanResetValue returning false.
        /// </summary>
        public override void ResetValue(object component)
        {
        }

        /// <summary>
        /// Returns false as the value of this property cannot be reset.
        /// </summary>
        public override bool CanResetValue(object component)
        {
            return false;
        }

        /// <summary>
        /// Prevents data serialization in the control.
        /// </summary>
        /// <returns>False</returns>
        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }
    }
}
