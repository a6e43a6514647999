/*
 * Hosts two content panels split by a draggable splitter, laid out as three layout definitions
 * inside the templated main container: first panel, auto-sized splitter, second panel. One chosen
 * panel can collapse to zero width and expand back. OnApplyTemplate finds the parts, builds the
 * definitions and hooks the splitter's drag events. A drag that leaves the collapse panel under
 * the close threshold collapses it, and a press without movement toggles it. IsCollapsed (two-way
 * by default) and the internal IsPanelCollapsed are kept in step by ChangePanelExpandState, and
 * widths from before a collapse are saved and restored on expand.
 */
using System.Linq;
using System;
using Zenlavo.AvaloniaUI.Controls.Common;
using Avalonia;
using System.Collections.Generic;
using System.Reactive.Disposables;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Shapes;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.LogicalTree;
using Avalonia.Media;
using Point = Avalonia.Point;
using Rectangle = Avalonia.Controls.Shapes.Rectangle;
using Zenlavo.AvaloniaUI.Controls.Editors.Internal;
using Zenlavo.AvaloniaUI.Controls.Common.Internal;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Vector = Avalonia.Vector;


#nullable enable
namespace Zenlavo.AvaloniaUI.Controls.Editors
{
    public class SplitContainerControl : TemplatedControl {
		/// <summary>
		/// Pair of widths to restore on expand: Expanded goes to the panel that stays visible and
		/// Collapsed to the panel that closes.
		/// </summary>
		private class ExpandCollapseState
		{
			public readonly GridLength Expanded;
			public readonly GridLength Collapsed;

			public ExpandCollapseState(GridLength expanded, GridLength collapsed)
			{
				this.Expanded = expanded;
				this.Collapsed = collapsed;
			}
		}

		/// <summary>
		/// Started is set on press and InProgress on the first movement, so completion can tell a
		/// drag from a click.
		/// </summary>
		private enum DragState { None, Started, InProgress }

		public static readonly StyledProperty<Avalonia.Layout.Orientation> OrientationProperty =
			AvaloniaProperty.Register<SplitContainerControl, Avalonia.Layout.Orientation>(nameof(Orientation));

		public static readonly StyledProperty<SplitContainerControlCollapsePanel> CollapsePanelProperty =
			AvaloniaProperty.Register<SplitContainerControl, SplitContainerControlCollapsePanel>(nameof(CollapsePanel),
				SplitContainerControlCollapsePanel.Panel2);

		public static readonly StyledProperty<bool> IsCollapsedProperty =
			AvaloniaProperty.Register<SplitContainerControl, bool>(nameof(IsCollapsed), defaultValue: false,
				defaultBindingMode: BindingMode.TwoWay);

		public static readonly StyledProperty<bool> IsSplitterVisibleProperty =
			AvaloniaProperty.Register<SplitContainerControl, bool>(nameof(IsSplitterVisible), defaultValue: true);

		public static readonly StyledProperty<object> Panel1Property =
			AvaloniaProperty.Register<SplitContainerControl, object>(nameof(Panel1));

		public static readonly StyledProperty<IDataTemplate> Panel1TemplateProperty =
			AvaloniaProperty.Register<SplitContainerControl, IDataTemplate>(nameof(Panel1Template));

		public static readonly StyledProperty<object> Panel2Property =
			AvaloniaProperty.Register<SplitContainerControl, object>(nameof(Panel2));

		public static readonly StyledProperty<IDataTemplate> Panel2TemplateProperty =
			AvaloniaProperty.Register<SplitContainerControl, IDataTemplate>(nameof(Panel2Template));

		public static readonly StyledProperty<GridLength> Panel1LengthProperty =
			AvaloniaProperty.Register<SplitContainerControl, GridLength>(nameof(Panel1Length), defaultValue: GridLength.Star);

		public static readonly StyledProperty<GridLength> Panel2LengthProperty =
			AvaloniaProperty.Register<SplitContainerControl, GridLength>(nameof(Panel2Length), defaultValue: GridLength.Star);

		public static readonly StyledProperty<double> Panel1MinLengthProperty =
			AvaloniaProperty.Register<SplitContainerControl, double>(nameof(Panel1MinLength), defaultValue: 0.0, coerce: CoercePanel1MinLength);

