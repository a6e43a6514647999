/*
 * Lays out ToolbarItem children in columns, up to three rows each in Classic command layout and
 * one row in Simplified, and shrinks them step by step when space runs short. MeasureOverride
 * walks the children once with a RibbonPageGroupLayoutInfo cursor and stores each item's row,
 * column width and position in its attached RibbonItemLayoutInfo, which ArrangeOverride then
 * reads. Runs of item groups get their own column, split into two or three balanced rows. The
 * panel height is measured once from a temporary button and kept on the RibbonControl for all of
 * its panels. Each Reduce call applies one shrinking step, partly based on CurrentLayout from the
 * last measure.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Zenlavo.AvaloniaUI.Controls.Bars;
using Zenlavo.AvaloniaUI.Controls.Bars.Utils;
using Zenlavo.AvaloniaUI.Controls.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Zenlavo.AvaloniaUI.Controls.Ribbon.Internal {
	public class RibbonPageGroupItemsPanel : Panel {
		/// <summary>
		/// Per-item layout record written during measure and read during arrange and reduction; the
		/// code dereferences it without a null check, so each child needs one before this panel
		/// measures.
		/// </summary>
		public static readonly AttachedProperty<RibbonItemLayoutInfo> LayoutInfoProperty =
			AvaloniaProperty.RegisterAttached<RibbonPageGroupItemsPanel, ToolbarItem, RibbonItemLayoutInfo>("LayoutInfo", null);
		public static readonly DirectProperty<RibbonPageGroupItemsPanel, RibbonCommandLayout> RibbonCommandLayoutProperty;
#region ctor
		static RibbonPageGroupItemsPanel() {
			// Values written through the property system reach an empty setter and leave the field
			// as is; only the internal CLR setter changes it, and SetAndRaise then raises the
			// change that OnPropertyChanged handles. Classic is the unset value.
			RibbonCommandLayoutProperty = RibbonControl.CommandLayoutProperty.AddOwner<RibbonPageGroupItemsPanel>(
				g => g.RibbonCommandLayout, (g, value) => { }, RibbonCommandLayout.Classic, Avalonia.Data.BindingMode.Default, false);
			AffectsMeasure<RibbonPageGroupItemsPanel>(RibbonCommandLayoutProperty);
		}
		public RibbonPageGroupItemsPanel() {
			
		}
		#endregion
		RibbonCommandLayout ribbonCommandLayout;
		public RibbonCommandLayout RibbonCommandLayout {
			get => ribbonCommandLayout;
			internal set => SetAndRaise(RibbonCommandLayoutProperty, ref ribbonCommandLayout, value);
		}
		RibbonPageGroupControl owner;
		internal RibbonPageGroupControl Owner {
			get => owner;
			set {
				// Setting the owner also registers this panel as the owner's PanelCore.
				owner = value;
				if(Owner != null)
					Owner.PanelCore = this;
			}
		}
		internal RibbonControl Ribbon { get; private set; }
		public static void SetLayoutInfo(ToolbarItem obj, RibbonItemLayoutInfo value) {
			obj.SetValue(LayoutInfoProperty, value);
		}
		public static RibbonItemLayoutInfo GetLayoutInfo(ToolbarItem obj) {
			return obj.GetValue(LayoutInfoProperty);
		}
		protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e) {
			base.OnAttachedToVisualTree(e);
			// Both ancestors are looked up again on each attach; measure and reduction dereference
			// Owner, while a null Ribbon makes measure fall back to the available height.
			Owner = VisualTreeHelper.FindVisualParent<RibbonPageGroupControl>(this);
			Ribbon = VisualTreeHelper.FindVisualParent<RibbonControl>(this);
		}
		protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
			base.OnPropertyChanged(change);
			if(change.Property == RibbonCommandLayoutProperty)
				OnCommandLayoutChanged(change);
		}
		/// <summary>
		/// Layout built by the last MeasureOverride; FindReducableButtonGroup reads its columns, so
		/// it is null until a measure has completed.
		/// </summary>
		protected internal RibbonPageGroupLayoutInfo CurrentLayout { get; private set; }
		/// <summary>
		/// Only a ToolbarItemGroup with ActAsItemGroup counts; other groups are laid out like
		/// ordinary items.
		/// </summary>
		bool IsItemGroup(Control item) {
			var group = item as ToolbarItemGroup;
			return group != null && group.ActAsItemGroup;
		}
#region Layout
		protected override Size MeasureOverride(Size availableSize) {
			// A zero height means it has not been computed for this ribbon yet; once set, every
			// later measure reuses it.
			if(Ribbon != null && Ribbon.PageGroupPanelHeight == 0)
				CalcPageGroupHeight(availableSize);
			// Measures every child with the height limited to the shared panel height, so
			// DesiredSize is ready for the column walk below.
			base.MeasureOverride(new Size(availableSize.Width, Ribbon != null ? Ribbon.PageGroupPanelHeight : availableSize.Height));
			RibbonPageGroupLayoutInfo info = new RibbonPageGroupLayoutInfo();
			info.Columns.Add(new RibbonPageGroupLayoutColumn(this));
			for(int i = 0; i < Children.Count; i++) {
				var item = (ToolbarItem)Children[i];
				if(item.Collapsed || !item.IsVisible)
					continue;
				// In Classic layout a run of consecutive item groups gets its own column;
				// LayoutItemGroups leaves info.Index on the run's last group, so the loop resumes
				// after it.
				if(Owner.RibbonCommandLayout != RibbonCommandLayout.Simplified && IsItemGroup(item)) {
					CompleteCurrentColumn(info, item, i);
					LayoutItemGroups(info);
					i = info.Index;
					continue;
				}
				if(ShouldMoveToNextColumn(info, item)) {
					InsertItemInNextColumn(info, item, i);
					continue;
				}
				InsertItemInNextRow(info, item, i);
			}
			FinishLayout(info);
			CurrentLayout = info;
			// Width is the sum of all columns; with a ribbon the reported height is always the
			// shared panel height.
			return new Size(info.Width, Ribbon != null ? Ribbon.PageGroupPanelHeight : info.Height);
		}
		/// <summary>
		/// Measures one small-mode button and multiplies its height by the row count, so a 22-pixel
		/// button gives 66 in Classic (three rows) and 22 in Simplified. The glyph size follows
		/// this panel's layout, the row count the owner's.
		/// </summary>
		void CalcPageGroupHeight(Size availableSize) {
			var height = RibbonCommandLayout == RibbonCommandLayout.Simplified ? Ribbon.GlyphSizeInSimplifiedLayout : Ribbon.SmallGlyphSize;
			var dummyButton = new ToolbarButtonItem() { IsInternal = true, Header = "Wg", GlyphSize = new Size(height, height), RibbonCommandLayout = RibbonCommandLayout, Glyph = Zenlavo.AvaloniaUI.Icons.Basic.Add, Ribbon = Ribbon };
			RibbonControl.SetDisplayMode(dummyButton, RibbonItemDisplayMode.Small);
			((Avalonia.Controls.ISetLogicalParent)dummyButton).SetParent(Owner);
			// The button gets Owner as logical parent and is added as a child so it measures like
			// a real item; it is detached and removed again before returning.
			Children.Add(dummyButton);
			dummyButton.InvalidateMeasure();
			dummyButton.Measure(availableSize);
			((Avalonia.Controls.ISetLogicalParent)dummyButton).SetParent(null);
			int rowsCount = Owner.RibbonCommandLayout == RibbonCommandLayout.Simplified ? 1 : 3;
			Ribbon.PageGroupPanelHeight = dummyButton.DesiredSize.Height * rowsCount;
			Children.Remove(dummyButton);
		}
		void LayoutItemGroups(RibbonPageGroupLayoutInfo info) {
			var cols = info.Columns;
			// A fresh column is opened for the run unless the current last column is still empty,
			// in which case that column is reused.
			if(cols[cols.Count - 1].Count > 0)
				info.Columns.Add(new RibbonPageGroupLayoutColumn(this) {
					StartIndex = info.Index,
					X = info.X,
				});
			// A fixed 2- or 3-row mode is used as set; in adaptive mode the GroupRowCount stored
			// on the run's first group decides, where 2 means two rows and anything else three.
			var mode = RibbonPageGroup.GetItemGroupLayoutMode(Children[info.Index]);
			if(mode == RibbonItemGroupLayoutMode.Layout2Rows)
				LayoutItemGroups2Row(info);
			else if(mode == RibbonItemGroupLayoutMode.Layout3Rows)
				LayoutItemGroups3Row(info);
			else if(GetGroupRowCount((ToolbarItem)Children[info.Index]) == 2)
				LayoutItemGroups2Row(info);
			else
				LayoutItemGroups3Row(info);
		}
		internal static int GetGroupRowCount(ToolbarItem item) { return GetLayoutInfo(item).GroupRowCount; }
		/// <summary>
		/// Tries every split of the run into three non-empty rows and keeps the one whose largest
		/// difference between adjacent row widths is smallest; the first best split wins ties.
		/// Example widths 20, 20, 20, 40: split 1+1+2 scores 40, 1+2+1 and 2+1+1 score 20, so rows
		/// hold 1, 2 and 1 groups.
		/// </summary>
		void LayoutItemGroups3Row(RibbonPageGroupLayoutInfo info) {
			int groupLastIndex = FindButtonGroupsLastIndex(info);
			int count = groupLastIndex - info.Index + 1;
			var cols = info.Columns;
			var layoutColumn = cols[cols.Count - 1];
			layoutColumn.StartIndex = info.Index;
			layoutColumn.Count = count;
			layoutColumn.X = info.X;
			// Fewer than three groups cannot fill three rows, so the two-row split is used
			// instead.
			if(count < 3) {
				LayoutItemGroups2Row(info);
				return;
			}
			double[] itemWidths = new double[count];
			int n = 0;
			for(int i = info.Index; i <= groupLastIndex; i++) {
				itemWidths[n] = Children[i].DesiredSize.Width;
				n++;
			}
			double diff = double.PositiveInfinity;
			int k1 = 0;
			int k2 = 0;
			for(int n1 = 1; n1 <= count - 2; n1++) {
				for(int n2 = 1; n2 <= count - n1 - 1; n2++) {
					for(int n3 = 1; n3 <= count - n1 - n2; n3++) {
						// n3 never exceeds count - n1 - n2, so only the last n3 of each inner loop
						// makes the sum equal count.
						if(n1 + n2 + n3 != count) {
							if(n1 + n2 + n3 > count)
								break;
							else
								continue;
						}
						double w1 = CalcTotalWidth(itemWidths, 0, n1);
						double w2 = CalcTotalWidth(itemWidths, n1, n2);
						double w3 = CalcTotalWidth(itemWidths, n1 + n2, n3);
						double tempDiff = Math.Max(Math.Abs(w2 - w1), Math.Abs(w3 - w2));
						if(tempDiff < diff) {
							diff = tempDiff;
							k1 = n1;
							k2 = n2;
						}
					}
				}
			}
			// Every row takes its height from the run's first group; the Y this passes to
			// LayoutRowCore is replaced during Classic arrange by AlignGroupItemsVertically.
			double height = Children[info.Index].DesiredSize.Height;
			int row2Index = info.Index + k1;
			int row3Index = row2Index + k2;
			double width1 = LayoutRowCore(info, info.Index, row2Index - 1, 3, 0, height);
			double width2 = LayoutRowCore(info, row2Index, row3Index - 1, 3, 1, height);
			double width3 = LayoutRowCore(info, row3Index, groupLastIndex, 3, 2, height);
			info.ColumnMaxWidth = Math.Max(width1, width2);
			info.ColumnMaxWidth = Math.Max(info.ColumnMaxWidth, width3);
			info.LastItem = (ToolbarItem)Children[groupLastIndex];
			info.Index = groupLastIndex;
			info.Height = Math.Max(info.Height, height * 3);
			layoutColumn.Width = info.ColumnMaxWidth;
		}
		/// <summary>
		/// Places items from startIndex to endIndex left to right from info.X on the given row,
		/// storing row, row count and position in each item's layout info; item groups also get
		/// their own width as column width and pass the row to their inner items. Returns the row's
		/// width, not its right edge.
		/// </summary>
		double LayoutRowCore(RibbonPageGroupLayoutInfo info, int startIndex, int endIndex, int rowCount, int row, double height) {
			double width = info.X;
			for(int i = startIndex; i <= endIndex; i++) {
				ToolbarItem item = (ToolbarItem)Children[i];
				RibbonItemLayoutInfo itemInfo = GetLayoutInfo(item);
				itemInfo.PageGroupRow = row;
				itemInfo.Position = new Point(width, height);
				itemInfo.GroupRowCount = rowCount;
				width += item.DesiredSize.Width;
				if(IsItemGroup(item)) {
					var group = (ToolbarItemGroup)item;
					itemInfo.ColumnWidth = item.DesiredSize.Width;
					foreach(var child in group.ItemsPanel.Children)
						SetRow((ToolbarItem)child, row);
				}
			}
			return width - info.X;
		}
		void SetRow(ToolbarItem item, int row) { GetLayoutInfo(item).PageGroupRow = row; }
		/// <summary>
		/// Starts with only the first group in the top row and moves groups up one at a time while
		/// the difference between the row widths does not grow; the last group always stays in the
		/// second row. Example widths 40, 30, 30, 20: 40 vs 80 (40), then 70 vs 50 (20), then 100
		/// vs 20 (80) stops, giving rows 40+30 and 30+20.
		/// </summary>
		void LayoutItemGroups2Row(RibbonPageGroupLayoutInfo info) {
			int groupLastIndex = FindButtonGroupsLastIndex(info);
			int count = groupLastIndex - info.Index + 1;
			var cols = info.Columns;
			var layoutColumn = cols[cols.Count - 1];
			layoutColumn.StartIndex = info.Index;
			layoutColumn.Count = count;
			layoutColumn.X = info.X;
			double w1 = Children[info.Index].DesiredSize.Width;
			// For a single-group run w2 is 0 and the loop does not run, so the second row holds
			// nothing and has width 0.
			double w2 = CalcTotalWidth((info.Index + 1), count - 1);
			double diff = Math.Abs(w2 - w1);
			int index = info.Index + 1;
			for(int i = info.Index + 1; i < groupLastIndex; i++) {
				double tempW1 = w1 + Children[i].DesiredSize.Width;
				double tempW2 = w2 - Children[i].DesiredSize.Width;
				double tempDiff = Math.Abs(tempW2 - tempW1);
				if(tempDiff > diff)
					break;
				else {
					diff = tempDiff;
					index = i + 1;
					w1 = tempW1;
					w2 = tempW2;
				}
			}
			double height = Children[info.Index].DesiredSize.Height;
			double width1 = LayoutRowCore(info, info.Index, index - 1, 2, 0, height);
			double width2 = LayoutRowCore(info, index, groupLastIndex, 2, 1, height);
			info.LastItem = (ToolbarItem)Children[groupLastIndex];
			info.ColumnMaxWidth = Math.Max(width1, width2);
			info.Index = groupLastIndex;
			// Like the three-row split, the column reserves three item heights.
			info.Height = Math.Max(info.Height, height * 3);
			layoutColumn.Width = info.ColumnMaxWidth;
		}
		double CalcTotalWidth(double[] widths, int start, int count) {
			double w = 0;
			for(int i = start; i < start + count; i++)
				w += widths[i];
			return w;
		}
		double CalcTotalWidth(int start, int count) {
			double w = 0;
			for(int i = start; i < start + count; i++)
				w += Children[i].DesiredSize.Width;
			return w;
		}
		/// <summary>
		/// Returns the index of the last item group in the consecutive run starting at info.Index,
		/// or the last child when the run reaches the end.
		/// </summary>
		int FindButtonGroupsLastIndex(RibbonPageGroupLayoutInfo info) {
			for(int i = info.Index; i < Children.Count; i++) {
				if(!IsItemGroup(Children[i]))
					return i - 1;
			}
			return Children.Count - 1;
		}
		Point GetPosition(ToolbarItem item) { return GetLayoutInfo(item).Position; }
		void SetPosition(ToolbarItem item, Point pos) {
			var info = GetLayoutInfo(item);
			info.Position = pos;
			SetLayoutInfo(item, info);
		}
		/// <summary>
		/// Closes the current column, shifting X and the total width by its widest item and
		/// restarting row counting; an empty column is left open. The closed column's width is set
		/// before UpdateLayoutInfoInColumn, which copies it to each of its items, and item, which
		/// starts the next column, is placed at the top.
		/// </summary>
		void CompleteCurrentColumn(RibbonPageGroupLayoutInfo info, ToolbarItem item, int index) {
			var cols = info.Columns;
			if(cols[cols.Count - 1].Count == 0)
				return;
			info.Index = index;
			info.X += info.ColumnMaxWidth;
			info.Width += info.ColumnMaxWidth;
			info.Column += 1;
			info.Row = 0;
			info.LastItem = item;
			SetPosition(item, new Point(info.X, 0));
			var c = info.Columns;
			c[c.Count - 1].Width = info.ColumnMaxWidth;
			UpdateLayoutInfoInColumn(info);
		}
		/// <summary>
		/// Gives each visible item of the last column its row (0, 1, 2 in order), the column's
		/// width and the column index; Classic columns of item groups are skipped because
		/// LayoutRowCore already set their rows and widths.
		/// </summary>
		void UpdateLayoutInfoInColumn(RibbonPageGroupLayoutInfo info) {
			var cols = info.Columns;
			var header = cols[cols.Count - 1];
			if(header.Count == 0)
				return;
			if(this.RibbonCommandLayout == RibbonCommandLayout.Classic && IsItemGroup(Children[header.StartIndex]))
				return;
			// i counts visible items while n walks the children, since the column's Count includes
			// only visible items.
			for(int i = 0, n = header.StartIndex; i < header.Count; n++) {
				ToolbarItem item = (ToolbarItem)Children[n];
				if(item.Collapsed || !item.IsVisible)
					continue;
				var itemInfo = GetLayoutInfo(item);
				itemInfo.PageGroupRow = i;
				itemInfo.ColumnWidth = header.Width;
				itemInfo.Column = info.Columns.Count - 1;
				i++;
			}
		}
		/// <summary>
		/// A trailing empty column, as when no child is visible, is dropped; otherwise it is closed
		/// like the others.
		/// </summary>
		void FinishLayout(RibbonPageGroupLayoutInfo info) {
			var cols = info.Columns;
			if(cols[cols.Count - 1].Count == 0) {
				info.Columns.RemoveAt(info.Columns.Count - 1);
				return;
			}
			cols[cols.Count - 1].Width = info.ColumnMaxWidth;
			info.Width += info.ColumnMaxWidth;
			info.Height = Math.Max(info.Height, info.Y);
			UpdateLayoutInfoInColumn(info);
		}
		/// <summary>
		/// Stacks the item at (X, Y) under the previous one in the current column, widening the
		/// column to its widest item. Example: small items 22 high at rows 0, 1, 2 get Y 0, 22 and
		/// 44, after which Row is 3 and the next item opens a column.
		/// </summary>
		void InsertItemInNextRow(RibbonPageGroupLayoutInfo info, ToolbarItem item, int index) {
			info.Index = index;
			SetRow(item, info.Row);
			info.Row += 1;
			var cols = info.Columns;
			var header = cols[cols.Count - 1];
			SetPosition(item, new Point(info.X, info.Y));
			info.ColumnMaxWidth = Math.Max(info.ColumnMaxWidth, item.DesiredSize.Width);
			info.Y += item.DesiredSize.Height;
			info.LastItem = item;
			info.Height = Math.Max(info.Height, info.Y);
			header.Count += 1;
			header.Width = info.ColumnMaxWidth;
		}
		/// <summary>
		/// The first placed item stays in the first column and Simplified gives every later item
		/// its own column. In Classic, item groups and large items start a new column, so does any
		/// item following one of them, an item showing a separator, or one arriving after a full
		/// third row.
		/// </summary>
		bool ShouldMoveToNextColumn(RibbonPageGroupLayoutInfo info, ToolbarItem item) {
			if(info.LastItem == null)
				return false;
			if(Owner.RibbonCommandLayout == RibbonCommandLayout.Simplified)
				return true;
			if(IsItemGroup(item) || item.CurrentRibbonDisplayMode == RibbonItemDisplayMode.Large)
				return true;
			if((info.LastItem != null && (IsItemGroup(info.LastItem) || info.LastItem.CurrentRibbonDisplayMode == RibbonItemDisplayMode.Large)) || item.ShowSeparator)
				return true;
			if(info.Row == 3)
				return true;
			return false;
		}
		/// <summary>
		/// The current column is closed first, using its old ColumnMaxWidth to advance X, before
		/// the width is reset to this item's; a new column is appended unless the last one is still
		/// empty. The item takes row 0 and the next one goes to row 1 at Y equal to this item's
		/// height.
		/// </summary>
		void InsertItemInNextColumn(RibbonPageGroupLayoutInfo info, ToolbarItem item, int index) {
			CompleteCurrentColumn(info, item, index);
			var cols = info.Columns;
			int lastCount = cols[cols.Count - 1].Count;
			if(lastCount > 0)
				info.Columns.Add(new RibbonPageGroupLayoutColumn(this) { StartIndex = index, X = info.X });
			var c = info.Columns;
			var header = c[c.Count - 1];
			header.StartIndex = index;
			header.Width = item.DesiredSize.Width;
			SetRow(item, 0);
			info.Row = 1;
			header.Count += 1;
			info.ColumnMaxWidth = item.DesiredSize.Width;
			header.X = info.X;
			info.Y = item.DesiredSize.Height;
		}
		#endregion
#region Arrange
		/// <summary>
		/// Item groups are aligned first because that rewrites their Y. Each child is arranged at
		/// its stored position with its column width; large items and all items in Simplified
		/// layout stretch to the panel height, the rest keep their desired height.
		/// </summary>
		protected override Size ArrangeOverride(Size finalSize) {
			AlignGroupItemsVertically(finalSize);
			for(int i = 0; i < Children.Count; i++) {
				var item = (ToolbarItem)Children[i];
				var info = GetLayoutInfo(item);
				double height = item.CurrentRibbonDisplayMode == RibbonItemDisplayMode.Large || RibbonCommandLayout == RibbonCommandLayout.Simplified ?
					finalSize.Height : item.DesiredSize.Height;
				item.Arrange(new Rect(info.Position.X, info.Position.Y, info.ColumnWidth, height));
			}
			return finalSize;
		}
		/// <summary>
		/// Spaces two- and three-row item groups evenly in the panel height, using the first
		/// group's height for all. Two rows: gap round((H - 2h) / 3), so H 66 and h 22 put rows at
		/// Y 7 and 36. Three rows: gap round((H - 3h) / 3), so H 72 and h 22 give Y 2, 26 and 50.
		/// </summary>
		void AlignGroupItemsVertically(Size finalSize) {
			if(Owner.RibbonCommandLayout == RibbonCommandLayout.Simplified)
				return;
			double diff = 0;
			double height2 = 0;
			double itemHeight = 0;
			for(int i = 0; i < Children.Count; i++) {
				if(IsItemGroup(Children[i])) {
					var group = (ToolbarItemGroup)Children[i];
					if(diff == 0) {
						itemHeight = group.DesiredSize.Height;
						diff = Math.Round((finalSize.Height - 2 * itemHeight) / 3);
						height2 = Math.Round((finalSize.Height - 3 * itemHeight) / 3);
					}
					var info = GetLayoutInfo(group);
					if(info.GroupRowCount == 2) {
						double height = info.PageGroupRow == 0 ? diff : diff * 2 + itemHeight;
						SetPosition(group, new Point(GetPosition(group).X, height));
					}
					else if(info.GroupRowCount == 3) {
						double height = info.PageGroupRow == 0 ? height2 : info.PageGroupRow == 1 ? height2 * 2 + itemHeight : height2 * 3 + itemHeight * 2;
						SetPosition(group, new Point(GetPosition(group).X, height));
					}
				}
			}
		}
#endregion
#region Move
		/// <summary>
		/// Applies one shrinking step per call and returns false when no step applies.
		/// </summary>
		public bool Reduce() {
			if(RibbonCommandLayout == RibbonCommandLayout.Simplified)
				return ReduceSimplified();
			return ReduceClassic();
		}
		/// <summary>
		/// Steps are tried in a fixed order and the first that succeeds ends the call: large items
		/// to small, small items to glyph-only, one gallery column less, an adaptive item-group
		/// column to three rows, then collapsing the whole page group.
		/// </summary>
		bool ReduceClassic() {
			if(ReduceGroupOfLargeButtons()) {
				InvalidateLayout();
				return true;
			}
			if(ReduceGroupOfSmallButtons()) {
				InvalidateLayout();
				return true;
			}
			if(ReduceGalleryItem()) {
				InvalidateLayout();
				return true;
			}
			if(ReduceButtonGroup()) {
				InvalidateLayout();
				return true;
			}
			if(CollapseGroup()) {
				InvalidateLayout();
				return true;
			}
			return false;
		}
		bool ReduceSimplified() {
			// Works from the last child back: the last item still shown is collapsed and the
			// owner's drop-down button is shown.
			for(int i = Children.Count - 1; i >= 0; i--) {
				var item = Children[i] as ToolbarItem;
				if(item != null && !item.Collapsed) {
					SetItemCollapsed(item, true);
					Owner.IsDropDownButtonVisible = true;
					InvalidateLayout();
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Hidden through opacity and hit testing, so the item stays a child; Collapsed makes
		/// MeasureOverride skip it. Shown again, the item's opacity goes back to its style's
		/// (a disabled item's is half).
		/// </summary>
		protected virtual void SetItemCollapsed(ToolbarItem item, bool value) {
			if(!value) {
				item.Collapsed = false;
				item.ClearValue(OpacityProperty);
				item.IsHitTestVisible = true;
				return;
			}
			item.Collapsed = true;
			item.Opacity = 0;
			item.IsHitTestVisible = false;
		}
		bool CollapseGroup() {
			// Only when the page group allows collapsing and is not yet collapsed, so this step
			// succeeds at most once until ResetReduceState.
			if(Owner.PageGroup.AllowCollapse && !Owner.PageGroup.IsCollapsed) {
				Owner.PageGroup.IsCollapsed = true;
				return true;
			}
			return false;
		}
		bool ReduceButtonGroup() {
			var column = FindReducableButtonGroup();
			if(column != null) {
				ReduceButtonGroup(column);
				return true;
			}
			return false;
		}
		/// <summary>
		/// Marks every group in the column for three rows; the next measure's adaptive branch in
		/// LayoutItemGroups reads this from the column's first group.
		/// </summary>
		void ReduceButtonGroup(RibbonPageGroupLayoutColumn column) {
			for(int i = column.StartIndex; i < column.StartIndex + column.Count; i++)
				SetGroupRowCount((ToolbarItem)Children[i], 3);
		}
		void SetGroupRowCount(ToolbarItem item, int groupRowCount) {
			var info = GetLayoutInfo(item);
			info.GroupRowCount = groupRowCount;
		}
		/// <summary>
		/// Uses the columns of the last measure, searching from the rightmost.
		/// </summary>
		RibbonPageGroupLayoutColumn FindReducableButtonGroup() {
			for(int i = CurrentLayout.Columns.Count - 1; i >= 0; i--) {
				var column = CurrentLayout.Columns[i];
				if(IsItemGroup(Children[column.StartIndex]) && CanReduceItemGroup(column))
					return column;
			}
			return null;
		}
		/// <summary>
		/// Only adaptive columns not already on three rows and holding more than two groups
		/// qualify. A group within one pixel of the column width already sets that width, and no
		/// split can make the column narrower than that group, so such a column is not reduced.
		/// </summary>
		bool CanReduceItemGroup(RibbonPageGroupLayoutColumn column) {
			var group = (ToolbarItemGroup)Children[column.StartIndex];
			if(RibbonPageGroup.GetItemGroupLayoutMode(group) != RibbonItemGroupLayoutMode.AdaptiveLayout || GetGroupRowCount(group) == 3)
				return false;
			if(column.Count <= 2)
				return false;
			for(int i = column.StartIndex; i < column.StartIndex + column.Count; i++) {
				if(Math.Abs(Children[i].DesiredSize.Width - column.Width) < 1)
					return false;
			}
			return true;
		}
		/// <summary>
		/// Takes one column from the rightmost gallery still above its MinColumnCount.
		/// </summary>
		bool ReduceGalleryItem() {
			var item = FindReducableGalleryItem();
			if(item != null) {
				item.ColumnCount -= 1;
				return true;
			}
			return false;
		}
		RibbonGalleryItem FindReducableGalleryItem() {
			for(int i = Children.Count - 1; i >= 0; i--) {
				var item = Children[i] as RibbonGalleryItem;
				if(item != null && item.ColumnCount > item.MinColumnCount)
					return item;
			}
			return null;
		}
		/// <summary>
		/// A run of three large items is preferred, since three small ones fill a Classic column's
		/// three rows; otherwise a run of two. Example: children Large, Large, Large, Small give a
		/// run of three at index 0, and all three become small.
		/// </summary>
		bool ReduceGroupOfLargeButtons() {
			var index = FindGroupOfItems(3, RibbonItemDisplayMode.Large, RibbonItemDisplayMode.Small);
			if(index != -1) {
				ReduceGroupOfItem(index, 3, RibbonItemDisplayMode.Small);
				return true;
			}
			index = FindGroupOfItems(2, RibbonItemDisplayMode.Large, RibbonItemDisplayMode.Small);
			if(index != -1) {
				ReduceGroupOfItem(index, 2, RibbonItemDisplayMode.Small);
				return true;
			}
			return false;
		}
		/// <summary>
		/// Same search one step further down: small items become glyph-only.
		/// </summary>
		bool ReduceGroupOfSmallButtons() {
			var index = FindGroupOfItems(3, RibbonItemDisplayMode.Small, RibbonItemDisplayMode.SmallGlyph);
			if(index != -1) {
				ReduceGroupOfItem(index, 3, RibbonItemDisplayMode.SmallGlyph);
				return true;
			}
			index = FindGroupOfItems(2, RibbonItemDisplayMode.Small, RibbonItemDisplayMode.SmallGlyph);
			if(index != -1) {
				ReduceGroupOfItem(index, 2, RibbonItemDisplayMode.SmallGlyph);
				return true;
			}
			return false;
		}
		void ReduceGroupOfItem(int startIndex, int count, RibbonItemDisplayMode nextMode) {
			for(int i = startIndex; i < startIndex + count; i++)
				((ToolbarItem)Children[i]).CurrentRibbonDisplayMode = nextMode;
			InvalidateLayout();
		}
		/// <summary>
		/// Invalidates the panel and page group through the helper, doing nothing when both already
		/// need a measure.
		/// </summary>
		internal void InvalidateLayout() {
			if(IsMeasureValid || Owner.PageGroup.IsMeasureValid)
				MxLayoutHelper.InvalidateMeasure(this, Owner.PageGroup);
		}
		/// <summary>
		/// Searches from the right, so the rightmost run shrinks first; Count - 2 is the last start
		/// where a run of two fits.
		/// </summary>
		int FindGroupOfItems(int desiredCount, RibbonItemDisplayMode current, RibbonItemDisplayMode desiredNext) {
			for(int i = Children.Count - 2; i >= 0; i--) {
				if(IsGroupOfItems(i, desiredCount, current, desiredNext))
					return i;
			}
			return -1;
		}
		/// <summary>
		/// Counts consecutive items from startIndex that are in mode current and list desiredNext
		/// among their available modes, stopping at an item group or a mismatch; true only when the
		/// count reaches desiredCount.
		/// </summary>
		bool IsGroupOfItems(int startIndex, int desiredCount, RibbonItemDisplayMode current, RibbonItemDisplayMode desiredNext) {
			int count = 0;
			for(int i = startIndex; i < Children.Count; i++) {
				var item = (ToolbarItem)Children[i];
				if(IsItemGroup(item))
					break;
				var modes = item.GetAvailableRibbonDisplayModes();
				if(item.CurrentRibbonDisplayMode != current || !modes.HasFlag(desiredNext))
					break;
				count++;
				if(count == desiredCount)
					break;
			}
			return count == desiredCount;
		}
#endregion
#region ResetReduceState
		/// <summary>
		/// Undoes every reduction step: expands the page group, hides the drop-down button, shows
		/// collapsed items again and resets each item's ribbon layout state.
		/// </summary>
		internal void ResetReduceState() {
			Owner.PageGroup.IsCollapsed = false;
			Owner.IsDropDownButtonVisible = false;
			MxLayoutHelper.InvalidateMeasure(this, Owner.PageGroup);
			foreach(ToolbarItem item in Children) {
				SetItemCollapsed(item, false);
				item.ResetRibbonLayoutState();
			}
		}
		#endregion
		internal static int GetRow(ToolbarItem item) { return GetLayoutInfo(item).PageGroupRow; }
		/// <summary>
		/// Invalidates measure and passes the new layout to every ToolbarItem child.
		/// </summary>
		void OnCommandLayoutChanged(AvaloniaPropertyChangedEventArgs change) {
			MxLayoutHelper.InvalidateMeasure(this, Owner.PageGroup);
			RibbonCommandLayout rCommandLayout = change.GetNewValue<RibbonCommandLayout>();
			foreach(var child in Children) {
				ToolbarItem toolbarItem = child as ToolbarItem;
				if(toolbarItem != null)
					toolbarItem.RibbonCommandLayout = rCommandLayout;
			}
		}
		/// <summary>
		/// Cursor carried through one measure pass: X is the current column's left edge, Y the
		/// bottom of its last item, Row the next row, ColumnMaxWidth its widest item so far, Width
		/// the total of closed columns, Index the last child handled and LastItem the last item
		/// placed.
		/// </summary>
		public class RibbonPageGroupLayoutInfo {
			public int Row { get; set; }
			public int Column { get; set; }
			public double X { get; set; }
			public double Y { get; set; }
			public double ColumnMaxWidth { get; set; }
			public ToolbarItem LastItem { get; set; }
			public double Height { get; set; }
			public double Width { get; set; }
			public int Index { get; set; }
			public List<RibbonPageGroupLayoutColumn> Columns { get; } = new List<RibbonPageGroupLayoutColumn>();
		}
	}
}
