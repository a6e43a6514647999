/*
 * Routes keyboard input for a toolbar manager: the Alt key toggles the main menu and access key
 * display, typed characters select key tips, and raw key-down events are matched against hotkey
 * bindings before normal routing. Setting Client hooks tunnel and bubble handlers on the input
 * root, and setting Window hooks its Closed event so the manager leaves MxEventPreProcessManager
 * when the window closes. PreProcessKeyEvents searches key binding lists attached to the focused
 * element and its ancestors, plus each ancestor's toolbar items. It supports two-key chords by
 * keeping the first key in FirstKeyEventArgs until the next key-down. The Alt flags, the previous
 * focus and the key tip buffer are instance state shared across successive events.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Collections;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.VisualTree;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Input;
using Avalonia.Input.Raw;
using Avalonia.LogicalTree;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal
{
    public partial class MxHotKeyManager {
        /// <summary>
        /// Per-element list of key bindings, read by PreProcessKeyEvents along logical parents and
        /// by FindMatchFirstPart along visual parents. The default is null, so UpdateKeyBindings
        /// creates and attaches a list the first time one is needed.
        /// </summary>
        public static readonly AttachedProperty<List<MxKeyBinding>> KeyBindingsProperty =
            AvaloniaProperty.RegisterAttached<MxHotKeyManager, AvaloniaObject, List<MxKeyBinding>>("KeyBindings", 
            null, false, Avalonia.Data.BindingMode.OneWay);

        public static void SetKeyBindings(AvaloniaObject element, List<MxKeyBinding> value) {
            element.SetValue(KeyBindingsProperty, value);
        }
        public static List<MxKeyBinding> GetKeyBindings(AvaloniaObject element) {
            return (List<MxKeyBinding>)element.GetValue(KeyBindingsProperty);
        }

        /// <summary>
        /// Lets an input element carry a hotkey manager instance; the default is null and nothing
        /// is stored unless SetHotKeyManager is called.
        /// </summary>
        public static readonly AttachedProperty<MxHotKeyManager> HotKeyManagerProperty =
            AvaloniaProperty.RegisterAttached<MxHotKeyManager, InputElement, MxHotKeyManager>("HotKeyManager", 
            null, false, Avalonia.Data.BindingMode.OneWay);
        public static void SetHotKeyManager(InputElement element, MxHotKeyManager value) {
            element.SetValue(HotKeyManagerProperty, value);
        }
        public static MxHotKeyManager GetHotKeyManager(InputElement element) {
            return (MxHotKeyManager)element.GetValue(HotKeyManagerProperty);
        }

        /// <summary>
        /// Attaches a key gesture to a control, with MxHotKeyManager as the owning type; the
        /// default is null.
        /// </summary>
        public static readonly AttachedProperty<MxKeyGesture> HotKeyProperty =
            AvaloniaProperty.RegisterAttached<Control, MxKeyGesture>("HotKey", 
            typeof(MxHotKeyManager), null, false, Avalonia.Data.BindingMode.OneWay);
        public static void SetHotKey(Control element, MxKeyGesture value) {
            element.SetValue(HotKeyProperty, value);
        }
        public static MxKeyGesture GetHotKey(Control element) {
            return (MxKeyGesture)element.GetValue(HotKeyProperty);
        }
        
        protected List<MxKeyBinding> KeyBindings { get; } = new List<MxKeyBinding>();
        /// <summary>
        /// Holds the characters typed so far while key tips are active. Escape, HideKeyTips and
        /// DeactivateKeyTips empty it.
        /// </summary>
        readonly StringBuilder keyTipBuilder = new StringBuilder();
        Window window;
        public MxHotKeyManager() {
        }
        public ToolbarManager Manager { get; internal set; }
        /// <summary>
        /// Resolves the manager through the toolbar manager found for the control; returns null
        /// when no toolbar manager is found.
        /// </summary>
        public static MxHotKeyManager FindHotKeyManager(Control from) {
            var manager = ToolbarManager.FindManager(from);
            return manager?.HotKeyManager;
        }

        /// <summary>
        /// Setting the same window does nothing; otherwise the new value is stored before
        /// OnWindowChanged runs, so the handler can read both the old and the new window.
        /// </summary>
        protected Window Window {
            get => window;
            set {
                if(Window == value) return;
                var prev = Window;
                window = value;
                OnWindowChanged(prev);
            }
        }
        /// <summary>
        /// Detaches Closed from the previous window before attaching to the new one, so only the
        /// current window's closing unsubscribes this manager.
        /// </summary>
        protected virtual void OnWindowChanged(Window prev) {
            if(prev != null) prev.Closed -= OnWindowClosed;
            if(Window != null) Window.Closed += OnWindowClosed;
        }
        /// <summary>
        /// Parameterless overload for direct calls; it has the same effect as the Closed event
        /// handler below.
        /// </summary>
        protected internal void OnWindowClosed() {
            MxEventPreProcessManager.Instance.UnsubscribeKeyEvents(this);
        }
        protected virtual void OnWindowClosed(object sender, EventArgs e) {
            MxEventPreProcessManager.Instance.UnsubscribeKeyEvents(this);
        }

        //Menu Key
        bool altPressed, ignoreAltUp, accessKeysVisible;
        /// <summary>
        /// Focused element captured when Alt is pressed while the menu is inactive; focus returns
        /// to it when a second Alt press closes the menu.
        /// </summary>
        IInputElement prevFocusElement;

        /// <summary>
        /// First key of a pending two-key chord. While it is non-null, both FindMatched overloads
        /// compare the stored key and the new key together instead of the new key alone.
        /// </summary>
        protected KeyEventArgs FirstKeyEventArgs { get; set; }

        /// <summary>
        /// Reassigning the same client does nothing; otherwise the old client is passed to
        /// OnClientChanged so its handlers and bindings can be released.
        /// </summary>
        protected internal InputElement Client {
            get => client;
            set {
                if(Client == value) return;
                var prev = Client;
                client = value;
                OnClientChanged(prev);
            }
        }
        /// <summary>
        /// Clears the key binding list on the old client so its hotkeys stop matching. Root
        /// handlers are moved only when the old or new client is an input root.
        /// </summary>
        void OnClientChanged(InputElement prev) {
            if(prev != null)
                prev.SetValue(KeyBindingsProperty, null);
            if (prev is IInputRoot prevRoot)
                UnsubscribeRootEvents(prevRoot);
            if (Client is IInputRoot root)
                SubscribeRootEvents(root);
        }

        /// <summary>
        /// The tunnel key-down handler sees Alt before any child can handle it. The bubble handler
        /// runs only for key-downs no element handled, so access keys do not override keys children
        /// consume. The tunnel pointer handler hides access keys on any click.
        /// </summary>
        void SubscribeRootEvents(IInputRoot root) {
            root.AddHandler(InputElement.KeyDownEvent, OnPreviewRootKeyDown, RoutingStrategies.Tunnel);
            root.AddHandler(InputElement.KeyDownEvent, OnRootKeyDown, RoutingStrategies.Bubble);
            root.AddHandler(InputElement.KeyUpEvent, OnPreviewRootKeyUp, RoutingStrategies.Tunnel);
            root.AddHandler(InputElement.PointerPressedEvent, OnPreviewRootPointerPressed, RoutingStrategies.Tunnel);
        }

        /// <summary>
        /// Removes exactly the four handlers added in SubscribeRootEvents.
        /// </summary>
        void UnsubscribeRootEvents(IInputRoot root) {
            root.RemoveHandler(InputElement.KeyDownEvent, OnPreviewRootKeyDown);
            root.RemoveHandler(InputElement.KeyDownEvent, OnRootKeyDown);
            root.RemoveHandler(InputElement.KeyUpEvent, OnPreviewRootKeyUp);
            root.RemoveHandler(InputElement.PointerPressedEvent, OnPreviewRootPointerPressed);
        }

        /// <summary>
        /// A ribbon takes precedence over a plain main menu when the manager has both.
        /// </summary>
        internal Base.IMxMainMenu MainMenu {
            get {
                if(Manager?.Ribbon != null) return Manager.Ribbon;
                return Manager?.MainMenu;
            }
        }
        protected IInputRoot Root => Client as IInputRoot;

        internal void ActivateMainMenu() {
            if(MainMenu == null) return;
            MainMenu.Activate();
            if(Root != null)
                Root.ShowAccessKeys = true;
        }
        /// <summary>
        /// Also clears accessKeysVisible, so a later Alt release does not reopen the menu unless
        /// Alt shows the keys again.
        /// </summary>
        internal void DeactivateMainMenu() {
            if(MainMenu == null) return;
            MainMenu.Deactivate();
            if(Root != null)
                Root.ShowAccessKeys = false;
            accessKeysVisible = false;
        }
        /// <summary>
        /// Alt down with the menu inactive saves the focus and shows access keys, but marks the
        /// release as ignored when Ctrl or Shift is held, so Ctrl+Alt never opens the menu. Alt
        /// down with the menu active closes it, restores the saved focus and ignores the matching
        /// release. Any other key pressed while Alt is down marks the release as ignored, so Alt+F
        /// does not open the menu after F.
        /// </summary>
        protected virtual void OnPreviewRootKeyDown(object sender, KeyEventArgs e) {
            if(MainMenu == null || Root == null) return;
            if(e.Key == Key.LeftAlt || e.Key == Key.RightAlt) {
                altPressed = true;
                if(!MainMenu.IsActivated) {
                    prevFocusElement = Root.FocusManager?.GetFocusedElement();
                    Root.ShowAccessKeys = accessKeysVisible = true;
                    ignoreAltUp = e.KeyModifiers.HasFlag(KeyModifiers.Control) || e.KeyModifiers.HasFlag(KeyModifiers.Shift);
                } else {
                    DeactivateMainMenu();
                    ignoreAltUp = true;
                    prevFocusElement?.Focus();
                    prevFocusElement = null;
                }
            } else if(altPressed)
                ignoreAltUp = true;
        }
        /// <summary>
        /// Clears the ignore flag on an ignored Alt release so the next Alt press starts fresh.
        /// Otherwise the menu opens only if the preceding Alt press set accessKeysVisible.
        /// </summary>
        protected virtual void OnPreviewRootKeyUp(object sender, KeyEventArgs e) {
            if(e.Key == Key.LeftAlt || e.Key == Key.RightAlt) {
                altPressed = false;
                if(ignoreAltUp || e.KeyModifiers.HasFlag(KeyModifiers.Control) || e.KeyModifiers.HasFlag(KeyModifiers.Shift)) {
                    ignoreAltUp = false;
                    return;
                }
                if(accessKeysVisible)
                    ActivateMainMenu();
            }
        }

        //KeyTips
        protected internal bool IsKeyTipsActivated { get; private set; }
        /// <summary>
        /// Empties the buffer and hides the tips but leaves IsKeyTipsActivated set, unlike
        /// DeactivateKeyTips.
        /// </summary>
        public void HideKeyTips() {
            keyTipBuilder.Clear();
            Manager?.KeyTipManager.HideKeyTips();
        }
        /// <summary>
        /// Does nothing unless key tips are active. Otherwise it empties the buffer, hides the tips
        /// and clears the flag so OnRootKeyDown stops sending keys here.
        /// </summary>
        public void DeactivateKeyTips() {
            if(!IsKeyTipsActivated) return;
            keyTipBuilder.Clear();
            Manager?.KeyTipManager.HideKeyTips();
            IsKeyTipsActivated = false;
        }
        /// <summary>
        /// Only sets the flag; from then on OnRootKeyDown sends Alt-chord or menu-mode keys to
        /// ProcessKeyTip.
        /// </summary>
        public void ActivateKeyTips() {
            IsKeyTipsActivated = true;
        }
       
        /// <summary>
        /// Escape empties the buffer without marking the event handled. Backspace drops the last
        /// character, and any other key appends its symbol. The uppercased buffer must equal an
        /// item's KeyTip exactly. For example, typing "f" then "h" gives "FH", which runs an item
        /// tipped "FH"; if none matches, the remaining tips are filtered by the prefix.
        /// </summary>
        public void ProcessKeyTip(KeyEventArgs e, string text) {
            if(e.Key == Key.Escape) {
                ResetKeyTipString();
                return;
            }

            if(e.Key == Key.Back) {
                if(keyTipBuilder.Length > 0)
                    keyTipBuilder.Remove(keyTipBuilder.Length - 1, 1);
            } else if(e.KeySymbol != null)
                keyTipBuilder.Append(e.KeySymbol);

            // Uppercasing lets lowercase key symbols match uppercase key tips.
            var keyTipString = keyTipBuilder.ToString().ToUpperInvariant();
            var keyTipItems = Manager?.SelectionManager.ActiveNavigatable?.Navigation.KeyTipItems;

            if(keyTipItems == null) {
                return;
            }

            var itm = keyTipItems.FirstOrDefault(itm => itm.KeyTip == keyTipString);
            if(itm != null) {
                itm.OnExecuteByKeyTip();
                e.Handled = true;
            } else {
                FilterKeyTips(keyTipString);
            }
        }

        internal void ResetKeyTipString() {
            keyTipBuilder.Clear();
        }

        /// <summary>
        /// Adds the ":filtered" class to each tip that does not start with the prefix and removes
        /// it from the rest. For example, "F" keeps "FH" and filters "H"; an empty prefix removes
        /// the class from every tip.
        /// </summary>
        void FilterKeyTips(string filterString) {
            var keyTipItems = Manager?.SelectionManager?.ActiveNavigatable?.Navigation.KeyTipItems;
            if(keyTipItems == null) {
                return;
            }
            foreach(var itm in keyTipItems) {
                if(itm.KeyTipControl != null)
                    itm.KeyTipControl.SetClass(":filtered", !string.IsNullOrEmpty(filterString) && !itm.KeyTip.StartsWith(filterString));
            }
        }

        /// <summary>
        /// Acts only when Alt is held without Ctrl, or the main menu is already active. Key tips
        /// take priority when active. Next, PreProcessAccessKey may rewrite or clear the key, and
        /// an empty key stops processing. After that, siblings of the source item are tried, and
        /// finally every manager item, restricted to the active menu area when the menu is active.
        /// </summary>
        protected virtual void OnRootKeyDown(object sender, KeyEventArgs e) {
            bool isMainMenuActivated = GetIsMainMenuActivated();
            if((e.KeyModifiers.HasFlag(KeyModifiers.Alt) && !e.KeyModifiers.HasFlag(KeyModifiers.Control)) || isMainMenuActivated) {
                string text = e.Key.ToString();
                if(IsKeyTipsActivated) {
                    ProcessKeyTip(e, text);
                    return;
                }
                var accessKeyArgs = new PreviewAccessKeyEventArgs { KeyEventArgs = e, AccessKey = text };
                Manager?.PreProcessAccessKey(accessKeyArgs);
                text = accessKeyArgs.AccessKey;
                if(string.IsNullOrEmpty(text)) return;

                var localItems = GetLocalMatchedItemsByAccessKey(e);
                // A single sibling match is clicked at once; several matches only move the
                // selection so repeated presses cycle through them.
                if(localItems.Count == 1) {
                    localItems[0].OnAccessKeyPressed(e, ToolbarItemAccessKeyPressMode.Click);
                    e.Handled = true;
                    return;
                }
                if(localItems.Count > 1 && e.Source is ToolbarItem sourceItem) {
                    // With three matches and the source at index 2, (2 + 1) % 3 gives 0 and wraps
                    // to the first. A source outside the list gives IndexOf -1, which selects
                    // index 0.
                    int nextIndex = (localItems.IndexOf(sourceItem) + 1) % localItems.Count;
                    localItems[nextIndex].OnAccessKeyPressed(e, ToolbarItemAccessKeyPressMode.Select);
                    e.Handled = true;
                    return;
                }
                if(Manager == null) return;

                // The text is the Key enum name, compared without regard to case. When nothing
                // matches, the typed symbol is tried instead, which covers keys whose enum name
                // differs from their character, such as D1 versus "1".
                IEnumerable<ToolbarItem> items = Manager.Items.Where(x => string.Equals(x.AccessKey, text, StringComparison.OrdinalIgnoreCase) && x.ActualVisible);
                if(items.FirstOrDefault() == null && e.KeySymbol != null) {
                    string symbol = e.KeySymbol?.ToUpperInvariant();
                    items = Manager.Items.Where(x => string.Equals(x.AccessKey, symbol, StringComparison.OrdinalIgnoreCase) && x.ActualVisible);
                }
                if(isMainMenuActivated) {
                    // Falls back to the menu's own control when no navigatable is active, so only
                    // items inside the visible menu can respond.
                    ILogical scope = Manager.SelectionManager.ActiveNavigatable?.Control ?? MainMenu.Control;
                    items = items.Where(x => scope.IsLogicalAncestorOf(x));
                }
                var item = items.FirstOrDefault();
                if(item != null) {
                    item.OnAccessKeyPressed(e, ToolbarItemAccessKeyPressMode.Click);
                    e.Handled = true;
                }
            }
        }
 
        bool GetIsMainMenuActivated() {
            return MainMenu != null ? MainMenu.IsActivated : false;
        }
        /// <summary>
        /// Returns an empty list when the key has no symbol, the source is not a toolbar item, or
        /// that item has no navigatable. The comparison with each item's AccessKey is exact and
        /// case-sensitive after uppercasing the symbol.
        /// </summary>
        List<ToolbarItem> GetLocalMatchedItemsByAccessKey(KeyEventArgs e) {
            if(e.KeySymbol == null) return new List<ToolbarItem>();
            string keyStroke = e.KeySymbol.ToUpper();
            List<ToolbarItem> result = new List<ToolbarItem>();

            var toolbarItem = e.Source as ToolbarItem;


            if(toolbarItem is not null)
            {
                var navigatable = ((INavigationItem)toolbarItem).Navigatable; 
                if (navigatable == null) return result;
                for (int i = 0; i < navigatable.ItemCount; i++)
                {

                    var navigatableItem = navigatable.GetItem(i) as ToolbarItem;

                    if (navigatableItem is not null && navigatableItem.AccessKey == keyStroke)
                    {
                        result.Add(navigatableItem);
                    }
                }
            }
            return result;
        
        }

        /// <summary>
        /// Hides the access key display but leaves accessKeysVisible unchanged.
        /// </summary>
        protected virtual void OnPreviewRootPointerPressed(object sender, PointerEventArgs e) {
            if(accessKeysVisible) Root.ShowAccessKeys = false;
        }

        /// <summary>
        /// Returns the first item in collection order whose hotkey matches. Items without a hotkey
        /// are skipped, and a pending chord is matched with both keys.
        /// </summary>
        ToolbarItem FindMatched(ToolbarManagerItemCollection items, KeyEventArgs ke) {
            if(items == null) return null;
            for(int i = 0; i < items.Count; i++) {
                var hotKey = items[i].HotKey;
                if(hotKey == null) continue;
                if(FirstKeyEventArgs == null) {
                    if(hotKey.Matches(ke))
                        return items[i];
                } else {
                    if(hotKey.Matches(FirstKeyEventArgs, ke))
                        return items[i];
                }
            }
            return null;
        }
        /// <summary>
        /// Same search over explicit bindings; the first matching gesture wins, so list order sets
        /// priority between duplicate gestures.
        /// </summary>
        protected MxKeyBinding FindMatched(List<MxKeyBinding> bindings, KeyEventArgs ke) {
            if(bindings == null) return null;
            for(int i = 0; i < bindings.Count; i++) {
                MxKeyBinding kb = bindings[i];
                if(kb.Gesture == null) continue;
                if(FirstKeyEventArgs == null) {
                    if(kb.Gesture.Matches(ke))
                        return kb;
                } else {
                    if(kb.Gesture.Matches(FirstKeyEventArgs, ke))
                        return kb;
                }
            }
            return null;
        }

        /// <summary>
        /// Everything is allowed when no manager is attached. A binding whose owner is disabled is
        /// refused before the manager's AllowHotKey is asked.
        /// </summary>
        bool AllowHandle(MxKeyBinding keyBinding) {
            if(Manager == null) return true;
            if(keyBinding.Owner != null && !keyBinding.Owner.IsEnabled) return false;
            return Manager.AllowHotKey(keyBinding);
        }
        /// <summary>
        /// Only unhandled raw key-down events are considered, and only when a focus manager can be
        /// found. The search starts at the focused element, or the root when nothing has focus.
        /// </summary>
        protected internal virtual EventPreProcessResult PreProcessKeyEvents(RawKeyEventArgs e) {
            if(e == null || V11CompatibilityExtensions.GetHandled(e) || V11CompatibilityExtensions.GetEventType(e) != RawKeyEventType.KeyDown) return EventPreProcessResult.None;
            var visualRoot = V11CompatibilityExtensions.GetVisualRoot(e);
            IFocusManager focusManager = visualRoot != null ? V11CompatibilityExtensions.GetFocusManager(visualRoot) : null;
            if(focusManager == null) return EventPreProcessResult.None;
            KeyEventArgs ke = CreateEventArgs(e);
            IInputElement focusedElement = focusManager.GetFocusedElement() != null ? focusManager.GetFocusedElement() : V11CompatibilityExtensions.GetRoot(e);
            AvaloniaObject obj;
            // At each logical ancestor, the attached bindings are tried first and the toolbar
            // manager's items second; an item is wrapped in a new MxKeyBinding so both paths share
            // AllowHandle and TryHandle. The innermost ancestor with a usable match wins.
            for(obj = focusedElement as AvaloniaObject; obj != null; obj = ((ILogical)obj).LogicalParent as AvaloniaObject) {
                MxKeyBinding keyBinding = FindMatched(GetKeyBindings(obj), ke);
                if(keyBinding == null) {
                    var manager = ToolbarManager.GetManager(obj);
                    var item = FindMatched(manager?.Items, ke);
                    if(item != null)
                        keyBinding = new MxKeyBinding(item);
                }
                if(keyBinding != null && AllowHandle(keyBinding)  && keyBinding.TryHandle(FirstKeyEventArgs, ke)) {
                    V11CompatibilityExtensions.SetHandled(e, ke.Handled);
                    FirstKeyEventArgs = null;
                    return EventPreProcessResult.ProcessedExit;
                }
            }

            // A pending chord whose second key matched nothing is dropped. The event is still
            // reported as processed, so that key does not also start a new chord. For example,
            // Ctrl+K followed by an unbound X cancels the chord.
            if(FirstKeyEventArgs != null) {
                FirstKeyEventArgs = null;
                return EventPreProcessResult.Processed;
            }

            // Starts a chord only when no full match exists. This search follows visual parents,
            // while the search above follows logical parents. Returning ProcessedExit after
            // storing the key makes the next key-down complete the chord, as with Ctrl+K then
            // Ctrl+C.
            MxKeyBinding kb1 = FindMatchFirstPart(focusedElement as AvaloniaObject, ke);
            if(kb1 != null && AllowHandle(kb1)) {
                FirstKeyEventArgs = ke;
                return EventPreProcessResult.ProcessedExit;
            }
            return EventPreProcessResult.None;
        }
        protected MxKeyBinding FindMatchFirstPart(AvaloniaObject start, KeyEventArgs ke) {
            AvaloniaObject obj = start;
            while(obj != null) {
                var kbs = GetKeyBindings(obj);
                if(kbs == null) {
                    obj = ((Visual)obj).GetVisualParent();
                    continue;
                }
                for(int i = 0; i < kbs.Count; i++) {
                    MxKeyBinding kb = kbs[i];
                    if(kb.Gesture != null && kb.Gesture.HasSecondKey && kb.Gesture.MatchesFirst(ke)) return kb;
                }
                obj = ((Visual)obj).GetVisualParent();
            }
            return null;
        }

        /// <summary>
        /// Keeps at most one binding per toolbar item on the client's list. A null hotkey removes
        /// the item's binding, an existing binding takes the new gesture in place, and a missing
        /// one is added only when the item has a hotkey.
        /// </summary>
        protected internal void UpdateKeyBindings(ToolbarItem toolbarItem) {
            if(Client == null) return;
            var keyBindings = GetKeyBindings(Client);
            if(keyBindings == null) {
                keyBindings = new List<MxKeyBinding>();
                SetKeyBindings(Client, keyBindings);
            }
            var kb = keyBindings.FirstOrDefault(kb => kb.Owner == toolbarItem);
            if(kb != null) {
                if(toolbarItem.HotKey == null)
                    keyBindings.Remove(kb);
                else
                    kb.Gesture = toolbarItem.HotKey;
            } else {
                if(toolbarItem.HotKey == null)
                    return;
                keyBindings.Add(new MxKeyBinding(toolbarItem));
            }
        }
        /// <summary>
        /// Attaches an empty list to the client when none exists, then removes the first binding
        /// owned by the item, if any.
        /// </summary>
        protected internal void RemoveKeyBindings(ToolbarItem toolbarItem) {
            if(Client == null) return;
            var keyBindings = GetKeyBindings(Client);
            if(keyBindings == null) {
                keyBindings = new List<MxKeyBinding>();
                SetKeyBindings(Client, keyBindings);
            }
            var kb0 = keyBindings.FirstOrDefault(kb => kb.Owner == toolbarItem);
            if(kb0 != null)
                keyBindings.Remove(kb0);
        }

        /// <summary>
        /// Only the routed event, key, converted modifiers and source root are copied, so the
        /// resulting KeySymbol stays unset and gestures match on Key and modifiers alone.
        /// </summary>
        protected Avalonia.Input.KeyEventArgs CreateEventArgs(Avalonia.Input.Raw.RawKeyEventArgs ee)
        {
            // Create the Routed Event Args with the information we have
            var e = new Avalonia.Input.KeyEventArgs
            {
                RoutedEvent = (ee.Type == Avalonia.Input.Raw.RawKeyEventType.KeyDown) ? Avalonia.Input.InputElement.KeyDownEvent: Avalonia.Input.InputElement.KeyUpEvent,
                Key = ee.Key,
                KeyModifiers = MxKeyModifiersUtils.ConvertToKey(ee.Modifiers),
                Source = ee.Root
            };

            return e;
        }
    }
}
