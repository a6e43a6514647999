using System;
using Avalonia.Input.Raw;

namespace Zenlavo.AvaloniaUI.Controls {
    /// <summary>
    /// Holds a target and optional raw key and pointer filter callbacks used in automated testing.
    /// </summary>
    public class MxEventFilterHookInfo {
        public object Target { get; set; }
        public Func<RawKeyEventArgs, EventPreProcessResult> KeyEventHandler { get; set; }
        public Func<RawPointerEventArgs, EventPreProcessResult> PointerEventHandler { get; set; }
    }
}
