/*
 * Tags a target with a mode group enum value, stored typed as Enum, and accepts only four specific
 * group enum types.
 */
using System;
using TallaRen.Vesta.Common.Enums;

namespace TallaRen.Vesta.Common.Attribute
{
    public sealed class ElementModeGroupAttribute : System.Attribute
    {
        public ElementModeGroupAttribute(object group)
        {
            // Any other argument, null included, falls to the discard arm and throws
            // ArgumentException.
            Group = group switch
            {
                ELedModeGroup or EKeyModeGroup or EAccessKeyModeGroup or EExitTypeSignalGroup => group as Enum,
                _ => throw new ArgumentException(ResManager.ElementModeGroupAttributeTypeError)
            };
        }

        public Enum Group { get; }
    }
}
