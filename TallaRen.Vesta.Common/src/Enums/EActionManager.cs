namespace TallaRen.Vesta.Common.Enums
{
    /// <summary>
    /// Values are implicit (0 to 2), so inserting a member shifts every later value.
    /// </summary>
    public enum EActionManager
    {
        MessageDialog,
        WindowDialog,
        WindowWithResultDialog,

        // The names the programs register and execute: one value per meaning.
        MessageBox = MessageDialog,
        ShowDialog = WindowDialog,
        ShowWindow = WindowDialog,
        ShowWindowDialog = WindowDialog,
        ShowDialogWithResult = WindowWithResultDialog,
        ShowWindowWithResult = WindowWithResultDialog
    }
}
