/*
 * Lays out tree indentation glyphs in fixed-width slots, one per level. The panel is IndentCount *
 * LevelIndent wide and as tall as its tallest child. Children are placed from the right, so the
 * last visible child occupies the deepest slot.
 */
namespace Zenlavo.AvaloniaUI.Controls.TreeList {
	using Avalonia;
	using Avalonia.Controls;
	using Avalonia.Layout;

	public class TreeListIndentPanel : Panel {
		public static readonly DirectProperty<TreeListIndentPanel, double> LevelIndentProperty =
			AvaloniaProperty.RegisterDirect<TreeListIndentPanel, double>(nameof(LevelIndent),
			o => o.LevelIndent, (o, v) => o.LevelIndent = v);
		public double LevelIndent {
			get { return levelIndent; }
			set { SetAndRaise(LevelIndentProperty, ref levelIndent, value); }
		}
		public static readonly DirectProperty<TreeListIndentPanel, int> IndentCountProperty =
			AvaloniaProperty.RegisterDirect<TreeListIndentPanel, int>(nameof(IndentCount),
			o => o.IndentCount, (o, v) => o.IndentCount = v);
		public int IndentCount {
			get { return indentCount; }
			set { SetAndRaise(IndentCountProperty, ref indentCount, value); }
		}
		static TreeListIndentPanel() {
			// Changing either value re-measures the panel.
			Layoutable.AffectsMeasure<TreeListIndentPanel>(LevelIndentProperty);
			Layoutable.AffectsMeasure<TreeListIndentPanel>(IndentCountProperty);

		}
		double levelIndent;
		int indentCount;
		protected override Size MeasureOverride(Size availableSize) { 
			double maxHeight = 0.0;
			foreach(Control control in Children) {
				// Each child is offered the width of one slot.
				control.Measure(new Size(LevelIndent, availableSize.Height));
				maxHeight = System.Math.Max(maxHeight, control.DesiredSize.Height);
			}
			return new Size(IndentCount * LevelIndent, maxHeight);
		}
		protected override Size ArrangeOverride(Size finalSize) {
			// Walks children and levels from the end. Hidden children are skipped without using a
			// slot, and leading children left over when levels run out are not arranged.
			int controlIndex = Children.Count - 1;
			int visualLevel = IndentCount - 1;
			while(visualLevel >= 0 && controlIndex >= 0) {
				Control control = Children[controlIndex];
				if(!control.IsVisible) {
					controlIndex--;
					continue;
				}
				// Centers the child in its slot: with LevelIndent 16, width 10 and level 2, x = 32
				// + 3 = 35.
				double x = visualLevel * LevelIndent + (LevelIndent - control.DesiredSize.Width) / 2.0;
				double y = (finalSize.Height - control.DesiredSize.Height) / 2.0;
				control.Arrange(new Rect(new Point(x, y), control.DesiredSize));
				visualLevel--;
				controlIndex--;
			}
			return finalSize;
		}
	}
}
