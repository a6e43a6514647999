/*
 * Defines a templated control for one command entry that can live in a toolbar, a menu, a ribbon
 * page group, a quick access toolbar or a page header. Property changes funnel through
 * OnPropertyChanged into small handlers that refresh the ToolbarItemLayoutPanel found in the
 * applied template, so most visual updates wait until that panel exists. Joining the logical tree
 * resolves a Holder; the holder supplies a ToolbarManager, and the manager setter adds the item to
 * the manager's Items and registers its hot key. Pointer, keyboard, key tip and access key
 * activation all lead to OnClickCore, which raises Click, runs the bound Command and forwards the
 * click to the item this one was cloned from. Serialization routed events create a
 * ToolbarItemSerializationInfo at the start event and hand it to the serializer.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.LogicalTree;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using Avalonia.Rendering;
using Avalonia.VisualTree;
using Zenlavo.AvaloniaUI.Controls.Bars.Controls;
using Zenlavo.AvaloniaUI.Controls.Bars.Helpers;
using Zenlavo.AvaloniaUI.Controls.Bars.Internal;
using Zenlavo.AvaloniaUI.Controls.Bars.Serialization;
using Zenlavo.AvaloniaUI.Controls.Bars.Utils;
using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.Docking;
using Zenlavo.AvaloniaUI.Controls.Docking.Internal;
using Zenlavo.AvaloniaUI.Controls.Ribbon;
using Zenlavo.AvaloniaUI.Controls.Ribbon.Internal;
using Zenlavo.AvaloniaUI.Controls.Serialization;
using Zenlavo.AvaloniaUI.Controls.Utils;
using Zenlavo.AvaloniaUI.Themes;

namespace Zenlavo.AvaloniaUI.Controls.Bars {
	/// <summary>
	/// Pseudo classes the control template can style against; most of them are toggled by the
	/// pointer, press, selection and holder handlers further down.
	/// </summary>
	[PseudoClasses(":pointerover", ":dropdown-pointerover", ":pressed", ":dropdown-pressed", ":dropdown-open", ":selected", ":menu", ":disabled")]
	public class ToolbarItem : TemplatedControl, ICommandSource,
		IBorderStateProvider, IToolbarActionItem, INavigationItem {
		/// <summary>
		/// Besides its value, a change to Header updates the access key and tooltip and moves the
		/// logical child (see HeaderChanged).
		/// </summary>
		public static readonly DirectProperty<ToolbarItem, object> HeaderProperty =
			AvaloniaProperty.RegisterDirect<ToolbarItem, object>(nameof(Header), o => o.Header,
				(o, value) => o.Header = value, unsetValue: null);

		public static readonly StyledProperty<IDataTemplate> HeaderTemplateProperty =
			AvaloniaProperty.Register<ToolbarItem, IDataTemplate>(nameof(HeaderTemplate));

		public static readonly DirectProperty<ToolbarItem, string> CustomizationNameProperty =
			AvaloniaProperty.RegisterDirect<ToolbarItem, string>(nameof(CustomizationName),
				o => o.CustomizationName, (o, value) => o.CustomizationName = value);

		public static readonly DirectProperty<ToolbarItem, IImage> GlyphProperty = AvaloniaProperty.RegisterDirect<
			ToolbarItem, IImage>(
			nameof(Glyph), o => o.Glyph, (o, value) => o.Glyph = value);

		public static readonly StyledProperty<IDataTemplate> GlyphTemplateProperty =
			AvaloniaProperty.Register<ToolbarItem, IDataTemplate>(nameof(GlyphTemplate));

		/// <summary>
		/// The default is written with the full namespace so that it names the Alignment enum type
		/// rather than this class's own Alignment property, which has a different type.
		/// </summary>
		public static readonly DirectProperty<ToolbarItem, Alignment> GlyphAlignmentProperty =
			AvaloniaProperty.RegisterDirect<ToolbarItem, Alignment>(nameof(GlyphAlignment), o => o.GlyphAlignment,
				(o, value) => o.GlyphAlignment = value, Zenlavo.AvaloniaUI.Controls.Bars.Alignment.Default);

		/// <summary>
		/// Defaults to true, matching the closeMenuOnClick field; GetDeactivateNavigationOnClick
		/// reads it for items in menus.
		/// </summary>
		public static readonly DirectProperty<ToolbarItem, bool> CloseMenuOnClickProperty =
			AvaloniaProperty.RegisterDirect<ToolbarItem, bool>(
				nameof(CloseMenuOnClick), o => o.CloseMenuOnClick, (o, value) => o.CloseMenuOnClick = value, true);

		/// <summary>
		/// Shares its identity with MxHotKeyManager.HotKeyProperty, so a hot key set here is the
		/// one the hot key manager reads; each change calls UpdateHotKey.
		/// </summary>
		public static readonly StyledProperty<MxKeyGesture> HotKeyProperty =
			MxHotKeyManager.HotKeyProperty.AddOwner<ToolbarItem>();

		public static readonly DirectProperty<ToolbarItem, string> HotKeyDisplayStringProperty =
			AvaloniaProperty.RegisterDirect<ToolbarItem, string>(nameof(HotKeyDisplayString),
				o => o.HotKeyDisplayString,
				(o, value) => o.HotKeyDisplayString = value);

		public static readonly DirectProperty<ToolbarItem, bool> ShowSeparatorProperty =
			AvaloniaProperty.RegisterDirect<ToolbarItem, bool>(nameof(ShowSeparator),
				o => o.ShowSeparator,
				(o, value) => o.ShowSeparator = value);

		/// <summary>
		/// Defaults to -1, the same value the id field starts with, so the property and the field
		/// agree before any set.
		/// </summary>
		public static readonly DirectProperty<ToolbarItem, int> IdProperty =
			AvaloniaProperty.RegisterDirect<ToolbarItem, int>(nameof(Id), o => o.Id,
				(o, value) => o.Id = value, -1);

		public static readonly DirectProperty<ToolbarItem, HorizontalAlignment> HeaderContentHorizontalAlignmentProperty =
			AvaloniaProperty.RegisterDirect<ToolbarItem, HorizontalAlignment>(nameof(HeaderContentHorizontalAlignment),
				o => o.HeaderContentHorizontalAlignment,
				(o, value) => o.HeaderContentHorizontalAlignment = value);


		public static readonly DirectProperty<ToolbarItem, string> PaletteProperty =
			AvaloniaProperty.RegisterDirect<ToolbarItem, string>(nameof(Palette), o => o.Palette,
				(o, value) => o.Palette = value);

		/// <summary>
		/// Reuses ListBoxItem's IsSelected identity; changes are handled in OnIsSelectedChanged,
		/// which syncs the selection manager and the ":selected" pseudo class.
		/// </summary>
		public static readonly StyledProperty<bool> IsSelectedProperty =
			ListBoxItem.IsSelectedProperty.AddOwner<ToolbarItem>();

		public static readonly DirectProperty<ToolbarItem, string> HintProperty =
			AvaloniaProperty.RegisterDirect<ToolbarItem, string>(nameof(Hint), o => o.Hint,
				(o, v) => o.Hint = v);

		/// <summary>
		/// Switched to FixedSize automatically whenever GlyphSize is set to a non-default size (see
		/// OnGlyphSizeChanged).
		/// </summary>
		public static readonly DirectProperty<ToolbarItem, GlyphSizeMode> GlyphSizeModeProperty =
			AvaloniaProperty.RegisterDirect<ToolbarItem, GlyphSizeMode>(nameof(GlyphSizeMode),
				(ToolbarItem o) => o.GlyphSizeMode,
				(ToolbarItem o, GlyphSizeMode value) => o.GlyphSizeMode = value, GlyphSizeMode.Default);

		public static readonly DirectProperty<ToolbarItem, Size> GlyphSizeProperty =
			AvaloniaProperty.RegisterDirect<ToolbarItem, Size>(nameof(GlyphSize),
				(ToolbarItem o) => o.GlyphSize,
				(ToolbarItem o, Size value) => o.GlyphSize = value);

		/// <summary>
		/// Data validation is enabled on the command binding, matching how Button registers its
		/// command.
		/// </summary>
		public static readonly StyledProperty<ICommand> CommandProperty =
			Button.CommandProperty.AddOwner<ToolbarItem>(new StyledPropertyMetadata<ICommand>(enableDataValidation: true));

		public static readonly StyledProperty<object> CommandParameterProperty =
			Button.CommandParameterProperty.AddOwner<ToolbarItem>();

		public static readonly DirectProperty<ToolbarItem, ToolbarItemDisplayMode> DisplayModeProperty =
			AvaloniaProperty.RegisterDirect<ToolbarItem, ToolbarItemDisplayMode>(nameof(DisplayMode),
				(ToolbarItem o) => o.DisplayMode, (ToolbarItem o, ToolbarItemDisplayMode value) => o.DisplayMode = value,
				ToolbarItemDisplayMode.Default);

		public static readonly DirectProperty<ToolbarItem, MxToolbarItemAlignment> AlignmentProperty =
			AvaloniaProperty.RegisterDirect<ToolbarItem, MxToolbarItemAlignment>(nameof(Alignment),
				(ToolbarItem o) => o.Alignment, (ToolbarItem o, MxToolbarItemAlignment value) => o.Alignment = value,
				MxToolbarItemAlignment.Near);

		/// <summary>
		/// Bubbles, so a container can handle clicks from every item below it.
		/// </summary>
		public static readonly RoutedEvent<RoutedEventArgs> ClickEvent =
			RoutedEvent.Register<ToolbarItem, RoutedEventArgs>(nameof(Click), RoutingStrategies.Bubble);

		public static readonly DirectProperty<ToolbarItem, string> CategoryProperty =
			AvaloniaProperty.RegisterDirect<ToolbarItem, string>(nameof(Category), o => o.Category,
				(o, value) => o.Category = value);

		public static readonly DirectProperty<ToolbarItem, string> DescriptionProperty =
			AvaloniaProperty.RegisterDirect<ToolbarItem, string>(nameof(Description), o => o.Description,
				(o, v) => o.Description = v);

		/// <summary>
		/// The setter passed here discards its value, so writes through the property system have no
		/// effect; only the internal CLR setter changes the layout.
		/// </summary>
		public static readonly DirectProperty<ToolbarItem, RibbonCommandLayout> RibbonCommandLayoutProperty =
			RibbonControl.CommandLayoutProperty.AddOwner<ToolbarItem>(g => g.RibbonCommandLayout,
				(g, value) => { });

		public static readonly DirectProperty<ToolbarItem, string> KeyTipProperty =
			AvaloniaProperty.RegisterDirect<ToolbarItem, string>(nameof(KeyTip), o => o.KeyTip,
				(o, v) => o.KeyTip = v);

		/// <summary>
		/// Defaults to true; a change only asks the layout panel to rebuild.
		/// </summary>
		public static readonly StyledProperty<bool> RecognizesAccessKeyProperty =
			ContentPresenter.RecognizesAccessKeyProperty.AddOwner<ToolbarItem>(
				new StyledPropertyMetadata<bool>(true));

		string keyTip;
		RibbonCommandLayout ribbonCommandLayout;
		/// <summary>
		/// Starts at -1 to match IdProperty's unset value.
		/// </summary>
		int id = -1;
		GlyphSizeMode glyphSizeMode;
		Size glyphSize;
		bool showSeparator;
		string palette;
		HorizontalAlignment headerContentHorizontalAlignment;
		string hotkeyDisplayString;
		bool closeMenuOnClick = true;
		Alignment glyphAlignment;
		/// <summary>
		/// Starts empty rather than null, so UpdateToolTip sees an empty hint until one is set.
		/// </summary>
		string mHint = string.Empty;
		object header;
		string description;
		string customizationName;
		ToolbarItemDisplayMode displayMode;
		IImage glyph;
		MxToolbarItemAlignment alignment;
		string category;
		ToolbarManager manager;
		/// <summary>
		/// Last CanExecute result of Command; true while there is no command so the item stays
		/// enabled. Feeds IsEnabledCore.
		/// </summary>
		bool commandCanExecute = true;
		IToolbarItemsHolder holder;
		/// <summary>
		/// Starts empty; OnDockClassChanged removes the old value and adds the new one to Classes.
		/// </summary>
		string dockClass = string.Empty;
		bool isFirstItem;
		string contentLayoutClass = string.Empty;
		/// <summary>
		/// Ribbon layout starts at Small until ResetRibbonLayoutState or measuring picks another
		/// mode.
		/// </summary>
		RibbonItemDisplayMode currentRibbonDisplayMode = RibbonItemDisplayMode.Small;
		RibbonControl ribbon;
		private bool isKeyTipVisible;

		/// <summary>
		/// Runs once per type: hooks command and parameter changes for every instance and lists the
		/// properties whose change must trigger a new measure pass.
		/// </summary>
		static ToolbarItem() {
			CommandProperty.Changed.Subscribe(CommandChanged);
			CommandParameterProperty.Changed.Subscribe(CommandParameterChanged);
			AffectsMeasure<ToolbarItem>(GlyphProperty, HeaderProperty, HeaderTemplateProperty, ShowSeparatorProperty,
				GlyphSizeProperty, GlyphSizeModeProperty, RibbonCommandLayoutProperty);
			// Class handler that keeps a header which is itself a logical element in this item's
			// logical children.
			HeaderProperty.Changed.AddClassHandler<ToolbarItem>((x, e) => x.HeaderChanged(e));
		}

		public ToolbarItem() {
			// Gives every item its own layout info so a ribbon page group panel can record the row
			// it was placed in; the key tip alignment reads that row.
			RibbonPageGroupItemsPanel.SetLayoutInfo(this, new RibbonItemLayoutInfo());
			// Registered with handledEventsToo, although OnMouseDown and OnMouseUp still return
			// early when the event is already handled.
			AddHandler(PointerPressedEvent, OnMouseDown, handledEventsToo: true);
			AddHandler(PointerReleasedEvent, OnMouseUp, handledEventsToo: true);
			SetPaletteMixin.Attach(this, IsEffectivelyEnabledProperty, IsSelectedProperty, true);
			// The serialization manager raises these routed events around saving and loading a
			// layout; the handlers below build and consume a ToolbarItemSerializationInfo.
			AddHandler(SerializationManager.StartDeserializingEvent, OnStartDeserializing);
			AddHandler(SerializationManager.EndDeserializingEvent, OnEndDeserializing);
			AddHandler(SerializationManager.StartSerializingEvent, OnStartSerializing);
			AddHandler(SerializationManager.EndSerializingEvent, OnEndSerializing);
			AddHandler(SerializationManager.SerializePropertiesEvent, OnSerializeProperties);
		}

		public string SerializationName { get; set; }

		/// <summary>
		/// Only reacts when this item started the event, so bubbling requests from descendant
		/// elements do not add the property to this item.
		/// </summary>
		void OnSerializeProperties(object sender, SerializePropertiesEventArgs e) {
			if (e.OriginalSource == this) {
				e.AddSerializableProperty(nameof(SerializationInfo), SerializationVisibility.Content);
			}
		}

		/// <summary>
		/// Expects OnStartSerializing to have created the info; it is finished and dropped so it
		/// only exists during one serialization pass.
		/// </summary>
		void OnEndSerializing(object sender, RoutedEventArgs e) {
			serializationInfo.OnEndSerializing();
			serializationInfo = null;
		}

		/// <summary>
		/// Non-null between the start and end of serialization, and from the start of
		/// deserialization onward (it is not cleared after loading).
		/// </summary>
		public object SerializationInfo => serializationInfo;

		/// <summary>
		/// The name is settled first so the new info can carry it; SaveSerializationParams then
		/// lets subclasses write their own values into the same info.
		/// </summary>
		void OnStartSerializing(object sender, RoutedEventArgs e) {
			UpdateSerializationName();
			serializationInfo = CreateSerializationInfo();
			serializationInfo.OnStartSerializing();
			SaveSerializationParams(serializationInfo);
			serializationInfo.SerializationName = SerializationName;
		}

		/// <summary>
		/// Keeps any name already assigned; only an empty or null name is replaced by the default.
		/// </summary>
		internal void UpdateSerializationName() {
			if (string.IsNullOrEmpty(SerializationName)) {
				SerializationName = GetDefaultSerializationName();
			}
		}

		/// <summary>
		/// Prefers the control Name, then the header converted to text, e.g. an unnamed item with
		/// Header "Save" serializes as "Save"; with neither, the name stays null.
		/// </summary>
		string GetDefaultSerializationName() {
			if (Name != null) {
				return Name;
			}

			if (Header != null) {
				return Convert.ToString(Header);
			}

			return null;
		}

		/// <summary>
		/// Hooks for subclasses to store and restore extra state in the serialization info; the
		/// base item stores nothing.
		/// </summary>
		internal virtual void SaveSerializationParams(ToolbarItemSerializationInfo info) { }
		internal virtual void ApplySerializationParams(ToolbarItemSerializationInfo info) { }

		/// <summary>
		/// Takes back the name that the loaded data carried, so later serialization uses the
		/// restored name.
		/// </summary>
		void OnEndDeserializing(object sender, RoutedEventArgs e) {
			if (serializationInfo != null) {
				SerializationName = serializationInfo.SerializationName;
			}

			serializationInfo?.OnEndDeserializing();
		}

		/// <summary>
		/// Ensures a name exists before loading so the info can be matched to this item, then opens
		/// a fresh info for the incoming values.
		/// </summary>
		void OnStartDeserializing(object sender, RoutedEventArgs e) {
			UpdateSerializationName();
			serializationInfo = CreateSerializationInfo();
			serializationInfo.OnStartDeserializing();
		}

		internal virtual ToolbarItemSerializationInfo CreateSerializationInfo() =>
			new ToolbarItemSerializationInfo(this);

		ToolbarItemSerializationInfo serializationInfo;

		public bool RecognizesAccessKey {
			get => this.GetValue(RecognizesAccessKeyProperty);
			set => this.SetValue(RecognizesAccessKeyProperty, value);
		}

		public string KeyTip {
			get => keyTip;
			set => SetAndRaise(KeyTipProperty, ref keyTip, value);
		}

		/// <summary>
		/// Set internally by the ribbon; outside code can only read it.
		/// </summary>
		public RibbonCommandLayout RibbonCommandLayout {
			get => ribbonCommandLayout;
			internal set => SetAndRaise(RibbonCommandLayoutProperty, ref ribbonCommandLayout, value);
		}

		public int Id {
			get => id;
			set => SetAndRaise(IdProperty, ref id, value);
		}

		public GlyphSizeMode GlyphSizeMode {
			get => glyphSizeMode;
			set => SetAndRaise(GlyphSizeModeProperty, ref glyphSizeMode, value);
		}

		public Size GlyphSize {
			get => glyphSize;
			set => SetAndRaise(GlyphSizeProperty, ref glyphSize, value);
		}

		public bool ShowSeparator {
			get => showSeparator;
			set => SetAndRaise(ShowSeparatorProperty, ref showSeparator, value);
		}

		public string Palette {
			get => palette;
			set => SetAndRaise(PaletteProperty, ref palette, value);
		}

		public HorizontalAlignment HeaderContentHorizontalAlignment {
			get => headerContentHorizontalAlignment;
			set => SetAndRaise(HeaderContentHorizontalAlignmentProperty, ref headerContentHorizontalAlignment, value);
		}

		public bool IsSelected {
			get => GetValue(IsSelectedProperty);
			set => SetValue(IsSelectedProperty, value);
		}

		public MxKeyGesture HotKey {
			get => GetValue(HotKeyProperty);
			set => SetValue(HotKeyProperty, value);
		}

		public string HotKeyDisplayString {
			get => hotkeyDisplayString;
			set => SetAndRaise(HotKeyDisplayStringProperty, ref hotkeyDisplayString, value);
		}

		public bool CloseMenuOnClick {
			get => closeMenuOnClick;
			set => SetAndRaise(CloseMenuOnClickProperty, ref closeMenuOnClick, value);
		}

		public Alignment GlyphAlignment {
			get => glyphAlignment;
			set => SetAndRaise(GlyphAlignmentProperty, ref glyphAlignment, value);
		}

		public string Hint {
			get => mHint;
			set => SetAndRaise(HintProperty, ref mHint, value);
		}

		public object Header {
			get => header;
			set => SetAndRaise(HeaderProperty, ref header, value);
		}

		public IDataTemplate HeaderTemplate {
			get => GetValue(HeaderTemplateProperty);
			set => SetValue(HeaderTemplateProperty, value);
		}

		public string Description {
			get => description;
			set => SetAndRaise(DescriptionProperty, ref description, value);
		}

		public string CustomizationName {
			get { return customizationName; }
			set { SetAndRaise(CustomizationNameProperty, ref customizationName, value); }
		}

		public ToolbarItemDisplayMode DisplayMode {
			get => displayMode;
			set => SetAndRaise(DisplayModeProperty, ref displayMode, value);
		}

		public IImage Glyph {
			get => glyph;
			set => SetAndRaise(GlyphProperty, ref glyph, value);
		}

		public IDataTemplate GlyphTemplate {
			get => GetValue(GlyphTemplateProperty);
			set => SetValue(GlyphTemplateProperty, value);
		}

		public MxToolbarItemAlignment Alignment {
			get => alignment;
			set => SetAndRaise(AlignmentProperty, ref alignment, value);
		}

		public event EventHandler<RoutedEventArgs> Click {
			add => AddHandler(ClickEvent, value);
			remove => RemoveHandler(ClickEvent, value);
		}

		public ICommand Command {
			get { return GetValue(CommandProperty); }
			set { SetValue(CommandProperty, value); }
		}

		public object CommandParameter {
			get { return GetValue(CommandParameterProperty); }
			set { SetValue(CommandParameterProperty, value); }
		}

		public string Category {
			get => category;
			set => SetAndRaise(CategoryProperty, ref category, value);
		}

		public ToolbarItemGroup Group => Holder as ToolbarItemGroup;

		/// <summary>
		/// When true, OnManagerChanged neither adds this item to the manager's Items nor registers
		/// its hot key.
		/// </summary>
		protected internal bool IsInternal { get; set; }
		protected internal bool IsInternalRibbonItem { get; set; }

		/// <summary>
		/// Dispatches each property change to one dedicated handler and returns as soon as a match
		/// is found; base handling runs first so Avalonia's own reactions are done before these.
		/// </summary>
		protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
			base.OnPropertyChanged(change);
			if (change.Property == IsSelectedProperty) {
				OnIsSelectedChanged();
				return;
			}

			if (change.Property == DisplayModeProperty) {
				OnDisplayModeChanged(change.GetOldValue<ToolbarItemDisplayMode>());
				return;
			}

			if (change.Property == HeaderProperty) {
				OnHeaderChanged();

				return;
			}

			if (change.Property == HeaderTemplateProperty) {
				OnHeaderTemplateChanged();

				return;
			}

			if (change.Property == RecognizesAccessKeyProperty) {
				OnRecognizeAccessKeyChanged();

				return;
			}

			if (change.Property == GlyphProperty) {
				OnGlyphChanged();
				return;
			}

			if (change.Property == GlyphTemplateProperty) {
				OnGlyphTemplateChanged();
				return;
			}

			if (change.Property == RibbonCommandLayoutProperty) {
				OnRibbonCommandLayoutChanged();
				return;
			}

			if (change.Property == ShowSeparatorProperty) {
				OnShowSeparatorChanged();
				return;
			}

			if (change.Property == GlyphAlignmentProperty) {
				OnGlyphLocationChanged(change.GetOldValue<Alignment>());
				return;
			}

			if (change.Property == IsEnabledProperty) {
				OnIsEnabledChanged();
				return;
			}

			if (change.Property == HotKeyProperty) {
				UpdateHotKey();
				return;
			}

			if (change.Property == PaletteProperty) {
				OnPaletteChanged(change);
				return;
			}

			if (change.Property == HintProperty) {
				OnHintChanged(change);
				return;
			}

			if (change.Property == GlyphSizeProperty) {
				OnGlyphSizeChanged();
				return;
			}

			if (change.Property == GlyphSizeModeProperty) {
				OnGlyphSizeModeChanged();
			}
		}

		/// <summary>
		/// Only the layout panel depends on access key recognition, so rebuilding it is enough.
		/// </summary>
		void OnRecognizeAccessKeyChanged() {
			LayoutPanel?.UpdatePanel();
		}

		/// <summary>
		/// A new template changes what the panel displays, so the panel is rebuilt and then the
		/// glyph change path runs, which also recomputes ribbon layout.
		/// </summary>
		protected virtual void OnGlyphTemplateChanged() {
			LayoutPanel?.UpdatePanel();
			OnGlyphChanged();
		}

		void OnHeaderTemplateChanged() {
			LayoutPanel?.UpdatePanel();
			OnHeaderChanged();
		}


		/// <summary>
		/// A null command counts as executable. The enabled state is only recomputed when the
		/// CanExecute result differs from the last one, which avoids redundant enabled updates on
		/// repeated notifications.
		/// </summary>
		void UpdateByCommand() {
			bool canExecute = Command == null || Command.CanExecute(CommandParameter);
			if (canExecute != commandCanExecute) {
				commandCanExecute = canExecute;
				UpdateIsEffectivelyEnabled();
			}
		}

		void OnGlyphSizeModeChanged() {
			MxLayoutHelper.InvalidateMeasure(LayoutPanel, this);
		}

		/// <summary>
		/// Any non-default size forces FixedSize, e.g. setting GlyphSize to 16x16 switches the
		/// mode; setting it back to the default size leaves the mode as it was.
		/// </summary>
		void OnGlyphSizeChanged() {
			if (GlyphSize != default) {
				GlyphSizeMode = GlyphSizeMode.FixedSize;
			}

			MxLayoutHelper.InvalidateMeasure(LayoutPanel, this);
		}

		/// <summary>
		/// Set by InvalidateTooltip and cleared by UpdateToolTip once a layout panel exists to
		/// decide on the tooltip.
		/// </summary>
		protected internal bool ShouldUpdateTooltip { get; protected set; }

		/// <summary>
		/// Marks the tooltip stale and rebuilds it at once, so a new hint takes effect without
		/// waiting for another trigger.
		/// </summary>
		void OnHintChanged(AvaloniaPropertyChangedEventArgs change) {
			InvalidateTooltip();
			UpdateToolTip();
		}

		/// <summary>
		/// The palette name doubles as a style class: changing "Red" to "Blue" removes class "Red"
		/// and adds "Blue". Before the template is applied there is no layout panel and the method
		/// returns without touching Classes.
		/// </summary>
		protected virtual void OnPaletteChanged(AvaloniaPropertyChangedEventArgs change) {
			if (LayoutPanel == null) {
				return;
			}

			var prev = change.GetOldValue<string>();
			var next = change.GetNewValue<string>();
			if (prev != null) {
				Classes.Remove(prev);
			}

			if (next != null) {
				Classes.Add(next);
			}

			LayoutPanel.UpdatePalette(prev, next);
		}

		protected virtual void OnShowSeparatorChanged() {
			InvalidateLayoutPanel();
		}

		protected virtual void OnIsSelectedChanged() {
			// Uses the item's own manager, or the ribbon's manager for ribbon items; with neither
			// there is nothing to sync and even the ":selected" pseudo class is left unchanged.
			var selection = Manager ?? Ribbon?.Manager;
			if (selection is null) return;
			var manager = selection.SelectionManager;
			if (IsSelected) {
				// Focusability follows the selection manager's setting before the item is
				// registered and focused.
				Focusable = manager.FocusNavigatable;
				manager.SetSelected(this);
				FocusItemOnSelected();
			} else {
				// Deselecting clears the manager's selection only if it still points at this item,
				// so a newer selection made elsewhere is not wiped.
				if (manager.SelectedItem == this) {
					manager.SelectedItem = null;
				}
			}

			PseudoClasses.Set(":selected", IsSelected);
			LayoutPanel?.UpdateClasses();
		}

		/// <summary>
		/// Overridable so subclasses can focus a different element when selected.
		/// </summary>
		protected virtual void FocusItemOnSelected() {
			Focus(NavigationMethod.Directional);
		}

		protected virtual void OnIsEnabledChanged() {
			LayoutPanel?.UpdateClasses();
		}

		protected virtual void OnGlyphLocationChanged(Alignment prev) {
			InvalidateLayoutPanel();
		}

		/// <summary>
		/// The header drives the access key, whether a tooltip is needed and the measured size, so
		/// all three are refreshed.
		/// </summary>
		protected virtual void OnHeaderChanged() {
			UpdateAccessKey();
			UpdateToolTip();
			InvalidateLayoutPanel();
		}

		/// <summary>
		/// Takes the character after the first underscore and upper-cases it, e.g. "_File" gives
		/// "F". An underscore at the very end ("Save_"), no underscore, or a non-string header all
		/// leave AccessKey null.
		/// </summary>
		void UpdateAccessKey() {
			if (Header is string str) {
				var idx = str.IndexOf('_');
				if (idx != -1 && idx < str.Length - 1) {
					AccessKey = str[idx + 1].ToString().ToUpperInvariant();
					return;
				}
			}

			AccessKey = null;
		}

		/// <summary>
		/// In a ribbon the allowed display modes depend on whether a glyph exists, so the ribbon
		/// mode is recomputed before re-measuring.
		/// </summary>
		protected virtual void OnGlyphChanged() {
			if (IsLocatedInRibbon) {
				ResetRibbonLayoutState();
			}

			MxLayoutHelper.InvalidateMeasure(LayoutPanel, this);
		}

		/// <summary>
		/// True for the three ribbon holder kinds; ribbon display mode logic only runs for these.
		/// </summary>
		public bool IsLocatedInRibbon {
			get {
				return Holder is RibbonPageGroup || Holder is QuickAccessToolbar || Holder is PageHeaderItemsControl;
			}
		}

		/// <summary>
		/// Reassigning the same manager is ignored; any real change runs OnManagerChanged with the
		/// previous manager.
		/// </summary>
		public ToolbarManager Manager {
			get => manager;
			set {
				if (Manager == value) return;
				var prev = Manager;
				manager = value;
				OnManagerChanged(prev);
			}
		}

		/// <summary>
		/// A ribbon's manager takes precedence over the item's own Manager.
		/// </summary>
		KeyTipManager KeyTipManager {
			get {
				if (Ribbon != null) {
					return Ribbon.Manager.KeyTipManager;
				}
				else {
					return Manager.KeyTipManager;
				}
			}
		}

		/// <summary>
		/// Detaches from the previous manager first (hot keys, toolbars, item list), then registers
		/// with the new one. The Contains check keeps the item from being listed twice when the
		/// manager already added it.
		/// </summary>
		protected virtual void OnManagerChanged(ToolbarManager prev) {
			if (prev != null) {
				OnRemoveFromManager(prev);
			}

			if (Manager != null && !IsInternal) {
				if (!Manager.Items.Contains(this)) {
					Manager.Items.Add(this);
				}

				UpdateHotKey();
			}
		}

		/// <summary>
		/// Removes the item from every toolbar of the old manager as well as from its item list,
		/// and drops its key bindings from the old hot key manager.
		/// </summary>
		protected virtual void OnRemoveFromManager(ToolbarManager prev) {
			RemoveHotKey(prev.HotKeyManager);
			foreach (var toolbar in prev.Toolbars) {
				toolbar.Items.Remove(this);
			}

			prev.Items.Remove(this);
		}

		/// <summary>
		/// Display mode changes whether the header is shown, which affects both the tooltip
		/// decision and the measured size.
		/// </summary>
		protected virtual void OnDisplayModeChanged(ToolbarItemDisplayMode prev) {
			InvalidateTooltip();
			InvalidateLayoutPanel();
		}

		void InvalidateTooltip() {
			ShouldUpdateTooltip = true;
		}

		#region ICommandSource

		/// <summary>
		/// Reports the combined enabled state, including the command's CanExecute.
		/// </summary>
		bool ICommandSource.IsEffectivelyEnabled => IsEnabledCore;

		/// <summary>
		/// Folding commandCanExecute into IsEnabledCore makes a non-executable command disable the
		/// item like IsEnabled = false would.
		/// </summary>
		protected override bool IsEnabledCore => base.IsEnabledCore && commandCanExecute;

		void ICommandSource.CanExecuteChanged(object sender, EventArgs e) {
			UpdateByCommand();
		}

		/// <summary>
		/// Always unhooks the old command. The new one is only hooked while attached to the logical
		/// tree, because OnAttachedToLogicalTree hooks it otherwise; hooking here too would
		/// subscribe twice. CanExecute is then re-evaluated for the new command.
		/// </summary>
		static void CommandChanged(AvaloniaPropertyChangedEventArgs e) {
			if (e.Sender is not ToolbarItem source) {
				return;
			}

			if (e.OldValue is ICommand oldCommand) {
				oldCommand.CanExecuteChanged -= source.CanExecuteChanged;
			}

			if (((ILogical)source).IsAttachedToLogicalTree) {
				if (e.NewValue is ICommand newCommand) {
					newCommand.CanExecuteChanged += source.CanExecuteChanged;
				}
			}

			source.CanExecuteChanged(source, EventArgs.Empty);
		}

		/// <summary>
		/// A new parameter can change CanExecute, so the result is re-evaluated with it.
		/// </summary>
		static void CommandParameterChanged(AvaloniaPropertyChangedEventArgs e) {
			(e.Sender as ToolbarItem)?.CanExecuteChanged(e.Sender, EventArgs.Empty);
		}

		void CanExecuteChanged(object sender, EventArgs e) {
			UpdateByCommand();
		}

		#endregion

		/// <summary>
		/// The layout panel is located in the applied template and wired to this item; until this
		/// runs LayoutPanel is null and many handlers skip their work.
		/// </summary>
		protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
			base.OnApplyTemplate(e);
			LayoutPanel = this.FindDescendantOfType<ToolbarItemLayoutPanel>();
			UpdateLayoutPanel();
		}

		protected virtual void UpdateLayoutPanel() {
			if (LayoutPanel == null) {
				return;
			}

			LayoutPanel.Item = this;
			LayoutPanel.UpdatePanel();
		}

		protected internal ToolbarItemLayoutPanel LayoutPanel { get; set; }

		/// <summary>
		/// Keeps a header that is itself a logical element in this item's logical children,
		/// removing the old one so it is not listed twice.
		/// </summary>
		void HeaderChanged(AvaloniaPropertyChangedEventArgs e) {
			if (e.OldValue is ILogical oldChild) LogicalChildren.Remove(oldChild);
			if (e.NewValue is ILogical newChild) LogicalChildren.Add(newChild);
		}

		internal bool Collapsed { get; set; }

		/// <summary>
		/// Lets the content release logic run for any unhandled release, then marks the event
		/// handled when the left button reads as pressed.
		/// </summary>
		protected virtual void OnMouseUp(object sender, PointerReleasedEventArgs e) {
			if (e.Handled) return;
			OnContentBordrerRelease(e);

			if (IsLeftButtonPressed(e)) {
				e.Handled = true;
			}
		}

		protected virtual void OnMouseDown(object sender, PointerPressedEventArgs e) {
			if (e.Handled) return;

			// Ignores presses whose position lies outside the rectangle (0, 0, Width, Height) of
			// this item.
			if (!new Rect(Bounds.Size).Contains(e.GetPosition(this))) {
				return;
			}

			OnContentBorderPress(e);

			if (IsLeftButtonPressed(e)) {
				e.Handled = true;
			}
		}

		#region IBorderStateProvider

		protected internal virtual void OnBorderInitialized(ToolbarItemBorderControl border) {
			border.StateProvider = this;
		}

		protected internal virtual void OnDropDownBorderInitialized(ToolbarItemBorderControl border) {
			border.StateProvider = this;
		}

		#endregion

		protected PopupManager PopupManager => Manager != null ? Manager.PopupManager : null;

		/// <summary>
		/// Ignores entries reported outside this item's own rectangle; otherwise the popup manager
		/// and the holder's keyboard navigation are told that the pointer is over this item.
		/// </summary>
		protected override void OnPointerEntered(PointerEventArgs e) {
			base.OnPointerEntered(e);
			var pt = e.GetPosition(this);
			if (pt.X < 0 || pt.Y < 0 || pt.X > Bounds.Width || pt.Y > Bounds.Height) {
				return;
			}

			PopupManager?.OnItemPointerEnter(this);
			Holder?.Navigatable?.Navigation.OnItemPointerEnter(this, e);
		}

		protected override void OnPointerExited(PointerEventArgs e) {
			base.OnPointerExited(e);
			PopupManager?.OnItemPointerLeave(this);
			Holder?.Navigatable?.Navigation.OnItemPointerLeave(this, e);
		}

		/// <summary>
		/// The holder is resolved by walking the logical parents. The tooltip is marked stale, and
		/// the command's CanExecuteChanged is hooked here because CommandChanged skips hooking
		/// while detached.
		/// </summary>
		protected override void OnAttachedToLogicalTree(LogicalTreeAttachmentEventArgs e) {
			base.OnAttachedToLogicalTree(e);

			if (AllowSetHolder) {
				Holder = FindRootHolder();
			}

			InvalidateTooltip();
			if (Command != null) {
				Command.CanExecuteChanged += CanExecuteChanged;
			}
		}

		protected virtual bool AllowSetHolder => true;

		/// <summary>
		/// Undoes the subscription made on attach so a detached item is not kept updated by its
		/// command.
		/// </summary>
		protected override void OnDetachedFromLogicalTree(LogicalTreeAttachmentEventArgs e) {
			base.OnDetachedFromLogicalTree(e);

			if (Command != null) {
				Command.CanExecuteChanged -= CanExecuteChanged;
			}
		}

		/// <summary>
		/// In a popup menu the command state is re-evaluated on each attach, and the hot key is
		/// re-registered since a manager may only be found once the item is in the visual tree.
		/// </summary>
		protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e) {
			base.OnAttachedToVisualTree(e);
			if (Holder is PopupMenu) {
				UpdateByCommand();
			}

			UpdateHotKey();
		}

		/// <summary>
		/// Uses the manager's hot key manager when one is set, otherwise searches from this item;
		/// with none found nothing is registered.
		/// </summary>
		protected virtual void UpdateHotKey() {
			MxHotKeyManager manager = (Manager != null ? Manager.HotKeyManager : MxHotKeyManager.FindHotKeyManager(this));
			if (manager == null) {
				return;
			}

			manager.UpdateKeyBindings(this);
		}

		protected internal virtual void RemoveHotKey(MxHotKeyManager manager) {
			manager.RemoveKeyBindings(this);
		}

		/// <summary>
		/// Starts from Parent, not from this item, so an item that is itself a holder does not find
		/// itself.
		/// </summary>
		protected IToolbarItemsHolder FindRootHolder() =>
			MxLayoutHelper.FindParent<IToolbarItemsHolder>(Parent);

		/// <summary>
		/// Only set internally; a real change runs OnHolderChanged with the previous holder.
		/// </summary>
		public IToolbarItemsHolder Holder {
			get => holder;
			internal set {
				if (Holder == value) return;
				var prev = Holder;
				holder = value;
				OnHolderChanged(prev);
			}
		}

		/// <summary>
		/// An item without a holder behaves like a toolbar item.
		/// </summary>
		protected internal ToolbarItemsHolderType HolderType =>
			Holder != null ? Holder.Type : ToolbarItemsHolderType.Toolbar;

		/// <summary>
		/// The previous holder is notified and drops the item. A clone left without a holder also
		/// drops its manager, which unregisters it there. A new holder supplies its manager before
		/// OnItemAdded, so the holder sees a fully connected item; ribbon layout and pseudo classes
		/// are refreshed last.
		/// </summary>
		protected virtual void OnHolderChanged(IToolbarItemsHolder prev) {
			if (prev != null) {
				prev.OnItemRemoved(this);
				prev.Items.Remove(this);
				if (Holder == null && IsReference) {
					Manager = null;
				}
			}

			if (Holder != null) {
				Manager = Holder.Manager;
				Holder.OnItemAdded(this);
			}

			if (IsLocatedInRibbon) {
				ResetRibbonLayoutState();
			}

			UpdateClasses();
		}

		/// <summary>
		/// Sets ":main-menu" and ":statusbar" for toolbars in those display modes and ":menu" for
		/// menu holders; without a holder the classes keep their last values.
		/// </summary>
		protected virtual void UpdateClasses() {
			if (Holder == null) {
				return;
			}

			PseudoClasses.Set(":main-menu", Holder.Type == ToolbarItemsHolderType.Toolbar &&
			                                Holder.ToolbarDisplayMode == ToolbarDisplayMode.MainMenu);
			PseudoClasses.Set(":statusbar", Holder.Type == ToolbarItemsHolderType.Toolbar &&
			                                Holder.ToolbarDisplayMode == ToolbarDisplayMode.StatusBar);
			PseudoClasses.Set(":menu", Holder.Type == ToolbarItemsHolderType.Menu);
		}

		/// <summary>
		/// Position comes from PointToScreen, size from Bounds scaled by the layout scale, e.g. a
		/// 100x24 item at scale 1.5 becomes 150x36 pixels (fractions truncated).
		/// </summary>
		public PixelRect ScreenBounds {
			get {
				var pt = this.PointToScreen(new Point(0, 0));
				var scale = LayoutHelper.GetLayoutScale(this);
				return new PixelRect(pt.X, pt.Y, (int)(scale * Bounds.Width), (int)(scale * Bounds.Height));
			}
		}

		public Toolbar Toolbar {
			get => Holder as Toolbar;
		}

		protected internal bool IsGeneratedContainer { get; set; }

		/// <summary>
		/// Goes through MxLayoutHelper, which receives both the panel and the item.
		/// </summary>
		protected internal void InvalidateLayoutPanel() {
			MxLayoutHelper.InvalidateMeasure(LayoutPanel, this);
		}

		protected internal virtual void OnToolbarRemovedFromContainer() { }

		/// <summary>
		/// Base items show no drop-down arrow and never open a drop-down; subclasses with
		/// drop-downs override these.
		/// </summary>
		protected internal virtual DropDownArrowVisibility GetDropDownArrowVisibility() {
			return DropDownArrowVisibility.Hide;
		}

		protected bool IsLeftDocked {
			get {
				return Holder is Toolbar toolbar && toolbar.DockType == MxToolbarDockType.Left;
			}
		}

		protected bool IsRightDocked {
			get {
				return Holder is Toolbar toolbar && toolbar.DockType == MxToolbarDockType.Right;
			}
		}

		protected bool IsVertical {
			get { return Holder is Toolbar toolbar && toolbar.IsVertical; }
		}

		protected internal virtual DropDownArrowAlignment GetDropDownArrowLocation() {
			return DropDownArrowAlignment.Right;
		}

		protected internal virtual DropDownOpenMode GetDropDownOpenMode() {
			return DropDownOpenMode.Never;
		}

		/// <summary>
		/// Runs the full click path, including popup and selection notifications.
		/// </summary>
		void IToolbarActionItem.Execute() {
			OnClick(EventArgs.Empty);
		}

		protected virtual void RaiseClick() {
			RaiseEvent(new RoutedEventArgs(ClickEvent) {
				Source = this
			});
		}

		/// <summary>
		/// Used by clones to raise Press on the item they were cloned from.
		/// </summary>
		protected virtual void RaisePress() {
			Press?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Toolbars and page group headers place the tip at top center; in a page group large items
		/// do too, while small ones follow their row (0 bottom-left, 1 middle-left, 2 top-left). A
		/// page group item in another row or without layout info falls through to the menu check
		/// and then the top-center default; menu items use middle-left.
		/// </summary>
		KeyTipPosition INavigationItem.KeyTipAlignment {
			get {
				if (HolderType == ToolbarItemsHolderType.Toolbar ||
				    HolderType == ToolbarItemsHolderType.PageGroupHeader) {
					return KeyTipPosition.TopCenter;
				}

				if (HolderType == ToolbarItemsHolderType.PageGroup) {
					if (CurrentRibbonDisplayMode == RibbonItemDisplayMode.Large) {
						return KeyTipPosition.TopCenter;
					}

					var layoutInfo = RibbonPageGroupItemsPanel.GetLayoutInfo(this);
					if (layoutInfo != null) {
						if (layoutInfo.PageGroupRow == 0) {
							return KeyTipPosition.BottomLeft;
						}

						if (layoutInfo.PageGroupRow == 1) {
							return KeyTipPosition.MiddleLeft;
						}

						if (layoutInfo.PageGroupRow == 2) {
							return KeyTipPosition.TopLeft;
						}
					}
				}

				if (HolderType == ToolbarItemsHolderType.Menu) {
					return KeyTipPosition.MiddleLeft;
				}

				return KeyTipPosition.TopCenter;
			}
		}

		/// <summary>
		/// Quick access and page header items anchor at their center, other toolbar items at bottom
		/// center; in page groups large items anchor at bottom center and small ones at center;
		/// everything else at middle right.
		/// </summary>
		KeyTipPosition INavigationItem.KeyTipAnchor {
			get {
				if (HolderType == ToolbarItemsHolderType.Toolbar ||
				    HolderType == ToolbarItemsHolderType.PageGroupHeader) {
					if (Holder is QuickAccessToolbar || Holder is PageHeaderItemsControl) {
						return KeyTipPosition.Center;
					}

					return KeyTipPosition.BottomCenter;
				}

				if (HolderType == ToolbarItemsHolderType.PageGroup) {
					if (CurrentRibbonDisplayMode == RibbonItemDisplayMode.Large) {
						return KeyTipPosition.BottomCenter;
					}

					return KeyTipPosition.Center;
				}

				return KeyTipPosition.MiddleRight;
			}
		}

		/// <summary>
		/// Storage for the key tip visual created by the navigation code.
		/// </summary>
		KeyTipControl INavigationItem.KeyTipControl {
			get;
			set;
		}

		Rect INavigationItem.NavigationBounds { get; set; }

		/// <summary>
		/// Large ribbon items use the whole navigation rectangle. Otherwise, when a glyph is shown,
		/// the glyph rectangle is offset by the item's position, e.g. navigation bounds at (40, 10)
		/// with a glyph at (4, 3, 16, 16) give (44, 13, 16, 16).
		/// </summary>
		protected virtual Rect GetKeyTipAreaBounds() {
			var rect = ((INavigationItem)this).NavigationBounds;
			if (CurrentRibbonDisplayMode == RibbonItemDisplayMode.Large) {
				return rect;
			}

			if (LayoutPanel.ShowGlyph) {
				return new Rect(rect.X + LayoutPanel.GlyphBounds.X, rect.Y + LayoutPanel.GlyphBounds.Y,
					LayoutPanel.GlyphBounds.Width, LayoutPanel.GlyphBounds.Height);
			}

			return rect;
		}

		Rect INavigationItem.KeyTipAreaBounds => GetKeyTipAreaBounds();

		Point? INavigationItem.TranslatePoint(Point pt, Visual relativeTo) {
			return this.TranslatePoint(pt, relativeTo);
		}

		void INavigationItem.Focus() {
			Focus(NavigationMethod.Directional);
		}

		void INavigationItem.OnKeyboardClick() {
			OnKeyboardClick();
		}

		void INavigationItem.OnExecuteByKeyTip() {
			OnExecuteByKeyTip();
		}

		protected virtual bool ShouldDeactivateKeyTipsOnExecute => true;

		/// <summary>
		/// Either ends key tip mode and navigation entirely or only hides the tips, depending on
		/// the override; the click is performed afterwards in both cases.
		/// </summary>
		protected virtual void OnExecuteByKeyTip() {
			if (ShouldDeactivateKeyTipsOnExecute) {
				if (Manager != null) {
					Manager.HotKeyManager.DeactivateKeyTips();
					Manager.SelectionManager.DeactivateNavigation(true);
				}
			}
			else {
				Manager?.HotKeyManager.HideKeyTips();
			}

			OnKeyboardClick();
		}

		protected virtual void OnKeyboardClick() {
			OnClick(EventArgs.Empty);
		}

		/// <summary>
		/// In Select mode the item is only selected through its navigatable; any other mode clicks
		/// it.
		/// </summary>
		protected internal virtual void OnAccessKeyPressed(RoutedEventArgs e, ToolbarItemAccessKeyPressMode mode) {
			if (mode == ToolbarItemAccessKeyPressMode.Select) {
				((INavigationItem)this).Navigatable?.Navigation.Select(this);
			}
			else {
				OnKeyboardClick();
			}
		}

		/// <summary>
		/// The popup manager hears about the click before and after the action, and the selection
		/// manager after it, so menus can close or update around the command.
		/// </summary>
		protected internal virtual void OnClick(EventArgs e) {
			PopupManager?.OnBeforeItemClick(this);
			OnClickCore();
			PopupManager?.OnItemClick(this);
			SelectionManager?.OnItemClick(this);
		}

		/// <summary>
		/// In customization mode clicks do nothing. Click is raised before the command runs;
		/// CanExecute is checked again at click time and the command runs through ExceptionHelper.
		/// If this item is a clone, its origin raises Click too so handlers attached to the origin
		/// still fire.
		/// </summary>
		protected internal void OnClickCore() {
			if (Manager != null && Manager.CustomizationMode) {
				return;
			}

			RaiseClick();
			if (Command != null && Command.CanExecute(CommandParameter)) {
				ExceptionHelper.Default.RunWithExceptionHandling(this, () => { Command.Execute(CommandParameter); });
			}

			if (Origin.TryGetTarget(out var origin)) {
				origin.RaiseClick();
			}
		}

		/// <summary>
		/// Unlike OnClick this skips the popup and selection notifications.
		/// </summary>
		protected internal virtual void DoDefaultAction() {
			OnClickCore();
		}

		void INavigationItem.OnKeyboardEnterKeyClick() {
			DoDefaultAction();
		}

		public event EventHandler Press;

		/// <summary>
		/// Notifies popup and navigation, raises Press on this item and its origin, and always
		/// marks the event handled.
		/// </summary>
		protected internal virtual void OnContentBorderPress(PointerEventArgs e) {
			PopupManager?.OnItemPress(this);
			Holder?.Navigatable?.Navigation.OnPressItem(this);
			Press?.Invoke(this, EventArgs.Empty);
			PseudoClasses.Set(":pressed", true);
			e.Handled = true;
			if (Origin.TryGetTarget(out var origin)) {
				origin.RaisePress();
			}
		}

		/// <summary>
		/// Clears the pressed look and tells navigation the item is no longer pressed.
		/// </summary>
		protected internal virtual void OnContentBordrerRelease(PointerEventArgs e) {
			Holder?.Navigatable?.Navigation.OnUnpressItem(this);

			PseudoClasses.Set(":pressed", false);
			if (IsLeftButtonPressed(e)) {
				e.Handled = true;
			}
		}

		/// <summary>
		/// The drop-down part has its own pressed pseudo class, separate from the content part.
		/// </summary>
		protected internal virtual void OnDropDownBorderPress(PointerEventArgs e) {
			PseudoClasses.Set(":dropdown-pressed", true);
			PopupManager?.OnItemPress(this);
			if (IsLeftButtonPressed(e)) {
				e.Handled = true;
			}
		}

		public void OnDropDownBorderReleased(PointerReleasedEventArgs e) {
			PseudoClasses.Set(":dropdown-pressed", false);
			if (IsLeftButtonPressed(e)) {
				e.Handled = true;
			}
		}

		protected internal void OnContentBorderEnter(PointerEventArgs e) {
			PseudoClasses.Set(":pointerover", true);
		}

		protected internal void OnContentBorderLeave(PointerEventArgs e) {
			PseudoClasses.Set(":pointerover", false);
		}

		public void OnDropDownBorderEnter(PointerEventArgs e) {
			PseudoClasses.Set(":dropdown-pointerover", true);
		}

		public void OnDropDownBorderLeave(PointerEventArgs e) {
			PseudoClasses.Set(":dropdown-pointerover", false);
		}

		protected internal virtual void OnDropDownClick() {
		}

		/// <summary>
		/// Uses the header text when there is one, otherwise the base text, and falls back to the
		/// type name if either yields null.
		/// </summary>
		public override string ToString() {
			return (Header == null ? base.ToString() : Convert.ToString(Header)) ?? GetType().Name;
		}

		protected internal SelectionManager SelectionManager =>
			Manager != null ? Manager.SelectionManager : null;

		/// <summary>
		/// Without a selection manager every item may highlight.
		/// </summary>
		protected internal bool CanHighlight() {
			if (SelectionManager == null) {
				return true;
			}

			return SelectionManager.CanHighlightItem(this);
		}

		#region IBorderStateProvider

		bool IBorderStateProvider.CanHighlight() => CanHighlight();

		bool IBorderStateProvider.CanPress() => true;

		#endregion

		/// <summary>
		/// False when not effectively visible; items in a popup count as visible only while the
		/// popup is open.
		/// </summary>
		protected internal bool ActualVisible {
			get {
				if (!IsEffectivelyVisible) {
					return false;
				}

				var holder = Holder;
				if (holder is IPopup popup) {
					return popup.IsPopupOpen;
				}

				return true;
			}
		}

		/// <summary>
		/// Same-value writes are ignored; a change swaps the old class for the new one in Classes.
		/// </summary>
		protected internal string DockClass {
			get => dockClass;
			set {
				if (DockClass == value) {
					return;
				}

				var prev = DockClass;
				dockClass = value;
				OnDockClassChanged(prev);
			}
		}

		protected virtual void OnDockClassChanged(string prev) {
			Classes.Remove(prev);
			Classes.Add(DockClass);
		}

		/// <summary>
		/// Null means no preference; subclasses return true or false to force a border.
		/// </summary>
		protected internal virtual bool? GetShowBorder() { return default; }

		protected internal virtual IControlTemplate GetCustomBorderTemplate() {
			return null;
		}

		protected internal virtual ToolbarItemSizeMode GetSizeMode() {
			return ToolbarItemSizeMode.Content;
		}

		/// <summary>
		/// Only menu items close navigation on click, and only when CloseMenuOnClick is true.
		/// </summary>
		protected internal virtual bool GetDeactivateNavigationOnClick() {
			return HolderType == ToolbarItemsHolderType.Menu && CloseMenuOnClick;
		}

		protected virtual INavigatable NavigatableCore => Holder?.Navigatable;

		INavigatable INavigationItem.Navigatable => NavigatableCore;

		bool INavigationItem.SupportAutoOpen => SupportAutoOpenCore;

		bool INavigationItem.IsEditing => IsActiveEditorCore;

		void INavigationItem.OnEnter() {
			OnNavigationEnterCore();
		}

		void INavigationItem.OnLeave() {
			OnNavigationLeaveCore();
		}

		/// <summary>
		/// Plain items have no editor, so there is nothing to accept or cancel.
		/// </summary>
		bool INavigationItem.AcceptValue() {
			return true;
		}

		void INavigationItem.CancelValue() { }

		bool INavigationItem.CanProcessKey(KeyEventArgs e) {
			return CanProcessNavigationKeyCore(e);
		}

		bool INavigationItem.CanOpenDropdownOnEnterKey => CanOpenDropdownOnEnterKey;

		protected virtual bool CanOpenDropdownOnEnterKey => false;

		void INavigationItem.SetFocusable(bool focusable) {
			Focusable = focusable;
		}

		protected virtual bool CanProcessNavigationKeyCore(KeyEventArgs e) {
			return false;
		}

		protected virtual void OnNavigationEnterCore() { }

		/// <summary>
		/// Removes any highlight left on the outer and content borders when keyboard navigation
		/// moves away.
		/// </summary>
		protected virtual void OnNavigationLeaveCore() {
			if (LayoutPanel is null) return;
			if (LayoutPanel.ElementBorder != null) {
				LayoutPanel.ElementBorder.ClearHighlight();
			}

			if (LayoutPanel.ElementContentBorder != null) {
				LayoutPanel.ElementContentBorder.ClearHighlight();
			}
		}

		protected virtual bool SupportAutoOpenCore => false;

		protected virtual bool IsActiveEditorCore => false;

		/// <summary>
		/// Whether this is the first item in its container; a change asks the layout panel to
		/// re-evaluate separator visibility.
		/// </summary>
		internal bool IsFirstItem {
			get => isFirstItem;
			set {
				if (IsFirstItem == value) {
					return;
				}

				isFirstItem = value;
				OnIsFirstItemChanged();
			}
		}

		protected virtual void OnIsFirstItemChanged() {
			if (LayoutPanel != null) {
				LayoutPanel.UpdateSeparatorVisibility();
			}
		}


		/// <summary>
		/// Focus changes alter the panel's classes, so they are refreshed on both gain and loss.
		/// </summary>
		protected override void OnGotFocus(GotFocusEventArgs e) {
			base.OnGotFocus(e);
			LayoutPanel?.UpdateClasses();
		}

		protected override void OnLostFocus(RoutedEventArgs e) {
			base.OnLostFocus(e);
			LayoutPanel?.UpdateClasses();
		}

		/// <summary>
		/// No tooltip in menus, nor when there is no hint and the header is either shown or empty.
		/// Otherwise one ToolbarItemToolTip is created with a 250 ms delay and kept while set.
		/// Example: a glyph-only item with Header "Save", no hint and content hidden gets a
		/// tooltip.
		/// </summary>
		protected internal virtual void UpdateToolTip() {
			if (LayoutPanel == null) return;
			ShouldUpdateTooltip = false;
			bool allowTip = string.IsNullOrEmpty(Hint) &&
			                (LayoutPanel.ShowContent || IsEmptyHeader);
			if (HolderType == ToolbarItemsHolderType.Menu || allowTip) {
				ToolTip.SetTip(this, null);
			}
			else if (ToolTip.GetTip(this) == null) {
				ToolTip.SetTip(this, new ToolbarItemToolTip(this, true));
				ToolTip.SetShowDelay(this, 250);
			}
		}

		/// <summary>
		/// An empty string header counts as empty just like a null header.
		/// </summary>
		internal bool IsEmptyHeader {
			get {
				if (Header is string s) return string.IsNullOrEmpty(s);
				return Header == null;
			}
		}

		/// <summary>
		/// Target is set by Clone to the item copied from; it stays empty for items that were not
		/// cloned, and being weak it does not keep the origin alive.
		/// </summary>
		protected internal WeakReference<ToolbarItem> Origin { get; } = new WeakReference<ToolbarItem>(null);

		protected internal ToolbarItem GetOrigin() {
			return Origin.TryGetTarget(out var origin) ? origin : null;
		}

		/// <summary>
		/// Marks clones; a reference item loses its manager once it leaves its holder.
		/// </summary>
		protected internal bool IsReference { get; set; }

		protected internal bool IsDragging { get; internal set; }

		/// <summary>
		/// Dragging needs a manager that allows it.
		/// </summary>
		protected internal bool AllowDrag => Manager is null ? false : Manager.AllowDragItems;
		protected internal Point DragOffset { get; set; }

		internal string AccessKey { get; set; }
		string INavigationItem.AccessKey => AccessKey;

		internal string ContentLayoutClass {
			get => contentLayoutClass;
			set {
				if (ContentLayoutClass == value) {
					return;
				}

				var prev = ContentLayoutClass;
				contentLayoutClass = value;
				OnContentLayoutClassChanged(prev);
			}
		}

		/// <summary>
		/// Bitwise intersection of the display modes set on the item through RibbonControl and the
		/// modes the item can support.
		/// </summary>
		protected internal RibbonItemDisplayMode GetAvailableRibbonDisplayModes() {
			var mode = GetAllowedRibbonDisplayModes();

			return RibbonControl.GetDisplayMode(this) & mode;
		}

		/// <summary>
		/// Grouped items and simplified layouts only allow the small modes; other items allow Auto
		/// when they have a glyph or glyph template, and the small modes otherwise.
		/// </summary>
		protected internal virtual RibbonItemDisplayMode GetAllowedRibbonDisplayModes() {
			if (Holder is ToolbarItemGroup || RibbonCommandLayout == RibbonCommandLayout.Simplified) {
				return RibbonItemDisplayMode.Small | RibbonItemDisplayMode.SmallGlyph;
			}

			if (Glyph != null || GlyphTemplate != null) {
				return RibbonItemDisplayMode.Auto;
			}

			return RibbonItemDisplayMode.Small | RibbonItemDisplayMode.SmallGlyph;
		}

		/// <summary>
		/// A change re-measures the item since each mode lays it out differently.
		/// </summary>
		protected internal RibbonItemDisplayMode CurrentRibbonDisplayMode {
			get => currentRibbonDisplayMode;
			set {
				if (CurrentRibbonDisplayMode == value) {
					return;
				}

				currentRibbonDisplayMode = value;
				OnCurrentRibbonItemDisplayModeChanged();
			}
		}

		void OnCurrentRibbonItemDisplayModeChanged() {
			MxLayoutHelper.InvalidateMeasure(LayoutPanel, this);
		}

		/// <summary>
		/// Called from measure; it only moves the mode to a value numerically equal or greater than
		/// the current one, and an Auto result is ignored. Lowering the mode goes through
		/// ResetRibbonLayoutState instead.
		/// </summary>
		protected internal void ConstrainCurrentRibbonDisplayMode() {
			var currentItemMode = GetCurrentRibbonDisplayMode();
			if (currentItemMode != RibbonItemDisplayMode.Auto && (int)currentItemMode >= (int)CurrentRibbonDisplayMode) {
				CurrentRibbonDisplayMode = currentItemMode;
			}
		}

		/// <summary>
		/// An explicitly set ribbon wins; otherwise it is found through the holder.
		/// </summary>
		protected internal RibbonControl Ribbon {
			get => ribbon ?? GetRibbon();
			set {
				if (Ribbon == value) {
					return;
				}

				ribbon = value;
				OnRibbonChanged();
			}
		}

		RibbonControl GetRibbon() {
			if (Holder is RibbonPageGroup group) {
				return group.Page?.Ribbon;
			}

			if (Holder is QuickAccessToolbar toolbar) {
				return toolbar.Ribbon;
			}

			if (Holder is PageHeaderItemsControl pageHeaderToolbar) {
				return pageHeaderToolbar.Ribbon;
			}

			return null;
		}

		protected virtual void OnRibbonChanged() { }

		/// <summary>
		/// Grouped items and simplified ribbons default to SmallGlyph with a glyph and Small
		/// without; in other cases there is no default.
		/// </summary>
		protected virtual RibbonItemDisplayMode? GetDefaultRibbonDisplayMode() {
			if (Holder is ToolbarItemGroup || Ribbon != null && Ribbon.CommandLayout == RibbonCommandLayout.Simplified) {
				if (Glyph != null || GlyphTemplate != null) {
					return RibbonItemDisplayMode.SmallGlyph;
				}

				return RibbonItemDisplayMode.Small;
			}

			return default;
		}

		/// <summary>
		/// For Auto items a default mode is used when one exists. Otherwise the largest available
		/// mode is chosen in the order Large, Small, SmallGlyph, with SmallGlyph as the fallback
		/// when neither flag is present.
		/// </summary>
		RibbonItemDisplayMode GetCurrentRibbonDisplayMode() {
			var mode = RibbonControl.GetDisplayMode(this);
			var availableDisplayModes = GetAvailableRibbonDisplayModes();
			if (mode == RibbonItemDisplayMode.Auto) {
				var defaultMode = GetDefaultRibbonDisplayMode();
				if (defaultMode != null) {
					return defaultMode.Value;
				}
			}

			if (availableDisplayModes.HasFlag(RibbonItemDisplayMode.Large)) {
				return RibbonItemDisplayMode.Large;
			}

			if (availableDisplayModes.HasFlag(RibbonItemDisplayMode.Small)) {
				return RibbonItemDisplayMode.Small;
			}

			return RibbonItemDisplayMode.SmallGlyph;
		}

		void OnContentLayoutClassChanged(string prev) {
			InvalidateLayoutPanel();
		}

		/// <summary>
		/// Generated items are only listed in the manager, so removing them there is enough.
		/// </summary>
		protected internal virtual void ClearGeneratedItem() {
			if (Manager != null) {
				Manager.Items.Remove(this);
			}
		}

		/// <summary>
		/// Climbs through nested item groups and returns the first holder that is not a group, or
		/// null when the item has no holder.
		/// </summary>
		public IToolbarItemsHolder GetRootHolder() {
			var holder = Holder;
			while (holder is ToolbarItemGroup group) {
				holder = group.Holder;
			}

			return holder;
		}

		/// <summary>
		/// An explicit display string wins, then the hot key's own text, else empty.
		/// </summary>
		public virtual string GetShortcutDisplayString() {
			if (!string.IsNullOrEmpty(HotKeyDisplayString)) {
				return HotKeyDisplayString;
			}

			if (HotKey != null) {
				return HotKey.ToString();
			}

			return string.Empty;
		}

		/// <summary>
		/// Needs a public parameterless constructor on the runtime type. The clone is linked to
		/// this item through Origin and marked as a reference.
		/// </summary>
		internal virtual ToolbarItem Clone() {
			var item = GetType()?.GetConstructor(Type.EmptyTypes)?.Invoke(Array.Empty<object>()) as ToolbarItem;
			if (item == null) {
				throw new Exception("Can't clone item. No parameterless constructor");
			}

			AssignItemProperties(item);
			item.Origin.SetTarget(this);
			item.IsReference = true;
			return item;
		}

		/// <summary>
		/// Each listed property of the clone is bound to a PropertySubscriber built from this item
		/// and that property. Style classes are copied once, skipping pseudo classes that start
		/// with ':'.
		/// </summary>
		internal virtual void AssignItemProperties(ToolbarItem item) {
			item.Bind(IsEnabledProperty, new PropertySubscriber<bool>(item, this, IsEnabledProperty));
			item.Bind(IsVisibleProperty, new PropertySubscriber<bool>(item, this, IsVisibleProperty));
			item.Bind(HeaderProperty, new PropertySubscriber<object>(item, this, HeaderProperty));
			item.Bind(HeaderTemplateProperty, new PropertySubscriber<IDataTemplate>(item, this, HeaderTemplateProperty));
			item.Bind(CustomizationNameProperty, new PropertySubscriber<string>(item, this, CustomizationNameProperty));
			item.Bind(GlyphProperty, new PropertySubscriber<IImage>(item, this, GlyphProperty));
			item.Bind(GlyphTemplateProperty, new PropertySubscriber<IDataTemplate>(item, this, GlyphTemplateProperty));
			item.Bind(GlyphAlignmentProperty, new PropertySubscriber<Alignment>(item, this, GlyphAlignmentProperty));
			item.Bind(CloseMenuOnClickProperty, new PropertySubscriber<bool>(item, this, CloseMenuOnClickProperty));
			item.Bind(HotKeyProperty, new PropertySubscriber<MxKeyGesture>(item, this, HotKeyProperty));
			item.Bind(HotKeyDisplayStringProperty, new PropertySubscriber<string>(item, this, HotKeyDisplayStringProperty));
			item.Bind(ShowSeparatorProperty, new PropertySubscriber<bool>(item, this, ShowSeparatorProperty));
			item.Bind(IdProperty, new PropertySubscriber<int>(item, this, IdProperty));
			item.Bind(HeaderContentHorizontalAlignmentProperty, new PropertySubscriber<HorizontalAlignment>(item, this, HeaderContentHorizontalAlignmentProperty));
			item.Bind(HintProperty, new PropertySubscriber<string>(item, this, HintProperty));
			item.Bind(GlyphSizeModeProperty, new PropertySubscriber<GlyphSizeMode>(item, this, GlyphSizeModeProperty));
			item.Bind(GlyphSizeProperty, new PropertySubscriber<Size>(item, this, GlyphSizeProperty));
			item.Bind(CommandProperty, new PropertySubscriber<ICommand>(item, this, CommandProperty));
			item.Bind(CommandParameterProperty, new PropertySubscriber<object>(item, this, CommandParameterProperty));
			item.Bind(DisplayModeProperty, new PropertySubscriber<ToolbarItemDisplayMode>(item, this, DisplayModeProperty));
			item.Bind(AlignmentProperty, new PropertySubscriber<MxToolbarItemAlignment>(item, this, AlignmentProperty));
			item.Bind(CategoryProperty, new PropertySubscriber<string>(item, this, CategoryProperty));
			item.Bind(DescriptionProperty, new PropertySubscriber<string>(item, this, DescriptionProperty));
			item.Bind(KeyTipProperty, new PropertySubscriber<string>(item, this, KeyTipProperty));
			item.Bind(RecognizesAccessKeyProperty, new PropertySubscriber<bool>(item, this, RecognizesAccessKeyProperty));
			item.Bind(RibbonControl.DisplayModeProperty, new PropertySubscriber<RibbonItemDisplayMode>(item, this, RibbonControl.DisplayModeProperty));
			item.Bind(RibbonPageGroup.ItemLayoutModeProperty,
				new PropertySubscriber<RibbonItemLayoutMode>(item, this, RibbonPageGroup.ItemLayoutModeProperty));
			item.Bind(TagProperty, new PropertySubscriber<object>(item, this, TagProperty));
			item.Classes.AddRange(Classes.Where(x => !x.StartsWith(':')));
		}

		/// <summary>
		/// Only records the dragged item when a manager exists.
		/// </summary>
		internal void StartDrag() {
			if (Manager != null)
				Manager.DragItem = this;
		}

		/// <summary>
		/// Shows the drop marker in the holder; the popup manager only hears a pointer enter when
		/// another item is being dragged over this one.
		/// </summary>
		protected internal virtual void OnDragEnter() {
			Holder?.ShowDropTarget(this, true);
			if (Manager?.DragItem != this) {
				PopupManager?.OnItemPointerEnter(this);
			}
		}

		public void OnDragLeave() {
			Holder?.ShowDropTarget(this, false);
			PopupManager?.OnItemPointerLeave(this);
		}

		/// <summary>
		/// The ribbon mode is settled before measuring so the template measures in the right mode.
		/// </summary>
		protected override Size MeasureOverride(Size availableSize) {
			ConstrainCurrentRibbonDisplayMode();
			return base.MeasureOverride(availableSize);
		}

		/// <summary>
		/// Sets the mode directly, so unlike ConstrainCurrentRibbonDisplayMode it can also lower
		/// it.
		/// </summary>
		internal virtual void ResetRibbonLayoutState() {
			CurrentRibbonDisplayMode = GetCurrentRibbonDisplayMode();
		}

		protected virtual void OnRibbonCommandLayoutChanged() {
			ResetRibbonLayoutState();
			InvalidateMeasure();
		}

		#region INavigatable

		/// <summary>
		/// Only a real change shows or hides the key tip.
		/// </summary>
		bool INavigationItem.IsKeyTipVisible {
			get => isKeyTipVisible;
			set {
				if (((INavigationItem)this).IsKeyTipVisible == value) return;
				isKeyTipVisible = value;
				OnIsKeyTipVisibleChanged(value);
			}
		}

		/// <summary>
		/// Goes through KeyTipManager, which prefers the ribbon's manager over the item's own.
		/// </summary>
		protected virtual void OnIsKeyTipVisibleChanged(bool value) {
			if (value) {
				KeyTipManager?.ShowKeyTip(this);
				return;
			}

			KeyTipManager?.HideKeyTip(this);
		}

		/// <summary>
		/// Returns false when the event source is a visual no longer in a visual root; otherwise
		/// reads the left button state relative to this item.
		/// </summary>
		private bool IsLeftButtonPressed(PointerEventArgs e) {
			if (e.Source is Visual visual && Avalonia.VisualTree.VisualExtensions.GetVisualRoot(visual) is null) {
				return false;
			}

			var currPoint = e.GetCurrentPoint(this);
			return currPoint.Properties.IsLeftButtonPressed;
		}

		#endregion

		/// <summary>
		/// Expose the control's own visibility and bounds to navigation.
		/// </summary>
		bool INavigationItem.IsVisible => IsVisible;
		Rect INavigationItem.Bounds => Bounds;
	}
}
