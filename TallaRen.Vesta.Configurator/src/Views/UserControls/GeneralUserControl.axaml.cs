/*
 * Code-behind for an Avalonia user control that loads its XAML markup when constructed.
 */
using Avalonia;
using Avalonia.Controls;

namespace TallaRen.Vesta.Configurator.Views.UserControls;

internal sealed partial class GeneralUserControl : UserControl
{
	public GeneralUserControl()
	{
		InitializeComponent(true);
	}
}
