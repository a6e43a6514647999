using Avalonia.Input;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal;

// The rest of DockManagerEventSource (the part DragControl.cs leaves out).
internal partial class DockManagerEventSource {
    /// <summary>The element whose pointer events the dock manager handles.</summary>
    public InputElement Sender { get; }
}
