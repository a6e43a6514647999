/*
 * A panel that lays out the toolbars of its ToolbarContainerControl. Each measure resolves the
 * container once and builds a new ToolbarContainerPanelLayoutCalculator over the visual children.
 * It then runs the calculation and applies each toolbar's computed info. Arrange reuses the
 * calculator from the last measure. The container increments LayoutChangedIndex on item changes,
 * which invalidates measure here. Linking the container sets its PanelCore back to this panel.
 */
using System.Collections.Generic;
using Avalonia;
using Avalonia.Controls;
using Zenlavo.AvaloniaUI.Controls.Bars.Internal;
using Zenlavo.AvaloniaUI.Controls.Bars.Utils;
namespace Zenlavo.AvaloniaUI.Controls.Bars;
public class ToolbarContainerLayoutPanel : Panel {
	public static readonly DirectProperty<ToolbarContainerLayoutPanel, int> LayoutChangedIndexProperty =
		AvaloniaProperty.RegisterDirect<ToolbarContainerLayoutPanel, int>(nameof(LayoutChangedIndex), o => o.LayoutChangedIndex, (o, value) => o.LayoutChangedIndex = value, defaultBindingMode: Avalonia.Data.BindingMode.TwoWay);
	int layoutChangedIndex;
	public int LayoutChangedIndex {
		get { return layoutChangedIndex; }
		set { SetAndRaise(LayoutChangedIndexProperty, ref layoutChangedIndex, value); }
	}
	protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
		base.OnPropertyChanged(change);
		if(change.Property == LayoutChangedIndexProperty) {
			InvalidateMeasure();
		}
	}
	protected override Size MeasureOverride(Size availableSize) {
		// The container link, and the container's PanelCore, is made before the calculator is
		// built.
		UpdateContainer();
		Calculator = CreateCalculator(GetToolbarPositions());
		Calculator.Calculate(availableSize);
		UpdateToolbarsPosition();
		return Calculator.LayoutInfo.DesiredSize;
	}
	protected virtual void UpdateToolbarsPosition() {
		if(Calculator == null) return;
		foreach(var toolbar in Calculator.Toolbars)
			toolbar.ApplyInfo();
	}
	protected virtual void UpdateContainer() {
		if(Container == null)
			Container = GetContainer();
	}
	protected ToolbarContainerControl? GetContainer() {
		return MxLayoutHelper.FindParent<ToolbarContainerControl>(this);
	}
	protected override Size ArrangeOverride(Size finalSize) {
		// If arrange runs before any measure, there is no calculator and nothing is placed; the
		// final size is still returned.
		Calculator?.Arrange(finalSize);
		return finalSize;
	}
	protected internal ToolbarContainerPanelLayoutCalculator? Calculator { get; protected set; }
	public bool IsVertical {
		// Reports false until a container has been found.
		get { return Container != null && Container.IsVertical; }
	}
	ToolbarContainerControl? container;
	public ToolbarContainerControl? Container {
		get { return container; }
		set {
			// Assigning the same container again does not repeat OnContainerChanged.
			if(Container == value) return;
			container = value;
			OnContainerChanged();
		}
	}
	protected virtual void OnContainerChanged() {
		if(Container != null)
			Container.PanelCore = this;
	}
	protected virtual ToolbarContainerPanelLayoutCalculator CreateCalculator(List<ToolbarLayoutInfo> toolbars) {
		return new ToolbarContainerPanelLayoutCalculator(this, toolbars);
	}
	protected List<ToolbarLayoutInfo> GetToolbarPositions() {
		var children = VisualChildren;
		int count = children.Count;
		List<ToolbarLayoutInfo> ret = new List<ToolbarLayoutInfo>();
		for(int i = 0; i < count; i++) {
			// Each visual child is cast to Toolbar; a child of any other type throws
			// InvalidCastException.
			ToolbarLayoutInfo c = new ToolbarLayoutInfo((Toolbar)children[i], this);
			ret.Add(c);
		}
		return ret;
	}
	public void UpdateLayoutInfo(Toolbar toolbar, Point point, Point offset) {
		// Ignored until the first measure has created a calculator.
		Calculator?.UpdateLayoutInfo(toolbar, point, offset);
	}
}
