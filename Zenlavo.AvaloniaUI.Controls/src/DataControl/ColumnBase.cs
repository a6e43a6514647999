/*
 * Defines the abstract base for data-control columns: it holds each column setting as an Avalonia
 * property, derives effective "Actual" values by combining column settings with the owning data
 * control's defaults, and forwards every change to that control. The static constructor connects
 * each property's Changed event to a handler, and each handler reaches the control through Owner,
 * so a column with no Owner just stores its values. Width is tracked as the requested GridLength,
 * the measured auto widths, a computed star width and the final ActualWidth. Filter, sort-mode and
 * editor values are recomputed in a fixed order whenever the field or the data type changes.
 */
using Avalonia;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.LogicalTree;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.DataGrid;
using Zenlavo.AvaloniaUI.Controls.DataGrid.Internal;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.TreeList.Internal;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Zenlavo.AvaloniaUI.Editors.InplaceEditing;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Avalonia.Controls;
using Avalonia.Input;

namespace Zenlavo.AvaloniaUI.Controls.DataControl
{
    public abstract class ColumnBase : DataControlColumnBase, IDataFieldInfo, IColumn
    {
        /// <summary>
        /// Floor for MinWidth, which its coercion enforces, and the width an Auto column first
        /// tries to take.
        /// </summary>
        internal const double DefaultColumnMinWidth = 20;

        /// <summary>
        /// Numbers align right and everything else aligns left. Enums are checked before
        /// IsNumericType because Type.GetTypeCode reports an enum's underlying integer code, so an
        /// enum of int would otherwise align right.
        /// </summary>
        internal static HorizontalAlignment GetDefaultHorizontalContentAlignment(Type type) {
            if (type == null) 
                return HorizontalAlignment.Left;
            if (type.IsEnum)
                return HorizontalAlignment.Left;
            if (IsNumericType(type))
                return HorizontalAlignment.Right;
            return HorizontalAlignment.Left;
        }

        /// <summary>
        /// Defaults to an absolute 120 pixels, which matches the ActualWidth and StarWidth that the
        /// constructor sets.
        /// </summary>
        public static readonly StyledProperty<GridLength> WidthProperty =
            AvaloniaProperty.Register<ColumnBase, GridLength>(nameof(Width), new GridLength(120));

        /// <summary>
        /// The coercion raises any smaller value to the floor, so setting 5 stores 20. MaxWidth is
        /// not coerced against MinWidth.
        /// </summary>
        public static readonly StyledProperty<double> MinWidthProperty =
            AvaloniaProperty.Register<ColumnBase, double>(nameof(MinWidth), DefaultColumnMinWidth, coerce: (o, value) => Math.Max(DefaultColumnMinWidth, value));

        public static readonly StyledProperty<double> MaxWidthProperty =
            AvaloniaProperty.Register<ColumnBase, double>(nameof(MaxWidth), double.PositiveInfinity);

        /// <summary>
        /// The nullable Allow* flags mean "inherit": null defers to the data control's matching
        /// default in the Actual* properties further down.
        /// </summary>
        public static readonly StyledProperty<bool?> AllowResizingProperty =
            AvaloniaProperty.Register<ColumnBase, bool?>(nameof(AllowResizing));

        public static readonly StyledProperty<bool?> AllowMovingProperty =
        AvaloniaProperty.Register<ColumnBase, bool?>(nameof(AllowMoving));

        public static readonly StyledProperty<bool?> AllowColumnFilteringProperty =
            AvaloniaProperty.Register<ColumnBase, bool?>(nameof(AllowColumnFiltering));

        /// <summary>
        /// Read-only outside the assembly. It is set through the internal setter, and its change
        /// refreshes the filter popup.
        /// </summary>
        public static readonly DirectProperty<ColumnBase, bool> IsFilteredProperty =
            AvaloniaProperty.RegisterDirect<ColumnBase, bool>(nameof(IsFiltered), o => o.IsFiltered);

        public static readonly StyledProperty<bool> AllowExportProperty =
            AvaloniaProperty.Register<ColumnBase, bool>(nameof(AllowExport), true);

        public static readonly StyledProperty<TextExportMode?> TextExportModeProperty =
         AvaloniaProperty.Register<ColumnBase, TextExportMode?>(nameof(TextExportMode));

        /// <summary>
        /// HeaderWidth and CellWidth hold the widths assigned by layout through
        /// IColumn.SetLayoutWidth, not the widths the user requested.
        /// </summary>
        public static readonly DirectProperty<ColumnBase, double> HeaderWidthProperty =
            AvaloniaProperty.RegisterDirect<ColumnBase, double>(nameof(HeaderWidth), o => o.HeaderWidth);

        public static readonly DirectProperty<ColumnBase, double> CellWidthProperty =
            AvaloniaProperty.RegisterDirect<ColumnBase, double>(nameof(CellWidth), o => o.CellWidth);

        /// <summary>
        /// Shares the framework's IsTabStop property instead of registering a new one, so the same
        /// property identity applies to the column.
        /// </summary>
        public static readonly StyledProperty<bool> IsTabStopProperty =
            KeyboardNavigation.IsTabStopProperty.AddOwner<ColumnBase>();
        public static readonly StyledProperty<bool> AllowFocusProperty =
            AvaloniaProperty.Register<ColumnBase, bool>(nameof(AllowFocus), true);
        public static readonly StyledProperty<bool?> AllowSortingProperty =
            AvaloniaProperty.Register<ColumnBase, bool?>(nameof(AllowSorting));

        public static readonly StyledProperty<bool?> AllowEditingProperty =
            AvaloniaProperty.Register<ColumnBase, bool?>(nameof(AllowEditing));

        public static readonly StyledProperty<bool> ReadOnlyProperty =
            AvaloniaProperty.Register<ColumnBase, bool>(nameof(ReadOnly));

        public static readonly StyledProperty<bool?> AllowImmediateEditorValuePostingProperty =
            AvaloniaProperty.Register<ColumnBase, bool?>(nameof(AllowImmediateEditorValuePosting));

