/*
 * Row visual for one tree node. Initialize takes a TreeListNode and copies its content, visible
 * level and expansion, and UpdateAppearanceProperties pulls the indent, node image, expand button
 * and check box settings from the owning tree list control. IsExpanded and IsChecked are written
 * back to the node in OnPropertyChanged, so toggling them in the row's template changes the node.
 * Cell values are read and written through the control by node and column. The hierarchy column's
 * width includes the indent when it is laid out, and the indent is taken off again when its
 * measured auto width is reported.
 */
using Avalonia;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;

namespace Zenlavo.AvaloniaUI.Controls.TreeList.Visuals;
public class TreeListRowControl : DataRowControlBase {
    /// <summary>
    /// Each direct property is backed by a field below, and its setter goes through SetAndRaise,
    /// which raises a change only when the value actually differs.
    /// </summary>
    public static readonly DirectProperty<TreeListRowControl, bool> IsExpandedProperty =
        AvaloniaProperty.RegisterDirect<TreeListRowControl, bool>(nameof(IsExpanded), o => o.IsExpanded, (o, v) => o.IsExpanded = v);

    public static readonly DirectProperty<TreeListRowControl, bool?> IsCheckedProperty =
        AvaloniaProperty.RegisterDirect<TreeListRowControl, bool?>(nameof(IsChecked), o => o.IsChecked, (o, v) => o.IsChecked = v);

    public static readonly DirectProperty<TreeListRowControl, bool> ShowExpandButtonProperty =
        AvaloniaProperty.RegisterDirect<TreeListRowControl, bool>(nameof(ShowExpandButton), o => o.ShowExpandButton, (o, v) => o.ShowExpandButton = v);

    public static readonly DirectProperty<TreeListRowControl, bool> ShowNodeImageProperty =
        AvaloniaProperty.RegisterDirect<TreeListRowControl, bool>(nameof(ShowNodeImage), o => o.ShowNodeImage, (o, v) => o.ShowNodeImage = v);

    public static readonly DirectProperty<TreeListRowControl, bool> ShowNodeCheckBoxProperty =
        AvaloniaProperty.RegisterDirect<TreeListRowControl, bool>(nameof(ShowNodeCheckBox), o => o.ShowNodeCheckBox, (o, v) => o.ShowNodeCheckBox = v);

    public static readonly DirectProperty<TreeListRowControl, IImage?> ImageProperty =
        AvaloniaProperty.RegisterDirect<TreeListRowControl, IImage?>(nameof(Image), o => o.Image, (o, v) => o.Image = v);

    public static readonly DirectProperty<TreeListRowControl, int> IndentCountProperty =
        AvaloniaProperty.RegisterDirect<TreeListRowControl, int>(nameof(IndentCount), o => o.IndentCount, (o, v) => o.IndentCount = v);

    public static readonly DirectProperty<TreeListRowControl, bool> AllowIndeterminateCheckStateProperty =
        AvaloniaProperty.RegisterDirect<TreeListRowControl, bool>(nameof(AllowIndeterminateCheckState), o => o.AllowIndeterminateCheckState, (o, v) => o.AllowIndeterminateCheckState = v);