		public static readonly StyledProperty<double> Panel2MinLengthProperty =
			AvaloniaProperty.Register<SplitContainerControl, double>(nameof(Panel2MinLength), defaultValue: 0.0, coerce: CoercePanel2MinLength);

		public static readonly StyledProperty<double> Panel1MaxLengthProperty =
			AvaloniaProperty.Register<SplitContainerControl, double>(nameof(Panel1MaxLength), defaultValue: double.PositiveInfinity);

		public static readonly StyledProperty<double> Panel2MaxLengthProperty =
			AvaloniaProperty.Register<SplitContainerControl, double>(nameof(Panel2MaxLength), defaultValue: double.PositiveInfinity);

		private static readonly StyledProperty<bool> IsPanelCollapsedProperty =
			AvaloniaProperty.Register<SplitContainerControl, bool>(nameof(IsPanelCollapsed), defaultValue: false);

		private static readonly StyledProperty<bool> IsResizingEnabledProperty =
			AvaloniaProperty.Register<SplitContainerControl, bool>(nameof(IsResizingEnabled), defaultValue: true);


		/// <summary>
		/// Pixel threshold for treating the collapse panel as closed, for both the collapse
		/// decision and the icon direction.
		/// </summary>
		protected const double panelCloseSize = 20.0;

		private DragState dragState = DragState.None;
		/// <summary>
		/// Null means no saved widths, so Expand falls back to the startup widths.
		/// </summary>
		private ExpandCollapseState? expandCollapseState = null;
		/// <summary>
		/// Definition widths captured right after the definitions are built; used by Expand when no
		/// drag or collapse saved any widths.
		/// </summary>
		private GridLength startupFirstPanelSize;
		private GridLength startupSecondPanelSize;

		/// <summary>
		/// Held while ChangePanelExpandState writes IsCollapsed, so OnIsCollapsedChanged ignores
		/// that write instead of re-entering.
		/// </summary>
		private readonly Zenlavo.AvaloniaUI.Controls.Utils.Locker changeExpandStateLocker = new Zenlavo.AvaloniaUI.Controls.Utils.Locker();

		private SplitContainerLayoutPanel? mainContainer;
		private SplitContainerLayoutSplitter? splitter;
		private PathIcon? splitterIcon;

		internal SplitContainerLayoutPanel? MainContainer => mainContainer;

		internal SplitContainerLayoutSplitter? Splitter => splitter;

		internal PathIcon? SplitterIcon => splitterIcon;

		/// <summary>
		/// The drag handlers read neither sender nor arguments, so the empty VectorEventArgs only
		/// fills the signature and a null splitter is passed through harmlessly.
		/// </summary>
		internal void DragStarted()
		{
			OnSplitterDragStarted(splitter!,new VectorEventArgs());
		}

		internal void DragDelta()
		{
			OnSplitterDragDelta(splitter!, new VectorEventArgs());
		}

		internal void DragCompleted()
		{
			OnSplitterDragCompleted(splitter!, new VectorEventArgs());
		}


		#region Properties
		/// <summary>
		///   <para>Gets or sets whether the panels display vertically or horizontally.
		/// </summary>
		public Avalonia.Layout.Orientation Orientation
		{
			get => GetValue(OrientationProperty);
			set => SetValue(OrientationProperty, value);
		}

		/// <summary>
		/// Gets or sets the value indicating whether the content is collapsed.
		/// </summary>
		public bool IsCollapsed
		{
			get => GetValue(IsCollapsedProperty);
			set => SetValue(IsCollapsedProperty, value);
		}

		/// <summary>
		/// Gets or sets the value indicating whether the splitter is visible.
		/// </summary>
		public bool IsSplitterVisible
		{
			get => GetValue(IsSplitterVisibleProperty);
			set => SetValue(IsSplitterVisibleProperty, value);
		}

		/// <summary>
		/// Gets or sets the panel that can collapse.
		/// </summary>
		public SplitContainerControlCollapsePanel CollapsePanel
		{
			get => GetValue(CollapsePanelProperty);
			set => SetValue(CollapsePanelProperty, value);
		}

		/// <summary>
		/// Gets or sets the content of the first panel.
		/// </summary>
		public object? Panel1
		{
			get => GetValue(Panel1Property);
			set => SetValue(Panel1Property, value);
		}

