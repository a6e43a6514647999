using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Presenters;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Platform.Storage;
using Avalonia.Automation.Peers;
using Zenlavo.AvaloniaUI.Controls.Data;
using Zenlavo.AvaloniaUI.Controls.Data.Filtering;
using Zenlavo.AvaloniaUI.Controls.Data.Filtering.Internal;
using Zenlavo.AvaloniaUI.Controls.DataControl.Data;
using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;
using Zenlavo.AvaloniaUI.Controls.DataGrid;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using System.Text;
using System.Threading.Tasks;
using Point = Avalonia.Point;
using Size = Avalonia.Size;
using Path = System.IO.Path;
using Colors = Avalonia.Media.Colors;
using Zenlavo.DocumentProcessing.Exports;
using Zenlavo.AvaloniaUI.Editors.InplaceEditing;
using Avalonia.Controls.Mixins;
using Avalonia.Threading;
#if !__IOS
using Microsoft.Win32;
#endif

namespace Zenlavo.AvaloniaUI.Controls.DataControl {
	public abstract partial class DataControlBase : TemplatedControl, ISortedInfoCollectionOwner, IBandsOwner {
		public static readonly StyledProperty<double> RowLevelIndentProperty =
		AvaloniaProperty.Register<DataControlBase, double>(nameof(RowLevelIndent), defaultValue: 0);
		public static readonly StyledProperty<double> RowMinHeightProperty =
			AvaloniaProperty.Register<DataControlBase, double>(nameof(RowMinHeight), defaultValue: 29);
		public static readonly StyledProperty<bool> AllowEditingProperty =
			AvaloniaProperty.Register<DataControlBase, bool>(nameof(AllowEditing), defaultValue: true);
		public static readonly StyledProperty<EditorShowMode> EditorShowModeProperty =
			AvaloniaProperty.Register<DataControlBase, EditorShowMode>(nameof(EditorShowMode), defaultValue: EditorShowMode.PointerPressed);
		public static readonly StyledProperty<EditorButtonShowMode> EditorButtonShowModeProperty =
			AvaloniaProperty.Register<DataControlBase, EditorButtonShowMode>(nameof(EditorButtonShowMode),
				defaultValue: EditorButtonShowMode.ShowOnlyInEditor);
		public static readonly StyledProperty<bool?> AllowImmediateEditorValuePostingProperty =
			AvaloniaProperty.Register<DataControlBase, bool?>(nameof(AllowImmediateEditorValuePosting), defaultValue: default);
		public static readonly StyledProperty<SearchPanelDisplayMode> SearchPanelDisplayModeProperty =
			AvaloniaProperty.Register<DataControlBase, SearchPanelDisplayMode>(nameof(SearchPanelDisplayMode), defaultValue: SearchPanelDisplayMode.HotKey);
		public static readonly StyledProperty<bool> IsSearchPanelVisibleProperty =
			AvaloniaProperty.Register<DataControlBase, bool>(nameof(IsSearchPanelVisible), defaultValue: false);
		public static readonly StyledProperty<bool> ShowSearchPanelCloseButtonProperty =
			AvaloniaProperty.Register<DataControlBase, bool>(nameof(ShowSearchPanelCloseButton), defaultValue: true);
		public static readonly StyledProperty<bool> SearchPanelHighlightResultsProperty =
			AvaloniaProperty.Register<DataControlBase, bool>(nameof(SearchPanelHighlightResults), defaultValue: true);
		public static readonly StyledProperty<bool> ShowItemsSourceErrorsProperty =
			AvaloniaProperty.Register<DataControlBase, bool>(nameof(ShowItemsSourceErrors), defaultValue: true);
		public static readonly StyledProperty<bool> ValidateCellValuesOnShowAndUpdateProperty =
			AvaloniaProperty.Register<DataControlBase, bool>(nameof(ValidateCellValuesOnShowAndUpdate), defaultValue: false);
		public static readonly StyledProperty<bool> IsColumnChooserVisibleProperty =
			AvaloniaProperty.Register<DataControlBase, bool>(nameof(IsColumnChooserVisible), defaultValue: false);
		public static readonly StyledProperty<RowSelectionMode> SelectionModeProperty =
			AvaloniaProperty.Register<DataControlBase, RowSelectionMode>(nameof(SelectionMode), defaultValue: RowSelectionMode.Single);
		public static readonly StyledProperty<bool> KeepSelectedOnClickProperty =
			AvaloniaProperty.Register<DataControlBase, bool>(nameof(KeepSelectedOnClick), defaultValue: false);
		public static readonly DirectProperty<DataControlBase, IList> SelectedItemsProperty =
			ListBox.SelectedItemsProperty.AddOwner<DataControlBase>(o => o.SelectedItems, (o, v) => o.SelectedItems = v);
		public static readonly StyledProperty<bool> IsFilterEnabledProperty =
			AvaloniaProperty.Register<DataControlBase, bool>(nameof(IsFilterEnabled), defaultValue: true);
		public static readonly DirectProperty<DataControlBase, IEnumerable> ItemsSourceProperty =
			AvaloniaProperty.RegisterDirect<DataControlBase, IEnumerable>(
				nameof(ItemsSource),
				o => o.ItemsSource,
				(o, v) => o.ItemsSource = v);
		public static readonly DirectProperty<DataControlBase, object> FocusedItemProperty =
			AvaloniaProperty.RegisterDirect<DataControlBase, object>(
				nameof(FocusedItem),
				o => o.FocusedItem,
				(o, v) => o.FocusedItem = v,
				defaultBindingMode: BindingMode.TwoWay);
		public static readonly DirectProperty<DataControlBase, Control> ActiveEditorProperty =
			AvaloniaProperty.RegisterDirect<DataControlBase, Control>(
				nameof(ActiveEditor),
				o => o.ActiveEditor);
		public static readonly DirectProperty<DataControlBase, string> FilterStringProperty =
			AvaloniaProperty.RegisterDirect<DataControlBase, string>(nameof(FilterString),
				o => o.FilterString,
				(o, v) => o.FilterString = v);
		public static readonly DirectProperty<DataControlBase, string> SearchTextProperty =
			AvaloniaProperty.RegisterDirect<DataControlBase, string>(nameof(SearchText),
				o => o.SearchText,
				(o, v) => o.SearchText = v);
		public static readonly StyledProperty<TextSortMode> TextSortModeProperty =
			AvaloniaProperty.Register<DataControlBase, TextSortMode>(nameof(TextSortMode),
				defaultValue: TextSortMode.Alphabetical);
		public static readonly StyledProperty<bool> AutoScrollToFocusedRowProperty =
			AvaloniaProperty.Register<DataControlBase, bool>(nameof(AutoScrollToFocusedRow),
				defaultValue: true);
		public static readonly AttachedProperty<bool> IsFocusWithinProperty =
			AvaloniaProperty.RegisterAttached<DataControlBase, Control, bool>(
				"IsFocusWithin", defaultValue: false, inherits: true);
		public static readonly RoutedEvent<RoutedEventArgs> StartSortingEvent =
			RoutedEvent.Register<DataControlBase, RoutedEventArgs>(nameof(StartSorting), RoutingStrategies.Direct);
		public static readonly RoutedEvent<RoutedEventArgs> EndSortingEvent =
			RoutedEvent.Register<DataControlBase, RoutedEventArgs>(nameof(EndSorting), RoutingStrategies.Direct);
		public static readonly RoutedEvent<RoutedEventArgs> FilterChangedEvent =
			RoutedEvent.Register<DataControlBase, RoutedEventArgs>(nameof(FilterChanged), RoutingStrategies.Direct);
		void OnColumnCollectionChanged(object? s, NotifyCollectionChangedEventArgs e) {
			OnColumnCollectionChanged(e);
		}
		void ViewportSizeChanged(Size x) {
			ViewportWidth = Math.Floor(x.Width);
		}
		void OnUIUpdated() {
			FocusedElementAdornerPanel?.UpdateFocusedElements();
			FocusedElementAdornerPanel?.InvalidateArrange();
		}