    bool showExpandButton;
    bool showNodeImage;
    bool showNodeCheckBox;
    bool isExpanded;
    bool allowIndeterminateCheckState;
    bool? isChecked;
    IImage? image;
    int indentCount;
    public bool ShowExpandButton {
        get => showExpandButton;
        set => SetAndRaise(ShowExpandButtonProperty, ref showExpandButton, value);
    }
    public bool ShowNodeImage {
        get => showNodeImage;
        set => SetAndRaise(ShowNodeImageProperty, ref showNodeImage, value);
    }
    public bool ShowNodeCheckBox {
        get => showNodeCheckBox;
        set => SetAndRaise(ShowNodeCheckBoxProperty, ref showNodeCheckBox, value);
    }
    public bool AllowIndeterminateCheckState {
        get => allowIndeterminateCheckState;
        set => SetAndRaise(AllowIndeterminateCheckStateProperty, ref allowIndeterminateCheckState, value);
    }
    public bool IsExpanded {
        get => isExpanded;
        set => SetAndRaise(IsExpandedProperty, ref isExpanded, value);
    }
    public bool? IsChecked {
        get => isChecked;
        set => SetAndRaise(IsCheckedProperty, ref isChecked, value);
    }
    public IImage? Image {
        get => image;
        set => SetAndRaise(ImageProperty, ref image, value);
    }
    public int IndentCount {
        get => indentCount;
        set => SetAndRaise(IndentCountProperty, ref indentCount, value);
    }
    /// <summary>
    /// Set in Initialize and cleared in DeInitialize; most members here return early or use
    /// defaults while it is null.
    /// </summary>
    public TreeListNode? Node { get; private set; }
    public TreeListControlBase? DataControl {
        get => base.DataControl as TreeListControlBase;
        set => base.DataControl = value;
    }
    protected internal override CellControl CreateCellControl() {
        return new TreeListCellControl(this);
    }
    /// <summary>
    /// Data that is not a TreeListNode leaves Node and Row null, level 0 and the row collapsed.
    /// Setting IsExpanded writes straight back to the node through OnPropertyChanged, and it is
    /// harmless because the value is the node's own. These are set before base.Initialize so the
    /// base sees them.
    /// </summary>
    protected internal override void Initialize(object? data) {
        Node = data as TreeListNode;
        Row = Node?.Content;
        Level = Node?.VisibleLevel ?? 0;
        IsExpanded = Node?.IsExpanded ?? false;
        base.Initialize(data);
    }
    protected internal override void DeInitialize() {
        base.DeInitialize();
        // The node is released only after the base deinitializes, so base code still sees it.
        Node = null;
    }
    protected internal override void UpdateAppearanceProperties() {
        if (DataControl == null) return;
        ShowNodeImage = DataControl.ShowNodeImages && Node != null;
        // Example: a node at Level 2 with AdditionalIndentCount 1 gets IndentCount 3.
        IndentCount = Level + DataControl.AdditionalIndentCount;
        base.UpdateAppearanceProperties();
        // The expand button and check box are refreshed after the base appearance update.
        UpdateExpandButtonVisibility();
        UpdateNodeCheckBox();
    }
    protected internal override void UpdateSelectionState() {
        base.UpdateSelectionState();
        // The node image is recomputed on every selection state update as well as on appearance
        // changes.
        UpdateNodeImage();
    }
    internal void UpdateNodeImage() {
        // ShowNodeImage comes from the last appearance update, so the image is null until that has
        // run with node images enabled.
        Image = ShowNodeImage ? GetNodeImage() : null;
    }
    internal void UpdateNodeCheckBox() {
        if (DataControl == null) return;
        ShowNodeCheckBox = DataControl.ShowNodeCheckBoxes;
        AllowIndeterminateCheckState = DataControl.AllowIndeterminateCheckState;
        UpdateNodeCheckBoxState();
    }
    internal void UpdateNodeCheckBoxState() {
        // If this differs from the current value, OnPropertyChanged passes it back to the node
        // through SetIsChecked.
        IsChecked = Node?.IsChecked;
    }
    protected internal virtual void UpdateExpandButtonVisibility() {
        ShowExpandButton = IsExpandButtonVisible();
    }
    /// <summary>
    /// The button is hidden when there is no control, expand buttons are off, there is no node, the
    /// node has no children, or the node is at level 0 while ShowRootIndent is off. A node that
    /// reports children but has none in Nodes shows it; otherwise it needs at least one visible
    /// child.
    /// </summary>
    bool IsExpandButtonVisible() {
        if (DataControl == null) return false;
        if (!DataControl.ShowExpandButtons || Node == null
            || !Node.HasChildren || (!DataControl.ShowRootIndent && Node.VisibleLevel == 0))
            return false;
        if (Node.Nodes.Count == 0)
            return true;
        return Node.HasVisibleChildren;
    }
    /// <summary>
    /// Image sources are tried in order: the control's selector, then a field named by
    /// NodeImageFieldName, then the node's own Image.
    /// </summary>
    IImage? GetNodeImage() {
        if (DataControl == null) {
            return null;
        }
        if (DataControl.NodeImageSelector != null) {
            return DataControl.NodeImageSelector.SelectImage(Node);
        }
        if (Node != null && !string.IsNullOrEmpty(DataControl.NodeImageFieldName)) {
            return DataControl.GetNodeImageByFieldName(Node, DataControl.NodeImageFieldName);
        }
        return Node?.Image;
    }
    protected internal override object? Key => Node;
    /// <summary>
    /// Expansion and check changes from the row are pushed to the node. Recursive checking follows
    /// the control's setting and is off when no control is attached.
    /// </summary>
    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
        base.OnPropertyChanged(change);
        if (change.Property == IsExpandedProperty) {
            if (Node != null)
                Node.IsExpanded = IsExpanded;
        } else if (change.Property == IsCheckedProperty) {
            if (Node != null)
                Node.SetIsChecked(IsChecked, false, DataControl?.AllowRecursiveNodeChecking ?? false);
        }
    }
    protected internal override object? GetCellValue(ColumnBase? column) {
        if (column == null || Node == null)
            return null;
        // The column is cast to TreeListColumn, which throws for any other column type.
        return DataControl?.GetCellValueCore(Node, (TreeListColumn)column);
    }
    protected internal override void SetCellValue(ColumnBase? column, object? value) {
        if (column == null || Node == null)
            return;
        DataControl?.SetCellValueCore(Node, (TreeListColumn)column, value);
    }
    protected internal override void OnEditorValueChanged(ColumnBase? column, object value) {
        if (column == null || Node == null)
            return;
        // The cell's current value is passed as the old value and the editor's value as the new
        // one.
        DataControl?.RaiseCellValueChanging(Node, column, DataControl.GetCellValueCore(Node, (TreeListColumn)column), value);
    }
    protected override double GetCellControlWidth(int index) {
        if (DataControl?.CanUseRowIndent(index) ?? false) {
            // Example: TotalIndentCount 3 and LevelIndent 16 widen an indent-capable cell by 48.
            return base.GetCellControlWidth(index) + DataControl.TotalIndentCount * LevelIndent;
        }
        return base.GetCellControlWidth(index);
    }
    protected override void OnCellControlMeasured(CellControl cellControl) {
        if (DataControl?.IsHierarchyColumn(cellControl.Column) ?? false) {
            // This subtracts the same indent that GetCellControlWidth adds, so the column's auto
            // width reflects only the content. Example: 148 desired minus 48 gives 100.
            cellControl.Column?.SetCellAutoWidth(cellControl.DesiredSize.Width - DataControl.TotalIndentCount * LevelIndent);
        } else {
            base.OnCellControlMeasured(cellControl);
        }
    }
    internal void UpdateContextMenu() {
        CellsPanel?.UpdateContainers(cellControl => {
            cellControl.UpdateContextMenu();
        });
    }
    internal void UpdateRowData() {
        // Cell data is refreshed before the image so a field-based node image reads the same row
        // data.
        UpdateCellsData();
        UpdateNodeImage();
    }
    protected internal override bool AllowContextMenu => true;
}
