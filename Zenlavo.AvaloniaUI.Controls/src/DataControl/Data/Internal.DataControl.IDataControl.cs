/*
 * Defines what the data layer needs from its owning data control. It reads state about filtering,
 * searching, grouping, sorting and summaries, along with the focused row and field, the field
 * infos and the DataController. It also provides the hooks the data layer calls around sorting,
 * focus updates, field population, unbound columns and cell value and display text retrieval. The
 * Custom members let the control step into comparing, grouping, filtering and summary calculation.
 */
using Zenlavo.AvaloniaUI.Controls;
using Zenlavo.AvaloniaUI.Controls.Data.Filtering;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.DataGrid.Internal;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using Zenlavo.AvaloniaUI.Controls.DataGrid;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Data {
    // Data Control Base interface
    public interface IDataControl {
        void OnDataColumnsPopulated();
        bool AutoGenerateColumns { get; }
        bool HasFilter { get;  }
        int FocusedVisibleIndex { get; set; }
        int FocusedRowIndex { get; set; }

        IDataFieldInfo FocusedFieldInfo { get;  }
        bool IsUpdateLocked { get; }
        int GroupCount { get; }
        bool AutoExpandAllGroups { get;  }
        string SearchText { get; }
        bool HasAutoFilter { get; }
        bool HasCustomSortingHandler { get; }

        SortInfoCollection SortInfos { get; }
        IList<SummaryItem> TotalSummaries { get; }
        IList<SummaryItem> GroupSummaries { get; }
        DataController DataController { get; }
        TextSortMode TextSortMode { get; }
        IEnumerable<IDataFieldInfo> FieldInfos { get; }
        bool HasPostponedUpdateActions { get; }
        IDataControlSelectionController SelectionController { get; }
        IDataFieldInfo GetFieldInfo(string fieldName);

        void OnStartSorting();
        void OnEndSorting();

        void UpdateFocusedItem();
        void InitializeFocusedItemIndex();
        void UpdateFocusedRowVisibleIndex();
        void EnqueueUpdateScrollPanel();

        /// <summary>
        /// Both parameters are optional: a bare call passes forcePopulate as false and
        /// populateDataColumns as true.
        /// </summary>
        void PopulateFieldInfos(bool forcePopulate = false, bool populateDataColumns = true);

        string GetCellDisplayText(int index, object item, IDataFieldInfo info);
        object GetCellValue(object item, IDataFieldInfo info);

        /// <summary>
        /// The int? return lets an implementation give no comparison result at all instead of a
        /// number; CustomColumnGroup uses bool? the same way.
        /// </summary>
        int? CustomCompare(IDataFieldInfo column, int sourceIndex1, int sourceIndex2, object value1, object value2);
        object CustomSummary(SummaryItem summaryItem, IEnumerable<int> rowIndexes);

        DataColumnInfo CreateDataColumn(PropertyDescriptor pd);
        IEnumerable<PropertyDescriptor> GetUnboundColumnDescriptors();
        /// <summary>
        /// Receives calculatedResult together with the row index, so an implementation can keep or
        /// replace the already computed outcome.
        /// </summary>
        bool CustomRowFilter(int index, bool calculatedResult);
        bool? CustomColumnGroup(IDataFieldInfo dataFieldInfo, int sourceIndex1, int sourceIndex2, object value1, object value2);
        bool RequestUpdateVisibleRowCell(int visibleSourceIndex, IDataFieldInfo info);
    }

}
