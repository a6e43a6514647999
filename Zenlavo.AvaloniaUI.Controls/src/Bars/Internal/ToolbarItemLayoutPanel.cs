/*
 * Lays out the parts of one toolbar item as child controls of a single panel: glyph, header
 * content, drop-down arrow, editor, shortcut text, description, separator, and one or two
 * clickable borders. Each part is created the first time it is needed, added to or removed from
 * Children when its Show flag changes, and reused afterwards. A measure pass first works out which
 * parts are visible from the owning ToolbarItem and its holder (toolbar, ribbon page group or
 * menu). It then refreshes style classes, margins and alignments, measures every part, and asks a
 * layout calculator, chosen by holder and item kind, for the total size. Arrange asks the same
 * calculator to lay out the panel and then places each visible part at the bounds rectangles
 * stored on the panel. Border click and pointer events are passed on to the item.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.LogicalTree;
using Avalonia.Markup.Xaml.Templates;
using Avalonia.Media;
using Avalonia.VisualTree;
using Zenlavo.AvaloniaUI.Controls.Bars.Utils;
using Zenlavo.AvaloniaUI.Controls.Editors;
using Zenlavo.AvaloniaUI.Controls.Ribbon;
using Zenlavo.AvaloniaUI.Controls.Ribbon.Internal;

namespace Zenlavo.AvaloniaUI.Controls.Bars.Internal;

public class ToolbarItemLayoutPanel : Panel {
	/// <summary>
	/// The calculator is built here while Item is still null, so it starts as the plain toolbar
	/// calculator; OnItemChanged rebuilds it once an item is assigned.
	/// </summary>
	public ToolbarItemLayoutPanel() {
		calculator = CreateLayoutCalculator();
	}
	/// <summary>
	/// Style class names put on child parts: ItemShortcut marks the shortcut text control, Split
	/// marks the arrow when the item uses a split arrow, and InMenu marks the arrow and separator
	/// when the holder is a menu.
	/// </summary>
	public static readonly string ToolbarItemShortcutClass = "ItemShortcut";
	public static readonly string SplitDropDownArrowClass = "Split";
	public static readonly string InMenuClass = "InMenu";
	/// <summary>
	/// Margins used by the layout pass; CalcActualMargins copies them into the Actual margin
	/// properties on every measure, replacing GlyphMargin with zero when the holder hides the icon
	/// strip.
	/// </summary>
	public static readonly StyledProperty<Thickness> DropDownArrowMarginProperty = AvaloniaProperty.Register<ToolbarItemLayoutPanel, Thickness>(nameof(DropDownArrowMargin));
	public static readonly StyledProperty<Thickness> EditorMarginProperty = AvaloniaProperty.Register<ToolbarItemLayoutPanel, Thickness>(nameof(EditorMargin));
	public static readonly StyledProperty<Thickness> GlyphMarginProperty = AvaloniaProperty.Register<ToolbarItemLayoutPanel, Thickness>(nameof(GlyphMargin));
	public static readonly StyledProperty<Thickness> ContentMarginProperty = AvaloniaProperty.Register<ToolbarItemLayoutPanel, Thickness>(nameof(ContentMargin));
	public static readonly StyledProperty<Thickness> DescriptionMarginProperty = AvaloniaProperty.Register<ToolbarItemLayoutPanel, Thickness>(nameof(DescriptionMargin));
	public static readonly StyledProperty<Thickness> ItemShortcutMarginProperty = AvaloniaProperty.Register<ToolbarItemLayoutPanel, Thickness>(nameof(ItemShortcutMargin));
	/// <summary>
	/// Registered as a direct property backed by the containerType field, with Toolbar as its unset
	/// value; UpdatePanel resets it to Toolbar.
	/// </summary>
	public static readonly DirectProperty<ToolbarItemLayoutPanel, ToolbarItemContainerType> ContainerTypeProperty = AvaloniaProperty.RegisterDirect<ToolbarItemLayoutPanel, ToolbarItemContainerType>(
		nameof(ContainerType), x => x.ContainerType, (x, value) => x.ContainerType = value, ToolbarItemContainerType.Toolbar);
	public static readonly StyledProperty<IDataTemplate> ContentTemplateProperty = AvaloniaProperty.Register<ToolbarItemLayoutPanel, IDataTemplate>(nameof(ContentTemplate));
	/// <summary>
	/// Only the CLR setter below reacts to a change; OnPropertyChanged does not watch this
	/// property, so a value from a style or binding takes effect through the next UpdateBorders
	/// call, which runs on every measure.
	/// </summary>
	public static readonly StyledProperty<bool> ShowBorderProperty = AvaloniaProperty.Register<ToolbarItemLayoutPanel, bool>(nameof(ShowBorder));
	/// <summary>
	/// Plain CLR property with no change notification, unlike the styled properties around it.
	/// </summary>
	public MxRotateOperationMode GlyphRotateMode { get; set; } = MxRotateOperationMode.Rect;
	/// <summary>
	/// Alignments for glyph, content and arrow; CalcActualAlignments copies these six into the
	/// Actual alignment properties on every measure.
	/// </summary>
	public static readonly StyledProperty<HorizontalAlignment> GlyphHorizontalAlignmentProperty = AvaloniaProperty.Register<ToolbarItemLayoutPanel, HorizontalAlignment>(nameof(GlyphHorizontalAlignment));
	public static readonly StyledProperty<VerticalAlignment> GlyphVerticalAlignmentProperty = AvaloniaProperty.Register<ToolbarItemLayoutPanel, VerticalAlignment>(nameof(GlyphVerticalAlignment));
	public static readonly StyledProperty<HorizontalAlignment> ContentHorizontalAlignmentProperty = AvaloniaProperty.Register<ToolbarItemLayoutPanel, HorizontalAlignment>(nameof(ContentHorizontalAlignment));
	public static readonly StyledProperty<VerticalAlignment> ContentVerticalAlignmentProperty = AvaloniaProperty.Register<ToolbarItemLayoutPanel, VerticalAlignment>(nameof(ContentVerticalAlignment));
	public static readonly StyledProperty<HorizontalAlignment> DropDownArrowHorizontalAlignmentProperty = AvaloniaProperty.Register<ToolbarItemLayoutPanel, HorizontalAlignment>(nameof(DropDownArrowHorizontalAlignment));
	public static readonly StyledProperty<VerticalAlignment> DropDownArrowVerticalAlignmentProperty = AvaloniaProperty.Register<ToolbarItemLayoutPanel, VerticalAlignment>(nameof(DropDownArrowVerticalAlignment));

	public static readonly StyledProperty<HorizontalAlignment> GlyphHorizontalAlignmentInVerticalProperty = AvaloniaProperty.Register<ToolbarItemLayoutPanel, HorizontalAlignment>(nameof(GlyphHorizontalAlignmentInVertical));
	public static readonly StyledProperty<VerticalAlignment> GlyphVerticalAlignmentInVerticalProperty = AvaloniaProperty.Register<ToolbarItemLayoutPanel, VerticalAlignment>(nameof(GlyphVerticalAlignmentInVertical));
	public static readonly StyledProperty<HorizontalAlignment> ContentHorizontalAlignmentInVerticalProperty = AvaloniaProperty.Register<ToolbarItemLayoutPanel, HorizontalAlignment>(nameof(ContentHorizontalAlignmentInVertical));
	public static readonly StyledProperty<VerticalAlignment> ContentVerticalAlignmentInVerticalProperty = AvaloniaProperty.Register<ToolbarItemLayoutPanel, VerticalAlignment>(nameof(ContentVerticalAlignmentInVertical));

	public static readonly StyledProperty<HorizontalAlignment> ItemShortcutHorizontalAlignmentProperty = AvaloniaProperty.Register<ToolbarItemLayoutPanel, HorizontalAlignment>(nameof(ItemShortcutHorizontalAlignment));
	public static readonly StyledProperty<VerticalAlignment> ItemShortcutVerticalAlignmentProperty = AvaloniaProperty.Register<ToolbarItemLayoutPanel, VerticalAlignment>(nameof(ItemShortcutVerticalAlignment));
	public static readonly StyledProperty<IDataTemplate> GlyphTemplateProperty = AvaloniaProperty.Register<ToolbarItemLayoutPanel, IDataTemplate>(nameof(GlyphTemplateProperty));

	/// <summary>
	/// Fallback glyph size, 16 by 16 unless set. It is used when no fixed, image or template size
	/// applies, as the minimum for template glyphs, and as the space kept for a hidden glyph in a
	/// menu.
	/// </summary>
	public static readonly StyledProperty<Size> DefaultGlyphSizeProperty = AvaloniaProperty.Register<ToolbarItemLayoutPanel, Size>("GlyphSize", new Size(16, 16));
	public Size DefaultGlyphSize {
		get => GetValue(DefaultGlyphSizeProperty);
		set => SetValue(DefaultGlyphSizeProperty, value);
	}
	public VerticalAlignment ItemShortcutVerticalAlignment {
		get => GetValue(ItemShortcutVerticalAlignmentProperty);
		set => SetValue(ItemShortcutVerticalAlignmentProperty, value);
	}
	public HorizontalAlignment ItemShortcutHorizontalAlignment {
		get => GetValue(ItemShortcutHorizontalAlignmentProperty);
		set => SetValue(ItemShortcutHorizontalAlignmentProperty, value);
	}
	public VerticalAlignment ContentVerticalAlignment {
		get => GetValue(ContentVerticalAlignmentProperty);
		set => SetValue(ContentVerticalAlignmentProperty, value);
	}
	public HorizontalAlignment ContentHorizontalAlignment {
		get => GetValue(ContentHorizontalAlignmentProperty);
		set => SetValue(ContentHorizontalAlignmentProperty, value);
	}
	public VerticalAlignment GlyphVerticalAlignment {
		get => GetValue(GlyphVerticalAlignmentProperty);
		set => SetValue(GlyphVerticalAlignmentProperty, value);
	}
	public HorizontalAlignment GlyphHorizontalAlignment {
		get => GetValue(GlyphHorizontalAlignmentProperty);
		set => SetValue(GlyphHorizontalAlignmentProperty, value);
	}
	public VerticalAlignment DropDownArrowVerticalAlignment {
		get => GetValue(DropDownArrowVerticalAlignmentProperty);
		set => SetValue(DropDownArrowVerticalAlignmentProperty, value);
	}
	public HorizontalAlignment DropDownArrowHorizontalAlignment {
		get => GetValue(DropDownArrowHorizontalAlignmentProperty);
		set => SetValue(DropDownArrowHorizontalAlignmentProperty, value);
	}
	public VerticalAlignment ContentVerticalAlignmentInVertical {
		get => GetValue(ContentVerticalAlignmentInVerticalProperty);
		set => SetValue(ContentVerticalAlignmentInVerticalProperty, value);
	}
	public HorizontalAlignment ContentHorizontalAlignmentInVertical {
		get => GetValue(ContentHorizontalAlignmentInVerticalProperty);
		set => SetValue(ContentHorizontalAlignmentInVerticalProperty, value);
	}
	public VerticalAlignment GlyphVerticalAlignmentInVertical {
		get => GetValue(GlyphVerticalAlignmentInVerticalProperty);
		set => SetValue(GlyphVerticalAlignmentInVerticalProperty, value);
	}
	public HorizontalAlignment GlyphHorizontalAlignmentInVertical {
		get => GetValue(GlyphHorizontalAlignmentInVerticalProperty);
		set => SetValue(GlyphHorizontalAlignmentInVerticalProperty, value);
	}
	public bool ShowBorder {
		get => GetValue(ShowBorderProperty);
		set {
			// The effective value is read before and after SetValue so OnShowBorderChanged fires
			// only on a real change, which also stops the call from UpdateBorders from recursing
			// more than once.
			bool prevValue = ShowBorder;
			SetValue(ShowBorderProperty, value);
			if(prevValue != ShowBorder) OnShowBorderChanged();
		}
	}
	ToolbarItemContainerType containerType;
	public ToolbarItemContainerType ContainerType {
		get => containerType;
		set => SetAndRaise(ContainerTypeProperty, ref containerType, value);
	}
	public Thickness ItemShortcutMargin {
		get { return GetValue(ItemShortcutMarginProperty); }
		set { SetValue(ItemShortcutMarginProperty, value); }
	}
	public Thickness DescriptionMargin {
		get { return GetValue(DescriptionMarginProperty); }
		set { SetValue(DescriptionMarginProperty, value); }
	}
	public Thickness ContentMargin {
		get { return GetValue(ContentMarginProperty); }
		set { SetValue(ContentMarginProperty, value); }
	}
	public Thickness GlyphMargin {
		get { return GetValue(GlyphMarginProperty); }
		set { SetValue(GlyphMarginProperty, value); }
	}
	public Thickness EditorMargin {
		get { return GetValue(EditorMarginProperty); }
		set { SetValue(EditorMarginProperty, value); }
	}
	/// <summary>
	/// Brings the panel up to date with the item: container type goes back to Toolbar, header and
	/// glyph templates are copied from the item, and part visibility is recomputed. Access-key
	/// recognition comes last because it needs the content element that the visibility step may
	/// have just created.
	/// </summary>
	protected internal void UpdatePanel() {
		ContainerType = ToolbarItemContainerType.Toolbar;
		UpdateContentTemplate();
		UpdateGlyphTemplate();
		UpdatePartsVisibility();
		UpdateRecognizeAccessKey();
	}
	void UpdateRecognizeAccessKey() {
		// ElementContent exists whenever ShowContent is true, because the ShowContent setter
		// creates it; with content hidden the setting is left as it was.
		if(ShowContent && Item != null) {
			ElementContent.RecognizesAccessKey = Item.RecognizesAccessKey;
		}
	}
	void UpdateGlyphTemplate() {
		// With no template on the item the local value is cleared instead of set to null, so a
		// value from a style can still apply; the property change then rebuilds the glyph through
		// OnGlyphTemplateChanged.
		if(Item?.GlyphTemplate == null) {
			ClearValue(GlyphTemplateProperty);
			return;
		}
		GlyphTemplate = Item?.GlyphTemplate;
	}
	void UpdateContentTemplate() {
		if(Item?.HeaderTemplate == null) {
			ClearValue(ContentTemplateProperty);
			return;
		}
		ContentTemplate = Item?.HeaderTemplate;
	}
	DropDownArrowVisibility dropDownArrowVisibility = DropDownArrowVisibility.Hide;
	/// <summary>
	/// A new value updates the arrow element and then the borders, because the border scheme
	/// (single or split) depends on whether a split arrow is shown.
	/// </summary>
	protected internal DropDownArrowVisibility DropDownArrowVisibility {
		get => dropDownArrowVisibility;
		protected set {
			if(DropDownArrowVisibility == value) return;
			dropDownArrowVisibility = value;
			OnShowDropDownArrowChanged();
		}
	}
	/// <summary>
	/// In Default display mode, a toolbar in MainMenu mode shows the header only when it is a
	/// non-empty string and otherwise falls back to the glyph. Elsewhere a glyph wins, and the
	/// header shows only when there is no glyph. Any other display mode is read as flags, so Header
	/// and Glyph can both be on. Example: Default mode in a normal toolbar, with Glyph set and
	/// Header "Open", gives ShowGlyph true and ShowContent false.
	/// </summary>
	protected virtual void UpdatePartsVisibilityInToolbar() {
		if(Item == null) return;
		if(Item.DisplayMode == ToolbarItemDisplayMode.Default) {
			if(Item.Toolbar != null && Item.Toolbar.DisplayMode == ToolbarDisplayMode.MainMenu) {
				bool headerIsEmpty = IsHeaderEmpty();
				ShowContent = !headerIsEmpty;
				ShowGlyph = headerIsEmpty;
			}
			else {
				ShowContent = Item.Header != null && !HasGlyph();
				ShowGlyph = HasGlyph();
			}
		}
		else {
			ShowContent = Item.Header != null && Item.DisplayMode.HasFlag(ToolbarItemDisplayMode.Header);
			ShowGlyph = HasGlyph() && Item.DisplayMode.HasFlag(ToolbarItemDisplayMode.Glyph);
		}
		ShowEditor = GetActualShowEditor();
		ShowSeparator = GetActualShowSeparator();
		DropDownArrowVisibility = Item.GetDropDownArrowVisibility();
	}
	/// <summary>
	/// A glyph counts as present when the item has an image or the panel has a glyph template, even
	/// if the item's Glyph is null.
	/// </summary>
	bool HasGlyph() {
		return Item?.Glyph != null || GlyphTemplate != null;
	}
	/// <summary>
	/// An editor is shown only for an editor item that has a control, and only when the toolbar is
	/// not vertical.
	/// </summary>
	protected virtual bool GetActualShowEditor() {
		return ((this.Item as ToolbarEditorItem)?.Control != null) && !IsVerticalToolbar;
	}
	protected virtual bool GetActualShowSeparator() {
		// The first item never gets a separator, so none appears at the start of the holder.
		return Item != null && Item.ShowSeparator && !Item.IsFirstItem;
	}
	protected virtual bool GetGlyphVisibilityInMenu() {
		return IsHolderAllowGlyph;
	}
	protected virtual bool GetGlyphDecoratorVisibilityInMenu() {
		return ShowGlyph;
	}
	/// <summary>
	/// In a menu the glyph slot follows the holder's icon strip, not whether the item has a glyph,
	/// so rows keep their columns lined up. Content shows only for a non-empty string header, and
	/// the shortcut shows when the item has a display string.
	/// </summary>
	protected virtual void UpdatePartsVisibilityInMenu() {
		ShowGlyph = GetGlyphVisibilityInMenu();
		ShowGlyphDecorator = GetGlyphDecoratorVisibilityInMenu();
		ShowContent = !IsHeaderEmpty();
		ShowSeparator = GetActualShowSeparator();
		if(Item != null) {
			ShowItemShortcut = !String.IsNullOrEmpty(Item.GetShortcutDisplayString());
			DropDownArrowVisibility = Item.GetDropDownArrowVisibility();
		}
		ShowEditor = GetActualShowEditor();
	}
	/// <summary>
	/// Any header that is not a string counts as empty, so a control or object header is treated as
	/// no header in MainMenu and menu layouts.
	/// </summary>
	protected bool IsHeaderEmpty() {
		if(Item == null || Item.Header == null) return true;
		return (Item.Header is not String) || String.IsNullOrEmpty((string)Item.Header);
	}
	/// <summary>
	/// Dispatches by holder type; no holder, a toolbar and a page group header are all handled as a
	/// toolbar. The tooltip is refreshed afterwards so it can match the parts just chosen. A holder
	/// type outside these four changes no visibility.
	/// </summary>
	protected virtual void UpdatePartsVisibility() {
		if(this.ItemsHolder == null || this.ItemsHolder.Type == ToolbarItemsHolderType.Toolbar || this.ItemsHolder.Type == ToolbarItemsHolderType.PageGroupHeader) {
			UpdatePartsVisibilityInToolbar();
		}
		else if(this.ItemsHolder.Type == ToolbarItemsHolderType.PageGroup) {
			UpdatePartsVisibilityInPageGroup();
		}
		else if(ItemsHolder.Type == ToolbarItemsHolderType.Menu) {
			UpdatePartsVisibilityInMenu();
		}
		if(Item != null && Item.ShouldUpdateTooltip) {
			Item.UpdateToolTip();
		}
	}
	/// <summary>
	/// Reads through Item, so an item must be set; the page group paths use it without a null
	/// check.
	/// </summary>
	protected internal RibbonItemDisplayMode CurrentRibbonDisplayMode => Item.CurrentRibbonDisplayMode;
	/// <summary>
	/// Large mode shows both glyph and header. Small shows the glyph when one exists, and the
	/// header when it is non-null or there is no glyph, so the item is never empty. Example: Small
	/// mode with no glyph and a null header gives ShowGlyph false and ShowContent true. Other modes
	/// show the glyph only. The content control then receives the arrow visibility and the large
	/// flag itself.
	/// </summary>
	protected virtual void UpdatePartsVisibilityInPageGroup() {
		if(CurrentRibbonDisplayMode == RibbonItemDisplayMode.Large || CurrentRibbonDisplayMode == RibbonItemDisplayMode.Small) {
			ShowGlyph = CurrentRibbonDisplayMode == RibbonItemDisplayMode.Large || HasGlyph();
			ShowContent = CurrentRibbonDisplayMode == RibbonItemDisplayMode.Large || Item.Header != null || !ShowGlyph;
		}
		else {
			ShowGlyph = HasGlyph();
			ShowContent = false;
		}
		ShowEditor = GetActualShowEditor();
		ShowSeparator = GetActualShowSeparator();
		DropDownArrowVisibility = Item.GetDropDownArrowVisibility();
		if(ElementContent != null) {
			ElementContent.IsArrowVisible = ShowDropDownArrow;
			ElementContent.IsLarge = CurrentRibbonDisplayMode == RibbonItemDisplayMode.Large;
		}
	}
	IToolbarItemsHolder itemsHolder;
	/// <summary>
	/// Setting a different holder recomputes HolderType; an equal value is ignored.
	/// </summary>
	protected internal IToolbarItemsHolder ItemsHolder {
		get => itemsHolder;
		set {
			if(ItemsHolder == value) return;
			itemsHolder = value;
			OnItemsHolderChanged();
		}
	}
	protected ToolbarItemsHolderType HolderType {
		get;
		private set;
	}
	/// <summary>
	/// With no holder the panel behaves as if it were in a toolbar.
	/// </summary>
	protected virtual void OnItemsHolderChanged() {
		HolderType = ItemsHolder == null ? ToolbarItemsHolderType.Toolbar : ItemsHolder.Type;
	}
	/// <summary>
	/// The owning item is looked up among this panel's ancestors, then the holder among the item's
	/// ancestors, starting at the item's parent. If no item or no parent is found, the previous
	/// holder is kept.
	/// </summary>
	protected override void OnAttachedToLogicalTree(LogicalTreeAttachmentEventArgs e) {
		base.OnAttachedToLogicalTree(e);
		Item = MxLayoutHelper.FindParent<ToolbarItem>(this);
		if(Item == null || Item.Parent == null) return;
		ItemsHolder = MxLayoutHelper.FindParent<IToolbarItemsHolder>(Item.Parent!);
	}
	public Thickness DropDownArrowMargin {
		get { return GetValue(DropDownArrowMarginProperty); }
		set { SetValue(DropDownArrowMarginProperty, value); }
	}
	bool showGlyph;
	public bool ShowGlyph {
		get => showGlyph;
		set {
			if(ShowGlyph == value) return;
			showGlyph = value;
			OnShowGlyphChanged();
		}
	}
	/// <summary>
	/// Both the glyph and its decorator depend on ShowGlyph, so both are refreshed.
	/// </summary>
	protected virtual void OnShowGlyphChanged() {
		UpdateElementGlyph();
		UpdateElementGlyphDecorator();
	}
	/// <summary>
	/// The decorator shows only together with the glyph. It is inserted at index 0 so it is drawn
	/// beneath the glyph and the other parts.
	/// </summary>
	protected virtual void UpdateElementGlyphDecorator() {
		if(ShowGlyph && ShowGlyphDecorator) {
			if(ShowGlyphDecorator) {
				ElementGlyphDecorator = CreateGlyphDecorator();
				ElementGlyphDecorator.Name = "PART_GlyphDecorator";
			}
			if(!Children.Contains(ElementGlyphDecorator)) {
				Children.Insert(0, ElementGlyphDecorator);
			}
		}
		else {
			if(ElementGlyphDecorator != null) Children.Remove(ElementGlyphDecorator);
		}
	}
	/// <summary>
	/// A glyph template takes precedence over the image source. Each path removes the element used
	/// by the other, so at most one glyph element is a child.
	/// </summary>
	protected virtual void UpdateElementGlyph() {
		if(GlyphTemplate != null) {
			UpdateElementTemplateGlyph();
		}
		else {
			UpdateElementGlyphCore();
		}
	}
	/// <summary>
	/// The template glyph is a ContentControl that ignores hit testing and hosts GlyphTemplate. The
	/// template is reassigned on every call so a changed template reaches the existing element.
	/// </summary>
	protected virtual void UpdateElementTemplateGlyph() {
		if(ElementGlyph != null) Children.Remove(ElementGlyph);
		if(ShowGlyph) {
			if(ElementTemplateGlyph == null) {
				ElementTemplateGlyph = CreateTemplateGlyph();
				ElementTemplateGlyph.Name = "PART_TemplateGlyph";
			}
			ElementTemplateGlyph.ContentTemplate = GlyphTemplate;
			if(!Children.Contains(ElementTemplateGlyph)) {
				Children.Add(ElementTemplateGlyph);
			}
		}
		else {
			if(ElementTemplateGlyph != null) Children.Remove(ElementTemplateGlyph);
		}
	}
	protected virtual ContentControl CreateTemplateGlyph() {
		return new ContentControl() { IsHitTestVisible = false };
	}
	/// <summary>
	/// The image glyph element is created once and named PART_Glyph; its Source is refreshed from
	/// ActualGlyphSource on every call.
	/// </summary>
	protected virtual void UpdateElementGlyphCore() {
		SafeRemoveElement(ElementTemplateGlyph);
		if(ShowGlyph) {
			if(ElementGlyph == null) {
				ElementGlyph = CreateGlyph();
				ElementGlyph.Name = "PART_Glyph";
			}
			ElementGlyph.Source = ActualGlyphSource;
			SafeAddElement(ElementGlyph);
		}
		else {
			SafeRemoveElement(ElementGlyph);
		}
	}
	protected virtual ToolbarItemGlyphDecorator CreateGlyphDecorator() {
		return new ToolbarItemGlyphDecorator() { IsHitTestVisible = false };
	}
	protected virtual ToolbarItemImage CreateGlyph() {
		return new ToolbarItemImage() { IsHitTestVisible = false };
	}
	public IDataTemplate GlyphTemplate {
		get => GetValue(GlyphTemplateProperty);
		set => SetValue(GlyphTemplateProperty, value);
	}
	/// <summary>
	/// Only the two template properties are routed here, and each one rebuilds its element at once.
	/// </summary>
	protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
		base.OnPropertyChanged(change);
		if(change.Property == GlyphTemplateProperty) {
			OnGlyphTemplateChanged();
		}
		else if(change.Property == ContentTemplateProperty) {
			OnContentTemplateChanged();
		}
	}
	protected virtual void OnGlyphTemplateChanged() {
		UpdateElementGlyph();
	}
	IImage actualGlyphSource;
	/// <summary>
	/// A new source is pushed straight into the existing image element without recomputing
	/// visibility; CalcActualGlyph sets it from Item.Glyph on each measure.
	/// </summary>
	public IImage ActualGlyphSource {
		get => actualGlyphSource;
		set {
			if(ActualGlyphSource == value) return;
			actualGlyphSource = value;
			OnActualGlyphSourceChanged();
		}
	}
	protected virtual void OnActualGlyphSourceChanged() {
		if(ElementGlyph != null) ElementGlyph.Source = ActualGlyphSource;
	}
	bool showGlyphDecorator;
	/// <summary>
	/// Set in menus from GetGlyphDecoratorVisibilityInMenu, which by default follows ShowGlyph.
	/// </summary>
	public bool ShowGlyphDecorator {
		get => showGlyphDecorator;
		set {
			if(ShowGlyphDecorator == value) return;
			showGlyphDecorator = value;
			OnShowGlyphDecoratorChanged();
		}
	}
	protected virtual void OnShowGlyphDecoratorChanged() {
		UpdateElementGlyphDecorator();
	}
	bool showContent;
	public bool ShowContent {
		get => showContent;
		set {
			if(ShowContent == value) return;
			showContent = value;
			OnShowContentChanged();
		}
	}
	protected virtual void OnShowContentChanged() {
		UpdateElementContent();
	}
	bool showSeparator;
	public bool ShowSeparator {
		get => showSeparator;
		set {
			if(ShowSeparator == value) return;
			showSeparator = value;
			OnShowSeparatorChanged();
		}
	}
	protected virtual void OnShowSeparatorChanged() {
		UpdateElementSeparator();
	}
	/// <summary>
	/// The separator is created once, with the item current at that moment as its OwnerItem, and
	/// named PART_Separator.
	/// </summary>
	protected virtual void UpdateElementSeparator() {
		if(ShowSeparator) {
			if(ElementSeparator == null) {
				ElementSeparator = CreateSeparator();
				ElementSeparator.Name = "PART_Separator";
			}
			SafeAddElement(ElementSeparator);
		}
		else {
			SafeRemoveElement(ElementSeparator);
		}
	}
	protected virtual ToolbarSeparatorItem CreateSeparator() {
		return new ToolbarSeparatorItem() { OwnerItem = Item };
	}
	/// <summary>
	/// Rebuilds the header element. The template is cleared rather than set to null so a styled
	/// template can apply. The header and its horizontal alignment come from the item, and in a
	/// page group the large flag follows the ribbon display mode. Hiding removes the element but
	/// keeps it for reuse.
	/// </summary>
	protected virtual void UpdateElementContent() {
		if(ShowContent) {
			if(ElementContent == null) {
				ElementContent = CreateContent();
				ElementContent.Name = "PART_Content";
			}
			if(ContentTemplate == null) {
				ElementContent.ClearValue(ToolbarItemContentControl.ContentTemplateProperty);
			}
			else {
				ElementContent.ContentTemplate = ContentTemplate;
			}
			if(Item != null) {
				ElementContent.Content = Item.Header;
				ElementContent.HorizontalContentAlignment = Item.HeaderContentHorizontalAlignment;
			}
			if(HolderType == ToolbarItemsHolderType.PageGroup) {
				ElementContent.IsLarge = CurrentRibbonDisplayMode == RibbonItemDisplayMode.Large;
			}
			if(!Children.Contains(ElementContent)) {
				Children.Add(ElementContent);
			}
		}
		else {
			Children.Remove(ElementContent);
		}
	}
	/// <summary>
	/// The control type is fixed when the element is first created: a page group gets the ribbon
	/// variant, every other holder the toolbar variant. Both ignore hit testing, so pointer input
	/// falls through to what lies beneath, such as the borders.
	/// </summary>
	protected virtual ToolbarItemContentControl CreateContent() {
		if(HolderType == ToolbarItemsHolderType.PageGroup) {
			return new RibbonItemContentControl() { IsHitTestVisible = false };
		}
		return new ToolbarItemContentControl() { IsHitTestVisible = false };
	}
	public IDataTemplate ContentTemplate {
		get => GetValue(ContentTemplateProperty);
		set => SetValue(ContentTemplateProperty, value);
	}
	protected virtual void OnContentTemplateChanged() {
		UpdateElementContent();
	}
	bool showItemShortcut;
	public bool ShowItemShortcut {
		get => showItemShortcut;
		set {
			if(ShowItemShortcut == value) return;
			showItemShortcut = value;
			OnShowItemShortcutChanged();
		}
	}
	protected virtual void OnShowItemShortcutChanged() {
		UpdateElementItemShortcut();
	}
	/// <summary>
	/// The shortcut text prefers the item's display string and falls back to HotKey.ToString();
	/// with neither, the content is null.
	/// </summary>
	protected virtual void UpdateElementItemShortcut() {
		if(ShowItemShortcut) {
			if(ElementItemShortcut == null) {
				ElementItemShortcut = CreateItemShortcut();
				ElementItemShortcut.Name = "PART_ItemShortcut";
			}
			ElementItemShortcut.ContentTemplate = ItemShortcutTemplate;
			if(Item != null) {
				ElementItemShortcut.Content = String.IsNullOrEmpty(Item.HotKeyDisplayString) ? Item.HotKey?.ToString() : Item.HotKeyDisplayString;
			}
			if(!Children.Contains(ElementItemShortcut)) {
				Children.Add(ElementItemShortcut);
			}
		}
		else {
			Children.Remove(ElementItemShortcut);
		}
	}
	/// <summary>
	/// The shortcut control carries the ItemShortcut class so styles can tell it apart from the
	/// header control, which uses the same type.
	/// </summary>
	protected virtual ToolbarItemContentControl CreateItemShortcut() {
		var result = new ToolbarItemContentControl();
		result.Classes.Add(ToolbarItemShortcutClass);
		return result;
	}
	DataTemplate itemShortcutTemplate;
	public DataTemplate ItemShortcutTemplate {
		get => itemShortcutTemplate;
		set {
			if(ItemShortcutTemplate == value) return;
			itemShortcutTemplate = value;
			OnItemShortcutTemplateChanged();
		}
	}
	protected virtual void OnItemShortcutTemplateChanged() {
		UpdateElementItemShortcut();
	}
	/// <summary>
	/// Hiding the editor on detach clears its content, so the item's editor control is no longer
	/// parented by this panel and can be hosted elsewhere.
	/// </summary>
	protected override void OnDetachedFromVisualTree(VisualTreeAttachmentEventArgs e) {
		base.OnDetachedFromVisualTree(e);
		ShowEditor = false; 
	}
	DataTemplate descriptionTemplate;
	public DataTemplate DescriptionTemplate {
		get => descriptionTemplate;
		set {
			if(DescriptionTemplate == value) return;
			descriptionTemplate = value;
			OnDescriptionTemplateChanged();
		}
	}
	protected virtual void OnDescriptionTemplateChanged() {
		UpdateElementDescription();
	}
	DataTemplate editorTemplate;
	public DataTemplate EditorTemplate {
		get => editorTemplate;
		set {
			if(EditorTemplate == value) return;
			editorTemplate = value;
			OnEditorTemplateChanged();
		}
	}
	protected virtual void OnEditorTemplateChanged() {
		UpdateElementEditor();
	}
	bool showEditor;
	public bool ShowEditor {
		get => showEditor;
		set {
			if(ShowEditor == value) return;
			showEditor = value;
			OnShowEditorChanged();
		}
	}
	protected virtual void OnShowEditorChanged() {
		UpdateElementEditor();
	}
	/// <summary>
	/// The item's editor control becomes the content of a wrapper ContentControl named
	/// PART_EditorContainer. On hide the content is cleared before removal, so the control is
	/// released from the wrapper and not just taken off the panel.
	/// </summary>
	protected virtual void UpdateElementEditor() {
		if(ShowEditor) {
			if(ElementEditor == null) {
				ElementEditor = CreateEditor();
				ElementEditor.Name = "PART_EditorContainer";
			}
			ElementEditor.ContentTemplate = EditorTemplate;
			ElementEditor.Content = ((ToolbarEditorItem)this.Item)?.Control;
			if(!Children.Contains(ElementEditor)) {
				Children.Add(ElementEditor);
			}
		}
		else {
			if(ElementEditor != null) ElementEditor.Content = null;
			Children.Remove(ElementEditor);
		}
	}
	protected virtual ContentControl CreateEditor() {
		return new ContentControl();
	}
	bool showDescription;
	public bool ShowDescription {
		get => showDescription;
		set {
			if(ShowDescription == value) return;
			showDescription = value;
			OnShowDescriptionChanged();
		}
	}
	protected virtual void OnShowDescriptionChanged() {
		UpdateElementDescription();
	}
	/// <summary>
	/// The description uses DescriptionTemplate and the Description object set on this panel, not a
	/// value taken from the item.
	/// </summary>
	protected virtual void UpdateElementDescription() {
		if(ShowDescription) {
			if(ElementDescription == null) {
				ElementDescription = CreateDescription();
				ElementDescription.Name = "PART_Description";
			}
			ElementDescription.ContentTemplate = DescriptionTemplate;
			ElementDescription.Content = Description;
			if(!Children.Contains(ElementDescription)) {
				Children.Add(ElementDescription);
			}
		}
		else {
			Children.Remove(ElementDescription);
		}
	}
	protected virtual ToolbarItemContentControl CreateDescription() {
		return new ToolbarItemContentControl();
	}
	object description;
	public object Description {
		get => description;
		set {
			if(Description == value) return;
			description = value;
			OnDescriptionChanged();
		}
	}
	protected virtual void OnDescriptionChanged() {
		UpdateElementDescription();
	}
	/// <summary>
	/// Both ShowArrow and ShowSplitArrow count as shown; only Hide hides the arrow.
	/// </summary>
	public bool ShowDropDownArrow => DropDownArrowVisibility != DropDownArrowVisibility.Hide;
	protected virtual void OnShowDropDownArrowChanged() {
		UpdateElementDropDownArrow();
		UpdateBorders();
	}
	protected virtual void UpdateElementDropDownArrow() {
		if(HolderType == ToolbarItemsHolderType.PageGroup) {
			UpdateElementDropDownArrowInPageGroup();
		}
		else {
			UpdateElementDropDownArrowInToolbar();
		}
	}
	void UpdateElementDropDownArrowInToolbar() {
		if(ShowDropDownArrow) {
			if(ElementDropDownArrow == null) {
				ElementDropDownArrow = CreateDropDownArrow();
				ElementDropDownArrow.Name = "PART_DropDownArrow";
			}
			SafeAddElement(ElementDropDownArrow);
		}
		else {
			SafeRemoveElement(ElementDropDownArrow);
		}
	}
	/// <summary>
	/// In a large page group item the separate arrow element is removed, because there
	/// GetDropDownPartElement uses the content element as the drop-down part.
	/// </summary>
	void UpdateElementDropDownArrowInPageGroup() {
		if(CurrentRibbonDisplayMode == RibbonItemDisplayMode.Large) {
			SafeRemoveElement(ElementDropDownArrow);
			return;
		}
		if(ShowDropDownArrow) {
			if(ElementDropDownArrow == null) {
				ElementDropDownArrow = CreateDropDownArrow();
				ElementDropDownArrow.Name = "PART_DropDownArrow";
			}
			SafeAddElement(ElementDropDownArrow);
		}
		else {
			SafeRemoveElement(ElementDropDownArrow);
		}
	}
	protected virtual ToolbarItemArrowControl CreateDropDownArrow() {
		return new ToolbarItemArrowControl();
	}
	protected virtual void OnShowBorderChanged() {
		UpdateBorders();
	}
	/// <summary>
	/// Used when the arrow is not split. Any split borders are removed first, then one border
	/// covering the item is inserted at index 0 so it is drawn beneath the other parts. The item is
	/// told about the border each time it is shown. With an arrow shown, the drop-down part element
	/// becomes the border's content; otherwise that content is cleared.
	/// </summary>
	protected virtual void UpdateSingleBorder() {
		SafeRemoveElement(ElementDropDownArrowBorder);
		SafeRemoveElement(ElementContentBorder);
		if(ShowBorder) {
			if(ElementBorder == null) {
				ElementBorder = CreateBorder();
				ElementBorder.Name = "PART_Border";
			}
			UpdateBorderTemplate();
			SafeInsertElementFirst(ElementBorder);
			Item?.OnBorderInitialized(ElementBorder);
			ElementBorder.Content = ShowDropDownArrow ? GetDropDownPartElement() : null;
		}
		else {
			SafeRemoveElement(ElementBorder);
		}
	}
	/// <summary>
	/// In a large page group item the content element serves as the drop-down part; everywhere else
	/// the arrow element does, which is null if it was never created.
	/// </summary>
	Control? GetDropDownPartElement() {
		if(HolderType == ToolbarItemsHolderType.PageGroup && CurrentRibbonDisplayMode == RibbonItemDisplayMode.Large) {
			return ElementContent;
		}
		return ElementDropDownArrow;
	}
	/// <summary>
	/// A custom template from the item replaces the border's template; without one the local
	/// template is cleared so the styled template applies.
	/// </summary>
	protected virtual void UpdateBorderTemplate() {
		var botTemplate = Item?.GetCustomBorderTemplate();
		if(botTemplate != null && ElementBorder != null) {
			ElementBorder!.Template = botTemplate;
		}
		else {
			ElementBorder?.ClearValue(ToolbarItemBorderControl.TemplateProperty);
		}
	}
	/// <summary>
	/// Removes only a non-null control that is currently a child, so callers can pass elements that
	/// were never created.
	/// </summary>
	protected internal void SafeRemoveElement(Control control) {
		if(control != null && Children.Contains(control)) {
			Children.Remove(control);
		}
	}
	/// <summary>
	/// The single border passes clicks and pointer events to the item's content handlers. It copies
	/// this panel's ordinary classes, not its pseudo-classes, so styles aimed at the panel's
	/// classes also reach it. Handlers are attached only here, and the border is created only once.
	/// </summary>
	protected virtual ToolbarItemBorderControl CreateBorder() {
		var control = CreateBorderCore();
		control.Click += OnContentBorderClick;
		control.PointerEntered += OnContentBorderEnter;
		control.PointerExited += OnContentBorderLeave;
		control.PointerPressed += OnContentBorderPress;
		control.PointerReleased += OnContentBorderUnpress;
		AssignClasses(control.Classes, Classes);
		return control;
	}
	void OnContentBorderLeave(object? sender, PointerEventArgs e) {
		Item?.OnContentBorderLeave(e);
	}
	void OnContentBorderEnter(object? sender, PointerEventArgs e) {
		Item?.OnContentBorderEnter(e);
	}
	protected virtual ToolbarItemBorderControl CreateBorderCore() {
		return new ToolbarItemBorderControl() { StateProvider = Item };
	}
	protected virtual void OnBorderTemplateChanged() {
		UpdateBorders();
	}
	/// <summary>
	/// Item.GetShowBorder returns a nullable value, and null leaves ShowBorder unchanged. When the
	/// value changes, the ShowBorder setter re-enters this method once, and the inner call sees no
	/// change and stops. A split arrow selects the pair of partial borders; any other arrow state
	/// selects the single border.
	/// </summary>
	protected virtual void UpdateBorders() {
		var showBorder = Item?.GetShowBorder();
		if(showBorder.HasValue) ShowBorder = showBorder.Value;
		if(DropDownArrowVisibility == DropDownArrowVisibility.ShowSplitArrow) {
			UpdatePartialBorders();
		}
		else {
			UpdateSingleBorder();
		}
	}
	/// <summary>
	/// Split-arrow borders: one covers the content area and one the arrow, each linked to the other
	/// through AttachedBorder. Inserting the arrow border and then the content border leaves the
	/// content border at index 0 and the arrow border at index 1, both beneath the other parts. The
	/// single border is removed first so the two schemes never coexist.
	/// </summary>
	protected virtual void UpdatePartialBorders() {
		SafeRemoveElement(ElementBorder);
		if(ShowBorder) {
			if(ElementContentBorder == null) {
				ElementContentBorder = CreateContentBorder();
				ElementContentBorder.Name = "PART_ContentBorder";
			}
			if(ElementDropDownArrowBorder == null) {
				ElementDropDownArrowBorder = CreateArrowBorder();
				ElementDropDownArrowBorder.Name = "PART_DropDownArrowBorder";
			}
			ElementContentBorder.AttachedBorder = ElementDropDownArrowBorder;
			ElementDropDownArrowBorder.AttachedBorder = ElementContentBorder;
			Item?.OnBorderInitialized(ElementContentBorder);
			Item?.OnDropDownBorderInitialized(ElementDropDownArrowBorder);
			SafeInsertElementFirst(ElementDropDownArrowBorder);
			SafeInsertElementFirst(ElementContentBorder);
			ElementDropDownArrowBorder.Content = GetDropDownPartElement();
		}
		else {
			SafeRemoveElement(ElementContentBorder);
			SafeRemoveElement(ElementDropDownArrowBorder);
		}
	}
	/// <summary>
	/// Adds only a non-null control that is not already a child, so repeated updates do not add the
	/// same part twice.
	/// </summary>
	protected internal void SafeAddElement(Control control) {
		if(control != null && !Children.Contains(control)) {
			Children.Add(control);
		}
	}
	/// <summary>
	/// Same guard as SafeAddElement, but inserts at index 0 so the control is drawn beneath the
	/// existing children.
	/// </summary>
	void SafeInsertElementFirst(Control control) {
		if(control != null && !Children.Contains(control)) {
			Children.Insert(0, control);
		}
	}
	/// <summary>
	/// Wired like the single border: content-side clicks and pointer events go to the item's
	/// content handlers, and the panel's ordinary classes are copied.
	/// </summary>
	protected virtual ToolbarItemBorderControl CreateContentBorder() {
		var control = CreateBorderCore();
		control.Click += OnContentBorderClick;
		control.PointerEntered += OnContentBorderEnter;
		control.PointerExited += OnContentBorderLeave;
		control.PointerPressed += OnContentBorderPress;
		control.PointerReleased += OnContentBorderUnpress;
		AssignClasses(control.Classes, Classes);
		return control;
	}
	/// <summary>
	/// Drops pseudo-classes, whose names start with ':', and keeps only ordinary class names.
	/// </summary>
	protected virtual List<string> FilterClasses(Classes classes) {
		var result = classes.Where(c => c[0] != ':');
		return result.ToList();
	}
	protected internal virtual void OnContentBorderClick(object? sender, EventArgs e) {
		Item?.OnClick(e);
	}
	protected internal virtual void OnContentBorderPress(object? sender, PointerEventArgs e) {
		Item?.OnContentBorderPress(e);
	}
	protected internal virtual void OnContentBorderUnpress(object? sender, PointerEventArgs e) {
		Item?.OnContentBordrerRelease(e);
	}
	/// <summary>
	/// The arrow half reports to the item's drop-down methods, such as OnDropDownClick and the
	/// drop-down pointer handlers, while the content half reports to its click and content-border
	/// handlers.
	/// </summary>
	protected virtual ToolbarItemBorderControl CreateArrowBorder() {
		var control = CreateBorderCore();
		control.Click += OnArrowBorderClick;
		control.PointerEntered += OnArrowBorderEnter;
		control.PointerExited += OnArrowBorderLeave;
		control.PointerPressed += OnArrowBorderPress;
		control.PointerReleased += OnArrowBorderReleased;
		AssignClasses(control.Classes, Classes);
		return control;
	}
	void OnArrowBorderReleased(object? sender, PointerReleasedEventArgs e) {
		Item?.OnDropDownBorderReleased(e);
	}
	void OnArrowBorderLeave(object? sender, PointerEventArgs e) {
		Item?.OnDropDownBorderLeave(e);
	}
	void OnArrowBorderEnter(object? sender, PointerEventArgs e) {
		Item?.OnDropDownBorderEnter(e);
	}
	/// <summary>
	/// Copies the ordinary classes of src into dst, skipping pseudo-classes that start with ':'.
	/// Classes are only added, so classes already in dst stay.
	/// </summary>
	protected void AssignClasses(Classes dst, Classes src) {
		for(int i = 0; i < src.Count; i++) {
			if(src[i][0] != ':') {
				dst.Add(src[i]);
			}
		}
	}
	protected virtual void OnArrowBorderPress(object? sender, PointerEventArgs e) {
		Item?.OnDropDownBorderPress(e);
	}
	protected virtual void OnArrowBorderClick(object? sender, EventArgs e) {
		Item?.OnDropDownClick();
	}
	/// <summary>
	/// Part elements. Each is created on first need and kept after removal, so toggling visibility
	/// reuses the same control.
	/// </summary>
	protected internal ToolbarItemImage? ElementGlyph { get; private set; }
	protected internal ToolbarItemGlyphDecorator? ElementGlyphDecorator { get; private set; }
	protected internal ContentControl? ElementTemplateGlyph { get; private set; }
	protected internal ToolbarItemContentControl? ElementContent { get; private set; }
	protected internal ToolbarItemContentControl? ElementDescription { get; private set; }
	protected internal ToolbarItemContentControl? ElementItemShortcut { get; private set; }
	protected internal ToolbarItemArrowControl? ElementDropDownArrow { get; private set; }
	protected internal ToolbarSeparatorItem? ElementSeparator { get; private set; }
	protected internal ContentControl? ElementEditor { get; private set; }
	protected internal ToolbarItemBorderControl? ElementBorder { get; private set; }
	protected internal ToolbarItemBorderControl? ElementContentBorder { get; private set; }
	protected internal ToolbarItemBorderControl? ElementDropDownArrowBorder { get; private set; }

	/// <summary>
	/// Sizes filled by CalcElementsSize on each measure; a hidden or missing part gets an empty
	/// size.
	/// </summary>
	protected internal Size SeparatorSize { get; set; }
	protected internal Size ContentSize { get; set; }
	protected internal Size DescriptionSize { get; set; }
	protected internal Size GlyphSize { get; set; }
	protected internal Size GlyphOuterSize { get; set; }
	protected internal Size DropDownArrowSize { get; set; }
	protected internal Size EditorSize { get; set; }
	protected internal Size ItemShortcutSize { get; set; }

	/// <summary>
	/// Placement and spacing values computed in MeasureOverride before the calculator runs;
	/// GlyphAlignment and ArrowLocation also choose the Layout class name.
	/// </summary>
	protected internal Alignment GlyphAlignment { get; set; }
	protected internal DropDownArrowAlignment ArrowLocation { get; set; }
	protected internal EditorAlignment EditorAlignment { get; set; }
	protected internal Thickness ActualContentMargin { get; set; }
	protected internal Thickness ActualGlyphMargin { get; set; }
	protected internal Thickness ActualEditorMargin { get; set; }
	protected internal Thickness ActualDropDownArrowMargin { get; set; }
	protected internal Thickness ActualDescriptionMargin { get; set; }
	protected internal Thickness ActualItemShortcutMargin { get; set; }
	protected internal HorizontalAlignment ActualGlyphHorizontalAlignment { get; set; }
	protected internal HorizontalAlignment ActualContentHorizontalAlignment { get; set; }
	protected internal VerticalAlignment ActualGlyphVerticalAlignment { get; set; }
	protected internal VerticalAlignment ActualContentVerticalAlignment { get; set; }
	protected internal HorizontalAlignment ActualDropDownArrowHorizontalAlignment { get; set; }
	protected internal VerticalAlignment ActualDropDownArrowVerticalAlignment { get; set; }

	/// <summary>
	/// True when exactly one of glyph and content is shown and there is neither an editor nor a
	/// drop-down arrow. Example: glyph only gives true; glyph plus content gives false.
	/// </summary>
	protected virtual bool IsSingleContent {
		get {
			if(ShowEditor || ShowDropDownArrow) {
				return false;
			}
			return (!ShowGlyph && ShowContent) || (ShowGlyph && !ShowContent);
		}
	}
	protected bool IsInMenu {
		get {
			return HolderType == ToolbarItemsHolderType.Menu;
		}
	}
	ToolbarItem item;
	public ToolbarItem Item {
		get => item;
		set {
			if(Item == value) return;
			item = value;
			OnItemChanged();
		}
	}
	/// <summary>
	/// The calculator is rebuilt because its kind depends on the item. Any borders that already
	/// exist are passed to the new item's initialization methods.
	/// </summary>
	protected virtual void OnItemChanged() {
		UpdateCalculator();
		if(ElementBorder != null) {
			Item?.OnBorderInitialized(ElementBorder);
		}
		if(ElementContentBorder != null) {
			Item?.OnBorderInitialized(ElementContentBorder);
		}
		if(ElementDropDownArrowBorder != null) {
			Item?.OnDropDownBorderInitialized(ElementDropDownArrowBorder);
		}
	}
	ToolbarItemLayoutCalculatorBase calculator;
	protected virtual void UpdateCalculator() {
		calculator = CreateLayoutCalculator();
	}
	/// <summary>
	/// The template glyph is returned only while it is a child of this panel, that is, while it has
	/// a visual parent. Otherwise the image glyph is returned, which may be null.
	/// </summary>
	public Control? ActualElementGlyph {
		get {
			if(ElementTemplateGlyph != null && ElementTemplateGlyph.GetVisualParent() != null) return ElementTemplateGlyph;
			return ElementGlyph;
		}
	}
	/// <summary>
	/// The order matters. Visibility decides which parts exist, and the borders depend on the arrow
	/// state set there. The element updates then create and fill the parts. Glyph and arrow
	/// placement must be known before UpdateClasses picks the Layout class. Alignments, margins and
	/// the glyph source come next, then the borders are measured and every part's size stored. This
	/// way all panel values are from this pass before the calculator for the holder kind is asked
	/// for the size.
	/// </summary>
	protected override Size MeasureOverride(Size availableSize) {
		UpdatePartsVisibility();
		UpdateBorders();
		UpdateElementGlyph();
		UpdateElementContent();
		UpdateElementEditor();
		UpdateElementDropDownArrow();
		UpdateElementDescription();
		CalcGlyphLocaton();
		CalcArrowLocation();
		CalcEditorAlignment();
		UpdateClasses();
		CalcActualAlignments();
		CalcActualMargins();
		CalcActualGlyph();
		if(ShowBorder) {
			SafeMeasureElement(ElementBorder, availableSize);
			SafeMeasureElement(ElementContentBorder, availableSize);
			SafeMeasureElement(ElementDropDownArrowBorder, availableSize);
		}
		CalcElementsSize(availableSize);
		if(IsInMenu) {
			return MeasureOverrideInMenu(availableSize);
		}
		if(HolderType == ToolbarItemsHolderType.PageGroup) {
			return MeasureOverrideInPageGroup(availableSize);
		}
		return MeasureOverrideInToolbar(availableSize);
	}
	/// <summary>
	/// Each part is measured only when it is shown and exists. The decorator is measured so it has
	/// a desired size, but its size is not stored. GlyphOuterSize adds GlyphMargin: a 16 by 16
	/// glyph with a margin of 2 on each side gives 20 by 20, and a hidden glyph gives zero.
	/// </summary>
	protected virtual void CalcElementsSize(Size availableSize) {
		SeparatorSize = CalcElementSize(ElementSeparator, ShowSeparator, availableSize);
		ContentSize = CalcElementSize(ElementContent, ShowContent, availableSize);
		GlyphSize = CalcGlyphSize(ActualElementGlyph, ShowGlyph, availableSize);
		CalcElementSize(ElementGlyphDecorator, ShowGlyphDecorator, availableSize);
		GlyphOuterSize = ShowGlyph ? GlyphSize.Inflate(GlyphMargin) : new Size();
		DropDownArrowSize = CalcElementSize(ElementDropDownArrow, ShowDropDownArrow, availableSize);
		DescriptionSize = CalcElementSize(ElementDescription, ShowDescription, availableSize);
		EditorSize = CalcElementSize(ElementEditor, ShowEditor, availableSize);
		ItemShortcutSize = CalcElementSize(ElementItemShortcut, ShowItemShortcut, availableSize);
	}
	/// <summary>
	/// Page group items add the separator's width only. Example: a calculator result of 80 by 24
	/// plus a 6 by 24 separator gives 86 by 24.
	/// </summary>
	Size MeasureOverrideInPageGroup(Size availableSize) {
		if(Calculator == null) return new Size();
		var result = Calculator.CalcSize(availableSize);		
		if(ShowSeparator && ElementSeparator != null) {
			result = new Size(result.Width + ElementSeparator.DesiredSize.Width, result.Height);
		}
		return result;
	}
	/// <summary>
	/// Returns zero whenever the holder hides the icon strip, before any other rule is checked.
	/// </summary>
	protected virtual Size CalcGlyphSize(Control? control, bool visible, Size availableSize) {
		if(!IsHolderAllowGlyph) return new Size();
		if(HolderType == ToolbarItemsHolderType.PageGroup) {
			return CalcGlyphSizeInRibbonPageGroup(control, visible, availableSize);
		}
		return CalcGlyphSizeInToolbar(control, visible, availableSize);
	}
	/// <summary>
	/// A hidden glyph still keeps DefaultGlyphSize in a menu so the text stays in one column.
	/// Otherwise, FixedSize uses the item's GlyphSize, and FitToImage uses the image's own size
	/// when an image is set. Without a template element the default is used; a template glyph is
	/// measured and raised to at least the default. Example: 12 by 20 measured against a 16 by 16
	/// default gives 16 by 20.
	/// </summary>
	Size CalcGlyphSizeInToolbar(Control? control, bool visible, Size availableSize) {
		if(!visible) return IsInMenu ? DefaultGlyphSize : new Size();
		if(this.Item != null) {
			if(Item.GlyphSizeMode == GlyphSizeMode.FixedSize) {
				return Item.GlyphSize;
			}
			if(Item.GlyphSizeMode == GlyphSizeMode.FitToImage && ElementGlyph != null && ElementGlyph.Source != null) {
				return ElementGlyph.Source.Size;
			}
		}
		if(ElementTemplateGlyph == null) {
			return DefaultGlyphSize;
		}
		var result = CalcElementSize(control, visible, availableSize);
		return new Size(Math.Max(result.Width, DefaultGlyphSize.Width), Math.Max(result.Height, DefaultGlyphSize.Height));
	}
	/// <summary>
	/// The rules are checked in order. Hidden gives zero and no ribbon gives the default. The
	/// simplified layout uses the ribbon's simplified glyph size, and Large doubles the small glyph
	/// size, so 16 becomes 32 by 32. A non-internal item uses the small size, and an internal item
	/// keeps the default.
	/// </summary>
	Size CalcGlyphSizeInRibbonPageGroup(Control? control, bool visible, Size availableSize) {
		if(!visible) return new Size();
		if(Item.Ribbon == null) {
			return DefaultGlyphSize;
		}
		if(Item.RibbonCommandLayout == RibbonCommandLayout.Simplified) {
			return new Size(Item.Ribbon.GlyphSizeInSimplifiedLayout, Item.Ribbon.GlyphSizeInSimplifiedLayout);
		}
		if(CurrentRibbonDisplayMode == RibbonItemDisplayMode.Large) {
			return new Size(Item.Ribbon.SmallGlyphSize * 2, Item.Ribbon.SmallGlyphSize * 2);
		}
		if(!Item.IsInternalRibbonItem) {
			return new Size(Item.Ribbon.SmallGlyphSize, Item.Ribbon.SmallGlyphSize);
		}
		return DefaultGlyphSize;
	}
	public PopupMenu? PopupMenu => this.ItemsHolder as PopupMenu;
	/// <summary>
	/// Only a PopupMenu holder can hide glyphs, through ShowIconStrip; every other holder allows
	/// them.
	/// </summary>
	public bool IsHolderAllowGlyph => this.PopupMenu == null || this.PopupMenu.ShowIconStrip;
	/// <summary>
	/// Measures only elements that are currently children, so hidden borders are skipped.
	/// </summary>
	protected virtual void SafeMeasureElement(Control? element, Size availableSize) {
		if(element != null && Children.Contains(element)) {
			element.Measure(availableSize);
		}
	}
	/// <summary>
	/// Swaps the first class starting with Layout for the generated one, but only when they differ;
	/// an empty generated name removes the old class without adding one. SimplifiedRibbon is
	/// toggled for items in a ribbon. The part updates then add dock, palette and selection state
	/// to each child.
	/// </summary>
	protected internal virtual void UpdateClasses() {
		var currentLayoutClassName = Classes.FirstOrDefault(c => c.StartsWith("Layout"));
		var layoutClassName = GenerateClassNameByLayout();
		if(layoutClassName != currentLayoutClassName) {
			if(currentLayoutClassName != null) {
				Classes.Remove(currentLayoutClassName);
			}
			if(!String.IsNullOrEmpty(layoutClassName)) {
				Classes.Add(layoutClassName);
			}
		}
		if(Item.Ribbon != null) {
			if(Item.RibbonCommandLayout != RibbonCommandLayout.Simplified) {
				Classes.Remove("SimplifiedRibbon");
			}
			else {
				Classes.Add("SimplifiedRibbon");
			}
		}
		UpdateGlyphClass();
		UpdateContentClass();
		UpdateDropDownArrowClass();
		UpdateItemShortcutClass();
		UpdateBordersClass();
		UpdateSeparatorClass();
	}
	/// <summary>
	/// The arrow border gets the side pseudo-class matching ArrowLocation, and the content border
	/// gets the opposite side. Example: arrow Right gives the arrow border :right and the content
	/// border :left; arrow Bottom gives :bottom and :top. Dock and palette classes are only added
	/// here, never removed.
	/// </summary>
	protected virtual void UpdateBordersClass() {
		if(Item == null) return;
		SafeAddClass(ElementBorder, Item.DockClass);
		SafeAddClass(ElementContentBorder, Item.DockClass);
		SafeAddClass(ElementDropDownArrowBorder, Item.DockClass);
		if(Item.Palette != null) {
			SafeAddClass(ElementBorder, Item.Palette);
			SafeAddClass(ElementContentBorder, Item.Palette);
			SafeAddClass(ElementDropDownArrowBorder, Item.Palette);
		}
		ElementBorder?.UpdatePseudoClasses(":selected", Item.IsSelected);
		if(ShowDropDownArrow) {
			if(ElementDropDownArrowBorder != null) {
				ElementDropDownArrowBorder.UpdatePseudoClasses(":right", ArrowLocation == DropDownArrowAlignment.Right);
				ElementDropDownArrowBorder.UpdatePseudoClasses(":left", ArrowLocation == DropDownArrowAlignment.Left);
				ElementDropDownArrowBorder.UpdatePseudoClasses(":bottom", ArrowLocation == DropDownArrowAlignment.Bottom);
				ElementDropDownArrowBorder.UpdatePseudoClasses(":selected", Item.IsSelected);
			}
			if(ElementContentBorder != null) {
				ElementContentBorder.UpdatePseudoClasses(":right", ArrowLocation == DropDownArrowAlignment.Left);
				ElementContentBorder.UpdatePseudoClasses(":left", ArrowLocation == DropDownArrowAlignment.Right);
				ElementContentBorder.UpdatePseudoClasses(":top", ArrowLocation == DropDownArrowAlignment.Bottom);
				ElementContentBorder.UpdatePseudoClasses(":selected", Item.IsSelected);
			}
		}
	}
	/// <summary>
	/// Dock, palette and selection classes go on the image glyph only when it exists; a template
	/// glyph gets none of them here.
	/// </summary>
	protected virtual void UpdateGlyphClass() {
		if(ShowGlyph) {
			if(Item != null && ElementGlyph != null) {
				SafeAddClass(ElementGlyph, Item.DockClass);
				if(Item.Palette != null) {
					SafeAddClass(ElementGlyph, Item.Palette);
					SafeAddClass(ElementGlyphDecorator, Item.Palette);
				}
				((IPseudoClasses)ElementGlyph.Classes).Set(":selected", Item.IsSelected);
			}
		}
	}
	protected virtual void UpdateItemShortcutClass() {
		if(ShowItemShortcut) {
			if(ElementItemShortcut != null && Item != null) {
				SafeAddClass(ElementItemShortcut, ToolbarItemShortcutClass);
				if(Item.Palette != null) {
					SafeAddClass(ElementItemShortcut, Item.Palette);
				}
				((IPseudoClasses)ElementItemShortcut.Classes).Set(":selected", Item.IsSelected);
			}
		}
	}
	/// <summary>
	/// The separator is marked InMenu inside menus, and always gets the item's dock class and, if
	/// set, the palette.
	/// </summary>
	protected virtual void UpdateSeparatorClass() {
		if(Item == null || ElementSeparator == null) return;
		if(IsInMenu) {
			SafeAddClass(ElementSeparator, InMenuClass);
		}
		SafeAddClass(ElementSeparator, Item.DockClass);
		if(Item.Palette != null) {
			SafeAddClass(ElementSeparator, Item.Palette);
		}
	}
	/// <summary>
	/// The Split class is added or removed to match the split state. The arrow gets InMenu in a
	/// menu and the dock class elsewhere, and its :selected state follows the item.
	/// </summary>
	protected virtual void UpdateDropDownArrowClass() {
		if(Item == null || ElementDropDownArrow == null) return;
		if(Item.Palette != null) {
			SafeAddClass(ElementDropDownArrow, Item.Palette);
		}
		if(DropDownArrowVisibility == DropDownArrowVisibility.ShowSplitArrow) {
			SafeAddClass(ElementDropDownArrow, SplitDropDownArrowClass);
		}
		else {
			SafeRemoveClass(ElementDropDownArrow, SplitDropDownArrowClass);
		}
		if(HolderType == ToolbarItemsHolderType.Menu) {
			SafeAddClass(ElementDropDownArrow, InMenuClass);
		}
		else {
			SafeAddClass(ElementDropDownArrow, Item.DockClass);
		}
		((IPseudoClasses)ElementDropDownArrow.Classes).Set(":selected", Item.IsSelected);
	}
	/// <summary>
	/// The content layout class last applied to the content element, so only a change swaps it.
	/// </summary>
	string ContentLayoutClass { get; set; }
	/// <summary>
	/// If the content element lacks the current dock class, all its classes are cleared first,
	/// which drops an old dock class, the palette and Custom; the steps below add the current ones
	/// back. Custom marks a header template taken from the item.
	/// </summary>
	protected virtual void UpdateContentClass() {
		if(Item == null || ElementContent == null) return;
		if(!ElementContent.Classes.Contains(Item.DockClass)) {
			ElementContent.Classes.Clear();
			ContentLayoutClass = null;
		}
		// The last content layout class is tracked so that only a change swaps it. If the element
		// was cleared just above, the tracked value is reset so the class is added back.
		if(ContentLayoutClass != Item.ContentLayoutClass) {
			if(ContentLayoutClass != null) SafeRemoveClass(ElementContent, ContentLayoutClass);
			if(Item.ContentLayoutClass != null) SafeAddClass(ElementContent, Item.ContentLayoutClass);
			ContentLayoutClass = Item.ContentLayoutClass;
		}
		if(!String.IsNullOrEmpty(Item.DockClass)) {
			SafeAddClass(ElementContent, Item.DockClass);
		}
		if(Item.Palette != null) {
			SafeAddClass(ElementContent, Item.Palette);
		}
		if(Item.HeaderTemplate != null) {
			SafeAddClass(ElementContent, "Custom");
		}
		else {
			SafeRemoveClass(ElementContent, "Custom");
		}
		((IPseudoClasses)ElementContent.Classes).Set(":selected", Item.IsSelected);
	}
	protected virtual void SafeAddClass(Control? element, string className) {
		if(element != null) element.Classes.Add(className);
	}
	protected virtual void SafeRemoveClass(Control? element, string className) {
		if(element != null) element.Classes.Remove(className);
	}
	protected virtual void SafeSetPseudoClass(Control? element, string name, bool value) {
		if(element != null) ((IPseudoClasses)element.Classes).Set(name, value);
	}
	/// <summary>
	/// Uses the same holder dispatch as UpdatePartsVisibility; an unknown holder type yields no
	/// Layout class.
	/// </summary>
	protected virtual string GenerateClassNameByLayout() {
		if(this.ItemsHolder == null || this.ItemsHolder.Type == ToolbarItemsHolderType.Toolbar || this.ItemsHolder.Type == ToolbarItemsHolderType.PageGroupHeader) {
			return GenerateClassNameByLayoutInToolbar();
		}
		if(this.ItemsHolder.Type == ToolbarItemsHolderType.PageGroup) {
			return GenerateClassNameByLayoutInPageGroup();
		}
		if(ItemsHolder.Type == ToolbarItemsHolderType.Menu) {
			return GenerateClassNameByLayoutInMenu();
		}
		return String.Empty;
	}
	/// <summary>
	/// Menus get a separate class when the icon strip is hidden, so styles can drop the glyph
	/// column.
	/// </summary>
	protected virtual string GenerateClassNameByLayoutInMenu() {
		if(!IsHolderAllowGlyph) return "LayoutInMenuNoGlyph";
		return "LayoutInMenu";
	}
	/// <summary>
	/// The arrow kind is checked first, then the display mode. Example: a split arrow in Small mode
	/// with no glyph gives LayoutPageGroupSmallContentSplitArrow. A mode other than Small or
	/// SmallGlyph falls through to the Large names.
	/// </summary>
	protected virtual string GenerateClassNameByLayoutInPageGroup() {
		if(DropDownArrowVisibility == DropDownArrowVisibility.ShowSplitArrow) {
			if(CurrentRibbonDisplayMode == RibbonItemDisplayMode.Small) {
				if(!ShowGlyph) return "LayoutPageGroupSmallContentSplitArrow";
				if(!ShowContent) return "LayoutPageGroupSmallGlyphSplitArrow";
				return "LayoutPageGroupSmallGlyphContentSplitArrow";
			}
			if(CurrentRibbonDisplayMode == RibbonItemDisplayMode.SmallGlyph) {
				return "LayoutPageGroupSmallGlyphSplitArrow";
			}
			return "LayoutPageGroupLargeSplitArrow";
		}
		if(DropDownArrowVisibility == DropDownArrowVisibility.ShowArrow) {
			if(CurrentRibbonDisplayMode == RibbonItemDisplayMode.Small) {
				if(!ShowGlyph) return "LayoutPageGroupSmallContentArrow";
				if(!ShowContent) return "LayoutPageGroupSmallGlyphArrow";
				return "LayoutPageGroupSmallGlyphContentArrow";
			}
			if(CurrentRibbonDisplayMode == RibbonItemDisplayMode.SmallGlyph) {
				return "LayoutPageGroupSmallGlyphArrow";
			}
			return "LayoutPageGroupLargeArrow";
		}
		if(CurrentRibbonDisplayMode == RibbonItemDisplayMode.Small) {
			if(!ShowContent) return "LayoutPageGroupSmallGlyph";
			if(!ShowGlyph) return "LayoutPageGroupSmallContent";
			return "LayoutPageGroupSmallGlyphContent";
		}
		if(CurrentRibbonDisplayMode == RibbonItemDisplayMode.SmallGlyph) {
			return "LayoutPageGroupSmallGlyph";
		}
		return "LayoutPageGroupLarge";
	}
	/// <summary>
	/// The name is built from the arrow kind, the arrow side, the glyph side, and which of glyph
	/// and content are shown. Any glyph alignment other than Left, Right or Top takes the last,
	/// content-first name. Example: ShowArrow, both parts, arrow Right and glyph Top give
	/// LayoutGlyphTopContentBottomArrowRight. When neither part is shown the name is empty, so the
	/// Layout class is removed.
	/// </summary>
	protected virtual string GenerateClassNameByLayoutInToolbar() {
		if(DropDownArrowVisibility == DropDownArrowVisibility.ShowSplitArrow) {
			if(ShowGlyph && ShowContent) {
				if(ArrowLocation == DropDownArrowAlignment.Left) {
					if(GlyphAlignment == Alignment.Left) return "LayoutSplitArrowLeftGlyphCenterContentRight";
					if(GlyphAlignment == Alignment.Right) return "LayoutSplitArrowLeftContentCenterGlyphRight";
					if(GlyphAlignment == Alignment.Top) return "LayoutSplitArrowLeftGlyphTopContentBottom";
					return "LayoutSplitArrowLeftContentTopGlyphBottom";
				}
				if(ArrowLocation == DropDownArrowAlignment.Right) {
					if(GlyphAlignment == Alignment.Left) return "LayoutGlyphLeftContentCenterSplitArrowRight";
					if(GlyphAlignment == Alignment.Right) return "LayoutContentLeftGlyphCenterSplitArrowRight";
					if(GlyphAlignment == Alignment.Top) return "LayoutGlyphTopContentBottomSplitArrowRight";
					return "LayoutContentTopGlyphBottomSplitArrowRight";
				}
				if(GlyphAlignment == Alignment.Left) return "LayoutGlyphLeftContentRightSplitArrowBottom";
				if(GlyphAlignment == Alignment.Right) return "LayoutContentLeftGlyphRightSplitArrowBottom";
				if(GlyphAlignment == Alignment.Top) return "LayoutGlyphTopContentCenterSplitArrowBottom";
				return "LayoutContentTopGlyphCenterSplitArrowBottom";
			}
			if(ShowGlyph) {
				if(ArrowLocation == DropDownArrowAlignment.Left) return "LayoutSplitArrowLeftGlyphRight";
				if(ArrowLocation == DropDownArrowAlignment.Right) return "LayoutGlyphLeftSplitArrowRight";
				return "LayoutGlyphTopSplitArrowBottom";
			}
			if(ShowContent) {
				if(ArrowLocation == DropDownArrowAlignment.Left) return "LayoutSplitArrowLeftContentRight";
				if(ArrowLocation == DropDownArrowAlignment.Right) return "LayoutContentLeftSplitArrowRight";
				return "LayoutContentTopSplitArrowBottom";
			}
		}
		else if(DropDownArrowVisibility == DropDownArrowVisibility.ShowArrow) {
			if(ShowGlyph && ShowContent) {
				if(ArrowLocation == DropDownArrowAlignment.Left) {
					if(GlyphAlignment == Alignment.Left) return "LayoutArrowLeftGlyphCenterContentRight";
					if(GlyphAlignment == Alignment.Right) return "LayoutArrowLeftContentCenterGlyphRight";
					if(GlyphAlignment == Alignment.Top) return "LayoutArrowLeftGlyphTopContentBottom";
					return "LayoutArrowLeftContentTopGlyphBottom";
				}
				if(ArrowLocation == DropDownArrowAlignment.Right) {
					if(GlyphAlignment == Alignment.Left) return "LayoutGlyphLeftContentCenterArrowRight";
					if(GlyphAlignment == Alignment.Right) return "LayoutContentLeftGlyphCenterArrowRight";
					if(GlyphAlignment == Alignment.Top) return "LayoutGlyphTopContentBottomArrowRight";
					return "LayoutContentTopGlyphBottomArrowRight";
				}
				if(GlyphAlignment == Alignment.Left) return "LayoutGlyphLeftContentRightArrowBottom";
				if(GlyphAlignment == Alignment.Right) return "LayoutContentLeftGlyphRightArrowBottom";
				if(GlyphAlignment == Alignment.Top) return "LayoutGlyphTopContentCenterArrowBottom";
				return "LayoutContentTopGlyphCenterArrowBottom";
			}
			if(ShowGlyph) {
				if(ArrowLocation == DropDownArrowAlignment.Left) return "LayoutArrowLeftGlyphRight";
				if(ArrowLocation == DropDownArrowAlignment.Right) return "LayoutGlyphLeftArrowRight";
				return "LayoutGlyphTopArrowBottom";
			}
			if(ShowContent) {
				if(ArrowLocation == DropDownArrowAlignment.Left) return "LayoutArrowLeftContentRight";
				if(ArrowLocation == DropDownArrowAlignment.Right) return "LayoutContentLeftArrowRight";
				return "LayoutContentTopArrowBottom";
			}
		}
		else {
			if(ShowGlyph && ShowContent) {
				if(GlyphAlignment == Alignment.Left) return "LayoutGlyphLeftContentRight";
				if(GlyphAlignment == Alignment.Right) return "LayoutContentLeftGlyphRight";
				if(GlyphAlignment == Alignment.Top) return "LayoutGlyphTopContentBottom";
				return "LayoutContentTopGlyphBottom";
			}
			if(ShowGlyph) return "LayoutGlyph";
			if(ShowContent) return "LayoutContent";
		}
		return String.Empty;
	}
	/// <summary>
	/// Copies the ordinary alignment properties; the InVertical ones are not read by this base
	/// version.
	/// </summary>
	protected virtual void CalcActualAlignments() {
		ActualGlyphHorizontalAlignment = GlyphHorizontalAlignment;
		ActualContentHorizontalAlignment = ContentHorizontalAlignment;
		ActualGlyphVerticalAlignment = GlyphVerticalAlignment;
		ActualContentVerticalAlignment = ContentVerticalAlignment;
		ActualDropDownArrowHorizontalAlignment = DropDownArrowHorizontalAlignment;
		ActualDropDownArrowVerticalAlignment = DropDownArrowVerticalAlignment;
	}
	/// <summary>
	/// Follows the editor control's own horizontal alignment, or Stretch when there is no control;
	/// the item must be an editor item.
	/// </summary>
	protected virtual HorizontalAlignment GetEditorHorizontalAlignment() {
		var editorItem = this.Item as ToolbarEditorItem;
		if(editorItem.Control != null)
			return editorItem.Control.HorizontalAlignment;
		return HorizontalAlignment.Stretch;
	}
	/// <summary>
	/// Page groups put the arrow at the bottom in Large mode and on the right otherwise; elsewhere
	/// the item decides, with Right when there is no item.
	/// </summary>
	protected virtual void CalcArrowLocation() {
		if(HolderType == ToolbarItemsHolderType.PageGroup) {
			ArrowLocation = CalcArrowLocationInRibbonPageGroup();
			return;
		}
		ArrowLocation = Item == null ? DropDownArrowAlignment.Right : Item.GetDropDownArrowLocation();
	}
	DropDownArrowAlignment CalcArrowLocationInRibbonPageGroup() {
		if(CurrentRibbonDisplayMode == RibbonItemDisplayMode.Large) {
			return DropDownArrowAlignment.Bottom;
		}
		return DropDownArrowAlignment.Right;
	}
	/// <summary>
	/// Non-editor items and a missing item default to Right.
	/// </summary>
	protected virtual void CalcEditorAlignment() {
		var editorItem = this.Item as ToolbarEditorItem;
		EditorAlignment = editorItem == null ? EditorAlignment.Right : editorItem.GetEditorAlignment();
	}
	/// <summary>
	/// Page groups put the glyph on top in Large mode and on the left otherwise; elsewhere the item
	/// decides, with Default and a missing item both mapped to Left.
	/// </summary>
	protected virtual void CalcGlyphLocaton() {
		if(HolderType == ToolbarItemsHolderType.PageGroup) {
			GlyphAlignment = CalcGlyphLocatonInPageGroup();
			return;
		}
		GlyphAlignment = Item == null || Item.GlyphAlignment == Alignment.Default ? Alignment.Left : Item.GlyphAlignment;
	}
	protected virtual Alignment CalcGlyphLocatonInPageGroup() {
		if(CurrentRibbonDisplayMode == RibbonItemDisplayMode.Large) {
			return Alignment.Top;
		}
		return Alignment.Left;
	}
	protected virtual void CalcActualGlyph() {
		ActualGlyphSource = Item?.Glyph;
	}
	protected internal bool IsVerticalToolbar => Item?.Toolbar != null && Item.Toolbar.IsVertical;
	/// <summary>
	/// In a vertical toolbar the separator adds its height, in a horizontal one its width. Example:
	/// 80 by 24 in a vertical toolbar with an 80 by 6 separator gives 80 by 30.
	/// </summary>
	protected virtual Size MeasureOverrideInToolbar(Size availableSize ) {
		if(Calculator == null) return new Size();
		var result = Calculator.CalcSize(availableSize);
		if(ShowSeparator && ElementSeparator != null) {
			if(IsVerticalToolbar) {
				result = new Size(result.Width, result.Height + ElementSeparator.DesiredSize.Height);
			}
			else {
				result = new Size(result.Width + ElementSeparator.DesiredSize.Width, result.Height);
			}
		}
		return result;
	}
	/// <summary>
	/// Rebuilt lazily if missing, so the size and arrange methods always find a calculator.
	/// </summary>
	protected internal ToolbarItemLayoutCalculatorBase Calculator {
		get {
			if(calculator == null) calculator = CreateLayoutCalculator();
			return calculator;
		}
	}
	/// <summary>
	/// Checked in order: a menu holder wins even for editor items, then any editor item, then a
	/// page group, and otherwise the plain toolbar calculator. The item's own HolderType is
	/// consulted here, not this panel's.
	/// </summary>
	protected virtual ToolbarItemLayoutCalculatorBase CreateLayoutCalculator() {
		if(Item != null && Item.HolderType == ToolbarItemsHolderType.Menu) return new ToolbarItemInMenuLayoutCalculator(this);
		if(Item is ToolbarEditorItem) return new ToolbarEditorItemLayoutCalculator(this);
		if(Item != null && Item.HolderType == ToolbarItemsHolderType.PageGroup) return new RibbonPageGroupItemLayoutCalculator(this);
		return new ToolbarItemLayoutCalculator(this);
	}
	/// <summary>
	/// Measures a shown part and returns its desired size; a hidden or missing part is not measured
	/// and gives zero.
	/// </summary>
	protected Size CalcElementSize(Control? element, bool visible, Size availableSize) {
		if(element == null || !visible) return new Size();
		element.Measure(availableSize);
		return element.DesiredSize;
	}
	/// <summary>
	/// In a menu the separator adds its height to the calculator's result.
	/// </summary>
	protected virtual Size MeasureOverrideInMenu(Size availableSize) {
		if(Calculator == null) return new Size();
		var result = Calculator.CalcSize(availableSize);
		if(ShowSeparator && ElementSeparator != null) {
			result = new Size(result.Width, result.Height + ElementSeparator.DesiredSize.Height);
		}
		return result;
	}
	protected virtual void CalcActualMargins() {
		ActualContentMargin = GetActualContentMargin();
		ActualGlyphMargin = GetActualGlyphMargin();
		ActualDescriptionMargin = DescriptionMargin;
		ActualEditorMargin = EditorMargin;
		ActualDropDownArrowMargin = CalcActualDropDownArrowMargin();
		ActualItemShortcutMargin = ItemShortcutMargin;
	}
	protected virtual Thickness CalcActualDropDownArrowMargin() {
		return DropDownArrowMargin;
	}
	protected virtual Thickness GetActualContentMargin() {
		return ContentMargin;
	}
	/// <summary>
	/// Zero when the holder hides the icon strip, so no empty gap is left where the glyph would be.
	/// </summary>
	protected virtual Thickness GetActualGlyphMargin() {
		if(!IsHolderAllowGlyph) {
			return new Thickness();
		}
		return GlyphMargin;
	}
	protected virtual Thickness GetActualGlyphMarginWithSplitArrow() {
		return DropDownArrowMargin;
	}
	/// <summary>
	/// Unlike the three-argument version, this measures the element whatever its visibility.
	/// </summary>
	protected virtual Size CalcElementSize(Control? element, Size availableSize) {
		if(element == null) return new Size();
		element.Measure(availableSize);
		return element.DesiredSize;
	}
	/// <summary>
	/// Page group and toolbar items share the toolbar arrange; menus differ by also placing the
	/// glyph decorator and shortcut.
	/// </summary>
	protected override Size ArrangeOverride(Size finalSize) {
		if(IsInMenu) {
			return ArrangeOverrideInMenu(finalSize);
		}
		return ArrangeOverrideInToolbar(finalSize);
	}
	/// <summary>
	/// Read right after Calculator.LayoutPanel in arrange, so they must hold that call's results.
	/// </summary>
	protected internal Rect BorderBoundsCore { get; set; }
	protected internal Rect ContentBounds { get; set; }
	protected internal Rect ContentAreaBounds { get; set; }
	protected internal Rect GlyphBounds { get; set; }
	protected internal Rect GlyphDecoratorBounds { get; set; }
	protected internal Rect DropDownArrowBounds { get; set; }
	protected internal Rect ItemShortcutBounds { get; set; }
	protected internal Rect DropDownArrowBorderBounds { get; set; }
	protected internal Rect EditorBounds { get; set; }

	protected internal double MenuGlyphWidth {
		get; set;
	}
	protected internal double MenuContentWidth {
		get; set;
	}
	protected internal double MenuItemShortcutWidth {
		get; set;
	}
	protected internal double MenuEditorWidth {
		get; set;
	}
	protected internal double MenuDropDownArrowWidth {
		get; set;
	}
	public BaseEditor? Editor => Control as BaseEditor;
	Control? Control => (this.Item as ToolbarEditorItem)?.Control;
	/// <summary>
	/// Borders are arranged before the parts. The separator sits at the origin: across the full
	/// width at the top in a vertical toolbar, and down the full height at the left otherwise.
	/// </summary>
	protected virtual Size ArrangeOverrideInToolbar(Size finalSize) {		
		Calculator.LayoutPanel(finalSize);
		if(ShowBorder) {
			if(DropDownArrowVisibility == DropDownArrowVisibility.ShowSplitArrow) {
				ElementContentBorder?.Arrange(ContentAreaBounds);
				ElementDropDownArrowBorder?.Arrange(DropDownArrowBorderBounds);
			}
			else {
				ElementBorder?.Arrange(BorderBoundsCore);
			}
		}
		if(ShowContent) {
			ElementContent?.Arrange(ContentBounds);
		}
		if(ShowGlyph) {
			ActualElementGlyph?.Arrange(GlyphBounds);
		}
		if(ShowDropDownArrow) {
			ElementDropDownArrow?.Arrange(DropDownArrowBounds);
		}		
		if(ShowEditor) {
			ElementEditor?.Arrange(EditorBounds); 
		}
		if(ShowSeparator) {
			if(IsVerticalToolbar) {
				ElementSeparator?.Arrange(new(0, 0, finalSize.Width, SeparatorSize.Height));
			} else {
				ElementSeparator?.Arrange(new(0, 0, SeparatorSize.Width, finalSize.Height));
			}
		}
		return finalSize;
	}
	protected virtual bool ContainsElement(Control? element) {
		return (element != null && Children.Contains(element));
	}
	/// <summary>
	/// Same sequence as the toolbar arrange, plus the decorator and shortcut; the separator always
	/// spans the full width at the top.
	/// </summary>
	protected virtual Size ArrangeOverrideInMenu(Size finalSize) {
		Calculator.LayoutPanel(finalSize);
		if(ShowBorder) {
			if(DropDownArrowVisibility == DropDownArrowVisibility.ShowSplitArrow) {
				ElementContentBorder?.Arrange(ContentAreaBounds);
				ElementDropDownArrowBorder?.Arrange(DropDownArrowBorderBounds);
			}
			else {
				ElementBorder?.Arrange(BorderBoundsCore);
			}
		}
		if(ShowContent) {
			ElementContent?.Arrange(ContentBounds);
		}
		if(ShowGlyph) {
			ActualElementGlyph?.Arrange(GlyphBounds);
		}
		if(ShowGlyphDecorator) {
			ElementGlyphDecorator?.Arrange(GlyphDecoratorBounds);
		}
		if(ShowDropDownArrow) {
			ElementDropDownArrow?.Arrange(DropDownArrowBounds);
		}
		if(ShowItemShortcut) {
			ElementItemShortcut?.Arrange(ItemShortcutBounds);
		}		
		if(ShowEditor) {
			ElementEditor?.Arrange(EditorBounds);
		}
		if(ShowSeparator) {
			ElementSeparator?.Arrange(new(0, 0, finalSize.Width, SeparatorSize.Height));
		}
		return finalSize;
	}
	/// <summary>
	/// Recomputes only the separator, for callers whose change affects nothing else, such as which
	/// item comes first.
	/// </summary>
	protected internal virtual void UpdateSeparatorVisibility() {
		ShowSeparator = GetActualShowSeparator();
	}
	/// <summary>
	/// Moves the palette class: removes prev from every current child, then adds next; a null value
	/// on either side skips that step.
	/// </summary>
	protected internal void UpdatePalette(string? prev, string? next) {
		if(prev != null) {
			foreach(Control child in this.Children) {
				child.Classes.Remove(prev);
			}
		}
		if(next != null) {
			foreach(var child in Children) {
				child.Classes.Add(next);
			}
		}
	}
}
