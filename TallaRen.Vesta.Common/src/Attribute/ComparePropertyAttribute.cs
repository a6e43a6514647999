namespace TallaRen.Vesta.Common.Attribute
{
    /// <summary>
    /// Атрибут вместо маркерного интерфейса IDeviceProperty для фиксации свойств свойств под сравнение
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Property)]
    public sealed class ComparePropertyAttribute : System.Attribute
    {
        /// <summary>
        /// This is a marker with no data. A property carrying it is included in comparison.
        /// </summary>
        public ComparePropertyAttribute() { }
    }
}
