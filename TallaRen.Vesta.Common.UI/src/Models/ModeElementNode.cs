/*
 * Builds observable tree nodes from any enum value, reading the member's ElementModeGroupAttribute
 * by reflection to set ParentId; a value with no group becomes a root whose ParentId is an empty
 * string rather than null.
 */
using System;
using TallaRen.Vesta.Common.Attribute;
using TallaRen.Vesta.Common.Enums.Extension;
using CommunityToolkit.Mvvm.ComponentModel;

namespace TallaRen.Vesta.Common.UI.Models
{
    public sealed partial class ModeElementNode : ObservableObject
    {
        [ObservableProperty] private string? parentId;
        [ObservableProperty] private Enum elementMode;
        [ObservableProperty] private bool isRoot;

        [ObservableProperty] private string id = string.Empty;
        [ObservableProperty] private string name = string.Empty;

        public ModeElementNode(Enum elementMode)
        {
            Id = elementMode.ToString();
            ParentId = GetGroup(elementMode);
            ElementMode = elementMode;
            Name = elementMode.GetDisplayValue();
            IsRoot = ParentId == string.Empty;
        }

        private static string GetGroup(IFormattable type)
        {
            // A value that is not a named member gives a null field, and a member without the
            // attribute gives an empty array; both end as string.Empty, so the node is a root.
            var fieldInfo = (type as Enum)?.GetType().GetField(type.ToString()!);

            if (fieldInfo == null)
            {
                return string.Empty;
            }

            if (fieldInfo
                    .GetCustomAttributes(typeof(ElementModeGroupAttribute), false) is ElementModeGroupAttribute[]
                    attributes)
                return attributes.Length > 0 ? attributes[0].Group.ToString() : string.Empty;

            throw new InvalidOperationException();
        }
    }
}
