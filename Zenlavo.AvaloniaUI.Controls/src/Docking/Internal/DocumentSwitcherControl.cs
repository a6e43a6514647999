/*
 * Lists the dock manager's visible panes in two lists: document panes in one and all other panes
 * in the other, each ordered by most recent activation first. Create calls Initialize, which hooks
 * tunnelling key handlers on the owner window. Alt+Tab, Alt+Up and Alt+Down step through whichever
 * list holds the selection, and Alt+Left or Alt+Right jumps to the other list. A key-up without
 * Alt, or a pointer release on a list, activates the selection and hides the switcher. The private
 * setters leave at most one of SelectedDocument and SelectedPane non-null, and SelectedItem
 * follows whichever was set last.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Metadata;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Interactivity;
using Avalonia.Threading;
using DynamicData;

namespace Zenlavo.AvaloniaUI.Controls.Docking.Internal;

[TemplatePart("PART_Panes", typeof(ListBox))]
[TemplatePart("PART_Documents", typeof(ListBox))]
public class DocumentSwitcherControl : TemplatedControl {
    public static readonly DirectProperty<DocumentSwitcherControl, IEnumerable> DocumentsSourceProperty =
        AvaloniaProperty.RegisterDirect<DocumentSwitcherControl, IEnumerable>(
            nameof(DocumentsSource),
            x => x.DocumentsSource);

    public static readonly DirectProperty<DocumentSwitcherControl, IEnumerable> PanesSourceProperty =
        AvaloniaProperty.RegisterDirect<DocumentSwitcherControl, IEnumerable>(nameof(PanesSource),
            x => x.PanesSource);

    public static readonly StyledProperty<object?> SelectedPaneProperty =
        AvaloniaProperty.Register<DocumentSwitcherControl, object?>(nameof(SelectedPane));

    public static readonly StyledProperty<object?> SelectedDocumentProperty =
        AvaloniaProperty.Register<DocumentSwitcherControl, object?>(nameof(SelectedDocument));

    public static readonly DirectProperty<DocumentSwitcherControl, object?> SelectedItemProperty =
        AvaloniaProperty.RegisterDirect<DocumentSwitcherControl, object?>(nameof(SelectedItem),
            x => x.SelectedItem);

    /// <summary>
    /// Initialize fills these two collections once and the window's Closing handler empties them;
    /// the template's list boxes bind to them through PanesSource and DocumentsSource.
    /// </summary>
    private readonly ObservableCollection<DockPane> panes = [];
    private readonly ObservableCollection<DockPane> documents = [];

    private object? selectedItem;
    private ListBox? partPanes;
    private ListBox? partDocuments;

    /// <summary>
    /// Instances come only from Create, so Initialize has always run and the dock manager is
    /// attached before any handler fires.
    /// </summary>
    private DocumentSwitcherControl() {
    }


    public IEnumerable PanesSource => panes;

    public IEnumerable DocumentsSource => documents;

    public object? SelectedPane {
        get => GetValue(SelectedPaneProperty);
        set => SetValue(SelectedPaneProperty, value);
    }

    public object? SelectedDocument {
        get => GetValue(SelectedDocumentProperty);
        set => SetValue(SelectedDocumentProperty, value);
    }

    public object? SelectedItem {
        get => selectedItem;
        private set => SetAndRaise(SelectedItemProperty, ref selectedItem, value);
    }

    /// <summary>
    /// Every key-up is marked handled. A key-up whose modifiers no longer include Alt, or a
    /// LeftCtrl key-up, commits the current selection.
    /// </summary>
    private void HandleKeyUp(object? sender, KeyEventArgs e) {
        e.Handled = true;
        var isAltPressed = e.KeyModifiers.HasFlag(KeyModifiers.Alt);
        if (!isAltPressed || e.Key == Key.LeftCtrl) {
            CloseCore();
        }
    }

    /// <summary>
    /// Every key-down is marked handled so it does not reach other controls. Shift+Alt+Tab and
    /// Alt+Up step back, Alt+Tab and Alt+Down step forward, and Alt+Left and Alt+Right both switch
    /// lists.
    /// </summary>
    private void HandleKeyDown(object? sender, KeyEventArgs e) {
        e.Handled = true;
        var isAltPressed = e.KeyModifiers.HasFlag(KeyModifiers.Alt);
        var isShiftPressed = e.KeyModifiers.HasFlag(KeyModifiers.Shift);
        if (isAltPressed &&
            e.Key is Key.Tab or Key.Down or Key.Up) {
            if (e.Key == Key.Tab && isShiftPressed) {
                SelectPrev();
            }
            else if (e.Key is Key.Tab or Key.Down) {
                SelectNext();
            }
            else if (e.Key == Key.Up) {
                SelectPrev();
            }
        }
        else if (isAltPressed && e.Key is Key.Left or Key.Right) {
            ChangeSelectedItems();
        }
    }

    /// <summary>
    /// Steps within the document list while a document is selected, and within the pane list
    /// otherwise.
    /// </summary>
    private void SelectNext() {
        if (SelectedDocument is not null) {
            SetSelectedDocument(GetNextItemLoop(documents, SelectedDocument));
        }
        else {
            SetSelectedPane(GetNextItemLoop(panes, SelectedPane));
        }
    }

    private void SelectPrev() {
        if (SelectedDocument is not null) {
            SetSelectedDocument(GetPrevItemLoop(documents, SelectedDocument));
        }
        else {
            SetSelectedPane(GetPrevItemLoop(panes, SelectedPane));
        }
    }

    /// <summary>
    /// Switches lists while keeping the row position, clamped to the other list's last index. For
    /// example, a document at index 4 with three panes selects the pane at index 2. Nothing changes
    /// if the target list is empty.
    /// </summary>
    private void ChangeSelectedItems() {
        if (SelectedDocument is not null) {
            if (panes.Count > 0) {
                var deltaIndex = System.Math.Min(documents.IndexOf(SelectedDocument), panes.Count - 1);
                SetSelectedPane(panes[deltaIndex]);
            }
        }
        else if (documents.Count > 0) {
            var deltaIndex = System.Math.Min(panes.IndexOf(SelectedPane), documents.Count - 1);
            SetSelectedDocument(documents[deltaIndex]);
        }
    }

    /// <summary>
    /// Handlers are detached from the previous template's list boxes before the new ones are found,
    /// so re-templating does not run them twice. Both list boxes share the same three handlers.
    /// </summary>
    protected override void OnApplyTemplate(TemplateAppliedEventArgs e) {
        base.OnApplyTemplate(e);
        if (partDocuments != null) {
            partDocuments.SelectionChanged -= Panes_OnSelectionChanged;
            partDocuments.PointerReleased -= Panes_OnPointerReleased;
            partDocuments.Loaded -= Panes_OnLoaded;
        }

        if (partPanes != null) {
            partPanes.SelectionChanged -= Panes_OnSelectionChanged;
            partPanes.PointerReleased -= Panes_OnPointerReleased;
            partPanes.Loaded -= Panes_OnLoaded;
        }

        partDocuments = e.NameScope.Find<ListBox>("PART_Documents");
        if (partDocuments != null) {
            partDocuments.SelectionChanged += Panes_OnSelectionChanged;
            partDocuments.PointerReleased += Panes_OnPointerReleased;
            partDocuments.Loaded += Panes_OnLoaded;
        }

        partPanes = e.NameScope.Find<ListBox>("PART_Panes");
        if (partPanes != null) {
            partPanes.SelectionChanged += Panes_OnSelectionChanged;
            partPanes.PointerReleased += Panes_OnPointerReleased;
            partPanes.Loaded += Panes_OnLoaded;
        }
    }

    /// <summary>
    /// Copies a list box's existing selection into the control's properties when the list box
    /// loads, so the matching row also gets focus.
    /// </summary>
    private void Panes_OnLoaded(object? sender, RoutedEventArgs e) {
        if (sender is not SelectingItemsControl listBox || listBox.SelectedItem is null) {
            return;
        }

        UpdateSelectedItems(listBox, listBox.SelectedItem);
    }

    /// <summary>
    /// Ignores changes that add nothing, and any change before the control is loaded; only the
    /// first added item is used.
    /// </summary>
    private void Panes_OnSelectionChanged(object? sender, SelectionChangedEventArgs e) {
        if (sender is not ItemsControl listBox || e.AddedItems.Count is 0 || IsLoaded is false) {
            return;
        }

        UpdateSelectedItems(listBox, e.AddedItems[0]!);
    }

    /// <summary>
    /// A DocumentPane goes to SelectedDocument and anything else to SelectedPane. The row's
    /// container in the given list box then takes focus.
    /// </summary>
    private void UpdateSelectedItems(ItemsControl listBox, object item) {
        if (item is DocumentPane) {
            SetSelectedDocument(item);
        }
        else {
            SetSelectedPane(item);
        }

        if (item != null) {
            var control = listBox.ContainerFromItem(item);
            control?.Focus();
        }
    }

    /// <summary>
    /// The attached dock manager is read back later by CloseCore and OnDeactivated. The key
    /// handlers use tunnel routing, so they see keys before the focused element does. The initial
    /// selection is the active document if there is one; otherwise it is the document with the
    /// earliest activation time; failing that, the active item or the earliest-activated pane. When
    /// a key event opened the switcher, one step is taken at once. For example, Alt+Tab moves from
    /// the active document at index 0 to index 1.
    /// </summary>
    private void Initialize(Window owner, DockManager dockManager, KeyEventArgs? e = null) {
        DockManager.SetDockManager(this, dockManager);
        owner.Deactivated += OnDeactivated;
        owner.AddHandler(InputElement.KeyDownEvent, HandleKeyDown, RoutingStrategies.Tunnel);
        owner.AddHandler(InputElement.KeyUpEvent, HandleKeyUp, RoutingStrategies.Tunnel);

        var items = dockManager.EnumerateVisibleItems<DockPane>()
            .Where(x => x.ShowInDocumentSwitcher)
            .OrderByDescending(x => x.LastActivationDateTime)
            .ToArray();

        documents.AddRange(items.OfType<DocumentPane>());
        panes.AddRange(items.Where(x => x is not DocumentPane));

        if (dockManager.ActiveDockItem is DocumentPane doc) {
            SetSelectedDocument(doc);
        }
        else {
            var lastFoundDoc = documents.OrderBy(x => x.LastActivationDateTime).FirstOrDefault();
            if (lastFoundDoc is not null) {
                SetSelectedDocument(lastFoundDoc);
            }
            else {
                var lastFoundPane = dockManager.ActiveDockItem ??
                                    panes.OrderBy(x => x.LastActivationDateTime).FirstOrDefault();
                SetSelectedPane(lastFoundPane);
            }
        }

        if (e is not null) {
            if (e.KeyModifiers.HasFlag(KeyModifiers.Shift)) {
                SelectPrev();
            }
            else {
                SelectNext();
            }
        }
    }

    private void Panes_OnPointerReleased(object? sender, PointerReleasedEventArgs e) {
        CloseCore();
    }

    /// <summary>
    /// Activates the selected document, or the selected pane when no document is selected, before
    /// asking the dock manager to hide the switcher.
    /// </summary>
    private void CloseCore() {
        var dockManager = DockManager.GetDockManager(this);
        if ((SelectedDocument ?? SelectedPane) is DockPane pane) {
            dockManager.Activate(pane);
        }

        dockManager.HideDocumentSwitcher();
    }

    private void OnDeactivated(object? sender, EventArgs e) {
        // Hiding is queued on the UI thread instead of running inside the Deactivated handler. The
        // null-conditional skips hiding when no dock manager is attached.
        Dispatcher.UIThread.Post(() => { DockManager.GetDockManager(this)?.HideDocumentSwitcher(); });
    }

    /// <summary>
    /// Clears the pane selection first so the two selections stay exclusive. SetSelectedPane
    /// mirrors this the other way round.
    /// </summary>
    private void SetSelectedDocument(object? document) {
        SelectedPane = null;
        SelectedItem = SelectedDocument = document;
    }

    private void SetSelectedPane(object? pane) {
        SelectedDocument = null;
        SelectedItem = SelectedPane = pane;
    }

    public static DocumentSwitcherControl Create(DocumentSwitcherWindow window, DockManager dockManager,
        KeyEventArgs? e) {
        var control = new DocumentSwitcherControl();
        control.Initialize(window, dockManager, e);

        // Emptying both collections on Closing also empties the list boxes bound to them.
        window.Closing += (s, a) => {
            control.documents.Clear();
            control.panes.Clear();
        };

        return control;
    }

    /// <summary>
    /// Wraps from the last item to the first. A current value not in the list gives IndexOf -1, so
    /// the first item is returned.
    /// </summary>
    internal static object? GetNextItemLoop(IList items, object? current) {
        var index = items.IndexOf(current) + 1;
        if (index >= items.Count) {
            index = 0;
        }

        return items[index];
    }

    /// <summary>
    /// Wraps from the first item to the last. A current value not in the list gives index -2, so
    /// the last item is returned.
    /// </summary>
    internal static object? GetPrevItemLoop(IList items, object? current) {
        var index = items.IndexOf(current) - 1;
        if (index < 0) {
            index = items.Count - 1;
        }

        return items[index];
    }
}
