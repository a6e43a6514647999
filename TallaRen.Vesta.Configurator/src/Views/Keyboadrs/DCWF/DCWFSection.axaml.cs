/*
 * A user control that holds a Section and a click command as styled properties, so markup can set
 * or bind both; a pointer press on it runs the command with the current Section as its parameter.
 */
using System.Windows.Input;
using TallaRen.Vesta.Vesta.DB.Entities;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Shapes;
using Avalonia.Input;
using Avalonia.Markup.Xaml;
using Avalonia.Markup.Xaml.Converters;
using Avalonia.Media;

namespace TallaRen.Vesta.Configurator.Views.Keyboadrs.DCWF;

internal sealed partial class DCWFSection : UserControl
{
    public DCWFSection()
    {
        InitializeComponent();
    }

    /// <summary>
    /// No default value is given, so Section reads as null until it is set or bound.
    /// </summary>
    public static readonly StyledProperty<Section> SectionProperty =
        AvaloniaProperty.Register<DCWFSection, Section>(nameof(Section));

    public Section Section
    {
        get => GetValue(SectionProperty);
        set => SetValue(SectionProperty, value);
    }

    public static readonly StyledProperty<ICommand> ClickSectionProperty =
        AvaloniaProperty.Register<DCWFSection, ICommand>(nameof(ClickSection));

    public ICommand ClickSection
    {
        get => GetValue(ClickSectionProperty);
        set => SetValue(ClickSectionProperty, value);
    }

    private void OnPointerPressed(object sender, PointerPressedEventArgs e)
    {
        // The Section itself is passed as the command argument, so the command can tell which
        // section was pressed.
        ClickSection.Execute(Section);
    }
}
