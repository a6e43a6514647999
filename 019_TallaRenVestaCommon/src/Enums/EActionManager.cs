namespace TallaRen.Vesta.Common.Enums
{
    /// <summary>
    /// Values are implicit (0 to 2), so inserting a member shifts every later value.
    /// </summary>
    public enum EActionManager
    {
        MessageDialog,
        WindowDialog,
        WindowWithResultDialog
    }
}
