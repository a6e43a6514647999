using Avalonia.Controls;
using Avalonia.Platform.Storage;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TallaRen.Vesta.Configurator.Services.Interfaces;

/// <summary>
/// Wraps the Avalonia storage provider and window dialogs, so view models can be tested without
/// real windows.
/// </summary>
public interface IDialogService
{
    /// <summary>
    ///  Вызывает диалог сохранения файла
    /// <param name="filePickerSaveOptions"/> Фильтры и настройки для окна сохранения файла
    /// <param name="window"/> Окно, относительно которого будет виден диалог сохранения файла
    /// </summary>
    /// <returns></returns>
    public Task<IStorageFile?> SaveDialog(FilePickerSaveOptions filePickerSaveOptions, TopLevel window);


    /// <summary>
    /// Вызывает диалог открытия файла
    /// <param name="options"/> Фильтры и настройки для окна открывания файла
    /// <param name="window"/> Окно, относительно которого будет виден диалог открытия файла
    /// </summary>
    /// <returns></returns>
    public Task<IReadOnlyList<IStorageFile>> OpenDialog(FilePickerOpenOptions options, TopLevel window);

    /// <summary>
    /// Вызывает диалог открытия папки
    /// <param name="window"/> Окно, относительно которого будет виден диалог открытия файла
    /// </summary>
    /// <returns></returns>
    public Task<IReadOnlyList<IStorageFolder>> OpenFolderDialog(TopLevel window);


    /// <summary>
    /// Вызывает диалог массового открытия файлов
    /// <param name="options"/> Фильтры и настройки для окна массового открывания файлов
    /// <param name="window"/> Окно, относительно которого будет виден диалог массового открытия файлов
    /// </summary>
    /// <returns></returns>
    public Task<IReadOnlyList<IStorageFile>> MultiOpenDialog(FilePickerOpenOptions options, TopLevel window);

    /// <summary>
    /// Показывает окно
    /// <param name="window"/> Окно для показа
    /// <param name="owner"/> Окно, которое явлется владельцем текущего окна
    /// </summary>
    /// <returns></returns>
    public Task<bool> ShowDialog(Window window, Window? owner = null);

    /// <summary>
    /// Показывает окно
    /// <param name="window"/> Окно для показа
    /// <param name="owner"/> Окно, которое явлется владельцем текущего окна
    /// </summary>
    /// <typeparam name="T"> Тип возвращаемого значения </typeparam>
    /// <returns></returns>
    public Task<T> ShowDialogWithResult<T>(Window window, Window? owner = null);
}
