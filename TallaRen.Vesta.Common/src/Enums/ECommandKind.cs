namespace TallaRen.Vesta.Common.Enums
{
    /// <summary>
    /// Values are implicit, with Action as 0 and Query as 1.
    /// </summary>
    public enum ECommandKind
    {
        Action,
        Query,

        // Kinds of query Monitoring marks: configuration texts, requests to devices, and
        // queries that answer in a message box.
        Configuration,
        Request,
        Warning
    }
}
