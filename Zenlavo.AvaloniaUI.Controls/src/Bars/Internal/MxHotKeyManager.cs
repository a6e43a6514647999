/*
 * Routes keyboard input for toolbars and a main menu or ribbon. Tunnelled Alt presses on the
 * client's top level show access keys and toggle the main menu, and unhandled key downs are
 * matched to toolbar items by access key or by typed key tips. Raw key downs go through
 * PreProcessKeyEvents, which matches hot key gestures along the focused element's ancestors and
 * keeps the first key of a two-key gesture in FirstKeyEventArgs until the next key down. Setting
 * Client moves the root handlers. Closing the tracked Window unsubscribes this manager from the
 * shared pre-processor.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Input.Raw;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.VisualTree;
using Zenlavo.AvaloniaUI.Controls.Bars.Base;
using Zenlavo.AvaloniaUI.Controls.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal {
	public class MxHotKeyManager {
		/// <summary>
		/// Per-element list of key bindings. PreProcessKeyEvents and FindMatchFirstPart read it on
		/// each ancestor, and UpdateKeyBindings creates it on Client when it is first needed.
		/// </summary>
		public static readonly AttachedProperty<List<MxKeyBinding>> KeyBindingsProperty =
		   AvaloniaProperty.RegisterAttached<MxHotKeyManager, AvaloniaObject, List<MxKeyBinding>>
			 ("KeyBindings");

		public static readonly AttachedProperty<MxHotKeyManager> HotKeyManagerProperty =
		 AvaloniaProperty.RegisterAttached<MxHotKeyManager, InputElement, MxHotKeyManager>
		   ("HotKeyManager");
		public static readonly AttachedProperty<MxKeyGesture> HotKeyProperty =
			AvaloniaProperty.RegisterAttached<Control, MxKeyGesture>("HotKey", typeof(MxHotKeyManager));
		public static void SetKeyBindings(AvaloniaObject element, List<MxKeyBinding> value) {
			element.SetValue(KeyBindingsProperty, value);
		}
		public static List<MxKeyBinding> GetKeyBindings(AvaloniaObject element) {
			return element.GetValue(KeyBindingsProperty);
		}

		public static void SetHotKeyManager(InputElement element, MxHotKeyManager value) {
			element.SetValue(HotKeyManagerProperty, value);
		}

		public static MxHotKeyManager GetHotKeyManager(InputElement element) {
			return element.GetValue(HotKeyManagerProperty);
		}
		public static void SetHotKey(Control element, MxKeyGesture value) {
			element.SetValue(HotKeyProperty, value);
		}
		public static MxKeyGesture GetHotKey(Control element) {
			return element.GetValue(HotKeyProperty);
		}
		/// <summary>
		/// Rebuilds a routed-style KeyEventArgs from raw input so gestures can be matched before
		/// routing; the source is the root, not the focused element.
		/// </summary>
		protected KeyEventArgs CreateEventArgs(RawKeyEventArgs ee) =>
			new() {
				RoutedEvent = ee.GetEventType() == RawKeyEventType.KeyDown ? InputElement.KeyDownEvent : InputElement.KeyUpEvent,
				Key = ee.GetKey(),
				KeyModifiers = MxKeyModifiersUtils.ConvertToKey(ee.GetModifiers()),
				Source = ee.GetRoot()
			};
		protected List<MxKeyBinding> KeyBindings { get; } = [];
		/// <summary>
		/// Holds the key-tip characters typed so far between key presses. It is cleared on Escape,
		/// HideKeyTips and DeactivateKeyTips.
		/// </summary>
		readonly StringBuilder keyTipBuilder = new StringBuilder();

		public MxHotKeyManager() {
		}
		public ToolbarManager Manager { get; internal set; }
		/// <summary>
		/// Returns null when no ToolbarManager is found from the control.
		/// </summary>
		public static MxHotKeyManager FindHotKeyManager(Control from) {
			ToolbarManager manager = ToolbarManager.FindManager(from);
			return manager == null ? null : manager.HotKeyManager;
		}
		Window window;
		protected Window Window {
			get { return window; }
			// Assigning the same window does nothing, so the Closed handler is never attached
			// twice.
			set {
				if(Window == value)
					return;
				Window prev = Window;
				window = value;
				OnWindowChanged(prev);
			}
		}
		/// <summary>
		/// Moves the Closed subscription from the previous window to the new one, so only the
		/// current window is watched.
		/// </summary>
		protected virtual void OnWindowChanged(Window prev) {
			if(prev != null) {
				prev.Closed -= OnWindowClosed;
			}
			if(Window != null) {
				Window.Closed += OnWindowClosed;
			}
		}

		protected internal void OnWindowClosed() {
			MxEventPreProcessManager.Instance.UnsubscribeKeyEvents(this);
		}

		protected virtual void OnWindowClosed(object sender, System.EventArgs e) {
			MxEventPreProcessManager.Instance.UnsubscribeKeyEvents(this);
		}

		/// <summary>
		/// Non-null while waiting for the second key of a two-key gesture; matching then uses both
		/// events.
		/// </summary>
		protected KeyEventArgs FirstKeyEventArgs { get; set; }
		InputElement client;
		protected internal InputElement Client {
			get { return client; }
			// Assigning the same element is ignored, so root handlers are never attached twice.
			set {
				if(Client == value)
					return;
				InputElement prev = Client;
				client = value;
				OnClientChanged(prev);
			}
		}
		/// <summary>
		/// Set when Alt was pressed together with Ctrl or Shift, when another key came while Alt
		/// was held, or when Alt closed the menu; it stops the next Alt release from activating the
		/// menu.
		/// </summary>
		bool ignoreAltUp;
		bool altPressed;
		bool accessKeysVisible;
		/// <summary>
		/// Clears the bindings stored on the previous client and moves the root handlers from its
		/// top level to the new client's top level.
		/// </summary>
		void OnClientChanged(InputElement prev) {
			if(prev is not null)
				SetKeyBindings(prev, null);
			if(TopLevel.GetTopLevel(prev) != null) {
				UnsubscribeRootEvents(TopLevel.GetTopLevel(prev));
			}
			var root = TopLevel.GetTopLevel(Client);
			if(root != null) {
				SubscribeRootEvents(root);
			}
		}
		/// <summary>
		/// Tunnel handlers see keys before the focused element does. The bubble key-down handler is
		/// added without handledEventsToo, so it only gets key downs that no one handled.
		/// </summary>
		private void SubscribeRootEvents(InputElement root) {
			root.AddHandler(InputElement.KeyDownEvent, OnPreviewRootKeyDown, RoutingStrategies.Tunnel);
			root.AddHandler(InputElement.KeyDownEvent, OnRootKeyDown, RoutingStrategies.Bubble);
			root.AddHandler(InputElement.KeyUpEvent, OnPreviewRootKeyUp, RoutingStrategies.Tunnel);

			root.AddHandler(InputElement.PointerPressedEvent, OnPreviewRootPointerPressed, RoutingStrategies.Tunnel);
		}

		private void UnsubscribeRootEvents(InputElement root) {
			root.RemoveHandler(InputElement.KeyDownEvent, OnPreviewRootKeyDown);
			root.RemoveHandler(InputElement.KeyDownEvent, OnRootKeyDown);
			root.RemoveHandler(InputElement.KeyUpEvent, OnPreviewRootKeyUp);

			root.RemoveHandler(InputElement.PointerPressedEvent, OnPreviewRootPointerPressed);
		}

		IInputElement prevFocusElement;
		/// <summary>
		/// A ribbon takes precedence over a plain main menu.
		/// </summary>
		internal Zenlavo.AvaloniaUI.Controls.Bars.Base.IMxMainMenu MainMenu { 
			get {
				if(Manager?.Ribbon != null)
					return Manager.Ribbon;
				return Manager?.MainMenu;
			} 
		}
		protected InputElement Root {
			get { return TopLevel.GetTopLevel(Client); }
		}

		internal void ActivateMainMenu() {
			if(MainMenu == null) return;
			MainMenu.Activate();
			if(Root is not null)
				Root.SetShowAccessKeys(true);
		}
		/// <summary>
		/// Also resets accessKeysVisible, so a later Alt release no longer activates the menu until
		/// Alt shows access keys again.
		/// </summary>
		internal void DeactivateMainMenu() {
			if(MainMenu == null) return;
			MainMenu.Deactivate();
			if(Root is not null)
				Root.SetShowAccessKeys(false);
			accessKeysVisible = false;
		}

		/// <summary>
		/// For Alt pressed while the menu is closed, the focused element is remembered and access
		/// keys are shown. For Alt pressed while the menu is open, the menu closes and focus goes
		/// back. For any other key while Alt is held, as in Alt+F, the release is marked to be
		/// ignored.
		/// </summary>
		protected virtual void OnPreviewRootKeyDown(object sender, KeyEventArgs e) {
			if(MainMenu == null || Root == null) {
				return;
			}
			if(e.Key == Key.LeftAlt || e.Key == Avalonia.Input.Key.RightAlt) {
				altPressed = true;
				if(!MainMenu.IsActivated) {
					prevFocusElement = Root.GetFocusManager()?.GetFocusedElement();
					Root.SetShowAccessKeys(accessKeysVisible = true);
					ignoreAltUp = e.KeyModifiers.HasFlag(KeyModifiers.Control) ||
						e.KeyModifiers.HasFlag(KeyModifiers.Shift);
				} else {
					DeactivateMainMenu();
					ignoreAltUp = true;
					prevFocusElement?.Focus();
					prevFocusElement = null;
				}
			} else {
				if(altPressed) {
					ignoreAltUp = true;
				}
			}
		}
		/// <summary>
		/// Only a plain Alt tap activates the menu: Alt down, no other key, then Alt up without
		/// Ctrl or Shift.
		/// </summary>
		protected virtual void OnPreviewRootKeyUp(object sender, KeyEventArgs e) {
			if(e.Key == Avalonia.Input.Key.LeftAlt || e.Key == Avalonia.Input.Key.RightAlt) {
				altPressed = false;
				if(ignoreAltUp || e.KeyModifiers.HasFlag(KeyModifiers.Control) || e.KeyModifiers.HasFlag(KeyModifiers.Shift)) {
					ignoreAltUp = false;
					return;
				}
				if(accessKeysVisible) {
					ActivateMainMenu();
				}
			}
		}
		/// <summary>
		/// When true, OnRootKeyDown sends keys to ProcessKeyTip instead of access-key matching.
		/// </summary>
		protected internal bool IsKeyTipsActivated { get; private set; }

		public void HideKeyTips() {
			keyTipBuilder.Clear();
			Manager?.KeyTipManager.HideKeyTips();
		}

		public void DeactivateKeyTips() {
			if(!IsKeyTipsActivated) return;
			keyTipBuilder.Clear();
			Manager?.KeyTipManager.HideKeyTips();
			IsKeyTipsActivated = false;
		}

		public void ActivateKeyTips() {
			IsKeyTipsActivated = true;
		}
		/// <summary>
		/// Typed symbols build an upper-cased prefix: typing f then 1 gives "F1". An exact match
		/// executes that item and marks the key handled; otherwise the visible tips are filtered by
		/// the prefix. Escape only clears the buffer, and Back removes the last character.
		/// </summary>
		public void ProcessKeyTip(KeyEventArgs e, string text) {
			if(e.Key == Key.Escape) {
				ResetKeyTipString();
				return;
			}
			if(e.Key == Key.Back) {
				if(keyTipBuilder.Length > 0)
					keyTipBuilder.Remove(keyTipBuilder.Length - 1, 1);
			} else {
				if(e.KeySymbol != null) keyTipBuilder.Append(e.KeySymbol);
			}
			string keyTipString = keyTipBuilder.ToString().ToUpperInvariant();
			var items = Manager?.SelectionManager.ActiveNavigatable?.Navigation.KeyTipItems;
			if(items == null)
				return;
			var ItemToExecute = items.FirstOrDefault(itm => itm.KeyTip == keyTipString);
			if(ItemToExecute != null) {
				ItemToExecute.OnExecuteByKeyTip();
				e.Handled = true;
			} else {
				FilterKeyTips(keyTipString);
			}
		}

		internal void ResetKeyTipString() {
			keyTipBuilder.Clear();
		}

		/// <summary>
		/// Tips whose key tip does not start with the filter get the ":filtered" class. With filter
		/// "F", the tips "F1" and "FX" stay visible and "H" is filtered out. An empty filter
		/// unfilters every tip.
		/// </summary>
		void FilterKeyTips(string filterString) {
			var items = Manager?.SelectionManager?.ActiveNavigatable?.Navigation.KeyTipItems;
			if(items == null)
				return;
			foreach(var nav in items) {
				if(nav.KeyTipControl != null)
					nav.KeyTipControl.SetClass(":filtered", !string.IsNullOrEmpty(filterString) && !nav.KeyTip.StartsWith(filterString));
			}
		}

		/// <summary>
		/// The condition groups as (Alt without Ctrl) or menu activated, so while the menu is open,
		/// keys are handled even without Alt.
		/// </summary>
		protected virtual void OnRootKeyDown(object sender, KeyEventArgs e) {
			bool isMainMenuActivated = GetIsMainMenuActivated();
			if(e.KeyModifiers.HasFlag(KeyModifiers.Alt) && !e.KeyModifiers.HasFlag(KeyModifiers.Control) || isMainMenuActivated) {
				string text = e.Key.ToString();
				if(IsKeyTipsActivated) {
					ProcessKeyTip(e, text);
				} else {
					PreviewAccessKeyEventArgs ev = new PreviewAccessKeyEventArgs() { KeyEventArgs = e, AccessKey = text };
					// The manager may rewrite or clear the access key; an empty result stops
					// processing.
					Manager?.PreProcessAccessKey(ev);
					text = ev.AccessKey;
					if(string.IsNullOrEmpty(text))
						return;
					var matchedItems = GetLocalMatchedItemsByAccessKey(e);
					// A single sibling match is clicked. With several matches and focus on one of
					// them, selection moves to the next one cyclically: with 3 matches and the
					// source at index 2, (2+1)%3 gives 0. A source outside the list gives index
					// -1, so the first match is selected.
					if(matchedItems.Count == 1) {
						matchedItems[0].OnAccessKeyPressed(e, ToolbarItemAccessKeyPressMode.Click);
						e.Handled = true;
						return;
					}
					if(matchedItems.Count > 1) {
						ToolbarItem selectedItem = e.Source as ToolbarItem;
						if(selectedItem != null) {
							int newIndex = (matchedItems.IndexOf(selectedItem) + 1) % matchedItems.Count;
							matchedItems[newIndex].OnAccessKeyPressed(e, ToolbarItemAccessKeyPressMode.Select);
							e.Handled = true;
							return;
						}
					}
					if(Manager == null)
						return;
					// Falls back to every visible manager item, first matching by the Key name and
					// then by KeySymbol. For example, Key.D1 has the name "D1" but the symbol "1".
					var itemsQuery = Manager.Items.Where(x => string.Equals(x.AccessKey, text, StringComparison.OrdinalIgnoreCase) && x.ActualVisible).Select(x => x);
					if(itemsQuery.FirstOrDefault() == null && e.KeySymbol != null) {
						string symbol = e.KeySymbol?.ToUpperInvariant();
						itemsQuery = Manager.Items.Where(x => string.Equals(x.AccessKey, symbol, StringComparison.OrdinalIgnoreCase) && x.ActualVisible).Select(x => x);
					}
					// While the menu is active, only items logically inside the active
					// navigatable, or else the main menu control, are eligible.
					if(isMainMenuActivated) {
						var root = Manager.SelectionManager.ActiveNavigatable?.Control ?? MainMenu.Control;
						itemsQuery = itemsQuery.Where(x => root.IsLogicalAncestorOf(x));
					}
					var matched = itemsQuery.FirstOrDefault();
					if(matched != null) {
						matched.OnAccessKeyPressed(e, ToolbarItemAccessKeyPressMode.Click);
						e.Handled = true;
					}
				}
			}
		}
		private bool GetIsMainMenuActivated() {
			return MainMenu != null && MainMenu.IsActivated;
		}

		/// <summary>
		/// Only siblings in the focused toolbar item's navigatable are considered. Each one's
		/// AccessKey is compared by exact equality with the upper-cased symbol.
		/// </summary>
		private List<ToolbarItem> GetLocalMatchedItemsByAccessKey(KeyEventArgs e) {
			if(e.KeySymbol == null)
				return new List<ToolbarItem>();
			string text = e.KeySymbol.ToUpper();
			List<ToolbarItem> result = new();
			ToolbarItem toolbarItem = e.Source as ToolbarItem;
			if(toolbarItem != null) {
				INavigatable nav = ((INavigationItem)toolbarItem).Navigatable;
				if(nav == null)
					return result;
				for(int i = 0; i < nav.ItemCount; i++) {
					ToolbarItem item = nav.GetItem(i) as ToolbarItem;
					if(item != null && item.AccessKey == text)
						result.Add(item);
				}
			}
			return result;
		}

		/// <summary>
		/// A pointer press hides the shown access keys.
		/// </summary>
		protected virtual void OnPreviewRootPointerPressed(object sender, PointerEventArgs e) {
			if(accessKeysVisible) {
				Root.SetShowAccessKeys(false);
			}
		}

		/// <summary>
		/// Returns the first item in collection order whose gesture matches. When a first key is
		/// pending, the gesture is matched as the two-key pair.
		/// </summary>
		ToolbarItem FindMatched(ToolbarManagerItemCollection items, KeyEventArgs ke) {
			if(items == null)
				return null;
			for(int i = 0; i < items.Count; i++) {
				MxKeyGesture kg = items[i].HotKey;
				if(kg == null)
					continue;
				if(FirstKeyEventArgs == null && kg.Matches(ke)) {
					return items[i];
				}
				else if(FirstKeyEventArgs != null && kg.Matches(FirstKeyEventArgs, ke)) {
					return items[i];
				}
			}
			return null;
		}
		protected MxKeyBinding FindMatched(List<MxKeyBinding> bindings, KeyEventArgs ke) {
			if(bindings == null)
				return null;
			for(int i = 0; i < bindings.Count; i++) {
				MxKeyBinding kb = bindings[i];
				if(kb.Gesture == null)
					continue;
				if(FirstKeyEventArgs == null && kb.Gesture.Matches(ke)) {
					return kb;
				}
				else if(FirstKeyEventArgs != null && kb.Gesture.Matches(FirstKeyEventArgs, ke)) {
					return kb;
				}
			}
			return null;
		}
		/// <summary>
		/// Without a manager every binding is allowed. A disabled owner blocks the binding;
		/// otherwise the manager decides.
		/// </summary>
		private bool AllowHandle(MxKeyBinding keyBinding) {
			if(Manager == null)
				return true;
			if(keyBinding.Owner != null && !keyBinding.Owner.IsEnabled)
				return false;
			return Manager.AllowHotKey(keyBinding);
		}
		/// <summary>
		/// Only unhandled raw key downs that have a focus manager are processed; everything else
		/// returns None.
		/// </summary>
		protected internal virtual EventPreProcessResult PreProcessKeyEvents(RawKeyEventArgs e) {
			if(e == null || e.GetHandled() || e.GetEventType() != RawKeyEventType.KeyDown)
				return EventPreProcessResult.None;
			IFocusManager fm = e.GetVisualRoot()?.GetFocusManager();
			if(fm == null)
				return EventPreProcessResult.None;
			KeyEventArgs ke = CreateEventArgs(e);
			IInputElement focused = fm.GetFocusedElement() ?? e.GetVisualRoot() as IInputElement;
			// Walks logical parents from the focused element, or from the root if nothing is
			// focused. On each ancestor, attached bindings are tried before the toolbar items of a
			// manager attached there, and the nearest allowed binding that handles the key wins.
			for(var c = focused as AvaloniaObject; c != null; c = ((ILogical)c).LogicalParent as AvaloniaObject) {
				MxKeyBinding matched = FindMatched(GetKeyBindings(c), ke);
				if(matched == null) {
					var manager = ToolbarManager.GetManager(c);
					ToolbarItem item = FindMatched(manager?.Items, ke);
					if(item != null) {
						matched = new MxKeyBinding(item);
					}
				}
				if(matched != null && AllowHandle(matched)) {
					if(matched.TryHandle(FirstKeyEventArgs, ke)) {
						// Copies the handled flag back to the raw event and ends any pending
						// two-key gesture.
						e.SetHandled(ke.Handled);
						FirstKeyEventArgs = null;
						return EventPreProcessResult.ProcessedExit;
					}
				}
			}
			// A pending first key whose second key matched nothing abandons the gesture and
			// returns Processed instead of starting a new one.
			if(FirstKeyEventArgs != null) {
				FirstKeyEventArgs = null;
				return EventPreProcessResult.Processed;
			}
			// Starts a two-key gesture when some binding's first key matches; the next key down is
			// then matched against both keys.
			MxKeyBinding second = FindMatchFirstPart(focused as AvaloniaObject, ke);
			if(second != null && AllowHandle(second)) {
				FirstKeyEventArgs = ke;
				return EventPreProcessResult.ProcessedExit;
			}
			return EventPreProcessResult.None;
		}

		/// <summary>
		/// Walks visual parents, unlike the logical walk in PreProcessKeyEvents, and assumes each
		/// object is a Visual. It returns the first binding that has a second key and whose first
		/// key matches.
		/// </summary>
		protected MxKeyBinding FindMatchFirstPart(AvaloniaObject start, KeyEventArgs ke) {
			AvaloniaObject avaloniaObject = start;
			while(avaloniaObject != null) {
				List<MxKeyBinding> keyBindings = GetKeyBindings(avaloniaObject);
				if(keyBindings == null) {
					avaloniaObject = ((Visual)avaloniaObject).GetVisualParent();
					continue;
				}
				for(int i = 0; i < keyBindings.Count; i++) {
					MxKeyBinding keyBinding = keyBindings[i];
					if(keyBinding.Gesture != null && keyBinding.Gesture.HasSecondKey && keyBinding.Gesture.MatchesFirst(ke)) {
						return keyBinding;
					}
				}
				avaloniaObject = ((Visual)avaloniaObject).GetVisualParent();
			}
			return null;
		}


		/// <summary>
		/// Keeps at most one binding per toolbar item in Client's list. A null HotKey removes the
		/// existing binding, a changed one updates its gesture, and a new binding is added only
		/// when a hot key is set.
		/// </summary>
		protected internal void UpdateKeyBindings(ToolbarItem toolbarItem) {
			if(Client == null)
				return;
			List<MxKeyBinding> manager = GetKeyBindings(Client);
			if(manager == null) {
				manager = [];
				SetKeyBindings(Client, manager);
			}
			MxKeyBinding binding = manager.FirstOrDefault(kb => kb.Owner == toolbarItem);
			if(binding != null) {
				if(toolbarItem.HotKey == null) {
					manager.Remove(binding);
				} else {
					binding.Gesture = toolbarItem.HotKey;
				}
				return;
			}
			else {
				if(toolbarItem.HotKey == null)
					return;
				manager.Add(new MxKeyBinding(toolbarItem));
			}
		}

		/// <summary>
		/// Creates the list on Client even when there is nothing to remove, then removes the item's
		/// binding if one is present.
		/// </summary>
		protected internal void RemoveKeyBindings(ToolbarItem toolbarItem) {
			if(Client == null)
				return;
			List<MxKeyBinding> manager = GetKeyBindings(Client);
			if(manager == null) {
				manager = [];
				SetKeyBindings(Client, manager);
			}
			MxKeyBinding keyBinding = manager.FirstOrDefault(kb => kb.Owner == toolbarItem);
			if(keyBinding != null)
				manager.Remove(keyBinding);
		}
	}
	// MxKeyModifiersUtils: the one copy is in MxKeyBinding.cs.
}
