/*
 * Lets the user drag a condition element by its handle onto a logic-operator element inside a
 * Grid, and hands every decision to the grid's ScriptGridViewModel. A pointer press on a handle
 * starts a session: BeginDrag records the element, then DoDragDropAsync runs until the drag ends.
 * During the drag, OnDragOver asks the view model for an effect and marks the operator border
 * under the pointer with a "dragOver" class, and OnDrop passes the target to the view model. The
 * finally block ends the drag and clears the highlight whether the drag completes, is cancelled or
 * throws.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Input;
using Avalonia.Xaml.Interactivity;
using TallaRen.Vesta.Configurator.ViewModels.UserControls;

namespace TallaRen.Vesta.Configurator.Behaviors;

public sealed class ScriptDragDropBehavior : Behavior<Grid>
{
    /// <summary>
    /// At most one border carries the "dragOver" class at a time, because SetHighlight clears the
    /// previous border before it marks a new one.
    /// </summary>
    private Border? lastHighlighted;

    /// <summary>
    /// Resolved on every access, so a changed DataContext is picked up; it is null when the context
    /// is not a ScriptGridViewModel, and then each handler returns early.
    /// </summary>
    private ScriptGridViewModel? ViewModel => AssociatedObject?.DataContext as ScriptGridViewModel;

    protected override void OnAttached()
    {
        base.OnAttached();
        if (AssociatedObject == null) return;
        // Bubble routing lets events raised on any descendant, such as handles and operator
        // borders, reach the grid, with e.Source set to the element that raised them.
        AssociatedObject.AddHandler(InputElement.PointerPressedEvent, OnPointerPressed, RoutingStrategies.Bubble);
        AssociatedObject.AddHandler(DragDrop.DragOverEvent, OnDragOver, RoutingStrategies.Bubble);
        AssociatedObject.AddHandler(DragDrop.DragLeaveEvent, OnDragLeave, RoutingStrategies.Bubble);
        AssociatedObject.AddHandler(DragDrop.DropEvent, OnDrop, RoutingStrategies.Bubble);
    }

    protected override void OnDetaching()
    {
        if (AssociatedObject != null)
        {
            AssociatedObject.RemoveHandler(InputElement.PointerPressedEvent, OnPointerPressed);
            AssociatedObject.RemoveHandler(DragDrop.DragOverEvent, OnDragOver);
            AssociatedObject.RemoveHandler(DragDrop.DragLeaveEvent, OnDragLeave);
            AssociatedObject.RemoveHandler(DragDrop.DropEvent, OnDrop);
        }
        base.OnDetaching();
    }

    private async void OnPointerPressed(object? sender, PointerPressedEventArgs e)
    {
        if (AssociatedObject is not { } grid) return;
        if (ViewModel is not { } vm) return;

        // Presses outside a drag handle, or on a handle whose context is not a condition element,
        // start no drag.
        if (FindDragHandle(e.Source)?.DataContext is not TallaRen.Vesta.Vesta.DB.Entities.ScriptElements.ConditionScriptElement element) return;

        vm.BeginDrag(element, e.GetPosition(grid));

        var data = new DataTransfer();
        // The payload is only a marker text; the dragged element itself is held by the view model
        // as DraggedCondition.
        data.Add(DataTransferItem.Create(DataFormat.Text, "condition-script-element"));

        try
        {
            await DragDrop.DoDragDropAsync(e, data, DragDropEffects.Move);
        }
        finally
        {
            vm.EndDrag();
            SetHighlight(null);
        }
    }

    private void OnDragOver(object? sender, DragEventArgs e)
    {
        if (AssociatedObject is not { } grid) return;
        // Drags with no dragged condition in the view model, such as drags from outside this grid,
        // are ignored.
        if (ViewModel is not { DraggedCondition: not null } vm) return;

        var position = e.GetPosition(grid);
        var border = FindOperatorBorder(e.Source);
        // The target is null when the pointer is not over an operator border; the view model still
        // decides the effect for that case.
        var target = border?.DataContext as TallaRen.Vesta.Vesta.DB.Entities.ScriptElements.LogicOperatorScriptElement;

        var effect = vm.DragOver(target, position);
        e.DragEffects = effect;
        // The border is highlighted only when the view model accepts a move.
        SetHighlight(effect == DragDropEffects.Move ? border : null);
    }

    private void OnDragLeave(object? sender, DragEventArgs e)
    {
        var border = FindOperatorBorder(e.Source);
        // The highlight is cleared only when the element being left resolves to the currently
        // highlighted border, so leaving any other element keeps it.
        if (border != null && border == lastHighlighted)
            SetHighlight(null);
    }

    private void OnDrop(object? sender, DragEventArgs e)
    {
        if (ViewModel is not { DraggedCondition: not null } vm) return;

        var border = FindOperatorBorder(e.Source);
        var target = border?.DataContext as TallaRen.Vesta.Vesta.DB.Entities.ScriptElements.LogicOperatorScriptElement;
        // The target may be null; the view model decides what a drop outside an operator does.
        vm.Drop(target);
        SetHighlight(null);
    }

    private void SetHighlight(Border? border)
    {
        lastHighlighted?.Classes.Remove("dragOver");
        lastHighlighted = border;
        lastHighlighted?.Classes.Add("dragOver");
    }

    private static Border? FindDragHandle(object? source)
    {
        return AncestorBorder(source, "dragHandle");
    }

    private static Border? FindOperatorBorder(object? source)
    {
        return AncestorBorder(source, "operatorGrid");
    }

    private static Border? AncestorBorder(object? source, string className)
    {
        // Walks up the Parent chain starting at the source itself and returns the first Border
        // with the class; an input that is not a StyledElement gives null.
        if (source is not global::Avalonia.StyledElement element) return null;
        var current = element;
        while (current != null)
        {
            if (current is Border border && border.Classes.Contains(className))
                return border;
            current = current.Parent;
        }
        return null;
    }
}
