/*
 * Shared base for the script grid's data templates. It holds the ScriptGridViewModel and offers
 * factories for the per-element editors, which derived selectors pick in Build according to the
 * element kind. Each factory binds its control straight to the ScriptElement, so edits write back
 * with no extra code. Link clicks go to the grid's EditScriptElementCommand with the element as
 * its parameter. Derived classes must supply Build, Match and the tactic combo box.
 */
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Configurator.Controls.Editors;
using TallaRen.Vesta.Configurator.ViewModels.UserControls;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using TallaRen.Vesta.Vesta.DB.Entities.ScriptElements;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Templates;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Styling;
using CommunityToolkit.Mvvm.Input;
using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;
using System.Collections.Generic;

namespace TallaRen.Vesta.Configurator.Services.Selectors.Base;

public abstract class ScriptElementTemplateSelector : IDataTemplate
{
    /// <summary>
    /// Set once in the constructor. It supplies the edit command used by links and the Flags
    /// collection used by derived selectors.
    /// </summary>
    protected readonly ScriptGridViewModel ScriptGrid;

    public abstract Control Build(object param);
    public abstract bool Match(object data);
    protected abstract Control CreateTacticComboBox(ScriptElement element);

    protected ScriptElementTemplateSelector(ScriptGridViewModel scriptGrid)
    {
        this.ScriptGrid = scriptGrid;
    }

    /// <summary>
    /// Builds an underlined link that shows the element's ElementsName, trimmed at 300 pixels, with
    /// the full text in a wrapping tooltip. A click runs EditScriptElementCommand.
    /// </summary>
    protected Control CreateHyperLink(ScriptElement element)
    {
        var toolTipTextBlock = new TextBlock
        {
            TextWrapping = TextWrapping.WrapWithOverflow,
            MaxWidth = 400
        };

        // The tooltip binds to the raw name with no converter, so it is empty when nothing has
        // been picked rather than showing the placeholder.
        toolTipTextBlock.Bind(TextBlock.TextProperty,
            new Binding(nameof(ScriptElement.ElementsName))
            {
                Source = element,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });

        var toolTip = new ToolTip
        {
            Content = toolTipTextBlock
        };

        // The foreground comes from the theme's "Graphics/Blue High" resource for the active
        // variant. When there is no application or the resource is not a SolidColorBrush, an empty
        // SolidColorBrush is used.
        var valueTextBlock = new TextBlock
        {
            VerticalAlignment = VerticalAlignment.Center,
            TextDecorations = TextDecorations.Underline,
            MaxWidth = 300,
            TextTrimming = TextTrimming.CharacterEllipsis,
            Foreground = Application.Current?.FindResource(Application.Current.ActualThemeVariant, "Graphics/Blue High") as SolidColorBrush ??
                         new SolidColorBrush(),
        };

        // With nothing picked yet the link reads "Выбор элемента", so there is something to click.
        valueTextBlock.Bind(TextBlock.TextProperty,
            new Binding(nameof(ScriptElement.ElementsName))
            {
                Source = element,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                Converter = new Avalonia.Data.Converters.FuncValueConverter<string, string>(name =>
                    string.IsNullOrEmpty(name) ? ResManager.ElementSelection : name)
            });

        // The tooltip is attached to the text block, not to the button.
        ToolTip.SetTip(valueTextBlock, toolTip);

        // Passing the element as CommandParameter tells the shared command which row to edit. The
        // link is hidden for condition elements of type Attempts, ControllerInput or
        // ControllerInputControllerOnly. Action elements cast to null, and null matches none of
        // those types, so for them the link is always visible.
        var linkButton = new HyperlinkButton
        {
            Command = ScriptGrid.EditScriptElementCommand,
            CommandParameter = element,
            VerticalAlignment = VerticalAlignment.Center,
            Content = valueTextBlock,
            IsVisible = (element as ConditionScriptElement)?.ConditionType is not (
                EConditionType.Attempts or EConditionType.ControllerInput
                or EConditionType.ControllerInputControllerOnly)
        };

        return linkButton;
    }