        public static readonly StyledProperty<IDataTemplate> CellTemplateProperty =
            AvaloniaProperty.Register<ColumnBase, IDataTemplate>(nameof(CellTemplate));

        public static readonly StyledProperty<IDataTemplate> AutoFilterRowCellTemplateProperty =
            AvaloniaProperty.Register<ColumnBase, IDataTemplate>(nameof(AutoFilterRowCellTemplate));

        public static readonly StyledProperty<bool> ShowInColumnChooserProperty =
            AvaloniaProperty.Register<ColumnBase, bool>(nameof(ShowInColumnChooser), true);

        public static readonly StyledProperty<string> BandNameProperty =
            AvaloniaProperty.Register<ColumnBase, string>(nameof(BandName));

        public static readonly StyledProperty<bool> RoundDateTimeForColumnFilterProperty =
           AvaloniaProperty.Register<ColumnBase, bool>(nameof(RoundDateTimeForColumnFilter), true);

        public static readonly StyledProperty<bool?> ShowConditionInAutoFilterRowProperty =
            AvaloniaProperty.Register<ColumnBase, bool?>(nameof(ShowConditionInAutoFilterRow));

        public static readonly StyledProperty<bool?> AllowBestFitProperty =
            AvaloniaProperty.Register<ColumnBase, bool?>(nameof(AllowBestFit));

        public static readonly StyledProperty<BestFitMode?> BestFitModeProperty =
            AvaloniaProperty.Register<ColumnBase, BestFitMode?>(nameof(BestFitMode));

        /// <summary>
        /// These direct properties keep their values in the backing fields below and raise change
        /// notifications through SetAndRaise.
        /// </summary>
        public static readonly DirectProperty<ColumnBase, bool> IsResizeGripVisibleProperty =
            AvaloniaProperty.RegisterDirect<ColumnBase, bool>(nameof(IsResizeGripVisible), o => o.IsResizeGripVisible, (o, v) => o.IsResizeGripVisible = v);

        public static readonly DirectProperty<ColumnBase, bool> HasBandSeparatorProperty =
            AvaloniaProperty.RegisterDirect<ColumnBase, bool>(nameof(HasBandSeparator), o => o.HasBandSeparator, (o, v) => o.HasBandSeparator = v);

        public static readonly DirectProperty<ColumnBase, string> FieldNameProperty =
            AvaloniaProperty.RegisterDirect<ColumnBase, string>(nameof(FieldName), o => o.FieldName, (o, v) => o.FieldName = v);

        public static readonly DirectProperty<ColumnBase, ListSortDirection?> SortDirectionProperty =
            AvaloniaProperty.RegisterDirect<ColumnBase, ListSortDirection?>(nameof(SortDirection), o => o.SortDirection, (o, v) => o.SortDirection = v);

        public static readonly StyledProperty<SortMode?> SortModeProperty =
            AvaloniaProperty.Register<ColumnBase, SortMode?>(nameof(SortMode));

        public static readonly StyledProperty<ColumnFilterMode> ColumnFilterModeProperty =
            AvaloniaProperty.Register<ColumnBase, ColumnFilterMode>(nameof(ColumnFilterMode), Controls.DataControl.ColumnFilterMode.Value);

        public static readonly StyledProperty<FilterPopupMode?> FilterPopupModeProperty =
            AvaloniaProperty.Register<ColumnBase, FilterPopupMode?>(nameof(FilterPopupMode));

        /// <summary>
        /// The SortIndex and VisibleIndex setters clamp their values before storing them. A
        /// registered setter goes through the same CLR setter, so the clamping also applies to
        /// property-system writes.
        /// </summary>
        public static readonly DirectProperty<ColumnBase, int> SortIndexProperty =
            AvaloniaProperty.RegisterDirect<ColumnBase, int>(nameof(SortIndex), o => o.SortIndex, (o, v) => o.SortIndex = v);

        public static readonly DirectProperty<ColumnBase, int> VisibleIndexProperty =
            AvaloniaProperty.RegisterDirect<ColumnBase, int>(nameof(VisibleIndex), o => o.VisibleIndex, (o, v) => o.VisibleIndex = v);

        public static readonly DirectProperty<ColumnBase, bool> IsVisibleProperty =
            AvaloniaProperty.RegisterDirect<ColumnBase, bool>(nameof(IsVisible), o => o.IsVisible, (o, v) => o.IsVisible = v);

        public static readonly DirectProperty<ColumnBase, BaseEditorProperties> EditorPropertiesProperty =
            AvaloniaProperty.RegisterDirect<ColumnBase, BaseEditorProperties>(nameof(EditorProperties), o => o.EditorProperties, (o, v) => o.EditorProperties = v);

        public static readonly DirectProperty<ColumnBase, BaseEditorProperties> ActualEditorPropertiesProperty =
            AvaloniaProperty.RegisterDirect<ColumnBase, BaseEditorProperties>(nameof(ActualEditorProperties), o => o.ActualEditorProperties);

        public static readonly DirectProperty<ColumnBase, Type> UnboundDataTypeProperty =
            AvaloniaProperty.RegisterDirect<ColumnBase, Type>(nameof(UnboundDataType), o => o.UnboundDataType, (o, v) => o.UnboundDataType = v);

        public static readonly DirectProperty<ColumnBase, object> AutoFilterValueProperty =
            AvaloniaProperty.RegisterDirect<ColumnBase, object>(nameof(AutoFilterValue), o => o.AutoFilterValue, (o, v) => o.AutoFilterValue = v);

        public static readonly DirectProperty<ColumnBase, AutoFilterCondition> AutoFilterConditionProperty =
            AvaloniaProperty.RegisterDirect<ColumnBase, AutoFilterCondition>(nameof(AutoFilterCondition), o => o.AutoFilterCondition, (o, v) => o.AutoFilterCondition = v);

        public static readonly DirectProperty<ColumnBase, object> ColumnChooserHeaderProperty =
            AvaloniaProperty.RegisterDirect<ColumnBase, object>(nameof(ColumnChooserHeader), o => o.ColumnChooserHeader, (o, v) => o.ColumnChooserHeader = v);

