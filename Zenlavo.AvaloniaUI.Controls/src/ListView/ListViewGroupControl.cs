/*
 * Keeps a group row's expand state and indentation in step with its ListViewGroupData. Changes
 * flow both ways. When the data object reports a change to IsExpanded or Level, the control
 * updates itself. When the control's own IsExpanded changes, it asks the owning list view to
 * expand or collapse the group at ItemIndex, unless the data's IsLockUpdate is set, and then
 * copies the state back into the data. ActualIndent is always LevelIndent multiplied by the data's
 * Level.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Zenlavo.AvaloniaUI.Controls.ListView.Data;
using System.ComponentModel;
using ModifierKeys = Avalonia.Input.KeyModifiers;
using Zenlavo.AvaloniaUI.Controls.ListView.Visuals;
namespace Zenlavo.AvaloniaUI.Controls.ListView;
public class ListViewGroupControl : ListViewItemControl {
    /// <summary>
    /// Width of one nesting level; the shown indent is derived from it and kept in actualIndent.
    /// </summary>
    private double levelIndent;
    private double actualIndent;
    private ListViewGroupData groupData;
    private bool isExpanded;
    public ListViewGroupControl() {
        // The constructor creates its own data object and subscribes to it; a GroupData assigned
        // later is subscribed in the setter.
        this.groupData = new ListViewGroupData(this);
        this.groupData.PropertyChanged += GroupDataOnPropertyChanged;
    }
    public static readonly DirectProperty<ListViewGroupControl, bool> IsExpandedProperty =
        AvaloniaProperty.RegisterDirect<ListViewGroupControl, bool>(
            nameof(IsExpanded),
            o => o.IsExpanded,
            (o, v) => o.IsExpanded = v);
    public static readonly DirectProperty<ListViewGroupControl, ListViewGroupData> GroupDataProperty =
        AvaloniaProperty.RegisterDirect<ListViewGroupControl, ListViewGroupData>(
            nameof(GroupData),
            o => o.GroupData,
            (o, v) => o.GroupData = v);
    public static readonly DirectProperty<ListViewGroupControl, double> ActualIndentProperty =
        AvaloniaProperty.RegisterDirect<ListViewGroupControl, double>(
            nameof(ActualIndent),
            o => o.ActualIndent);
    public static readonly DirectProperty<ListViewGroupControl, double> LevelIndentProperty =
        AvaloniaProperty.RegisterDirect<ListViewGroupControl, double>(
            nameof(LevelIndent),
            o => o.LevelIndent,
            (o, v) => o.LevelIndent = v);
    public double LevelIndent {
        get => this.levelIndent;
        set => SetAndRaise(LevelIndentProperty, ref this.levelIndent, value);
    }
    public double ActualIndent {
        get => this.actualIndent;
        private set => SetAndRaise(ActualIndentProperty, ref this.actualIndent, value);
    }
    public ListViewGroupData GroupData {
        get => this.groupData;
        set {
            var oldData = this.groupData;
            // SetAndRaise returns false when the same object is assigned again, so the handler is
            // never subscribed twice to one data object.
            if(!SetAndRaise(GroupDataProperty, ref this.groupData, value))
                return;
            if(oldData != null)
                oldData.PropertyChanged -= GroupDataOnPropertyChanged;
            if(value != null)
                value.PropertyChanged += GroupDataOnPropertyChanged;
        }
    }
    public bool IsExpanded {
        get => this.isExpanded;
        set => SetAndRaise(IsExpandedProperty, ref this.isExpanded, value);
    }
    /// <summary>
    /// Only the "IsExpanded" and "Level" property names are acted on; other data changes are
    /// ignored.
    /// </summary>
    void GroupDataOnPropertyChanged(object sender, PropertyChangedEventArgs e) {
        if(e.PropertyName == "IsExpanded")
            OnGroupDataIsExpandedChanged();
        if(e.PropertyName == "Level")
            OnIndentChanged();
    }
    private void OnGroupDataIsExpandedChanged() {
        this.IsExpanded = this.GroupData.IsExpanded;
    }
    protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change) {
        base.OnPropertyChanged(change);
        if(change.Property == LevelIndentProperty)
            OnIndentChanged();
        else if(change.Property == IsExpandedProperty)
            OnIsExpandedChanged(change);
        else if(change.Property == BoundsProperty) {
            _ = change.GetNewValue<Rect>().X;
        }
    }
    private void OnIndentChanged() {
        // Recomputed when either LevelIndent or the data's Level changes, e.g. LevelIndent 16 and
        // Level 2 give 32, Level 0 gives 0.
        this.ActualIndent = this.LevelIndent * this.GroupData.Level;
    }
    private void OnIsExpandedChanged(AvaloniaPropertyChangedEventArgs change) {
        // With IsLockUpdate set, the list view is not asked to expand or collapse, but the state
        // is still copied into the data below.
        if(!this.GroupData.IsLockUpdate)
            UpdateListViewGroupExpandState();
        // Because SetAndRaise raises nothing for an unchanged value, the control's own property
        // stops any repeated round trip once both sides agree.
        this.GroupData.IsExpanded = this.IsExpanded;
    }
    protected internal ToggleButton? ExpandButton { get; private set; }
    protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
        base.OnApplyTemplate(e);
        // Find returns null when the template has no such part, so ExpandButton stays nullable.
        ExpandButton = e.NameScope.Find<ToggleButton>("PART_ExpandButton");
    }
    private void UpdateListViewGroupExpandState() {
        // Without an owning list view there is nothing to expand or collapse.
        if(this.ListViewControl == null)
            return;
        if(this.IsExpanded)
            this.ListViewControl.ExpandGroup(this.ItemIndex);
        else
            this.ListViewControl.CollapseGroup(this.ItemIndex);
    }
}
