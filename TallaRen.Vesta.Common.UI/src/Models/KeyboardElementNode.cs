/*
 * Turns one enum value into an observable tree node for UI binding. The node's Id is the value's
 * name. Its ParentId is the group from the value's ElementModeGroupAttribute, looked up for
 * ELedMode and EKeyAction only. Any other enum type gets an empty parent and is marked as root.
 */
using System;
using TallaRen.Vesta.Common.Attribute;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Enums.Extension;
using CommunityToolkit.Mvvm.ComponentModel;
// ELedMode and EKeyAction carry their group in TallaRen.Vesta.Common's ElementModeGroupAttribute.
using KeyboardElementModeGroupAttribute = TallaRen.Vesta.Common.Attribute.ElementModeGroupAttribute;

namespace TallaRen.Vesta.Common.UI.Models;

public sealed partial class KeyboardElementNode : ObservableObject
{
    [ObservableProperty]
    private string id = string.Empty;

    [ObservableProperty]
    private string? parentId;

    [ObservableProperty]
    private string name = string.Empty;

    [ObservableProperty]
    private Enum elementMode;

    [ObservableProperty]
    private bool isRoot;

    public KeyboardElementNode(Enum elementMode)
    {
        Id = elementMode.ToString();
        ParentId = GetGroup(elementMode);
        ElementMode = elementMode;
        Name = elementMode.GetDisplayValue();
        // Root status depends only on GetGroup returning an empty string, which happens when the
        // value is neither ELedMode nor EKeyAction.
        IsRoot = ParentId == string.Empty;
    }

    private static string GetGroup(IFormattable type)
    {
        // Reflection fetches the enum member's field, because the group attribute sits on the
        // individual member rather than on the enum type.
        var info = type switch
        {
            ELedMode eLedMode => eLedMode.GetType().GetField(eLedMode.ToString()),
            EKeyAction eKeyAction => eKeyAction.GetType().GetField(eKeyAction.ToString()),
            _ => null
        };

        if (info == null)
        {
            return string.Empty;
        }

        // The first matching attribute's Group, as a string, becomes the parent id, so it must
        // match the Id of the group's own node.
        return info.GetCustomAttributes(typeof(KeyboardElementModeGroupAttribute), false) is KeyboardElementModeGroupAttribute[] attributes
            ? attributes[0].Group.ToString()
            : throw new InvalidOperationException();
    }
}