        public static readonly StyledProperty<FixedMode> FixedModeProperty =
            AvaloniaProperty.Register<ColumnBase, FixedMode>(nameof(FixedMode), Controls.DataControl.FixedMode.None);

        #region Fields

        /// <summary>
        /// Backing fields for the direct properties. The -1 defaults for sortIndex and visibleIndex
        /// mean "not sorted" and "not yet placed".
        /// </summary>
        object columnChooserHeader;
        object autoFilterValue;
        private int sortIndex = -1;
        private int visibleIndex = -1;
        private bool isVisible = true;
        string fieldName;
        /// <summary>
        /// True only while SetWidth runs, so that width changes made during layout do not ask the
        /// data control for another layout pass.
        /// </summary>
        private bool settingWidthInternally;
        bool isResizeGripVisible;
        bool hasBandSeparator;
        bool isFiltered;
        ListSortDirection? sortDirection;
        Type unboundDataType;
        AutoFilterCondition autoFilterCondition;
        BaseEditorProperties editorProperties;
        BaseEditorProperties actualEditorProperties;
        double headerWidth;
        double cellWidth;
        ColumnFilterDataBase columnFilterData;
        /// <summary>
        /// Held while SetAutoFilterValueCore writes AutoFilterValue, so the change handler
        /// recomputes the value without notifying the data control.
        /// </summary>
        readonly Locker autoFilterValueLocker = new Locker();
        /// <summary>
        /// Held by SetWidth so that OnWidthPropertyChanged keeps the saved InitialWidth. A Width
        /// change from any other path discards it.
        /// </summary>
        readonly Locker initialWidthLocker = new Locker();

        #endregion

        /// <summary>
        /// Each handler is registered once for the class and sends the change to an instance
        /// method. Several properties share one category handler (layout, appearance, data,
        /// visibility, filter), and that handler decides what the data control refreshes.
        /// </summary>
        static ColumnBase() {
            WidthProperty.Changed.AddClassHandler<ColumnBase>((x, e) => { x.OnWidthPropertyChanged(); });
            FieldNameProperty.Changed.AddClassHandler<ColumnBase>((x, e) => { x.OnFieldNamePropertyChanged(e.OldValue as string); });
            BandNameProperty.Changed.AddClassHandler<ColumnBase>((x, e) => { x.OnBandNamePropertyChanged(); });
            HeaderHorizontalAlignmentProperty.Changed.AddClassHandler<ColumnBase>((x, e) => { x.OnAppearancePropertyChanged(e.Property); });
            HeaderVerticalAlignmentProperty.Changed.AddClassHandler<ColumnBase>((x, e) => { x.OnAppearancePropertyChanged(e.Property); });
            IsResizeGripVisibleProperty.Changed.AddClassHandler<ColumnBase>((x, e) => { x.OnAppearancePropertyChanged(e.Property); });
            AllowFocusProperty.Changed.AddClassHandler<ColumnBase>((x, e) => { x.OnNavigationPropertyChanged(e.Property); });
            MinWidthProperty.Changed.AddClassHandler<ColumnBase>((x, e) => { x.OnLayoutPropertyChanged(); });
            MaxWidthProperty.Changed.AddClassHandler<ColumnBase>((x, e) => { x.OnLayoutPropertyChanged(); });
            AllowResizingProperty.Changed.AddClassHandler<ColumnBase>((x, e) => { x.OnLayoutPropertyChanged(); });
            SortDirectionProperty.Changed.AddClassHandler<ColumnBase>((x, e) => { x.OnDataPropertyChanged(e.Property, e.OldValue); });
            SortIndexProperty.Changed.AddClassHandler<ColumnBase>((x, e) => { x.OnDataPropertyChanged(e.Property, e.OldValue); });
            SortModeProperty.Changed.AddClassHandler<ColumnBase>((x, e) => { x.OnSortModePropertyChanged(e.Property, e.OldValue); });
            VisibleIndexProperty.Changed.AddClassHandler<ColumnBase>((x, e) => { x.OnColumnVisibilityPropertyChanged(e.Property, e.OldValue); });
            IsVisibleProperty.Changed.AddClassHandler<ColumnBase>((x, e) => { x.OnColumnVisibilityPropertyChanged(e.Property, e.OldValue); });
            FixedModeProperty.Changed.AddClassHandler<ColumnBase>((x, e) => { x.OnFixedModeChanged(e.Property, e.OldValue); });
            EditorPropertiesProperty.Changed.AddClassHandler<ColumnBase>((x, e) => { x.OnEditorPropertiesPropertyChanged((BaseEditorProperties)e.OldValue); });
            ActualEditorPropertiesProperty.Changed.AddClassHandler<ColumnBase>((x, e) => { x.OnActualEditorPropertiesChanged(); });
            CellTemplateProperty.Changed.AddClassHandler<ColumnBase>((x, e) => { x.OnCellTemplatePropertyChanged(); });
            AutoFilterRowCellTemplateProperty.Changed.AddClassHandler<ColumnBase>((x, e) => { x.OnAutoFilterRowCellTemplatePropertyChanged(); });
            UnboundDataTypeProperty.Changed.AddClassHandler<ColumnBase>((x, e) => { x.OnDataPropertyChanged(e.Property, e.OldValue); });
            AutoFilterValueProperty.Changed.AddClassHandler<ColumnBase>((x, e) => { x.OnFilterPropertyChanged(e.Property); });
            AutoFilterConditionProperty.Changed.AddClassHandler<ColumnBase>((x, e) => { x.OnFilterPropertyChanged(e.Property); });
            ColumnFilterModeProperty.Changed.AddClassHandler<ColumnBase>((x, e) => { x.OnColumnFilterModePropertyChanged(); });
            AllowEditingProperty.Changed.AddClassHandler<ColumnBase>((x, e) => { x.OnAllowEditingPropertyChanged(); });
            ShowInColumnChooserProperty.Changed.AddClassHandler<ColumnBase>((x, e) => { x.OnShowInColumnChooserPropertyChanged(); });
            ColumnChooserHeaderProperty.Changed.AddClassHandler<ColumnBase>((x, e) => { x.OnColumnChooserHeaderPropertyChanged(e.OldValue); });
            FilterPopupModeProperty.Changed.AddClassHandler<ColumnBase>((x, e) => { x.OnColumnFilterPopupPropertyChanged(true); });
            AllowColumnFilteringProperty.Changed.AddClassHandler<ColumnBase>((x, e) => { x.OnColumnFilterPopupPropertyChanged(false); });
            IsFilteredProperty.Changed.AddClassHandler<ColumnBase>((x, e) => { x.OnIsFilteredChanged(); });
            ShowConditionInAutoFilterRowProperty.Changed.AddClassHandler<ColumnBase>((x, e) => { x.OnShowConditionInAutoFilterRowPropertyChanged(); });
        }

