/*
 * Acts as a column header cell: a button that shows a column's caption and template, marks the
 * sort direction with pseudo-classes, sorts on left-button release, resizes through a template
 * thumb, hosts a filter popup and a check-all checkbox, and serves as the drag source for moving
 * columns. Setting Column, usually through Initialize, runs OnColumnChanged from OnPropertyChanged
 * and refreshes content, template, appearance, context menu and filter popup. OnApplyTemplate
 * finds the named template parts and rewires their events, so both paths must run before every
 * feature works. The inherited ColumnHeaderPlacement value tells whether the header sits in the
 * header panel or the column chooser, and most updates check it. Filter button visibility is
 * recomputed on pointer enter and exit, on popup close, and at drag start and end.
 */
using System;
using System.ComponentModel;
using System.Reactive.Linq;
using Avalonia;
using Avalonia.Automation.Peers;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Threading;
using Zenlavo.AvaloniaUI.Controls.Bars;
using Zenlavo.AvaloniaUI.Controls.DataControl.Internal;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.DataGrid.Internal;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.DataControl.Visuals {
    /// <summary>
    /// Styles read these pseudo-classes; UpdateSortIndicator and the IsDragging setter keep them
    /// current.
    /// </summary>
    [PseudoClasses(":sortascending", ":sortdescending", ":dragging")]
    public class ColumnHeaderControl : Button, ICellControl, ISupportDragAndDrop {
        # region Static Members
        /// <summary>
        /// Template part names looked up in OnApplyTemplate; a template without a part leaves the
        /// matching property null and that feature is skipped.
        /// </summary>
        const string ResizeGripElementName = "PART_ColumnResizeGrip";
        const string ColumnFilterPopupPlaceholderElementName = "PART_ColumnFilterPopupPlaceholder";
        const string ColumnHeaderPanelName = "PART_HeaderPanel";
        public static readonly DirectProperty<ColumnHeaderControl, bool> IsVerticalLineVisibleProperty =
            AvaloniaProperty.RegisterDirect<ColumnHeaderControl, bool>(nameof(IsVerticalLineVisible), o => o.IsVerticalLineVisible);
        public static readonly DirectProperty<ColumnHeaderControl, bool> HasBandSeparatorProperty =
            AvaloniaProperty.RegisterDirect<ColumnHeaderControl, bool>(nameof(HasBandSeparator), o => o.HasBandSeparator);
        public static readonly DirectProperty<ColumnHeaderControl, bool> IsCheckBoxVisibleProperty =
            AvaloniaProperty.RegisterDirect<ColumnHeaderControl, bool>(nameof(IsCheckBoxVisible), o => o.IsCheckBoxVisible);
        public static readonly DirectProperty<ColumnHeaderControl, bool?> IsCheckedProperty =
            AvaloniaProperty.RegisterDirect<ColumnHeaderControl, bool?>(nameof(IsChecked), o => o.IsChecked, (o, v) => o.IsChecked = v);
        public static readonly DirectProperty<ColumnHeaderControl, bool> IsFilterVisibleProperty =
            AvaloniaProperty.RegisterDirect<ColumnHeaderControl, bool>(nameof(IsFilterVisible), o => o.IsFilterVisible, (o, v) => o.IsFilterVisible = v);
        public static readonly DirectProperty<ColumnHeaderControl, FixedMode> FixedModeProperty =
            AvaloniaProperty.RegisterDirect<ColumnHeaderControl, FixedMode>(nameof(FixedMode), o => o.FixedMode, (o, v) => o.FixedMode = v);
        public static readonly DirectProperty<ColumnHeaderControl, ColumnBase?> ColumnProperty =
            AvaloniaProperty.RegisterDirect<ColumnHeaderControl, ColumnBase?>(nameof(Column), o => o.Column, (o, v) => o.Column = v);
        /// <summary>
        /// Inherits down the tree, so a container sets it once and every header inside reads the
        /// same placement; an unset value is null, which matches neither placement.
        /// </summary>
        public static readonly AttachedProperty<ColumnHeaderPlacement?> ColumnHeaderPlacementProperty =
            AvaloniaProperty.RegisterAttached<ColumnHeaderPlacement, ColumnHeaderControl, ColumnHeaderPlacement?>("ColumnHeaderPlacement", inherits: true);
        public static void SetColumnHeaderPlacement(AvaloniaObject element, ColumnHeaderPlacement? placement) {
            element.SetValue(ColumnHeaderPlacementProperty, placement);
        }
        public static ColumnHeaderPlacement? GetColumnHeaderPlacement(AvaloniaObject element) {
            return element.GetValue(ColumnHeaderPlacementProperty);
        }
        # endregion

        ColumnBase? column;
        /// <summary>
        /// isFirst and isLast are recomputed in UpdateContainerProperties each time the container
        /// index changes.
        /// </summary>
        bool isVerticalLineVisible, isLast, isFirst, isCheckBoxVisible, hasBandSeparator;
        bool isFilterVisible;
        FixedMode fixedMode;
        bool? isChecked;
        PopupEditor? columnFilterPopup;
        /// <summary>
        /// Holds the column captured when this header's drag starts and is cleared when it
        /// completes; while set, GetIsFilterVisible keeps the filter button shown.
        /// </summary>
        ColumnBase? dragColumn;
        bool isDragging;
        public ColumnBase? Column {
            get { return column; }
            set { SetAndRaise(ColumnProperty, ref column, value); }
        }
        public bool IsVerticalLineVisible {
            get { return isVerticalLineVisible; }
            internal set { SetAndRaise(IsVerticalLineVisibleProperty, ref isVerticalLineVisible, value); }
        }
        public bool HasBandSeparator {
            get { return hasBandSeparator; }
            internal set { SetAndRaise(HasBandSeparatorProperty, ref hasBandSeparator, value); }
        }
        public bool IsCheckBoxVisible {
            get => isCheckBoxVisible;
            internal set { SetAndRaise(IsCheckBoxVisibleProperty, ref isCheckBoxVisible, value); }
        }
        public bool? IsChecked {
            get => isChecked;
            set { SetAndRaise(IsCheckedProperty, ref isChecked, value); }
        }
        public bool IsFilterVisible {
            get { return isFilterVisible; }
            set { SetAndRaise(IsFilterVisibleProperty, ref isFilterVisible, value); }
        }
        public FixedMode FixedMode {
            get { return fixedMode; }
            set { SetAndRaise(FixedModeProperty, ref fixedMode, value); }
        }
        /// <summary>
        /// Held while the data control's check state is copied into IsChecked, so OnPropertyChanged
        /// does not send that value back as a user change.
        /// </summary>
        readonly Locker checkBoxUpdateLocker = new();
        public ColumnHeaderControl() {
            // One controller per header, given this control as its ISupportDragAndDrop source.
            DragAndDropController = new DragAndDropController(this);
        }
        internal DragAndDropController DragAndDropController { get; private set; }
        protected internal DataControlBase? DataControl {
            get { return Column?.DataControl; }
        }
        bool IsInColumnChooser => GetColumnHeaderPlacement(this) == ColumnHeaderPlacement.ColumnChooser;
        internal Thumb? ResizeGrip { get; set; }
        internal ContentControl? ColumnFilterPopupPlaceholder { get; set; }
        internal ColumnHeaderDockPanel? ColumnHeaderPanel { get; set; }
        #region Default Content
        protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
            base.OnApplyTemplate(e);
            // Handlers are detached from the previous thumb before the new template parts are
            // looked up; otherwise a replaced thumb would keep resizing the column.
            UnsubscribeElementsEvents();
            ResizeGrip = e.NameScope.Find<Thumb>(ResizeGripElementName);
            ColumnFilterPopupPlaceholder = e.NameScope.Find<ContentControl>(ColumnFilterPopupPlaceholderElementName);
            ColumnHeaderPanel = e.NameScope.Find<ColumnHeaderDockPanel>(ColumnHeaderPanelName);
            SubscribeElementsEvents();
            UpdateResizeGrip();
            // Passing true drops any popup built for the old template so it is rebuilt into the
            // new placeholder.
            UpdateColumnFilterPopup(true);
            UpdateColumnHeaderPanel();
        }
        void UnsubscribeElementsEvents() {
            if(ResizeGrip != null) {
                ResizeGrip.DragDelta -= OnResizeHeader;
                ResizeGrip.RemoveHandler(PointerPressedEvent, ResizeGrip_PointerPressed);
            }            
        }
        void SubscribeElementsEvents() {
            if(ResizeGrip != null) {
                ResizeGrip.DragDelta += OnResizeHeader;
                // Tunnel routing lets this handler see the press before the thumb itself processes
                // it.
                ResizeGrip.AddHandler(PointerPressedEvent, ResizeGrip_PointerPressed, RoutingStrategies.Tunnel);
            }
            
        }
        private void ResizeGrip_PointerPressed(object? sender, PointerPressedEventArgs e) {
            // A left-button double click on the grip asks the data control to best-fit the column
            // and marks the event handled so nothing else reacts to it.
            if(e.Properties.IsLeftButtonPressed && Column!.ActualAllowBestFit && e.ClickCount == 2) {
                e.Handled = true;
                Column?.DataControl?.BestFitCore(Column);
            }
        }
        #endregion

        #region Initialize/DeInitialize
        /// <summary>
        /// Setting Column raises ColumnProperty, which runs OnColumnChanged; DataContext lets
        /// template bindings target the column.
        /// </summary>
        protected internal virtual void Initialize(ColumnBase column) {
            Column = column;
            DataContext = column;
        }
        void OnColumnChanged() {
            UpdateHeaderContent();
            UpdateHeaderTemplate();
            UpdateAppearanceProperties();
            UpdateContextMenu();
            // True discards a filter popup created for the previous column.
            UpdateColumnFilterPopup(true);
        }
        internal void UpdateContextMenu() {
            if(DataControl == null)
                return;
            ToolbarManager.SetContextPopup(this, DataControl.ColumnMenuCore);
        }
        /// <summary>
        /// Clearing Column also runs OnColumnChanged with no column, which removes the filter popup
        /// and hides the filter; the context popup is cleared here because UpdateContextMenu
        /// returns early without a data control.
        /// </summary>
        protected internal virtual void DeInitialize() {
            Column = null;
            Content = null;
            ContentTemplate = null;
            DataContext = null;
            ToolbarManager.SetContextPopup(this, null);
        }
        #endregion
        #region Properties
        public void UpdateHeaderContent() {
            // In the column chooser, ColumnChooserHeader is shown when set and the caption
            // otherwise; in the header panel the caption is always used.
            Content = !IsInColumnChooser
                ? Column?.ActualCaption
                : Column?.ColumnChooserHeader ?? Column?.ActualCaption;
        }
        public void UpdateHeaderTemplate() {
            ContentTemplate = Column?.HeaderTemplate;
        }
        public void UpdateAppearanceProperties() {
            if(Column == null) return;
            HorizontalContentAlignment = Column.HeaderHorizontalAlignment;
            VerticalContentAlignment = Column.HeaderVerticalAlignment;
            UpdateVerticalLineVisibility();
            UpdateResizeGrip();
            UpdateSortIndicator();
            UpdateCheckBoxVisibility();
            FixedMode = Column.FixedMode;
        }
        /// <summary>
        /// The line shows only when the data control shows vertical lines, this header is not last
        /// and it sits in the header panel; a band separator also needs the line to be visible.
        /// </summary>
        public void UpdateVerticalLineVisibility() {
            IsVerticalLineVisible = DataControl?.ShowVerticalLinesCore == true && !isLast &&
                                    GetColumnHeaderPlacement(this) == ColumnHeaderPlacement.HeaderPanel;
            HasBandSeparator = IsVerticalLineVisible && Column?.HasBandSeparator == true;
        }
        public void UpdateCheckBoxVisibility() {
            // Check state is fetched only when the checkbox goes from hidden to visible; while it
            // stays visible, callers use UpdateCheckBoxCheckState.
            bool wasVisible = IsCheckBoxVisible;
            IsCheckBoxVisible = DataControl?.CanShowCheckBoxInColumnHeader(Column) ?? false;
            if(IsCheckBoxVisible && !wasVisible)
                UpdateCheckBoxCheckState();
        }
        public void UpdateCheckBoxCheckState() {
            checkBoxUpdateLocker.DoLockedAction(()=> IsChecked = DataControl?.GetCheckAllCheckBoxState(Column));
        }
        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
            base.OnPropertyChanged(change);
            // A user change sends a true or false value to the data control; an indeterminate null
            // value is not forwarded, and locked updates are ignored.
            if(change.Property == IsCheckedProperty && !checkBoxUpdateLocker.IsLocked) {
                if(IsChecked != null) {
                    DataControl?.SetCheckAllCheckBoxState(Column, IsChecked.Value);
                }
            }
            if(change.Property == ColumnProperty)
                OnColumnChanged();
        }
        #endregion
          #region ResizeGrip
        void UpdateResizeGrip() {
            if(ResizeGrip == null || Column == null) return;
            // The grip is never shown in the column chooser, whatever the column allows.
            ResizeGrip.IsVisible = Column.IsResizeGripVisible &&
                                   GetColumnHeaderPlacement(this) == ColumnHeaderPlacement.HeaderPanel;
        }
        /// <summary>
        /// Zero horizontal moves are skipped. For right-fixed columns the sign is flipped: a drag
        /// of X = -10 on a 100-wide column requests width 110, while in other modes it requests 90.
        /// </summary>
        void OnResizeHeader(object? sender, VectorEventArgs e) {
            if(MathUtils.IsZero(e.Vector.X) || Column == null || DataControl == null) return;
            double offset = e.Vector.X;
            if(FixedMode == FixedMode.Right) {
                offset = -offset;
            }
            DataControl.ResizeColumn(Column, Column.ActualWidth + offset);
        }
        #endregion
        #region SortIndicator
        public void UpdateSortIndicator() {
            // A null column or null sort direction clears both pseudo-classes.
            PseudoClasses.Set(":sortascending", Column?.SortDirection == ListSortDirection.Ascending);
            PseudoClasses.Set(":sortdescending", Column?.SortDirection == ListSortDirection.Descending);
        }
        protected override void OnPointerReleased(PointerReleasedEventArgs e) {
            // Captured before the base call, which resets IsPressed, so the sort below only runs
            // when the release ends a press on this header.
            bool wasPressed = IsPressed;
            base.OnPointerReleased(e);
            // Sorting stops when the editor refuses to close, a column is being dragged, or the
            // header is in the column chooser.
            if(DataControl == null || !DataControl.CloseEditor() 
                   || DataControl.DragColumn != null 
                   || GetColumnHeaderPlacement(this) == ColumnHeaderPlacement.ColumnChooser)
                return;
            if(Column == null || !DataControl.CanSortColumn(Column) || e.InitialPressMouseButton != MouseButton.Left) return;
            if(wasPressed) {
                // Key modifiers are passed through so the data control decides how the sort
                // changes.
                DataControl.ChangeColumnSortDirection(Column, e.KeyModifiers);
            }
        }
        #endregion

        internal PopupEditor? ColumnFilterPopup {
            get { return columnFilterPopup; }
            set {
                // An equal value returns at once, which keeps handlers from being attached twice
                // to the same popup.
                if(ColumnFilterPopup == value) return;
                if(ColumnFilterPopup != null) {
                    ColumnFilterPopup.PopupOpening -= OnColumnFilterPopupOpening;
                    // PopupClosed is wired only on the combo box filter editor; other popup
                    // editors get just the opening handler.
                    if(ColumnFilterPopup is ColumnHeaderFilterComboBoxEditor popup)
                        popup.PopupClosed -= ColumnFilterPopup_PopupClosed;
                }
                columnFilterPopup = value;
                if(ColumnFilterPopup != null) {
                    ColumnFilterPopup.PopupOpening += OnColumnFilterPopupOpening;
                    if(ColumnFilterPopup is ColumnHeaderFilterComboBoxEditor popup)
                        popup.PopupClosed += ColumnFilterPopup_PopupClosed;
                }
                OnColumnFilterPopupChanged();
            }
        }

        void OnColumnFilterPopupChanged() {
            if(ColumnFilterPopupPlaceholder == null)
                return;
            // A null popup clears the placeholder.
            ColumnFilterPopupPlaceholder.Content = ColumnFilterPopup;
        }
        void ColumnFilterPopup_PopupClosed(object? sender, ClosePopupEventArgs e) {
            // The opened flag is cleared before the filter data is told, then visibility is
            // recomputed without destroying the popup, so the button hides unless another
            // condition keeps it shown.
            if(DataControl != null && ColumnFilterPopup != null) {
                DataControl.IsColumnFilterPopupOpened = false;
                Column?.ColumnFilterData?.OnPopupClosed(ColumnFilterPopup, e);
            }
            UpdateColumnFilterPopup(false);
        }

        void OnColumnFilterPopupOpening(object? sender, OpeningPopupEventArgs e) {
            if(DataControl != null && ColumnFilterPopup != null) {
                // The filter data is notified before the data control's opened flag is set.
                Column?.ColumnFilterData?.OnPopupOpening(ColumnFilterPopup);
                DataControl.IsColumnFilterPopupOpened = true;
            }
        }
        protected override void OnPointerEntered(PointerEventArgs e) {
            base.OnPointerEntered(e);
            // Hover changes IsPointerOver, which GetIsFilterVisible reads.
            UpdateColumnFilterPopup(false);
        }
        protected override void OnPointerExited(PointerEventArgs e) {
            base.OnPointerExited(e);
            UpdateColumnFilterPopup(false);
        }
        /// <summary>
        /// The popup is created lazily, only when the filter is visible and none exists; a hidden
        /// filter keeps its popup unless filtering becomes unavailable or destroyFilterControl is
        /// true, which forces a fresh popup on the next show.
        /// </summary>
        internal void UpdateColumnFilterPopup(bool destroyFilterControl) {
            UpdateColumnHeaderPanel();
            if(!GetIsFilterAvailable()) {
                ColumnFilterPopup = null;
                IsFilterVisible = false;
                return;
            }
            if(destroyFilterControl)
                ColumnFilterPopup = null;
            IsFilterVisible = GetIsFilterVisible();
            if(IsFilterVisible && ColumnFilterPopup == null)
                ColumnFilterPopup = Column?.ColumnFilterData?.CreateFilterPopupControl();

        }

        void UpdateColumnHeaderPanel() {
            if(ColumnHeaderPanel != null) {
                // Overlap is set only for an unfiltered column in Auto button mode; with no column
                // the comparison is false.
                ColumnHeaderPanel.IsFilterOverlap = Column?.IsFiltered == false && DataControl?.ColumnFilterButtonDisplayModeCore == ColumnFilterButtonDisplayMode.Auto;
            }
        }

        /// <summary>
        /// Filtering needs a column, a placeholder, filtering allowed and header-panel placement,
        /// plus a DataType of exactly object or an ActualDataType assignable to IComparable: an int
        /// column passes, while a class column not implementing IComparable fails.
        /// </summary>
        bool GetIsFilterAvailable() {
            if(Column == null || ColumnFilterPopupPlaceholder == null)
                return false;
            if(!Column.ActualAllowColumnFiltering)
                return false;
            if(GetColumnHeaderPlacement(this) == ColumnHeaderPlacement.ColumnChooser) 
                return false;
            if(Column.DataType != typeof(object) && !Column.ActualDataType.IsAssignableTo(typeof(IComparable))) {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Checked in order: filtered column, open popup, Always display mode, then hover or an
        /// active drag. Callers reach this only after GetIsFilterAvailable has confirmed a column.
        /// </summary>
        bool GetIsFilterVisible() {
            if(Column!.IsFiltered)
                return true;
            if(ColumnFilterPopup?.IsPopupOpen == true) 
                return true;
            if(DataControl?.ColumnFilterButtonDisplayModeCore == ColumnFilterButtonDisplayMode.Always) 
                return true;
            return IsPointerOver || IsDragging || dragColumn is not null;
        }

        void ICellControl.UpdateAdditionalElements() {
            UpdateCheckBoxVisibility();
        }

        #region ISupportDragAndDrop

        bool ISupportDragAndDrop.CanStartDragOperation(PointerPressedEventArgs e) {
            // A drag is refused when committing the edit fails, when the press came from inside a
            // thumb such as the resize grip, or while a filter popup is open.
            if(DataControl?.CommitEditing() == false || e.Source is Interactive source && source.FindLogicalParent<Thumb>() != null || DataControl?.IsColumnFilterPopupOpened == true)
                return false;
            // Moving must be allowed, and the only visible column in the header panel cannot be
            // dragged; in the column chooser any movable column can.
            if(Column?.ActualAllowMoving == true && (GetColumnHeaderPlacement(this) != ColumnHeaderPlacement.HeaderPanel || DataControl?.VisibleColumns.Count != 1))
                return true;
            return false;
        }

        void ISupportDragAndDrop.OnDragOperationStarted() {
            // The column and its visible index are handed to the data control and its header
            // panel; completion restores index -1 and clears DragColumn. Both steps recompute the
            // filter button, because dragColumn affects its visibility.
            dragColumn = Column;
            if(dragColumn is not null && dragColumn.DataControl is not null) {
                dragColumn.DataControl.DragColumn = Column;
                dragColumn.DataControl.ColumnHeadersPanel.CurrentContainerIndex = dragColumn.ActualVisibleIndex;
            }
            this.UpdateColumnFilterPopup(false);
        }
        void ISupportDragAndDrop.OnDragOperationCompleted() {
            if(dragColumn is not null && dragColumn.DataControl is not null) {
                dragColumn.DataControl.DragColumn = null;
                dragColumn.DataControl.ColumnHeadersPanel.CurrentContainerIndex = -1;
            }
            dragColumn = null;
            this.UpdateColumnFilterPopup(false);
        }
        IDragElement? ISupportDragAndDrop.CreateDragElement(Point pointerOffset) {
            return Column?.DataControl?.CreateDragElement(this, pointerOffset);
        }
        bool ISupportDragAndDrop.IsSupportedDropTarget(IDropTarget target) {
            // Drops are accepted only by the header panel, group panel and column chooser targets.
            return (target is ColumnHeaderPanelDropTarget || target is GroupPanelDropTarget) ||
                target is ColumnChooserDropTarget;
        }
        Control ISupportDragAndDrop.DragSource => this;
        Control? ISupportDragAndDrop.VisualRoot => Column?.DataControl;
        Control? ISupportDragAndDrop.ExternalVisualRoot {
            get {
                // The chooser window is offered as an extra root only while the chooser is
                // visible.
                if(DataControl?.IsColumnChooserVisible != true) 
                    return null;
                return DataControl.ColumnChooser.Window;
            }
        }
        IDropTarget? ISupportDragAndDrop.EmptyAreaDropTarget {
            get { return DataControl?.EmptyAreaDropTarget; }
        }

        internal bool IsDragging {
            get { return isDragging; }
            // Sets the field and pseudo-class without raising a property change.
            set {
                isDragging = value;
                PseudoClasses.Set(":dragging", isDragging);
            }
        }
        #endregion ISupportDragAndDrop
        bool ICellControl.IsAutoWidth => Column?.Width.IsAuto == true;
        internal bool IsLast => isLast;
        bool IsFirst { get => isFirst; set => isFirst = value; }

        void ICellControl.UpdateContainerProperties(int index) {
            // Index 0 marks the first container.
            IsFirst = index == 0;
            UpdateIsLast();
            UpdateVerticalLineVisibility();
        }

        void UpdateIsLast() {
            // Fixed columns copy the column's IsLast. An unfixed last column counts as last only
            // with star columns or a right-fixed width above 0; with neither, isLast stays false
            // and its vertical line remains visible.
            if(Column.FixedMode != FixedMode.None) {
                isLast = Column.IsLast;
                return;
            }
            isLast = Column.IsLast && (DataControl.HasStarColumns || DataControl.FixedRightColumnWidthCore > 0d);
        }
    }
}