		/// <summary>
		/// Gets or sets the data template that is applied to the data in the first panel.
		/// </summary>
		public IDataTemplate? Panel1Template
		{
			get => GetValue(Panel1TemplateProperty);
			set => SetValue(Panel1TemplateProperty, value);
		}

		/// <summary>
		/// Gets or sets the content of the second panel.
		/// </summary>
		public object? Panel2
		{
			get => GetValue(Panel2Property);
			set => SetValue(Panel2Property, value);
		}

		/// <summary>
		/// Gets or sets the data template that is applied to the data in the second panel.
		/// </summary>
		public IDataTemplate? Panel2Template
		{
			get => GetValue(Panel2TemplateProperty);
			set => SetValue(Panel2TemplateProperty, value);
		}

		/// <summary>
		/// Gets or sets the width of the first panel.
		/// </summary>
		public GridLength Panel1Length
		{
			get => GetValue(Panel1LengthProperty);
			set => SetValue(Panel1LengthProperty, value);
		}

		/// <summary>
		/// Gets or sets the width of the second panel.
		/// </summary>
		public GridLength Panel2Length
		{
			get => GetValue(Panel2LengthProperty);
			set => SetValue(Panel2LengthProperty, value);
		}

		/// <summary>
		/// Gets or sets the minimum width of the first panel.
		/// </summary>
		public double Panel1MinLength
		{
			get => GetValue(Panel1MinLengthProperty);
			set => SetValue(Panel1MinLengthProperty, value);
		}

		/// <summary>
		/// Gets or sets the minimum width of the second panel.
		/// </summary>
		public double Panel2MinLength
		{
			get => GetValue(Panel2MinLengthProperty);
			set => SetValue(Panel2MinLengthProperty, value);
		}

		/// <summary>
		/// Gets or sets the maximum width of the first panel.
		/// </summary>
		public double Panel1MaxLength
		{
			get => GetValue(Panel1MaxLengthProperty);
			set => SetValue(Panel1MaxLengthProperty, value);
		}

		/// <summary>
		/// Gets or sets the maximum width of the second panel.
		/// </summary>
		public double Panel2MaxLength
		{
			get => GetValue(Panel2MaxLengthProperty);
			set => SetValue(Panel2MaxLengthProperty, value);
		}

		internal bool IsPanelCollapsed
		{
			get => GetValue(IsPanelCollapsedProperty);
			set => SetValue(IsPanelCollapsedProperty, value);
		}
		internal bool IsResizingEnabled
		{
			get => GetValue(IsResizingEnabledProperty);
			set => SetValue(IsResizingEnabledProperty, value);
		}
		#endregion

		/// <summary>
		/// Class handlers for the private properties, which OnPropertyChanged does not dispatch.
		/// </summary>
		static SplitContainerControl() {
			IsPanelCollapsedProperty.Changed.AddClassHandler<SplitContainerControl>((x, e) => x.OnIsPanelCollapsedChanged(e));
			IsResizingEnabledProperty.Changed.AddClassHandler<SplitContainerControl>((x, e) => x.OnIsResizingEnabledChanged(e));
		}

		/// <summary>
		/// A template can be applied more than once, so handlers on the previous splitter are
		/// removed before the new parts are looked up.
		/// </summary>
		protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
			base.OnApplyTemplate(e);
			UnsubscribeComponents();
			mainContainer = e.NameScope.Find<SplitContainerLayoutPanel>("PART_MainContainer");
			splitter = e.NameScope.Find<SplitContainerLayoutSplitter>("PART_Splitter");
			// Definitions must exist before UpdatePanels, which reads their widths as the startup
			// sizes.
			UpdateMainContainer();
			UpdatePanels();
			SubscribeComponents();
		}

		/// <summary>
		/// Besides detaching events, this drops the icon and all saved widths, because they belong
		/// to the old template's definitions.
		/// </summary>
		private void UnsubscribeComponents() {
			if(splitter != null) {
				splitter.TemplateApplied -= OnSplitterTemplateApplied;
				splitter.DragStarted -= OnSplitterDragStarted;
				splitter.DragDelta -= OnSplitterDragDelta;
				splitter.DragCompleted -= OnSplitterDragCompleted;
			}
			splitterIcon = null;
			ClearSavedSize();
			startupFirstPanelSize = new GridLength();
			startupSecondPanelSize = new GridLength();
		}