        public GridLength Width {
            get => GetValue(WidthProperty);
            set => SetValue(WidthProperty, value);
        }

        public double MinWidth {
            get => GetValue(MinWidthProperty);
            set => SetValue(MinWidthProperty, value);
        }

        public double MaxWidth {
            get => GetValue(MaxWidthProperty);
            set => SetValue(MaxWidthProperty, value);
        }

        public bool? AllowResizing {
            get => GetValue(AllowResizingProperty);
            set => SetValue(AllowResizingProperty, value);
        }

        public bool IsResizeGripVisible {
            get => isResizeGripVisible;
            internal set => SetAndRaise(IsResizeGripVisibleProperty, ref isResizeGripVisible, value);
        }

        public bool HasBandSeparator {
            get => hasBandSeparator;
            internal set => SetAndRaise(HasBandSeparatorProperty, ref hasBandSeparator, value);
        }

        public bool? AllowMoving {
            get => GetValue(AllowMovingProperty);
            set =>SetValue(AllowMovingProperty, value);
        }

        public bool? AllowColumnFiltering {
            get => GetValue(AllowColumnFilteringProperty);
            set => SetValue(AllowColumnFilteringProperty, value);
        }

        public bool IsFiltered {
            get => isFiltered;
            internal set => SetAndRaise(IsFilteredProperty, ref isFiltered, value);
        }

        public double HeaderWidth {
            get => headerWidth;
            set => SetAndRaise(HeaderWidthProperty, ref headerWidth, value);
        }

        public double CellWidth {
            get => cellWidth;
            internal set => SetAndRaise(CellWidthProperty, ref cellWidth, value);
        }

        public object ColumnChooserHeader {
            get => columnChooserHeader;
            set => SetAndRaise(ColumnChooserHeaderProperty, ref columnChooserHeader, value);
        }

        public string FieldName {
            get => fieldName;
            set => SetAndRaise(FieldNameProperty, ref fieldName, value);
        }

        public bool IsTabStop {
            get => GetValue(IsTabStopProperty);
            set => SetValue(IsTabStopProperty, value);
        }

        public bool AllowFocus {
            get => GetValue(AllowFocusProperty);
            set => SetValue(AllowFocusProperty, value);
        }

        public bool? AllowSorting {
            get => GetValue(AllowSortingProperty);
            set => SetValue(AllowSortingProperty, value);
        }

        public ListSortDirection? SortDirection {
            get => sortDirection;
            set => SetAndRaise(SortDirectionProperty, ref sortDirection, value);
        }

        /// <summary>
        /// Anything below -1 is stored as -1, so -5 becomes -1. No other upper limit applies here.
        /// </summary>
        public int SortIndex
        {
            get => sortIndex;
            set {
                if (value < -1)
                    value = -1;
                SetAndRaise(SortIndexProperty, ref sortIndex, value);
            }
        }

        public SortMode? SortMode
        {
            get => GetValue(SortModeProperty);
            set => SetValue(SortModeProperty, value);
        }

        public ColumnFilterMode ColumnFilterMode {
            get => GetValue(ColumnFilterModeProperty);
            set => SetValue(ColumnFilterModeProperty, value);
        }

        /// <summary>
        /// The value is clamped to 0 at the bottom. While the owner is not locked for update, it is
        /// also capped at Owner.Count - 1: with 4 columns, 10 becomes 3. With an empty, unlocked
        /// owner the cap produces -1. While the owner is locked, large values are kept.
        /// </summary>
        public int VisibleIndex
        {
            get => visibleIndex;
            set {
                if (value < 0)
                    value = 0;
                if (Owner != null && !Owner.IsLockUpdate && value >= Owner.Count)
                    value = Owner.Count - 1;
                SetAndRaise(VisibleIndexProperty, ref visibleIndex, value);
            }
        }

        /// <summary>
        /// The position that layout actually assigned, separate from the requested VisibleIndex. It
        /// stays -1 until assigned, and ActualAllowBestFit treats a negative value as hidden.
        /// </summary>
        public int ActualVisibleIndex {
            get; internal set;
        } = -1;

        protected internal int Index {
            get; set;
        } = -1;

        internal bool IsLast {
            get; set;
        }

        /// <summary>
        /// The Width saved before the first IColumn.SetWidth call, so that ResetDefaultWidth can go
        /// back to it. Null means nothing is saved.
        /// </summary>
        internal GridLength? InitialWidth {
            get; set;
        }

        public bool IsVisible {
            get => isVisible;
            set => SetAndRaise(IsVisibleProperty, ref isVisible, value);
        }

        public bool? AllowEditing {
            get => GetValue(AllowEditingProperty);
            set => SetValue(AllowEditingProperty, value);
        }

        public bool ReadOnly {
            get => GetValue(ReadOnlyProperty);
            set => SetValue(ReadOnlyProperty, value);
        }

        public bool? AllowImmediateEditorValuePosting {
            get => GetValue(AllowImmediateEditorValuePostingProperty);
            set => SetValue(AllowImmediateEditorValuePostingProperty, value);
        }

        public BaseEditorProperties EditorProperties
        {
            get => editorProperties;
            set {
                SetAndRaise(EditorPropertiesProperty, ref editorProperties, value);
            }
        }

        public BaseEditorProperties ActualEditorProperties
        {
            get => actualEditorProperties;
            private set => SetAndRaise(ActualEditorPropertiesProperty, ref actualEditorProperties, value);
        }

