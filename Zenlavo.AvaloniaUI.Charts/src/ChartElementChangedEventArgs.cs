/*
 * Base args for chart element changes: the element that first changed is stored as Sender and is
 * always first in ElementsStack. AddElement appends each forwarding holder and returns the same
 * instance, so it can be passed straight into a raise.
 */
using System.Collections.Generic;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Utilities;
using Zenlavo.AvaloniaUI.Charts.Native;

namespace Zenlavo.AvaloniaUI.Charts {
    public abstract class ChartElementChangedEventArgs {
            public IChartElement Sender { get; }
            public List<IChartElement> ElementsStack { get; } = new List<IChartElement>();
            protected ChartElementChangedEventArgs(IChartElement sender) {
                Sender = sender;
                ElementsStack.Add(sender);
            }
    }
    static class ChartElementChangedEventArgsExtensions {
            public static ChartElementChangedEventArgs AddElement(this ChartElementChangedEventArgs args, IChartElement element) {
                args.ElementsStack.Add(element);
                return args;
            }
    }
}
