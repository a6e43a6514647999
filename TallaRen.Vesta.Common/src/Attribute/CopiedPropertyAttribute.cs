namespace TallaRen.Vesta.Common.Attribute
{
    /// <summary>
    /// Атрибут для идентификации свойств под копирование
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Property)]
    public sealed class CopiedPropertyAttribute : System.Attribute
    {
        public CopiedPropertyAttribute() { }
    }
}