        public IDataTemplate CellTemplate {
            get => GetValue(CellTemplateProperty);
            set => SetValue(CellTemplateProperty, value);
        }

        public IDataTemplate AutoFilterRowCellTemplate {
            get => GetValue(AutoFilterRowCellTemplateProperty);
            set => SetValue(AutoFilterRowCellTemplateProperty, value);
        }

        /// <summary>
        /// Starts as object and is replaced by UpdateDataType from the data control's lookup for
        /// FieldName.
        /// </summary>
        public Type DataType { get; internal set; }

        public Type UnboundDataType
        {
            get => unboundDataType;
            set => SetAndRaise(UnboundDataTypeProperty, ref unboundDataType, value);
        }

        public object AutoFilterValue {
            get => autoFilterValue;
            set => SetAndRaise(AutoFilterValueProperty, ref autoFilterValue, value);
        }

        public AutoFilterCondition AutoFilterCondition {
            get => autoFilterCondition;
            set => SetAndRaise(AutoFilterConditionProperty, ref autoFilterCondition, value);
        }

        public bool ShowInColumnChooser {
            get => GetValue(ShowInColumnChooserProperty);
            set => SetValue(ShowInColumnChooserProperty, value);
        }

        public string BandName {
            get => GetValue(BandNameProperty);
            set => SetValue(BandNameProperty, value);
        }

        public bool AllowExport {
            get => GetValue(AllowExportProperty);
            set => SetValue(AllowExportProperty, value);
        }

        public TextExportMode? TextExportMode {
            get => GetValue(TextExportModeProperty);
            set => SetValue(TextExportModeProperty, value);
        }

        public bool RoundDateTimeForColumnFilter {
            get => GetValue(RoundDateTimeForColumnFilterProperty);
            set => SetValue(RoundDateTimeForColumnFilterProperty, value);
        }

        public FilterPopupMode? FilterPopupMode {
            get => GetValue(FilterPopupModeProperty);
            set => SetValue(FilterPopupModeProperty, value);
        }

        public FixedMode FixedMode {
            get => GetValue(FixedModeProperty);
            set => SetValue(FixedModeProperty, value);
        }

        public bool? ShowConditionInAutoFilterRow {
            get => GetValue(ShowConditionInAutoFilterRowProperty);
            set => SetValue(ShowConditionInAutoFilterRowProperty, value);
        }

        public bool? AllowBestFit {
            get => GetValue(AllowBestFitProperty);
            set => SetValue(AllowBestFitProperty, value);
        }

        public BestFitMode? BestFitMode {
            get => GetValue(BestFitModeProperty);
            set => SetValue(BestFitModeProperty, value);
        }

        /// <summary>
        /// All three width values start at 120, so a column that has not been laid out has a
        /// consistent width in every mode.
        /// </summary>
        protected ColumnBase() {
            DataType = typeof(object);
            ActualWidth = 120;
            StarWidth = 120;
        }

        /// <summary>
        /// Set by the owning collection. DataControl and every change notification depend on it, so
        /// a detached column only stores its values.
        /// </summary>
        protected internal IColumnCollection Owner {
            get; set;
        }

        public DataControlBase DataControl =>
            Owner?.DataControl;

        public double ActualWidth {
            get; internal set;
        }

        public double HeaderAutoWidth {
            get; internal set;
        }

        public double CellAutoWidth {
            get; internal set;
        }

        /// <summary>
        /// Width given to a star column by IColumn.SetCalculatedStarWidth and reported back by
        /// IColumn.DesiredWidth.
        /// </summary>
        double StarWidth {
            get;
            set;
        }

        /// <summary>
        /// Read-only if either the column's own flag is set or the data control reports the field
        /// as read-only. Without a data control, only ReadOnly counts.
        /// </summary>
        internal bool IsReadOnly =>
            ReadOnly || (DataControl?.IsColumnReadOnly(FieldName) ?? false);

        protected internal SortMode ActualSortMode {
            get; private set;
        }

        void UpdateActualSortMode() =>
            ActualSortMode = GetActualSortMode();

        /// <summary>
        /// An explicit SortMode wins. Otherwise the mode is DisplayText when the editor properties
        /// need sorting by display text, and Value in every other case.
        /// </summary>
        SortMode GetActualSortMode() =>
            SortMode ?? (EditorsHelper.RequiresSortingByDisplayText(EditorProperties) ? Controls.DataControl.SortMode.DisplayText : Controls.DataControl.SortMode.Value);

        /// <summary>
        /// Uses ColumnChooserHeader when it is set and falls back to ActualCaption. The result is
        /// null if both are null.
        /// </summary>
        protected internal string ColumnChooserCaption =>
            (ColumnChooserHeader ?? ActualCaption)?.ToString();

        /// <summary>
        /// These three return false while the column is detached. Once it is attached, a non-null
        /// column flag overrides the data control's default.
        /// </summary>
        protected internal bool ActualAllowResizing =>
            DataControl != null ? (AllowResizing ?? DataControl.AllowColumnResizingCore) : false;

        protected internal bool ActualAllowMoving =>
            DataControl != null ? (AllowMoving ?? DataControl.AllowColumnMovingCore) : false;

        protected internal bool ActualAllowColumnFiltering =>
            DataControl != null ? (AllowColumnFiltering ?? DataControl.AllowColumnFilteringCore) : false;

        /// <summary>
        /// Unwraps Nullable, so that a DateTime? column counts as DateTime in the checks below.
        /// </summary>
        protected internal Type ActualDataType =>
            (Nullable.GetUnderlyingType(DataType) ?? DataType);

        /// <summary>
        /// True only for DateTime columns that are filtered by value with rounding turned on. In
        /// DisplayText mode, rounding is never applied.
        /// </summary>
        protected internal bool ActualRoundDateTimeFilter =>
            ActualDataType == typeof(DateTime) && RoundDateTimeForColumnFilter && ColumnFilterMode == Controls.DataControl.ColumnFilterMode.Value;