    /// <summary>
    /// Builds a horizontal panel with a label and a spin editor bound to Number. Minimum is 1 and
    /// Maximum comes from the element's MaxNumber. Derived classes may append more controls to the
    /// returned panel.
    /// </summary>
    protected virtual StackPanel CreateTimerSpinEditor(ScriptElement element)
    {
        var stackPanel = new StackPanel
        {
            Orientation = Orientation.Horizontal,
            VerticalAlignment = VerticalAlignment.Center
        };

        var timeTextBlock = new TextBlock
        {
            Padding = new Thickness(10, 0),
            VerticalAlignment = VerticalAlignment.Center,
            Text = ResManager.Number
        };

        var spinEditorTimer = new Zenlavo.AvaloniaUI.Controls.Editors.SpinEditor
        {
            Width = 170,
            Height = 30,
            Margin = new Thickness(0, 0, 10, 0),
            VerticalAlignment = VerticalAlignment.Center,
            Minimum = 1
        };

        // MaxNumber supplies the upper limit, so an element with MaxNumber 8 gets an editor range
        // of 1..8.
        spinEditorTimer.Bind(Zenlavo.AvaloniaUI.Controls.Editors.SpinEditor.MaximumProperty,
            new Binding(nameof(ScriptElement.MaxNumber))
            {
                Source = element,
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });

        // The binding is two-way and updates on PropertyChanged, so each step of the spinner
        // writes Number at once.
        spinEditorTimer.Bind(Zenlavo.AvaloniaUI.Controls.Editors.SpinEditor.ValueProperty,
            new Binding(nameof(ScriptElement.Number))
            {
                Source = element,
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });

        stackPanel.Children.Add(timeTextBlock);
        stackPanel.Children.Add(spinEditorTimer);
        return stackPanel;
    }

    /// <summary>
    /// Returns a red, padded text block. Build uses it for data of the wrong type and for unknown
    /// element kinds, so the cell shows a message.
    /// </summary>
    protected static Control CreateErrorControl(string message)
    {
        return new TextBlock
        {
            VerticalAlignment = VerticalAlignment.Center,
            Text = message,
            Foreground = Brushes.Red,
            Margin = new Thickness(10, 0)
        };
    }

    /// <summary>
    /// Builds a combo box over the given tactics that displays each Tactic's Name and uses
    /// popupContent as its drop-down. Its editor value is bound two-way to the element's Tactic.
    /// </summary>
    protected static Control CreateFlagComboBox(ScriptElement element,
        IEnumerable<Tactic> itemsCollection, Control popupContent)
    {
        var flagComboBox = new GridComboBoxEditor
        {
            Width = 170,
            Height = 30,
            Margin = new Thickness(10, 0),
            VerticalAlignment = VerticalAlignment.Center,
            PopupWidth = 400,
            DisplayMember = nameof(Vesta.DB.Entities.Tactic.Name),
            PopupContent = popupContent,
            ItemsSource = itemsCollection
        };
        flagComboBox.Bind(Zenlavo.AvaloniaUI.Controls.Editors.BaseEditor.EditorValueProperty,
            new Binding(nameof(ScriptElement.Tactic))
            {
                Source = element,
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
        return flagComboBox;
    }

    /// <summary>
    /// Builds the drop-down body: a tree list over the tactics with node images and a single
    /// read-only Name column, no headers and no column moving. The list is wrapped by
    /// GridComboBoxPopupControl.
    /// </summary>
    protected static Control CreateFlagsTreeListTemplate(IEnumerable<Tactic> itemsCollection)
    {
        var flagsControl = new Zenlavo.AvaloniaUI.Controls.TreeList.TreeListControl
        {
            Name = "PART_ItemsSelector",
            ShowNodeImages = true,
            NodeImageSelector = new Common.UI.Services.NodeImageSelector(),
            ItemsSource = itemsCollection,
            AllowColumnMoving = false,
            ShowColumnHeaders = false
        };
        var nameColumn = new Zenlavo.AvaloniaUI.Controls.TreeList.TreeListColumn
        {
            Header = ResManager.Name,
            FieldName = nameof(Tactic.Name),
            Width = new(1.0, GridUnitType.Star),
            ReadOnly = true
        };

        flagsControl.Columns.Add(nameColumn);
        return GridComboBoxPopupControl.CreateGridComboBoxPopupControl(flagsControl);
    }
}
