/*
 * Data holder that pairs a target object with optional handlers for raw key and pointer events,
 * each split into a pre-process stage and a process stage that return an EventPreProcessResult.
 */
using System;
using Avalonia.Input.Raw;
using Zenlavo.AvaloniaUI.Controls.Bars.Internal;

namespace Zenlavo.AvaloniaUI.Controls {
    public class MxEventFilterHookInfo {
        public object Target { get; set; }
        public Func<RawKeyEventArgs, EventPreProcessResult> KeyPreProcessHandler { get; set; }
        public Func<RawKeyEventArgs, EventPreProcessResult> KeyProcessHandler { get; set; }
        public Func<RawPointerEventArgs, EventPreProcessResult> PointerPreProcessHandler { get; set; }
        public Func<RawPointerEventArgs, EventPreProcessResult> PointerProcessHandler { get; set; }
    }
}