        /// <summary>
        /// Best fit also needs resizing to be allowed and the column to be actually visible, so a
        /// hidden column or one with a fixed size is never best-fitted.
        /// </summary>
        protected internal bool ActualAllowBestFit =>
            DataControl != null ? (AllowBestFit ?? DataControl.AllowBestFitCore) && ActualAllowResizing && ActualVisibleIndex >= 0 : false;

        /// <summary>
        /// True if a width is saved, or if an absolute Width differs from ActualWidth. An example
        /// is Width 100 with MinWidth 150, which coerces ActualWidth to 150. The comparison is
        /// exact, not AreClose.
        /// </summary>
        protected internal bool AllowRestoreWidth =>
            InitialWidth != null || (Width.IsAbsolute && Width.Value != ActualWidth);

        void OnLayoutPropertyChanged() {
            DataControl?.UpdateColumnsLayout();
        }

        /// <summary>
        /// The owner is told first, with the old name, so it can update its lookup by field name.
        /// The data type, editor, sort mode and filter value are then recomputed before the caption
        /// and the data-change notification.
        /// </summary>
        void OnFieldNamePropertyChanged(string oldValue) {
            Owner?.OnColumnFieldNameChanged(oldValue, this);
            UpdateDataProperties();
            UpdateActualCaption();
            OnDataPropertyChanged(FieldNameProperty, oldValue);
        }

        /// <summary>
        /// Falls back to FieldName converted with ToPascalCase when the base class gives no
        /// caption. The result is null when both are absent.
        /// </summary>
        protected override object GetActualCaption() =>
            base.GetActualCaption() ?? FieldName?.ToPascalCase();

        void OnBandNamePropertyChanged() {
            DataControl?.BuildActualBands();
        }

        void OnCellTemplatePropertyChanged() {
            DataControl?.OnColumnEditorPropertiesChanged(this);
        }

        void OnAutoFilterRowCellTemplatePropertyChanged() {
            DataControl?.OnAutoFilterRowCellTemplateChanged(this);
        }

        void OnColumnChooserHeaderPropertyChanged(object oldValue) {
            OnDataPropertyChanged(ColumnChooserHeaderProperty, oldValue);
        }

        /// <summary>
        /// A caption change is reported as a data property change, the same way as a
        /// ColumnChooserHeader change.
        /// </summary>
        protected override void OnActualCaptionPropertyChanged(object oldValue) {
            OnDataPropertyChanged(ActualCaptionProperty, oldValue);
        }

        /// <summary>
        /// ActualSortMode is refreshed before the data control is notified, so the control reads
        /// the new mode.
        /// </summary>
        void OnSortModePropertyChanged(AvaloniaProperty property, object oldValue) {
            UpdateActualSortMode();
            DataControl?.OnColumnDataPropertyChanged(this, property, oldValue);
        }

        void OnDataPropertyChanged(AvaloniaProperty property, object oldValue) {
            DataControl?.OnColumnDataPropertyChanged(this, property, oldValue);
        }

        void OnAppearancePropertyChanged(AvaloniaProperty property) {
            DataControl?.OnColumnAppearancePropertyChanged(this, property);
        }

        void OnNavigationPropertyChanged(AvaloniaProperty property) {
            DataControl?.OnColumnNavigationPropertyChanged(this, property);
        }

        void OnAllowEditingPropertyChanged() {
            DataControl?.UpdateEditorButtonVisibility();
        }

        void OnShowInColumnChooserPropertyChanged() {
            DataControl?.RebuildColumnChooserColumnsIfNeeded();
        }

        /// <summary>
        /// Any Width change from outside SetWidth discards the saved InitialWidth. An absolute
        /// width is applied directly. An Auto width starts at the floor, coerced by Min/MaxWidth.
        /// If that leaves ActualWidth unchanged, and for star widths, layout is requested unless
        /// SetWidth is running.
        /// </summary>
        void OnWidthPropertyChanged() {
            if (!initialWidthLocker.IsLocked)
                InitialWidth = null;
            // SetActualWidth already requests layout when the width changes, so returning here
            // avoids a second request. An unchanged absolute width triggers no layout at all.
            if (Width.IsAbsolute) {
                SetActualWidth(Width.Value);
                return;
            }
            if (Width.IsAuto && SetActualWidth(DefaultColumnMinWidth))
                return;
            if (!settingWidthInternally)
                DataControl?.UpdateColumnsLayout();
        }

        /// <summary>
        /// Returns true only when the coerced width differs from ActualWidth by more than AreClose
        /// allows. Requesting layout is skipped while SetWidth is running.
        /// </summary>
        internal bool SetActualWidth(double value) {
            value = CoerceColumnWidth(value);
            if (MathUtils.AreClose(value, ActualWidth))
                return false;
            ActualWidth = value;
            if (!settingWidthInternally)
                DataControl?.UpdateColumnsLayout();
            return true;
        }

        /// <summary>
        /// CellAutoWidth only grows. Measured cells of 30, 80 and 50 leave it at 80, and with a
        /// header of 60 the column gets max(80, 60) = 80 before coercion.
        /// </summary>
        internal void SetCellAutoWidth(double value) {
            CellAutoWidth = Math.Max(CellAutoWidth, value);
            SetActualWidth(Math.Max(CellAutoWidth, HeaderAutoWidth));
        }

        /// <summary>
        /// Unlike the cell value, the header auto width is replaced rather than maximised, because
        /// there is one header to measure.
        /// </summary>
        internal void SetHeaderAutoWidth(double value) {
            HeaderAutoWidth = value;
            SetActualWidth(Math.Max(CellAutoWidth, HeaderAutoWidth));
        }

        /// <summary>
        /// A null unitType keeps the current unit, so a star column stays star. The finally block
        /// clears the flag and releases the lock even if the Width change throws, so later changes
        /// behave normally again.
        /// </summary>
        internal void SetWidth(double value, GridUnitType? unitType = null) {
            initialWidthLocker.Lock();
            try {
                settingWidthInternally = true;
                Width = new GridLength(value, unitType ?? Width.GridUnitType);
            } finally {
                settingWidthInternally = false;
                initialWidthLocker.Unlock();
            }
        }

