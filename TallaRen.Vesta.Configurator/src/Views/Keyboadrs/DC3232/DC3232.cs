using TallaRen.Vesta.Configurator.Views.Keyboadrs.Base;
using TallaRen.Vesta.Vesta.DB.Entities;

namespace TallaRen.Vesta.Configurator.Views.Keyboadrs.DC3232;

/// <summary>Printing of the DC3232 keyboard's label sheet (4 cells a row).</summary>
public static class DC3232
{
    public static string PrintKeyboard(Keyboard keyboard, bool isBlack) => KeyboardLabelSheet.Print(keyboard, isBlack, nameof(DC3232), 4);
}
