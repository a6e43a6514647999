/*
 * An abstract base that keeps a list as the data source for an IDataControl, rebuilds the column
 * metadata when that source changes, reads and writes cell values through each column's
 * PropertyDescriptor, and runs sorting. Setting DataSource to a different list clears DataColumns,
 * lets the subclass refill them, asks the control for field infos if auto-generation is on and a
 * source exists, then notifies the control. SortData wraps the subclass's SortDataCore in the
 * control's start and end sorting notifications, and the sort descriptions come from the control's
 * SortInfos.
 */
using System;
using System.ComponentModel;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Data {
    public abstract class DataControllerBase : IDisposable {
        private System.Collections.IList dataSource;
        protected abstract void PopulateDataColumnsCore();
        public abstract bool ListensToNotifications { get; }
        public abstract object GetItemBySourceIndex(int itemIndex);
        public abstract object GetItemByVisibleIndex(int visibleIndex);

        public DataControllerBase(IDataControl dataControl) {
            DataControl = dataControl;
            DataColumns = new DataColumnInfoCollection();
        }
        public DataColumnInfoCollection DataColumns { get; }
        protected internal IDataControl DataControl { get; }
        public void PopulateDataColumns() {
            // Clearing first means PopulateDataColumnsCore always starts from an empty collection.
            DataColumns.Clear();
            PopulateDataColumnsCore();
        }
        public System.Collections.IList DataSource {
            get { return dataSource; }
            set {
                // Interface operands compare by reference, so assigning the same list instance
                // again does nothing and the columns are not rebuilt.
                if (DataSource == value)
                    return;
                dataSource = value;
                OnDataSourceChanged();
            }
        }

        protected internal virtual void OnDataSourceChanged() {
            PopulateDataColumnsAndFieldInfos();
        }
        protected void PopulateDataColumnsAndFieldInfos() {
            PopulateDataColumns();
            // Field infos are requested only when auto-generation is on and a source is set, but
            // OnDataColumnsPopulated is raised in every case, including when the source was set to
            // null.
            if (DataControl.AutoGenerateColumns && DataSource != null)
                DataControl.PopulateFieldInfos(false, false);
            DataControl.OnDataColumnsPopulated();
        }

        public void Dispose() {
            // Only the reference is dropped. The setter is bypassed, so OnDataSourceChanged does
            // not run and DataColumns keeps its entries.
            dataSource = null;
        }

        #region Data Editing
        public object GetCellValue(object dataObject, string fieldName) {
            // A null object, a null field name or a field name with no matching column gives null
            // instead of an exception.
            if (dataObject == null || fieldName == null)
                return null;
            DataColumnInfo info = DataColumns[fieldName];
            if (info == null)
                return null;
            return GetCellValue(dataObject, info);
        }
        protected object GetCellValue(object dataObject, DataColumnInfo columnInfo) {
            if (dataObject == null)
                return null;
            return columnInfo.PropertyDescriptor.GetValue(dataObject);
        }
        protected void SetCellValueCore(object dataObject, string fieldName, object value) {
            DataColumnInfo info = DataColumns[fieldName];
            if (info == null)
                return;
            // An unknown field name is ignored without an error. Otherwise the value goes through
            // the column's ConvertValue before it is written.
            info.PropertyDescriptor.SetValue(dataObject, info.ConvertValue(value));
        }
        public bool IsSorted { get; private set; }
        #endregion
        #region Data Sorting
        protected SortInfoCollection SortInfos { get { return DataControl.SortInfos; } }
        protected abstract void SortDataCore();
        public bool SortData() {
            // Returns false only if nothing was sorted before and there are no sort infos.
            // Example: after sorting by one column the infos are cleared; IsSorted is true, so
            // SortDataCore runs once and IsSorted becomes false, and the next call returns false.
            if (!IsSorted && SortInfos.Count == 0)
                return false;
            DataControl.OnStartSorting();
            SortDataCore();
            IsSorted = SortInfos.Count > 0;
            DataControl.OnEndSorting();
            return true;
        }
        #endregion
    }
}
