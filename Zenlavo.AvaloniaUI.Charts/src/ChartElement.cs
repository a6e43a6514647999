/*
 * Two base classes, one for templated controls and one for plain Avalonia objects, turn each
 * Avalonia property change into a ChartElementChanged event and pass changes up from child chart
 * elements held in their properties. When a property changes, the handler is removed from the old
 * value and added to the new one if they are chart elements. A child's event is then raised again
 * by the holder, with the holder added to the same args' ElementsStack.
 */
using Avalonia;
using Avalonia.Media;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts {
    public abstract class ChartElement : ChartTemplatedControl, IChartElement {
            private ChartElementChangedEventHandler chartElementChanged;
            public event ChartElementChangedEventHandler ChartElementChanged {
                add {
                    chartElementChanged += value;
                }
                remove {
                    chartElementChanged -= value;
                }
            }
            /// <summary>
            /// The same args instance goes to every subscriber, so all of them see one shared
            /// ElementsStack.
            /// </summary>
            public void RaiseChartElementChanged(ChartElementChangedEventArgs args) {
                chartElementChanged?.Invoke(args);
            }
            /// <summary>
            /// The args are changed in place, not copied: a change two levels down reaches the top
            /// with a stack of child, middle, top.
            /// </summary>
            void ChartElementPropertyChanged(ChartElementChangedEventArgs e) {
                RaiseChartElementChanged(e.AddElement(this));
            }
            protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs e) {
                base.OnPropertyChanged(e);
                // A change of logical parent raises no event and never subscribes to the parent,
                // so a child does not listen to its own holder.
                if (e.Property == ParentProperty) return;
                if (e.OldValue is IChartElement oldValue) oldValue.ChartElementChanged -= ChartElementPropertyChanged;
                if (e.NewValue is IChartElement newValue) newValue.ChartElementChanged += ChartElementPropertyChanged;
                // Raised for every other property change, including values that are not chart
                // elements.
                RaiseChartElementChanged(new ChartElementPropertyChangedEventArgs(this, e));
            }
    }

    public abstract class ChartElementBase : AvaloniaObject, IChartElement {
            private ChartElementChangedEventHandler chartElementChanged;
            public event ChartElementChangedEventHandler ChartElementChanged {
                add {
                    chartElementChanged += value;
                }
                remove {
                    chartElementChanged -= value;
                }
            }
            public void RaiseChartElementChanged(ChartElementChangedEventArgs args) {
                chartElementChanged?.Invoke(args);
            }
            void ChartElementPropertyChanged(ChartElementChangedEventArgs e) {
                RaiseChartElementChanged(e.AddElement(this));
            }
            /// <summary>
            /// Unlike ChartElement there is no ParentProperty check here, so every property change
            /// is handled.
            /// </summary>
            protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs e) {
                base.OnPropertyChanged(e);
                if (e.OldValue is IChartElement oldValue) oldValue.ChartElementChanged -= ChartElementPropertyChanged;
                if (e.NewValue is IChartElement newValue) newValue.ChartElementChanged += ChartElementPropertyChanged;
                RaiseChartElementChanged(new ChartElementPropertyChangedEventArgs(this, e));
            }
    }
}
