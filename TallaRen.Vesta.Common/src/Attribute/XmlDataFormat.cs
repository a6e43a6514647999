namespace TallaRen.Vesta.Common.Attribute
{
    /// <summary>
    /// Values for <see cref="FormatAttribute.Format"/> on the BuilderXML models: how a setting is written
    /// (unsigned/signed decimal, ASCII text, binary). Each is known from the first panel format on (1), so
    /// GetIncorrectFormat never reports them for a selected format.
    /// </summary>
    internal static class XmlDataFormat
    {
        public const uint UnsignedDecimal = 1;
        public const uint SignedDecimal = 1;
        public const uint Ascii = 1;
        public const uint Binary = 1;
    }
}
