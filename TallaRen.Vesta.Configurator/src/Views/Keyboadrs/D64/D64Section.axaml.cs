/*
 * Exposes a keyboard section control whose sixteen Led values, menu item list and click command
 * are Avalonia styled properties, so a parent view can bind them in its markup. Each CLR property
 * is a thin wrapper over GetValue and SetValue, so bindings, styles and code all share one stored
 * value and its change notifications. This class never reads these values itself; its constructor
 * only loads the paired markup.
 */
using Avalonia;
using Avalonia.Controls;
using System.Collections.Generic;
using System.Windows.Input;
using TallaRen.Vesta.Configurator.Models;
using TallaRen.Vesta.Vesta.DB.Entities;
using Avalonia.Markup.Xaml;
using MenuItem = TallaRen.Vesta.Configurator.Models.MenuItem;

namespace TallaRen.Vesta.Configurator.Views.Keyboadrs.D64
{
    internal sealed partial class D64Section : UserControl
    {
        /// <summary>
        /// Each LedN property feeds only the LedD64 in grid row N-1 of the markup, so Led1 is the
        /// top light and Led16 the bottom. Renaming one of these properties breaks its
        /// Binding by name at run time rather than at compile time.
        /// </summary>
        public static readonly StyledProperty<Led> Led1Property = AvaloniaProperty.Register<D64Section, Led>(nameof(Led1));

        /// <summary>
        /// Registration runs once when the type is initialized and supplies no default, so Led2
        /// reads as default(Led) until a binding or setter provides a value; the same holds for
        /// every other LedN field.
        /// </summary>
        public static readonly StyledProperty<Led> Led2Property = AvaloniaProperty.Register<D64Section, Led>(nameof(Led2));

        public static readonly StyledProperty<Led> Led3Property = AvaloniaProperty.Register<D64Section, Led>(nameof(Led3));

        public static readonly StyledProperty<Led> Led4Property = AvaloniaProperty.Register<D64Section, Led>(nameof(Led4));

        public static readonly StyledProperty<Led> Led5Property = AvaloniaProperty.Register<D64Section, Led>(nameof(Led5));

        public static readonly StyledProperty<Led> Led6Property = AvaloniaProperty.Register<D64Section, Led>(nameof(Led6));

        public static readonly StyledProperty<Led> Led7Property = AvaloniaProperty.Register<D64Section, Led>(nameof(Led7));

        public static readonly StyledProperty<Led> Led8Property = AvaloniaProperty.Register<D64Section, Led>(nameof(Led8));

        public static readonly StyledProperty<Led> Led9Property = AvaloniaProperty.Register<D64Section, Led>(nameof(Led9));

        public static readonly StyledProperty<Led> Led10Property = AvaloniaProperty.Register<D64Section, Led>(nameof(Led10));

        public static readonly StyledProperty<Led> Led11Property = AvaloniaProperty.Register<D64Section, Led>(nameof(Led11));

        public static readonly StyledProperty<Led> Led12Property = AvaloniaProperty.Register<D64Section, Led>(nameof(Led12));

        public static readonly StyledProperty<Led> Led13Property = AvaloniaProperty.Register<D64Section, Led>(nameof(Led13));

        public static readonly StyledProperty<Led> Led14Property = AvaloniaProperty.Register<D64Section, Led>(nameof(Led14));

        public static readonly StyledProperty<Led> Led15Property = AvaloniaProperty.Register<D64Section, Led>(nameof(Led15));

        /// <summary>
        /// Led16Property is the last of the sixteen; a seventeenth light would need its own field,
        /// wrapper property and markup entry.
        /// </summary>
        public static readonly StyledProperty<Led> Led16Property = AvaloniaProperty.Register<D64Section, Led>(nameof(Led16));

        /// <summary>
        /// The class never executes this command; it only stores it for bound elements to reach,
        /// and it stays null until a parent assigns one.
        /// </summary>
        public static readonly StyledProperty<ICommand> ClickLedCommandProperty = AvaloniaProperty.Register<D64Section, ICommand>(nameof(ClickLedCommand));
        
        /// <summary>
        /// Listeners are notified only when a different list is assigned; adding or removing items
        /// in the current list changes no property value, so bindings to MenuLedItems are not told.
        /// </summary>
        public static readonly StyledProperty<List<MenuItem>> MenuLedItemsProperty = AvaloniaProperty.Register<D64Section, List<MenuItem>>(nameof(MenuLedItems));
        
        public Led Led1
        {
            // Returns the effective value, which may come from a binding or style rather than a
            // direct set.
            get => GetValue(Led1Property);
            // SetValue raises a change only when the new value differs from the current one, so
            // assigning the same Led object twice notifies nothing.
            set => SetValue(Led1Property, value);
        }
        
        public Led Led2
        {
            get => GetValue(Led2Property);
            set => SetValue(Led2Property, value);
        }
        
        public Led Led3
        {
            get => GetValue(Led3Property);
            set => SetValue(Led3Property, value);
        }
        
        public Led Led4
        {
            get => GetValue(Led4Property);
            set => SetValue(Led4Property, value);
        }
        
        public Led Led5
        {
            get => GetValue(Led5Property);
            set => SetValue(Led5Property, value);
        }
        
        public Led Led6
        {
            get => GetValue(Led6Property);
            set => SetValue(Led6Property, value);
        }
        
        public Led Led7
        {
            get => GetValue(Led7Property);
            set => SetValue(Led7Property, value);
        }
        
        public Led Led8
        {
            get => GetValue(Led8Property);
            set => SetValue(Led8Property, value);
        }
        
        public Led Led9
        {
            get => GetValue(Led9Property);
            set => SetValue(Led9Property, value);
        }
        
        public Led Led10
        {
            get => GetValue(Led10Property);
            set => SetValue(Led10Property, value);
        }
        
        public Led Led11
        {
            get => GetValue(Led11Property);
            set => SetValue(Led11Property, value);
        }
        
        public Led Led12
        {
            get => GetValue(Led12Property);
            set => SetValue(Led12Property, value);
        }
        
        public Led Led13
        {
            get => GetValue(Led13Property);
            set => SetValue(Led13Property, value);
        }
        
        public Led Led14
        {
            get => GetValue(Led14Property);
            set => SetValue(Led14Property, value);
        }
        
        public Led Led15
        {
            get => GetValue(Led15Property);
            set => SetValue(Led15Property, value);
        }
        
        public Led Led16
        {
            get => GetValue(Led16Property);
            set => SetValue(Led16Property, value);
        }
        
        /// <summary>
        /// MenuItem here is the model type chosen by the alias among the usings, not Avalonia's
        /// control of the same name.
        /// </summary>
        public List<MenuItem> MenuLedItems
        {
            get => GetValue(MenuLedItemsProperty);
            set => SetValue(MenuLedItemsProperty, value);
        }
        
        public ICommand ClickLedCommand
        {
            get => GetValue(ClickLedCommandProperty);
            set => SetValue(ClickLedCommandProperty, value);
        }

        public D64Section()
        {
            // Builds the child controls described in the paired markup; without this call the
            // control has no content, whatever its properties hold.
            InitializeComponent();
        }
    }
}
