namespace TallaRen.Vesta.Common.Enums
{
    /// <summary>
    /// Values are implicit, with Action as 0 and Query as 1.
    /// </summary>
    public enum ECommandKind
    {
        Action,
        Query
    }
}
