/*
 * Code-behind for an Avalonia user control whose constructor does nothing but build the control's
 * content from its paired XAML markup.
 */
using Avalonia.Controls.Templates;

using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Configurator.Controls.Editors;

using Avalonia.Controls;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Markup.Xaml;
using Avalonia.Xaml.Interactions.Core;
using Avalonia.Xaml.Interactivity;
using Zenlavo.AvaloniaUI.Controls.DataControl;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.TreeList;

namespace TallaRen.Vesta.Configurator.Templates
{
    public sealed partial class PublicLedPropertyGrid : UserControl
    {
        public PublicLedPropertyGrid()
        {
            // Loads the paired XAML. Named child controls from the markup exist only after this
            // call, so any constructor code that uses them must come after it.
            InitializeComponent();
        }
    }
}
