/*
 * An ItemsControl that shows the items of a RibbonPageGroup and wraps every item in a container
 * made by a ToolbarItemContainerGenerator, which is created on first use. Any change to the Items
 * collection makes the page group reset its navigation and then refresh its ribbon layout and
 * layout panel. The command layout value is passed from this control to its items panel, both when
 * the panel is assigned and when the property changes, and to each container as it is prepared.
 * The PART_DropDownButton template part is stored once the template is applied.
 */
#nullable enable

using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Layout;
using Zenlavo.AvaloniaUI.Controls.Bars;
using Zenlavo.AvaloniaUI.Controls.Bars.Internal;
using System;
using System.Collections.Specialized;

namespace Zenlavo.AvaloniaUI.Controls.Ribbon.Internal;
public class RibbonPageGroupControl : ItemsControl {
    /// <summary>
    /// Shares RibbonControl's command layout property with a Classic default. The setter callback
    /// does nothing, so the value changes only through the internal RibbonCommandLayout setter.
    /// </summary>
    public static readonly DirectProperty<RibbonPageGroupControl, RibbonCommandLayout> RibbonCommandLayoutProperty =
        RibbonControl.CommandLayoutProperty.AddOwner<RibbonPageGroupControl>(
            g => g.RibbonCommandLayout,
            (g, value) => { }, 
            RibbonCommandLayout.Classic);

    /// <summary>
    /// A command layout change invalidates measure, because the layout affects how items are sized.
    /// </summary>
    static RibbonPageGroupControl () { 
        Layoutable.AffectsMeasure<RibbonPageGroupControl> (RibbonCommandLayoutProperty);
    } 

    public RibbonPageGroupControl (RibbonPageGroup pageGroup) {
        PageGroup = pageGroup;
        Items.CollectionChanged += ItemsCollectionChanged;
    }

    /// <summary>
    /// Runs for every kind of collection change, always resetting navigation before the two layout
    /// updates.
    /// </summary>
    protected void ItemsCollectionChanged (object? sender, NotifyCollectionChangedEventArgs e) {
        PageGroup.ResetNavigation ();
        PageGroup.UpdateRibbonLayout ();
        PageGroup.UpdateLayoutPanel();
    }

    protected override void OnPropertyChanged (AvaloniaPropertyChangedEventArgs change) {
        if (change.Property == ItemsSourceProperty) {
            OnItemsSourcePropertyChanged (change);
        }
        else if (change.Property == RibbonCommandLayoutProperty) {
            OnCommandLayoutChanged (change);
        }
        base.OnPropertyChanged (change);
    }

    private void OnItemsSourcePropertyChanged (AvaloniaPropertyChangedEventArgs change) {           
        // The explicit foreach cast requires every realized container to be a ToolbarItem. Only
        // generated containers have their generated item cleared.
        foreach(ToolbarItem item in GetRealizedContainers()) {
            if(item.IsGeneratedContainer) {
                item.ClearGeneratedItem();
            }
        }
    }

    internal RibbonPageGroup PageGroup { get; set; }

    public static readonly DirectProperty<RibbonPageGroupControl, bool> IsDropDownButtonVisibleProperty =
        AvaloniaProperty.RegisterDirect<
            RibbonPageGroupControl, bool> (nameof(IsDropDownButtonVisible),
            o => o.IsDropDownButtonVisible);

    private bool mIsDropDownButtonVisible;
    public bool IsDropDownButtonVisible {
        get => mIsDropDownButtonVisible;
        internal set => SetAndRaise (IsDropDownButtonVisibleProperty, ref mIsDropDownButtonVisible, value);
    }
    private RibbonCommandLayout ribbonCommandLayout;
    public RibbonCommandLayout RibbonCommandLayout {
        get => ribbonCommandLayout;
        internal set => SetAndRaise (RibbonCommandLayoutProperty, ref ribbonCommandLayout, value);
    }
    IContainerGenerator containerGenerator;
    internal IContainerGenerator ContainerGenerator {
        get {
            // Created lazily and bound to PageGroup, so PageGroup must already be set, which the
            // constructor does.
            return containerGenerator ?? (containerGenerator = new ToolbarItemContainerGenerator (this, PageGroup));
        }
    }

    RibbonPageGroupItemsPanel panelCore;
    protected internal RibbonPageGroupItemsPanel PanelCore {
        get { return panelCore; }
        set {
            // Reassigning the same panel does nothing. A new panel is given the current command
            // layout.
            if(PanelCore == value)
                return;
            panelCore = value;
            OnPanelChanged();
        }
    }
    void OnPanelChanged() {
        if(PanelCore != null)
            PanelCore.RibbonCommandLayout = RibbonCommandLayout;
    }

    /// <summary>
    /// Every item gets a fresh container, including items that are already controls, all with the
    /// default recycle key.
    /// </summary>
    protected override bool NeedsContainerOverride (object item, int index, out object recycleKey) {
        recycleKey = DefaultRecycleKey;
        return true;
    }
    protected override Control CreateContainerForItemOverride (object item, int index, object recycleKey) {
        return ContainerGenerator.CreateContainer(item);
    }
    protected override void ClearContainerForItemOverride (Control container) {
        ContainerGenerator.ClearContainer(container);
    }
    protected internal virtual void SetItemsManager(ToolbarManager manager) {
        ToolbarItemsHelper.SetItemsManager(PageGroup.Items, ContainerGenerator, manager);
    }
    public ToolbarItem? GetItem(int index) {
        return ToolbarItemsHelper.GetItem(ContainerGenerator, PageGroup.Items, index);
    }
    public int IndexOf(ToolbarItem? ti) {
        return ToolbarItemsHelper.IndexOf(ContainerGenerator, PageGroup.Items, ti);
    }
    /// <summary>
    /// Only the panel gets the new value here. Containers take the layout when they are next
    /// prepared.
    /// </summary>
    void OnCommandLayoutChanged (AvaloniaPropertyChangedEventArgs change) {
        if(PanelCore != null)
            PanelCore.RibbonCommandLayout = change.GetNewValue<RibbonCommandLayout>();
    }
    protected override void PrepareContainerForItemOverride (Control container, object item, int index) {
        base.PrepareContainerForItemOverride (container, item, index);
        if(container is ToolbarItem ti)
            ti.RibbonCommandLayout = this.RibbonCommandLayout;
    }
    internal RibbonSimplifiedPageGroupDropDownButton? SimplifiedPageGroupDropDownButton { get; private set; }

    protected override void OnApplyTemplate (TemplateAppliedEventArgs e) {
        base.OnApplyTemplate (e);
        // A missing part leaves the property null. A part of another type makes the cast throw.
        SimplifiedPageGroupDropDownButton = (RibbonSimplifiedPageGroupDropDownButton)e.NameScope.Find("PART_DropDownButton");
    }
}
