/*
 * Avalonia user control that exposes a Section and a command as bindable styled properties, and
 * runs that command with its Section whenever the control is pressed.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using TallaRen.Vesta.Vesta.DB.Entities;

namespace TallaRen.Vesta.Configurator.Views.Keyboadrs.DCF
{
    internal sealed partial class DCFSection : UserControl
    {
        /// <summary>
        /// Registered as styled properties so bindings and styles can set them; the CLR wrappers
        /// below read and write only through GetValue and SetValue.
        /// </summary>
        public static readonly StyledProperty<Section> SectionProperty = AvaloniaProperty.Register<DCFSection, Section>(nameof(Section));
        public static readonly StyledProperty<System.Windows.Input.ICommand> ClickSectionProperty = AvaloniaProperty.Register<DCFSection, System.Windows.Input.ICommand>(nameof(ClickSection));

        public DCFSection()
        {
            InitializeComponent();
        }

        public Section Section
        {
            get => GetValue(SectionProperty);
            set => SetValue(SectionProperty, value);
        }

        public System.Windows.Input.ICommand ClickSection
        {
            get => GetValue(ClickSectionProperty);
            set => SetValue(ClickSectionProperty, value);
        }

        /// <summary>
        /// Passes the current Section as the command parameter, so the command receives whichever
        /// section this control shows.
        /// </summary>
        private void OnPointerPressed(object sender, PointerPressedEventArgs e)
        {
            ClickSection.Execute(Section);
        }
    }
}
