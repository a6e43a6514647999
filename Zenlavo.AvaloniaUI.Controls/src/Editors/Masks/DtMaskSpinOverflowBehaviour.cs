/*
 * Carry or Cycle when a spin goes past a limit; Carry is the default value.
 */
namespace Zenlavo.AvaloniaUI.Controls.Editors.Masks {
    enum DtMaskSpinOverflowBehaviour {
        Carry, Cycle
    }
}
