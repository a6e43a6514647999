using TallaRen.Vesta.Configurator.Views.Keyboadrs.Base;
using TallaRen.Vesta.Vesta.DB.Entities;

namespace TallaRen.Vesta.Configurator.Views.Keyboadrs.DCWF;

/// <summary>Printing of the DCWF keyboard's label sheet (4 cells a row).</summary>
public static class DCWF
{
    public static string PrintKeyboard(Keyboard keyboard, bool isBlack) => KeyboardLabelSheet.Print(keyboard, isBlack, nameof(DCWF), 4);
}