		internal static IEnumerable<string> SplitBandName(string bandName) {
			StringBuilder builder = new();
			int currentIndex = 0;
			while(currentIndex < bandName.Length) {
				char ch = bandName[currentIndex];
				if(ch == '/') {
					if(currentIndex < bandName.Length - 1 && bandName[currentIndex + 1] == '/') {
						builder.Append('/');
						currentIndex += 2;
					} else {
						yield return builder.ToString();
						builder.Clear();
						currentIndex++;
						continue;
					}
				} else {
					builder.Append(ch);
					currentIndex++;
				}
				if(currentIndex == bandName.Length)
					yield return builder.ToString();
			}
		}
		internal static string? GetDisplayAttributeGroupName(PropertyDescriptor propertyDescriptor) {
			var displayAttribute = propertyDescriptor.Attributes.OfType<DisplayAttribute>().FirstOrDefault();
			return displayAttribute?.GetGroupName();
		}
		internal static ColumnBase FindColumn(string name, Dictionary<string, ColumnBase> nameToColumnMap) {
			if(string.IsNullOrEmpty(name))
				return null!;
			if(!nameToColumnMap.TryGetValue(name, out ColumnBase? column))
				return null!;
			return column;
		}
		ColumnBase GetColumn(string fieldName) {
			if(string.IsNullOrEmpty(fieldName))
				return null!;
			return ColumnsCore[fieldName];
		}
		internal static FunctionExpressionNode? GetContainsRootExpression(ExpressionNode node, AutoFilterCondition condition) {
			if(condition == AutoFilterCondition.DoesNotContain && node is UnaryExpressionNode unaryNode)
				return unaryNode.Operand as FunctionExpressionNode;
			return node as FunctionExpressionNode;
		}
		int GetVisibleIndex(string fieldName) {
			return fieldName != null ? (ColumnsCore[fieldName]?.VisibleIndex ?? -1) : -1;
		}
	}
	public class DragDropData {
		readonly IDataTransfer dataObject;
		internal DragDropData(IDataTransfer dataObject) {
			this.dataObject = dataObject;
		}
		public IDataTransfer DataTransfer => dataObject;

