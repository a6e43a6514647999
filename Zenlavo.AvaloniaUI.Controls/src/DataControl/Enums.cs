namespace Zenlavo.AvaloniaUI.Controls.DataControl {
    /// <summary>
    /// Alphabetical compares character by character, so "item10" comes before "item2"; Alphanumeric
    /// compares digit runs as numbers, so "item2" comes first.
    /// </summary>
    public enum TextSortMode {
        Alphabetical,
        Alphanumeric
    }

    /// <summary>
    /// Left and Right correspond to IColumn.IsFixedLeft and IsFixedRight.
    /// </summary>
    public enum FixedMode {
        None,
        Left,
        Right
    }
    /// <summary>
    /// Identifies a column's state in different actions.
    /// </summary>
    public enum ColumnHeaderPlacement {
        /// <summary>
        /// A column is positioned in the header panel.
        /// </summary>
        HeaderPanel,
        /// <summary>
        /// A column is positioned in the group panel.
        /// </summary>
        GroupPanel,
        /// <summary>
        /// A column is positioned in the column chooser.
        /// </summary>
        ColumnChooser
    }

    /// <summary>
    /// Before and After have the same values as DropTargetPosition in the bars namespace; Inside,
    /// 2, exists only here.
    /// </summary>
    public enum DropPosition {
        Before = 0,
        After = 1,
        Inside = 2
    }
    public enum BestFitMode { 
        Full,
        Fast
    }

    public enum FilterPopupMode {
        List,
        CheckedList
    }

    public enum NavigationMode {
        Cell,
        Row
    }

    /// <summary>
    /// None is 0, so a default-initialised value requests no summary. IDataControl.CustomSummary
    /// takes a SummaryItem and the row indexes to summarise.
    /// </summary>
    public enum SummaryItemType {
        None,
        Sum,
        Min,
        Max,
        Count,
        Average,
        Custom
    }

    /// <summary>
    /// DisplayText sorts the formatted text, so numbers shown as text sort as strings: "10" comes
    /// before "9". Value sorts the underlying values.
    /// </summary>
    public enum SortMode {
        Value,
        DisplayText,
        Custom
    }
    public enum FilterPanelDisplayMode {
        Auto,
        Never
    }
    public enum EditorShowMode {
        /// <summary>
        /// Displays the editor when a cell's container is clicked.
        /// </summary>
        PointerPressed,
        /// <summary>
        /// Displays the editor when a focused cell's container is clicked.
        /// </summary>
        PointerPressedInFocusedCell,
        /// <summary>
        /// Displays the editor when a cell's container is released.
        /// </summary>
        PointerReleased,
        /// <summary>
        /// Displays the editor when a focused cell's container is released.
        /// </summary>
        PointerReleasedInFocusedCell
    }
    public enum EditorButtonShowMode {
        ShowOnlyInEditor,
        ShowForFocusedCell,
        ShowForFocusedRow,
        ShowAlways
    }
    public enum RowSelectionMode {
        Single,
        Multiple
    }

    public enum RowDragMode {
        Row,
        DragHandle
    }

    public enum ColumnFilterButtonDisplayMode {
        /// <summary>
        /// A popup filter button does not take up space in the column's header panel when a header is not hovered or a column isn't filtered by this button.
        /// </summary>
        Auto,
        /// <summary>
        /// A popup filter button always takes up space in the column's header panel.
        /// </summary>
        Always
    }

    public enum ColumnFilterMode {
        Value,
        DisplayText
    }

    /// <exclude/>
    public enum SearchPanelDisplayMode {
        /// <exclude/>
        HotKey,
        /// <exclude/>
        Always,
        /// <exclude/>
        Never
    }

    /// <summary>
    /// Default is 0; IDataFieldInfo exposes the condition actually in use as
    /// ActualAutoFilterCondition.
    /// </summary>
    public enum AutoFilterCondition {
        Default,
        Equals,
        DoesNotEqual,
        Contains,
        DoesNotContain,
        StartsWith,
        EndsWith,
        Greater,
        GreaterOrEqual,
        Less,
        LessOrEqual
    }

    public enum TextExportMode { 
        Value,
        Text
    }
}
