/*
 * Turns a stored script rule into the text lines of one panel's script: a block of condition lines
 * followed by a block of action lines. GetScript first checks that at least one action applies to
 * the panel and builds the action elements. GetCurrentScript then sorts the rule's top-level
 * elements and hands them to BuildAndConditions or BuildOrConditions. These builders flatten
 * nested logic groups into one ordered list of condition elements and plain skip elements, setting
 * each element's ElseSkip counter from the lines placed after it. GetConditionDeviceScriptElement
 * and BuildActions map database elements to XML element objects, resolving tactics to their index
 * in the shared tactics list and numbered flags and timers to zero-based values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TallaRen.Vesta.Common.BuilderXML.Model;
using TallaRen.Vesta.Common.BuilderXML.Model.Base;
using TallaRen.Vesta.Common.BuilderXML.Model.ScriptElements;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Enums.Converter;
using TallaRen.Vesta.Common.Interfaces;
using TallaRen.Vesta.Vesta.DB.Entities;
using TallaRen.Vesta.Vesta.DB.Entities.Base;
using TallaRen.Vesta.Vesta.DB.Entities.Devices;
using TallaRen.Vesta.Vesta.DB.Entities.ScriptElements;

namespace TallaRen.Vesta.Configurator.BuilderXML.Builder;

internal static class ScriptParser
{
    /// <summary>
    /// Returns an empty string when no action targets this panel, so a rule whose actions all
    /// belong to other panels contributes nothing, whatever its conditions.
    /// </summary>
    public static string GetScript(Script script, Panel panel, List<Tactic> tactics)
    {
        if (script.Actions.All(item => !item.IsNeedPanelAction(panel)))
            return string.Empty;

        // Actions are built before conditions because both condition builders size ElseSkip values
        // from the action count.
        var actionScriptElements = BuildActions(script, panel, tactics);

        return GetCurrentScript(panel, script.OperatorScriptElement, actionScriptElements, tactics);
    }

    private static string GetCurrentScript(IAddress panel, LogicOperatorScriptElement scriptOperatorScriptElement,
        IReadOnlyCollection<XmlScriptElement> actions, IList<Tactic> tactics)
    {
        var result = string.Empty;
        var conditions = new List<XmlScriptElement>();
        // OrderBy is stable, so plain conditions move ahead of nested operator groups while each
        // kind keeps its original relative order.
        var sortedElements = scriptOperatorScriptElement.ScriptElements
            .OrderBy(it => it is ConditionScriptElement ? 1 : 2).ToList();

        switch (scriptOperatorScriptElement.OperatorScript)
        {
            case EOperatorScript.And:
                BuildAndConditions(conditions, sortedElements, panel, actions, tactics);
                break;
            case EOperatorScript.Or:
                BuildOrConditions(conditions, sortedElements, panel, actions, tactics);
                break;
            default:
                // Only And and Or are handled; any other operator value throws.
                throw new ArgumentOutOfRangeException();
        }

        // With no condition lines the result is empty even when actions exist, so a rule whose
        // conditions are all empty emits nothing.
        if (conditions.Count == 0)
            return result;

        // A trailing skip element has no line after it in the condition block, so the final one is
        // dropped before rendering.
        if (conditions.Last() is XmlSkipScriptElement)
            conditions.Remove(conditions.Last());

        // Each condition and action renders itself through GetCondition or GetAction, one per
        // line, and a single newline joins the two blocks.
        result += string.Join(Environment.NewLine, conditions.Select(i => i.GetCondition()));
        result += Environment.NewLine + string.Join(Environment.NewLine, actions.Select(i => i.GetAction()));

        return result;
    }

    /// <summary>
    /// Plain conditions, including those inside nested And groups, go straight into conditions,
    /// while each nested Or group is collected in operatorsList and appended after all of them.
    /// Counting from zero, a direct condition's ElseSkip ends up equal to the number of lines after
    /// it up to and including the last action.
    /// </summary>
    private static void BuildAndConditions(List<XmlScriptElement> conditions, List<ScriptElement> sortedElements,
        IAddress panel, IReadOnlyCollection<XmlScriptElement> actions, IList<Tactic> tactics)
    {
        var operatorsList = new List<List<XmlScriptElement>>();

        sortedElements.ForEach(item =>
        {
            if (item is ConditionScriptElement conditionScriptElement)
            {
                if (conditionScriptElement.IsEmpty())
                    return;
                
                // Adding an element bumps ElseSkip on itself and every earlier non-skip condition,
                // so with three plain conditions the first gains 3, the second 2 and the third 1
                // before the final adjustment below.
                foreach (var conditionScript in GetConditionDeviceScriptElement(conditionScriptElement, panel, tactics))
                {
                    conditions.Add(conditionScript);
                    conditions.Where(it => it is not XmlSkipScriptElement)
                        .ForEach(it => { it.ElseSkip++; });
                }
            }
            else if (item is LogicOperatorScriptElement logicOperatorScriptElement)
            {
                if (logicOperatorScriptElement.OperatorScript == EOperatorScript.Or)
                {
                    var operators = new List<XmlScriptElement>();
                    logicOperatorScriptElement.ScriptElements.ForEach(it =>
                    {
                        if (it is not ConditionScriptElement conditionScriptElement)
                            return;

                        if (conditionScriptElement.IsEmpty())
                            return;

                        // Despite its name, isLast is true for every member except the group's
                        // final entry; when that final entry is empty or not a condition, the last
                        // real member still gets a trailing skip element.
                        var isLast = logicOperatorScriptElement.ScriptElements.Last() != it;

                        var conditionDeviceScriptElements =
                            GetConditionDeviceScriptElement(conditionScriptElement, panel, tactics);

                        foreach (var conditionDeviceScriptElement in conditionDeviceScriptElements)
                        {
                            // A non-final member's last device element is followed by a skip
                            // element with ElseSkip 1; every other device element just gets
                            // ElseSkip 1.
                            if (isLast && conditionDeviceScriptElement == conditionDeviceScriptElements.Last())
                            {
                                var skipElement = new XmlSkipScriptElement { ElseSkip = 1 };
                                conditionDeviceScriptElement.ElseSkip = 1;
                                // Skip elements already in the group widen by 2 for the condition
                                // line and skip line added after them.
                                operators.Where(i => i is XmlSkipScriptElement).ForEach(s => s.ElseSkip += 2);

                                operators.Add(conditionDeviceScriptElement);
                                operators.Add(skipElement);
                            }
                            else
                            {
                                conditionDeviceScriptElement.ElseSkip = 1;
                                operators.Add(conditionDeviceScriptElement);
                            }
                        }
                    });

                    // The group is appended only after all direct conditions by the loop at the
                    // end, and its size is counted into every direct condition's ElseSkip.
                    operatorsList.Add(operators);
                }
                else
                {
                    // A nested And group adds no structure of its own: its conditions join the
                    // direct chain exactly as top-level ones do.
                    logicOperatorScriptElement.ScriptElements.ForEach(it =>
                    {
                        if (it is not ConditionScriptElement conditionScriptElement)
                            return;

                        if (conditionScriptElement.IsEmpty())
                            return;

                        var conditionDeviceScriptElements =
                            GetConditionDeviceScriptElement(conditionScriptElement, panel, tactics);

                        foreach (var conditionDeviceScriptElement in conditionDeviceScriptElements)
                        {
                            conditions.Add(conditionDeviceScriptElement);
                            conditions.Where(i => i is not XmlSkipScriptElement).ForEach(i => { i.ElseSkip++; });
                        }
                    });
                }
            }
        });

        // Example: one direct condition, an Or group of A, skip, B (three elements) and two
        // actions give the direct condition 1 + 2 + 3 - 1 = 5, matching the five lines A, skip, B
        // and both actions after it.
        var operatorsCount = operatorsList.Sum(item => item.Count);

        conditions.Where(it => it is not XmlSkipScriptElement)
            .ForEach(it => it.ElseSkip += (byte)(actions.Count + operatorsCount - 1));

        // Each group's last element gains the action count plus the sizes of all later groups,
        // minus one; with one group of three and two actions, B ends at 1 + 2 + 0 - 1 = 2, the two
        // action lines.
        for (var index = 0; index < operatorsList.Count; index++)
        {
            var count = 0;

            for (var i = index + 1; i < operatorsList.Count; i++)
            {
                count += operatorsList[i].Count;
            }

            operatorsList[index].Last().ElseSkip += (byte)(actions.Count + count - 1);

            conditions.AddRange(operatorsList[index]);
        }
    }

    /// <summary>
    /// Each condition line is followed by a skip element. A condition's ElseSkip of 1 passes over
    /// only its own skip element to the next alternative, while each skip element widens by 2 for
    /// every condition and skip pair added after it.
    /// </summary>
    private static void BuildOrConditions(List<XmlScriptElement> conditions, List<ScriptElement> sortedElements,
        IAddress panel, IReadOnlyCollection<XmlScriptElement> actions, IList<Tactic> tactics)
    {
        sortedElements.ForEach(item =>
        {
            if (item is ConditionScriptElement conditionScriptElement)
            {
                if (conditionScriptElement.IsEmpty())
                    return;

                var conditionDeviceScriptElements =
                    GetConditionDeviceScriptElement(conditionScriptElement, panel, tactics);

                conditionDeviceScriptElements.ForEach(conditionScript =>
                {
                    // Compares against the top-level sorted list, so only the last non-empty element
                    // of the whole rule can end the chain with ElseSkip = actions.Count.
                    var isLast = sortedElements.Last(e => e is not ConditionScriptElement c || !c.IsEmpty()) == item;
                    // Only the final device element of the last item gets the action count; all
                    // others get 1. Example with conditions A, B, C and two actions: A=1, S1=1; B
                    // is not last, so S1 becomes 3, B=1, S2=1; C=2 and S3 is later dropped,
                    // leaving S1 covering B, S2 and C.
                    conditionScript.ElseSkip = !isLast || conditionScript != conditionDeviceScriptElements.Last()
                        ? (byte)1
                        : (byte)actions.Count;

                    var skipElement = new XmlSkipScriptElement { ElseSkip = 1 };

                    if (!isLast)
                        conditions.Where(i => i is XmlSkipScriptElement).ForEach(it => it.ElseSkip += 2);

                    conditions.Add(conditionScript);
                    conditions.Add(skipElement);
                });
            }
            else if (item is LogicOperatorScriptElement logicOperatorScriptElement)
            {
                // Here isLast ignores emptiness and is true only for the final sorted element;
                // since conditions sort first, that is an operator group whenever one exists.
                var isLast = sortedElements.Last() == item;

                if (logicOperatorScriptElement.OperatorScript == EOperatorScript.Or)
                {
                    logicOperatorScriptElement.ScriptElements.ForEach(it =>
                    {
                        if (it is not ConditionScriptElement conditionElement)
                            return;
                        if (conditionElement.IsEmpty())
                            return;

                        var isNotLast = logicOperatorScriptElement.ScriptElements.Last() != it;

                        var conditionDeviceScriptElement =
                            GetConditionDeviceScriptElement(conditionElement, panel, tactics);

                        conditionDeviceScriptElement.ForEach(conditionScript =>
                        {
                            conditionScript.ElseSkip = 1;
                            var skipElement = new XmlSkipScriptElement { ElseSkip = 1 };

                            // Earlier skip elements widen by 2 only once per member, at its last
                            // device element, and not for the group's final member when the group
                            // also ends the rule.
                            if ((isNotLast || !isLast) && conditionScript == conditionDeviceScriptElement.Last())
                                conditions.Where(i => i is XmlSkipScriptElement)
                                    .ForEach(i => { i.ElseSkip += 2; });

                            conditions.Add(conditionScript);
                            conditions.Add(skipElement);
                        });
                    });

                    // When the group ends the rule, its trailing skip is removed here and the last
                    // condition's ElseSkip becomes the action count, the number of action lines
                    // that follow it.
                    if (isLast)
                    {
                        if (conditions.Last() is XmlSkipScriptElement) conditions.Remove(conditions.Last());
                        conditions.Last().ElseSkip = (byte)actions.Count;
                    }
                }
                else
                {
                    // A nested And group becomes its own run: each new member bumps ElseSkip on
                    // all earlier run members, so with two members the first ends at 2 and the
                    // second at 1, or at actions.Count + 1 and actions.Count when the group is
                    // last.
                    var operators = new List<XmlScriptElement>();

                    logicOperatorScriptElement.ScriptElements.ForEach(me =>
                    {
                        if (me is not ConditionScriptElement conditionScriptElement)
                            return;

                        if (conditionScriptElement.IsEmpty())
                            return;

                        var conditionDeviceScriptElements =
                            GetConditionDeviceScriptElement(conditionScriptElement, panel, tactics);

                        conditionDeviceScriptElements.ForEach(conditionScript =>
                        {
                            conditionScript.ElseSkip = isLast ? (byte)actions.Count : (byte)1;

                            operators.ForEach(i => { i.ElseSkip++; });
                            operators.Add(conditionScript);
                        });
                    });

                    // Earlier skip elements widen by the run length plus one for the run's
                    // trailing skip, e.g. 3 for a run of two; for a final run they widen by the
                    // length minus one, so a skip holding 1 ends at 2, covering both run lines
                    // once the trailing skip is dropped.
                    conditions.Where(i => i is XmlSkipScriptElement)
                        .ForEach(it => { it.ElseSkip += isLast ? (byte)(operators.Count - 1) : (byte)(operators.Count + 1); });
                    
                    conditions.AddRange(operators);

                    // The run always ends with a skip element; if this group is last,
                    // GetCurrentScript removes it.
                    const byte elseSkip = 1;
                    var skipElement = new XmlSkipScriptElement { ElseSkip = elseSkip };
                    conditions.Add(skipElement);
                }
            }
        });
    }

    /// <summary>
    /// Builds action elements in the order of script.Actions; actions that IsNeedPanelAction
    /// rejects for this panel contribute nothing.
    /// </summary>
    private static List<XmlScriptElement> BuildActions(Script script, IAddress panel, IList<Tactic> tactics)
    {
        var result = new List<XmlScriptElement>();

        script.Actions.ForEach(item =>
        {
            if (!item.IsNeedPanelAction(panel))
                return;

            var type = EActionScriptConverter.GetActionScriptString(item.EActionScript);

            var list = new List<XmlScriptElement>();

            switch (item.ConditionElement)
            {
                case EConditionElement.Device:
                    // Only elements whose address prefix before the first dot equals the panel's
                    // AddressString are kept, and each is written with its device's own address.
                    list.AddRange(item.Elements.Where(element =>
                            element.Address.Split(".").First() == panel.AddressString)
                        .Select(i => new XmlDeviceScriptElement { Type = type, Device = i.Device.Address.ToString() }));
                    break;
                case EConditionElement.Zone:
                case EConditionElement.ClosedZone:
                case EConditionElement.ClosingZone:
                case EConditionElement.Ray:
                case EConditionElement.Group:
                case EConditionElement.OnOff:
                    list.AddRange(item.Elements.Where(element =>
                            element.Address.Split(".").First() == panel.AddressString)
                        .Select(it => new XmlZoneScriptElement { Type = type, Zone = it.Address.Split('.').Last() }));
                    break;
                case EConditionElement.Panel:
                    list.Add(new XmlPanelScriptElement { Type = type });
                    break;
                case EConditionElement.Tactic:
                case EConditionElement.GlobalTactic:
                    // The flag number is the tactic's position in the shared tactics list; IndexOf
                    // gives -1 when the tactic is absent.
                    list.Add(new XmlTacticScriptElement { Type = type, FlagNum = tactics.IndexOf(item.Tactic) });
                    break;
                case EConditionElement.TacticState:
                case EConditionElement.ScriptFlag:
                    // Number is shifted down by one, so Number 1 yields flag 0; timers below use
                    // the same shift.
                    list.Add(new XmlTacticScriptElement { Type = type, FlagNum = item.Number - 1 });
                    break;
                case EConditionElement.Timer:
                    list.Add(new XmlTimerScriptElement
                    {
                        Type = type,
                        Timer = item.Number - 1,
                        Interval = item.Interval
                    });
                    break;
                // MutingArea, and any value not listed, throws.
                case EConditionElement.MutingArea:
                default:
                    throw new ArgumentOutOfRangeException();
            }

            result.AddRange(list);
        });

        return result;
    }

    /// <summary>
    /// Maps one condition to one XML element per address for device, zone-like and panel-type
    /// conditions, or to a single element for tactic, flag and timer conditions.
    /// </summary>
    private static List<XmlScriptElement> GetConditionDeviceScriptElement(ConditionScriptElement conditionScript,
        IAddress panel, IList<Tactic> tactics)
    {
        var conditionScriptElements = new List<XmlScriptElement>();

        // This type assumes a local element; device and zone-like cases recompute it per element,
        // while panel, time and schedule conditions keep it.
        var conditionTypeString = EConditionTypeConverter.GetEConditionTypeString(conditionScript.ConditionType,
            conditionScript.Inverse, true);

        switch (conditionScript.ConditionElement)
        {
            case EConditionElement.Device:
                foreach (var item in conditionScript.Elements)
                {
                    // An element is local when its address prefix before the first dot equals the
                    // panel's AddressString; the converter gets this flag, and a local device is
                    // written by device address while a remote one keeps its full address.
                    var isLocalElement = item.Address.Split(".").First() == panel.AddressString;
                    conditionTypeString = EConditionTypeConverter.GetEConditionTypeString(conditionScript.ConditionType,
                        conditionScript.Inverse, isLocalElement);

                    conditionScriptElements.Add(new XmlDeviceScriptElement
                    {
                        Type = conditionTypeString.Item1,
                        Device = isLocalElement ? item.Device.Address.ToString() : item.Address,
                        State = conditionTypeString.Item2
                    });
                }

                break;
            case EConditionElement.Zone:
            case EConditionElement.ClosedZone:
            case EConditionElement.ClosingZone:
            case EConditionElement.Ray:
            case EConditionElement.Group:
            case EConditionElement.OnOff:
                foreach (var item in conditionScript.Elements)
                {
                    var isLocalElement = item.Address.Split(".").First() == panel.AddressString;
                    conditionTypeString = EConditionTypeConverter.GetEConditionTypeString(conditionScript.ConditionType,
                        conditionScript.Inverse, isLocalElement);

                    conditionScriptElements.Add(new XmlZoneScriptElement
                    {
                        Type = conditionTypeString.Item1,
                        Zone = isLocalElement
                            ? item.Address.Split(".").Last()
                            : item.Address,
                        State = conditionTypeString.Item2
                    });
                }

                break;
            case EConditionElement.Panel:
            case EConditionElement.DbTime:
            case EConditionElement.Schedule:
                conditionScriptElements.AddRange(conditionScript.Elements
                    .Select(element => new XmlPanelScriptElement
                    {
                        Type = conditionTypeString.Item1,
                        Panel = element.Address,
                        State = conditionTypeString.Item2
                    }));
                break;
            case EConditionElement.Tactic:
            case EConditionElement.GlobalTactic:
                conditionScriptElements.Add(new XmlTacticScriptElement
                {
                    Type = conditionTypeString.Item1,
                    FlagNum = tactics.IndexOf(conditionScript.Tactic)
                });
                break;
            case EConditionElement.TacticState:
            case EConditionElement.ScriptFlag:
                conditionScriptElements.Add(new XmlTacticScriptElement
                {
                    Type = conditionTypeString.Item1,
                    FlagNum = conditionScript.Number - 1
                });
                break;
            case EConditionElement.Timer:
                // Timer conditions carry only the type and the zero-based timer number, unlike
                // timer actions, which also carry Interval.
                conditionScriptElements.Add(new XmlTimerScriptElement
                {
                    Type = conditionTypeString.Item1,
                    Timer = conditionScript.Number - 1
                });
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }

        return conditionScriptElements;
    }
}
