/*
 * Hosts a ribbon made of pages and shows one selected page at a time. The pages come from the
 * built-in Pages collection, or from PagesSource when that is set. The ribbon also owns a private
 * quick access toolbar and a page-header toolbar, which it places into named template parts.
 * OnPropertyChanged turns each property change into updates on the pages control, the panel
 * control and those two toolbars. The ToolbarManager found among the visual ancestors on attach
 * supplies the selection, key tip and hot key managers that keyboard navigation uses. Saving and
 * restoring the layout go through SerializationManager, whose start and end routed events create
 * and clear a RibbonSerializationInfo snapshot. A right-click opens a lazily built menu that adds
 * the clicked toolbar item to the quick access toolbar or removes it.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Presenters;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Metadata;
using Zenlavo.AvaloniaUI.Controls.Bars;
using Zenlavo.AvaloniaUI.Controls.Bars.Base;
using Zenlavo.AvaloniaUI.Controls.Bars.Helpers;
using Zenlavo.AvaloniaUI.Controls.Bars.Internal;
using Zenlavo.AvaloniaUI.Controls.Bars.Items;
using Zenlavo.AvaloniaUI.Controls.Ribbon.Internal;
using Zenlavo.AvaloniaUI.Controls.Ribbon.Resources;
using Zenlavo.AvaloniaUI.Controls.Ribbon.Serialization;
using Zenlavo.AvaloniaUI.Controls.Serialization;
using Zenlavo.AvaloniaUI.Controls.Utils;

namespace Zenlavo.AvaloniaUI.Controls.Ribbon
  {
  /// <summary>
  /// Implements INavigatable so the manager's selection logic can walk the ribbon's navigation
  /// items by index. Implements IMxMainMenu so the ribbon can be activated and deactivated as the
  /// window's main menu.
  /// </summary>
  public class RibbonControl : TemplatedControl, INavigatable, IMxMainMenu
    {
    /// <summary>
    /// Registered with only a getter, so Pages is read-only from outside. The collection is created
    /// once in the constructor and is never replaced.
    /// </summary>
    public static readonly DirectProperty<RibbonControl, RibbonPageCollection> PagesProperty =
      AvaloniaProperty.RegisterDirect<RibbonControl, RibbonPageCollection>("Pages", o => o.Pages);

    /// <summary>
    /// When non-null, this replaces Pages as the items source of the pages control. Setting it back
    /// to null falls back to Pages.
    /// </summary>
    public static readonly DirectProperty<RibbonControl, IEnumerable> PagesSourceProperty =
      AvaloniaProperty.RegisterDirect<RibbonControl, IEnumerable>("PagesSource",
        o => o.PagesSource, (o, value) => o.PagesSource = value);

    /// <summary>
    /// Each change sets IsSelected to false on the old page and true on the new one, and then
    /// refreshes the panel with the new page's groups.
    /// </summary>
    public static readonly DirectProperty<RibbonControl, RibbonPage> SelectedPageProperty =
      AvaloniaProperty.RegisterDirect<RibbonControl, RibbonPage>("SelectedPage",
        o => o.SelectedPage, (o, v) => o.SelectedPage = v);

    public static readonly DirectProperty<RibbonControl, object> ApplicationButtonContentProperty =
      AvaloniaProperty.RegisterDirect<RibbonControl, object>("ApplicationButtonContent",
        o => o.ApplicationButtonContent, (o, v) => o.ApplicationButtonContent = v);

    public static readonly DirectProperty<RibbonControl, IDataTemplate> ApplicationButtonContentTemplateProperty =
      AvaloniaProperty.RegisterDirect<RibbonControl, IDataTemplate>("ApplicationButtonContentTemplate",
        o => o.ApplicationButtonContentTemplate, (o, v) => o.ApplicationButtonContentTemplate = v);

    public static readonly DirectProperty<RibbonControl, ICommand> ApplicationButtonCommandProperty =
      AvaloniaProperty.RegisterDirect<RibbonControl, ICommand>("ApplicationButtonCommand",
        o => o.ApplicationButtonCommand, (o, v) => o.ApplicationButtonCommand = v);

    public static readonly DirectProperty<RibbonControl, object> ApplicationButtonCommandParameterProperty =
      AvaloniaProperty.RegisterDirect<RibbonControl, object>("ApplicationButtonCommandParameter",
        o => o.ApplicationButtonCommandParameter, (o, v) => o.ApplicationButtonCommandParameter = v);

    public static readonly RoutedEvent<RoutedEventArgs> ApplicationButtonClickEvent =
      RoutedEvent.Register<RibbonControl, RoutedEventArgs>("ApplicationButtonClick", RoutingStrategies.Bubble);

    public static readonly RoutedEvent<RoutedEventArgs> ApplicationButtonPressEvent =
      RoutedEvent.Register<RibbonControl, RoutedEventArgs>("ApplicationButtonPress", RoutingStrategies.Bubble);

    /// <summary>
    /// The registered default of true matches the constructor, which also sets the backing field to
    /// true so the getter agrees before any set.
    /// </summary>
    public static readonly DirectProperty<RibbonControl, bool> IsApplicationButtonVisibleProperty =
      AvaloniaProperty.RegisterDirect<RibbonControl, bool>("IsApplicationButtonVisible",
        o => o.IsApplicationButtonVisible, (o, v) => o.IsApplicationButtonVisible = v, true);

    public static readonly DirectProperty<RibbonControl, bool> IsCommandLayoutSelectionButtonVisibleProperty =
      AvaloniaProperty.RegisterDirect<RibbonControl, bool>("IsCommandLayoutSelectionButtonVisible",
        o => o.IsCommandLayoutSelectionButtonVisible, (o, v) => o.IsCommandLayoutSelectionButtonVisible = v, true);

    public static readonly DirectProperty<RibbonControl, IImage> ApplicationButtonGlyphProperty =
      AvaloniaProperty.RegisterDirect<RibbonControl, IImage>("ApplicationButtonGlyph",
        o => o.ApplicationButtonGlyph, (o, v) => o.ApplicationButtonGlyph = v);

    /// <summary>
    /// Reuses Toolbar's Items property. The getter reads straight through to the private quick
    /// access toolbar, so this class has no backing field for it.
    /// </summary>
    public static readonly DirectProperty<RibbonControl, ToolbarItemCollection>
      QuickAccessToolbarItemsProperty = Toolbar.ItemsProperty.AddOwner<RibbonControl>(
        x => x.QuickAccessToolbarItems);

    /// <summary>
    /// The setter forwards to the quick access toolbar. While this is non-null, the customization
    /// menu's add and remove clicks do nothing.
    /// </summary>
    public static readonly DirectProperty<RibbonControl, IEnumerable> QuickAccessToolbarItemsSourceProperty
      = Toolbar.ItemsSourceProperty.AddOwner<RibbonControl>(x => x.QuickAccessToolbarItemsSource,
        (x, v) => x.QuickAccessToolbarItemsSource = v);

    public static readonly DirectProperty<RibbonControl, bool> IsQuickAccessToolbarVisibleProperty =
      AvaloniaProperty.RegisterDirect<RibbonControl, bool>("IsQuickAccessToolbarVisible",
        o => o.IsQuickAccessToolbarVisible, (o, v) => o.IsQuickAccessToolbarVisible = v, true);

    public static readonly DirectProperty<RibbonControl, QuickAccessToolbarLocation> QuickAccessToolbarLocationProperty =
      AvaloniaProperty.RegisterDirect<RibbonControl, QuickAccessToolbarLocation>("QuickAccessToolbarLocation",
        o => o.QuickAccessToolbarLocation, (o, v) => o.QuickAccessToolbarLocation = v, QuickAccessToolbarLocation.Top);

    /// <summary>
    /// Reads through to the private page-header toolbar's own Items collection.
    /// </summary>
    public static readonly DirectProperty<RibbonControl, ToolbarItemCollection>
      PageHeaderItemsProperty = Toolbar.ItemsProperty.AddOwner<RibbonControl>(x => x.PageHeaderItems);

    public static readonly DirectProperty<RibbonControl, IEnumerable> PageHeaderItemsSourceProperty
      = Toolbar.ItemsSourceProperty.AddOwner<RibbonControl>(x => x.PageHeaderItemsSource,
        (x, v) => x.PageHeaderItemsSource = v);

    /// <summary>
    /// Reassigned on every attach to the visual tree from the nearest ToolbarManager ancestor, so a
    /// value set beforehand is overwritten.
    /// </summary>
    public static readonly DirectProperty<RibbonControl, ToolbarManager> ManagerProperty =
      AvaloniaProperty.RegisterDirect<RibbonControl, ToolbarManager>("Manager",
        o => o.Manager, (o, value) => o.Manager = value);

    /// <summary>
    /// Styled property with a default glyph size of 16.
    /// </summary>
    public static readonly StyledProperty<double> SmallGlyphSizeProperty =
      AvaloniaProperty.Register<RibbonControl, double>("SmallGlyphSize", 16d);

    /// <summary>
    /// Styled property with a default glyph size of 22 for the simplified command layout.
    /// </summary>
    public static readonly StyledProperty<double> GlyphSizeInSimplifiedLayoutProperty =
      AvaloniaProperty.Register<RibbonControl, double>("GlyphSizeInSimplifiedLayout", 22d);

    /// <summary>
    /// Gates the right-click customization menu in OnMouseDown. It defaults to true here and in the
    /// constructor.
    /// </summary>
    public static readonly DirectProperty<RibbonControl, bool> AllowQuickAccessToolbarCustomizationMenuProperty =
      AvaloniaProperty.RegisterDirect<RibbonControl, bool>("AllowQuickAccessToolbarCustomizationMenu",
        o => o.AllowQuickAccessToolbarCustomizationMenu, (o, v) => o.AllowQuickAccessToolbarCustomizationMenu = v, true);

    public static readonly DirectProperty<RibbonControl, string> ApplicationButtonKeyTipProperty =
      AvaloniaProperty.RegisterDirect<RibbonControl, string>("ApplicationButtonKeyTip",
        o => o.ApplicationButtonKeyTip, (o, v) => o.ApplicationButtonKeyTip = v);

    public static readonly DirectProperty<RibbonControl, object> ApplicationButtonDropDownControlProperty =
      AvaloniaProperty.RegisterDirect<RibbonControl, object>("ApplicationButtonDropDownControl",
        o => o.ApplicationButtonDropDownControl,
        (o, value) => o.ApplicationButtonDropDownControl = value);

    public static readonly StyledProperty<bool> IsQuickAccessToolbarCustomizationButtonVisibleProperty =
      AvaloniaProperty.Register<RibbonControl, bool>("IsQuickAccessToolbarCustomizationButtonVisible", true);

    /// <summary>
    /// Defaults to Classic. The static constructor registers it with AffectsMeasure, so a change
    /// also invalidates the ribbon's measure.
    /// </summary>
    public static readonly DirectProperty<RibbonControl, RibbonCommandLayout> CommandLayoutProperty =
      AvaloniaProperty.RegisterDirect<RibbonControl, RibbonCommandLayout>(
        "CommandLayout",
        r => r.CommandLayout, (r, value) => r.CommandLayout = value, RibbonCommandLayout.Classic);


    /// <summary>
    /// Non-null from the start of a serialization pass until its end. It is also set at the start
    /// of deserialization, and the end of deserialization does not clear it.
    /// </summary>
    private RibbonSerializationInfo serializationInfo;
    private IDataTemplate applicationButtonContentTemplate;
    private object dropDownControl;
    private string mApplicationButtonKeyTip;
    private bool mAllowQuickAccessToolbarCustomizationMenu;
    private RibbonCommandLayout commandLayout;
    private bool isCommandLayoutSelectionButtonVisible;
    private QuickAccessToolbarLocation quickAccessToolbarLocation;
    private bool isQuickAccessToolbarVisible;
    private IImage applicationButtonGlyph;
    private bool isApplicationButtonVisible;
    private object applicationButtonCommandParameter;
    private ICommand applicationButtonCommand;
    private object applicationButtonContent;
    private RibbonPage selectedPage;
    private RibbonPageCollection pages;
    private IEnumerable pagesSource;
    /// <summary>
    /// The pages control, the quick access toolbar and the page-header toolbar are created once in
    /// the constructor. They are then moved into template presenters as templates are applied.
    /// </summary>
    private readonly RibbonPagesControl _pagesControl;
    private readonly QuickAccessToolbar _quickAccessToolbar;
    private readonly PageHeaderItemsControl _pageHeaderItemsControl;
    private ToolbarManager manager;
    /// <summary>
    /// Created on first access through the Navigation property.
    /// </summary>
    private RibbonNavigation _navigation;
    /// <summary>
    /// The toolbar item under the pointer at the last right-click, or null if the click was not on
    /// a non-internal ToolbarItem. The menu's Opening handler and its add and remove click handlers
    /// read this value.
    /// </summary>
    private ToolbarItem customizationPressedItem;
    /// <summary>
    /// Both menu items are created on first use, with their click handlers attached once.
    /// </summary>
    private ToolbarButtonItem addToQuickAccessToolbarItem;
    private ToolbarButtonItem removeFromQuickAccessToolbarItem;

    /// <summary>
    /// Sets the attached DisplayMode value on any AvaloniaObject.
    /// </summary>
    public static void SetDisplayMode(AvaloniaObject element, RibbonItemDisplayMode value) {
      element.SetValue(DisplayModeProperty, value);
      }

    /// <summary>
    /// Returns Auto, the registered default, when the element has no value set.
    /// </summary>
    public static RibbonItemDisplayMode GetDisplayMode(AvaloniaObject element) {
      return (RibbonItemDisplayMode)element.GetValue(DisplayModeProperty);
      }

    /// <summary>
    /// Identifies the <see cref="DisplayModeProperty" /> attached property.
    /// </summary>
    public static readonly AvaloniaProperty<RibbonItemDisplayMode> DisplayModeProperty =
      AvaloniaProperty.RegisterAttached<RibbonControl, AvaloniaObject, RibbonItemDisplayMode>("DisplayMode",
        RibbonItemDisplayMode.Auto);

    /// <summary>
    /// Makes CommandLayout changes trigger a new measure, and makes the ribbon not focusable by
    /// default.
    /// </summary>
    static RibbonControl() {
      AffectsMeasure<RibbonControl>(CommandLayoutProperty);
      FocusableProperty.OverrideMetadata(typeof(RibbonControl), new StyledPropertyMetadata<bool>(false));
      }

    /// <summary>
    /// The order matters: the pages collection is created and subscribed before the pages control,
    /// so the control's ItemsSource is the same instance that raises CollectionChanged.
    /// </summary>
    public RibbonControl() {
      mAllowQuickAccessToolbarCustomizationMenu = true;
      isCommandLayoutSelectionButtonVisible = true;
      isQuickAccessToolbarVisible = true;
      isApplicationButtonVisible = true;
      pages = new RibbonPageCollection(this);
      pages.CollectionChanged += PagesOnCollectionChanged;
      _pagesControl = new RibbonPagesControl(this);
      _pagesControl.ItemsSource = Pages;
      _quickAccessToolbar = new QuickAccessToolbar {
        IsPrivate = true,
        AllowDragToolbar = false,
        Ribbon = this
        };
      _pageHeaderItemsControl = new PageHeaderItemsControl {
        IsPrivate = true,
        ShowCustomizationButton = false,
        AllowDragToolbar = false,
        HorizontalAlignment = HorizontalAlignment.Right,
        Ribbon = this
        };

      // Tunnel routing lets the ribbon see KeyDown before its descendants do.
      AddHandler(KeyDownEvent, PreviewKeyDown, RoutingStrategies.Tunnel);
      // Passing true for handledEventsToo means a right-click still reaches OnMouseDown after a
      // child control has handled it.
      AddHandler(PointerPressedEvent, OnMouseDown, RoutingStrategies.Direct | RoutingStrategies.Bubble, true);
      // The serialization events are handled here so that the ribbon-level snapshot exists for
      // exactly the duration of each pass.
      AddHandler(SerializationManager.StartDeserializingEvent, OnStartDeserializing);
      AddHandler(SerializationManager.EndDeserializingEvent, OnEndDeserializing);

      AddHandler(SerializationManager.StartSerializingEvent, OnStartSerializing);
      AddHandler(SerializationManager.EndSerializingEvent, OnEndSerializing);
      AddHandler(SerializationManager.SerializePropertiesEvent, OnSerializeProperties);
      }

    /// <summary>
    /// Published as a serializable Content property during serialization. It is null outside a
    /// pass.
    /// </summary>
    public object SerializationInfo {
      get { return serializationInfo; }
      }

    private void OnSerializeProperties(object sender, SerializePropertiesEventArgs e) {
      // The OriginalSource check limits this to the request raised for the ribbon itself, ignoring
      // requests that bubble up from descendants.
      if (e.OriginalSource == this)
        e.AddSerializableProperty("SerializationInfo", SerializationVisibility.Content);
      }

    private void OnEndSerializing(object sender, RoutedEventArgs e) {
      serializationInfo = null;
      }

    private void OnStartSerializing(object sender, RoutedEventArgs e) {
      // Gives the quick access toolbar a fixed serialization name when it has none, so its saved
      // state has a key that a later restore can match. The snapshot is taken after the name is
      // set.
      if (String.IsNullOrEmpty(QuickAccessToolbar.SerializationName))
        QuickAccessToolbar.SerializationName = "RibbonQuickAccessToolbar";
      serializationInfo = new RibbonSerializationInfo(this);
      }

    private void OnEndDeserializing(object sender, RoutedEventArgs e) {
      // Forces an immediate measure and arrange, so the restored state shows without waiting for
      // the next layout pass.
      UpdateLayout();
      }

    private void OnStartDeserializing(object sender, RoutedEventArgs e) {
      // The quick access toolbar is notified before the new snapshot object is created for the
      // restore.
      QuickAccessToolbar.OnStartDeserializing();
      serializationInfo = new RibbonSerializationInfo(this);
      }

    public void SaveLayout(Stream stream) {
      SaveLayout(stream, SerializationSettings.Default);
      }

    public void SaveLayout(Stream stream, SerializationSettings settings) {
      // The stream's root is named "RibbonControl".
      SerializationManager.Serialize(this, stream, "RibbonControl", settings);
      }

    public void RestoreLayout(Stream stream) {
      RestoreLayout(stream, SerializationSettings.Default);
      }

    public void RestoreLayout(Stream stream, SerializationSettings settings) {
      SerializationManager.Deserialize(this, stream, settings);
      }

    public IDataTemplate ApplicationButtonContentTemplate {
      get { return applicationButtonContentTemplate; }
      set { SetAndRaise(ApplicationButtonContentTemplateProperty, ref applicationButtonContentTemplate, value); }
      }

    public object ApplicationButtonDropDownControl {
      get { return dropDownControl; }
      set { SetAndRaise(ApplicationButtonDropDownControlProperty, ref dropDownControl, value); }
      }

    public string ApplicationButtonKeyTip {
      get { return mApplicationButtonKeyTip; }
      set { SetAndRaise(ApplicationButtonKeyTipProperty, ref mApplicationButtonKeyTip, value); }
      }

    public bool AllowQuickAccessToolbarCustomizationMenu {
      get { return mAllowQuickAccessToolbarCustomizationMenu; }
      set { SetAndRaise(AllowQuickAccessToolbarCustomizationMenuProperty, ref mAllowQuickAccessToolbarCustomizationMenu, value); }
      }

    public double GlyphSizeInSimplifiedLayout {
      get { return GetValue(GlyphSizeInSimplifiedLayoutProperty); }
      set { SetValue(GlyphSizeInSimplifiedLayoutProperty, value); }
      }

    public RibbonCommandLayout CommandLayout {
      get { return commandLayout; }
      set { SetAndRaise(CommandLayoutProperty, ref commandLayout, value); }
      }

    public bool IsCommandLayoutSelectionButtonVisible {
      get { return isCommandLayoutSelectionButtonVisible; }
      set { SetAndRaise(IsCommandLayoutSelectionButtonVisibleProperty, ref isCommandLayoutSelectionButtonVisible, value); }
      }

    public bool IsQuickAccessToolbarCustomizationButtonVisible {
      get { return GetValue(IsQuickAccessToolbarCustomizationButtonVisibleProperty); }
      set { SetValue(IsQuickAccessToolbarCustomizationButtonVisibleProperty, value); }
      }

    public double SmallGlyphSize {
      get { return GetValue(SmallGlyphSizeProperty); }
      set { SetValue(SmallGlyphSizeProperty, value); }
      }

    public QuickAccessToolbarLocation QuickAccessToolbarLocation {
      get { return quickAccessToolbarLocation; }
      set { SetAndRaise(QuickAccessToolbarLocationProperty, ref quickAccessToolbarLocation, value); }
      }

    public bool IsQuickAccessToolbarVisible {
      get { return isQuickAccessToolbarVisible; }
      set { SetAndRaise(IsQuickAccessToolbarVisibleProperty, ref isQuickAccessToolbarVisible, value); }
      }

    public IImage ApplicationButtonGlyph {
      get { return applicationButtonGlyph; }
      set { SetAndRaise(ApplicationButtonGlyphProperty, ref applicationButtonGlyph, value); }
      }

    public bool IsApplicationButtonVisible {
      get { return isApplicationButtonVisible; }
      set { SetAndRaise(IsApplicationButtonVisibleProperty, ref isApplicationButtonVisible, value); }
      }

    public object ApplicationButtonCommandParameter {
      get { return applicationButtonCommandParameter; }
      set { SetAndRaise(ApplicationButtonCommandParameterProperty, ref applicationButtonCommandParameter, value); }
      }

    public ICommand ApplicationButtonCommand {
      get { return applicationButtonCommand; }
      set { SetAndRaise(ApplicationButtonCommandProperty, ref applicationButtonCommand, value); }
      }

    public object ApplicationButtonContent {
      get { return applicationButtonContent; }
      set { SetAndRaise(ApplicationButtonContentProperty, ref applicationButtonContent, value); }
      }

    public RibbonPage SelectedPage {
      get { return selectedPage; }
      set { SetAndRaise(SelectedPageProperty, ref selectedPage, value); }
      }

    [Content]
    public RibbonPageCollection Pages {
      get { return pages; }
      private set { SetAndRaise(PagesProperty, ref pages, value); }
      }

    public IEnumerable PagesSource {
      get { return pagesSource; }
      set { SetAndRaise(PagesSourceProperty, ref pagesSource, value); }
      }

    /// <summary>
    /// Removed pages lose their ribbon back-reference, and the selection is cleared if the selected
    /// page was removed. Added pages get the back-reference. If nothing is selected afterwards, the
    /// first visible page is chosen. Example: removing selected page B from A, B, C sets
    /// SelectedPage to null, and then UpdateSelectedPage selects A if A is visible.
    /// </summary>
    private void PagesOnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) {
      if (e.OldItems != null) {
        foreach (RibbonPage page in e.OldItems)
          page.Ribbon = null;
        if (e.OldItems.Contains(SelectedPage))
          SelectedPage = null;
        }
      if (e.NewItems != null) {
        foreach (RibbonPage page in e.NewItems)
          page.Ribbon = this;
        }
      if (SelectedPage == null)
        UpdateSelectedPage();
      }

    internal RibbonPagesControl PagesControl {
      get { return _pagesControl; }
      }

    private void UpdatePageItemsSource() {
      // PagesSource wins over Pages whenever it is non-null.
      _pagesControl.ItemsSource = PagesSource ?? Pages;
      }

    internal ContentPresenter PagesPresenter { get; private set; }
    internal ContentControl TopQuickAccessToolbarPresenter { get; private set; }
    /// <summary>
    /// The bottom presenter lives inside the panel control's template, so this is null until the
    /// panel exists and has applied its template.
    /// </summary>
    internal ContentControl BottomQuickAccessToolbarPresenter {
      get { return PanelControl?.BottomQuickAccessToolbarPresenter; }
      }
    internal RibbonPanelControl PanelControl { get; private set; }

    /// <summary>
    /// The pages control is detached from the old presenter first, because an Avalonia control can
    /// have only one parent and must be free before the new template's presenter takes it. The
    /// template must supply PART_PagesPresenter, because its Content is set without a null check.
    /// </summary>
    protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
      if (PagesPresenter != null)
        PagesPresenter.Content = null;
      // Unsubscribes from the old panel before the reference is replaced; otherwise its
      // TemplateApplied handler would stay attached.
      UnsubscribeEvents();
      PagesPresenter = (ContentPresenter)e.NameScope.Find("PART_PagesPresenter");
      TopQuickAccessToolbarPresenter = (ContentControl)e.NameScope.Find("PART_TopQuickAccessToolbarPresenter");
      PanelControl = (RibbonPanelControl)e.NameScope.Find("PART_Panel");
      UpdatePanelControl();
      SubscribeEvents();
      PagesPresenter.Content = _pagesControl;
      // This returns early until the panel's bottom presenter exists.
      // PanelControlOnTemplateApplied repeats the call once it does.
      UpdateQuickAccessToolbarLocation();
      }

    /// <summary>
    /// Pushes the ribbon back-reference, the selected page's groups and the current command layout
    /// to the panel.
    /// </summary>
    private void UpdatePanelControl() {
      if (PanelControl != null) {
        PanelControl.Ribbon = this;
        UpdatePanelControlByPage();
        PanelControl.RibbonCommandLayout = CommandLayout;
        }
      }

    private void SubscribeEvents() {
      if (PanelControl != null)
        PanelControl.TemplateApplied += PanelControlOnTemplateApplied;
      }

    private void UnsubscribeEvents() {
      if (PanelControl != null)
        PanelControl.TemplateApplied -= PanelControlOnTemplateApplied;
      }

    /// <summary>
    /// Runs after the panel's template is applied, when the bottom presenter is finally available.
    /// It also inserts the page-header toolbar into the pages control's header presenter, if that
    /// presenter exists.
    /// </summary>
    private void PanelControlOnTemplateApplied(object sender, TemplateAppliedEventArgs templateAppliedEventArgs) {
      UpdateQuickAccessToolbarLocation();
      if (PagesControl.PageHeaderItemsPresenter != null)
        PagesControl.PageHeaderItemsPresenter.Content = _pageHeaderItemsControl;
      }

    /// <summary>
    /// The single quick access toolbar instance sits in at most one presenter. The presenter being
    /// vacated is cleared before the other receives the toolbar, so the toolbar never has two
    /// parents. Once the bottom presenter exists, the top presenter is used without a null check.
    /// Example: with the Bottom location, the top presenter is emptied and hidden, and the bottom
    /// presenter is shown with the toolbar.
    /// </summary>
    private void UpdateQuickAccessToolbarLocation() {
      if (BottomQuickAccessToolbarPresenter == null)
        return;
      // When the toolbar is hidden, both presenters are emptied and hidden, but the toolbar's own
      // IsVisible is left as it was.
      if (!IsQuickAccessToolbarVisible) {
        BottomQuickAccessToolbarPresenter.Content = null;
        TopQuickAccessToolbarPresenter.Content = null;
        BottomQuickAccessToolbarPresenter.IsVisible = false;
        TopQuickAccessToolbarPresenter.IsVisible = false;
        return;
        }
      _quickAccessToolbar.IsVisible = true;
      if (QuickAccessToolbarLocation == QuickAccessToolbarLocation.Top) {
        BottomQuickAccessToolbarPresenter.Content = null;
        BottomQuickAccessToolbarPresenter.IsVisible = false;
        TopQuickAccessToolbarPresenter.IsVisible = true;
        TopQuickAccessToolbarPresenter.Content = _quickAccessToolbar;
        }
      else {
        TopQuickAccessToolbarPresenter.Content = null;
        TopQuickAccessToolbarPresenter.IsVisible = false;
        BottomQuickAccessToolbarPresenter.IsVisible = true;
        BottomQuickAccessToolbarPresenter.Content = _quickAccessToolbar;
        }
      }

    /// <summary>
    /// One dispatch point for property changes. Each property routes to the updater that pushes its
    /// value into the child controls.
    /// </summary>
    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
      base.OnPropertyChanged(change);
      if (change.Property == SelectedPageProperty)
        OnSelectedPageChanged(change);
      else if (change.Property == PagesSourceProperty)
        UpdatePageItemsSource();
      else if (change.Property == DataContextProperty)
        UpdatePanelControlByPage();
      else if (change.Property == ApplicationButtonContentProperty ||
               change.Property == ApplicationButtonGlyphProperty ||
               change.Property == ApplicationButtonCommandProperty ||
               change.Property == ApplicationButtonCommandParameterProperty ||
               change.Property == ApplicationButtonKeyTipProperty ||
               change.Property == ApplicationButtonContentTemplateProperty ||
               change.Property == ApplicationButtonDropDownControlProperty) {
        // A new drop-down control is registered with the manager before the pages control rebuilds
        // the application button.
        if (change.Property == ApplicationButtonDropDownControlProperty)
          UpdateApplicationButtonDropDownControlManager();

        PagesControl.UpdateApplicationButton();
        }
      else if (change.Property == IsCommandLayoutSelectionButtonVisibleProperty)
        UpdateCommandLayoutSelectionButton();
      else if (change.Property == IsQuickAccessToolbarVisibleProperty ||
               change.Property == QuickAccessToolbarLocationProperty)
        UpdateQuickAccessToolbarLocation();
      else if (change.Property == IsQuickAccessToolbarCustomizationButtonVisibleProperty)
        _quickAccessToolbar.ShowCustomizationButton = IsQuickAccessToolbarCustomizationButtonVisible;
      else if (change.Property == ManagerProperty)
        OnManagerChanged();
      else if (change.Property == CommandLayoutProperty)
        OnCommandLayoutChanged(change);
      }

    /// <summary>
    /// Registers the drop-down as a manager popup only if it implements IPopup and a manager is
    /// set. The Contains check keeps the same popup from being added twice.
    /// </summary>
    private void UpdateApplicationButtonDropDownControlManager() {
      var popup = ApplicationButtonDropDownControl as IPopup;
      if (popup != null && Manager != null && !Manager.Popups.Contains(popup))
        Manager.Popups.Add(popup);
      }

    private void UpdateCommandLayoutSelectionButton() {
      PanelControl?.UpdateDropDownButton();
      }

    /// <summary>
    /// The stored PageGroupPanelHeight and PanelHeight are zeroed so values from the previous
    /// layout do not carry over. The new layout is then pushed to the pages control, the panel (if
    /// templated) and both private toolbars.
    /// </summary>
    private void OnCommandLayoutChanged(AvaloniaPropertyChangedEventArgs change) {
      RibbonCommandLayout layout = change.GetNewValue<RibbonCommandLayout>();
      PageGroupPanelHeight = 0;
      PanelHeight = 0;
      PagesControl.RibbonCommandLayout = layout;
      if (PanelControl != null)
        PanelControl.RibbonCommandLayout = layout;
      QuickAccessToolbar.RibbonCommandLayout = layout;
      PageHeaderItemsToolbar.RibbonCommandLayout = layout;
      }

    /// <summary>
    /// Propagates the manager, or null, to both private toolbars, the application button and every
    /// group of every page in Pages. Pages that exist only through PagesSource are not visited
    /// here.
    /// </summary>
    private void OnManagerChanged() {
      _quickAccessToolbar.Manager = Manager;
      _pageHeaderItemsControl.Manager = Manager;
      _pagesControl.ApplicationButton.Manager = Manager;
      foreach (RibbonPage page in Pages) {
        foreach (RibbonPageGroup group in page.Groups)
          group.TrySetItemsManager(this);
        }
      // Only a non-null manager gets the ribbon back-reference and the drop-down popup
      // registration.
      if (Manager != null) {
        Manager.Ribbon = this;
        UpdateApplicationButtonDropDownControlManager();
        }
      }

    /// <summary>
    /// The old page is deselected before the new one is selected. After that, the pages control is
    /// told of the change, and the panel is refilled with the new page's groups.
    /// </summary>
    private void OnSelectedPageChanged(AvaloniaPropertyChangedEventArgs change) {
      RibbonPage oldPage = change.GetOldValue<RibbonPage>();
      RibbonPage newPage = change.GetNewValue<RibbonPage>();
      if (oldPage != null)
        oldPage.IsSelected = false;
      if (newPage != null)
        newPage.IsSelected = true;
      _pagesControl.OnSelectedPageChanged(change);
      UpdatePanelControlByPage();
      }

    /// <summary>
    /// A page's GroupsSource is preferred over its Groups, and its DataContext over the ribbon's.
    /// With no selected page, the panel gets a null ItemsSource and the ribbon's DataContext.
    /// </summary>
    internal void UpdatePanelControlByPage() {
      if (PanelControl != null) {
        PanelControl.ItemsSource = SelectedPage?.GroupsSource ?? SelectedPage?.Groups;
        PanelControl.DataContext = SelectedPage?.DataContext ?? DataContext;
        }
      }

    protected override void OnInitialized() {
      base.OnInitialized();
      // Picks an initial page once the control is initialized, in case pages were added before any
      // selection existed.
      UpdateSelectedPage();
      }

    /// <summary>
    /// If nothing is selected or the selected page is hidden, a new page is chosen. With
    /// PagesSource set and the panel realized, the choice is the first visible RibbonPage among the
    /// generated children. Otherwise it is the first visible page in Pages, or null if none is
    /// visible. A visible current selection just has IsSelected reasserted.
    /// </summary>
    protected internal void UpdateSelectedPage() {
      if (SelectedPage == null || !SelectedPage.IsVisible)
        if (PagesSource != null && PagesControl.PanelCore != null)
          SelectedPage =
            (RibbonPage)PagesControl.PanelCore.Children.FirstOrDefault(c => c is RibbonPage {IsVisible: true});
        else
          SelectedPage = Pages.FirstOrDefault(p => p.IsVisible);
      else
        SelectedPage.IsSelected = true;
      }

    /// <summary>
    /// The argument is ignored. A new RoutedEventArgs is raised, so the event's source is the
    /// ribbon.
    /// </summary>
    internal void OnApplicationButtonClick(RoutedEventArgs e) {
      RaiseEvent(new RoutedEventArgs(ApplicationButtonClickEvent));
      }

    /// <summary>
    /// The argument is ignored here too. A fresh ApplicationButtonPress event bubbles from the
    /// ribbon.
    /// </summary>
    internal void OnApplicationButtonPress(EventArgs e) {
      RaiseEvent(new RoutedEventArgs(ApplicationButtonPressEvent));
      }

    /// <summary>
    /// Routed-event wrapper, so handlers can also be attached from ancestors through bubbling.
    /// </summary>
    public event EventHandler<RoutedEventArgs> ApplicationButtonClick {
      add { AddHandler(ApplicationButtonClickEvent, value); }
      remove { RemoveHandler(ApplicationButtonClickEvent, value); }
      }

    public event EventHandler<RoutedEventArgs> ApplicationButtonPress {
      add { AddHandler(ApplicationButtonPressEvent, value); }
      remove { RemoveHandler(ApplicationButtonPressEvent, value); }
      }

    /// <summary>
    /// Reads through to the private quick access toolbar. The customization menu adds and removes
    /// items here only while QuickAccessToolbarItemsSource is null.
    /// </summary>
    public ToolbarItemCollection QuickAccessToolbarItems {
      get { return _quickAccessToolbar.Items; }
      }

    public IEnumerable QuickAccessToolbarItemsSource {
      get { return _quickAccessToolbar.ItemsSource; }
      set { _quickAccessToolbar.ItemsSource = value; }
      }

    public ToolbarItemCollection PageHeaderItems {
      get { return _pageHeaderItemsControl.Items; }
      }

    public IEnumerable PageHeaderItemsSource {
      get { return _pageHeaderItemsControl.ItemsSource; }
      set { _pageHeaderItemsControl.ItemsSource = value; }
      }

    internal QuickAccessToolbar QuickAccessToolbar {
      get { return _quickAccessToolbar; }
      }

    internal PageHeaderItemsControl PageHeaderItemsToolbar {
      get { return _pageHeaderItemsControl; }
      }

    /// <summary>
    /// Setting this runs OnManagerChanged through OnPropertyChanged, but only when the value
    /// actually changes.
    /// </summary>
    public ToolbarManager Manager {
      get { return manager; }
      set { SetAndRaise(ManagerProperty, ref manager, value); }
      }

    /// <summary>
    /// Zeroed whenever the command layout changes.
    /// </summary>
    protected internal double PageGroupPanelHeight { get; set; }
    protected internal double PanelHeight { get; set; }

    protected override void OnAttachedToVisualTree(VisualTreeAttachmentEventArgs e) {
      base.OnAttachedToVisualTree(e);
      // Looked up on every attach. With no ToolbarManager ancestor this becomes null, which also
      // clears the manager from the child toolbars.
      Manager = VisualTreeHelper.FindVisualParent<ToolbarManager>(this);
      }

    #region MxNavigation
    /// <summary>
    /// Created on first access through the virtual CreateNavigation, so subclasses can supply their
    /// own navigation.
    /// </summary>
    protected internal RibbonNavigation Navigation {
      get {
        if (_navigation == null)
          _navigation = CreateNavigation();
        return _navigation;
        }
      }

    /// <summary>
    /// Reports the ribbon as not a main menu to the navigation system, even though it implements
    /// IMxMainMenu.
    /// </summary>
    bool INavigatable.IsMainMenu => false;

    KeyboardNavigationMode INavigatable.ContainerKeyboardNavigationMode => KeyboardNavigationMode.Continue;

    /// <summary>
    /// Backed by Navigation.Items, so reading it creates the navigation if needed.
    /// </summary>
    internal System.Collections.Generic.List<INavigationItem> NavigatableList => Navigation.Items;

    Control INavigatable.Control => this;

    /// <summary>
    /// Count, IndexOf and GetItem all read the same list, so indexes stay consistent. GetItem
    /// throws on an index outside the list, as List indexing does.
    /// </summary>
    int INavigatable.ItemCount => NavigatableList.Count;

    NavigationBase INavigatable.Navigation => Navigation;

    /// <summary>
    /// Both managers come from the ToolbarManager and are null while no manager is set.
    /// </summary>
    SelectionManager INavigatable.SelectionManager => Manager?.SelectionManager;

    KeyTipManager INavigatable.KeyTipManager => Manager?.KeyTipManager;

    protected virtual RibbonNavigation CreateNavigation() {
      return new RibbonNavigation(this);
      }

    int INavigatable.IndexOf(INavigationItem item) {
      return NavigatableList.IndexOf(item);
      }

    INavigationItem INavigatable.GetItem(int index) {
      return NavigatableList[index];
      }

    public void ResetNavigation() {
      Navigation.ResetNavigationInfo();
      }

    /// <summary>
    /// The selected navigation item gets the first chance at the key. After that, keys are
    /// processed only while this ribbon is the manager's active navigatable, and only keys the
    /// navigation reports as navigation keys are passed on.
    /// </summary>
    private void PreviewKeyDown(object sender, KeyEventArgs e) {
      if (Navigation?.SelectionManager?.SelectedItem?.CanProcessKey(e) == true)
        return;
      if (Manager?.SelectionManager.ActiveNavigatable != this) return;
      if(Navigation?.IsNavigationKey(e) == true)
        Navigation.OnKeyDown(e);
      }

    /// <summary>
    /// False when there is no manager or no selection manager.
    /// </summary>
    protected internal bool IsNavigationActivated {
      get { return Manager?.SelectionManager != null && Manager.SelectionManager.IsInNavigationMode; }
      }

    /// <summary>
    /// Does nothing if navigation is already active. Otherwise it turns on key tips, passes the
    /// currently focused element to the selection manager before taking focus, and then resets
    /// navigation and selects the first item.
    /// </summary>
    protected internal void ActivateNavigation() {
      if (IsNavigationActivated) return;
      HotKeyManager?.ActivateKeyTips();
      if (Navigation.SelectionManager != null) {
        Navigation.SelectionManager.FocusNavigatable = true;
        var lastFocus = this.GetFocusedElement();
        Navigation.SelectionManager.RememberLastFocusedItem(lastFocus);
        Focus();
        }
      Navigation.ResetNavigationInfo();
      Navigation.SelectFirst();
      }

    protected internal SelectionManager SelectionManager {
      get { return Manager?.SelectionManager; }
      }

    protected internal KeyTipManager KeyTipManager {
      get { return Manager?.KeyTipManager; }
      }

    protected internal MxHotKeyManager HotKeyManager {
      get { return Manager?.HotKeyManager; }
      }

    /// <summary>
    /// Does nothing unless navigation is active. Key tips are turned off before navigation is
    /// deactivated.
    /// </summary>
    protected internal void DeactivateNavigation() {
      if (!IsNavigationActivated) return;
      HotKeyManager?.DeactivateKeyTips();
      Navigation.DeactivateNavigation(true);
      }
    #endregion

    #region IMxMainMenu
    Control IMxMainMenu.Control => this;

    /// <summary>
    /// Activation state is the manager's navigation mode, not a flag stored on the ribbon.
    /// </summary>
    bool IMxMainMenu.IsActivated => IsNavigationActivated;

    /// <summary>
    /// False when there is no manager or no hot key manager.
    /// </summary>
    protected internal bool IsKeyTipsActivated {
      get {
        return HotKeyManager != null &&
               HotKeyManager.IsKeyTipsActivated;
        }
      }

    void IMxMainMenu.Activate() {
      ActivateNavigation();
      }
    void IMxMainMenu.Deactivate() {
      DeactivateNavigation();
      }
    #endregion

    /// <summary>
    /// Acts only on a right-click while the customization menu is allowed. It records the toolbar
    /// item under the pointer, creates the menu on first use and opens it at the pointer position.
    /// The event is marked handled only if the menu actually ended up open.
    /// </summary>
    protected void OnMouseDown(object sender, PointerPressedEventArgs e) {
      if (!e.GetCurrentPoint(this).Properties.IsRightButtonPressed ||
          !AllowQuickAccessToolbarCustomizationMenu)
        return;
      customizationPressedItem = GetCustomizationToolbarItem(e.Source);

      CustomizationMenu ??= CreateCustomizationMenuCore();
      CustomizationMenu.OpenPopup(this, this, e.GetPosition(this));
      if (CustomizationMenu.IsOpen) e.Handled = true;
      base.OnPointerPressed(e);
      }

    /// <summary>
    /// Finds the nearest ToolbarItem among the visual parents of the event source. Internal items
    /// are rejected, and so is a source that is not a Visual.
    /// </summary>
    private ToolbarItem GetCustomizationToolbarItem(object eSource) {
      if (eSource is Visual popupVisual) {
        ToolbarItem res =
          VisualTreeHelper.FindVisualParent<ToolbarItem>(popupVisual);
        if (res == null || res.IsInternal)
          return null;
        return res;
        }
      return null;
      }

    protected internal PopupMenu CustomizationMenu { get; private set; }

    /// <summary>
    /// Wraps the virtual factory: the returned menu is marked internal, given a right indent of 20
    /// and subscribed to Opening, which rebuilds its items each time it opens.
    /// </summary>
    private PopupMenu CreateCustomizationMenuCore() {
      var menu = CreateCustomizationMenu();
      menu.IsInternal = true;
      menu.ContentRightIndent = 20;
      menu.Opening += CustomizationMenuOnOpening;
      return menu;
      }

    protected internal ToolbarButtonItem AddToQuickAccessToolbarItem {
      get {
        if (addToQuickAccessToolbarItem == null) {
          addToQuickAccessToolbarItem = new ToolbarButtonItem {
            Header = RibbonResources.AddToQuickAccessToolbar
            };
          addToQuickAccessToolbarItem.Click += OnAddToQuickAccessToolbarItemOnClick;
          }
        return addToQuickAccessToolbarItem;
        }
      }

    protected internal ToolbarButtonItem RemoveFromQuickAccessToolbarItem {
      get {
        if (removeFromQuickAccessToolbarItem == null) {
          removeFromQuickAccessToolbarItem = new ToolbarButtonItem {
            Header = RibbonResources.RemoveFromQuickAccessToolbar
            };
          removeFromQuickAccessToolbarItem.Click += OnRemoveFromQuickAccessToolbarItemOnClick;
          }
        return removeFromQuickAccessToolbarItem;
        }
      }

    /// <summary>
    /// Does nothing while the quick access toolbar is bound to an ItemsSource. Otherwise it removes
    /// either the clicked item itself or the clone made from it.
    /// </summary>
    private void OnRemoveFromQuickAccessToolbarItemOnClick(object sender, RoutedEventArgs e) {
      if (QuickAccessToolbarItemsSource != null)
        return;
      ToolbarItem quickAccessToolbarItem =
        GetItemFromQuickAccessToolbar(customizationPressedItem);
      if (quickAccessToolbarItem != null)
        QuickAccessToolbarItems.Remove(quickAccessToolbarItem);
      }

    /// <summary>
    /// Matches in two steps: first the item itself, for a right-click on a button already on the
    /// quick access toolbar, then a clone whose weak Origin reference targets it. Example:
    /// right-clicking a page button whose clone sits on the quick access toolbar returns that
    /// clone.
    /// </summary>
    private ToolbarItem GetItemFromQuickAccessToolbar(
      ToolbarItem toolbarItem) {
      if (QuickAccessToolbarItemsSource != null)
        return null;
      if (QuickAccessToolbarItems.Contains(toolbarItem))
        return toolbarItem;
      return QuickAccessToolbarItems.FirstOrDefault(it =>
        it.Origin.TryGetTarget(out var origin) && origin == toolbarItem);
      }

    /// <summary>
    /// Adds a clone, not the item itself, so the original stays in its page group. The clone's
    /// Origin lets later lookups map it back to that original.
    /// </summary>
    private void OnAddToQuickAccessToolbarItemOnClick(object sender, RoutedEventArgs e) {
      if (QuickAccessToolbarItemsSource != null)
        return;
      QuickAccessToolbarItems.Add(customizationPressedItem.Clone());
      }

    /// <summary>
    /// Uses the toolbar's GetItems result rather than Items, and materializes it once so the two
    /// lookups do not enumerate it twice. It uses the same direct-then-Origin match as
    /// GetItemFromQuickAccessToolbar.
    /// </summary>
    private bool QuickAccessToolbarContainsItem(ToolbarItem item) {
      var enumerable = QuickAccessToolbar.GetItems();
      ToolbarItem[] quickAccessToolbarItems = enumerable as ToolbarItem[] ??
                                              enumerable.ToArray();
      if (quickAccessToolbarItems.Contains(
            item))
        return true;
      return quickAccessToolbarItems.FirstOrDefault(it => it.Origin.TryGetTarget(out var origin) && origin == item) !=
             null;
      }

    /// <summary>
    /// Rebuilt on every opening. It shows Remove when the item is already on the quick access
    /// toolbar and Add otherwise, but only when a toolbar item was clicked and the toolbar is
    /// visible. In any other case the menu has no items.
    /// </summary>
    private void CustomizationMenuOnOpening(object sender, System.ComponentModel.CancelEventArgs e) {
      CustomizationMenu.Items.Clear();
      if (customizationPressedItem != null && IsQuickAccessToolbarVisible)
        CustomizationMenu.Items.Add(
          QuickAccessToolbarContainsItem(customizationPressedItem)
            ? RemoveFromQuickAccessToolbarItem
            : AddToQuickAccessToolbarItem);
      }

    /// <summary>
    /// Virtual factory for subclasses. The settings in CreateCustomizationMenuCore are applied
    /// after this returns, so they override the same settings made here.
    /// </summary>
    protected virtual PopupMenu CreateCustomizationMenu() {
      return new PopupMenu();
      }
    }
  }
