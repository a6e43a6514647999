/*
 * Keeps toolbars and toolbar containers linked to their manager, lays out a container's toolbars,
 * starts toolbar drags and draws toolbar images. The two collections set or clear each item's
 * Manager as items enter or leave. On each measure pass, the layout panel finds its parent
 * container and registers itself as that container's PanelCore. It then builds a fresh calculator
 * from its visual children, which the later arrange pass and drag updates reuse. The drag thumb
 * finds its owning Toolbar when it is attached to the visual tree and starts a drag on a left
 * press.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Media;
using Avalonia.Svg.Skia;
using Zenlavo.AvaloniaUI.Controls.Bars.Internal;
using Zenlavo.AvaloniaUI.Controls.Bars.Utils;

namespace Zenlavo.AvaloniaUI.Controls.Bars {
	public class ToolbarCollection : ObservableCollection<Toolbar> {
		public ToolbarCollection(ToolbarManager manager) {
			Manager = manager;
		}
		public ToolbarManager Manager { get; private set; }
		/// <summary>
		/// Old items are cleared before new items are set, so an item listed in both, as on Move or
		/// Replace, ends up with this manager. Clear raises Reset with no OldItems, so items
		/// removed that way keep their Manager.
		/// </summary>
		protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e) {
			base.OnCollectionChanged(e);
			if (e.OldItems != null) {
				foreach (var item in e.OldItems) {
					((Toolbar)item).Manager = null;
				}
			}
			if (e.NewItems != null) {
				foreach (var item in e.NewItems) {
					((Toolbar)item).Manager = Manager;
				}
			}
		}
	}
	public class ToolbarContainerCollection : ObservableCollection<ToolbarContainerControl> {
		public ToolbarContainerCollection(ToolbarManager manager) {
			Manager = manager;
		}
		public ToolbarManager Manager { get; private set; }
		protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e) {
			base.OnCollectionChanged(e);
			if (e.OldItems != null) {
				foreach (var item in e.OldItems) {
					((ToolbarContainerControl)item).Manager = null;
				}
			}
			if (e.NewItems != null) {
				foreach (var item in e.NewItems) {
					((ToolbarContainerControl)item).Manager = Manager;
				}
			}
		}
	}
	public class ToolbarContainerLayoutPanel : Panel {
		/// <summary>
		/// The property binds two-way, and any change to its value forces a new measure pass.
		/// </summary>
		public static readonly DirectProperty<ToolbarContainerLayoutPanel, int> LayoutChangedIndexProperty =
		AvaloniaProperty.RegisterDirect<ToolbarContainerLayoutPanel, int>(nameof(LayoutChangedIndex),
			o => o.LayoutChangedIndex, (o, value) => o.LayoutChangedIndex = value, 0, BindingMode.TwoWay);
		int layoutChangedIndex;
		protected internal ToolbarContainerPanelLayoutCalculator Calculator { get; protected set; }
		public int LayoutChangedIndex {
			get { return layoutChangedIndex; }
			set { SetAndRaise(LayoutChangedIndexProperty, ref layoutChangedIndex, value); }
		}
		protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
			base.OnPropertyChanged(change);
			if (change.Property == LayoutChangedIndexProperty) {
				this.InvalidateMeasure();
			}
		}
		/// <summary>
		/// The calculator is rebuilt from the current children on every pass. ArrangeOverride then
		/// uses this calculator, so arrange is skipped until the first measure has run.
		/// </summary>
		protected override Size MeasureOverride(Size availableSize) {
			UpdateContainer();
			Calculator = CreateCalculator(GetToolbarPositions());
			Calculator.Calculate(availableSize);
			UpdateToolbarsPosition();
			return Calculator.LayoutInfo.DesiredSize;
		}
		protected virtual void UpdateToolbarsPosition() {
			if(Calculator == null) {
				return;
			}
			foreach (var item in Calculator.Toolbars) {
				item.ApplyInfo();
			}
		}
		/// <summary>
		/// The parent search runs only while Container is null. Once a container is found, it is
		/// kept.
		/// </summary>
		protected virtual void UpdateContainer() {
			if (Container == null) {
				Container = GetContainer();
			}
		}
		protected ToolbarContainerControl GetContainer() {
			return MxLayoutHelper.FindParent<ToolbarContainerControl>(this);
		}
		protected override Size ArrangeOverride(Size finalSize) {
			Calculator?.Arrange(finalSize);
			return finalSize;
		}
		public bool IsVertical {
			get {
				return Container != null && Container.IsVertical;
			}
		}
		ToolbarContainerControl container;
		public ToolbarContainerControl Container {
			get { return container; }
			set {
				// The equality guard means OnContainerChanged runs only on a real change. Setting
				// the container to null leaves the old container's PanelCore pointing at this
				// panel.
				if(Container == value) {
					return;
				}
				container = value;
				OnContainerChanged();
			}
		}
		protected virtual void OnContainerChanged() {
			if (Container != null) {
				Container.PanelCore = this;
			}
		}
		protected virtual ToolbarContainerPanelLayoutCalculator CreateCalculator(List<ToolbarLayoutInfo> toolbars) {
			return new ToolbarContainerPanelLayoutCalculator(this, toolbars);
		}
		protected List<ToolbarLayoutInfo> GetToolbarPositions() {
			var children = VisualChildren;
			var childrenCount = children.Count;
			var toolbars = new List<ToolbarLayoutInfo>();
			for(int i = 0; i < childrenCount; i++) {
				// Each visual child is cast to Toolbar, so a child of any other type throws here.
				var info = new ToolbarLayoutInfo((Toolbar)children[i], this);
				toolbars.Add(info);
			}
			return toolbars;
		}
		/// <summary>
		/// Does nothing until a measure pass has created the calculator.
		/// </summary>
		public void UpdateLayoutInfo(Toolbar toolbar, Point point, Point offset) {
			Calculator?.UpdateLayoutInfo(toolbar, point, offset);
		}
	}
	public class ToolbarControlDragThumb : Thumb {
		protected override void OnPointerPressed(PointerPressedEventArgs e) {
			base.OnPointerPressed(e);
			// Only a left press on a thumb inside a Toolbar starts a drag. The floating offset is
			// reset to its default, and the press point is recorded relative to the thumb.
			if (e.GetCurrentPoint(this).Properties.IsLeftButtonPressed && Toolbar != null) {
				Toolbar.FloatingDragOffset = Toolbar.DefaultFloatingDragOffset;
				Toolbar.DragOffset = e.GetPosition(this);
				Toolbar.StartDrag();
			}
		}
		protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e) {
			base.OnAttachedToVisualTree(e);
			// Stays null when no Toolbar ancestor exists, and presses are then ignored.
			Toolbar = MxLayoutHelper.FindParent<Toolbar>(this);
		}
		protected Toolbar Toolbar { get; set; }
	}
	public class ToolbarItemImage : Image {
		protected override Size ArrangeOverride(Size finalSize) {
			// Returns the full slot whatever size the base arrange computed.
			base.ArrangeOverride(finalSize);
			return finalSize;
		}
		protected internal void UpdatePseudoClass(string name, bool value) {
			PseudoClasses.Set(name, value);
		}
		private void DrawSvgWithOpacity(DrawingContext context, SvgImage svg, Rect destRect) { 
			var source = svg.Source;
			var picture = source?.Picture;
			if(picture == null) {
				return;
			}
			if (destRect.Width <= 0 || destRect.Height <= 0) {
				return;
			}
			var cullRect = picture.CullRect;
			var protectedCullRect = cullRect;
			// Maps the picture's CullRect onto destRect, which may stretch it unevenly. With a
			// cull rect at (10,10) sized 20x20 and a dest at (0,0) sized 40x40, point (10,10)
			// moves to (0,0) and point (30,30) moves to (20,20) and then (40,40).
			var scale = Matrix.CreateScale(
				destRect.Width / protectedCullRect.Width,
				destRect.Height / protectedCullRect.Height);
			var translate = Matrix.CreateTranslation(
				-protectedCullRect.Left,
				-protectedCullRect.Top);
			// The clip keeps any drawing inside destRect, and the control's Opacity goes to the
			// custom operation.
			using (context.PushClip(destRect))
			using (context.PushTransform(translate * scale * Matrix.CreateTranslation(destRect.X, destRect.Y))) {
				context.Custom(new MySvgCustomDrawOperation(
					new Rect(0, 0, cullRect.Width, cullRect.Height),
					source,
					Opacity));
			}
		}
	}
}
