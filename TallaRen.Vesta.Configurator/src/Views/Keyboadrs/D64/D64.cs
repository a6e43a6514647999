using TallaRen.Vesta.Configurator.Views.Keyboadrs.Base;
using TallaRen.Vesta.Vesta.DB.Entities;

namespace TallaRen.Vesta.Configurator.Views.Keyboadrs.D64;

/// <summary>Printing of the D64 keyboard's label sheet (8 cells a row).</summary>
public static class D64
{
    public static string PrintKeyboard(Keyboard keyboard, bool isBlack) => KeyboardLabelSheet.Print(keyboard, isBlack, nameof(D64), 8);
}