        /// <summary>
        /// MinWidth is applied first and MaxWidth last, so MaxWidth wins when they conflict. With
        /// Min 50, Max 30 and width 40, the result is max(50, 40) = 50, then min(50, 30) = 30.
        /// </summary>
        internal double CoerceColumnWidth(double width) =>
            Math.Min(Math.Max(MinWidth, width), MaxWidth);

        void OnColumnVisibilityPropertyChanged(AvaloniaProperty property, object oldValue) {
            DataControl?.OnColumnVisibilityPropertyChanged(this, property, oldValue);
        }

        /// <summary>
        /// Fixing a column re-runs the width handling before reporting the visibility and
        /// appearance changes.
        /// </summary>
        void OnFixedModeChanged(AvaloniaProperty property, object oldValue) {
            OnWidthPropertyChanged();
            OnColumnVisibilityPropertyChanged(property, oldValue);
            OnAppearancePropertyChanged(property);
        }

        /// <summary>
        /// Swaps the editor properties in the column's logical children so that only the current
        /// object is a child. It then refreshes ActualEditorProperties and ActualSortMode, because
        /// both depend on EditorProperties.
        /// </summary>
        void OnEditorPropertiesPropertyChanged(BaseEditorProperties oldEditorProperties) {
            if (oldEditorProperties != null)
                LogicalChildren.Remove(oldEditorProperties);
            if (EditorProperties != null)
                LogicalChildren.Add(EditorProperties);
            UpdateActualEditorProperties();
            UpdateActualSortMode();
        }

        void OnActualEditorPropertiesChanged() {
            DataControl?.OnColumnEditorPropertiesChanged(this);
        }

        /// <summary>
        /// Does nothing while the column is detached. ActualEditorProperties keeps its previous
        /// value, which can be null, until an attached column recomputes it.
        /// </summary>
        protected internal void UpdateActualEditorProperties() {
            if (DataControl == null)
                return;
            ActualEditorProperties = GetActualEditorProperties();
        }

        /// <summary>
        /// DataType goes first because the editor, sort mode and filter value depend on it. The
        /// filter value goes last because ActualAutoFilterCondition also reads
        /// ActualEditorProperties.
        /// </summary>
        internal void UpdateDataProperties() {
            UpdateDataType();
            UpdateActualEditorProperties();
            UpdateActualSortMode();
            UpdateActualAutoFilterValue();
        }

        void UpdateDataType() {
            DataType = GetColumnDataType();
        }

        /// <summary>
        /// Explicit editor properties win. Otherwise they are derived from the column's data type.
        /// </summary>
        BaseEditorProperties GetActualEditorProperties() {
            if (EditorProperties != null)
                return EditorProperties;
            return EditorsHelper.GetActualEditorProperties(GetColumnDataType(), null, null);
        }

        /// <summary>
        /// Detached columns, or any case where the control returns null, fall back to object.
        /// </summary>
        Type GetColumnDataType() => DataControl?.GetColumnDataType(FieldName) ?? typeof(object);

        /// <summary>
        /// Default resolves to Contains for string columns whose editor is not a combo box, and to
        /// Equals otherwise. An explicit condition is returned unchanged.
        /// </summary>
        internal AutoFilterCondition ActualAutoFilterCondition {
            get {
                if (AutoFilterCondition == AutoFilterCondition.Default)
                    return DataType == typeof(string) && ActualEditorProperties is not ComboBoxEditorProperties ? AutoFilterCondition.Contains : AutoFilterCondition.Equals;
                return AutoFilterCondition;
            }
        }

        internal object ActualAutoFilterValue {
            get; private set;
        }

        public bool IsAutoGenerated {
            get; internal set;
        }

        internal bool IsGrouped {
            get; set;
        }

        internal int GroupIndex {
            get; set;
        }

        /// <summary>
        /// Null means no column-level grouping setting. Derived columns may override it.
        /// </summary>
        protected internal virtual bool? AllowGroupingCore => null;

        /// <summary>
        /// These explicit IDataFieldInfo members forward to the column's own internal state.
        /// </summary>
        bool IDataFieldInfo.IsGrouped {
            get => IsGrouped; set => IsGrouped = value;
        }

        int IDataFieldInfo.GroupIndex {
            get => GroupIndex; set => GroupIndex = value;
        }

        int IDataFieldInfo.Index {
            get => Index; set => Index = value;
        }

        SortMode IDataFieldInfo.ActualSortMode =>
            ActualSortMode;

        bool IDataFieldInfo.IsReadOnly =>
            IsReadOnly;

        object IDataFieldInfo.ActualAutoFilterValue =>
            ActualAutoFilterValue;

        AutoFilterCondition IDataFieldInfo.ActualAutoFilterCondition =>
            ActualAutoFilterCondition;

        /// <summary>
        /// The converted value is always refreshed. The data control is notified only when the
        /// change did not come through SetAutoFilterValueCore.
        /// </summary>
        void OnFilterPropertyChanged(AvaloniaProperty property) {
            UpdateActualAutoFilterValue();
            if (autoFilterValueLocker.IsLocked)
                return;
            DataControl?.OnFilterPropertyChanged(this, property);
        }

        /// <summary>
        /// Filter mode decides which type the auto-filter value is converted to, so the value is
        /// recomputed before the filter is updated.
        /// </summary>
        void OnColumnFilterModePropertyChanged() {
            UpdateActualAutoFilterValue();
            DataControl?.UpdateFilter();
        }

        void OnShowConditionInAutoFilterRowPropertyChanged() {
            DataControl?.UpdateShowConditionInAutoFilterRow(this);
        }

        /// <summary>
        /// Text conditions always convert the value to string. Other conditions use DataType in
        /// Value mode and string in DisplayText mode. For example, an int column filtered by Equals
        /// in Value mode converts AutoFilterValue toward typeof(int).
        /// </summary>
        internal void UpdateActualAutoFilterValue() {
            Type valueType = ActualAutoFilterCondition switch {
                AutoFilterCondition.Contains or
                AutoFilterCondition.DoesNotContain or
                AutoFilterCondition.StartsWith or
                AutoFilterCondition.EndsWith => typeof(string),
                _ => ColumnFilterMode == Controls.DataControl.ColumnFilterMode.Value ? DataType : typeof(string),
            };
            ActualAutoFilterValue = FilterDataHelper.ConvertFilterValue(AutoFilterValue, valueType);
        }

