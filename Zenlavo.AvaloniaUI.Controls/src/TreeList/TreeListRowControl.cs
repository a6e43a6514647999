/*
 * Displays one tree list node as a row and keeps the row in step with the node and its owning tree
 * list control. Initialize reads the node's content, visible level and expansion state. The Update
 * methods then copy the control's display settings into the expand button, image, checkbox and
 * indent properties. Changes to IsExpanded and IsChecked flow back into the node, and cell reads,
 * writes and edit notifications go through the owning control together with the node. The
 * hierarchy column's cell is widened by the indentation, and presses in the indent area are
 * swallowed when CloseEditor returns false.
 */
namespace Zenlavo.AvaloniaUI.Controls.TreeList {
	using Avalonia;
	using Avalonia.Input;
	using Avalonia.Media;
	using Zenlavo.AvaloniaUI.Controls.DataControl;
	using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;
	using Zenlavo.AvaloniaUI.Controls.Utils;

	public class TreeListRowControl : DataRowControlBase {
		public static readonly DirectProperty<TreeListRowControl, bool> IsExpandedProperty =
		   AvaloniaProperty.RegisterDirect<TreeListRowControl, bool>(nameof(IsExpanded),
			   o => o.IsExpanded, (o, v) => o.IsExpanded = v);
		public static readonly DirectProperty<TreeListRowControl, bool?> IsCheckedProperty =
		   AvaloniaProperty.RegisterDirect<TreeListRowControl, bool?>(nameof(IsChecked),
			   o => o.IsChecked, (o, v) => o.IsChecked = v);
		public static readonly DirectProperty<TreeListRowControl, bool> ShowExpandButtonProperty =
			AvaloniaProperty.RegisterDirect<TreeListRowControl, bool>(nameof(ShowExpandButton),
				o => o.ShowExpandButton, (o, v) => o.ShowExpandButton = v);
		public static readonly DirectProperty<TreeListRowControl, bool> ShowNodeImageProperty =
			AvaloniaProperty.RegisterDirect<TreeListRowControl, bool>(nameof(ShowNodeImage),
				o => o.ShowNodeImage, (o, v) => o.ShowNodeImage = v);
		public static readonly DirectProperty<TreeListRowControl, bool> ShowNodeCheckBoxProperty =
			AvaloniaProperty.RegisterDirect<TreeListRowControl, bool>(nameof(ShowNodeCheckBox),
				o => o.ShowNodeCheckBox, (o, v) => o.ShowNodeCheckBox = v);
		public static readonly DirectProperty<TreeListRowControl, IImage> ImageProperty =
			AvaloniaProperty.RegisterDirect<TreeListRowControl, IImage>(nameof(Image),
				o => o.Image, (o, v) => o.Image = v);
		public static readonly DirectProperty<TreeListRowControl, int> IndentCountProperty =
			AvaloniaProperty.RegisterDirect<TreeListRowControl, int>(nameof(IndentCount),
				o => o.IndentCount, (o, v) => o.IndentCount = v);

		public static readonly DirectProperty<TreeListRowControl, bool> AllowIndeterminateCheckStateProperty =
			AvaloniaProperty.RegisterDirect<TreeListRowControl, bool>(nameof(AllowIndeterminateCheckState),
				o => o.AllowIndeterminateCheckState, (o, v) => o.AllowIndeterminateCheckState = v);

		public TreeListRowControl() {
			// Registered for bubbling presses that an inner element has not already handled.
			this.AddHandler(PointerPressedEvent, OnPointerPressed, Avalonia.Interactivity.RoutingStrategies.Bubble, false);
		}

		bool showExpandButton;
		bool showNodeImage;
		bool showNodeCheckBox;
		bool isExpanded;
		bool allowIndeterminateCheckState;
		bool? isChecked;
		IImage image;
		int indentCount;

		public bool ShowExpandButton { get => showExpandButton; set => SetAndRaise(ShowExpandButtonProperty, ref showExpandButton, value); }
		public bool ShowNodeImage { get => showNodeImage; set => SetAndRaise(ShowNodeImageProperty, ref showNodeImage, value); }
		public bool ShowNodeCheckBox { get => showNodeCheckBox; set => SetAndRaise(ShowNodeCheckBoxProperty, ref showNodeCheckBox, value); }
		public bool AllowIndeterminateCheckState { get => allowIndeterminateCheckState; set => SetAndRaise(AllowIndeterminateCheckStateProperty, ref allowIndeterminateCheckState, value); }
		public bool IsExpanded { get => isExpanded; set => SetAndRaise(IsExpandedProperty, ref isExpanded, value); }
		public bool? IsChecked { get => isChecked; set => SetAndRaise(IsCheckedProperty, ref isChecked, value); }
		public IImage Image { get => image; set => SetAndRaise(ImageProperty, ref image, value); }
		public int IndentCount { get => indentCount; set => SetAndRaise(IndentCountProperty, ref indentCount, value); }

