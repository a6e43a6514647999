/*
 * Builds the editor control for one action row of a script grid. The element's ConditionElement
 * chooses between a link that opens the element editor, a tactic combo box fed from the grid's
 * Flags, and a number spin editor. Unknown kinds show a red error text. Compared with the base
 * selector, it adds an interval spin editor when the element allows the interval to be edited.
 */
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Configurator.Services.Selectors.Base;
using TallaRen.Vesta.Configurator.ViewModels.UserControls;
using TallaRen.Vesta.Vesta.DB.Entities.ScriptElements;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Layout;
using Avalonia.Media;
using Avalonia.Styling;
using CommunityToolkit.Mvvm.Input;
using Zenlavo.AvaloniaUI.Controls.DataControl.Visuals;

namespace TallaRen.Vesta.Configurator.Services.Selectors;

public sealed class ActionElementTemplateSelector : ScriptElementTemplateSelector
{
    public ActionElementTemplateSelector(ScriptGridViewModel scriptGrid) : base(scriptGrid)
    {
    }

    public override Control Build(object param)
    {
        // Data that is not an ActionScriptElement gets the red "Invalid data" text and does not
        // throw.
        if (param is not ActionScriptElement element)
        {
            return CreateErrorControl("Invalid data");
        }

        // Groups and GroupsAlarms have no case here, so they reach the error text. ScriptFlags and
        // Timer share the same spin editor.
        Control control = element.ConditionElement switch
        {
            EConditionElement.Outputs => CreateHyperLink(element),
            EConditionElement.Sensors => CreateHyperLink(element),
            EConditionElement.MotionSensors => CreateHyperLink(element),
            EConditionElement.Code => CreateHyperLink(element),
            EConditionElement.Attempts => CreateHyperLink(element),
            EConditionElement.State => CreateTacticComboBox(element),
            EConditionElement.ScriptFlags => CreateTimerSpinEditor(element),
            EConditionElement.Timer => CreateTimerSpinEditor(element),
            _ => CreateErrorControl($"Unknown element: {element.ConditionElement}")
        };

        return control;
    }


    public override bool Match(object data)
    {
        return data is ActionScriptElement;
    }

    /// <summary>
    /// The combo box items and its popup tree list are both built from ScriptGrid.Flags, so they
    /// show the same tactics.
    /// </summary>
    protected override Control CreateTacticComboBox(Vesta.DB.Entities.Base.ScriptElement element)
    {
        return CreateFlagComboBox(element, ScriptGrid.Flags, CreateFlagsTreeListTemplate(ScriptGrid.Flags));
    }

    protected override StackPanel CreateTimerSpinEditor(Vesta.DB.Entities.Base.ScriptElement element)
    {
        var spinEditor = base.CreateTimerSpinEditor(element);
        // Elements whose IsEditInterval is false get only the base label and number editor.
        if (!((ActionScriptElement)element).IsEditInterval)
        {
            return spinEditor;
        }

        var timeTextBlock = new TextBlock
        {
            Padding = new Thickness(10, 0),
            VerticalAlignment = VerticalAlignment.Center,
            Text = ResManager.Interval
        };

        // The interval editor is limited to 0..255. Its two-way binding writes each change
        // straight to Interval.
        var spinEditorTimer = new Zenlavo.AvaloniaUI.Controls.Editors.SpinEditor
        {
            Width = 170,
            Height = 30,
            Margin = new Thickness(0, 0, 10, 0),
            VerticalAlignment = VerticalAlignment.Center,
            Minimum = 0,
            Maximum = 255
        };

        spinEditorTimer.Bind(Zenlavo.AvaloniaUI.Controls.Editors.SpinEditor.ValueProperty,
            new Binding(nameof(ActionScriptElement.Interval))
            {
                Source = element,
                Mode = BindingMode.TwoWay,
                UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });

        // Appended after the base label and editor, so the row reads number first, then interval.
        spinEditor.Children.Add(timeTextBlock);
        spinEditor.Children.Add(spinEditorTimer);
        return spinEditor;
    }
}