        /// <summary>
        /// Writing through the property still raises the change and recomputes
        /// ActualAutoFilterValue. Only the data-control notification is suppressed.
        /// </summary>
        internal void SetAutoFilterValueCore(object value) {
            autoFilterValueLocker.DoLockedAction(() => AutoFilterValue = value);
        }

        /// <summary>
        /// Equals and DoesNotEqual are always allowed. Text conditions are allowed for plain string
        /// columns or in DisplayText mode; &amp;&amp; binds before ||. Comparison conditions are
        /// refused for combo box editors.
        /// </summary>
        internal bool IsAllowedFilterCondition(AutoFilterCondition condition) => condition switch {
            AutoFilterCondition.Equals or AutoFilterCondition.DoesNotEqual =>
                true,
            AutoFilterCondition.Contains or AutoFilterCondition.DoesNotContain or AutoFilterCondition.StartsWith or AutoFilterCondition.EndsWith =>
                DataType == typeof(string) && ActualEditorProperties is not ComboBoxEditorProperties || ColumnFilterMode == ColumnFilterMode.DisplayText,
            _ => ActualEditorProperties is not ComboBoxEditorProperties
        };

        #region IColumn

        /// <summary>
        /// These explicit IColumn members give layout code direct access to the internal width and
        /// resize state.
        /// </summary>
        double IColumn.ActualWidth {
            get => ActualWidth;
            set => ActualWidth = value;
        }

        bool IColumn.ActualAllowResizing => ActualAllowResizing;

        bool IColumn.IsResizeGripVisible {
            get => IsResizeGripVisible;
            set => IsResizeGripVisible = value;
        }

        /// <summary>
        /// Saves the current Width as InitialWidth the first time only, then applies the new width
        /// without triggering layout. ResetDefaultWidth can then restore the first width even after
        /// several resizes.
        /// </summary>
        void IColumn.SetWidth(double columnActualWidth, GridUnitType? unitType) {
            SetInitialWidthIfNeeded();
            SetWidth(columnActualWidth, unitType);
        }

        /// <summary>
        /// The header is wider than the cells by the row indent when the data control applies it to
        /// this column. A value of 100 with a 24 indent gives CellWidth 100 and HeaderWidth 124.
        /// </summary>
        void IColumn.SetLayoutWidth(double value) {
            CellWidth = value;
            HeaderWidth = value + (DataControl != null && DataControl.CanUseRowIndent(this) ? DataControl.TotalIndentWidth : 0);
        }

        /// <summary>
        /// An absolute width is returned uncoerced. Auto returns the larger measured width. Star
        /// returns the last calculated star width, which is 120 until it is first set.
        /// </summary>
        double IColumn.DesiredWidth {
            get {
                if (Width.IsAbsolute)
                    return Width.Value;
                if (Width.IsAuto)
                    return Math.Max(CellAutoWidth, HeaderAutoWidth);
                return StarWidth;
            }
        }

        bool IColumn.IsFixedLeft =>
            FixedMode == Controls.DataControl.FixedMode.Left;

        bool IColumn.IsFixedRight =>
            FixedMode == Controls.DataControl.FixedMode.Right;

        void IColumn.SetCalculatedStarWidth(double width) {
            StarWidth = width;
        }
        #endregion

        #region ColumnFilter
        /// <summary>
        /// Created on first access and cached. Only a FilterPopupMode change clears it. An
        /// AllowColumnFiltering change keeps the existing data.
        /// </summary>
        protected internal ColumnFilterDataBase ColumnFilterData {
            get {
                if (columnFilterData == null)
                    columnFilterData = CreateColumnFilterInfo();
                return columnFilterData;
            }
        }

        /// <summary>
        /// The column's popup mode wins over the control's. CheckedList creates checked-list data,
        /// and any other value, including null for a detached column, creates plain list data.
        /// </summary>
        ColumnFilterDataBase CreateColumnFilterInfo() {
            return (FilterPopupMode ?? DataControl?.ColumnFilterPopupModeCore) switch {
                Controls.DataControl.FilterPopupMode.CheckedList => new ColumnCheckedFilterListData(this),
                _ => new ColumnFilterListData(this),
            };
        }

        /// <summary>
        /// With resetFilterData true, the cached data is dropped so the next access rebuilds it for
        /// the new popup mode.
        /// </summary>
        internal void OnColumnFilterPopupPropertyChanged(bool resetFilterData) {
            if (resetFilterData)
                columnFilterData = null;
            DataControl?.UpdateColumnFilterPopup(this, resetFilterData);
        }

        void OnIsFilteredChanged() {
            DataControl?.UpdateColumnFilterPopup(this, false);
        }
        #endregion

        #region Defaults

        /// <summary>
        /// Keeps only the first saved width, so later resizes cannot overwrite the value that
        /// ResetDefaultWidth restores.
        /// </summary>
        internal void SetInitialWidthIfNeeded() {
            if (InitialWidth != null)
                return;
            InitialWidth = Width;
        }

        /// <summary>
        /// Assigning Width through the public setter also clears InitialWidth in the change
        /// handler. The explicit SetActualWidth re-syncs ActualWidth even when Width did not change
        /// and no change event ran.
        /// </summary>
        internal void ResetDefaultWidth() {
            if (InitialWidth != null) {
                Width = InitialWidth.Value;
                InitialWidth = null;
            }
            if (Width.IsAbsolute)
                SetActualWidth(Width.Value);
        }
        #endregion

        /// <summary>
        /// Works from the TypeCode, so an enum reports its underlying numeric code. A Nullable type
        /// reports Object and returns false unless it is unwrapped first.
        /// </summary>
        internal static bool IsNumericType(Type type) {
            switch (Type.GetTypeCode(type)) {
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                case TypeCode.UInt64:
                case TypeCode.Single:
                case TypeCode.Double:
                case TypeCode.Decimal:
                    return true;
                default:
                    return false;
            }
        }
    }
}