		private void SubscribeComponents() {
			if (splitter != null) {
				splitter.TemplateApplied += OnSplitterTemplateApplied;
				splitter.DragStarted += OnSplitterDragStarted;
				splitter.DragDelta += OnSplitterDragDelta;
				splitter.DragCompleted += OnSplitterDragCompleted;
			}
		}

		/// <summary>
		/// The icon lives inside the splitter's own template, so it can only be found once that
		/// template is applied; until then icon updates return early.
		/// </summary>
		private void OnSplitterTemplateApplied(object? sender, TemplateAppliedEventArgs e) {
			if(sender is Visual visual) {
				splitterIcon = Zenlavo.AvaloniaUI.Controls.Utils.VisualTreeHelper.FindVisualChild(visual, "PART_SplitterIcon") as PathIcon;
			}
			UpdateSplitterIcon();
		}

		/// <summary>
		/// Snapshots the declared widths (not the actual pixels) while expanded, so a drag that
		/// ends in a collapse can later restore them.
		/// </summary>
		private void OnSplitterDragStarted(object? sender, VectorEventArgs e) {
			dragState = DragState.Started;
			if(!IsCollapsed) {
				LayoutDefinition? collapseDefinition = GetCollapseDefinition();
				LayoutDefinition? expandDefinition = GetExpandDefinition();
				if(collapseDefinition != null && expandDefinition != null) {
					expandCollapseState = new ExpandCollapseState(expandDefinition.Width, collapseDefinition.Width);
				}
			}
		}

		/// <summary>
		/// Icon direction follows the live collapse panel size while dragging, flipping as it
		/// crosses the threshold.
		/// </summary>
		private void OnSplitterDragDelta(object? sender, VectorEventArgs e) {
			dragState = DragState.InProgress;
			UpdateSplitterDirection();
		}

		/// <summary>
		/// With CollapsePanel set to Panel1 this is index 0; with Panel2 or None it is index 2, and
		/// GetExpandDefinition takes the other one.
		/// </summary>
		internal LayoutDefinition? GetCollapseDefinition() {
			return GetDefinition(CollapsePanel == SplitContainerControlCollapsePanel.Panel1);
		}

		internal LayoutDefinition? GetExpandDefinition() {
			return GetDefinition(CollapsePanel != SplitContainerControlCollapsePanel.Panel1);
		}

		private LayoutDefinition? GetDefinition(bool firstPanel) {
			return GetDefinition(firstPanel ? 0 : 2);
		}

		/// <summary>
		/// Returns null before the template is applied or while fewer definitions exist than the
		/// index needs.
		/// </summary>
		private LayoutDefinition? GetDefinition(int index) {
			if (MainContainer == null || index >= MainContainer.Definitions.Count)
				return null;
			return MainContainer.Definitions[index];
		}

		internal double GetExpandPanelActualSize() {
			return GetExpandDefinition()?.ActualWidth ?? 0;
		}

		internal double GetCollapsePanelActualSize() {
			return GetCollapseDefinition()?.ActualWidth ?? 0;
		}

		/// <summary>
		/// Reads the declared width, not the measured one: only an exact Pixel width of 0, as
		/// Collapse sets, counts as collapsed.
		/// </summary>
		private bool GetIsPanelCollapsed() {
			GridLength? width = GetCollapseDefinition()?.Width;
			return width.HasValue && width.Value.GridUnitType == GridUnitType.Pixel && width.Value.Value == 0;
		}

		/// <summary>
		/// With CollapsePanel None, completing a drag or click neither collapses nor expands.
		/// </summary>
		private void OnSplitterDragCompleted(object? sender, VectorEventArgs e) {
			if(CollapsePanel == SplitContainerControlCollapsePanel.None) {
				return;
			}
			// The condition reduces to InProgress or None; only a Started state with no delta in
			// between is treated as a click.
			if(dragState == DragState.InProgress || dragState != DragState.Started && dragState == DragState.None) {
				dragState = DragState.None;
				ChangeExpandStateOnDrag();
				return;
			}
			ChangeExpandStateOnClick();
		}

