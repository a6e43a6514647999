/*
 * Builds the editor control for one condition row of a script grid. By ConditionElement it chooses
 * a link that opens the element editor, a tactic combo box over the grid's Flags, or a number spin
 * editor, and shows red error text for anything else. Unlike the action selector, it also links
 * Groups and GroupsAlarms and uses the base spin editor with no interval field.
 */
using TallaRen.Vesta.Common;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Configurator.Services.Selectors.Base;
using TallaRen.Vesta.Configurator.ViewModels.UserControls;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using TallaRen.Vesta.Vesta.DB.Entities.ScriptElements;
using Avalonia.Controls;
using Avalonia.Layout;

namespace TallaRen.Vesta.Configurator.Services.Selectors;

public sealed class ConditionElementTemplateSelector : ScriptElementTemplateSelector
{
    public ConditionElementTemplateSelector(ScriptGridViewModel scriptGrid) : base(scriptGrid)
    {
    }

    public override Control Build(object param)
    {
        // Data that is not a ConditionScriptElement gets the red "Invalid data" text.
        if (param is not ConditionScriptElement element)
        {
            return CreateErrorControl("Invalid data");
        }

        // ScriptFlags and Timer both end in the base CreateTimerSpinEditor, so both edit Number
        // within 1..MaxNumber.
        Control control = element.ConditionElement switch
        {
            EConditionElement.Outputs => CreateHyperLink(element),
            EConditionElement.Sensors => CreateHyperLink(element),
            EConditionElement.Groups => CreateHyperLink(element),
            EConditionElement.GroupsAlarms => CreateHyperLink(element),
            EConditionElement.MotionSensors => CreateHyperLink(element),
            EConditionElement.Code => CreateHyperLink(element),
            EConditionElement.Attempts => CreateHyperLink(element),
            EConditionElement.State => CreateTacticComboBox(element),
            EConditionElement.ScriptFlags => CreateScriptFlagSpinEditor(element),
            EConditionElement.Timer => CreateTimerSpinEditor(element),
            _ => CreateErrorControl($"Unknown element: {element.ConditionElement}")
        };

        return control;
    }

    public override bool Match(object data)
    {
        return data is ConditionScriptElement;
    }

    /// <summary>
    /// The combo box items and its popup list share ScriptGrid.Flags.
    /// </summary>
    protected override Control CreateTacticComboBox(ScriptElement element)
    {
        return CreateFlagComboBox(element, ScriptGrid.Flags, CreateFlagsTreeListTemplate(ScriptGrid.Flags));
    }

    /// <summary>
    /// Only forwards to CreateTimerSpinEditor, so script flags use the same number editor as
    /// timers.
    /// </summary>
    private Control CreateScriptFlagSpinEditor(ScriptElement element)
    {
        return CreateTimerSpinEditor(element);
    }
}