		public TreeListNode Node { get; private set; }
		public new TreeListControlBase DataControl {
			get => base.DataControl as TreeListControlBase;
			set => base.DataControl = value;
		}
		protected override CellControl CreateCellControl() => new TreeListCellControl();
		protected internal override void Initialize(object data, int index) {
			// Data that is not a TreeListNode yields a null Row, level 0 and a collapsed row.
			Node = data as TreeListNode;
			Row = Node?.Content;
			Level = Node?.VisibleLevel ?? 0;
			// Assigning IsExpanded also runs OnPropertyChanged, which writes the value back into
			// the node whenever it differs from the row's previous value.
			IsExpanded = Node?.IsExpanded ?? false;
			base.Initialize(data, index);
		}
		protected internal override void DeInitialize() {
			base.DeInitialize();
			// Cleared only after base.DeInitialize, so the base still sees the node.
			Node = null;
		}
		protected internal override void UpdateAppearanceProperties() {
			base.UpdateAppearanceProperties();
			UpdateExpandButtonVisibility();
			UpdateNodeImage();
			UpdateNodeCheckBox();
		}
		protected internal override void UpdateSelectionState() {
			base.UpdateSelectionState();
			// Only the image is refreshed here; ShowNodeImage and IndentCount keep the values set
			// by UpdateNodeImage.
			UpdateNodeImageCore();
		}
		internal void UpdateNodeImage() {
			if(DataControl == null) return;
			ShowNodeImage = DataControl.ShowNodeImages && Node != null;
			// For example, Level 2 with AdditionalIndentCount 1 gives three indent slots.
			IndentCount = Level + DataControl.AdditionalIndentCount;
			UpdateNodeImageCore();
		}
		internal void UpdateNodeCheckBox() {
			if(DataControl == null) return;
			ShowNodeCheckBox = DataControl.ShowNodeCheckBoxes;
			AllowIndeterminateCheckState = DataControl.AllowIndeterminateCheckState;
			UpdateNodeCheckBoxState();
		}
		internal void UpdateNodeCheckBoxState() {
			// A change here reaches OnPropertyChanged and is passed on to Node.SetIsChecked.
			IsChecked = Node?.IsChecked;
		}
		void UpdateNodeImageCore() => Image = ShowNodeImage ? GetNodeImage() : null;
		protected internal virtual void UpdateExpandButtonVisibility() => ShowExpandButton = IsExpandButtonVisible();
		bool IsExpandButtonVisible() {
			if(DataControl == null) return false;
			// Short-circuiting means Node.VisibleLevel is read only after the first test has
			// confirmed Node is non-null. Root-level nodes get no button when ShowRootIndent is
			// off.
			if(!(DataControl.ShowExpandButtons && Node != null && Node.HasChildren)
				|| (!DataControl.ShowRootIndent && Node.VisibleLevel == 0)) return false;
			// A node that reports children but has an empty Nodes collection still shows the
			// button; otherwise at least one child must be visible.
			if(Node.Nodes.Count == 0) return true;
			return Node.HasVisibleChildren;
		}
		IImage GetNodeImage() {
			if(DataControl == null) return null;
			// Image sources are tried in order: the selector, then the field-name lookup, then the
			// node's own Image.
			if(DataControl.NodeImageSelector != null) return DataControl.NodeImageSelector.SelectImage(Node);
			if(Node != null && !string.IsNullOrEmpty(DataControl.NodeImageFieldName))
				return DataControl.GetNodeImageByFieldName(Node, DataControl.NodeImageFieldName);
			return Node?.Image;
		}
		/// <summary>
		/// The node, not the row content, identifies this row.
		/// </summary>
		protected internal override object Key { get => Node; }
		protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
			// Base handling runs before the change is pushed into the node.
			base.OnPropertyChanged(change);
			if(change.Property == IsExpandedProperty) {
				if(Node != null) Node.IsExpanded = IsExpanded;
			}
			else if(change.Property == IsCheckedProperty) {
				// AllowRecursiveNodeChecking is passed through, falling back to false when no
				// DataControl is attached.
				if(Node != null) Node.SetIsChecked(IsChecked, false, DataControl?.AllowRecursiveNodeChecking ?? false);
			}
		}
		protected internal override object GetCellValue(ColumnBase column) {
			if(column == null || Node == null) return null;
			// column must be a TreeListColumn; any other type throws InvalidCastException from the
			// cast.
			return DataControl?.GetCellValueCore(Node, (TreeListColumn)column);
		}
		protected internal override void SetCellValue(ColumnBase column, object value) {
			if(column == null || Node == null) return;
			DataControl?.SetCellValueCore(Node, (TreeListColumn)column, value);
		}
		protected internal override void OnEditorValueChanged(ColumnBase column, object value) {
			if(column == null || Node == null) return;
			// Raised with the value currently in the node as the old value and the editor value as
			// the new one.
			DataControl?.RaiseCellValueChanging(Node, column, DataControl.GetCellValueCore(Node, (TreeListColumn)column), value);
		}
		protected override double GetCellControlWidth(int index) {
			// For example, a base width of 100 with TotalIndentCount 2 and LevelIndent 16 gives
			// 132.
			if(DataControl?.CanUseRowIndent(index) ?? false)
				return base.GetCellControlWidth(index) + DataControl.TotalIndentCount * LevelIndent;
			return base.GetCellControlWidth(index);
		}
		protected override void OnCellControlMeasured(CellControl cellControl) {
			// The hierarchy column's auto width excludes the indentation added in
			// GetCellControlWidth, so the indent is not counted twice; base handling is skipped
			// for that column.
			if(DataControl?.IsHierarchyColumn(cellControl.Column) ?? false)
				cellControl.Column?.SetAutoWidth(cellControl.DesiredSize.Width - DataControl.TotalIndentCount * LevelIndent);
			else
				base.OnCellControlMeasured(cellControl);
		}
		void OnPointerPressed(object sender, PointerPressedEventArgs e) {
			// Only presses whose source has a TreeListIndentPanel logical parent call CloseEditor;
			// if it returns false, the press is marked handled and stops bubbling.
			if(e.Source is Visual source && LogicalTreeHelper.FindLogicalParent<TreeListIndentPanel>(source, this) != null
				&& DataControl != null && !DataControl.CloseEditor()) {
				e.Handled = true;
			}
		}
		internal void UpdateContextMenu() {
			// When CellsPanel is null, nothing happens.
			CellsPanel?.UpdateContainers(cellControl => cellControl.UpdateContextMenu());
		}
		protected internal override bool AllowContextMenu => true;
	}
}