		/// <summary>
		/// Decides from the measured collapse panel size after the drag, e.g. 12 px collapses,
		/// while 150 px expands a collapsed panel and records the new widths first.
		/// </summary>
		private void ChangeExpandStateOnDrag() {
			UpdateSplitterDirection();
			// Uses a strict less-than here, whereas GetIsPanelCollapsedActual uses less-or-equal,
			// so a size of exactly 20 px is handled differently by the two.
			if(GetCollapsePanelActualSize() < panelCloseSize) {
				// Setting IsCollapsed runs OnIsCollapsedChanged, which performs the collapse and
				// saves the widths.
				if(!IsCollapsed) {
					IsCollapsed = true;
				}
				return;
			}
			// Dragging an expanded panel to a size at or above the threshold keeps whatever widths
			// the layout already holds.
			if(!IsCollapsed) {
				return;
			}
			LayoutDefinition? expandDefinition = GetExpandDefinition();
			LayoutDefinition? collapseDefinition = GetCollapseDefinition();
			if(collapseDefinition is null || expandDefinition is null)
				return;
			// These two lengths are picked from Panel1Length and Panel2Length by the CollapsePanel
			// value as written, and decide which branch below rebuilds the saved widths.
			GridLength expandPanelLength = CollapsePanel == SplitContainerControlCollapsePanel.Panel1 ? Panel1Length : Panel2Length;
			GridLength collapsePanelLength = CollapsePanel == SplitContainerControlCollapsePanel.Panel1 ? Panel2Length : Panel1Length;

			// With neither length Star, the measured pixels are saved as fixed Pixel widths.
			if((expandPanelLength.IsAbsolute || expandPanelLength.IsAuto) && (collapsePanelLength.IsAbsolute || collapsePanelLength.IsAuto)) {
				expandCollapseState = new ExpandCollapseState(
					new GridLength(expandDefinition.ActualWidth, GridUnitType.Pixel),
					new GridLength(collapseDefinition.ActualWidth, GridUnitType.Pixel)
				);
			}else if(expandPanelLength.IsStar && collapsePanelLength.IsStar) {
				// With both lengths Star, the measured sizes are turned back into star weights
				// with the same total: weights 1 and 1 (total 2) with actual widths 300 and 100
				// give 2·300/400 = 1.5* and 2·100/400 = 0.5*.
				double totalWeight = expandCollapseState == null ? expandPanelLength.Value + collapsePanelLength.Value : expandCollapseState.Expanded.Value + expandCollapseState.Collapsed.Value;
				double totalSize = expandDefinition.ActualWidth + collapseDefinition.ActualWidth;
				expandCollapseState = new ExpandCollapseState(
					new GridLength(totalWeight * expandDefinition.ActualWidth / totalSize, GridUnitType.Star),
					new GridLength(totalWeight * collapseDefinition.ActualWidth / totalSize, GridUnitType.Star)
				);
			} else if(expandPanelLength.IsAbsolute || expandPanelLength.IsAuto) {
				// Mixed case: the collapse side gets its measured pixels, and the other side keeps
				// its earlier saved width or else the length picked above.
				expandCollapseState = new ExpandCollapseState(expandCollapseState != null ? expandCollapseState.Expanded : collapsePanelLength,
				new GridLength(collapseDefinition.ActualWidth, GridUnitType.Pixel));
			}else {
				// Remaining mixed case: the expand side gets its measured pixels, and the collapse
				// side keeps its earlier saved width or the fallback length.
				expandCollapseState = new ExpandCollapseState(
					new GridLength(expandDefinition.ActualWidth, GridUnitType.Pixel),
					expandCollapseState != null ? expandCollapseState.Collapsed : expandPanelLength
				);
			}
			// Triggers OnIsCollapsedChanged, whose Expand applies the state just built and then
			// clears it.
			IsCollapsed = false;
		}

		private void ChangeExpandStateOnClick() {
			ChangePanelExpandState(!IsCollapsed);
		}

