/*
 * Wraps Avalonia file, folder and window dialogs behind IDialogService: pickers run on the given
 * TopLevel's StorageProvider, while window dialogs open modally over an owner, or go through
 * ActionManager when no owner is passed.
 */
using Avalonia.Controls;
using Avalonia.Platform.Storage;
using TallaRen.Vesta.Common.Enums;
using TallaRen.Vesta.Common.UI.Managers;
using TallaRen.Vesta.Configurator.Services.Interfaces;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TallaRen.Vesta.Configurator.Services;

public sealed class DialogService : IDialogService
{
    public Task<IStorageFile?> SaveDialog(FilePickerSaveOptions filePickerSaveOptions, TopLevel window)
    {
        return window.StorageProvider.SaveFilePickerAsync(filePickerSaveOptions);
    }

    public Task<IReadOnlyList<IStorageFile>> OpenDialog(FilePickerOpenOptions options, TopLevel window)
    {
        return window.StorageProvider.OpenFilePickerAsync(options);
    }

    public Task<IReadOnlyList<IStorageFolder>> OpenFolderDialog(TopLevel window)
    {
        // Default options give no title or start location, and a single-folder selection.
        return window.StorageProvider.OpenFolderPickerAsync(new FolderPickerOpenOptions());
    }

    public Task<IReadOnlyList<IStorageFile>> MultiOpenDialog(FilePickerOpenOptions options, TopLevel window)
    {
        // Whether several files can be picked depends on the AllowMultiple setting in the options.
        return window.StorageProvider.OpenFilePickerAsync(options);
    }

    public Task<bool> ShowDialog(Window window, Window? owner = null)
    {
        // With an owner, Avalonia shows the window modally and yields the bool it closes with;
        // without one, the ShowDialog action handles it.
        return owner == null ? ActionManager.ExecuteAndResult(EActionManager.ShowDialog, window) : window.ShowDialog<bool>(owner);
    }

    public async Task<T?> ShowDialogWithResult<T>(Window window, Window? owner = null)
    {
        if (owner != null)
            return await window.ShowDialog<T?>(owner);

        // With no owner, the typed result comes from the ShowDialogWithResult action instead of a
        // modal call.
        return await ActionManager.ExecuteAndReturnResult<T>(EActionManager.ShowDialogWithResult, window);
    }
}
