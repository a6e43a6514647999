/*
 * Describes one docking pass: which guide widgets and hints to show, where the target sits in
 * pixel coordinates, and which hit-test targets are disabled. Disable adds a state entry the first
 * time a key is seen and clears its enabled flag. GetIsEnabled returns true for any key that was
 * never disabled.
 */
using System.Collections.Generic;
using Avalonia;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal; 

public class DockWidgetInfo {
    private readonly Dictionary<DockWidgetHitTestType, State> states = new();
    
    public bool SideWidgetsVisible { get; init; }
    public bool CenterWidgetVisible { get; init; }
    public bool TabHintsVisible { get; init; }
    public bool CenterHintsVisible { get; init; }
    public (PixelPoint position, Size size) TargetBounds { get; init; }

    public void Disable(params DockWidgetHitTestType[] keys) {
        foreach (var key in keys) {
            if (!states.TryGetValue(key, out var state)) states[key] = state = new State();
            state.IsEnabled = false;
        }
    }

    public bool GetIsEnabled(DockWidgetHitTestType key) {
        return !states.TryGetValue(key, out var state) || state.IsEnabled;
    }
    
    private class State {
        public bool IsVisible { get; set; } = true;
        public bool IsEnabled { get; set; } = true;
    }
}
