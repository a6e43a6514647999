namespace TallaRen.Vesta.Common.Enums
{
    /// <summary>
    /// Clipboard mode: None means nothing has been placed on the clipboard yet, and Cut is told
    /// apart from Copy so that the source can be handled differently after pasting.
    /// </summary>
    public enum ECopyState
    {
        None,
        Copy,
        Cut,

        // Names the Configurator uses, appended so earlier members keep their numbers.
        CopyDevice,
        DuplicationToFew,
        IsNull,
        NotNull,
        Settings,
        Wait
    }
}