		/// <summary>
		/// Only the listed properties are handled here; a later change to Panel1Length or
		/// Panel2Length does not reach the existing definitions.
		/// </summary>
		protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
			base.OnPropertyChanged(change);
			if(change.Property == OrientationProperty) {
				OnOrientationChanged();
			} else if(change.Property == CollapsePanelProperty) {
				OnCollapsePanelChanged();
			} else if(change.Property == IsCollapsedProperty) {
				OnIsCollapsedChanged();
			} else if(change.Property == IsSplitterVisibleProperty) {
				OnIsSplitterVisibleChanged();
			} else if(change.Property == Panel1Property || change.Property == Panel2Property) {
				OnContentChanged(change.Property, change.OldValue, change.NewValue);
			}
		}

		protected virtual void OnIsSplitterVisibleChanged() {
			if(splitter != null) {
				splitter.IsVisible = IsSplitterVisible;
			}
		}

		/// <summary>
		/// Runs for outside changes of IsCollapsed (bindings, setter) and for those made by the
		/// drag logic.
		/// </summary>
		protected virtual void OnIsCollapsedChanged() {
			// Actual widths are unreliable before layout, so the check is put off to the next
			// LayoutUpdated; removing first keeps at most one subscription.
			if(!IsMeasureValid || !IsArrangeValid) {
				LayoutUpdated -= LayoutUpdatedOnIsCollapsedChanged;
				LayoutUpdated += LayoutUpdatedOnIsCollapsedChanged;
				return;
			}
			bool isCollapsedActual = GetIsPanelCollapsedActual();
			// Nothing to do when the request matches the measured state and, if expanded, the
			// internal flag agrees; e.g. IsCollapsed false, measured expanded but IsPanelCollapsed
			// true still goes on to expand.
			if(IsCollapsed == isCollapsedActual && (IsCollapsed || !IsPanelCollapsed)) {
				return;
			}
			if(changeExpandStateLocker) {
				return;
			}
			ChangePanelExpandState(IsCollapsed);
		}


		protected virtual void OnCollapsePanelChanged() {
			UpdateSplitterIcon();
		}

		protected virtual void OnOrientationChanged() {
			UpdateSplitterIcon();
		}

		/// <summary>
		/// One-shot handler: it unsubscribes itself before retrying, so a further deferral
		/// subscribes again cleanly.
		/// </summary>
		private void LayoutUpdatedOnIsCollapsedChanged(object? sender, EventArgs e) {
			LayoutUpdated -= LayoutUpdatedOnIsCollapsedChanged;
			OnIsCollapsedChanged();
		}

		/// <summary>
		/// Rebuilds the definitions from scratch: index 0 and 2 are the panels and index 1 is the
		/// Auto-sized splitter slot.
		/// </summary>
		private void UpdateMainContainer() {
			if(mainContainer == null || splitter == null)
				return;
			mainContainer.Definitions.Clear();
			LayoutDefinition definition = new LayoutDefinition();
			// Width is copied once here, whereas min and max follow their properties through
			// bindings, so coercing a min length to 0 reaches the definition.
			definition.Width = Panel1Length;
			definition.Bind(LayoutDefinition.MinWidthProperty, this.GetObservable(Panel1MinLengthProperty));
			definition.Bind(LayoutDefinition.MaxWidthProperty, this.GetObservable(Panel1MaxLengthProperty));

			mainContainer.Definitions.Add(definition);

			definition = new LayoutDefinition() { Width = GridLength.Auto };
			mainContainer.Definitions.Add(definition);

			definition = new LayoutDefinition();
			definition.Width = Panel2Length;
			definition.Bind(LayoutDefinition.MinWidthProperty, this.GetObservable(Panel2MinLengthProperty));
			definition.Bind(LayoutDefinition.MaxWidthProperty, this.GetObservable(Panel2MaxLengthProperty));
			mainContainer.Definitions.Add(definition);
		}

		/// <summary>
		/// The icon always carries the SplitterIcon class plus one direction class chosen from
		/// CollapsePanel and Orientation; None adds the None class instead.
		/// </summary>
		private void UpdateSplitterIcon() {
			if(splitterIcon == null)
				return;
			splitterIcon.Classes.Clear();
			splitterIcon.Classes.Add(SplitContainerControlClasses.SplitterIcon);
			if(CollapsePanel == SplitContainerControlCollapsePanel.None) {
				splitterIcon.Classes.Add(SplitContainerControlClasses.None);
				return;
			}
			// Vertical uses Down for Panel2 and Up otherwise; horizontal uses Right for Panel2 and
			// Left otherwise.
			if(Orientation == Avalonia.Layout.Orientation.Vertical) {
				splitterIcon.Classes.Add(CollapsePanel == SplitContainerControlCollapsePanel.Panel2 ? SplitContainerControlClasses.Down : SplitContainerControlClasses.Up);
			} else {
				splitterIcon.Classes.Add(CollapsePanel == SplitContainerControlCollapsePanel.Panel2 ? SplitContainerControlClasses.Right : SplitContainerControlClasses.Left);
			}
		}

		/// <summary>
		/// Measured rather than declared state: a collapse panel at 20 px or less counts as
		/// collapsed, and CollapsePanel None is never collapsed.
		/// </summary>
		internal bool GetIsPanelCollapsedActual() {
			if(CollapsePanel == SplitContainerControlCollapsePanel.None) {
				return false;
			}
			return GetCollapsePanelActualSize() <= panelCloseSize;
		}

		/// <summary>
		/// Requires both parts; runs after UpdateMainContainer so the startup widths come from the
		/// fresh definitions.
		/// </summary>
		private void UpdatePanels() {
			if(mainContainer == null || splitter == null)
				return;
			SavePanelsStartupSize();
			UpdateSplitterVisibilityOnStartup();
			UpdateSplitterDirectionOnStartup();
		}

		private void UpdateSplitterVisibilityOnStartup() {
			if(splitter != null) {
				splitter.IsVisible = IsSplitterVisible;
			}
		}

		/// <summary>
		/// Sets the internal flag first so min lengths are coerced before widths change, then
		/// writes IsCollapsed from the declared width under the lock.
		/// </summary>
		private void ChangePanelExpandState(bool isCollapsed) {
			if(CollapsePanel == SplitContainerControlCollapsePanel.None) {
				return;
			}
			IsPanelCollapsed = isCollapsed;
			UpdateExpandState(isCollapsed);
			using(changeExpandStateLocker.Lock()) {
				IsCollapsed = GetIsPanelCollapsed();
			}
		}

		private void UpdateSplitterDirectionOnStartup() {
			var definition = GetCollapseDefinition();
			if(definition != null) {
				var width = definition.Width;
				// A non-Pixel width (Star or Auto) counts as open, so double.MaxValue keeps the
				// icon unmirrored.
				UpdateSplitterDirection(width.GridUnitType != GridUnitType.Pixel ? double.MaxValue : width.Value);
			}
		}

		/// <summary>
		/// Uses forcedSize when supplied, else the measured collapse panel size; sizes at or under
		/// the threshold mirror the icon along the layout axis.
		/// </summary>
		private void UpdateSplitterDirection(double? forcedSize = null) {
			if(splitterIcon == null) {
				return;
			}
			if((forcedSize ?? GetCollapsePanelActualSize()) > panelCloseSize) {
				splitterIcon.RenderTransform = null;
			} else {
				splitterIcon.RenderTransform = this.Orientation == Avalonia.Layout.Orientation.Vertical
					? new ScaleTransform { ScaleY = -1 }
					: new ScaleTransform { ScaleX = -1 };
			}
		}

		/// <summary>
		/// Saved only when both panel definitions exist; otherwise the previous startup values
		/// stay.
		/// </summary>
		private void SavePanelsStartupSize() {
			LayoutDefinition? first = GetDefinition(true);
			LayoutDefinition? second = GetDefinition(false);
			if(first != null && second != null) {
				startupFirstPanelSize = first.Width;
				startupSecondPanelSize = second.Width;
			}
		}

		private void RestorePanelsStartupSize() {
			LayoutDefinition? first = GetDefinition(true);
			LayoutDefinition? second = GetDefinition(false);
			if(first != null && second != null) {
				first.Width = startupFirstPanelSize;
				second.Width = startupSecondPanelSize;
			}
		}

		/// <summary>
		/// Dropping the saved widths makes the next Expand use the startup widths.
		/// </summary>
		private void ClearSavedSize() {
			expandCollapseState = null;
		}

		/// <summary>
		/// Keeps panel content in the logical tree, removing the old value and adding the new one
		/// when they implement ILogical.
		/// </summary>
		private void OnContentChanged(AvaloniaProperty property, object? oldContent, object? newContent) {
			var oldLC = oldContent as ILogical;
			if(oldLC != null) {
				this.LogicalChildren.Remove(oldLC);
			}
			var newLC = newContent as ILogical;
			if(newLC != null) {
				this.LogicalChildren.Add(newLC);
			}
		}
		private static double CoercePanel1MinLength(AvaloniaObject aObject, double value) {
			return CoerceMinLength(aObject, SplitContainerControlCollapsePanel.Panel1, value);
		}

		private static double CoercePanel2MinLength(AvaloniaObject aObject, double value) {
			return CoerceMinLength(aObject, SplitContainerControlCollapsePanel.Panel2, value);
		}

		/// <summary>
		/// While the given panel is the collapsed one its min length reads as 0, letting its
		/// definition shrink to zero width; otherwise the set value stands.
		/// </summary>
		private static double CoerceMinLength(AvaloniaObject aObject, SplitContainerControlCollapsePanel collapsePanel, double value) {
			var ctrl = aObject as SplitContainerControl;
			return ctrl != null && ctrl.IsPanelCollapsed && ctrl.CollapsePanel == collapsePanel ? 0 : value;
		}

		/// <summary>
		/// Order matters: resizing is decided from the min length before re-coercion, so a
		/// collapsed panel stays resizable only if its own min length is already 0; coercing first
		/// would always yield 0.
		/// </summary>
		private void OnIsPanelCollapsedChanged(AvaloniaPropertyChangedEventArgs e) {
			IsResizingEnabled = !IsPanelCollapsed ||
				(CollapsePanel == SplitContainerControlCollapsePanel.Panel1 && Panel1MinLength == 0.0) ||
				(CollapsePanel == SplitContainerControlCollapsePanel.Panel2 && Panel2MinLength == 0.0);
			CoerceValue(CollapsePanel == SplitContainerControlCollapsePanel.Panel1 ? Panel1MinLengthProperty : Panel2MinLengthProperty);
		}

		/// <summary>
		/// Collapse for true and Expand for false; both return early without the two panel
		/// definitions.
		/// </summary>
		private void UpdateExpandState(bool isCollapsed) {
			if(isCollapsed) {
				Collapse();
			} else {
				Expand();
			}
		}

		/// <summary>
		/// Saves the current declared widths only if none are saved yet, so widths from a drag
		/// start are not overwritten.
		/// </summary>
		private void Collapse() {
			LayoutDefinition? collapseDefinition = GetCollapseDefinition();
			LayoutDefinition? expandDefinition = GetExpandDefinition();
			if(collapseDefinition == null || expandDefinition == null) {
				return;
			}
			if(expandCollapseState == null) {
				expandCollapseState = new ExpandCollapseState(expandDefinition.Width, collapseDefinition.Width);
			}
			// Pixel 0 is exactly what GetIsPanelCollapsed tests for, and the visible panel takes
			// all remaining space as 1*.
			collapseDefinition.Width = new GridLength(0);
			expandDefinition.Width = new GridLength(1, GridUnitType.Star);
			UpdateSplitterDirection(0);
		}

		/// <summary>
		/// Restores the saved widths, or the startup widths when none are saved, and clears the
		/// state so the next collapse saves afresh.
		/// </summary>
		private void Expand() {
			LayoutDefinition? collapseDefinition = GetCollapseDefinition();
			LayoutDefinition? expandDefinition = GetExpandDefinition();
			if(collapseDefinition is null || expandDefinition is null) {
				return;
			}
			if(expandCollapseState == null) {
				RestorePanelsStartupSize();
				UpdateSplitterDirectionOnStartup();
			} else {
				collapseDefinition.Width = expandCollapseState.Collapsed;
				expandDefinition.Width = expandCollapseState.Expanded;
				// Actual widths change only after the next layout pass, so the icon update is
				// posted to the UI thread instead of reading stale sizes now.
				Avalonia.Threading.Dispatcher.UIThread.Post(() => UpdateSplitterDirection());
			}
			ClearSavedSize();
		}
		/// <summary>
		/// Passes the flag computed in OnIsPanelCollapsedChanged on to the splitter, if one is
		/// present.
		/// </summary>
		private void OnIsResizingEnabledChanged(AvaloniaPropertyChangedEventArgs e) {
			if (splitter != null) {
				splitter.IsResizingEnabled = IsResizingEnabled;
			}
		}
	}


}
#nullable restore
