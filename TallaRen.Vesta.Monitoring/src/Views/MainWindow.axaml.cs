/*
 * Builds the main monitoring window's dynamic parts in code once the XAML has loaded. It gives
 * grid columns their cell controls, fills the named hosts with a status header, status marker and
 * three progress panels, and adds 32 Flag controls that all bind to the view model's Flags word.
 * It also registers two dialog callbacks with ActionManager so other code can show modal windows
 * owned by this window. Marks in the Hide column come back through one handler that updates the
 * MainWindowViewModel and does nothing under any other data context.
 */
using System;
using System.Globalization;

using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.UI.Converters;
using TallaRen.Vesta.Common.UI.Services;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.UI.Managers;
using TallaRen.Vesta.Monitoring.Service;
using TallaRen.Vesta.Monitoring.ViewModels;

using AnimatedImage.Avalonia;

using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Immutable;

using Zenlavo.AvaloniaUI.Controls.Common;
using Zenlavo.AvaloniaUI.Controls.Editors;

namespace TallaRen.Vesta.Monitoring.Views;

internal sealed partial class MainWindow : MxWindow
{
    /// <summary>
    /// Every progress panel turns this resource URI into its own animated source, so each panel
    /// gets a separate instance.
    /// </summary>
    private const string LoadingImageUri = "avares://Monitoring/Resources/loading.gif";

    /// <summary>
    /// Each marker parses this path data. Stretch.Uniform then scales it into the marker's 16×16
    /// box, so the coordinates' size doesn't matter.
    /// </summary>
    private const string StatusMarkerGeometry =
        "M16968.05 2793.47c117.34,0 212.5,95.16 212.5,212.5 0,117.34 -95.16,212.5 -212.5,212.5 -117.34,0 -212.5,-95.16 -212.5,-212.5 0,-117.34 95.16,-212.5 212.5,-212.5z";

    public MainWindow()
    {
        // Must run first, because the named controls used below come from the XAML and are set
        // only by this call.
        InitializeComponent();

        ElementsTree.NodeImageSelector = CreateNodeImageSelector();
        // Each template builds a fresh control per cell and ignores the item. The "Row." bindings
        // inside resolve against the cell's data context.
        HideColumn.CellTemplate = new FuncDataTemplate<object>((_, _) => CreateHideEditor());
        DeviceTypeColumn.CellTemplate = new FuncDataTemplate<object>((_, _) => CreateEnumNameEditor());
        StatusColumn.CellTemplate = new FuncDataTemplate<object>((_, _) => CreateStatusEditor());
        EventTypeColumn.CellTemplate = new FuncDataTemplate<object>((_, _) => CreateEnumNameEditor());
        ArchiveTypeColumn.CellTemplate = new FuncDataTemplate<object>((_, _) => CreateEnumNameEditor());
        // The event and archive element columns share one factory, so both show the element's
        // TextForLoaded.
        EventElementColumn.CellTemplate = new FuncDataTemplate<object>((_, _) => CreateLoadedTextLabel());
        ArchiveElementColumn.CellTemplate = new FuncDataTemplate<object>((_, _) => CreateLoadedTextLabel());

        StatusHeaderHost.Content = CreateStatusHeaderLabel();
        StatusMarkerHost.Content = CreateStatusMarker();
        TextProgressHost.Content = CreateTextProgressPanel();
        EventsProgressHost.Content = CreateEventsProgressPanel();
        DeviceInfoProgressHost.Content = CreateDeviceInfoProgressPanel();

        // The 32 flags of the line, lit from the view model's Flags word.
        for (var number = 1; number <= 32; number++)
        {
            // Each flag gets only its own Number but the whole Flags word by binding, so the flag
            // decides which bit to show.
            var flag = new Flag { Number = number };
            flag.Bind(Flag.FlagsProperty, new Binding(nameof(MainWindowViewModel.Flags)));
            FlagsPanel.Children.Add(flag);
        }

        // ShowDialog: a window shown modal, true when it closes with true. MessageBox: a window
        // shown modal that hands back whatever it closes with (a bool, or the tuple of the auto
        // request options).
        ActionManager.Register(EActionManager.ShowDialog, new Func<Window, Task<bool>>(ShowDialog));
        // Registering here ties both actions to this window as owner from the moment it is
        // constructed.
        ActionManager.Register(EActionManager.MessageBox, new Func<Window, Type, Task<object?>>(ShowDialogWithResult));
    }

    private async Task<bool> ShowDialog(Window dialog) => await dialog.ShowDialog<bool>(this);

