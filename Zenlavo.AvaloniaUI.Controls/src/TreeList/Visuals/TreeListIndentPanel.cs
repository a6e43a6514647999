/*
 * Lays out a tree row's indentation glyphs in fixed-width slots, one slot per indent level, for a
 * total width of IndentCount times LevelIndent. Measure gives each child one slot's width and
 * takes the tallest child as the panel's height. Arrange fills the slots from the rightmost,
 * walking children from last to first and skipping hidden ones, so the last visible child lands in
 * the deepest slot. Changing either property triggers a new measure pass.
 */
using Avalonia;
using Avalonia.Controls;

namespace Zenlavo.AvaloniaUI.Controls.TreeList.Visuals;

public class TreeListIndentPanel : Panel {
	public static readonly DirectProperty<TreeListIndentPanel, double> LevelIndentProperty =
		AvaloniaProperty.RegisterDirect<TreeListIndentPanel, double>(nameof(LevelIndent), o => o.LevelIndent, (o, v) => o.LevelIndent = v);
	public static readonly DirectProperty<TreeListIndentPanel, int> IndentCountProperty =
		AvaloniaProperty.RegisterDirect<TreeListIndentPanel, int>(nameof(IndentCount), o => o.IndentCount, (o, v) => o.IndentCount = v);

	double levelIndent;
	int indentCount;

	public double LevelIndent {
		get => levelIndent;
		set {
			SetAndRaise(LevelIndentProperty, ref levelIndent, value);
		}
	}
	public int IndentCount {
		get => indentCount;
		set {
			SetAndRaise(IndentCountProperty, ref indentCount, value);
		}
	}

	static TreeListIndentPanel() {
		AffectsMeasure<TreeListIndentPanel>(LevelIndentProperty);
		AffectsMeasure<TreeListIndentPanel>(IndentCountProperty);
	}
	protected override Size MeasureOverride(Size availableSize) {
		var maxHeight = 0d;
		foreach(var child in Children) {
			child.Measure(new Size(LevelIndent, availableSize.Height));
			maxHeight = Math.Max(maxHeight, child.DesiredSize.Height);
		}
		return new Size(IndentCount * LevelIndent, maxHeight);
	}
	protected override Size ArrangeOverride(Size finalSize) {
		var childIndex = Children.Count - 1;
		var indentIndex = IndentCount - 1;
		while(indentIndex >= 0 && childIndex >= 0) {
			var child = Children[childIndex];
			if(child.IsVisible) {
				// Centres the child in its slot: with LevelIndent 20, a child 12 wide in slot 2
				// goes to x = 40 + 4 = 44.
				var x = indentIndex * LevelIndent + (LevelIndent - child.DesiredSize.Width) / 2;
				var y = (finalSize.Height - child.DesiredSize.Height) / 2;
				child.Arrange(new Rect(new Point(x, y), child.DesiredSize));
				indentIndex--;
			}
			childIndex--;
		}
		return finalSize;
	}
}
