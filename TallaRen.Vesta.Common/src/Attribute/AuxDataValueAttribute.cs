/*
 * Carries one byte value, set once by the constructor and read back through Value.
 */
namespace TallaRen.Vesta.Common.Attribute
{
    public sealed class AuxDataValueAttribute : System.Attribute
    {
        public AuxDataValueAttribute(byte value)
        {
            Value = value;
        }

        public byte Value { get; }
    }
}