    private async Task<object?> ShowDialogWithResult(Window dialog, Type resultType)
    {
        // If the window closes without a result and resultType is typeof(bool), the line below
        // returns false. A tuple type gives a tuple of defaults, and a reference type gives null.
        var result = await dialog.ShowDialog<object?>(this);
        // Like ShowDialog<T>: a window closed without a result gives the type's default.
        return result ?? (resultType.IsValueType ? Activator.CreateInstance(resultType) : null);
    }

    /// <summary>
    /// A mark in the Hide column: the marked element's panel is marked with it (so the filter that
    /// shows only marked elements keeps the path to it), and the commands that depend on marks are
    /// re-evaluated.
    /// </summary>
    private void BaseEditor_OnEditorValueChanged(object? sender, EditorValueChangedEventArgs e)
    {
        if (DataContext is not MainWindowViewModel viewModel)
        {
            return;
        }

        // Only a newly set mark is pushed to parents and children. Clearing a mark skips that, but
        // the three commands below are re-evaluated either way.
        if (e.NewValue is true)
        {
            viewModel.UpdateHideParent();
            viewModel.CheckChildren();
        }

        viewModel.HideCommand.NotifyCanExecuteChanged();
        viewModel.ClearSelectionsCommand.NotifyCanExecuteChanged();
        viewModel.ExportFilterCommand.NotifyCanExecuteChanged();
    }

    private static NodeImageSelector CreateNodeImageSelector() => new();

    private CheckEditor CreateHideEditor()
    {
        var editor = new CheckEditor { HorizontalAlignment = HorizontalAlignment.Center };
        editor.Bind(CheckEditor.IsCheckedProperty, new Binding("Row.Hide"));
        // Handling both Direct and Bubble routes catches the value change however the editor
        // raises it.
        editor.AddHandler(BaseEditor.EditorValueChangedEvent, BaseEditor_OnEditorValueChanged,
            RoutingStrategies.Direct | RoutingStrategies.Bubble);
        return editor;
    }

    private static TextEditor CreateEnumNameEditor()
    {
        // Only the displayed text goes through EnumNameConverter, and no value binding is set
        // here.
        return new TextEditor
        {
            Name = "PART_Editor",
            DisplayTextConverter = new EnumNameConverter()
        };
    }

    private static TextEditor CreateStatusEditor()
    {
        var editor = new TextEditor
        {
            Name = "PART_Editor",
            CornerRadius = new CornerRadius(0),
            Foreground = Brushes.Black
        };
        // Only the background follows Row.StatusPriority. The foreground stays black and the
        // corners square whatever colour the converter gives.
        editor.Bind(TextEditor.BackgroundProperty, new Binding("Row.StatusPriority") { Converter = new StatusColorConverter() });
        return editor;
    }

    private static Label CreateLoadedTextLabel()
    {
        var label = new Label { VerticalContentAlignment = VerticalAlignment.Center };
        label.Bind(ContentControl.ContentProperty, new Binding("Row.Element.TextForLoaded"));
        return label;
    }

    private static Label CreateStatusHeaderLabel() => new() { Content = ResManager.Status };

    private static Avalonia.Controls.Shapes.Path CreateStatusMarker()
    {
        var marker = new Avalonia.Controls.Shapes.Path
        {
            Stroke = new ImmutableSolidColorBrush(0xFF2B2A29),
            StrokeThickness = 2,
            Stretch = Stretch.Uniform,
            Width = 16,
            Height = 16,
            Margin = new Thickness(1),
            Data = Geometry.Parse(StatusMarkerGeometry)
        };
        // The fill binds to the window's MonitoringStatus, not to a row, so the marker's colour
        // tracks the view model while the stroke stays fixed.
        marker.Bind(Avalonia.Controls.Shapes.Shape.FillProperty, new Binding("MonitoringStatus"));
        return marker;
    }

    private static Grid CreateTextProgressPanel() => CreateProgressPanel(ResManager.ProgressGetText);

    private static Grid CreateEventsProgressPanel() => CreateProgressPanel(ResManager.ProgressGetEvents);

    private static Grid CreateDeviceInfoProgressPanel() => CreateProgressPanel(ResManager.ProgressGetDeviceInfo);

    private static Grid CreateProgressPanel(object text)
    {
        // The label goes in column 0 and the animated image in column 1, both sized to content.
        var grid = new Grid { ColumnDefinitions = new ColumnDefinitions("Auto,Auto") };
        grid.Children.Add(new Label { Content = text });

        var image = new Image();
        Grid.SetColumn(image, 1);
        // The library's converter turns the URI string into the animated source, using the
        // invariant culture.
        image.SetValue(ImageBehavior.AnimatedSourceProperty,
            (AnimatedImageSource)new AnimatedImageSourceConverter().ConvertFrom(null, CultureInfo.InvariantCulture, LoadingImageUri));
        grid.Children.Add(image);
        return grid;
    }
}
