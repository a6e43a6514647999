/*
 * Shows message boxes through MxMessageBox with no owner window and a fixed button set and icon
 * per helper. Warnings and information take their title from ResManager.Atten, failures take it
 * from ResManager.Error, and the question helpers use the caller's caption. The plain helpers call
 * Show, and the Async variants await ShowAsync.
 */
using Avalonia.Controls;
using Zenlavo.AvaloniaUI.Controls;

namespace TallaRen.Vesta.Common.UI.Services;

public static class Ask
{
    public static void Warning(string message)
    {
        MxMessageBox.Show(null, message, ResManager.Atten, MessageBoxButtons.OK, MessageBoxIcon.Warning);
    }

    public static async Task WarningAsync(string message)
    {
        await MxMessageBox.ShowAsync(null, message, ResManager.Atten, MessageBoxButtons.OK, MessageBoxIcon.Warning);
    }

    public static void Info(string message)
    {
        MxMessageBox.Show(null, message, ResManager.Atten, MessageBoxButtons.OK, MessageBoxIcon.Information);
    }
    
    public static async Task InfoAsync(string message)
    {
        await MxMessageBox.ShowAsync(null, message, ResManager.Atten, MessageBoxButtons.OK, MessageBoxIcon.Information);
    }

    public static void Failed(string message)
    {
        MxMessageBox.Show(null, message, ResManager.Error, MessageBoxButtons.OK, MessageBoxIcon.Stop);
    }

    public static async Task FailedAsync(string message)
    {
        await MxMessageBox.ShowAsync(null, message, ResManager.Error, MessageBoxButtons.OK, MessageBoxIcon.Stop);
    }

    /// <summary>
    /// Returns the box's result unchanged, so the caller decides what OK and Cancel mean.
    /// </summary>
    public static MessageBoxResult FailedOkCancel(string message)
    {
        return MxMessageBox.Show(null, message, ResManager.Error, MessageBoxButtons.OKCancel, MessageBoxIcon.Stop);;
    }

    /// <summary>
    /// Gives true only for Yes, and a null message falls back to ResManager.AreYouSure.
    /// MxMessageBox takes the message before the caption, so the two strings are passed in the
    /// reverse of this method's parameter order.
    /// </summary>
    public static bool RealyAskAreYouSure(string caption, string message = null)
    {
        return MxMessageBox.Show(null, message ?? ResManager.AreYouSure, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == MessageBoxResult.Yes;
    }
    
    public static MessageBoxResult InfoYesNoCancel(string caption, string message)
    {
        return MxMessageBox.Show(null, message, caption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.None);
    }
    
    public static MessageBoxResult InfoYesNo(string caption, string message)
    {
        return MxMessageBox.Show(null, message, caption, MessageBoxButtons.YesNo, MessageBoxIcon.None);
    }
}
