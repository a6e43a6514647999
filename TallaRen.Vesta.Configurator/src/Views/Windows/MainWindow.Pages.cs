using Avalonia.Controls;
using Configurator.Views.Pages.UserControls;
using Zenlavo.AvaloniaUI.Controls;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.EditInplace;
using Zenlavo.AvaloniaUI.Controls.TreeList;

namespace TallaRen.Vesta.Configurator.Views.Windows;

public sealed partial class MainWindow : MxWindow
{
}
