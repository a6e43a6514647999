/*
 * Builds the whole control's visual tree in code and assigns it to Content. The tree is a fixed
 * 450 by 332 grid inside a Viewbox, so every margin and size below is in design units and scales
 * uniformly with the control. The left column holds the title, four LEDs, the reset button, a
 * section view and a logo. The right column holds a rounded status panel above four LED-section
 * cells. Small static helpers build the repeated separators, captions, LED rows and section cells.
 * Every element takes its state and commands through bindings to paths on the DataContext
 * (Section1, LedN, KeyN and the Click/Touch commands). One circle geometry from resources is
 * shared by several paths.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Shapes;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Media.Immutable;
using Avalonia.Xaml.Interactions.Core;
using Avalonia.Xaml.Interactivity;
using TallaRen.Vesta.Configurator.Views.Keyboadrs.Base;
using Icons = TallaRen.Vesta.Common.UI.Icons;
using Path = Avalonia.Controls.Shapes.Path;

namespace TallaRen.Vesta.Configurator.Views.Keyboadrs.DCWF;

internal sealed partial class DCWFUserControl : UserControl
{
    /// <summary>
    /// Resource key that FindCircleGeometry looks up, first through this control's resource chain
    /// and then through the application's resources.
    /// </summary>
    private const string CirclePathKey = "СirclePath";

    /// <summary>
    /// SVG-style path markup parsed with Geometry.Parse when the layout is built. The Path that
    /// draws it uses Stretch.Uniform, so the absolute offsets in the coordinates do not matter: the
    /// shape is scaled to its box.
    /// </summary>
    private const string CrossedSpeakerPath =
        "M2598.1-1150.6h-26.3v43.1l26.8-0.5l58.4,36.2v-116.4L2598.1-1150.6z M2643.3-1149.5l4,4l-16.2,16.2l14.7,14.7 " +
        "l-4,4l-14.7-14.7l-14.2,14.2l-4-4l14.2-14.2l-15.8-15.8l4-4l15.8,15.8L2643.3-1149.5z";

    /// <summary>
    /// The brushes are static and immutable, so one instance is shared by every element and every
    /// control instance. The colour constants are ARGB with alpha in the top byte.
    /// </summary>
    private static readonly IBrush BackgroundBrush = new ImmutableSolidColorBrush(0xFFD9DADA);
    private static readonly IBrush DarkBrush = new ImmutableSolidColorBrush(0xFF2B2A29);
    private static readonly IBrush PanelBrush = new ImmutableSolidColorBrush(0xFF898989);
    private static readonly IBrush LightBrush = new ImmutableSolidColorBrush(0xFFFEFEFE);
    private static readonly IBrush SoundOffBrush = new ImmutableSolidColorBrush(0xFFFFED00);
    private static readonly IBrush TouchMemoryBrush = new ImmutableSolidColorBrush(0xFF009846);
    private static readonly IBrush TransparentWhiteBrush = new ImmutableSolidColorBrush(0x00FFFFFF);

    private static readonly FontFamily ArialFont = new("Arial");

    /// <summary>
    /// The order matters: index i is bound to Led{firstLed + i} in LedsSectionCell. The eleven
    /// entries give the stride of 11 between the firstLed arguments passed to the four cells.
    /// </summary>
    private static readonly AvaloniaProperty[] SectionLedProperties =
    {
        DCWFLedsSection.Led1Property,
        DCWFLedsSection.Led2Property,
        DCWFLedsSection.Led3Property,
        DCWFLedsSection.Led4Property,
        DCWFLedsSection.Led5Property,
        DCWFLedsSection.Led6Property,
        DCWFLedsSection.Led7Property,
        DCWFLedsSection.Led8Property,
        DCWFLedsSection.Led9Property,
        DCWFLedsSection.Led10Property,
        DCWFLedsSection.Led11Property,
    };

    /// <summary>
    /// Creates all elements, bindings and behaviors and replaces Content. Parts that must be
    /// referenced from two places, the leakage path, the key image and the status panel, are built
    /// first as locals and inserted into the tree later.
    /// </summary>
    private void BuildLayout()
    {
        // Resolved once and reused as Data for every circle below. If the resource is missing or
        // is not a Geometry, this is null and those paths draw nothing.
        var circle = FindCircleGeometry();

        // Built ahead of the tree so a click behavior can be attached to it. It sits in the status
        // panel's second row, in the same cell as the bound Ellipse, and is added after it so it
        // draws on top. Its fill follows Section1.LeakageDevicesStatusColor.
        var leakagePath = new Path
        {
            [Grid.ColumnProperty] = 0,
            Stroke = DarkBrush,
            StrokeThickness = 2,
            [!Shape.FillProperty] = new Binding("Section1.LeakageDevicesStatusColor") { UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged },
            Stretch = Stretch.Uniform,
            Data = circle,
            Margin = new Thickness(9.3, 3.1, 1.1, 2.3),
        };
        // A pointer press on the leakage indicator runs ClickSectionCommand with the bound
        // Section1 object as its parameter.
        AddPointerPressedCommand(leakagePath, "ClickSectionCommand", "Section1");

        // Built ahead of the tree for the same reason as the leakage path; it is placed over the
        // green circle in the status panel's third column.
        var keyImage = new Image
        {
            Source = Icons.Element.Key,
            Margin = new Thickness(14.8, 5, 5.2, 2.5),
        };
        // No parameter path is given, so TouchMemoryCommand is invoked with no command parameter.
        AddPointerPressedCommand(keyImage, "TouchMemoryCommand");

        // The star rows sum to 330 against the 332-unit height, so each row gets about its own
        // number in units. For example, row 6 (158*) gives the section view about 159 units. The
        // thin 2*, 4* and 3* rows exist only to hold separators.
        var leftPanel = new Grid
        {
            [Grid.ColumnProperty] = 0,
            RowDefinitions = new RowDefinitions("35*,2*,64*,4*,29*,4*,158*,3*,31*"),
            Children =
            {
                new Grid
                {
                    // The title cell is row 0, the 35* band at the top.
                    [Grid.RowProperty] = 0,
                    Children =
                    {
                        new TextBlock
                        {
                            FontSize = 16.4,
                            Foreground = DarkBrush,
                            FontWeight = FontWeight.Bold,
                            FontFamily = ArialFont,
                            TextAlignment = TextAlignment.Center,
                            VerticalAlignment = VerticalAlignment.Center,
                            Text = "DC-WF",
                        },
                    },
                },
                Separator(Grid.RowProperty, 1, new Thickness(4.3, 0, 3, 0)),
                new Grid
                {
                    [Grid.RowProperty] = 2,
                    RowDefinitions = new RowDefinitions("*,*,*,*"),
                    Children =
                    {
                        LedRow(0, "6*,25*", "LedFire", new Thickness(4.7, 4, 1, 1),
                            Caption(new Thickness(0.7, 3.7, 0, 0), "ПОЖАР", 9.5, DarkBrush)),
                        LedRow(1, "6*,25*", "LedPowerAll", new Thickness(4.6, 3, 1, 0.7),
                            Caption(new Thickness(0.7, 2.9, 0, 0), "Питание", 9.5, DarkBrush)),
                        LedRow(2, "6*,25*", "LedFail", new Thickness(4.6, 3, 1, 0.7),
                            Caption(new Thickness(0.7, 2.9, 0, 0), "Неисправность", 9.5, DarkBrush, condensed: true)),
                        LedRow(3, "6*,25*", "LedAutoOff", new Thickness(4.6, 3, 1, 0.7),
                            Caption(new Thickness(1.5, 2.3, 0, 0), "Автоматика откл.", 9.5, DarkBrush, condensed: true)),
                    },
                },
                Separator(Grid.RowProperty, 3, new Thickness(4.4, 1.2, 2.7, 1.2)),
                new Grid
                {
                    [Grid.RowProperty] = 4,
                    ColumnDefinitions = new ColumnDefinitions("14*,17*"),
                    Children =
                    {
                        new ButtonReset
                        {
                            // The button is told not to show its own text; the caption is drawn by
                            // the TextBlock in the neighbouring 17* column instead. Its key and
                            // click command come from KeyReset and ClickKeyCommand.
                            Margin = new Thickness(11.3, 0, 9.2, 1),
                            VerticalAlignment = VerticalAlignment.Center,
                            [!ButtonReset.ClickKeyProperty] = new Binding("ClickKeyCommand"),
                            [!ButtonReset.KeyProperty] = new Binding("KeyReset"),
                            ShowText = false,
                        },
                        new Grid
                        {
                            [Grid.ColumnProperty] = 1,
                            Margin = new Thickness(2.3, 0, 0, 0.5),
                            Children =
                            {
                                new TextBlock
                                {
                                    FontSize = 10,
                                    Foreground = DarkBrush,
                                    FontWeight = FontWeight.Bold,
                                    FontFamily = ArialFont,
                                    VerticalAlignment = VerticalAlignment.Center,
                                    Text = "СБРОС",
                                },
                            },
                        },
                    },
                },
                Separator(Grid.RowProperty, 5, new Thickness(4.3, 1, 3.2, 1.1)),
                new DCWFSection
                {
                    [Grid.RowProperty] = 6,
                    [!DCWFSection.SectionProperty] = new Binding("Section1"),
                    [!DCWFSection.ClickSectionProperty] = new Binding("ClickSectionCommand"),
                },
                Separator(Grid.RowProperty, 7, new Thickness(4.3, 1, 3.2, 1.1)),
                new Grid
                {
                    [Grid.RowProperty] = 8,
                    Margin = new Thickness(25, 5, 21, 9),
                    Children =
                    {
                        new Image
                        {
                            // MinHeight keeps the logo from collapsing below 50 units if the 31*
                            // row would give it less room.
                            Source = Icons.Application.LogoMelradex,
                            MinHeight = 50,
                        },
                    },
                },
            },
        };

        // Three columns in the ratio 105:88:151 of the bordered box's width. The box is placed in
        // the right panel's top row, so it is declared before the right panel that refers to it.
        var statusPanel = new Grid
        {
            ColumnDefinitions = new ColumnDefinitions("105*,88*,151*"),
            Children =
            {
                new Grid
                {
                    // Three indicator rows share the height 16:16:15, and the trailing 3* row
                    // stays empty as bottom padding.
                    [Grid.ColumnProperty] = 0,
                    RowDefinitions = new RowDefinitions("16*,16*,15*,3*"),
                    Children =
                    {
                        LedRow(0, "*,4*", "LedBlock", new Thickness(8.2, 2, 0, 0.7),
                            Caption(new Thickness(1.6, 4, 0, 0), "Отключение", 9.3, LightBrush)),
                        new Grid
                        {
                            [Grid.RowProperty] = 1,
                            ColumnDefinitions = new ColumnDefinitions("*,4*"),
                            Children =
                            {
                                new Ellipse
                                {
                                    // The status-element ellipse is drawn first; the leakage path
                                    // added next to it in the same column draws over it.
                                    [Grid.ColumnProperty] = 0,
                                    Margin = new Thickness(8.3, 2.1, 0.1, 1.3),
                                    [!Shape.FillProperty] = new Binding("Section1.StatusElement"),
                                },
                                leakagePath,
                                Caption(new Thickness(1.8, 2.9, 0, 0), "Утечка/уровень", 9.3, LightBrush),
                            },
                        },
                        new Grid
                        {
                            [Grid.RowProperty] = 2,
                            ColumnDefinitions = new ColumnDefinitions("*,4*"),
                            Children =
                            {
                                new Path
                                {
                                    // The sound-off indicator has a fixed fill and no binding, so
                                    // it always shows the same colour.
                                    [Grid.ColumnProperty] = 0,
                                    Stroke = DarkBrush,
                                    StrokeThickness = 2.3,
                                    Fill = SoundOffBrush,
                                    Stretch = Stretch.Uniform,
                                    Margin = new Thickness(9.3, 2.3, 1.1, 2.1),
                                    Data = circle,
                                },
                                Caption(new Thickness(1.8, 3.1, 0, 0), "Звук отключен", 9.3, LightBrush),
                            },
                        },
                    },
                },
                new Grid
                {
                    [Grid.ColumnProperty] = 1,
                    RowDefinitions = new RowDefinitions("16*,16*,15*,3*"),
                    Children =
                    {
                        LedRow(0, "13*,68*", "LedLineFail1", new Thickness(1, 2, 0, 0.6),
                            Caption(new Thickness(4.6, 4.1, 0, 0), "Неиспр. лин. 1", 9.3, LightBrush)),
                        LedRow(1, "13*,68*", "LedLineFail2", new Thickness(1, 2, 0, 1.3),
                            Caption(new Thickness(4.6, 3.5, 0, 0), "Неиспр. лин. 2", 9.3, LightBrush)),
                        LedRow(2, "13*,68*", "LedPowerOwnFail", new Thickness(1, 2, 0, 0),
                            Caption(new Thickness(4.6, 2.2, 0, 0), "Неиспр. ИБП", 9.3, LightBrush)),
                    },
                },
                new Grid
                {
                    [Grid.ColumnProperty] = 2,
                    ColumnDefinitions = new ColumnDefinitions("64*,87*"),
                    Children =
                    {
                        new Grid
                        {
                            // The green circle and the key image share this single-cell grid, and
                            // the image is added last so it is on top. The circle's large bottom
                            // margin and left alignment shrink and pin it to the upper left, while
                            // Uniform stretch keeps it round.
                            [Grid.ColumnProperty] = 0,
                            Children =
                            {
                                new Path
                                {
                                    Stroke = DarkBrush,
                                    StrokeThickness = 2.3,
                                    Fill = TouchMemoryBrush,
                                    Stretch = Stretch.Uniform,
                                    Margin = new Thickness(7.1, 3, 0, 36),
                                    HorizontalAlignment = HorizontalAlignment.Left,
                                    VerticalAlignment = VerticalAlignment.Stretch,
                                    Data = circle,
                                },
                                keyImage,
                            },
                        },
                        new Grid
                        {
                            [Grid.ColumnProperty] = 1,
                            RowDefinitions = new RowDefinitions("13*,37*"),
                            Children =
                            {
                                new Grid
                                {
                                    // Only row 1 (37* of 50*) is used; row 0 is left empty so the
                                    // test button and speaker icon sit in the lower part of the
                                    // column.
                                    [Grid.RowProperty] = 1,
                                    Margin = new Thickness(0, 1, 0, 0),
                                    ColumnDefinitions = new ColumnDefinitions("*,*"),
                                    Children =
                                    {
                                        new Grid
                                        {
                                            [Grid.ColumnProperty] = 0,
                                            Margin = new Thickness(3.7, -0.3, 6.9, 3.8),
                                            Children =
                                            {
                                                new ButtonTest
                                                {
                                                    // The test button is wired like the reset button,
                                                    // through its own key property and the shared
                                                    // ClickKeyCommand.
                                                    [!ButtonTest.KeyProperty] = new Binding("KeyTest"),
                                                    [!ButtonTest.ClickKeyProperty] = new Binding("ClickKeyCommand"),
                                                },
                                            },
                                        },
                                        new Grid
                                        {
                                            [Grid.ColumnProperty] = 1,
                                            Margin = new Thickness(4.3, 0, 5.5, 3.6),
                                            Children =
                                            {
                                                new Path
                                                {
                                                    // The three layers build one icon in draw order: an
                                                    // outlined circle, a dark filled circle inset by 4,
                                                    // and the speaker glyph inset by 8 on top.
                                                    Stretch = Stretch.Uniform,
                                                    Fill = TransparentWhiteBrush,
                                                    Stroke = DarkBrush,
                                                    StrokeThickness = 2.3,
                                                    Data = circle,
                                                },
                                                new Path
                                                {
                                                    Stretch = Stretch.Uniform,
                                                    Fill = DarkBrush,
                                                    Margin = new Thickness(4),
                                                    Data = circle,
                                                },
                                                new Grid
                                                {
                                                    Margin = new Thickness(8),
                                                    Children =
                                                    {
                                                        new Path
                                                        {
                                                            // The glyph is parsed fresh each time the layout is
                                                            // built, not shared like the circle resource.
                                                            Stretch = Stretch.Uniform,
                                                            Fill = LightBrush,
                                                            Data = Geometry.Parse(CrossedSpeakerPath),
                                                        },
                                                    },
                                                },
                                            },
                                        },
                                    },
                                },
                            },
                        },
                    },
                },
            },
        };

        // Rows 59:273 split the right column into the status box and the LED-section strip.
        var rightPanel = new Grid
        {
            [Grid.ColumnProperty] = 2,
            RowDefinitions = new RowDefinitions("59*,273*"),
            Children =
            {
                new Grid
                {
                    // The margin around the border leaves a small gap of background colour around
                    // the rounded status box.
                    [Grid.RowProperty] = 0,
                    Margin = new Thickness(1.5, 4.5, 5.4, 4.2),
                    Children =
                    {
                        new Border
                        {
                            Background = PanelBrush,
                            CornerRadius = new CornerRadius(6.9),
                            Child = statusPanel,
                        },
                    },
                },
                new Grid
                {
                    [Grid.RowProperty] = 1,
                    ColumnDefinitions = new ColumnDefinitions("87*,87*,87*,87*,2*"),
                    Children =
                    {
                        LedsSectionCell(0, 1, 1),
                        LedsSectionCell(1, 12, 3),
                        LedsSectionCell(2, 23, 5),
                        LedsSectionCell(3, 34, 7),
                    },
                },
            },
        };

        // The fixed 450 by 332 grid is scaled as a whole by the Viewbox. Its columns 31:2:117 out
        // of 150 give the left panel 93 units, the vertical separator 6 and the right panel 351.
        Content = new Viewbox
        {
            Stretch = Stretch.Uniform,
            Child = new Grid
            {
                Background = BackgroundBrush,
                Width = 450,
                Height = 332,
                ColumnDefinitions = new ColumnDefinitions("31*,2*,117*"),
                Children =
                {
                    leftPanel,
                    Separator(Grid.ColumnProperty, 1, new Thickness(1.7, 1.1, 2.5, 1)),
                    rightPanel,
                },
            },
        };
    }

    /// <summary>
    /// Returns the geometry stored under CirclePathKey, or null when it is not found or is some
    /// other type.
    /// </summary>
    private Geometry? FindCircleGeometry()
    {
        // The control's own chain is searched first. The application is queried next, which covers
        // a control whose chain does not yet reach application resources. The == true comparison
        // turns a null Application.Current into a failed lookup instead of an exception.
        if (this.TryFindResource(CirclePathKey, out var value) ||
            Avalonia.Application.Current?.TryFindResource(CirclePathKey, out value) == true)
        {
            // The as cast yields null when the resource exists but is not a Geometry.
            return value as Geometry;
        }

        return null;
    }

    /// <summary>
    /// Places a panel-coloured rounded bar in one grid cell. Passing Grid.RowProperty makes a
    /// horizontal divider in a thin row, and Grid.ColumnProperty makes a vertical one. The bar's
    /// thickness is whatever that cell's star size gives minus the margin.
    /// </summary>
    private static Grid Separator(AvaloniaProperty cellProperty, int index, Thickness margin) =>
        new()
        {
            [cellProperty] = index,
            Margin = margin,
            Children =
            {
                new Border
                {
                    // The Border has no size of its own and stretches to fill the grid cell.
                    CornerRadius = new CornerRadius(0.5),
                    Background = PanelBrush,
                },
            },
        };

    /// <summary>
    /// Wraps a bold Arial TextBlock in a grid fixed to column 1, so it is only meant for two-column
    /// rows like those built by LedRow.
    /// </summary>
    private static Grid Caption(Thickness margin, string text, double fontSize, IBrush foreground, bool condensed = false)
    {
        var caption = new TextBlock
        {
            FontSize = fontSize,
            Foreground = foreground,
            FontWeight = FontWeight.Bold,
            FontFamily = ArialFont,
            Text = text,
        };
        // The long captions pass condensed so the text fits the narrow caption column.
        if (condensed)
            caption.FontStretch = FontStretch.SemiCondensed;

        // The column is hard-coded to 1; a caller placing the caption in another column would have
        // to override it.
        return new Grid
        {
            [Grid.ColumnProperty] = 1,
            Margin = margin,
            Children = { caption },
        };
    }

    /// <summary>
    /// Builds one LED row: a PublicLedControl in column 0 bound to ledPath, and the caption in
    /// column 1. The column string sets the LED-to-text width ratio, for example 6*,25* gives the
    /// LED 6 of every 31 units.
    /// </summary>
    private static Grid LedRow(int row, string columns, string ledPath, Thickness ledMargin, Control caption) =>
        new()
        {
            [Grid.RowProperty] = row,
            ColumnDefinitions = new ColumnDefinitions(columns),
            Children =
            {
                new PublicLedControl
                {
                    // Every LED shares the same ClickPublicLedCommand, and the bound LED object is
                    // what tells the handler which LED it is.
                    [Grid.ColumnProperty] = 0,
                    [!PublicLedControl.PublicLedProperty] = new Binding(ledPath),
                    [!PublicLedControl.ClickPublicLedProperty] = new Binding("ClickPublicLedCommand"),
                    Margin = ledMargin,
                },
                caption,
            },
        };

    /// <summary>
    /// Builds one section cell whose eleven LEDs and two keys are bound by number. For example,
    /// column 1 with firstLed 12 and firstKey 3 binds Led12 to Led22, Key3 and Key4. The four calls
    /// therefore cover Led1 to Led44 and Key1 to Key8 without overlap.
    /// </summary>
    private static Grid LedsSectionCell(int column, int firstLed, int firstKey)
    {
        var section = new DCWFLedsSection
        {
            [!DCWFLedsSection.ClickKeyCommandProperty] = new Binding("ClickKeyCommand"),
            [!DCWFLedsSection.ClickLedCommandProperty] = new Binding("ClickLedCommand"),
            [!DCWFLedsSection.MenuLedItemsProperty] = new Binding("MenuLedItems"),
            [!DCWFLedsSection.MenuKeyItemsProperty] = new Binding("MenuKeyItems"),
        };
        // Builds each binding path from the running index, so the LED numbering stays contiguous
        // within the cell.
        for (var i = 0; i < SectionLedProperties.Length; i++)
            section[!SectionLedProperties[i]] = new Binding($"Led{firstLed + i}");
        // Each cell owns two consecutive keys, which is why firstKey advances by 2 per column.
        section[!DCWFLedsSection.Key1Property] = new Binding($"Key{firstKey}");
        section[!DCWFLedsSection.Key2Property] = new Binding($"Key{firstKey + 1}");

        return new Grid
        {
            [Grid.ColumnProperty] = column,
            Children = { section },
        };
    }

    /// <summary>
    /// Attaches an EventTriggerBehavior that runs a bound command when the control receives
    /// PointerPressed. The command and optional parameter are binding paths resolved against the
    /// control's DataContext.
    /// </summary>
    private static void AddPointerPressedCommand(Control control, string commandPath, string? parameterPath = null)
    {
        var action = new InvokeCommandAction
        {
            [!InvokeCommandAction.CommandProperty] = new Binding(commandPath),
        };
        // When no parameter path is given, no parameter binding is created.
        if (parameterPath != null)
            action[!InvokeCommandAction.CommandParameterProperty] = new Binding(parameterPath);

        // The event name is matched as a string against the control's events, so it must be
        // spelled exactly as the event is named.
        var trigger = new EventTriggerBehavior { EventName = "PointerPressed" };
        trigger.Actions.Add(action);
        // Adding the trigger to the control's behavior collection attaches it to the control,
        // after which presses start invoking the action.
        Interaction.GetBehaviors(control).Add(trigger);
    }
}
