/*
 * Stores the user settings of a numeric axis range as Avalonia direct properties and hands them to
 * the chart through the abstract Actual* members of AxisRangeBase. Each Actual* getter reads the
 * matching public property. The four bound setters write back through that property, so changes
 * made by the chart raise the same notifications as changes from markup. Subclasses supply the
 * default side margin and UpdateBySettings, which can widen a data range by GetMinSideMargin and
 * GetMaxSideMargin.
 */
using Avalonia;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts {
	public abstract class AxisRange : AxisRangeBase {
		/// <summary>
		/// Fraction of the range length added on each side; AxisXRange and AxisYRange both return
		/// it as their default margin.
		/// </summary>
		protected internal const double DefaultSideMargin = 0.05;

		/// <summary>
		/// Each direct property is backed by one field below and accessed through its CLR property,
		/// whose setter uses SetAndRaise so bindings and styles see each change of value.
		/// </summary>
		public static readonly DirectProperty<AxisRange, bool> AutoCorrectWholeRangeProperty =
			AvaloniaProperty.RegisterDirect<AxisRange, bool>(
				nameof(AutoCorrectWholeRange),
				o => o.AutoCorrectWholeRange,
				(o, v) => o.AutoCorrectWholeRange = v
			);
		public static readonly DirectProperty<AxisRange, bool> SynchronizeVisualRangeProperty =
			AvaloniaProperty.RegisterDirect<AxisRange, bool>(
				nameof(SynchronizeVisualRange),
				o => o.SynchronizeVisualRange,
				(o, v) => o.SynchronizeVisualRange = v
			);
		public static readonly DirectProperty<AxisRange, bool> StickToEndProperty =
			AvaloniaProperty.RegisterDirect<AxisRange, bool>(
				nameof(StickToEnd),
				o => o.StickToEnd,
				(o, v) => o.StickToEnd = v
			);
		public static readonly DirectProperty<AxisRange, object> WholeMinProperty =
			AvaloniaProperty.RegisterDirect<AxisRange, object>(
				nameof(WholeMin),
				o => o.WholeMin,
				(o, v) => o.WholeMin = v
			);
		public static readonly DirectProperty<AxisRange, object> WholeMaxProperty =
			AvaloniaProperty.RegisterDirect<AxisRange, object>(
				nameof(WholeMax),
				o => o.WholeMax,
				(o, v) => o.WholeMax = v
			);
		public static readonly DirectProperty<AxisRange, object> VisualMinProperty =
			AvaloniaProperty.RegisterDirect<AxisRange, object>(
				nameof(VisualMin),
				o => o.VisualMin,
				(o, v) => o.VisualMin = v
			);
		public static readonly DirectProperty<AxisRange, object> VisualMaxProperty =
			AvaloniaProperty.RegisterDirect<AxisRange, object>(
				nameof(VisualMax),
				o => o.VisualMax,
				(o, v) => o.VisualMax = v
			);
		public static readonly DirectProperty<AxisRange, double> MinSideMarginProperty =
			AvaloniaProperty.RegisterDirect<AxisRange, double>(
				nameof(MinSideMargin),
				o => o.MinSideMargin,
				(o, v) => o.MinSideMargin = v
			);
		public static readonly DirectProperty<AxisRange, double> MaxSideMarginProperty =
			AvaloniaProperty.RegisterDirect<AxisRange, double>(
				nameof(MaxSideMargin),
				o => o.MaxSideMargin,
				(o, v) => o.MaxSideMargin = v
			);

		/// <summary>
		/// Read in the base constructor, which runs before any subclass constructor body, so an
		/// override must not depend on subclass instance fields.
		/// </summary>
		protected abstract double ActualDefaultSideMargin { get; }

		/// <summary>
		/// Plain forwards, so the base contract sees the current public values with no extra
		/// defaulting.
		/// </summary>
		protected internal override bool ActualAutoCorrectWholeRange { get { return AutoCorrectWholeRange; } }
		protected internal override bool ActualSynchronizeVisualRange { get { return SynchronizeVisualRange; } }
		protected internal override bool ActualStickToEnd { get { return StickToEnd; } }
		protected internal override object ActualWholeMin {
			get { return WholeMin; }
			set { WholeMin = value; }
		}
		protected internal override object ActualWholeMax {
			get { return WholeMax; }
			set { WholeMax = value; }
		}
		protected internal override object ActualVisualMin {
			get { return VisualMin; }
			set { VisualMin = value; }
		}
		protected internal override object ActualVisualMax {
			get { return VisualMax; }
			set { VisualMax = value; }
		}

		/// <summary>
		/// Auto-correction and sticking to the end start enabled; visual-range synchronization
		/// starts disabled.
		/// </summary>
		bool autoCorrectWholeRange = true;
		bool synchronizeVisualRange;
		bool stickToEnd = true;
		/// <summary>
		/// Bounds are untyped and stay null until set; nothing here checks the type of an assigned
		/// value.
		/// </summary>
		object wholeMin;
		object wholeMax;
		object visualMin;
		object visualMax;
		double minSideMargin;
		double maxSideMargin;

		public bool AutoCorrectWholeRange {
			get { return autoCorrectWholeRange; }
			set { SetAndRaise(AutoCorrectWholeRangeProperty, ref autoCorrectWholeRange, value); }
		}
		public bool SynchronizeVisualRange {
			get { return synchronizeVisualRange; }
			set { SetAndRaise(SynchronizeVisualRangeProperty, ref synchronizeVisualRange, value); }
		}
		public bool StickToEnd {
			get { return stickToEnd; }
			set { SetAndRaise(StickToEndProperty, ref stickToEnd, value); }
		}
		public object WholeMin {
			get { return wholeMin; }
			set { SetAndRaise(WholeMinProperty, ref wholeMin, value); }
		}
		public object WholeMax {
			get { return wholeMax; }
			set { SetAndRaise(WholeMaxProperty, ref wholeMax, value); }
		}
		public object VisualMin {
			get { return visualMin; }
			set { SetAndRaise(VisualMinProperty, ref visualMin, value); }
		}
		public object VisualMax {
			get { return visualMax; }
			set { SetAndRaise(VisualMaxProperty, ref visualMax, value); }
		}
		public double MinSideMargin {
			get { return minSideMargin; }
			set { SetAndRaise(MinSideMarginProperty, ref minSideMargin, value); }
		}
		public double MaxSideMargin {
			get { return maxSideMargin; }
			set { SetAndRaise(MaxSideMarginProperty, ref maxSideMargin, value); }
		}

		/// <summary>
		/// Seeds both margins from the subclass default, which is 0.05 for the shown subclasses;
		/// later assignments replace each side independently.
		/// </summary>
		public AxisRange() {
			MinSideMargin = ActualDefaultSideMargin;
			MaxSideMargin = ActualDefaultSideMargin;
		}

		/// <summary>
		/// Turns the relative margin into data units by multiplying by the range's Length(): with
		/// MinSideMargin 0.05 and a Length() of 200 it returns 10. A zero margin adds no padding.
		/// </summary>
		protected double GetMinSideMargin(IMinMaxValues range) {
			return range.Length() * MinSideMargin;
		}
		protected double GetMaxSideMargin(IMinMaxValues range) {
			return range.Length() * MaxSideMargin;
		}
	}
}
