/*
 * Builds observable tree nodes for condition types. The group constructor makes a root whose Id is
 * the group name. The type constructor makes a child whose ParentId is its group's name, read by
 * reflection, so children link to roots by matching strings.
 */
using System;
using TallaRen.Vesta.Common.Attribute;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.Enums.Extension;
using CommunityToolkit.Mvvm.ComponentModel;

namespace TallaRen.Vesta.Common.UI.Models
{
    public sealed partial class ConditionTypeNode : ObservableObject
    {
        [ObservableProperty] private string? parentId;
        [ObservableProperty] private EConditionType? conditionType;
        [ObservableProperty] private bool isRoot;

        [ObservableProperty] private string id = string.Empty;
        [ObservableProperty] private string name = string.Empty;

        public ConditionTypeNode(EConditionType conditionType, string? name = null)
        {
            Id = conditionType.ToString();
            // For example, a type marked with group G gets ParentId "G", equal to the Id of the
            // node built from G.
            ParentId = GetGroup(conditionType).ToString();
            ConditionType = conditionType;
            Name = name ?? ConditionType.GetDisplayValue();
        }

        public ConditionTypeNode(EConditionGroup group)
        {
            Id = group.ToString();
            Name = group.GetDisplayValue();
            IsRoot = true;
        }

        private static EConditionGroup GetGroup(EConditionType type)
        {
            var fieldInfo = type.GetType().GetField(type.ToString());

            // A value that is not a named member gives no field and reaches the exception below; a
            // member without the attribute also fails.
            if (fieldInfo?
                    .GetCustomAttributes(typeof(ConditionGroupAttribute), false) is ConditionGroupAttribute[]
                    attributes)
            {
                return attributes[0].Group;
            }

            throw new InvalidOperationException();
        }
    }
}
