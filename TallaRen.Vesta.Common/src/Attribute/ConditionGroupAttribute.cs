/*
 * Tags a target with one EConditionGroup, fixed at construction and exposed read-only through
 * Group.
 */
using TallaRen.Vesta.Common.Enums;

namespace TallaRen.Vesta.Common.Attribute
{
    public sealed class ConditionGroupAttribute : System.Attribute
    {
        public ConditionGroupAttribute(EConditionGroup group)
        {
            Group = group;
        }

        public EConditionGroup Group { get; }
    }
}