		internal IDataTransfer GetData() => dataObject;
		public bool Contains(string dataFormat) {
			DataFormat? format = FindDataFormatByIdentifier(dataFormat);
			return format != null && dataObject.Contains(format);
		}
		public object? Get(string dataFormat) {
			var dataFormatByIdentifier = FindDataFormatByIdentifier(dataFormat);
			if(dataFormatByIdentifier == null)
				return null;
			IDataTransferItem? item = dataObject.GetItems(dataFormatByIdentifier).FirstOrDefault();
			if(item == null)
				return null;
			return item.TryGetRaw(dataFormatByIdentifier);
		}
		public IEnumerable<string> GetDataFormats() {
			return dataObject.Formats.Select(x => x.Identifier);
		}
		public void Set(string dataFormat, object value) {
			var item = new DataTransferItem();
			if(dataFormat == "Text" && value is string text)
				item.Set(DataFormat.Text, text);
			else if((dataFormat == "FileNames" || dataFormat == "File") && value is IStorageItem storageItem)
				item.Set(DataFormat.File, storageItem);
			else if(value is byte[] bytes) {
				DataFormat<byte[]> format = DataFormat.CreateBytesPlatformFormat(dataFormat);
				item.Set(format, bytes);
			} else
				throw new ArgumentException($"Cannot set data for format {dataFormat}.");
			(dataObject as DataTransfer)?.Add(item);
		}
		DataFormat? FindDataFormatByIdentifier(string dataFormat) {
			return dataObject.Formats.FirstOrDefault(format => string.Equals(format.Identifier, dataFormat, StringComparison.OrdinalIgnoreCase));
		}
	}
	public class CellEditorOwner : InplaceEditorOwnerBase {
		public CellEditorOwner(DataControlBase dataControl)
			: base(dataControl) {
		}
		protected DataControlBase DataControl => (DataControlBase)Owner;
		protected CellControl? FocusedCell => DataControl.FocusedCell;
		protected override Control? ActiveEditor => DataControl.ActiveEditor;
		protected override Visual? VisualRoot => DataControl.RenderRoot;
		protected override InplaceEditorBase? FocusedEditor => FocusedCell?.CellEditor;
		protected override bool CanReopenEditor => FocusedCell != null;
		protected override bool CanShowEditor => DataControl.CanShowEditor();
		protected override bool ActualAllowEditing => DataControl.ActualAllowEditing || (FocusedCell?.IsAutoFilterRowCell ?? false);
		protected override void HideEditorCore() {
			FocusedCell?.HideEditor();
		}
		protected override bool PostEditorCore() {
			if(FocusedCell != null)
				return FocusedCell.PostEditor();
			return false;
		}
		protected override void ShowEditorCore(bool focus) {
			FocusedCell?.ShowEditor(focus);
		}
		protected override bool ShowEditorOnPointerReleased => DataControl.ActualEditorShowMode == EditorShowMode.PointerReleased ||
			DataControl.ActualEditorShowMode == EditorShowMode.PointerReleasedInFocusedCell;
		protected override bool PerformNavigation(PointerPressedEventArgs e, InplaceEditorBase editor) {
			var focusedCell = FocusedCell;
			DataControl.ProcessPointerPressedOnCell(e, editor);
			if(FocusedCell?.CellEditor != editor)
				return false;
			return DataControl.ActualEditorShowMode == EditorShowMode.PointerPressed ||
				DataControl.ActualEditorShowMode == EditorShowMode.PointerReleased || (FocusedCell == focusedCell);
		}
		protected override bool ProcessRowControlNavigation(KeyEventArgs e) {
			return false;
		}
		protected override Task CopyFocusedRowToClipboard() {
			return DataControl.CopyToClipboardAsync();
		}
		protected override void ProcessNavigationKeyCore(KeyEventArgs e) {
			DataControl.NavigationController.ProcessKey(e);
		}
		protected override bool IsNavigationKey(Key key, KeyModifiers keyModifiers) {
			return DataControl.IsNavigationKey(key, keyModifiers);
		}
	}
	public class ExportProgressEventArgs : EventArgs {
		public int ProgressPercentage { get; internal set; }
	}
	public class ColumnDisplayTextEventArgs : EventArgs {
		public ColumnDisplayTextEventArgs(object dataRow, string column) {
			DataRow = dataRow;
			Column = column;
		}
		public object DataRow { get; init; }
		public string Column { get; init; }
		public string DisplayText { get; set; }
	}
	public class ExportOptions {
		public bool? ShowColumnHeaders { get; set; }
		public event EventHandler<ExportProgressEventArgs>? ExportProgress;
		internal void RaiseExportProgress(ExportProgressEventArgs e) {
			ExportProgress?.Invoke(this, e);
		}
		internal bool HasExportProgressSubscriber => ExportProgress != null;
	}
	public class XlsxExportOptions : ExportOptions {
		public bool? ShowBands { get; set; }
		public TextExportMode TextExportMode { get; set; }
		public bool? ShowHorizontalLines { get; set; }
		public bool? ShowVerticalLines { get; set; }
		public System.Globalization.CultureInfo? DocumentCulture { get; set; }
		public bool AllowFixedColumnHeaderPanel { get; set; } = true;
		public bool AllowGrouping { get; set; } = true;
		public bool ApplyFormattingToEntireColumn { get; set; } = true;
	}
	public class PageExportOptions : ExportOptions {
		public bool? ShowBands {
			get;
			set;
		}
		public bool FitToPageWidth {
			get;
			set;
		}
		public bool Landscape {
			get;
			set;
		}
		public event EventHandler<ColumnDisplayTextEventArgs>? ColumnDisplayText;
		public Zenlavo.DocumentProcessing.Printing.PaperKind PaperKind {
			get;
			set;
		} = Zenlavo.DocumentProcessing.Printing.PaperKind.A4;
		public Zenlavo.DocumentProcessing.Printing.Margins Margins {
			get;
			set;
		} = new Zenlavo.DocumentProcessing.Printing.Margins();
		public string PageRange {
			get;
			set;
		} = string.Empty;
		internal void RaiseColumnDisplayText(ColumnDisplayTextEventArgs e) {
			ColumnDisplayText?.Invoke(this, e);
		}
	}
	public class ImageExportOptions : PageExportOptions {
		public MxImageFormat Format {
			get;
			set;
		} = MxImageFormat.Jpg;
		public Avalonia.Media.Color PageBorderColor {
			get;
			set;
		} = Avalonia.Media.Colors.Black;
		public int PageBorderWidth {
			get;
			set;
		} = 1;
	}
}
