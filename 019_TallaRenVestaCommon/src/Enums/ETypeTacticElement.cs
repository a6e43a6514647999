namespace TallaRen.Vesta.Common.Enums
{
    /// <summary>
    /// There are no display attributes, so these members are never shown by Display names.
    /// </summary>
    public enum ETypeTacticElement
    {
        Input,
        Output,
        Block
    }
}
