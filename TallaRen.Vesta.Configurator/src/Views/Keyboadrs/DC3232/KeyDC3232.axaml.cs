/*
 * Hosts a Key and an Led entity as bindable styled properties, along with a command and a list of
 * menu items for each, so a parent view can supply them through bindings. Each of the two
 * pointer-press handlers passes its bound entity, even when null, to the matching command.
 */
using Avalonia.Controls;
using System.Collections.Generic;
using TallaRen.Vesta.Configurator.Models;
using TallaRen.Vesta.Vesta.DB.Entities;
using System.Windows.Input;
using Avalonia;
using Avalonia.Input;
using Zenlavo.AvaloniaUI.Controls.Bars;
using Key = TallaRen.Vesta.Vesta.DB.Entities.Key;
using MenuItem = TallaRen.Vesta.Configurator.Models.MenuItem;

namespace TallaRen.Vesta.Configurator.Views.Keyboadrs.DC3232
{
    public sealed partial class KeyDC3232 : UserControl
    {
        /// <summary>
        /// Registering these as styled properties lets bindings and styles set them. The nullable
        /// Key and Led default to null until bound.
        /// </summary>
        public static readonly StyledProperty<Led?> LedProperty = AvaloniaProperty.Register<KeyDC3232, Led?>(nameof(Led));
        public static readonly StyledProperty<Key?> KeyProperty = AvaloniaProperty.Register<KeyDC3232, Key?>(nameof(Key));
        public static readonly StyledProperty<ICommand> ClickLedProperty = AvaloniaProperty.Register<KeyDC3232, ICommand>(nameof(ClickLed));
        public static readonly StyledProperty<ICommand> ClickKeyProperty = AvaloniaProperty.Register<KeyDC3232, ICommand>(nameof(ClickKey));
        public static readonly StyledProperty<List<MenuItem>> MenuLedItemsProperty = AvaloniaProperty.Register<KeyDC3232, List<MenuItem>>(nameof(MenuLedItems));
        public static readonly StyledProperty<List<MenuItem>> MenuKeyItemsProperty = AvaloniaProperty.Register<KeyDC3232, List<MenuItem>>(nameof(MenuKeyItems));
        public KeyDC3232()
        {
            // Loads the control's markup; it must run before the visual parts exist.
            InitializeComponent();
        }

        public List<MenuItem> MenuLedItems { get => GetValue(MenuLedItemsProperty); set => SetValue(MenuLedItemsProperty, value); }

        public List<MenuItem> MenuKeyItems { get => GetValue(MenuKeyItemsProperty); set => SetValue(MenuKeyItemsProperty, value); }
        public Key? Key { get => GetValue(KeyProperty); set => SetValue(KeyProperty, value); }
        public Led? Led { get => GetValue(LedProperty); set => SetValue(LedProperty, value); }
        public ICommand ClickKey { get => GetValue(ClickKeyProperty); set => SetValue(ClickKeyProperty, value); }
        public ICommand ClickLed { get => GetValue(ClickLedProperty); set => SetValue(ClickLedProperty, value); }

        private void OnKeyPointerPressed(object sender, PointerPressedEventArgs e)
        {
            // ClickKey must be set before a press reaches here. CanExecute is not consulted, and a
            // null Key goes through unchanged.
            ClickKey.Execute(Key);
        }

        private void OnLedPointerPressed(object sender, PointerPressedEventArgs e)
        {
            // Same contract as the key handler, using ClickLed and the current Led.
            ClickLed.Execute(Led);
        }
    }
}
